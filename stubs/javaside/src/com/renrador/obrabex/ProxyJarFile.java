// Stand-in for the bridge's Java side: the real Java half is not part of this project and can't
// be had. The proxy tool's j2n direction (006_comrenrador, solmeno/ProxyGenerator.cs, through
// obrabex/ProxyJarFile.cs of the runtime) builds this class by name.
package com.renrador.obrabex;

import java.io.File;
import java.io.FileOutputStream;
import java.io.IOException;
import java.nio.charset.StandardCharsets;
import java.util.ArrayList;
import java.util.List;
import java.util.jar.Attributes;
import java.util.jar.JarEntry;
import java.util.jar.JarOutputStream;
import java.util.jar.Manifest;

/**
 * The jar of Java proxies of .NET classes. The real Java half generates bytecode; this stand-in
 * writes, per .NET class, a text entry named after the class (BookService/Book.txt) that
 * describes the proxy: its kind, supertypes and every member JavaProxyClass accepted, with types.
 * close() writes the jar (its folder is made if missing).
 */
public class ProxyJarFile {
    private final String path;
    private final boolean is50Targeted, isEvalLicense;
    private final List<JavaProxyClass> classes = new ArrayList<>();

    public ProxyJarFile(String jarPath, boolean is50Targeted, boolean isEvalLicense) {
        this.path = jarPath;
        this.is50Targeted = is50Targeted;
        this.isEvalLicense = isEvalLicense;
    }

    public JavaProxyClass addClass(String className, String parentName, String[] interfaces, String[] nestedClasses,
            String[] superclassChain, boolean[] nestedInterfaceFlags, boolean isAbstract, boolean isDelegate, int refValData,
            boolean is50Targeted, boolean isFinal, boolean isEnum, String[] enumNames, boolean isThreadTrue) {
        JavaProxyClass pc = new JavaProxyClass(className, parentName, interfaces, isAbstract);
        pc.kind = isEnum ? "enum" : isDelegate ? "delegate class" : "class";
        if (isFinal) pc.header.append("final\n");
        pc.list("superclass chain", superclassChain);
        pc.list("nested classes", nestedClasses);
        pc.flags(nestedInterfaceFlags);
        if (isEnum) pc.list("enum constants", enumNames);
        pc.header.append("reference/value: ").append(refValData).append("\nthread true: ").append(isThreadTrue).append('\n');
        classes.add(pc);
        return pc;
    }

    public JavaProxyClass addInterface(String className, String[] interfaces, String[] nestedClasses, boolean[] nestedInterfaceFlags,
            int refValData, boolean is50Targeted, boolean isFinal, boolean isThreadTrue) {
        JavaProxyClass pc = new JavaProxyClass(className, interfaces);
        pc.list("nested classes", nestedClasses);
        pc.flags(nestedInterfaceFlags);
        pc.header.append("reference/value: ").append(refValData).append("\nthread true: ").append(isThreadTrue).append('\n');
        classes.add(pc);
        return pc;
    }

    public void close() throws IOException {
        Manifest mf = new Manifest();
        Attributes a = mf.getMainAttributes();
        a.put(Attributes.Name.MANIFEST_VERSION, "1.0");
        a.putValue("Created-By", "Java side stand-in (proxy descriptors, no bytecode)");
        a.putValue("Targets-J2SE-5", "" + is50Targeted);
        a.putValue("Evaluation-License", "" + isEvalLicense);
        File f = new File(path).getAbsoluteFile();
        if (f.getParentFile() != null) f.getParentFile().mkdirs();
        try (JarOutputStream out = new JarOutputStream(new FileOutputStream(f), mf)) {
            for (JavaProxyClass pc : classes) {
                out.putNextEntry(new JarEntry(pc.javaName.replace('.', '/') + ".txt"));
                out.write(pc.describe().getBytes(StandardCharsets.UTF_8));
                out.closeEntry();
            }
        }
    }
}
