/*
 * Reads and writes static properties, indexed ones included, on .NET classes named by string, and
 * attaches handlers to static events, for a caller on the Java side. Every method follows the same
 * path: read the optional "threadID" slot from the call context, resolve the class through
 * ArgConverter, convert index values (and for setters the new value) to the declared .NET types,
 * and close a generic class over leading type arguments. The member is then reached either through
 * threadTrueInvoker with that thread ID or by reflection on the current thread. Object results and
 * every caught exception are registered in objectRegistry, and failures are rethrown as
 * BELTATRAException.
 */
using System;
using System.Reflection;
using System.Transactions;
using com.renrador.obrabex;
using System.Runtime.Remoting.Messaging;
using System.Security.Permissions;
using System.Runtime.Serialization.Formatters;
using System.Reflection.Emit;

namespace com.renrador.obrabex
{
    public partial class BELTATRADotNetDispatcher : MarshalByRefObject, IJNBDotNetDispatcher
    {
        /// <summary>
        /// Reads a static char property, which may be indexed, of the named class and returns it as
        /// a 16-bit unsigned value. signature gives the .NET types used to convert indexes, and for
        /// a generic class those leading entries are the type arguments. Every failure is rethrown
        /// as a BELTATRAException.
        /// </summary>
        public ushort getCharStaticProperty(string className, string propertyName, string[] signature, object indexes)
        {
            try {

            // The cast needs the slot to be empty or to hold a ThreadIDWrapper. When it is empty,
            // threadID is null and the property is read by reflection on the calling thread.
            // Otherwise the read goes through threadTrueInvoker with the stored ThreadID.
            ThreadIDWrapper threadID = (ThreadIDWrapper)System.Runtime.Remoting.Messaging.CallContext.GetData("threadID");
            // signature and indexes run in parallel: entry i of indexes is converted to the type
            // named by entry i of signature. An empty signature with empty indexes gives an empty
            // argumentList, which means a plain, non-indexed property.
            Type[] argumentTypes = ArgConverter.getTypes(signature, false);
            Array argumentList = ArgConverter.convertArgs(indexes, argumentTypes);
            // A null result from the lookup is turned into DotNetClassNotFoundException here, so
            // the code below can rely on c being set.
            Type c = ArgConverter.getType(className, false);
            if (c == null)
                throw new DotNetClassNotFoundException(className);
            // Example: a class with two type parameters and an argumentList of three entries uses
            // entries 0 and 1 as type arguments, and entry 2 becomes the single index value passed
            // to the getter.
            if (c.IsGenericType)
            {
                int numTypeArguments = c.GetGenericArguments().Length;
                Type[] typeArguments = new Type[numTypeArguments];
                // Array.Copy checks each element as it stores it into the Type[]. A leading entry
                // that is not a Type raises InvalidCastException. Fewer entries than type
                // parameters raises ArgumentException before the parameters array is sized.
                Array.Copy(argumentList, typeArguments, numTypeArguments);
                object[] parameters = new object[argumentList.Length - numTypeArguments];
                Array.Copy(argumentList, numTypeArguments, parameters, 0, parameters.Length);
                // MakeGenericType only accepts an open generic definition. If className already
                // names a constructed type, this throws InvalidOperationException, which is
                // reported through the catch like any other failure.
                c = c.MakeGenericType(typeArguments);
                object retValue;
                if (threadID != null)
                {
                    retValue = threadTrueInvoker.getProperty(c, propertyName, null, parameters, threadID.ThreadID);
                }
                else
                {
                    // The null target selects the static property. Without Instance or
                    // FlattenHierarchy in the flags, only static properties declared on c itself
                    // are found, public or not. The parameters array carries the index values, and
                    // an empty array reads a plain property.
                    retValue = c.InvokeMember(propertyName, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.GetProperty,
                        null, null, parameters);
                }
                // This is an unboxing cast, so the property must return a boxed char. A boxed int
                // 65 throws InvalidCastException rather than becoming 'A'. The char is then
                // widened to the ushort return type, so 'A' goes back as 65.
                return (char)retValue;
            }
            else
            {
                object retValue;
                if (threadID != null)
                {
                    // The cast requires convertArgs to have produced an object[]. The whole list
                    // serves as index values because no type arguments are taken off the front.
                    retValue = threadTrueInvoker.getProperty(c, propertyName, null, (object[])argumentList, threadID.ThreadID);
                }
                else
                {
                    retValue = c.InvokeMember(propertyName, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.GetProperty,
                    null, null, (object[])argumentList);
                }
                return (char)retValue;
            }
            }
            catch (Exception e)
            {
                // The exception is stored in the object registry so the Java side can refer to it
                // later by its ID. Only its message, stack trace and registry ID cross the
                // boundary, inside the BELTATRAException.
                BELTATRADotNetObjID dotNetID = (BELTATRADotNetObjID)objectRegistry.register(e);
                throw new BELTATRAException(e.Message, e.StackTrace, dotNetID.dotNetObjID, dotNetID.actualClassName);
            }
        }

