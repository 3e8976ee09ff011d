/*
 * Keeps one process-wide instance whose construction configures remoting and, on success, creates
 * the dispatcher and hands it to FailoverController. A RemotingException during that setup is
 * printed and remembered, and from then on every call to getInstance throws
 * JavaSideInitializationException.
 */
using System;
using com.renrador.obrabex;
using System.Runtime.Remoting;

namespace com.renrador.solmeno
{
    public class JavaSide
    {
        private IJNBDispatcher beltatraDispatcher;
        private static JavaSide theInstance = new JavaSide();
        /// <summary>
        /// This field is declared after theInstance and has no initializer, so the value the
        /// constructor sets while theInstance is being initialized stays in place.
        /// </summary>
        private static bool initializationError;

        public static void disposeAll()
        {
            // Waiting for pending finalizers first lets wrappers already queued for finalization
            // finish before ObjectWrapper.disposeAll runs.
            System.GC.WaitForPendingFinalizers();
            ObjectWrapper.disposeAll();
        }

        public static JavaSide getInstance()
        {
            if (initializationError) throw new JavaSideInitializationException();
            return theInstance;
        }

        private JavaSide()
        {
            try
            {
                BELTATRARemotingConfiguration.Configure();
                initializationError = false;
                IJNBDispatcher x = ObjectHelper.statBeltatraDispatcher;
            }
            catch (RemotingException theException)
            {
                StandardIO.Out.WriteLine(Messages.getMessage("JAVASIDE_1"));
                StandardIO.Out.WriteLine(Messages.getMessage("JAVASIDE_2"));
                StandardIO.Out.WriteLine(Messages.getMessage("JAVASIDE_3"));
                StandardIO.Out.WriteLine(  theException.Message);
                initializationError = true;
            }
            if (!initializationError)
            {
                beltatraDispatcher = new BELTATRADispatcher();
                FailoverController.initialize(beltatraDispatcher);
            }
        }

        public void close()
        {
            beltatraDispatcher.close();
        }

        /// <summary>
        /// Polls up to numTries times and sleeps sleepInterval milliseconds after each failed
        /// attempt except the last. With 500 and 3, three failures sleep twice (1000 ms) and return
        /// false; a numTries of 0 returns true without polling.
        /// </summary>
        public bool waitUntilReady(int sleepInterval, int numTries)
        {
            int i=0;

            for (i = 0 ; i < numTries ; i++)
            {
                try
                {
                    beltatraDispatcher.poll();
                    break;
                }
                catch (Exception)
                {
                    if (i == numTries - 1) return false;
                    System.Threading.Thread.Sleep(sleepInterval);
                }
            }
            return true;
        }
     }

    [Serializable()]
    public class JavaSideInitializationException : System.ApplicationException
    {
        public JavaSideInitializationException() : base() { }
    }

}
