// Stand-in for the Live2D Cubism 2 SDK's Live2DModelUnity: keeps the parameters and part opacities set on it; draws nothing.
using System.Collections.Generic;
using UnityEngine;

namespace live2d
{
	/// <summary>
	/// A model as the game drives it. The model file itself is not read: no canvas size, draw data
	/// or mesh is known, so the canvas is 0 by 0 and no draw data is found. Parameters start at 0
	/// and parts fully visible until set.
	/// </summary>
	public class Live2DModelUnity
	{
		private Dictionary<string, float> m_params = new Dictionary<string, float>();
		private Dictionary<string, float> m_partsOpacity = new Dictionary<string, float>();

		public static Live2DModelUnity loadModel(byte[] buf)
		{
			return new Live2DModelUnity();
		}

		public float getParamFloat(string paramID)
		{
			float value;
			return m_params.TryGetValue(paramID, out value) ? value : 0f;
		}

		public void setParamFloat(string paramID, float value)
		{
			m_params[paramID] = value;
		}

		/// <summary>
		/// Adds value times weight to the parameter.
		/// </summary>
		public void addToParamFloat(string paramID, float value, float weight)
		{
			m_params[paramID] = getParamFloat(paramID) + value * weight;
		}

		public float getPartsOpacity(string partsID)
		{
			float value;
			return m_partsOpacity.TryGetValue(partsID, out value) ? value : 1f;
		}

		public void setPartsOpacity(string partsID, float opacity)
		{
			m_partsOpacity[partsID] = opacity;
		}

		public float getCanvasWidth()
		{
			return 0f;
		}

		public float getCanvasHeight()
		{
			return 0f;
		}

		/// <summary>
		/// -1: no draw data is known without the model file.
		/// </summary>
		public int getDrawDataIndex(string drawDataID)
		{
			return -1;
		}

		public float[] getTransformedPoints(int drawDataIndex)
		{
			return new float[0];
		}

		// Texture, matrix, layer and render mode only serve drawing, which doesn't happen here.
		public void setTexture(int textureNo, Texture2D texture)
		{
		}

		public void setMatrix(Matrix4x4 matrix)
		{
		}

		public void setLayer(int layer)
		{
		}

		public void setRenderMode(int renderMode)
		{
		}

		/// <summary>
		/// Applies the parameters to the mesh; there is no mesh here.
		/// </summary>
		public void update()
		{
		}

		/// <summary>
		/// Nothing is drawn.
		/// </summary>
		public void draw()
		{
		}

		public void releaseModel()
		{
		}
	}
}
