/*
 * Builds and exchanges class descriptions for both sides of the bridge. ClassInfoFactory picks the
 * source: Java descriptions come from ClassInfo, and .NET ones from a DotNetClassInfo created in a
 * given AppDomain. One overload narrows the .NET superclass to fit a set of known class names.
 * RVOHelper turns a ReferenceValueOptions value into display text and a color. InternedClassInfo
 * is a serializable snapshot of a description plus a pass-by option and a thread flag, and its
 * deserializing constructor fills defaults for entries absent from the stream.
 */
namespace com.renrador.solmeno
{
    using com.renrador.obrabex;
    using System;
    using System.Collections;

    public abstract class ClassInfoFactory
    {
        /// <summary>
        /// No code outside this class can call this constructor, so the class is used only through
        /// its static methods.
        /// </summary>
        private ClassInfoFactory()
        {
            
        }

        /// <summary>
        /// Java descriptions are built in this domain. .NET descriptions are created in the given
        /// AppDomain by type name from the "sellebex" assembly and come back as remoting proxies.
        /// </summary>
        public static IClassInfo createClassInfo(CIOrigination o, string name, AppDomain dotNetAssembliesAppDomain)
        {
            if (o == CIOrigination.java)
            {
                return new ClassInfo(name);
            }
            else
            {
                // Arguments: case-sensitive type lookup, BindingFlags 0 for default binding, and
                // no binder. The name is the sole constructor argument, and no culture, activation
                // attributes or evidence are passed.
                return (IClassInfo) dotNetAssembliesAppDomain.CreateInstanceAndUnwrap("sellebex", "com.renrador.solmeno.DotNetClassInfo", false, 0, null, new object[] { name }, null, null,null);
            }
        }

        /// <summary>
        /// Java origin is rejected with NotImplementedException. For .NET it builds the description
        /// first. When the superclass is named but missing from allClasses, it picks a name from
        /// superclassChain and rebuilds the description with that name as a second constructor
        /// argument.
        /// </summary>
        public static IClassInfo createClassInfo(CIOrigination o, string name, string[] allClasses, AppDomain dotNetAssembliesAppDomain)
        {
            if (o == CIOrigination.java)
            {
                throw new NotImplementedException(Messages.getMessage("CLASSINFOFACTORY_1"));
            }
            else
            {
                DotNetClassInfo info = (DotNetClassInfo)dotNetAssembliesAppDomain.CreateInstanceAndUnwrap("sellebex", "com.renrador.solmeno.DotNetClassInfo", false, 0, null, new object[] { name }, null, null,null);
                ArrayList classList = new ArrayList(allClasses);
                if ((info.superclassName != null) && (!classList.Contains(info.superclassName)))
                {
                    string[] nonCached = info.superclassChain;
                    int index = 0;
                    // index ends just before the first chain entry found in allClasses, or on the
                    // last entry if none is found. It stays 0 when the first entry is found.
                    // Example: with chain [B, C, D] and only D in allClasses, i=0 sets 0, i=1 sets
                    // 1 and i=2 breaks, so C is chosen. If none of the three is found, D is
                    // chosen.
                    for (int i = 0; i < nonCached.Length; i++)
                    {
                        if (classList.Contains(nonCached[i]))
                        {
                            break;
                        }
                        else
                        {
                            index = i;
                        }
                    }
                    string superclassName = nonCached[index];
                    // This second instance uses the two-argument constructor with name and the
                    // chosen superclass. It replaces the first one as the return value.
                    info = (DotNetClassInfo)dotNetAssembliesAppDomain.CreateInstanceAndUnwrap("sellebex", "com.renrador.solmeno.DotNetClassInfo", false, 0, null, new object[] { name, superclassName }, null, null,null);
                }
                return info;
            }
        }
    }


    /// <summary>
    /// Static helpers that describe a ReferenceValueOptions value for display. The private
    /// constructor prevents instances.
    /// </summary>
    public class RVOHelper
    {

        private RVOHelper()
        {
        }

        /// <summary>
        /// Returns text from Messages by key. Only ByValuePublicFields depends on direction, and
        /// isJavaToDotNet picks between its two keys. Values outside the four handled members give
        /// an empty string.
        /// </summary>
        public static String convertToString(ReferenceValueOptions rvo, bool isJavaToDotNet)
        {
            switch (rvo)
            {
                case ReferenceValueOptions.ByReference: return Messages.getMessage("CLASSINFO_6");
                case ReferenceValueOptions.ByValuePublicFields:
                    if (isJavaToDotNet)
                    {
                        return Messages.getMessage("CLASSINFO_7");
                    }
                    else
                    {
                        return Messages.getMessage("CLASSINFO_8");
                    }
                case ReferenceValueOptions.ByValueJavaBeans: return Messages.getMessage("CLASSINFO_9");
                case ReferenceValueOptions.ByValueMappedCollection: return Messages.getMessage("CLASSINFO_10");
                default: return "";
            }
        }

