// Stand-in for the bridge's Java side: the real Java half is not part of this project and can't
// be had. It serves the calls of the .NET runtime's IJNBDispatcher (007_comrenrador,
// obrabex/SelleBex.cs) for real, by reflection on this JVM.
package com.renrador.javaside;

import java.io.IOException;
import java.io.PrintWriter;
import java.io.StringWriter;
import java.lang.reflect.Array;
import java.lang.reflect.Constructor;
import java.lang.reflect.Executable;
import java.lang.reflect.Field;
import java.lang.reflect.InvocationTargetException;
import java.lang.reflect.Method;
import java.lang.reflect.Modifier;
import java.math.BigDecimal;
import java.util.ArrayDeque;
import java.util.ArrayList;
import java.util.Arrays;
import java.util.Collection;
import java.util.Date;
import java.util.Deque;
import java.util.LinkedHashSet;
import java.util.List;
import java.util.Map;
import java.util.Set;
import java.util.TreeMap;
import java.util.concurrent.Callable;
import java.util.concurrent.ConcurrentHashMap;
import java.util.concurrent.ExecutorService;
import java.util.concurrent.Executors;

/** The Java side's dispatcher (dispatcher id 0): reads a request body, runs it, writes the reply body. */
public final class Dispatcher {
    private Dispatcher() {}

    public static final ObjectTable TABLE = new ObjectTable();

    // method ids (the formatter's JNBD_*_ID table) of the IJNBDispatcher methods
    static final int CONSTRUCT = 0, RELEASE = 1, STATIC_CALL = 2, VIRTUAL_CALL = 12,
            GET_INSTANCE_FIELD = 22, SET_INSTANCE_FIELD = 31, GET_STATIC_FIELD = 40, SET_STATIC_FIELD = 49,
            POLL = 58, CLOSE = 59, SYNCHRONIZED_CALL = 60, GET_VALUE = 61, GET_VALUE_ARRAY = 62, ADD_REFERENCE = 103;
    /** Result kinds in id-table order; calls use all ten, field accessors the last nine. */
    static final Class<?>[] KINDS = {void.class, int.class, short.class, long.class, float.class, double.class,
            char.class, byte.class, boolean.class, Object.class};
    static final int HRESULT_DEFAULT = 0x80131500;

    /** Number of arguments the .NET side writes for a method id, in IJNBDispatcher order; -1 if not one of them. */
    static int argCount(int m) {
        if (m == CONSTRUCT || m == 30 || m == 48) return 3;
        if (m == RELEASE || m == ADD_REFERENCE) return 1;
        if (m >= STATIC_CALL && m <= 21 || m >= SET_INSTANCE_FIELD && m <= 39 || m >= SET_STATIC_FIELD && m <= 57
                || m == SYNCHRONIZED_CALL) return 4;
        if (m >= GET_INSTANCE_FIELD && m <= 29 || m >= GET_STATIC_FIELD && m <= 47 || m == GET_VALUE || m == GET_VALUE_ARRAY) return 2;
        if (m == POLL || m == CLOSE) return 0;
        return -1;
    }

    // ---------------------------------------------------------------- requests

    static final class Request {
        int method;
        Object[] args;
        String thread;
    }

    /** Handles one request body; never throws: failures become exception replies. */
    public static byte[] handle(Wire.Frame frame) {
        Request r;
        try {
            r = parse(frame.body);
        } catch (Exception e) {
            return errorReply(Wire.INVALID_REQUEST, "invalid request: " + e, e);
        }
        Callable<byte[]> work = () -> execute(r, frame.mapEnums());
        try {
            // a call marked with a .NET thread id runs on the Java thread kept for that id
            return r.thread == null ? work.call() : threadFor(r.thread).submit(work).get();
        } catch (Exception e) {
            return errorReply(Wire.INTERNAL_ERROR, e.toString(), e);
        }
    }

