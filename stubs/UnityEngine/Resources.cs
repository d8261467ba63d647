// Stand-in for the Unity engine: Resources, assets read from Assets/Resources/ by path without
// extension. A GameObject or component comes from a file in the prefab text format (.prefab or
// .txt); images and sounds give placeholders; anything else is a TextAsset of the file's bytes.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public sealed class Resources
	{
		static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();

		static string Root { get { return Application.dataPath + "/Resources"; } }

		static string FindFile(string path)
		{
			string full = Root + "/" + path;
			if (File.Exists(full))
				return full;
			string dir = Path.GetDirectoryName(full);
			if (!Directory.Exists(dir))
				return null;
			foreach (string f in Directory.GetFiles(dir, Path.GetFileName(full) + ".*"))
			{
				if (!f.EndsWith(".meta", StringComparison.OrdinalIgnoreCase))
					return f;
			}
			return null;
		}

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

		public static Object Load(string path, Type systemTypeInstance)
		{
			string file = FindFile(path);
			return file == null ? null : LoadFile(file, systemTypeInstance);
		}

		static Object LoadFile(string file, Type type)
		{
			string key = file + "|" + type.FullName;
			Object cached;
			if (s_Cache.TryGetValue(key, out cached) && !Object.IsNull(cached))
				return cached;
			Object o = Read(file, type);
			if (!Object.IsNull(o))
				s_Cache[key] = o;
			return o;
		}

		static Object Read(string file, Type type)
		{
			string name = Path.GetFileNameWithoutExtension(file);
			string ext = Path.GetExtension(file).ToLowerInvariant();
			byte[] bytes = File.ReadAllBytes(file);
			bool prefab = type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type) || (type == typeof(Object) && ext == ".prefab");
			if (prefab)
			{
				List<GameObject> roots = PrefabText.Read(WWW.DecodeText(bytes), file);
				if (roots.Count == 0)
					return null;
				return type == typeof(GameObject) || type == typeof(Object) ? roots[0] : roots[0].GetComponent(type);
			}
			// A sound file (below) gives an empty clip of zero samples named after the file,
			// unlike Unity, which loads its audio data.
			Object o;
			if (typeof(Texture).IsAssignableFrom(type) || (type == typeof(Object) && (ext == ".png" || ext == ".jpg")))
			{
				Texture2D tex = new Texture2D(2, 2);
				tex.LoadImage(bytes);
				o = tex;
			}
			else if (type == typeof(AudioClip) || (type == typeof(Object) && (ext == ".wav" || ext == ".ogg" || ext == ".mp3")))
				o = AudioClip.Create(name, 0, 1, 44100, false);
			else if (type.IsAssignableFrom(typeof(TextAsset)))
				o = new TextAsset(bytes);
			else
				return null;
			if (!type.IsInstanceOfType(o))
				return null;
			o.name = name;
			return o;
		}

		public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }

		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			List<Object> all = new List<Object>();
			string dir = Root + "/" + path;
			if (Directory.Exists(dir))
			{
				foreach (string f in Directory.GetFiles(dir))
				{
					if (f.EndsWith(".meta", StringComparison.OrdinalIgnoreCase))
						continue;
					Object o = LoadFile(f, systemTypeInstance);
					if (!Object.IsNull(o))
						all.Add(o);
				}
			}
			return all.ToArray();
		}

		public static T[] LoadAll<T>(string path) where T : Object { return Array.ConvertAll(LoadAll(path, typeof(T)), o => (T)o); }

		/// <summary>
		/// Only forgets the cached entry, so a later Load reads the file into a new object and this
		/// one is left as it was, unlike Unity, which frees the asset's data.
		/// </summary>
		public static void UnloadAsset(Object assetToUnload)
		{
			foreach (KeyValuePair<string, Object> pair in new List<KeyValuePair<string, Object>>(s_Cache))
			{
				if (ReferenceEquals(pair.Value, assetToUnload))
					s_Cache.Remove(pair.Key);
			}
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			// Frees nothing and gives an operation that is already done, unlike Unity, which
			// unloads assets no longer referenced.
			AsyncOperation op = new AsyncOperation();
			op.Complete();
			return op;
		}
	}
}
