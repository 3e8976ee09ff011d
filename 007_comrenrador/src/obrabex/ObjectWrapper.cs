using System;
using System.Collections;
using com.renrador.solmeno;

namespace com.renrador.obrabex
{
	/// <summary>
	/// The base of every Java proxy. It holds the id of the Java object and the dispatcher that
	/// reaches it, and hands value conversion on to ObjectHelper. A proxy holds one reference to
	/// its Java object, which is released when the proxy is collected or disposed.
	/// </summary>
	public class ObjectWrapper : ObjectExceptionWrapper
	{
		public long objID;

		protected internal IJNBDispatcher beltatraDispatcher;

		private bool disposed = false;

		protected internal static Hashtable objMap = ObjectHelper.objMap;

		protected internal static IJNBDispatcher statBeltatraDispatcher {
			get {
				return ObjectHelper.statBeltatraDispatcher;
			}
		}

		public ObjectWrapper()
		{
			beltatraDispatcher = statBeltatraDispatcher;
		}

		protected virtual string beltatraType {
			get {
				return NestedClassConverter.javaFullName(GetType().FullName, true);
			}
		}

		public static bool IsJSharpCompatible {
			get {
				return ObjectHelper.IsJSharpCompatible;
			}
			set {
				ObjectHelper.IsJSharpCompatible = value;
			}
		}

		protected internal static Object[] convertParamsToJava(params Object[] origParams)
		{
			return ObjectHelper.convertParamsToJava(origParams);
		}

		protected internal static Object convertObjFromJava(ObjectWrapper currentObject, Type expectedType, Object inputObj)
		{
			return ObjectHelper.convertObjFromJava(currentObject, expectedType, inputObj);
		}

		protected internal static Object convertObjToJava(Type expectedType, Object inputObj)
		{
			return ObjectHelper.convertObjToJava(expectedType, inputObj);
		}

		protected internal static bool isByValue(Type theType)
		{
			return ObjectHelper.isByValue(theType);
		}

		protected internal void checkDisposed()
		{
			if (disposed)
				throw new ObjectDisposedException(GetType().FullName, Messages.getMessage("OBJECT_3"));
		}

		/// <summary>
		/// Releases the Java object of every live proxy; a disposed proxy refuses further calls.
		/// </summary>
		public static void disposeAll()
		{
			ArrayList proxies = new ArrayList();
			lock (objMap.SyncRoot)
			{
				foreach (DictionaryEntry entry in objMap)
				{
					ObjectWrapper theProxy = ((WeakReference) entry.Value).Target as ObjectWrapper;
					if (theProxy != null)
						proxies.Add(theProxy);
				}
			}
			foreach (ObjectWrapper theProxy in proxies)
			{
				theProxy.release();
				GC.SuppressFinalize(theProxy);
			}
		}

		private void release()
		{
			// A wrapper of a .NET string, array or enum has no Java object of its own.
			if (disposed || beltatraDispatcher == null || this is JavaWrapper)
				return;
			disposed = true;
			WeakReference entry = (WeakReference) objMap[objID];
			if (entry != null && (entry.Target == null || entry.Target == this))
				objMap.Remove(objID);
			try
			{
				beltatraDispatcher.release(objID);
			}
			catch (Exception)
			{
				// The Java side may be gone already; its objects went with it.
			}
		}

		~ObjectWrapper()
		{
			release();
		}
	}
}