    static Request parse(byte[] body) throws Exception {
        Wire.In in = new ServerIn(body);
        in.expect(0xFF, 0xFF, "call header");
        int dispatcher = in.u8();
        if (dispatcher != 0) throw new IOException("dispatcher id " + dispatcher + " is not the Java side's (0)");
        Request r = new Request();
        r.method = in.u8();
        int n = argCount(r.method);
        if (n < 0) throw new IOException("method id " + r.method + " is not served by the Java side");
        r.args = new Object[n];
        for (int i = 0; i < n; i++) r.args[i] = in.value();
        int b1 = in.u8(), b2 = in.u8();
        if (b1 == 0xFF && b2 == 0x01) {
            StringBuilder id = new StringBuilder();
            for (int i = 0; i < 16; i++) id.append(String.format("%02x", in.u8()));
            r.thread = id.toString();
            b1 = in.u8();
            b2 = in.u8();
        }
        if (b1 != 0 || b2 != 0 || !in.atEnd()) throw new IOException("bad call trailer");
        return r;
    }

    private static final Map<String, ExecutorService> THREADS = new ConcurrentHashMap<>();

    static ExecutorService threadFor(String key) {
        return THREADS.computeIfAbsent(key, k -> Executors.newSingleThreadExecutor(task -> {
            Thread t = new Thread(task, "javaside-thread-" + k);
            t.setDaemon(true);
            return t;
        }));
    }

    static byte[] execute(Request r, boolean mapEnums) {
        int m = r.method;
        Object[] a = r.args;
        try {
            Wire.Out o = new Wire.Out();
            o.raw(0xFF, 0xFE, 0, m);
            if (m == CONSTRUCT) {
                Class<?> c = loadClass((String) a[0]);
                Constructor<?> k = constructor(c, types(a[1]));
                TABLE.claim(writeId(o, k.newInstance(coerceArgs(a[2], k.getParameterTypes()))));
            } else if (m == RELEASE) {
                TABLE.release(asLong(a[0]));
                o.voidv();
            } else if (m == ADD_REFERENCE) {
                TABLE.addReference(asLong(a[0]));
                o.voidv();
            } else if (m >= STATIC_CALL && m <= 21 || m == SYNCHRONIZED_CALL) {
                boolean isStatic = m < VIRTUAL_CALL;
                Object target = isStatic ? null : TABLE.get(asLong(a[0]));
                Class<?> c = isStatic ? loadClass((String) a[0]) : target.getClass();
                Method mt = method(c, (String) a[1], types(a[2]), isStatic);
                Object[] args = coerceArgs(a[3], mt.getParameterTypes());
                Object result;
                if (m == SYNCHRONIZED_CALL) {
                    synchronized (target) { result = mt.invoke(target, args); }
                } else {
                    result = mt.invoke(target, args);
                }
                int kind = m == SYNCHRONIZED_CALL ? 0 : (m - (isStatic ? STATIC_CALL : VIRTUAL_CALL));
                writeResult(o, KINDS[kind], result, mt.getReturnType(), mapEnums);
            } else if (m >= GET_INSTANCE_FIELD && m <= 30 || m >= GET_STATIC_FIELD && m <= 48) {
                boolean isStatic = m >= GET_STATIC_FIELD;
                Object target = isStatic ? null : TABLE.get(asLong(a[0]));
                Class<?> c = isStatic ? loadClass((String) a[0]) : target.getClass();
                Field f = field(c, (String) a[1], isStatic);
                writeResult(o, KINDS[1 + m - (isStatic ? GET_STATIC_FIELD : GET_INSTANCE_FIELD)], f.get(target), f.getType(), mapEnums);
            } else if (m >= SET_INSTANCE_FIELD && m <= 39 || m >= SET_STATIC_FIELD && m <= 57) {
                boolean isStatic = m >= SET_STATIC_FIELD;
                Object target = isStatic ? null : TABLE.get(asLong(a[0]));
                Class<?> c = isStatic ? loadClass((String) a[0]) : target.getClass();
                Field f = field(c, (String) a[1], isStatic);
                f.set(target, coerce(a[3], f.getType()));
                o.voidv();
            } else if (m == POLL || m == CLOSE) {
                o.voidv();
            } else if (m == GET_VALUE) {
                long id = asLong(a[0]);
                writeValue(o, TABLE.get(id), Boolean.TRUE.equals(a[1]), mapEnums);
                TABLE.releaseIfFresh(id);
            } else if (m == GET_VALUE_ARRAY) {
                long[] ids = (long[]) coerce(a[0], long[].class);
                o.arrayHead(1, ids.length, Wire.OBJECT, "[Ljava.lang.Object;");
                for (long id : ids) writeValue(o, TABLE.get(id), Boolean.TRUE.equals(a[1]), mapEnums);
                for (long id : ids) TABLE.releaseIfFresh(id);
            }
            o.raw(0x80, 0x00);
            return o.toByteArray();
        } catch (InvocationTargetException e) {
            return exceptionReply(e.getCause());
        } catch (Throwable t) {
            return exceptionReply(t);
        }
    }

