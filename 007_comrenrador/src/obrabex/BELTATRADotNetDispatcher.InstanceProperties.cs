/*
 * Reads and writes properties on .NET objects and classes for a caller that refers to objects by
 * numeric IDs kept in objectRegistry and describes types with signature strings resolved through
 * ArgConverter. Instance calls first look up the target by ID. They then convert the index
 * arguments, and for setters the new value, to the types named by the signatures. If the remoting
 * call context holds a "threadID" entry, the call goes to threadTrueInvoker; otherwise the
 * property is invoked directly through reflection, non-public members included. Object results go
 * back as registry entries, primitive results are converted, and any exception inside a method is
 * registered and rethrown as a BELTATRAException carrying its ID and class name.
 */
using System;
using System.Reflection;
using System.Diagnostics; 
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Http;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Remoting.Lifetime;
using System.Runtime.Remoting.Services;
using System.Security.Policy;
using System.Security.Permissions;
using System.Windows.Forms;				
using System.Runtime.Remoting.Messaging;
using System.Security.Cryptography;
namespace com.renrador.obrabex
{
	public partial class BELTATRADotNetDispatcher : MarshalByRefObject, IJNBDotNetDispatcher 
	{

		
		#region getters

			/// <summary>
			/// Reads an instance property of the object registered under objID and returns it as a
			/// bool. The property may be indexed: signature lists the index types, and indexes
			/// holds their values, which are converted to those types before the read.
			/// </summary>
			public bool getBooleanInstanceProperty(long objID, String propertyName, String[] signature, Object indexes)
			{
				// The try covers lookup, conversion and the reflection call, so a failure at any
				// of these steps comes back to the caller as a BELTATRAException.
				try 
				{
					// A non-null "threadID" entry in the remoting call context routes the read
					// through threadTrueInvoker together with that thread ID; with no entry,
					// InvokeMember reads the property on the current thread.
					ThreadIDWrapper threadIDWrapper = (ThreadIDWrapper)CallContext.GetData("threadID");
					// objID must name an object registered earlier through objectRegistry, for
					// example an ID returned by getObjectInstanceProperty.
					Object obj = objectRegistry.lookup(objID);
					// The runtime type of the stored object is used, so the property is looked up
					// on the concrete class, not on an interface or base type the caller may have
					// in mind.
					Type t = obj.GetType();
					// indexTypes has one entry per index signature; convertArgs produces the array
					// that is later cast to Object[] for the reflection call.
					Type[] indexTypes = ArgConverter.getTypes(signature, false);
					Array argArray = ArgConverter.convertArgs(indexes, indexTypes);
					
					Object ret;
					// Both branches make the same call, so generic and non-generic types are
					// handled alike; a type taken from a live object is already closed, so nothing
					// needs filling in.
					if (t.IsGenericType) {
						// BindingFlags.NonPublic lets private and internal properties be read as
						// well; when there are no indexes, argArray is empty and an ordinary
						// property is read.
						if (threadIDWrapper != null)
							ret = threadTrueInvoker.getProperty(t, propertyName, obj, (Object[])argArray, threadIDWrapper.ThreadID);
						else
							ret = t.InvokeMember(propertyName, BindingFlags.Public
								| BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.GetProperty,
								null, obj, (Object[])argArray);
					}
					else
					{
						if (threadIDWrapper != null)
							ret = threadTrueInvoker.getProperty(t, propertyName, obj, (Object[])argArray, threadIDWrapper.ThreadID);
						else
							ret = t.InvokeMember(propertyName, BindingFlags.Public
								| BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.GetProperty,
								null, obj, (Object[])argArray);
					}
					// Unboxing to bool succeeds only when the property returns a boxed bool; a
					// null or any other type raises an exception, which the catch below wraps.
					return (bool)ret;
				} 
				catch (Exception e)
				{
					// The exception itself is registered so the caller can refer to it later by
					// ID; the cast expects register to return a BELTATRADotNetObjID here.
					BELTATRADotNetObjID info = (BELTATRADotNetObjID)objectRegistry.register(e); 
					// The message and stack trace are copied as text next to the registry ID and
					// actual class name, so the original exception can be reached both ways.
					throw new BELTATRAException(e.Message, e.StackTrace, info.dotNetObjID, info.actualClassName);
				}
			}   

