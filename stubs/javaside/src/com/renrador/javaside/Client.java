// Stand-in for the bridge's Java side: the real Java half is not part of this project and can't
// be had. This client makes the calls a Java program makes on the .NET side (dispatcher id 1,
// BELTATRADotNetDispatcher in 007_comrenrador) and prints what comes back.
package com.renrador.javaside;

import java.io.BufferedReader;
import java.io.EOFException;
import java.io.FileDescriptor;
import java.io.FileOutputStream;
import java.io.IOException;
import java.io.InputStream;
import java.io.InputStreamReader;
import java.io.OutputStream;
import java.io.PrintStream;
import java.io.UncheckedIOException;
import java.lang.reflect.Array;
import java.math.BigDecimal;
import java.net.InetAddress;
import java.net.Socket;
import java.nio.ByteBuffer;
import java.nio.charset.StandardCharsets;
import java.util.ArrayList;
import java.util.Arrays;
import java.util.Date;
import java.util.LinkedHashMap;
import java.util.List;
import java.util.Map;
import java.util.UUID;
import java.util.concurrent.ConcurrentLinkedQueue;

/**
 * {@code java -cp <classes> com.renrador.javaside.Client <port> [command ...]}
 *
 * <p>Runs the commands (from the arguments, or one a line from standard input when there are
 * none) over one connection to the .NET side on localhost:port. Command n's result is {@code $n};
 * each result prints as {@code $n = <kind> <value>}, elements and fields on lines of their own.
 *
 * <pre>
 * new Manager.PersonManager()               construct
 * static BookService.Book getBooks()        static call
 * static BookService.Book getBooks("Neal", "Stephenson")
 * call $1 GetPersonByID(1)                  call on a handle
 * field $1[0] title                         instance field
 * field $1[*] title                         the same for every element of $1
 * prop $2 ID                                instance property
 * sfield Some.Class name                    static field
 * release $1                                release a handle
 * setfield $1 name "x" / setprop Some.Class Name 5     set a field or property (instance or static)
 * refcall Some.Class Divide(17, 5, (System.Int32&)0)   call with ref/out arguments
 * value $1                                  the object copied by value
 * thread main call $1 M()                   the call carries the .NET thread id of "main"
 * listen [async] $1 Event Some.Delegate "answer"       a Java listener on a .NET event
 * unlisten $2                               remove the listener $2 added
 * </pre>
 * Arguments: "text", 'c', 12 (System.Int32), 12L, 1.5, 1.5f, true, false, null, $n / $n[i] / @id
 * (handles), and (System.Int16)12 to give the .NET type of the parameter. Class names with spaces
 * go in double quotes.
 */
public final class Client {
    // method ids of the .NET dispatcher (the formatter's JNBD_*_ID table)
    static final int CONSTRUCT = 0, RELEASE = 1, OBJECT_STATIC_CALL = 11, OBJECT_VIRTUAL_CALL = 21,
            GET_OBJECT_INSTANCE_FIELD = 30, GET_OBJECT_STATIC_FIELD = 48, GET_OBJECT_INSTANCE_PROPERTY = 71,
            VOID_VIRTUAL_CALL = 12, GET_LONG_INSTANCE_FIELD = 24, SET_OBJECT_INSTANCE_FIELD = 39, SET_OBJECT_STATIC_FIELD = 57,
            GET_VALUE = 61, SET_OBJECT_INSTANCE_PROPERTY = 80, GET_OBJECT_STATIC_PROPERTY = 89, SET_OBJECT_STATIC_PROPERTY = 98,
            ADD_STATIC_EVENT = 99, ADD_INSTANCE_EVENT = 100, REMOVE_STATIC_EVENT = 101, REMOVE_INSTANCE_EVENT = 102,
            REF_OUT_STATIC_CALL = 104, REF_OUT_VIRTUAL_CALL = 105;

    /** An exception reply: kind 2 is a .NET exception, 0 and 1 are errors of the .NET side itself. */
    static final class Fault {
        final int kind;
        final String className, message;
        Fault(int kind, String className, String message) { this.kind = kind; this.className = className; this.message = message; }
    }

    /** Results print in UTF-8 whatever the locale, one line each. */
    static final PrintStream OUT = new PrintStream(new FileOutputStream(FileDescriptor.out), true, StandardCharsets.UTF_8);

    private final InputStream in;
    private final OutputStream out;
    private final List<Object> results = new ArrayList<>();
    private boolean syntaxErrors;
    /** The 16-byte .NET thread id the next request carries (command prefix {@code thread <name>}), or null. */
    private byte[] threadId;
    /** Java listeners on .NET events, by the label of the command that added them. */
    private final Map<String, Listener> listeners = new LinkedHashMap<>();
    private final int port;
    private String currentLabel;

