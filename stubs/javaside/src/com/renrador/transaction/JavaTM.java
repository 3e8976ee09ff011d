// Part of the stand-in for the bridge's Java side: the real Java half is not in this project and
// can't be had. The .NET runtime calls the two statics below by name (transaction/JavaTM.cs).
package com.renrador.transaction;

import java.util.Map;
import java.util.concurrent.ConcurrentHashMap;

/**
 * The Java transaction manager's end of the dependent transactions, by .NET thread id. It knows
 * the latest JavaDependentTM made for each thread id; the .NET side tells it when the dependent
 * transaction completed or must be rolled back, and each report prints one line,
 * "JavaTM <threadID>: ...", to standard output.
 */
public final class JavaTM {
    private static final Map<String, JavaDependentTM> DEPENDENTS = new ConcurrentHashMap<>();

    private JavaTM() {}

    static void register(JavaDependentTM tm) {
        DEPENDENTS.put(tm.threadID(), tm);
    }

    /** Records that the dependent transaction of the thread id completed, with its state. */
    public static void dependentTransactionCompleted(String threadID) {
        JavaDependentTM tm = DEPENDENTS.get(threadID);
        if (tm == null) throw new IllegalStateException("no dependent transaction for thread " + threadID);
        print(threadID, "dependent transaction completed (" + JavaDependentTM.describe(tm.state()) + ")");
    }

    /** Rolls back the dependent transaction of the thread id (refused once it is committed). */
    public static void dependentRollbackTransaction(String threadID) {
        JavaDependentTM tm = DEPENDENTS.get(threadID);
        if (tm == null) throw new IllegalStateException("no dependent transaction for thread " + threadID);
        tm.javaRollback(threadID);
        print(threadID, "dependent transaction rolled back");
    }

    private static void print(String threadID, String what) {
        System.out.println("JavaTM " + threadID + ": " + what);
        System.out.flush();
    }
}
