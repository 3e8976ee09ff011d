/*
 * Splits the process's elapsed time, read from the "Process"/"Elapsed time" performance counter,
 * into time spent inside proxy calls and time spent outside them. All state is static and shared.
 * start sets the baseline, and each startProxy or endProxy charges the interval since the previous
 * snapshot to one bucket and then moves the baseline forward. end closes the span. callDepth
 * tracks nesting, so time between nested proxy starts counts as proxy time.
 */
using System;
using System.Diagnostics;

namespace com.renrador.obrabex
{
	public abstract class PerformanceTimer
	{
		static PerformanceCounter elapsedTimeCounter;
		static PerformanceTimer()
		{
			// For this process
			String procName = Process.GetCurrentProcess().ProcessName;
			// The counter instance is the current process's name, opened read-only.
			elapsedTimeCounter = new PerformanceCounter("Process", "Elapsed time", procName, true/*readonly*/);

			total = 0;
			nonProxy = 0;
			proxy = 0;
		}

		static float total;
		static float nonProxy;
		static float proxy;
		static float startSnapshot;
		static float endSnapshot;
		static int callDepth;

		public static void start()
		{
			startSnapshot = elapsedTimeCounter.NextValue();
			callDepth = 0;
		}

		// call these very sparingly!
		public static void startProxy()
		{
			endSnapshot = elapsedTimeCounter.NextValue();
			float deltaTime = endSnapshot-startSnapshot;
			total += deltaTime;
			// At depth 0 the interval just ended ran outside any proxy, so it is non-proxy time.
			// At depth 1 or more it falls between nested proxy starts and counts as proxy time.
			if (callDepth != 0)
			{
				proxy += deltaTime;
			}
			else
			{
				nonProxy += deltaTime;
			}
			startSnapshot = endSnapshot;
			callDepth++;
		}

		public static void endProxy()
		{
			endSnapshot = elapsedTimeCounter.NextValue();
			float deltaTime = endSnapshot-startSnapshot;
			total += deltaTime;
			proxy += deltaTime;
			startSnapshot = endSnapshot;
			callDepth--;
		}

		public static void endProxyException()
		{
			endSnapshot = elapsedTimeCounter.NextValue();
			float deltaTime = endSnapshot-startSnapshot;
			total += deltaTime;
			proxy += deltaTime;
			startSnapshot = endSnapshot;
			// Resets depth to 0 instead of decrementing, so a later end does not throw when an
			// exception leaves nested proxies unbalanced.
			callDepth = 0;
		}

		public static void end()
		{
			// Requires every startProxy to have been matched by endProxy or endProxyException.
			if (callDepth != 0)
				throw new ApplicationException("PerformanceTimer:end: still in proxy");

			endSnapshot = elapsedTimeCounter.NextValue();
			float deltaTime = endSnapshot-startSnapshot;
			total += deltaTime;
			nonProxy += deltaTime;
			startSnapshot = endSnapshot;
		}



		public static float TotalTime
		{
			get { return total; }
		}

		public static float NonProxyTime
		{
			get { return nonProxy; }
		}

		public static float ProxyTime
		{
			get { return proxy; }
		}

		public static void printStats()
		{
			Console.WriteLine("PerformanceTimer stats");
			Console.WriteLine("======================");
			Console.WriteLine("Total elapsed time: " + TotalTime);
			// Float division, so a zero TotalTime prints NaN instead of throwing.
			Console.WriteLine("Proxy elapsed time: {0} ({1}%)", ProxyTime, ProxyTime*100/TotalTime);
			Console.WriteLine("Non-Proxy elapsed time: {0} ({1}%)", NonProxyTime, NonProxyTime*100/TotalTime);
		
		}
	}
}
