using System;
using System.Collections;

using com.renrador.solmeno;
using com.renrador.obrabex;

namespace com.renrador.solmeno
{
  /**@class ReferenceValueData
   * @brief A record of the current contents of an xml document which
   * catalogs classes marked by-value.
   *
   * The invoking code can check to see if the content has been modified.
   *
   */
  public abstract class ReferenceValueData
  {
    /*! This appDomain can be used to load type assemblies found in the 
        referenceValue file */
    protected AppDomain dotNetAssembliesAppDomain = null;

    /// <summary>
    /// Keyed by the Java full name of a class; values are InternedClassInfo records.
    /// </summary>
    protected Hashtable referenceValueInfo = new Hashtable();
    protected ReferenceValueData() {}

    protected bool isChanged;

    public bool IsChanged
    {
      get
      {
        return isChanged;
      }
    }

    /**
     * Given a class determine if it should be by-reference or by-value.
     *
     * @param className name of class in question.
     * @return true if by reference, otherwise false.
     */
    public ReferenceValueOptions refOrValue(String className)
    {
      // A class with no entry defaults to ByReference.
      InternedClassInfo cl = (InternedClassInfo)referenceValueInfo[NestedClassConverter.javaFullName(className)];
      if (cl == null) 
        return ReferenceValueOptions.ByReference;
      else
        return cl.referenceOrValue;
    }


