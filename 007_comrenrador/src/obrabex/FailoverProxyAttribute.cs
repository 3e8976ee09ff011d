namespace com.renrador.obrabex {
	

	using System.Runtime.Remoting.Proxies;
	using System;

	[AttributeUsageAttribute(AttributeTargets.Class)] 
	public class FailoverProxyAttribute : ProxyAttribute {
		/// <summary>
		/// The base attribute builds the real object, which is then wrapped in a FailoverProxy;
		/// returning that proxy's transparent proxy routes every call through FailoverProxy.Invoke.
		/// </summary>
		public override MarshalByRefObject CreateInstance(Type serverType) {
			MarshalByRefObject newInstance = base.CreateInstance(serverType);

			RealProxy realProxy = new FailoverProxy(serverType, newInstance);
			return (MarshalByRefObject)realProxy.GetTransparentProxy();
		}
	}
}
