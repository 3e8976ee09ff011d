/*
 * Prints to StandardIO.Out a report of the members that were not generated. A non-empty list
 * produces a two-line localized header and then one line per item; show selects the formatter by
 * the item's runtime type, and an empty list prints nothing.
 */
using System;
using System.Collections;
using com.renrador.obrabex;

namespace com.renrador.solmeno
{
	public abstract class NotGeneratedInfo
	{
		private NotGeneratedInfo() {}

		public static void show(ArrayList notGenerated)
		{
			if (notGenerated.Count > 0) 
			{
                StandardIO.Out.WriteLine();
				StandardIO.Out.WriteLine(Messages.getMessage(Messages.NOTGENERATEDINFO_1));
				StandardIO.Out.WriteLine(Messages.getMessage(Messages.NOTGENERATEDINFO_2));
				StandardIO.Out.WriteLine();

				IEnumerator e = notGenerated.GetEnumerator();
				while (e.MoveNext()) 
				{
					object o = e.Current;

					// Items of any other type fall through every branch and are skipped without
					// output.
					if (o is BELTATRAConstructorInfo) 
					{
						addNotGenerated((BELTATRAConstructorInfo)o);
					}
					else if (o is BELTATRAMethodInfo) 
					{
						addNotGenerated((BELTATRAMethodInfo)o);
					}
					else if (o is BELTATRAFieldInfo) 
					{
						addNotGenerated((BELTATRAFieldInfo)o);
					}
					else if (o is BELTATRAPropertyInfo) 
					{
						addNotGenerated((BELTATRAPropertyInfo)o);
					} 
					else if (o is BELTATRAEventInfo) 
					{
						addNotGenerated((BELTATRAEventInfo)o);
					}
				}
			}
		}

		private static void addNotGenerated(BELTATRAConstructorInfo c)
		{
			// The code appends the parameter types, separated by ", ", and a closing parenthesis
			// to the formatted text; with paramClasses ["int", "String"] it appends "int,
			// String)", and with none only ")".
			String msg = String.Format(Messages.getMessage(Messages.NOTGENERATEDINFO_3),
				c.declaringClassName);
			for (int i = 0; i < c.paramClasses.Length; ++i) 
			{
                msg += c.paramClasses[i];
				if (i < c.paramClasses.Length - 1)
					msg += ", ";
			}
			msg += ")";
			
            StandardIO.Out.WriteLine(msg);
		}

		private static void addNotGenerated(BELTATRAFieldInfo f)
		{
			String msg = String.Format(Messages.getMessage(Messages.NOTGENERATEDINFO_4),
				f.declaringClassName, f.fieldName, f.className);
			StandardIO.Out.WriteLine(msg);
		}

		private static void addNotGenerated(BELTATRAMethodInfo m)
		{
			String msg = String.Format(Messages.getMessage(Messages.NOTGENERATEDINFO_5),
				m.declaringClassName, m.methodName);
			for (int i = 0; i < m.paramClasses.Length; ++i) 
			{
				msg += m.paramClasses[i];
				if (i < m.paramClasses.Length - 1)
					msg += ", ";
			}
			msg += ")";

			StandardIO.Out.WriteLine(msg);
		}

		private static void addNotGenerated(BELTATRAPropertyInfo p)
		{
			// The indexer parameter types are appended the same way but closed with "]", so a
			// property with no indexer parameters ends in a bare "]".
			String msg = String.Format(Messages.getMessage(Messages.NOTGENERATEDINFO_6),
				p.declaringClassName, p.propertyName, p.propertyType);
			for (int i = 0; i < p.indexerClasses.Length; ++i) 
			{
				msg += p.indexerClasses[i];
				if (i < p.indexerClasses.Length - 1)
					msg += ", ";
			}
			msg += "]";
			
            StandardIO.Out.WriteLine(msg);
		}

		private static void addNotGenerated(BELTATRAEventInfo e)
		{
			String msg = String.Format(Messages.getMessage(Messages.NOTGENERATEDINFO_7),
				e.declaringClassName, e.eventName, e.eventType);
            StandardIO.Out.WriteLine(msg);
		}
	}
}
