// Stand-in for the bridge's Java side: the real Java half is not part of this project and can't
// be had. The builder behind OverridesInternal: one Java class per .NET subclass of a proxy,
// compiled on this JVM with its own compiler and loaded under the name the .NET proxy constructs
// (Overrides.getOverrideClassName: <.NET full name>__dotNetOverrides).
package com.renrador.obrabex;

import com.renrador.javaside.Dispatcher;
import java.io.ByteArrayOutputStream;
import java.io.OutputStream;
import java.io.StringWriter;
import java.lang.reflect.Constructor;
import java.lang.reflect.Executable;
import java.lang.reflect.Method;
import java.lang.reflect.Modifier;
import java.net.URI;
import java.nio.charset.StandardCharsets;
import java.util.ArrayList;
import java.util.HashMap;
import java.util.List;
import java.util.Map;
import java.util.concurrent.ConcurrentHashMap;
import javax.tools.FileObject;
import javax.tools.ForwardingJavaFileManager;
import javax.tools.JavaCompiler;
import javax.tools.JavaFileManager;
import javax.tools.JavaFileObject;
import javax.tools.SimpleJavaFileObject;
import javax.tools.ToolProvider;

/** A Java subclass, being put together, of the Java class a .NET proxy stands for. */
public final class OverridesInternalClass {
    private static final String SUFFIX = "__dotNetOverrides";
    private static final Map<String, OverridesInternalClass> OPEN = new ConcurrentHashMap<>();
    /** Built classes by the name the .NET proxy constructs. */
    private static final Map<String, Class<?>> BUILT = new ConcurrentHashMap<>();

    private final String dotNetName;
    private final Class<?> base;
    private final List<Method> methods = new ArrayList<>();

    private OverridesInternalClass(String dotNetName, Class<?> base) {
        this.dotNetName = dotNetName;
        this.base = base;
    }

    /** The class built for a .NET subclass, by the name its proxy constructs; null if there is none. */
    public static Class<?> built(String name) {
        return BUILT.get(name);
    }

    static void open(String dotNetName, String proxyBaseClassName) throws ClassNotFoundException {
        OPEN.put(dotNetName, new OverridesInternalClass(dotNetName, Dispatcher.loadClass(javaName(proxyBaseClassName))));
    }

    static OverridesInternalClass opened(String dotNetName) {
        OverridesInternalClass c = OPEN.get(dotNetName);
        if (c == null) throw new IllegalStateException("no overrides opened for " + dotNetName);
        return c;
    }

    /** Finds the Java method of the base class that the .NET method overrides. */
    void addMethod(String name, String[] paramTypes, String returnType, boolean isPublic) throws NoSuchMethodException {
        for (Class<?> k = base; k != null; k = k.getSuperclass()) {
            for (Method m : k.getDeclaredMethods()) {
                int mod = m.getModifiers();
                if (!m.getName().equals(name) || m.getParameterCount() != paramTypes.length || Modifier.isStatic(mod)
                        || Modifier.isFinal(mod) || Modifier.isPrivate(mod) || !(Modifier.isPublic(mod) || Modifier.isProtected(mod))
                        || !javaTypeName(returnType).equals(m.getReturnType().getTypeName()))
                    continue;
                boolean same = true;
                for (int i = 0; i < paramTypes.length && same; i++)
                    same = javaTypeName(paramTypes[i]).equals(m.getParameterTypes()[i].getTypeName());
                if (same) {
                    methods.add(m);
                    return;
                }
            }
        }
        throw new NoSuchMethodException(base.getName() + " has no method " + name + " that " + dotNetName + " can override");
    }

    /** Compiles the class (the base's constructors, each registered method) and makes it constructible. */
    void build() throws ClassNotFoundException {
        int dot = dotNetName.lastIndexOf('.');
        String pkg = dot < 0 ? "" : dotNetName.substring(0, dot);
        String simple = dotNetName.substring(dot + 1).replace('+', '$') + SUFFIX;
        String binary = pkg.isEmpty() ? simple : pkg + "." + simple;
        StringBuilder src = new StringBuilder();
        if (!pkg.isEmpty()) src.append("package ").append(pkg).append(";\n");
        src.append("public class ").append(simple).append(" extends ").append(base.getCanonicalName()).append(" {\n");
        for (Constructor<?> k : base.getDeclaredConstructors()) {
            if (!Modifier.isPublic(k.getModifiers()) && !Modifier.isProtected(k.getModifiers())) continue;
            src.append("  public ").append(simple).append(parameters(k)).append(" {\n    super(").append(arguments(k)).append(");\n  }\n");
        }
        for (Method m : methods) {
            // each call goes to the .NET object that stands for this one (Client.callOverride)
            String ret = m.getReturnType().getCanonicalName();
            StringBuilder types = new StringBuilder();
            for (Class<?> p : m.getParameterTypes()) types.append(types.length() > 0 ? ", " : "").append(p.getCanonicalName()).append(".class");
            src.append("  @Override ").append(Modifier.isPublic(m.getModifiers()) ? "public " : "protected ")
                    .append(ret).append(' ').append(m.getName()).append(parameters(m)).append(" {\n    ")
                    .append(m.getReturnType() == void.class ? "" : "return (" + ret + ") ")
                    .append("com.renrador.javaside.Client.callOverride(this, \"").append(m.getName()).append("\", ").append(ret)
                    .append(".class, new Class<?>[] {").append(types).append("}, new Object[] {").append(arguments(m)).append("});\n  }\n");
        }
        src.append("}\n");
        BUILT.put(dotNetName + SUFFIX, compile(binary, src.toString()));
        OPEN.remove(dotNetName);
    }

