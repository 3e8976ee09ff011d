namespace com.renrador.transaction {
using System;
using System.Runtime.Remoting;
using com.renrador.obrabex;
using com.renrador.solmeno;

using Type=System.Type;
using Console=System.Console;


// javadoc   : COM+ Transaction Manager Java \uc6d0\uaca9 \uc81c\uc5b4
// client

[ThreadTrue]
internal class JavaDependentTM : ObjectWrapper
{
    /// <summary>
    /// Java class name used to create the remote object. The constructor below compares against it,
    /// so a subclass that overrides this skips that construct call.
    /// </summary>
    protected override String beltatraType {
        get { return "com.renrador.transaction.JavaDependentTM"; }
    }

    // for BELTATRA \ub0b4\ubd80\uc5d0\uc11c \uc0ac\uc6a9\ud558\ub294 constructor
    internal JavaDependentTM (BELTATRAObjID theObj)
    {
        // Wraps a Java object that already exists; no new Java object is created here.
        this.objID = theObj.javaObjID;
        // .NET object registry \ub4f1\ub85d
        // !!! \uc0ac\uc6a9\ud558\uc9c0 \uc54a\ub294 JavaDependentTM Object \ub294 Java object registry\uc5d0
        // !!! \ub9e4\ud551\ub418\uc5b4 \uc788\uc744 \uc218 \uc788\uc73c\ubbc0\ub85c \ubc18\ub4dc\uc2dc ProxyFactory.releaseRef \ud574\uc918\uc57c \ud55c\ub2e4.
        objMap[objID] = new System.WeakReference(this);
    }

    // javadoc   :        DependentTransaction \uc5d0 \ub300\ud55c COM+ control \uc774 \ud544\uc694\ud55c Thread ID \uc640
    //             DependentTransaction \uc758 timeout \uac12\uc744 \ub300\uc785\ud558\uc5ec  DependentTransaction \uc744
    //             \uc0dd\uc131\ud55c\ub2e4.
    // param     :        aThreadID = Thread ID, timeoutInSeconds = DepedentTransaction \uc758 timeout \uac12 (\ucd08 \ub2e8\uc704)
    // exception : Java \uc5d0\uc11c \ubc1c\uc0dd\ud558\ub294 Throwable
    // since     : 1.3
    public JavaDependentTM (String aThreadID,int timeoutInSeconds)
    {
        if (beltatraType == "com.renrador.transaction.JavaDependentTM")
        {
            try {
                // The signature array must match the argument order: a String thread ID, then an
                // int timeout in seconds. The proxy is registered only after construct returns, so
                // a failed construct leaves nothing in objMap.
                objID = beltatraDispatcher.construct
                    ("com.renrador.transaction.JavaDependentTM", new String[] {"Ljava.lang.String;","I"},ObjectWrapper.convertParamsToJava
                    (aThreadID,timeoutInSeconds)).javaObjID;

                // .NET object registry \ub4f1\ub85d
                // !!! \uc0ac\uc6a9\ud558\uc9c0 \uc54a\ub294 JavaDependentTM Object \ub294 Java object registry\uc5d0
                // !!! \ub9e4\ud551\ub418\uc5b4 \uc788\uc744 \uc218 \uc788\uc73c\ubbc0\ub85c \ubc18\ub4dc\uc2dc ProxyFactory.releaseRef \ud574\uc918\uc57c \ud55c\ub2e4.
                objMap[objID] = new System.WeakReference(this);
            } catch (BELTATRAException jnbeExc) {

                // \ud574\ub2f9 BELTATRA Exception \uc744 \uc801\uc808\ud55c \ud615\ud0dc\uc758 .NET exception\uc73c\ub85c
                // \ubcc0\ud658\ud558\uc5ec \ub358\uc838\uc900\ub2e4.
                ExceptionFactory.throwException(jnbeExc, objMap);
            }
        }
    }

    // javadoc   : JTA\uc758 XAResource.commit(Xid xid, boolean onePhase) \uae30\ub2a5\uc5d0 \ub300\uc751\ub418\ub294 \uae30\ub2a5\uc73c\ub85c
    //           DependentTransaction commit \ud6c4 \ub2e4\ub978 Thread \ub4f1\uc5d0\uc11c JavaCommit \ud2b8\ub79c\uc7ad\uc158\uc744
    //           \uc2dc\uc791\ud560 \uc218 \uc788\ub3c4\ub85d\ud55c\ub2e4.
    // param     :  threadID = \ud574\ub2f9 DependentTransaction object \uc744 \uc0dd\uc131\ud55c Thread ID
    // exception : Java \uc5d0\uc11c \ubc1c\uc0dd\ud558\ub294 Throwable
    // since     : 1.3
    public void javaCommit (String threadID)
    {
        try {
            // threadID must be the ID of the thread that created this DependentTransaction. Calls
            // are forwarded by objID, so this proxy must still be registered on the Java side.
            beltatraDispatcher.voidVirtualCall(objID,"javaCommit",new
            String[] {"Ljava.lang.String;"},ObjectWrapper.convertParamsToJava(
            threadID));
        } catch (BELTATRAException jnbeExc) {

            // \ud574\ub2f9 BELTATRA Exception \uc744 \uc801\uc808\ud55c \ud615\ud0dc\uc758 .NET exception\uc73c\ub85c
            // \ubcc0\ud658\ud558\uc5ec \ub358\uc838\uc900\ub2e4.
            ExceptionFactory.throwException(jnbeExc, objMap);
        }
    }

    // javadoc   : JTA\uc758 XAResource.rollback(Xid xid) \uae30\ub2a5\uc5d0 \ub300\uc751\ub418\ub294 \uae30\ub2a5\uc73c\ub85c
    //           DependentTransaction rollback \ud6c4 \ub2e4\ub978 Thread \ub4f1\uc5d0\uc11c JavaRollback \ud2b8\ub79c\uc7ad\uc158\uc744
    //           \uc2dc\uc791\ud560 \uc218 \uc788\ub3c4\ub85d\ud55c\ub2e4.
    // param     :  threadID = \ud574\ub2f9 DependentTransaction object \uc744 \uc0dd\uc131\ud55c Thread ID
    // exception : Java \uc5d0\uc11c \ubc1c\uc0dd\ud558\ub294 Throwable
    // since     : 1.3
    public void javaRollback (String threadID)
    {
        try {
            // Same call shape as javaCommit; only the Java method name differs.
            beltatraDispatcher.voidVirtualCall(objID,"javaRollback",new
            String[] {"Ljava.lang.String;"},ObjectWrapper.convertParamsToJava(
            threadID));
        } catch (BELTATRAException jnbeExc) {

            // \ud574\ub2f9 BELTATRA Exception \uc744 \uc801\uc808\ud55c \ud615\ud0dc\uc758 .NET exception\uc73c\ub85c
            // \ubcc0\ud658\ud558\uc5ec \ub358\uc838\uc900\ub2e4.
            ExceptionFactory.throwException(jnbeExc, objMap);
        }
    }

    // javadoc   : JTA\uc758 XAResource.prepare(Xid xid, boolean waitForRM) \uae30\ub2a5\uc640 \uc720\uc0ac\ud55c
    //             \uae30\ub2a5\uacfc DependentTransaction control \uc864 2pc \uae30\ub2a5\uc744 \uc9c0\uc6d0\ud558\uae30\uc704\ud574
    //             PrepareTranscaction() method\uc758 \ubc18\ud658\uac12\uc774 false \uc77c\ub54c \uc0ac\uc6a9\ud558\ub3c4\ub85d\ud55c\ub2e4.
    // param     :  threadID = \ud574\ub2f9 DependentTransaction object \uc744 \uc0dd\uc131\ud55c Thread ID
    // exception : Java \uc5d0\uc11c \ubc1c\uc0dd\ud558\ub294 Throwable
    // since     : 1.3
    public void javaPrepare (String threadID)
    {
        try {
            // This is the Java-side prepare step of two-phase commit, run when
            // PrepareTransaction() returns false.
            beltatraDispatcher.voidVirtualCall(objID,"javaPrepare",new
            String[] {"Ljava.lang.String;"},ObjectWrapper.convertParamsToJava(
            threadID));
        } catch (BELTATRAException jnbeExc) {

            // \ud574\ub2f9 BELTATRA Exception \uc744 \uc801\uc808\ud55c \ud615\ud0dc\uc758 .NET exception\uc73c\ub85c
            // \ubcc0\ud658\ud558\uc5ec \ub358\uc838\uc900\ub2e4.
            ExceptionFactory.throwException(jnbeExc, objMap);
        }
    }

}
}
