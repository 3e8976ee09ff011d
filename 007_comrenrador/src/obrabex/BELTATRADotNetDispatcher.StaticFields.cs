/*
 * Serves remote requests that read and write static fields of .NET classes named by string, and
 * read instance properties of objects kept in an object registry, with one entry point per
 * primitive kind plus an object variant. Every static-field method takes the same path: it
 * resolves the class name through ArgConverter, closes a generic class over the supplied type
 * list, and finds the field by reflection. It then either routes the access through
 * threadTrueInvoker with the thread ID found in the remoting CallContext or performs it directly.
 * The property getters instead fetch the target object by ID, convert the index arguments by the
 * signature types and invoke the getter by name in the same two ways. The object registry is the
 * shared state: it supplies targets, stores object results, and holds each caught exception so the
 * client can refer to it by ID inside the BELTATRAException that replaces it.
 */
using System;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Lifetime;

namespace com.renrador.obrabex
{
    public partial class BELTATRADotNetDispatcher : MarshalByRefObject, IJNBDotNetDispatcher
    {
        #region communication methods
        /// <summary>
        /// Reads a static bool field, first closing the class over genericParams when it is
        /// generic. Every failure is sent back to the client as a BELTATRAException that holds a
        /// registry ID for the original exception. This includes an unknown class, a bad type list,
        /// a missing field or a field of another type.
        /// </summary>
        public bool getBooleanStaticField(System.String className,
                                          System.String fieldName,
                                          System.Object genericParams)
        {
            try
            {
                // CallContext.GetData yields null when the caller stored nothing under "threadID",
                // and that null is what later selects the direct reflection path. The context is
                // read once, before any lookup, so both branches below see the same value.
                ThreadIDWrapper threadIDTemp = (ThreadIDWrapper)CallContext.GetData("threadID");
                // The class is resolved from its name alone. The same call, with false as the
                // second argument, is used for every class and signature lookup in this file.
                Type resolvedClass = ArgConverter.getType(className, false);
                // A null type is turned into DotNetClassNotFoundException here, so the failure
                // names the class instead of surfacing later as a NullReferenceException from
                // GetField.
                if (resolvedClass == null)
                {
                    throw new DotNetClassNotFoundException(className);
                }
                // MakeGenericType below needs a generic type definition and exactly one Type per
                // type parameter. For a name that resolves to a two-parameter definition such as
                // Dictionary<,>, a list of two entries gives len = 2 and a closed type. A list of
                // one entry makes MakeGenericType throw ArgumentException, which the catch wraps.
                if (resolvedClass.IsGenericType)
                {
                    // specify types per the generic params
                    BELTATRAArrayWrapper typesArrayWrapper = genericParams as BELTATRAArrayWrapper;
                    Array argTypes;
                    // The type list may arrive wrapped in BELTATRAArrayWrapper or as a bare array. If
                    // genericParams is null for a generic class, argTypes is null and reading
                    // Length throws.
                    if (typesArrayWrapper != null)
                    {
                        // The wrapper's Array property carries the actual type list. It is cast to
                        // Array so it can be indexed with GetValue whatever its element type.
                        argTypes = (Array)typesArrayWrapper.Array;
                    }
                    else
                    {
                        // Reached for any value that is not a BELTATRAArrayWrapper. A non-null
                        // value that is not an Array at all makes this cast throw
                        // InvalidCastException.
                        argTypes = (Array)genericParams;
                    }
                    int len = argTypes.Length;
                    Type[] typesArray = new Type[len];
                    // Each entry is converted to a Type by convertOneArg in the client's order,
                    // and that order must match the order of the class's type parameters.
                    for (int i = 0; i < len; i++)
                    {
                        typesArray[i] = (Type)ArgConverter.convertOneArg(argTypes.GetValue(i),
                                                                         typeof(Type));
                    }
                    // Each constructed generic type has its own copy of its static fields, so the
                    // type list decides which copy the read below sees. The statics of a class
                    // closed over int are distinct from those of the same class closed over
                    // string.
                    resolvedClass = resolvedClass.MakeGenericType(typesArray);
                }
                //Get static field value
                FieldInfo fieldinfo = resolvedClass.GetField(fieldName, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static);
                // With a thread ID the read is delegated to threadTrueInvoker. Without one it
                // happens on the thread running this method, by plain reflection.
                if (threadIDTemp != null)
                {
                    // The target is null because the field is static. fieldinfo and the caller's
                    // thread ID are passed on, and the bool result is returned as is.
                    bool fieldValue = threadTrueInvoker.getBoolField(null,
                                                                fieldinfo,
                                                                threadIDTemp.ThreadID);
                    return fieldValue;
                }
                else
                {
                    // GetValue with a null target returns the static value boxed, and the cast
                    // unboxes it. If GetField found nothing, fieldinfo is null and this call
                    // throws NullReferenceException, which reaches the catch like every other
                    // failure.
                    return (Boolean)fieldinfo.GetValue(null);
                }
            }
            catch (Exception ex)
            {
                // The exception object stays in this process and is registered so the client can
                // reach it later by ID. register returns object, hence the cast to BELTATRADotNetObjID.
                BELTATRADotNetObjID newexception = (BELTATRADotNetObjID)objectRegistry.register(ex);
                // The message and stack trace are copied into the BELTATRAException, because the client
                // sees only this wrapper and the registry handle.
                throw new BELTATRAException(ex.Message,
                                       ex.StackTrace,
                                       newexception.dotNetObjID,
                                       newexception.actualClassName);
            }
        }

