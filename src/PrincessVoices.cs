/*
 * An asset container that holds a test voice clip and an array of opening voice clips.
 */
using UnityEngine;

/// <summary>
/// プリンセスボイスのリソースアクセス用
/// </summary>
public class PrincessVoices : ScriptableObject
{
	public AudioClip TestVoice;
	public AudioClip[] OpeningVoices;
}