        /// <summary>
        /// Same resolution and dispatch as the char getter, for a property read as sbyte. The final
        /// cast is an unbox, so a property declared as byte (0 to 255) fails with
        /// InvalidCastException instead of being narrowed.
        /// </summary>
        public sbyte getByteStaticProperty(string className, string propertyName, string[] signature, object indexes)
        {
            try
            {
                // An empty slot yields null and selects the direct reflection path below.
                ThreadIDWrapper threadID = (ThreadIDWrapper)System.Runtime.Remoting.Messaging.CallContext.GetData("threadID");
                Type[] argumentTypes = ArgConverter.getTypes(signature, false);
                Array argumentList = ArgConverter.convertArgs(indexes, argumentTypes);
                Type c = ArgConverter.getType(className, false);
                if (c == null)
                    throw new DotNetClassNotFoundException(className);
                if (c.IsGenericType)
                {
                    // Example: a class with one type parameter and argumentList [typeof(string),
                    // 3] closes over string and reads the property with index 3.
                    int numTypeArguments = c.GetGenericArguments().Length;
                    Type[] typeArguments = new Type[numTypeArguments];
                    Array.Copy(argumentList, typeArguments, numTypeArguments);
                    object[] parameters = new object[argumentList.Length - numTypeArguments];
                    Array.Copy(argumentList, numTypeArguments, parameters, 0, parameters.Length);
                    c = c.MakeGenericType(typeArguments);
                    object retValue;
                    if (threadID != null)
                    {
                        retValue = threadTrueInvoker.getProperty(c, propertyName, null, parameters, threadID.ThreadID);
                    }
                    else
                    {
                        retValue = c.InvokeMember(propertyName, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.GetProperty,
                            null, null, parameters);
                    }
                    // The boxed value must be exactly an sbyte, so -5 comes back as -5. Any other
                    // boxed type, including short or byte, throws and is reported by the catch.
                    return (sbyte)retValue;
                }
                else
                {
                    object retValue;
                    if (threadID != null)
                    {
                        retValue = threadTrueInvoker.getProperty(c, propertyName, null, (object[])argumentList, threadID.ThreadID);
                    }
                    else
                    {
                        retValue = c.InvokeMember(propertyName, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.GetProperty,
                        null, null, (object[])argumentList);
                    }
                    return (sbyte)retValue;
                }
            }
            catch (Exception e)
            {
                // On the direct path, an exception thrown inside the property getter reaches this
                // catch wrapped in TargetInvocationException, so e.Message and e.StackTrace are
                // the wrapper's.
                BELTATRADotNetObjID dotNetID = (BELTATRADotNetObjID)objectRegistry.register(e);
                throw new BELTATRAException(e.Message, e.StackTrace, dotNetID.dotNetObjID, dotNetID.actualClassName);
            }
        }

        /// <summary>
        /// Boolean counterpart of the char and byte getters. It follows the same path and differs
        /// only in the final unboxing cast.
        /// </summary>
        public bool getBooleanStaticProperty(string className, string propertyName, string[] signature, object indexes)
        {
            try
            {
                ThreadIDWrapper threadID = (ThreadIDWrapper)System.Runtime.Remoting.Messaging.CallContext.GetData("threadID");
                Type[] argumentTypes = ArgConverter.getTypes(signature, false);
                Array argumentList = ArgConverter.convertArgs(indexes, argumentTypes);
                Type c = ArgConverter.getType(className, false);
                if (c == null)
                    throw new DotNetClassNotFoundException(className);
                // Type arguments come off the front of argumentList only when the resolved class
                // is generic. For a non-generic class every converted entry is an index.
                if (c.IsGenericType)
                {
                    int numTypeArguments = c.GetGenericArguments().Length;
                    Type[] typeArguments = new Type[numTypeArguments];
                    Array.Copy(argumentList, typeArguments, numTypeArguments);
                    object[] parameters = new object[argumentList.Length - numTypeArguments];
                    Array.Copy(argumentList, numTypeArguments, parameters, 0, parameters.Length);
                    c = c.MakeGenericType(typeArguments);
                    object retValue;
                    if (threadID != null)
                    {
                        retValue = threadTrueInvoker.getProperty(c, propertyName, null, parameters, threadID.ThreadID);
                    }
                    else
                    {
                        retValue = c.InvokeMember(propertyName, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.GetProperty,
                            null, null, parameters);
                    }
                    // A null or non-bool result makes the unboxing cast throw, and the catch
                    // reports it like a reflection failure.
                    return (bool)retValue;
                }
                else
                {
                    object retValue;
                    if (threadID != null)
                    {
                        retValue = threadTrueInvoker.getProperty(c, propertyName, null, (object[])argumentList, threadID.ThreadID);
                    }
                    else
                    {
                        retValue = c.InvokeMember(propertyName, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.GetProperty,
                        null, null, (object[])argumentList);
                    }
                    // Only a boxed bool unboxes here. A boxed 1 or "true" throws instead of
                    // converting.
                    return (bool)retValue;
                }
            }
            catch (Exception e)
            {
                BELTATRADotNetObjID dotNetID = (BELTATRADotNetObjID)objectRegistry.register(e);
                throw new BELTATRAException(e.Message, e.StackTrace, dotNetID.dotNetObjID, dotNetID.actualClassName);
            }
        }