    /** port: the .NET side's, for the connections of Java listeners. */
    Client(InputStream in, OutputStream out, int port) { this.in = in; this.out = out; this.port = port; }

    public static void main(String[] args) throws IOException {
        if (args.length < 1) {
            System.err.println("usage: java com.renrador.javaside.Client <port> [command ...]  (commands from stdin when none)");
            System.exit(2);
        }
        List<String> commands = new ArrayList<>(Arrays.asList(args).subList(1, args.length));
        if (commands.isEmpty()) {
            BufferedReader r = new BufferedReader(new InputStreamReader(System.in, StandardCharsets.UTF_8));
            for (String line; (line = r.readLine()) != null; ) commands.add(line);
        }
        Client c;
        try (Socket s = new Socket(InetAddress.getByName("127.0.0.1"), Integer.parseInt(args[0]))) {
            s.setTcpNoDelay(true);
            c = new Client(s.getInputStream(), s.getOutputStream(), Integer.parseInt(args[0]));
            for (String command : commands) {
                command = command.trim();
                if (command.isEmpty() || command.startsWith("#")) continue;
                c.run(command);
            }
            for (Listener l : c.listeners.values()) l.stop();
        } catch (IOException e) {
            OUT.println("error connection: " + oneLine(e.toString()));
            System.exit(2);
            return;
        }
        System.exit(c.syntaxErrors ? 1 : 0);
    }

    /** Runs one command (once per element when it names $n[*]) and prints its result. */
    void run(String command) throws IOException {
        String label = "$" + (results.size() + 1);
        currentLabel = label;
        Object result;
        try {
            int star = command.indexOf("[*]");
            if (star < 0) {
                result = execute(command);
                print(label, result);
            } else {
                List<Object> each = elements(resolve(command.substring(command.lastIndexOf('$', star), star)));
                Object[] r = new Object[each.size()];
                line(label, "each " + r.length);
                for (int i = 0; i < r.length; i++) {
                    r[i] = execute(command.substring(0, star) + "[" + i + "]" + command.substring(star + 3));
                    print(label + "[" + i + "]", r[i]);
                }
                result = r;
            }
        } catch (IOException e) {
            throw e;
        } catch (Exception e) {
            syntaxErrors = true;
            result = null;
            line(label, "error " + e.getMessage());
        }
        results.add(result);
    }

    Object execute(String command) throws Exception {
        Words w = new Words(command);
        String verb = w.word();
        switch (verb) {
            case "new": {
                String cls = w.upTo('(');
                Object[][] a = args(w.parenthesized());
                w.end();
                return request(CONSTRUCT, cls, a[0], a[1]);
            }
            case "static": {
                String cls = w.word();
                String method = w.upTo('(');
                Object[][] a = args(w.parenthesized());
                w.end();
                return request(OBJECT_STATIC_CALL, cls, method, a[0], a[1]);
            }
            case "call": {
                Wire.Ref target = handle(w.word());
                String method = w.upTo('(');
                Object[][] a = args(w.parenthesized());
                w.end();
                return request(OBJECT_VIRTUAL_CALL, target.id, method, a[0], a[1]);
            }
            case "field": {
                Wire.Ref target = handle(w.word());
                String name = w.word();
                w.end();
                return request(GET_OBJECT_INSTANCE_FIELD, target.id, name, "System.Object");
            }
            case "prop": {
                Object target = target(w.word());
                String name = w.word();
                w.end();
                if (target instanceof Wire.Ref)
                    return request(GET_OBJECT_INSTANCE_PROPERTY, ((Wire.Ref) target).id, name, "System.Object", new String[0], new Object[0]);
                return request(GET_OBJECT_STATIC_PROPERTY, target, name, "System.Object", new String[0], new Object[0]);
            }
            case "sfield": {
                String cls = w.word();
                String name = w.word();
                w.end();
                return request(GET_OBJECT_STATIC_FIELD, cls, name, null, "System.Object");
            }
            case "release": {
                Wire.Ref target = handle(w.word());
                w.end();
                return request(RELEASE, target.id);
            }
            case "setfield": case "setprop": {
                Object target = target(w.word());
                String name = w.word();
                Object[] v = literal(w.rest());
                boolean field = verb.equals("setfield");
                if (target instanceof Wire.Ref) {
                    long id = ((Wire.Ref) target).id;
                    return field ? request(SET_OBJECT_INSTANCE_FIELD, id, name, v[1], v[0])
                            : request(SET_OBJECT_INSTANCE_PROPERTY, id, name, v[1], v[0], new String[0], new Object[0]);
                }
                return field ? request(SET_OBJECT_STATIC_FIELD, target, name, v[1], v[0], null)
                        : request(SET_OBJECT_STATIC_PROPERTY, target, name, v[1], v[0], new String[0], new Object[0]);
            }
            case "refcall": {
                Object target = target(w.word());
                String method = w.upTo('(');
                Object[][] a = args(w.parenthesized());
                w.end();
                return target instanceof Wire.Ref ? request(REF_OUT_VIRTUAL_CALL, ((Wire.Ref) target).id, method, a[0], a[1])
                        : request(REF_OUT_STATIC_CALL, target, method, a[0], a[1]);
            }
            case "value": {
                Wire.Ref target = handle(w.word());
                w.end();
                return request(GET_VALUE, target.id, false);
            }
            case "thread": {
                threadId = threadId(w.word());
                try {
                    return execute(w.rest());
                } finally {
                    threadId = null;
                }
            }
            case "listen": {
                String t = w.word();
                boolean sync = !t.equals("async");
                Object target = target(sync ? t : w.word());
                String event = w.word(), delegate = w.word();
                String rest = w.rest();
                Object[] answer = rest.isEmpty() ? new Object[] {null, "System.Object"} : literal(rest);
                Object id = request(OBJECT_STATIC_CALL, "com.renrador.obrabex.DotNetCallbackIDGenerator", "getNewID",
                        new String[0], new Object[0]);
                if (!(id instanceof Long)) return id;
                Listener l = new Listener(currentLabel, target, event, delegate, sync, (Long) id, answer);
                Object added = l.change(this, ADD_INSTANCE_EVENT, ADD_STATIC_EVENT);
                if (added instanceof Fault) return added;
                l.start();
                listeners.put(currentLabel, l);
                return l;
            }
            case "unlisten": {
                String label = w.word();
                w.end();
                Listener l = listeners.remove(label);
                if (l == null) throw new IllegalArgumentException("no listener " + label);
                Object removed = l.change(this, REMOVE_INSTANCE_EVENT, REMOVE_STATIC_EVENT);
                l.stop();
                return removed;
            }
            default:
                throw new IllegalArgumentException("unknown command '" + verb
                        + "' (new, static, call, field, prop, sfield, setfield, setprop, refcall, value, thread, listen, unlisten, release)");
        }
    }

