using System;
using System.Reflection;


namespace com.renrador.obrabex
{

	/**@file
	   Contains class com::renrador::obrabex::ThreadTrueCallObject
	*/

	/**@class ThreadTrueCallObject
		 @brief This class is a container for object information for a callback
		 for a "Thread True" call.
	   
	   Last modified: 
	   $Id$
	
	*/ 
  
	internal class ThreadTrueCallObject {
    /// <summary>
    /// Data for one Thread True callback; action selects which members are used.
    /// </summary>
    public MemberInfo theMember;
    public String memberName;
    public Type theType;
    public ThreadTrueConstants action;
    public Object target;
    public Object[] args;
    public bool boolValue;
    /// <summary>
    /// Java bytes are signed, hence sbyte.
    /// </summary>
    public sbyte byteValue;
    public char charValue;
    public int intValue;
    public short shortValue;
    public long longValue;
    public float floatValue;
    public double doubleValue;
    public Object objValue;
    /// <summary>
    /// An exception from a reflective invoke is kept here, apart from other exceptions.
    /// </summary>
    public TargetInvocationException taException;
    public Exception exception;
  }
}
