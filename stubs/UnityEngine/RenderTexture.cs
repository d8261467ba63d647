// Stand-in for the Unity engine: RenderTexture, a render target that keeps its settings; nothing
// is rendered into it.
namespace UnityEngine
{
	public sealed class RenderTexture : Texture
	{
		private bool m_Created;

		public RenderTexture(int width, int height, int depth)
			: this(width, height, depth, RenderTextureFormat.Default, RenderTextureReadWrite.Default)
		{
		}

		public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
			: this(width, height, depth, format, RenderTextureReadWrite.Default)
		{
		}

		public RenderTexture(int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite readWrite)
		{
			m_Width = width;
			m_Height = height;
			this.depth = depth;
			this.format = format;
			this.readWrite = readWrite;
		}

		public static RenderTexture active { get; set; }

		public int depth { get; set; }
		public RenderTextureFormat format { get; set; }
		public RenderTextureReadWrite readWrite { get; private set; }

		public bool Create()
		{
			m_Created = true;
			return true;
		}

		public void Release() { m_Created = false; }

		public bool IsCreated() { return m_Created; }

		/// <summary>
		/// Create only sets a flag, and GetTemporary always makes a new texture here, while Unity
		/// reuses released ones from a pool.
		/// </summary>
		public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format, RenderTextureReadWrite readWrite)
		{
			return new RenderTexture(width, height, depthBuffer, format, readWrite);
		}

		public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0)
		{
			return new RenderTexture(width, height, depthBuffer);
		}

		public static void ReleaseTemporary(RenderTexture temp)
		{
			if (temp != null)
				temp.Release();
		}
	}
}