        /// <summary>
        /// Has the same case structure as convertToString, with a separate set of message keys for
        /// the pass-by wording.
        /// </summary>
        public static String convertToPassByString(ReferenceValueOptions rvo, bool isJavaToDotNet)
        {
            switch (rvo)
            {
                case ReferenceValueOptions.ByReference: return Messages.getMessage("CLASSINFO_11");
                case ReferenceValueOptions.ByValuePublicFields:
                    if (isJavaToDotNet)
                    {
                        return Messages.getMessage("CLASSINFO_12");
                    }
                    else
                    {
                        return Messages.getMessage("CLASSINFO_13");
                    }
                case ReferenceValueOptions.ByValueJavaBeans: return Messages.getMessage("CLASSINFO_14");
                case ReferenceValueOptions.ByValueMappedCollection: return Messages.getMessage("CLASSINFO_15");
                default: return "";
            }
        }

        /// <summary>
        /// Gives each option its own color. Any unlisted value falls back to Black, the same as
        /// ByReference.
        /// </summary>
        public static System.Drawing.Color color(ReferenceValueOptions rvo)
        {
            switch (rvo)
            {
                case ReferenceValueOptions.ByReference: return System.Drawing.Color.Black;
                case ReferenceValueOptions.ByValuePublicFields: return System.Drawing.Color.Blue;
                case ReferenceValueOptions.ByValueJavaBeans: return System.Drawing.Color.Red;
                case ReferenceValueOptions.ByValueMappedCollection: return System.Drawing.Color.Green;
                default: return System.Drawing.Color.Black;
            }
        }
    }


    /// <summary>
    /// Public-field copy of a class description that controls its own serialized form through
    /// ISerializable. referenceOrValue and isThreadTrue are not set by either constructor that
    /// takes values directly.
    /// </summary>
    [Serializable]
    public class InternedClassInfo : System.Runtime.Serialization.ISerializable
    {
        public string className;
        public string superclassName;
        public string[] interfaces;
        public bool isInterface;
        public bool isAbstract;
        public bool isFinal;
        public bool isThrowable;
        public bool isEnum;
        public bool isStruct;
        public bool isNested;
        public bool isGeneric;
        public string enclosingClassName;
        public string[] modifiers;
        public string[] nestedClasses;
        public BELTATRAFieldInfo[] fields;
        public BELTATRAMethodInfo[] methods;
        public BELTATRAConstructorInfo[] constructors;
        public BELTATRAPropertyInfo[] properties;
        public BELTATRAEventInfo[] events;
        // attributes
        public ReferenceValueOptions referenceOrValue;
        public bool isThreadTrue;

        /// <summary>
        /// Leaves every field at its default: null for strings and arrays, false for flags.
        /// </summary>
        public InternedClassInfo()
        {
            // noop
        }

        /// <summary>
        /// Stores the given references as they are. enclosingClassName is kept only when isNested
        /// is true and stays null otherwise.
        /// </summary>
        public InternedClassInfo(string className, string superclassName, string[] interfaces, bool isInterface, bool isAbstract, bool isFinal, bool isThrowable, bool isNested, string enclosingClassName, bool isEnum, bool isStruct, bool isGeneric, string[] modifiers, string[] nestedClasses, BELTATRAFieldInfo[] fields, BELTATRAMethodInfo[] methods, BELTATRAConstructorInfo[] constructors, BELTATRAPropertyInfo[] properties, BELTATRAEventInfo[] events)
        {
            this.className = className;
            this.superclassName = superclassName;
            this.interfaces = interfaces;
            this.isInterface = isInterface;
            this.isAbstract = isAbstract;
            this.isFinal = isFinal;
            this.isEnum = isEnum;
            this.isStruct = isStruct;
            this.isGeneric = isGeneric;
            this.isThrowable = isThrowable;
            this.isNested = isNested;
            if (isNested)
            {
                this.enclosingClassName = enclosingClassName;
            }
            this.modifiers = modifiers;
            this.nestedClasses = nestedClasses;
            this.fields = fields;
            this.methods = methods;
            this.constructors = constructors;
            this.properties = properties;
            this.events = events;
        }

