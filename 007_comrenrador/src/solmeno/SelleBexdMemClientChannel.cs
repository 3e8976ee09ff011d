using System;
using System.Collections;
using System.IO;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Lifetime;
using System.Runtime.Remoting.Messaging;
using System.Security.Principal;

namespace com.renrador.solmeno
{
	public class SelleBexdMemClientChannel : IChannelSender, TelleRel.ISharedMemClientChannel
	{	
		private string m_ChannelName = "sellebexdmem";
		private int m_ChannelPriority = 1;
		private string m_JvmLocation = null;
		private string m_ObrabexLocation = null;
		private string m_BcelLocation = null;
		private string m_PropertiesLocation = null;
		private string m_Classpath = null;
		private ArrayList m_JvmOptions = new ArrayList();
		private string m_JavaEntry = null;
		private IClientChannelSinkProvider m_ClientProvider = null;
		
		public string JvmLocation
		{
			get { return m_JvmLocation; }
		}
		public string ObrabexLocation
		{
			get { return m_ObrabexLocation; }
		}
		public string BcelLocation
		{
			get { return m_BcelLocation; }
		}
		public string PropertiesLocation
		{
			get { return m_PropertiesLocation; }
		}
		public string Classpath
		{
			get { return m_Classpath; }
		}
		public System.Collections.ArrayList JvmOptions
		{
			get { return m_JvmOptions; }
		}
		public string JavaEntry
		{
			get { return m_JavaEntry; }
		}

		public SelleBexdMemClientChannel(int mapEnums)
		{
			SetupClientChannel(mapEnums);
		}

		public SelleBexdMemClientChannel(
									  IDictionary properties, 
									  IClientChannelSinkProvider sinkProvider,
									  int mapEnums)
		{
									
			// By default only .NET-to-Java calls are enabled; the JVM, obrabex and bcel checks
			// below apply only in that mode.
			bool dotnet = true;
			bool java = false;
			if(properties != null)
			{
				if(properties["netToJava"] != null
					&& (string)properties["netToJava"] == "false")
				{
					dotnet = false;
				}
				if(properties["javaToNet"] != null 
					&& (string)properties["javaToNet"] == "true")
				{
					java = true;
				}
				foreach (DictionaryEntry entry in properties) 
				{							
					switch ((string)entry.Key) 
					{															
						case "name":
							m_ChannelName = (string)entry.Value;
							break;
						
						case "priority":
							// The priority value may be an int or a string from a config
							// file; both are converted.
							m_ChannelPriority = Convert.ToInt32(entry.Value);
							break;

						case "jvm":
							m_JvmLocation = (string)entry.Value;
							break;

						case "obrabex":
							m_ObrabexLocation = (string)entry.Value;
							break;

						case "bcel":
							m_BcelLocation = (string)entry.Value;
							break;

						case "properties":
							m_PropertiesLocation = (string)entry.Value;
							break;

						case "classpath":
							m_Classpath = (string)entry.Value;
							break;

						case "javaEntry":
							m_JavaEntry = (string)entry.Value;
							break;
					}
				}
				// Every key starting with "jvmOptions." adds its value as one JVM option, in
				// dictionary enumeration order.
				foreach (string key in properties.Keys)
				{
					if(key.StartsWith("jvmOptions."))
					{
						m_JvmOptions.Add(properties[key]);
					}
				}
			}

			// A missing or absent file is fatal only when .NET calls into Java and Java does not
			// call back; otherwise the setting is left as given.
			if(JvmLocation == null) 
			{
				//let it fail at this point if we're going to need it later
				if(dotnet == true && java == false) 
				{
					throw new System.Runtime.Remoting.RemotingException(obrabex.Messages.getMessage("SELLEBEXDMEMCLIENTCHANNEL_1")); //no jvm location
				}
			}
			else
			{
				if(File.Exists(JvmLocation) == false) 
				{
					//let it fail at this point if we're going to need it later
					if(dotnet == true && java == false) 
					{
						throw new System.Runtime.Remoting.RemotingException(obrabex.Messages.getMessage("SELLEBEXDMEMCLIENTCHANNEL_2")); //jvm does not exist
					}
				}
			}

			if(ObrabexLocation == null) 
			{
				//let it fail at this point if we're going to need it later
				if(dotnet == true && java == false) 
				{
					throw new System.Runtime.Remoting.RemotingException(obrabex.Messages.getMessage("SELLEBEXDMEMCLIENTCHANNEL_3")); //no obrabex location
				}
			}
			else
			{
				if(File.Exists(ObrabexLocation) == false) 
				{
					//let it fail at this point if we're going to need it later
					if(dotnet == true && java == false) 
					{
						throw new System.Runtime.Remoting.RemotingException(obrabex.Messages.getMessage("SELLEBEXDMEMCLIENTCHANNEL_4")); //obrabex does not exist
					}
				}
			}
							
			if(BcelLocation == null) 
			{
				//let it fail at this point if we're going to need it later
				if(dotnet == true && java == false) 
				{
					throw new System.Runtime.Remoting.RemotingException(obrabex.Messages.getMessage("SELLEBEXDMEMCLIENTCHANNEL_5")); //no bcel location
				}
			}
			else
			{
				if(File.Exists(BcelLocation) == false) 
				{
					//let it fail at this point if we're going to need it later
					if(dotnet == true && java == false) 
					{
						throw new System.Runtime.Remoting.RemotingException(obrabex.Messages.getMessage("SELLEBEXDMEMCLIENTCHANNEL_6")); //bcel does not exist
					}
				}
			}

			// The Java entry may be a file or a directory and is checked in every mode, not just
			// .NET-to-Java.
			if(JavaEntry != null && File.Exists(JavaEntry) == false && Directory.Exists(JavaEntry) == false) 
			{
				throw new System.Runtime.Remoting.RemotingException(obrabex.Messages.getMessage("SELLEBEXDMEMCLIENTCHANNEL_7")); //java entry point specified but does not exist
			}

			// Null properties and classpath become empty strings so later consumers always get a
			// non-null value.
			if(PropertiesLocation == null) 
			{
				m_PropertiesLocation = "";
			}
			
			if(Classpath == null) 
			{
				m_Classpath = "";
			}

			// The caller's provider chain must be stored before SetupClientChannel, which appends
			// the transport provider to it.
			m_ClientProvider = sinkProvider;			
			SetupClientChannel(mapEnums);
		}


