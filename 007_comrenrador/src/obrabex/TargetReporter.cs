/*
 * Static-only helper whose single check always returns false.
 */
namespace com.renrador.obrabex
{
	internal class TargetReporter
	{
		private TargetReporter()
		{
		} // make no instantiations

		public static bool is1_1()
		{
			return false;
		}
	}
}
