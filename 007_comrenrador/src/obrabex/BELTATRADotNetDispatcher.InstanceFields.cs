/*
 * Provides reflection-based remote access to .NET objects and types: one instance method call that
 * also returns ref and out values, typed reads and writes of instance fields, and typed reads of
 * static fields. Every entry point follows the same path. It reads an optional thread ID from the
 * remoting call context, then resolves the target object through objectRegistry or the type
 * through ArgConverter, then finds the member by reflection. It then either hands the access to
 * threadTrueInvoker with that ID or performs it directly. Objects and exceptions are returned
 * through objectRegistry.register, and every failure is rethrown as BELTATRAException carrying the
 * registered exception's ID and class name.
 */
using System;
using System.Reflection;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Transactions;
using System.Windows.Forms;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;

namespace com.renrador.obrabex
{
    public partial class BELTATRADotNetDispatcher : MarshalByRefObject, IJNBDotNetDispatcher
    {
        //instance method calls with ref and out parameters
        public Object refOutVirtualCall(long objID, String methodName, String[] signature, Object args)
        {
            // Invokes the named instance method on a registered object and returns a
            // BELTATRADotNetMultiResult. It holds the registered return value under "result" and
            // each ref or out argument under its parameter index. The signature strings become
            // parameter types and args is converted to match them. The same converted array is
            // passed into the call and read afterwards, which is how ref and out values reach the
            // result.
            try
            {
                // The thread ID comes from the remoting logical call context under the key
                // "threadID". When the caller set none, iid is null and the direct reflection
                // branches below are taken.
                ThreadIDWrapper iid = (ThreadIDWrapper)CallContext.GetData("threadID");
                // objID must name an object already held by objectRegistry. GetType returns its
                // runtime type, so methods are searched on the actual class of the object rather
                // than on any declared type.
                Object caller = objectRegistry.lookup(objID);
                Type type = caller.GetType();
                // GetMethod only matches ref and out parameters when the matching entries are
                // by-reference types. gatherRefOutValues checks IsByRef on this same array, so
                // both rely on how it is built.
                Type[] signatureTypes = ArgConverter.getTypes(signature,false);
                // actualArgs is cast to Object[] for every invocation path, so the converted array
                // must be an object array at runtime, with its indices lining up with
                // signatureTypes.
                Array actualArgs = ArgConverter.convertArgs(args, signatureTypes);
                Object result = null;
                // Generic types are called by name through InvokeMember. Its default binder
                // chooses an overload from the runtime argument values rather than from
                // signatureTypes.
                if (type.IsGenericType)
                {
                    try
                    {
                        // With a thread ID, the type, method name, target and arguments are handed
                        // to threadTrueInvoker along with the ID instead of being invoked here.
                        if (iid != null)
                            result = threadTrueInvoker.invoke(type, methodName, caller, (Object[])actualArgs, iid.ThreadID);
                        else
                            result = type.InvokeMember(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.InvokeMethod, null, caller, (Object[])actualArgs);
                    }
                    catch (MissingMethodException)
                    {
                        // InvokeMember throws MissingMethodException when no method binds by name
                        // and argument values. The call is then retried through
                        // invokeGenericInstanceMethod with the explicit signature types and the
                        // thread ID wrapper, which may be null.
                        result = invokeGenericInstanceMethod(type, caller, methodName, signatureTypes, actualArgs, iid);
                    }
                }
                else
                {
                    // Non-generic types use an exact signature match. GetMethod returns null
                    // rather than throwing when no instance method has these parameter types, and
                    // that sends the call to invokeGenericInstanceMethod below.
                    MethodInfo methodInfo = type.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
                                null, signatureTypes, null);
                    if (methodInfo != null)
                    {
                        // MethodInfo.Invoke writes ref and out results back into the array it
                        // receives, so after the direct branch actualArgs holds the values the
                        // method left there.
                        if (iid != null)
                            result = threadTrueInvoker.invoke(methodInfo, caller, (Object[])actualArgs, iid.ThreadID);
                        else
                            result = methodInfo.Invoke(caller, (Object[])actualArgs);
                    }
                    else
                        result = invokeGenericInstanceMethod(type, caller, methodName, signatureTypes, actualArgs, iid);

                }
                // The return value is registered before any ref or out value. A void method makes
                // Invoke return null, and that null is passed to register unchanged.
                Object jobj = objectRegistry.register(result);
                BELTATRADotNetMultiResult xresult = new BELTATRADotNetMultiResult();
                // The fixed key "result" cannot collide with the numeric keys written by
                // gatherRefOutValues.
                xresult["result"] = jobj;
                // Must run after the invocation so it reads the post-call contents of actualArgs.
                // Example: parameter types (int, ref string, out int) give the keys "result", "1"
                // and "2". Index 0 is skipped because int is not by-reference.
                gatherRefOutValues(xresult, signatureTypes, actualArgs);
                return xresult;
            }
            catch (TargetInvocationException ite)
            {
                // Reflection wraps exceptions thrown by the invoked method in
                // TargetInvocationException. Unwrapping here registers and reports the method's
                // own exception, message and stack trace. This catch must stay above the general
                // one, which would otherwise take it.
                BELTATRADotNetObjID jid = (BELTATRADotNetObjID)objectRegistry.register(ite.InnerException);
                throw new BELTATRAException(ite.InnerException.Message, ite.InnerException.StackTrace, jid.dotNetObjID, jid.actualClassName);
            }
            catch (Exception e)
            {
                // Any other failure, such as a lookup, conversion or binding error, is registered
                // and rethrown in the same shape. The ID and class name come from the
                // BELTATRADotNetObjID that register returns for the exception.
                BELTATRADotNetObjID jid = (BELTATRADotNetObjID)objectRegistry.register(e);
                throw new BELTATRAException(e.Message, e.StackTrace, jid.dotNetObjID, jid.actualClassName);
            }

        }

