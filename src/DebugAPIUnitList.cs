/*
 * Debug scene that reads a saved units/list response from the temporary cache folder and shows it
 * as a table with one row per unit.
 */
using UnityEngine;
using Belrador.System.API;
using Belrador.System.API.Common;

/// <summary>
/// 保存した units/list の通信ファイル（Server.SaveData が書く res_api_units_list.mpac.bin）を団員ごとの表で見る。
/// </summary>
public class DebugAPIUnitList : MonoBehaviour
{
    public static readonly string SceneName = "Debug_API_UnitList";

    void Start()
    {
        var res = DebugAPI.ReadAPIFileData<UnitListResponse>(Application.temporaryCachePath + "/res_api_units_list.mpac.bin");
        var units = res.Data.UnitList;
        // The columns come from reflection over every member of UnitInfo.
        DebugAPI.TableView(typeof(UnitInfo), typeof(UnitInfo).GetMembers(), units, units.Length, "UnitTable", "Table", "PropertyLabel", "ListLabel");
    }
}
