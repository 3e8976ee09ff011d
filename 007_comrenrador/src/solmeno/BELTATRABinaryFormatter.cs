/*
 * Encodes and decodes, as an IRemotingFormatter, the binary wire format exchanged between this
 * .NET side and a Java peer. An outgoing remoting call becomes a call frame: FF FF, dispatcher 0,
 * method id, tagged arguments, an optional thread designator with a 16-byte thread id, then 00 00.
 * An outgoing BELTATRAResult becomes a response frame or an exception frame. Deserialize does the
 * reverse, returning a MethodCall for incoming calls and a BELTATRAResult for incoming responses
 * and exceptions. Most values travel as a one-byte type tag plus payload, written by
 * serializeValue and read by deserializeValue, which recurse through arrays, value objects, mapped
 * collections and multi-results, using static tables built once in the type initializer.
 */
using System;
using System.IO;
using System.Collections;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Serialization;
using System.Text;
using com.renrador.obrabex;
using com.renrador.transaction;

namespace com.renrador.solmeno
{
    /// <summary>
    /// A Formatter which can package up and format a method call;
    /// compatible with the protocol on the Java side.
    /// </summary>
    public class BELTATRABinaryFormatter : IRemotingFormatter
    {
        /// <summary>
        /// Resolved in the static constructor with Type.GetType. Because no assembly is named, the
        /// type must be found in the calling assembly or mscorlib; otherwise reading
        /// AssemblyQualifiedName on the null result fails and the type initializer throws, which
        /// makes the whole class unusable.
        /// </summary>
        private const string baseDispatcherName = "com.renrador.obrabex.IJNBDotNetDispatcher";

	/// <summary>
	/// Wrapper types probed in the static constructor. Each stays null when ObjWrapperInfo.getType
	/// finds nothing, and only non-null ones are added to typeTable. Values of a resolved wrapper
	/// type can then be recognised by serializeValue.
	/// </summary>
	private static Type javaStringType = null;
	private static Type javaArrayType = null;
	private static Type javaEnumType = null;

	/// <summary>
	/// A newly created NumberFormatInfo carries culture-independent settings, so decimals written
	/// by serializeValue always use '.' as the separator whatever the current culture. The readers
	/// parse with a fresh instance for the same reason, so both directions agree on the text form.
	/// </summary>
	private static System.Globalization.NumberFormatInfo nf;

	/// <summary>
	/// The parameterless form passes true, so thread ids that arrive with incoming calls are
	/// attached to the call context.
	/// </summary>
	public BELTATRABinaryFormatter() : this(true) {
	}

	/// <summary>
	/// tt only governs incoming calls. When it is false, DeserializeCall still consumes a thread
	/// designator and its 16 id bytes to stay aligned, but it does not put the id into the logical
	/// call context.
	/// </summary>
	public BELTATRABinaryFormatter(bool tt) : base() {
		useThreadTrue = tt;
	}

	// serialization/deserialization definitions

	// BELTATRAProtocol definitions
	private const byte CALL_HEADER_BYTE = (byte)0xFF;
	/// <summary>
	/// A call frame opens with two CALL_HEADER_BYTE values and closes with two CALL_TRAILER_BYTE
	/// values. The pairs are assembled into the marker arrays in the static constructor and
	/// compared byte by byte while reading.
	/// </summary>
	private const byte CALL_TRAILER_BYTE = (byte)0x00;
	/// <summary>
	/// The pair FF 01 may appear where a call's trailer is expected. It announces a 16-byte thread
	/// id, which is followed by the real 00 00 trailer.
	/// </summary>
	private const byte CALL_THREADDESIGNATOR_BYTE1 = (byte)0xFF;
	private const byte CALL_THREADDESIGNATOR_BYTE2 = (byte)0x01;
	/// <summary>
	/// Response frames: FF FE, dispatcher byte, method byte, one tagged value, then 80 00 as the
	/// trailer.
	/// </summary>
	private const byte RESP_HEADER_BYTE1 = (byte)0xFF;
	private const byte RESP_HEADER_BYTE2 = (byte)0xFE;
	private const byte RESP_TRAILER_BYTE1 = (byte)0x80;
	private const byte RESP_TRAILER_BYTE2 = (byte)0x00;
	/// <summary>
	/// Exception frames: FF F0, dispatcher byte, exception kind byte, the fields written by
	/// serializeException, then C0 00.
	/// </summary>
	private const byte EXCEPT_HEADER_BYTE1 = (byte)0xFF;
	private const byte EXCEPT_HEADER_BYTE2 = (byte)0xF0;
	private const byte EXCEPT_TRAILER_BYTE1 = (byte)0xC0;
	private const byte EXCEPT_TRAILER_BYTE2 = (byte)0x00;

	// dispatcher ids
	private const byte JNBDISPATCHER_ID = (byte) 0;
	/// <summary>
	/// The direction decides which id appears. Outgoing calls, incoming responses and incoming
	/// exceptions carry id 0, while incoming calls and outgoing responses and exceptions carry id
	/// 1. DeserializeCall rejects any byte but 1, and DeserializeResult and DeserializeException
	/// reject any byte but 0.
	/// </summary>
	private const byte JNBDOTNETDISPATCHER_ID = (byte) 1;

    // message type ids
    private const byte BELTATRA_INTERNAL_ERROR_ID = (byte) 0;
	/// <summary>
	/// Second byte of an exception frame. Only BELTATRA_EXCEPTION_ID is followed by the extended
	/// fields; the other two kinds carry just message and stack trace and are rebuilt here as
	/// ApplicationException.
	/// </summary>
	private const byte BELTATRA_INVALID_REQUEST_ID = (byte) 1;
	private const byte BELTATRA_EXCEPTION_ID = (byte) 2;
	
        /// <summary>
        /// Two-byte marker sequences filled in the static constructor from the byte constants
        /// above. They are compared element by element while reading and written whole while
        /// sending.
        /// </summary>
        private static byte[] BELTATRA_CALLHEADER;
	private static byte[] BELTATRA_CALLTRAILER;
	private static byte[] BELTATRA_CALLTHREADDESIGNATOR;
	private static byte[] BELTATRA_RESPHEADER;
	private static byte[] BELTATRA_RESPTRAILER;
	private static byte[] BELTATRA_EXCEPTHEADER;
	private static byte[] BELTATRA_EXCEPTTRAILER;

	// method ids

	private const byte JNBD_MIN_ID = (byte) 0;

	/// <summary>
	/// Wire ids of the dispatcher operations. Each id indexes revMethodTable and paramNamesArray,
	/// and methodTable maps the matching name back to it. Adding an operation therefore needs an
	/// entry in all three tables and a larger JNBD_MAX_ID.
	/// </summary>
	private const byte JNBD_CONSTRUCT_ID = (byte) 0;
	private const byte JNBD_RELEASE_ID = (byte) 1;
	private const byte JNBD_VOIDSTATICCALL_ID = (byte) 2;
	private const byte JNBD_INTSTATICCALL_ID = (byte) 3;
	private const byte JNBD_SHORTSTATICCALL_ID = (byte) 4;
	private const byte JNBD_LONGSTATICCALL_ID = (byte) 5;
	private const byte JNBD_FLOATSTATICCALL_ID = (byte) 6;
	private const byte JNBD_DOUBLESTATICCALL_ID = (byte) 7;
	private const byte JNBD_CHARSTATICCALL_ID = (byte) 8;
	private const byte JNBD_BYTESTATICCALL_ID = (byte) 9;
	private const byte JNBD_BOOLSTATICCALL_ID = (byte) 10;
	private const byte JNBD_OBJSTATICCALL_ID = (byte) 11;
	private const byte JNBD_VOIDVIRTUALCALL_ID = (byte) 12;
	private const byte JNBD_INTVIRTUALCALL_ID = (byte) 13;
	private const byte JNBD_SHORTVIRTUALCALL_ID = (byte) 14;
	private const byte JNBD_LONGVIRTUALCALL_ID = (byte) 15;
	private const byte JNBD_FLOATVIRTUALCALL_ID = (byte) 16;
	private const byte JNBD_DOUBLEVIRTUALCALL_ID = (byte) 17;
	private const byte JNBD_CHARVIRTUALCALL_ID = (byte) 18;
	private const byte JNBD_BYTEVIRTUALCALL_ID = (byte) 19;
	private const byte JNBD_BOOLVIRTUALCALL_ID = (byte) 20;
	private const byte JNBD_OBJVIRTUALCALL_ID = (byte) 21;
	private const byte JNBD_GETINTINSTANCEFIELD_ID = (byte) 22;
	private const byte JNBD_GETSHORTINSTANCEFIELD_ID = (byte) 23;
	private const byte JNBD_GETLONGINSTANCEFIELD_ID = (byte) 24;
	private const byte JNBD_GETFLOATINSTANCEFIELD_ID = (byte) 25;
	private const byte JNBD_GETDOUBLEINSTANCEFIELD_ID = (byte) 26;
	private const byte JNBD_GETCHARINSTANCEFIELD_ID = (byte) 27;
	private const byte JNBD_GETBYTEINSTANCEFIELD_ID = (byte) 28;
	private const byte JNBD_GETBOOLINSTANCEFIELD_ID = (byte) 29;
	private const byte JNBD_GETOBJINSTANCEFIELD_ID = (byte) 30;
	private const byte JNBD_SETINTINSTANCEFIELD_ID = (byte) 31;
	private const byte JNBD_SETSHORTINSTANCEFIELD_ID = (byte) 32;
	private const byte JNBD_SETLONGINSTANCEFIELD_ID = (byte) 33;
	private const byte JNBD_SETFLOATINSTANCEFIELD_ID = (byte) 34;
	private const byte JNBD_SETDOUBLEINSTANCEFIELD_ID = (byte) 35;
	private const byte JNBD_SETCHARINSTANCEFIELD_ID = (byte) 36;
	private const byte JNBD_SETBYTEINSTANCEFIELD_ID = (byte) 37;
	private const byte JNBD_SETBOOLINSTANCEFIELD_ID = (byte) 38;
	private const byte JNBD_SETOBJINSTANCEFIELD_ID = (byte) 39;
	private const byte JNBD_GETINTSTATICFIELD_ID = (byte) 40;
	private const byte JNBD_GETSHORTSTATICFIELD_ID = (byte) 41;
	private const byte JNBD_GETLONGSTATICFIELD_ID = (byte) 42;
	private const byte JNBD_GETFLOATSTATICFIELD_ID = (byte) 43;
	private const byte JNBD_GETDOUBLESTATICFIELD_ID = (byte) 44;
	private const byte JNBD_GETCHARSTATICFIELD_ID = (byte) 45;
	private const byte JNBD_GETBYTESTATICFIELD_ID = (byte) 46;
	private const byte JNBD_GETBOOLSTATICFIELD_ID = (byte) 47;
	private const byte JNBD_GETOBJSTATICFIELD_ID = (byte) 48;
	private const byte JNBD_SETINTSTATICFIELD_ID = (byte) 49;
	private const byte JNBD_SETSHORTSTATICFIELD_ID = (byte) 50;
	private const byte JNBD_SETLONGSTATICFIELD_ID = (byte) 51;
	private const byte JNBD_SETFLOATSTATICFIELD_ID = (byte) 52;
	private const byte JNBD_SETDOUBLESTATICFIELD_ID = (byte) 53;
	private const byte JNBD_SETCHARSTATICFIELD_ID = (byte) 54;
	private const byte JNBD_SETBYTESTATICFIELD_ID = (byte) 55;
	private const byte JNBD_SETBOOLSTATICFIELD_ID = (byte) 56;
	private const byte JNBD_SETOBJSTATICFIELD_ID = (byte) 57;
	private const byte JNBD_POLL_ID = (byte) 58;
	private const byte JNBD_CLOSE_ID = (byte) 59;
	private const byte JNBD_SYNCHRONIZEDCALL_ID = (byte) 60;
	private const byte JNBD_GETVALUE_ID = (byte) 61;
	private const byte JNBD_GETVALUEARRAY_ID = (byte) 62;
	private const byte JNBD_GETINTINSTANCEPROPERTY_ID = (byte) 63;
	private const byte JNBD_GETSHORTINSTANCEPROPERTY_ID = (byte) 64;
	private const byte JNBD_GETLONGINSTANCEPROPERTY_ID = (byte) 65;
	private const byte JNBD_GETFLOATINSTANCEPROPERTY_ID = (byte) 66;
	private const byte JNBD_GETDOUBLEINSTANCEPROPERTY_ID = (byte) 67;
	private const byte JNBD_GETCHARINSTANCEPROPERTY_ID = (byte) 68;
	private const byte JNBD_GETBYTEINSTANCEPROPERTY_ID = (byte) 69;
	private const byte JNBD_GETBOOLINSTANCEPROPERTY_ID = (byte) 70;
	private const byte JNBD_GETOBJINSTANCEPROPERTY_ID = (byte) 71;
	private const byte JNBD_SETINTINSTANCEPROPERTY_ID = (byte) 72;
	private const byte JNBD_SETSHORTINSTANCEPROPERTY_ID = (byte) 73;
	private const byte JNBD_SETLONGINSTANCEPROPERTY_ID = (byte) 74;
	private const byte JNBD_SETFLOATINSTANCEPROPERTY_ID = (byte) 75;
	private const byte JNBD_SETDOUBLEINSTANCEPROPERTY_ID = (byte) 76;
	private const byte JNBD_SETCHARINSTANCEPROPERTY_ID = (byte) 77;
	private const byte JNBD_SETBYTEINSTANCEPROPERTY_ID = (byte) 78;
	private const byte JNBD_SETBOOLINSTANCEPROPERTY_ID = (byte) 79;
	private const byte JNBD_SETOBJINSTANCEPROPERTY_ID = (byte) 80;
	private const byte JNBD_GETINTSTATICPROPERTY_ID = (byte) 81;
	private const byte JNBD_GETSHORTSTATICPROPERTY_ID = (byte) 82;
	private const byte JNBD_GETLONGSTATICPROPERTY_ID = (byte) 83;
	private const byte JNBD_GETFLOATSTATICPROPERTY_ID = (byte) 84;
	private const byte JNBD_GETDOUBLESTATICPROPERTY_ID = (byte) 85;
	private const byte JNBD_GETCHARSTATICPROPERTY_ID = (byte) 86;
	private const byte JNBD_GETBYTESTATICPROPERTY_ID = (byte) 87;
	private const byte JNBD_GETBOOLSTATICPROPERTY_ID = (byte) 88;
	private const byte JNBD_GETOBJSTATICPROPERTY_ID = (byte) 89;
	private const byte JNBD_SETINTSTATICPROPERTY_ID = (byte) 90;
	private const byte JNBD_SETSHORTSTATICPROPERTY_ID = (byte) 91;
	private const byte JNBD_SETLONGSTATICPROPERTY_ID = (byte) 92;
	private const byte JNBD_SETFLOATSTATICPROPERTY_ID = (byte) 93;
	private const byte JNBD_SETDOUBLESTATICPROPERTY_ID = (byte) 94;
	private const byte JNBD_SETCHARSTATICPROPERTY_ID = (byte) 95;
	private const byte JNBD_SETBYTESTATICPROPERTY_ID = (byte) 96;
	private const byte JNBD_SETBOOLSTATICPROPERTY_ID = (byte) 97;
	private const byte JNBD_SETOBJSTATICPROPERTY_ID = (byte) 98;
	private const byte JNBD_ADDSTATICEVENT_ID = (byte) 99;
	private const byte JNBD_ADDINSTANCEEVENT_ID = (byte) 100;
	private const byte JNBD_REMOVESTATICEVENT_ID = (byte) 101;
	private const byte JNBD_REMOVEINSTANCEEVENT_ID = (byte) 102;
	private const byte JNBD_ADDREFERENCE_ID = (byte) 103;
	private const byte JNBD_REFOUTSTATICCALL_ID = (byte) 104;
	private const byte JNBD_REFOUTVIRTUALCALL_ID = (byte) 105;

	/// <summary>
	/// Upper bound checked by DeserializeCall and DeserializeResult. It also sizes revMethodTable
	/// and paramNamesArray to 106 entries, so an id must never exceed it before being used as an
	/// index.
	/// </summary>
	private const byte JNBD_MAX_ID = (byte) 105;
	/// <summary>
	/// Names that DeserializeCall places in __MethodName and that Serialize looks up in
	/// methodTable. They must match the remoting method names exactly, because the Hashtable lookup
	/// compares strings case-sensitively.
	/// </summary>
	private const string JNBD_CONSTRUCT = "construct";
	private const string JNBD_RELEASE = "release";
	private const string JNBD_VOIDSTATICCALL = "voidStaticCall";
	private const string JNBD_INTSTATICCALL = "intStaticCall";
	private const string JNBD_SHORTSTATICCALL = "shortStaticCall";
	private const string JNBD_LONGSTATICCALL = "longStaticCall";
	private const string JNBD_FLOATSTATICCALL = "floatStaticCall";
	private const string JNBD_DOUBLESTATICCALL = "doubleStaticCall";
	private const string JNBD_CHARSTATICCALL = "charStaticCall";
	private const string JNBD_BYTESTATICCALL = "byteStaticCall";
	private const string JNBD_BOOLSTATICCALL = "booleanStaticCall";
	private const string JNBD_OBJSTATICCALL = "objectStaticCall";
	private const string JNBD_VOIDVIRTUALCALL = "voidVirtualCall";
	private const string JNBD_INTVIRTUALCALL = "intVirtualCall";
	private const string JNBD_SHORTVIRTUALCALL = "shortVirtualCall";
	private const string JNBD_LONGVIRTUALCALL = "longVirtualCall";
	private const string JNBD_FLOATVIRTUALCALL = "floatVirtualCall";
	private const string JNBD_DOUBLEVIRTUALCALL = "doubleVirtualCall";
	private const string JNBD_CHARVIRTUALCALL = "charVirtualCall";
	private const string JNBD_BYTEVIRTUALCALL = "byteVirtualCall";
	private const string JNBD_BOOLVIRTUALCALL = "booleanVirtualCall";
	private const string JNBD_OBJVIRTUALCALL = "objectVirtualCall";
	private const string JNBD_GETINTINSTANCEFIELD = "getIntInstanceField";
	private const string JNBD_GETSHORTINSTANCEFIELD = "getShortInstanceField";
	private const string JNBD_GETLONGINSTANCEFIELD = "getLongInstanceField";
	private const string JNBD_GETFLOATINSTANCEFIELD = "getFloatInstanceField";
	private const string JNBD_GETDOUBLEINSTANCEFIELD = "getDoubleInstanceField";
	private const string JNBD_GETCHARINSTANCEFIELD = "getCharInstanceField";
	private const string JNBD_GETBYTEINSTANCEFIELD = "getByteInstanceField";
	private const string JNBD_GETBOOLINSTANCEFIELD = "getBooleanInstanceField";
	private const string JNBD_GETOBJINSTANCEFIELD = "getObjectInstanceField";
	private const string JNBD_SETINTINSTANCEFIELD = "setIntInstanceField";
	private const string JNBD_SETSHORTINSTANCEFIELD = "setShortInstanceField";
	private const string JNBD_SETLONGINSTANCEFIELD = "setLongInstanceField";
	private const string JNBD_SETFLOATINSTANCEFIELD = "setFloatInstanceField";
	private const string JNBD_SETDOUBLEINSTANCEFIELD = "setDoubleInstanceField";
	private const string JNBD_SETCHARINSTANCEFIELD = "setCharInstanceField";
	private const string JNBD_SETBYTEINSTANCEFIELD = "setByteInstanceField";
	private const string JNBD_SETBOOLINSTANCEFIELD = "setBooleanInstanceField";
	private const string JNBD_SETOBJINSTANCEFIELD = "setObjectInstanceField";
	private const string JNBD_GETINTSTATICFIELD = "getIntStaticField";
	private const string JNBD_GETSHORTSTATICFIELD = "getShortStaticField";
	private const string JNBD_GETLONGSTATICFIELD = "getLongStaticField";
	private const string JNBD_GETFLOATSTATICFIELD = "getFloatStaticField";
	private const string JNBD_GETDOUBLESTATICFIELD = "getDoubleStaticField";
	private const string JNBD_GETCHARSTATICFIELD = "getCharStaticField";
	private const string JNBD_GETBYTESTATICFIELD = "getByteStaticField";
	private const string JNBD_GETBOOLSTATICFIELD = "getBooleanStaticField";
	private const string JNBD_GETOBJSTATICFIELD = "getObjectStaticField";
	private const string JNBD_SETINTSTATICFIELD = "setIntStaticField";
	private const string JNBD_SETSHORTSTATICFIELD = "setShortStaticField";
	private const string JNBD_SETLONGSTATICFIELD = "setLongStaticField";
	private const string JNBD_SETFLOATSTATICFIELD = "setFloatStaticField";
	private const string JNBD_SETDOUBLESTATICFIELD = "setDoubleStaticField";
	private const string JNBD_SETCHARSTATICFIELD = "setCharStaticField";
	private const string JNBD_SETBYTESTATICFIELD = "setByteStaticField";
	private const string JNBD_SETBOOLSTATICFIELD = "setBooleanStaticField";
	private const string JNBD_SETOBJSTATICFIELD = "setObjectStaticField";
	private const string JNBD_POLL = "poll";
	private const string JNBD_CLOSE = "close";
	private const string JNBD_SYNCHRONIZEDCALL = "synchronizedCall";
	private const string JNBD_GETVALUE = "getValue";
	private const string JNBD_GETVALUEARRAY = "getValueArray";
	private const string JNBD_GETINTINSTANCEPROPERTY = "getIntInstanceProperty";
	private const string JNBD_GETSHORTINSTANCEPROPERTY = "getShortInstanceProperty";
	private const string JNBD_GETLONGINSTANCEPROPERTY = "getLongInstanceProperty";
	private const string JNBD_GETFLOATINSTANCEPROPERTY = "getFloatInstanceProperty";
	private const string JNBD_GETDOUBLEINSTANCEPROPERTY = "getDoubleInstanceProperty";
	private const string JNBD_GETCHARINSTANCEPROPERTY = "getCharInstanceProperty";
	private const string JNBD_GETBYTEINSTANCEPROPERTY = "getByteInstanceProperty";
	private const string JNBD_GETBOOLINSTANCEPROPERTY = "getBooleanInstanceProperty";
	private const string JNBD_GETOBJINSTANCEPROPERTY = "getObjectInstanceProperty";
	private const string JNBD_SETINTINSTANCEPROPERTY = "setIntInstanceProperty";
	private const string JNBD_SETSHORTINSTANCEPROPERTY = "setShortInstanceProperty";
	private const string JNBD_SETLONGINSTANCEPROPERTY = "setLongInstanceProperty";
	private const string JNBD_SETFLOATINSTANCEPROPERTY = "setFloatInstanceProperty";
	private const string JNBD_SETDOUBLEINSTANCEPROPERTY = "setDoubleInstanceProperty";
	private const string JNBD_SETCHARINSTANCEPROPERTY = "setCharInstanceProperty";
	private const string JNBD_SETBYTEINSTANCEPROPERTY = "setByteInstanceProperty";
	private const string JNBD_SETBOOLINSTANCEPROPERTY = "setBooleanInstanceProperty";
	private const string JNBD_SETOBJINSTANCEPROPERTY = "setObjectInstanceProperty";
	private const string JNBD_GETINTSTATICPROPERTY = "getIntStaticProperty";
	private const string JNBD_GETSHORTSTATICPROPERTY = "getShortStaticProperty";
	private const string JNBD_GETLONGSTATICPROPERTY = "getLongStaticProperty";
	private const string JNBD_GETFLOATSTATICPROPERTY = "getFloatStaticProperty";
	private const string JNBD_GETDOUBLESTATICPROPERTY = "getDoubleStaticProperty";
	private const string JNBD_GETCHARSTATICPROPERTY = "getCharStaticProperty";
	private const string JNBD_GETBYTESTATICPROPERTY = "getByteStaticProperty";
	private const string JNBD_GETBOOLSTATICPROPERTY = "getBooleanStaticProperty";
	private const string JNBD_GETOBJSTATICPROPERTY = "getObjectStaticProperty";
	private const string JNBD_SETINTSTATICPROPERTY = "setIntStaticProperty";
	private const string JNBD_SETSHORTSTATICPROPERTY = "setShortStaticProperty";
	private const string JNBD_SETLONGSTATICPROPERTY = "setLongStaticProperty";
	private const string JNBD_SETFLOATSTATICPROPERTY = "setFloatStaticProperty";
	private const string JNBD_SETDOUBLESTATICPROPERTY = "setDoubleStaticProperty";
	private const string JNBD_SETCHARSTATICPROPERTY = "setCharStaticProperty";
	private const string JNBD_SETBYTESTATICPROPERTY = "setByteStaticProperty";
	private const string JNBD_SETBOOLSTATICPROPERTY = "setBooleanStaticProperty";
	private const string JNBD_SETOBJSTATICPROPERTY = "setObjectStaticProperty";
	private const string JNBD_ADDSTATICEVENT = "addStaticEvent";
	private const string JNBD_ADDINSTANCEEVENT = "addInstanceEvent";
	private const string JNBD_REMOVESTATICEVENT = "removeStaticEvent";
	private const string JNBD_REMOVEINSTANCEEVENT = "removeInstanceEvent";
	private const string JNBD_ADDREFERENCE = "addReference";
	private const string JNBD_REFOUTSTATICCALL = "refOutStaticCall";
	private const string JNBD_REFOUTVIRTUALCALL = "refOutVirtualCall";

