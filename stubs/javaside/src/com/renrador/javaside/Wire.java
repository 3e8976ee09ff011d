// Stand-in for the bridge's Java side: the real Java half is not part of this project and can't
// be had. Written from what the .NET runtime (007_comrenrador, BELTATRABinaryFormatter and the
// TCP transport sinks) writes and reads.
package com.renrador.javaside;

import java.io.ByteArrayOutputStream;
import java.io.EOFException;
import java.io.IOException;
import java.io.InputStream;
import java.io.OutputStream;
import java.math.BigDecimal;
import java.util.ArrayList;
import java.util.Date;
import java.util.LinkedHashMap;
import java.util.List;
import java.util.Map;
import java.util.zip.DataFormatException;
import java.util.zip.Deflater;
import java.util.zip.Inflater;

/**
 * The wire format both directions share: the framing (5-byte preamble "JNB7" + mode, int32
 * little-endian body length, a second length when the body is raw DEFLATE) and the tagged values.
 */
public final class Wire {
    private Wire() {}

    // value tags (BIN_TYPE_*)
    public static final int VOID = -1, NULL = 0, INT = 1, SHORT = 2, LONG = 3, FLOAT = 4, DOUBLE = 5,
            CHAR = 6, BYTE = 7, BOOL = 8, JAVAOBJID = 9, STRING = 10, ARRAY = 11, OBJECT = 12,
            CALLBACK = 13, VALUEOBJ = 14, MAPPEDOBJ = 15, DOTNETOBJID = 16, DOTNETCALLBACK = 17,
            DOTNETVALUEOBJ = 18, DOTNETMAPPEDOBJ = 19, ENUM = 20, UINT = 21, USHORT = 22, ULONG = 23,
            UBYTE = 24, MULTIRESULT = 25;
    // mapping schemes of mapped value objects
    public static final int MAP_VECTOR = 1, MAP_HASHTABLE = 2, MAP_DATETIME = 3, MAP_DECIMAL = 4;
    // exception reply kinds
    public static final int INTERNAL_ERROR = 0, INVALID_REQUEST = 1, EXCEPTION = 2;
    /** .NET ticks (100 ns since 0001-01-01) at the Java epoch. */
    public static final long TICKS_AT_EPOCH = 621355968000000000L;
    /** The .NET side deflates a body from this size on; this side does the same with replies. */
    public static final int COMPRESS_AT = 100000;
    /** The "nothing" a void call returns, so that it differs from a null result. */
    public static final Object VOID_RESULT = new Object() {
        public String toString() { return "void"; }
    };

    // ---------------------------------------------------------------- framing

    /** One message as read: its (inflated) body and the mode character of its preamble. */
    public static final class Frame {
        public final byte[] body;
        public final char mode;
        Frame(byte[] body, char mode) { this.body = body; this.mode = mode; }
        /** Modes '0', '1' and '2' ask for Java enums to be mapped to .NET enums; '3'-'5' don't. */
        public boolean mapEnums() { return mode <= '2'; }
        /** Modes '2' and '5' ask for a reply that is not compressed. */
        public boolean mayCompressReply() { return mode != '2' && mode != '5'; }
    }

    /** Reads one message; null when the peer closed the connection between messages. */
    public static Frame readFrame(InputStream in) throws IOException {
        byte[] pre = new byte[5];
        int first = in.read();
        if (first < 0) return null;
        pre[0] = (byte) first;
        readFully(in, pre, 1, 4);
        if (pre[0] != 'J' || pre[1] != 'N' || pre[2] != 'B' || pre[3] != '7' || pre[4] < '0' || pre[4] > '5')
            throw new IOException("bad preamble");
        boolean compressed = pre[4] == '1' || pre[4] == '4';
        int length = readIntLE(in);
        int rawLength = compressed ? readIntLE(in) : length;
        if (length < 0 || rawLength < 0) throw new IOException("bad length");
        byte[] body = new byte[length];
        readFully(in, body, 0, length);
        return new Frame(compressed ? inflate(body, rawLength) : body, (char) pre[4]);
    }

    /** Writes one message in a single write: mode '1' (raw DEFLATE) when compress, else '0'. */
    public static void writeFrame(OutputStream out, byte[] body, boolean compress) throws IOException {
        byte[] payload = compress ? deflate(body) : body;
        ByteArrayOutputStream all = new ByteArrayOutputStream(payload.length + 13);
        all.write(new byte[] {'J', 'N', 'B', '7', (byte) (compress ? '1' : '0')});
        writeIntLE(all, payload.length);
        if (compress) writeIntLE(all, body.length);
        all.write(payload);
        out.write(all.toByteArray());
        out.flush();
    }

