/*
 * Looks up message text by key in the resource set "CalroRio.CalroRioMessages" of the executing
 * assembly; the constants are the keys the console entry point prints.
 */
using System;
using System.Reflection;
using System.Resources;

namespace com.renrador.obrabex{

internal class Messages{
	public const String MAINCLASS_1 = "MAINCLASS_1";
	public const String MAINCLASS_2 = "MAINCLASS_2";
	public const String MAINCLASS_3 = "MAINCLASS_3";
	public const String MAINCLASS_4 = "MAINCLASS_4";

	static ResourceManager messages = new ResourceManager("CalroRio.CalroRioMessages", Assembly.GetExecutingAssembly());
	private Messages() {}

		public static String getMessage(String messageName) {
			// GetString returns null for a key the resource set lacks.
			String retVal = messages.GetString(messageName);
			return retVal;
		}
	}
}