    // constants for binary types
    private const sbyte BIN_TYPE_VOID = (sbyte) -1;
    /// <summary>
    /// Type tags written as the first byte of a serialized value. VOID is -1 and NULL is 0. The
    /// byte 0 also leads the untagged strings written by writeString and writeStringToArray, where
    /// it acts only as filler.
    /// </summary>
    private const sbyte BIN_TYPE_NULL = (sbyte) 0;
    private const sbyte BIN_TYPE_INT = (sbyte) 1;
    private const sbyte BIN_TYPE_SHORT = (sbyte) 2;
    private const sbyte BIN_TYPE_LONG = (sbyte) 3;
    private const sbyte BIN_TYPE_FLOAT = (sbyte) 4;
    private const sbyte BIN_TYPE_DOUBLE = (sbyte) 5;
    private const sbyte BIN_TYPE_CHAR = (sbyte) 6;
    private const sbyte BIN_TYPE_BYTE = (sbyte) 7;
    private const sbyte BIN_TYPE_BOOL = (sbyte) 8;
    private const sbyte BIN_TYPE_JNBOBJID = (sbyte) 9;
    private const sbyte BIN_TYPE_STRING = (sbyte) 10;
    private const sbyte BIN_TYPE_ARRAY = (sbyte) 11;
    private const sbyte BIN_TYPE_OBJECT = (sbyte) 12;
    private const sbyte BIN_TYPE_JNBCALLBACK = (sbyte) 13;
    private const sbyte BIN_TYPE_JNBVALUEOBJ = (sbyte) 14;
    private const sbyte BIN_TYPE_JNBMAPPEDOBJ = (sbyte) 15;
	/// <summary>
	/// Tags 16 to 19 mark values that come from .NET objects. serializeValue writes the object id,
	/// value object and mapped object forms; the callback form only appears on input here.
	/// </summary>
	private const sbyte BIN_TYPE_JNBDOTNETOBJID = (sbyte) 16;
	private const sbyte BIN_TYPE_JNBDOTNETCALLBACK = (sbyte) 17;
	private const sbyte BIN_TYPE_JNBDOTNETVALUEOBJ = (sbyte) 18;
	private const sbyte BIN_TYPE_JNBDOTNETMAPPEDOBJ = (sbyte) 19;
    private const sbyte BIN_TYPE_ENUM = (sbyte) 20;
    /// <summary>
    /// These tags are only read. deserializeValue narrows each widened payload back into the
    /// unsigned type: a UINT tag followed by an 8-byte long holding 4294967295 gives uint.MaxValue.
    /// </summary>
    private const sbyte BIN_TYPE_UINT = (sbyte) 21;
    private const sbyte BIN_TYPE_USHORT = (sbyte) 22;
    private const sbyte BIN_TYPE_ULONG = (sbyte) 23;
    private const sbyte BIN_TYPE_UBYTE = (sbyte) 24;
	/// <summary>
	/// Written for BELTATRADotNetMultiResult values as a count followed by name/value pairs.
	/// </summary>
	private const sbyte BIN_TYPE_JNBDOTNETMULTIRESULT = (sbyte) 25;

    /// <summary>
    /// Local-only tags for the Java wrapper types. serializeValue never writes these bytes; it
    /// replaces the wrapper by its WrappedObject and encodes that instead.
    /// </summary>
    private const sbyte BIN_TYPE_JAVASTRING = (sbyte) 98;
	private const sbyte BIN_TYPE_JAVAARRAY = (sbyte) 99;
	private const sbyte BIN_TYPE_JAVAENUM = (sbyte) 100;

	// mapping schemes for mapped value objects
	private const short MAPPING_VECTOR = 1;
	/// <summary>
	/// Values of the 16-bit scheme field in mapped-object headers. Any other number makes
	/// serializeValue and the JNBMAPPEDOBJ reader throw. The .NET mapped reader instead treats any
	/// unknown scheme as a hashtable.
	/// </summary>
	private const short MAPPING_HASHTABLE = 2;
	private const short MAPPING_DATETIME = 3;
	private const short MAPPING_DECIMAL = 4;

	/// <summary>
	/// Registry that hands out ids for .NET objects. serializeException registers the inner
	/// exception of a TargetInvocationException. The .NET mapped vectors and hashtables register
	/// every element, key and value before writing them.
	/// </summary>
	private static readonly ObjectRegistry objectRegistry = ObjectRegistry.instance;

        // tables for unpacking method names and parameter names
	private static Hashtable methodTable = new Hashtable();
	/// <summary>
	/// Indexed by method id to produce the __MethodName of incoming calls.
	/// </summary>
	private static string[] revMethodTable = new string[JNBD_MAX_ID+1];
	/// <summary>
	/// Maps an exact runtime Type to its tag. Lookups use the object's own type, so a subclass of a
	/// listed type is not found. Such values fall through to the array, enum or error branches of
	/// serializeValue.
	/// </summary>
	private static Hashtable typeTable = new Hashtable();
	/// <summary>
	/// Only the length of each entry is used in this class. DeserializeCall reads that many tagged
	/// values as the call's arguments, so a count that disagrees with what the peer sends misaligns
	/// the rest of the frame.
	/// </summary>
	private static string[][] paramNamesArray = new string[JNBD_MAX_ID+1][];

	// default remote stack trace and stack index
	private const string DEFAULT_REMOTE_STACK_TRACE = null;
	/// <summary>
	/// Defaults used by serializeException for fields it never takes from the exception itself.
	/// </summary>
	private const int DEFAULT_REMOTE_STACK_INDEX = 0;

	// default method name for an exception, which is "undetermined"
	private const string DEFAULT_EXCEPTION_METHOD = null;

	// default hresult, which is supposedly the same as COR_E_EXCEPTION
	private const int DEFAULT_HRESULT = unchecked((int) 0x80131500);

	// default source, for now, is SelleBex -- but may be overloaded in the future if we
	// want to keep track of the source of exceptions
	private const string DEFAULT_SOURCE = "SelleBex";

	/// <summary>
	/// Set by the constructor. DeserializeCall copies it into a local variable only when a thread
	/// designator is present.
	/// </summary>
	private bool useThreadTrue;

        // reflected "typename" of the remote object (through this formatter, we are always
        // invoking com.renrador.obrabex.IJNBDotNetDispatcher)
        private static string typeName;

	// keep track of last array type
	Type lastType = null;
	/// <summary>
	/// One-entry cache for typeTable lookups, shared by every serializeValue call on this instance,
	/// including the nested recursive ones. The array branches also store the element base type
	/// here, so the cache always reflects whichever lookup ran last. A miss is cached as null.
	/// </summary>
	Object lastTypeIDObj = null;