    /**We do a bit of validation on the RVO list. If a given class has a parent (e.g. in Java
     * this includes the case of implementing interfaces)
     * with a non-default RVO (i.e. byValue), then the RVOs of the parent class and all interfaces
     * should be the same (i.e. same flavor, and if one is byValue then all are byValue).
     *
     * @param className The name of the class being examined.
     * @exception ArgumentException unknown name class exception.
     */
    public void validate (String className) 
    {
      /* Cases:
       * 1. Parent has byReferenceValue == def, then no change
       * 2. (a) parent has different byReferenceValue != def, child has byReferenceValue==def
       *    (b) Change child to parent's byReferenceValue
       * 3. (a) parent has different byReferenceValue != def, child has byReferenceValue != def
       *    (b) But different, report the child/parent conflit and change child to parent's 
       *        byReferenceValue
       * 4. (a) parent has same byReferenceValue, then no change
       */

      Type cl = ProxyClass.getType(className);

      // Nested names are normalised to the Java form before lookup, as they are in refOrValue.
      InternedClassInfo value = (InternedClassInfo)referenceValueInfo[NestedClassConverter.javaFullName(className)];
      /* In default case (i.e. nothing in referenceValue.xml) there will not
       * be an InternedClassInformation object for this class, so we just return.
       */
      if (value == null)
        return;

      // We process the BaseType chain ...
      for (Type baseCl = cl.BaseType; 
           baseCl != null && baseCl != typeof(com.renrador.obrabex.ObjectWrapper);
           baseCl = baseCl.BaseType)
      {
        // The base type is looked up by its .NET full name, converted to the Java form.
        String bcName = baseCl.FullName;
        InternedClassInfo ric = 
            (InternedClassInfo)referenceValueInfo[NestedClassConverter.javaFullName(bcName)];
        /* There will be a valid ric if bcName in the referenceValue.xml file.
         */
        if (ric == null)
          continue;
        ReferenceValueOptions ric_rvo = ric.referenceOrValue;
        // Only a non-default parent setting can change the child.
        if (ric_rvo != ReferenceValueOptions.ByReference) {
          if (value.referenceOrValue == ReferenceValueOptions.ByReference) {
            reportConvert(className, value.referenceOrValue, bcName, ric_rvo, false);
            // Once the child takes the parent's setting it cannot differ from it, so the walk
            // stops here.
            value.referenceOrValue = ric_rvo;
            /* In this case, we can break out of the loop, since cl cannot
             * differ from its parent.
             */
            break;
          }
          if (value.referenceOrValue != ric_rvo) {
            /* We arbitrarily cleave with the baseClass choice, since that's
             * more efficient.
             */
            reportFlavorMismatch(className, value.referenceOrValue, bcName, ric_rvo, false);
            // On a conflict the parent's setting wins and the walk goes on, so the base nearest
            // ObjectWrapper that is not ByReference decides.
            value.referenceOrValue = ric_rvo;
          }
        }
      }
      // Interfaces cannot be public-fields or mapped-collection by-value; either one is changed to
      // JavaBeans.
      if (cl.IsInterface) {
        if ((value.referenceOrValue == ReferenceValueOptions.ByValuePublicFields)
            || (value.referenceOrValue == ReferenceValueOptions.ByValueMappedCollection)) {
          reportInterfaceWrongFlavor(className, false);
          value.referenceOrValue = ReferenceValueOptions.ByValueJavaBeans;
        }
      }

      /* We process the interface chain as well ... this should happen in every
       * case that has not required a valuePublicOrValue change so far. In
       * that case, the ric corresponding to "Object" will have an RVO of byReference (false).
       * However, if there is, say, a JavaBeans ric for the Object class, then
       * interfaces with the default setting can be turned into JavaBeans.
       */
      Type baseClass = cl;
      InternedClassInfo baseValue = value;
      // Walks this class and each base, checking the interfaces listed for each one.
      while (baseClass != null && baseClass != typeof(obrabex.ObjectWrapper)) {
        String[] ifaceNames = baseValue != null ? baseValue.interfaces : new String[0];
        if (ifaceNames.Length > 0) {
          foreach(String iName in ifaceNames) {
            InternedClassInfo iric = 
                (InternedClassInfo)referenceValueInfo[NestedClassConverter.javaFullName(iName)];
            if (iric != null) {
              ReferenceValueOptions iric_rvo = iric.referenceOrValue;
              if (iric_rvo != ReferenceValueOptions.ByReference) {
                // A ByReference class takes the first non-default interface setting it meets;
                // after that only a public-fields conflict can change it again.
                if (value.referenceOrValue == ReferenceValueOptions.ByReference) {
                  reportInterfaceConvert(className, value.referenceOrValue, iName, iric_rvo, false);
                  value.referenceOrValue = iric_rvo;
                }
                else if (value.referenceOrValue == ReferenceValueOptions.ByValuePublicFields) {
                  /* report a conflict between byValuePublicFields on the child and a default
                   * RVO in the ancestor interface.
                   */
                  reportInterfaceFlavorMismatch(className, value.referenceOrValue, iName, 
                                                iric_rvo, false);
                  value.referenceOrValue = iric_rvo;
                }
              }
            }
          }
        }
        // The loop ends when BaseType is null or reaches ObjectWrapper.
        baseClass = baseClass.BaseType;
        if (baseClass != null)
          baseValue = (InternedClassInfo)referenceValueInfo[NestedClassConverter.javaFullName(baseClass.FullName)];
      }

      // The enclosing class is applied last, so it overrides what the base and interface steps
      // chose.
      if (value.isNested) {
        String encl = value.enclosingClassName;
        InternedClassInfo rev = (InternedClassInfo)referenceValueInfo[NestedClassConverter.javaFullName(encl)];
        if (rev == null)
          return;
        ReferenceValueOptions rev_rvo = rev.referenceOrValue;
        if (rev_rvo != ReferenceValueOptions.ByReference) {
          // A mapped-collection encloser is excluded here; a nested class under it gets public
          // fields from the branch below.
          if (value.referenceOrValue == ReferenceValueOptions.ByReference
              && rev_rvo != ReferenceValueOptions.ByValueMappedCollection) {
            reportNestedConvert(className, value.referenceOrValue, encl, rev_rvo, false);
            value.referenceOrValue = rev_rvo;
            return;
          }
          if (value.referenceOrValue != rev_rvo) {	  
            /* a class nested in a byValueMappedCollection class gets byValuePublicFields */
            if (rev_rvo == ReferenceValueOptions.ByValueMappedCollection) {
              value.referenceOrValue = ReferenceValueOptions.ByValuePublicFields;
              return;
            } else {
              reportNestedFlavorMismatch(className, value.referenceOrValue, encl, rev_rvo, false);
              value.referenceOrValue = rev_rvo;
            }
          }
        }
      }

    }