    // ---------------------------------------------------------------- replies

    /** An exception thrown on this side, sent back as kind 2 so that the .NET side rethrows it. */
    static byte[] exceptionReply(Throwable t) {
        Wire.Out o = new Wire.Out();
        o.raw(0xFF, 0xF0, 0, Wire.EXCEPTION);
        o.str(t.getMessage()).str(stackTrace(t));
        o.i64(TABLE.register(t, new boolean[1]));   // the .NET proxy of the exception holds one reference
        o.str(t.getClass().getName());               // class name
        o.nul();                                     // signature (method), not known
        o.i32(0);                                    // stack index
        o.nul();                                     // remote stack trace
        o.i32(HRESULT_DEFAULT);
        o.nul();                                     // source
        o.raw(0xC0, 0x00);
        return o.toByteArray();
    }

    /** A failure of this side itself (kind 0) or a request it can't read (kind 1). */
    static byte[] errorReply(int kind, String message, Throwable t) {
        Wire.Out o = new Wire.Out();
        o.raw(0xFF, 0xF0, 0, kind);
        o.str(message).str(stackTrace(t));
        o.raw(0xC0, 0x00);
        return o.toByteArray();
    }

    static String stackTrace(Throwable t) {
        StringWriter w = new StringWriter();
        t.printStackTrace(new PrintWriter(w));
        return w.toString();
    }

    static void writeResult(Wire.Out o, Class<?> kind, Object v, Class<?> declared, boolean mapEnums) {
        if (kind == void.class) o.voidv();
        else if (kind == Object.class) toWire(o, v, declared, mapEnums);
        else writePrimitive(o, kind, v);
    }

    static void writePrimitive(Wire.Out o, Class<?> t, Object v) {
        if (v == null) throw new NullPointerException("null where a " + t.getName() + " is returned");
        if (t == boolean.class) { o.boolv((Boolean) v); return; }
        if (t == char.class) { o.charv(v instanceof Character ? (Character) v : (char) ((Number) v).intValue()); return; }
        Number n = v instanceof Character ? Integer.valueOf((Character) v) : (Number) v;
        if (t == int.class) o.intv(n.intValue());
        else if (t == short.class) o.shortv(n.shortValue());
        else if (t == long.class) o.longv(n.longValue());
        else if (t == float.class) o.floatv(n.floatValue());
        else if (t == double.class) o.doublev(n.doubleValue());
        else if (t == byte.class) o.bytev(n.byteValue());
        else throw new IllegalArgumentException("not a primitive: " + t);
    }

    /** A value of the given declared type: primitives as themselves, strings as strings, arrays as arrays, other objects by id. */
    static void toWire(Wire.Out o, Object v, Class<?> declared, boolean mapEnums) {
        if (declared.isPrimitive() && declared != void.class) writePrimitive(o, declared, v);
        else if (v == null) o.nul();
        else if (v instanceof String) o.str((String) v);
        else if (v.getClass().isArray()) writeArray(o, v, mapEnums);
        else if (mapEnums && v instanceof Enum) {
            Enum<?> e = (Enum<?>) v;
            o.raw(Wire.ENUM).name(e.getDeclaringClass().getName()).name(e.name());
        } else writeId(o, v);
    }