    /// <summary>
    /// Runs once before the first use of the class and fills every static table. The tables are
    /// only read afterwards, by the serializer and deserializer methods.
    /// </summary>
    static BELTATRABinaryFormatter() {
		Type type;

		nf = new System.Globalization.NumberFormatInfo();

		// Becomes the __TypeName of every incoming call, so all calls target the dispatcher type
		// whatever method they name.
		typeName = Type.GetType(baseDispatcherName).AssemblyQualifiedName;

		// protocol header and trailer byte sequences
		BELTATRA_CALLHEADER = new byte[] { CALL_HEADER_BYTE, CALL_HEADER_BYTE };
		// Each marker is two bytes. For example, the call header is FF FF and the response header
		// is FF FE.
		BELTATRA_CALLTRAILER = new byte[] { CALL_TRAILER_BYTE, CALL_TRAILER_BYTE };
		BELTATRA_CALLTHREADDESIGNATOR = new byte[] { CALL_THREADDESIGNATOR_BYTE1, CALL_THREADDESIGNATOR_BYTE2 };
		BELTATRA_RESPHEADER = new byte[] { RESP_HEADER_BYTE1, RESP_HEADER_BYTE2 };
		BELTATRA_RESPTRAILER = new byte[] { RESP_TRAILER_BYTE1, RESP_TRAILER_BYTE2 };
		BELTATRA_EXCEPTHEADER = new byte[] { EXCEPT_HEADER_BYTE1, EXCEPT_HEADER_BYTE2 };
		BELTATRA_EXCEPTTRAILER = new byte[] { EXCEPT_TRAILER_BYTE1, EXCEPT_TRAILER_BYTE2 };

		// method translation tables (forward and reverse)

                methodTable.Add(JNBD_CONSTRUCT, JNBD_CONSTRUCT_ID);
                // Forward table from method name to boxed byte id. Serialize unboxes each entry
                // with (byte), so a name missing from this table yields null and the unbox throws.
                methodTable.Add(JNBD_RELEASE, JNBD_RELEASE_ID);
                methodTable.Add(JNBD_VOIDSTATICCALL, JNBD_VOIDSTATICCALL_ID);
                methodTable.Add(JNBD_INTSTATICCALL, JNBD_INTSTATICCALL_ID);
                methodTable.Add(JNBD_SHORTSTATICCALL, JNBD_SHORTSTATICCALL_ID);
                methodTable.Add(JNBD_LONGSTATICCALL, JNBD_LONGSTATICCALL_ID);
                methodTable.Add(JNBD_FLOATSTATICCALL, JNBD_FLOATSTATICCALL_ID);
                methodTable.Add(JNBD_DOUBLESTATICCALL, JNBD_DOUBLESTATICCALL_ID);
                methodTable.Add(JNBD_CHARSTATICCALL, JNBD_CHARSTATICCALL_ID);
                methodTable.Add(JNBD_BYTESTATICCALL, JNBD_BYTESTATICCALL_ID);
                methodTable.Add(JNBD_BOOLSTATICCALL, JNBD_BOOLSTATICCALL_ID);
                methodTable.Add(JNBD_OBJSTATICCALL, JNBD_OBJSTATICCALL_ID);
                methodTable.Add(JNBD_VOIDVIRTUALCALL, JNBD_VOIDVIRTUALCALL_ID);
                methodTable.Add(JNBD_INTVIRTUALCALL, JNBD_INTVIRTUALCALL_ID);
                methodTable.Add(JNBD_SHORTVIRTUALCALL, JNBD_SHORTVIRTUALCALL_ID);
                methodTable.Add(JNBD_LONGVIRTUALCALL, JNBD_LONGVIRTUALCALL_ID);
                methodTable.Add(JNBD_FLOATVIRTUALCALL, JNBD_FLOATVIRTUALCALL_ID);
                methodTable.Add(JNBD_DOUBLEVIRTUALCALL, JNBD_DOUBLEVIRTUALCALL_ID);
                methodTable.Add(JNBD_CHARVIRTUALCALL, JNBD_CHARVIRTUALCALL_ID);
                methodTable.Add(JNBD_BYTEVIRTUALCALL, JNBD_BYTEVIRTUALCALL_ID);
                methodTable.Add(JNBD_BOOLVIRTUALCALL, JNBD_BOOLVIRTUALCALL_ID);
                methodTable.Add(JNBD_OBJVIRTUALCALL, JNBD_OBJVIRTUALCALL_ID);
                methodTable.Add(JNBD_GETINTINSTANCEFIELD, JNBD_GETINTINSTANCEFIELD_ID);
                methodTable.Add(JNBD_GETSHORTINSTANCEFIELD, JNBD_GETSHORTINSTANCEFIELD_ID);
                methodTable.Add(JNBD_GETLONGINSTANCEFIELD, JNBD_GETLONGINSTANCEFIELD_ID);
                methodTable.Add(JNBD_GETFLOATINSTANCEFIELD, JNBD_GETFLOATINSTANCEFIELD_ID);
                methodTable.Add(JNBD_GETDOUBLEINSTANCEFIELD, JNBD_GETDOUBLEINSTANCEFIELD_ID);
                methodTable.Add(JNBD_GETCHARINSTANCEFIELD, JNBD_GETCHARINSTANCEFIELD_ID);
                methodTable.Add(JNBD_GETBYTEINSTANCEFIELD, JNBD_GETBYTEINSTANCEFIELD_ID);
                methodTable.Add(JNBD_GETBOOLINSTANCEFIELD, JNBD_GETBOOLINSTANCEFIELD_ID);
                methodTable.Add(JNBD_GETOBJINSTANCEFIELD, JNBD_GETOBJINSTANCEFIELD_ID);
                methodTable.Add(JNBD_SETINTINSTANCEFIELD, JNBD_SETINTINSTANCEFIELD_ID);
                methodTable.Add(JNBD_SETSHORTINSTANCEFIELD, JNBD_SETSHORTINSTANCEFIELD_ID);
                methodTable.Add(JNBD_SETLONGINSTANCEFIELD, JNBD_SETLONGINSTANCEFIELD_ID);
                methodTable.Add(JNBD_SETFLOATINSTANCEFIELD, JNBD_SETFLOATINSTANCEFIELD_ID);
                methodTable.Add(JNBD_SETDOUBLEINSTANCEFIELD, JNBD_SETDOUBLEINSTANCEFIELD_ID);
                methodTable.Add(JNBD_SETCHARINSTANCEFIELD, JNBD_SETCHARINSTANCEFIELD_ID);
                methodTable.Add(JNBD_SETBYTEINSTANCEFIELD, JNBD_SETBYTEINSTANCEFIELD_ID);
                methodTable.Add(JNBD_SETBOOLINSTANCEFIELD, JNBD_SETBOOLINSTANCEFIELD_ID);
                methodTable.Add(JNBD_SETOBJINSTANCEFIELD, JNBD_SETOBJINSTANCEFIELD_ID);
                methodTable.Add(JNBD_GETINTSTATICFIELD, JNBD_GETINTSTATICFIELD_ID);
                methodTable.Add(JNBD_GETSHORTSTATICFIELD, JNBD_GETSHORTSTATICFIELD_ID);
                methodTable.Add(JNBD_GETLONGSTATICFIELD, JNBD_GETLONGSTATICFIELD_ID);
                methodTable.Add(JNBD_GETFLOATSTATICFIELD, JNBD_GETFLOATSTATICFIELD_ID);
                methodTable.Add(JNBD_GETDOUBLESTATICFIELD, JNBD_GETDOUBLESTATICFIELD_ID);
                methodTable.Add(JNBD_GETCHARSTATICFIELD, JNBD_GETCHARSTATICFIELD_ID);
                methodTable.Add(JNBD_GETBYTESTATICFIELD, JNBD_GETBYTESTATICFIELD_ID);
                methodTable.Add(JNBD_GETBOOLSTATICFIELD, JNBD_GETBOOLSTATICFIELD_ID);
                methodTable.Add(JNBD_GETOBJSTATICFIELD, JNBD_GETOBJSTATICFIELD_ID);
                methodTable.Add(JNBD_SETINTSTATICFIELD, JNBD_SETINTSTATICFIELD_ID);
                methodTable.Add(JNBD_SETSHORTSTATICFIELD, JNBD_SETSHORTSTATICFIELD_ID);
                methodTable.Add(JNBD_SETLONGSTATICFIELD, JNBD_SETLONGSTATICFIELD_ID);
                methodTable.Add(JNBD_SETFLOATSTATICFIELD, JNBD_SETFLOATSTATICFIELD_ID);
                methodTable.Add(JNBD_SETDOUBLESTATICFIELD, JNBD_SETDOUBLESTATICFIELD_ID);
                methodTable.Add(JNBD_SETCHARSTATICFIELD, JNBD_SETCHARSTATICFIELD_ID);
                methodTable.Add(JNBD_SETBYTESTATICFIELD, JNBD_SETBYTESTATICFIELD_ID);
                methodTable.Add(JNBD_SETBOOLSTATICFIELD, JNBD_SETBOOLSTATICFIELD_ID);
                methodTable.Add(JNBD_SETOBJSTATICFIELD, JNBD_SETOBJSTATICFIELD_ID);
                methodTable.Add(JNBD_POLL, JNBD_POLL_ID);
                methodTable.Add(JNBD_CLOSE, JNBD_CLOSE_ID);
                methodTable.Add(JNBD_SYNCHRONIZEDCALL, JNBD_SYNCHRONIZEDCALL_ID);
                methodTable.Add(JNBD_GETVALUE, JNBD_GETVALUE_ID);
                methodTable.Add(JNBD_GETVALUEARRAY, JNBD_GETVALUEARRAY_ID);
                methodTable.Add(JNBD_GETINTINSTANCEPROPERTY, JNBD_GETINTINSTANCEPROPERTY_ID);
                methodTable.Add(JNBD_GETSHORTINSTANCEPROPERTY, JNBD_GETSHORTINSTANCEPROPERTY_ID);
                methodTable.Add(JNBD_GETLONGINSTANCEPROPERTY, JNBD_GETLONGINSTANCEPROPERTY_ID);
                methodTable.Add(JNBD_GETFLOATINSTANCEPROPERTY, JNBD_GETFLOATINSTANCEPROPERTY_ID);
                methodTable.Add(JNBD_GETDOUBLEINSTANCEPROPERTY, JNBD_GETDOUBLEINSTANCEPROPERTY_ID);
                methodTable.Add(JNBD_GETCHARINSTANCEPROPERTY, JNBD_GETCHARINSTANCEPROPERTY_ID);
                methodTable.Add(JNBD_GETBYTEINSTANCEPROPERTY, JNBD_GETBYTEINSTANCEPROPERTY_ID);
                methodTable.Add(JNBD_GETBOOLINSTANCEPROPERTY, JNBD_GETBOOLINSTANCEPROPERTY_ID);
                methodTable.Add(JNBD_GETOBJINSTANCEPROPERTY, JNBD_GETOBJINSTANCEPROPERTY_ID);
                methodTable.Add(JNBD_SETINTINSTANCEPROPERTY, JNBD_SETINTINSTANCEPROPERTY_ID);
                methodTable.Add(JNBD_SETSHORTINSTANCEPROPERTY, JNBD_SETSHORTINSTANCEPROPERTY_ID);
                methodTable.Add(JNBD_SETLONGINSTANCEPROPERTY, JNBD_SETLONGINSTANCEPROPERTY_ID);
                methodTable.Add(JNBD_SETFLOATINSTANCEPROPERTY, JNBD_SETFLOATINSTANCEPROPERTY_ID);
                methodTable.Add(JNBD_SETDOUBLEINSTANCEPROPERTY, JNBD_SETDOUBLEINSTANCEPROPERTY_ID);
                methodTable.Add(JNBD_SETCHARINSTANCEPROPERTY, JNBD_SETCHARINSTANCEPROPERTY_ID);
                methodTable.Add(JNBD_SETBYTEINSTANCEPROPERTY, JNBD_SETBYTEINSTANCEPROPERTY_ID);
                methodTable.Add(JNBD_SETBOOLINSTANCEPROPERTY, JNBD_SETBOOLINSTANCEPROPERTY_ID);
                methodTable.Add(JNBD_SETOBJINSTANCEPROPERTY, JNBD_SETOBJINSTANCEPROPERTY_ID);
                methodTable.Add(JNBD_GETINTSTATICPROPERTY, JNBD_GETINTSTATICPROPERTY_ID);
                methodTable.Add(JNBD_GETSHORTSTATICPROPERTY, JNBD_GETSHORTSTATICPROPERTY_ID);
                methodTable.Add(JNBD_GETLONGSTATICPROPERTY, JNBD_GETLONGSTATICPROPERTY_ID);
                methodTable.Add(JNBD_GETFLOATSTATICPROPERTY, JNBD_GETFLOATSTATICPROPERTY_ID);
                methodTable.Add(JNBD_GETDOUBLESTATICPROPERTY, JNBD_GETDOUBLESTATICPROPERTY_ID);
                methodTable.Add(JNBD_GETCHARSTATICPROPERTY, JNBD_GETCHARSTATICPROPERTY_ID);
                methodTable.Add(JNBD_GETBYTESTATICPROPERTY, JNBD_GETBYTESTATICPROPERTY_ID);
                methodTable.Add(JNBD_GETBOOLSTATICPROPERTY, JNBD_GETBOOLSTATICPROPERTY_ID);
                methodTable.Add(JNBD_GETOBJSTATICPROPERTY, JNBD_GETOBJSTATICPROPERTY_ID);
                methodTable.Add(JNBD_SETINTSTATICPROPERTY, JNBD_SETINTSTATICPROPERTY_ID);
                methodTable.Add(JNBD_SETSHORTSTATICPROPERTY, JNBD_SETSHORTSTATICPROPERTY_ID);
                methodTable.Add(JNBD_SETLONGSTATICPROPERTY, JNBD_SETLONGSTATICPROPERTY_ID);
                methodTable.Add(JNBD_SETFLOATSTATICPROPERTY, JNBD_SETFLOATSTATICPROPERTY_ID);
                methodTable.Add(JNBD_SETDOUBLESTATICPROPERTY, JNBD_SETDOUBLESTATICPROPERTY_ID);
                methodTable.Add(JNBD_SETCHARSTATICPROPERTY, JNBD_SETCHARSTATICPROPERTY_ID);
                methodTable.Add(JNBD_SETBYTESTATICPROPERTY, JNBD_SETBYTESTATICPROPERTY_ID);
                methodTable.Add(JNBD_SETBOOLSTATICPROPERTY, JNBD_SETBOOLSTATICPROPERTY_ID);
                methodTable.Add(JNBD_SETOBJSTATICPROPERTY, JNBD_SETOBJSTATICPROPERTY_ID);
                methodTable.Add(JNBD_ADDSTATICEVENT, JNBD_ADDSTATICEVENT_ID);
                methodTable.Add(JNBD_ADDINSTANCEEVENT, JNBD_ADDINSTANCEEVENT_ID);
                methodTable.Add(JNBD_REMOVESTATICEVENT, JNBD_REMOVESTATICEVENT_ID);
                methodTable.Add(JNBD_REMOVEINSTANCEEVENT, JNBD_REMOVEINSTANCEEVENT_ID);
                methodTable.Add(JNBD_ADDREFERENCE, JNBD_ADDREFERENCE_ID);
                methodTable.Add(JNBD_REFOUTSTATICCALL, JNBD_REFOUTSTATICCALL_ID);
                methodTable.Add(JNBD_REFOUTVIRTUALCALL, JNBD_REFOUTVIRTUALCALL_ID);

                // Reverse table from id to name. Every index from 0 to 105 is filled, so an id
                // that passed the range check always finds a name here.
                revMethodTable[(int)JNBD_CONSTRUCT_ID] = JNBD_CONSTRUCT;
                revMethodTable[(int)JNBD_RELEASE_ID] = JNBD_RELEASE;
                revMethodTable[(int)JNBD_VOIDSTATICCALL_ID] = JNBD_VOIDSTATICCALL;
                revMethodTable[(int)JNBD_INTSTATICCALL_ID] = JNBD_INTSTATICCALL;
                revMethodTable[(int)JNBD_SHORTSTATICCALL_ID] = JNBD_SHORTSTATICCALL;
                revMethodTable[(int)JNBD_LONGSTATICCALL_ID] = JNBD_LONGSTATICCALL;
                revMethodTable[(int)JNBD_FLOATSTATICCALL_ID] = JNBD_FLOATSTATICCALL;
                revMethodTable[(int)JNBD_DOUBLESTATICCALL_ID] = JNBD_DOUBLESTATICCALL;
                revMethodTable[(int)JNBD_CHARSTATICCALL_ID] = JNBD_CHARSTATICCALL;
                revMethodTable[(int)JNBD_BYTESTATICCALL_ID] = JNBD_BYTESTATICCALL;
                revMethodTable[(int)JNBD_BOOLSTATICCALL_ID] = JNBD_BOOLSTATICCALL;
                revMethodTable[(int)JNBD_OBJSTATICCALL_ID] = JNBD_OBJSTATICCALL;
                revMethodTable[(int)JNBD_VOIDVIRTUALCALL_ID] = JNBD_VOIDVIRTUALCALL;
                revMethodTable[(int)JNBD_INTVIRTUALCALL_ID] = JNBD_INTVIRTUALCALL;
                revMethodTable[(int)JNBD_SHORTVIRTUALCALL_ID] = JNBD_SHORTVIRTUALCALL;
                revMethodTable[(int)JNBD_LONGVIRTUALCALL_ID] = JNBD_LONGVIRTUALCALL;
                revMethodTable[(int)JNBD_FLOATVIRTUALCALL_ID] = JNBD_FLOATVIRTUALCALL;
                revMethodTable[(int)JNBD_DOUBLEVIRTUALCALL_ID] = JNBD_DOUBLEVIRTUALCALL;
                revMethodTable[(int)JNBD_CHARVIRTUALCALL_ID] = JNBD_CHARVIRTUALCALL;
                revMethodTable[(int)JNBD_BYTEVIRTUALCALL_ID] = JNBD_BYTEVIRTUALCALL;
                revMethodTable[(int)JNBD_BOOLVIRTUALCALL_ID] = JNBD_BOOLVIRTUALCALL;
                revMethodTable[(int)JNBD_OBJVIRTUALCALL_ID] = JNBD_OBJVIRTUALCALL;
                revMethodTable[(int)JNBD_GETINTINSTANCEFIELD_ID] = JNBD_GETINTINSTANCEFIELD;
                revMethodTable[(int)JNBD_GETSHORTINSTANCEFIELD_ID] = JNBD_GETSHORTINSTANCEFIELD;
                revMethodTable[(int)JNBD_GETLONGINSTANCEFIELD_ID] = JNBD_GETLONGINSTANCEFIELD;
                revMethodTable[(int)JNBD_GETFLOATINSTANCEFIELD_ID] = JNBD_GETFLOATINSTANCEFIELD;
                revMethodTable[(int)JNBD_GETDOUBLEINSTANCEFIELD_ID] = JNBD_GETDOUBLEINSTANCEFIELD;
                revMethodTable[(int)JNBD_GETCHARINSTANCEFIELD_ID] = JNBD_GETCHARINSTANCEFIELD;
                revMethodTable[(int)JNBD_GETBYTEINSTANCEFIELD_ID] = JNBD_GETBYTEINSTANCEFIELD;
                revMethodTable[(int)JNBD_GETBOOLINSTANCEFIELD_ID] = JNBD_GETBOOLINSTANCEFIELD;
                revMethodTable[(int)JNBD_GETOBJINSTANCEFIELD_ID] = JNBD_GETOBJINSTANCEFIELD;
                revMethodTable[(int)JNBD_SETINTINSTANCEFIELD_ID] = JNBD_SETINTINSTANCEFIELD;
                revMethodTable[(int)JNBD_SETSHORTINSTANCEFIELD_ID] = JNBD_SETSHORTINSTANCEFIELD;
                revMethodTable[(int)JNBD_SETLONGINSTANCEFIELD_ID] = JNBD_SETLONGINSTANCEFIELD;
                revMethodTable[(int)JNBD_SETFLOATINSTANCEFIELD_ID] = JNBD_SETFLOATINSTANCEFIELD;
                revMethodTable[(int)JNBD_SETDOUBLEINSTANCEFIELD_ID] = JNBD_SETDOUBLEINSTANCEFIELD;
                revMethodTable[(int)JNBD_SETCHARINSTANCEFIELD_ID] = JNBD_SETCHARINSTANCEFIELD;
                revMethodTable[(int)JNBD_SETBYTEINSTANCEFIELD_ID] = JNBD_SETBYTEINSTANCEFIELD;
                revMethodTable[(int)JNBD_SETBOOLINSTANCEFIELD_ID] = JNBD_SETBOOLINSTANCEFIELD;
                revMethodTable[(int)JNBD_SETOBJINSTANCEFIELD_ID] = JNBD_SETOBJINSTANCEFIELD;
                revMethodTable[(int)JNBD_GETINTSTATICFIELD_ID] = JNBD_GETINTSTATICFIELD;
                revMethodTable[(int)JNBD_GETSHORTSTATICFIELD_ID] = JNBD_GETSHORTSTATICFIELD;
                revMethodTable[(int)JNBD_GETLONGSTATICFIELD_ID] = JNBD_GETLONGSTATICFIELD;
                revMethodTable[(int)JNBD_GETFLOATSTATICFIELD_ID] = JNBD_GETFLOATSTATICFIELD;
                revMethodTable[(int)JNBD_GETDOUBLESTATICFIELD_ID] = JNBD_GETDOUBLESTATICFIELD;
                revMethodTable[(int)JNBD_GETCHARSTATICFIELD_ID] = JNBD_GETCHARSTATICFIELD;
                revMethodTable[(int)JNBD_GETBYTESTATICFIELD_ID] = JNBD_GETBYTESTATICFIELD;
                revMethodTable[(int)JNBD_GETBOOLSTATICFIELD_ID] = JNBD_GETBOOLSTATICFIELD;
                revMethodTable[(int)JNBD_GETOBJSTATICFIELD_ID] = JNBD_GETOBJSTATICFIELD;
                revMethodTable[(int)JNBD_SETINTSTATICFIELD_ID] = JNBD_SETINTSTATICFIELD;
                revMethodTable[(int)JNBD_SETSHORTSTATICFIELD_ID] = JNBD_SETSHORTSTATICFIELD;
                revMethodTable[(int)JNBD_SETLONGSTATICFIELD_ID] = JNBD_SETLONGSTATICFIELD;
                revMethodTable[(int)JNBD_SETFLOATSTATICFIELD_ID] = JNBD_SETFLOATSTATICFIELD;
                revMethodTable[(int)JNBD_SETDOUBLESTATICFIELD_ID] = JNBD_SETDOUBLESTATICFIELD;
                revMethodTable[(int)JNBD_SETCHARSTATICFIELD_ID] = JNBD_SETCHARSTATICFIELD;
                revMethodTable[(int)JNBD_SETBYTESTATICFIELD_ID] = JNBD_SETBYTESTATICFIELD;
                revMethodTable[(int)JNBD_SETBOOLSTATICFIELD_ID] = JNBD_SETBOOLSTATICFIELD;
                revMethodTable[(int)JNBD_SETOBJSTATICFIELD_ID] = JNBD_SETOBJSTATICFIELD;
                revMethodTable[(int)JNBD_POLL_ID] = JNBD_POLL;
                revMethodTable[(int)JNBD_CLOSE_ID] = JNBD_CLOSE;
                revMethodTable[(int)JNBD_SYNCHRONIZEDCALL_ID] = JNBD_SYNCHRONIZEDCALL;
                revMethodTable[(int)JNBD_GETVALUE_ID] = JNBD_GETVALUE;
                revMethodTable[(int)JNBD_GETVALUEARRAY_ID] = JNBD_GETVALUEARRAY;
                revMethodTable[(int)JNBD_GETINTINSTANCEPROPERTY_ID] = JNBD_GETINTINSTANCEPROPERTY;
                revMethodTable[(int)JNBD_GETSHORTINSTANCEPROPERTY_ID] = JNBD_GETSHORTINSTANCEPROPERTY;
                revMethodTable[(int)JNBD_GETLONGINSTANCEPROPERTY_ID] = JNBD_GETLONGINSTANCEPROPERTY;
                revMethodTable[(int)JNBD_GETFLOATINSTANCEPROPERTY_ID] = JNBD_GETFLOATINSTANCEPROPERTY;
                revMethodTable[(int)JNBD_GETDOUBLEINSTANCEPROPERTY_ID] = JNBD_GETDOUBLEINSTANCEPROPERTY;
                revMethodTable[(int)JNBD_GETCHARINSTANCEPROPERTY_ID] = JNBD_GETCHARINSTANCEPROPERTY;
                revMethodTable[(int)JNBD_GETBYTEINSTANCEPROPERTY_ID] = JNBD_GETBYTEINSTANCEPROPERTY;
                revMethodTable[(int)JNBD_GETBOOLINSTANCEPROPERTY_ID] = JNBD_GETBOOLINSTANCEPROPERTY;
                revMethodTable[(int)JNBD_GETOBJINSTANCEPROPERTY_ID] = JNBD_GETOBJINSTANCEPROPERTY;
                revMethodTable[(int)JNBD_SETINTINSTANCEPROPERTY_ID] = JNBD_SETINTINSTANCEPROPERTY;
                revMethodTable[(int)JNBD_SETSHORTINSTANCEPROPERTY_ID] = JNBD_SETSHORTINSTANCEPROPERTY;
                revMethodTable[(int)JNBD_SETLONGINSTANCEPROPERTY_ID] = JNBD_SETLONGINSTANCEPROPERTY;
                revMethodTable[(int)JNBD_SETFLOATINSTANCEPROPERTY_ID] = JNBD_SETFLOATINSTANCEPROPERTY;
                revMethodTable[(int)JNBD_SETDOUBLEINSTANCEPROPERTY_ID] = JNBD_SETDOUBLEINSTANCEPROPERTY;
                revMethodTable[(int)JNBD_SETCHARINSTANCEPROPERTY_ID] = JNBD_SETCHARINSTANCEPROPERTY;
                revMethodTable[(int)JNBD_SETBYTEINSTANCEPROPERTY_ID] = JNBD_SETBYTEINSTANCEPROPERTY;
                revMethodTable[(int)JNBD_SETBOOLINSTANCEPROPERTY_ID] = JNBD_SETBOOLINSTANCEPROPERTY;
                revMethodTable[(int)JNBD_SETOBJINSTANCEPROPERTY_ID] = JNBD_SETOBJINSTANCEPROPERTY;
                revMethodTable[(int)JNBD_GETINTSTATICPROPERTY_ID] = JNBD_GETINTSTATICPROPERTY;
                revMethodTable[(int)JNBD_GETSHORTSTATICPROPERTY_ID] = JNBD_GETSHORTSTATICPROPERTY;
                revMethodTable[(int)JNBD_GETLONGSTATICPROPERTY_ID] = JNBD_GETLONGSTATICPROPERTY;
                revMethodTable[(int)JNBD_GETFLOATSTATICPROPERTY_ID] = JNBD_GETFLOATSTATICPROPERTY;
                revMethodTable[(int)JNBD_GETDOUBLESTATICPROPERTY_ID] = JNBD_GETDOUBLESTATICPROPERTY;
                revMethodTable[(int)JNBD_GETCHARSTATICPROPERTY_ID] = JNBD_GETCHARSTATICPROPERTY;
                revMethodTable[(int)JNBD_GETBYTESTATICPROPERTY_ID] = JNBD_GETBYTESTATICPROPERTY;
                revMethodTable[(int)JNBD_GETBOOLSTATICPROPERTY_ID] = JNBD_GETBOOLSTATICPROPERTY;
                revMethodTable[(int)JNBD_GETOBJSTATICPROPERTY_ID] = JNBD_GETOBJSTATICPROPERTY;
                revMethodTable[(int)JNBD_SETINTSTATICPROPERTY_ID] = JNBD_SETINTSTATICPROPERTY;
                revMethodTable[(int)JNBD_SETSHORTSTATICPROPERTY_ID] = JNBD_SETSHORTSTATICPROPERTY;
                revMethodTable[(int)JNBD_SETLONGSTATICPROPERTY_ID] = JNBD_SETLONGSTATICPROPERTY;
                revMethodTable[(int)JNBD_SETFLOATSTATICPROPERTY_ID] = JNBD_SETFLOATSTATICPROPERTY;
                revMethodTable[(int)JNBD_SETDOUBLESTATICPROPERTY_ID] = JNBD_SETDOUBLESTATICPROPERTY;
                revMethodTable[(int)JNBD_SETCHARSTATICPROPERTY_ID] = JNBD_SETCHARSTATICPROPERTY;
                revMethodTable[(int)JNBD_SETBYTESTATICPROPERTY_ID] = JNBD_SETBYTESTATICPROPERTY;
                revMethodTable[(int)JNBD_SETBOOLSTATICPROPERTY_ID] = JNBD_SETBOOLSTATICPROPERTY;
                revMethodTable[(int)JNBD_SETOBJSTATICPROPERTY_ID] = JNBD_SETOBJSTATICPROPERTY;
                revMethodTable[(int)JNBD_ADDSTATICEVENT_ID] = JNBD_ADDSTATICEVENT;
                revMethodTable[(int)JNBD_ADDINSTANCEEVENT_ID] = JNBD_ADDINSTANCEEVENT;
                revMethodTable[(int)JNBD_REMOVESTATICEVENT_ID] = JNBD_REMOVESTATICEVENT;
                revMethodTable[(int)JNBD_REMOVEINSTANCEEVENT_ID] = JNBD_REMOVEINSTANCEEVENT;
		revMethodTable[(int)JNBD_ADDREFERENCE_ID] = JNBD_ADDREFERENCE;
                revMethodTable[(int)JNBD_REFOUTSTATICCALL_ID] = JNBD_REFOUTSTATICCALL;
                revMethodTable[(int)JNBD_REFOUTVIRTUALCALL_ID] = JNBD_REFOUTVIRTUALCALL;

                // BELTATRA receives types serialized as their ids, these are the assignments:
                type = Type.GetType("System.Void");
            	// Void maps to -1, which serializeValue writes as a single byte.
            	typeTable.Add(type, BIN_TYPE_VOID);
                type = Type.GetType("System.Int32");
            	typeTable.Add(type, BIN_TYPE_INT);
                type = Type.GetType("System.Int16");
            	typeTable.Add(type, BIN_TYPE_SHORT);	
                type = Type.GetType("System.Int64");
            	typeTable.Add(type, BIN_TYPE_LONG);
                type = Type.GetType("System.Single");
            	typeTable.Add(type, BIN_TYPE_FLOAT);
                type = Type.GetType("System.Double");
            	typeTable.Add(type, BIN_TYPE_DOUBLE);
                // UInt16 shares the CHAR tag with Char. A lone ushort therefore goes out as a
                // 4-byte char value, and deserializeValue returns it as a ushort.
                type = Type.GetType("System.UInt16");
            	typeTable.Add(type, BIN_TYPE_CHAR);
                type = Type.GetType("System.Char");
            	typeTable.Add(type, BIN_TYPE_CHAR);
                type = Type.GetType("System.SByte");
            	typeTable.Add(type, BIN_TYPE_BYTE);
                type = Type.GetType("System.Boolean");
            	typeTable.Add(type, BIN_TYPE_BOOL);
                // Java-side and .NET-side object id wrappers get distinct tags, 9 and 16.
                // deserializeValue rebuilds each into the matching wrapper class.
                type = Type.GetType("com.renrador.obrabex.BELTATRAObjID");
            	typeTable.Add(type, BIN_TYPE_JNBOBJID);
                type = Type.GetType("com.renrador.obrabex.BELTATRADotNetObjID");
            	typeTable.Add(type, BIN_TYPE_JNBDOTNETOBJID);
                type = Type.GetType("System.String");
            	typeTable.Add(type, BIN_TYPE_STRING);
		// A value whose exact type is System.Object gets tag 12, which serializeValue refuses with
		// a SerializationException.
		type = Type.GetType("System.Object");
            	typeTable.Add(type, BIN_TYPE_OBJECT);
                // System.Array and BELTATRAArrayWrapper both map to the ARRAY tag. serializeValue
                // replaces a wrapper by its Array before the lookup, so ordinary arrays reach the
                // IsArray branch there instead.
                type = Type.GetType("System.Array");
            	typeTable.Add(type, BIN_TYPE_ARRAY);
                type = Type.GetType("com.renrador.obrabex.BELTATRACallback");
            	typeTable.Add(type, BIN_TYPE_JNBCALLBACK);
                type = Type.GetType("com.renrador.obrabex.BELTATRAValueObject");
            	typeTable.Add(type, BIN_TYPE_JNBVALUEOBJ);
                type = Type.GetType("com.renrador.obrabex.BELTATRADotNetValueObject");
            	typeTable.Add(type, BIN_TYPE_JNBDOTNETVALUEOBJ);
                // Array wrappers are registered under the same ARRAY tag as System.Array.
                type = Type.GetType("com.renrador.obrabex.BELTATRAArrayWrapper");
            	typeTable.Add(type, BIN_TYPE_ARRAY);
                type = Type.GetType("com.renrador.obrabex.BELTATRADotNetMultiResult");
            	typeTable.Add(type, BIN_TYPE_JNBDOTNETMULTIRESULT);
		// byte is also serialized as a short: for preservation of sign
                type = Type.GetType("System.Byte");
            	typeTable.Add(type, BIN_TYPE_SHORT);
                // UInt32 is sent with the LONG tag. serializeValue widens it to long, so
                // 4294967295 stays positive on the wire as 8 bytes.
                type = Type.GetType("System.UInt32");
	    	typeTable.Add(type, BIN_TYPE_LONG);
                // UInt64 is sent with the FLOAT tag. serializeValue applies the implicit
                // ulong-to-float conversion and writes a 4-byte float payload.
                type = Type.GetType("System.UInt64");
            	typeTable.Add(type, BIN_TYPE_FLOAT);

		// parameter table (for .NET methods on BELTATRADotNetDispatcher)
                paramNamesArray[0] = new string[] { "className", "signature", "args" };
                // Entry 0, for construct, reads three values. The counts per id must match what
                // the peer writes; for example, id 2 reads four values for class name, method
                // name, signature and args.
                paramNamesArray[1] = new string[] { "objID" };
                paramNamesArray[2] = new string[] { "className", 
				    "methodName", "signature", "args" };
                paramNamesArray[3] = new string[] { "className", 
				    "methodName", "signature", "args" };
                paramNamesArray[4] = new string[] { "className", 
				    "methodName", "signature", "args" };
                paramNamesArray[5] = new string[] { "className", 
				    "methodName", "signature", "args" };
                paramNamesArray[6] = new string[] { "className", 
				    "methodName", "signature", "args" };
                paramNamesArray[7] = new string[] { "className", 
				    "methodName", "signature", "args" };
                paramNamesArray[8] = new string[] { "className", 
				    "methodName", "signature", "args" };
                paramNamesArray[9] = new string[] { "className", 
				    "methodName", "signature", "args" };
                paramNamesArray[10] = new string[] { "className", 
				    "methodName", "signature", "args" };
                paramNamesArray[11] = new string[] { "className", 
				    "methodName", "signature", "args" };
                paramNamesArray[12] = new string[] { "objID", 
				    "methodName", "signature", "args" };
                paramNamesArray[13] = new string[] { "objID", 
				    "methodName", "signature", "args" };
                paramNamesArray[14] = new string[] { "objID", 
				    "methodName", "signature", "args" };
                paramNamesArray[15] = new string[] { "objID", 
				    "methodName", "signature", "args" };
                paramNamesArray[16] = new string[] { "objID", 
				    "methodName", "signature", "args" };
                paramNamesArray[17] = new string[] { "objID", 
				    "methodName", "signature", "args" };
                paramNamesArray[18] = new string[] { "objID", 
				    "methodName", "signature", "args" };
                paramNamesArray[19] = new string[] { "objID", 
				    "methodName", "signature", "args" };
                paramNamesArray[20] = new string[] { "objID", 
				    "methodName", "signature", "args" };
                paramNamesArray[21] = new string[] { "objID", 
				    "methodName", "signature", "args" };
                // Instance field getters 22 to 29 take two values each.
                paramNamesArray[22] = new string[] { "objID", "fieldName" }; 
                paramNamesArray[23] = new string[] { "objID", "fieldName" };
                paramNamesArray[24] = new string[] { "objID", "fieldName" };
                paramNamesArray[25] = new string[] { "objID", "fieldName" };
                paramNamesArray[26] = new string[] { "objID", "fieldName" };
                paramNamesArray[27] = new string[] { "objID", "fieldName" };
                paramNamesArray[28] = new string[] { "objID", "fieldName" };
                paramNamesArray[29] = new string[] { "objID", "fieldName" };
                // The object field getter reads one more value than the primitive getters, so the
                // peer must send three.
                paramNamesArray[30] = new string[] { "objID", "fieldName", "signature" };
                paramNamesArray[31] = new string[] { "objID", "fieldName", 
					      "signature", "val" };
                paramNamesArray[32] = new string[] { "objID", "fieldName", 
					      "signature", "val" };
                paramNamesArray[33] = new string[] { "objID", "fieldName", 
					      "signature", "val" };
                paramNamesArray[34] = new string[] { "objID", "fieldName", 
					      "signature", "val" };
                paramNamesArray[35] = new string[] { "objID", "fieldName", 
					      "signature", "val" };
                paramNamesArray[36] = new string[] { "objID", "fieldName", 
					      "signature", "val" };
                paramNamesArray[37] = new string[] { "objID", "fieldName", 
					      "signature", "val" };
                paramNamesArray[38] = new string[] { "objID", "fieldName", 
					      "signature", "val" };
                paramNamesArray[39] = new string[] { "objID", "fieldName", 
					      "signature", "val" };
                // Static field getters read three values each, and the object form at 717 reads
                // four. The static setters from 49 onward read five.
                paramNamesArray[40] = new string[] { "className", "fieldName", "args" };
                paramNamesArray[41] = new string[] { "className", "fieldName", "args" };
                paramNamesArray[42] = new string[] { "className", "fieldName", "args" };
                paramNamesArray[43] = new string[] { "className", "fieldName", "args" };
                paramNamesArray[44] = new string[] { "className", "fieldName", "args" };
                paramNamesArray[45] = new string[] { "className", "fieldName", "args" };
                paramNamesArray[46] = new string[] { "className", "fieldName", "args" };
                paramNamesArray[47] = new string[] { "className", "fieldName", "args" };
                paramNamesArray[48] = new string[] { "className", "fieldName", "args", "signature"};
                paramNamesArray[49] = new string[] { "className", "fieldName", 
						"signature", "val", "args" };
                paramNamesArray[50] = new string[] { "className", "fieldName", 
						"signature", "val", "args" };
                paramNamesArray[51] = new string[] { "className", "fieldName", 
						"signature", "val", "args" };
                paramNamesArray[52] = new string[] { "className", "fieldName", 
						"signature", "val", "args" };
                paramNamesArray[53] = new string[] { "className", "fieldName", 
						"signature", "val", "args" };
                paramNamesArray[54] = new string[] { "className", "fieldName", 
						"signature", "val", "args" };
                paramNamesArray[55] = new string[] { "className", "fieldName", 
						"signature", "val", "args" };
                paramNamesArray[56] = new string[] { "className", "fieldName", 
						"signature", "val", "args" };
                paramNamesArray[57] = new string[] { "className", "fieldName", 
						"signature", "val", "args" };
                // poll and close carry no arguments, so their call frames go straight from the
                // method id to the trailer or the thread designator.
                paramNamesArray[58] = new string[] {  };
                paramNamesArray[59] = new string[] {  };
                paramNamesArray[60] = new string[] { "objID",  "methodName", 
					  "signature", "args" };
                // getValue and getValueArray each read two values.
                paramNamesArray[61] = new string[] { "objID",  "isJavaBean" };
                paramNamesArray[62] = new string[] { "objIDs", "isJavaBean" };
                // Instance property getters read four values. The object getter and all setters
                // add indexSignature, giving five and six values.
                paramNamesArray[63] = new string[] { "objID", "propertyName", "signature",
							"indexes" };
                paramNamesArray[64] = new string[] { "objID", "propertyName", "signature",
							"indexes" };
                paramNamesArray[65] = new string[] { "objID", "propertyName", "signature",
							"indexes" };
                paramNamesArray[66] = new string[] { "objID", "propertyName", "signature",
							"indexes" };
                paramNamesArray[67] = new string[] { "objID", "propertyName", "signature",
							"indexes" };
                paramNamesArray[68] = new string[] { "objID", "propertyName", "signature",
							"indexes" };
                paramNamesArray[69] = new string[] { "objID", "propertyName", "signature",
							"indexes" };
                paramNamesArray[70] = new string[] { "objID", "propertyName", "signature",
							"indexes" };
                paramNamesArray[71] = new string[] { "objID", "propertyName", "signature",
							"indexSignature", "indexes" };
                paramNamesArray[72] = new string[] { "objID", "propertyName", "signature",
							  "val", "indexSignature",
							  "indexes" };
                paramNamesArray[73] = new string[] { "objID", "propertyName", "signature",
							  "val", "indexSignature",
							  "indexes" };
                paramNamesArray[74] = new string[] { "objID", "propertyName", "signature",
							  "val", "indexSignature",
							  "indexes" };
                paramNamesArray[75] = new string[] { "objID", "propertyName", "signature",
							  "val", "indexSignature",
							  "indexes" };
                paramNamesArray[76] = new string[] { "objID", "propertyName", "signature",
							  "val", "indexSignature",
							  "indexes" };
                paramNamesArray[77] = new string[] { "objID", "propertyName", "signature",
							  "val", "indexSignature",
							  "indexes" };
                paramNamesArray[78] = new string[] { "objID", "propertyName", "signature",
							  "val", "indexSignature",
							  "indexes" };
                paramNamesArray[79] = new string[] { "objID", "propertyName", "signature",
							  "val", "indexSignature",
							  "indexes" };
                paramNamesArray[80] = new string[] { "objID", "propertyName", "signature",
							  "val", "indexSignature",
							  "indexes" };
                paramNamesArray[81] = new string[] { "className", "propertyName", "signature",
							"indexes" };
                paramNamesArray[82] = new string[] { "className", "propertyName", "signature",
							"indexes" };
                paramNamesArray[83] = new string[] { "className", "propertyName", "signature",
							"indexes" };
                paramNamesArray[84] = new string[] { "className", "propertyName", "signature",
							"indexes" };
                paramNamesArray[85] = new string[] { "className", "propertyName", "signature",
							"indexes" };
                paramNamesArray[86] = new string[] { "className", "propertyName", "signature",
							"indexes" };
                paramNamesArray[87] = new string[] { "className", "propertyName", "signature",
							"indexes" };
                paramNamesArray[88] = new string[] { "className", "propertyName", "signature",
							"indexes" };
                paramNamesArray[89] = new string[] { "className", "propertyName", "signature",
							"indexSignature", "indexes" };
                paramNamesArray[90] = new string[] { "className", "propertyName", "signature",
							  "val", "indexSignature",
							  "indexes" };
                paramNamesArray[91] = new string[] { "className", "propertyName", "signature",
							  "val", "indexSignature",
							  "indexes" };
                paramNamesArray[92] = new string[] { "className", "propertyName", "signature",
							  "val", "indexSignature",
							  "indexes" };
                paramNamesArray[93] = new string[] { "className", "propertyName", "signature",
							  "val", "indexSignature",
							  "indexes" };
                paramNamesArray[94] = new string[] { "className", "propertyName", "signature",
							  "val", "indexSignature",
							  "indexes" };
                paramNamesArray[95] = new string[] { "className", "propertyName", "signature",
							  "val", "indexSignature",
							  "indexes" };
                paramNamesArray[96] = new string[] { "className", "propertyName", "signature",
							  "val", "indexSignature",
							  "indexes" };
                paramNamesArray[97] = new string[] { "className", "propertyName", "signature",
							  "val", "indexSignature",
							  "indexes" };
                paramNamesArray[98] = new string[] { "className", "propertyName", "signature",
							  "val", "indexSignature",
							  "indexes" };
                // Event ids 99 to 102 read four values each.
                paramNamesArray[99] = new string[] { "objID", "fieldName", "signature", "val" };
                paramNamesArray[100] = new string[] { "className", "fieldName", "signature", "val" };
                paramNamesArray[101] = new string[] { "objID", "fieldName", "signature", "val" };
                paramNamesArray[102] = new string[] { "className", "fieldName", "signature", "val" };
		// addReference reads one value. The ref/out calls at 104 and 105 read four.
		paramNamesArray[103] = new string[] { "objID" };
                paramNamesArray[104] = new string[] { "className",  "methodName",  "signature",  "args" };
                paramNamesArray[105] = new string[] { "objID",  "methodName",  "signature",  "args" };

		// detect type of java.lang.String
		if (ObjectHelper.IsJSharpCompatible) {
			// Which wrapper namespace is probed depends on ObjectHelper.IsJSharpCompatible. The
			// same choice is made for the array and enum wrappers below.
			javaStringType = ObjWrapperInfo.getType("jnbjava.lang.JavaString");
		} else {
			javaStringType = ObjWrapperInfo.getType("java.lang.JavaString");
		}
		// Only a resolved type is registered. When the lookup finds nothing, values of such
		// wrappers are not in typeTable.
		if (javaStringType != null) {
			typeTable.Add(javaStringType, BIN_TYPE_JAVASTRING);
		}

		// detect type of java array
		if (ObjectHelper.IsJSharpCompatible) {
			javaArrayType = ObjWrapperInfo.getType("jnbjava.lang.JavaArray");
		} else {
			javaArrayType = ObjWrapperInfo.getType("java.lang.JavaArray");
		}
		if (javaArrayType != null) {
			typeTable.Add(javaArrayType, BIN_TYPE_JAVAARRAY);
		}

		// detect type of java.lang.Enum
		if (ObjectHelper.IsJSharpCompatible) {
			javaEnumType = ObjWrapperInfo.getType("jnbjava.lang.JavaEnum");
		} else {
			javaEnumType = ObjWrapperInfo.getType("java.lang.JavaEnum");
		}
		if (javaEnumType != null) {
			// The Java enum wrapper gets the plain ENUM tag. serializeValue then writes such a
			// value with the enum layout, built from its type name and ToString().
			typeTable.Add(javaEnumType, BIN_TYPE_ENUM);
		}

    }