		/***********************************************
		  *	IChannelSender Implementation
		  **********************************************/
		public IMessageSink CreateMessageSink(string url, object remoteChannelData, out string objectURI)
		{	
			objectURI = null;
			string sm = null;
			if(url != null) 
			{
				sm = this.Parse(url, out objectURI);
			}
			else
			{
				//url == null
				if(remoteChannelData != null && remoteChannelData is IChannelDataStore)	//we don't want to be told to handle a channel data that doesn't support sharedmem://
				{
					IChannelDataStore cds = (IChannelDataStore)remoteChannelData;					
					sm = this.Parse(cds.ChannelUris[0], out objectURI);
					if(sm != null) 
					{
						//it's in the uri
						url = cds.ChannelUris[0];
					}
				}
			}

			if(sm != null) 
			{
				// Reached only with a recognized sharedmem URL, so the provider chain receives the
				// URL that matched.
				return (IMessageSink)(m_ClientProvider.CreateSink(this, url, remoteChannelData));
			}
			else
			{
				// Returning null tells remoting this channel cannot handle the URL so another
				// channel can be tried.
				objectURI = "";
				return null;
			}
		}

		public string Parse(string url, out string objectURI)
		{
			return SelleBexdMemChannelHelper.Parse(url, out objectURI);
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

		/// <summary>
		/// The transport provider always ends the chain: with no provider it sits after the default
		/// formatter, otherwise it is appended after the caller's last provider.
		/// </summary>
		private void SetupClientChannel(int mapEnums)
		{
			if (m_ClientProvider == null) 
			{
				m_ClientProvider = new SelleBexdMemClientFormatterSinkProvider();
				m_ClientProvider.Next = new TelleRel.SelleBexdMemClientTransportSinkProvider(mapEnums);				
			}
			else 
			{
				//Make sure that a provider has been specified for
				//the transport sink
				AddClientProviderToChain(m_ClientProvider, 
					new TelleRel.SelleBexdMemClientTransportSinkProvider(mapEnums));
			}
		}

		private static void AddClientProviderToChain(IClientChannelSinkProvider clientChain, 
			IClientChannelSinkProvider clientProvider)
		{ 	// Find the last provider in the chain
			// Walks to the tail; the chain must be non-empty and acyclic or this never ends.
			for ( ; clientChain.Next != null; clientChain = clientChain.Next);
						
			clientChain.Next = clientProvider;
		}
	}
}
