/*
 * Appends exception reports to an error.log file next to the running executable, and exposes a
 * localized message that names that path.
 */
using System;
using System.Diagnostics;
using System.IO;
using com.renrador.obrabex;

namespace com.renrador.solmeno
{
	public abstract class ErrorLogger
	{
		private static String logFilePath;
		private static String logFileName;

		public static String LogMessage
		{
			get 
			{
				return String.Format(
					Messages.getMessage(Messages.ERRORLOGGER_1),
					logFilePath);
			}
		}

		/// <summary>
		/// Finds the executable's folder by cutting the path after its last backslash; if there is
		/// no backslash, LastIndexOf returns -1, Substring(0, 0) is empty, and the path becomes
		/// just "error.log".
		/// </summary>
		static ErrorLogger()
		{
			ErrorLogger.logFileName = "error.log";
			String fullExeFilename = System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName;
			int lastSlash = fullExeFilename.LastIndexOf('\\');
			ErrorLogger.logFilePath = fullExeFilename.Substring(0, lastSlash + 1) + logFileName;
		}

		/// <summary>
		/// Each call appends one block: a separator, the time, the exception details, the .NET
		/// stack trace, then every inner exception in chain order.
		/// </summary>
		public static void logException(Exception e)
		{
			StreamWriter output;
			output = new StreamWriter(File.Open(ErrorLogger.logFilePath, FileMode.Append, FileAccess.Write));
			output.WriteLine("======================");
			output.WriteLine(System.DateTime.Now);
			// A wrapped remote exception is reported with its Java-side class, message and stack
			// trace instead of the .NET type and message.
			if (e is ObjectExceptionWrapper) 
			{
				ObjectExceptionWrapper owe = (ObjectExceptionWrapper)e;
				output.WriteLine("Java-side exception: " + owe.JavaExceptionClass);
				output.WriteLine("Java-side exception message: " + owe.JavaExceptionMessage);
				output.WriteLine("Java-side stack trace: " + owe.JavaStackTrace);
			}
			else 
			{
				output.WriteLine(".NET exception = " + e.GetType().ToString());
				output.WriteLine(".NET exception message = " + e.Message);
			}
			output.WriteLine(".NET-side stack trace = " + e.StackTrace);

			for (Exception inner = e.InnerException; inner != null; inner = inner.InnerException ) {
				output.WriteLine("\t.NET inner exception = " + inner.GetType().ToString());
				output.WriteLine("\t.NET exception message = " + inner.Message);
				output.WriteLine("\t.NET-side inner exception stack trace = " + inner.StackTrace);
				output.WriteLine("\t-------------------------------------------");
			}

			output.Close();
		}

		private ErrorLogger() {}
	}
}