        /// <summary>
        /// Reads a static property of any type. indexSignature plays the role that signature has in
        /// the typed getters. The value is not returned directly: it goes through
        /// objectRegistry.register, and whatever the registry returns is what the caller receives.
        /// </summary>
        public object getObjectStaticProperty(string className, string propertyName, string signature, string[] indexSignature, object indexes)
        {
            try
            {
                ThreadIDWrapper threadID = (ThreadIDWrapper)System.Runtime.Remoting.Messaging.CallContext.GetData("threadID");
                // Index conversion happens before the class is looked up, so a bad index signature
                // fails before an unknown class name would.
                Type[] argumentTypes = ArgConverter.getTypes(indexSignature, false);
                Array argumentList = ArgConverter.convertArgs(indexes, argumentTypes);
                Type c = ArgConverter.getType(className, false);
                if (c == null)
                    throw new DotNetClassNotFoundException(className);
                if (c.IsGenericType)
                {
                    int numTypeArguments = c.GetGenericArguments().Length;
                    Type[] typeArguments = new Type[numTypeArguments];
                    // As in the typed getters, the leading converted entries must be Type objects
                    // or the copy throws.
                    Array.Copy(argumentList, typeArguments, numTypeArguments);
                    object[] parameters = new object[argumentList.Length - numTypeArguments];
                    Array.Copy(argumentList, numTypeArguments, parameters, 0, parameters.Length);
                    c = c.MakeGenericType(typeArguments);
                    object retValue;
                    if (threadID != null)
                    {
                        retValue = threadTrueInvoker.getProperty(c, propertyName, null, parameters, threadID.ThreadID);
                    }
                    else
                    {
                        retValue = c.InvokeMember(propertyName, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.GetProperty,
                            null, null, parameters);
                    }
                    // Registration gives the caller a registry entry in place of the raw .NET
                    // object, the same mechanism the catch uses to expose exceptions.
                    return objectRegistry.register(retValue);
                }
                else
                {
                    object retValue;
                    if (threadID != null)
                    {
                        retValue = threadTrueInvoker.getProperty(c, propertyName, null, (object[])argumentList, threadID.ThreadID);
                    }
                    else
                    {
                        retValue = c.InvokeMember(propertyName, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.GetProperty,
                        null, null, (object[])argumentList);
                    }
                    // A null property value is handed to register as well. Its treatment is left
                    // to the registry.
                    return objectRegistry.register(retValue);
                }
            }
            catch (Exception e)
            {
                BELTATRADotNetObjID dotNetID = (BELTATRADotNetObjID)objectRegistry.register(e);
                throw new BELTATRAException(e.Message, e.StackTrace, dotNetID.dotNetObjID, dotNetID.actualClassName);
            }
        }

        /// <summary>
        /// Writes a static property from an int. Unlike the getters, the class is resolved before
        /// anything is converted, so an unknown class name fails before any signature or index
        /// conversion is attempted.
        /// </summary>
        public void setIntStaticProperty(string className, string propertyName, string signature, int val, string[] indexSignature, object indexes)
        {
            try
            {
                ThreadIDWrapper threadID = (ThreadIDWrapper)System.Runtime.Remoting.Messaging.CallContext.GetData("threadID");

                Type c = ArgConverter.getType(className, false);
                if (c == null)
                    throw new DotNetClassNotFoundException(className);
                // signature names the property's .NET type, and convertOneArg turns val into a
                // value of that type. For example, the same int may be stored into a property of
                // another numeric type if the converter supports it.
                Type signatureType = ArgConverter.getType(signature, false);
                Type[] argumentTypes = ArgConverter.getTypes(indexSignature, false);
                object argument = ArgConverter.convertOneArg(val, signatureType);
                Array argumentList = ArgConverter.convertArgs(indexes, argumentTypes);
                if (c.IsGenericType)
                {
                    int numTypeArguments = c.GetGenericArguments().Length;
                    Type[] typeArguments = new Type[numTypeArguments];
                    Array.Copy(argumentList, typeArguments, numTypeArguments);
                    // The extra slot holds the new value. Example: two type parameters and an
                    // argumentList of three entries give parameters of length 2, with the one
                    // index first and the value last.
                    object[] parameters = new object[argumentList.Length - numTypeArguments + 1];
                    Array.Copy(argumentList, numTypeArguments, parameters, 0, parameters.Length - 1);
                    // InvokeMember with SetProperty treats the last element of the argument array
                    // as the value to assign and the elements before it as indexes. Moving the
                    // value anywhere else would mix it up with the indexes.
                    parameters[parameters.Length - 1] = argument;
                    c = c.MakeGenericType(typeArguments);
                    if (threadID != null)
                    {
                        threadTrueInvoker.setProperty(c, propertyName, null, parameters, threadID.ThreadID);
                    }
                    else
                    {
                        // The null target makes this a static set. A missing property or a
                        // read-only one makes reflection throw, and the catch reports it.
                        c.InvokeMember(propertyName, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.SetProperty,
                            null, null, parameters);
                    }
                }
                else
                {
                    // Example: with no indexes, length is 0 and parameters is just [argument],
                    // which sets a plain static property.
                    int length = argumentList.Length;
                    object[] parameters = new object[length + 1];
                    Array.Copy(argumentList, parameters, length);
                    parameters[length] = argument;
                    if (threadID != null)
                    {
                        threadTrueInvoker.setProperty(c, propertyName, null, parameters, threadID.ThreadID);
                    }
                    else
                    {
                        c.InvokeMember(propertyName, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.SetProperty,
                            null, null, parameters);
                    }
                }
            }
            catch (Exception e)
            {
                BELTATRADotNetObjID dotNetID = (BELTATRADotNetObjID)objectRegistry.register(e);
                throw new BELTATRAException(e.Message, e.StackTrace, dotNetID.dotNetObjID, dotNetID.actualClassName);
            }
        }