    // ---------------------------------------------------------------- the wire

    /** Sends one request to the .NET dispatcher and reads its reply: a value or a Fault. */
    Object request(int method, Object... args) throws IOException {
        Wire.Out o = new Out();
        o.raw(0xFF, 0xFF, 1, method);
        for (Object a : args) o.plain(a);
        if (threadId != null) {
            o.raw(0xFF, 0x01);
            o.write(threadId, 0, threadId.length);
        }
        o.raw(0x00, 0x00);
        Wire.writeFrame(out, o.toByteArray(), false);
        Wire.Frame f = Wire.readFrame(in);
        if (f == null) throw new EOFException("the .NET side closed the connection");
        Wire.In r = new Wire.In(f.body) {
            @Override protected Object array(String typeName, Object array) { return new Wire.Arr(typeName, array); }
        };
        try {
            int h1 = r.u8(), h2 = r.u8();
            r.u8(); // dispatcher id
            if (h1 == 0xFF && h2 == 0xFE) {
                r.u8(); // method id
                Object v = r.value();
                r.expect(0x80, 0x00, "reply trailer");
                return v;
            }
            if (h1 == 0xFF && h2 == 0xF0) {
                int kind = r.u8();
                String message = (String) r.value();
                r.value(); // stack trace
                String cls = null;
                if (kind == Wire.EXCEPTION) {
                    r.i64();               // id of the exception object
                    cls = (String) r.value();
                    r.value();             // signature
                    r.i32();               // stack index
                    r.value();             // remote stack trace
                    r.i32();               // hresult
                    r.value();             // source
                }
                r.expect(0xC0, 0x00, "exception trailer");
                return new Fault(kind, cls, message);
            }
            throw new IOException("bad reply header");
        } catch (IOException e) {
            throw e;
        } catch (Exception e) {
            throw new IOException("unreadable reply: " + e, e);
        }
    }

    /**
     * Writes what Wire.Out does, a Java listener as a callback value (BIN_TYPE_JNBDOTNETCALLBACK),
     * and the arguments of an overriding method's call.
     */
    static final class Out extends Wire.Out {
        @Override public Wire.Out plain(Object v) {
            if (v instanceof JavaArgs) {
                JavaArgs a = (JavaArgs) v;
                // named as the .NET array it becomes: with the Java name, the .NET side would make an
                // array of java.lang.Object proxies, which holds no strings or numbers
                arrayHead(1, a.values.length, Wire.OBJECT, "[LSystem.Object;");
                // as the server writes Java values: primitives by the parameter's type, other objects by id
                for (int i = 0; i < a.values.length; i++) Dispatcher.toWire(this, a.values[i], a.types[i], false);
                return this;
            }
            if (!(v instanceof Wire.CallbackRef)) return super.plain(v);
            Wire.CallbackRef cb = (Wire.CallbackRef) v;
            raw(Wire.DOTNETCALLBACK, cb.sync ? 1 : 0);
            i64(cb.id);
            name(cb.interfaces[0]);
            return name(cb.className);
        }
    }

