using System;
using System.Collections;
using System.Reflection.Emit;
using System.Threading;
using System.Collections.Generic;
using System.Configuration;
using System.Runtime.CompilerServices;

namespace com.renrador.obrabex
{
	/// <summary>
	/// Hands out IDs for .NET objects passed to the Java side and frees them later on a background
	/// thread. A released ID waits in a queue for one or two releaser ticks, so a lookup in that
	/// window can still reclaim the object.
	/// </summary>
	public class ObjectRegistry
	{
		// The releaser thread wakes up at regular intervals to release dot net objects.
		private const int RELEASE_DELAY = 2000;

		private ArrayList releaseNow = new ArrayList();		// List of releases to do now
		private ArrayList releaseSoon = new ArrayList();		// List of releases to do soon
		private ArrayList releaseLater = new ArrayList();	// List of releases to do later
		private Hashtable queuedForRelease = new Hashtable();// list of things queued for release
		private object releaserQueueLock = new Object();

		private Hashtable objMap = new Hashtable();
		private Hashtable revObjMap = new Hashtable();

		Thread releaserThread;

		/// <summary>
		/// Get the static instance of the ObjectRegistry
		/// </summary>
		public static ObjectRegistry instance
		{
			get 
			{   

				// The instance is created on first access, and the constructor starts the releaser
				// thread, so the first access also starts that thread.
				if (theRegistry == null)
				{
					theRegistry = new ObjectRegistry();
				}

				return theRegistry;
			}
		}

		private ObjectRegistry()
		{
			releaserThread = new Thread(new ThreadStart(releaserThreadProc));
			// As a background thread it does not keep the process alive at shutdown.
			releaserThread.IsBackground = true;
			releaserThread.Start();
		}

		private void releaserThreadProc()
		{
			int releaseDelay;
			// The delay is read once when the thread starts. A missing section, a missing key or
			// an unparsable value all fall back to RELEASE_DELAY (2000 ms).
			IDictionary section = (IDictionary)ConfigurationManager.GetSection("renrador/releaseDelay");
			if (section == null)
				releaseDelay = RELEASE_DELAY;
			else
			{
				string relDelayStr = (string)section["releaseDelay"];
				if (relDelayStr == null)
					releaseDelay = RELEASE_DELAY;
				else
				{
					try
					{
						releaseDelay = int.Parse(relDelayStr);
					}
					catch (Exception)
					{
						releaseDelay = RELEASE_DELAY;
					}
				}
			}

			while (true)
			{
				Thread.Sleep(releaseDelay);
				// grab the queue
				ArrayList swapTemp = releaseNow;
				// The queues are swapped so that IDs queued by remove() into releaseLater during
				// the last interval are drained now. The emptied list becomes the new
				// releaseLater. An ID therefore waits at most about two intervals, for example up
				// to roughly 4000 ms with the default delay.
				lock (objMap)
				lock (releaserQueueLock)
				{
					releaseNow = releaseLater;
					releaseLater = swapTemp;
					while (releaseNow.Count != 0)
					{
						BELTATRADotNetObjID objID = (BELTATRADotNetObjID)releaseNow[0];
						releaseNow.RemoveAt(0);
						object theObject = objMap[objID];
						// Clearing the bookkeeping entry lets the same numeric ID be queued again
						// by remove() without Hashtable.Add throwing.
						queuedForRelease.Remove(objID.dotNetObjID);
						objMap.Remove(objID);
						if (theObject != null)
						{
							// The reverse entry is dropped so that registering the same object
							// again creates a fresh ID instead of returning this released one.
							revObjMap.Remove(new EqWrapper(theObject));
							String className = theObject.GetType().FullName;
							// The released ID object keeps the type name of the object it referred
							// to, even after the map entry is gone.
							objID.actualClassName = className;
						}
					}
				}
			}
		}

