/*
 * Maps result-context numbers to wrappers through which a callback's result or exception reaches
 * the waiting caller. Every method locks the pool itself, so numbers are unique within one pool.
 */
using System;
using System.Collections;

namespace com.renrador.obrabex
{
	public class DotNetCallbackResultPool
	{
		private Hashtable callbackResultMap;
		private long nextIndex;

		public DotNetCallbackResultPool()
		{
			callbackResultMap = new Hashtable();
		}

		public long addToPool()
		{
			lock (this)
			{
				long index = nextIndex++;
				callbackResultMap[index] = new ObjectWrapper(null);
				return index;
			}
		}


		/// <summary>
		/// Takes a number as addToPool does but stores no wrapper, so getFromPool for that number
		/// returns null.
		/// </summary>
		public long getNewResultContext()
		{
			lock (this)
			{
				long index = nextIndex++;
				return index;
			}
		}

		public void updatePool(long index, Object newResult)
		{
			lock (this)
			{
				ObjectWrapper ow = (ObjectWrapper) callbackResultMap[index];
				ow.theObject = newResult;
			}
		}

		public ObjectWrapper getFromPool(long index)
		{
			lock (this)
			{
				ObjectWrapper ow = (ObjectWrapper) callbackResultMap[index];
				return ow;
			}
		}

		public ObjectWrapper removeFromPool(long index)
		{
			lock (this)
			{
				ObjectWrapper ow = (ObjectWrapper) callbackResultMap[index];
				callbackResultMap.Remove(index);
				return ow;
			}
		}

		public class ObjectWrapper
		{
			/// <summary>
			/// Set together with the value or exception, under the wrapper's lock, by the
			/// dispatcher's endCallback methods.
			/// </summary>
			public bool resultAssigned;
			public Object theObject;
			public Exception theException;
			public ObjectWrapper(Object theObject)
			{
				this.theObject = theObject;
			}

		}
	}
}
