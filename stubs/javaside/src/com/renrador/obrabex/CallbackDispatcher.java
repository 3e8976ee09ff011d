// Stand-in for the bridge's Java side: the real Java half is not part of this project and can't
// be had. Holds what the .NET runtime calls by name (007_comrenrador, obrabex/CallbackDispatcher.cs,
// used by CallbackListener.cs and AsyncCallbackListener.cs).
package com.renrador.obrabex;

/**
 * The end of a .NET listener thread on this side: it takes the calls made on the Java object that
 * stands for one .NET listener, and hands their results back to the Java callers.
 */
public class CallbackDispatcher {
    private final CallbackChannel channel;

    public CallbackDispatcher(long callbackID) {
        channel = CallbackChannel.of(callbackID);
    }

    /** The next call of the listener; null when none came within a second or the listener was killed. */
    public CallbackInfo waitForCallback() throws InterruptedException {
        return channel.next();
    }

    public void endCallback(long resultContext, int result) { channel.complete(resultContext, result, null); }
    public void endCallback(long resultContext, short result) { channel.complete(resultContext, result, null); }
    public void endCallback(long resultContext, long result) { channel.complete(resultContext, result, null); }
    public void endCallback(long resultContext, float result) { channel.complete(resultContext, result, null); }
    public void endCallback(long resultContext, double result) { channel.complete(resultContext, result, null); }
    public void endCallback(long resultContext, char result) { channel.complete(resultContext, result, null); }
    public void endCallback(long resultContext, byte result) { channel.complete(resultContext, result, null); }
    public void endCallback(long resultContext, boolean result) { channel.complete(resultContext, result, null); }
    public void endCallback(long resultContext, String result) { channel.complete(resultContext, result, null); }
    public void endCallback(long resultContext, Object result) { channel.complete(resultContext, result, null); }

    /** The listener threw: the Java caller gets the exception (a Java one, e.g. a CallbackException). */
    public void endCallbackException(long resultContext, Object exception) {
        Throwable t = exception instanceof Throwable ? (Throwable) exception
                : new IllegalStateException("the .NET listener failed with " + exception);
        channel.complete(resultContext, null, t);
    }

    /** The .NET listener stops: calls waiting for it fail, later ones are refused. */
    public void killCallback() {
        channel.kill();
    }
}