        /// <summary>
        /// Reads a static field of any type. Instead of the value itself, it returns whatever
        /// objectRegistry.register gives back for that value, so an object result stays in this
        /// process and the client can refer to it later. Class resolution, generic closing, the
        /// choice of thread path and the error wrapping all follow getBooleanStaticField.
        /// </summary>
        public System.Object getObjectStaticField(System.String className,
                                                  System.String fieldName,
                                                  System.Object genericParams,
                                                  System.String signature)
        {
            try
            {
                // The thread ID travels in the remoting call context rather than in the parameter
                // list, so every entry point in this file fetches it the same way at its start.
                ThreadIDWrapper threadIDTemp = (ThreadIDWrapper)CallContext.GetData("threadID");
                Type resolvedClass = ArgConverter.getType(className, false);
                if (resolvedClass == null)
                {
                    // Thrown inside the try, so even this failure is registered and rewrapped by
                    // the catch below. It does not reach the client as a
                    // DotNetClassNotFoundException.
                    throw new DotNetClassNotFoundException(className);
                }
                // MakeGenericType accepts only a generic type definition. On a type that is
                // already closed it throws InvalidOperationException, which the catch wraps like
                // any other failure.
                if (resolvedClass.IsGenericType)
                {
                    // specify types per the generic params
                    BELTATRAArrayWrapper typesArrayWrapper = genericParams as BELTATRAArrayWrapper;
                    Array argTypes;
                    if (typesArrayWrapper != null)
                    {
                        // The wrapped form is checked first; the as-cast above leaves
                        // typesArrayWrapper null for every other value, including a bare array.
                        argTypes = (Array)typesArrayWrapper.Array;
                    }
                    else
                    {
                        argTypes = (Array)genericParams;
                    }
                    // len is the number of type arguments supplied. A zero-length list gives an
                    // empty typesArray, and MakeGenericType then throws ArgumentException, because
                    // every generic definition has at least one type parameter.
                    int len = argTypes.Length;
                    Type[] typesArray = new Type[len];
                    for (int i = 0; i < len; i++)
                    {
                        // GetValue(i) reads the list through the non-generic Array API, so an
                        // array of any element type is accepted. Turning each element into a Type
                        // is left to convertOneArg.
                        typesArray[i] = (Type)ArgConverter.convertOneArg(argTypes.GetValue(i),
                                                                         typeof(Type));
                    }
                    // From here on resolvedClass is the closed type, and GetField below searches
                    // that constructed type rather than the definition.
                    resolvedClass = resolvedClass.MakeGenericType(typesArray);
                }
                //Get static field value
                FieldInfo fieldinfo = resolvedClass.GetField(fieldName, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static);
                // Holds the field value from whichever path runs. A value-type field, such as an
                // int, arrives here boxed before it is registered.
                Object returnValue;
                if (threadIDTemp != null)
                {
                    // getObjectField gets the same null target, field and thread ID that
                    // getBoolField gets in getBooleanStaticField, but it returns an untyped
                    // object.
                    returnValue = threadTrueInvoker.getObjectField(null,
                                                                   fieldinfo,
                                                                   threadIDTemp.ThreadID);
                }
                else
                {
                    // Direct read with the null target that static fields take. A null fieldinfo
                    // from a missing field makes this call throw NullReferenceException.
                    returnValue = fieldinfo.GetValue(null);
                }
                // Both paths end in this one register call, so the client gets a registry result
                // whether or not a thread ID was present.
                return this.objectRegistry.register(returnValue);
            }
            catch (Exception ex)
            {
                // register is called on both the success path and the failure path, so exceptions
                // and field values are kept in the same objectRegistry.
                BELTATRADotNetObjID newexception = (BELTATRADotNetObjID)objectRegistry.register(ex);
                throw new BELTATRAException(ex.Message,
                                       ex.StackTrace,
                                       newexception.dotNetObjID,
                                       newexception.actualClassName);
            }
        }

        /// <summary>
        /// Writes an Int32 into a static field. After the class is resolved and closed as in the
        /// getters, signature is resolved to a type and val is converted to that type. The
        /// converted object is then stored directly or through threadTrueInvoker. Nothing is
        /// returned, so success shows only as the absence of a BELTATRAException.
        /// </summary>
        public void setIntStaticField(System.String className,
                                      System.String fieldName,
                                      System.String signature,
                                      Int32 val,
                                      System.Object genericParams)
        {
            try
            {
                // Fetched before anything else, as in every method here. A null value sends the
                // write down the direct SetValue path at the end.
                ThreadIDWrapper threadIDTemp = (ThreadIDWrapper)CallContext.GetData("threadID");
                Type resolvedClass = ArgConverter.getType(className, false);
                if (resolvedClass == null)
                {
                    throw new DotNetClassNotFoundException(className);
                }
                if (resolvedClass.IsGenericType)
                {
                    // specify types per the generic params
                    BELTATRAArrayWrapper typesArrayWrapper = genericParams as BELTATRAArrayWrapper;
                    Array argTypes;
                    if (typesArrayWrapper != null)
                    {
                        // The unwrapped list and the bare-array case below feed the same loop, so
                        // both forms produce identical closed types.
                        argTypes = (Array)typesArrayWrapper.Array;
                    }
                    else
                    {
                        argTypes = (Array)genericParams;
                    }
                    int len = argTypes.Length;
                    Type[] typesArray = new Type[len];
                    for (int i = 0; i < len; i++)
                    {
                        typesArray[i] = (Type)ArgConverter.convertOneArg(argTypes.GetValue(i),
                                                                         typeof(Type));
                    }
                    // Closing the type first matters for the write too, because the field set
                    // below belongs only to this constructed type's statics.
                    resolvedClass = resolvedClass.MakeGenericType(typesArray);
                }
                // signature names the type that val is converted to, and it is resolved with the
                // same getType call as the class. It is independent of the field's declared
                // FieldType, so the direct write succeeds only when the converted object is
                // assignable to the field; otherwise SetValue throws ArgumentException.
                Type resolvedParamType = ArgConverter.getType(signature, false);
                // Only static fields, public or not, declared on resolvedClass itself are found.
                // The flags leave out Instance and FlattenHierarchy, so a static declared on a
                // base class yields null here.
                FieldInfo fieldinfo = resolvedClass.GetField(fieldName, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static);
                // Conversion runs before either write path, so a value that cannot be converted
                // throws before the field is touched, and the field keeps its old value.
                Object convertedVal = ArgConverter.convertOneArg(val, resolvedParamType);
                if (threadIDTemp != null)
                {
                    // The invoker receives the already converted value, a null target for the
                    // static field and the caller's thread ID. This method does nothing further
                    // after it returns.
                    threadTrueInvoker.setField(null,
                                               fieldinfo,
                                               convertedVal,
                                               threadIDTemp.ThreadID);
                }
                else
                {
                    // Direct write with a null target. FieldInfo.SetValue throws ArgumentException
                    // when convertedVal is not assignable to the field's type and
                    // FieldAccessException for a const field, and both exceptions end in the
                    // catch.
                    fieldinfo.SetValue(null, convertedVal);
                }
            }
            catch (Exception ex)
            {
                // Every failure, including conversion errors, is registered and returned as a
                // BELTATRAException with the registry ID.
                BELTATRADotNetObjID newexception = (BELTATRADotNetObjID)objectRegistry.register(ex);
                // Thrown from the catch block, so no exception other than BELTATRAException leaves
                // this method, unless register itself throws or its result fails the cast above.
                throw new BELTATRAException(ex.Message,
                                       ex.StackTrace,
                                       newexception.dotNetObjID,
                                       newexception.actualClassName);
            }
        }