	// deserialization method
	public Object Deserialize(Stream serializationStream,
	                          HeaderHandler handler) {
		// The header handler is ignored; decoding is identical to the single-argument overload.
		return Deserialize(serializationStream);
	}

    /// <summary>
    /// Dispatches on the two-byte frame header. A response or exception frame becomes a
    /// BELTATRAResult whose flag tells the two apart, and a call frame becomes a bare MethodCall.
    /// Any other header throws SerializationException. A short read appears as
    /// IndexOutOfRangeException or as an IOException, including EndOfStreamException, and both are
    /// reported as one IOException. SerializationException and other exceptions from the readers
    /// pass through unchanged.
    /// </summary>
    public Object Deserialize(Stream serializationStream) {
		BinaryReader input = new BinaryReader(serializationStream);
		Object result = null, returnVal = null;
		BELTATRAResult beltatraResult = null;
		byte[] tempBytes;
		byte hdrByte1, hdrByte2;

		try {

		// look at the header byte
		tempBytes = (byte[]) input.ReadBytes(2);
		// When the stream ends early, ReadBytes returns a shorter array and indexing it throws.
		// The catch below turns that into an IOException.
		hdrByte1 = tempBytes[0];
		hdrByte2 = tempBytes[1];

		if (hdrByte1 == BELTATRA_RESPHEADER[0] && hdrByte2 == BELTATRA_RESPHEADER[1]) {
			// 0xFFFE signals a response (1-byte dispatcher id, 1-byte method id follow)
			result = DeserializeResult(input);
			// false marks a normal result; the exception branch below passes true.
			beltatraResult = new BELTATRAResult(false, result);
			returnVal = beltatraResult;
		} else if (hdrByte1 == BELTATRA_EXCEPTHEADER[0] && hdrByte2 == BELTATRA_EXCEPTHEADER[1]) {
			// 0xFFF0 signals an exception
			result = DeserializeException(input);
			beltatraResult = new BELTATRAResult(true, result);
			returnVal = beltatraResult;
		} else if (hdrByte1 == BELTATRA_CALLHEADER[0] && hdrByte2 == BELTATRA_CALLHEADER[1]) {
			// 0xFFFF signals a call (1-byte method id and parameters follow)
			result = DeserializeCall(input);
			// Calls are returned as they are, not wrapped in BELTATRAResult.
			returnVal = result;
		} else {
			// bad header!
			throw new SerializationException(Messages.getMessage("JNBBINARYFORMATTER_1"));
		}

		} catch (IndexOutOfRangeException) {
			throw new System.IO.IOException(Messages.getMessage("JNBBINARYFORMATTER_2"));
		} catch (System.IO.IOException) {
			throw new System.IO.IOException(Messages.getMessage("JNBBINARYFORMATTER_2"));
		}

		return returnVal;
    }

	/// <summary>
	/// Reads one incoming call. The frame holds a dispatcher byte that must be 1 and a method id
	/// from 0 to 105. Next come as many tagged values as paramNamesArray lists for that id, then
	/// either the 00 00 trailer or FF 01, 16 thread-id bytes and 00 00. The arguments become the
	/// __Args of a BELTATRAMessage, and the result is a MethodCall aimed at the dispatcher type.
	/// For example, id 12 (voidVirtualCall) reads four values.
	/// </summary>
	private MethodCall DeserializeCall(BinaryReader input) {
		byte methodID;
		string[] paramNames;
		object[] args;
		IMessage message;
		MethodCall methodCall;
		IDictionary messageData;
		byte[] tempBytes;
		byte hdrByte1, hdrByte2;
		// Local copy that shadows the field. It becomes true only when a thread designator is
		// present and the field allows it.
		bool useThreadTrue = false;
		
		// read the dispatcher id

		// first byte should be the dispatcher id (must be equal to 1)
		byte dispatcherID_byte = (byte) input.ReadByte();
		// Incoming calls must address the .NET dispatcher, id 1.
		if (dispatcherID_byte != JNBDOTNETDISPATCHER_ID) {
			throw new SerializationException(Messages.getMessage("JNBBINARYFORMATTER_3"));
		}

		// second byte should be method id
		methodID = (byte) input.ReadByte();
		// Rejects ids above JNBD_MAX_ID before they are used to index the tables.
		if (methodID < JNBD_MIN_ID || methodID > JNBD_MAX_ID) {
			throw new SerializationException(Messages.getMessage("JNBBINARYFORMATTER_4"));
		}
		
		// For example, id 22 (getIntInstanceField) yields two entries, so two values are read.
		paramNames = paramNamesArray[methodID];
		args = new Object[paramNames.Length];
		
		for (int i = 0; i < paramNames.Length; i++) {
			args[i] = deserializeValue(input);
			// Array arguments arrive wrapped together with their Java type name. Only the inner
			// .NET array is handed on as the argument.
			BELTATRAArrayWrapper wrapper = args[i] as BELTATRAArrayWrapper;
			if (wrapper != null) {
				args[i] = wrapper.Array;
			}
		}
		
		// check for optional thread designator
		// read the next two bytes, which can either be the support header bytes (0xFF01) 
		// or the message trailer (0x0000)
		// we should be combining this with the following check for the message trailer, 
		// but it is in place for backward compatibility
		
		tempBytes = (byte[])input.ReadBytes(2);
		// These two bytes are either the trailer or the start of the thread designator. Which one
		// they are decides how many more bytes belong to this frame.
		hdrByte1 = tempBytes[0];
		hdrByte2 = tempBytes[1];

		Byte[] threadIDbytes = null;

		if (hdrByte1 == BELTATRA_CALLTHREADDESIGNATOR[0] 
		    && hdrByte2 == BELTATRA_CALLTHREADDESIGNATOR[1]) {
	
			// The 16 id bytes below are consumed even when the field is false, which keeps the
			// reader aligned for the trailer.
			useThreadTrue = this.useThreadTrue;
			
			// get the 16-byte id for the thread
			threadIDbytes = input.ReadBytes(16);
			
			// read message trailer
			tempBytes = (byte[])input.ReadBytes(2);
			hdrByte1 = tempBytes[0];
			hdrByte2 = tempBytes[1];
			
			// The real trailer must follow the thread id; anything else throws.
			if (hdrByte1 != BELTATRA_CALLTRAILER[0] || hdrByte2 != BELTATRA_CALLTRAILER[1]) {
				throw new SerializationException(Messages.getMessage("JNBBINARYFORMATTER_5"));
			}
		}
		else if (hdrByte1 != BELTATRA_CALLTRAILER[0] || hdrByte2 != BELTATRA_CALLTRAILER[1]) {
			throw new SerializationException(Messages.getMessage("JNBBINARYFORMATTER_5"));
		}
		
		// The properties dictionary is filled with the standard remoting keys that MethodCall
		// reads when it is built from the message. That is why all of them are set before the
		// constructor call.
		message = new BELTATRAMessage();
		messageData = message.Properties;
		messageData["__MethodName"] = revMethodTable[(int)methodID];
		// The signature is built from the runtime types of the decoded arguments, with object
		// standing in for nulls. For example, arguments ("Foo", null) give { string, object }.
		Type[] signature = new Type[args.Length];
		Type resultType;
		for (int i = 0; i < args.Length; i++) {
			Object arg = args[i];
			if (arg != null) {
				resultType = arg.GetType();
			} else {
				resultType = typeof(object);
			}

			signature[i] = resultType;
		}
		messageData["__MethodSignature"] = signature;

		// Every incoming call targets the dispatcher type resolved in the static constructor.
		messageData["__TypeName"] = typeName;
		messageData["__Args"] = args;

		methodCall = new MethodCall(message);

		// The thread id is wrapped in ThreadIDWrapper and stored in the logical call context under
		// the key threadID. Code reading that call context can find it there.
		if (useThreadTrue) {
			ThreadIDWrapper threadWrapper = new ThreadIDWrapper(threadIDbytes);
			methodCall.LogicalCallContext.SetData("threadID", threadWrapper);
		}
		
		return methodCall;
	}
		
	/// <summary>
	/// Reads the body of a response frame that follows FF FE. It expects dispatcher byte 0, a
	/// method id byte that is range-checked but does not affect the result, one tagged value, and
	/// the 80 00 trailer. The decoded value is returned as-is, so non-primitive arrays come back
	/// inside a BELTATRAArrayWrapper.
	/// </summary>
	private object DeserializeResult(BinaryReader input) {
		object result;
		byte[] tempBytes;
		byte hdrByte1, hdrByte2;
		
		// read dispatcher id, which should be equal to JNBDISPATCHER_ID
		tempBytes = (byte[])input.ReadBytes(2);
		// Responses must come from the Java-side dispatcher, id 0.
		if (tempBytes[0] != JNBDISPATCHER_ID) {
			// bad dispatcher id!
			throw new SerializationException(Messages.getMessage("JNBBINARYFORMATTER_6"));
		}
			
		// The method id is only range-checked; the returned value does not depend on it.
		byte methodID = tempBytes[1];

		if (methodID < JNBD_MIN_ID || methodID > JNBD_MAX_ID) {
			// bad method id!
			throw new SerializationException(Messages.getMessage("JNBBINARYFORMATTER_7"));
		}
			
		// read result
		result = deserializeValue(input);
			
		// read trailer bytes
		tempBytes = (byte[])input.ReadBytes(2);
		hdrByte1 = tempBytes[0];
		hdrByte2 = tempBytes[1];
			
		// Any other pair throws, so a value that consumed too few or too many bytes is detected
		// here.
		if (hdrByte1 != BELTATRA_RESPTRAILER[0] || hdrByte2 != BELTATRA_RESPTRAILER[1]) {
			// bad trailer bytes!
			throw new SerializationException(Messages.getMessage("JNBBINARYFORMATTER_8"));
		}
		
		return result;
	}
		
	/// <summary>
	/// Reads the body of an exception frame that follows FF F0. Kind 2 carries, in order: a raw
	/// Int64 object id, class name, method name, a raw Int32 stack index, remote stack trace, a raw
	/// Int32 HRESULT and source. It yields a BELTATRAException. Kinds 0 and 1 carry only message
	/// and stack trace and yield an ApplicationException with the message. The raw numbers have no
	/// tag byte, unlike the strings between them.
	/// </summary>
	private object DeserializeException(BinaryReader input) {
		Exception result;
		byte[] tempBytes;
		byte hdrByte1, hdrByte2;
		// wrapper is a BELTATRADotNetDispatcher exception, which actually contains an inner exception
		// signature is always:
		// string message, string stackTrace, BELTATRADotNetObjId, string className, string signature,
		// int stackIndex,
		// string remoteStackTrace, int hResult, string source

		// read dispatcher id, which should be equal to JNBDISPATCHER_ID
		tempBytes = (byte[]) input.ReadBytes(2);
		// Exception frames must also carry dispatcher id 0; the second byte is the exception kind.
		if (tempBytes[0] != JNBDISPATCHER_ID) {
			// bad dispatcher id!
			throw new SerializationException(Messages.getMessage("JNBBINARYFORMATTER_6"));
		    }
			
		// Kind byte: 2 means the extended fields follow, while 0 and 1 mean they do not.
		byte remoteExcID = tempBytes[1];

		// read message
		string message = (string) deserializeValue(input);
			
		// read stack trace
		string stackTrace = (string) deserializeValue(input);
			
		// These keep their initial values unless the kind is 2, and only that kind passes them on.
		long objID = 0;
		string classSignature = null;
		string exceptionMethod = null;
		int hResult = 0;
		string source = null;
		int stackIndex = 0;
		string remoteStackTrace = null;

		// The field order must match the extended section that serializeException writes on the
		// sending side.
		if (remoteExcID == BELTATRA_EXCEPTION_ID) {
			// read in remaining tags and data
			// BELTATRADotNetObjId
			objID = input.ReadInt64();
			// className
			classSignature = (string) deserializeValue(input);
			// signature
			exceptionMethod = (string) deserializeValue(input);
			// stackIndex
			stackIndex = input.ReadInt32();
			// remoteStackTrace
			remoteStackTrace = (string) deserializeValue(input);
			// hResult
			hResult = input.ReadInt32();
			// source
			source = (string) deserializeValue(input);
		}

		// read message trailer, which is 2 bytes long
		tempBytes = (byte[])input.ReadBytes(2);
		hdrByte1 = tempBytes[0];
		hdrByte2 = tempBytes[1];
		// The trailer is checked before the exception object is built. A malformed frame therefore
		// throws SerializationException instead of returning an exception object.
		if (hdrByte1 != BELTATRA_EXCEPTTRAILER[0] || hdrByte2 != BELTATRA_EXCEPTTRAILER[1]) {
			// bad trailer bytes!
			throw new SerializationException(Messages.getMessage("JNBBINARYFORMATTER_9"));
		}
			
		if (remoteExcID == BELTATRA_EXCEPTION_ID) {
			// generate a BELTATRAException (not a BELTATRARemoteException, since we have a rethrowable
			// exception object on this side)
			result = new BELTATRAException(message, stackTrace, objID, classSignature, exceptionMethod,
						  stackIndex, remoteStackTrace, hResult, source);
		} else {
			// generate generalized exception
			result = new ApplicationException(message);
		}

		return result;
	}

	// serialization method
	public void Serialize(Stream serializationStream, Object graph, Header[] headers) {
		// Headers are ignored; same as the two-argument overload.
		Serialize(serializationStream, graph);
    }

	/// <summary>
	/// Writes one frame. An IMessage graph becomes an outgoing call: FF FF, dispatcher 0, the
	/// method id from methodTable, each argument through serializeValue, optionally FF 01 with a
	/// 16-byte thread id, and finally 00 00. Anything else is treated as a BELTATRAResult. It is
	/// written as a response frame (FF FE, 01, 00, value, 80 00) or as an exception frame (FF F0,
	/// serializeException's output, C0 00).
	/// </summary>
	public void Serialize(Stream serializationStream, Object graph) {
		BinaryWriter output = new BinaryWriter(serializationStream);
		IMessage graphMsg = graph as IMessage;  // this is a requeset
		byte[] headerBytes, threadIDBytes;

		if (graphMsg != null) {

		IDictionary messageData = graphMsg.Properties;
		// No argument count is sent. args.Length must equal what the peer expects for this method
		// id, or the peer reads the wrong number of values.
		string methodName = (string) messageData["__MethodName"];
		object[] args = (object[]) messageData["__Args"];

		// write method header
		headerBytes = new byte[] { BELTATRA_CALLHEADER[0],
					   BELTATRA_CALLHEADER[1],
					   JNBDISPATCHER_ID,
					   (byte)methodTable[methodName] };

		// Four bytes; for example, a call to intStaticCall starts FF FF 00 03.
		output.Write(headerBytes, 0, 4);

		// write each method parameter
		int numParams = args.Length;

		// Arguments go out in order with no separators between them.
		for (int i = 0; i < numParams; i++) {
			serializeValue(output, args[i]);
		}

		// write thread designator, if necessary
		bool useThreadTrue = false;

		// create thread id, if necessary
		if ((byte)methodTable[methodName] != JNBD_RELEASE_ID && args.Length > 0) {
			// The first argument decides whether the call carries a thread id, for every method
			// except release that has at least one argument. A string is treated as a class name;
			// anything else is cast to a long object id. A first argument that is neither a string
			// nor a boxed long makes this cast throw.
			if (args[0] is string) {
				useThreadTrue = ObjectHelper.isThreadTrue((string) args[0]);
			} else {
				useThreadTrue = ObjectHelper.isThreadTrue((long) args[0]);
			}
			
			// ObjectHelper.isThreadTrue decides per class name or object id.
			if (useThreadTrue) {
				// create and write the thread ID
				threadIDBytes = ThreadID.getThreadID();
			
				// The designator follows the last argument, adding 2 + 16 bytes before the
				// trailer. ThreadID.getThreadID must supply at least 16 bytes.
				output.Write(BELTATRA_CALLTHREADDESIGNATOR, 0, BELTATRA_CALLTHREADDESIGNATOR.Length);
				output.Write(threadIDBytes, 0, 16);
			} else if (DotNetTM.areTransactionsEvenEnabled() 
				   && DotNetTM.isWithinTransactionScope(ThreadID.getThreadID())) {
			    // complain if we are in a transaction scope, but are trying to invoke an object
				// without thread true: this can lead to bizarre transaction boundary situations
				string className;
				// Without thread affinity, a call made inside an active transaction scope is
				// refused unless the target class name is empty or starts with com.renrador. For
				// an object id, the class name comes from ObjectHelper.classNameForID.
				if (args[0] is string) {
					className = (string) args[0];
				} else {
					className = ObjectHelper.classNameForID((long) args[0]);
				}
				if (!className.Equals("") && !className.StartsWith("com.renrador.")) {
					string warnMsg = String.Format(Messages.getMessage("TRANSACTION_1"), className);
					throw new SerializationException(warnMsg);
				}
			}
		}

		// write the end-of-message, with 0x0000
		output.Write(BELTATRA_CALLTRAILER, 0, BELTATRA_CALLTRAILER.Length);
	    } else {
		// response; write header
		BELTATRAResult message = graph as BELTATRAResult;

		// A normal result carries method byte 0 whatever method was called.
		if (!message.isException()) {
			// write response header
			output.Write(BELTATRA_RESPHEADER, 0, 2);

			// write dispatcher id
			output.Write(JNBDOTNETDISPATCHER_ID);

			// write response id (always 0)
			output.Write((byte) 0);
			
			// write return result
			object resultObj = message.getResultObj();
			// Exactly one tagged value follows; a null result becomes the single byte 00.
			serializeValue(output, resultObj);
			
			// write closing message header
			output.Write(BELTATRA_RESPTRAILER, 0, 2);
		} else {
			// signal an exception (0xFFF0)
			output.Write(BELTATRA_EXCEPTHEADER, 0, 2);

			// write out the exception
			Exception theException = (Exception) message.getResultObj();
			// When the exception flag is set, the result object must be an Exception, or this cast
			// throws.
			serializeException(output, theException);

			// write closing message header
			output.Write(BELTATRA_EXCEPTTRAILER, 0, 2);
		}
	    }
    }

	/// <summary>
	/// Writes dispatcher byte 1, an exception kind and the fields that DeserializeException reads
	/// on the peer. A TargetInvocationException is unwrapped and its inner exception registered so
	/// that an id can be sent. A BELTATRAException passes on the inner details it stores. Any other
	/// exception is sent as kind 0 with message and stack trace only. signature and
	/// remoteStackTrace always go out as null, stackIndex as 0 and hResult as DEFAULT_HRESULT.
	/// </summary>
	private void serializeException(BinaryWriter output, Exception theException) {
		string message, stackTrace, source;
		byte remoteExcID;

		// the following values may not be set for every exception; 
		// they have default values
		string className = null;
		// classID stays 0 for the internal-error kind, which does not send it anyway.
		long classID = 0;
		string signature = null;
		int stackIndex = DEFAULT_REMOTE_STACK_INDEX;
		string remoteStackTrace = null;
		int hResult = DEFAULT_HRESULT;

		// Reflection's Invoke wraps exceptions thrown by the target method in
		// TargetInvocationException. The inner exception is the one that gets described.
		if (theException is TargetInvocationException) {
			// wrapper around a .NET exception; generate a BELTATRARemoteDispatcher exception
			remoteExcID = BELTATRA_EXCEPTION_ID;
			
			// unpack exception
			Exception innerException = theException.InnerException;

			message = innerException.Message;
			stackTrace = innerException.StackTrace;
			source = innerException.Source;
			className = innerException.GetType().FullName;

			// Registering yields a BELTATRADotNetObjID. Its dotNetObjID becomes the raw 8-byte
			// object id of the frame.
			BELTATRADotNetObjID objIDStruct = (BELTATRADotNetObjID) objectRegistry.register(innerException);
			classID = objIDStruct.dotNetObjID;
		} else {
			// A BELTATRAException, such as one decoded earlier by DeserializeException, passes
			// along the details it was built with. A remote failure can therefore travel on
			// through this side.
			BELTATRAException beltatraExc = theException as BELTATRAException;
			if (beltatraExc != null) {
				// re-throw BELTATRAException

				// generate a BELTATRARemoteDispatcher exception
				remoteExcID = BELTATRA_EXCEPTION_ID;
				
				// unpack exception
				message = beltatraExc.Message;
				stackTrace = beltatraExc.innerStackTrace;
				source = beltatraExc.Source;
				className = beltatraExc.innerClassName;
				classID = beltatraExc.objID;
			} else {
				// non-.NET exception; place as a string
				remoteExcID = BELTATRA_INTERNAL_ERROR_ID;
				
				// unpack exception
				message = theException.Message;
				// Only message and stack trace are sent for this kind. StackTrace is null for an
				// exception that was never thrown, and null serializes as the byte 00.
				stackTrace = theException.StackTrace;
				source = theException.Source;
			}

		}
		
		// write dispatcher id and exception type
		output.Write(JNBDOTNETDISPATCHER_ID);
		// These two bytes come before the strings; DeserializeException reads them as one pair.
		output.Write(remoteExcID);

		// convert message, stack trace, class name, remote stack trace and signature to
		// java strings
		serializeValue(output, message);
		// Both are tagged values: null is written as 00, and a string as tag 10 followed by its
		// UTF-16 characters.
		serializeValue(output, stackTrace);

		// ancillary information for remote exceptions
		if (remoteExcID == BELTATRA_EXCEPTION_ID) {
			// classID, stackIndex and hResult go out as raw little-endian numbers without tag
			// bytes, matching the raw reads on the receiving side.
			output.Write(classID);
			serializeValue(output, className);
			serializeValue(output, signature);
			output.Write(stackIndex);
			serializeValue(output, remoteStackTrace);
			output.Write(hResult);
			serializeValue(output, source);

		}
    }

