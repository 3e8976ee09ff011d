/*
 * Command-line entry of the proxy tool. Main reads the options, prints the usage text and stops on
 * an empty command line or /h, and otherwise configures the remoting connection to the Java side
 * when a protocol is given. It then gathers class names from the arguments and an optional file,
 * expands them through a class tree, and either lists the result (/ls), writes a Java jar through
 * writeJar (j2n), or builds a .NET proxy assembly and reports the classes it skipped. In j2n mode
 * the .NET assemblies are loaded into a separate AppDomain, which is handed to the class tree and
 * the class-info factory. OptionsException prints only its message; any other failure is logged
 * through ErrorLogger.
 */
using System;
using System.Collections;
using System.IO;
using com.renrador.obrabex;
using com.renrador.solmeno.proxym;

namespace com.renrador.solmeno
{
	/// <summary>
	/// ProxyGenerator - the proxy tool's main. By default it builds a .NET assembly of proxies for
	/// Java classes; with /pd j2n it has the Java side write a jar of Java proxies for .NET classes.
	/// </summary>
	public class ProxyGenerator
	{
		/// <summary>
		/// The Option descriptions (parsed by Options).
		/// </summary>
		private const string usage =
			"Usage: ixvevio [options] [class ...]\n" +
			"Options start with / or - and come before the class names.\n" +
			"  /h                 print this text\n" +
			"  /pd n2j|j2n        n2j (default): .NET proxies of Java classes, saved as <name>.dll;\n" +
			"                     j2n: Java proxies of .NET classes, written by the Java side as <name>.jar\n" +
			"  /f <file>          a file naming one class per line, besides those on the command line\n" +
			"  /al <a;b;...>      (j2n) the .NET assemblies; without class names, all their public classes\n" +
			"  /ls                list the classes with their supporting classes, generate nothing\n" +
			"  /ns                only the classes named, no supporting classes\n" +
			"  /n <name>          name of the assembly or jar (default jnbproxies)\n" +
			"  /d <folder>        where it is written (default: the current folder)\n" +
			"  /vn <a.b.c.d>      version of the assembly\n" +
			"  /sn <keyfile>      sign the assembly with the key pair in <keyfile>; /snd <keyfile> delay-signs it\n" +
			"  /dme               don't map Java enums to .NET enums\n" +
			"  /nt50              (j2n) don't target J2SE 5.0 (/t50, the default, is accepted)\n" +
			"  /v                 verbose\n" +
			"The Java side (without /pro: the renrador/dotNetToJavaConfig section of ixvevio.exe.config):\n" +
			"  /pro b /host <host> /port <port>   TCP to a running Java side\n" +
			"  /pro s             shared memory: the runtime starts the JVM /jvm <path>, with /jp <obrabex.jar>,\n" +
			"                     /bp <bcel jar>, /cp <class path> (default CLASSPATH; /proxiespath <jar> goes\n" +
			"                     first) and /javamem <size> (-Xmx)\n" +
			"  /a, /cf, /nj, /pp <path>, /wd <folder>, /java <path> are accepted and not used.";

