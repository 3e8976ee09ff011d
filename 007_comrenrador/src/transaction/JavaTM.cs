namespace com.renrador.transaction {
using System;
using System.Runtime.Remoting;
using com.renrador.obrabex;
using com.renrador.solmeno;

using Type=System.Type;
using Console=System.Console;


// javadoc   : COM+ Transaction Manager Java \uc6d0\uaca9 \uc81c\uc5b4
// client

internal class JavaTM : ObjectWrapper
{
    /// <summary>
    /// Must equal the Java class name used in the static calls below.
    /// </summary>
    protected override String beltatraType {
        get { return "com.renrador.transaction.JavaTM"; }
    }

    // for BELTATRA \ub0b4\ubd80\uc5d0\uc11c \uc0ac\uc6a9\ud558\ub294 constructor
    internal JavaTM (BELTATRAObjID theObj)
    {
        // A weak reference lets the .NET proxy be collected while the registry keeps its ID
        // mapping.
        this.objID = theObj.javaObjID;
    // .NET object registry \ub4f1\ub85d
    objMap[objID] = new System.WeakReference(this);
    }

    // javadoc   : Thread ID \ub97c \uc785\ub825\ubc1b\uc544 \ud574\ub2f9 Thread ID \uacc4\uc5f4\uc758
    //           DependentTransaction \uc5d0 \ub300\ud55c \ud2b8\ub79c\uc7ad\uc158\uc744 commit \uc2dc\ud0a8\ub2e4.
    // param     : aThreadID = Thread ID
    // exception : Java \uc5d0\uc11c \ubc1c\uc0dd\ud558\ub294 Throwable
    // since     : 1.1
    public static void dependentTransactionCompleted (String
        aThreadID)
    {
    try {
        // Static call, so no JavaTM instance is needed. objMap is used here from a static method,
        // so it is the registry shared by every proxy.
        ObjectWrapper.statBeltatraDispatcher.voidStaticCall("com.renrador.transaction.JavaTM","dependentTransactionCompleted",
        new String[] {"Ljava.lang.String;"},ObjectWrapper.convertParamsToJava(
        aThreadID));
    } catch (BELTATRAException jnbeException) {

        // \ud574\ub2f9 BELTATRA Exception \uc744 \uc801\uc808\ud55c \ud615\ud0dc\uc758 .NET exception\uc73c\ub85c
        // \ubcc0\ud658\ud558\uc5ec \ub358\uc838\uc900\ub2e4.
        ExceptionFactory.throwException(jnbeException, objMap);
    }
    }

    // javadoc   : Thread ID \ub97c \uc785\ub825\ubc1b\uc544 \ud574\ub2f9 Thread ID \uacc4\uc5f4\uc758
    //           DependentTransaction \uc5d0 \ub300\ud55c \ud2b8\ub79c\uc7ad\uc158\uc744 rollback \uc2dc\ud0a8\ub2e4.
    // param     : aThreadID = Thread ID
    // exception : Java \uc5d0\uc11c \ubc1c\uc0dd\ud558\ub294 Throwable
    // since     : 1.1
    public static void dependentRollbackTransaction (String
        aThreadID)
    {
        try {
            // Rollback counterpart of dependentTransactionCompleted. It applies to the
            // DependentTransactions tied to the given thread ID.
            ObjectWrapper.statBeltatraDispatcher.voidStaticCall("com.renrador.transaction.JavaTM","dependentRollbackTransaction",
            new String[] {"Ljava.lang.String;"},ObjectWrapper.convertParamsToJava(
            aThreadID));
        } catch (BELTATRAException jnbeException) {

            // \ud574\ub2f9 BELTATRA Exception \uc744 \uc801\uc808\ud55c \ud615\ud0dc\uc758 .NET exception\uc73c\ub85c
            // \ubcc0\ud658\ud558\uc5ec \ub358\uc838\uc900\ub2e4.
            ExceptionFactory.throwException(jnbeException, objMap);
        }
    }
}
}
