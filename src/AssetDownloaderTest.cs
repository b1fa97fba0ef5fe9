/*
 * Downloads a zip of asset bundles, writes each entry under persistentDataPath, then loads one
 * texture from each of three bundles into the UITextures. Update calls whatever method
 * m_currentState points to each frame; DownloadZip and DisplayTexture set it to null when done, so
 * each step runs once. DoTest starts the sequence again.
 */
using UnityEngine;
using System;
using System.Collections;
using System.IO;
using Belrador.System.Crypt;

public class AssetDownloaderTest : MonoBehaviour
{
    public UITexture[] m_textures;

    /// <summary>
    /// Null means idle; otherwise Update calls it every frame.
    /// </summary>
    private System.Action m_currentState;
    private string[] m_textureNames = new string[] { "ARC_0_1_0001", "ARC_0_1_0002", "ARC_0_1_0003" };

    void Start()
    {
        m_currentState = DownloadZip;
    }

    void Update()
    {
        if (m_currentState != null) {
            m_currentState();
        }
    }

    public void DoTest()
    {
        m_currentState = DownloadZip;
    }

    void DownloadZip()
    {
        StartCoroutine(DownloadAssetBundle(() => {
            m_currentState = DisplayTexture;
        }));
        // Cleared at once so the next frame does not start a second download; the coroutine's
        // callback sets DisplayTexture after every entry is written.
        m_currentState = null;
    }

    void DisplayTexture()
    {
        // m_textures needs at least as many entries as m_textureNames, three here.
        for (int i = 0; i < m_textureNames.Length; i++) {
            m_textures[i].mainTexture = LoadFromAssetBundle<Texture>(m_textureNames[i]);
        }
        m_currentState = null;
    }

    IEnumerator DownloadAssetBundle(System.Action callback)
    {
        WWW www = new WWW("http://localhost:3000/dummy/UICharacter/ARC/ARC_iPhone.zip");
        yield return www;
        Zip.UnzipEach(www.bytes, (name, data) => {
            var path = Path.Combine(Application.persistentDataPath, name);
            // Skips entry names that would resolve outside persistentDataPath, such as ones with
            // ".." segments or absolute paths, which Path.Combine returns unchanged.
            if (!IsInsideFolder(Application.persistentDataPath, path)) {
                Debug.LogWarning("skipped zip entry: " + name);
                return;
            }
            var fs = new FileStream(path, FileMode.Create);
            fs.Write(data, 0, data.Length);
            fs.Close();
        });
        callback();
    }

    private static bool IsInsideFolder(string baseDir, string path)
    {
        var fullBase = Path.GetFullPath(string.IsNullOrEmpty(baseDir) ? "." : baseDir);
        // The trailing separator stops a sibling such as "/data2/x" from matching base "/data" by
        // plain prefix.
        if (!fullBase.EndsWith(Path.DirectorySeparatorChar.ToString())) {
            fullBase += Path.DirectorySeparatorChar;
        }
        return Path.GetFullPath(path).StartsWith(fullBase, StringComparison.Ordinal);
    }

    private T LoadFromAssetBundle<T>(string name) where T : UnityEngine.Object
    {
        // Each bundle is expected as "<name>.unity3d" in persistentDataPath, for example
        // ARC_0_1_0001.unity3d.
        var assetBundlePath = Path.Combine(Application.persistentDataPath, name + ".unity3d");
        Debug.Log("assetBundlePath: " + assetBundlePath);
        var bundle = AssetBundle.CreateFromFile(assetBundlePath);
        return bundle.Load(name, typeof(T)) as T;
    }
}
