/*
 * On Start, replaces its children with the UI character prefab of the unit whose code is
 * InstanceBaseName; the new instance's sprite shaders are set to Sprites/Default, and it is placed
 * at zero position and unit scale. Nothing happens outside play mode.
 */
using System;
using UnityEngine;

/// <summary>
/// ユニットメニュー画面のイメージ表示用プレースホルダー
/// 永続化オブジェクトの処理用に空のゲームオブジェクトに付けることを想定
/// </summary>
public class UnitPlaceholder : MonoBehaviour
{
	[SerializeField]
	private string m_instanceBaseName;

	private int m_assetVersion = 1;

	public string InstanceBaseName
	{
		get { return m_instanceBaseName; }
		set { m_instanceBaseName = value; }
	}

	public int AssetVersion
	{
		get { return m_assetVersion; }
		set { m_assetVersion = value; }
	}

	void Start()
	{
		UpdateInstance();
	}

	public void UpdateInstance(Action callback = null)
	{
		// アプリの ExecuteInEditMode=true にしたくないので、直接書く点ご了承下さい
		if (!Application.isPlaying)
		{
			Debug.LogWarning("編集時に www リクエストを投げることできないので処理しない");
			return;
		}

		if (m_instanceBaseName == string.Empty)
		{
			return;
		}

		MstUnit m = MstUnit.FindByCode(m_instanceBaseName);

		GameObject prefab = m.GetUICharacterPrefab();
		UnityEngine.Object instance = Instantiate(prefab);
		// Walks the children from last to first and detaches each one, so indexes stay valid and
		// the old child leaves the hierarchy at once, even though Destroy takes effect later in
		// the frame.
		for (int i = transform.childCount - 1; i >= 0; i--)
		{
			Transform child = transform.GetChild(i);
			child.parent = null;
			if (Application.isPlaying)
				Destroy(child.gameObject);
			else
				DestroyImmediate(child.gameObject);
		}

		// Shader flash workaround
		var shader = Shader.Find("Sprites/Default");
		var list = ((GameObject)instance).GetComponentsInChildren<SpriteRenderer>();
		foreach (var sr in list)
		{
			// Reading .material gives each renderer its own material copy, so the shader change
			// does not alter the shared asset.
			sr.material.shader = shader;
		}

		Transform tr = ((GameObject)instance).transform;
		tr.parent = transform;
		tr.localScale = Vector3.one;
		tr.localPosition = Vector3.zero;
	}
}
