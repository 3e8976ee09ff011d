/*
 * Runs reflection work (construction, field reads and writes, property access, method calls and
 * event add or remove) on a worker thread picked by a caller-supplied byte-array thread ID,
 * reached through the singleton Instance. Each method fills a fresh ThreadTrueCallObject with an
 * action code and only the inputs that action reads. It then hands the object to doAction, which
 * passes it to the worker that ThreadTrueWrapper.getThread returns for that ID and blocks until
 * the worker is done. Results come back in the call object's typed field for that action, and an
 * exception caught on the worker is rethrown on the calling thread.
 */
using System;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;

using System.Diagnostics.CodeAnalysis;

namespace com.renrador.obrabex
{
    /// <summary>
    /// Holds no state of its own; all per-call data lives in the ThreadTrueCallObject built by each
    /// method.
    /// </summary>
    internal sealed class ThreadTrueInvoker
    {
        public static ThreadTrueInvoker Instance
        {
            get
            {
                return theInstance;
            }
        }

        private ThreadTrueInvoker()
        {
        }

        // method abstracted out above, called by all other methods
        private void doAction(ThreadTrueCallObject ttco, byte[] threadID)
        {
            // getThread creates and starts a worker the first time an ID is seen. The worker
            // stores a TargetInvocationException in taException and any other exception in
            // exception; either is rethrown here, so callers read a typed result only after the
            // action succeeded.
            ThreadTrueWrapper ttw = ThreadTrueWrapper.getThread(threadID);
            ttw.action(ttco);

            // rethrow exception in this thread, if we have one
            if (ttco.taException != null)
                throw ttco.taException;
            else if (ttco.exception != null)
                throw ttco.exception;
        }

        /// <summary>
        /// args go to the constructor that InvokeMember binds with CreateInstance on the worker;
        /// the new object comes back in objValue.
        /// </summary>
        internal Object newInstance(Type theType, Object[] args, byte[] threadID)
        {
            ThreadTrueCallObject ttco = new ThreadTrueCallObject();
            ttco.action = ThreadTrueConstants.TT_CONSTRUCT;
            ttco.args = args;
            ttco.theType = theType;

            doAction(ttco,threadID);

            return ttco.objValue;
        }

        /// <summary>
        /// Field readers pass the FieldInfo and leave theType unset. The worker unboxes with an
        /// exact cast, so the field type must match the reader: an Int64 field read through
        /// getIntField raises InvalidCastException, which doAction rethrows here.
        /// </summary>
        internal int getIntField(Object targetObject, FieldInfo fi, byte[] threadID)
        {
            ThreadTrueCallObject ttco = new ThreadTrueCallObject();
            ttco.action = ThreadTrueConstants.TT_GETINT;
            ttco.target = targetObject;
            ttco.theMember = fi;

            doAction(ttco,threadID);

            return ttco.intValue;
        }
	
        internal short getShortField(Object targetObject, FieldInfo fi, byte[] threadID)
        {
            ThreadTrueCallObject ttco = new ThreadTrueCallObject();
            ttco.action = ThreadTrueConstants.TT_GETSHORT;
            ttco.target = targetObject;
            ttco.theMember = fi;

            doAction(ttco,threadID);

            return ttco.shortValue;
        }

        internal long getlongField(Object targetObject, FieldInfo fi, byte[] threadID)
        {
            ThreadTrueCallObject ttco = new ThreadTrueCallObject();
            ttco.action = ThreadTrueConstants.TT_GETLONG;
            ttco.target = targetObject;
            ttco.theMember = fi;

            doAction(ttco,threadID);

            return ttco.longValue;
        }

        internal float getFloatField(Object targetObject, FieldInfo fi, byte[] threadID)
        {
            ThreadTrueCallObject ttco = new ThreadTrueCallObject();
            ttco.action = ThreadTrueConstants.TT_GETFLOAT;
            ttco.target = targetObject;
            ttco.theMember = fi;

            doAction(ttco,threadID);

            return ttco.floatValue;
        }

        internal double getDoubleField(Object targetObject, FieldInfo fi, byte[] threadID)
        {
            ThreadTrueCallObject ttco = new ThreadTrueCallObject();
            ttco.action = ThreadTrueConstants.TT_GETDOUBLE;
            ttco.target = targetObject;
            ttco.theMember = fi;

            doAction(ttco,threadID);

            return ttco.doubleValue;
        }

        internal char getCharField(Object targetObject, FieldInfo fi, byte[] threadID)
        {
            ThreadTrueCallObject ttco = new ThreadTrueCallObject();
            ttco.action = ThreadTrueConstants.TT_GETCHAR;
            ttco.target = targetObject;
            ttco.theMember = fi;

            doAction(ttco,threadID);

            return ttco.charValue;
        }

        /// <summary>
        /// The value is unboxed as SByte, so a field declared as Byte fails with
        /// InvalidCastException rather than being converted.
        /// </summary>
        internal SByte getByteField(Object targetObject, FieldInfo fi, byte[] threadID)
        {
            ThreadTrueCallObject ttco = new ThreadTrueCallObject();
            ttco.action = ThreadTrueConstants.TT_GETBYTE;
            ttco.target = targetObject;
            ttco.theMember = fi;

            doAction(ttco,threadID);

            return ttco.byteValue;
        }

        internal Boolean getBoolField(Object targetObject, FieldInfo fi, byte[] threadID)
        {
            ThreadTrueCallObject ttco = new ThreadTrueCallObject();
            ttco.action = ThreadTrueConstants.TT_GETBOOL;
            ttco.target = targetObject;
            ttco.theMember = fi;

            doAction(ttco,threadID);

            return ttco.boolValue;
        }