    // ---------------------------------------------------------------- overriding methods

    /** The .NET side's port (the Server's second argument), where calls of overriding methods go; 0 when not given. */
    public static volatile int dotNetPort;
    /** Connections to the .NET side for those calls that are not in use. */
    private static final ConcurrentLinkedQueue<Client> IDLE = new ConcurrentLinkedQueue<>();

    /** The arguments of an overriding method's call, with the method's parameter types. */
    static final class JavaArgs {
        final Object[] values;
        final Class<?>[] types;
        JavaArgs(Object[] values, Class<?>[] types) { this.values = values; this.types = types; }
    }

    /**
     * A Java call of a method that a .NET subclass of a proxy overrides (the classes
     * OverridesInternal builds make it): runs DotNetOverrideManager.invokeOverride on the .NET
     * side with a DotNetOverrideCallInfo and returns the result as returnType, or throws what the
     * .NET method threw (a Java exception as itself, a .NET one as a RuntimeException).
     */
    public static Object callOverride(Object self, String methodName, Class<?> returnType, Class<?>[] types, Object[] args) {
        if (dotNetPort <= 0)
            throw new UnsupportedOperationException(self.getClass().getName() + "." + methodName
                    + " is overridden on the .NET side, and this Java side was started without the .NET side's port");
        boolean[] isNew = new boolean[1];
        long id = Dispatcher.TABLE.register(self, isNew);
        if (isNew[0]) {
            Dispatcher.TABLE.release(id);
            throw new IllegalStateException("no .NET object stands for this " + self.getClass().getName());
        }
        Client c = IDLE.poll();
        boolean reusable = false;
        Object[] outcome;
        try {
            if (c == null) {
                Socket s = new Socket(InetAddress.getByName("127.0.0.1"), dotNetPort);
                s.setTcpNoDelay(true);
                c = new Client(s.getInputStream(), s.getOutputStream(), dotNetPort);
            }
            outcome = c.override(id, methodName, types, args);
            reusable = true;
        } catch (IOException e) {
            throw new UncheckedIOException("the call of " + methodName + " did not reach the .NET side", e);
        } finally {
            if (reusable) IDLE.add(c);
            else if (c != null) try { c.in.close(); } catch (IOException e) { /* closed already */ }
        }
        if (outcome.length > 1) throw Client.<RuntimeException>sneaky((Throwable) outcome[1]);
        if (returnType == void.class) return null;
        try {
            return Dispatcher.coerce(outcome[0], returnType);
        } catch (Exception e) {
            throw new IllegalStateException("the .NET result of " + methodName + " is no " + returnType.getName(), e);
        }
    }

    /** One call of an overriding method over this connection: {result}, or {null, what to throw}. */
    private Object[] override(long id, String methodName, Class<?>[] types, Object[] args) throws IOException {
        Object info = request(CONSTRUCT, "com.renrador.obrabex.DotNetOverrideCallInfo",
                new String[] {"System.Int64", "System.String", "System.String[]", "System.Object[]"},
                new Object[] {id, methodName, com.renrador.obrabex.CallbackChannel.signature(types), new JavaArgs(args, types)});
        if (!(info instanceof Wire.Ref)) return failed(info);
        try {
            Object result = request(OBJECT_STATIC_CALL, "com.renrador.obrabex.DotNetOverrideManager", "invokeOverride",
                    new String[] {"com.renrador.obrabex.DotNetOverrideCallInfo"}, new Object[] {info});
            if (!(result instanceof Wire.Ref)) return failed(result);
            long r = ((Wire.Ref) result).id;
            try {
                Object thrown = request(GET_OBJECT_INSTANCE_FIELD, r, "exception", "System.Object");
                if (thrown instanceof Fault) return failed(thrown);
                if (thrown != null) return new Object[] {null, thrown(thrown)};
                Object value = request(GET_OBJECT_INSTANCE_FIELD, r, "result", "System.Object");
                return value instanceof Fault ? failed(value) : new Object[] {fromDotNet(value)};
            } finally {
                request(RELEASE, r);
            }
        } finally {
            request(RELEASE, ((Wire.Ref) info).id);
        }
    }

