/*
 * Builds client sinks by wrapping one shared downstream sink in a new formatter sink on each call.
 * The downstream sink is created once, from the next provider in the chain.
 */
using System.Collections;
using System.Runtime.Remoting.Channels;

namespace com.renrador.solmeno
{
	internal class SelleBexdMemClientFormatterSinkProvider : IClientChannelSinkProvider
	{
		IClientChannelSinkProvider m_Next;

		/// <summary>
		/// This field is shared by all instances, so the first CreateSink call fixes the chain.
		/// Later url and channel arguments never reach m_Next, and Next must be set before that
		/// first call.
		/// </summary>
		private static IClientChannelSink chain = null;
		private static object objectLock = new object();

		public SelleBexdMemClientFormatterSinkProvider() {}

		public SelleBexdMemClientFormatterSinkProvider(IDictionary properties, ICollection providerData) {}

		public IClientChannelSink CreateSink(IChannelSender channel, string url, object remoteChannelData) 
		{
			lock(objectLock) 
			{
				//don't need to keep recreating these, they're all identical
				if(chain == null) 
				{
					chain = m_Next.CreateSink(channel, url, remoteChannelData);
				}

				return new SelleBexdMemClientFormatterSink(chain);
			}
		}

		public IClientChannelSinkProvider Next 
		{
			get { return m_Next; }
			set { m_Next = value; }
		}
	}

}
