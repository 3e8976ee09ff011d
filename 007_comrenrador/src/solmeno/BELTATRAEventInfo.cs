/*
 * Captures reflection data about an event as serializable strings and flags: declaring class name,
 * event name, handler type name, whether add and remove accessors exist, and a modifiers list
 * merged from both accessors. isPublic and isProtected just scan that list. GetObjectData and the
 * protected constructor use matching entry names, and the reader falls back to 0 when
 * numClassGenericParams is missing.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.Serialization;
using com.renrador.obrabex;

namespace com.renrador.solmeno
{
	[Serializable]
    public class BELTATRAEventInfo : ISerializable
    {
		public String declaringClassName;
		public string eventName;
		public String eventType;
		public Boolean hasAddMethod;
		public Boolean hasRemoveMethod;
		public Boolean isMulticast;
		public String[] modifiers;
		public int numClassGenericParams;

		//---------------------------------------
		// Properties
		//---------------------------------------

		public bool isPublic
		{
			// True when modifiers holds the exact string "public", which the constructor adds when
			// either accessor is public.
			get
			{
				foreach(String modifier in modifiers)
				{
					if ("public".Equals(modifier))
					{
						return true;
					}
				}
				return false;
			}
		}

		public bool isProtected
		{
			get
			{
				foreach(String modifier in modifiers)
				{
					if ("protected".Equals(modifier))
					{
						return true;
					}
				}
				return false;
			}
		}

		//---------------------------------------
		// Constructor
		//---------------------------------------

        public BELTATRAEventInfo(EventInfo ei)
        {
			Type declaringClasst = ei.DeclaringType;
			declaringClassName = declaringClasst.FullName;
            eventName = ei.Name;
			// Generic type definitions use TypeHelper.getRawTypeString's form; the backtick is
			// then replaced, so a name containing Action`1 becomes Action__1.
			if (TypeHelper.isGenericTypeDefinition(ei.EventHandlerType))
			{
				eventType = TypeHelper.getRawTypeString(ei.EventHandlerType);
			}
			else
			{
				eventType = ei.EventHandlerType.FullName;
			}
			eventType = eventType.Replace("`", "__");

			isMulticast = ei.IsMulticast;
			
			ArrayList modifs = new ArrayList();
			
			// GetAddMethod(true) also returns non-public accessors, so protected and private add
			// methods are inspected too.
			MethodInfo oMethInfo = ei.GetAddMethod(true);
			if (oMethInfo != null)
			{
				hasAddMethod = true;

				// Only public and protected access are recorded; a private or internal accessor
				// adds no access modifier.
				if (oMethInfo.IsPublic)
				{
					modifs.Add("public");
				}
				else if (oMethInfo.IsFamily || oMethInfo.IsFamilyOrAssembly)
				{
					modifs.Add("protected");
				}

				if (oMethInfo.IsAbstract)
				{
					modifs.Add("abstract");
				}
				if (oMethInfo.IsStatic)
				{
					modifs.Add("static");
				}
			}
			else
			{
				hasAddMethod = false;
			}
            
			MethodInfo oRemoveMethInfo = ei.GetRemoveMethod(true);
			if(oRemoveMethInfo != null)
			{
				hasRemoveMethod = true;

				// The remove accessor's modifiers go into the same list; the Contains checks stop
				// public, abstract and static from appearing twice when both accessors agree.
				if (oRemoveMethInfo.IsPublic && !modifs.Contains("public"))
				{
					modifs.Add("public");
				}
				else if (oRemoveMethInfo.IsFamily || oRemoveMethInfo.IsFamilyOrAssembly)
				{
					modifs.Add("protected");
				}

				//remove method should not be abstract/static by itself without the add being the same way.  The concepts are just not orthogonal
				if (oRemoveMethInfo.IsAbstract && !modifs.Contains("abstract"))
				{
					modifs.Add("abstract");
				}

				if (oRemoveMethInfo.IsStatic && !modifs.Contains("static"))
				{
					modifs.Add("static");
				}
			}
			else
			{
				hasRemoveMethod = false;
			}
 
			modifiers = (String[])modifs.ToArray(typeof(String));
			
			// Static events on a generic declaring class record its generic argument count;
			// otherwise numClassGenericParams keeps its default of 0.
			if (oMethInfo.IsStatic || oRemoveMethInfo.IsStatic)
			{
				if (declaringClasst.IsGenericType)
				{
					numClassGenericParams = declaringClasst.GetGenericArguments().Length;
				}
			}
		}

		/// <summary>
		/// These entry names must match the ones read by the protected constructor.
		/// </summary>
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("eventName", eventName, typeof(String));
			info.AddValue("eventType", eventType, typeof(String));
			info.AddValue("modifiers", modifiers, typeof(String[]));
			info.AddValue("hasAddMethod", hasAddMethod, typeof(bool));
			info.AddValue("hasRemoveMethod", hasRemoveMethod, typeof(bool));
			info.AddValue("declaringClassName", declaringClassName, typeof(String));
			info.AddValue("numClassGenericParams", numClassGenericParams, typeof(Int32));
		}

		protected BELTATRAEventInfo(SerializationInfo info, StreamingContext context)
		{
			eventName = info.GetString("eventName");
			eventType = info.GetString("eventType");
			modifiers = (String[])info.GetValue("modifiers", typeof(String[]));
			
			hasAddMethod = info.GetBoolean("hasAddMethod");
			hasRemoveMethod = info.GetBoolean("hasRemoveMethod");
			declaringClassName = info.GetString("declaringClassName");

			// Data written without numClassGenericParams makes GetInt32 throw
			// SerializationException, so the count falls back to 0.
			try
			{
				numClassGenericParams = info.GetInt32("numClassGenericParams");
			}
			catch (SerializationException)
			{
				numClassGenericParams = 0;
			}
		}
    }
}