			/// <summary>
			/// Uses the same lookup and dispatch as the boolean getter but returns the property
			/// value as a registry entry instead of a primitive. indexSignature describes the
			/// indexes; signature is not read in this method.
			/// </summary>
			public Object getObjectInstanceProperty(long objID, String propertyName, String signature, String[] indexSignature, Object indexes)
			{
				try 
				{
					ThreadIDWrapper threadIDWrapper = (ThreadIDWrapper)CallContext.GetData("threadID");
					Object obj = objectRegistry.lookup(objID);
					Type t = obj.GetType();

					// Only indexSignature drives the index conversion; the type of the result is
					// never checked against anything.
					Type[] indexTypes = ArgConverter.getTypes(indexSignature, false);
					
					Array argArray = ArgConverter.convertArgs(indexes, indexTypes);
					Object ret;
					
					// As in the boolean getter, the generic and non-generic branches are
					// identical.
					if (t.IsGenericType) {
						if (threadIDWrapper != null)
							ret = threadTrueInvoker.getProperty(t, propertyName, obj, (Object[])argArray, threadIDWrapper.ThreadID);
						else
							ret = t.InvokeMember(propertyName, BindingFlags.Public
								| BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.GetProperty,
								null, obj, (Object[])argArray);
					}
					else
					{
						if (threadIDWrapper != null)
							ret = threadTrueInvoker.getProperty(t, propertyName, obj, (Object[])argArray, threadIDWrapper.ThreadID);
						else
							ret = t.InvokeMember(propertyName, BindingFlags.Public
								| BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.GetProperty,
								null, obj, (Object[])argArray);
					}
					// The result is registered and what the registry returns goes back to the
					// caller, so later calls can reach the object by ID. A null result is handed
					// to register unchanged.
					return objectRegistry.register(ret);
				} 
				catch (Exception e)
				{
					// Registering the exception follows the same pattern as the getters, so a
					// failed read can also be inspected by ID.
					BELTATRADotNetObjID info = (BELTATRADotNetObjID)objectRegistry.register(e); 
					throw new BELTATRAException(e.Message, e.StackTrace, info.dotNetObjID, info.actualClassName);
				}
			}
		#endregion

		#region setters
			/// <summary>
			/// Writes an int into an instance property of object objID, which may be indexed.
			/// signature names the type the value is converted to, and indexSignature names the
			/// index types; nothing is returned.
			/// </summary>
			public void setIntInstanceProperty(long objID, String propertyName, String signature, int val, String[] indexSignature, Object indexes)
			{
				try 
				{
					ThreadIDWrapper threadIDWrapper = (ThreadIDWrapper)CallContext.GetData("threadID");
					Object obj = objectRegistry.lookup(objID);
					Type t = obj.GetType();
					// signature describes only the value's type; the indexes are typed separately
					// through indexSignature.
					Type valType = ArgConverter.getType(signature, false);
					Type[] indexTypes = ArgConverter.getTypes(indexSignature, false);
					// Both the value and the indexes are converted before any reflection call, so
					// a conversion error is raised before the property setter is ever invoked.
					Object convertedVal = ArgConverter.convertOneArg(val, valType);
					Array indexArray = ArgConverter.convertArgs(indexes, indexTypes);

					if (t.IsGenericType) {
						// InvokeMember with SetProperty expects the index arguments first and the
						// new value last. With two indexes, args has length 3 and the value sits
						// at args[2]; with no indexes, args has length 1 and holds only the value.
						Object[] args = new Object[indexArray.Length + 1];
						Array.Copy(indexArray, args, indexArray.Length);
						args[args.Length - 1] = convertedVal;
						// threadTrueInvoker.setProperty receives the same combined array that
						// InvokeMember would, with the value in last position.
						if (threadIDWrapper != null)
							threadTrueInvoker.setProperty(t, propertyName, obj, args, threadIDWrapper.ThreadID);
						else
							t.InvokeMember(propertyName, BindingFlags.Public
								| BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.SetProperty,
								null, obj, args);
					}
					else
					{
						// Same layout as the generic branch under different names. For a plain
						// property indexArrayLen is 0, so the value lands at indexArrayConv[0].
						int indexArrayLen = indexArray.Length;
						Object[] indexArrayConv =  new Object[indexArrayLen + 1];
                        Array.Copy(indexArray, indexArrayConv, indexArrayLen);
                        indexArrayConv[indexArrayLen] = convertedVal;

						if (threadIDWrapper != null)
							threadTrueInvoker.setProperty(t, propertyName, obj, indexArrayConv, threadIDWrapper.ThreadID);
						else
							t.InvokeMember(propertyName, BindingFlags.Public
								| BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.SetProperty,
								null, obj, indexArrayConv);
					}
				} 
				catch (Exception e)
				{
					// A setter has no return value, so on failure the registered exception is the
					// only thing the caller gets back.
					BELTATRADotNetObjID info = (BELTATRADotNetObjID)objectRegistry.register(e); 
					throw new BELTATRAException(e.Message, e.StackTrace, info.dotNetObjID, info.actualClassName);
				}
			}
			/// <summary>
			/// Short variant of the setter. val is boxed as a short before convertOneArg maps it to
			/// the type named by signature, and the index and dispatch steps match the int setter.
			/// </summary>
			public void setShortInstanceProperty(long objID, String propertyName, String signature, short val, String[] indexSignature, Object indexes)
			{
				try 
				{
					ThreadIDWrapper threadIDWrapper = (ThreadIDWrapper)CallContext.GetData("threadID");
					Object obj = objectRegistry.lookup(objID);
					Type t = obj.GetType();
					Type valType = ArgConverter.getType(signature, false);
					Type[] indexTypes = ArgConverter.getTypes(indexSignature, false);
					// As in every setter, the converted value rather than the raw short is what
					// reaches the property.
					Object convertedVal = ArgConverter.convertOneArg(val, valType);
					Array indexArray = ArgConverter.convertArgs(indexes, indexTypes);

					if (t.IsGenericType) {
						// Example: one index gives an args array of length 2, holding the index at
						// [0] and the converted short at [1].
						Object[] args = new Object[indexArray.Length + 1];
						Array.Copy(indexArray, args, indexArray.Length);
						args[args.Length - 1] = convertedVal;
						if (threadIDWrapper != null)
							threadTrueInvoker.setProperty(t, propertyName, obj, args, threadIDWrapper.ThreadID);
						else
							t.InvokeMember(propertyName, BindingFlags.Public
								| BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.SetProperty,
								null, obj, args);
					}
					else
					{
						int indexArrayLen = indexArray.Length;
						Object[] indexArrayConv =  new Object[indexArrayLen + 1];
                        Array.Copy(indexArray, indexArrayConv, indexArrayLen);
                        indexArrayConv[indexArrayLen] = convertedVal;

						if (threadIDWrapper != null)
							threadTrueInvoker.setProperty(t, propertyName, obj, indexArrayConv, threadIDWrapper.ThreadID);
						else
							t.InvokeMember(propertyName, BindingFlags.Public
								| BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.SetProperty,
								null, obj, indexArrayConv);
					}
				} 
				catch (Exception e)
				{
					BELTATRADotNetObjID info = (BELTATRADotNetObjID)objectRegistry.register(e); 
					throw new BELTATRAException(e.Message, e.StackTrace, info.dotNetObjID, info.actualClassName);
				}
			}
	