    /**
     * A method to validate assemblies. This method follows for the most part
     * the validate(String) method above but compares Java classes and .NET
     * assembly type names.
     *
     * See the validate(String) method for an explanation of the overall algorithm.
     * The differences are that we must deal with the fact that a .NET assemby can be
     * found in any of various directories, not all on the classpath. Similarly,
     * we must deal with the fact that a particular assembly could be looked up
     * in a fully qualified way, i.e. "file://c:/a/b.dll" or in a simple way "b.dll",
     * so we need to be able to resolve them to the same assemby. Finally, we
     * need to be able to dynamically navigate the typeinfo chain of a .NET
     * class.
     */
    public void dotNetValidate(String className)
    {
      // Unlike validate, the name is used as the key without Java-name conversion.
      InternedClassInfo value = (InternedClassInfo)referenceValueInfo[className];

      if (value == null)
        return;

      /* We process the "superclass" chain ...
       */
      String baseClass = value.superclassName; 
      while (baseClass != null) {
        InternedClassInfo ric = (InternedClassInfo)referenceValueInfo[baseClass];
        // A superclass with no entry is interned on demand; if that fails, the System.Object entry
        // is used.
        if (ric == null) {  // Not in the list
          try { 
            IClassInfo ci = ClassInfoFactory.createClassInfo(CIOrigination.dotNet, baseClass,dotNetAssembliesAppDomain);
            ric = ci.intern();
          } catch (Exception ) {
            // If System.Object also has no entry, ric is null and the next line throws.
            ric = (InternedClassInfo)referenceValueInfo["System.Object"];
          }
        }
        ReferenceValueOptions ric_rvo = ric.referenceOrValue;
        if (ric_rvo != ReferenceValueOptions.ByReference) {
          if (value.referenceOrValue == ReferenceValueOptions.ByReference) {
            reportConvert(className, value.referenceOrValue, baseClass, ric_rvo, true);
            value.referenceOrValue = ric_rvo;
            /* In this case, we can break out of the loop, since cl cannot
             * differ from its parent.
             */
            break;
          }
          if (value.referenceOrValue != ric_rvo) {
            /* We arbitrarily cleave with the baseClass choice, since that's
             * more efficient.
             */
            reportFlavorMismatch(className, value.referenceOrValue, baseClass, ric_rvo, true);
            value.referenceOrValue = ric_rvo;
          }
        }
        // Advancing by ric.superclassName ends the walk at the first entry whose superclass is
        // null.
        baseClass = ric.superclassName;
      }
      // Unlike the Java path, only the mapped-collection flavor is changed for interfaces here.
      if (value.isInterface) {
        if (value.referenceOrValue == ReferenceValueOptions.ByValueMappedCollection) {
          reportInterfaceWrongFlavor(className, true);
          value.referenceOrValue = ReferenceValueOptions.ByValueJavaBeans;
        }
      }
      /* We process the "interfaces" chain as well ...
       */
      InternedClassInfo baseValue = value;
      while (baseValue != null) {
        String[] interfaceNames = baseValue.interfaces;
        if (interfaceNames.Length > 0) {
          foreach(String iName in interfaceNames) {
            InternedClassInfo iric = (InternedClassInfo)referenceValueInfo[iName];
            if (iric != null) {
              ReferenceValueOptions iric_rvo = iric.referenceOrValue;
              if (iric_rvo != ReferenceValueOptions.ByReference) {
                // Only a ByReference class is changed; unlike validate, there is no public-fields
                // mismatch case.
                if (value.referenceOrValue == ReferenceValueOptions.ByReference) {
                  reportInterfaceConvert(className, value.referenceOrValue, iName, iric_rvo, true);
                  value.referenceOrValue = iric_rvo;
                }
              }
            }
          }
        }
        // Superclass records are resolved the same way as in the first walk, so the chain ends
        // only at a null superclassName.
        if (baseValue.superclassName != null) {
          String superclassName = baseValue.superclassName;
          baseValue = (InternedClassInfo)referenceValueInfo[superclassName];
          if (baseValue == null) {
            try { 
              IClassInfo ci = ClassInfoFactory.createClassInfo(CIOrigination.dotNet, superclassName, dotNetAssembliesAppDomain);
              baseValue = ci.intern();
            } catch (Exception ) {
              baseValue = (InternedClassInfo)referenceValueInfo["System.Object"];
            }
          }
        }
        else
          baseValue = null;
      }
      if (value.isNested) {
        String enclosingClassName = value.enclosingClassName;
        InternedClassInfo rev = (InternedClassInfo)referenceValueInfo[enclosingClassName];
        if (rev != null) {
          ReferenceValueOptions rev_rvo = rev.referenceOrValue;
          if (rev_rvo != ReferenceValueOptions.ByReference) {
            if (value.referenceOrValue == ReferenceValueOptions.ByReference
                && rev_rvo != ReferenceValueOptions.ByValueMappedCollection) {
              reportNestedConvert(className, value.referenceOrValue, enclosingClassName, rev_rvo, true);
              value.referenceOrValue = rev_rvo;
              return;
            }
            if (value.referenceOrValue != rev_rvo) {
              /* a class nested in a byValueMappedCollection class gets byValuePublicFields */
              if (rev_rvo == ReferenceValueOptions.ByValueMappedCollection) {
                value.referenceOrValue = ReferenceValueOptions.ByValuePublicFields;
                return;
              }
              else {
                reportNestedFlavorMismatch(className, value.referenceOrValue, enclosingClassName, rev_rvo, true);
                value.referenceOrValue = rev_rvo;
              }
            }
          }
        }
      }
    }

