/*
 * Declares contracts with no executable code: two dispatcher interfaces, a licensing-style query
 * interface, a class-metadata interface, a wrapper interface, several enums and a delegate. Both
 * dispatchers address instance members by a long objID and static members by a class name string.
 * Each operation is split into one method per result or value type, so the caller picks the
 * variant that matches the member's declared type. The enums carry their numeric values implicitly
 * or explicitly, and callers that store or pass them as integers depend on member order and values
 * staying fixed.
 */
using System;
using System.Net.Sockets;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;

namespace com.renrador.obrabex
{
	/// <summary>
	/// Interface whose arguments travel as an Array with a String[] signature. Each static call,
	/// virtual call and field accessor has one variant per primitive type plus void or Object, so
	/// primitive results come back unboxed rather than as Object. An implementation must provide
	/// every variant; adding a member here breaks every class that implements it.
	/// </summary>
	public interface IJNBDispatcher {
		void poll ();
        void close ();
        /// <summary>
        /// Unlike the virtual calls below, this has no typed variants and returns nothing, so any
        /// result must be obtained another way.
        /// </summary>
        void synchronizedCall (long objID, String methodName, String[] signature, Array args);
        /// <summary>
        /// Returns a BELTATRAObjID rather than the raw long that the instance methods take.
        /// </summary>
        BELTATRAObjID construct (String className, String[] signature, Array args);
        void release (long objID);
        /// <summary>
        /// This interface has addReference next to release, but IJNBDotNetDispatcher declares only
        /// release, so code written against both cannot assume both exist.
        /// </summary>
        void addReference(long objID);
        /// <summary>
        /// The bool flag is passed through unchanged; getValueArray below is the batched form,
        /// taking an array of IDs and returning Object[].
        /// </summary>
        Object getValue(long objID, bool isJavaBean);
        Object[] getValueArray(long[] objIDs, bool isJavaBean);
        void voidStaticCall(String className, String methodName, String[] signature, Array args);
        int intStaticCall (String className, String methodName, String[] signature, Array args);
        short shortStaticCall (String className, String methodName, String[] signature, Array args);
        long longStaticCall (String className, String methodName, String[] signature, Array args);
        float floatStaticCall (String className, String methodName, String[] signature, Array args);
        double doubleStaticCall (String className, String methodName, String[] signature, Array args);
        /// <summary>
        /// Char results are typed as ushort, an unsigned 16-bit range of 0 to 65535 that matches
        /// Java's char. Code reading them as C# char must cast explicitly.
        /// </summary>
        ushort charStaticCall (String className, String methodName, String[] signature, Array args);
        /// <summary>
        /// Byte results are typed as sbyte, a signed range of -128 to 127 that matches Java's byte.
        /// An unsigned value such as 200 arrives as -56, because 200 - 256 = -56.
        /// </summary>
        sbyte byteStaticCall (String className, String methodName, String[] signature, Array args);
        bool booleanStaticCall (String className, String methodName, String[] signature, Array args);
        Object objectStaticCall (String className, String methodName, String[] signature, Array args);
        void voidVirtualCall(long objID, String methodName, String[] signature, Array args);
        int intVirtualCall (long objID, String methodName, String[] signature, Array args);
        short shortVirtualCall (long objID, String methodName, String[] signature, Array args);
        long longVirtualCall (long objID, String methodName, String[] signature, Array args);
        float floatVirtualCall (long objID, String methodName, String[] signature, Array args);
        double doubleVirtualCall (long objID, String methodName, String[] signature, Array args);
        ushort charVirtualCall (long objID, String methodName, String[] signature, Array args);
        sbyte byteVirtualCall (long objID, String methodName, String[] signature, Array args);
        bool booleanVirtualCall (long objID, String methodName, String[] signature, Array args);
        Object objectVirtualCall (long objID, String methodName, String[] signature, Array args);
        /// <summary>
        /// The primitive instance-field getters take no signature string, but
        /// getObjectInstanceField below does. Every setter takes a signature before the value.
        /// </summary>
        int getIntInstanceField (long objID, String fieldName);
        short getShortInstanceField (long objID, String fieldName);
        long getLongInstanceField (long objID, String fieldName);
        float getFloatInstanceField (long objID, String fieldName);
        double getDoubleInstanceField (long objID, String fieldName);
        ushort getCharInstanceField (long objID, String fieldName);
        sbyte getByteInstanceField (long objID, String fieldName);
        bool getBooleanInstanceField (long objID, String fieldName);
        /// <summary>
        /// The Object getter is the only field getter here that needs a signature, because the
        /// result type cannot be inferred from the method name.
        /// </summary>
        Object getObjectInstanceField (long objID, String fieldName, String signature);
        void setIntInstanceField (long objID, String fieldName, String signature, int val);
        void setShortInstanceField (long objID, String fieldName, String signature, short val);
        void setLongInstanceField (long objID, String fieldName, String signature, long val);
        void setFloatInstanceField (long objID, String fieldName, String signature, float val);
        void setDoubleInstanceField (long objID, String fieldName, String signature, double val);
        void setCharInstanceField (long objID, String fieldName, String signature, ushort val);
        void setByteInstanceField (long objID, String fieldName, String signature, sbyte val);
        void setBooleanInstanceField (long objID, String fieldName, String signature, bool val);
        void setObjectInstanceField (long objID, String fieldName, String signature, Object val);
        /// <summary>
        /// The static-field accessors mirror the instance ones, with the class name in place of
        /// objID. Unlike the .NET dispatcher, they take no generic-parameter argument.
        /// </summary>
        int getIntStaticField (String className, String fieldName);
        short getShortStaticField (String className, String fieldName);
        long getLongStaticField (String className, String fieldName);
        float getFloatStaticField (String className, String fieldName);
        double getDoubleStaticField (String className, String fieldName);
        ushort getCharStaticField (String className, String fieldName);
        sbyte getByteStaticField (String className, String fieldName);
        bool getBooleanStaticField (String className, String fieldName);
        Object getObjectStaticField (String className, String fieldName, String signature);
        void setIntStaticField (String className, String fieldName, String signature, int val);
        void setShortStaticField (String className, String fieldName, String signature, short val);
        void setLongStaticField (String className, String fieldName, String signature, long val);
        void setFloatStaticField (String className, String fieldName, String signature, float val);
        void setDoubleStaticField (String className, String fieldName, String signature, double val);
        void setCharStaticField (String className, String fieldName, String signature, ushort val);
        void setByteStaticField (String className, String fieldName, String signature, sbyte val);
        void setBooleanStaticField (String className, String fieldName, String signature, bool val);
        void setObjectStaticField (String className, String fieldName, String signature, Object val);
    }
}
namespace com.renrador.solmeno.proxym
{
    /// <summary>
    /// Declares state queries and mutators: checks, info strings, key get/set, time and edition
    /// flags, rollback and toggles. checkProxy and getInfo are each overloaded, one form with no
    /// argument and one that takes a flag or an InfoStringContext.
    /// </summary>
    public interface ProxyManager {
        bool checkProxy ();
        bool checkProxy (bool checkExpressAttribute);
        String getInfo (); 
        String getInfo (InfoStringContext isAboutBox);
        String getRegistrationKey ();
        void setActivationKey (String k);
        String getActivationKey();
        bool isTime ();
        int timeLeft ();
        String timeLeftInfo ();
        bool isTrial();
        bool canGenerate ();
        bool isEE ();
        bool isSE ();
        bool isExpress ();
        bool hasExpressVersionAttribute ();
        void rollback ();
        bool isServer ();
        /// <summary>
        /// Takes a single bool rather than an edition value, so one call chooses between exactly
        /// two states.
        /// </summary>
        void toggleEESE(bool isEE);
        void setExpress();
    }
    /// <summary>
    /// No explicit values, so JnbpOutput is 0, JnbpAbout 1, VsAbout 2 and EclipseAbout 3. Inserting
    /// a member before the end changes the numbers of the members after it.
    /// </summary>
    public enum InfoStringContext {
        JnbpOutput,
        JnbpAbout,
        VsAbout,
        EclipseAbout
    }
}
namespace com.renrador.obrabex
{
    /// <summary>
    /// Internal, so it is visible only inside this assembly. Values are implicit from 0 (TT_INVOKE)
    /// to 15 (TT_REMOVEEVENT), one per kind of operation. Reordering or inserting members shifts
    /// every later value, which matters wherever these are compared or stored as integers.
    /// </summary>
    internal enum ThreadTrueConstants {
        TT_INVOKE,
        TT_CONSTRUCT,
        TT_SETFIELD,
        TT_GETBOOL,
        TT_GETBYTE,
        TT_GETCHAR,
        TT_GETSHORT,
        TT_GETINT,
        TT_GETLONG,
        TT_GETFLOAT,
        TT_GETDOUBLE,
        TT_GETOBJECT,
        TT_GETPROPERTY,
        TT_SETPROPERTY,
        TT_ADDEVENT,
        TT_REMOVEEVENT
    }
}
namespace com.renrador.solmeno {
    /// <summary>
    /// Implicit values: dontSign = 0, sign = 1, delaySign = 2. Because 0 is the default value of
    /// any enum field, an unset Signing reads as dontSign.
    /// </summary>
    public enum Signing {
        dontSign,
        sign,
        delaySign
    }
}
namespace com.renrador.solmeno
{
    /// <summary>
    /// Implicit values http = 0, binary = 1, sharedmem = 2, so an uninitialized JavaScheme holds
    /// http.
    /// </summary>
    public enum JavaScheme {
        http,
        binary,
        sharedmem
    }
}
namespace com.renrador.solmeno {
    /// <summary>
    /// ByReference is 0, so it is the value of any unset field of this type. The three ByValue
    /// options follow as 1, 2 and 3.
    /// </summary>
    public enum ReferenceValueOptions {
        ByReference,
        ByValuePublicFields,
        ByValueJavaBeans,
        ByValueMappedCollection
    }
}
namespace com.renrador.solmeno {
    /// <summary>
    /// The only enum here with an explicit underlying type and explicit values, pinning java to 0
    /// and dotNet to 1 regardless of member order.
    /// </summary>
    public enum CIOrigination : int {
        java = 0,
        dotNet = 1
    }
	/// <summary>
	/// Read-only view of a class's metadata: names, flags, related class names, and arrays of
	/// field, method, constructor, property and event descriptors. Every member is a getter, so
	/// nothing here changes the described class. intern converts the view into an
	/// InternedClassInfo.
	/// </summary>
	public interface IClassInfo {
		string className {
			get;
		}
		string superclassName {
			get;
		}
		string [] interfaces {
			get;
		}
		bool isInterface {
			get;
		}
		bool isAbstract {
			get;
		}
		bool isFinal {
			get;
		}
		bool isThrowable {
			get;
		}
		bool isEnum {
			get;
		}
		bool isStruct {
			get;
		}
		bool isNested {
			get;
		}
		bool hasNestedEnums {
			get;
		}
		bool isDelegate {
			get;
		}
		bool isGeneric {
			get;
		}
		/// <summary>
		/// Declared with String while its neighbours use string. Both are the same System.String
		/// type.
		/// </summary>
		String [] enumNames {
			get;
		}
		string enclosingClassName {
			get;
		}
		string [] modifiers {
			get;
		}
		string [] nestedClasses {
			get;
		}
		/// <summary>
		/// Exposed separately from superclassName, which holds a single name; the interface says
		/// nothing about the array's order.
		/// </summary>
		string [] superclassChain {
			get;
		}
		bool [] interfaceFlags {
			get;
		}
		BELTATRAFieldInfo [] fields {
			get;
		}
		BELTATRAMethodInfo [] methods {
			get;
		}
		BELTATRAConstructorInfo [] constructors {
			get;
		}
		BELTATRAPropertyInfo [] properties {
			get;
		}
		BELTATRAEventInfo [] events {
			get;
		}
		void printClassInfo ();
		/// <summary>
		/// The only member besides printClassInfo that is a method rather than a property, and the
		/// only one returning a different metadata type.
		/// </summary>
		InternedClassInfo intern ();
	}
}
namespace com.renrador.obrabex
{
    /// <summary>
    /// Differs from IJNBDispatcher in several ways. Arguments travel as Object rather than Array,
    /// construct returns BELTATRADotNetObjID, and there is no addReference. Static field accessors
    /// also take genericParams. Property, event and ref/out call members are added. Code porting a
    /// call between the two interfaces must adjust both the argument types and these extra
    /// parameters.
    /// </summary>
    public interface IJNBDotNetDispatcher
    {
        void poll ();
        void close ();
        /// <summary>
        /// args is typed Object here, not Array, so the compiler accepts any value and nothing at
        /// this level checks that it is an array.
        /// </summary>
        void synchronizedCall (long objID, String methodName, String[] signature, Object args);
        BELTATRADotNetObjID construct (String className, String[] signature, Object args);
        void release (long objID);
        Object getValue(long objID, bool isJavaBean);
        Object[] getValueArray(long[] objIDs, bool isJavaBean);
        void voidStaticCall(String className, String methodName, String[] signature, Object args);
        int intStaticCall (String className, String methodName, String[] signature, Object args);
        short shortStaticCall (String className, String methodName, String[] signature, Object args);
        long longStaticCall (String className, String methodName, String[] signature, Object args);
        float floatStaticCall (String className, String methodName, String[] signature, Object args);
        double doubleStaticCall (String className, String methodName, String[] signature, Object args);
        ushort charStaticCall (String className, String methodName, String[] signature, Object args);
        sbyte byteStaticCall (String className, String methodName, String[] signature, Object args);
        bool booleanStaticCall (String className, String methodName, String[] signature, Object args);
        Object objectStaticCall (String className, String methodName, String[] signature, Object args);
        void voidVirtualCall(long objID, String methodName, String[] signature, Object args);
        int intVirtualCall (long objID, String methodName, String[] signature, Object args);
        short shortVirtualCall (long objID, String methodName, String[] signature, Object args);
        long longVirtualCall (long objID, String methodName, String[] signature, Object args);
        float floatVirtualCall (long objID, String methodName, String[] signature, Object args);
        double doubleVirtualCall (long objID, String methodName, String[] signature, Object args);
        ushort charVirtualCall (long objID, String methodName, String[] signature, Object args);
        sbyte byteVirtualCall (long objID, String methodName, String[] signature, Object args);
        bool booleanVirtualCall (long objID, String methodName, String[] signature, Object args);
        Object objectVirtualCall (long objID, String methodName, String[] signature, Object args);
        int getIntInstanceField (long objID, String fieldName);
        short getShortInstanceField (long objID, String fieldName);
        long getLongInstanceField (long objID, String fieldName);
        float getFloatInstanceField (long objID, String fieldName);
        double getDoubleInstanceField (long objID, String fieldName);
        ushort getCharInstanceField (long objID, String fieldName);
        sbyte getByteInstanceField (long objID, String fieldName);
        bool getBooleanInstanceField (long objID, String fieldName);
        Object getObjectInstanceField (long objID, String fieldName, String signature);
        void setIntInstanceField (long objID, String fieldName, String signature, int val);
        void setShortInstanceField (long objID, String fieldName, String signature, short val);
        void setLongInstanceField (long objID, String fieldName, String signature, long val);
        void setFloatInstanceField (long objID, String fieldName, String signature, float val);
        void setDoubleInstanceField (long objID, String fieldName, String signature, double val);
        void setCharInstanceField (long objID, String fieldName, String signature, ushort val);
        void setByteInstanceField (long objID, String fieldName, String signature, sbyte val);
        void setBooleanInstanceField (long objID, String fieldName, String signature, bool val);
        void setObjectInstanceField (long objID, String fieldName, String signature, Object val);
        /// <summary>
        /// Static field getters take an extra Object genericParams, which the instance getters
        /// above lack.
        /// </summary>
        int getIntStaticField (String className, String fieldName, Object genericParams);
        short getShortStaticField (String className, String fieldName, Object genericParams);
        long getLongStaticField (String className, String fieldName, Object genericParams);
        float getFloatStaticField (String className, String fieldName, Object genericParams);
        double getDoubleStaticField (String className, String fieldName, Object genericParams);
        ushort getCharStaticField (String className, String fieldName, Object genericParams);
        sbyte getByteStaticField (String className, String fieldName, Object genericParams);
        bool getBooleanStaticField (String className, String fieldName, Object genericParams);
        /// <summary>
        /// In the Object getter, genericParams comes before signature, while in the setters below
        /// it is the last parameter. Mixing up the order of two Object/String arguments only
        /// compiles where their types line up, so check positions when calling.
        /// </summary>
        Object getObjectStaticField (String className, String fieldName, Object genericParams, String signature);
        /// <summary>
        /// Setters put signature before the value and genericParams last, for example (className,
        /// fieldName, signature, 42, genericParams).
        /// </summary>
        void setIntStaticField (String className, String fieldName, String signature, int val, Object genericParams);
        void setShortStaticField (String className, String fieldName, String signature, short val, Object genericParams);
        void setLongStaticField (String className, String fieldName, String signature, long val, Object genericParams);
        void setFloatStaticField (String className, String fieldName, String signature, float val, Object genericParams);
        void setDoubleStaticField (String className, String fieldName, String signature, double val, Object genericParams);
        void setCharStaticField (String className, String fieldName, String signature, ushort val, Object genericParams);
        void setByteStaticField (String className, String fieldName, String signature, sbyte val, Object genericParams);
        void setBooleanStaticField (String className, String fieldName, String signature, bool val, Object genericParams);
        void setObjectStaticField (String className, String fieldName, String signature, Object val, Object genericParams);
        /// <summary>
        /// Primitive property getters take a String[] signature and an Object indexes, allowing
        /// indexed properties. Non-indexed access would pass whatever empty form the implementation
        /// expects.
        /// </summary>
        int getIntInstanceProperty (long objID, String propertyName, String[] signature, Object indexes);
        short getShortInstanceProperty (long objID, String propertyName, String[] signature, Object indexes);
        long getLongInstanceProperty (long objID, String propertyName, String[] signature, Object indexes);
        float getFloatInstanceProperty (long objID, String propertyName, String[] signature, Object indexes);
        double getDoubleInstanceProperty (long objID, String propertyName, String[] signature, Object indexes);
        ushort getCharInstanceProperty (long objID, String propertyName, String[] signature, Object indexes);
        sbyte getByteInstanceProperty (long objID, String propertyName, String[] signature, Object indexes);
        bool getBooleanInstanceProperty (long objID, String propertyName, String[] signature, Object indexes);
        /// <summary>
        /// The Object property getter splits its signature differently from the primitive getters:
        /// a single String for the property type plus a String[] indexSignature for the indexes.
        /// </summary>
        Object getObjectInstanceProperty (long objID, String propertyName, String signature, String [] indexSignature, Object indexes);
        /// <summary>
        /// Every property setter takes the property type signature, the value, then indexSignature
        /// and indexes, in that order.
        /// </summary>
        void setIntInstanceProperty (long objID, String propertyName, String signature, int val, String[] indexSignature, Object indexes);
        void setShortInstanceProperty (long objID, String propertyName, String signature, short val, String[] indexSignature, Object indexes);
        void setLongInstanceProperty (long objID, String propertyName, String signature, long val, String[] indexSignature, Object indexes);
        void setFloatInstanceProperty (long objID, String propertyName, String signature, float val, String[] indexSignature, Object indexes);
        void setDoubleInstanceProperty (long objID, String propertyName, String signature, double val, String[] indexSignature, Object indexes);
        void setCharInstanceProperty (long objID, String propertyName, String signature, ushort val, String[] indexSignature, Object indexes);
        void setByteInstanceProperty (long objID, String propertyName, String signature, sbyte val, String[] indexSignature, Object indexes);
        void setBooleanInstanceProperty (long objID, String propertyName, String signature, bool val, String[] indexSignature, Object indexes);
        void setObjectInstanceProperty (long objID, String propertyName, String signature, Object val, String[] indexSignature, Object indexes);
        /// <summary>
        /// Static property accessors mirror the instance ones, with className in place of objID.
        /// They have no genericParams, unlike the static field accessors above.
        /// </summary>
        int getIntStaticProperty (String className, String propertyName, String[] signature, Object indexes);
        short getShortStaticProperty (String className, String propertyName, String[] signature, Object indexes);
        long getLongStaticProperty (String className, String propertyName, String[] signature, Object indexes);
        float getFloatStaticProperty (String className, String propertyName, String[] signature, Object indexes);
        double getDoubleStaticProperty (String className, String propertyName, String[] signature, Object indexes);
        ushort getCharStaticProperty (String className, String propertyName, String[] signature, Object indexes);
        sbyte getByteStaticProperty (String className, String propertyName, String[] signature, Object indexes);
        bool getBooleanStaticProperty (String className, String propertyName, String[] signature, Object indexes);
        Object getObjectStaticProperty (String className, String propertyName, String signature, String [] indexSignature, Object indexes);
        void setIntStaticProperty (String className, String propertyName, String signature, int val, String[] indexSignature, Object indexes);
        void setShortStaticProperty (String className, String propertyName, String signature, short val, String[] indexSignature, Object indexes);
        void setLongStaticProperty (String className, String propertyName, String signature, long val, String[] indexSignature, Object indexes);
        void setFloatStaticProperty (String className, String propertyName, String signature, float val, String[] indexSignature, Object indexes);
        void setDoubleStaticProperty (String className, String propertyName, String signature, double val, String[] indexSignature, Object indexes);
        void setCharStaticProperty (String className, String propertyName, String signature, ushort val, String[] indexSignature, Object indexes);
        void setByteStaticProperty (String className, String propertyName, String signature, sbyte val, String[] indexSignature, Object indexes);
        void setBooleanStaticProperty (String className, String propertyName, String signature, bool val, String[] indexSignature, Object indexes);
        void setObjectStaticProperty (String className, String propertyName, String signature, Object val, String[] indexSignature, Object indexes);
        /// <summary>
        /// Events are added and removed through paired static and instance methods that take the
        /// same arguments. Removing a handler needs the same className or objID, name, signature
        /// and val that were used when it was added.
        /// </summary>
        void addStaticEvent (String className, String fieldName, String signature, Object val);
        void addInstanceEvent (long objID, String fieldName, String signature, Object val);
        void removeStaticEvent (String className, String fieldName, String signature, Object val);
        void removeInstanceEvent (long objID, String fieldName, String signature, Object val);
        /// <summary>
        /// The ref/out calls have only Object-returning forms, unlike the typed static and virtual
        /// calls, so every result comes back as Object and must be cast or unboxed by the caller.
        /// </summary>
        Object refOutStaticCall (String className, String methodName, String[] signature, Object args);
        Object refOutVirtualCall (long objID, String methodName, String[] signature, Object args);
    }
    /// <summary>
    /// Exposes one read-only property returning the wrapped object as Object, so callers must cast
    /// to use it.
    /// </summary>
    public interface JavaWrapper {
        Object WrappedObject { get; }
    }
}
namespace com.renrador.transaction {
    /// <summary>
    /// Explicit hex values, all even and spaced by 2 from 0x00 to 0x14, with no [Flags] attribute.
    /// OR-combining members yields values that equal other members: TMENDRSCAN | TMFAIL = 0x02 |
    /// 0x04 = 0x06, which is TMJOIN. Compare with == against single members rather than testing
    /// bits.
    /// </summary>
    public enum XAFlags {
        TMENDRSCAN = 0x00000002,
        TMFAIL = 0x00000004,
        TMJOIN = 0x00000006,
        /// <summary>
        /// TMNOFLAGS is 0 and is therefore the default value of an unset XAFlags, even though it is
        /// listed after other members.
        /// </summary>
        TMNOFLAGS = 0x00000000,
        TMONEPHASE = 0x00000008,
        TMRESUME = 0x0000000a,
        TMSTARTRSCAN = 0x0000000c,
        TMSUCCESS = 0x0000000e,
        TMSUSPEND = 0x00000010,
        /// <summary>
        /// XA_OK and XA_RDONLY sit in the same enum and numeric sequence as the TM members, so a
        /// single XAFlags value can hold either kind.
        /// </summary>
        XA_OK = 0x00000012,
        XA_RDONLY = 0x00000014
    }
}
namespace com.renrador.rlm {
	/// <summary>
	/// Declared without an access modifier, so the delegate is internal to this assembly. It takes
	/// two pointer-sized handles and an int status and returns nothing. If an instance is handed to
	/// unmanaged code as a function pointer, it must stay referenced from managed code for as long
	/// as that code may call it, or the garbage collector can reclaim it.
	/// </summary>
	delegate void refreshCallback (IntPtr licfile, IntPtr license, int status);
}
