// Stand-in for Unity's Texture2D: an image held as an array of pixels in memory; nothing is uploaded or drawn.
namespace UnityEngine
{
	public class Texture2D : Texture
	{
		readonly int m_width;
		readonly int m_height;
		readonly Color[] m_pixels;

		/// <summary>A blank placeholder texture of 0 x 0.</summary>
		public Texture2D() : this(0, 0)
		{
		}

		public Texture2D(int width, int height)
		{
			m_width = width;
			m_height = height;
			m_pixels = new Color[width * height];
		}

		/// <summary>Coordinates outside the texture wrap around (Unity's default repeat mode).</summary>
		public void SetPixel(int x, int y, Color color)
		{
			m_pixels[Index(x, y)] = color;
		}

		/// <summary>Unity uploads the pixels to the GPU here; there is none, so this does nothing.</summary>
		public void Apply()
		{
		}

		int Index(int x, int y)
		{
			x %= m_width;
			if (x < 0)
			{
				x += m_width;
			}
			y %= m_height;
			if (y < 0)
			{
				y += m_height;
			}
			return y * m_width + x;
		}
	}
}