        /// <summary>
        /// The field value is returned boxed with no cast, so any field type works here; a null
        /// targetObject reads a static field.
        /// </summary>
        internal Object getObjectField(Object targetObject, FieldInfo fi, byte[] threadID)
        {
            ThreadTrueCallObject ttco = new ThreadTrueCallObject();
            ttco.action = ThreadTrueConstants.TT_GETOBJECT;
            ttco.target = targetObject;
            ttco.theMember = fi;

            doAction(ttco,threadID);

            return ttco.objValue;
        }

        /// <summary>
        /// convertedArg travels in objValue and is written with FieldInfo.SetValue on the worker;
        /// nothing comes back except a possible exception.
        /// </summary>
        internal void setField(Object targetObject, FieldInfo fi, Object convertedArg, byte[] threadID)
        {
            ThreadTrueCallObject ttco = new ThreadTrueCallObject();
            ttco.action = ThreadTrueConstants.TT_SETFIELD;
            ttco.target = targetObject;
            ttco.theMember = fi;
            ttco.objValue = convertedArg;
            doAction(ttco,threadID);
        }

        /// <summary>
        /// convertedIndices become the InvokeMember arguments, i.e. the index values of an indexed
        /// property; a null targetObject makes the worker bind a static property on theType.
        /// </summary>
        internal Object getProperty(Type theType, String propertyName, Object targetObject, Object[] convertedIndices, byte[] threadID)
        {
            ThreadTrueCallObject ttco = new ThreadTrueCallObject();
            ttco.action = ThreadTrueConstants.TT_GETPROPERTY;
            ttco.theType = theType;
            ttco.target = targetObject;
            ttco.memberName = propertyName;
            ttco.args = convertedIndices;

            doAction(ttco,threadID);

            return ttco.objValue;
        }

		/// <summary>
		/// With SetProperty binding, InvokeMember takes the new value as the last element of args,
		/// after any index values; a null targetObject sets a static property.
		/// </summary>
		internal void setProperty(Type theType, String propertyName, Object targetObject, Object[] args, byte[] threadID)
        {
            ThreadTrueCallObject ttco = new ThreadTrueCallObject();
            ttco.action = ThreadTrueConstants.TT_SETPROPERTY;
            ttco.theType = theType;
            ttco.target = targetObject;
            ttco.memberName = propertyName;
            ttco.args = args;
    
			doAction(ttco,threadID);
        }

        /// <summary>
        /// The worker looks the method up by name on theType, using instance binding when
        /// targetObject is set and static binding when it is null, and InvokeMember picks the
        /// overload that matches args.
        /// </summary>
        internal Object invoke(Type theType, String methodName, Object targetObject, Object[] args, byte[] threadID)
        {
            ThreadTrueCallObject ttco = new ThreadTrueCallObject();
            ttco.action = ThreadTrueConstants.TT_INVOKE;
            ttco.theType = theType;
            ttco.memberName = methodName;
            ttco.target = targetObject;
            ttco.args = args;

		    doAction(ttco,threadID);

            // rethrow exception in this thread, if we have one
            if (ttco.taException != null)
                throw ttco.taException;
            else if (ttco.exception != null)
                throw ttco.exception;

            return ttco.objValue;

        }

		/// <summary>
		/// Leaves theType null, which sends the worker down the MethodInfo.Invoke path instead of a
		/// lookup by name; a null targetObject calls mi as a static method.
		/// </summary>
		internal Object invoke(MethodInfo mi, Object targetObject, Object[] args, byte[] threadID)
        {
            ThreadTrueCallObject ttco = new ThreadTrueCallObject();
            ttco.action = ThreadTrueConstants.TT_INVOKE;
            ttco.theMember = mi;
            ttco.target = targetObject;
            ttco.args = args;

		    doAction(ttco,threadID);

            // rethrow exception in this thread, if we have one
            if (ttco.taException != null)
                throw ttco.taException;
            else if (ttco.exception != null)
                throw ttco.exception;

            return ttco.objValue;
        }

        /// <summary>
        /// The handler travels in objValue and is passed to the event's add accessor, which the
        /// worker fetches whether it is public or not.
        /// </summary>
        internal void addEventHandler(EventInfo ei, Object targetObject, Delegate handler, byte[] threadID)
        {
            ThreadTrueCallObject ttco = new ThreadTrueCallObject();
            ttco.action = ThreadTrueConstants.TT_ADDEVENT;
            ttco.theMember = ei;
            ttco.target = targetObject;
            ttco.objValue = handler;
			
            doAction(ttco,threadID);

            // rethrow exception in this thread, if we have one
            if (ttco.exception != null)
                throw ttco.exception;
        }

        /// <summary>
        /// Mirrors addEventHandler, with the worker calling the event's remove accessor.
        /// </summary>
        internal void removeEventHandler(EventInfo ei, Object targetObject, Delegate handler, byte[] threadID)
        {
            ThreadTrueCallObject ttco = new ThreadTrueCallObject();
            ttco.action = ThreadTrueConstants.TT_REMOVEEVENT;
            ttco.theMember = ei;
            ttco.target = targetObject;
            ttco.objValue = handler;
			
            doAction(ttco,threadID);

            // rethrow exception in this thread, if we have one
            if (ttco.exception != null)
                throw ttco.exception;
        }

        /// <summary>
        /// Created once by the static initializer; with the constructor private, Instance is the
        /// only way to reach the invoker.
        /// </summary>
        private static ThreadTrueInvoker theInstance = new ThreadTrueInvoker();
    }
}
