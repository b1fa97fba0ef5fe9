using UnityEngine;

/// <summary>
/// 画面全体を覆ってタッチを受け止める層。表示している間は下のボタンに触れない。
/// </summary>
public class TouchLayer : MonoBehaviour
{
}
