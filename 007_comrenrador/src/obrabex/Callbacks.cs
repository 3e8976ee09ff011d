using System;
using System.Collections;


namespace com.renrador.obrabex
{
	/// <summary>
	/// Facilitates access to CallbackRegistry. Only one should be used and it is a
	/// staticly accessible object.
	/// </summary>
	public sealed class Callbacks
	{
		private static Hashtable callbackClasses = new Hashtable();
		/// <summary>
		/// Sentinel cached for types that lack the attribute, so a negative result is remembered
		/// and not mistaken for a missing cache entry.
		/// </summary>
		private static readonly Object notCallbackObject = new Object();
		private static Hashtable asyncCallbackClasses = new Hashtable();
		private static readonly Object notAsyncCallbackObject = new Object();

		private Callbacks() {}

		/// <summary>
		/// Call this from client code in the client process. THIS SHOULD ONLY BE CALLED
		/// BEFORE THE PROGRAM EXITS
		/// Stops callback threads in the .NET process.
		/// </summary>
		public static void terminateCallbacks()
		{
			CallbackRegistry.Instance.killThreads();
		}


		/// <summary>
		/// Releases the given callback from the registry. You
		/// only need to call this if you wish to free the resources
		/// of the callback thread upon which the callback is serviced.
		/// Until you call this, memory will continute to be associated
		/// with the callback.
		/// </summary>
		public static void releaseCallback(Object callbackObject)
		{
			if (callbackObject == null)
			{
				// A null callback is rejected before GetType would throw.
				throw new ArgumentNullException(Messages.getMessage("CALLBACKS_1"));
			} // end if
			Type callbackType = callbackObject.GetType();
			// Only instances of classes marked with CallbackAttribute or AsyncCallbackAttribute
			// may be released.
			if (!(isCallback(callbackType)||isAsyncCallback(callbackType)))
			{
				throw new ArgumentException(Messages.getMessage("CALLBACKS_2"));
			}
			CallbackRegistry.Instance.releaseCallback(callbackObject);
		} // end method releaseCallback

		private static bool isCallback(Type theType)
		{
			// Results are cached per Type, so attribute reflection runs at most once per type.
			Object o = callbackClasses[theType];
			Attribute[] callback;
			if (o != null)
			{
				if (o == notCallbackObject)
				{
					callback = null;			
					return false;
				}
				else
				{
					callback = ((System.Attribute[])o);
					return true;
				}
			} // end if
			// Attribute.GetCustomAttributes also returns inherited attributes, so a subclass of a
			// callback class counts as a callback.
			callback = Attribute.GetCustomAttributes(theType, typeof(CallbackAttribute));
			if (callback.Length == 0)
			{
				callbackClasses[theType] = Callbacks.notCallbackObject;
				return false;
			}
			callbackClasses[theType] = callback;
			return true;

		} // end method isCallback

		private static bool isAsyncCallback(Type theType)
		{
			// Same per-type cache as isCallback, kept separately for AsyncCallbackAttribute.
			Object o = asyncCallbackClasses[theType];
			Attribute[] asyncCallback;
			if (o != null)
			{
				if (o == notAsyncCallbackObject)
				{
					asyncCallback = null;			
					return false;				
				}
				else
				{
					asyncCallback = ((System.Attribute[])o);
					return true;
				}
			} // end if
			asyncCallback = Attribute.GetCustomAttributes(theType, typeof(AsyncCallbackAttribute));
			if (asyncCallback.Length == 0)
			{
				asyncCallbackClasses[theType] = Callbacks.notAsyncCallbackObject;
				return false;
			} // end if
			asyncCallbackClasses[theType] = asyncCallback;
			return true;

		} // end method isAsyncCallback

	} // end Callbacks
} //end namespace
