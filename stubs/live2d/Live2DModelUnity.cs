// Stand-in for the Live2D Cubism 2 SDK's Live2DModelUnity: keeps the parameters and part opacities set on it and the canvas and draw data of the model's placeholder data; draws nothing.
using System.Collections.Generic;
using System.Text;
using System.Text.Json;
using UnityEngine;

namespace live2d
{
	/// <summary>
	/// A model as the game drives it. The model file here is placeholder data, JSON:
	/// {"canvas": [width, height], "drawData": {draw data ID: [x, y, x, y, ...]}}, the points of each draw data
	/// (a hit area's box as its corners) in canvas coordinates, which stay as given (no mesh deforms them). An
	/// empty file has a 0 by 0 canvas and no draw data. Parameters start at 0 and parts fully visible until set.
	/// </summary>
	public class Live2DModelUnity
	{
		private Dictionary<string, float> m_params = new Dictionary<string, float>();
		private Dictionary<string, float> m_partsOpacity = new Dictionary<string, float>();
		private float m_canvasWidth;
		private float m_canvasHeight;
		private List<string> m_drawDataIDs = new List<string>();
		private List<float[]> m_drawDataPoints = new List<float[]>();

		public static Live2DModelUnity loadModel(byte[] buf)
		{
			var model = new Live2DModelUnity();
			if (buf == null || buf.Length == 0)
			{
				return model;
			}
			using (var doc = JsonDocument.Parse(Encoding.UTF8.GetString(buf)))
			{
				JsonElement canvas, drawData;
				if (doc.RootElement.TryGetProperty("canvas", out canvas))
				{
					model.m_canvasWidth = canvas[0].GetSingle();
					model.m_canvasHeight = canvas[1].GetSingle();
				}
				if (doc.RootElement.TryGetProperty("drawData", out drawData))
				{
					foreach (JsonProperty data in drawData.EnumerateObject())
					{
						var points = new List<float>();
						foreach (JsonElement v in data.Value.EnumerateArray())
						{
							points.Add(v.GetSingle());
						}
						model.m_drawDataIDs.Add(data.Name);
						model.m_drawDataPoints.Add(points.ToArray());
					}
				}
			}
			return model;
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
			return m_canvasWidth;
		}

		public float getCanvasHeight()
		{
			return m_canvasHeight;
		}

		/// <summary>
		/// The index of the draw data, -1 when the model has none of that ID.
		/// </summary>
		public int getDrawDataIndex(string drawDataID)
		{
			return m_drawDataIDs.IndexOf(drawDataID);
		}

		/// <summary>
		/// The draw data's points (x, y pairs) in canvas coordinates.
		/// </summary>
		public float[] getTransformedPoints(int drawDataIndex)
		{
			return m_drawDataPoints[drawDataIndex];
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
