// Stand-in for the Unity engine: AssetBundle. A bundle is a file in the prefab text format (see
// PrefabText): each top-level object is an asset, named by its name; the first is mainAsset.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class AssetBundle : Object
	{
		static readonly List<AssetBundle> s_Loaded = new List<AssetBundle>();
		readonly List<GameObject> m_Roots;

		AssetBundle(string name, List<GameObject> roots)
		{
			this.name = name;
			m_Roots = roots;
			s_Loaded.Add(this);
		}

		internal static AssetBundle FromBytes(byte[] bytes, string name)
		{
			if (bytes == null)
				return null;
			try
			{
				return new AssetBundle(name, PrefabText.Read(WWW.DecodeText(bytes), name));
			}
			catch (Exception e)
			{
				Debug.LogError("AssetBundle '" + name + "' could not be read: " + e.Message);
				return null;
			}
		}

		public static AssetBundle LoadFromFile(string path)
		{
			if (!File.Exists(path))
			{
				Debug.LogError("Unable to open archive file: " + path);
				return null;
			}
			return FromBytes(File.ReadAllBytes(path), Path.GetFileNameWithoutExtension(path));
		}

		public static AssetBundle CreateFromFile(string path) { return LoadFromFile(path); }

		public static AssetBundle LoadFromMemory(byte[] binary) { return FromBytes(binary, ""); }

		public static AssetBundle CreateFromMemoryImmediate(byte[] binary) { return FromBytes(binary, ""); }

		public static AssetBundleCreateRequest CreateFromMemory(byte[] binary) { return new AssetBundleCreateRequest(FromBytes(binary, "")); }

		public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary) { return CreateFromMemory(binary); }

		public Object mainAsset { get { return m_Roots.Count > 0 ? m_Roots[0] : null; } }

		GameObject Find(string assetName)
		{
			string n = Path.GetFileNameWithoutExtension(assetName ?? "");
			foreach (GameObject go in m_Roots)
			{
				if (string.Equals(go.name, n, StringComparison.OrdinalIgnoreCase))
					return go;
			}
			return null;
		}

		static Object As(GameObject go, Type type)
		{
			if (IsNull(go) || type == null || type.IsInstanceOfType(go))
				return go;
			return typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : null;
		}

		public bool Contains(string name) { return !IsNull(Find(name)); }

		/// <summary>
		/// This stub gives only the lowercased object names, while Unity gives lowercased asset
		/// paths with their folders and file extensions.
		/// </summary>
		public string[] GetAllAssetNames() { return m_Roots.ConvertAll(go => go.name.ToLowerInvariant()).ToArray(); }

		public Object LoadAsset(string name) { return Find(name); }

		public Object LoadAsset(string name, Type type) { return As(Find(name), type); }

		public T LoadAsset<T>(string name) where T : Object { return (T)LoadAsset(name, typeof(T)); }

		public Object Load(string name) { return LoadAsset(name); }

		public Object Load(string name, Type type) { return LoadAsset(name, type); }

		public AssetBundleRequest LoadAssetAsync(string name) { return LoadAssetAsync(name, typeof(Object)); }

		public AssetBundleRequest LoadAssetAsync(string name, Type type)
		{
			Object o = LoadAsset(name, type);
			return new AssetBundleRequest(o, IsNull(o) ? new Object[0] : new Object[] { o });
		}

		public AssetBundleRequest LoadAssetAsync<T>(string name) { return LoadAssetAsync(name, typeof(T)); }

		public AssetBundleRequest LoadAsync(string name, Type type) { return LoadAssetAsync(name, type); }

		public AssetBundleRequest LoadAssetWithSubAssetsAsync(string name, Type type)
		{
			GameObject go = Find(name);
			List<Object> all = new List<Object>();
			if (!IsNull(go))
			{
				if (type.IsInstanceOfType(go))
					all.Add(go);
				if (typeof(Component).IsAssignableFrom(type))
					all.AddRange(go.GetComponentsInChildren(type, true));
			}
			return new AssetBundleRequest(all.Count > 0 ? all[0] : null, all.ToArray());
		}

		public AssetBundleRequest LoadAssetWithSubAssetsAsync<T>(string name) { return LoadAssetWithSubAssetsAsync(name, typeof(T)); }

		public Object[] LoadAllAssets() { return LoadAllAssets(typeof(Object)); }

		public Object[] LoadAllAssets(Type type)
		{
			List<Object> all = new List<Object>();
			foreach (GameObject go in m_Roots)
			{
				Object o = As(go, type);
				if (!IsNull(o))
					all.Add(o);
			}
			return all.ToArray();
		}

		public T[] LoadAllAssets<T>() where T : Object { return Array.ConvertAll(LoadAllAssets(typeof(T)), o => (T)o); }

		public Object[] LoadAll() { return LoadAllAssets(); }

		public Object[] LoadAll(Type type) { return LoadAllAssets(type); }

		public void Unload(bool unloadAllLoadedObjects)
		{
			s_Loaded.Remove(this);
			if (unloadAllLoadedObjects)
			{
				foreach (GameObject go in m_Roots)
					DestroyImmediate(go);
			}
			m_Destroyed = true;
		}

		internal static void ForgetAll() { s_Loaded.Clear(); }

		// A scene load puts copies of the objects of a loaded bundle named after the scene in it.
		internal static void PlaceScene(string levelName)
		{
			foreach (AssetBundle b in s_Loaded.ToArray())
			{
				if (!string.Equals(b.name, levelName, StringComparison.OrdinalIgnoreCase))
					continue;
				foreach (GameObject go in b.m_Roots)
				{
					if (!IsNull(go))
						((GameObject)Instantiate(go)).name = go.name;
				}
			}
		}
	}
}
