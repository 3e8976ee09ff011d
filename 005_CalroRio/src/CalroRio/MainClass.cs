using System;
using com.renrador.obrabex;
namespace CalroRio {
	/// <summary>	
	/// This file is provided for test purposes only.
	/// It demonstrates very basic use of the DotNetSide API.
	/// </summary>
	public class MainClass {

		[STAThread]
		public static void Main(string[] args) {
			Console.WriteLine(Messages.getMessage(Messages.MAINCLASS_1));
			Console.WriteLine(Messages.getMessage(Messages.MAINCLASS_2));
			
			// Started only after both startup messages are printed, and stopped only after the
			// operator presses Enter, so the bridge runs while the console waits.
			DotNetSide.startDotNetSide();
      
			Console.WriteLine(Messages.getMessage(Messages.MAINCLASS_3));
			Console.ReadLine();
			Console.WriteLine(Messages.getMessage(Messages.MAINCLASS_4));
			DotNetSide.stopDotNetSide();
			
		}
	}
}
