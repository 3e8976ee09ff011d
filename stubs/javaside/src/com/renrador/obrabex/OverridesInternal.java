// Stand-in for the bridge's Java side: the real Java half is not part of this project and can't
// be had. Holds what the .NET runtime calls by name (007_comrenrador, obrabex/Overrides.cs:
// openOverrides, registerOverride, closeOverrides).
package com.renrador.obrabex;

/**
 * Builds, for a .NET subclass of a proxy that overrides Java methods, the Java class the proxy
 * constructs instead of its Java base class: {@code <.NET full name>__dotNetOverrides}.
 */
public final class OverridesInternal {
    private OverridesInternal() {}

    /** Starts the class for the .NET class className, whose proxy base class is proxyBaseClassName. */
    public static void openOverrides(String className, String proxyBaseClassName) throws ClassNotFoundException {
        OverridesInternalClass.open(className, proxyBaseClassName);
    }

    /** Adds one overridden method; paramTypes and returnType are .NET type names. */
    public static void registerOverride(String className, String methodName, String[] paramTypes, String returnType,
            boolean isPublic) throws NoSuchMethodException {
        OverridesInternalClass.opened(className).addMethod(methodName, paramTypes, returnType, isPublic);
    }

    /** Builds and loads the class; from now on it can be constructed by its name. */
    public static void closeOverrides(String className) throws ClassNotFoundException {
        OverridesInternalClass.opened(className).build();
    }
}
