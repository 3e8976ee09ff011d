// Stand-in for the bridge's Java side: the real Java half is not part of this project and can't
// be had. Holds what the .NET runtime calls by name (007_comrenrador, obrabex/CallbackIDGenerator.cs).
package com.renrador.obrabex;

import java.util.concurrent.atomic.AtomicLong;

/** Gives each .NET listener registered with this Java side its own callback id. */
public abstract class CallbackIDGenerator {
    private static final AtomicLong NEXT = new AtomicLong(1);

    public static long getNewID() {
        return NEXT.getAndIncrement();
    }
}