        /// <summary>
        /// Writes an Int16 into a static field along the same path as setIntStaticField. The client
        /// can send only values from -32768 to 32767, and the resolved signature type decides what
        /// convertOneArg produces from the value.
        /// </summary>
        public void setShortStaticField(System.String className,
                                        System.String fieldName,
                                        System.String signature,
                                        Int16 val,
                                        System.Object genericParams)
        {
            try
            {
                // A client that sets no "threadID" slot in the call context gets plain reflection
                // on the thread running this method.
                ThreadIDWrapper threadIDTemp = (ThreadIDWrapper)CallContext.GetData("threadID");
                Type resolvedClass = ArgConverter.getType(className, false);
                if (resolvedClass == null)
                {
                    throw new DotNetClassNotFoundException(className);
                }
                if (resolvedClass.IsGenericType)
                {
                    // specify types per the generic params
                    BELTATRAArrayWrapper typesArrayWrapper = genericParams as BELTATRAArrayWrapper;
                    Array argTypes;
                    if (typesArrayWrapper != null)
                    {
                        // Only a BELTATRAArrayWrapper is unwrapped. Any other non-null value is
                        // used as the array itself.
                        argTypes = (Array)typesArrayWrapper.Array;
                    }
                    else
                    {
                        argTypes = (Array)genericParams;
                    }
                    int len = argTypes.Length;
                    Type[] typesArray = new Type[len];
                    // With two type entries, i runs through 0 and 1, and typesArray ends up
                    // holding two converted Types in the client's order.
                    for (int i = 0; i < len; i++)
                    {
                        typesArray[i] = (Type)ArgConverter.convertOneArg(argTypes.GetValue(i),
                                                                         typeof(Type));
                    }
                    resolvedClass = resolvedClass.MakeGenericType(typesArray);
                }
                // Signature resolution comes after the class is resolved and closed, so a bad
                // class name is reported before a bad signature or a bad type list is.
                Type resolvedParamType = ArgConverter.getType(signature, false);
                FieldInfo fieldinfo = resolvedClass.GetField(fieldName, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static);
                Object convertedVal = ArgConverter.convertOneArg(val, resolvedParamType);
                // The same two write paths as in setIntStaticField. Which one runs depends only on
                // the thread ID read at the start, not on the field or the value.
                if (threadIDTemp != null)
                {
                    threadTrueInvoker.setField(null,
                                               fieldinfo,
                                               convertedVal,
                                               threadIDTemp.ThreadID);
                }
                else
                {
                    // The static target is null again. After this returns the method simply ends,
                    // without reading back the stored value.
                    fieldinfo.SetValue(null, convertedVal);
                }
            }
            catch (Exception ex)
            {
                BELTATRADotNetObjID newexception = (BELTATRADotNetObjID)objectRegistry.register(ex);
                // The wrapping mirrors the getters, so the client handles a failed write and a
                // failed read in the same way.
                throw new BELTATRAException(ex.Message,
                                       ex.StackTrace,
                                       newexception.dotNetObjID,
                                       newexception.actualClassName);
            }
        }

        /// <summary>
        /// Writes an Int64 into a static field along the same path as setIntStaticField. The 64-bit
        /// value is converted to the type named by signature before it is stored.
        /// </summary>
        public void setLongStaticField(System.String className,
                                       System.String fieldName,
                                       System.String signature,
                                       Int64 val,
                                       System.Object genericParams)
        {
            try
            {
                // Read once per call. A later change to the call context during this method does
                // not switch the write path.
                ThreadIDWrapper threadIDTemp = (ThreadIDWrapper)CallContext.GetData("threadID");
                Type resolvedClass = ArgConverter.getType(className, false);
                if (resolvedClass == null)
                {
                    // Never reaches the client as is. The catch below turns it into a
                    // BELTATRAException, as it does with every exception thrown in this try.
                    throw new DotNetClassNotFoundException(className);
                }
                if (resolvedClass.IsGenericType)
                {
                    // specify types per the generic params
                    BELTATRAArrayWrapper typesArrayWrapper = genericParams as BELTATRAArrayWrapper;
                    Array argTypes;
                    if (typesArrayWrapper != null)
                    {
                        // The unwrapped list must be an Array; a wrapper whose Array property
                        // holds anything else fails this cast and is reported through the catch.
                        argTypes = (Array)typesArrayWrapper.Array;
                    }
                    else
                    {
                        argTypes = (Array)genericParams;
                    }
                    int len = argTypes.Length;
                    Type[] typesArray = new Type[len];
                    for (int i = 0; i < len; i++)
                    {
                        // Each converted element is cast to Type, so a conversion that returns
                        // something other than a Type throws InvalidCastException for that entry.
                        typesArray[i] = (Type)ArgConverter.convertOneArg(argTypes.GetValue(i),
                                                                         typeof(Type));
                    }
                    resolvedClass = resolvedClass.MakeGenericType(typesArray);
                }
                // The class name and signature are resolved independently, both through getType
                // with the same flag, and a null result here is passed on to convertOneArg
                // unchecked.
                Type resolvedParamType = ArgConverter.getType(signature, false);
                FieldInfo fieldinfo = resolvedClass.GetField(fieldName, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static);
                // The Int64 is converted before the write. A failure here leaves the static
                // untouched, which matters because a static field is visible to all code in the
                // process that uses this closed type.
                Object convertedVal = ArgConverter.convertOneArg(val, resolvedParamType);
                if (threadIDTemp != null)
                {
                    threadTrueInvoker.setField(null,
                                               fieldinfo,
                                               convertedVal,
                                               threadIDTemp.ThreadID);
                }
                else
                {
                    // Writes to the single static slot of resolvedClass. Every caller of this
                    // dispatcher that names the same closed type sees the new value afterwards.
                    fieldinfo.SetValue(null, convertedVal);
                }
            }
            catch (Exception ex)
            {
                BELTATRADotNetObjID newexception = (BELTATRADotNetObjID)objectRegistry.register(ex);
                // Carries the registry ID of the original exception, so the client can look that
                // exception up later instead of seeing only its text.
                throw new BELTATRAException(ex.Message,
                                       ex.StackTrace,
                                       newexception.dotNetObjID,
                                       newexception.actualClassName);
            }
        }

