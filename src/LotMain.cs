using UnityEngine;

/// <summary>
/// Scene main with no behaviour beyond BelradorUIMain.
/// </summary>
public class LotMain : BelradorUIMain
{

}
