// Stand-in for the bridge's Java side: the real Java half is not part of this project and can't
// be had. The runtime's obrabex/JavaProxyClass.cs calls this class by name; ProxyJarFile makes
// one per .NET class and writes what it holds into the jar.
package com.renrador.obrabex;

import java.util.Map;

/**
 * The description of one Java proxy of a .NET class: each add* method records a member and
 * returns true, or refuses it (false, nothing recorded) when one of its types can't be expressed
 * in Java here: a missing type name, a pointer ('*'), a generic type ('`') or a
 * multi-dimensional array ("[,"). .NET names are shown in Java form: the primitive and string
 * types by their Java names, '+' of nested types as '$'.
 */
public class JavaProxyClass {
    final String javaName;
    String kind = "class";
    final StringBuilder header = new StringBuilder(), members = new StringBuilder();

    public JavaProxyClass(String className, String parentName, String[] interfaces, boolean isAbstract) {
        javaName = className.replace('+', '$');
        if (parentName != null) header.append("extends ").append(javaType(parentName)).append('\n');
        list("implements", interfaces);
        if (isAbstract) header.append("abstract\n");
    }

    public JavaProxyClass(String className, String[] interfaces) {
        this(className, null, interfaces, false);
        kind = "interface";
    }

    private static final Map<String, String> PRIMITIVES = Map.ofEntries(Map.entry("System.Void", "void"),
            Map.entry("System.Boolean", "boolean"), Map.entry("System.Char", "char"), Map.entry("System.SByte", "byte"),
            Map.entry("System.Byte", "byte"), Map.entry("System.Int16", "short"), Map.entry("System.UInt16", "short"),
            Map.entry("System.Int32", "int"), Map.entry("System.UInt32", "int"), Map.entry("System.Int64", "long"),
            Map.entry("System.UInt64", "long"), Map.entry("System.Single", "float"), Map.entry("System.Double", "double"),
            Map.entry("System.String", "java.lang.String"));

    static String javaType(String dotNetName) {
        int a = dotNetName.indexOf('[');
        String base = a < 0 ? dotNetName : dotNetName.substring(0, a);
        return PRIMITIVES.getOrDefault(base, base.replace('+', '$')) + (a < 0 ? "" : dotNetName.substring(a));
    }

    static boolean expressible(String... types) {
        if (types == null) return true;
        for (String t : types)
            if (t == null || t.isEmpty() || t.contains("*") || t.contains("`") || t.contains("[,")) return false;
        return true;
    }

    void list(String title, String[] items) {
        if (items == null || items.length == 0) return;
        header.append(title).append(':');
        for (String s : items) header.append(' ').append(s == null ? "null" : javaType(s));
        header.append('\n');
    }

    void flags(boolean[] nestedInterfaceFlags) {
        if (nestedInterfaceFlags != null && nestedInterfaceFlags.length > 0)
            header.append("nested interface flags: ").append(java.util.Arrays.toString(nestedInterfaceFlags)).append('\n');
    }

    private static String params(String[] types, String[] names, boolean isVarArgs, boolean[] refOrOut) {
        StringBuilder b = new StringBuilder("(");
        int n = types == null ? 0 : types.length;
        for (int i = 0; i < n; i++) {
            String t = javaType(types[i]);
            if (isVarArgs && i == n - 1 && t.endsWith("[]")) t = t.substring(0, t.length() - 2) + "...";
            b.append(i > 0 ? ", " : "").append(refOrOut != null && i < refOrOut.length && refOrOut[i] ? "ref " : "").append(t)
                    .append(names != null && i < names.length && names[i] != null ? " " + names[i] : "");
        }
        return b.append(')').toString();
    }

    private static String mods(String[] modifiers) {
        return modifiers == null || modifiers.length == 0 ? "" : String.join(" ", modifiers) + " ";
    }

    public boolean addConstructor(String[] paramTypes, String[] paramNames, boolean isVarArgs, boolean isPublic) {
        if (!expressible(paramTypes)) return false;
        members.append("constructor ").append(isPublic ? "public " : "").append(params(paramTypes, paramNames, isVarArgs, null)).append('\n');
        return true;
    }

    public boolean addField(String name, String typeName, String[] modifiers, String literalValue, int numClassGenericParams) {
        if (!expressible(typeName) || numClassGenericParams > 0) return false;
        members.append("field ").append(mods(modifiers)).append(javaType(typeName)).append(' ').append(name)
                .append(literalValue != null ? " = " + literalValue : "").append('\n');
        return true;
    }

    public boolean addMethod(String[] modifiers, String name, String[] paramTypes, String[] paramNames, String returnType,
            boolean isVarArgs, boolean isPublic, boolean hasRefOrOutParams, boolean[] refOrOutParams) {
        if (!expressible(returnType) || !expressible(paramTypes)) return false;
        members.append("method ").append(mods(modifiers)).append(javaType(returnType)).append(' ').append(name)
                .append(params(paramTypes, paramNames, isVarArgs, hasRefOrOutParams ? refOrOutParams : null)).append('\n');
        return true;
    }

    public boolean addBridgeMethod(String name, String[] paramTypes, String[] paramNames, String originalReturnType,
            String bridgeReturnType, boolean isVarArgs, boolean hasRefOrOutParams, boolean[] refOrOutParams) {
        if (!expressible(originalReturnType, bridgeReturnType) || !expressible(paramTypes)) return false;
        members.append("bridge method ").append(javaType(bridgeReturnType)).append(' ').append(name)
                .append(params(paramTypes, paramNames, isVarArgs, hasRefOrOutParams ? refOrOutParams : null))
                .append(" -> ").append(javaType(originalReturnType)).append('\n');
        return true;
    }

    public boolean addProperty(String[] modifiers, String name, String propertyType, boolean hasGet, boolean hasSet,
            String[] indexerTypes, String[] indexerNames, int numClassGenericParams, boolean isVarArgs) {
        if (!expressible(propertyType) || !expressible(indexerTypes) || numClassGenericParams > 0) return false;
        members.append("property ").append(mods(modifiers)).append(javaType(propertyType)).append(' ').append(name)
                .append(indexerTypes != null && indexerTypes.length > 0 ? params(indexerTypes, indexerNames, isVarArgs, null) : "")
                .append(hasGet ? " get" : "").append(hasSet ? " set" : "").append('\n');
        return true;
    }

    public boolean addEvent(String[] modifiers, String name, String eventType, boolean hasAdd, boolean hasRemove, int numClassGenericParams) {
        if (!expressible(eventType) || numClassGenericParams > 0) return false;
        members.append("event ").append(mods(modifiers)).append(javaType(eventType)).append(' ').append(name)
                .append(hasAdd ? " add" : "").append(hasRemove ? " remove" : "").append('\n');
        return true;
    }

    String describe() { return kind + " " + javaName + "\n" + header + members; }
}