			/// <summary>
			/// Long variant of the setter; value conversion, index layout and dispatch match
			/// setIntInstanceProperty.
			/// </summary>
			public void setLongInstanceProperty(long objID, String propertyName, String signature, long val, String[] indexSignature, Object indexes)
			{
				try 
				{
					ThreadIDWrapper threadIDWrapper = (ThreadIDWrapper)CallContext.GetData("threadID");
					Object obj = objectRegistry.lookup(objID);
					Type t = obj.GetType();
					Type valType = ArgConverter.getType(signature, false);
					Type[] indexTypes = ArgConverter.getTypes(indexSignature, false);
					Object convertedVal = ArgConverter.convertOneArg(val, valType);
					Array indexArray = ArgConverter.convertArgs(indexes, indexTypes);

					if (t.IsGenericType) {
						Object[] args = new Object[indexArray.Length + 1];
						Array.Copy(indexArray, args, indexArray.Length);

						args[args.Length - 1] = convertedVal;
						if (threadIDWrapper != null)
							threadTrueInvoker.setProperty(t, propertyName, obj, args, threadIDWrapper.ThreadID);
						else
							t.InvokeMember(propertyName, BindingFlags.Public
								| BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.SetProperty,
								null, obj, args);
					}
					else
					{
						// Example: three indexes give an indexArrayConv of four slots, with the
						// converted long at [3].
						int indexArrayLen = indexArray.Length;
						Object[] indexArrayConv =  new Object[indexArrayLen + 1];
                        Array.Copy(indexArray, indexArrayConv, indexArrayLen);

                        indexArrayConv[indexArrayLen] = convertedVal;

						if (threadIDWrapper != null)
							threadTrueInvoker.setProperty(t, propertyName, obj, indexArrayConv, threadIDWrapper.ThreadID);
						else
							t.InvokeMember(propertyName, BindingFlags.Public
								| BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.SetProperty,
								null, obj, indexArrayConv);
					}
				} 
				catch (Exception e)
				{
					BELTATRADotNetObjID info = (BELTATRADotNetObjID)objectRegistry.register(e); 
					throw new BELTATRAException(e.Message, e.StackTrace, info.dotNetObjID, info.actualClassName);
				}
			}

			/// <summary>
			/// Float variant of the setter. It follows the same path, so the type named by
			/// signature, not float, decides what convertOneArg produces.
			/// </summary>
			public void setFloatInstanceProperty(long objID, String propertyName, String signature, float val, String[] indexSignature, Object indexes)
			{
				try 
				{
					ThreadIDWrapper threadIDWrapper = (ThreadIDWrapper)CallContext.GetData("threadID");
					Object obj = objectRegistry.lookup(objID);
					Type t = obj.GetType();
					Type valType = ArgConverter.getType(signature, false);
					Type[] indexTypes = ArgConverter.getTypes(indexSignature, false);
					Object convertedVal = ArgConverter.convertOneArg(val, valType);
					Array indexArray = ArgConverter.convertArgs(indexes, indexTypes);

					// The generic branch builds the same array as the non-generic one, so either
					// branch writes the same value.
					if (t.IsGenericType) {
						Object[] args = new Object[indexArray.Length + 1];
						Array.Copy(indexArray, args, indexArray.Length);

						args[args.Length - 1] = convertedVal;
						if (threadIDWrapper != null)
							threadTrueInvoker.setProperty(t, propertyName, obj, args, threadIDWrapper.ThreadID);
						else
							t.InvokeMember(propertyName, BindingFlags.Public
								| BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.SetProperty,
								null, obj, args);
					}
					else
					{
						int indexArrayLen = indexArray.Length;
						Object[] indexArrayConv =  new Object[indexArrayLen + 1];
                        Array.Copy(indexArray, indexArrayConv, indexArrayLen);

                        indexArrayConv[indexArrayLen] = convertedVal;
						
						if (threadIDWrapper != null)
							threadTrueInvoker.setProperty(t, propertyName, obj, indexArrayConv, threadIDWrapper.ThreadID);
						else
							t.InvokeMember(propertyName, BindingFlags.Public
								| BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.SetProperty,
								null, obj, indexArrayConv);
					}
				} 
				catch (Exception e)
				{
					BELTATRADotNetObjID info = (BELTATRADotNetObjID)objectRegistry.register(e); 
					throw new BELTATRAException(e.Message, e.StackTrace, info.dotNetObjID, info.actualClassName);
				}
			}