        /// <summary>
        /// Writes a Single into a static field the same way. Values such as NaN or infinity reach
        /// convertOneArg unchanged, and what they become depends on the signature type.
        /// </summary>
        public void setFloatStaticField(System.String className,
                                        System.String fieldName,
                                        System.String signature,
                                        Single val,
                                        System.Object genericParams)
        {
            try
            {
                // As in every method here, a missing slot is not an error; it just chooses direct
                // reflection.
                ThreadIDWrapper threadIDTemp = (ThreadIDWrapper)CallContext.GetData("threadID");
                Type resolvedClass = ArgConverter.getType(className, false);
                if (resolvedClass == null)
                {
                    throw new DotNetClassNotFoundException(className);
                }
                if (resolvedClass.IsGenericType)
                {
                    // specify types per the generic params
                    BELTATRAArrayWrapper typesArrayWrapper = genericParams as BELTATRAArrayWrapper;
                    Array argTypes;
                    if (typesArrayWrapper != null)
                    {
                        // Whatever the wrapper holds is treated as the type list; its elements go
                        // through the same per-element conversion as a bare array's.
                        argTypes = (Array)typesArrayWrapper.Array;
                    }
                    else
                    {
                        argTypes = (Array)genericParams;
                    }
                    int len = argTypes.Length;
                    Type[] typesArray = new Type[len];
                    for (int i = 0; i < len; i++)
                    {
                        typesArray[i] = (Type)ArgConverter.convertOneArg(argTypes.GetValue(i),
                                                                         typeof(Type));
                    }
                    // The float value is irrelevant to this step. The class is closed purely from
                    // the type list before the field is looked up.
                    resolvedClass = resolvedClass.MakeGenericType(typesArray);
                }
                // The type named by signature decides how the float is converted, for example to a
                // wider floating type if the field is declared that way and signature names it.
                Type resolvedParamType = ArgConverter.getType(signature, false);
                FieldInfo fieldinfo = resolvedClass.GetField(fieldName, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static);
                // A conversion failure escapes here, before fieldinfo is used, so a missing field
                // and an unconvertible value are reported in that order only if the field lookup
                // itself does not throw first.
                Object convertedVal = ArgConverter.convertOneArg(val, resolvedParamType);
                if (threadIDTemp != null)
                {
                    threadTrueInvoker.setField(null,
                                               fieldinfo,
                                               convertedVal,
                                               threadIDTemp.ThreadID);
                }
                else
                {
                    // A null fieldinfo from the lookup above makes this call throw
                    // NullReferenceException, which the catch wraps.
                    fieldinfo.SetValue(null, convertedVal);
                }
            }
            catch (Exception ex)
            {
                BELTATRADotNetObjID newexception = (BELTATRADotNetObjID)objectRegistry.register(ex);
                // Same wrapping as every method in this file: message, stack trace, registry ID
                // and class name of the registered exception.
                throw new BELTATRAException(ex.Message,
                                       ex.StackTrace,
                                       newexception.dotNetObjID,
                                       newexception.actualClassName);
            }
        }

        /// <summary>
        /// Writes a Double into a static field along the same path as setIntStaticField, converting
        /// the value to the type named by signature first.
        /// </summary>
        public void setDoubleStaticField(System.String className,
                                         System.String fieldName,
                                         System.String signature,
                                         Double val,
                                         System.Object genericParams)
        {
            try
            {
                // Captured before class resolution, although it is used only at the final write.
                ThreadIDWrapper threadIDTemp = (ThreadIDWrapper)CallContext.GetData("threadID");
                Type resolvedClass = ArgConverter.getType(className, false);
                if (resolvedClass == null)
                {
                    throw new DotNetClassNotFoundException(className);
                }
                if (resolvedClass.IsGenericType)
                {
                    // specify types per the generic params
                    BELTATRAArrayWrapper typesArrayWrapper = genericParams as BELTATRAArrayWrapper;
                    Array argTypes;
                    if (typesArrayWrapper != null)
                    {
                        // The wrapper form and the bare array below are the only two accepted
                        // shapes for the type list.
                        argTypes = (Array)typesArrayWrapper.Array;
                    }
                    else
                    {
                        argTypes = (Array)genericParams;
                    }
                    int len = argTypes.Length;
                    Type[] typesArray = new Type[len];
                    for (int i = 0; i < len; i++)
                    {
                        // convertOneArg is asked for typeof(Type) here, the same helper that later
                        // converts val to the field's type.
                        typesArray[i] = (Type)ArgConverter.convertOneArg(argTypes.GetValue(i),
                                                                         typeof(Type));
                    }
                    resolvedClass = resolvedClass.MakeGenericType(typesArray);
                }
                // signature is resolved after the class is closed but before the field is looked
                // up. A null result is handed to convertOneArg on the next line but one without a
                // check.
                Type resolvedParamType = ArgConverter.getType(signature, false);
                FieldInfo fieldinfo = resolvedClass.GetField(fieldName, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static);
                // The double is converted before the thread path is chosen, so both paths store an
                // identical converted object.
                Object convertedVal = ArgConverter.convertOneArg(val, resolvedParamType);
                if (threadIDTemp != null)
                {
                    threadTrueInvoker.setField(null,
                                               fieldinfo,
                                               convertedVal,
                                               threadIDTemp.ThreadID);
                }
                else
                {
                    // Both the direct path and the invoker path receive the same convertedVal, so
                    // the choice of path does not change what is stored.
                    fieldinfo.SetValue(null, convertedVal);
                }
            }
            catch (Exception ex)
            {
                BELTATRADotNetObjID newexception = (BELTATRADotNetObjID)objectRegistry.register(ex);
                throw new BELTATRAException(ex.Message,
                                       ex.StackTrace,
                                       newexception.dotNetObjID,
                                       newexception.actualClassName);
            }
        }

        /// <summary>
        /// Writes a character into a static field. The character arrives as its 16-bit code in a
        /// UInt16, for example 65 for 'A'; turning that number into whatever type signature names
        /// is left to convertOneArg.
        /// </summary>
        public void setCharStaticField(System.String className,
                                       System.String fieldName,
                                       System.String signature,
                                       UInt16 val,
                                       System.Object genericParams)
        {
            try
            {
                // The thread ID decides the write path here exactly as it does in the other
                // setters.
                ThreadIDWrapper threadIDTemp = (ThreadIDWrapper)CallContext.GetData("threadID");
                Type resolvedClass = ArgConverter.getType(className, false);
                if (resolvedClass == null)
                {
                    throw new DotNetClassNotFoundException(className);
                }
                if (resolvedClass.IsGenericType)
                {
                    // specify types per the generic params
                    BELTATRAArrayWrapper typesArrayWrapper = genericParams as BELTATRAArrayWrapper;
                    Array argTypes;
                    if (typesArrayWrapper != null)
                    {
                        // The type list is taken from the wrapper exactly as in the getters, so
                        // one client-side encoding serves both reads and writes.
                        argTypes = (Array)typesArrayWrapper.Array;
                    }
                    else
                    {
                        argTypes = (Array)genericParams;
                    }
                    int len = argTypes.Length;
                    Type[] typesArray = new Type[len];
                    for (int i = 0; i < len; i++)
                    {
                        // Any element that convertOneArg cannot turn into a Type stops the whole
                        // call before the field is looked up.
                        typesArray[i] = (Type)ArgConverter.convertOneArg(argTypes.GetValue(i),
                                                                         typeof(Type));
                    }
                    resolvedClass = resolvedClass.MakeGenericType(typesArray);
                }
                // The signature type matters more here than for the other setters, because the
                // UInt16 code only becomes a character if the conversion targets a character type.
                Type resolvedParamType = ArgConverter.getType(signature, false);
                FieldInfo fieldinfo = resolvedClass.GetField(fieldName, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static);
                // A field declared as Char given a converted object that stays a boxed UInt16 is
                // rejected by the direct SetValue with ArgumentException, so the signature must
                // name the type the field accepts.
                Object convertedVal = ArgConverter.convertOneArg(val, resolvedParamType);
                if (threadIDTemp != null)
                {
                    threadTrueInvoker.setField(null,
                                               fieldinfo,
                                               convertedVal,
                                               threadIDTemp.ThreadID);
                }
                else
                {
                    // Direct static write; afterwards the method ends with no return value.
                    fieldinfo.SetValue(null, convertedVal);
                }
            }
            catch (Exception ex)
            {
                BELTATRADotNetObjID newexception = (BELTATRADotNetObjID)objectRegistry.register(ex);
                throw new BELTATRAException(ex.Message,
                                       ex.StackTrace,
                                       newexception.dotNetObjID,
                                       newexception.actualClassName);
            }
        }

