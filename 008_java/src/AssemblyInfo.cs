using System.Reflection;

// Marks this assembly as one of proxies, so the runtime finds its classes.
[assembly: AssemblyDescription("jnbproxies")]
[assembly: AssemblyVersion("0.0.0.0")]
