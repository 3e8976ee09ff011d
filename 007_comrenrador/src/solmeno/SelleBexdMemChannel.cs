/*
 * Wraps a client channel, which is always built, and an optional server channel into one object
 * that acts as both a remoting sender and a receiver. Sending always goes through the client
 * channel. The receiver members forward to the server channel when it exists, and otherwise do
 * nothing or return null. The channel name and priority come from the server channel if there is
 * one, else from the client channel.
 */
using System.Net.Sockets; 
using System.Collections;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Metadata;
using System.Runtime.Remoting.MetadataServices;

using com.renrador.obrabex;
using com.renrador.solmeno.proxym;

namespace com.renrador.solmeno {
    public class SelleBexdMemChannel: IChannelSender, IChannelReceiver {
	private SelleBexdMemClientChannel m_ClientChannel;
	private SelleBexdMemServerChannel m_ServerChannel;

	/**
	 * Client channel constructors
	 */
	public SelleBexdMemChannel(int mapEnums) {
	    // Only the client part exists here, so every receiver member becomes a no-op or returns
	    // null.
	    m_ClientChannel = new SelleBexdMemClientChannel(mapEnums);
	}
	public SelleBexdMemChannel(IDictionary properties, IClientChannelSinkProvider clientProviderChain, int mapEnums) {
	    m_ClientChannel = new SelleBexdMemClientChannel(properties, clientProviderChain, mapEnums);
	}

	/** 
	 * Client and server
	 */
	public SelleBexdMemChannel(IDictionary properties, IClientChannelSinkProvider clientProviderChain, IServerChannelSinkProvider serverProviderChain, int mapEnums) {
	    m_ClientChannel = new SelleBexdMemClientChannel(properties, clientProviderChain, mapEnums);
	    // hmmm, was checking for javaToNetStart, but if the JVM starts it first, it will never get passed
	    // use javaToNet = true instead
	    if((properties["javaToNet"] != null && ((string)properties["javaToNet"]) == "true") || properties["javaEntry"] != null) { // create a server channel also
		m_ServerChannel = new SelleBexdMemServerChannel(properties, serverProviderChain);
	    }
	}

	public SelleBexdMem.SelleBexdMemServerTransportSink serverTransportSink {
	    get {
		// Returns null when the channel was built client-only.
		if(m_ServerChannel != null)
		    return m_ServerChannel.serverTransportSink;
		return null;
	    }
	}

	public IMessageSink CreateMessageSink(string url, object remoteChannelData, out string objectURI) {
	    return m_ClientChannel.CreateMessageSink(url, remoteChannelData, out objectURI);
	}

	public string ChannelName {
	    get {
		if(m_ServerChannel != null)
		    return m_ServerChannel.ChannelName;
		return m_ClientChannel.ChannelName;
	    }
	}

	public int ChannelPriority {
	    get {
		if(m_ServerChannel != null)
		    return m_ServerChannel.ChannelPriority;
		return m_ClientChannel.ChannelPriority;
	    }
	}

	/// <summary>
	/// Parsing does not use either inner channel, so it also works on client-only instances.
	/// </summary>
	public string Parse(string url, out string objectURI) {	    
	    return SelleBexdMemChannelHelper.Parse(url, out objectURI);	    
	}

	public void StartListening(object data) {
	    if(m_ServerChannel != null) {
		m_ServerChannel.StartListening(data);
	    }
	}

	public object ChannelData {
	    get {
		if(m_ServerChannel != null) {
		    // ChannelData returns the server channel's name, not a separate channel data object.
		    return m_ServerChannel.ChannelName;
		}
		return null;
	    }
	}

	public void StopListening(object data) {
	    if(m_ServerChannel != null) {
		m_ServerChannel.StopListening(data);
	    }
	}

	public string[] GetUrlsForUri(string objectURI) {
	    if(m_ServerChannel != null) {
		return m_ServerChannel.GetUrlsForUri(objectURI);
	    }
	    // A client-only instance publishes no URLs.
	    return null;
	}

    }
}
