// Stand-in for the bridge's Java side: the real Java half is not part of this project and can't
// be had. The .NET runtime calls this class by name (obrabex/StackTraceReporter.cs).
package com.renrador.obrabex;

import java.io.PrintWriter;
import java.io.StringWriter;

/** Reports the stack trace of a Java-side exception. */
public final class StackTraceReporter {
    private StackTraceReporter() {}

    /** The trace as printStackTrace prints it, causes included. */
    public static String getStackTrace(Throwable exc) {
        StringWriter w = new StringWriter();
        exc.printStackTrace(new PrintWriter(w));
        return w.toString();
    }
}