		// recover an object from the release queue, based on its id
		// the releaser, like lookup, takes objMap's lock before the release queue lock, so the two
		//		cannot deadlock
		private void recoverFromReleaseQueue(BELTATRADotNetObjID objID)
		{
			lock (releaserQueueLock)
			{
				// Only IDs recorded by remove() are searched for. The object may be in any of the
				// lists depending on how far the releaser has got.
				if (queuedForRelease.ContainsKey(objID.dotNetObjID))
				{
					releaseNow.Remove(objID);
					releaseSoon.Remove(objID);
					releaseLater.Remove(objID);
					queuedForRelease.Remove(objID.dotNetObjID);
				}
			}
		}

		/// <summary>
		/// Look up the object identified by the specified object ID.
		/// </summary>
		/// <param name="objID">The object ID</param>
		///<returns> If found, the object; else, null.
		/// </returns>
		public Object lookup(BELTATRADotNetObjID objID)
		{
			lock (objMap)
			{
				// The object is read before it is recovered. If the releaser has already drained
				// this ID, the result is null.
				Object theObject = objMap[objID];		// these IDs must be unique
				// we basically "steal" objects from the release queue
				// if it happens to get released later, then it's a bug
				recoverFromReleaseQueue(objID);

				return theObject;
			}
		}

		/// <summary>
		/// Look up the object identified by the specified ID.
		/// </summary>
		/// <param name="objID">The ID</param>
		public Object lookup(long objID)
		{
			// since this is lookup by long id, we just construct a fake BELTATRADotNetObjID out of it and call the
			//	other lookup represtation
			BELTATRADotNetObjID actualobjID = new BELTATRADotNetObjID(objID, "");
			// The lookup matches only if BELTATRADotNetObjID equality and hashing ignore the empty
			// class name given here.
			return lookup(actualobjID);
		}

		/// <summary>
		/// Make an object known to the remote side. If its actual type is a primitive or a string, 
		/// and it can be unwrapped on the Java side, then return a mapped Java primitive representing 
		/// it. If it is an array, then add additional type information. Otherwise (for actual object types),
		/// it is registered with the object ID registry and an id is created for it.
		///	Since the map is a bidir map, if an object is already known to the registry, its
		/// old id is reused.
		/// </summary>
		/// <param name="theObject">the Object</param>
		/// <returns>The object or an (Object)ID for the object.
		/// Caller can explicitly coerce the result to a long to decide which.
		/// </returns>
		static WeakValueMap shadowMap = new WeakValueMap();
		/// <summary>
		/// A null input counts as unregisterable and is returned as null. Primitives and strings
		/// are returned as they are or mapped. Arrays, value types, enums and reference objects
		/// each take their own path below. Only reference objects get an ID.
		/// </summary>
		public object register(Object theObject)
		{
			// Check for types that can be unwrapped on the Java side
			// we either return our mapped version of it or register it as an array
			if (isUnregisterable(theObject))
			{	
				if (isNonJavaPrimitive(theObject))
					return ArgConverter.mapToJavaPrimitive(theObject);

				// A char array, even a one-dimensional one that is otherwise passed through, is
				// rewrapped so that its elements travel as UInt16.
				if (theObject != null && theObject.GetType().IsArray &&
					ArgConverter.getBaseElementType(theObject.GetType()) == typeof(char))
					theObject = registerArray(theObject);
				return theObject;
			}

			// A Java object's id (DotNetOverrideManager's result for a Java proxy) goes back to
			// Java as that object, not as a .NET object.
			if (theObject is BELTATRAObjID)
				return theObject;

			if (theObject.GetType().IsArray)
				return registerArray(theObject);                        // array

			if (isValueType(theObject.GetType().FullName))
				return new BELTATRADotNetValueObject(theObject);

			// is it an enum?
			if (isEnumType(theObject.GetType().FullName))
				return theObject;

