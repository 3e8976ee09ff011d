using System;
using System.Collections;
using System.IO;
using com.renrador.obrabex;

namespace com.renrador.solmeno
{
	/// <summary>
	/// Options - Options interpreted by the ProxyGenerator
	/// 
	/// For documentation see the Option descriptions in the ProxyGenerator main.
	/// </summary>
	public class Options
	{
		/// <summary>
		/// Only double quotes are stripped from the ends of the /al value; embedded quotes are
		/// kept.
		/// </summary>
		private static readonly char[] toTrim = new char[] { '"' };
		
		/// <summary>
		/// Null when CLASSPATH is unset; the command-line constructor replaces null with an empty
		/// string.
		/// </summary>
		private string classPath = Environment.GetEnvironmentVariable("CLASSPATH");
		private string obrabexPath = "";
		private string propsPath = "";
		private string assemblyList = "";
		private string directory = Environment.CurrentDirectory;
		private string assemblyName = "jnbproxies";
		private string javaPath;
		private string bcelPath = "";
		private bool append = false;
		private string workingDirectory = "";
		private bool help = false;
		private bool listSupportClasses = false;
		private bool noSupportingClasses = false;
		private bool verbose = false;
		private bool noJava = false;
		private bool is50Targeted = true;
		private bool mapEnums = true;
		private string classFile = null;
		private int firstNonoptionArg = -1;
		private bool emptyCmdLine = true;
		private System.Version versionNumber;
		private Signing signingAction;
		private string keyFile;
		/// <summary>
		/// Stays DotNetToJava unless /pd j2n is given.
		/// </summary>
		private ProxyDirectionType proxyDirection = ProxyDirectionType.DotNetToJava;
		private string jvm = null;
		private string protocol = null;
		private string remoteHost = null;
		private string remotePort = null;
		private string javaMem = null;

		private string proxiesPath = "";