		[STAThread]
		public static void Main(string[] args)
		{
			try
			{
				Options o = new Options(args);
				// Help is checked before any remoting setup, so printing the usage never contacts
				// the Java side.
				if (o.EmptyCmdLine || o.Help)
				{
					StandardIO.Out.WriteLine(usage);
					return;
				}
				// Without a protocol option nothing is configured here and the tool goes straight
				// on to the class names.
				if (!o.HasNoProtocol)
				{
					// Shared memory passes the JVM start settings; /javamem becomes one JVM
					// argument, for example 256m gives "-Xmx256m", and with no /javamem an empty
					// array is passed. Any other protocol passes only host and port.
					if (o.Protocol == JavaScheme.sharedmem)
						BELTATRARemotingConfiguration.specifyRemotingConfiguration(JavaScheme.sharedmem, o.Jvm, o.ObrabexPath, o.BcelPath, o.ClassPath,
							o.JavaMem == null ? new string[0] : new string[] { "-Xmx" + o.JavaMem });
					else
						BELTATRARemotingConfiguration.specifyRemotingConfiguration(o.Protocol, o.Host, o.Port);
				}

				ArrayList names = new ArrayList();
				// Every argument from FirstNonoptionArg to the end is a class name, for example
				// args "/n p a.B c.D" with FirstNonoptionArg 2 adds a.B and c.D; the i >= 0 guard
				// makes a negative index add none.
				for (int i = o.FirstNonoptionArg; i >= 0 && i < args.Length; i++)
					names.Add(args[i]);
				// Each line of the /f file is trimmed, and blank or whitespace-only lines are
				// skipped; duplicates of command-line names are kept here.
				if (o.ClassFile != null)
					foreach (string line in File.ReadAllLines(o.ClassFile))
						if (line.Trim() != "")
							names.Add(line.Trim());

				bool j2n = o.ProxyDirection == ProxyDirectionType.JavaToDotNet;
				AppDomain domain = null;
				if (j2n)
				{
					// The assemblies are loaded in their own AppDomain through a DotNetAssemblies
					// object unwrapped from the ixvevio assembly; in n2j mode domain stays null
					// and is passed on as null.
					domain = AppDomain.CreateDomain("dotNetAssemblies");
					DotNetAssemblies assemblies = (DotNetAssemblies)domain.CreateInstanceAndUnwrap("ixvevio", typeof(DotNetAssemblies).FullName);
					string[] failed = assemblies.loadAssemblies(o.AssemblyList);
					// Any assembly that fails to load stops the run; the exception message joins
					// their names as "a, b" and is logged by the general catch below.
					if (failed.Length > 0)
						throw new AssemblyLoadException(String.Join(", ", failed));
					// Only when no class was named at all does every assembly in /al contribute
					// the names its getClassNames returns.
					if (names.Count == 0)
						foreach (string assembly in o.AssemblyList)
							names.AddRange(assemblies.getClassNames(assembly));
				}

				IClassTree tree = ClassTreeFactory.createClassTree(j2n ? CIOrigination.dotNet : CIOrigination.java, domain);
				// Supporting classes are pulled in for each name unless /ns is given.
				foreach (string name in names)
					tree.addClass(name, !o.NoSupportingClasses);
				// The same list drives listing, jar writing and assembly building, so /ls prints
				// exactly the classes the other modes would generate.
				string[] classes = tree.printSupportingClasses();
				if (o.ListSupportClasses)
				{
					foreach (string name in classes)
						StandardIO.Out.WriteLine(name);
				}
				else if (j2n)
				{
					writeJar(o, classes, domain);
				}
				else
				{
					// ProxyAssembly does the generation in its constructor; afterwards its three
					// lists of skipped classes are reported in turn.
					ProxyAssembly proxies = new ProxyAssembly(classes, null, null, o.AssemblyName, o.Directory, o.Append, o.Verbose,
						o.NoSupportingClasses, o.VersionNumber, o.SigningAction, o.KeyFile, false, o.MapEnums);
					print("Classes not generated (missing or depending on missing classes):", proxies.MissingClasses);
					print("Classes not generated (Enterprise Edition classes, not covered by the license):", proxies.EEClasses);
					print("Classes not generated (name conflict with a generated helper class):", proxies.ConflictClasses);
				}
			}
			catch (OptionsException e)
			{
				StandardIO.Out.WriteLine(e.Message);
			}
			catch (Exception e)
			{
				// The exception is logged first, then LogMessage is printed.
				ErrorLogger.logException(e);
				StandardIO.Out.WriteLine(ErrorLogger.LogMessage);
			}
		}