			// Check if the object is already registered. If it is, return the existing ref
			lock (objMap)
			{
				// Objects are matched by reference, so two distinct objects that are equal by
				// value still get separate IDs.
				EqWrapper ew = new EqWrapper(theObject);
				if (revObjMap.Contains(ew))
					return revObjMap[ew];

				Type theType = theObject.GetType();
				String typeName;
				// Generic type definitions have no usable FullName for the Java side, so their raw
				// type string is used instead.
				if (!TypeHelper.isGenericTypeDefinition(theType))
					typeName = theObject.GetType().FullName;
				else
					typeName = TypeHelper.getRawTypeString(theType);

				// Create an entry for this object in the registry
				BELTATRADotNetObjID objID = new BELTATRADotNetObjID(typeName);
				objMap[objID] = theObject;
				revObjMap[ew] = objID;

				// Return the ObjID
				return objID;
			}
		}

		public void logArrayTypeSet(int site, Object array, Object element)
		{
			TestLogger.logMessage(String.Format("ObjectRegistry.registerArray: {0}", site));
			if (array == null)
				TestLogger.logMessage("\tnewArray = null");
			else
			{
				TestLogger.logMessage(String.Format("\tnewArray type = {0}", array.GetType().FullName));
				Type elementType = array.GetType().GetElementType();
				if (elementType == null)
					TestLogger.logMessage("\tnewArray element type = null");
				else
					TestLogger.logMessage(String.Format("\tnewArray element type = {0}", elementType.FullName));
			}
			if (element == null)
				TestLogger.logMessage("\telement = null");
			else
				TestLogger.logMessage(String.Format("\telement type = {0}", element.GetType().FullName));
		}

		private static bool isNonJavaPrimitive(Object theObject)
	    {
			return (theObject != null && ArgConverter.isNonJavaPrimitive(theObject.GetType()));
	    }

		private static bool isUnregisterable(Object theObject)
		{
			if (theObject == null)
				return true;

			Type theType = theObject.GetType();

			if (isUnregisterableType(theType))
			{
				// Multidimensional arrays of primitives or strings are not passed through. They go
				// to registerArray, which converts them to jagged arrays.
				if (theType.IsArray && ((Array)theObject).Rank > 1)
					return false;
				else
					return true;
			}

			return false;
		}

		private static bool isUnregisterableType(Type theType)
		{
			// The check recurses through nested array element types down to the base type, so
			// int[][] counts as unregisterable just as int does.
			if (theType.IsPrimitiveNotPtr() || theType == typeof(string))
			{
				return true;
			}
			else if ( theType.IsArray)
			{
				Type eleType = ArgConverter.getBaseElementType(theType);
				return isUnregisterableType(eleType);
			}
			return false;
		}

