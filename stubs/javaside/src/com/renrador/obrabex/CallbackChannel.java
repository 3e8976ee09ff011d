// Stand-in for the bridge's Java side: the real Java half is not part of this project and can't
// be had. The plumbing behind CallbackDispatcher: a .NET listener passed to Java (a callback
// value, BIN_TYPE_JNBCALLBACK) becomes an object of its listener interfaces whose calls wait here
// until the .NET listener thread fetches them (CallbackListener.cs, AsyncCallbackListener.cs).
package com.renrador.obrabex;

import java.lang.reflect.InvocationHandler;
import java.lang.reflect.Method;
import java.lang.reflect.Proxy;
import java.util.Map;
import java.util.concurrent.ConcurrentHashMap;
import java.util.concurrent.LinkedBlockingQueue;
import java.util.concurrent.TimeUnit;
import java.util.concurrent.atomic.AtomicLong;

/** The calls waiting for one .NET listener (one callback id) and the results its Java callers wait for. */
public final class CallbackChannel {
    private static final Map<Long, CallbackChannel> CHANNELS = new ConcurrentHashMap<>();
    private static final AtomicLong CONTEXTS = new AtomicLong();
    /** How long waitForCallback waits before it returns null, so the .NET thread can see it is told to stop. */
    private static final long WAIT_MS = 1000;

    private static final class Result {
        boolean done;
        Object value;
        Throwable error;
    }

    private final long id;
    private final LinkedBlockingQueue<CallbackInfo> calls = new LinkedBlockingQueue<>();
    private final Map<Long, Result> pending = new ConcurrentHashMap<>();
    private boolean killed;
    /** The one Java object that stands for this listener, however often .NET passes it. */
    private Object listener;

    private CallbackChannel(long id) { this.id = id; }

    static CallbackChannel of(long id) {
        return CHANNELS.computeIfAbsent(id, CallbackChannel::new);
    }

    /**
     * The Java object that stands for a .NET listener: it implements the listener interfaces
     * named in the callback value; a synchronous listener's calls wait for the .NET result, an
     * asynchronous one's return at once.
     */
    public static Object listener(long id, boolean sync, Class<?>[] interfaces, String className, ClassLoader loader) {
        CallbackChannel channel = of(id);
        synchronized (channel) {
            if (channel.listener == null) channel.listener = Proxy.newProxyInstance(loader, interfaces, handler(id, sync, className));
            return channel.listener;
        }
    }

    private static InvocationHandler handler(long id, boolean sync, String className) {
        return (proxy, m, args) -> {
            if (m.getDeclaringClass() == Object.class) {
                switch (m.getName()) {
                    case "hashCode": return System.identityHashCode(proxy);
                    case "equals": return proxy == args[0];
                    default: return ".NET listener " + className + " (callback " + id + ")";
                }
            }
            if (m.isDefault()) return InvocationHandler.invokeDefault(proxy, m, args);
            return of(id).call(m, args == null ? new Object[0] : args, sync);
        };
    }

    private Object call(Method m, Object[] args, boolean sync) throws Throwable {
        long context = CONTEXTS.incrementAndGet();
        Result r = new Result();
        synchronized (this) {
            if (killed) throw new IllegalStateException("the .NET listener of callback " + id + " no longer listens");
            if (sync) pending.put(context, r);
            calls.add(new CallbackInfo(m.getName(), signature(m.getParameterTypes()), args, context));
        }
        if (!sync) return defaultValue(m.getReturnType());
        synchronized (r) {
            while (!r.done) r.wait();
        }
        if (r.error != null) throw r.error;
        return fit(r.value, m.getReturnType());
    }

    CallbackInfo next() throws InterruptedException {
        synchronized (this) {
            if (killed) return null;
        }
        return calls.poll(WAIT_MS, TimeUnit.MILLISECONDS);
    }

    /** Hands a result (or an exception) to the Java caller waiting for it; an asynchronous call has none. */
    void complete(long context, Object value, Throwable error) {
        Result r = pending.remove(context);
        if (r == null) return;
        synchronized (r) {
            r.value = value;
            r.error = error;
            r.done = true;
            r.notifyAll();
        }
    }

    synchronized void kill() {
        killed = true;
        calls.clear();
        for (Long context : pending.keySet())
            complete(context, null, new IllegalStateException("the .NET listener of callback " + id + " stopped listening"));
    }

    /** Parameter types as the .NET listener reads them: "I", "J", "Ljava.lang.String;", "[I", "[Ljava.lang.Object;". */
    public static String[] signature(Class<?>[] types) {
        String[] s = new String[types.length];
        for (int i = 0; i < types.length; i++) s[i] = descriptor(types[i]);
        return s;
    }

    static String descriptor(Class<?> t) {
        if (t.isArray()) return t.getName();
        if (!t.isPrimitive()) return "L" + t.getName() + ";";
        return t == int.class ? "I" : t == long.class ? "J" : t == short.class ? "S" : t == float.class ? "F"
                : t == double.class ? "D" : t == byte.class ? "B" : t == char.class ? "C" : t == boolean.class ? "Z" : "V";
    }

    /** The result as the listener method returns it: numbers narrowed or widened to a primitive return type. */
    private static Object fit(Object v, Class<?> t) {
        if (t == void.class) return null;
        if (!t.isPrimitive()) return v;
        if (v == null) throw new NullPointerException("the .NET listener gave no " + t.getName());
        if (t == boolean.class || t == char.class && v instanceof Character) return v;
        if (t == char.class) return (char) ((Number) v).intValue();
        Number n = v instanceof Character ? Integer.valueOf((Character) v) : (Number) v;
        if (t == int.class) return n.intValue();
        if (t == long.class) return n.longValue();
        if (t == short.class) return n.shortValue();
        if (t == byte.class) return n.byteValue();
        if (t == float.class) return n.floatValue();
        return n.doubleValue();
    }

    private static Object defaultValue(Class<?> t) {
        if (!t.isPrimitive() || t == void.class) return null;
        if (t == boolean.class) return false;
        if (t == char.class) return '\0';
        return fit(0, t);
    }
}