        /// <summary>
        /// Short counterpart of setIntStaticProperty with the same order of steps: resolve class,
        /// convert value and indexes, build the argument array with the value last, then dispatch.
        /// </summary>
        public void setShortStaticProperty(string className, string propertyName, string signature, short val, string[] indexSignature, object indexes)
        {
            try {

            ThreadIDWrapper threadID = (ThreadIDWrapper)System.Runtime.Remoting.Messaging.CallContext.GetData("threadID");

            Type c = ArgConverter.getType(className, false);
            if (c == null)
                throw new DotNetClassNotFoundException(className);
            Type signatureType = ArgConverter.getType(signature, false);
            Type[] argumentTypes = ArgConverter.getTypes(indexSignature, false);
            // The new value is converted before the index values. A conversion failure on the
            // value is therefore reported even when the indexes are also wrong.
            object argument = ArgConverter.convertOneArg(val, signatureType);
            Array argumentList = ArgConverter.convertArgs(indexes, argumentTypes);
            if (c.IsGenericType)
            {
                int numTypeArguments = c.GetGenericArguments().Length;
                Type[] typeArguments = new Type[numTypeArguments];
                Array.Copy(argumentList, typeArguments, numTypeArguments);
                // Example: one type parameter and argumentList [typeof(int)] give parameters of
                // length 1, holding only the value, so a plain property is set on the closed type.
                object[] parameters = new object[argumentList.Length - numTypeArguments + 1];
                Array.Copy(argumentList, numTypeArguments, parameters, 0, parameters.Length - 1);
                parameters[parameters.Length - 1] = argument;
                c = c.MakeGenericType(typeArguments);
                if (threadID != null)
                {
                    threadTrueInvoker.setProperty(c, propertyName, null, parameters, threadID.ThreadID);
                }
                else
                {
                    c.InvokeMember(propertyName, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.SetProperty,
                        null, null, parameters);
                }
            }
            else
            {
                // Non-generic layout: all converted entries are indexes in their original order,
                // followed by the value.
                int length = argumentList.Length;
                object[] parameters = new object[length + 1];
                Array.Copy(argumentList, parameters, length);
                parameters[length] = argument;
                if (threadID != null)
                {
                    threadTrueInvoker.setProperty(c, propertyName, null, parameters, threadID.ThreadID);
                }
                else
                {
                    c.InvokeMember(propertyName, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.SetProperty,
                        null, null, parameters);
                }
            }
            }
            catch (Exception e)
            {
                BELTATRADotNetObjID dotNetID = (BELTATRADotNetObjID)objectRegistry.register(e);
                throw new BELTATRAException(e.Message, e.StackTrace, dotNetID.dotNetObjID, dotNetID.actualClassName);
            }
        }

        /// <summary>
        /// Long counterpart of the int setter. The 64-bit val is passed through convertOneArg to
        /// the property's declared type.
        /// </summary>
        public void setLongStaticProperty(string className, string propertyName, string signature, long val, string[] indexSignature, object indexes)
        {
            try {
                ThreadIDWrapper threadID = (ThreadIDWrapper)System.Runtime.Remoting.Messaging.CallContext.GetData("threadID");

                Type c = ArgConverter.getType(className, false);
                if (c == null)
                    throw new DotNetClassNotFoundException(className);
                Type signatureType = ArgConverter.getType(signature, false);
                Type[] argumentTypes = ArgConverter.getTypes(indexSignature, false);
                // signatureType comes from signature, not from indexSignature. The two lists
                // describe different things: the property type and the index types.
                object argument = ArgConverter.convertOneArg(val, signatureType);
                Array argumentList = ArgConverter.convertArgs(indexes, argumentTypes);
                if (c.IsGenericType)
                {
                    int numTypeArguments = c.GetGenericArguments().Length;
                    Type[] typeArguments = new Type[numTypeArguments];
                    Array.Copy(argumentList, typeArguments, numTypeArguments);
                    // Example: two type parameters and an argumentList of four entries give
                    // parameters of length 3: two indexes, then the value.
                    object[] parameters = new object[argumentList.Length - numTypeArguments + 1];
                    Array.Copy(argumentList, numTypeArguments, parameters, 0, parameters.Length - 1);
                    parameters[parameters.Length - 1] = argument;
                    c = c.MakeGenericType(typeArguments);
                    if (threadID != null)
                    {
                        threadTrueInvoker.setProperty(c, propertyName, null, parameters, threadID.ThreadID);
                    }
                    else
                    {
                        c.InvokeMember(propertyName, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.SetProperty,
                            null, null, parameters);
                    }
                }
                else
                {
                    // For two indexes, length is 2, and parameters becomes [index0, index1,
                    // value].
                    int length = argumentList.Length;
                    object[] parameters = new object[length + 1];
                    Array.Copy(argumentList, parameters, length);
                    parameters[length] = argument;
                    if (threadID != null)
                    {
                        threadTrueInvoker.setProperty(c, propertyName, null, parameters, threadID.ThreadID);
                    }
                    else
                    {
                        c.InvokeMember(propertyName, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.SetProperty,
                            null, null, parameters);
                    }
                }
            }
            catch (Exception e)
            {
                BELTATRADotNetObjID dotNetID = (BELTATRADotNetObjID)objectRegistry.register(e);
                throw new BELTATRAException(e.Message, e.StackTrace, dotNetID.dotNetObjID, dotNetID.actualClassName);
            }
        }