    /** What the .NET method threw, as its Java caller gets it. */
    private Throwable thrown(Object thrown) throws IOException {
        if (!(thrown instanceof Wire.Ref)) return new IllegalStateException("the .NET method threw " + describe(thrown));
        Wire.Ref t = (Wire.Ref) thrown;
        if (!t.dotNet) {
            Object e = Dispatcher.TABLE.get(t.id);   // a Java exception
            return e instanceof Throwable ? (Throwable) e : new IllegalStateException("the .NET method threw " + e);
        }
        Object message = request(GET_OBJECT_INSTANCE_PROPERTY, t.id, "Message", "System.Object", new String[0], new Object[0]);
        request(RELEASE, t.id);
        return new RuntimeException(t.className + ": " + (message instanceof String ? message : describe(message)));
    }

    private static Object[] failed(Object fault) {
        return new Object[] {null, new IllegalStateException("the .NET side failed: " + describe(fault))};
    }

    /** A value from the .NET side as Java code takes it: Java objects from the table, arrays as arrays. */
    private static Object fromDotNet(Object v) {
        if (v instanceof Wire.Ref && !((Wire.Ref) v).dotNet) return Dispatcher.TABLE.get(((Wire.Ref) v).id);
        if (v instanceof Wire.Arr) v = ((Wire.Arr) v).array;
        if (v instanceof Object[]) {
            Object[] a = (Object[]) v;
            for (int i = 0; i < a.length; i++) a[i] = fromDotNet(a[i]);
        }
        return v;
    }

    /** Throws t, checked or not, without declaring it. */
    @SuppressWarnings("unchecked")
    private static <T extends Throwable> RuntimeException sneaky(Throwable t) throws T {
        throw (T) t;
    }

    /** The 16 bytes of the .NET thread id a Java thread name stands for. */
    static byte[] threadId(String name) {
        UUID u = UUID.nameUUIDFromBytes(name.getBytes(StandardCharsets.UTF_8));
        return ByteBuffer.allocate(16).putLong(u.getMostSignificantBits()).putLong(u.getLeastSignificantBits()).array();
    }

    /**
     * A Java listener on a .NET event or delegate, as a Java program has one: added with a
     * callback value, its calls fetched on a connection of its own through a
     * DotNetCallbackDispatcher (waitForCallback, endCallback, killCallback). It answers every call
     * with the same value and prints each one as {@code $n <- Method(args)}.
     */
    final class Listener implements Runnable {
        final String label, event, delegate;
        final Object target;
        final boolean sync;
        final long id;
        final Object[] answer;
        final Wire.CallbackRef callback;
        private volatile boolean stopping;
        private Thread thread;
        private Socket socket;
        private Client conn;
        private Wire.Ref dispatcher;

        Listener(String label, Object target, String event, String delegate, boolean sync, long id, Object[] answer) {
            this.label = label; this.target = target; this.event = event; this.delegate = delegate;
            this.sync = sync; this.id = id; this.answer = answer;
            callback = new Wire.CallbackRef(sync, id, new String[] {delegate}, "JavaListener_" + delegate.replace('.', '_').replace('+', '_'));
        }

        /** add*Event or remove*Event with this listener's callback value. */
        Object change(Client c, int instanceMethod, int staticMethod) throws IOException {
            Object[] val = {callback};
            return target instanceof Wire.Ref ? c.request(instanceMethod, ((Wire.Ref) target).id, event, delegate, val)
                    : c.request(staticMethod, target, event, delegate, val);
        }

        void start() throws IOException {
            socket = new Socket(InetAddress.getByName("127.0.0.1"), port);
            socket.setTcpNoDelay(true);
            conn = new Client(socket.getInputStream(), socket.getOutputStream(), port);
            Object d = conn.request(CONSTRUCT, "com.renrador.obrabex.DotNetCallbackDispatcher", new String[] {"System.Int64"}, new Object[] {id});
            if (!(d instanceof Wire.Ref)) {
                socket.close();
                throw new IOException("no DotNetCallbackDispatcher for callback " + id + ": " + describe(d));
            }
            dispatcher = (Wire.Ref) d;
            thread = new Thread(this, "listener " + label);
            thread.start();
        }

        public void run() {
            try (Socket s = socket) {
                while (true) {
                    Object info = conn.request(OBJECT_VIRTUAL_CALL, dispatcher.id, "waitForCallback", new String[0], new Object[0]);
                    if (info instanceof Wire.Ref) serve((Wire.Ref) info);
                    else if (info instanceof Fault) { line(label, describe(info)); break; }
                    else if (stopping) break;   // nothing came within the dispatcher's second
                }
                conn.request(VOID_VIRTUAL_CALL, dispatcher.id, "killCallback", new String[0], new Object[0]);
                conn.request(RELEASE, dispatcher.id);
            } catch (IOException e) {
                line(label, "error " + oneLine(e.toString()));
            }
        }

