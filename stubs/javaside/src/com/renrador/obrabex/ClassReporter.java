// Stand-in for the bridge's Java side: the real Java half is not part of this project and can't
// be had. The .NET runtime calls this class by name (ObjectHelper.getSuperclassChain).
package com.renrador.obrabex;

import java.util.ArrayList;
import java.util.List;

/** Reports on Java classes from this JVM's reflection. */
public final class ClassReporter {
    private ClassReporter() {}

    /**
     * The names of the superclasses of the named class, nearest first, ending with
     * java.lang.Object; the class itself is not in it. An interface or a primitive has none.
     * Nested classes may be named with '$' or '.'.
     */
    public static String[] getSuperclassChain(String className) throws ClassNotFoundException {
        Class<?> c = com.renrador.javaside.Dispatcher.loadClass(className);
        List<String> chain = new ArrayList<>();
        for (Class<?> k = c.getSuperclass(); k != null; k = k.getSuperclass()) chain.add(k.getName());
        return chain.toArray(new String[0]);
    }
}