        /// <summary>
        /// Float counterpart of the setters above, with the same argument layout and dispatch.
        /// </summary>
        public void setFloatStaticProperty(string className, string propertyName, string signature, float val, string[] indexSignature, object indexes)
        {
            try {

            ThreadIDWrapper threadID = (ThreadIDWrapper)System.Runtime.Remoting.Messaging.CallContext.GetData("threadID");

            Type c = ArgConverter.getType(className, false);
            if (c == null)
                throw new DotNetClassNotFoundException(className);
            Type signatureType = ArgConverter.getType(signature, false);
            Type[] argumentTypes = ArgConverter.getTypes(indexSignature, false);
            // Any narrowing or widening of the float to the property's type is done by
            // convertOneArg against signatureType, not by this method.
            object argument = ArgConverter.convertOneArg(val, signatureType);
            Array argumentList = ArgConverter.convertArgs(indexes, argumentTypes);
            if (c.IsGenericType)
            {
                int numTypeArguments = c.GetGenericArguments().Length;
                Type[] typeArguments = new Type[numTypeArguments];
                Array.Copy(argumentList, typeArguments, numTypeArguments);
                // The count subtracted is the number of the class's own generic parameters, so the
                // leading type arguments are left out of the array passed to the setter.
                object[] parameters = new object[argumentList.Length - numTypeArguments + 1];
                Array.Copy(argumentList, numTypeArguments, parameters, 0, parameters.Length - 1);
                parameters[parameters.Length - 1] = argument;
                c = c.MakeGenericType(typeArguments);
                if (threadID != null)
                {
                    threadTrueInvoker.setProperty(c, propertyName, null, parameters, threadID.ThreadID);
                }
                else
                {
                    c.InvokeMember(propertyName, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.SetProperty,
                        null, null, parameters);
                }
            }
            else
            {
                // Index values keep their positions, and the new value takes the last slot as
                // SetProperty requires.
                int length = argumentList.Length;
                object[] parameters = new object[length + 1];
                Array.Copy(argumentList, parameters, length);
                parameters[length] = argument;
                if (threadID != null)
                {
                    threadTrueInvoker.setProperty(c, propertyName, null, parameters, threadID.ThreadID);
                }
                else
                {
                    c.InvokeMember(propertyName, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.SetProperty,
                        null, null, parameters);
                }
            }
            }
            catch (Exception e)
            {
                BELTATRADotNetObjID dotNetID = (BELTATRADotNetObjID)objectRegistry.register(e);
                throw new BELTATRAException(e.Message, e.StackTrace, dotNetID.dotNetObjID, dotNetID.actualClassName);
            }
        }

        /// <summary>
        /// Double counterpart of the setters above. It resolves the class first, then converts,
        /// then sets through threadTrueInvoker or InvokeMember.
        /// </summary>
        public void setDoubleStaticProperty(string className, string propertyName, string signature, double val, string[] indexSignature, object indexes)
        {
            try {

            ThreadIDWrapper threadID = (ThreadIDWrapper)System.Runtime.Remoting.Messaging.CallContext.GetData("threadID");

            Type c = ArgConverter.getType(className, false);
            if (c == null)
                throw new DotNetClassNotFoundException(className);
            // A signature that resolves to nothing leaves signatureType null. What convertOneArg
            // does with that decides whether the set fails here.
            Type signatureType = ArgConverter.getType(signature, false);
            Type[] argumentTypes = ArgConverter.getTypes(indexSignature, false);
            object argument = ArgConverter.convertOneArg(val, signatureType);
            Array argumentList = ArgConverter.convertArgs(indexes, argumentTypes);
            if (c.IsGenericType)
            {
                int numTypeArguments = c.GetGenericArguments().Length;
                Type[] typeArguments = new Type[numTypeArguments];
                Array.Copy(argumentList, typeArguments, numTypeArguments);
                // Example: one type parameter and argumentList [typeof(double), 0] give parameters
                // [0, value], setting index 0 on the closed type.
                object[] parameters = new object[argumentList.Length - numTypeArguments + 1];
                Array.Copy(argumentList, numTypeArguments, parameters, 0, parameters.Length - 1);
                parameters[parameters.Length - 1] = argument;
                c = c.MakeGenericType(typeArguments);
                if (threadID != null)
                {
                    threadTrueInvoker.setProperty(c, propertyName, null, parameters, threadID.ThreadID);
                }
                else
                {
                    c.InvokeMember(propertyName, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.SetProperty,
                        null, null, parameters);
                }
            }
            else
            {
                // The non-generic branch never uses MakeGenericType, so argumentList may hold any
                // number of index values, including none.
                int length = argumentList.Length;
                object[] parameters = new object[length + 1];
                Array.Copy(argumentList, parameters, length);
                parameters[length] = argument;
                if (threadID != null)
                {
                    threadTrueInvoker.setProperty(c, propertyName, null, parameters, threadID.ThreadID);
                }
                else
                {
                    c.InvokeMember(propertyName, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.SetProperty,
                        null, null, parameters);
                }
            }
            }
            catch (Exception e)
            {
                BELTATRADotNetObjID dotNetID = (BELTATRADotNetObjID)objectRegistry.register(e);
                throw new BELTATRAException(e.Message, e.StackTrace, dotNetID.dotNetObjID, dotNetID.actualClassName);
            }
        }

