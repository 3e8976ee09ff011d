using System;
using com.renrador.solmeno;

namespace com.renrador.obrabex
{
	/// <summary>
	/// This class is a wrapper for the Java class <code>OverrideCallInfo</code>, which carries a
	/// call of an overridden method; like CallbackInfo, its arguments are read from the dispatcher
	/// it came through.
	/// </summary>
	public class OverrideCallInfo : ObjectWrapper
	{
		protected override string beltatraType
		{
			get { return "com.renrador.obrabex.OverrideCallInfo"; }
		}

		internal OverrideCallInfo(BELTATRAObjID theObj)
		{
			objID = theObj.javaObjID;
			ObjectWrapper.objMap[objID] = new WeakReference(this);
		}
	}
}