        private void serve(Wire.Ref info) throws IOException {
            Object method = conn.request(GET_OBJECT_INSTANCE_FIELD, info.id, "methodName", "System.Object");
            Object args = conn.request(GET_OBJECT_INSTANCE_FIELD, info.id, "arguments", "System.Object");
            Object context = conn.request(GET_LONG_INSTANCE_FIELD, info.id, "resultContext");
            StringBuilder call = new StringBuilder().append(method).append('(');
            List<Object> a = args == null ? new ArrayList<>() : elements(args);
            for (int i = 0; i < a.size(); i++) call.append(i > 0 ? ", " : "").append(describe(a.get(i)));
            OUT.println(label + " <- " + call.append(')'));
            // an asynchronous call has no result slot on the .NET side
            if (sync) conn.request(VOID_VIRTUAL_CALL, dispatcher.id, "endCallback",
                    new String[] {"System.Int64", (String) answer[1]}, new Object[] {context, answer[0]});
            conn.request(RELEASE, info.id);
        }

        /** Serves what is still queued, then kills the dispatcher. */
        void stop() {
            stopping = true;
            try {
                thread.join();
            } catch (InterruptedException e) {
                Thread.currentThread().interrupt();
            }
        }

        public String toString() { return "listener " + id; }
    }

    /** $n or @id: a handle (instance members); anything else: a class name (static members). */
    Object target(String word) {
        return word.startsWith("$") || word.startsWith("@") ? handle(word) : word;
    }

    // ---------------------------------------------------------------- arguments and handles

    /** Parses an argument list: {signature (.NET type names), values}. */
    Object[][] args(String text) throws Exception {
        List<String> parts = new ArrayList<>();
        int depth = 0, start = 0;
        char quote = 0;
        for (int i = 0; i < text.length(); i++) {
            char c = text.charAt(i);
            if (quote != 0) {
                if (c == '\\') i++;
                else if (c == quote) quote = 0;
            } else if (c == '"' || c == '\'') quote = c;
            else if (c == '(' || c == '[') depth++;
            else if (c == ')' || c == ']') depth--;
            else if (c == ',' && depth == 0) { parts.add(text.substring(start, i)); start = i + 1; }
        }
        if (!text.trim().isEmpty()) parts.add(text.substring(start));
        String[] sig = new String[parts.size()];
        Object[] vals = new Object[parts.size()];
        for (int i = 0; i < sig.length; i++) {
            Object[] lit = literal(parts.get(i).trim());
            vals[i] = lit[0];
            sig[i] = (String) lit[1];
        }
        return new Object[][] {sig, vals};
    }

    /** One argument: {value, .NET type name}. */
    Object[] literal(String s) throws Exception {
        if (s.isEmpty()) throw new IllegalArgumentException("empty argument");
        if (s.startsWith("(")) {
            int close = s.indexOf(')');
            if (close < 0) throw new IllegalArgumentException("unclosed cast in " + s);
            String type = s.substring(1, close).trim();
            return new Object[] {cast(literal(s.substring(close + 1).trim())[0], type), type};
        }
        if (s.equals("null")) return new Object[] {null, "System.Object"};
        if (s.equals("true") || s.equals("false")) return new Object[] {Boolean.valueOf(s), "System.Boolean"};
        if (s.startsWith("\"")) return new Object[] {unquote(s, '"'), "System.String"};
        if (s.startsWith("'")) {
            String c = unquote(s, '\'');
            if (c.length() != 1) throw new IllegalArgumentException("not one character: " + s);
            return new Object[] {c.charAt(0), "System.Char"};
        }
        if (s.startsWith("$") || s.startsWith("@")) {
            Object v = resolve(s);
            if (v instanceof Wire.Ref) return new Object[] {v, ((Wire.Ref) v).className};
            if (v == null || v instanceof String || v instanceof Number || v instanceof Boolean || v instanceof Character)
                return new Object[] {v, dotNetType(v)};
            throw new IllegalArgumentException(s + " is not a value that can be passed");
        }
        try {
            if (s.endsWith("L") || s.endsWith("l")) return new Object[] {Long.parseLong(s.substring(0, s.length() - 1)), "System.Int64"};
            if (s.endsWith("f") || s.endsWith("F")) return new Object[] {Float.parseFloat(s.substring(0, s.length() - 1)), "System.Single"};
            if (s.contains(".") || s.contains("e") || s.contains("E")) return new Object[] {Double.parseDouble(s), "System.Double"};
            long n = Long.parseLong(s);
            if (n == (int) n) return new Object[] {(int) n, "System.Int32"};
            return new Object[] {n, "System.Int64"};
        } catch (NumberFormatException e) {
            throw new IllegalArgumentException("not an argument: " + s);
        }
    }

