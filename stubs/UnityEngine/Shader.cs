// Stand-in for the Unity engine: Shader. No shader is compiled: Find answers a named placeholder.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Shader : Object
	{
		private static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();

		private Shader()
		{
		}

		public int renderQueue { get { return 2000; } }
		public bool isSupported { get { return true; } }

		public static Shader Find(string name)
		{
			if (name == null)
				return null;
			Shader shader;
			lock (s_Shaders)
			{
				if (!s_Shaders.TryGetValue(name, out shader))
				{
					shader = new Shader();
					shader.name = name;
					s_Shaders.Add(name, shader);
				}
			}
			return shader;
		}
	}
}
