// Stand-in for the Unity engine: finds component types by simple name across all loaded assemblies
// (UnityEngine, Plugins, the game's assemblies, also ones loaded later from bytes).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class TypeFinder
	{
		static readonly Dictionary<string, Type> s_Cache = new Dictionary<string, Type>();

		public static Type FindComponentType(string name)
		{
			lock (s_Cache)
			{
				Type found;
				if (s_Cache.TryGetValue(name, out found))
					return found;
				foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
				{
					Type[] types;
					try { types = asm.GetTypes(); }
					catch (ReflectionTypeLoadException e) { types = e.Types; }
					catch (Exception) { continue; }
					foreach (Type t in types)
					{
						if (t != null && (t.Name == name || t.FullName == name) && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract)
						{
							found = t;
							break;
						}
					}
					if (found != null)
						break;
				}
				if (found != null)
					s_Cache[name] = found;
				return found;
			}
		}
	}
}