        /// <summary>
        /// Copies every by-reference argument into multiresult, registered through objectRegistry
        /// and keyed by its parameter index as a decimal string. Non-by-reference parameters are
        /// skipped, so the keys can have gaps.
        /// </summary>
        private void gatherRefOutValues(BELTATRADotNetMultiResult multiresult, Type[] signatureTypes, Array args)
        {
            // The loop runs to signatureTypes.Length, so args must have at least that many
            // elements. If it has fewer, GetValue throws IndexOutOfRangeException.
            for (int i = 0; i < signatureTypes.Length; i++)
            {
                // IsByRef is true for both ref and out parameters, so both kinds are copied back
                // in the same way.
                if (signatureTypes[i].IsByRef)
                    multiresult[i.ToString()] = objectRegistry.register(args.GetValue(i));
            }
        }

        //the remote method invocation routines for instance field access
        public int getIntInstanceField(long objID, String fieldName)
        {
            // Reads an instance field as int. The value is fetched either through
            // threadTrueInvoker.getIntField or through FieldInfo.GetValue, and is then passed
            // through ArgConverter.mapToInt. The double, char, byte and boolean readers cast it
            // directly instead.
            try
            {
                // The optional thread ID is looked up afresh on every field access, so routing is
                // decided per call and not per object.
                ThreadIDWrapper iid = (ThreadIDWrapper)CallContext.GetData("threadID");
                Object caller = objectRegistry.lookup(objID);
                Type type = caller.GetType();
                // Instance, Public and NonPublic together find every field declared on the runtime
                // type, plus inherited public and protected ones. Private fields of base classes
                // are not returned. If no field matches, fieldInfo is null, the direct GetValue
                // call throws, and the catch reports it.
                FieldInfo fieldInfo = type.GetField(fieldName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                Object result;
                if(iid != null)
                    result = threadTrueInvoker.getIntField(caller, fieldInfo, iid.ThreadID);
                else
                    result = fieldInfo.GetValue(caller);
                // Both branches leave a boxed Object in result, so mapToInt receives the same kind
                // of input whichever branch ran.
                return ArgConverter.mapToInt(result);
            }
            catch (Exception e)
            {
                BELTATRADotNetObjID jid = (BELTATRADotNetObjID)objectRegistry.register(e);
                throw new BELTATRAException(e.Message, e.StackTrace, jid.dotNetObjID, jid.actualClassName);
            }
        }

        /// <summary>
        /// Short counterpart of getIntInstanceField. It has the same lookup and routing, with
        /// getShortField on the routed branch and ArgConverter.mapToShort shaping the return value.
        /// </summary>
        public short getShortInstanceField(long objID, String fieldName)
        {
            try
            {
                ThreadIDWrapper iid = (ThreadIDWrapper)CallContext.GetData("threadID");
                Object caller = objectRegistry.lookup(objID);
                Type type = caller.GetType();
                FieldInfo fieldInfo = type.GetField(fieldName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                Object result;
                if (iid != null)
                    result = threadTrueInvoker.getShortField(caller, fieldInfo, iid.ThreadID);
                else
                    result = fieldInfo.GetValue(caller);
                // Any exception from mapToShort is raised inside the try, so it also reaches the
                // caller as a BELTATRAException.
                return ArgConverter.mapToShort(result);
            }
            catch (Exception e)
            {
                BELTATRADotNetObjID jid = (BELTATRADotNetObjID)objectRegistry.register(e);
                throw new BELTATRAException(e.Message, e.StackTrace, jid.dotNetObjID, jid.actualClassName);
            }
        }

        /// <summary>
        /// Long counterpart of the int reader. The routed branch calls
        /// threadTrueInvoker.getlongField and the result passes through ArgConverter.mapToLong.
        /// </summary>
        public long getLongInstanceField(long objID, String fieldName)
        {
            try
            {
                ThreadIDWrapper iid = (ThreadIDWrapper)CallContext.GetData("threadID");
                Object caller = objectRegistry.lookup(objID);
                Type type = caller.GetType();
                FieldInfo fieldInfo = type.GetField(fieldName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                Object result;
                if(iid != null)
                    result = threadTrueInvoker.getlongField(caller, fieldInfo, iid.ThreadID);
                else
                    result = fieldInfo.GetValue(caller);
                // The boxed field value is turned into the long return here, not by a cast.
                return ArgConverter.mapToLong(result);
            }
            catch (Exception e)
            {
                BELTATRADotNetObjID jid = (BELTATRADotNetObjID)objectRegistry.register(e);
                throw new BELTATRAException(e.Message, e.StackTrace, jid.dotNetObjID, jid.actualClassName);
            }
        }

        /// <summary>
        /// Float counterpart of the int reader, using getFloatField when a thread ID is present and
        /// ArgConverter.mapToFloat for the return value.
        /// </summary>
        public float getFloatInstanceField(long objID, String fieldName)
        {
            try
            {
                ThreadIDWrapper iid = (ThreadIDWrapper)CallContext.GetData("threadID");
                Object caller = objectRegistry.lookup(objID);
                Type type = caller.GetType();
                FieldInfo fieldInfo = type.GetField(fieldName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                Object result;
                if(iid != null)
                    result = threadTrueInvoker.getFloatField(caller, fieldInfo, iid.ThreadID);
                else
                    result = fieldInfo.GetValue(caller);
                // The routed and direct values meet in result before this single conversion, so
                // both branches return through the same mapping.
                return ArgConverter.mapToFloat(result);
            }
            catch (Exception e)
            {
                BELTATRADotNetObjID jid = (BELTATRADotNetObjID)objectRegistry.register(e);
                throw new BELTATRAException(e.Message, e.StackTrace, jid.dotNetObjID, jid.actualClassName);
            }
        }

        /// <summary>
        /// Unlike the int, short, long and float readers, this returns the routed result as is and
        /// unboxes the direct result with a cast, with no ArgConverter step.
        /// </summary>
        public double getDoubleInstanceField(long objID, String fieldName)
        {
            try
            {
                ThreadIDWrapper iid = (ThreadIDWrapper)CallContext.GetData("threadID");
                Object caller = objectRegistry.lookup(objID);
                Type type = caller.GetType();
                FieldInfo fieldInfo = type.GetField(fieldName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if(iid != null)
                    return threadTrueInvoker.getDoubleField(caller, fieldInfo, iid.ThreadID);
                // Unboxing requires the boxed value to be exactly a double. Example: a float field
                // holding 1.5f boxes as Single, so this cast throws InvalidCastException and the
                // catch reports it.
                return (double)fieldInfo.GetValue(caller);
            }
            catch (Exception e)
            {
                BELTATRADotNetObjID jid = (BELTATRADotNetObjID)objectRegistry.register(e);
                throw new BELTATRAException(e.Message, e.StackTrace, jid.dotNetObjID, jid.actualClassName);
            }
        }

        /// <summary>
        /// Reads a char field and returns it as ushort, its UTF-16 code unit. The implicit
        /// char-to-ushort conversion at the return keeps the numeric value, so 'A' comes back as
        /// 65.
        /// </summary>
        public ushort getCharInstanceField(long objID, String fieldName)
        {
            try
            {
                ThreadIDWrapper iid = (ThreadIDWrapper)CallContext.GetData("threadID");
                Object caller = objectRegistry.lookup(objID);
                Type type = caller.GetType();
                FieldInfo fieldInfo = type.GetField(fieldName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                // Both branches fill a char local, so the conversion to ushort happens only once,
                // at the return.
                char result;
                if(iid != null)
                    result = threadTrueInvoker.getCharField(caller, fieldInfo, iid.ThreadID);
                else
                    result = (char)fieldInfo.GetValue(caller);
                return result;
            }
            catch (Exception e)
            {
                BELTATRADotNetObjID jid = (BELTATRADotNetObjID)objectRegistry.register(e);
                throw new BELTATRAException(e.Message, e.StackTrace, jid.dotNetObjID, jid.actualClassName);
            }

        }

        /// <summary>
        /// Reads a field as a signed byte, returning the routed result from getByteField directly.
        /// </summary>
        public sbyte getByteInstanceField(long objID, String fieldName)
        {
            try
            {
                ThreadIDWrapper iid = (ThreadIDWrapper)CallContext.GetData("threadID");
                Object caller = objectRegistry.lookup(objID);
                Type type = caller.GetType();
                FieldInfo fieldInfo = type.GetField(fieldName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if(iid != null)
                    return threadTrueInvoker.getByteField(caller, fieldInfo, iid.ThreadID);
                // The unboxing cast needs a boxed sbyte exactly. A System.Byte field throws
                // InvalidCastException here rather than being reinterpreted as signed.
                return (sbyte)fieldInfo.GetValue(caller);
            }
            catch (Exception e)
            {
                BELTATRADotNetObjID jid = (BELTATRADotNetObjID)objectRegistry.register(e);
                throw new BELTATRAException(e.Message, e.StackTrace, jid.dotNetObjID, jid.actualClassName);
            }
        }

        /// <summary>
        /// Reads a bool field, returning the routed result from getBoolField directly or unboxing
        /// the direct GetValue result.
        /// </summary>
        public bool getBooleanInstanceField(long objID, String fieldName)
        {
            try
            {
                ThreadIDWrapper iid = (ThreadIDWrapper)CallContext.GetData("threadID");
                Object caller = objectRegistry.lookup(objID);
                Type type = caller.GetType();
                FieldInfo fieldInfo = type.GetField(fieldName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if(iid != null)
                    return threadTrueInvoker.getBoolField(caller, fieldInfo, iid.ThreadID);
                // A field whose boxed value is not a bool makes this cast throw
                // InvalidCastException, which the catch turns into BELTATRAException.
                return (bool)fieldInfo.GetValue(caller);
            }
            catch (Exception e)
            {
                BELTATRADotNetObjID jid = (BELTATRADotNetObjID)objectRegistry.register(e);
                throw new BELTATRAException(e.Message, e.StackTrace, jid.dotNetObjID, jid.actualClassName);
            }
        }

        /// <summary>
        /// Reads a field of any type and returns what objectRegistry.register yields for its value,
        /// the same way refOutVirtualCall returns its result, rather than the raw value.
        /// </summary>
        public Object getObjectInstanceField(long objID, String fieldName, String signature)
        {
            try
            {
                ThreadIDWrapper iid = (ThreadIDWrapper)CallContext.GetData("threadID");
                Object caller = objectRegistry.lookup(objID);
                Type type = caller.GetType();
                FieldInfo fieldInfo = type.GetField(fieldName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                Object result;
                if(iid != null)
                    result = threadTrueInvoker.getObjectField(caller, fieldInfo, iid.ThreadID);
                else
                    result = fieldInfo.GetValue(caller);
                // A null field value is passed to register unchanged.
                return objectRegistry.register(result);
            }
            catch (Exception e)
            {
                BELTATRADotNetObjID jid = (BELTATRADotNetObjID)objectRegistry.register(e);
                throw new BELTATRAException(e.Message, e.StackTrace, jid.dotNetObjID, jid.actualClassName);
            }
        }

        /// <summary>
        /// Writes an int to an instance field. The target type comes from parsing signature, not
        /// from fieldInfo.FieldType, and val is converted to it by ArgConverter.convertOneArg
        /// before assignment.
        /// </summary>
        public void setIntInstanceField(long objID, String fieldName, String signature, int val)
        {
            try
            {
                ThreadIDWrapper iid = (ThreadIDWrapper)CallContext.GetData("threadID");
                Object caller = objectRegistry.lookup(objID);
                Type type = caller.GetType();

                // The type named by signature decides the stored form. Whatever convertOneArg
                // produces must be acceptable to SetValue for this field's type, or SetValue
                // throws ArgumentException, which the catch reports.
                Type fieldType = ArgConverter.getType(signature, false);
                FieldInfo fieldInfo = type.GetField(fieldName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                Object convertedVal = ArgConverter.convertOneArg(val, fieldType);

                // With a thread ID the write goes to threadTrueInvoker.setField with the already
                // converted value. All setters share this one routed method whatever the value's
                // type.
                if(iid != null)
                    threadTrueInvoker.setField(caller, fieldInfo, convertedVal, iid.ThreadID);
                else
                    fieldInfo.SetValue(caller, convertedVal);
                
                return;
            }
            catch (Exception e)
            {
                BELTATRADotNetObjID jid = (BELTATRADotNetObjID)objectRegistry.register(e);
                throw new BELTATRAException(e.Message, e.StackTrace, jid.dotNetObjID, jid.actualClassName);
            }
        }

        /// <summary>
        /// Short counterpart of setIntInstanceField. It resolves the type from signature, converts
        /// val and writes it directly or through setField.
        /// </summary>
        public void setShortInstanceField(long objID, String fieldName, String signature, short val)
        {
            try
            {
                ThreadIDWrapper iid = (ThreadIDWrapper)CallContext.GetData("threadID");
                Object caller = objectRegistry.lookup(objID);
                Type type = caller.GetType();

                Type fieldType = ArgConverter.getType(signature, false);
                FieldInfo fieldInfo = type.GetField(fieldName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                // The conversion target is fieldType, so the short argument only supplies the
                // value. The field itself may be declared with whatever type signature names.
                Object convertedVal = ArgConverter.convertOneArg(val, fieldType);

                if(iid != null)
                    threadTrueInvoker.setField(caller, fieldInfo, convertedVal, iid.ThreadID);
                else
                    fieldInfo.SetValue(caller, convertedVal);
                return;
            }
            catch (Exception e)
            {
                BELTATRADotNetObjID jid = (BELTATRADotNetObjID)objectRegistry.register(e);
                throw new BELTATRAException(e.Message, e.StackTrace, jid.dotNetObjID, jid.actualClassName);
            }
        }

        /// <summary>
        /// Long counterpart of the int setter, with the same order of steps: type from signature,
        /// field lookup, conversion, then write.
        /// </summary>
        public void setLongInstanceField(long objID, String fieldName, String signature, long val)
        {
            try
            {
                ThreadIDWrapper iid = (ThreadIDWrapper)CallContext.GetData("threadID");
                Object caller = objectRegistry.lookup(objID);
                Type type = caller.GetType();

                Type fieldType = ArgConverter.getType(signature, false);
                FieldInfo fieldInfo = type.GetField(fieldName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                // Conversion happens before the write in both branches, so
                // threadTrueInvoker.setField and SetValue receive the same converted value.
                Object convertedVal = ArgConverter.convertOneArg(val, fieldType);

                if(iid != null)
                    threadTrueInvoker.setField(caller, fieldInfo, convertedVal, iid.ThreadID);
                else
                    fieldInfo.SetValue(caller, convertedVal);
                return;
            }
            catch (Exception e)
            {
                BELTATRADotNetObjID jid = (BELTATRADotNetObjID)objectRegistry.register(e);
                throw new BELTATRAException(e.Message, e.StackTrace, jid.dotNetObjID, jid.actualClassName);
            }
        }

        /// <summary>
        /// Float counterpart of the int setter. val goes through convertOneArg with the signature's
        /// type before the direct or routed write.
        /// </summary>
        public void setFloatInstanceField(long objID, String fieldName, String signature, float val)
        {
            try
            {
                ThreadIDWrapper iid = (ThreadIDWrapper)CallContext.GetData("threadID");
                Object caller = objectRegistry.lookup(objID);
                Type type = caller.GetType();
                
                Type fieldType = ArgConverter.getType(signature,false);
                FieldInfo fieldInfo = type.GetField(fieldName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                Object convertedVal = ArgConverter.convertOneArg(val, fieldType);

                if(iid != null)
                    threadTrueInvoker.setField(caller, fieldInfo, convertedVal, iid.ThreadID);
                else
                    fieldInfo.SetValue(caller, convertedVal);
                // Nothing is returned to confirm the write. Success is signalled only by the
                // absence of a BELTATRAException.
                return;
            }
            catch (Exception e)
            {
                BELTATRADotNetObjID jid = (BELTATRADotNetObjID)objectRegistry.register(e);
                throw new BELTATRAException(e.Message, e.StackTrace, jid.dotNetObjID, jid.actualClassName);
            }
        }

        /// <summary>
        /// Double counterpart of the int setter, using the same signature-driven conversion and
        /// routing.
        /// </summary>
        public void setDoubleInstanceField(long objID, String fieldName, String signature, double val)
        {
            try
            {
                ThreadIDWrapper iid = (ThreadIDWrapper)CallContext.GetData("threadID");
                Object caller = objectRegistry.lookup(objID);
                Type type = caller.GetType();
                
                Type fieldType = ArgConverter.getType(signature, false);
                FieldInfo fieldInfo = type.GetField(fieldName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                // If no field matches fieldName, fieldInfo is null and the direct SetValue call
                // throws. The catch then reports that as a BELTATRAException.
                Object convertedVal = ArgConverter.convertOneArg(val, fieldType);

                if(iid != null)
                    threadTrueInvoker.setField(caller, fieldInfo, convertedVal, iid.ThreadID);
                else
                    fieldInfo.SetValue(caller, convertedVal);
                return;
            }
            catch (Exception e)
            {
                BELTATRADotNetObjID jid = (BELTATRADotNetObjID)objectRegistry.register(e);
                throw new BELTATRAException(e.Message, e.StackTrace, jid.dotNetObjID, jid.actualClassName);
            }
        }

        /// <summary>
        /// val arrives as ushort, the same form getCharInstanceField returns. No cast to char
        /// happens here, so producing the stored value is left to convertOneArg with fieldType.
        /// </summary>
        public void setCharInstanceField(long objID, String fieldName, String signature, ushort val)
        {
            try
            {
                ThreadIDWrapper iid = (ThreadIDWrapper)CallContext.GetData("threadID");
                Object caller = objectRegistry.lookup(objID);
                Type type = caller.GetType();

                Type fieldType = ArgConverter.getType(signature, false);
                FieldInfo fieldInfo = type.GetField(fieldName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                Object convertedVal = ArgConverter.convertOneArg(val, fieldType);

                if(iid != null)
                    threadTrueInvoker.setField(caller, fieldInfo, convertedVal, iid.ThreadID);
                else
                    fieldInfo.SetValue(caller, convertedVal);
                return;
            }
            catch (Exception e)
            {
                BELTATRADotNetObjID jid = (BELTATRADotNetObjID)objectRegistry.register(e);
                throw new BELTATRAException(e.Message, e.StackTrace, jid.dotNetObjID, jid.actualClassName);
            }
        }

        /// <summary>
        /// val is a signed byte, matching the return type of getByteInstanceField. As in the other
        /// setters, the stored form is decided by convertOneArg against fieldType.
        /// </summary>
        public void setByteInstanceField(long objID, String fieldName, String signature, sbyte val)
        {
            try
            {
                ThreadIDWrapper iid = (ThreadIDWrapper)CallContext.GetData("threadID");
                Object caller = objectRegistry.lookup(objID);
                Type type = caller.GetType();

                Type fieldType = ArgConverter.getType(signature, false);
                FieldInfo fieldInfo = type.GetField(fieldName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                Object convertedVal = ArgConverter.convertOneArg(val, fieldType);

                if(iid != null)
                    threadTrueInvoker.setField(caller, fieldInfo, convertedVal, iid.ThreadID);
                else
                    fieldInfo.SetValue(caller, convertedVal);
                return;
            }
            catch (Exception e)
            {
                BELTATRADotNetObjID jid = (BELTATRADotNetObjID)objectRegistry.register(e);
                throw new BELTATRAException(e.Message, e.StackTrace, jid.dotNetObjID, jid.actualClassName);
            }
        }

        /// <summary>
        /// Boolean counterpart of the setters. The bool is converted against the signature's type
        /// and written directly or through setField.
        /// </summary>
        public void setBooleanInstanceField(long objID, String fieldName, String signature, bool val)
        {
            try
            {
                ThreadIDWrapper iid = (ThreadIDWrapper)CallContext.GetData("threadID");
                Object caller = objectRegistry.lookup(objID);
                Type type = caller.GetType();

                Type fieldType = ArgConverter.getType(signature, false);
                FieldInfo fieldInfo = type.GetField(fieldName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                Object convertedVal = ArgConverter.convertOneArg(val, fieldType);

                if (iid != null)
                    threadTrueInvoker.setField(caller, fieldInfo, convertedVal, iid.ThreadID);
                else
                    fieldInfo.SetValue(caller, convertedVal);
                return;
            }
            catch (Exception e)
            {
                BELTATRADotNetObjID jid = (BELTATRADotNetObjID)objectRegistry.register(e);
                throw new BELTATRAException(e.Message, e.StackTrace, jid.dotNetObjID, jid.actualClassName);
            }
        }

        /// <summary>
        /// Accepts val as Object and relies on convertOneArg with fieldType to produce the stored
        /// value. A null val reaches convertOneArg unchanged.
        /// </summary>
        public void setObjectInstanceField(long objID, String fieldName, String signature, Object val)
        {
            try
            {
                ThreadIDWrapper iid = (ThreadIDWrapper)CallContext.GetData("threadID");
                Object caller = objectRegistry.lookup(objID);
                Type type = caller.GetType();

                Type fieldType = ArgConverter.getType(signature, false);
                FieldInfo fieldInfo = type.GetField(fieldName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                Object convertedVal = ArgConverter.convertOneArg(val, fieldType);
                
                if(iid != null)
                    threadTrueInvoker.setField(caller, fieldInfo, convertedVal, iid.ThreadID);
                else
                    fieldInfo.SetValue(caller, convertedVal);
                
                return;
            }
            catch (Exception e)
            {
                BELTATRADotNetObjID jid = (BELTATRADotNetObjID)objectRegistry.register(e);
                throw new BELTATRAException(e.Message, e.StackTrace, jid.dotNetObjID, jid.actualClassName);
            }
        }

        //the remote method invocation routines for static field access
        public int getIntStaticField(String className, String fieldName, Object genericParams)
        {
            // Reads a static int field of the class named by className. For a generic type, the
            // type arguments come from genericParams and close the type before the field lookup,
            // because a generic type's static fields belong to each constructed type.
            try
            {
                ThreadIDWrapper iid = (ThreadIDWrapper)CallContext.GetData("threadID");
                // className is resolved by ArgConverter, the same way signatures are resolved
                // elsewhere in this class.
                Type type = ArgConverter.getType(className, false);
                // Throwing inside the try sends DotNetClassNotFoundException through the catch
                // below. The caller therefore receives it registered and wrapped as a
                // BELTATRAException.
                if (type == null)
                    throw new DotNetClassNotFoundException(className);
                // IsGenericType is also true for already constructed types. MakeGenericType only
                // accepts a generic type definition and throws InvalidOperationException
                // otherwise, so a generic className must name the open type.
                if (type.IsGenericType)
                {
                    Array actualArgs = null;
                    // genericParams may be a BELTATRAArrayWrapper, whose Array is used, or an
                    // array itself. Anything else fails the Array cast, and a null makes Length
                    // throw. Both failures are reported through the catch.
                    BELTATRAArrayWrapper jarrayer = genericParams as BELTATRAArrayWrapper;
                    if (jarrayer != null)
                        actualArgs = (Array)jarrayer.Array;
                    else
                        actualArgs = (Array)genericParams;

                    int numparameters = actualArgs.Length;
                    Type[] parameterTypes = new Type[numparameters];
                    // Each element is converted to a Type by ArgConverter. Example: an open type
                    // with two parameters and genericParams holding two elements yields Type[2]
                    // for MakeGenericType. A count mismatch makes MakeGenericType throw
                    // ArgumentException.
                    for (int i = 0; i < numparameters; i++)
                        parameterTypes[i] = (Type)ArgConverter.convertOneArg(actualArgs.GetValue(i), typeof(Type));
                    type = type.MakeGenericType(parameterTypes);
                }
                // Without FlattenHierarchy, only static fields declared on this exact type are
                // found. Static fields inherited from base classes are not returned.
                FieldInfo fieldInfo = type.GetField(fieldName, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
                Object result;
                // Static access has no instance, so null is passed in place of the target on both
                // branches.
                if(iid != null)
                    result = threadTrueInvoker.getIntField(null, fieldInfo, iid.ThreadID);
                else
                    result = fieldInfo.GetValue(null);
                return ArgConverter.mapToInt(result);

            }
            catch (Exception e)
            {
                BELTATRADotNetObjID jid = (BELTATRADotNetObjID)objectRegistry.register(e);
                throw new BELTATRAException(e.Message, e.StackTrace, jid.dotNetObjID, jid.actualClassName);
            }
        }

        /// <summary>
        /// Short counterpart of getIntStaticField. It uses the same class resolution, generic
        /// closing and routing, with mapToShort producing the result.
        /// </summary>
        public short getShortStaticField(String className, String fieldName, Object genericParams)
        {
            try
            {
                ThreadIDWrapper iid = (ThreadIDWrapper)CallContext.GetData("threadID");
                Type type = ArgConverter.getType(className, false);
                if (type == null)
                    throw new DotNetClassNotFoundException(className);
                // Closing the generic type must happen before GetField, because the open
                // definition's static fields cannot be read.
                if (type.IsGenericType)
                {
                    Array actualArgs = null;
                    BELTATRAArrayWrapper jarrayer = genericParams as BELTATRAArrayWrapper;
                    if (jarrayer != null)
                        actualArgs = (Array)jarrayer.Array;
                    else
                        actualArgs = (Array)genericParams;

                    int numparameters = actualArgs.Length;
                    Type[] parameterTypes = new Type[numparameters];
                    for (int i = 0; i < numparameters; i++)
                        parameterTypes[i] = (Type)ArgConverter.convertOneArg(actualArgs.GetValue(i), typeof(Type));
                    type = type.MakeGenericType(parameterTypes);
                }
                FieldInfo fieldInfo = type.GetField(fieldName, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
                Object result;
                if(iid != null)
                    result = threadTrueInvoker.getShortField(null, fieldInfo, iid.ThreadID);
                else
                    result = fieldInfo.GetValue(null);
                // The routed and direct values both pass through mapToShort, so the return is
                // shaped the same way on both branches.
                return ArgConverter.mapToShort(result);
            }
            catch (Exception e)
            {
                BELTATRADotNetObjID jid = (BELTATRADotNetObjID)objectRegistry.register(e);
                throw new BELTATRAException(e.Message, e.StackTrace, jid.dotNetObjID, jid.actualClassName);
            }
        }

        /// <summary>
        /// Long counterpart of the static int reader, calling threadTrueInvoker.getlongField on the
        /// routed branch.
        /// </summary>
        public long getLongStaticField(String className, String fieldName, Object genericParams)
        {
            try
            {
                ThreadIDWrapper iid = (ThreadIDWrapper)CallContext.GetData("threadID");
                Type type = ArgConverter.getType(className, false);
                if (type == null)
                    throw new DotNetClassNotFoundException(className);
                if (type.IsGenericType)
                {
                    Array actualArgs = null;
                    BELTATRAArrayWrapper jarrayer = genericParams as BELTATRAArrayWrapper;
                    if (jarrayer != null)
                        actualArgs = (Array)jarrayer.Array;
                    else
                        actualArgs = (Array)genericParams;
                    // The constructed type is rebuilt from genericParams on every call. Nothing is
                    // kept between calls.
                    int numparameters = actualArgs.Length;
                    Type[] parameterTypes = new Type[numparameters];
                    for (int i = 0; i < numparameters; i++)
                        parameterTypes[i] = (Type)ArgConverter.convertOneArg(actualArgs.GetValue(i), typeof(Type));
                    type = type.MakeGenericType(parameterTypes);
                }
                FieldInfo fieldInfo = type.GetField(fieldName, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
                Object result;
                if(iid != null)
                    result = threadTrueInvoker.getlongField(null, fieldInfo, iid.ThreadID);
                else
                    result = fieldInfo.GetValue(null);
                return ArgConverter.mapToLong(result);
            }
            catch (Exception e)
            {
                BELTATRADotNetObjID jid = (BELTATRADotNetObjID)objectRegistry.register(e);
                throw new BELTATRAException(e.Message, e.StackTrace, jid.dotNetObjID, jid.actualClassName);
            }
        }

        /// <summary>
        /// Float counterpart of the static int reader, with getFloatField when routed and
        /// mapToFloat for the return value.
        /// </summary>
        public float getFloatStaticField(String className, String fieldName, Object genericParams)
        {
            try
            {
                ThreadIDWrapper iid = (ThreadIDWrapper)CallContext.GetData("threadID");
                Type type = ArgConverter.getType(className, false);
                if (type == null)
                    throw new DotNetClassNotFoundException(className);
                if (type.IsGenericType)
                {
                    Array actualArgs = null;
                    BELTATRAArrayWrapper jarrayer = genericParams as BELTATRAArrayWrapper;
                    if (jarrayer != null)
                        actualArgs = (Array)jarrayer.Array;
                    else
                        actualArgs = (Array)genericParams;

                    int numparameters = actualArgs.Length;
                    Type[] parameterTypes = new Type[numparameters];
                    for (int i = 0; i < numparameters; i++)
                        parameterTypes[i] = (Type)ArgConverter.convertOneArg(actualArgs.GetValue(i), typeof(Type));
                    type = type.MakeGenericType(parameterTypes);
                }
                // fieldInfo comes from the constructed type when generic parameters were applied,
                // so the value read belongs to that specific instantiation.
                FieldInfo fieldInfo = type.GetField(fieldName, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
                Object result;
                if(iid != null)
                    result = threadTrueInvoker.getFloatField(null, fieldInfo, iid.ThreadID);
                else
                    result = fieldInfo.GetValue(null);
                return ArgConverter.mapToFloat(result);
            }
            catch (Exception e)
            {
                BELTATRADotNetObjID jid = (BELTATRADotNetObjID)objectRegistry.register(e);
                throw new BELTATRAException(e.Message, e.StackTrace, jid.dotNetObjID, jid.actualClassName);
            }
        }

        /// <summary>
        /// Double counterpart of the static readers. It returns the routed value directly and
        /// unboxes the direct one.
        /// </summary>
        public double getDoubleStaticField(String className, String fieldName, Object genericParams)
        {
            try
            {
                ThreadIDWrapper iid = (ThreadIDWrapper)CallContext.GetData("threadID");
                Type type = ArgConverter.getType(className, false);
                if (type == null)
                    throw new DotNetClassNotFoundException(className);
                if (type.IsGenericType)
                {
                    Array actualArgs = null;
                    BELTATRAArrayWrapper jarrayer = genericParams as BELTATRAArrayWrapper;
                    if (jarrayer != null)
                        actualArgs = (Array)jarrayer.Array;
                    else
                        actualArgs = (Array)genericParams;
                    int numparameters = actualArgs.Length;
                    Type[] parameterTypes = new Type[numparameters];
                    for (int i = 0; i < numparameters; i++)
                        parameterTypes[i] = (Type)ArgConverter.convertOneArg(actualArgs.GetValue(i), typeof(Type));
                    type = type.MakeGenericType(parameterTypes);
                }
                FieldInfo fieldInfo = type.GetField(fieldName, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
                if(iid != null)
                    return threadTrueInvoker.getDoubleField(null, fieldInfo, iid.ThreadID);
                // The static field must hold exactly a double. Any other boxed numeric type throws
                // InvalidCastException here.
                return (double)fieldInfo.GetValue(null);
            }
            catch (Exception e)
            {
                BELTATRADotNetObjID jid = (BELTATRADotNetObjID)objectRegistry.register(e);
                throw new BELTATRAException(e.Message, e.StackTrace, jid.dotNetObjID, jid.actualClassName);
            }
        }

        /// <summary>
        /// Reads a static char field and returns its UTF-16 code unit as ushort, so 'A' is returned
        /// as 65.
        /// </summary>
        public ushort getCharStaticField(String className, String fieldName, Object genericParams)
        {
            try
            {
                ThreadIDWrapper iid = (ThreadIDWrapper)CallContext.GetData("threadID");
                Type type = ArgConverter.getType(className, false);
                if (type == null)
                    throw new DotNetClassNotFoundException(className);
                if (type.IsGenericType)
                {
                    Array actualArgs = null;
                    BELTATRAArrayWrapper jarrayer = genericParams as BELTATRAArrayWrapper;
                    if (jarrayer != null)
                        actualArgs = (Array)jarrayer.Array;
                    else
                        actualArgs = (Array)genericParams;
                    int numparameters = actualArgs.Length;
                    Type[] parameterTypes = new Type[numparameters];
                    for (int i = 0; i < numparameters; i++)
                        parameterTypes[i] = (Type)ArgConverter.convertOneArg(actualArgs.GetValue(i), typeof(Type));
                    type = type.MakeGenericType(parameterTypes);
                }
                FieldInfo fieldInfo = type.GetField(fieldName, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
                char result;
                if(iid != null)
                    result = threadTrueInvoker.getCharField(null, fieldInfo, iid.ThreadID);
                else
                    result = (char)fieldInfo.GetValue(null);
                return result;

            }
            catch (Exception e)
            {
                BELTATRADotNetObjID jid = (BELTATRADotNetObjID)objectRegistry.register(e);
                throw new BELTATRAException(e.Message, e.StackTrace, jid.dotNetObjID, jid.actualClassName);
            }
        }

        /// <summary>
        /// Signed byte counterpart of the static readers, returning the routed getByteField result
        /// directly.
        /// </summary>
        public sbyte getByteStaticField(String className, String fieldName, Object genericParams)
        {
            try
            {
                ThreadIDWrapper iid = (ThreadIDWrapper)CallContext.GetData("threadID");
                Type type = ArgConverter.getType(className, false);
                if (type == null)
                    throw new DotNetClassNotFoundException(className);
                if (type.IsGenericType)
                {
                    Array actualArgs = null;
                    BELTATRAArrayWrapper jarrayer = genericParams as BELTATRAArrayWrapper;
                    if (jarrayer != null)
                        actualArgs = (Array)jarrayer.Array;
                    else
                        actualArgs = (Array)genericParams;
                    int numparameters = actualArgs.Length;
                    Type[] parameterTypes = new Type[numparameters];
                    for (int i = 0; i < numparameters; i++)
                        parameterTypes[i] = (Type)ArgConverter.convertOneArg(actualArgs.GetValue(i), typeof(Type));
                    type = type.MakeGenericType(parameterTypes);
                }
                FieldInfo fieldInfo = type.GetField(fieldName, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
                if(iid != null)
                    return threadTrueInvoker.getByteField(null, fieldInfo, iid.ThreadID);
                // The unboxing cast requires a boxed sbyte exactly. A System.Byte static field
                // throws InvalidCastException here.
                return (sbyte)fieldInfo.GetValue(null);
            }
            catch (Exception e)
            {
                // As in every method of this class, the exception is registered first so that its
                // ID and actual class name can travel inside the BELTATRAException.
                BELTATRADotNetObjID jid = (BELTATRADotNetObjID)objectRegistry.register(e);
                throw new BELTATRAException(e.Message, e.StackTrace, jid.dotNetObjID, jid.actualClassName);
            }
        }
    }
}
