// Stand-in for the bridge's Java side: the real Java half is not part of this project and can't
// be had. The proxy tool (006_comrenrador, solmeno/ClassTree.cs) and the runtime's transient
// proxies (ClassTree2 in solmeno/ProxyAssembly.cs) build this class by name.
package com.renrador.solmeno;

import com.renrador.javaside.Dispatcher;
import java.io.File;
import java.io.IOException;
import java.lang.reflect.Constructor;
import java.lang.reflect.Field;
import java.lang.reflect.Method;
import java.lang.reflect.Modifier;
import java.net.URL;
import java.net.URLClassLoader;
import java.util.ArrayList;
import java.util.Enumeration;
import java.util.LinkedHashSet;
import java.util.List;
import java.util.Set;
import java.util.jar.JarEntry;
import java.util.jar.JarFile;

/**
 * The classes to make proxies of: the classes added and, when asked, their supporting classes
 * (superclass, interfaces, enclosing class, public nested classes and the types of public fields,
 * methods and constructors, followed transitively). printSupportingClasses lists each class once,
 * java.lang.Object first, then supertypes before subtypes and enclosing classes before nested ones;
 * java.lang.Class is always in it too.
 */
public class ClassTree {
    private final Set<Class<?>> classes = new LinkedHashSet<>();
    private ClassLoader jarLoader;

    public ClassTree() {}

    /** Every public class of the jar (nested ones with their enclosing class); classes that fail to load are skipped if asked. */
    public ClassTree(String jarFileName, boolean skipMissingClasses) throws IOException, ClassNotFoundException {
        jarLoader = new URLClassLoader(new URL[] {new File(jarFileName).toURI().toURL()}, ClassTree.class.getClassLoader());
        try (JarFile jar = new JarFile(jarFileName)) {
            for (Enumeration<JarEntry> e = jar.entries(); e.hasMoreElements(); ) {
                String n = e.nextElement().getName();
                if (!n.endsWith(".class") || n.endsWith("module-info.class") || n.endsWith("package-info.class")) continue;
                try {
                    Class<?> k = Class.forName(n.substring(0, n.length() - 6).replace('/', '.'), false, jarLoader);
                    if (Modifier.isPublic(k.getModifiers()) && !k.isMemberClass()) add(k, false, true);
                } catch (ClassNotFoundException | LinkageError x) {
                    if (!skipMissingClasses) throw x;
                }
            }
        }
    }

    public void addClass(String className, boolean inclSupporting) throws ClassNotFoundException {
        addClass(className, inclSupporting, true);
    }

    /** Throws ClassNotFoundException for a class this JVM doesn't have. */
    public void addClass(String className, boolean inclSupporting, boolean inclNested) throws ClassNotFoundException {
        String n = className.replace('+', '$');
        Class<?> k = null;
        if (jarLoader != null) {
            try { k = Class.forName(n, false, jarLoader); } catch (ClassNotFoundException e) { /* the server's classes */ }
        }
        add(k != null ? k : Dispatcher.loadClass(n), inclSupporting, inclNested);
    }

    private void add(Class<?> k, boolean inclSupporting, boolean inclNested) {
        while (k.isArray()) k = k.getComponentType();
        if (k.isPrimitive() || !classes.add(k)) return;
        if (inclNested)
            for (Class<?> n : k.getDeclaredClasses()) if (Modifier.isPublic(n.getModifiers())) add(n, inclSupporting, true);
        if (!inclSupporting) return;
        List<Class<?>> s = new ArrayList<>();
        if (k.getSuperclass() != null) s.add(k.getSuperclass());
        if (k.getDeclaringClass() != null) s.add(k.getDeclaringClass());
        for (Class<?> i : k.getInterfaces()) s.add(i);
        for (Class<?> n : k.getDeclaredClasses()) if (Modifier.isPublic(n.getModifiers())) s.add(n);
        for (Field f : k.getDeclaredFields()) if (Modifier.isPublic(f.getModifiers())) s.add(f.getType());
        for (Method m : k.getDeclaredMethods())
            if (Modifier.isPublic(m.getModifiers()) && !m.isSynthetic()) {
                s.add(m.getReturnType());
                for (Class<?> p : m.getParameterTypes()) s.add(p);
            }
        for (Constructor<?> m : k.getDeclaredConstructors())
            if (Modifier.isPublic(m.getModifiers())) for (Class<?> p : m.getParameterTypes()) s.add(p);
        for (Class<?> x : s) add(x, true, inclNested);
    }

    public String[] printSupportingClasses() {
        classes.add(Object.class);
        classes.add(Class.class);
        List<String> out = new ArrayList<>();
        Set<Class<?>> done = new LinkedHashSet<>();
        order(Object.class, done, out);   // first: the base of every proxy, interfaces' Constants classes too
        for (Class<?> k : classes) order(k, done, out);
        return out.toArray(new String[0]);
    }

    /** Depth first: the superclasses, interfaces and enclosing classes of a class, those in the tree, come before it. */
    private void order(Class<?> k, Set<Class<?>> done, List<String> out) {
        if (!done.add(k)) return;
        if (k.getSuperclass() != null) order(k.getSuperclass(), done, out);
        for (Class<?> i : k.getInterfaces()) order(i, done, out);
        if (k.getDeclaringClass() != null) order(k.getDeclaringClass(), done, out);
        if (classes.contains(k)) out.add(k.getName());
    }
}
