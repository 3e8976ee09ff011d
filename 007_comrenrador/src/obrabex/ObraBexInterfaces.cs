using System;
using System.Reflection;

namespace com.renrador.obrabex
{
	internal enum CallbackType { sync, async };

	public interface ICallbackAttribute
	{
		String ListenerInterface
		{
			get;
		}
	}

	/// <summary>
	/// Setting Terminate asks a callback listener to stop.
	/// </summary>
	internal interface ICallbackListener
	{
		Boolean Terminate { set;}
	}

	/// <summary>
    /// Represents a CLR object serving callbacks for a JVM client.  Every callback implementation class
    /// must implement this interface.
	/// </summary>
	public interface IDotNetCallbackInvocationHandler
	{
		object invoke(object theProxy, MethodInfo theMethod, object[] args);

		/// <summary>
		/// Handed the dispatcher used to deliver callback results.
		/// </summary>
		void registerCallbackDispatcher(DotNetCallbackDispatcher theDispatcher);
	}
}
