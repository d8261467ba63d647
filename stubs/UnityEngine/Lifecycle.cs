// Stand-in for the Unity engine: finds a script's message methods (Awake, Update, ...) by name
// whatever their access, as Unity does, and caches them per type.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal sealed class Lifecycle
	{
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<Type, Lifecycle> s_ByType = new Dictionary<Type, Lifecycle>();
		static readonly Dictionary<string, MethodInfo> s_Messages = new Dictionary<string, MethodInfo>();

		public MethodInfo Awake, OnEnable, Start, Update, LateUpdate, FixedUpdate, OnDisable, OnDestroy;
		public MethodInfo OnApplicationQuit, OnApplicationPause, OnApplicationFocus, OnLevelWasLoaded;

		public static Lifecycle Get(MonoBehaviour mb)
		{
			if (mb.m_Life == null)
				mb.m_Life = Get(mb.GetType());
			return mb.m_Life;
		}

		static Lifecycle Get(Type type)
		{
			lock (s_ByType)
			{
				Lifecycle l;
				if (!s_ByType.TryGetValue(type, out l))
				{
					l = new Lifecycle();
					l.Awake = Find(type, "Awake", 0);
					l.OnEnable = Find(type, "OnEnable", 0);
					l.Start = Find(type, "Start", 0);
					l.Update = Find(type, "Update", 0);
					l.LateUpdate = Find(type, "LateUpdate", 0);
					l.FixedUpdate = Find(type, "FixedUpdate", 0);
					l.OnDisable = Find(type, "OnDisable", 0);
					l.OnDestroy = Find(type, "OnDestroy", 0);
					l.OnApplicationQuit = Find(type, "OnApplicationQuit", 0);
					l.OnApplicationPause = Find(type, "OnApplicationPause", 1);
					l.OnApplicationFocus = Find(type, "OnApplicationFocus", 1);
					l.OnLevelWasLoaded = Find(type, "OnLevelWasLoaded", 1);
					s_ByType[type] = l;
				}
				return l;
			}
		}

		// The most derived method of that name and parameter count, stopping at the engine's classes.
		static MethodInfo Find(Type type, string name, int parameters)
		{
			for (Type t = type; t != null && t.Assembly != typeof(MonoBehaviour).Assembly; t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(Flags))
				{
					if (m.Name == name && m.GetParameters().Length == parameters && !m.IsGenericMethodDefinition)
						return m;
				}
			}
			return null;
		}

		// A method for SendMessage / StartCoroutine(string) / Invoke: no parameter, or one that takes the value.
		public static MethodInfo FindMessage(Type type, string name, object value)
		{
			string key = type.AssemblyQualifiedName + "|" + name + "|" + (value == null ? "" : value.GetType().FullName);
			lock (s_Messages)
			{
				MethodInfo found;
				if (s_Messages.TryGetValue(key, out found))
					return found;
				for (Type t = type; t != null && found == null; t = t.BaseType)
				{
					foreach (MethodInfo m in t.GetMethods(Flags))
					{
						if (m.Name != name || m.IsGenericMethodDefinition)
							continue;
						ParameterInfo[] ps = m.GetParameters();
						if (ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value)))
						{
							found = m;
							break;
						}
						if (ps.Length == 0 && found == null)
							found = m;
					}
				}
				s_Messages[key] = found;
				return found;
			}
		}
	}
}
