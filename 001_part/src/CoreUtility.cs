using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Scene-graph helpers shared by the boot and the game: name lookups, component attach and
/// transform resets.
/// </summary>
public static class CoreUtility
{
	/// <summary>
	/// Returns the T on obj, adding one only when there is none.
	/// </summary>
	public static T AttachUniqueComponent<T>(this GameObject obj) where T : Component
	{
		T comp = obj.GetComponent<T>();
		if (null == comp)
		{
			comp = obj.AddComponent<T>();
		}
		return comp;
	}

	/// <summary>
	/// Depth-first search of the descendants of root (inactive ones too) for the first one called name.
	/// </summary>
	public static Transform findTransform(Transform root, string name)
	{
		if (null == root)
		{
			return null;
		}
		for (int i = 0; i < root.childCount; i++)
		{
			Transform child = root.GetChild(i);
			if (child.name == name)
			{
				return child;
			}
			Transform found = findTransform(child, name);
			if (null != found)
			{
				return found;
			}
		}
		return null;
	}

	/// <summary>
	/// Follows a dotted path of child names from root, e.g. "Background.Panel.Table".
	/// </summary>
	public static Transform findTransformX(Transform root, string path)
	{
		if (null == root || null == path)
		{
			return null;
		}
		return root.Find(path.Replace('.', '/'));
	}

	public static GameObject findGameObject(GameObject root, string name)
	{
		if (null == root)
		{
			return null;
		}
		Transform t = findTransform(root.transform, name);
		return (null == t) ? null : t.gameObject;
	}

	public static GameObject findGameObjectX(GameObject root, string path)
	{
		if (null == root)
		{
			return null;
		}
		Transform t = findTransformX(root.transform, path);
		return (null == t) ? null : t.gameObject;
	}

	public static T findGameObjectComponent<T>(GameObject root, string name) where T : Component
	{
		GameObject go = findGameObject(root, name);
		return (null == go) ? null : go.GetComponent<T>();
	}

	public static T findGameObjectComponentX<T>(GameObject root, string path) where T : Component
	{
		GameObject go = findGameObjectX(root, path);
		return (null == go) ? null : go.GetComponent<T>();
	}

	/// <summary>
	/// The direct children of obj.
	/// </summary>
	public static List<GameObject> GetAllChildren(GameObject obj)
	{
		List<GameObject> children = new List<GameObject>();
		if (null == obj)
		{
			return children;
		}
		foreach (Transform child in obj.transform)
		{
			children.Add(child.gameObject);
		}
		return children;
	}

	public static void DestroyAllChildrenImmediate(GameObject obj)
	{
		foreach (GameObject child in GetAllChildren(obj))
		{
			GameObject.DestroyImmediate(child);
		}
	}

	/// <summary>
	/// The T components under trans, leaving out those on trans itself.
	/// </summary>
	public static T[] GetComponentsInChildrenNoMe<T>(Transform trans, bool includeInactive) where T : Component
	{
		List<T> result = new List<T>();
		foreach (T comp in trans.GetComponentsInChildren<T>(includeInactive))
		{
			if (comp.transform != trans)
			{
				result.Add(comp);
			}
		}
		return result.ToArray();
	}

	/// <summary>
	/// True when child is parent itself or lies anywhere under it.
	/// </summary>
	public static bool IsParent(Transform parent, Transform child)
	{
		for (Transform t = child; null != t; t = t.parent)
		{
			if (t == parent)
			{
				return true;
			}
		}
		return false;
	}

	public static uint MaskSet(uint mask, int bit)
	{
		return mask | (1u << bit);
	}

	public static bool MaskTst(uint mask, int bit)
	{
		return 0 != (mask & (1u << bit));
	}

	public static void changeTransformParent(Transform trans, Transform parent)
	{
		trans.parent = parent;
	}

	public static void clearLocalTransform(this Transform trans)
	{
		trans.localPosition = Vector3.zero;
		trans.localRotation = Quaternion.identity;
		trans.localScale = Vector3.one;
	}

	public static void clearLocalTransform_noscale(Transform trans)
	{
		trans.localPosition = Vector3.zero;
		trans.localRotation = Quaternion.identity;
	}

	public static void clearTransform(Transform trans)
	{
		clearLocalTransform(trans);
	}

	/// <summary>
	/// Sets the layer of trans and everything under it.
	/// </summary>
	public static void setGameObject_layer(Transform trans, int layer)
	{
		trans.gameObject.layer = layer;
		foreach (Transform child in trans)
		{
			setGameObject_layer(child, layer);
		}
	}

	/// <summary>
	/// Sets shadow casting and receiving on every renderer under trans.
	/// </summary>
	public static void setTransformsShadow(Transform trans, bool cast, bool receive)
	{
		foreach (Renderer r in trans.GetComponentsInChildren<Renderer>(true))
		{
			r.shadowCastingMode = cast ? UnityEngine.Rendering.ShadowCastingMode.On : UnityEngine.Rendering.ShadowCastingMode.Off;
			r.receiveShadows = receive;
		}
	}
}