			/// <summary>
			/// Double variant of the setter; only the type of val differs from
			/// setIntInstanceProperty.
			/// </summary>
			public void setDoubleInstanceProperty(long objID, String propertyName, String signature, double val, String[] indexSignature, Object indexes)
			{
				try 
				{
					ThreadIDWrapper threadIDWrapper = (ThreadIDWrapper)CallContext.GetData("threadID");
					Object obj = objectRegistry.lookup(objID);
					Type t = obj.GetType();
					Type valType = ArgConverter.getType(signature, false);
					Type[] indexTypes = ArgConverter.getTypes(indexSignature, false);
					Object convertedVal = ArgConverter.convertOneArg(val, valType);
					Array indexArray = ArgConverter.convertArgs(indexes, indexTypes);

					// Indexes come first and the converted double comes last, as SetProperty
					// requires.
					if (t.IsGenericType) {
						Object[] args = new Object[indexArray.Length + 1];
						Array.Copy(indexArray, args, indexArray.Length);

						args[args.Length - 1] = convertedVal;
						if (threadIDWrapper != null)
							threadTrueInvoker.setProperty(t, propertyName, obj, args, threadIDWrapper.ThreadID);
						else
							t.InvokeMember(propertyName, BindingFlags.Public
								| BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.SetProperty,
								null, obj, args);
					}
					else
					{
						int indexArrayLen = indexArray.Length;
						Object[] indexArrayConv =  new Object[indexArrayLen + 1];
                        Array.Copy(indexArray, indexArrayConv, indexArrayLen);

                        indexArrayConv[indexArrayLen] = convertedVal;
						
						if (threadIDWrapper != null)
							threadTrueInvoker.setProperty(t, propertyName, obj, indexArrayConv, threadIDWrapper.ThreadID);
						else
							t.InvokeMember(propertyName, BindingFlags.Public
								| BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.SetProperty,
								null, obj, indexArrayConv);
					}
				} 
				catch (Exception e)
				{
					BELTATRADotNetObjID info = (BELTATRADotNetObjID)objectRegistry.register(e); 
					throw new BELTATRAException(e.Message, e.StackTrace, info.dotNetObjID, info.actualClassName);
				}
			}

			/// <summary>
			/// Char variant of the setter. val arrives as an unsigned 16-bit ushort, not a char,
			/// and convertOneArg turns it into the type named by signature before the write.
			/// </summary>
			public void setCharInstanceProperty(long objID, String propertyName, String signature, ushort val, String[] indexSignature, Object indexes)
			{
				try 
				{
					
					ThreadIDWrapper threadIDWrapper = (ThreadIDWrapper)CallContext.GetData("threadID");
					Object obj = objectRegistry.lookup(objID);
					Type t = obj.GetType();
					Type valType = ArgConverter.getType(signature, false);
					Type[] indexTypes = ArgConverter.getTypes(indexSignature, false);
					// Converting the ushort through signature is what turns the numeric code into
					// the value the property receives.
					Object convertedVal = ArgConverter.convertOneArg(val, valType);
					Array indexArray = ArgConverter.convertArgs(indexes, indexTypes);

					if (t.IsGenericType) {
						Object[] args = new Object[indexArray.Length + 1];
						Array.Copy(indexArray, args, indexArray.Length);

						args[args.Length - 1] = convertedVal;
						if (threadIDWrapper != null)
							threadTrueInvoker.setProperty(t, propertyName, obj, args, threadIDWrapper.ThreadID);
						else
							t.InvokeMember(propertyName, BindingFlags.Public
								| BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.SetProperty,
								null, obj, args);
					}
					else
					{
						int indexArrayLen = indexArray.Length;
						Object[] indexArrayConv =  new Object[indexArrayLen + 1];
                        Array.Copy(indexArray, indexArrayConv, indexArrayLen);

                        indexArrayConv[indexArrayLen] = convertedVal;
						
						if (threadIDWrapper != null)
							threadTrueInvoker.setProperty(t, propertyName, obj, indexArrayConv, threadIDWrapper.ThreadID);
						else
							t.InvokeMember(propertyName, BindingFlags.Public
								| BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.SetProperty,
								null, obj, indexArrayConv);
					}
				} 
				catch (Exception e)
				{
					BELTATRADotNetObjID info = (BELTATRADotNetObjID)objectRegistry.register(e); 
					throw new BELTATRAException(e.Message, e.StackTrace, info.dotNetObjID, info.actualClassName);
				}
			}