		/// <summary>
		/// Switches may start with '/' or '-' and must come before all other arguments. Switches
		/// that take a value read args[i + 1] with no bounds check, so a trailing valued switch
		/// throws IndexOutOfRangeException.
		/// </summary>
		public Options(String[] args)
		{

			if (null == classPath) //If the CLASSPATH environment variable does not exist, set it to an empty string.
			{
				classPath = "";
			}


			int i = 0;
			if (args.Length > 0)
			{
				emptyCmdLine = false;
			}

			// The index is advanced inside each branch: by 1 for flags and by 2 for switches with
			// a value.
			for (; i < args.Length; )
			{
				if (args[i] == "/al" || args[i] == "-al") //DN_EXEMPT
				{
					assemblyList = args[i + 1];
					assemblyList = assemblyList.Trim(toTrim);
					i = i + 2;
				}
				else if (args[i] == "/cf" || args[i] == "-cf") //DN_EXEMPT
				{
					// /cf is consumed as a flag; any value that follows it will be treated as the
					// next switch or as the first non-option argument.
					i++;
				}
				else if (args[i] == "/cp" || args[i] == "-cp") //DN_EXEMPT
				{
					classPath = args[i + 1];
					i = i + 2;
				}
				else if (args[i] == "/bp" || args[i] == "-bp") //DN_EXEMPT
				{
					bcelPath = args[i + 1];
					// A folder given without a .jar name gets the default BCEL jar file name
					// appended, with a backslash inserted if needed.
					if (!(bcelPath.EndsWith(".jar") || bcelPath.EndsWith(".JAR")))
					{
						if (bcelPath.EndsWith("\\"))
						{
							bcelPath = bcelPath + "bcel-6.10.0.jar";
						}
						else
						{
							bcelPath = bcelPath + @"\" + "bcel-6.10.0.jar";
						}
					}
					i = i + 2;
				}
				else if (args[i] == "/pd" || args[i] == "-pd") //DN_EXEMPT
				{
					// Any value other than "j2n", including "n2j" or a misspelling, gives
					// DotNetToJava.
					if (args[i + 1] == "j2n")
					{
						proxyDirection = ProxyDirectionType.JavaToDotNet;
					}
					else if (args[i + 1] == "n2j")
					{
						proxyDirection = ProxyDirectionType.DotNetToJava;
					}
					else
					{
						proxyDirection = ProxyDirectionType.DotNetToJava;
					}
					i = i + 2;
				}
				else if (args[i] == "/jp" || args[i] == "-jp") //DN_EXEMPT
				{
					obrabexPath = args[i + 1];
					// Like /bp: a folder is turned into a path to obrabex.jar inside it.
					if (!(obrabexPath.EndsWith(".jar") || obrabexPath.EndsWith(".JAR")))
					{
						if (obrabexPath.EndsWith("\\"))
						{
							obrabexPath = obrabexPath + "obrabex.jar";
						}
						else
						{
							obrabexPath = obrabexPath + @"\" + "obrabex.jar";
						}
					}
					i = i + 2;
				}
				else if (args[i] == "/pp" || args[i] == "-pp") // DN_EXEMPT
				{
					propsPath = args[i + 1];
					i = i + 2;
				}
				else if (args[i] == "/d" || args[i] == "-d") // DN_EXEMPT
				{
					directory = args[i + 1];
					i = i + 2;
				}
				else if (args[i] == "/f" || args[i] == "-f") // DN_EXEMPT
				{
					classFile = args[i + 1];
					i = i + 2;
				}
				else if (args[i] == "/h" || args[i] == "-h") // DN_EXEMPT
				{
					help = true;
					i++;
				}
				else if (args[i] == "/a" || args[i] == "-a") // DN_EXEMPT
				{
					append = true;
					i++;
				}
				else if (args[i] == "/ls" || args[i] == "-ls") // DN_EXEMPT
				{
					listSupportClasses = true;
					i++;
				}
				else if (args[i] == "/n" || args[i] == "-n") // DN_EXEMPT
				{
					assemblyName = args[i + 1];
					i = i + 2;
				}
				else if (args[i] == "/ns" || args[i] == "-ns") // DN_EXEMPT
				{
					noSupportingClasses = true;
					i++;
				}
				else if (args[i] == "/nj" || args[i] == "-nj") // DN_EXEMPT
				{
					noJava = true;
					i++;
				}
				else if (args[i] == "/dme" || args[i] == "-dme") // DN_EXEMPT
				{
					mapEnums = false;
					i++;
				}
				else if (args[i] == "/v" || args[i] == "-v") // DN_EXEMPT
				{
					verbose = true;
					i++;
				}
				else if (args[i] == "/t50" || args[i] == "-t50") // DN_EXEMPT
				{
					// this version only supports J2SE 5.0, so if "/t50" is passed we ignore it.
					i++;
				}
				else if (args[i] == "/nt50" || args[i] == "-nt50") // DN_EXEMPT
				{
					is50Targeted = false;
					i++;
				}
				else if (args[i] == "/vn" || args[i] == "-vn") // DN_EXEMPT
				{
					try
					{
						// Version throws on null, empty, or malformed input such as "1" or "a.b";
						// every case becomes an OptionsException.
						versionNumber = new System.Version(args[i + 1]);
					}
					catch (Exception)
					{
						throw new OptionsException(String.Format(Messages.getMessage("OPTIONS_1"), args[i + 1]));
					}
					i += 2;
				}
				else if (args[i] == "/sn" || args[i] == "-sn") // DN_EXEMPT
				{
					signingAction = Signing.sign;
					keyFile = args[i + 1];
					// /sn and /snd share keyFile and signingAction, so the last one given wins.
					if (!File.Exists(keyFile))
					{
						throw new OptionsException(String.Format(Messages.getMessage("OPTIONS_2"), keyFile));
					}
					i += 2;
				}
				else if (args[i] == "/snd" || args[i] == "-snd") // DN_EXEMPT
				{
					signingAction = Signing.delaySign;
					keyFile = args[i + 1];
					if (!File.Exists(keyFile))
					{
						throw new OptionsException(String.Format(Messages.getMessage("OPTIONS_2"), keyFile));
					}
					i += 2;
				}
				else if (args[i] == "/wd" || args[i] == "-wd") // DN_EXEMPT
				{
					workingDirectory = args[i + 1];
					i = i + 2;
				}
				else if (args[i] == "/jvm" || args[i] == "-jvm") // DN_EXEMPT
				{

					jvm = args[i + 1];
					i = i + 2;
				}
				else if (args[i] == "/java" || args[i] == "-java") // DN_EXEMPT
				{

					javaPath = args[i + 1];
					i = i + 2;
				}
				else if (args[i] == "/pro" || args[i] == "-pro") // DN_EXEMPT
				{

					protocol = args[i + 1];
					i = i + 2;
				}
				else if (args[i] == "/host" || args[i] == "-host") // DN_EXEMPT
				{

					remoteHost = args[i + 1];
					i = i + 2;
				}
				else if (args[i] == "/port" || args[i] == "-port") // DN_EXEMPT
				{

					remotePort = args[i + 1];
					i = i + 2;
				}
				else if (args[i] == "/proxiespath" || args[i] == "-proxiespath") // DN_EXEMPT
				{/* path to where currently-written supporting
						jar resides, to be added to classpath */

					proxiesPath = args[i + 1];
					i = i + 2;
				}
				else if ((args[i] == "/javamem") || (args[i] == "-javamem")) // DN_EXEMPT
				{
					javaMem = args[i + 1];
					// Checked as soon as it is parsed, so a bad value stops parsing at once.
					if (!isValidJavaMemoryValue(javaMem))
					{
						throw new OptionsException(javaMem + " is not a valid Java memory allocation size value");
					}
					i = i + 2;
				}
				else //If the next token in args is not an option token, stop parsing options entirely
				{
					// Parsing stops at the first unrecognised token; the caller reads the
					// remaining args from this index. It stays -1 if every token was a switch.
					firstNonoptionArg = i;
					break; //break out of the loop
				}
			}//end for = parse options

			return; //Done parsing options.
		}