		/// <summary>
		///  Register an array
		/// </summary>
		/// <param name="theObject"></param>
		/// <returns></returns>
		public Object registerArray(object theObject)
		{
			Array theArray = (Array) theObject;
			Type elementType = theArray.GetType().GetElementType();

			// since we do not support multidim-proxies on Java side, and we can't tell whether the multim-proxies are an array
			//	of the 'object' or not, we convert multi-dim arrays to jagged arrays
			if(theArray.Rank > 1)
			{
				// For example, an int[2,3] becomes an int[][] with 2 rows of length 3. The element
				// type is then re-read so that the jagged branch below handles the rows.
				theArray = makeJagged(theArray);
				elementType = theArray.GetType().GetElementType();
			}

			if (isUnregisterableType(elementType) && elementType != typeof(char))
			{
				return new BELTATRAArrayWrapper(theArray.GetType().FullName, theArray);
			}
			else if (isEnumType(elementType.FullName))
			{
				return new BELTATRAArrayWrapper(theArray.GetType().FullName, theArray);
			}

			Array newArray = null;

			if (elementType == typeof(char))
			{
				// Each char is stored as its 16-bit code unit value, for example 'A' becomes 65.
				newArray = Array.CreateInstance(typeof(UInt16), theArray.GetLength(0));
				// go slow ...
				for (int i = 0; i < theArray.GetLength(0); i++)
				{
					char theChar = (char)theArray.GetValue(i);
					UInt16 theUInt16 = (UInt16)theChar;
					newArray.SetValue(theUInt16, i);
				}
				return new BELTATRAArrayWrapper(theArray.GetType().FullName, newArray);
			}
			else if (elementType == typeof(System.Object))
			{
				// special case: if we know the array is an array of 'object', we know that the array is not of
				//	valuetype or its objid, so we don't need any type infomraquatioanon the runtime side -- in
				//	fact, and it would be error to put that information there
				newArray = Array.CreateInstance(elementType, theArray.GetLength(0));
				for (int i = 0; i < theArray.GetLength(0); i++)
				{
					// Each element goes through register, so nested objects get IDs and nested
					// arrays are wrapped recursively.
					object newElement = register(theArray.GetValue(i));
					newArray.SetValue(newElement, i);
				}
				return new BELTATRAArrayWrapper(theArray.GetType().FullName, newArray);
			}
			else if (elementType.IsArray)  // jagged arrays
			{
				Type arrayBaseType = ArgConverter.getBaseElementType(elementType);
				// Note: isUnregisterable checks for primitives and strings,
				// as well as  multidimensional arrays whereas
				// isUnregisterableType is called on element types
				if (isUnregisterable(arrayBaseType) && arrayBaseType != typeof(char))
					return new BELTATRAArrayWrapper(theObject.GetType().FullName, theObject);
				else if (isEnumType(arrayBaseType.FullName))
					return new BELTATRAArrayWrapper(theObject.GetType().FullName, theObject);
				else if (arrayBaseType == typeof(System.Object))
				{
					// special case: if we know the array is an array of 'object', we know that the array is not of
					//	valuetype or its objid, so we don't need any type infomraquatioanon the runtime side -- in
					//	fact, and it would be error to put that information there
					newArray = Array.CreateInstance(typeof(System.Object), theArray.GetLength(0));
					for (int i = 0; i < theArray.GetLength(0); i++)
					{
						object newElement = register(theArray.GetValue(i));
						newArray.SetValue(newElement, i);
					}
					return new BELTATRAArrayWrapper(theArray.GetType().FullName, newArray);
				}
				else if (arrayBaseType == typeof(char))
				{
					string eleTypeStr = elementType.FullName;
					eleTypeStr = eleTypeStr.Replace("char", "ushort");
					elementType = ArgConverter.getType(eleTypeStr, false);
					
					newArray = Array.CreateInstance(elementType, theArray.GetLength(0));
					// SLOW
					for (int i = 0; i < theArray.GetLength(0); i++)
					{
						// This cast requires register to return a UInt16 for each inner element.
						UInt16 ele = (UInt16)register(theArray.GetValue(i));
						newArray.SetValue(ele, i);
					}
					return new BELTATRAArrayWrapper(theArray.GetType().FullName, newArray);
				}
				else
				{
					int rank = ArgConverter.getArrayRank(elementType);
					if (isValueType(arrayBaseType.FullName))
					{
						ArgConverter.newArrayType(typeof(BELTATRADotNetValueObject), rank);
					}
					else
					{
						ArgConverter.newArrayType(typeof(BELTATRADotNetObjID), rank);
					} 

					// need to register the array because it contains a proxy
					newArray = Array.CreateInstance(typeof(Object), theArray.GetLength(0));

					// SLOW
					for (int i = 0; i < theArray.GetLength(0); i++)
					{
						Object newElement = register(theArray.GetValue(i));
						newArray.SetValue(newElement, i);
					}
					return new BELTATRAArrayWrapper(theArray.GetType().FullName, newArray);
				}
			}
			else
			{
				// we may need a new type, with an extra array
				if (isValueType(elementType.FullName))
					newArray = Array.CreateInstance(typeof(BELTATRADotNetValueObject), theArray.GetLength(0));
				else
					newArray = Array.CreateInstance(typeof(BELTATRADotNetObjID), theArray.GetLength(0));

				// SLOW
				for (int i = 0; i < theArray.GetLength(0); i++)
				{
					// Elements of value types are expected to come back as
					// BELTATRADotNetValueObject and others as BELTATRADotNetObjID, to match the
					// array created above.
					Object newElement = register(theArray.GetValue(i));
					newArray.SetValue(newElement, i);
				}

				return new BELTATRAArrayWrapper(theArray.GetType().FullName, newArray);
			}
		}

