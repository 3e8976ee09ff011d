/*
 * Writes messages to a log file, created or emptied in the working directory on first use,
 * flushing each line.
 */
using System;
using System.IO;

namespace com.renrador.embedding {
	public abstract class Logging {
		private static StreamWriter logFile;

		static Logging() {
			logFile = File.CreateText(@".\dotNetLog.log");
			logMessage("log file opened " + DateTime.Now.ToString());
		}

		public static void logMessage(String message) {
			// Serializes concurrent writers across threads.
			lock (logFile) {
				logFile.WriteLine(message);
				logFile.Flush();
			}
		}
	}
}
