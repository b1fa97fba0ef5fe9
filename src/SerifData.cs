using System;
using UnityEngine;

/// <summary>
/// One dialogue line: the character ID to animate, its motion and expression, the text and the
/// voice.
/// </summary>
[Serializable]
public class SerifData
{
	//アニメーションを行う月姫のID
	public string Name;
	//月姫のモーション
	public MstPrincess.Motions Motion;
	//月姫の表情
	public MstPrincess.EmotionType Emotion;
	//セリフ
	public string Word;
	//ボイス
	public string Voice;
}