        /// <summary>
        /// Writes an SByte into a static field along the same path as setIntStaticField. Only -128
        /// to 127 can be sent, so a value such as 200 cannot arrive through this parameter.
        /// </summary>
        public void setByteStaticField(System.String className,
                                       System.String fieldName,
                                       System.String signature,
                                       SByte val,
                                       System.Object genericParams)
        {
            try
            {
                // A missing slot sends the write down the direct reflection path at the end.
                ThreadIDWrapper threadIDTemp = (ThreadIDWrapper)CallContext.GetData("threadID");
                Type resolvedClass = ArgConverter.getType(className, false);
                if (resolvedClass == null)
                {
                    throw new DotNetClassNotFoundException(className);
                }
                if (resolvedClass.IsGenericType)
                {
                    // specify types per the generic params
                    BELTATRAArrayWrapper typesArrayWrapper = genericParams as BELTATRAArrayWrapper;
                    Array argTypes;
                    if (typesArrayWrapper != null)
                    {
                        // Unwrapped the same way in every method here.
                        argTypes = (Array)typesArrayWrapper.Array;
                    }
                    else
                    {
                        argTypes = (Array)genericParams;
                    }
                    int len = argTypes.Length;
                    Type[] typesArray = new Type[len];
                    for (int i = 0; i < len; i++)
                    {
                        // The conversion target is always typeof(Type) in this loop, whatever kind
                        // of value is being written.
                        typesArray[i] = (Type)ArgConverter.convertOneArg(argTypes.GetValue(i),
                                                                         typeof(Type));
                    }
                    resolvedClass = resolvedClass.MakeGenericType(typesArray);
                }
                // The named type, not SByte, decides what convertOneArg produces, and the field
                // must accept that result.
                Type resolvedParamType = ArgConverter.getType(signature, false);
                FieldInfo fieldinfo = resolvedClass.GetField(fieldName, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static);
                // Conversion precedes both write paths, so an unconvertible value never reaches
                // the field.
                Object convertedVal = ArgConverter.convertOneArg(val, resolvedParamType);
                if (threadIDTemp != null)
                {
                    threadTrueInvoker.setField(null,
                                               fieldinfo,
                                               convertedVal,
                                               threadIDTemp.ThreadID);
                }
                else
                {
                    // SetValue with a null target writes the static. An incompatible converted
                    // object throws ArgumentException, which the catch wraps.
                    fieldinfo.SetValue(null, convertedVal);
                }
            }
            catch (Exception ex)
            {
                BELTATRADotNetObjID newexception = (BELTATRADotNetObjID)objectRegistry.register(ex);
                throw new BELTATRAException(ex.Message,
                                       ex.StackTrace,
                                       newexception.dotNetObjID,
                                       newexception.actualClassName);
            }
        }

        /// <summary>
        /// Writes a Boolean into a static field along the same path as setIntStaticField,
        /// converting it to the type named by signature before storing it.
        /// </summary>
        public void setBooleanStaticField(System.String className,
                                          System.String fieldName,
                                          System.String signature,
                                          Boolean val,
                                          System.Object genericParams)
        {
            try
            {
                // A missing "threadID" slot in the call context means the write runs by direct
                // reflection.
                ThreadIDWrapper threadIDTemp = (ThreadIDWrapper)CallContext.GetData("threadID");
                Type resolvedClass = ArgConverter.getType(className, false);
                if (resolvedClass == null)
                {
                    throw new DotNetClassNotFoundException(className);
                }
                if (resolvedClass.IsGenericType)
                {
                    // specify types per the generic params
                    BELTATRAArrayWrapper typesArrayWrapper = genericParams as BELTATRAArrayWrapper;
                    Array argTypes;
                    if (typesArrayWrapper != null)
                    {
                        // The wrapped and bare forms produce the same Array, so the loop below
                        // cannot tell which one the client sent.
                        argTypes = (Array)typesArrayWrapper.Array;
                    }
                    else
                    {
                        argTypes = (Array)genericParams;
                    }
                    int len = argTypes.Length;
                    Type[] typesArray = new Type[len];
                    for (int i = 0; i < len; i++)
                    {
                        typesArray[i] = (Type)ArgConverter.convertOneArg(argTypes.GetValue(i),
                                                                         typeof(Type));
                    }
                    // A wrong number of type arguments throws ArgumentException here, before the
                    // bool value is converted.
                    resolvedClass = resolvedClass.MakeGenericType(typesArray);
                }
                // Resolved here and used only for the conversion; the field's own declared type is
                // never compared against it in this method.
                Type resolvedParamType = ArgConverter.getType(signature, false);
                FieldInfo fieldinfo = resolvedClass.GetField(fieldName, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static);
                // Conversion happens before the field is written, so a failure leaves the old
                // value in place.
                Object convertedVal = ArgConverter.convertOneArg(val, resolvedParamType);
                if (threadIDTemp != null)
                {
                    threadTrueInvoker.setField(null,
                                               fieldinfo,
                                               convertedVal,
                                               threadIDTemp.ThreadID);
                }
                else
                {
                    // Direct static write. Together with getBooleanStaticField it lets a client
                    // read and change the same bool static by class and field name.
                    fieldinfo.SetValue(null, convertedVal);
                }
            }
            catch (Exception ex)
            {
                BELTATRADotNetObjID newexception = (BELTATRADotNetObjID)objectRegistry.register(ex);
                throw new BELTATRAException(ex.Message,
                                       ex.StackTrace,
                                       newexception.dotNetObjID,
                                       newexception.actualClassName);
            }
        }
        