	/// <summary>
	/// Writes one value as a type tag plus payload, recursing for the elements of arrays, value
	/// objects, mapped collections and multi-results. The tag comes from typeTable for the exact
	/// runtime type. Types missing there are handled only if they are arrays, primitive or not, or
	/// enums; anything else throws SerializationException. Multi-byte integers are written low byte
	/// first, while the characters of strings and names go high byte first.
	/// </summary>
	private void serializeValue(BinaryWriter output, object theValue) {
		ushort u_short; 
		int u_int;
		byte[] byteArr;
		long u_long;

		// null is the single byte 00, which deserializeValue turns back into null.
		if (theValue == null) {
			// serializes null
			output.Write(BIN_TYPE_NULL);
		} else {
			string arrayName = null;
			BELTATRAArrayWrapper beltatraArray = theValue as BELTATRAArrayWrapper;
			// A wrapper contributes its Java array name, which is used below in place of the .NET
			// type name. It is then encoded as the array it holds.
			if (beltatraArray != null) {
				arrayName = beltatraArray.ArrayName;
				theValue = beltatraArray.Array;
			}

			object typeIDObj;
			Type theType = theValue.GetType();
			// Repeated values of one type, such as the elements of an object array, skip the
			// Hashtable lookup. A miss is cached too, as null.
			if (theType == lastType) {
				typeIDObj = lastTypeIDObj;
			} else {
				typeIDObj = typeTable[theType];
				lastType = theType;
				lastTypeIDObj = typeIDObj;
			}
        
			// null here means the exact type is not in typeTable.
			if (typeIDObj != null) {
				sbyte typeID = (sbyte) typeIDObj;

				switch(typeID) {
				case BIN_TYPE_VOID:
					// no data required
					output.Write(BIN_TYPE_VOID);
					break;
				// Tag 1 plus four bytes, low byte first; for example, 258 becomes 01 02 01 00 00.
				case BIN_TYPE_INT:
					// write 1-byte int id type, 4-byte int
					if (theValue is ushort) {
						u_short = (ushort) theValue;
						u_int = u_short;
					} else {
						u_int = (int) theValue;
					}

					byteArr = new byte[] {(byte) BIN_TYPE_INT,
							      (byte) (u_int & 0xFF),
							      (byte) (u_int >> 0x08 & 0xFF),
							      (byte) (u_int >> 0x10 & 0xFF),
							      (byte) (u_int >> 0x18 & 0xFF)};
					output.Write(byteArr, 0, 5);
					break;

				// Int16 and Byte both land here. A byte is widened to short, so 200 becomes 02 C8
				// 00 and stays positive.
				case BIN_TYPE_SHORT:
					short s_short;
					if (theValue is byte) {
						byte b = (byte) theValue;
						s_short = (short) b;
					} else {
						s_short = (short) theValue;
					}

					// Two bytes, low first. The arithmetic shift gives the right high byte for
					// negative values, so -2 becomes FE FF.
					byteArr = new byte[] {(byte) BIN_TYPE_SHORT,
							      (byte) (s_short & 0xFF),
							      (byte) (s_short >> 0x08 & 0xFF)};
					output.Write(byteArr, 0, 3);
					break;
            
				// Tag 3 plus eight bytes, low first. A uint is widened first, so 4294967295
				// becomes 03 FF FF FF FF 00 00 00 00.
				case BIN_TYPE_LONG:
					if (theValue is uint) {
						uint u_uint = (uint) theValue;
						u_long = u_uint;
					} else {
						u_long = (long) theValue;
					}

					// Nine bytes in all: the tag, then the eight bytes of the long from least to
					// most significant.
					byteArr = new byte[] { (byte) BIN_TYPE_LONG,
							       (byte) (u_long & 0xFF),
							       (byte) (u_long >> 0x08 & 0xFF),
							       (byte) (u_long >> 0x10 & 0xFF),
							       (byte) (u_long >> 0x18 & 0xFF),
							       (byte) (u_long >> 0x20 & 0xFF),
							       (byte) (u_long >> 0x28 & 0xFF),
							       (byte) (u_long >> 0x30 & 0xFF),
							       (byte) (u_long >> 0x38 & 0xFF)};
					output.Write(byteArr, 0, 9);
					break;

				// Float and UInt64 land here; a ulong is converted to float before encoding.
				case BIN_TYPE_FLOAT:
					float f_float;
					if (theValue is ulong) {
						ulong u_ulong = (ulong) theValue;
						f_float = u_ulong;
					} else {
						f_float = (float) theValue;
					}

					// BitConverter uses the machine's byte order. On little-endian hardware this
					// matches what a .NET BinaryReader.ReadSingle expects.
					byteArr = BitConverter.GetBytes(f_float);
					Byte[] floatArr = new Byte[5];
					floatArr[0] = (byte) BIN_TYPE_FLOAT;
					floatArr[1] = byteArr[0];
					floatArr[2] = byteArr[1];
					floatArr[3] = byteArr[2];
					floatArr[4] = byteArr[3];
					output.Write(floatArr, 0, 5);
					break;
            
				// Tag 5 plus the eight BitConverter bytes of the double, copied in order.
				case BIN_TYPE_DOUBLE:
					byteArr = BitConverter.GetBytes((double) theValue);
					Byte[] doubleArr = new Byte[9];
					doubleArr[0] = (byte) BIN_TYPE_DOUBLE;
					doubleArr[1] = byteArr[0];
					doubleArr[2] = byteArr[1];
					doubleArr[3] = byteArr[2];
					doubleArr[4] = byteArr[3];
					doubleArr[5] = byteArr[4];
					doubleArr[6] = byteArr[5];
					doubleArr[7] = byteArr[6];
					doubleArr[8] = byteArr[7];
					output.Write(doubleArr, 0, 9);
					break;

				// Tag 6, a zero byte, then the code unit high byte first, so 'A' (0x41) becomes 06
				// 00 00 41. deserializeValue reads the three bytes after the tag and returns a
				// ushort.
				case BIN_TYPE_CHAR:
					// The buffer starts as tag 6 and three zero bytes; index 1 stays zero as
					// filler.
					byteArr = new byte[] {(byte) BIN_TYPE_CHAR, 0x00, 0x00, 0x00};
					if (theValue is char) {
						u_short = Convert.ToUInt16((char) theValue);
					} else {
						u_short = (ushort) theValue;
					}
					byte uValByte = (byte) ((u_short >> 0x08) & 0xFF);
					byte lValByte = (byte) ((u_short >> 0x00) & 0xFF);
					byteArr[2] = uValByte;
					byteArr[3] = lValByte;
					output.Write(byteArr, 0, 4);
					break;
            
				// Only sbyte maps to this tag; for example, -1 becomes 07 FF.
				case BIN_TYPE_BYTE:
					// The unbox to sbyte and the cast to byte keep the bits unchanged, so -128 is
					// written as 80.
					byteArr = new byte[] {(byte) BIN_TYPE_BYTE, (byte) (sbyte) theValue};
					output.Write(byteArr, 0, 2);
					break;

				// Tag 8 followed by 01 or 00; the reader uses ReadBoolean.
				case BIN_TYPE_BOOL:
					byteArr = new byte[] {(byte) BIN_TYPE_BOOL, 0x00};
					if ((bool) theValue) {
						byteArr[1] = 0x01;
					} else {
						byteArr[1] = 0x00;
					}
					output.Write(byteArr, 0, 2);
					break;
            
				case BIN_TYPE_STRING:
					// 1-byte type, 1-byte filler, 4-byte length, then 2 bytes per character
					string theString = (string) theValue;
					// Size is 6 bytes plus 2 per character, so "Hi" becomes 0A 00 02 00 00 00 00
					// 48 00 69, ten bytes. deserializeString skips the filler at index 1 as its
					// first byte. Length counts UTF-16 code units, so a surrogate pair counts as
					// two characters.
					int strLength = theString.Length;
					// strLength*2 + 6 bytes: one tag, one filler, four length bytes, then two per
					// character.
					byteArr = new byte[strLength*2 + 6];
					byteArr[0] = (byte) BIN_TYPE_STRING;
					byteArr[1] = 0;
					byteArr[2] = (byte) (strLength >> 0x00 & 0xFF);
					byteArr[3] = (byte) (strLength >> 0x08 & 0xFF);
					byteArr[4] = (byte) (strLength >> 0x10 & 0xFF);
					byteArr[5] = (byte) (strLength >> 0x18 & 0xFF);
					char[] stringChars = theString.ToCharArray();
					for (int charIndex = 0; charIndex < strLength; charIndex++) {
						byteArr[2*charIndex+6] = (byte) (stringChars[charIndex] >> 0x08 & 0xFF);
						byteArr[2*charIndex+7] = (byte) (stringChars[charIndex] >> 0x00 & 0xFF);
					}
					output.Write(byteArr);
					break;

				// Layout: tag 20, 00, name length, name characters, then 00, value length, value
				// characters. The name is the Java form of the type name and the value is
				// ToString(). A 3-character name and a 1-character value need 6+6+5+2 = 19 bytes.
				// The reader consumes the two strings with two deserializeString calls.
				case BIN_TYPE_ENUM:
					string tname = NestedClassConverter.javaFullName(theType.FullName);
					int nameLength = tname.Length;
					string svalue = theValue.ToString();
					int valLength = svalue.Length;
					// Two length-prefixed strings share one buffer, each with a zero filler byte
					// and a 4-byte length.
					byteArr = new byte[6 + nameLength*2 + 5 + valLength*2];
					byteArr[0] = (byte) BIN_TYPE_ENUM;
					byteArr[1] = (byte) (0 >> 0x00 & 0xFF);
					byteArr[2] = (byte) (nameLength >> 0x00 & 0xFF);
					byteArr[3] = (byte) (nameLength >> 0x08 & 0xFF);
					byteArr[4] = (byte) (nameLength >> 0x10 & 0xFF);
					byteArr[5] = (byte) (nameLength >> 0x18 & 0xFF);
					char[] charStream = tname.ToCharArray();
					for (int charIndex = 0; charIndex < nameLength; charIndex++) {
						byte highVal = (byte) (charStream[charIndex] >> 0x08 & 0xFF);
						byte lowVal = (byte) (charStream[charIndex] >> 0x00 & 0xFF);
						byteArr[2*charIndex+6] = highVal;
						byteArr[2*charIndex+6+1] = lowVal;
					}
					// The second string starts right after the first, so a 3-character name puts
					// the value header at index 12.
					int offset = 6+nameLength*2;
					byteArr[offset] = (byte) (0 >> 0x00 & 0xFF);
					byteArr[offset+1] = (byte) (valLength >> 0x00 & 0xFF);
					byteArr[offset+2] = (byte) (valLength >> 0x08 & 0xFF);
					byteArr[offset+3] = (byte) (valLength >> 0x10 & 0xFF);
					byteArr[offset+4] = (byte) (valLength >> 0x18 & 0xFF);
					charStream = svalue.ToCharArray();
					for (int charIndex = 0; charIndex < valLength; charIndex++) {
						byte highVal = (byte) (charStream[charIndex] >> 0x08 & 0xFF);
						byte lowVal = (byte) (charStream[charIndex] >> 0x00 & 0xFF);
						byteArr[2*charIndex+offset+5] = highVal;
						byteArr[2*charIndex+offset+6] = lowVal;
					}
					output.Write(byteArr);
					break;

				// A Java-side value object takes one of two forms. A mapped type is sent as tag 15
				// with a scheme-specific payload; a plain one is sent as tag 14 with its field
				// names and values.
				case BIN_TYPE_JNBVALUEOBJ:
					BELTATRAValueObject jnbvo = (BELTATRAValueObject) theValue;
					object jnbvoObj = jnbvo.coreObject;
                    // Walks up from the wrapped object's type to the first one whose assembly is
                    // marked as holding proxies. A local subclass is therefore sent under its
                    // proxy ancestor's class name.
                    Type jnbvoObjType = jnbvoObj.GetType();
					// search up the class hierarchy to find the real, wrapped type
                    for ( ; jnbvoObjType != null && !isProxy(jnbvoObjType); jnbvoObjType = jnbvoObjType.BaseType) {
                    }
					// The class name is converted to its Java form before being written.
					string className = NestedClassConverter.javaFullName(jnbvoObjType.FullName);
					int classLength = className.Length;
					// look up class info
					if (ClassInfo.isMappable(jnbvoObjType)) {
						// Mapped proxies expose their .NET representation through the NativeImpl
						// property, read by reflection with no index arguments.
						PropertyInfo nativeImplProp = jnbvoObjType.GetProperty("NativeImpl");
						Object proxyVal = nativeImplProp.GetValue(jnbvoObj, new object[0]);
						short mappingScheme = ClassInfo.getMappingScheme(jnbvoObjType);
						int structLength;
						// structLength is the element or entry count for collections and 1 for
						// single-value schemes.
						switch (mappingScheme) {
						case MAPPING_VECTOR:
							structLength = ((ArrayList) proxyVal).Count;
							break;
						case MAPPING_HASHTABLE:
							structLength = ((Hashtable) proxyVal).Count;
							break;
						case MAPPING_DATETIME:
							structLength = 1;
							break;
						case MAPPING_DECIMAL:
							structLength = 1;
							break;
						default:
							// A scheme other than the four known ones is refused before anything
							// is written for this value.
							throw new SerializationException(Messages.getMessage("JNBBINARYFORMATTER_10") + " " + 
															 mappingScheme);
						}
						// The header is 12 bytes plus 2 per class-name character: tag, scheme (2
						// bytes), count (4), filler, name length (4), then the name. A hashtable
						// of 3 entries under a 10-character class name gives a 32-byte header
						// followed by 6 tagged values.
						byteArr = new byte[12+classLength*2];
						byteArr[0] = (byte) BIN_TYPE_JNBMAPPEDOBJ;
						byteArr[1] = (byte) (mappingScheme >> 0x00 & 0xFF);
						byteArr[2] = (byte) (mappingScheme >> 0x08 & 0xFF);
						byteArr[3] = (byte) (structLength >> 0x00 & 0xFF);
						byteArr[4] = (byte) (structLength >> 0x08 & 0xFF);
						byteArr[5] = (byte) (structLength >> 0x10 & 0xFF);
						byteArr[6] = (byte) (structLength >> 0x18 & 0xFF);
						// Index 7 is the zero filler that deserializeString skips when it reads
						// the class name.
						byteArr[7] = 0;
						byteArr[8] = (byte) (classLength >> 0x00 & 0xFF);
						byteArr[9] = (byte) (classLength >> 0x08 & 0xFF);
						byteArr[10] = (byte) (classLength >> 0x10 & 0xFF);
						byteArr[11] = (byte) (classLength >> 0x18 & 0xFF);
						charStream = className.ToCharArray();
						for (int charIndex = 0; charIndex < classLength; charIndex++) {
							byteArr[2*charIndex+12] = (byte) (charStream[charIndex] >> 0x08 & 0xFF);
							byteArr[2*charIndex+13] = (byte) (charStream[charIndex] >> 0x00 & 0xFF);
						}
						output.Write(byteArr);
						// The payload follows directly after the header, without another tag.
						switch (mappingScheme) {
						case MAPPING_VECTOR:
							// Each element is first converted to its Java-side form, then
							// serialized recursively; a null element goes through with object as
							// its type.
							ArrayList vector = (ArrayList) proxyVal;
							for (int i = 0; i < structLength; i++) {
								Object vectorVal = vector[i];
								
								Type vvalType;
								if (vectorVal != null) {
									vvalType = vectorVal.GetType();
								} else {
									vvalType = typeof(object);
								}
								
								// convert object itself to correct java type 
								vectorVal = ObjectHelper.convertObjToJava(vvalType, vectorVal);
								
								serializeValue(output, vectorVal);
							}
							break;
						case MAPPING_HASHTABLE:
							// Keys and values alternate, in the order the Hashtable enumerates
							// them.
							Hashtable hashTable = (Hashtable) proxyVal;
							foreach (Object hashKey in hashTable.Keys) {
								Type hkeyType;
								if (hashKey != null) {
									hkeyType = hashKey.GetType();
								} else {
									hkeyType = typeof(object);
								}

								Object javaKey = ObjectHelper.convertObjToJava(hkeyType, hashKey);
								serializeValue(output, javaKey);
								
								Object hashVal = hashTable[hashKey];
								
								Type hvalType;
								if (hashVal != null) {
									hvalType = hashVal.GetType();
								} else {
									hvalType = typeof(object);
								}

								hashVal = ObjectHelper.convertObjToJava(hvalType, hashVal);
								serializeValue(output, hashVal);
							}
							break;
						case MAPPING_DATETIME:
							// DateTime goes out as UTC ticks in a raw 8-byte long with no tag; the
							// reader converts it back to local time.
							DateTime time = (DateTime) proxyVal;
							time = TimeZone.CurrentTimeZone.ToUniversalTime(time);
							long timeAsLong = time.Ticks;
							output.Write(timeAsLong);
							break;
						case MAPPING_DECIMAL:
							// Decimal goes out as a tagged string formatted with the
							// culture-independent nf, so 12.5m becomes "12.5".
							decimal number = (decimal) proxyVal;
							string stringVersion = number.ToString(nf);
							serializeValue(output, stringVersion);
							break;
						default:
							throw new SerializationException(Messages.getMessage("JNBBINARYFORMATTER_11") + " " + mappingScheme);
						}
					} else {
						// unmapped value object
                        bool isJavaBean = jnbvo.isJavaBean;
						// Plain value object: tag 14, JavaBean flag, 16-bit field count, filler,
						// class name. After that come one untagged name string and one tagged
						// value per field.
						Hashtable fields = jnbvo.getFields();
						byteArr = new byte[9+classLength*2];
						byteArr[0] = (byte) BIN_TYPE_JNBVALUEOBJ;
						if (isJavaBean) {
							byteArr[1] = 0x01;
						} else {
							byteArr[1] = 0x00;
						}
						// The count is written in two bytes and comes from the same Hashtable that
						// the loop below walks.
						short numFields = (short) fields.Count;
						byteArr[2] = (byte) (numFields >> 0x00 & 0xFF);
						byteArr[3] = (byte) (numFields >> 0x08 & 0xFF);
						byteArr[4] = 0;
						byteArr[5] = (byte) (classLength >> 0x00 & 0xFF);
						byteArr[6] = (byte) (classLength >> 0x08 & 0xFF);
						byteArr[7] = (byte) (classLength >> 0x10 & 0xFF);
						byteArr[8] = (byte) (classLength >> 0x18 & 0xFF);
						charStream = className.ToCharArray();
						for (int charIndex = 0; charIndex < classLength; charIndex++) {
							byteArr[2*charIndex+9] = (byte) (charStream[charIndex] >> 0x08 & 0xFF);
							byteArr[2*charIndex+10] = (byte) (charStream[charIndex] >> 0x00 & 0xFF);
						}
						output.Write(byteArr);
						// Field names are written inline in the writeString layout: 00, length,
						// then the characters.
						foreach (string fieldName in fields.Keys) {
							int fieldLength = fieldName.Length;
							byteArr = new byte[5+fieldLength*2];
							byteArr[0] = (byte) BIN_TYPE_NULL;
							byteArr[1] = (byte) (fieldLength >> 0x00 & 0xFF);
							byteArr[2] = (byte) (fieldLength >> 0x08 & 0xFF);
							byteArr[3] = (byte) (fieldLength >> 0x10 & 0xFF);
							byteArr[4] = (byte) (fieldLength >> 0x18 & 0xFF);
							charStream = fieldName.ToCharArray();
							for (int charIndex = 0; charIndex < fieldLength; charIndex++) {
								byteArr[2*charIndex+5] = (byte) (charStream[charIndex] >> 0x08 & 0xFF);
								byteArr[2*charIndex+6] = (byte) (charStream[charIndex] >> 0x00 & 0xFF);
							}
							output.Write(byteArr);
							// The value follows its name as a normal tagged value, so nested value
							// objects and arrays recurse here.
							serializeValue(output, fields[fieldName]);
						}
					}
					break;

				// A .NET-side value object, with the same overall shape as the Java form. It uses
				// tags 19 or 18 and has no JavaBean flag, and collection contents are registered
				// rather than converted.
				case BIN_TYPE_JNBDOTNETVALUEOBJ:
					BELTATRADotNetValueObject beltatraDotNetVo = (BELTATRADotNetValueObject) theValue;
					Object dVoObj = beltatraDotNetVo.TheObject;
					Type dVoObjType = dVoObj.GetType();
					// The class name comes from the wrapped object's own runtime type, not from a
					// proxy ancestor.
					className = NestedClassConverter.javaFullName(dVoObjType.FullName);
					classLength = className.Length;
					// look up class info
					if (DotNetClassInfo.isMappable(className)) {
						// Mappability and scheme are decided by the Java-form class name.
						short mappingScheme = DotNetClassInfo.getMappingScheme(className);
						int structLength;
						switch (mappingScheme) {
						case MAPPING_VECTOR:
							structLength = ((ArrayList) dVoObj).Count;
							break;
						case MAPPING_HASHTABLE:
							structLength = ((Hashtable) dVoObj).Count;
							break;
						case MAPPING_DATETIME:
							structLength = 1;
							break;
						case MAPPING_DECIMAL:
							structLength = 1;
							break;
						default:
							throw new SerializationException(Messages.getMessage("JNBBINARYFORMATTER_10") + " " + 
															 mappingScheme);
						}
						// Same 12-byte header shape as the Java mapped form, under tag 19.
						byteArr = new byte[12+classLength*2];
						byteArr[0] = (byte) BIN_TYPE_JNBDOTNETMAPPEDOBJ;
						byteArr[1] = (byte) (mappingScheme >> 0x00 & 0xFF);
						byteArr[2] = (byte) (mappingScheme >> 0x08 & 0xFF);
						byteArr[3] = (byte) (structLength >> 0x00 & 0xFF);
						byteArr[4] = (byte) (structLength >> 0x08 & 0xFF);
						byteArr[5] = (byte) (structLength >> 0x10 & 0xFF);
						byteArr[6] = (byte) (structLength >> 0x18 & 0xFF);
						byteArr[7] = 0;
						byteArr[8] = (byte) (classLength >> 0x00 & 0xFF);
						byteArr[9] = (byte) (classLength >> 0x08 & 0xFF);
						byteArr[10] = (byte) (classLength >> 0x10 & 0xFF);
						byteArr[11] = (byte) (classLength >> 0x18 & 0xFF);
						charStream = className.ToCharArray();
						for (int charIndex = 0; charIndex < classLength; charIndex++) {
							byteArr[2*charIndex+12] = (byte) (charStream[charIndex] >> 0x08 & 0xFF);
							byteArr[2*charIndex+13] = (byte) (charStream[charIndex] >> 0x00 & 0xFF);
						}
						output.Write(byteArr);
						switch (mappingScheme) {
						case MAPPING_VECTOR:
							// Elements are written in index order.
							ArrayList vector = (ArrayList) dVoObj;
							for (int i = 0; i < structLength; i++) {
								Object vectorVal = vector[i];
								// the outgoing objID wrapper will take care of returning the proper type
								vectorVal = objectRegistry.register(vectorVal);
								// The value returned by register is what gets serialized for each
								// element.
								serializeValue(output, vectorVal);
							}
							break;
						case MAPPING_HASHTABLE:
							Hashtable hashTable = (Hashtable) dVoObj;
							// don't have to do anything special for keys and values;
							// the outgoing objID wrapper takes care of converting to the correct type
							foreach (Object hashKey in hashTable.Keys) {
								// Keys and values each pass through register before writing,
								// alternating key then value.
								Object keyID = objectRegistry.register(hashKey);
								serializeValue(output, keyID);
								
								Object hashVal = hashTable[hashKey];
								hashVal = objectRegistry.register(hashVal);
								serializeValue(output, hashVal);
							}
							break;
						case MAPPING_DATETIME:
							DateTime time = (DateTime) dVoObj;
							time = TimeZone.CurrentTimeZone.ToUniversalTime(time);
							// Same UTC-ticks encoding as the Java mapped DateTime.
							long timeAsLong = time.Ticks;
							output.Write(timeAsLong);
							break;
						case MAPPING_DECIMAL:
							decimal number = (decimal) dVoObj;
							// Same culture-independent decimal text as the Java mapped form.
							string stringVersion = number.ToString(nf);
							serializeValue(output, stringVersion);
							break;
						default:
							throw new SerializationException(Messages.getMessage("JNBBINARYFORMATTER_11") + " " + mappingScheme);
						}
					} else {
                        // unmapped value object
						Hashtable fields = beltatraDotNetVo.getFields();

						// Header of 8 bytes plus 2 per class-name character: tag 18, field count
						// (2), filler, name length (4), then the name.
						byteArr = new byte[8+classLength*2];
						byteArr[0] = (byte) BIN_TYPE_JNBDOTNETVALUEOBJ;
						short numFields = (short) fields.Count;
						byteArr[1] = (byte) (numFields >> 0x00 & 0xFF);
						byteArr[2] = (byte) (numFields >> 0x08 & 0xFF);
						byteArr[3] = 0;
						byteArr[4] = (byte) (classLength >> 0x00 & 0xFF);
						byteArr[5] = (byte) (classLength >> 0x08 & 0xFF);
						byteArr[6] = (byte) (classLength >> 0x10 & 0xFF);
						byteArr[7] = (byte) (classLength >> 0x18 & 0xFF);
						charStream = className.ToCharArray();
						for (int charIndex = 0; charIndex < classLength; charIndex++) {
							byteArr[2*charIndex+8] = (byte) (charStream[charIndex] >> 0x08 & 0xFF);
							byteArr[2*charIndex+9] = (byte) (charStream[charIndex] >> 0x00 & 0xFF);
						}
						output.Write(byteArr);
						foreach (string fieldName in fields.Keys) {
							int fieldLength = fieldName.Length;
							byteArr = new byte[5+fieldLength*2];
							byteArr[0] = (byte) BIN_TYPE_NULL;
							byteArr[1] = (byte) (fieldLength >> 0x00 & 0xFF);
							byteArr[2] = (byte) (fieldLength >> 0x08 & 0xFF);
							byteArr[3] = (byte) (fieldLength >> 0x10 & 0xFF);
							byteArr[4] = (byte) (fieldLength >> 0x18 & 0xFF);
							charStream = fieldName.ToCharArray();
							for (int charIndex = 0; charIndex < fieldLength; charIndex++) {
								byteArr[2*charIndex+5] = (byte) (charStream[charIndex] >> 0x08 & 0xFF);
								byteArr[2*charIndex+6] = (byte) (charStream[charIndex] >> 0x00 & 0xFF);
							}
							output.Write(byteArr);
							Object val = fields[fieldName];
							// Field values of registered value types are wrapped again, so nested
							// value types use this same value-object layout.
							if (val != null && ObjectRegistry.isValueType(val.GetType().FullName)) {
								// create explicit value object wrapper
								serializeValue(output, new BELTATRADotNetValueObject(val));
							} else {
								// Null values and values of other types are serialized as they
								// are.
								serializeValue(output, val);
							}
						}
					}
					break;

				case BIN_TYPE_JNBOBJID:
					// Tag 9, 8-byte id low first, filler 00, 4-byte name length, then the name
					// high byte first, for 14 + 2n bytes. An id of 5 with class name "a.B" gives
					// 09 05 00 00 00 00 00 00 00 00 03 00 00 00 followed by 00 61 00 2E 00 42.
					BELTATRAObjID objIDWrapper = (BELTATRAObjID) theValue;
					long objID1 = objIDWrapper.javaObjID;
					string className1 = objIDWrapper.actualClassName;
					char[] charStream1 = className1.ToCharArray();
					// write 14 bytes: type id + 8-byte long id + filler + 4-byte (string length), then name
					byteArr = new byte[14+charStream1.Length*2];
					byteArr[0] = (byte) BIN_TYPE_JNBOBJID;
					// now write BELTATRA OBJECT ID (long)
					byteArr[1] = (byte) (objID1 >> 0x00 & 0xFF);
					byteArr[2] = (byte) (objID1 >> 0x08 & 0xFF);
					byteArr[3] = (byte) (objID1 >> 0x10 & 0xFF);
					byteArr[4] = (byte) (objID1 >> 0x18 & 0xFF);
					byteArr[5] = (byte) (objID1 >> 0x20 & 0xFF);
					byteArr[6] = (byte) (objID1 >> 0x28 & 0xFF);
					byteArr[7] = (byte) (objID1 >> 0x30 & 0xFF);
					byteArr[8] = (byte) (objID1 >> 0x38 & 0xFF);
					// Byte 9 is the filler that deserializeString skips.
					byteArr[9] = 0;
					// now write actual class name length
					byteArr[10] = (byte) (charStream1.Length >> 0x00 & 0xFF);
					byteArr[11] = (byte) (charStream1.Length >> 0x08 & 0xFF);
					byteArr[12] = (byte) (charStream1.Length >> 0x10 & 0xFF);
					byteArr[13] = (byte) (charStream1.Length >> 0x18 & 0xFF);

					for (int charIndex = 0; charIndex < charStream1.Length; charIndex++) {
						// The inner (byte) casts keep only the low eight bits before masking,
						// giving the same bytes as the other string encoders.
						byte highVal = (byte) ((byte) (charStream1[charIndex] >> 0x08) & 0xFF);
						byte lowVal = (byte) ((byte) (charStream1[charIndex] >> 0x00) & 0xFF);
						byteArr[2*charIndex+14] = highVal;
						byteArr[2*charIndex+15] = lowVal;
					}

					output.Write(byteArr);
					break;

				case BIN_TYPE_JNBDOTNETOBJID:
					// Same layout under tag 16, carrying the .NET registry id.
					BELTATRADotNetObjID objIDdotNetWrapper = (BELTATRADotNetObjID) theValue;
					long dotNetObjID1 = objIDdotNetWrapper.dotNetObjID;
					string fullClassName1 = objIDdotNetWrapper.actualClassName;
					char[] charStreamdotNet1 = fullClassName1.ToCharArray();
					// write 14 bytes: type id + 8-byte long id + filler + 4-byte (string length), then name
					byteArr = new byte[14+charStreamdotNet1.Length*2];
					byteArr[0] = (byte) BIN_TYPE_JNBDOTNETOBJID;
					// now write BELTATRA OBJECT ID (long)
					byteArr[1] = (byte) (dotNetObjID1 >> 0x00 & 0xFF);
					byteArr[2] = (byte) (dotNetObjID1 >> 0x08 & 0xFF);
					byteArr[3] = (byte) (dotNetObjID1 >> 0x10 & 0xFF);
					byteArr[4] = (byte) (dotNetObjID1 >> 0x18 & 0xFF);
					byteArr[5] = (byte) (dotNetObjID1 >> 0x20 & 0xFF);
					byteArr[6] = (byte) (dotNetObjID1 >> 0x28 & 0xFF);
					byteArr[7] = (byte) (dotNetObjID1 >> 0x30 & 0xFF);
					byteArr[8] = (byte) (dotNetObjID1 >> 0x38 & 0xFF);
					byteArr[9] = 0;
					// now write actual class name length
					byteArr[10] = (byte) (charStreamdotNet1.Length >> 0x00 & 0xFF);
					byteArr[11] = (byte) (charStreamdotNet1.Length >> 0x08 & 0xFF);
					byteArr[12] = (byte) (charStreamdotNet1.Length >> 0x10 & 0xFF);
					byteArr[13] = (byte) (charStreamdotNet1.Length >> 0x18 & 0xFF);

					for (int charIndex = 0; charIndex < charStreamdotNet1.Length; charIndex++) {
						byte highVal = (byte) ((byte) (charStreamdotNet1[charIndex] >> 0x08) & 0xFF);
						byte lowVal = (byte) ((byte) (charStreamdotNet1[charIndex] >> 0x00) & 0xFF);
						byteArr[2*charIndex+14] = highVal;
						byteArr[2*charIndex+15] = lowVal;
					}

					output.Write(byteArr);
					break;

				case BIN_TYPE_JNBCALLBACK:
					// write 1-byte callback type, 1-byte sync?, 8-byte callback id, 
					// 2-byte count of remote interfaces, the remote interfaces, 
					// then the actual class name
					BELTATRACallback callback = (BELTATRACallback) theValue;
					// Layout: tag 13, sync byte, 8-byte id, 16-bit interface count. Then each
					// interface name and finally the class name, each as a 00 byte, a 4-byte
					// length and the characters high byte first. BinaryWriter writes the id, the
					// count and the lengths little-endian.
					bool isSync = callback.isSync;
					long remoteCallbackID = callback.callbackID;
					string[] remoteInterfaces = callback.interfaces;
					int numRemoteInterfaces = remoteInterfaces.Length;
					string actualClassName = callback.actualClassName;
					int actualClassNameLength = actualClassName.Length;

					// BinaryWriter.Write(sbyte) emits the tag as one byte.
					output.Write(BIN_TYPE_JNBCALLBACK);

					if (isSync) {
						output.Write((byte) 1);
					} else {
						output.Write((byte) 0);
					}

					// write callback id and number of interfaces
					output.Write(remoteCallbackID);
					// The reader sizes its interface array from this 16-bit count.
					output.Write((Int16)numRemoteInterfaces);
					for (int i = 0; i < numRemoteInterfaces; i++) {
						output.Write((byte) 0x00);
						// Write(int) emits the 4-byte length little-endian right after the 00
						// filler, matching deserializeString.
						output.Write(remoteInterfaces[i].Length);
						char[] cbStream = remoteInterfaces[i].ToCharArray();
						for (int charIndex = 0; charIndex < remoteInterfaces[i].Length; charIndex++) {
							byte highVal = (byte) ((ushort) (cbStream[charIndex] >> 0x08) & 0xFF);
							byte lowVal = (byte) ((ushort) (cbStream[charIndex] >> 0x00) & 0xFF);
							output.Write(highVal);
							output.Write(lowVal);
						}
					}
					
					// The class name uses the same filler, length and character layout as each
					// interface name.
					output.Write((byte) 0x00);
					output.Write(actualClassNameLength);
					char[] cbStream1 = actualClassName.ToCharArray();
					for (int charIndex = 0; charIndex < actualClassNameLength; charIndex++) {
						byte highVal = (byte) ((ushort) (cbStream1[charIndex] >> 0x08) & 0xFF);
						byte lowVal = (byte) ((ushort) (cbStream1[charIndex] >> 0x00) & 0xFF);
						output.Write(highVal);
						output.Write(lowVal);
					}

					break;

				case BIN_TYPE_OBJECT:
					// A value whose exact type is System.Object cannot be sent; the reader refuses
					// tag 12 as well.
					throw new SerializationException(Messages.getMessage("JNBBINARYFORMATTER_12"));
					
				case BIN_TYPE_ARRAY:
					// Generic array path: a 7-byte head (tag 11, nesting depth, element count,
					// base element tag), the array's name string, then each element as a tagged
					// value.
					Array arr = (Array) theValue;
					byte[] meat = new byte[7];
					meat[0] = (byte) BIN_TYPE_ARRAY;
					// rank counts nested array types, not dimensions, so string[][] gives rank 2
					// with base type String.
					ArrayInfo ai = getArrayInfo(arr.GetType());
					byte rank = ai.rank;
					Type baseType = ai.baseType;
					sbyte baseTypeID;
					// Reuses and then overwrites the shared one-entry cache with the base type. A
					// base type missing from typeTable makes the unbox of null throw.
					if (lastType == baseType) {
						baseTypeID = (sbyte) lastTypeIDObj;
					} else {
						baseTypeID = (sbyte) typeTable[baseType];
						lastType = baseType;
						lastTypeIDObj = baseTypeID;
					}

					// arr.Length counts all elements, which for a one-dimensional array equals the
					// top-level count.
					int length = arr.Length;
					meat[1] = rank;
					meat[2] = (byte) ((length >> 0x00) & 0xFF);
					meat[3] = (byte) ((length >> 0x08) & 0xFF);
					meat[4] = (byte) ((length >> 0x10) & 0xFF);
					meat[5] = (byte) ((length >> 0x18) & 0xFF);
					// The base tag is written as a byte, so -1 would appear as FF.
					meat[6] = (byte) baseTypeID;
					output.Write(meat);

					// A wrapper's Java name takes priority over the .NET type name.
					if (arrayName != null) {
						writeString(output, arrayName);
					} else {
						writeString(output, arr.GetType().FullName);
					}

					// GetValue(int) works on one-dimensional arrays. Each element, including a
					// nested array, is encoded recursively.
					for(int i = 0; i < length; i++) {
						serializeValue(output, arr.GetValue(i));
					}
					break;

				case BIN_TYPE_JNBDOTNETMULTIRESULT:
					// Tag 25 and a 4-byte count. Then, for each key, its name in writeString form
					// followed by its tagged value. The count comes from dmr.Count while the loop
					// runs over dmr.Keys.
					BELTATRADotNetMultiResult dmr = (BELTATRADotNetMultiResult) theValue;
					int count = dmr.Count;
					byte[] head = new byte[5];
					head[0] = (byte) BIN_TYPE_JNBDOTNETMULTIRESULT;
					head[1] = (byte) ((count >> 0x00) & 0xFF);
					head[2] = (byte) ((count >> 0x08) & 0xFF);
					head[3] = (byte) ((count >> 0x10) & 0xFF);
					head[4] = (byte) ((count >> 0x18) & 0xFF);
					
					output.Write(head);
					// Names are untagged strings; values are tagged.
					foreach (string name in dmr.Keys) {
						Object arg = dmr[name];
						writeString(output, name);
						serializeValue(output, arg);
					}
					break;

				case BIN_TYPE_JAVASTRING:
					// The Java string wrapper is encoded as the value it wraps. The two cases
					// below do the same for arrays and enums.
					serializeValue(output, ((JavaWrapper) theValue).WrappedObject);
					break;

				case BIN_TYPE_JAVAARRAY:
					serializeValue(output, ((JavaWrapper) theValue).WrappedObject);
					break;

				case BIN_TYPE_JAVAENUM:
					serializeValue(output, ((JavaWrapper) theValue).WrappedObject);
					break;

				default:
					throw new SerializationException(Messages.getMessage("JNBBINARYFORMATTER_13") + " " + typeID);
				}
			} else if (theValue.GetType().IsArray) {
				// specialized serialization for primitive arrays
				Type compType = theValue.GetType().GetElementType();
				// Arrays of primitives are written in one buffer by the matching write*Array
				// helper, chosen by the element type's tag. Each helper still encodes every
				// element with its own tag.
				if (compType.IsPrimitiveNotPtr()) {
					sbyte compTypeID = (sbyte) typeTable[compType];
					switch(compTypeID) {
					case BIN_TYPE_INT:
						if (theValue is int[]) {
							writeIntArray(output, (int[]) theValue);
						} else {
							writeIntArray(output, (ushort[]) theValue);
						}
						break;
					case BIN_TYPE_SHORT:
						if (theValue is short[]) {
							writeShortArray(output, (short[]) theValue);
						} else if (theValue is byte[]) {
							// byte[] goes out as a short array, with each byte widened to 0..255.
							writeShortArray(output, (byte []) theValue);
						}
						break;
					case BIN_TYPE_LONG:
						if (theValue is long[]) {
							writeLongArray(output, (long[]) theValue);
						} else {
							writeLongArray(output, (uint[]) theValue);
						}
						break;
					case BIN_TYPE_FLOAT:
						if (theValue is float[]) {
							writeFloatArray(output, (float[]) theValue);
						} else {
							writeFloatArray(output, (ulong[]) theValue);
						}
						break;
					case BIN_TYPE_DOUBLE:
						writeDoubleArray(output, (double[]) theValue);
						break;
					case BIN_TYPE_BYTE:
						writeByteArray(output, (sbyte[]) theValue);
						break;
					case BIN_TYPE_CHAR:
					    // ushort[] shares the CHAR tag but is written by writeIntArray, so its
					    // elements carry tag 1. char[] is written by writeCharArray.
					    if (theValue is ushort[]) {
							writeIntArray(output, (ushort[]) theValue);
						} else {
							writeCharArray(output, (char[]) theValue);
						}						
						break;
					case BIN_TYPE_BOOL:
						writeBoolArray(output, (bool[]) theValue);
						break;
					default:
						throw new SerializationException(Messages.getMessage("JNBBINARYFORMATTER_14") + " " + compType.FullName);
					}
				} else { 
					// Non-primitive arrays use the generic layout. The base element tag is chosen
					// as in the ARRAY case, but enums are detected separately because enum types
					// are not in typeTable.
					byte[] meat = new byte[7];
					Array arr = (Array) theValue;
					meat[0] = (byte) BIN_TYPE_ARRAY;
					ArrayInfo ai = getArrayInfo(arr.GetType());
					byte rank = ai.rank;
					Type baseType = ai.baseType;
					sbyte baseTypeID;
					if (lastType == baseType) {
						baseTypeID = (sbyte) lastTypeIDObj;
					} else {
						// An enum base type counts as ENUM only if it is a proxy enum or a
						// registered enum type. Otherwise typeTable is consulted, and an unlisted
						// type makes the unbox of null throw.
						if (baseType.IsEnum && (ObjectHelper.isProxyEnum(baseType) || ObjectRegistry.isEnumType(baseType.FullName))) {
							baseTypeID = BIN_TYPE_ENUM;
						} else {
							baseTypeID = (sbyte) typeTable[baseType];
						}
						lastType = baseType;
						lastTypeIDObj = baseTypeID;
					}

					int length = arr.Length;
					meat[1] = rank;
					meat[2] = (byte) ((length >> 0x00) & 0xFF);
					meat[3] = (byte) ((length >> 0x08) & 0xFF);
					meat[4] = (byte) ((length >> 0x10) & 0xFF);
					meat[5] = (byte) ((length >> 0x18) & 0xFF);
					// Written as a byte, so an enum base shows up as 20 in the head.
					meat[6] = (byte) baseTypeID;
					output.Write(meat);

					if (arrayName != null) {
						writeString(output, arrayName);
					} else {
						writeString(output, arr.GetType().FullName);
					}

					// Elements go through serializeValue one by one. With an enum base, the cache
					// now holds the ENUM tag, so enum elements take the ENUM case of the switch,
					// whose layout equals the enum branch below.
					for(int i = 0; i < length; i++) {
						serializeValue(output, arr.GetValue(i));
					}
				}
			} else if (theValue.GetType().IsEnum) {
				// Enums outside typeTable use the same two-string layout as the ENUM case: the
				// Java-form type name and the ToString() text of the value. A flags combination is
				// therefore sent as its comma-separated ToString text.
				string tname = NestedClassConverter.javaFullName(theValue.GetType().FullName);
				int nameLength = tname.Length;
				string svalue = theValue.ToString();
				int valLength = svalue.Length;
				byteArr = new byte[6 + nameLength*2 + 5 + valLength*2];
				byteArr[0] = (byte) BIN_TYPE_ENUM;
				byteArr[1] = (byte) (0 >> 0x00 & 0xFF);
				byteArr[2] = (byte) (nameLength >> 0x00 & 0xFF);
				byteArr[3] = (byte) (nameLength >> 0x08 & 0xFF);
				byteArr[4] = (byte) (nameLength >> 0x10 & 0xFF);
				byteArr[5] = (byte) (nameLength >> 0x18 & 0xFF);
				char[] charStream = tname.ToCharArray();
				for (int charIndex = 0; charIndex < nameLength; charIndex++) {
					byte highVal = (byte) (charStream[charIndex] >> 0x08 & 0xFF);
					byte lowVal = (byte) (charStream[charIndex] >> 0x00 & 0xFF);
					byteArr[2*charIndex+6] = highVal;
					byteArr[2*charIndex+6+1] = lowVal;
				}
				// Offset of the value header: 6 bytes of name header plus two per name character.
				int offset = 6+nameLength*2;
				byteArr[offset] = (byte) (0 >> 0x00 & 0xFF);
				byteArr[offset+1] = (byte) (valLength >> 0x00 & 0xFF);
				byteArr[offset+2] = (byte) (valLength >> 0x08 & 0xFF);
				byteArr[offset+3] = (byte) (valLength >> 0x10 & 0xFF);
				byteArr[offset+4] = (byte) (valLength >> 0x18 & 0xFF);
				charStream = svalue.ToCharArray();
				for (int charIndex = 0; charIndex < valLength; charIndex++) {
					byte highVal = (byte) (charStream[charIndex] >> 0x08 & 0xFF);
					byte lowVal = (byte) (charStream[charIndex] >> 0x00 & 0xFF);
					byteArr[2*charIndex+offset+5] = highVal;
					byteArr[2*charIndex+offset+6] = lowVal;
				}
				output.Write(byteArr);
			} else {
				// Reached for non-array, non-enum values whose exact type is not in typeTable.
				throw new SerializationException(Messages.getMessage("JNBBINARYFORMATTER_15"));
			}            
		}
    }