		// makes a jagged array from an n-d array
		// in order to support global arrays in multi-d arrays of 'object' (which are really rectangular arrays), we need
		//	to convert our multidim arrays to jagged on the dotNet side
		private System.Array makeJagged(System.Array theArray)
		{
			// get the current dimenality of the array
			int rank = theArray.Rank;
	
			// get the element type (base because the element could be an array in the multidimentional case)
			Type arrayBaseType = ArgConverter.getBaseElementType(theArray.GetType());


			
			// 1) get rank of inner arrays
			int innerRank = rank - 1;

			// 2) get outer Length
			int outerLength = theArray.GetLength(0);

			// 3) Create the type of the jagged arrays
			Type innerArray = createElementType(arrayBaseType, innerRank);
		
			// 4) Create an outer array
			Array slices = System.Array.CreateInstance(innerArray, outerLength);

			// 5) Create all the inner arrays
			for (int i = 0; i < outerLength; i++)
			{
				Object slice = getSlice(theArray, i, innerArray);
				slices.SetValue(slice,i);
			}

			// 6) return the outer array
			return slices;
		}

		// given an array a n dimensions, index i, get the jagged slice (or object) starting at **i
		private Object getSlice(System.Array theArray, int index, Type sliceType)
		{
			// 1) Get the dimensions of the slice
			ArrayDimensions sliceDims = ArrayDimensions.getSliceDimensions(theArray, sliceType);
	
			// 2) Create and initialize the slice array (or element)
			Array slice = sliceDims.createArray();

			// 3) loop through the elements and copy
			ArrayCoordinates iter = sliceDims.start();
			// This walks every coordinate of the slice and copies the value found at the same
			// coordinate with the outer index fixed to the given index.
			while (iter.next())
			{
				ArrayCoordinates sliceIter = iter.injectIntoSlice(index);
				Object element = sliceIter.getValue(theArray);
				iter.setValue(slice, element);
			}

			return slice;
		}

		/// <summary>
		/// Rank r gives r-1 commas. For example, rank 1 gives "System.Int32[]" and rank 2 gives
		/// "System.Int32[,]". A rank of 0 would also yield "T[]".
		/// </summary>
		private Type createElementType(Type baseType, int rank)
		{
			// 1) first build the string: "baseType[(comma * rank - 1)]"
			String typeName = baseType.FullName + "[";
			for (int i = 0; i < rank - 1; i++)
				typeName += ",";
			typeName += "]";

			// 2) getType
			return ArgConverter.getType(typeName, false);
		}

		/// <summary>
		/// Queue an object for release.
		/// </summary>
		/// <param name="objID">The ID of the object to release.</param>
		///
		/// <seealso cref="ObjectRegistry.lookup(BELTATRADotNetObjID)" />
		public void remove(long objID)
		{
			BELTATRADotNetObjID actualobjID = new BELTATRADotNetObjID(objID, "");
			lock (releaserQueueLock)
			{
				// put these things where the release thread can get them without locking
				// things that we need to do now are already locked, so don't worry, they'll come
				// free shortly
				releaseLater.Add(actualobjID);
				// go slow: for book-keeping
				queuedForRelease.Add(actualobjID.dotNetObjID, null);
				Thread.Sleep(0);
			}
		}