		/// <summary>
		/// Has the Java side write one proxy per class into <name>.jar in the /d folder. Property and
		/// event accessors (special names) come in through addProperty and addEvent; members the Java
		/// side refuses, or that use pointer or nullable types, are reported by NotGeneratedInfo.
		/// </summary>
		private static void writeJar(Options o, string[] classes, AppDomain domain)
		{
			// The proxy manager is used only for its trial flag, which goes to the jar.
			ProxyManager pm = ProxyMFactory.getInstance("PProxyManager");
			// The jar goes to the /d folder under the /n name, for example folder "out" and name
			// "jnbproxies" give out/jnbproxies.jar.
			ProxyJarFile jar = new ProxyJarFile(Path.Combine(o.Directory, o.AssemblyName + ".jar"), o.Is50Targeted, pm.isTrial());
			ArrayList notGenerated = new ArrayList();
			foreach (string name in classes)
			{
				// The whole class list goes with each class, and its interned form supplies
				// referenceOrValue and isThreadTrue.
				IClassInfo ci = ClassInfoFactory.createClassInfo(CIOrigination.dotNet, name, classes, domain);
				InternedClassInfo ici = ci.intern();
				// Interfaces get no superclass, abstract, delegate or enum data; classes get all
				// of it.
				JavaProxyClass pc = ci.isInterface
					? jar.addInterface(ci.className, ci.interfaces, ci.nestedClasses, ci.interfaceFlags, (int)ici.referenceOrValue, o.Is50Targeted, ci.isFinal, ici.isThreadTrue)
					: jar.addClass(ci.className, ci.superclassName, ci.interfaces, ci.nestedClasses, ci.superclassChain, ci.interfaceFlags, ci.isAbstract, ci.isDelegate,
						(int)ici.referenceOrValue, o.Is50Targeted, ci.isFinal, ci.isEnum, ci.enumNames, ici.isThreadTrue);
				foreach (BELTATRAConstructorInfo c in ci.constructors)
					if (!pc.addConstructor(c.paramClasses, c.paramNames, c.isVarArgs, c.isPublic))
						notGenerated.Add(c);
				// Special-name fields are skipped without being reported; a field that isn't
				// generatable is reported without calling addField, because && stops early.
				foreach (BELTATRAFieldInfo f in ci.fields)
					if (!f.isSpecialName && !(f.isGeneratable && pc.addField(f.fieldName, f.className, f.modifiers, f.val, f.numClassGenericParams)))
						notGenerated.Add(f);
				// Methods follow the field rule: special names skipped silently, non-generatable
				// ones reported without calling addMethod.
				foreach (BELTATRAMethodInfo m in ci.methods)
					if (!m.isSpecialName && !(m.isGeneratable && pc.addMethod(m.modifiers, m.methodName, m.paramClasses, m.paramNames, m.returnClass,
						m.isVarArgs, m.isPublic, m.HasRefOrOutParams, m.RefOrOutParams)))
						notGenerated.Add(m);
				// Properties have no special-name check; every one that isn't generatable or that
				// addProperty refuses is reported.
				foreach (BELTATRAPropertyInfo p in ci.properties)
					if (!(p.isGeneratable && pc.addProperty(p.modifiers, p.propertyName, p.propertyType, p.hasGetMethod, p.hasSetMethod,
						p.indexerClasses, p.indexerNames, p.numClassGenericParams, p.isVarArgs)))
						notGenerated.Add(p);
				// Every event is offered to addEvent, and a refused one is reported.
				foreach (BELTATRAEventInfo e in ci.events)
					if (!pc.addEvent(e.modifiers, e.eventName, e.eventType, e.hasAddMethod, e.hasRemoveMethod, e.numClassGenericParams))
						notGenerated.Add(e);
			}
			// The jar is closed after the last class and before the report of members left out.
			jar.close();
			NotGeneratedInfo.show(notGenerated);
		}

		/// <summary>
		/// Prints nothing for an empty list; otherwise the title and then each class name indented
		/// by two spaces.
		/// </summary>
		private static void print(string title, ArrayList classes)
		{
			if (classes.Count == 0)
				return;
			StandardIO.Out.WriteLine(title);
			foreach (string name in classes)
				StandardIO.Out.WriteLine("  " + name);
		}
	}
}
