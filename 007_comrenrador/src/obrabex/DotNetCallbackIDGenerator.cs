/*
 * Issues callback IDs 0, 1, 2 in order, under a lock so that concurrent callers never share one.
 */
using System;


namespace com.renrador.obrabex
{
	public abstract class DotNetCallbackIDGenerator
	{
		private static long nextID = 0;
		private static Object objectLock = new Object();

		public static long getNewID() 
		{
			lock (objectLock) 
			{
				return nextID++;
			}
		}
	}
}
