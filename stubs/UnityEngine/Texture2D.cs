// Stand-in for the Unity engine: Texture2D. Keeps its size, format and the image bytes loaded into
// it (the size is read from a PNG or JPEG header); no pixels are decoded.
namespace UnityEngine
{
	public sealed class Texture2D : Texture
	{
		private static Texture2D s_Black;
		private byte[] m_Data;

		public Texture2D(int width, int height)
			: this(width, height, TextureFormat.RGBA32, true)
		{
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			m_Width = width;
			m_Height = height;
			this.format = format;
		}

		public TextureFormat format { get; private set; }

		public static Texture2D blackTexture
		{
			get { return s_Black ?? (s_Black = new Texture2D(4, 4) { name = "blackTexture" }); }
		}

		/// <summary>
		/// Unity also changes the texture's format to suit the image it loads; this stub keeps the
		/// format the texture was made with.
		/// </summary>
		public bool LoadImage(byte[] data)
		{
			int w, h;
			if (data == null || !ReadSize(data, out w, out h))
				return false;
			m_Data = data;
			m_Width = w;
			m_Height = h;
			return true;
		}

		private static bool ReadSize(byte[] d, out int w, out int h)
		{
			w = h = 0;
			if (d.Length >= 24 && d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
			{
				w = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
				h = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
				return true;
			}
			if (d.Length >= 4 && d[0] == 0xFF && d[1] == 0xD8)
			{
				int i = 2;
				while (i + 9 < d.Length)
				{
					if (d[i] != 0xFF) { i++; continue; }
					byte marker = d[i + 1];
					int len = (d[i + 2] << 8) | d[i + 3];
					if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
					{
						h = (d[i + 5] << 8) | d[i + 6];
						w = (d[i + 7] << 8) | d[i + 8];
						return true;
					}
					i += 2 + len;
				}
			}
			return false;
		}
	}
}
