/*
 * Test component that loads a texture from an asset bundle file at a fixed path and assigns it to
 * two UI textures on Start.
 */
using UnityEngine;
using Belrador.System.Exception;

public class LoadAssetBundleTest : MonoBehaviour
{
    public UITexture m_texture;
    public UITexture m_texture2;

	void Start()
	{
        // Each assignment calls loadTexture separately, so the bundle file is opened twice.
        m_texture.mainTexture = loadTexture();
        m_texture2.mainTexture = loadTexture();
	}

    private Texture loadTexture()
    {
        string assetName = "ARC_0_0_0002";

        // Asset Bundle の保存先
        var manifestPath = "/Users/devuser/Library/Caches/DefaultCompany/Belrador/downloadAssetBundle/Icon/Face/ARC_0_0_0002.unity3d";

        // Asset Bundle をロード
        var assetBundle = AssetBundleManager.CreateFromFile(manifestPath);

        // Asset Bundle からアセットをロード
        if (assetBundle == null)
        {
            // A null bundle stops loading with an exception instead of returning a null texture.
            throw new ApplicationError("Loading asset from AssetBundle failed : " + manifestPath);
        }

        // The as cast gives null, not an exception, when the asset exists but is not a Texture.
        return assetBundle.Load(assetName, typeof(Texture)) as Texture;
    }
}
