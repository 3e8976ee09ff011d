// Stand-in for the bridge's Java side: the real Java half is not part of this project and can't
// be had. The .NET runtime builds this class by name (solmeno/ClassInfo.cs) for every Java class
// it makes a proxy of, and parses classInfoDump() row by row.
package com.renrador.solmeno;

import com.renrador.javaside.Dispatcher;
import java.lang.reflect.Constructor;
import java.lang.reflect.Executable;
import java.lang.reflect.Field;
import java.lang.reflect.Method;
import java.lang.reflect.Modifier;
import java.lang.reflect.Parameter;
import java.util.ArrayList;
import java.util.Arrays;
import java.util.List;

/**
 * A Java class described from this JVM's reflection. Type names are Class.getName() names
 * ("int", "java.lang.String", "[Ljava.lang.String;", "a.B$C"), which the .NET proxy generators
 * convert; modifiers are the words of java.lang.reflect.Modifier.toString.
 */
public class ClassInfo {
    private final Class<?> c;

    public ClassInfo(String className) throws ClassNotFoundException {
        c = Dispatcher.loadClass(className.replace('+', '$'));
    }

    /** The class's own public and protected fields, methods and constructors (not synthetic). */
    static boolean shown(int mods) { return (mods & (Modifier.PUBLIC | Modifier.PROTECTED)) != 0; }

    /**
     * Row 0: name, superclass (null for interfaces and java.lang.Object), the field, method and
     * constructor counts, throwable, nested (one of the enclosing class's row 3; a private or
     * package member class stands alone), enclosing class, enum, has nested enums. Rows 1-3:
     * interfaces, modifiers, public and protected member classes. Then 2 rows per field ({declaring class,
     * name, type, null}, modifiers), 4 per method ({declaring class, name, return type, varargs},
     * parameter types, modifiers, parameter names), 4 per constructor ({"constructor", declaring
     * class, varargs}, the same three rows), and last the enum constants' names.
     */
    public String[][] classInfoDump() {
        List<String[]> rows = new ArrayList<>();
        List<Field> fields = new ArrayList<>();
        List<Method> methods = new ArrayList<>();
        List<Constructor<?>> ctors = new ArrayList<>();
        List<String> enumNames = new ArrayList<>();
        for (Field f : c.getDeclaredFields()) {
            if (f.isEnumConstant()) enumNames.add(f.getName());
            if (shown(f.getModifiers()) && !f.isSynthetic()) fields.add(f);
        }
        // Besides its own methods, those it has through Java's rules: its bridge methods (but a
        // covariant one that the superclass has already) and the methods of its interfaces that no
        // class of its chain declares (but those a public superclass has already).
        for (Method m : c.getDeclaredMethods())
            if (shown(m.getModifiers()) && (!m.isSynthetic() || m.isBridge() && !(covariant(m) && implemented(m)))) methods.add(m);
        if (!c.isInterface())
            for (Method m : c.getMethods())
                if (m.getDeclaringClass().isInterface() && !(implemented(m) && Modifier.isPublic(c.getSuperclass().getModifiers())))
                    methods.add(m);
        if (!c.isInterface())
            for (Constructor<?> k : c.getDeclaredConstructors())
                if (shown(k.getModifiers()) && !k.isSynthetic()) ctors.add(k);
        List<Class<?>> nested = new ArrayList<>();
        boolean nestedEnums = false;
        for (Class<?> n : c.getDeclaredClasses())
            if (shown(n.getModifiers())) {
                nested.add(n);
                nestedEnums |= n.isEnum();
            }
        Class<?> sup = c.getSuperclass();
        Class<?> encl = c.getDeclaringClass();
        rows.add(new String[] {c.getName(), sup == null ? null : sup.getName(), "" + fields.size(), "" + methods.size(),
                "" + ctors.size(), "" + Throwable.class.isAssignableFrom(c), "" + (c.isMemberClass() && shown(c.getModifiers())),
                encl == null ? null : encl.getName(), "" + c.isEnum(), "" + nestedEnums});
        rows.add(names(c.getInterfaces()));
        rows.add(words(c.getModifiers() & (Modifier.classModifiers() | Modifier.INTERFACE)));
        rows.add(names(nested.toArray(new Class<?>[0])));
        for (Field f : fields) {
            rows.add(new String[] {f.getDeclaringClass().getName(), f.getName(), f.getType().getName(), null});
            rows.add(words(f.getModifiers() & Modifier.fieldModifiers()));
        }
        for (Method m : methods) {
            rows.add(new String[] {m.getDeclaringClass().getName(), m.getName(), m.getReturnType().getName(), "" + m.isVarArgs()});
            addParams(rows, m, m.getModifiers() & Modifier.methodModifiers());
        }
        for (Constructor<?> k : ctors) {
            rows.add(new String[] {"constructor", k.getDeclaringClass().getName(), "" + k.isVarArgs()});
            addParams(rows, k, k.getModifiers() & Modifier.constructorModifiers());
        }
        rows.add(enumNames.toArray(new String[0]));
        return rows.toArray(new String[0][]);
    }

    /** Whether the superclass implements this method already (same name, parameter and return types). */
    private boolean implemented(Method m) {
        if (c.getSuperclass() != null)
            for (Method s : c.getSuperclass().getMethods())
                if (!Modifier.isAbstract(s.getModifiers()) && s.getName().equals(m.getName()) && s.getReturnType() == m.getReturnType()
                        && Arrays.equals(s.getParameterTypes(), m.getParameterTypes())) return true;
        return false;
    }

    /** Whether this bridge differs only in its return type from a method that the class declares. */
    private boolean covariant(Method m) {
        for (Method d : c.getDeclaredMethods())
            if (!d.isBridge() && d.getName().equals(m.getName()) && Arrays.equals(d.getParameterTypes(), m.getParameterTypes())) return true;
        return false;
    }

    private static void addParams(List<String[]> rows, Executable e, int mods) {
        Parameter[] ps = e.getParameters();
        String[] names = new String[ps.length];
        for (int i = 0; i < ps.length; i++) names[i] = ps[i].getName();
        rows.add(names(e.getParameterTypes()));
        rows.add(words(mods));
        rows.add(names);
    }

    static String[] names(Class<?>[] cs) {
        String[] r = new String[cs.length];
        for (int i = 0; i < cs.length; i++) r[i] = cs[i].getName();
        return r;
    }

    static String[] words(int mods) {
        String s = Modifier.toString(mods);
        return s.isEmpty() ? new String[0] : s.split(" ");
    }
}