	/// <summary>
	/// Untagged string form: 00, 4-byte length low first, then the characters high byte first. It
	/// is used for array names, field names and multi-result names, and deserializeString reads it
	/// back. "ab" becomes 00 02 00 00 00 00 61 00 62.
	/// </summary>
	private void writeString(BinaryWriter output, string theString) {
		int theLength = theString.Length;
		byte[] byteArr = new byte[theLength*2+5];
		
		// BIN_TYPE_NULL means java string
		byteArr[0] = (byte) BIN_TYPE_NULL;
		byteArr[1] = (byte) (theLength >> 0x00 & 0xFF);
		byteArr[2] = (byte) (theLength >> 0x08 & 0xFF);
		byteArr[3] = (byte) (theLength >> 0x10 & 0xFF);
		byteArr[4] = (byte) (theLength >> 0x18 & 0xFF);
		char[] charStream = theString.ToCharArray();
		for (int charIndex = 0; charIndex < theLength; charIndex++) {
			byteArr[2*charIndex+5] = (byte) (charStream[charIndex] >> 0x08 & 0xFF);
			byteArr[2*charIndex+6] = (byte) (charStream[charIndex] >> 0x00 & 0xFF);
		}
		output.Write(byteArr);
	}

	/// <summary>
	/// Same layout as writeString, but into an existing buffer. Returns the index just past the
	/// string, start + 5 + 2n; for a 14-character name at index 7 that is 40.
	/// </summary>
	private int writeStringToArray(byte[] theArray, int start, string theString) {
	    int theLength = theString.Length;
	    // BIN_TYPE_NULL means java string
	    theArray[start] = (byte) BIN_TYPE_NULL;
	    theArray[start+1] = (byte) (theLength >> 0x00 & 0xFF);
	    theArray[start+2] = (byte) (theLength >> 0x08 & 0xFF);
	    theArray[start+3] = (byte) (theLength >> 0x10 & 0xFF);
	    theArray[start+4] = (byte) (theLength >> 0x18 & 0xFF);
	    char[] charStream = theString.ToCharArray();
	    for (int charIndex = 0; charIndex < theLength; charIndex++) {
		theArray[2*charIndex+start+5] = (byte) (charStream[charIndex] >> 0x08 & 0xFF);
		theArray[2*charIndex+start+6] = (byte) (charStream[charIndex] >> 0x00 & 0xFF);
	    }
	    // Callers continue writing at the returned index.
	    return (start+2*theLength+5);
	}

	/// <summary>
	/// Builds the whole value in one buffer: a 7-byte array head (tag 11, rank 1, length, element
	/// tag 1), the .NET type name via writeStringToArray, then 5 bytes per element. The size is (7
	/// + 2n) + (5 + 5L). For an int[] of 2 elements named "System.Int32[]" (14 characters) that is
	/// 35 + 15 = 50 bytes.
	/// </summary>
	private void writeIntArray(BinaryWriter output, int[] theArray) {
	    int length = theArray.Length;
	    string className = theArray.GetType().FullName;
	    int nameLength = className.Length;
	    // The 5 in byteLength is the name's own header, which writeStringToArray writes.
	    int byteLength = 5+length*5;
	    int hdrLength = 2+5+nameLength*2;
	    int wholeThing = hdrLength+byteLength;

	    byte[] byteArr = new byte[wholeThing];

	    // 11 means array
	    byteArr[0] = (byte) 11;
	    // rank
	    byteArr[1] = 1;
	    // length of array
	    byteArr[2] = (byte) ((length >> 0x00) & 0xFF);
	    byteArr[3] = (byte) ((length >> 0x08) & 0xFF);
	    byteArr[4] = (byte) ((length >> 0x10) & 0xFF);
	    byteArr[5] = (byte) ((length >> 0x18) & 0xFF);
	    // 1 means int
	    byteArr[6] = 1;
	    // put in the class name
	    int byteIndex = writeStringToArray(byteArr, 7, className);
	    // put in the array elements
	    int i = 0;
	    // Filling stops exactly at the buffer end, reached after L elements. An empty array writes
	    // only the head and the name.
	    while (byteIndex < wholeThing) {
		int val = theArray[i++];
		// BIN_TYPE_INT
		byteArr[byteIndex] = (byte) 1;
		byteArr[byteIndex+1] = (byte) (val & 0xFF);
		byteArr[byteIndex+2] = (byte) (val >> 0x08 & 0xFF);
		byteArr[byteIndex+3] = (byte) (val >> 0x10 & 0xFF);
		byteArr[byteIndex+4] = (byte) (val >> 0x18 & 0xFF);
		byteIndex += 5;
	    }
	    output.Write(byteArr);
	}
	
	/// <summary>
	/// Same frame as the int[] form, with each ushort widened to an int between 0 and 65535. The
	/// name written is System.UInt16[], while the element tags are int.
	/// </summary>
	private void writeIntArray(BinaryWriter output, ushort[] theArray) {
	    int length = theArray.Length;
	    string className = theArray.GetType().FullName;
	    int nameLength = className.Length;
	    int byteLength = 5+length*5;
	    int hdrLength = 2+5+nameLength*2;
	    int wholeThing = hdrLength+byteLength;

	    byte[] byteArr = new byte[wholeThing];

	    // 11 means array
	    byteArr[0] = (byte) 11;
	    // rank
	    byteArr[1] = 1;
	    // length of array
	    byteArr[2] = (byte) ((length >> 0x00) & 0xFF);
	    byteArr[3] = (byte) ((length >> 0x08) & 0xFF);
	    byteArr[4] = (byte) ((length >> 0x10) & 0xFF);
	    byteArr[5] = (byte) ((length >> 0x18) & 0xFF);
	    // 1 means int
	    byteArr[6] = 1;
	    // put in the class name
	    int byteIndex = writeStringToArray(byteArr, 7, className);
	    // put in the array elements
	    int i = 0;
	    while (byteIndex < wholeThing) {
		int val = theArray[i++];
		// BIN_TYPE_INT
		byteArr[byteIndex] = (byte) 1;
		byteArr[byteIndex+1] = (byte) (val & 0xFF);
		byteArr[byteIndex+2] = (byte) (val >> 0x08 & 0xFF);
		byteArr[byteIndex+3] = (byte) (val >> 0x10 & 0xFF);
		byteArr[byteIndex+4] = (byte) (val >> 0x18 & 0xFF);
		byteIndex += 5;
	    }
	    output.Write(byteArr);
	}

	/// <summary>
	/// Short form: element tag 2 and 3 bytes per element, low byte first, so -2 becomes 02 FE FF.
	/// </summary>
	private void writeShortArray(BinaryWriter output, short[] theArray) {
	    int length = theArray.Length;
	    string className = theArray.GetType().FullName;
	    int nameLength = className.Length;
	    int byteLength = 5+length*3;
	    int hdrLength = 2+5+nameLength*2;
	    int wholeThing = hdrLength+byteLength;

	    byte[] byteArr = new byte[wholeThing];

	    // 11 means array
	    byteArr[0] = (byte) 11;
	    // rank
	    byteArr[1] = 1;
	    // length of array
	    byteArr[2] = (byte) ((length >> 0x00) & 0xFF);
	    byteArr[3] = (byte) ((length >> 0x08) & 0xFF);
	    byteArr[4] = (byte) ((length >> 0x10) & 0xFF);
	    byteArr[5] = (byte) ((length >> 0x18) & 0xFF);
	    // 2 means short
	    byteArr[6] = 2;
	    // put in the class name
	    int byteIndex = writeStringToArray(byteArr, 7, className);
	    // put in the array elements
	    int i = 0;
	    while (byteIndex < wholeThing) {
		short val = theArray[i++];
		// BIN_TYPE_SHORT
		byteArr[byteIndex] = (byte) 2;
		byteArr[byteIndex+1] = (byte) (val & 0xFF);
		byteArr[byteIndex+2] = (byte) (val >> 0x08 & 0xFF);
		byteIndex += 3;
	    }
	    output.Write(byteArr);
	}
	
