/*
 * Exception for a .NET class that cannot be found. The message constructor appends a fixed block
 * of likely causes to the caller's text, while the parameterless one adds nothing.
 */
namespace com.renrador.obrabex {
	

	using System;

	/// <summary>
	/// Summary description for DotNetClassNotFoundException.
	/// </summary>
	[Serializable]
	public class DotNetClassNotFoundException : ApplicationException {
        private const String ADDITIONAL_MESSAGE =
            "\n" + "Possible causes:" + "\n" + "\t" + "- The containing DLL is missing from the assembly list" + "\n" + "\t" + "- A reference to the containing DLL in the assembly list is incorrect" + "\n" + "\t" + "- There is a permission, security error, or other error that prohibits the DLL from being loaded" + "\n" + "\n" + "For information on the cause, see the \"Application\" section of the Event Log.";


        public DotNetClassNotFoundException ()
		{
		}
        /// <summary>
        /// The appended block starts with its own newline, so the caller's text and the causes list
        /// end up on separate lines.
        /// </summary>
        public DotNetClassNotFoundException(String message) :
            base(message + ADDITIONAL_MESSAGE)
        {
        }
	}
}