		/// <summary>
		/// isValidJavaMemoryValue - take a potential -javamem option value and validate it.
		/// </summary>
		/// <param name="javaMemString"></param>
		/// <returns></returns>
		public static bool isValidJavaMemoryValue(String javaMemString)
		{
			// javaMem null or whitespace means the option is not set, so it is valid.
			if ((javaMemString == null) || string.Empty.Equals(javaMemString.Trim())) return true;
			// check the last character - we only allow digits or [KkMm] as the last char.
			char lastChar = javaMemString[javaMemString.Length - 1];
			if ((!char.IsDigit(lastChar)) && (lastChar != 'k') && (lastChar != 'K') && (lastChar != 'm') && (lastChar != 'M'))
			{
				return false;
			}

			// validate the number - if it's not numeric then it's invalid
			bool memIsInKb = false;
			string javaMemNumericPart = javaMemString;
			if (!char.IsDigit(lastChar))
			{
				// Set for both the k and the m suffix, so a suffixed value skips the
				// multiple-of-1024 check.
				memIsInKb = true;
				javaMemNumericPart = javaMemString.Substring(0, (javaMemString.Length - 1));
			}
			long realValue;
			try
			{
				// Int64.Parse accepts a leading sign and surrounding whitespace; "-5m" parses and
				// is then rejected by the > 0 check.
				realValue = Int64.Parse(javaMemNumericPart);
			}
			catch (Exception)
			{
				return false;
			}
			// numeric part of memory option must be (integer) >= 0
			if (realValue <= 0) return false;
			// if memIsInKb not set, expect (integer) multiple of 1024
			if ((!memIsInKb) && ((realValue % (1024)) != 0)) return false;
			return true;
		}//isValidJavaMemoryValue

		/// <summary>
		/// This constructor is used when invoking the proxy generator programmatically.
		/// Accepts proxyPath (full path of proxies jar file), isVerbose (equivalent of "/v"), versionString (optional
		/// assembly version number of generated proxies, as in /vn), signingAction & keyFile must be both present
		/// if signing is desired (equivalent of /sn or /snd <keyfile>).
		/// </summary>
		/// <param name="proxyPath"></param>
		/// <param name="isVerbose"></param>
		/// <param name="versionString"></param>
		/// <param name="signingAction"></param>
		/// <param name="keyFile"></param>
		/// <param name="is50Targeted"></param>
		public Options(string proxyPath, bool isVerbose, string versionString,
			Signing signingAction, string keyFile, bool is50Targeted) : this(proxyPath, isVerbose, versionString,
					signingAction, keyFile, is50Targeted, null)
		{
		}