	/// <summary>
	/// Byte arrays take the short layout, with each byte widened, so 255 becomes 02 FF 00.
	/// </summary>
	private void writeShortArray(BinaryWriter output, byte[] theArray) {
	    int length = theArray.Length;
	    string className = theArray.GetType().FullName;
	    int nameLength = className.Length;
	    int byteLength = 5+length*3;
	    int hdrLength = 2+5+nameLength*2;
	    int wholeThing = hdrLength+byteLength;

	    byte[] byteArr = new byte[wholeThing];

	    // 11 means array
	    byteArr[0] = (byte) 11;
	    // rank
	    byteArr[1] = 1;
	    // length of array
	    byteArr[2] = (byte) ((length >> 0x00) & 0xFF);
	    byteArr[3] = (byte) ((length >> 0x08) & 0xFF);
	    byteArr[4] = (byte) ((length >> 0x10) & 0xFF);
	    byteArr[5] = (byte) ((length >> 0x18) & 0xFF);
	    // 2 means short
	    byteArr[6] = 2;
	    // put in the class name
	    int byteIndex = writeStringToArray(byteArr, 7, className);
	    // put in the array elements
	    int i = 0;
	    while (byteIndex < wholeThing) {
		short val = theArray[i++];
		// BIN_TYPE_SHORT
		byteArr[byteIndex] = (byte) 2;
		byteArr[byteIndex+1] = (byte) (val & 0xFF);
		byteArr[byteIndex+2] = (byte) (val >> 0x08 & 0xFF);
		byteIndex += 3;
	    }
	    output.Write(byteArr);
	}

	/// <summary>
	/// Long form: element tag 3 and 9 bytes per element, low byte first.
	/// </summary>
	private void writeLongArray(BinaryWriter output, long[] theArray) {
	    int length = theArray.Length;
	    string className = theArray.GetType().FullName;
	    int nameLength = className.Length;
	    int byteLength = 5+length*9;
	    int hdrLength = 2+5+nameLength*2;
	    int wholeThing = hdrLength+byteLength;

	    byte[] byteArr = new byte[wholeThing];

	    // 11 means array
	    byteArr[0] = (byte) 11;
	    // rank
	    byteArr[1] = 1;
	    // length of array
	    byteArr[2] = (byte) ((length >> 0x00) & 0xFF);
	    byteArr[3] = (byte) ((length >> 0x08) & 0xFF);
	    byteArr[4] = (byte) ((length >> 0x10) & 0xFF);
	    byteArr[5] = (byte) ((length >> 0x18) & 0xFF);
	    // 3 means long
	    byteArr[6] = 3;
	    // put in the class name
	    int byteIndex = writeStringToArray(byteArr, 7, className);
	    // put in the array elements
	    int i = 0;
	    while (byteIndex < wholeThing) {
		long val = theArray[i++];
		// BIN_TYPE_LONG
		byteArr[byteIndex] = (byte) 3;
		byteArr[byteIndex+1] = (byte) (val & 0xFFL);
		byteArr[byteIndex+2] = (byte) (val >> 0x08 & 0xFFL);
		byteArr[byteIndex+3] = (byte) (val >> 0x10 & 0xFFL);
		byteArr[byteIndex+4] = (byte) (val >> 0x18 & 0xFFL);
		byteArr[byteIndex+5] = (byte) (val >> 0x20 & 0xFFL);
		byteArr[byteIndex+6] = (byte) (val >> 0x28 & 0xFFL);
		byteArr[byteIndex+7] = (byte) (val >> 0x30 & 0xFFL);
		byteArr[byteIndex+8] = (byte) (val >> 0x38 & 0xFFL);
		byteIndex += 9;
	    }
	    output.Write(byteArr);
	}
	
	/// <summary>
	/// uint[] uses the long layout. Each element is widened to long, so values above int.MaxValue
	/// stay positive.
	/// </summary>
	private void writeLongArray(BinaryWriter output, uint[] theArray) {
	    int length = theArray.Length;
	    string className = theArray.GetType().FullName;
	    int nameLength = className.Length;
	    int byteLength = 5+length*9;
	    int hdrLength = 2+5+nameLength*2;
	    int wholeThing = hdrLength+byteLength;

	    byte[] byteArr = new byte[wholeThing];

	    // 11 means array
	    byteArr[0] = (byte) 11;
	    // rank
	    byteArr[1] = 1;
	    // length of array
	    byteArr[2] = (byte) ((length >> 0x00) & 0xFF);
	    byteArr[3] = (byte) ((length >> 0x08) & 0xFF);
	    byteArr[4] = (byte) ((length >> 0x10) & 0xFF);
	    byteArr[5] = (byte) ((length >> 0x18) & 0xFF);
	    // 3 means long
	    byteArr[6] = 3;
	    // put in the class name
	    int byteIndex = writeStringToArray(byteArr, 7, className);
	    // put in the array elements
	    int i = 0;
	    while (byteIndex < wholeThing) {
		long val = theArray[i++];
		// BIN_TYPE_LONG
		byteArr[byteIndex] = (byte) 3;
		byteArr[byteIndex+1] = (byte) (val & 0xFFL);
		byteArr[byteIndex+2] = (byte) (val >> 0x08 & 0xFFL);
		byteArr[byteIndex+3] = (byte) (val >> 0x10 & 0xFFL);
		byteArr[byteIndex+4] = (byte) (val >> 0x18 & 0xFFL);
		byteArr[byteIndex+5] = (byte) (val >> 0x20 & 0xFFL);
		byteArr[byteIndex+6] = (byte) (val >> 0x28 & 0xFFL);
		byteArr[byteIndex+7] = (byte) (val >> 0x30 & 0xFFL);
		byteArr[byteIndex+8] = (byte) (val >> 0x38 & 0xFFL);
		byteIndex += 9;
	    }
	    output.Write(byteArr);
	}

	/// <summary>
	/// Float form: element tag 4 and the four BitConverter bytes of each element, in the machine's
	/// byte order.
	/// </summary>
	private void writeFloatArray(BinaryWriter output, float[] theArray) {
	    int length = theArray.Length;
	    string className = theArray.GetType().FullName;
	    int nameLength = className.Length;
	    int byteLength = 5+length*5;
	    int hdrLength = 2+5+nameLength*2;
	    int wholeThing = hdrLength+byteLength;

	    byte[] byteArr = new byte[wholeThing];

	    // 11 means array
	    byteArr[0] = (byte) 11;
	    // rank
	    byteArr[1] = 1;
	    // length of array
	    byteArr[2] = (byte) ((length >> 0x00) & 0xFF);
	    byteArr[3] = (byte) ((length >> 0x08) & 0xFF);
	    byteArr[4] = (byte) ((length >> 0x10) & 0xFF);
	    byteArr[5] = (byte) ((length >> 0x18) & 0xFF);
	    // 4 means float
	    byteArr[6] = 4;
	    // put in the class name
	    int byteIndex = writeStringToArray(byteArr, 7, className);
	    // put in the array elements
	    int i = 0;
	    while (byteIndex < wholeThing) {
		float f_float = theArray[i++];
		Byte[] floatArr = BitConverter.GetBytes(f_float);
		// BIN_TYPE_FLOAT
		byteArr[byteIndex] = (byte) 4;
		byteArr[byteIndex+1] = floatArr[0];
		byteArr[byteIndex+2] = floatArr[1];
		byteArr[byteIndex+3] = floatArr[2];
		byteArr[byteIndex+4] = floatArr[3];
		byteIndex += 5;
	    }
	    output.Write(byteArr);
	}
	
	/// <summary>
	/// ulong[] uses the float layout; each element goes through the implicit ulong-to-float
	/// conversion before encoding.
	/// </summary>
	private void writeFloatArray(BinaryWriter output, ulong[] theArray) {
	    int length = theArray.Length;
	    string className = theArray.GetType().FullName;
	    int nameLength = className.Length;
	    int byteLength = 5+length*5;
	    int hdrLength = 2+5+nameLength*2;
	    int wholeThing = hdrLength+byteLength;

	    byte[] byteArr = new byte[wholeThing];

	    // 11 means array
	    byteArr[0] = (byte) 11;
	    // rank
	    byteArr[1] = 1;
	    // length of array
	    byteArr[2] = (byte) ((length >> 0x00) & 0xFF);
	    byteArr[3] = (byte) ((length >> 0x08) & 0xFF);
	    byteArr[4] = (byte) ((length >> 0x10) & 0xFF);
	    byteArr[5] = (byte) ((length >> 0x18) & 0xFF);
	    // 4 means float
	    byteArr[6] = 4;
	    // put in the class name
	    int byteIndex = writeStringToArray(byteArr, 7, className);
	    // put in the array elements
	    int i = 0;
	    while (byteIndex < wholeThing) {
		float f_float = theArray[i++];
		Byte[] floatArr = BitConverter.GetBytes(f_float);
		// BIN_TYPE_FLOAT
		byteArr[byteIndex] = (byte) 4;
		byteArr[byteIndex+1] = floatArr[0];
		byteArr[byteIndex+2] = floatArr[1];
		byteArr[byteIndex+3] = floatArr[2];
		byteArr[byteIndex+4] = floatArr[3];
		byteIndex += 5;
	    }
	    output.Write(byteArr);
	}
	
	/// <summary>
	/// Double form: element tag 5 and eight BitConverter bytes per element.
	/// </summary>
	private void writeDoubleArray(BinaryWriter output, double[] theArray) {
	    int length = theArray.Length;
	    string className = theArray.GetType().FullName;
	    int nameLength = className.Length;
	    int byteLength = 5+length*9;
	    int hdrLength = 2+5+nameLength*2;
	    int wholeThing = hdrLength+byteLength;

	    byte[] byteArr = new byte[wholeThing];

	    // 11 means array
	    byteArr[0] = (byte) 11;
	    // rank
	    byteArr[1] = 1;
	    // length of array
	    byteArr[2] = (byte) ((length >> 0x00) & 0xFF);
	    byteArr[3] = (byte) ((length >> 0x08) & 0xFF);
	    byteArr[4] = (byte) ((length >> 0x10) & 0xFF);
	    byteArr[5] = (byte) ((length >> 0x18) & 0xFF);
	    // 5 means double
	    byteArr[6] = 5;
	    // put in the class name
	    int byteIndex = writeStringToArray(byteArr, 7, className);
	    // put in the array elements
	    int i = 0;
	    while (byteIndex < wholeThing) {
		double d_double = theArray[i++];
		Byte[] doubleArr = BitConverter.GetBytes(d_double);
		// BIN_TYPE_DOUBLE
		byteArr[byteIndex] = (byte) 5;
		byteArr[byteIndex+1] = doubleArr[0];
		byteArr[byteIndex+2] = doubleArr[1];
		byteArr[byteIndex+3] = doubleArr[2];
		byteArr[byteIndex+4] = doubleArr[3];
		byteArr[byteIndex+5] = doubleArr[4];
		byteArr[byteIndex+6] = doubleArr[5];
		byteArr[byteIndex+7] = doubleArr[6];
		byteArr[byteIndex+8] = doubleArr[7];
		byteIndex += 9;
	    }
	    output.Write(byteArr);
	}

	/// <summary>
	/// sbyte[] form: element tag 7 and one byte per element, so -1 becomes 07 FF.
	/// </summary>
	private void writeByteArray(BinaryWriter output, sbyte[] theArray) {
	    int length = theArray.Length;
	    string className = theArray.GetType().FullName;
	    int nameLength = className.Length;
	    int byteLength = 5+length*2;
	    int hdrLength = 2+5+nameLength*2;
	    int wholeThing = hdrLength+byteLength;

	    byte[] byteArr = new byte[wholeThing];

	    // 11 means array
	    byteArr[0] = (byte) 11;
	    // rank
	    byteArr[1] = 1;
	    // length of array
	    byteArr[2] = (byte) ((length >> 0x00) & 0xFF);
	    byteArr[3] = (byte) ((length >> 0x08) & 0xFF);
	    byteArr[4] = (byte) ((length >> 0x10) & 0xFF);
	    byteArr[5] = (byte) ((length >> 0x18) & 0xFF);
	    // 7 means byte
	    byteArr[6] = 7;
	    // put in the class name
	    int byteIndex = writeStringToArray(byteArr, 7, className);
	    // put in the array elements
	    int i = 0;
	    while (byteIndex < wholeThing) {
		// The sbyte is reinterpreted as a byte without changing its bits.
		sbyte val = theArray[i++];
		// BIN_TYPE_BYTE
		byteArr[byteIndex] = (byte) 7;
		byteArr[byteIndex+1] = (byte) val;
		byteIndex += 2;
	    }
	    output.Write(byteArr);
	}
	
	/// <summary>
	/// Char layout for ushort[]: element tag 6, a zero byte, then the high and low byte, 4 bytes
	/// per element.
	/// </summary>
	private void writeCharArray(BinaryWriter output, ushort[] theArray) {
	    int length = theArray.Length;
	    string className = theArray.GetType().FullName;
	    int nameLength = className.Length;
	    int byteLength = 5+length*4;
	    int hdrLength = 2+5+nameLength*2;
	    int wholeThing = hdrLength+byteLength;

	    byte[] byteArr = new byte[wholeThing];

	    // 11 means array
	    byteArr[0] = (byte) 11;
	    // rank
	    byteArr[1] = 1;
	    // length of array
	    byteArr[2] = (byte) ((length >> 0x00) & 0xFF);
	    byteArr[3] = (byte) ((length >> 0x08) & 0xFF);
	    byteArr[4] = (byte) ((length >> 0x10) & 0xFF);
	    byteArr[5] = (byte) ((length >> 0x18) & 0xFF);
	    // 6 means char
	    byteArr[6] = 6;
	    // put in the class name
	    int byteIndex = writeStringToArray(byteArr, 7, className);
	    // put in the array elements
	    int i = 0;
	    while (byteIndex < wholeThing) {
		ushort val = theArray[i++];
		// BIN_TYPE_CHAR
		byteArr[byteIndex] = (byte) 6;
		byteArr[byteIndex+1] = 0;
		byte uValByte = (byte) ((val >> 0x08) & 0xFF);
		byte lValByte = (byte) ((val >> 0x00) & 0xFF);
		byteArr[byteIndex+2] = uValByte;
		byteArr[byteIndex+3] = lValByte;
		byteIndex += 4;
	    }
	    output.Write(byteArr);
	}

	/// <summary>
	/// char[] form with the same 4-byte element layout; 'A' becomes 06 00 00 41.
	/// </summary>
	private void writeCharArray(BinaryWriter output, char[] theArray) {
	    int length = theArray.Length;
	    string className = theArray.GetType().FullName;
	    int nameLength = className.Length;
	    int byteLength = 5+length*4;
	    int hdrLength = 2+5+nameLength*2;
	    int wholeThing = hdrLength+byteLength;

	    byte[] byteArr = new byte[wholeThing];

	    // 11 means array
	    byteArr[0] = (byte) 11;
	    // rank
	    byteArr[1] = 1;
	    // length of array
	    byteArr[2] = (byte) ((length >> 0x00) & 0xFF);
	    byteArr[3] = (byte) ((length >> 0x08) & 0xFF);
	    byteArr[4] = (byte) ((length >> 0x10) & 0xFF);
	    byteArr[5] = (byte) ((length >> 0x18) & 0xFF);
	    // 6 means char
	    byteArr[6] = 6;
	    // put in the class name
	    int byteIndex = writeStringToArray(byteArr, 7, className);
	    // put in the array elements
	    int i = 0;
	    while (byteIndex < wholeThing) {
		char val = theArray[i++];
		// A char converts implicitly to its 16-bit code.
		ushort s_short = val;
		
		// BIN_TYPE_CHAR
		byteArr[byteIndex] = (byte) 6;
		byteArr[byteIndex+1] = 0;
		byte uValByte = (byte) ((s_short >> 0x08) & 0xFF);
		byte lValByte = (byte) ((s_short >> 0x00) & 0xFF);
		byteArr[byteIndex+2] = uValByte;
		byteArr[byteIndex+3] = lValByte;
		byteIndex += 4;
	    }
	    output.Write(byteArr);
	}

	/// <summary>
	/// bool[] form: element tag 8 followed by 01 or 00 for each element.
	/// </summary>
	private void writeBoolArray(BinaryWriter output, bool[] theArray) {
	    int length = theArray.Length;
	    string className = theArray.GetType().FullName;
	    int nameLength = className.Length;
	    int byteLength = 5+length*2;
	    int hdrLength = 2+5+nameLength*2;
	    int wholeThing = hdrLength+byteLength;

	    byte[] byteArr = new byte[wholeThing];

	    // 11 means array
	    byteArr[0] = (byte) 11;
	    // rank
	    byteArr[1] = 1;
	    // length of array
	    byteArr[2] = (byte) ((length >> 0x00) & 0xFF);
	    byteArr[3] = (byte) ((length >> 0x08) & 0xFF);
	    byteArr[4] = (byte) ((length >> 0x10) & 0xFF);
	    byteArr[5] = (byte) ((length >> 0x18) & 0xFF);
	    // 8 means bool
	    byteArr[6] = 8;
	    // put in the class name
	    int byteIndex = writeStringToArray(byteArr, 7, className);
	    // put in the array elements
	    int i = 0;
	    while (byteIndex < wholeThing) {
		bool val = theArray[i++];
		// BIN_TYPE_BOOL
		byteArr[byteIndex] = (byte) 8;
		if (val) {
		    byteArr[byteIndex+1] = 1;
		} else {
		    byteArr[byteIndex+1] = 0;
		}
		byteIndex += 2;
	    }
	    output.Write(byteArr);
	}

	/// <summary>
	/// Result of getArrayInfo: how many array levels wrap the innermost element type, and that
	/// innermost type.
	/// </summary>
	private class ArrayInfo {
		public byte rank;
		public Type baseType;

		public ArrayInfo(byte rank, Type baseType) {
			this.rank = rank;
			this.baseType = baseType;
		}
	}

	/// <summary>
	/// Counts array levels by peeling off element types. int[][][] yields rank 3 and Int32; a
	/// non-array type yields rank 0 and itself.
	/// </summary>
	private ArrayInfo getArrayInfo(Type t) {
		byte rank = 0;
		// Each pass moves one array level inward.
		for (; t.IsArray; t = t.GetElementType()) {
			rank++;
		}
		return(new ArrayInfo(rank, t));
	}

	/**
	 * serialization properties
	 */
	public SerializationBinder Binder {
		// Binder, Context and SurrogateSelector do nothing: the setters discard their value, and
		// the getters return null or a new default StreamingContext each time.
		get {
			return null;
		}
		set {
		}
	}

	public StreamingContext Context {
		get {
			return new StreamingContext();
		}
		set {
		}
	}

	public ISurrogateSelector SurrogateSelector {
		get {
			return null;
		}
		set {
		}
	}
    
	// deserialization utilities
	private object deserializeValue(BinaryReader input) {
		// Reads one tag byte and its payload and returns the decoded object. Primitive tags give
		// boxed values, and char comes back as ushort. Java object ids, callbacks and value
		// objects are rebuilt as local wrappers or proxies. Non-primitive arrays come back in a
		// BELTATRAArrayWrapper, and .NET-side value objects in a BELTATRADotNetValueObject. Tag 12
		// and unknown tags throw SerializationException. The stream stays aligned only if every
		// payload is consumed exactly as the sender wrote it.
		Object retVal;
		string typeAsString;
		short typeAsShort;
		byte hiValByte, loValByte;
		ushort charVal;
		// The tag is read signed, so VOID comes back as -1.
		sbyte typeAsSByte = input.ReadSByte();

		// to preserve sign
		long u_long;
		int u_int;
		float u_float;
		
