/*
 * Debug scene that reads a saved users/info response from the temporary cache folder and shows its
 * single User record as a table built by reflection over User's members.
 */
using UnityEngine;
using Belrador.System.API;

/// <summary>
/// 保存した users/info の通信ファイル（Server.SaveData が書く res_api_users_info.mpac.bin）を表で見る。
/// </summary>
public class DebugAPIUserInfo : MonoBehaviour
{
    public static readonly string SceneName = "Debug_API_UserInfo";

    void Start()
    {
        var res = DebugAPI.ReadAPIFileData<UserInfoResponse>(Application.temporaryCachePath + "/res_api_users_info.mpac.bin");
        DebugAPI.TableView(typeof(User), typeof(User).GetMembers(), res.Data, "Table", "PropertyLabel", "ListLabel");
    }
}
