/*
 * Declares an empty marker attribute that can be applied only to structs.
 */
using System;

namespace com.renrador.solmeno
{

  [AttributeUsage(AttributeTargets.Struct)]
    public class ProxyEnumAttribute : Attribute
  {
    public ProxyEnumAttribute()
    { }
  }

}
