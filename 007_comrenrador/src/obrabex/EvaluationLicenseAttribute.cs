using System;

namespace com.renrador.obrabex
{
    /// <summary>
    /// This is a custom assembly attribute we are attaching to assemblies for evaluation licenses.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly)]
    public class EvaluationLicenseAttribute : System.Attribute
    {
        /// <summary>
        /// No members; only whether the attribute is present on an assembly matters.
        /// </summary>
        public EvaluationLicenseAttribute()
        {
        }

    }
}
