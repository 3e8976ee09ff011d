/*
 * Gives each registered callback object a numeric ID from CallbackIDGenerator and keeps a separate
 * background listener thread for each registration. registerCallback first looks up
 * reverseRegistry, which is keyed by a ReferenceEqualityWrapper around the callback, so a repeat
 * registration returns the existing ID. ID generation and the inserts into registry and
 * reverseRegistry happen under registry.SyncRoot. The listener, its thread and the current
 * JavaSides name are stored by ID under listenerRegistry.SyncRoot. The killThreads overloads only
 * set Terminate on listeners, while releaseCallback also removes the entry from all five tables.
 */
using System;
using System.Collections;
using System.Threading;

using com.renrador.solmeno;
namespace com.renrador.obrabex
{
	/// <summary>
	/// A public accessible static registry of callback objects and associated threads.
	/// 
	/// </summary>
	internal class CallbackRegistry
	{
		/// <summary>
		/// Created when the type initializes; the constructor is private, so Instance is the only
		/// way to reach it.
		/// </summary>
		private static CallbackRegistry theInstance = new CallbackRegistry();
		/// <summary>
		/// Set only by the parameterless killThreads, so the finalizer skips a second pass once
		/// that has run.
		/// </summary>
		private bool threadsKilled = false;
		private Hashtable registry = new Hashtable();
		/// <summary>
		/// A new wrapper is built for each lookup, so finding an entry depends on the wrapper's own
		/// equality, not on the wrapper instance.
		/// </summary>
		private Hashtable reverseRegistry = new Hashtable();
		/// <summary>
		/// Holds a WeakReference to each listener thread, so this table does not keep the Thread
		/// object from being collected.
		/// </summary>
		private Hashtable listenerRegistry = new Hashtable();
		/// <summary>
		/// The listener objects themselves, which are what killThreads and releaseCallback use to
		/// stop a thread.
		/// </summary>
		private Hashtable listenerObjRegistry = new Hashtable();
		/// <summary>
		/// The JavaSides name that was current at registration, which killThreads(name) matches
		/// against.
		/// </summary>
		private Hashtable javaSideNameRegistry = new Hashtable();


		private CallbackRegistry () {}

		public static CallbackRegistry Instance 
		{
			get { return theInstance; }
		}

		/// <summary>
		/// Returns the callback for the given reference key.
		/// </summary>
		public object lookupCallback(long callbackID) 
		{
			object theCallback;
			lock (registry.SyncRoot)
			{
				// An unknown ID yields null, because the Hashtable indexer returns null for a
				// missing key.
				theCallback = registry[callbackID];
			}
			return theCallback;
		}

		/// <summary>
		/// Registers the given sync or async callback and returns the callback ID
		/// of the callback;
		/// </summary>
		public long registerCallback(object theCallback, CallbackType callbackType)
		{
            long ID;
            lock (registry.SyncRoot)
            {
                // A callback that is already registered returns its old ID early, with no new
                // thread and no incrMaxClients call.
                object maybeID = reverseRegistry[new ReferenceEqualityWrapper(theCallback)];
                if (maybeID != null)
                {
                    return (long)maybeID;
                }
                // Generating the ID and both inserts share one lock, so two racing registrations
                // of one object cannot get two IDs.
                ID = CallbackIDGenerator.getNewID();
                registry[ID] = theCallback;
                reverseRegistry[new ReferenceEqualityWrapper(theCallback)] = ID;
            }
            TcpClientFactory.incrMaxClients();
            if (CallbackType.sync == callbackType)
            {
                CallbackListener listener = new CallbackListener(ID, theCallback);
                ThreadStart ts = new ThreadStart(listener.listenerThread);
                Thread thr = new Thread(ts);
                thr.Name = "BELTATRA_CallbackThread";
                // A background thread does not keep the process alive once the foreground threads
                // end.
                thr.IsBackground = true;
                thr.Start();
                lock (listenerRegistry.SyncRoot)
                {
                    listenerRegistry[ID] = new WeakReference(thr, false);
                    javaSideNameRegistry[ID] = JavaSides.CurrentJavaSideName;
                    listenerObjRegistry[ID] = listener;
                }
            }
            else
            {
                AsyncCallbackListener listener = new AsyncCallbackListener(ID, theCallback);
                ThreadStart ts = new ThreadStart(listener.listenerThread);
                Thread thr = new Thread(ts);
                thr.Name = "BELTATRA_CallbackThread";
                thr.IsBackground = true;
                thr.Start();
                lock (listenerRegistry.SyncRoot)
                {
                    listenerRegistry[ID] = new WeakReference(thr, false);
                    javaSideNameRegistry[ID] = JavaSides.CurrentJavaSideName;
                    listenerObjRegistry[ID] = listener;
                }
            }

            return ID;
		}

		/// <summary>
		/// Kills callback threads
		/// </summary>
		public void killThreads()
		{
			// Marks every listener to stop, but does not wait for the threads or remove any table
			// entries.
			IDictionaryEnumerator tlistEnum = listenerObjRegistry.GetEnumerator();
			while (tlistEnum.MoveNext()) 
			{
				DictionaryEntry ent = (DictionaryEntry)tlistEnum.Current;
				ICallbackListener clisten = (ICallbackListener)ent.Value;
				clisten.Terminate = true;
			} // end while

			threadsKilled = true;

		}// end method killThreads

		/// <summary>
		/// Kills callback threads that the given name (as identified by JavaSideName)
		/// </summary>
		public void killThreads(String name)
		{
			IDictionaryEnumerator tlistEnum = listenerObjRegistry.GetEnumerator();
			while (tlistEnum.MoveNext()) 
			{
				DictionaryEntry ent = (DictionaryEntry)tlistEnum.Current;
				long ID = (long)ent.Key;
				// String == compares values, so listeners registered under an equal name are
				// stopped.
				String thisName = (String)javaSideNameRegistry[ID];
				if (name == thisName)
				{
					ICallbackListener clisten = (ICallbackListener)ent.Value;
					clisten.Terminate = true;
				} // end if
			} // end while
		}// end method killThreads


		/// <summary>
		/// Releases the callback object from the CallbackRegistry.
		/// </summary>
		internal void releaseCallback(Object callbackObject)
		{
			Object key = null;
			lock (registry.SyncRoot)
			{
				ReferenceEqualityWrapper theKey = new ReferenceEqualityWrapper(callbackObject);
				// An object that was never registered, or was already released, returns with
				// nothing changed.
				key = reverseRegistry[theKey];
				if (key == null)
				{
					return;
				}
						
				ICallbackListener clisten = (ICallbackListener)listenerObjRegistry[key];
						
				// The listener is told to stop before its entries are removed, while the ID is
				// still known.
				clisten.Terminate = true;
						
				reverseRegistry.Remove(theKey);
				registry.Remove(key);
			}
			lock (listenerRegistry.SyncRoot)
			{
				listenerRegistry.Remove(key);
				listenerObjRegistry.Remove(key);
				javaSideNameRegistry.Remove(key);
			}

		}


		/// <summary>
		/// Runs only if killThreads() was never called.
		/// </summary>
		~CallbackRegistry()
		{
			if (!threadsKilled)
			{
				killThreads();
			} // end if
		} // end finalizer


	} // end class CallbackRegistry
} //end namespace
