using UnityEngine;

/// <summary>
/// Scene-switch buttons for the API debug screens.
/// </summary>
public class DebugAPIMenu : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    //API用のメニューへ遷移
    public void GoToUserInfo()
    {
        Application.LoadLevel("Debug_API_UserInfo");
    }

    //API用のメニューへ遷移
    public void GoToUnitList()
    {
        Application.LoadLevel("Debug_API_UnitList");
    }

    //デバッグ機能メニューへ戻る
    public void ReturnToDebugFeaturesMenu()
    {
        Application.LoadLevel("OtherFeaturesMenu");
    }
}
