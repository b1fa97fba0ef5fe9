using UnityEngine;

/// <summary>
/// タッチした位置に出すエフェクト。CommonUI のシーンに1つ置かれ、シーンをまたいで残る。
/// </summary>
public class TouchEffect : MonoBehaviour
{
}