    /** An object by id; the class name starts with '*' when the object is new to the .NET side. */
    static long writeId(Wire.Out o, Object v) {
        boolean[] isNew = new boolean[1];
        long id = TABLE.register(v, isNew);
        o.objId(Wire.JAVAOBJID, id, (isNew[0] ? "*" : "") + v.getClass().getName());
        return id;
    }

    static void writeArray(Wire.Out o, Object arr, boolean mapEnums) {
        Class<?> c = arr.getClass(), base = c;
        int rank = 0;
        while (base.isArray()) { rank++; base = base.getComponentType(); }
        int tag = base == int.class ? Wire.INT : base == short.class ? Wire.SHORT : base == long.class ? Wire.LONG
                : base == float.class ? Wire.FLOAT : base == double.class ? Wire.DOUBLE : base == char.class ? Wire.CHAR
                : base == byte.class ? Wire.BYTE : base == boolean.class ? Wire.BOOL : base == String.class ? Wire.STRING
                : base == Object.class ? Wire.OBJECT : Wire.JAVAOBJID;
        int n = Array.getLength(arr);
        o.arrayHead(rank, n, tag, c.getName());
        for (int i = 0; i < n; i++) toWire(o, Array.get(arr, i), c.getComponentType(), mapEnums);
    }

    /** getValue: the object copied by value, as a mapped collection or through its fields or bean properties. */
    static void writeValue(Wire.Out o, Object v, boolean bean, boolean mapEnums) throws Exception {
        if (v == null) { o.nul(); return; }
        String cls = v.getClass().getName();
        if (v instanceof Collection) {
            Collection<?> col = (Collection<?>) v;
            o.raw(Wire.MAPPEDOBJ).i16(Wire.MAP_VECTOR).i32(col.size()).name(cls);
            for (Object e : col) toWire(o, e, Object.class, mapEnums);
        } else if (v instanceof Map) {
            Map<?, ?> map = (Map<?, ?>) v;
            o.raw(Wire.MAPPEDOBJ).i16(Wire.MAP_HASHTABLE).i32(map.size()).name(cls);
            for (Map.Entry<?, ?> e : map.entrySet()) {
                toWire(o, e.getKey(), Object.class, mapEnums);
                toWire(o, e.getValue(), Object.class, mapEnums);
            }
        } else if (v instanceof Date) {
            o.raw(Wire.MAPPEDOBJ).i16(Wire.MAP_DATETIME).i32(1).name(cls);
            o.i64(((Date) v).getTime() * 10000 + Wire.TICKS_AT_EPOCH);
        } else if (v instanceof BigDecimal) {
            o.raw(Wire.MAPPEDOBJ).i16(Wire.MAP_DECIMAL).i32(1).name(cls);
            o.str(((BigDecimal) v).toPlainString());
        } else {
            Map<String, Object[]> fields = new TreeMap<>();   // name -> {value, declared type}
            Class<?> c = v.getClass();
            if (bean) {
                for (Method g : c.getMethods()) {
                    String n = g.getName();
                    if (Modifier.isStatic(g.getModifiers()) || g.getParameterCount() != 0 || !n.startsWith("get")
                            || n.length() == 3 || g.getDeclaringClass() == Object.class) continue;
                    try { c.getMethod("set" + n.substring(3), g.getReturnType()); } catch (NoSuchMethodException e) { continue; }
                    fields.put(n.substring(3), new Object[] {reachable(g).invoke(v), g.getReturnType()});
                }
            } else {
                for (Field f : c.getFields()) {
                    if (Modifier.isStatic(f.getModifiers())) continue;
                    f.trySetAccessible();
                    fields.put(f.getName(), new Object[] {f.get(v), f.getType()});
                }
            }
            o.raw(Wire.VALUEOBJ, bean ? 1 : 0).i16(fields.size()).name(cls);
            for (Map.Entry<String, Object[]> e : fields.entrySet()) {
                o.name(e.getKey());
                toWire(o, e.getValue()[0], (Class<?>) e.getValue()[1], mapEnums);
            }
        }
    }