    private void reportConvert(String className, ReferenceValueOptions rvo, String superClassName,
                               ReferenceValueOptions superRvo, bool isJavaToDotNet)

    {
      // Uses the same message as reportFlavorMismatch; arguments 0 and 4 are both the class name.
      string templ = Messages.getMessage("REFERENCEVALUEDATA_1");
      string str = String.Format(templ, className, RVOHelper.convertToPassByString(rvo, isJavaToDotNet), 
                                superClassName, RVOHelper.convertToPassByString(superRvo, isJavaToDotNet),
                                className, RVOHelper.convertToPassByString(superRvo, isJavaToDotNet));
      report(str);
    }

    private void reportInterfaceConvert(String className, ReferenceValueOptions rvo, String interfaceName,
                                        ReferenceValueOptions iRvo, bool isJavaToDotNet)

    {
      string templ = Messages.getMessage("REFERENCEVALUEDATA_2");
      string str = String.Format(templ, className, RVOHelper.convertToPassByString(rvo, isJavaToDotNet), 
                                interfaceName, RVOHelper.convertToPassByString(iRvo, isJavaToDotNet),
                                className, RVOHelper.convertToPassByString(iRvo, isJavaToDotNet));
      report(str);
    }

    private void reportNestedConvert(String className, ReferenceValueOptions rvo, String enclosingName,
                                     ReferenceValueOptions eRvo, bool isJavaToDotNet)
    {
      string templ = Messages.getMessage("REFERENCEVALUEDATA_3");
      string str = String.Format(templ, className, RVOHelper.convertToPassByString(rvo, isJavaToDotNet), 
                                enclosingName, RVOHelper.convertToPassByString(eRvo, isJavaToDotNet),
                                className, RVOHelper.convertToPassByString(eRvo, isJavaToDotNet));
      report(str);
    }

    private void reportFlavorMismatch(String className, ReferenceValueOptions rvo, String superClassName,
                                      ReferenceValueOptions superRvo, bool isJavaToDotNet)

    {
      string templ = Messages.getMessage("REFERENCEVALUEDATA_1");
      string str = String.Format(templ, className, RVOHelper.convertToPassByString(rvo, isJavaToDotNet), 
                                superClassName, RVOHelper.convertToPassByString(superRvo, isJavaToDotNet),
                                className, RVOHelper.convertToPassByString(superRvo, isJavaToDotNet));
      report(str);
    }

    private void reportInterfaceFlavorMismatch(String className, ReferenceValueOptions rvo, String interfaceName,
                                               ReferenceValueOptions iRvo, bool isJavaToDotNet)

    {
      string templ = Messages.getMessage("REFERENCEVALUEDATA_2");
      string str = String.Format(templ, className, RVOHelper.convertToPassByString(rvo, isJavaToDotNet), 
                                interfaceName, RVOHelper.convertToPassByString(iRvo, isJavaToDotNet),
                                className, RVOHelper.convertToPassByString(iRvo, isJavaToDotNet));
      report(str);
    }

    private void reportNestedFlavorMismatch(String className, ReferenceValueOptions rvo, String enclosingName,
                                            ReferenceValueOptions eRvo, bool isJavaToDotNet)
    {
      string templ = Messages.getMessage("REFERENCEVALUEDATA_3");
      string str = String.Format(templ, className, RVOHelper.convertToPassByString(rvo, isJavaToDotNet), 
                                enclosingName, RVOHelper.convertToPassByString(eRvo, isJavaToDotNet),
                                className, RVOHelper.convertToPassByString(eRvo, isJavaToDotNet));
      report(str);
    }

    private void reportInterfaceWrongFlavor(String className, bool isJavaToDotNet) 
    {
      // Argument 1 is always public fields even when the replaced flavor was a mapped collection.
      string str = String.Format(Messages.getMessage("REFERENCEVALUEDATA_4"),
                                 className, RVOHelper.convertToPassByString(ReferenceValueOptions.ByValuePublicFields, isJavaToDotNet),
                                 RVOHelper.convertToPassByString(ReferenceValueOptions.ByValueJavaBeans, isJavaToDotNet));
      report(str);
    }



    /*****
     We do not currently report anything
     */
    protected virtual void report(String reportString)
    {
    }
  }
}
