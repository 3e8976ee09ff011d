using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace com.renrador.solmeno
{

	/**@file
	   Contains class ThreadID<br>

	   $Id$
	   $Revision$
 	*/

	/**
	  @class ThreadID
	  @brief This class is used to track thread identity.
	  
    This class is used internally by the bridge.

	  Because of local data considerations, we need to get a unique thread id
	  to pass to the Java side. Java can then use the unique id to look up
	  particular data in it's local storage.
	  
	*/
	public abstract class ThreadID
	{
    /** @name Constants
    */
    //@{
		private const string THREAD_ID = "beltatraThreadID";
    //@}

    /// Constructor ///
		private ThreadID() {}
		
    /// Class methods ///
		internal static byte[] getThreadID()
		{
			// The named slot is per thread, so each thread keeps its own id.
			LocalDataStoreSlot id = Thread.GetNamedDataSlot(THREAD_ID);
			object o = Thread.GetData(id);
			if (o != null) {
				return (byte[])o;
			}
			// The first call on a thread makes a new 16-byte GUID, and later calls on that thread
			// return the same array.
			Guid g = Guid.NewGuid();
			byte[] b = g.ToByteArray();
			Thread.SetData(id, b);
			return b;
		}
	}

}
