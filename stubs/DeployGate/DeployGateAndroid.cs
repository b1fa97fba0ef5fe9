// Stand-in for the DeployGate Android SDK: there is no DeployGate service here, so Install does nothing.
public static class DeployGateAndroid
{
	public static void Install()
	{
	}
}
