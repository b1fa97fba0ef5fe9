namespace Belrador.System.Exception
{
  /// <summary>
  /// アセットバンドルからアセットを読み込めなかったことを表す。PersistentAssetLoader の Get* はこれを受けて代わりの画像などを返す。
  /// </summary>
  public class AssetBundleLoadFailed : ApplicationError
  {
    public AssetBundleLoadFailed(string message) : base(message) {
    }
  }
}
