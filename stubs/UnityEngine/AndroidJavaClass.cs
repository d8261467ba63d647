// Stand-in for the Unity engine: AndroidJavaClass, a handle on a Java class. There is no device or
// Java runtime: static fields the code sets are kept (per class name) and read back, calls do nothing
// and answer the default value.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AndroidJavaClass : IDisposable
	{
		private static readonly Dictionary<string, object> s_Statics = new Dictionary<string, object>();
		private readonly string m_ClassName;

		public AndroidJavaClass(string className)
		{
			m_ClassName = className;
		}

		public void CallStatic(string methodName, params object[] args)
		{
		}

		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
		{
			return default(ReturnType);
		}

		public void SetStatic<FieldType>(string fieldName, FieldType val)
		{
			lock (s_Statics)
				s_Statics[m_ClassName + "." + fieldName] = val;
		}

		public FieldType GetStatic<FieldType>(string fieldName)
		{
			object v;
			lock (s_Statics)
				if (s_Statics.TryGetValue(m_ClassName + "." + fieldName, out v) && v is FieldType)
					return (FieldType)v;
			return default(FieldType);
		}

		public void Dispose()
		{
		}
	}
}
