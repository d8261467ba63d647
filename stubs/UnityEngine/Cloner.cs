// Stand-in for the Unity engine: Instantiate's deep copy. The hierarchy is copied with each
// component's serialized fields (public or [SerializeField], not [NonSerialized], no delegates;
// for the stand-ins' own classes every field); references into the copied hierarchy point at the
// copies, serializable classes, arrays and lists are copied, other references are shared.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Cloner
	{
		sealed class RefEq : IEqualityComparer<object>
		{
			public new bool Equals(object a, object b) { return ReferenceEquals(a, b); }

			public int GetHashCode(object o) { return RuntimeHelpers.GetHashCode(o); }
		}

		static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

		public static Object Clone(Object original, Transform parent, bool setPose, Vector3 pos, Quaternion rot)
		{
			if (Object.IsNull(original))
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject;
			if (ReferenceEquals(src, null) && original is Component)
				src = ((Component)original).gameObject;
			if (ReferenceEquals(src, null))
			{
				Object asset = original.CloneAsset();
				asset.name = original.name + "(Clone)";
				return asset;
			}
			Dictionary<object, object> map = new Dictionary<object, object>(new RefEq());
			GameObject copy = CopyTree(src, map);
			copy.name = src.name + "(Clone)";
			foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
			{
				if (pair.Key is Component && !(pair.Key is Transform))
					CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map, 0);
			}
			Transform t = copy.transform;
			if (!ReferenceEquals(parent, null))
			{
				t.m_Parent = parent;
				parent.m_Children.Add(t);
			}
			if (setPose)
			{
				t.position = pos;
				t.rotation = rot;
			}
			Transform.MarkAsset(copy, !ReferenceEquals(parent, null) && parent.gameObject.m_IsAsset);
			UnityPlayer.ActiveChanged(copy, false);
			return original is Component ? (Object)map[original] : copy;
		}

		static GameObject CopyTree(GameObject src, Dictionary<object, object> map)
		{
			GameObject dst = new GameObject(src.name, true);
			dst.layer = src.layer;
			dst.tag = src.tag;
			dst.isStatic = src.isStatic;
			dst.hideFlags = src.hideFlags;
			dst.m_ActiveSelf = src.m_ActiveSelf;
			map[src] = dst;
			map[src.transform] = dst.transform;
			dst.transform.localPosition = src.transform.localPosition;
			dst.transform.localRotation = src.transform.localRotation;
			dst.transform.localScale = src.transform.localScale;
			foreach (Component c in src.m_Components)
			{
				if (c is Transform || c.m_Destroyed)
					continue;
				Component d = dst.CreateComponent(c.GetType());
				if (c is Behaviour)
					((Behaviour)d).m_Enabled = ((Behaviour)c).m_Enabled;
				map[c] = d;
			}
			foreach (Transform child in src.transform.m_Children)
			{
				GameObject d = CopyTree(child.gameObject, map);
				d.transform.m_Parent = dst.transform;
				dst.transform.m_Children.Add(d.transform);
			}
			return dst;
		}

		static bool IsStandIn(Type t)
		{
			string asm = t.Assembly.GetName().Name;
			return asm == "UnityEngine" || asm == "Plugins";
		}

		// Serialized fields of a type, up to the engine's core classes.
		internal static FieldInfo[] SerializedFields(Type type)
		{
			lock (s_Fields)
			{
				FieldInfo[] fields;
				if (s_Fields.TryGetValue(type, out fields))
					return fields;
				List<FieldInfo> list = new List<FieldInfo>();
				for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				{
					bool all = IsStandIn(t);
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (f.IsInitOnly || f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType))
							continue;
						if (all || f.IsPublic || f.IsDefined(typeof(SerializeField), false))
							list.Add(f);
					}
				}
				fields = list.ToArray();
				s_Fields[type] = fields;
				return fields;
			}
		}

		static void CopyFields(object src, object dst, Type type, Dictionary<object, object> map, int depth)
		{
			foreach (FieldInfo f in SerializedFields(type))
			{
				object value;
				if (TryCopyValue(f.GetValue(src), f.FieldType, map, depth, out value))
					f.SetValue(dst, value);
			}
		}

		static bool TryCopyValue(object v, Type declared, Dictionary<object, object> map, int depth, out object result)
		{
			result = v;
			// A null value stays null in this stub; Unity's serializer gives a field of a
			// serializable class type a new default instance in the copy.
			if (v == null || v is string || declared.IsPrimitive || declared.IsEnum || v.GetType().IsValueType)
				return true;
			object mapped;
			if (v is Object)
			{
				if (map.TryGetValue(v, out mapped))
					result = mapped;
				return true;
			}
			if (depth > 7)
				return false;
			if (v is Array)
			{
				Array a = (Array)v;
				Type et = a.GetType().GetElementType();
				Array copy = Array.CreateInstance(et, a.Length);
				for (int i = 0; i < a.Length; i++)
				{
					object e;
					if (TryCopyValue(a.GetValue(i), et, map, depth + 1, out e))
						copy.SetValue(e, i);
				}
				result = copy;
				return true;
			}
			Type vt = v.GetType();
			if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
			{
				Type et = vt.GetGenericArguments()[0];
				IList copy = (IList)Activator.CreateInstance(vt);
				foreach (object item in (IList)v)
				{
					object e;
					if (TryCopyValue(item, et, map, depth + 1, out e))
						copy.Add(e);
				}
				result = copy;
				return true;
			}
			// The copy takes the value's runtime type, so a subclass keeps its own fields; without
			// SerializeReference, Unity's serializer writes such a value as the field's declared
			// type.
			if (vt.IsDefined(typeof(SerializableAttribute), false) && !vt.IsGenericType && vt.Namespace != "System" && !vt.Namespace.StartsWithOrdinal("System."))
			{
				object copy;
				try { copy = Activator.CreateInstance(vt, true); }
				catch (Exception) { return false; }
				CopyFields(v, copy, vt, map, depth + 1);
				result = copy;
				return true;
			}
			return false;
		}

		static bool StartsWithOrdinal(this string s, string prefix)
		{
			return s != null && s.StartsWith(prefix, StringComparison.Ordinal);
		}
	}
}