		public Options(string proxyPath, bool isVerbose, string versionString, Signing signingAction, string keyFile, bool is50Targeted, string javaMem) :
			this(proxyPath, isVerbose, versionString, signingAction, keyFile, is50Targeted, javaMem, true)
		{

		}

		/// <summary>
		/// Programmatic entry point. Supporting classes and Java generation are always turned off.
		/// proxyPath must contain a separator and a dot in the file name, otherwise Substring
		/// throws. Example: "C:\out\p.jar" gives directory "C:\out" and assembly name "p".
		/// </summary>
		public Options(string proxyPath, bool isVerbose, string versionString, Signing signingAction,
			string keyFile, bool is50Targeted, string javaMem, bool mapEnums)
		{
			noSupportingClasses = true;
			noJava = true;
			this.verbose = isVerbose;
			this.is50Targeted = is50Targeted;
			this.javaMem = javaMem;

			this.mapEnums = mapEnums;

			// split the incoming proxyPath into directory, filename, and jar name
			char[] pathDelimiters = new char[2] { '/', '\\' };
			int pathPivot = proxyPath.LastIndexOfAny(pathDelimiters);
			this.directory = proxyPath.Substring(0, pathPivot);
			// For "C:\p.jar" the directory would be "C:", which is drive-relative, so a backslash
			// is added to make it "C:\".
			if (directory.EndsWith(":"))
			{
				directory = directory + @"\";
			}
			this.assemblyName = proxyPath.Substring(pathPivot + 1);
			int jarextPivot = assemblyName.LastIndexOf('.');
			this.assemblyName = assemblyName.Substring(0, jarextPivot);

			try
			{
				// Unlike the command line, a version is required here: a null versionString throws
				// OptionsException.
				versionNumber = new System.Version(versionString);
			}
			catch (Exception)
			{
				throw new OptionsException(String.Format(Messages.getMessage("OPTIONS_1"), versionString));
			}

			// check signing options
			this.signingAction = signingAction;
			// keyFile is only checked for existence when signing is requested; with NoSign it is
			// stored as given.
			if (this.signingAction != Signing.dontSign)
			{
				// must check key file
				if (!File.Exists(keyFile))
				{
					throw new OptionsException(String.Format(Messages.getMessage("OPTIONS_3"), keyFile));
				}
			}
			this.keyFile = keyFile;
		}


		// accessors

		public String ClassPath
		{
			get
			{
				// A non-empty proxiesPath is put ahead of the class path with ';', so the
				// supporting jar being written is found first.
				if (proxiesPath == null || proxiesPath == "")
				{
					return classPath;
				}
				else
				{
					return proxiesPath + ";" + classPath;
				}
			}
		}
		public String ObrabexPath
		{
			get { return obrabexPath; }
		}
		public String JavaPath
		{
			get { return javaPath; }
		}
		public String PropsPath
		{
			get { return propsPath; }
		}
		public string Directory
		{
			get { return directory; }
		}
		public bool Help
		{
			get { return help; }
		}
		public bool ListSupportClasses
		{
			get { return listSupportClasses; }
		}
		public string AssemblyName
		{
			get { return assemblyName; }
		}
		public bool NoSupportingClasses
		{
			get { return noSupportingClasses; }
		}
		public String JavaMem
		{
			get { return javaMem; }
		}
		public bool MapEnums
		{
			get { return mapEnums; }
		}
		public string[] AssemblyList
		{
			get
			{
				// Splits on ';' and keeps empty entries between consecutive delimiters. A trailing
				// ';' adds no empty last entry. Example: "a;;b;" gives ["a", "", "b"]. An empty
				// list gives an empty array.
				assemblyList = assemblyList.Trim();
				int assemblyListLength = assemblyList.Length;
				ArrayList assemblyArrayList = new ArrayList();
				int beginPivot = 0;
				int delimiterPivot = assemblyList.IndexOf(';', beginPivot);
				while (-1 != delimiterPivot)
				{
					string assembly = assemblyList.Substring(beginPivot, delimiterPivot - beginPivot);
					assemblyArrayList.Add(assembly);
					beginPivot = delimiterPivot + 1;
					if (beginPivot >= assemblyListLength)
						break;
					delimiterPivot = assemblyList.IndexOf(';', beginPivot);
				}

				if (-1 == delimiterPivot && assemblyListLength > 0)
				{
					string assembly = assemblyList.Substring(beginPivot);
					assemblyArrayList.Add(assembly);
				}

				return (string[])assemblyArrayList.ToArray(typeof(System.String));
			}
		}
		public String BcelPath
		{
			get { return bcelPath; }
		}
		public ProxyDirectionType ProxyDirection
		{
			get { return proxyDirection; }
		}
		public int FirstNonoptionArg
		{
			get { return firstNonoptionArg; }
		}
		public bool EmptyCmdLine
		{
			get
			{
				// Also false whenever classFile is set; in practice this can never happen, because
				// /f makes the command line non-empty.
				return classFile == null && emptyCmdLine;
			}
		}
		public bool Append
		{
			get { return append; }
		}
		public String WorkingDirectory
		{
			get { return workingDirectory; }
		}
		public bool Verbose
		{
			get { return verbose; }
		}
		public bool NoJava
		{
			get { return noJava; }
		}
		public string ClassFile
		{
			get { return classFile; }
		}
		public System.Version VersionNumber
		{
			get { return versionNumber; }
		}
		public Signing SigningAction
		{
			get { return signingAction; }
		}
		public string KeyFile
		{
			get { return keyFile; }
		}
		public bool Is50Targeted
		{
			get { return is50Targeted; }
		}
		public String Jvm { get { return jvm; } }