		switch(typeAsSByte) {
		// VOID carries no payload and decodes to null, just like NULL.
		case BIN_TYPE_VOID:
			retVal = null;
			break;
		case BIN_TYPE_NULL:
			retVal = null;
			break;
		// BinaryReader reads little-endian, matching the low-byte-first order that serializeValue
		// writes.
		case BIN_TYPE_INT:
			retVal = input.ReadInt32();
			break;
		case BIN_TYPE_SHORT:
			// The short payload is two bytes, read as Int16.
			retVal = input.ReadInt16();
			break;
		case BIN_TYPE_LONG:
			retVal = input.ReadInt64();
			break;
		// Each unsigned tag is followed by a widened payload that is narrowed back: UINT reads an
		// Int64, USHORT an Int32, ULONG a Single and UBYTE an Int16.
		case BIN_TYPE_UINT:
			u_long = input.ReadInt64();
			// Narrowing a long to uint keeps the low 32 bits, so 4294967295 stays 4294967295.
			retVal = (uint) u_long;
			break;
		case BIN_TYPE_USHORT:
			u_int = input.ReadInt32();
			retVal = (ushort) u_int;
			break;
		case BIN_TYPE_ULONG:
			u_float = input.ReadSingle();
			// Converting the float to ulong drops any fraction.
			retVal = (ulong) u_float;
			break;
		case BIN_TYPE_UBYTE:
			typeAsShort = input.ReadInt16();
			// The UBYTE payload is a short, so an Int16 of 255 gives byte 255.
			retVal = (byte) typeAsShort;
			break;
		case BIN_TYPE_FLOAT:
			retVal = input.ReadSingle();
			break;
		case BIN_TYPE_DOUBLE:
			retVal = input.ReadDouble();
			break;
		case BIN_TYPE_CHAR:
			// can't use 2-byte ReadInt16; not enough range for converting 
			// unsigned to signed char
			byte[] value = (byte[]) input.ReadBytes(3);
			
			// value[0] is the zero filler, so 00 00 41 gives 0x0041.
			hiValByte = value[1];
			loValByte = value[2];
			charVal = (ushort) ((hiValByte << 0x08) | loValByte);
			retVal = charVal;
			break;
		case BIN_TYPE_BYTE:
			// One byte read as sbyte, so FF gives -1.
			retVal = input.ReadSByte();
			break;
		case BIN_TYPE_BOOL:
			// ReadBoolean treats any non-zero byte as true.
			retVal = input.ReadBoolean();
			break;
		// An 8-byte id, then the class name in the untagged string layout.
		case BIN_TYPE_JNBOBJID:
			// 8 bytes for the id
			long objIDasLong = input.ReadInt64();
			// also read the actual class name
			string actualClassName = deserializeString(input);
			bool isFirstTime = false;
			// A leading '*' on the class name is stripped and marks the id as FirstTime. An empty
			// name makes this index access throw.
			if (actualClassName[0] == '*') {
				actualClassName = actualClassName.Substring(1);
				isFirstTime = true;
			}
			// The id is not looked up here; the wrapper just carries the number and the name.
			retVal = new BELTATRAObjID(objIDasLong, actualClassName);
			if (isFirstTime) {
				((BELTATRAObjID) retVal).FirstTime = true;
			}
			break;
		case BIN_TYPE_JNBDOTNETOBJID:
			// 8 bytes for the id
			long dNetObjIDasLong = input.ReadInt64();
			// also read the actual class name
			string dotNetClassName = deserializeString(input);
			// No '*' marker is checked for .NET ids.
			retVal = new BELTATRADotNetObjID(dNetObjIDasLong, dotNetClassName);
			break;
		// Mirrors the callback layout written by serializeValue: sync flag, 8-byte id, 16-bit
		// count, that many interface names, then the class name.
		case BIN_TYPE_JNBCALLBACK:
			// 1-byte sync flag, 8-byte callback id, 2-byte remote interfaces array length,
			// remote interface string, actual class name string
			bool isSync = input.ReadBoolean();
			long callbackID = input.ReadInt64();
			Int16 numInterfaces = input.ReadInt16();
			// The array is sized from the signed 16-bit count read just before.
			string[] interfaces = new string[numInterfaces];
			for (int i = 0; i < numInterfaces; i++) {
				interfaces[i] = deserializeString(input);
			}
			string aClassName = deserializeString(input);
			retVal = new BELTATRACallback(isSync, callbackID, interfaces, aClassName);
			break;
		// The .NET callback form carries exactly one interface name instead of a counted list.
		case BIN_TYPE_JNBDOTNETCALLBACK:
			// 1-byte sync flag, 8-byte callback id,
			// remote interface string, actual class name string
			bool isSyncDotNet = input.ReadBoolean();
			long callbackIDDotNet = input.ReadInt64();
			string interfaceDotNet = deserializeString(input);
			string aDotNetClassName = deserializeString(input);
			retVal = new BELTATRADotNetCallback(isSyncDotNet, callbackIDDotNet, interfaceDotNet, aDotNetClassName);
			break;
		// Plain Java value object: flag and field count, class name, then the fields. An instance
		// of the matching local proxy type is then built and filled, either through setter methods
		// (JavaBean form) or through properties.
		case BIN_TYPE_JNBVALUEOBJ:
			Hashtable fields = new Hashtable();
			byte[] meat = input.ReadBytes(3);
			bool isJavaBean;
			// Only the value 01 means JavaBean; any other byte selects the property-based form.
			if (meat[0] == 0x01) {
				isJavaBean = true;
				} else {
					isJavaBean = false;
				}
				// BitConverter reads in machine order, which on little-endian hardware matches the
				// low-byte-first count the sender writes.
				short numFields = BitConverter.ToInt16(meat, 1);
				string jClassName = deserializeString(input);
				// Each field is a name in the untagged layout followed by a tagged value; a
				// repeated name keeps its last value.
				for (int i = 0; i < numFields; i++) {
					string fieldName = deserializeString(input);
					object fieldVal = deserializeValue(input);
					fields[fieldName] = fieldVal;
				}
				// The class name is resolved first as a known type and, failing that, as a
				// substitute proxy.
				Type jType = ObjectHelper.getType(jClassName);
				if (jType == null) {
					jType = ObjectHelper.getSubstituteProxy(jClassName, null);
				}
					// Only types marked as by-value can be rebuilt this way; any other type
					// throws.
					if (!ObjectWrapper.isByValue(jType)) {
						throw new SerializationException(Messages.getMessage("JNBBINARYFORMATTER_16") + " " + jType.FullName + ".  " + Messages.getMessage("JNBBINARYFORMATTER_17"));
					}
					// The parameterless constructor may be public or non-public.
					ConstructorInfo ci = jType.GetConstructor(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null, Type.EmptyTypes, null);
					retVal = ci.Invoke(null);
					// JavaBean values are applied through get/set method pairs named get<Field>
					// and set<Field>. The setter's parameter type is taken from the getter's
					// return type, and a field without a matching setter is skipped.
					if (isJavaBean) {
                        foreach (string fieldName in fields.Keys) {
                            // The getter lookup also admits static methods, and the getter must
                            // exist because its return type is read right away.
                            MethodInfo getter = jType.GetMethod("get" + fieldName, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static, null, Type.EmptyTypes, null);
                            Type fieldType = getter.ReturnType;
                            MethodInfo setter = jType.GetMethod("set" + fieldName, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static, null, new Type[] { fieldType }, null);
                            if (setter != null) {
                                Type declaringType = setter.DeclaringType;
                                // A setter inherited from a base class is used only if that base
                                // class itself carries ByValueAttribute; otherwise the field is
                                // skipped.
                                if (declaringType != jType) {
                                    Object[] attributes = declaringType.GetCustomAttributes(typeof(ByValueAttribute), false);
                                    if (attributes.Length == 0) {
                                        continue;
                                    }
                                }
                                object fieldVal;
                                // Char members receive the ushort produced by the CHAR tag and
                                // need an explicit conversion. Other primitives are used as
                                // decoded, and everything else goes through convertObjFromJava
                                // with the new object as context.
                                if (fieldType == typeof(char)) {
                                    ushort u_fieldVal = (ushort) fields[fieldName];
                                    fieldVal = (char) u_fieldVal;
                                } else if (fieldType.IsPrimitiveNotPtr()) {
                                    fieldVal = fields[fieldName];
                                } else {
                                    fieldVal = fields[fieldName];
                                    fieldVal = ObjectHelper.convertObjFromJava((ObjectWrapper)retVal, fieldType, fieldVal);
                                }
                                // The setter is invoked with one argument, the converted value.
                                setter.Invoke(retVal, new object[] { fieldVal });
                            }
                        }
					} else {
						// Non-JavaBean values are applied through properties of the same name. The
						// base-class and conversion rules are the same as for the JavaBean form.
						foreach (string fieldName in fields.Keys) {
							PropertyInfo pi = jType.GetProperty(fieldName, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static);
							// GetSetMethod(true) also accepts non-public setters.
							if (pi != null && pi.GetSetMethod(true) != null) {
								Type declaringType = pi.DeclaringType;
								if (declaringType != jType) {
									Object[] attributes = declaringType.GetCustomAttributes(typeof(ByValueAttribute), false);
									if (attributes.Length == 0) {
										continue;
									}
								}
								Type fieldType = pi.PropertyType;
								object fieldVal;
								if (fieldType == typeof(char)) {
									ushort u_fieldVal = (ushort) fields[fieldName];
									fieldVal = (char) u_fieldVal;
								} else if (fieldType.IsPrimitiveNotPtr()) {
									fieldVal = fields[fieldName];
								} else {
									fieldVal = fields[fieldName];
									fieldVal = ObjectHelper.convertObjFromJava((ObjectWrapper)retVal, fieldType, fieldVal);
								}
								// No index arguments are passed, so only non-indexed properties
								// can be set.
								pi.SetValue(retVal, fieldVal, null);
							}
						}
					}
					break;
		// Mapped Java value object: a 16-bit scheme and a 32-bit count, the class name, then the
		// payload for that scheme. The payload is stored in the new proxy's NativeImpl property.
		case BIN_TYPE_JNBMAPPEDOBJ:
			// read in mapping scheme and structure length
			byte[] readBytes = input.ReadBytes(6);
			// Scheme and count share one 6-byte read, at offsets 0 and 2.
			short mappingScheme = BitConverter.ToInt16(readBytes, 0);
			int structLength = BitConverter.ToInt32(readBytes, 2);
			string mjClassName = deserializeString(input);
			Type mjType = ObjectHelper.getType(mjClassName);
			if (mjType == null) {
				mjType = ObjectHelper.getSubstituteProxy(mjClassName, null);
            }
					if (!ObjectWrapper.isByValue(mjType)) {
						throw new SerializationException(Messages.getMessage("JNBBINARYFORMATTER_16") + " " + mjType.FullName + ".  " + Messages.getMessage("JNBBINARYFORMATTER_17"));
					}
					// Unlike the plain case, only a public parameterless constructor is looked up
					// here.
					ConstructorInfo mappedCtor = mjType.GetConstructor(Type.EmptyTypes);
					retVal = mappedCtor.Invoke(null);
					// NativeImpl receives the rebuilt collection or value for every scheme.
					PropertyInfo nativeImplProp = mjType.GetProperty("NativeImpl");
					if (mappingScheme == MAPPING_VECTOR) {
						ArrayList vector = new ArrayList();
                        for (int i = 0; i < structLength; i++) {
                            Object val_ = deserializeValue(input);
                            Type valType;
                            if (val_ != null) {
                                Type val_Type = val_.GetType();
                                ArrayInfo val_Info = getArrayInfo(val_Type);
                                // Elements that are Java ids or Java value objects, or arrays of
                                // them, are converted with object as the target type. Other
                                // elements use their own runtime type.
                                if (val_Info.baseType == typeof(BELTATRAObjID) ||
                                    val_Info.baseType == typeof(BELTATRAValueObject)) {
                                    valType = typeof(object);
                                } else {
                                    valType = val_Type;
                                }
                            } else {
                                valType = typeof(object);
                            }
                            val_ = ObjectHelper.convertObjFromJava((ObjectWrapper) retVal, valType, val_);
                            vector.Add(val_);
                        }
                        // The finished ArrayList replaces the proxy's native value.
                        nativeImplProp.SetValue(retVal, vector, new object[0]);
					} else if (mappingScheme == MAPPING_HASHTABLE) {
						Hashtable hashTable = new Hashtable();
						// Each entry is a key followed by its value, both converted with object as
						// target; a repeated key keeps its last value.
						for (int i = 0; i < structLength; i++) {
							Object key = deserializeValue(input);
							// explicitly prevent conversion to java from .NET
							// key has already been converted
							key = ObjectHelper.convertObjFromJava((ObjectWrapper)retVal, typeof(object), key);
							Object val = deserializeValue(input);
							// explicitly prevent conversion to java from .NET
							// val has already been converted
							val = ObjectHelper.convertObjFromJava((ObjectWrapper)retVal, typeof(object), val);
							hashTable[key] = val;
						}
						nativeImplProp.SetValue(retVal, hashTable, new object[0]);
					} else if (mappingScheme == MAPPING_DATETIME) {
						// The ticks are taken as UTC and turned into local time. Rebuilding from
						// the ticks leaves a DateTime whose Kind is unspecified.
						long timeAsLong = input.ReadInt64();
						DateTime time = new DateTime(timeAsLong);
						time = TimeZone.CurrentTimeZone.ToLocalTime(time);
						timeAsLong = time.Ticks;
						time = new DateTime(timeAsLong);
						nativeImplProp.SetValue(retVal, time, new object[0]);
					} else if (mappingScheme == MAPPING_DECIMAL) {
						// The decimal text is parsed with a fresh culture-independent
						// NumberFormatInfo, matching nf on the sender.
						string stringVersion = (string) deserializeValue(input);
						System.Globalization.NumberFormatInfo nfi = new System.Globalization.NumberFormatInfo();
						decimal number = Decimal.Parse(stringVersion, nfi);
						nativeImplProp.SetValue(retVal, number, new object[0]);
					} else {
						throw new SerializationException(Messages.getMessage("JNBBINARYFORMATTER_18") + " " + mappingScheme);
					}
					break;
		// Mapped .NET value object: the same 6-byte header and class name as above. The result is
		// a BELTATRADotNetValueObject around a DateTime, a decimal, an ArrayList or a Hashtable.
		case BIN_TYPE_JNBDOTNETMAPPEDOBJ:
			meat = input.ReadBytes(6);
			mappingScheme = BitConverter.ToInt16(meat, 0);
			structLength = BitConverter.ToInt32(meat, 2);
			mjClassName = deserializeString(input);
			if (mappingScheme == MAPPING_DATETIME) {
				long timeAsLong = input.ReadInt64();
				// Same UTC-to-local conversion as the Java mapped DateTime.
				DateTime time = new DateTime(timeAsLong);
				time = TimeZone.CurrentTimeZone.ToLocalTime(time);
				timeAsLong = time.Ticks;
				DateTime time2 = new DateTime(timeAsLong);
				retVal = new BELTATRADotNetValueObject(time2);
			} else if (mappingScheme == MAPPING_DECIMAL) {
				string stringVersion = (string) deserializeValue(input);
				System.Globalization.NumberFormatInfo nfi = new System.Globalization.NumberFormatInfo();
				decimal number = Decimal.Parse(stringVersion, nfi);
				retVal = new BELTATRADotNetValueObject(number);
			} else if (mappingScheme == MAPPING_VECTOR) {
				// special-case BELTATRADotNetObjID and BELTATRADotNetValueObject elements, which are looked up
				// as the base object type
				ArrayList vector = new ArrayList();
				for (int i = 0; i < structLength; i++) {
					Object val_ = deserializeValue(input);
					Type valType;
					if (val_ != null) {
						Type val_Type = val_.GetType();
						ArrayInfo val_Info = getArrayInfo(val_Type);
						if (val_Info.baseType == typeof(BELTATRADotNetObjID) || 
						    val_Info.baseType == typeof(BELTATRADotNetValueObject)) {
							// Elements that are .NET ids or .NET value objects, or arrays of them,
							// target the base object type named by ObjectHelper.BaseObjectName; so
							// do nulls.
							valType = ObjectHelper.getType(ObjectHelper.BaseObjectName);
						} else {
							valType = val_Type;
						}
					} else {
						valType = ObjectHelper.getType(ObjectHelper.BaseObjectName);
					}

					// special-case detect ushort in vector (this can occur since Hashtables go from 
					// char to ushort on the wire) -- restore to character before sending into method
					if (val_ != null && val_.GetType() == typeof(ushort)) {
						ushort u_fieldVal = (ushort) val_;
						val_ = (char) u_fieldVal;
						valType = typeof(char);
					}

                    // Each element is converted to its chosen target type before being stored.
                    val_ = ArgConverter.convertOneArg(val_, valType);

					vector.Add(val_);
				}

				// The vector itself is wrapped, not the individual elements.
				retVal = new BELTATRADotNetValueObject(vector);
			} else {
				// any other scheme is read as a hashtable
				Hashtable hashTable = new Hashtable();
				// Any scheme other than DATETIME, DECIMAL and VECTOR is read as count key/value
				// pairs.
				for (int i = 0; i < structLength; i++) {
					Object key = deserializeValue(input);
					// explicitly prevent conversion to java from .NET
					// key has already been converted
					key = ArgConverter.convertOneArg(key, typeof(System.Object));
					Object val = deserializeValue(input);
					// explicitly prevent conversion to java from .NET
					// val has already been converted
					val = ArgConverter.convertOneArg(val, typeof(System.Object));
					// A duplicate key keeps its last value.
					hashTable[key] = val;
				}
				retVal = new BELTATRADotNetValueObject(hashTable);
			}
			break;
		// Plain .NET value object: a 16-bit field count, the class name and the fields. They are
		// applied to a new instance of a registered value type, through fields first and
		// properties second, and the result is wrapped in BELTATRADotNetValueObject.
		case BIN_TYPE_JNBDOTNETVALUEOBJ:
			Hashtable fields2 = new Hashtable();
			meat = input.ReadBytes(2);
			short numFields2 = BitConverter.ToInt16(meat, 0);
			string jClassName2 = deserializeString(input);
			for (int i = 0; i < numFields2; i++) {
				string fieldName = deserializeString(input);
				object fieldVal = deserializeValue(input);
				fields2[fieldName] = fieldVal;
			}
            // Type resolution here uses ArgConverter, not ObjectHelper as for Java value objects.
            Type jType2 = ArgConverter.getType(jClassName2);
			// An unresolved name, or a type not registered as a value type, is refused. The
			// message names the type, or the raw class name if none was found.
			if (jType2 == null || !ObjectRegistry.isValueType(jType2.FullName)) {
				throw new SerializationException(Messages.getMessage("JNBBINARYFORMATTER_16") + " " + (jType2 != null ? jType2.FullName : jClassName2) + ".  " + Messages.getMessage("JNBBINARYFORMATTER_17"));
			}
			// Any parameterless constructor, public or not, is used.
			ConstructorInfo ci2 = jType2.GetConstructor(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null, Type.EmptyTypes, null);
			retVal = ci2.Invoke(null);
			foreach (string fieldName in fields2.Keys) {
				// Fields of any visibility are tried first. A name without such a field falls back
				// to a property of the same name, and a name matching neither is skipped.
				FieldInfo fieldInfo = jType2.GetField(fieldName, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
				if (fieldInfo != null) {
					Type fieldType = fieldInfo.FieldType;
					object fieldVal;
					if (fieldType == typeof(char)) {
						ushort u_fieldVal = (ushort) fields2[fieldName];
						fieldVal = (char) u_fieldVal;
					} else if (fieldType.IsPrimitiveNotPtr()) {
						fieldVal = fields2[fieldName];
					} else {
						fieldVal = fields2[fieldName];
						// Nested .NET value objects are unwrapped to their object; other
						// non-primitive values go through ArgConverter.
						if (fieldVal is BELTATRADotNetValueObject) {
							fieldVal = ((BELTATRADotNetValueObject) fieldVal).TheObject;
						} else {
							fieldVal = ArgConverter.convertOneArg(fieldVal, fieldType);
						}
					}
					// Fields are assigned directly, without going through any property logic.
					fieldInfo.SetValue(retVal, fieldVal);
				} else {
					PropertyInfo prop = jType2.GetProperty(fieldName, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
					if (prop != null) {
						Type fieldType = prop.PropertyType;
						object fieldVal;
						if (fieldType == typeof(char)) {
							ushort u_fieldVal = (ushort) fields2[fieldName];
							fieldVal = (char) u_fieldVal;
						} else if (fieldType.IsPrimitiveNotPtr()) {
							fieldVal = fields2[fieldName];
						} else {
							fieldVal = fields2[fieldName];
							if (fieldVal is BELTATRADotNetValueObject) {
								fieldVal = ((BELTATRADotNetValueObject) fieldVal).TheObject;
							} else {
								fieldVal = ArgConverter.convertOneArg(fieldVal, fieldType);
							}
						}
						// Setting a property that has no set accessor raises ArgumentException,
						// which is caught so that read-only properties are skipped.
						try {
							prop.SetValue(retVal, fieldVal, null);
                        } catch (ArgumentException) {
                            // might be a read-only property; suppress
						}
					}
				}
				}
								// For a struct type, retVal holds a boxed instance that the
								// SetValue calls updated in place; that box is what gets wrapped.
								retVal = new BELTATRADotNetValueObject(retVal);
				break;
				// For tag 10, deserializeString consumes the filler and the length.
				case BIN_TYPE_STRING:
					typeAsString = (string) deserializeString(input);
					retVal = typeAsString;
					break;
				case BIN_TYPE_ENUM:
					// The type name arrives in Java form and is converted to the .NET nested-class
					// form before lookup, first through ObjWrapperInfo and then through
					// ArgConverter.
					typeAsString = NestedClassConverter.dotNetFullName(deserializeString(input), false);
					string enumValue = (string) deserializeString(input);
					Type theType = ObjWrapperInfo.getType(typeAsString);
					if (theType == null) {
						theType = ArgConverter.getType(typeAsString);
					}
					// Enum.Parse takes the member name, or for flags the comma-separated list that
					// ToString produced on the sender.
					retVal = Enum.Parse(theType, enumValue);
					break;
				// Generic array: rank, element count and base tag, the Java type name, then the
				// elements. Primitive element types give a bare array; all others give an array
				// wrapped with the Java name.
				case BIN_TYPE_ARRAY:
					// read 6 bytes; 1-byte rank, 4-byte length, then 1-byte base type id
					byte[] readValue = input.ReadBytes(6);
					sbyte rank = (sbyte) readValue[0];
					// BitConverter reads the length in machine byte order, starting at offset 1.
					int length = BitConverter.ToInt32(readValue, 1);
				sbyte baseTypeID = (sbyte) readValue[5];
				// get array type
				string javaTypeName = (string) deserializeString(input);
				// rank-1 levels of [] are added to the base type: a rank-1 int array gets Int32
				// elements, and a rank-2 one gets Int32[] elements.
				Type baseType = getComponentType(rank-1, baseTypeID);
				bool differentTypeFlag = false;
				// Only rank-1 arrays of primitives take this branch, since a deeper rank makes the
				// element type an array.
				if (baseType.IsPrimitiveNotPtr()) {
					sbyte typeID = (sbyte) typeTable[baseType];
					switch(typeID) {
					case BIN_TYPE_INT:
						// Each element still carries its own tag and is unboxed to the element
						// type. An element whose tag decodes to a different type makes the cast
						// throw.
						int[] uIntArr = new int[length];
						for (int i = 0; i < length; i++) {
							uIntArr[i] = (int) deserializeValue(input);
						}
						retVal = uIntArr;
						break;
					case BIN_TYPE_SHORT:
						short[] shortArr = new short[length];
						for (int i = 0; i < length; i++) {
							shortArr[i] = (short) deserializeValue(input);
						}
						retVal = shortArr;
						break;
					case BIN_TYPE_LONG:
						long[] u_longArr = new long[length];
						for (int i = 0; i < length; i++) {
							u_longArr[i] = (long) deserializeValue(input);
						}
						retVal = u_longArr;
						break;
					case BIN_TYPE_FLOAT:
						float[] u_floatArr = new float[length];
						for (int i = 0; i < length; i++) {
							u_floatArr[i] = (float) deserializeValue(input);
						}
						retVal = u_floatArr;
						break;
					case BIN_TYPE_DOUBLE:
						double[] doubleArr = new double[length];
						for (int i = 0; i < length; i++) {
							doubleArr[i] = (double) deserializeValue(input);
						}
						retVal = doubleArr;
						break;
					// Char elements arrive as ushort and are converted one by one.
					case BIN_TYPE_CHAR:
						char[] charArr = new char[length];
						for (int i = 0; i < length; i++) {
							ushort u_val = (ushort) deserializeValue(input);
							charArr[i] = (char) u_val;
						}
						retVal = charArr;
						break;
					case BIN_TYPE_BYTE:
						sbyte[] sbyteArr = new sbyte[length];
						for (int i = 0; i < length; i++) {
							sbyteArr[i] = (sbyte) deserializeValue(input);
						}
						retVal = sbyteArr;
						break;
					case BIN_TYPE_BOOL:
						bool[] boolArr = new bool[length];
						for (int i = 0; i < length; i++) {
							boolArr[i] = (bool) deserializeValue(input);
						}
						retVal = boolArr;
						break;
					default:
						throw new SerializationException(Messages.getMessage("JNBBINARYFORMATTER_19"));
					}
				} else {
					// Elements are collected first, because the final element type is known only
					// after all of them are read.
					ArrayList vector = new ArrayList();
                    ArrayList beltatraArrayWrappers = new ArrayList();
					for (int i = 0; i < length; i++) {
						object val = deserializeValue(input);

                        // Positions of nested array wrappers are remembered, so they can be
                        // unwrapped once the element type is settled.
                        if (val is BELTATRAArrayWrapper) {
                            beltatraArrayWrappers.Add(i);
	                    }

                        Type typeAsType = null;
                        if (val != null) {
                            // arrays of arrays are wrapped in BELTATRAArrayWrapper objects which contain the
                            // actual type of the array
                            if (val is BELTATRAArrayWrapper) {
                                // For a nested array the comparison uses the inner array's type,
                                // for example string[] against a declared string[] element type.
                                typeAsType = ((BELTATRAArrayWrapper) val).Array.GetType();
                            } else {
                                typeAsType = val.GetType();
                            }
                        }
                        // Any non-null element whose type differs from the declared one switches
                        // the whole array to Object elements at the same depth. For example, a
                        // BELTATRAObjID in a string array does this.
                        if (val != null && !baseType.Equals(typeAsType)) {
                            differentTypeFlag = true;
                        }

                        // the declared base type may not be the type of the elements (e.g. array of Objects)
                        vector.Add(val);
                                            }
                    // getComponentType(rank - 1, 12) yields System.Object with rank-1 levels of
                    // [].
                    if (differentTypeFlag) {
                        baseType = getComponentType(rank - 1, 12);
                    }

                    // anything coming in array wrappers needs to "dig" an extra level
                    if (baseType.IsArray) {
                        // Wrappers are replaced by their arrays only when the element type is
                        // itself an array. Otherwise they stay as wrapper objects inside an object
                        // array.
                        foreach (Object obj in beltatraArrayWrappers) {
                            int index = (int) obj;
                            BELTATRAArrayWrapper jaw = (BELTATRAArrayWrapper) vector[index];
                            if (jaw != null) {
                                vector[index] = jaw.Array;
	            }
	        }

                    }

                    // ArrayList.ToArray(Type) needs every element to be assignable to the element
                    // type.
                    Array newArr = vector.ToArray(baseType);
					// The wrapper keeps the Java array name, which serializeValue writes back when
					// this wrapper is sent again.
					retVal = new BELTATRAArrayWrapper(javaTypeName, newArr);
				}
				break;
		// Tag 12 is refused on input as it is on output.
		case BIN_TYPE_OBJECT:
			throw new SerializationException(Messages.getMessage("JNBBINARYFORMATTER_20"));
				// Any other tag is refused, including 25 and the Java-wrapper tags that are only
				// used locally.
				default:
					throw new SerializationException(Messages.getMessage("JNBBINARYFORMATTER_21"));
				}

				return retVal;
    }

	/// <summary>
	/// Reads the untagged string layout: one byte that is skipped, a 4-byte length, then two bytes
	/// per character, high byte first. It is used directly for names and after the tag for tag-10
	/// strings. For 00 02 00 00 00 00 48 00 69 it returns "Hi".
	/// </summary>
	private string deserializeString(BinaryReader input) {
		// The first of the five bytes is either a tag or the 00 filler, depending on the caller,
		// and is ignored.
		byte[] lenBytes = input.ReadBytes(5);
		// skip over type designator
		
		int strLen = BitConverter.ToInt32(lenBytes, 1);
		// A zero length gives an empty string and reads no character bytes.
		char[] buffer = new char[strLen];
		byte[] wholeString = input.ReadBytes(strLen*2);
		for (int i = 0; i < strLen; i++) {
			byte hi_ = wholeString[2*i];
			byte lo_ = wholeString[2*i+1];
			// Combines the high and low byte into one UTF-16 code unit.
			buffer[i] = (char) ((hi_ << 0x08) | lo_);
		}
		string theString = new String(buffer);
		return theString;
	}

    /// <summary>
    /// Maps a base element tag to a .NET type name and appends one [] per remaining rank, so (1,
    /// BIN_TYPE_STRING) gives System.String[]. Tags outside the listed ones throw. Type.GetType
    /// resolves the name without an assembly, searching the calling assembly and mscorlib, so the
    /// BELTATRA types must be found there.
    /// </summary>
    private Type getComponentType(int rank, sbyte baseTypeID) {
        String name;
        switch(baseTypeID) {
        case BIN_TYPE_INT:
            name = "System.Int32";
            break;
        case BIN_TYPE_SHORT:
            name = "System.Int16";
            break;
        case BIN_TYPE_LONG:
            name = "System.Int64";
            break;
        case BIN_TYPE_FLOAT:
            name = "System.Single";
            break;
        case BIN_TYPE_DOUBLE:
            name = "System.Double";
            break;
        case BIN_TYPE_CHAR:
            name = "System.Char";
            break;
        case BIN_TYPE_BYTE:
            name = "System.SByte";
            break;
        case BIN_TYPE_BOOL:
            name = "System.Boolean";
            break;
        case BIN_TYPE_STRING:
            name = "System.String";
            break;
	case BIN_TYPE_JNBOBJID:
            name = "com.renrador.obrabex.BELTATRAObjID";
            break;
	case BIN_TYPE_OBJECT:
            name = "System.Object";
            break;
	case BIN_TYPE_JNBCALLBACK:
            name = "com.renrador.obrabex.BELTATRACallback";
            break;
	case BIN_TYPE_JNBVALUEOBJ:
            name = "com.renrador.obrabex.BELTATRAValueObject";
            break;
        default:
            throw new SerializationException(Messages.getMessage("JNBBINARYFORMATTER_22"));
        }

        // now deal with arrays
        for (int arrIdx = 0; arrIdx < rank; arrIdx++) {
            // Each remaining rank adds one []; rank 0 returns the base type itself.
            name = name + "[]";
        }

        return Type.GetType(name);
    }

	/// <summary>
	/// A type counts as a proxy when its assembly's AssemblyDescriptionAttribute is exactly
	/// "jnbproxies". serializeValue uses this to choose the class name sent for Java value objects.
	/// </summary>
	private bool isProxy(Type theType) {
		Assembly ass = theType.Assembly;
		AssemblyDescriptionAttribute nameAtt = (AssemblyDescriptionAttribute) Attribute.GetCustomAttribute(ass,
                    typeof(AssemblyDescriptionAttribute));
		// An assembly without a description attribute is never treated as a proxy assembly.
		if (nameAtt == null) {
			// class not marked, can't be proxy
			return false;
		} else if (nameAtt.Description == "jnbproxies") {
			// class is mapped; don't need to check further
			return true;
		}
		return false;
     }
    }
}
