// Stand-in for the Live2D Cubism 2 framework's L2DMatrix44: a 4x4 matrix of scale and translation.
namespace live2d.framework
{
	/// <summary>
	/// A column-major 4x4 matrix, starting as the identity. Only scale (elements 0 and 5) and
	/// translation (elements 12 and 13) are set.
	/// </summary>
	public class L2DMatrix44
	{
		protected float[] tr = new float[16];

		public L2DMatrix44()
		{
			tr[0] = tr[5] = tr[10] = tr[15] = 1f;
		}

		public float getScaleX()
		{
			return tr[0];
		}

		public float getScaleY()
		{
			return tr[5];
		}

		public void scale(float scaleX, float scaleY)
		{
			tr[0] = scaleX;
			tr[5] = scaleY;
		}

		public void translate(float x, float y)
		{
			tr[12] = x;
			tr[13] = y;
		}

		public void translateX(float x)
		{
			tr[12] = x;
		}

		public void translateY(float y)
		{
			tr[13] = y;
		}
	}
}
