/*
 * Inspector-editable array of texture, label and name sets.
 */
using UnityEngine;

public class TextureLoader : MonoBehaviour {

	[System.Serializable]
	public class UICharacterInfo
	{
		public UITexture Texture;
		public UILabel   Label;
		public string    Name;
	}

	public UICharacterInfo[] m_chars;
}
