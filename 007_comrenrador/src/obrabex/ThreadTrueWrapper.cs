/*
 * Maps each caller-supplied byte-array thread ID to its own ThreadTrueThread, creating and
 * starting the worker the first time that ID is requested. Entries stay in the static table; stop
 * interrupts a worker but does not remove it.
 */
using System;

using System.Collections;
using System.Diagnostics.CodeAnalysis;

using System.Runtime.Serialization.Formatters;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;

namespace com.renrador.obrabex 
{
    internal class ThreadTrueWrapper 
    {
        static private Hashtable threadTable = new Hashtable();
        private ThreadTrueThread theThread;

        private ThreadTrueWrapper()
        {
            theThread = new ThreadTrueThread();
            theThread.start();
        }

        public void stop()
        {
            theThread.interrupt();
        }
        
        /// <summary>
        /// IDs with equal byte contents produce the same key, so different arrays holding the same
        /// bytes share one worker.
        /// </summary>
        internal static ThreadTrueWrapper getThread(Byte[] threadID)
        {
            String lookupKey = convertToString(threadID);
            ThreadTrueWrapper theWrapper = (ThreadTrueWrapper) threadTable[lookupKey];
			if (theWrapper != null)
				return theWrapper;

			theWrapper = new ThreadTrueWrapper();
			threadTable[lookupKey] = theWrapper;
			return theWrapper;
        }    

        private static String convertToString(Byte[] threadID)
        {
            // Each byte is written in decimal followed by a comma, e.g. {1, 200} becomes "1,200,".
            String s = "";
            for (int i = 0; i < threadID.Length; i++)
            {
                int temp = threadID[i];
                s = s + temp + ",";
            }
            return s;
        }

        internal void action(ThreadTrueCallObject ttco)
        {
            theThread.doCall(ttco);            
        }
    }
}
