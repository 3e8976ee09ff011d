using System;
using System.Reflection;

namespace com.renrador.obrabex
{
	/// <summary>
	/// The .NET end of a Java call of an overriding method. The Java class built for a .NET
	/// subclass of a proxy (Overrides.registerOverrides, OverridesInternal on the Java side) sends
	/// each call of a registered method through the .NET side's dispatcher: it constructs a
	/// DotNetOverrideCallInfo and calls invokeOverride with it.
	/// </summary>
	public sealed class DotNetOverrideManager
	{
		// only the static entry is used; no instances
		private DotNetOverrideManager()
		{
		}

		/// <summary>
		/// Runs the overriding method on the .NET object registered under the call's Java object
		/// id and returns the call's result slot, holding the return value or the exception.
		/// </summary>
		/// <remarks>
		/// The arguments arrive as the Java side writes values (primitives, strings, arrays, Java
		/// objects as BELTATRAObjID), so they are converted as a proxy converts a Java method's
		/// return value, against the overriding method's parameter types.
		/// </remarks>
		public static DotNetOverrideResultInfo invokeOverride(DotNetOverrideCallInfo callInfo)
		{
			DotNetOverrideResultInfo result = callInfo.getResult();
			try
			{
				WeakReference entry = (WeakReference) ObjectHelper.objMap[callInfo.getObjID()];
				ObjectWrapper target = entry == null ? null : entry.Target as ObjectWrapper;
				if (target == null)
					throw new InvalidOperationException("No .NET object stands for the Java object " + callInfo.getObjID()
						+ " whose method " + callInfo.getMethodName() + " is overridden on the .NET side.");

				// The Java signature chooses the overload; the .NET class declares the override
				// with exactly these parameter types (OverridesInternal matched them).
				Type[] signature = CallbackOverrideListenerHelper.convertSignature(callInfo.getSignature());
				MethodInfo method = target.GetType().GetMethod(callInfo.getMethodName(),
					BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, signature, null);
				if (method == null)
					throw new MissingMethodException(target.GetType().FullName, callInfo.getMethodName());

				object[] javaArgs = callInfo.getArguments() ?? new object[0];
				object[] args = new object[signature.Length];
				for (int i = 0; i < args.Length; i++)
				{
					// Java objects become proxies (over the target's dispatcher), strings, enums
					// and arrays are wrapped for java.lang.Object parameters, chars come from UInt16.
					args[i] = ObjectHelper.convertObjFromJava(target, signature[i], javaArgs[i]);
				}
				if (!CallbackOverrideListenerHelper.isCompatible(signature, args))
					args = CallbackOverrideListenerHelper.makeCompatible(signature, args);

				object returnValue = method.Invoke(target, args);
				returnValue = CallbackOverrideListenerHelper.unwrapStringsAndArrays(returnValue, method.ReturnType);
				result.result = ObjectHelper.convertObjToJava(method.ReturnType, returnValue);
			}
			catch (TargetInvocationException e)
			{
				result.exception = toJava(e.InnerException);
			}
			catch (Exception e)
			{
				result.exception = toJava(e);
			}
			return result;
		}

		// A proxy of a Java exception goes back as the Java exception; a .NET one as itself.
		private static object toJava(Exception e)
		{
			if (e is ObjectWrapper)
				return ObjectHelper.convertObjToJava(typeof(object), e);
			return e;
		}
	}
}