    static void readFully(InputStream in, byte[] b, int off, int len) throws IOException {
        while (len > 0) {
            int n = in.read(b, off, len);
            if (n < 0) throw new EOFException("connection closed inside a message");
            off += n;
            len -= n;
        }
    }

    static int readIntLE(InputStream in) throws IOException {
        byte[] b = new byte[4];
        readFully(in, b, 0, 4);
        return (b[0] & 0xFF) | (b[1] & 0xFF) << 8 | (b[2] & 0xFF) << 16 | (b[3] & 0xFF) << 24;
    }

    static void writeIntLE(OutputStream out, int v) throws IOException {
        out.write(new byte[] {(byte) v, (byte) (v >> 8), (byte) (v >> 16), (byte) (v >> 24)});
    }

    static byte[] inflate(byte[] data, int rawLength) throws IOException {
        Inflater inf = new Inflater(true);
        // with nowrap the inflater wants one byte past the end of the deflated data
        byte[] input = new byte[data.length + 1];
        System.arraycopy(data, 0, input, 0, data.length);
        inf.setInput(input);
        byte[] out = new byte[rawLength];
        int got = 0;
        try {
            while (got < rawLength && !inf.finished()) {
                int n = inf.inflate(out, got, rawLength - got);
                if (n == 0 && (inf.needsInput() || inf.needsDictionary())) break;
                got += n;
            }
        } catch (DataFormatException e) {
            throw new IOException("bad deflated body: " + e.getMessage());
        } finally {
            inf.end();
        }
        if (got != rawLength) throw new IOException("deflated body shorter than announced");
        return out;
    }

    static byte[] deflate(byte[] data) {
        Deflater def = new Deflater(Deflater.DEFAULT_COMPRESSION, true);
        def.setInput(data);
        def.finish();
        ByteArrayOutputStream out = new ByteArrayOutputStream(data.length / 2 + 64);
        byte[] buf = new byte[8192];
        while (!def.finished()) out.write(buf, 0, def.deflate(buf));
        def.end();
        return out.toByteArray();
    }

    // ---------------------------------------------------------------- holders for values

    /** An object id: a Java object (tag 9) or a .NET object (tag 16), with its class name. */
    public static final class Ref {
        public final boolean dotNet;
        public final long id;
        public final String className;
        public Ref(boolean dotNet, long id, String className) {
            this.dotNet = dotNet; this.id = id; this.className = className;
        }
        public String toString() { return (dotNet ? "object @" : "javaobject @") + id + " " + className; }
    }

    /** An array as received, with the type name the sender gave it (kept by the client). */
    public static final class Arr {
        public final String typeName;
        public final Object array;
        public Arr(String typeName, Object array) { this.typeName = typeName; this.array = array; }
    }

    /** An enum value by type name and symbol. */
    public static final class EnumVal {
        public final String typeName, name;
        public EnumVal(String typeName, String name) { this.typeName = typeName; this.name = name; }
    }

    /** A by-value object: class name and its fields (or bean properties) by name. */
    public static final class ValueObj {
        public final String className;
        public final boolean bean;
        public final Map<String, Object> fields;
        public ValueObj(String className, boolean bean, Map<String, Object> fields) {
            this.className = className; this.bean = bean; this.fields = fields;
        }
    }

    /** A callback reference: its id, whether calls wait for a result, its interfaces. */
    public static final class CallbackRef {
        public final boolean sync;
        public final long id;
        public final String[] interfaces;
        public final String className;
        public CallbackRef(boolean sync, long id, String[] interfaces, String className) {
            this.sync = sync; this.id = id; this.interfaces = interfaces; this.className = className;
        }
    }

    /** The result of a .NET ref/out call: values by name. */
    public static final class Multi {
        public final Map<String, Object> values;
        public Multi(Map<String, Object> values) { this.values = values; }
    }

    // ---------------------------------------------------------------- writing