        /// <summary>
        /// Writes an arbitrary object into a static field. val can be any object the transport
        /// delivers, null included, and convertOneArg gets the only chance to turn it into the type
        /// named by signature before the same write paths as the other setters.
        /// </summary>
        public void setObjectStaticField(System.String className,
                                         System.String fieldName,
                                         System.String signature,
                                         System.Object val,
                                         System.Object genericParams)
        {
            try
            {
                // As in every other setter, the write path depends only on whether this value is
                // present.
                ThreadIDWrapper threadIDTemp = (ThreadIDWrapper)CallContext.GetData("threadID");
                Type resolvedClass = ArgConverter.getType(className, false);
                if (resolvedClass == null)
                {
                    throw new DotNetClassNotFoundException(className);
                }
                if (resolvedClass.IsGenericType)
                {
                    // specify types per the generic params
                    BELTATRAArrayWrapper typesArrayWrapper = genericParams as BELTATRAArrayWrapper;
                    Array argTypes;
                    if (typesArrayWrapper != null)
                    {
                        // The type list is handled the same way as in every other method,
                        // independently of what val holds.
                        argTypes = (Array)typesArrayWrapper.Array;
                    }
                    else
                    {
                        argTypes = (Array)genericParams;
                    }
                    int len = argTypes.Length;
                    Type[] typesArray = new Type[len];
                    for (int i = 0; i < len; i++)
                    {
                        typesArray[i] = (Type)ArgConverter.convertOneArg(argTypes.GetValue(i),
                                                                         typeof(Type));
                    }
                    // The class is closed before val is converted, so the type list and the value
                    // are checked in that order.
                    resolvedClass = resolvedClass.MakeGenericType(typesArray);
                }
                // For object writes, signature is what gives an untyped val a concrete target
                // type.
                Type resolvedParamType = ArgConverter.getType(signature, false);
                FieldInfo fieldinfo = resolvedClass.GetField(fieldName, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static);
                // convertedVal is what gets stored, never val itself, so the stored object may
                // differ from what the client sent.
                Object convertedVal = ArgConverter.convertOneArg(val, resolvedParamType);
                if (threadIDTemp != null)
                {
                    threadTrueInvoker.setField(null,
                                               fieldinfo,
                                               convertedVal,
                                               threadIDTemp.ThreadID);
                }
                else
                {
                    // The direct write stores convertedVal. SetValue throws ArgumentException if
                    // it does not fit the field's type.
                    fieldinfo.SetValue(null, convertedVal);
                }
            }
            catch (Exception ex)
            {
                BELTATRADotNetObjID newexception = (BELTATRADotNetObjID)objectRegistry.register(ex);
                throw new BELTATRAException(ex.Message,
                                       ex.StackTrace,
                                       newexception.dotNetObjID,
                                       newexception.actualClassName);
            }
        }

        /// <summary>
        /// Reads an instance property, possibly indexed, of an object previously registered in
        /// objectRegistry and returns it as an Int32. The object is found by objID, the index
        /// arguments are converted by the types named in signature, and the getter is invoked by
        /// name, directly or through threadTrueInvoker. The raw result then goes through
        /// ArgConverter.mapToInt.
        /// </summary>
        public Int32 getIntInstanceProperty(System.Int64 objID,
                                            System.String propertyName,
                                            System.String[] signature,
                                            System.Object indexes)
        {
            try
            {
                ThreadIDWrapper threadIDTemp = (ThreadIDWrapper)CallContext.GetData("threadID");
                // lookup turns the client's ID back into the live object, such as one registered
                // by getObjectStaticField. If it yields null, GetType on the next line throws, and
                // the catch wraps the exception.
                Object fSender = this.objectRegistry.lookup(objID);
                // The object's runtime type is used, not any declared type, so the property is
                // looked up on the actual class of the stored object.
                Type currType = fSender.GetType();
                // The resolved types drive convertArgs, which turns the client's indexes into
                // values of those types in the same order.
                Type[] types = ArgConverter.getTypes(signature, false);
                // convertArgs returns an Array. The later casts to object[] require it to be an
                // object[] at runtime, so an array of another element type throws
                // InvalidCastException.
                Array parms = ArgConverter.convertArgs(indexes, types);
                Object ret;
                // The generic and non-generic branches make identical calls, so only the presence
                // of a thread ID decides how the property is read.
                if (currType.IsGenericType)
                {
                    if (threadIDTemp != null)
                    {
                        // getProperty receives the type, the property name, the target object and
                        // the converted index values together with the caller's thread ID.
                        ret = threadTrueInvoker.getProperty(currType,
                                                            propertyName,
                                                            fSender,
                                                            (object[])parms,
                                                            threadIDTemp.ThreadID);
                    }
                    else
                    {
                        // InvokeMember with GetProperty calls the named getter on fSender and
                        // passes parms as the index arguments. With a null binder the default
                        // binder picks among overloads, and a name that matches no property throws
                        // into the catch.
                        ret = currType.InvokeMember(propertyName,
                                                    BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.GetProperty,
                                                    null,
                                                    fSender,
                                                    (object[])parms);
                    }
                }
                else
                {
                    if (threadIDTemp != null)
                    {
                        ret = threadTrueInvoker.getProperty(currType,
                                                            propertyName,
                                                            fSender,
                                                            (object[])parms,
                                                            threadIDTemp.ThreadID);
                    }
                    else
                    {
                        ret = currType.InvokeMember(propertyName,
                                                    BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.GetProperty,
                                                    null,
                                                    fSender,
                                                    (object[])parms);
                    }
                }
                // mapToInt takes the untyped result from either path. How it narrows or rejects
                // other types is up to ArgConverter, and any exception it throws is wrapped by the
                // catch.
                return ArgConverter.mapToInt(ret);
            }
            catch (Exception ex)
            {
                // Registering the exception lets the client tell apart a missing object, a bad
                // property name and a failed conversion by inspecting the original exception via
                // its ID.
                BELTATRADotNetObjID newexception = (BELTATRADotNetObjID)objectRegistry.register(ex);
                throw new BELTATRAException(ex.Message,
                                       ex.StackTrace,
                                       newexception.dotNetObjID,
                                       newexception.actualClassName);
            }
        }