			/// <summary>
			/// Byte variant of the setter. val arrives as a signed sbyte and is converted through
			/// signature like every other setter value.
			/// </summary>
			public void setByteInstanceProperty(long objID, String propertyName, String signature, sbyte val, String[] indexSignature, Object indexes)
			{
				try 
				{
					ThreadIDWrapper threadIDWrapper = (ThreadIDWrapper)CallContext.GetData("threadID");
					Object obj = objectRegistry.lookup(objID);
					Type t = obj.GetType();
					Type valType = ArgConverter.getType(signature, false);
					Type[] indexTypes = ArgConverter.getTypes(indexSignature, false);
					Object convertedVal = ArgConverter.convertOneArg(val, valType);
					Array indexArray = ArgConverter.convertArgs(indexes, indexTypes);

					if (t.IsGenericType) {
						Object[] args = new Object[indexArray.Length + 1];
						Array.Copy(indexArray, args, indexArray.Length);

						args[args.Length - 1] = convertedVal;
						if (threadIDWrapper != null)
							threadTrueInvoker.setProperty(t, propertyName, obj, args, threadIDWrapper.ThreadID);
						else
							t.InvokeMember(propertyName, BindingFlags.Public
								| BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.SetProperty,
								null, obj, args);
					}
					else
					{
						int indexArrayLen = indexArray.Length;
						Object[] indexArrayConv =  new Object[indexArrayLen + 1];
                        Array.Copy(indexArray, indexArrayConv, indexArrayLen);

                        indexArrayConv[indexArrayLen] = convertedVal;
						
						if (threadIDWrapper != null)
							threadTrueInvoker.setProperty(t, propertyName, obj, indexArrayConv, threadIDWrapper.ThreadID);
						else
							t.InvokeMember(propertyName, BindingFlags.Public
								| BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.SetProperty,
								null, obj, indexArrayConv);
					}
				} 
				catch (Exception e)
				{
					BELTATRADotNetObjID info = (BELTATRADotNetObjID)objectRegistry.register(e); 
					throw new BELTATRAException(e.Message, e.StackTrace, info.dotNetObjID, info.actualClassName);
				}
			}

			/// <summary>
			/// Boolean variant of the setter; the conversion, array layout and dispatch match the
			/// other primitive setters.
			/// </summary>
			public void setBooleanInstanceProperty(long objID, String propertyName, String signature, bool val, String[] indexSignature, Object indexes)
			{
				try 
				{
					ThreadIDWrapper threadIDWrapper = (ThreadIDWrapper)CallContext.GetData("threadID");
					Object obj = objectRegistry.lookup(objID);
					Type t = obj.GetType();
					Type valType = ArgConverter.getType(signature, false);
					Type[] indexTypes = ArgConverter.getTypes(indexSignature, false);
					Object convertedVal = ArgConverter.convertOneArg(val, valType);
					Array indexArray = ArgConverter.convertArgs(indexes, indexTypes);

					if (t.IsGenericType) {
						Object[] args = new Object[indexArray.Length + 1];
						Array.Copy(indexArray, args, indexArray.Length);

						args[args.Length - 1] = convertedVal;
						if (threadIDWrapper != null)
							threadTrueInvoker.setProperty(t, propertyName, obj, args, threadIDWrapper.ThreadID);
						else
							t.InvokeMember(propertyName, BindingFlags.Public
								| BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.SetProperty,
								null, obj, args);
					}
					else
					{
						int indexArrayLen = indexArray.Length;
						Object[] indexArrayConv =  new Object[indexArrayLen + 1];
                        Array.Copy(indexArray, indexArrayConv, indexArrayLen);

                        indexArrayConv[indexArrayLen] = convertedVal;
						
						if (threadIDWrapper != null)
							threadTrueInvoker.setProperty(t, propertyName, obj, indexArrayConv, threadIDWrapper.ThreadID);
						else
							t.InvokeMember(propertyName, BindingFlags.Public
								| BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.SetProperty,
								null, obj, indexArrayConv);
					}
				} 
				catch (Exception e)
				{
					BELTATRADotNetObjID info = (BELTATRADotNetObjID)objectRegistry.register(e); 
					throw new BELTATRAException(e.Message, e.StackTrace, info.dotNetObjID, info.actualClassName);
				}
			}


