/// <summary>
/// クリップボード。プラットフォームごとの実装のうち、この実行環境では UniClipboardHelper.PC を使う。
/// </summary>
public static class ClipboradHelper
{
	public static string clipBoard
	{
		get { return UniClipboardHelper.PC.clipBoard; }
		set { UniClipboardHelper.PC.clipBoard = value; }
	}
}
