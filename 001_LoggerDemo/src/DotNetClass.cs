/*
 * Writes a debug message through a log4j category named after this class's full .NET type name.
 */
using org.apache.log4j;
using java.lang;

namespace LoggerDemo
{
    public class DotNetClass
    {
        private static Category cat = Category.getInstance(typeof(DotNetClass).FullName);
        public void f() 
        {
            cat.debug(new JavaString("Logged from .NET"));                     
        }        
    }
}