			/// <summary>
			/// Object variant of the setter. val is received as an object, and convertOneArg turns
			/// it into the type named by signature before it is placed after the indexes.
			/// </summary>
			public void setObjectInstanceProperty(long objID, String propertyName, String signature, Object val, String[] indexSignature, Object indexes)
			{
				try 
				{
					ThreadIDWrapper threadIDWrapper = (ThreadIDWrapper)CallContext.GetData("threadID");
					Object obj = objectRegistry.lookup(objID);
					Type t = obj.GetType();
					Type valType = ArgConverter.getType(signature, false);
					Type[] indexTypes = ArgConverter.getTypes(indexSignature, false);
					// If the conversion fails, the property setter is never reached and the
					// exception is wrapped below.
					Object convertedVal = ArgConverter.convertOneArg(val, valType);
					Array indexArray = ArgConverter.convertArgs(indexes, indexTypes);

					if (t.IsGenericType) {
						Object[] args = new Object[indexArray.Length + 1];
						Array.Copy(indexArray, args, indexArray.Length);
						args[args.Length - 1] = convertedVal;
						if (threadIDWrapper != null)
							threadTrueInvoker.setProperty(t, propertyName, obj, args, threadIDWrapper.ThreadID);
						else
							t.InvokeMember(propertyName, BindingFlags.Public
								| BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.SetProperty,
								null, obj, args);
					}
					else
					{
						int indexArrayLen = indexArray.Length;
						Object[] indexArrayConv =  new Object[indexArrayLen + 1];
                        Array.Copy(indexArray, indexArrayConv, indexArrayLen);
                        indexArrayConv[indexArrayLen] = convertedVal;
						
						if (threadIDWrapper != null)
							threadTrueInvoker.setProperty(t, propertyName, obj, indexArrayConv, threadIDWrapper.ThreadID);
						else
							t.InvokeMember(propertyName, BindingFlags.Public
								| BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.SetProperty,
								null, obj, indexArrayConv);
					}
				} 
				catch (Exception e)
				{
					BELTATRADotNetObjID info = (BELTATRADotNetObjID)objectRegistry.register(e); 
					throw new BELTATRAException(e.Message, e.StackTrace, info.dotNetObjID, info.actualClassName);
				}
			}


		#endregion