    // ---------------------------------------------------------------- reflection

    static ClassLoader loader() {
        ClassLoader l = Thread.currentThread().getContextClassLoader();
        return l != null ? l : Dispatcher.class.getClassLoader();
    }

    /** Loads a class by its Java name; a nested class may also be named with '.' for '$'. */
    public static Class<?> loadClass(String name) throws ClassNotFoundException {
        Class<?> overrides = com.renrador.obrabex.OverridesInternalClass.built(name);   // a .NET subclass's Java class
        if (overrides != null) return overrides;
        try {
            return Class.forName(name, true, loader());
        } catch (ClassNotFoundException e) {
            String n = name;
            for (int dot = n.lastIndexOf('.'); dot > 0; dot = n.lastIndexOf('.')) {
                n = n.substring(0, dot) + '$' + n.substring(dot + 1);
                try { return Class.forName(n, true, loader()); } catch (ClassNotFoundException e2) { /* next */ }
            }
            throw e;
        }
    }

    /** A parameter type from the signature strings the .NET proxies send: "I", "Ljava.lang.String;", "[I", "[Lx.Y;". */
    static Class<?> typeOf(String s) throws ClassNotFoundException {
        switch (s) {
            case "I": case "int": return int.class;
            case "S": case "short": return short.class;
            case "J": case "long": return long.class;
            case "F": case "float": return float.class;
            case "D": case "double": return double.class;
            case "B": case "byte": return byte.class;
            case "C": case "char": return char.class;
            case "Z": case "boolean": return boolean.class;
            case "V": case "void": return void.class;
            default:
                if (s.startsWith("[")) return Class.forName(s.replace('/', '.'), false, loader());
                if (s.startsWith("L") && s.endsWith(";")) return loadClass(s.substring(1, s.length() - 1));
                return loadClass(s);
        }
    }

    static Class<?>[] types(Object signature) throws ClassNotFoundException {
        Object[] sig = signature == null ? new Object[0] : (Object[]) signature;
        Class<?>[] t = new Class<?>[sig.length];
        for (int i = 0; i < sig.length; i++) t[i] = typeOf((String) sig[i]);
        return t;
    }

    static Method method(Class<?> c, String name, Class<?>[] sig, boolean mustBeStatic) throws NoSuchMethodException {
        Method found = null;
        try { found = c.getMethod(name, sig); } catch (NoSuchMethodException e) { /* look further */ }
        for (Class<?> k = c; found == null && k != null; k = k.getSuperclass()) {
            try { found = k.getDeclaredMethod(name, sig); } catch (NoSuchMethodException e) { /* superclass */ }
        }
        if (found == null) {
            List<Method> candidates = new ArrayList<>(Arrays.asList(c.getMethods()));
            for (Class<?> k = c; k != null; k = k.getSuperclass()) candidates.addAll(Arrays.asList(k.getDeclaredMethods()));
            candidates.removeIf(x -> !x.getName().equals(name));
            found = loose(candidates, sig);
        }
        if (found == null || mustBeStatic && !Modifier.isStatic(found.getModifiers()))
            throw new NoSuchMethodException((mustBeStatic ? "static " : "") + c.getName() + "." + name + describe(sig));
        return reachable(found);
    }

    static Constructor<?> constructor(Class<?> c, Class<?>[] sig) throws NoSuchMethodException {
        Constructor<?> k;
        try {
            k = c.getDeclaredConstructor(sig);
        } catch (NoSuchMethodException e) {
            k = loose(Arrays.asList(c.getDeclaredConstructors()), sig);
            if (k == null) throw new NoSuchMethodException(c.getName() + ".<init>" + describe(sig));
        }
        if (!Modifier.isPublic(k.getModifiers()) || !Modifier.isPublic(c.getModifiers())) k.trySetAccessible();
        return k;
    }