        /// <summary>
        /// Writes each public field under a key equal to its name. The deserializing constructor
        /// reads these same keys, so renaming a key here needs the matching change there.
        /// </summary>
        public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            info.AddValue("className", className, typeof(string));
            info.AddValue("superclassName", superclassName, typeof(string));
            info.AddValue("interfaces", interfaces, typeof(string[]));
            info.AddValue("isInterface", isInterface);
            info.AddValue("isAbstract", isAbstract);
            info.AddValue("isFinal", isFinal);
            info.AddValue("isThrowable", isThrowable);
            info.AddValue("isEnum", isEnum);
            info.AddValue("isStruct", isStruct);
            info.AddValue("isNested", isNested);
            info.AddValue("enclosingClassName", enclosingClassName, typeof(string));
            info.AddValue("modifiers", modifiers, typeof(string[]));
            info.AddValue("nestedClasses", nestedClasses, typeof(string[]));
            info.AddValue("fields", fields, typeof(BELTATRAFieldInfo[]));
            info.AddValue("methods", methods, typeof(BELTATRAMethodInfo[]));
            info.AddValue("constructors", constructors, typeof(BELTATRAConstructorInfo[]));
            info.AddValue("properties", properties, typeof(BELTATRAPropertyInfo[]));
            info.AddValue("events", events, typeof(BELTATRAEventInfo[]));
            info.AddValue("referenceOrValue", referenceOrValue, typeof(ReferenceValueOptions));
            info.AddValue("isThreadTrue", isThreadTrue);
            info.AddValue("isGeneric", isGeneric);
        }

        /// <summary>
        /// Reads the keys written by GetObjectData. The seven keys from className to isThrowable
        /// are required, and so are modifiers, fields, methods and constructors. Each other key is
        /// read inside a try. When SerializationInfo throws SerializationException for a missing
        /// key, the field gets a default instead.
        /// </summary>
        protected InternedClassInfo(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            className = info.GetString("className");
            superclassName = info.GetString("superclassName");
            interfaces = (string[])info.GetValue("interfaces", typeof(string[]));
            isInterface = info.GetBoolean("isInterface");
            isAbstract = info.GetBoolean("isAbstract");
            isFinal = info.GetBoolean("isFinal");
            isThrowable = info.GetBoolean("isThrowable");
            // These three reads share one try, so if any is missing all three fall back. A stored
            // isNested of true then becomes false, and enclosingClassName becomes an empty string
            // rather than null.
            try
            {
                isNested = info.GetBoolean("isNested");
                enclosingClassName = info.GetString("enclosingClassName");
                nestedClasses = (string[])info.GetValue("nestedClasses", typeof(string[]));
            }
            catch (System.Runtime.Serialization.SerializationException )
            {
                isNested = false;
                enclosingClassName = "";
                nestedClasses = new String[] { };
            }
            modifiers = (string[])info.GetValue("modifiers", typeof(string[]));
            fields = (BELTATRAFieldInfo[])info.GetValue("fields", typeof(BELTATRAFieldInfo[]));
            methods = (BELTATRAMethodInfo[])info.GetValue("methods", typeof(BELTATRAMethodInfo[]));
            constructors = (BELTATRAConstructorInfo[])info.GetValue("constructors", typeof(BELTATRAConstructorInfo[]));
            // the following are for compatibility with previous versions
            // that don't support properties and events
            try
            {
                properties = (BELTATRAPropertyInfo[])info.GetValue("properties", typeof(BELTATRAPropertyInfo[]));
            }
            catch (System.Runtime.Serialization.SerializationException)
            {
                properties = new BELTATRAPropertyInfo[] { };
            }
            try
            {
                events = (BELTATRAEventInfo[])info.GetValue("events", typeof(BELTATRAEventInfo[]));
            }
            catch (System.Runtime.Serialization.SerializationException)
            {
                events = new BELTATRAEventInfo[] { };
            }
            // the following are for compatibility with previous versions
            // that don't support enums or structs
            try
            {
                isEnum = info.GetBoolean("isEnum");
            }
            catch (System.Runtime.Serialization.SerializationException)
            {
                isEnum = false;
            }
            try
            {
                isStruct = info.GetBoolean("isStruct");
            }
            catch (System.Runtime.Serialization.SerializationException)
            {
                isStruct = false;
            }
            try
            {
                referenceOrValue = (ReferenceValueOptions)info.GetValue("referenceOrValue", typeof(ReferenceValueOptions));
            }
            catch (System.Runtime.Serialization.SerializationException)
            {
                referenceOrValue = ReferenceValueOptions.ByReference;
            }
            // the following are for compatibility with previous
            // versions that don't support thread affinity
            try
            {
                isThreadTrue = info.GetBoolean("isThreadTrue");
            }
            catch (System.Runtime.Serialization.SerializationException)
            {
                isThreadTrue = false;
            }
            // the following are for compatibility with previous
            // versions that don't support generics
            try
            {
                isGeneric = info.GetBoolean("isGeneric");
            }
            catch (System.Runtime.Serialization.SerializationException)
            {
                isGeneric = false;
            }
        }
    }
}