    static String dotNetType(Object v) {
        return v == null ? "System.Object" : v instanceof String ? "System.String" : v instanceof Integer ? "System.Int32"
                : v instanceof Long ? "System.Int64" : v instanceof Short ? "System.Int16" : v instanceof Byte ? "System.SByte"
                : v instanceof Float ? "System.Single" : v instanceof Double ? "System.Double" : v instanceof Boolean ? "System.Boolean"
                : v instanceof Character ? "System.Char" : "System.Object";
    }

    /** The value written for a cast to one of the .NET primitive types (others keep the value). */
    static Object cast(Object v, String type) {
        if (!(v instanceof Number || v instanceof Character)) return v;
        long n = v instanceof Character ? (Character) v : ((Number) v).longValue();
        double d = v instanceof Character ? (Character) v : ((Number) v).doubleValue();
        switch (type) {
            case "System.Int32": return (int) n;
            case "System.Int16": return (short) n;
            case "System.Int64": return n;
            case "System.SByte": return (byte) n;
            case "System.Char": return (char) n;
            case "System.Single": return (float) d;
            case "System.Double": return d;
            default: return v;
        }
    }

    static String unquote(String s, char q) {
        if (s.length() < 2 || s.charAt(s.length() - 1) != q) throw new IllegalArgumentException("unclosed quote: " + s);
        StringBuilder b = new StringBuilder();
        for (int i = 1; i < s.length() - 1; i++) {
            char c = s.charAt(i);
            if (c == '\\' && i + 1 < s.length() - 1) {
                c = s.charAt(++i);
                b.append(c == 'n' ? '\n' : c == 't' ? '\t' : c == 'r' ? '\r' : c);
            } else b.append(c);
        }
        return b.toString();
    }

    /** $n, $n[i][j]..., or @id (a .NET object id typed System.Object). */
    Object resolve(String ref) {
        if (ref.startsWith("@")) return new Wire.Ref(true, Long.parseLong(ref.substring(1)), "System.Object");
        int i = 1;
        while (i < ref.length() && Character.isDigit(ref.charAt(i))) i++;
        int n = Integer.parseInt(ref.substring(1, i));
        if (n < 1 || n > results.size()) throw new IllegalArgumentException("no result " + ref.substring(0, i) + " yet");
        Object v = results.get(n - 1);
        while (i < ref.length()) {
            int close = ref.indexOf(']', i);
            if (ref.charAt(i) != '[' || close < 0) throw new IllegalArgumentException("bad reference " + ref);
            List<Object> elems = elements(v);
            int index = Integer.parseInt(ref.substring(i + 1, close));
            if (index < 0 || index >= elems.size()) throw new IllegalArgumentException(ref + ": no element " + index);
            v = elems.get(index);
            i = close + 1;
        }
        return v;
    }

    Wire.Ref handle(String ref) {
        Object v = resolve(ref);
        if (v instanceof Wire.Ref) return (Wire.Ref) v;
        throw new IllegalArgumentException(ref + " is not a handle (" + describe(v) + ")");
    }

    static List<Object> elements(Object v) {
        if (v instanceof Wire.Arr) v = ((Wire.Arr) v).array;
        if (v instanceof List) return new ArrayList<>((List<?>) v);
        if (v != null && v.getClass().isArray()) {
            List<Object> l = new ArrayList<>();
            for (int i = 0; i < Array.getLength(v); i++) l.add(Array.get(v, i));
            return l;
        }
        throw new IllegalArgumentException("not an array: " + describe(v));
    }

    // ---------------------------------------------------------------- printing

    static void line(String label, String text) {
        OUT.println(label + " = " + text);
    }

    static void print(String label, Object v) {
        if (v instanceof Wire.Arr) {
            Wire.Arr a = (Wire.Arr) v;
            int n = Array.getLength(a.array);
            line(label, "array " + a.typeName + " " + n);
            for (int i = 0; i < n; i++) print(label + "[" + i + "]", Array.get(a.array, i));
        } else if (v instanceof List) {
            List<?> l = (List<?>) v;
            line(label, "list " + l.size());
            for (int i = 0; i < l.size(); i++) print(label + "[" + i + "]", l.get(i));
        } else if (v instanceof Map) {
            Map<?, ?> m = (Map<?, ?>) v;
            line(label, "map " + m.size());
            for (Map.Entry<?, ?> e : m.entrySet()) print(label + "[" + describe(e.getKey()) + "]", e.getValue());
        } else if (v instanceof Wire.ValueObj) {
            Wire.ValueObj vo = (Wire.ValueObj) v;
            line(label, "value " + vo.className + " " + vo.fields.size());
            for (Map.Entry<String, Object> e : vo.fields.entrySet()) print(label + "." + e.getKey(), e.getValue());
        } else if (v instanceof Wire.Multi) {
            Map<String, Object> m = ((Wire.Multi) v).values;
            line(label, "multi " + m.size());
            for (Map.Entry<String, Object> e : m.entrySet()) print(label + "." + e.getKey(), e.getValue());
        } else {
            line(label, describe(v));
        }
    }

