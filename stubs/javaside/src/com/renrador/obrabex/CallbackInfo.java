// Stand-in for the bridge's Java side: the real Java half is not part of this project and can't
// be had. Holds what the .NET runtime reads by name (007_comrenrador, obrabex/CallbackInfo.cs).
package com.renrador.obrabex;

/** One call of a .NET listener, as the .NET listener thread fetches it with waitForCallback. */
public class CallbackInfo {
    public String methodName;
    /** Parameter types as descriptors: "I", "Ljava.lang.String;", "[I". */
    public String[] signature;
    public Object[] arguments;
    /** Pairs the result, given back through endCallback, with this call. */
    public long resultContext;

    public CallbackInfo(String methodName, String[] signature, Object[] args, long resultContext) {
        this.methodName = methodName;
        this.signature = signature;
        this.arguments = args;
        this.resultContext = resultContext;
    }

    public CallbackInfo() {}
}