    private static String parameters(Executable e) {
        StringBuilder b = new StringBuilder("(");
        Class<?>[] p = e.getParameterTypes();
        for (int i = 0; i < p.length; i++) b.append(i > 0 ? ", " : "").append(p[i].getCanonicalName()).append(" a").append(i);
        b.append(')');
        Class<?>[] ex = e.getExceptionTypes();
        for (int i = 0; i < ex.length; i++) b.append(i == 0 ? " throws " : ", ").append(ex[i].getCanonicalName());
        return b.toString();
    }

    private static String arguments(Executable e) {
        StringBuilder b = new StringBuilder();
        for (int i = 0; i < e.getParameterCount(); i++) b.append(i > 0 ? ", " : "").append('a').append(i);
        return b.toString();
    }

    private Class<?> compile(String binary, String source) throws ClassNotFoundException {
        JavaCompiler compiler = ToolProvider.getSystemJavaCompiler();
        if (compiler == null) throw new IllegalStateException("this JVM has no Java compiler (a JDK is needed) to build " + binary);
        Map<String, ByteArrayOutputStream> out = new HashMap<>();
        JavaFileManager files = new ForwardingJavaFileManager<JavaFileManager>(compiler.getStandardFileManager(null, null, StandardCharsets.UTF_8)) {
            @Override public JavaFileObject getJavaFileForOutput(Location location, String name, JavaFileObject.Kind kind, FileObject sibling) {
                return new SimpleJavaFileObject(URI.create("mem:///" + name.replace('.', '/') + kind.extension), kind) {
                    @Override public OutputStream openOutputStream() {
                        ByteArrayOutputStream b = new ByteArrayOutputStream();
                        out.put(name, b);
                        return b;
                    }
                };
            }
        };
        JavaFileObject unit = new SimpleJavaFileObject(URI.create("string:///" + binary.replace('.', '/') + ".java"), JavaFileObject.Kind.SOURCE) {
            @Override public CharSequence getCharContent(boolean ignoreEncodingErrors) { return source; }
        };
        StringWriter messages = new StringWriter();
        boolean ok = compiler.getTask(messages, files, null, List.of("-proc:none", "-classpath", System.getProperty("java.class.path")),
                null, List.of(unit)).call();
        if (!ok) throw new IllegalStateException("could not build " + binary + ": " + messages);
        ClassLoader parent = base.getClassLoader() != null ? base.getClassLoader() : OverridesInternalClass.class.getClassLoader();
        return new ClassLoader(parent) {
            @Override protected Class<?> findClass(String name) throws ClassNotFoundException {
                ByteArrayOutputStream b = out.get(name);
                if (b == null) throw new ClassNotFoundException(name);
                return defineClass(name, b.toByteArray(), 0, b.size());
            }
        }.loadClass(binary);
    }

    /** A Java class name for a .NET one: nested classes ('+') with '$'. */
    private static String javaName(String dotNetName) {
        return dotNetName.replace('+', '$');
    }

    /** The Java type a .NET type name stands for in a proxy's signature. */
    private static String javaTypeName(String t) {
        if (t.endsWith("[]")) return javaTypeName(t.substring(0, t.length() - 2)) + "[]";
        switch (t) {
            case "System.Void": return "void";
            case "System.Int32": return "int";
            case "System.Int64": return "long";
            case "System.Int16": return "short";
            case "System.SByte": return "byte";
            case "System.Byte": return "short";
            case "System.UInt16": return "int";
            case "System.UInt32": return "long";
            case "System.Single": return "float";
            case "System.Double": return "double";
            case "System.Boolean": return "boolean";
            case "System.Char": return "char";
            case "System.String": return "java.lang.String";
            case "System.Object": return "java.lang.Object";
            default: return javaName(t);
        }
    }
}