        /// <summary>
        /// Reads an instance property in the same way as getIntInstanceProperty and passes the
        /// result through ArgConverter.mapToShort.
        /// </summary>
        public Int16 getShortInstanceProperty(Int64 objID,
                                              String propertyName,
                                              String[] signature,
                                              Object indexes)
        {
            try
            {
                ThreadIDWrapper threadIDTemp = (ThreadIDWrapper)CallContext.GetData("threadID");
                // The ID must refer to an object registered earlier in this same objectRegistry.
                Object fSender = this.objectRegistry.lookup(objID);
                Type currType = fSender.GetType();
                Type[] types = ArgConverter.getTypes(signature, false);
                // Index conversion happens before the property is invoked, so a bad index value
                // fails without calling the getter.
                Array parms = ArgConverter.convertArgs(indexes, types);
                Object ret;
                // As in the Int32 getter, both branches below are identical.
                if (currType.IsGenericType)
                {
                    if (threadIDTemp != null)
                    {
                        // The invoker path gets the same arguments as the direct path, plus the
                        // thread ID.
                        ret = threadTrueInvoker.getProperty(currType,
                                                            propertyName,
                                                            fSender,
                                                            (object[])parms,
                                                            threadIDTemp.ThreadID);
                    }
                    else
                    {
                        // The flags include NonPublic, so a private or internal instance property
                        // of the object can be read as well as a public one.
                        ret = currType.InvokeMember(propertyName,
                                                    BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.GetProperty,
                                                    null,
                                                    fSender,
                                                    (object[])parms);
                    }
                }
                else
                {
                    if (threadIDTemp != null)
                    {
                        ret = threadTrueInvoker.getProperty(currType,
                                                            propertyName,
                                                            fSender,
                                                            (object[])parms,
                                                            threadIDTemp.ThreadID);
                    }
                    else
                    {
                        ret = currType.InvokeMember(propertyName,
                                                    BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.GetProperty,
                                                    null,
                                                    fSender,
                                                    (object[])parms);
                    }
                }
                    // mapToShort receives whatever the getter returned; the result has to fit in
                    // an Int16 for the client.
                    return ArgConverter.mapToShort(ret);

            }
            catch (Exception ex)
            {
                BELTATRADotNetObjID newexception = (BELTATRADotNetObjID)objectRegistry.register(ex);
                throw new BELTATRAException(ex.Message,
                                       ex.StackTrace,
                                       newexception.dotNetObjID,
                                       newexception.actualClassName);
            }
        }

        /// <summary>
        /// Reads an instance property in the same way as getIntInstanceProperty and passes the
        /// result through ArgConverter.mapToLong.
        /// </summary>
        public Int64 getLongInstanceProperty(Int64 objID,
                                             String propertyName,
                                             String[] signature,
                                             Object indexes)
        {
            try
            {
                ThreadIDWrapper threadIDTemp = (ThreadIDWrapper)CallContext.GetData("threadID");
                // The looked-up object is the target of the getter call below; nothing is
                // registered on this path unless an exception occurs.
                Object fSender = this.objectRegistry.lookup(objID);
                Type currType = fSender.GetType();
                Type[] types = ArgConverter.getTypes(signature, false);
                // parms is built once and used by whichever of the four identical call sites runs.
                Array parms = ArgConverter.convertArgs(indexes, types);
                Object ret;
                // Only the thread ID check inside each branch affects the outcome.
                if (currType.IsGenericType)
                {
                    if (threadIDTemp != null)
                    {
                        ret = threadTrueInvoker.getProperty(currType,
                                                            propertyName,
                                                            fSender,
                                                            (object[])parms,
                                                            threadIDTemp.ThreadID);
                    }
                    else
                    {
                        // A property that needs index arguments gets them from parms; for a plain
                        // property, parms must match its empty parameter list.
                        ret = currType.InvokeMember(propertyName,
                                                    BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.GetProperty,
                                                    null,
                                                    fSender,
                                                    (object[])parms);
                    }
                }
                else
                {
                    if (threadIDTemp != null)
                    {
                        ret = threadTrueInvoker.getProperty(currType,
                                                            propertyName,
                                                            fSender,
                                                            (object[])parms,
                                                            threadIDTemp.ThreadID);
                    }
                    else
                    {
                        ret = currType.InvokeMember(propertyName,
                                                    BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.GetProperty,
                                                    null,
                                                    fSender,
                                                    (object[])parms);
                    }
                }
                // mapToLong converts the untyped result. Its exceptions are wrapped like any other
                // failure.
                return ArgConverter.mapToLong(ret);

            }
            catch (Exception ex)
            {
                BELTATRADotNetObjID newexception = (BELTATRADotNetObjID)objectRegistry.register(ex);
                throw new BELTATRAException(ex.Message,
                                       ex.StackTrace,
                                       newexception.dotNetObjID,
                                       newexception.actualClassName);
            }
        }

        /// <summary>
        /// Reads an instance property in the same way as getIntInstanceProperty and passes the
        /// result through ArgConverter.mapToFloat.
        /// </summary>
        public Single getFloatInstanceProperty(Int64 objID,
                                               String propertyName,
                                               String[] signature,
                                               Object indexes)
        {
            try
            {
                ThreadIDWrapper threadIDTemp = (ThreadIDWrapper)CallContext.GetData("threadID");
                // A stale or unknown ID is caught only through whatever lookup does or through the
                // GetType call that follows.
                Object fSender = this.objectRegistry.lookup(objID);
                Type currType = fSender.GetType();
                Type[] types = ArgConverter.getTypes(signature, false);
                // The signature types and the index values must line up one to one for convertArgs
                // to pair them.
                Array parms = ArgConverter.convertArgs(indexes, types);
                Object ret;
                // The generic check does not alter the call; both branches are the same.
                if (currType.IsGenericType)
                {
                    if (threadIDTemp != null)
                    {
                        ret = threadTrueInvoker.getProperty(currType,
                                                            propertyName,
                                                            fSender,
                                                            (object[])parms,
                                                            threadIDTemp.ThreadID);
                    }
                    else
                    {
                        ret = currType.InvokeMember(propertyName,
                                                    BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.GetProperty,
                                                    null,
                                                    fSender,
                                                    (object[])parms);
                    }
                }
                else
                {
                    if (threadIDTemp != null)
                    {
                        // The thread path hands the property read to threadTrueInvoker rather than
                        // invoking the getter here.
                        ret = threadTrueInvoker.getProperty(currType,
                                                            propertyName,
                                                            fSender,
                                                            (object[])parms,
                                                            threadIDTemp.ThreadID);
                    }
                    else
                    {
                        ret = currType.InvokeMember(propertyName,
                                                    BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.GetProperty,
                                                    null,
                                                    fSender,
                                                    (object[])parms);
                    }
                }
                // mapToFloat produces the Single returned to the client from the untyped property
                // value.
                return ArgConverter.mapToFloat(ret);

            }
            catch (Exception ex)
            {
                BELTATRADotNetObjID newexception = (BELTATRADotNetObjID)objectRegistry.register(ex);
                throw new BELTATRAException(ex.Message,
                                       ex.StackTrace,
                                       newexception.dotNetObjID,
                                       newexception.actualClassName);
            }
        }