    /** A message body being written; numbers little-endian, text UTF-16 big-endian. */
    public static class Out extends ByteArrayOutputStream {
        public Out raw(int... bytes) { for (int b : bytes) write(b); return this; }
        public Out i16(int v) { write(v); write(v >> 8); return this; }
        public Out i32(int v) { write(v); write(v >> 8); write(v >> 16); write(v >> 24); return this; }
        public Out i64(long v) { for (int i = 0; i < 8; i++) write((int) (v >> (8 * i))); return this; }
        /** The untagged string used inside values: a 0 byte, int32 length, UTF-16BE chars. */
        public Out name(String s) {
            write(0);
            i32(s.length());
            for (int i = 0; i < s.length(); i++) { char c = s.charAt(i); write(c >> 8); write(c); }
            return this;
        }
        public Out nul() { write(NULL); return this; }
        public Out voidv() { write(VOID); return this; }
        public Out intv(int v) { write(INT); return i32(v); }
        public Out shortv(short v) { write(SHORT); return i16(v); }
        public Out longv(long v) { write(LONG); return i64(v); }
        public Out floatv(float v) { write(FLOAT); return i32(Float.floatToIntBits(v)); }
        public Out doublev(double v) { write(DOUBLE); return i64(Double.doubleToLongBits(v)); }
        public Out charv(char c) { return raw(CHAR, 0, c >> 8, c & 0xFF); }
        public Out bytev(byte b) { return raw(BYTE, b); }
        public Out boolv(boolean b) { return raw(BOOL, b ? 1 : 0); }
        /** A string value (tag 10), or null. */
        public Out str(String s) { if (s == null) return nul(); write(STRING); return name(s); }
        public Out objId(int tag, long id, String className) { write(tag); i64(id); return name(className); }
        public Out arrayHead(int rank, int length, int baseTag, String typeName) {
            raw(ARRAY, rank);
            i32(length);
            write(baseTag);
            return name(typeName);
        }
        public Out strArray(String[] a) {
            arrayHead(1, a.length, STRING, "[Ljava.lang.String;");
            for (String s : a) str(s);
            return this;
        }
        /** Writes one of the value kinds this side builds itself (not Java objects to register). */
        public Out plain(Object v) {
            if (v == null) return nul();
            if (v == VOID_RESULT) return voidv();
            if (v instanceof String) return str((String) v);
            if (v instanceof Integer) return intv((Integer) v);
            if (v instanceof Short) return shortv((Short) v);
            if (v instanceof Long) return longv((Long) v);
            if (v instanceof Float) return floatv((Float) v);
            if (v instanceof Double) return doublev((Double) v);
            if (v instanceof Character) return charv((Character) v);
            if (v instanceof Byte) return bytev((Byte) v);
            if (v instanceof Boolean) return boolv((Boolean) v);
            if (v instanceof Ref) {
                Ref r = (Ref) v;
                return objId(r.dotNet ? DOTNETOBJID : JAVAOBJID, r.id, r.className);
            }
            if (v instanceof EnumVal) { write(ENUM); name(((EnumVal) v).typeName); return name(((EnumVal) v).name); }
            if (v instanceof String[]) return strArray((String[]) v);
            if (v instanceof Object[]) {
                Object[] a = (Object[]) v;
                arrayHead(1, a.length, OBJECT, "[Ljava.lang.Object;");
                for (Object e : a) plain(e);
                return this;
            }
            throw new IllegalArgumentException("cannot write a " + v.getClass().getName());
        }
    }

    // ---------------------------------------------------------------- reading

    /**
     * Reads a message body. The hooks decide what object ids, by-value objects, callbacks and
     * enums become; by default they stay holders.
     */
    public static class In {
        final byte[] b;
        int pos;

        public In(byte[] body) { b = body; }

        public boolean atEnd() { return pos >= b.length; }
        void need(int n) throws IOException { if (pos + n > b.length) throw new EOFException("message ends early"); }
        public int u8() throws IOException { need(1); return b[pos++] & 0xFF; }
        public int s8() throws IOException { need(1); return b[pos++]; }
        public short i16() throws IOException { need(2); int v = (b[pos] & 0xFF) | b[pos + 1] << 8; pos += 2; return (short) v; }
        public int i32() throws IOException {
            need(4);
            int v = (b[pos] & 0xFF) | (b[pos + 1] & 0xFF) << 8 | (b[pos + 2] & 0xFF) << 16 | (b[pos + 3] & 0xFF) << 24;
            pos += 4;
            return v;
        }
        public long i64() throws IOException { long lo = i32() & 0xFFFFFFFFL; return lo | (long) i32() << 32; }
        public String name() throws IOException {
            u8(); // type designator, ignored as on the .NET side
            int n = i32();
            if (n < 0) throw new IOException("bad string length");
            need(2 * n);
            char[] c = new char[n];
            for (int i = 0; i < n; i++, pos += 2) c[i] = (char) ((b[pos] & 0xFF) << 8 | (b[pos + 1] & 0xFF));
            return new String(c);
        }
        public void expect(int b1, int b2, String what) throws IOException {
            if (u8() != b1 || u8() != b2) throw new IOException("bad " + what);
        }

