/*
 * Implements the server side of the sharedmem channel. Construction reads the name and priority,
 * and Init then builds the server sink chain from the given provider, or from a formatter-sink
 * provider by default. Init wraps that chain in the transport sink exposed by serverTransportSink
 * and publishes one channel URI. Object URLs are always formed under the fixed localhost URI.
 */
using System;
using System.Collections;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;

namespace com.renrador.solmeno
{
	public class SelleBexdMemServerChannel : IChannelReceiver
	{
		private string m_ChannelName = "sellebexdmem";
		private int m_ChannelPriority = 1;
		private ChannelDataStore m_ChannelData = null;
		private IServerChannelSink m_Sink = null;
		private IServerChannelSinkProvider m_SinkProvider = null;
				
		public SelleBexdMemServerChannel()
		{
			Init();
		}

		public SelleBexdMemServerChannel(IServerChannelSinkProvider provider) 
		{
			m_SinkProvider = provider;
			Init();
		}

		public SelleBexdMemServerChannel(IDictionary properties, IServerChannelSinkProvider provider)
		{
			m_SinkProvider = provider;			
			if(properties != null) 
			{
				foreach(DictionaryEntry entry in properties) 
				{
					switch((string)entry.Key) 
					{						
						case "name":
							m_ChannelName = (string)entry.Value;
							break;
						
						// Convert.ToInt32 accepts either an int or a numeric string from a config
						// file. A non-numeric value throws FormatException.
						case "priority":
							m_ChannelPriority = Convert.ToInt32(entry.Value);
							break;
					}
				}
			}
			Init();
		}
		
		private void Init() 
		{ 		
			// Each constructor sets m_SinkProvider before calling Init, so the default provider is
			// used only when none was passed in.
			if (m_SinkProvider == null) 
			{
				m_SinkProvider = new SelleBexdMemServerFormatterSinkProvider();
			}

			//channelUrI == "sharedmem://localhost"
			m_ChannelData = new ChannelDataStore(null);
			m_ChannelData.ChannelUris = new string[1];
			m_ChannelData.ChannelUris[0] = GetChannelUri();		
			PopulateChannelData(m_ChannelData, m_SinkProvider);	
			
			// ChannelServices builds the chain by asking the providers for sinks. The resulting
			// chain is handed to the transport sink that m_Sink holds.
			IServerChannelSink transportSink = ChannelServices.CreateServerChannelSinkChain(m_SinkProvider, this);
			m_Sink = new SelleBexdMem.SelleBexdMemServerTransportSink(transportSink);

		}

		private void PopulateChannelData(ChannelDataStore channelData,
			IServerChannelSinkProvider provider)
		{ 
			// Each provider along the Next chain adds its data to the same store, so the published
			// channel data covers the whole chain.
			while (provider != null) 
			{
				provider.GetChannelData(channelData);			
				provider = provider.Next;
			}
		}

		private string GetChannelUri()
		{
			return "sharedmem://localhost";
		}

		public SelleBexdMem.SelleBexdMemServerTransportSink serverTransportSink
		{
			 // This cast holds because every constructor runs Init, and Init assigns m_Sink a
			 // SelleBexdMemServerTransportSink.
			 get { return (SelleBexdMem.SelleBexdMemServerTransportSink)(this.m_Sink); }
		}


		/***********************************************
		  *	IChannelListener 
		  **********************************************/
		public void StartListening(object data)
		{
                }


		/***********************************************
		  *	IChannelReceiver Implementation
		  **********************************************/
		public object ChannelData 
		{
			get 
			{
				return m_ChannelData;
			}
		}

		public void StopListening(object data)
		{
		}


		public string[] GetUrlsForUri(string objectURI) 
		{
			string[] retVal = new string[1];
			if(objectURI.StartsWith("/") == false) 
			{
				//add a "/" before it
				objectURI = "/" + objectURI;
			}
			retVal[0] = "sharedmem://localhost" + objectURI;

			return retVal;
		}

		/***********************************************
		  *	IChannel
		  **********************************************/
		public string ChannelName
		{
			get 
			{
				return m_ChannelName;
			}
		}

		public int ChannelPriority
		{
			get 
			{
				return m_ChannelPriority;
			}
		}

		public string Parse(string url, out string objectURI)
		{
			return SelleBexdMemChannelHelper.Parse(url, out objectURI);
		}
	}

	/// <summary>
	/// SelleBexdMemServerFormatterSinkProvider (Server)
	/// </summary>
	public class SelleBexdMemServerFormatterSinkProvider : IServerChannelSinkProvider
	{	
		private IServerChannelSinkProvider _Next;

		public SelleBexdMemServerFormatterSinkProvider(){}
		public SelleBexdMemServerFormatterSinkProvider(IDictionary properties, ICollection providerData){}


		public IServerChannelSink CreateSink(IChannelReceiver channel)
		{
			// _Next must be set before CreateSink runs, because it is dereferenced here. The
			// formatter sink is placed in front of the sink produced by the rest of the chain.
			IServerChannelSink nextSink = _Next.CreateSink(channel);
			IServerChannelSink retVal = new SelleBexdMemServerFormatterSink(nextSink);
			return retVal;
		}

		public IServerChannelSinkProvider Next 
		{
			get 
			{
				return _Next;
			}
			set 
			{
				_Next = value;
			}
		}

		public void GetChannelData(IChannelDataStore channelData)
		{
			// This provider adds no channel data of its own. It only forwards the store when a
			// next provider exists.
			if(_Next != null) 
			{
				_Next.GetChannelData(channelData);
			}
		}
	}
}
