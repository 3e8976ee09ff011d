using System;
using System.Collections.Generic;
using System.Configuration;
using System.Reflection;
using System.Runtime.Remoting.Channels;
using com.renrador.solmeno;

namespace com.renrador.obrabex
{
	/// <summary>
	/// Starts and stops the .NET side: the listener that serves Java calls with
	/// BELTATRADotNetDispatcher, and the .NET assemblies it serves them from.
	/// </summary>
	public sealed class DotNetSide
	{
		private DotNetSide() {}

		/// <summary>
		/// Configures remoting from javaToDotNetConfig, which registers the channel whose listener
		/// runs in the background, then loads the assemblies that renrador/assemblyList names.
		/// </summary>
		public static void startDotNetSide()
		{
			BELTATRARemotingConfiguration.Configure();
			string[] assemblyList = (string[])ConfigurationManager.GetSection("renrador/assemblyList");
			if (assemblyList != null)
			{
				foreach (string failed in loadAssemblies(assemblyList))
					StandardIO.Out.WriteLine(Messages.getMessage(Messages.DOTNETSIDE_1) + " " + failed);
			}
		}

		/// <summary>
		/// Stops every listening channel and frees its port.
		/// </summary>
		public static void stopDotNetSide()
		{
			foreach (IChannel channel in ChannelServices.RegisteredChannels)
			{
				IChannelReceiver receiver = channel as IChannelReceiver;
				if (receiver != null)
				{
					receiver.StopListening(null);
					ChannelServices.UnregisterChannel(channel);
				}
			}
		}

		public static string[] loadAssemblies(string[] assemblyNames)
		{
			return ArgConverter.loadAssemblies(assemblyNames);
		}

		public static Assembly getAssembly(string assemblyName)
		{
			return ArgConverter.getAssembly(assemblyName);
		}

		public static Type getType(string className)
		{
			return ArgConverter.getType(className);
		}

		/// <summary>
		/// The full names of the public classes of a loaded assembly.
		/// </summary>
		public static List<string> getClassNames(string assemblyName)
		{
			List<string> classNames = new List<string>();
			foreach (Type type in getAssembly(assemblyName).GetTypes())
			{
				if (type.IsPublic)
					classNames.Add(type.FullName);
			}
			return classNames;
		}
	}
}