		static Hashtable valueTypes = new Hashtable();
		/// <summary>
		/// Entries are keyed by the type FullName, which is the form register and registerArray
		/// look them up with.
		/// </summary>
		internal static void addValueType(String valTypeName)
		{
			valueTypes[valTypeName] = true;
		}

		static Hashtable enumTypes = new Hashtable();
		internal static void addEnumType(String enumTypeName)
		{
			enumTypes[enumTypeName] = true;
		}

		static internal bool isValueType(String valTypeName)
		{
			return valueTypes.Contains(valTypeName);
		}

		static internal bool isEnumType(String enumTypeName)
		{
			return enumTypes.Contains(enumTypeName);
		}

		private static ObjectRegistry theRegistry = null;

		/// <summary>
		/// private WeakValueMap class to hold registered object and a list of release queue
		/// </summary>
		private class WeakValueMap
		{
			private Hashtable fwdMap = new Hashtable();
			private ArrayList releaseQueue = new ArrayList();
			private int lastReleaseQueueSize = 0;
			private object shadowMapLock = new Object();

			public WeakValueMap()
			{
			}

			public object this[object key]
			{
				get
				{
					lock (shadowMapLock)
					{
						WeakReference weakRef = (WeakReference)fwdMap[key];
						if (weakRef == null)
							return null;
						return weakRef.Target;
					}
				}
				set
				{
					lock (shadowMapLock)
					{
						// Dead entries are swept only when a value is set, never on reads.
						cleanup();	
						WeakReference newReference = new WeakReference(value);
						fwdMap[key] = newReference;
					}
				}
			}
			
			/// <summary>
			/// The caller must hold shadowMapLock. This method does not take the lock itself.
			/// </summary>
			private object remove(object key)
			{
				WeakReference o = (WeakReference)fwdMap[key];
				fwdMap.Remove(key);
				if (o == null)
					return null;
				return o.Target;
			}

		    public int Count
		    {
		        get 
		        { 
		            return fwdMap.Count; 
		        }
		    }

			public void queueForRelease(BELTATRADotNetObjID objID)
			{
				lock (shadowMapLock)
				{
					releaseQueue.Add(objID);	
				}
			}
			
			// needs to be called in a lock
			private void cleanup()
			{
				int currentReleaseQueueSize = releaseQueue.Count;
				// The scan is skipped when the queue size is unchanged since the last sweep.
				// Queued IDs whose targets are still alive are rechecked only after the size
				// changes again.
				if (currentReleaseQueueSize == lastReleaseQueueSize)
				{
					lastReleaseQueueSize = currentReleaseQueueSize;
					return;
				}

				// The loop runs backwards so that RemoveAt does not shift entries that have not
				// yet been visited.
				for(int i = currentReleaseQueueSize-1; i >= 0; i --)
				{
					BELTATRADotNetObjID objID = (BELTATRADotNetObjID) releaseQueue[i];
					WeakReference clr = (WeakReference)fwdMap[objID];
					if (clr == null || !clr.IsAlive)
					{
						remove(objID);
						releaseQueue.RemoveAt(i);
						--currentReleaseQueueSize;
					}
				}

				lastReleaseQueueSize = currentReleaseQueueSize;
			}
		}

		/// <summary>
		/// wrapper to get equals against reference rather than value
		/// </summary>
		private class EqWrapper
		{
			private object theObject;
			
			public EqWrapper(object o)
			{
				theObject = o;
			}
			
			public override bool Equals(object obj)
			{
				if (obj == null)
					return false;
				if (!(obj is EqWrapper))
					return false;
				
				object otherObject = ((EqWrapper)obj).theObject;
				return Object.ReferenceEquals(theObject, otherObject);
			}

			public override int GetHashCode()
			{
				return RuntimeHelpers.GetHashCode(theObject);
			}
		}
	}
}