        /// <summary>
        /// Sets a char property from a 16-bit unsigned value. val arrives as ushort, and
        /// convertOneArg with the declared property type turns it into the value that is stored.
        /// </summary>
        public void setCharStaticProperty(string className, string propertyName, string signature, ushort val, string[] indexSignature, object indexes)
        {
            try {

            ThreadIDWrapper threadID = (ThreadIDWrapper)System.Runtime.Remoting.Messaging.CallContext.GetData("threadID");

            Type c = ArgConverter.getType(className, false);
            if (c == null)
                throw new DotNetClassNotFoundException(className);
            Type signatureType = ArgConverter.getType(signature, false);
            Type[] argumentTypes = ArgConverter.getTypes(indexSignature, false);
            // The conversion target is the property's declared type, so the same ushort may end up
            // as a char or as another type that signature names.
            object argument = ArgConverter.convertOneArg(val, signatureType);
            Array argumentList = ArgConverter.convertArgs(indexes, argumentTypes);
            if (c.IsGenericType)
            {
                int numTypeArguments = c.GetGenericArguments().Length;
                Type[] typeArguments = new Type[numTypeArguments];
                Array.Copy(argumentList, typeArguments, numTypeArguments);
                // The size is argumentList.Length - numTypeArguments + 1, so a list holding only
                // the type arguments still leaves one slot for the value.
                object[] parameters = new object[argumentList.Length - numTypeArguments + 1];
                Array.Copy(argumentList, numTypeArguments, parameters, 0, parameters.Length - 1);
                parameters[parameters.Length - 1] = argument;
                c = c.MakeGenericType(typeArguments);
                if (threadID != null)
                {
                    threadTrueInvoker.setProperty(c, propertyName, null, parameters, threadID.ThreadID);
                }
                else
                {
                    c.InvokeMember(propertyName, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.SetProperty,
                        null, null, parameters);
                }
            }
            else
            {
                // Copying into a new array one longer than argumentList keeps the converted list
                // unchanged and places the value after the indexes.
                int length = argumentList.Length;
                object[] parameters = new object[length + 1];
                Array.Copy(argumentList, parameters, length);
                parameters[length] = argument;
                if (threadID != null)
                {
                    threadTrueInvoker.setProperty(c, propertyName, null, parameters, threadID.ThreadID);
                }
                else
                {
                    c.InvokeMember(propertyName, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.SetProperty,
                        null, null, parameters);
                }
            }
            }
            catch (Exception e)
            {
                BELTATRADotNetObjID dotNetID = (BELTATRADotNetObjID)objectRegistry.register(e);
                throw new BELTATRAException(e.Message, e.StackTrace, dotNetID.dotNetObjID, dotNetID.actualClassName);
            }
        }