        /// <summary>
        /// Reads an instance property in the same way as getIntInstanceProperty but, unlike the
        /// Int32, Int16, Int64 and Single getters, it unboxes the result directly instead of using
        /// an ArgConverter mapping.
        /// </summary>
        public Double getDoubleInstanceProperty(Int64 objID,
                                                String propertyName,
                                                String[] signature,
                                                Object indexes)
        {
            try
            {
                ThreadIDWrapper threadIDTemp = (ThreadIDWrapper)CallContext.GetData("threadID");
                // Same registry lookup as the other getters; the object stays registered after the
                // read.
                Object fSender = this.objectRegistry.lookup(objID);
                Type currType = fSender.GetType();
                Type[] types = ArgConverter.getTypes(signature, false);
                // Index values are converted by the resolved signature types before either call.
                Array parms = ArgConverter.convertArgs(indexes, types);
                Object ret;
                // Both branches are identical, as in the other getters.
                if (currType.IsGenericType)
                {
                    if (threadIDTemp != null)
                    {
                        ret = threadTrueInvoker.getProperty(currType,
                                                            propertyName,
                                                            fSender,
                                                            (object[])parms,
                                                            threadIDTemp.ThreadID);
                    }
                    else
                    {
                        // Direct reflective getter call on the current thread.
                        ret = currType.InvokeMember(propertyName,
                                                    BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.GetProperty,
                                                    null,
                                                    fSender,
                                                    (object[])parms);
                    }
                }
                else
                {
                    if (threadIDTemp != null)
                    {
                        ret = threadTrueInvoker.getProperty(currType,
                                                            propertyName,
                                                            fSender,
                                                            (object[])parms,
                                                            threadIDTemp.ThreadID);
                    }
                    else
                    {
                        ret = currType.InvokeMember(propertyName,
                                                    BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.GetProperty,
                                                    null,
                                                    fSender,
                                                    (object[])parms);
                    }
                }
                // The unboxing cast requires ret to be a boxed Double exactly. A property
                // returning float or int makes it throw InvalidCastException, and a null result
                // throws NullReferenceException; both are wrapped by the catch.
                return (Double)ret;

            }
            catch (Exception ex)
            {
                BELTATRADotNetObjID newexception = (BELTATRADotNetObjID)objectRegistry.register(ex);
                throw new BELTATRAException(ex.Message,
                                       ex.StackTrace,
                                       newexception.dotNetObjID,
                                       newexception.actualClassName);
            }
        }

        /// <summary>
        /// Reads an instance property in the same way as getIntInstanceProperty and returns a
        /// character as its 16-bit code in a UInt16.
        /// </summary>
        public UInt16 getCharInstanceProperty(Int64 objID,
                                              String propertyName,
                                              String[] signature,
                                              Object indexes)
        {
            try
            {
                ThreadIDWrapper threadIDTemp = (ThreadIDWrapper)CallContext.GetData("threadID");
                // The target object comes from the registry by ID, like every instance getter
                // here.
                Object fSender = this.objectRegistry.lookup(objID);
                Type currType = fSender.GetType();
                Type[] types = ArgConverter.getTypes(signature, false);
                // The same signature-driven index conversion as the other getters.
                Array parms = ArgConverter.convertArgs(indexes, types);
                Object ret;
                // The branch choice does not matter; both halves make the same calls.
                if (currType.IsGenericType)
                {
                    if (threadIDTemp != null)
                    {
                        ret = threadTrueInvoker.getProperty(currType,
                                                            propertyName,
                                                            fSender,
                                                            (object[])parms,
                                                            threadIDTemp.ThreadID);
                    }
                    else
                    {
                        ret = currType.InvokeMember(propertyName,
                                                    BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.GetProperty,
                                                    null,
                                                    fSender,
                                                    (object[])parms);
                    }
                }
                else
                {
                    if (threadIDTemp != null)
                    {
                        // The invoker returns the raw property value, which is unboxed below.
                        ret = threadTrueInvoker.getProperty(currType,
                                                            propertyName,
                                                            fSender,
                                                            (object[])parms,
                                                            threadIDTemp.ThreadID);
                    }
                    else
                    {
                        ret = currType.InvokeMember(propertyName,
                                                    BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.GetProperty,
                                                    null,
                                                    fSender,
                                                    (object[])parms);
                    }
                }
                // Unboxing to Char needs a boxed char; any other boxed type throws
                // InvalidCastException. The implicit char-to-UInt16 conversion on return then
                // yields the code, so 'A' becomes 65.
                char tempRet = (Char)ret;
                return tempRet;

            }
            catch (Exception ex)
            {
                BELTATRADotNetObjID newexception = (BELTATRADotNetObjID)objectRegistry.register(ex);
                throw new BELTATRAException(ex.Message,
                                       ex.StackTrace,
                                       newexception.dotNetObjID,
                                       newexception.actualClassName);
            }
        }

        /// <summary>
        /// Reads an instance property in the same way as getIntInstanceProperty and returns it as a
        /// signed byte by direct unboxing.
        /// </summary>
        public SByte getByteInstanceProperty(Int64 objID,
                                             String propertyName,
                                             String[] signature,
                                             Object indexes)
        {
            try
            {
                ThreadIDWrapper threadIDTemp = (ThreadIDWrapper)CallContext.GetData("threadID");
                // The ID is resolved against the same registry that stores object results and
                // exceptions.
                Object fSender = this.objectRegistry.lookup(objID);
                Type currType = fSender.GetType();
                Type[] types = ArgConverter.getTypes(signature, false);
                // Indexes are converted before the property read, as in the other getters.
                Array parms = ArgConverter.convertArgs(indexes, types);
                Object ret;
                // Both branches below make identical calls.
                if (currType.IsGenericType)
                {
                    if (threadIDTemp != null)
                    {
                        ret = threadTrueInvoker.getProperty(currType,
                                                            propertyName,
                                                            fSender,
                                                            (object[])parms,
                                                            threadIDTemp.ThreadID);
                    }
                    else
                    {
                        ret = currType.InvokeMember(propertyName,
                                                    BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.GetProperty,
                                                    null,
                                                    fSender,
                                                    (object[])parms);
                    }
                }
                else
                {
                    if (threadIDTemp != null)
                    {
                        // The thread path returns the untyped property value for the unboxing cast
                        // below.
                        ret = threadTrueInvoker.getProperty(currType,
                                                            propertyName,
                                                            fSender,
                                                            (object[])parms,
                                                            threadIDTemp.ThreadID);
                    }
                    else
                    {
                        ret = currType.InvokeMember(propertyName,
                                                    BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.GetProperty,
                                                    null,
                                                    fSender,
                                                    (object[])parms);
                    }
                }
                // Unboxing needs a boxed SByte exactly. A property of type Byte, even one holding
                // 5, fails with InvalidCastException, because unboxing does not convert between
                // types.
                return (SByte)ret;

            }
            catch (Exception ex)
            {
                // The failure is registered and rethrown as a BELTATRAException, as in every
                // method of this dispatcher.
                BELTATRADotNetObjID newexception = (BELTATRADotNetObjID)objectRegistry.register(ex);
                throw new BELTATRAException(ex.Message,
                                       ex.StackTrace,
                                       newexception.dotNetObjID,
                                       newexception.actualClassName);
            }
        }
        #endregion

    }
}//name space
