using UnityEngine;

/// <summary>
/// Scene main class for the party menu; all behaviour comes from BelradorUIMain.
/// </summary>
public class PartyMenuMain : BelradorUIMain
{
}
