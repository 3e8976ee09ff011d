/*
 * Sets up log4j, then calls a .NET class and a Java class in turn five times, with info messages
 * before and after the loop, and waits for a key before exiting.
 */
using System;
using org.apache.log4j;
using java.lang;


namespace LoggerDemo
{
    class LoggerDemo
    {
	    private static Category cat = Category.getInstance(typeof(LoggerDemo).FullName);
        [STAThread]
        static void Main(string[] args)
        {
            // Adds a console appender to the root logger before any logging, so that the messages
            // appear.
            BasicConfigurator.configure();
		    cat.info(new JavaString("Entering application"));
            DotNetClass dotNetClass = new DotNetClass();
		    loggerDemo.JavaClass javaClass = new loggerDemo.JavaClass();
		    for (int i = 0; i < 5; i++)
		    {
			    dotNetClass.f();
			    javaClass.doIt();
		    }
		    cat.info(new JavaString("Exiting application"));
            System.Console.WriteLine("Press any key to exit...");
            System.Console.ReadKey();
        }
    }
}