        /// <summary>
        /// Sbyte counterpart of the setters above, with the same layout of type arguments, indexes
        /// and value.
        /// </summary>
        public void setByteStaticProperty(string className, string propertyName, string signature, sbyte val, string[] indexSignature, object indexes)
        {
            try
            {
                ThreadIDWrapper threadID = (ThreadIDWrapper)System.Runtime.Remoting.Messaging.CallContext.GetData("threadID");

                Type c = ArgConverter.getType(className, false);
                if (c == null)
                    throw new DotNetClassNotFoundException(className);
                Type signatureType = ArgConverter.getType(signature, false);
                Type[] argumentTypes = ArgConverter.getTypes(indexSignature, false);
                // convertOneArg maps the signed 8-bit val to signatureType. Range checks, if any,
                // happen there.
                object argument = ArgConverter.convertOneArg(val, signatureType);
                Array argumentList = ArgConverter.convertArgs(indexes, argumentTypes);
                if (c.IsGenericType)
                {
                    int numTypeArguments = c.GetGenericArguments().Length;
                    Type[] typeArguments = new Type[numTypeArguments];
                    Array.Copy(argumentList, typeArguments, numTypeArguments);
                    // Example: two type parameters and an argumentList of two entries give
                    // parameters of length 1, holding only the value.
                    object[] parameters = new object[argumentList.Length - numTypeArguments + 1];
                    Array.Copy(argumentList, numTypeArguments, parameters, 0, parameters.Length - 1);
                    parameters[parameters.Length - 1] = argument;
                    c = c.MakeGenericType(typeArguments);
                    if (threadID != null)
                    {
                        threadTrueInvoker.setProperty(c, propertyName, null, parameters, threadID.ThreadID);
                    }
                    else
                    {
                        c.InvokeMember(propertyName, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.SetProperty,
                            null, null, parameters);
                    }
                }
                else
                {
                    // With no type arguments to strip, every converted entry is an index.
                    int length = argumentList.Length;
                    object[] parameters = new object[length + 1];
                    Array.Copy(argumentList, parameters, length);
                    parameters[length] = argument;
                    if (threadID != null)
                    {
                        threadTrueInvoker.setProperty(c, propertyName, null, parameters, threadID.ThreadID);
                    }
                    else
                    {
                        c.InvokeMember(propertyName, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.SetProperty,
                            null, null, parameters);
                    }
                }
            }
            catch (Exception e)
            {
                BELTATRADotNetObjID dotNetID = (BELTATRADotNetObjID)objectRegistry.register(e);
                throw new BELTATRAException(e.Message, e.StackTrace, dotNetID.dotNetObjID, dotNetID.actualClassName);
            }
        }

        /// <summary>
        /// Boolean counterpart of the setters above. val is converted to the declared property type
        /// before it is passed in the last slot.
        /// </summary>
        public void setBooleanStaticProperty(string className, string propertyName, string signature, bool val, string[] indexSignature, object indexes)
        {
            try
            {
                ThreadIDWrapper threadID = (ThreadIDWrapper)System.Runtime.Remoting.Messaging.CallContext.GetData("threadID");

                Type c = ArgConverter.getType(className, false);
                if (c == null)
                    throw new DotNetClassNotFoundException(className);
                Type signatureType = ArgConverter.getType(signature, false);
                Type[] argumentTypes = ArgConverter.getTypes(indexSignature, false);
                // The value is converted once, before the generic or non-generic branch is chosen,
                // so both branches store the same argument.
                object argument = ArgConverter.convertOneArg(val, signatureType);
                Array argumentList = ArgConverter.convertArgs(indexes, argumentTypes);
                if (c.IsGenericType)
                {
                    int numTypeArguments = c.GetGenericArguments().Length;
                    Type[] typeArguments = new Type[numTypeArguments];
                    Array.Copy(argumentList, typeArguments, numTypeArguments);
                    // The leading entries of argumentList must be Type objects for the copy into
                    // typeArguments to succeed.
                    object[] parameters = new object[argumentList.Length - numTypeArguments + 1];
                    Array.Copy(argumentList, numTypeArguments, parameters, 0, parameters.Length - 1);
                    parameters[parameters.Length - 1] = argument;
                    c = c.MakeGenericType(typeArguments);
                    if (threadID != null)
                    {
                        threadTrueInvoker.setProperty(c, propertyName, null, parameters, threadID.ThreadID);
                    }
                    else
                    {
                        c.InvokeMember(propertyName, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.SetProperty,
                            null, null, parameters);
                    }
                }
                else
                {
                    // length comes from the converted list, so it matches the number of index
                    // types in indexSignature.
                    int length = argumentList.Length;
                    object[] parameters = new object[length + 1];
                    Array.Copy(argumentList, parameters, length);
                    parameters[length] = argument;
                    if (threadID != null)
                    {
                        threadTrueInvoker.setProperty(c, propertyName, null, parameters, threadID.ThreadID);
                    }
                    else
                    {
                        c.InvokeMember(propertyName, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.SetProperty,
                            null, null, parameters);
                    }
                }
            }
            catch (Exception e)
            {
                BELTATRADotNetObjID dotNetID = (BELTATRADotNetObjID)objectRegistry.register(e);
                throw new BELTATRAException(e.Message, e.StackTrace, dotNetID.dotNetObjID, dotNetID.actualClassName);
            }
        }