		public bool HasNoProtocol
		{
			get { return protocol == null; }
		}

		/// <summary>
		/// Throws when /pro was not given, so callers check HasNoProtocol first. Only "s" and "b"
		/// are accepted, and the match is case-sensitive.
		/// </summary>
		public JavaScheme Protocol
		{
			get
			{
				if (protocol == null)
				{
					throw new OptionsException(Messages.getMessage("OPTIONS_4"));
				}
				else if (protocol == "s")
				{
					return JavaScheme.sharedmem;
				}
				else if (protocol == "b")
				{
					return JavaScheme.binary;
				}
				else
				{
					throw new OptionsException(String.Format(Messages.getMessage("OPTIONS_5"), protocol));
				}
			}
		}

		public string Host
		{
			get
			{
				// Whitespace-only counts as missing, but a non-blank value is returned without
				// trimming.
				if (remoteHost == null || remoteHost.Trim() == "")
				{
					throw new OptionsException(Messages.getMessage("OPTIONS_6"));
				}
				else
				{
					return remoteHost;
				}
			}

		}

		public int Port
		{
			get
			{
				try
				{
					// A missing /port (null) or a non-numeric value is reported as
					// OptionsException.
					return int.Parse(remotePort);
				}
				catch (Exception)
				{
					throw new OptionsException(String.Format(Messages.getMessage("OPTIONS_7"), remotePort));
				}
			}
		}

		public string ProxiesPath
		{
			get { return proxiesPath; }
		}

		/// <summary>
		/// Prints the relevant information contained in this object as stated after a call to the constructor
		/// </summary>
		/// <returns></returns>
		public override String ToString()
		{
			// Covers only part of the fields; version, signing, direction and remote settings are
			// left out.
			String returnString = "";
			returnString = returnString +
					"classPath = " + classPath + "\r\n" +
					"obrabexPath = " + obrabexPath + "\r\n" +
					"propsPath = " + propsPath + "\r\n" +
					"directory = " + directory + "\r\n" +
					"help = " + help.ToString() + "\r\n" +
					"listSupportClasses = " + listSupportClasses.ToString() + "\r\n" +
					"assemblyName = " + assemblyName + "\r\n" +
					"noSupportingClasses = " + noSupportingClasses.ToString() + "\r\n" +
					"noJava = " + noJava.ToString() + "\r\n" +
					"firstNonoptionArg = " + firstNonoptionArg.ToString() + "\r\n" +
					"emptyCmdLine = " + emptyCmdLine.ToString() + "\r\n" +
					"append = " + append.ToString() + "\r\n" +
					"verbose = " + verbose.ToString() + "\r\n" +
					"workingDirectory = " + workingDirectory + "\r\n" +
					"javamem = " + javaMem + "\r\n";

			return returnString;
		}
	}
}