    static String describe(Object v) {
        if (v == null) return "null";
        if (v instanceof String) return "string " + oneLine((String) v);
        if (v instanceof Integer) return "int " + v;
        if (v instanceof Short) return "short " + v;
        if (v instanceof Long) return "long " + v;
        if (v instanceof Float) return "float " + v;
        if (v instanceof Double) return "double " + v;
        if (v instanceof Byte) return "byte " + v;
        if (v instanceof Boolean) return "boolean " + v;
        if (v instanceof Character) return "char " + oneLine(v.toString());
        if (v instanceof Wire.Ref) return v.toString();
        if (v instanceof Wire.EnumVal) return "enum " + ((Wire.EnumVal) v).typeName + " " + ((Wire.EnumVal) v).name;
        if (v instanceof Date) return "datetime " + ((Date) v).toInstant();
        if (v instanceof BigDecimal) return "decimal " + ((BigDecimal) v).toPlainString();
        if (v instanceof Wire.CallbackRef) return "callback " + ((Wire.CallbackRef) v).id + " " + ((Wire.CallbackRef) v).className;
        if (v instanceof Fault) {
            Fault f = (Fault) v;
            return f.kind == Wire.EXCEPTION ? "exception " + f.className + ": " + oneLine(String.valueOf(f.message))
                    : "error " + (f.kind == Wire.INVALID_REQUEST ? "invalid request: " : "internal: ") + oneLine(String.valueOf(f.message));
        }
        if (v instanceof Object[]) return "each " + ((Object[]) v).length;
        return v.toString();
    }

    /** Text on one line: backslash, CR and LF escaped. */
    static String oneLine(String s) {
        return s.replace("\\", "\\\\").replace("\r", "\\r").replace("\n", "\\n");
    }

    /** A small scanner over a command: words (optionally in double quotes), names up to a character, a (...) group. */
    static final class Words {
        final String s;
        int pos;
        Words(String s) { this.s = s; }
        void skip() { while (pos < s.length() && Character.isWhitespace(s.charAt(pos))) pos++; }
        String word() {
            skip();
            if (pos >= s.length()) throw new IllegalArgumentException("command ends early: " + s);
            if (s.charAt(pos) == '"') {
                int close = s.indexOf('"', pos + 1);
                if (close < 0) throw new IllegalArgumentException("unclosed quote: " + s);
                String w = s.substring(pos + 1, close);
                pos = close + 1;
                return w;
            }
            int start = pos;
            while (pos < s.length() && !Character.isWhitespace(s.charAt(pos))) pos++;
            return s.substring(start, pos);
        }
        String upTo(char c) {
            skip();
            if (pos < s.length() && s.charAt(pos) == '"') return word();
            int at = s.indexOf(c, pos);
            if (at < 0) throw new IllegalArgumentException("'" + c + "' missing: " + s);
            String w = s.substring(pos, at).trim();
            pos = at;
            if (w.isEmpty()) throw new IllegalArgumentException("name missing before '" + c + "': " + s);
            return w;
        }
        String parenthesized() {
            skip();
            if (pos >= s.length() || s.charAt(pos) != '(') throw new IllegalArgumentException("'(' missing: " + s);
            int depth = 0;
            boolean quoted = false;
            char q = 0;
            for (int i = pos; i < s.length(); i++) {
                char c = s.charAt(i);
                if (quoted) {
                    if (c == '\\') i++;
                    else if (c == q) quoted = false;
                } else if (c == '"' || c == '\'') { quoted = true; q = c; }
                else if (c == '(') depth++;
                else if (c == ')' && --depth == 0) {
                    String inner = s.substring(pos + 1, i);
                    pos = i + 1;
                    return inner;
                }
            }
            throw new IllegalArgumentException("')' missing: " + s);
        }
        /** The rest of the command, trimmed. */
        String rest() {
            skip();
            String r = s.substring(pos).trim();
            pos = s.length();
            return r;
        }
        void end() {
            skip();
            if (pos < s.length()) throw new IllegalArgumentException("unexpected '" + s.substring(pos) + "'");
        }
    }
}
