using System;
using System.IO;

namespace com.renrador.obrabex
{

	/**@class TestLogger
	   @brief This class provides logging capabilities
	   
	   The log file defaults to $C:\renrador.log$ or can
	   be set in the config file.
	*/ 

	public abstract class TestLogger
	{
    /** @name Default file 
	     Unless this value is set through the config file, TestLogger
	     will write to this file.
     */
    //@{
		private static readonly string defaultFileName = @"C:\renrador.log";
    //@}
		
		private static StreamWriter logFile;
		
    /// Constructor ///
		static TestLogger()
		{
			string logFilePath;
			// Reads the renrador/logging section as a dictionary; if the section or its
			// logFilePath key is missing, the default path is used.
			System.Collections.IDictionary d = (System.Collections.IDictionary)
                System.Configuration.ConfigurationManager.GetSection("renrador/logging");
            if (d == null)
            {
                logFilePath = defaultFileName;
            }
            else
            {
                logFilePath = (string)d["logFilePath"];
                if (logFilePath == null)
                    logFilePath = defaultFileName;
            }
            // CreateText truncates any log file that already exists; if the file cannot be opened,
            // the type initializer fails and later uses of the class throw.
            logFile = System.IO.File.CreateText(logFilePath);
            logMessage("log file opened " + DateTime.Now);
		}
		
    /// Class methods ///
    /**
       Log a message to the file.  Each message generates an immediate
       file write.
    */
    public static void logMessage(string message)
    {
        // Locking on the writer keeps lines from different threads apart; the flush makes each
        // line reach the file at once.
        lock (logFile)
        {
            logFile.WriteLine(message);
            logFile.Flush();
        }
    }
	}

}
