using UnityEngine;

/// <summary>
/// ユーザー登録画面用のプリンセス選択オブジェクト
/// </summary>
public class PrincessButton : MonoBehaviour
{
    // プリンセスタイプ
    public string PrincessType;
}
