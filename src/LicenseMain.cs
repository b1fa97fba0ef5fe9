using UnityEngine;

/// <summary>
/// This screen adds nothing of its own to BelradorUIMain.
/// </summary>
public class LicenseMain : BelradorUIMain
{
}