    /** The first candidate whose parameters accept the signature's types (for signatures that are not exact). */
    static <T extends Executable> T loose(List<T> candidates, Class<?>[] sig) {
        for (T x : candidates) {
            Class<?>[] p = x.getParameterTypes();
            if (p.length != sig.length) continue;
            boolean ok = true;
            for (int i = 0; i < p.length && ok; i++) ok = box(p[i]).isAssignableFrom(box(sig[i]));
            if (ok) return x;
        }
        return null;
    }

    /** The same method declared where it can be called: a public method of a non-public class is taken from a public supertype. */
    static Method reachable(Method m) {
        Class<?> d = m.getDeclaringClass();
        if (Modifier.isPublic(m.getModifiers()) && Modifier.isPublic(d.getModifiers()) && d.getModule().isExported(d.getPackageName()))
            return m;
        if (Modifier.isPublic(m.getModifiers())) {
            Deque<Class<?>> todo = new ArrayDeque<>();
            Set<Class<?>> seen = new LinkedHashSet<>();
            todo.add(d);
            while (!todo.isEmpty()) {
                Class<?> k = todo.poll();
                if (!seen.add(k)) continue;
                if (k != d && Modifier.isPublic(k.getModifiers()) && k.getModule().isExported(k.getPackageName())) {
                    try { return k.getMethod(m.getName(), m.getParameterTypes()); } catch (NoSuchMethodException e) { /* go on */ }
                }
                if (k.getSuperclass() != null) todo.add(k.getSuperclass());
                todo.addAll(Arrays.asList(k.getInterfaces()));
            }
        }
        m.trySetAccessible();
        return m;
    }

    static Field field(Class<?> c, String name, boolean mustBeStatic) throws NoSuchFieldException {
        Field f = null;
        try { f = c.getField(name); } catch (NoSuchFieldException e) { /* look further */ }
        for (Class<?> k = c; f == null && k != null; k = k.getSuperclass()) {
            try { f = k.getDeclaredField(name); } catch (NoSuchFieldException e) { /* superclass */ }
        }
        if (f == null || mustBeStatic && !Modifier.isStatic(f.getModifiers()))
            throw new NoSuchFieldException((mustBeStatic ? "static " : "") + c.getName() + "." + name);
        if (!Modifier.isPublic(f.getModifiers()) || !Modifier.isPublic(f.getDeclaringClass().getModifiers())) f.trySetAccessible();
        return f;
    }

    static String describe(Class<?>[] sig) {
        StringBuilder b = new StringBuilder("(");
        for (int i = 0; i < sig.length; i++) b.append(i > 0 ? ", " : "").append(sig[i].getTypeName());
        return b.append(")").toString();
    }

    static Class<?> box(Class<?> t) {
        if (!t.isPrimitive()) return t;
        return t == int.class ? Integer.class : t == short.class ? Short.class : t == long.class ? Long.class
                : t == float.class ? Float.class : t == double.class ? Double.class : t == char.class ? Character.class
                : t == byte.class ? Byte.class : t == boolean.class ? Boolean.class : Void.class;
    }

    static long asLong(Object v) { return ((Number) v).longValue(); }

    static Object[] coerceArgs(Object args, Class<?>[] params) throws Exception {
        int n = args == null ? 0 : Array.getLength(args);
        if (n != params.length) throw new IllegalArgumentException(n + " arguments for " + params.length + " parameters");
        Object[] r = new Object[n];
        for (int i = 0; i < n; i++) r[i] = coerce(Array.get(args, i), params[i]);
        return r;
    }

