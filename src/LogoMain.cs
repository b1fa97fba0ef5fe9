using UnityEngine;

/// <summary>
/// Has no members of its own; all of its behaviour comes from BelradorUIMain.
/// </summary>
public class LogoMain : BelradorUIMain
{
}
