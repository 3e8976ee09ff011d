/*
 * Exposes a Java log4j Category object to .NET code. Instance members forward to one Java object
 * through beltatraDispatcher using objID, and static members go through
 * ObjectWrapper.statBeltatraDispatcher using the Java class name. Each call pushes the executing
 * assembly onto ProxyAssemblyStack, converts arguments with ObjectWrapper.convertParamsToJava or
 * convertObjToJava, converts any result back with convertObjFromJava, and pops the stack in a
 * finally block. A BELTATRAException from the bridge is passed to ExceptionFactory.throwException
 * together with ObjectWrapper.objMap. Proxies are entered in objMap under their Java object id,
 * either when wrapping an existing Java object or when the string constructor builds a new one.
 */
using com.renrador.obrabex;
using System;
using System.Reflection;
using com.renrador.solmeno;

namespace org.apache.log4j
{
	public class Category : java.lang.Object
	{
		/// <summary>
		/// Reads and writes the Java instance field name directly rather than calling a Java
		/// method. The third argument is the JVM field descriptor for java.lang.String, written
		/// with dots in place of slashes.
		/// </summary>
		protected virtual string name
		{
			get
			{
				object val;
				string result;
				try
				{
					// The push comes before any bridge work and the matching pop sits in finally,
					// so the stack stays balanced whether the call returns or throws.
					ProxyAssemblyStack.pushAssembly(Assembly.GetExecutingAssembly());
					// Runs before objID is handed to the dispatcher; every instance member in this
					// class starts with this same pair of steps.
					checkDisposed();
					val = beltatraDispatcher.getObjectInstanceField(objID, "name", "Ljava.lang.String;");
					// The raw Java value becomes a .NET string. Because the target type is named
					// with its full assembly-qualified name, Type.GetType resolves it from
					// mscorlib rather than from this assembly.
					result = (string)ObjectWrapper.convertObjFromJava(this, Type.GetType("System.String, mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089"), val);
					// Keeps a .NET-side copy of the value just read; the getter still returns the
					// freshly fetched result, not this copy.
					m_name = result;
				}
				catch (BELTATRAException ex)
				{
					// Returned exceptions are routed through the factory along with objMap, which
					// lets it consult the registered proxies.
					ExceptionFactory.throwException(ex, ObjectWrapper.objMap);
					// C# requires result to be definitely assigned before the return, so if
					// throwException returns instead of throwing, the getter yields null.
					result = null;
				}
				finally
				{
					ProxyAssemblyStack.popAssembly();
				}
				return result;
			}
			set
			{
				try
				{
					ProxyAssemblyStack.pushAssembly(Assembly.GetExecutingAssembly());
					checkDisposed();
					// The value is converted to its Java form before the Java field is written.
					beltatraDispatcher.setObjectInstanceField(objID, "name", "Ljava.lang.String;", ObjectWrapper.convertObjToJava(Type.GetType("System.String,mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089"), value));
					// Updated only after the Java write returns, so if the bridge throws, the copy
					// keeps its previous value.
					m_name = value;
				}
				catch (BELTATRAException ex)
				{
					ExceptionFactory.throwException(ex, ObjectWrapper.objMap);
				}
				finally
				{
					ProxyAssemblyStack.popAssembly();
				}
			}
		}
		/// <summary>
		/// Holds the last name value read or written through the name property.
		/// </summary>
		private string m_name;
		/// <summary>
		/// Reads the Java parent field and wraps it as a Category proxy, passing this proxy to the
		/// conversion as context, as instance members do.
		/// </summary>
		protected virtual Category parent
		{
			get
			{
				object val;
				Category result;
				try
				{
					ProxyAssemblyStack.pushAssembly(Assembly.GetExecutingAssembly());
					checkDisposed();
					val = beltatraDispatcher.getObjectInstanceField(objID, "parent", "Lorg.apache.log4j.Category;");
					// The target type is this proxy type in the logging assembly, so the converted
					// object must be castable to Category or the cast throws InvalidCastException.
					result = (Category)ObjectWrapper.convertObjFromJava(this, Type.GetType("org.apache.log4j.Category, logging, Version=0.0.0.0, Culture=neutral, PublicKeyToken=null"), val);
					m_parent = result;
				}
				catch (BELTATRAException ex)
				{
					ExceptionFactory.throwException(ex, ObjectWrapper.objMap);
					result = null;
				}
				finally
				{
					ProxyAssemblyStack.popAssembly();
				}
				return result;
			}
			set
			{
				try
				{
					ProxyAssemblyStack.pushAssembly(Assembly.GetExecutingAssembly());
					checkDisposed();
					beltatraDispatcher.setObjectInstanceField(objID, "parent", "Lorg.apache.log4j.Category;", ObjectWrapper.convertObjToJava(Type.GetType("org.apache.log4j.Category,logging, Version=0.0.0.0, Culture=neutral, PublicKeyToken=null"), value));
					m_parent = value;
				}
				catch (BELTATRAException ex)
				{
					ExceptionFactory.throwException(ex, ObjectWrapper.objMap);
				}
				finally
				{
					ProxyAssemblyStack.popAssembly();
				}
			}
		}
		/// <summary>
		/// Declared as object although it only ever receives Category values from the parent getter
		/// and setter.
		/// </summary>
		private object m_parent;
		/// <summary>
		/// A boolean field crosses as a primitive, so no conversion step is needed. The getter
		/// passes no descriptor, while the setter passes Z, the JVM descriptor for boolean.
		/// </summary>
		protected virtual bool additive
		{
			get
			{
				bool result;
				try
				{
					ProxyAssemblyStack.pushAssembly(Assembly.GetExecutingAssembly());
					checkDisposed();
					result = beltatraDispatcher.getBooleanInstanceField(objID, "additive");
				}
				catch (BELTATRAException ex)
				{
					ExceptionFactory.throwException(ex, ObjectWrapper.objMap);
					// If throwException returns, false is the default result.
					result = false;
				}
				finally
				{
					ProxyAssemblyStack.popAssembly();
				}
				return result;
			}
			set
			{
				try
				{
					ProxyAssemblyStack.pushAssembly(Assembly.GetExecutingAssembly());
					checkDisposed();
					beltatraDispatcher.setBooleanInstanceField(objID, "additive", "Z", value);
				}
				catch (BELTATRAException ex)
				{
					ExceptionFactory.throwException(ex, ObjectWrapper.objMap);
				}
				finally
				{
					ProxyAssemblyStack.popAssembly();
				}
			}
		}
		/// <summary>
		/// Each read calls Class.forName on the Java side with this class's name and converts the
		/// returned Class object; nothing is cached.
		/// </summary>
		public static java.lang.Class JavaClass
		{
			get
			{
				object val;
				java.lang.Class result;
				try
				{
					ProxyAssemblyStack.pushAssembly(Assembly.GetExecutingAssembly());
					// Static members call through statBeltatraDispatcher and skip checkDisposed, since
					// no instance is involved.
					val = ObjectWrapper.statBeltatraDispatcher.objectStaticCall("java.lang.Class", "forName", new string[]
					{
						"Ljava.lang.String;"
					}, new object[]
					{
						"org.apache.log4j.Category"
					});
					// Static conversions pass null as the owner because there is no proxy
					// instance. The type name here is not assembly-qualified, so Type.GetType
					// searches only the calling assembly and mscorlib.
					result = (java.lang.Class)ObjectWrapper.convertObjFromJava(null, Type.GetType("java.lang.Class"), val);
				}
				catch (BELTATRAException ex)
				{
					ExceptionFactory.throwException(ex, ObjectWrapper.objMap);
					result = null;
				}
				finally
				{
					ProxyAssemblyStack.popAssembly();
				}
				return result;
			}
		}
		/// <summary>
		/// Static copy of the last value read from the Java constant. The property returns the
		/// freshly fetched value rather than this field.
		/// </summary>
		private static object m_DEFAULT_CONFIGURATION_FILE;
		public static string DEFAULT_CONFIGURATION_FILE
		{
			get
			{
				object val;
				string result;
				try
				{
					ProxyAssemblyStack.pushAssembly(Assembly.GetExecutingAssembly());
					// Reads the Java static field by class name, field name and descriptor, so
					// every access of this property crosses to the Java side again.
					val = ObjectWrapper.statBeltatraDispatcher.getObjectStaticField("org.apache.log4j.Category", "DEFAULT_CONFIGURATION_FILE", "Ljava.lang.String;");
					result = (string)ObjectWrapper.convertObjFromJava(null, Type.GetType("System.String, mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089"), val);
					m_DEFAULT_CONFIGURATION_FILE = result;
				}
				catch (BELTATRAException ex)
				{
					ExceptionFactory.throwException(ex, ObjectWrapper.objMap);
					result = null;
				}
				finally
				{
					ProxyAssemblyStack.popAssembly();
				}
				return result;
			}
		}
		/// <summary>
		/// Same pattern as DEFAULT_CONFIGURATION_FILE: the field is written on each successful
		/// read, but the property does not read it back.
		/// </summary>
		private static object m_DEFAULT_CONFIGURATION_KEY;
		public static string DEFAULT_CONFIGURATION_KEY
		{
			get
			{
				object val;
				string result;
				try
				{
					ProxyAssemblyStack.pushAssembly(Assembly.GetExecutingAssembly());
					// Fetched from the Java static field on every access and converted to a .NET
					// string.
					val = ObjectWrapper.statBeltatraDispatcher.getObjectStaticField("org.apache.log4j.Category", "DEFAULT_CONFIGURATION_KEY", "Ljava.lang.String;");
					result = (string)ObjectWrapper.convertObjFromJava(null, Type.GetType("System.String, mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089"), val);
					m_DEFAULT_CONFIGURATION_KEY = result;
				}
				catch (BELTATRAException ex)
				{
					ExceptionFactory.throwException(ex, ObjectWrapper.objMap);
					result = null;
				}
				finally
				{
					ProxyAssemblyStack.popAssembly();
				}
				return result;
			}
		}
		/// <summary>
		/// Holds the last value fetched for DEFAULT_INIT_OVERRIDE_KEY; it is written only when the
		/// fetch succeeds.
		/// </summary>
		private static object m_DEFAULT_INIT_OVERRIDE_KEY;
		public static string DEFAULT_INIT_OVERRIDE_KEY
		{
			get
			{
				object val;
				string result;
				try
				{
					ProxyAssemblyStack.pushAssembly(Assembly.GetExecutingAssembly());
					val = ObjectWrapper.statBeltatraDispatcher.getObjectStaticField("org.apache.log4j.Category", "DEFAULT_INIT_OVERRIDE_KEY", "Ljava.lang.String;");
					result = (string)ObjectWrapper.convertObjFromJava(null, Type.GetType("System.String, mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089"), val);
					m_DEFAULT_INIT_OVERRIDE_KEY = result;
				}
				catch (BELTATRAException ex)
				{
					ExceptionFactory.throwException(ex, ObjectWrapper.objMap);
					result = null;
				}
				finally
				{
					ProxyAssemblyStack.popAssembly();
				}
				return result;
			}
		}
		/// <summary>
		/// The descriptor array names java.lang.Object, which selects the Java overload of info
		/// that takes an Object. convertParamsToJava converts the whole argument array in one step,
		/// and the as cast yields null if it returns something other than object[].
		/// </summary>
		public virtual void info(java.lang.Object arg0)
		{
			try
			{
				ProxyAssemblyStack.pushAssembly(Assembly.GetExecutingAssembly());
				checkDisposed();
				beltatraDispatcher.voidVirtualCall(objID, "info", new string[]
				{
					"Ljava.lang.Object;"
				}, ObjectWrapper.convertParamsToJava(new object[]
				{
					arg0
				}) as object[]);
			}
			catch (BELTATRAException ex)
			{
				ExceptionFactory.throwException(ex, ObjectWrapper.objMap);
			}
			finally
			{
				ProxyAssemblyStack.popAssembly();
			}
		}
		/// <summary>
		/// The Java result comes back as a general java.lang.Object proxy rather than a typed one,
		/// so callers must cast it themselves.
		/// </summary>
		public virtual java.lang.Object getChainedPriority()
		{
			object val;
			java.lang.Object result;
			try
			{
				ProxyAssemblyStack.pushAssembly(Assembly.GetExecutingAssembly());
				checkDisposed();
				val = beltatraDispatcher.objectVirtualCall(objID, "getChainedPriority", new string[0], ObjectWrapper.convertParamsToJava(new object[0]) as object[]);
				result = (java.lang.Object)ObjectWrapper.convertObjFromJava(this, Type.GetType("java.lang.Object, logging, Version=0.0.0.0, Culture=neutral, PublicKeyToken=null"), val);
			}
			catch (BELTATRAException ex)
			{
				ExceptionFactory.throwException(ex, ObjectWrapper.objMap);
				result = null;
			}
			finally
			{
				ProxyAssemblyStack.popAssembly();
			}
			return result;
		}
		/// <summary>
		/// Zero-argument calls still send empty descriptor and argument arrays; these select the
		/// Java method that takes no parameters.
		/// </summary>
		public virtual void removeAllAppenders()
		{
			try
			{
				ProxyAssemblyStack.pushAssembly(Assembly.GetExecutingAssembly());
				checkDisposed();
				beltatraDispatcher.voidVirtualCall(objID, "removeAllAppenders", new string[0], ObjectWrapper.convertParamsToJava(new object[0]) as object[]);
			}
			catch (BELTATRAException ex)
			{
				ExceptionFactory.throwException(ex, ObjectWrapper.objMap);
			}
			finally
			{
				ProxyAssemblyStack.popAssembly();
			}
		}
		/// <summary>
		/// Protected, so only this proxy and its subclasses can look up a string by key on the Java
		/// side. The result is converted to a .NET string.
		/// </summary>
		protected virtual string getResourceBundleString(string arg0)
		{
			object val;
			string result;
			try
			{
				ProxyAssemblyStack.pushAssembly(Assembly.GetExecutingAssembly());
				checkDisposed();
				val = beltatraDispatcher.objectVirtualCall(objID, "getResourceBundleString", new string[]
				{
					"Ljava.lang.String;"
				}, ObjectWrapper.convertParamsToJava(new object[]
				{
					arg0
				}) as object[]);
				result = (string)ObjectWrapper.convertObjFromJava(this, Type.GetType("System.String, mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089"), val);
			}
			catch (BELTATRAException ex)
			{
				ExceptionFactory.throwException(ex, ObjectWrapper.objMap);
				result = null;
			}
			finally
			{
				ProxyAssemblyStack.popAssembly();
			}
			return result;
		}
		/// <summary>
		/// A static call with no instance involved: it addresses the Java class by name and passes
		/// null as the conversion owner.
		/// </summary>
		public static java.lang.Object getDefaultHierarchy()
		{
			object val;
			java.lang.Object result;
			try
			{
				ProxyAssemblyStack.pushAssembly(Assembly.GetExecutingAssembly());
				val = ObjectWrapper.statBeltatraDispatcher.objectStaticCall("org.apache.log4j.Category", "getDefaultHierarchy", new string[0], ObjectWrapper.convertParamsToJava(new object[0]) as object[]);
				result = (java.lang.Object)ObjectWrapper.convertObjFromJava(null, Type.GetType("java.lang.Object, logging, Version=0.0.0.0, Culture=neutral, PublicKeyToken=null"), val);
			}
			catch (BELTATRAException ex)
			{
				ExceptionFactory.throwException(ex, ObjectWrapper.objMap);
				result = null;
			}
			finally
			{
				ProxyAssemblyStack.popAssembly();
			}
			return result;
		}
		/// <summary>
		/// The Java result arrives typed only as java.lang.Object. Callers get the proxy that
		/// convertObjFromJava builds for it.
		/// </summary>
		public static java.lang.Object getCurrentCategories()
		{
			object val;
			java.lang.Object result;
			try
			{
				ProxyAssemblyStack.pushAssembly(Assembly.GetExecutingAssembly());
				val = ObjectWrapper.statBeltatraDispatcher.objectStaticCall("org.apache.log4j.Category", "getCurrentCategories", new string[0], ObjectWrapper.convertParamsToJava(new object[0]) as object[]);
				result = (java.lang.Object)ObjectWrapper.convertObjFromJava(null, Type.GetType("java.lang.Object, logging, Version=0.0.0.0, Culture=neutral, PublicKeyToken=null"), val);
			}
			catch (BELTATRAException ex)
			{
				ExceptionFactory.throwException(ex, ObjectWrapper.objMap);
				result = null;
			}
			finally
			{
				ProxyAssemblyStack.popAssembly();
			}
			return result;
		}
		/// <summary>
		/// The bundle object stays on the Java side, and .NET receives a general proxy for it.
		/// </summary>
		public virtual java.lang.Object getResourceBundle()
		{
			object val;
			java.lang.Object result;
			try
			{
				ProxyAssemblyStack.pushAssembly(Assembly.GetExecutingAssembly());
				checkDisposed();
				val = beltatraDispatcher.objectVirtualCall(objID, "getResourceBundle", new string[0], ObjectWrapper.convertParamsToJava(new object[0]) as object[]);
				result = (java.lang.Object)ObjectWrapper.convertObjFromJava(this, Type.GetType("java.lang.Object, logging, Version=0.0.0.0, Culture=neutral, PublicKeyToken=null"), val);
			}
			catch (BELTATRAException ex)
			{
				ExceptionFactory.throwException(ex, ObjectWrapper.objMap);
				result = null;
			}
			finally
			{
				ProxyAssemblyStack.popAssembly();
			}
			return result;
		}
		/// <summary>
		/// Only the name of the Java method differs from info, warn, debug and error; the
		/// descriptor and argument handling are the same.
		/// </summary>
		public virtual void fatal(java.lang.Object arg0)
		{
			try
			{
				ProxyAssemblyStack.pushAssembly(Assembly.GetExecutingAssembly());
				checkDisposed();
				beltatraDispatcher.voidVirtualCall(objID, "fatal", new string[]
				{
					"Ljava.lang.Object;"
				}, ObjectWrapper.convertParamsToJava(new object[]
				{
					arg0
				}) as object[]);
			}
			catch (BELTATRAException ex)
			{
				ExceptionFactory.throwException(ex, ObjectWrapper.objMap);
			}
			finally
			{
				ProxyAssemblyStack.popAssembly();
			}
		}
		/// <summary>
		/// Returns the hierarchy tied to this Java instance. The static getDefaultHierarchy, by
		/// contrast, asks the class.
		/// </summary>
		public virtual java.lang.Object getHierarchy()
		{
			object val;
			java.lang.Object result;
			try
			{
				ProxyAssemblyStack.pushAssembly(Assembly.GetExecutingAssembly());
				checkDisposed();
				val = beltatraDispatcher.objectVirtualCall(objID, "getHierarchy", new string[0], ObjectWrapper.convertParamsToJava(new object[0]) as object[]);
				result = (java.lang.Object)ObjectWrapper.convertObjFromJava(this, Type.GetType("java.lang.Object, logging, Version=0.0.0.0, Culture=neutral, PublicKeyToken=null"), val);
			}
			catch (BELTATRAException ex)
			{
				ExceptionFactory.throwException(ex, ObjectWrapper.objMap);
				result = null;
			}
			finally
			{
				ProxyAssemblyStack.popAssembly();
			}
			return result;
		}
		/// <summary>
		/// booleanVirtualCall returns a .NET bool directly, so no convertObjFromJava step is
		/// needed. The result is false if throwException returns.
		/// </summary>
		public virtual bool isDebugEnabled()
		{
			bool result;
			try
			{
				ProxyAssemblyStack.pushAssembly(Assembly.GetExecutingAssembly());
				checkDisposed();
				result = beltatraDispatcher.booleanVirtualCall(objID, "isDebugEnabled", new string[0], ObjectWrapper.convertParamsToJava(new object[0]) as object[]);
			}
			catch (BELTATRAException ex)
			{
				ExceptionFactory.throwException(ex, ObjectWrapper.objMap);
				result = false;
			}
			finally
			{
				ProxyAssemblyStack.popAssembly();
			}
			return result;
		}
		/// <summary>
		/// The name is sent as a java.lang.String, and any appender found is returned as a general
		/// java.lang.Object proxy.
		/// </summary>
		public virtual java.lang.Object getAppender(string arg0)
		{
			object val;
			java.lang.Object result;
			try
			{
				ProxyAssemblyStack.pushAssembly(Assembly.GetExecutingAssembly());
				checkDisposed();
				val = beltatraDispatcher.objectVirtualCall(objID, "getAppender", new string[]
				{
					"Ljava.lang.String;"
				}, ObjectWrapper.convertParamsToJava(new object[]
				{
					arg0
				}) as object[]);
				result = (java.lang.Object)ObjectWrapper.convertObjFromJava(this, Type.GetType("java.lang.Object, logging, Version=0.0.0.0, Culture=neutral, PublicKeyToken=null"), val);
			}
			catch (BELTATRAException ex)
			{
				ExceptionFactory.throwException(ex, ObjectWrapper.objMap);
				result = null;
			}
			finally
			{
				ProxyAssemblyStack.popAssembly();
			}
			return result;
		}
		/// <summary>
		/// Calls the Java getAdditivity method, whereas the additive property reads the Java field
		/// directly.
		/// </summary>
		public virtual bool getAdditivity()
		{
			bool result;
			try
			{
				ProxyAssemblyStack.pushAssembly(Assembly.GetExecutingAssembly());
				checkDisposed();
				result = beltatraDispatcher.booleanVirtualCall(objID, "getAdditivity", new string[0], ObjectWrapper.convertParamsToJava(new object[0]) as object[]);
			}
			catch (BELTATRAException ex)
			{
				ExceptionFactory.throwException(ex, ObjectWrapper.objMap);
				result = false;
			}
			finally
			{
				ProxyAssemblyStack.popAssembly();
			}
			return result;
		}
		public virtual java.lang.Object getAllAppenders()
		{
			object val;
			java.lang.Object result;
			try
			{
				ProxyAssemblyStack.pushAssembly(Assembly.GetExecutingAssembly());
				checkDisposed();
				val = beltatraDispatcher.objectVirtualCall(objID, "getAllAppenders", new string[0], ObjectWrapper.convertParamsToJava(new object[0]) as object[]);
				result = (java.lang.Object)ObjectWrapper.convertObjFromJava(this, Type.GetType("java.lang.Object, logging, Version=0.0.0.0, Culture=neutral, PublicKeyToken=null"), val);
			}
			catch (BELTATRAException ex)
			{
				ExceptionFactory.throwException(ex, ObjectWrapper.objMap);
				result = null;
			}
			finally
			{
				ProxyAssemblyStack.popAssembly();
			}
			return result;
		}
		/// <summary>
		/// The two descriptors, Z and String, line up by position with the two values in the
		/// argument array. Adding or reordering parameters means changing both arrays together.
		/// </summary>
		public virtual void assert(bool arg0, string arg1)
		{
			try
			{
				ProxyAssemblyStack.pushAssembly(Assembly.GetExecutingAssembly());
				checkDisposed();
				beltatraDispatcher.voidVirtualCall(objID, "assert", new string[]
				{
					"Z",
					"Ljava.lang.String;"
				}, ObjectWrapper.convertParamsToJava(new object[]
				{
					arg0,
					arg1
				}) as object[]);
			}
			catch (BELTATRAException ex)
			{
				ExceptionFactory.throwException(ex, ObjectWrapper.objMap);
			}
			finally
			{
				ProxyAssemblyStack.popAssembly();
			}
		}
		/// <summary>
		/// The bool is boxed into the argument array and converted with the others. The Z
		/// descriptor marks it as a primitive boolean for overload selection.
		/// </summary>
		public virtual void setAdditivity(bool arg0)
		{
			try
			{
				ProxyAssemblyStack.pushAssembly(Assembly.GetExecutingAssembly());
				checkDisposed();
				beltatraDispatcher.voidVirtualCall(objID, "setAdditivity", new string[]
				{
					"Z"
				}, ObjectWrapper.convertParamsToJava(new object[]
				{
					arg0
				}) as object[]);
			}
			catch (BELTATRAException ex)
			{
				ExceptionFactory.throwException(ex, ObjectWrapper.objMap);
			}
			finally
			{
				ProxyAssemblyStack.popAssembly();
			}
		}
		/// <summary>
		/// Like isDebugEnabled, the primitive result needs no conversion, and the catch path
		/// defaults it to false.
		/// </summary>
		public virtual bool isInfoEnabled()
		{
			bool result;
			try
			{
				ProxyAssemblyStack.pushAssembly(Assembly.GetExecutingAssembly());
				checkDisposed();
				result = beltatraDispatcher.booleanVirtualCall(objID, "isInfoEnabled", new string[0], ObjectWrapper.convertParamsToJava(new object[0]) as object[]);
			}
			catch (BELTATRAException ex)
			{
				ExceptionFactory.throwException(ex, ObjectWrapper.objMap);
				result = false;
			}
			finally
			{
				ProxyAssemblyStack.popAssembly();
			}
			return result;
		}
		/// <summary>
		/// Removes by name on the Java side and returns nothing, so failures surface only through
		/// the BELTATRAException path.
		/// </summary>
		public virtual void removeAppender(string arg0)
		{
			try
			{
				ProxyAssemblyStack.pushAssembly(Assembly.GetExecutingAssembly());
				checkDisposed();
				beltatraDispatcher.voidVirtualCall(objID, "removeAppender", new string[]
				{
					"Ljava.lang.String;"
				}, ObjectWrapper.convertParamsToJava(new object[]
				{
					arg0
				}) as object[]);
			}
			catch (BELTATRAException ex)
			{
				ExceptionFactory.throwException(ex, ObjectWrapper.objMap);
			}
			finally
			{
				ProxyAssemblyStack.popAssembly();
			}
		}
		/// <summary>
		/// Forwards the message object after conversion; the .NET argument may be any
		/// java.lang.Object proxy.
		/// </summary>
		public virtual void warn(java.lang.Object arg0)
		{
			try
			{
				ProxyAssemblyStack.pushAssembly(Assembly.GetExecutingAssembly());
				checkDisposed();
				beltatraDispatcher.voidVirtualCall(objID, "warn", new string[]
				{
					"Ljava.lang.Object;"
				}, ObjectWrapper.convertParamsToJava(new object[]
				{
					arg0
				}) as object[]);
			}
			catch (BELTATRAException ex)
			{
				ExceptionFactory.throwException(ex, ObjectWrapper.objMap);
			}
			finally
			{
				ProxyAssemblyStack.popAssembly();
			}
		}
		/// <summary>
		/// Static and without arguments, it targets the Java class rather than any one proxy, so no
		/// instance check runs.
		/// </summary>
		public static void shutdown()
		{
			try
			{
				ProxyAssemblyStack.pushAssembly(Assembly.GetExecutingAssembly());
				ObjectWrapper.statBeltatraDispatcher.voidStaticCall("org.apache.log4j.Category", "shutdown", new string[0], ObjectWrapper.convertParamsToJava(new object[0]) as object[]);
			}
			catch (BELTATRAException ex)
			{
				ExceptionFactory.throwException(ex, ObjectWrapper.objMap);
			}
			finally
			{
				ProxyAssemblyStack.popAssembly();
			}
		}
		/// <summary>
		/// Calls the Java getName method, whereas the name property reads the Java field and
		/// updates m_name; this method leaves m_name untouched.
		/// </summary>
		public virtual string getName()
		{
			object val;
			string result;
			try
			{
				ProxyAssemblyStack.pushAssembly(Assembly.GetExecutingAssembly());
				checkDisposed();
				val = beltatraDispatcher.objectVirtualCall(objID, "getName", new string[0], ObjectWrapper.convertParamsToJava(new object[0]) as object[]);
				result = (string)ObjectWrapper.convertObjFromJava(this, Type.GetType("System.String, mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089"), val);
			}
			catch (BELTATRAException ex)
			{
				ExceptionFactory.throwException(ex, ObjectWrapper.objMap);
				result = null;
			}
			finally
			{
				ProxyAssemblyStack.popAssembly();
			}
			return result;
		}
		/// <summary>
		/// Both overloads share the Java method name getInstance. Only the descriptor array, Class
		/// here, tells the Java side which overload to invoke.
		/// </summary>
		public static Category getInstance(java.lang.Class arg0)
		{
			object val;
			Category result;
			try
			{
				ProxyAssemblyStack.pushAssembly(Assembly.GetExecutingAssembly());
				val = ObjectWrapper.statBeltatraDispatcher.objectStaticCall("org.apache.log4j.Category", "getInstance", new string[]
				{
					"Ljava.lang.Class;"
				}, ObjectWrapper.convertParamsToJava(new object[]
				{
					arg0
				}) as object[]);
				// The result is converted with a null owner and cast to Category, so a null from
				// the conversion passes through as null.
				result = (Category)ObjectWrapper.convertObjFromJava(null, Type.GetType("org.apache.log4j.Category, logging, Version=0.0.0.0, Culture=neutral, PublicKeyToken=null"), val);
			}
			catch (BELTATRAException ex)
			{
				ExceptionFactory.throwException(ex, ObjectWrapper.objMap);
				result = null;
			}
			finally
			{
				ProxyAssemblyStack.popAssembly();
			}
			return result;
		}
		/// <summary>
		/// The String overload of getInstance, chosen on the Java side by the Ljava.lang.String;
		/// descriptor.
		/// </summary>
		public static Category getInstance(string arg0)
		{
			object val;
			Category result;
			try
			{
				ProxyAssemblyStack.pushAssembly(Assembly.GetExecutingAssembly());
				val = ObjectWrapper.statBeltatraDispatcher.objectStaticCall("org.apache.log4j.Category", "getInstance", new string[]
				{
					"Ljava.lang.String;"
				}, ObjectWrapper.convertParamsToJava(new object[]
				{
					arg0
				}) as object[]);
				result = (Category)ObjectWrapper.convertObjFromJava(null, Type.GetType("org.apache.log4j.Category, logging, Version=0.0.0.0, Culture=neutral, PublicKeyToken=null"), val);
			}
			catch (BELTATRAException ex)
			{
				ExceptionFactory.throwException(ex, ObjectWrapper.objMap);
				result = null;
			}
			finally
			{
				ProxyAssemblyStack.popAssembly();
			}
			return result;
		}
		/// <summary>
		/// The same forwarding steps as info, with the Java debug method as the target.
		/// </summary>
		public virtual void debug(java.lang.Object arg0)
		{
			try
			{
				ProxyAssemblyStack.pushAssembly(Assembly.GetExecutingAssembly());
				checkDisposed();
				beltatraDispatcher.voidVirtualCall(objID, "debug", new string[]
				{
					"Ljava.lang.Object;"
				}, ObjectWrapper.convertParamsToJava(new object[]
				{
					arg0
				}) as object[]);
			}
			catch (BELTATRAException ex)
			{
				ExceptionFactory.throwException(ex, ObjectWrapper.objMap);
			}
			finally
			{
				ProxyAssemblyStack.popAssembly();
			}
		}
		/// <summary>
		/// The priority returns as a general proxy, as getChainedPriority's does.
		/// </summary>
		public virtual java.lang.Object getPriority()
		{
			object val;
			java.lang.Object result;
			try
			{
				ProxyAssemblyStack.pushAssembly(Assembly.GetExecutingAssembly());
				checkDisposed();
				val = beltatraDispatcher.objectVirtualCall(objID, "getPriority", new string[0], ObjectWrapper.convertParamsToJava(new object[0]) as object[]);
				result = (java.lang.Object)ObjectWrapper.convertObjFromJava(this, Type.GetType("java.lang.Object, logging, Version=0.0.0.0, Culture=neutral, PublicKeyToken=null"), val);
			}
			catch (BELTATRAException ex)
			{
				ExceptionFactory.throwException(ex, ObjectWrapper.objMap);
				result = null;
			}
			finally
			{
				ProxyAssemblyStack.popAssembly();
			}
			return result;
		}
		/// <summary>
		/// Static lookup of the root category, which is wrapped as a Category proxy through the
		/// same conversion used by getInstance.
		/// </summary>
		public static Category getRoot()
		{
			object val;
			Category result;
			try
			{
				ProxyAssemblyStack.pushAssembly(Assembly.GetExecutingAssembly());
				val = ObjectWrapper.statBeltatraDispatcher.objectStaticCall("org.apache.log4j.Category", "getRoot", new string[0], ObjectWrapper.convertParamsToJava(new object[0]) as object[]);
				result = (Category)ObjectWrapper.convertObjFromJava(null, Type.GetType("org.apache.log4j.Category, logging, Version=0.0.0.0, Culture=neutral, PublicKeyToken=null"), val);
			}
			catch (BELTATRAException ex)
			{
				ExceptionFactory.throwException(ex, ObjectWrapper.objMap);
				result = null;
			}
			finally
			{
				ProxyAssemblyStack.popAssembly();
			}
			return result;
		}
		/// <summary>
		/// Whatever the Java exists call returns is converted and cast to Category, so a null Java
		/// result reaches the caller as null, provided the conversion maps it to null.
		/// </summary>
		public static Category exists(string arg0)
		{
			object val;
			Category result;
			try
			{
				ProxyAssemblyStack.pushAssembly(Assembly.GetExecutingAssembly());
				val = ObjectWrapper.statBeltatraDispatcher.objectStaticCall("org.apache.log4j.Category", "exists", new string[]
				{
					"Ljava.lang.String;"
				}, ObjectWrapper.convertParamsToJava(new object[]
				{
					arg0
				}) as object[]);
				result = (Category)ObjectWrapper.convertObjFromJava(null, Type.GetType("org.apache.log4j.Category, logging, Version=0.0.0.0, Culture=neutral, PublicKeyToken=null"), val);
			}
			catch (BELTATRAException ex)
			{
				ExceptionFactory.throwException(ex, ObjectWrapper.objMap);
				result = null;
			}
			finally
			{
				ProxyAssemblyStack.popAssembly();
			}
			return result;
		}
		/// <summary>
		/// Forwards the message to the Java error method, following the same steps as the other
		/// logging calls.
		/// </summary>
		public virtual void error(java.lang.Object arg0)
		{
			try
			{
				ProxyAssemblyStack.pushAssembly(Assembly.GetExecutingAssembly());
				checkDisposed();
				beltatraDispatcher.voidVirtualCall(objID, "error", new string[]
				{
					"Ljava.lang.Object;"
				}, ObjectWrapper.convertParamsToJava(new object[]
				{
					arg0
				}) as object[]);
			}
			catch (BELTATRAException ex)
			{
				ExceptionFactory.throwException(ex, ObjectWrapper.objMap);
			}
			finally
			{
				ProxyAssemblyStack.popAssembly();
			}
		}