		#region static getters
			/// <summary>
			/// Reads a static property of the class named className, which may be indexed, and
			/// returns it as an int through ArgConverter.mapToInt. No registered object is
			/// involved, so reflection is given a null target and BindingFlags.Static.
			/// </summary>
			public int getIntStaticProperty(String className, String propertyName, String[] signature, Object indexes)
			{
				try 
				{
					// The call context is read again on every request, so the choice between
					// threadTrueInvoker and direct reflection is made per call.
					ThreadIDWrapper threadIDWrapper = (ThreadIDWrapper)CallContext.GetData("threadID");
					// The arguments are converted before the class is resolved, so a bad signature
					// is reported before a missing class would be.
					Type[] indexTypes = ArgConverter.getTypes(signature, false);
					Array argArray = ArgConverter.convertArgs(indexes, indexTypes);
					Type type = ArgConverter.getType(className, false);
					// A class that cannot be resolved raises DotNetClassNotFoundException, which
					// the catch below still wraps in a BELTATRAException.
					if (type == null)
						throw new DotNetClassNotFoundException(className);
					Object ret;
					// A generic class name arrives without its type arguments, so these are taken
					// from the front of the converted arguments.
					if (type.IsGenericType)
					{
						// Example: for a class with two type parameters and argArray
						// [typeof(string), typeof(int), 3], genArgs becomes [string, int] and
						// newMethodArgs becomes [3], the single index. The leading entries must be
						// Type objects, and argArray needs at least genArgLength entries for the
						// copies to succeed.
						int genArgLength = type.GetGenericArguments().Length;
						Type[] genArgs = new Type [genArgLength];
						Array.Copy(argArray, genArgs, genArgLength);
						Object[] newMethodArgs = new Object[argArray.Length - genArgLength];
						Array.Copy(argArray, genArgLength, newMethodArgs, 0, newMethodArgs.Length);
						// MakeGenericType closes the type with genArgs, so className must resolve
						// to an open generic definition.
						type = type.MakeGenericType(genArgs);
						// The closed type, not the one resolved from className, goes to
						// threadTrueInvoker or InvokeMember, and only the remaining arguments are
						// passed as indexes.
						if (threadIDWrapper != null)
							ret = threadTrueInvoker.getProperty(type, propertyName, null, newMethodArgs, threadIDWrapper.ThreadID);
						else
							ret = type.InvokeMember(propertyName, BindingFlags.Static | BindingFlags.Public
								| BindingFlags.NonPublic | BindingFlags.GetProperty,
								null, null, newMethodArgs);
					}
					else
					{
						// Non-generic classes use argArray unchanged as the index list.
						if (threadIDWrapper != null)
							ret = threadTrueInvoker.getProperty(type, propertyName, null, (Object[])argArray, threadIDWrapper.ThreadID);
						else
							ret = type.InvokeMember(propertyName, BindingFlags.Static | BindingFlags.Public
								| BindingFlags.NonPublic | BindingFlags.GetProperty,
								null, null, (Object[])argArray);
					}
					// mapToInt converts the boxed result to the int that is returned; the other
					// static getters use their own mapTo helpers, except the double getter.
					return ArgConverter.mapToInt(ret);
				} 
				catch (Exception e)
				{
					BELTATRADotNetObjID info = (BELTATRADotNetObjID)objectRegistry.register(e); 
					throw new BELTATRAException(e.Message, e.StackTrace, info.dotNetObjID, info.actualClassName);
				}
			}
			/// <summary>
			/// Static getter that returns a short through mapToShort; class resolution, generic
			/// closing and dispatch match getIntStaticProperty.
			/// </summary>
			public short getShortStaticProperty(String className, String propertyName, String[] signature, Object indexes)
			{
				try 
				{
					ThreadIDWrapper threadIDWrapper = (ThreadIDWrapper)CallContext.GetData("threadID");
					Type[] indexTypes = ArgConverter.getTypes(signature, false);
					Array argArray = ArgConverter.convertArgs(indexes, indexTypes);
					Type type = ArgConverter.getType(className, false);
					if (type == null)
						throw new DotNetClassNotFoundException(className);
					Object ret;
					if (type.IsGenericType)
					{
						// Example: with one type parameter and argArray [typeof(int)], genArgs is
						// [int] and newMethodArgs is empty, so a non-indexed static property of
						// the closed type is read.
						int genArgLength = type.GetGenericArguments().Length;
						Type[] genArgs = new Type [genArgLength];
						Array.Copy(argArray, genArgs, genArgLength);
						Object[] newMethodArgs = new Object[argArray.Length - genArgLength];
						Array.Copy(argArray, genArgLength, newMethodArgs, 0, newMethodArgs.Length);
						type = type.MakeGenericType(genArgs);
						if (threadIDWrapper != null)
							ret = threadTrueInvoker.getProperty(type, propertyName, null, newMethodArgs, threadIDWrapper.ThreadID);
						else
							ret = type.InvokeMember(propertyName, BindingFlags.Static | BindingFlags.Public
								| BindingFlags.NonPublic | BindingFlags.GetProperty,
								null, null, newMethodArgs);
					}
					else
					{
						if (threadIDWrapper != null)
							ret = threadTrueInvoker.getProperty(type, propertyName, null, (Object[])argArray, threadIDWrapper.ThreadID);
						else
							ret = type.InvokeMember(propertyName, BindingFlags.Static | BindingFlags.Public
								| BindingFlags.NonPublic | BindingFlags.GetProperty, 
								null, null, (Object[])argArray);
					}
					// mapToShort converts the boxed result before it is returned.
					return ArgConverter.mapToShort(ret);
				} 
				catch (Exception e)
				{
					BELTATRADotNetObjID info = (BELTATRADotNetObjID)objectRegistry.register(e); 
					throw new BELTATRAException(e.Message, e.StackTrace, info.dotNetObjID, info.actualClassName);
				}
			}
			/// <summary>
			/// Static getter that returns a long through mapToLong; it follows the same steps as
			/// getIntStaticProperty.
			/// </summary>
			public long getLongStaticProperty(String className, String propertyName, String[] signature, Object indexes)
			{
				try 
				{
					ThreadIDWrapper threadIDWrapper = (ThreadIDWrapper)CallContext.GetData("threadID");
					Type[] indexTypes = ArgConverter.getTypes(signature, false);
					Array argArray = ArgConverter.convertArgs(indexes, indexTypes);
					// The class is resolved by name on every call; nothing is cached in this
					// method.
					Type type = ArgConverter.getType(className, false);
					if (type == null)
						throw new DotNetClassNotFoundException(className);
					Object ret;
					if (type.IsGenericType)
					{
						int genArgLength = type.GetGenericArguments().Length;
						Type[] genArgs = new Type [genArgLength];
						Array.Copy(argArray, genArgs, genArgLength);
						// newMethodArgs has argArray.Length - genArgLength slots: one type
						// parameter and three converted arguments leave two index values.
						Object[] newMethodArgs = new Object[argArray.Length - genArgLength];
						Array.Copy(argArray, genArgLength, newMethodArgs, 0, newMethodArgs.Length);
						type = type.MakeGenericType(genArgs);
						if (threadIDWrapper != null)
							ret = threadTrueInvoker.getProperty(type, propertyName, null, newMethodArgs, threadIDWrapper.ThreadID);
						else
							ret = type.InvokeMember(propertyName, BindingFlags.Static | BindingFlags.Public
								| BindingFlags.NonPublic | BindingFlags.GetProperty,
								null, null, newMethodArgs);
					}
					else
					{
						if (threadIDWrapper != null)
							ret = threadTrueInvoker.getProperty(type, propertyName, null, (Object[])argArray, threadIDWrapper.ThreadID);
						else
							ret = type.InvokeMember(propertyName, BindingFlags.Static | BindingFlags.Public
								| BindingFlags.NonPublic | BindingFlags.GetProperty,
								null, null, (Object[])argArray);
					}
					// mapToLong turns the boxed result into the long that is returned to the
					// caller.
					return ArgConverter.mapToLong(ret);
				} 
				catch (Exception e)
				{
					BELTATRADotNetObjID info = (BELTATRADotNetObjID)objectRegistry.register(e); 
					throw new BELTATRAException(e.Message, e.StackTrace, info.dotNetObjID, info.actualClassName);
				}
			}