        /** Reads one tagged value. */
        public Object value() throws Exception {
            int tag = s8();
            switch (tag) {
                case VOID: return VOID_RESULT;
                case NULL: return null;
                case INT: return i32();
                case SHORT: return i16();
                case LONG: return i64();
                case FLOAT: return Float.intBitsToFloat(i32());
                case DOUBLE: return Double.longBitsToDouble(i64());
                case CHAR: { u8(); int hi = u8(); return (char) (hi << 8 | u8()); }
                case BYTE: return (byte) s8();
                case BOOL: return u8() != 0;
                case STRING: return name();
                case UINT: return i64();
                case USHORT: return i32();
                case ULONG: return Float.intBitsToFloat(i32());
                case UBYTE: return i16();
                case JAVAOBJID: { long id = i64(); return javaObject(id, name()); }
                case DOTNETOBJID: { long id = i64(); return dotNetObject(id, name()); }
                case ARRAY: return array();
                case ENUM: { String t = name(); return enumValue(t, name()); }
                case CALLBACK: {
                    boolean sync = u8() != 0;
                    long id = i64();
                    String[] ifaces = new String[i16()];
                    for (int i = 0; i < ifaces.length; i++) ifaces[i] = name();
                    return callback(new CallbackRef(sync, id, ifaces, name()));
                }
                case DOTNETCALLBACK: {
                    boolean sync = u8() != 0;
                    long id = i64();
                    String iface = name();
                    return callback(new CallbackRef(sync, id, new String[] {iface}, name()));
                }
                case VALUEOBJ: case DOTNETVALUEOBJ: {
                    boolean bean = tag == VALUEOBJ && u8() == 1;
                    int n = i16();
                    String cls = name();
                    Map<String, Object> fields = new LinkedHashMap<>();
                    for (int i = 0; i < n; i++) { String f = name(); fields.put(f, value()); }
                    return valueObject(new ValueObj(cls, bean, fields));
                }
                case MAPPEDOBJ: case DOTNETMAPPEDOBJ: {
                    int scheme = i16();
                    int n = i32();
                    String cls = name();
                    switch (scheme) {
                        case MAP_VECTOR: {
                            List<Object> list = new ArrayList<>();
                            for (int i = 0; i < n; i++) list.add(value());
                            return mapped(cls, list);
                        }
                        case MAP_DATETIME: return mapped(cls, new Date((i64() - TICKS_AT_EPOCH) / 10000));
                        case MAP_DECIMAL: return mapped(cls, new BigDecimal((String) value()));
                        default: { // the .NET side reads any other scheme as a hashtable
                            Map<Object, Object> map = new LinkedHashMap<>();
                            for (int i = 0; i < n; i++) { Object k = value(); map.put(k, value()); }
                            return mapped(cls, map);
                        }
                    }
                }
                case MULTIRESULT: {
                    int n = i32();
                    Map<String, Object> values = new LinkedHashMap<>();
                    for (int i = 0; i < n; i++) { String k = name(); values.put(k, value()); }
                    return new Multi(values);
                }
                default:
                    throw new IOException("unknown value tag " + tag);
            }
        }

        Object array() throws Exception {
            int rank = u8();
            int length = i32();
            int baseTag = s8();
            String typeName = name();
            if (length < 0) throw new IOException("bad array length");
            Object arr;
            if (rank == 1 && baseTag >= INT && baseTag <= BOOL) {
                Class<?> c = baseTag == INT ? int.class : baseTag == SHORT ? short.class : baseTag == LONG ? long.class
                        : baseTag == FLOAT ? float.class : baseTag == DOUBLE ? double.class : baseTag == CHAR ? char.class
                        : baseTag == BYTE ? byte.class : boolean.class;
                arr = java.lang.reflect.Array.newInstance(c, length);
                for (int i = 0; i < length; i++) java.lang.reflect.Array.set(arr, i, value());
            } else {
                Object[] a = new Object[length];
                for (int i = 0; i < length; i++) a[i] = value();
                arr = a;
            }
            return array(typeName, arr);
        }

        // hooks
        protected Object javaObject(long id, String className) throws Exception {
            return new Ref(false, id, className.startsWith("*") ? className.substring(1) : className);
        }
        protected Object dotNetObject(long id, String className) throws Exception { return new Ref(true, id, className); }
        protected Object array(String typeName, Object array) throws Exception { return array; }
        protected Object enumValue(String typeName, String name) throws Exception { return new EnumVal(typeName, name); }
        protected Object callback(CallbackRef cb) throws Exception { return cb; }
        protected Object valueObject(ValueObj vo) throws Exception { return vo; }
        /** A mapped value: a List (vector), a Map (hashtable), a Date or a BigDecimal. */
        protected Object mapped(String className, Object value) throws Exception { return value; }
    }
}
