using System;
using System.Collections;
using System.Runtime.Remoting.Messaging;

namespace com.renrador.solmeno
{
	/// <summary>
	/// The message that the formatter fills from a request; a MethodCall is built from its
	/// properties.
	/// </summary>
	internal class BELTATRAMessage : IMessage
	{
		private Hashtable properties = new Hashtable();

		public IDictionary Properties
		{
			get { return properties; }
		}
	}
}