			/// <summary>
			/// Static getter that returns a float through mapToFloat; resolution and dispatch match
			/// the other static getters.
			/// </summary>
			public float getFloatStaticProperty(String className, String propertyName, String[] signature, Object indexes)
			{
				try 
				{
					ThreadIDWrapper threadIDWrapper = (ThreadIDWrapper)CallContext.GetData("threadID");
					Type[] indexTypes = ArgConverter.getTypes(signature, false);
					Array argArray = ArgConverter.convertArgs(indexes, indexTypes);
					Type type = ArgConverter.getType(className, false);
					if (type == null)
						throw new DotNetClassNotFoundException(className);
					Object ret;
					if (type.IsGenericType)
					{
						int genArgLength = type.GetGenericArguments().Length;
						// genArgs is sized from the definition's own parameter count, so exactly
						// that many leading arguments are used as type arguments.
						Type[] genArgs = new Type [genArgLength];
						Array.Copy(argArray, genArgs, genArgLength);
						Object[] newMethodArgs = new Object[argArray.Length - genArgLength];
						Array.Copy(argArray, genArgLength, newMethodArgs, 0, newMethodArgs.Length);
						type = type.MakeGenericType(genArgs);
						if (threadIDWrapper != null)
							ret = threadTrueInvoker.getProperty(type, propertyName, null, newMethodArgs, threadIDWrapper.ThreadID);
						else
							ret = type.InvokeMember(propertyName, BindingFlags.Static | BindingFlags.Public
								| BindingFlags.NonPublic | BindingFlags.GetProperty,
								null, null, newMethodArgs);
					}
					else
					{
						if (threadIDWrapper != null)
							ret = threadTrueInvoker.getProperty(type, propertyName, null, (Object[])argArray, threadIDWrapper.ThreadID);
						else
							ret = type.InvokeMember(propertyName, BindingFlags.Static | BindingFlags.Public
								| BindingFlags.NonPublic | BindingFlags.GetProperty,
								null, null, (Object[])argArray);
					}
					// mapToFloat converts the boxed result, unlike the direct unboxing in the
					// double getter.
					return ArgConverter.mapToFloat(ret);
				} 
				catch (Exception e)
				{
					BELTATRADotNetObjID info = (BELTATRADotNetObjID)objectRegistry.register(e); 
					throw new BELTATRAException(e.Message, e.StackTrace, info.dotNetObjID, info.actualClassName);
				}
			}
			/// <summary>
			/// Static getter that returns a double. It resolves and dispatches like the other
			/// static getters but unboxes the result directly instead of using a mapTo helper.
			/// </summary>
			public double getDoubleStaticProperty(String className, String propertyName, String[] signature, Object indexes)
			{
				try 
				{
					ThreadIDWrapper threadIDWrapper = (ThreadIDWrapper)CallContext.GetData("threadID");
					Type[] indexTypes = ArgConverter.getTypes(signature, false);
					Array argArray = ArgConverter.convertArgs(indexes, indexTypes);
					Type type = ArgConverter.getType(className, false);
					if (type == null)
						throw new DotNetClassNotFoundException(className);
					Object ret;
					if (type.IsGenericType)
					{
						int genArgLength = type.GetGenericArguments().Length;
						Type[] genArgs = new Type [genArgLength];
						Array.Copy(argArray, genArgs, genArgLength);
						Object[] newMethodArgs = new Object[argArray.Length - genArgLength];
						Array.Copy(argArray, genArgLength, newMethodArgs, 0, newMethodArgs.Length);
						// As in every static getter, the closed generic type replaces the resolved
						// type before the property is read.
						type = type.MakeGenericType(genArgs);
						if (threadIDWrapper != null)
							ret = threadTrueInvoker.getProperty(type, propertyName, null, newMethodArgs, threadIDWrapper.ThreadID);
						else
							ret = type.InvokeMember(propertyName, BindingFlags.Static | BindingFlags.Public
								| BindingFlags.NonPublic | BindingFlags.GetProperty,
								null, null, newMethodArgs);
					}
					else
					{
						// Without type parameters, every converted argument is passed to the
						// getter as an index.
						if (threadIDWrapper != null)
							ret = threadTrueInvoker.getProperty(type, propertyName, null, (Object[])argArray, threadIDWrapper.ThreadID);
						else
							ret = type.InvokeMember(propertyName, BindingFlags.Static | BindingFlags.Public
								| BindingFlags.NonPublic | BindingFlags.GetProperty,
								null, null, (Object[])argArray);
					}
					// Direct unboxing succeeds only for a boxed double; a property of another
					// numeric type raises an InvalidCastException, which the catch below wraps.
					return (double)ret;
				} 
				catch (Exception e)
				{
					// As in every method here, the failure is registered so the caller receives an
					// ID for the exception object along with its text.
					BELTATRADotNetObjID info = (BELTATRADotNetObjID)objectRegistry.register(e); 
					throw new BELTATRAException(e.Message, e.StackTrace, info.dotNetObjID, info.actualClassName);
				}
			}

		#endregion
	}
}
