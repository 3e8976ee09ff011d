using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security;

[assembly: AllowPartiallyTrustedCallers]

#region Assembly Attributes

[assembly: Guid("FA65239A-047D-11E0-8C07-FB2C4724019B")]

#endregion

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]
