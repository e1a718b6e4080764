// Stand-in for UnityEngine.Texture, Texture2D (its size and the pixels set) and RenderTexture (sizes and created state; nothing is rendered).
namespace UnityEngine
{
	public enum FilterMode { Bilinear }
	public enum TextureWrapMode { Repeat, Clamp }
	public enum TextureFormat { RGBA32 = 4 }
	public enum RenderTextureFormat { Default = 7 }
	public enum RenderTextureReadWrite { Default, sRGB }

	public class Texture : Object
	{
		internal int widthValue, heightValue;
		public int width { get { return widthValue; } }
		public int height { get { return heightValue; } }
		public FilterMode filterMode = FilterMode.Bilinear;
		public TextureWrapMode wrapMode;
	}

	public class Texture2D : Texture
	{
		Color[] pixels;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		/// <summary>
		/// The format and mipmap arguments are ignored here; Unity uses them for the pixel layout
		/// and the mip chain.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) { widthValue = width; heightValue = height; }

		public void SetPixels(Color[] colors) { pixels = (Color[])colors.Clone(); }
		public void Apply() { }

		// A PNG or JPEG file's image of its size (pixels are not decoded), else null.
		internal static Texture2D FromImage(byte[] b)
		{
			if (b.Length > 24 && b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G')
				return new Texture2D(b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19], b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23]);
			if (b.Length < 4 || b[0] != 0xFF || b[1] != 0xD8) return null;
			for (int i = 2; i + 8 < b.Length && b[i] == 0xFF; i += 2 + (b[i + 2] << 8 | b[i + 3]))
			{
				int marker = b[i + 1];
				if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
					return new Texture2D(b[i + 7] << 8 | b[i + 8], b[i + 5] << 8 | b[i + 6]);
			}
			return null;
		}
	}

	public class RenderTexture : Texture
	{
		bool created;
		public bool useMipMap;

		public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth, format, RenderTextureReadWrite.Default) { }
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite readWrite) { widthValue = width; heightValue = height; }

		public bool Create() { return created = true; }
		public bool IsCreated() { return created; }
		public void Release() { created = false; }
		public void DiscardContents() { }

		public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format, RenderTextureReadWrite readWrite)
		{
			// Each call builds a new texture; Unity keeps a pool and may hand back one released
			// earlier.
			return new RenderTexture(width, height, depthBuffer, format, readWrite);
		}
		public static void ReleaseTemporary(RenderTexture temp) { temp.Release(); }
	}
}