    /** Converts a value as read from the wire to the type a parameter or field has. */
    @SuppressWarnings({"unchecked", "rawtypes"})
    static Object coerce(Object v, Class<?> t) throws Exception {
        if (v == null) {
            if (t.isPrimitive()) throw new IllegalArgumentException("null for a " + t.getName());
            return null;
        }
        Class<?> w = box(t);
        if (w.isInstance(v)) return v;
        if (v instanceof Wire.EnumVal && t.isEnum()) return Enum.valueOf((Class) t, ((Wire.EnumVal) v).name);
        if (v instanceof Number || v instanceof Character) {
            long n = v instanceof Character ? (Character) v : ((Number) v).longValue();
            double d = v instanceof Character ? (Character) v : ((Number) v).doubleValue();
            if (w == Integer.class) return (int) n;
            if (w == Short.class) return (short) n;
            if (w == Long.class) return n;
            if (w == Byte.class) return (byte) n;
            if (w == Character.class) return (char) n;
            if (w == Float.class) return (float) d;
            if (w == Double.class) return d;
        }
        if (t.isArray() && v.getClass().isArray()) {
            int n = Array.getLength(v);
            Object r = Array.newInstance(t.getComponentType(), n);
            for (int i = 0; i < n; i++) Array.set(r, i, coerce(Array.get(v, i), t.getComponentType()));
            return r;
        }
        return v; // reflection reports what doesn't fit
    }

    // ---------------------------------------------------------------- reading requests

    /** Reads values of a request: Java object ids become the objects, by-value objects are built. */
    static final class ServerIn extends Wire.In {
        ServerIn(byte[] body) { super(body); }

        @Override protected Object javaObject(long id, String className) { return TABLE.get(id); }

        @Override protected Object enumValue(String typeName, String name) {
            try {
                Class<?> c = loadClass(typeName);
                if (c.isEnum()) return coerce(new Wire.EnumVal(typeName, name), c);
            } catch (Exception e) { /* keep the holder */ }
            return new Wire.EnumVal(typeName, name);
        }

        @Override protected Object valueObject(Wire.ValueObj vo) throws Exception {
            Class<?> c = loadClass(vo.className);
            Constructor<?> k = c.getDeclaredConstructor();
            k.trySetAccessible();
            Object obj = k.newInstance();
            for (Map.Entry<String, Object> f : vo.fields.entrySet()) {
                if (vo.bean) {
                    Method setter = null;
                    for (Method s : c.getMethods())
                        if (s.getName().equals("set" + f.getKey()) && s.getParameterCount() == 1) setter = s;
                    if (setter == null) throw new NoSuchMethodException(c.getName() + ".set" + f.getKey());
                    reachable(setter).invoke(obj, coerce(f.getValue(), setter.getParameterTypes()[0]));
                } else {
                    Field fl = field(c, f.getKey(), false);
                    fl.set(obj, coerce(f.getValue(), fl.getType()));
                }
            }
            return obj;
        }

        @Override @SuppressWarnings({"unchecked", "rawtypes"})
        protected Object mapped(String className, Object value) {
            try {
                Class<?> c = loadClass(className);
                boolean collection = value instanceof List && Collection.class.isAssignableFrom(c);
                boolean map = value instanceof Map && Map.class.isAssignableFrom(c);
                if ((collection || map) && !c.isInterface() && !Modifier.isAbstract(c.getModifiers())) {
                    Object o = c.getDeclaredConstructor().newInstance();
                    if (collection) ((Collection) o).addAll((List) value);
                    else ((Map) o).putAll((Map) value);
                    return o;
                }
            } catch (Exception e) { /* the plain List / Map / Date / BigDecimal */ }
            return value;
        }

        /** A .NET listener passed to Java: an object of its interfaces whose calls go to the .NET listener thread. */
        @Override protected Object callback(Wire.CallbackRef cb) {
            List<Class<?>> ifaces = new ArrayList<>();
            for (String n : cb.interfaces) {
                try {
                    Class<?> c = loadClass(n);
                    if (c.isInterface()) ifaces.add(c);
                } catch (ClassNotFoundException e) { /* not on this JVM */ }
            }
            if (ifaces.isEmpty()) return cb;
            return com.renrador.obrabex.CallbackChannel.listener(cb.id, cb.sync, ifaces.toArray(new Class<?>[0]), cb.className, loader());
        }
    }
}
