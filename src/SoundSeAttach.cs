using UnityEngine;

/// <summary>
/// オブジェクトに効果音の名前を持たせる（ユニットの "Se_hit"、"Se_crit" など。UnitSe が集める）
/// </summary>
public class SoundSeAttach : MonoBehaviour
{
	[SerializeField]
	private string m_SeFileName;

	public string GetSeName
	{
		get { return m_SeFileName; }
	}
}
