using System;

namespace com.renrador.obrabex
{
	/**
	   This class is used to get the trace of an exception on the Java side.

	*/
	internal sealed class StackTraceReporter : ObjectWrapper 
	{
    #pragma warning disable 108, 114 // ignore the following warning for the code that is generated as a project reference:
    // warning CS0114: 'ObjectWrapper.beltatraType' hides inherited member 'ObjectWrapper.beltatraType'. 
    // To make the current member override that implementation, add the override keyword. Otherwise add the new keyword.
    protected override String beltatraType {
      // Reports the Java proxy class name, not the name of this class.
      get {return "com.renrador.obrabex.JavaProxyClass";}
    }
    #pragma warning restore 108, 114

    /** Make constructor private so no one can instantiate this class */
    private StackTraceReporter(){}
    
    /**
     * Get the trace of an exception on the Java side
     * @param exc the Java-side exception object
     * @return the string of the exception trace
     */
    public static String getStackTrace(Object exc)
    {
      // Runs the static getStackTrace of the Java class, passing exc as a java.lang.Throwable, and
      // converts the result to a .NET string.
      try {
        
        Object returnValue = statBeltatraDispatcher.objectStaticCall("com.renrador.obrabex.StackTraceReporter",
                                                            "getStackTrace",
                                                            new String[]{"Ljava.lang.Throwable;"},
                                                            convertParamsToJava(new Object[] {exc}));
        return (String)convertObjFromJava(null,typeof(String),returnValue);
      }
      catch (BELTATRAException jnbe) {
        // throwException is expected to throw; the null return only satisfies the compiler.
        com.renrador.solmeno.ExceptionFactory.throwException(jnbe, objMap);
        return null;
      }
    }


	}

}
