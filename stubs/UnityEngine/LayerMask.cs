// Stand-in for Unity's LayerMask: layer names and numbers over a fixed table (Unity's built-in layers and the game's UI layer).
using System;

namespace UnityEngine
{
	public struct LayerMask
	{
		// index = layer number; "" = unnamed
		static readonly string[] s_layers = new string[32];

		static LayerMask()
		{
			for (int i = 0; i < s_layers.Length; i++)
			{
				s_layers[i] = string.Empty;
			}
			s_layers[0] = "Default";
			s_layers[1] = "TransparentFX";
			s_layers[2] = "Ignore Raycast";
			s_layers[4] = "Water";
			s_layers[5] = "UI";
			// the game's own UI layer, named so (sic) in its project settings
			s_layers[9] = "UesrInterface";
		}

		/// <summary>The layer's number, or -1 for a name that is no layer.</summary>
		public static int NameToLayer(string layerName)
		{
			if (string.IsNullOrEmpty(layerName))
			{
				return -1;
			}
			return Array.IndexOf(s_layers, layerName);
		}

		/// <summary>The layer's name, or "" for an unnamed or out-of-range layer.</summary>
		public static string LayerToName(int layer)
		{
			if (layer < 0 || layer >= s_layers.Length)
			{
				return string.Empty;
			}
			return s_layers[layer];
		}

		/// <summary>The bit mask of the named layers; names that are no layer are left out.</summary>
		public static int GetMask(params string[] layerNames)
		{
			if (layerNames == null)
			{
				throw new ArgumentNullException("layerNames");
			}
			int mask = 0;
			foreach (string name in layerNames)
			{
				int layer = NameToLayer(name);
				if (layer != -1)
				{
					mask |= 1 << layer;
				}
			}
			return mask;
		}
	}
}