        /// <summary>
        /// Sets a static property from an arbitrary object. The object goes through convertOneArg
        /// against the declared property type, like the primitive setters.
        /// </summary>
        public void setObjectStaticProperty(string className, string propertyName, string signature, object val, string[] indexSignature, object indexes)
        {
            try
            {
                ThreadIDWrapper threadID = (ThreadIDWrapper)System.Runtime.Remoting.Messaging.CallContext.GetData("threadID");

                Type c = ArgConverter.getType(className, false);
                if (c == null)
                    throw new DotNetClassNotFoundException(className);
                Type signatureType = ArgConverter.getType(signature, false);
                Type[] argumentTypes = ArgConverter.getTypes(indexSignature, false);
                // val itself is not assigned directly. Only the converted result reaches the
                // setter.
                object argument = ArgConverter.convertOneArg(val, signatureType);
                Array argumentList = ArgConverter.convertArgs(indexes, argumentTypes);
                if (c.IsGenericType)
                {
                    int numTypeArguments = c.GetGenericArguments().Length;
                    Type[] typeArguments = new Type[numTypeArguments];
                    Array.Copy(argumentList, typeArguments, numTypeArguments);
                    // Example: one type parameter and argumentList [typeof(string), "key"] give
                    // parameters ["key", argument] on the closed type.
                    object[] parameters = new object[argumentList.Length - numTypeArguments + 1];
                    Array.Copy(argumentList, numTypeArguments, parameters, 0, parameters.Length - 1);
                    parameters[parameters.Length - 1] = argument;
                    c = c.MakeGenericType(typeArguments);
                    if (threadID != null)
                    {
                        threadTrueInvoker.setProperty(c, propertyName, null, parameters, threadID.ThreadID);
                    }
                    else
                    {
                        c.InvokeMember(propertyName, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.SetProperty,
                            null, null, parameters);
                    }
                }
                else
                {
                    // The last slot carries the converted object, and every earlier slot carries
                    // an index.
                    int length = argumentList.Length;
                    object[] parameters = new object[length + 1];
                    Array.Copy(argumentList, parameters, length);
                    parameters[length] = argument;
                    if (threadID != null)
                    {
                        threadTrueInvoker.setProperty(c, propertyName, null, parameters, threadID.ThreadID);
                    }
                    else
                    {
                        c.InvokeMember(propertyName, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.SetProperty,
                            null, null, parameters);
                    }
                }
            }
            catch (Exception e)
            {
                BELTATRADotNetObjID dotNetID = (BELTATRADotNetObjID)objectRegistry.register(e);
                throw new BELTATRAException(e.Message, e.StackTrace, dotNetID.dotNetObjID, dotNetID.actualClassName);
            }
        }

        /// <summary>
        /// Subscribes a handler to a static event. val holds the arguments as one array: leading
        /// entries are the class's type arguments when the class is generic, and the last entry is
        /// the handler.
        /// </summary>
        public void addStaticEvent(string className, string eventName, string signature, object val)
        {
            try {

            ThreadIDWrapper threadID = (ThreadIDWrapper)System.Runtime.Remoting.Messaging.CallContext.GetData("threadID");

            // The handler type is resolved from signature. If it names an open generic delegate,
            // it is replaced by the event's own handler type further down.
            Type c = ArgConverter.getType(className, false);
            Type signatureType = ArgConverter.getType(signature, false);
            object[] argumentList;
            // val arrives either wrapped in a BELTATRAArrayWrapper or as a bare object[]. Any other
            // shape makes the cast throw, and that failure is reported like every other one.
            BELTATRAArrayWrapper argArrayWrapper = val as BELTATRAArrayWrapper;
            if (argArrayWrapper != null)
                argumentList = (object[])argArrayWrapper.Array;
            else
                argumentList = (object[])val;
            if (c.IsGenericType)
            {
                int numTypeArguments = c.GetGenericArguments().Length;
                Type[] typeArguments = new Type[numTypeArguments];
                // Unlike the property methods, each type argument here goes through convertOneArg
                // to typeof(Type) instead of a typed Array.Copy. The entries need not already be
                // Type objects, as long as the converter can produce one.
                for (int i = 0; i < numTypeArguments; i++)
                {
                    typeArguments[i] = (Type)ArgConverter.convertOneArg(argumentList[i], typeof(Type));
                }
                c = c.MakeGenericType(typeArguments);
            }
            // The lookup covers public and non-public static events declared on c.
            EventInfo eventInfo = c.GetEvent(eventName, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            // A generic definition such as EventHandler<> cannot be instantiated as a delegate.
            // The closed handler type of the event, for example EventHandler<SomeArgs>, is used
            // instead, so the caller need not spell out the arguments.
            if (signatureType.IsGenericTypeDefinition)
                signatureType = eventInfo.EventHandlerType;
            // Only the first numTypeArguments entries and the last entry are read. Example: one
            // type parameter and three entries use entry 0 as the type and entry 2 as the handler.
            Delegate dele = (Delegate)ArgConverter.convertOneArg(argumentList[argumentList.Length - 1], signatureType);
            if (threadID != null)
            {
                // eventInfo is passed with a null target, which marks the event as static for the
                // invoker, together with the thread ID.
                threadTrueInvoker.addEventHandler(eventInfo, null, dele, threadID.ThreadID);
            }
            else
            {
                // Passing true returns the add accessor even when it is not public, matching the
                // NonPublic flag used in the event lookup.
                MethodInfo method = eventInfo.GetAddMethod(true);
                method.Invoke(null, new object[] { dele });
            }
            }
            catch (Exception e)
            {
                // Exceptions from the add accessor arrive here wrapped in
                // TargetInvocationException on the direct path, and they are registered and
                // rethrown like every other failure.
                BELTATRADotNetObjID dotNetID = (BELTATRADotNetObjID)objectRegistry.register(e);
                throw new BELTATRAException(e.Message, e.StackTrace, dotNetID.dotNetObjID, dotNetID.actualClassName);
            }
        }
    }




}
