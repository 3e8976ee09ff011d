// Stand-in for the bridge's Java side: the real Java half is not part of this project and can't
// be had. Holds what the .NET runtime calls by name (007_comrenrador, obrabex/CallbackException.cs).
package com.renrador.obrabex;

/** An exception a .NET listener throws back to the Java code that called it. */
public class CallbackException extends RuntimeException {
    public CallbackException() {
        super("exception thrown by a .NET listener");
    }
}
