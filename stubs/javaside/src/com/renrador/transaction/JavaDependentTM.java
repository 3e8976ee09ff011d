// Part of the stand-in for the bridge's Java side: the real Java half is not in this project and
// can't be had. The .NET runtime constructs this class by name (transaction/JavaDependentTM.cs)
// for DotNetTransactionRM (DotNetTM.cs), which calls it as a System.Transactions enlistment.
package com.renrador.transaction;

/**
 * The Java side of one dependent transaction, for the .NET thread id that began it: active, then
 * prepared, then committed; or rolled back from active or prepared. Past its timeout it can no
 * longer be prepared (it is rolled back instead). Each step prints one line to standard output,
 * "JavaDependentTM <threadID>: <state>", so that a test can read the stand-in's output.
 */
public class JavaDependentTM {
    enum State { ACTIVE, PREPARED, COMMITTED, ROLLED_BACK }

    private final String threadID;
    private final long deadline;
    private State state = State.ACTIVE;

    public JavaDependentTM(String threadID, int timeoutInSeconds) {
        if (threadID == null) throw new IllegalArgumentException("no thread id");
        if (timeoutInSeconds <= 0) throw new IllegalArgumentException("timeout must be positive: " + timeoutInSeconds);
        this.threadID = threadID;
        this.deadline = System.nanoTime() + timeoutInSeconds * 1_000_000_000L;
        JavaTM.register(this);
        print("active, timeout " + timeoutInSeconds + " s");
    }

    String threadID() { return threadID; }

    synchronized State state() { return state; }

    public synchronized void javaPrepare(String threadID) {
        check(threadID, "prepare");
        if (state != State.ACTIVE) throw refused("prepare");
        if (System.nanoTime() - deadline > 0) {
            step(State.ROLLED_BACK);
            throw new IllegalStateException(this.threadID + ": timed out before prepare, rolled back");
        }
        step(State.PREPARED);
    }

    public synchronized void javaCommit(String threadID) {
        check(threadID, "commit");
        if (state != State.PREPARED) throw refused("commit");
        step(State.COMMITTED);
    }

    /** Rolls back an active or prepared transaction; rolling back again does nothing. */
    public synchronized void javaRollback(String threadID) {
        check(threadID, "rollback");
        if (state == State.ROLLED_BACK) return;
        if (state == State.COMMITTED) throw refused("rollback");
        step(State.ROLLED_BACK);
    }

    private void check(String id, String what) {
        if (!threadID.equals(id))
            throw new IllegalArgumentException(what + " for thread " + id + " on the transaction of thread " + threadID);
    }

    private IllegalStateException refused(String what) {
        return new IllegalStateException(threadID + ": " + what + " refused, transaction is " + describe(state));
    }

    private void step(State next) {
        state = next;
        print(describe(next));
    }

    private void print(String what) {
        System.out.println("JavaDependentTM " + threadID + ": " + what);
        System.out.flush();
    }

    static String describe(State s) {
        return s.name().toLowerCase().replace('_', ' ');
    }
}