		/// <summary>
		/// Marking it obsolete as an error makes any compiled reference to it fail. It does no
		/// bridge work and leaves objID unset.
		/// </summary>
		[Obsolete("this proxy default constructor is for internal use only, and should not be called by user code.", true)]
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		protected Category()
		{
		}

		/// <summary>
		/// Hidden from editor browsing and internal to this assembly; it is used to wrap a Java
		/// object that already exists.
		/// </summary>
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		internal Category(BELTATRAObjID beltatraObjectID)
		{
			// Takes the id of the existing Java object instead of constructing a new one.
			objID = beltatraObjectID.javaObjID;
			// The WeakReference lets the proxy be garbage-collected even though objMap still holds
			// an entry for it.
			ObjectWrapper.objMap[objID] = new WeakReference(this);
		}

		/// <summary>
		/// Builds a new Java peer from a name. The check below means only an exact Category proxy
		/// does this work here.
		/// </summary>
		protected Category(string arg0)
		{
			// Only builds the Java object when the runtime type is exactly this proxy; a subclass
			// reports its own beltatraType and must construct its own Java peer, so objID stays unset
			// here for subclasses.
			if (beltatraType == "org.apache.log4j.Category")
			{
				try
				{
					ProxyAssemblyStack.pushAssembly(Assembly.GetExecutingAssembly());
					// Overrides.getOverrideClassName receives this proxy and the default class
					// name and supplies the Java class actually constructed. The single String
					// argument is matched by its descriptor.
					BELTATRAObjID beltaTraObjID = beltatraDispatcher.construct(Overrides.getOverrideClassName(this, "org.apache.log4j.Category"), new string[]
					{
						"Ljava.lang.String;"
					}, ObjectWrapper.convertParamsToJava(new object[]
					{
						arg0
					}) as object[]);
					// objID is assigned and the proxy registered only after construct returns. If
					// construct throws, no objMap entry is made and objID stays unset.
					objID = beltaTraObjID.javaObjID;
					ObjectWrapper.objMap[objID] = new WeakReference(this);
				}
				catch (BELTATRAException ex)
				{
					ExceptionFactory.throwException(ex, ObjectWrapper.objMap);
				}
				finally
				{
					ProxyAssemblyStack.popAssembly();
				}
			}
		}

		/// <summary>
		/// The Java class name reported for this proxy type. The string constructor compares it
		/// with the literal to decide whether to construct the Java object itself.
		/// </summary>
		protected override string beltatraType
		{
			get
			{
				return "org.apache.log4j.Category";
			}
		}
	}
}
