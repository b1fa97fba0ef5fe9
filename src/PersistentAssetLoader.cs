/*
 * Keeps downloaded asset bundles on local storage: it saves downloaded archives, checks them
 * against the master list, and loads typed assets back out of them. DownloadAsync starts a
 * coroutine on SysLoad whose per-item callback verifies the item's MD5 and then either writes the
 * archive as-is (on-demand categories) or extracts its entries, replacing each file name with its
 * ToMD5 form and reporting progress. GetAsset reverses this: it rebuilds the same folder layout
 * through CreateUnzipPath, hashes the file name the same way, extracts on-demand archives into a
 * temporary cache on first use, and opens the bundle. CheckContents marks stale or corrupted
 * entries for download again. The many Get* methods are thin wrappers that pick a category and
 * subfolder, and many of them return a placeholder when loading fails.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text.RegularExpressions;

using UnityEngine;

using Belrador.System.Exception;
using Belrador.System.Crypt;
using Belrador.System;

/// <summary>
/// 読み込みスクリプト.
/// </summary>
public class PersistentAssetLoader
{
	//===================================================
	// 定数.
	//===================================================
    public const string ASSET_DIR = "downloadAssetBundle";

    /// <summary>読込み失敗等で用いる、代替アイコン.</summary>
    public static readonly Texture UNKNOWN_ICON;
    /// <summary>読込み失敗等で用いる、代替UI用キャラクター.</summary>
    public static readonly GameObject UNKNOWN_UICHARACTER;
    /// <summary>読込み失敗等で用いる、代替イメージ.</summary>
    public static readonly Texture UNKNOWN_IMAGE;
    /// <summary>読込み失敗等で用いる、代替オーパーツイメージ.</summary>
    public static readonly Texture UNKNOWN_OOPARTS_IMAGE;

    /// <summary>
    /// Matches exactly one slash with non-empty text on both sides, e.g. "Item/abc" gives groups
    /// "Item" and "abc". Names with no slash, or with two slashes, do not match and are used whole
    /// as the asset name.
    /// </summary>
    static public Regex SUB_DIR_PATTERN = new Regex(@"^([^/]+)/([^/]+)$");

    /// <summary>
    /// 静的コンストラクタ.
    /// </summary>
    static PersistentAssetLoader()
    {
        // Placeholders come from the built-in Resources folder, so they are available before any
        // bundle has been downloaded; a missing resource leaves its field null.
        UNKNOWN_ICON = Resources.Load<Texture>("UI/Common/Placeholder/UnknownIcon");
        UNKNOWN_IMAGE = Resources.Load<Texture>("UI/Common/Placeholder/UnknownImage");
        UNKNOWN_UICHARACTER = Resources.Load<GameObject>("UI/Common/Placeholder/UnknownUICharacter");
        UNKNOWN_OOPARTS_IMAGE = Resources.Load<Texture>("UI/Common/Placeholder/UnknownOopartsImage");

        // RuntimeInfo supplies AssetBundlePath and TemporaryCachePath, which every path builder
        // here uses, so it is initialised as soon as the class is first touched.
        RuntimeInfo.Init();
    }

    //=============================================================
    // ディレクトリ初期化.
    //=============================================================
    public static void InitDirectories()
    {
        // Only the top-level folder is made here; category folders and subfolders are created
        // lazily by CreateUnzipPath when a path is prepared for writing.
        string foldername = Path.Combine(RuntimeInfo.AssetBundlePath, ASSET_DIR);

        // 先にディレクトリ構成だけ作る
        if (!Directory.Exists(foldername))
        {
            Debug.Log("Create dir : " + foldername);
            try
            {
                Directory.CreateDirectory(foldername);
            }
            catch (Exception e)
            {
                // Wraps the I/O failure with the folder path so the caller can see which location
                // could not be created; the original exception is kept as the inner exception.
                throw new Exception("AssetBundle格納ディレクトリの作成に失敗：" + foldername, e);
            }

        }
        else
        {
            Debug.Log("Dir already exists: " + foldername);
        }
        return;
    }

    //=============================================================
    // 非同期読み込み.
    //=============================================================

    /// <summary>
    /// ダウンロード処理
    /// </summary>
    /// <param name="contents"></param>
    /// <param name="callback"></param>
    /// <param name="showProgress"></param>
    /// <param name="errorFunc"></param>
    /// <param name="bootstrap">起動時のダウンロード処理の場合true</param>
    public static void DownloadAsync(
        MstContent[] contents,
        System.Action callback,
        System.Action<string, float> showProgress,
        System.Action errorFunc,
        bool bootstrap)
    {
        // The top folder must exist before the first file is written, because the per-file
        // callbacks only create the category folders and subfolders beneath it.
        InitDirectories();
        // Progress is counted in whole downloads, so it runs from 0 to contents.Length. SaveAsset
        // adds one per stored file, and UnzipAndSaveAssets adds one per archive, spread across its
        // entries. The counter is captured by all the delegates below and written by several of
        // them.
        float downloadTotal = contents.Length;
        float downloadCount = 0;

        RuntimeInfo.Init();

        SysLoad sl = SysLoad.Instance;
        // Keeps the screen awake while downloading; the completion delegate below sets it back to
        // the system setting.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        //AssetBundleダウンロード時のハッシュ検証に使用
        MD5 md5 = MD5.Create();

		// One MD5 instance serves every item in this call. SysLoad calls the first delegate for
		// each downloaded item and the second when the download is done. The next two delegates
		// only bump or reset the shared counter, and errorFunc is passed straight through.
		sl.StartCoroutine(
        	sl.DownloadAssetBundle(
	            contents,
	            (DownloadData zipData) =>
	            {
	                MstContent.Category category = (MstContent.Category)zipData.Content.BundleCategory;
	                string categoryName = zipData.Content.CategoryName;
	                string subDir = zipData.SubDirName;
	                string fileName = zipData.FileName;
	                byte[] content = zipData.ZipData;

					Debug.Log("store file category: " + categoryName + ", subDir: " + subDir + ", file: " + fileName);

                	// The hash is taken over the downloaded bytes before anything is written, so a
                	// rejected item leaves no file behind. During bootstrap the hash is still
                	// computed but is neither checked nor recorded.
                	string hash = GetMD5Hash(md5, content);
                	// The string compare is exact and case-sensitive, and GetMD5Hash returns
                	// uppercase hex without dashes, so the master hash must be in the same form to
                	// pass.
                	if (!bootstrap && hash != zipData.Content.Hash)
                	{
                    	Debug.LogError("ハッシュ値検証失敗: " + zipData.FileName + " (downloaded)" + hash + " (contents.csv)" + zipData.Content.Hash);
                    	throw new ApplicationError("ダウンロードしたファイルは破損している可能性があります。");
                	}

					// On-demand categories keep the downloaded archive as a single file and are
					// extracted later by GetAsset; other categories are extracted now, one file
					// per archive entry. Both helpers return the updated counter, which is written
					// back to the shared variable.
					if (MstContentsExtensions.IsOnDemandUnzipAsset(category))
					{
						downloadCount = SaveAsset(
							showProgress,
							categoryName,
							subDir,
							fileName,
							content,
							downloadCount,
							downloadTotal);
					}
					else
					{
	                    downloadCount = UnzipAndSaveAssets(
	                        showProgress,
	                        categoryName,
	                        subDir,
	                        content,
	                        downloadCount,
	                        downloadTotal);
					}

					// Only non-bootstrap downloads are recorded with their hash; CheckContents
					// later compares that recorded hash with the master list.
					if (!bootstrap)
					{
						DownloadedAsset.SetDownloaded(zipData.Content, hash);
					}
	            },
	            delegate
	            {
	                Screen.sleepTimeout = SleepTimeout.SystemSetting;
	                callback();
	            },
	            delegate
	            {
	                ++downloadCount;
	            },
	            delegate { downloadCount = 0; },
	            errorFunc));
    }

    /// <summary>
    /// MD5ハッシュ値取得処理
    /// </summary>
    /// <param name="md5"></param>
    /// <param name="data"></param>
    /// <returns></returns>
    private static string GetMD5Hash(MD5 md5, byte[] data)
    {
        Debug.Log("GetMD5Hash: data.length : " + data.Length);
        // BitConverter gives uppercase byte pairs joined by dashes, such as "AB-01-…". Removing
        // the dashes leaves 32 uppercase hex characters, the form compared with MstContent.Hash.
        return BitConverter.ToString(md5.ComputeHash(data)).Replace("-", string.Empty);
    }

    /// <summary>
    /// MD5ハッシュ値取得処理
    /// </summary>
    /// <param name="md5"></param>
    /// <param name="path"></param>
    /// <returns></returns>
    private static string GetMD5HashFromFile(MD5 md5, string path)
    {
        string md5String;
        // The file is read as a stream and closed before returning. File.OpenRead throws if the
        // path is absent, which is why CheckContents tests File.Exists first.
        using (FileStream fs = File.OpenRead(path))
        {
            md5String = BitConverter.ToString(md5.ComputeHash(fs)).Replace("-", string.Empty);
        }
        return md5String;
    }

    /// <summary>
    /// ダウンロードしてきたaisetBundleをアプリのストレージへコピー（保存）する
    /// </summary>
    /// <param name="showProgress"></param>
    /// <param name="category"></param>
    /// <param name="subDirName"></param>
    /// <param name="fileName"></param>
    /// <param name="zippedAssetBundle"></param>
    /// <param name="downloadCount">現在のダウンロード数</param>
    /// <param name="downloadTotal">ダウンロード総数</param>
    /// <returns>次回親から渡される現在のダウンロード数</returns>
    private static float SaveAsset(
        Action<string, float> showProgress,
        string category,string subDirName,string fileName,
        byte[] zippedAssetBundle,
        float downloadCount,
        float downloadTotal)
    {
        // Only the ToMD5 form of the name is used on disk; the original is kept just for the log
        // line. GetAsset and CheckContents apply Extensions.ToMD5 to the file name when they look
        // it up, so both sides must use the same transform.
        string originalFileName = fileName;
        fileName = fileName.ToMD5();
        Debug.Log("SaveAsset original: {0} => hashed fileName: {1}".FormatWith(originalFileName, fileName));

        // 保存先
        string outputPath = PrepareDownloadedContentsPath(category, subDirName, fileName);
        // PrepareDownloadedContentsPath has already created any missing category folder or
        // subfolder. FileMode.Create replaces an earlier copy, so a repeat download overwrites the
        // file in place.
        using (var file = new FileStream(outputPath, FileMode.Create))
        {
            // そのまま書く
            file.Write(zippedAssetBundle, 0, zippedAssetBundle.Length);
        }
        Debug.Log("Save extracted AssetBundle : " + outputPath);

        // 進捗表示更新用に進捗度を更新
        ++downloadCount;
        // Example: with 5 contents and 2 already done, the count becomes 3, progress is 0.6, and
        // the title reads "60% (3/5)".
        float progress = downloadCount / downloadTotal;
        int downloadCountText = (int)Math.Floor(downloadCount);
        string progressTitle = string.Format(
            "ダウンロード中...{0:#0%} ({1}/{2})",
            progress,
            downloadCountText,
            downloadTotal);
        // The UI callback is queued to run on the main thread instead of being called directly;
        // the title and progress values of this call are captured in the closure.
        Loom.QueueOnMainThread(() => showProgress(progressTitle, progress));

        // 親に渡す
        return downloadCount;
    }




    /// <summary>
    /// ダウンロードしてきたaisetBundleをアプリのストレージへコピー（保存）する
    /// </summary>
    /// <param name="showProgress"></param>
    /// <param name="category"></param>
    /// <param name="subDirName"></param>
    /// <param name="zippedAssetBundle"></param>
    /// <param name="downloadCount">現在のダウンロード数</param>
    /// <param name="downloadTotal">ダウンロード総数</param>
    /// <returns>次回親から渡される現在のダウンロード数</returns>
    private static float UnzipAndSaveAssets(
        Action<string, float> showProgress,
        string category,
        string subDirName,
        byte[] zippedAssetBundle,
        float downloadCount,
        float downloadTotal)
    {
        // Each archive counts as one unit of progress, split evenly across its entries, so the
        // counter advances by one per archive once all of its entries are written.
        Debug.Log("Unzip zipped assets : " + category);

        // 圧縮されているファイルの数
        float zippedContentsTotal = Zip.ContentsCount(zippedAssetBundle);

        // 解凍処理に渡すデータを扱うバッファのサイズを指定
        Zip.BufferSize = 1024 * 10;

        // UnzipEach hands over each entry's name and bytes, using the Zip.BufferSize set just
        // above. Every entry is written under the same category and subfolder, with its name
        // replaced by the ToMD5 form.
        Zip.UnzipEach(zippedAssetBundle, (name, responseData) =>
        {
            // responseDataが対象のバイト配列のためそのまま使用させていただきます

            // MD5に置き換えて難読化
            var originalName = name;
            name = name.ToMD5();
            Debug.Log("Unzip extracted file  original: {0} => hash: {1}".FormatWith(originalName, name));

            // 保存先
            string outputPath = PrepareDownloadedContentsPath(category, subDirName, name);
            // FileMode.Create overwrites an entry that was extracted by an earlier download of the
            // same archive.
            using (var file = new FileStream(outputPath, FileMode.Create))
            {
                // そのまま書く
                file.Write(responseData, 0, responseData.Length);
            }
            Debug.Log("Save extracted AssetBundle : " + outputPath);

            // 進捗表示更新用に進捗度を更新
            downloadCount += 1 / zippedContentsTotal;
            // Example: an archive with 4 entries adds 0.25 per entry. Starting from 2 of 5, after
            // two entries the count is 2.5, progress is 0.5, and the title shows "50% (2/5)"
            // because the displayed count is floored.
            float progress = downloadCount / downloadTotal;
            int downloadCountText = (int)Math.Floor(downloadCount);
            string progressTitle = string.Format(
                "ダウンロード中...{0:#0%} ({1}/{2})",
                progress,
                downloadCountText,
                downloadTotal);
            Loom.QueueOnMainThread(() => showProgress(progressTitle, progress));
        });

        GC.Collect();

        // After all entries are written the count has grown by one, up to float rounding; for
        // example three steps of 1/3 add up to about 1.
        return downloadCount;
    }

    //=============================================================
    // アセットバンドルチェック処理
    //=============================================================

    /// <summary>
    /// アセットバンドルのチェック
    /// </summary>
    /// <param name="callback"></param>
    /// <param name="progressFunc"></param>
    /// <param name="fastCheck">false:ハッシュチェックを行う trueはファイルだけ存在するかチェック</param>
    /// <returns></returns>
    public static IEnumerator CheckContents(MstContent[] contents, Action callback, Action<int, int, float> progressFunc, bool fastCheck = false)
    {
        // This is the same persistent download folder that SaveAsset writes on-demand archives
        // into.
        string basePath = Path.Combine(RuntimeInfo.AssetBundlePath, ASSET_DIR);

        // With an empty array the loop body never runs, and callback is invoked on the coroutine's
        // first step.
        int total = contents.Length;
        int count = 0;

        MD5 md5 = MD5.Create();
        foreach (MstContent content in contents)
        {
            // Yields before each entry, so the check is spread over frames, one entry per frame.
            // Progress is reported before that entry is examined; for example entry 3 of 10
            // reports (3, 10, 0.3).
            yield return null;

            count++;
            progressFunc(count, total, (float)count / total);

            var category = (MstContent.Category)content.BundleCategory;

            // Entries without a download record are skipped and left unchanged.
            DownloadedAsset downloadedAsset = DownloadedAsset.FindByPath(content.BundleName);

            if (downloadedAsset == null)
            {
                Debug.Log("SKIP: " + content.BundleName);
                continue;
            }

            // A recorded hash that differs from the master list is treated as stale without
            // looking at the disk; only a matching record leads on to the file checks below.
            Debug.Log("CHECK: " + content.BundleName);

            // ハッシュ値が変わっていた場合は再取得させる
            if (downloadedAsset.Hash != content.Hash)
            {
                // バージョンを-1にするとダウンロード対象になります
                DownloadedAsset.UpdateVersionByName(content.BundleName, -1);
            }
            else
            {
                // For on-demand categories the stored archive is found the same way SaveAsset
                // named it: BundleName is treated as a path under basePath, and only its last
                // segment is replaced by its ToMD5 form.
                if (MstContentsExtensions.IsOnDemandUnzipAsset(category))
                {
					string assetPath = Path.Combine(basePath, content.BundleName);

					//MD5へ－＞
					string assetDir = Path.GetDirectoryName(assetPath);
					string originalFileName = Path.GetFileName(assetPath);
					assetPath = Path.Combine(assetDir, Extensions.ToMD5(originalFileName));

					// A missing file is marked for download and its hash check is skipped.
					if (!File.Exists(assetPath))
		            {

		                Debug.LogError("CheckContents file not found : " + assetPath);

		                // バージョンを-1にするとダウンロード対象になります
		                DownloadedAsset.UpdateVersionByName(content.BundleName, -1);
		                continue;
		            }
		            
		            // The full check hashes the stored file and compares the result with the
		            // master hash, which catches files that still exist but whose bytes have
		            // changed.
		            if (!fastCheck)
		            {
		                string fileHash = GetMD5HashFromFile(md5, assetPath);

		                if (fileHash != content.Hash)
		                {
		                    // バージョンを-1にするとダウンロード対象になります
		                    DownloadedAsset.UpdateVersionByName(content.BundleName, -1);
		                }
		            }
                }
                else
                {
                    // Extracted categories are stored as many hashed files, which are not checked
                    // one by one. A full check marks every recorded entry of these categories for
                    // download, while a fast check leaves them as they are.
                    if (!fastCheck)
                    {
                        // バージョンを-1にするとダウンロード対象になります
                        DownloadedAsset.UpdateVersionByName(content.BundleName, -1);
                    }
                }
            }
        }
        // callback runs once, after the last entry has been examined.
        callback();
    }

    //=============================================================
    // キャッシュ削除処理
    //=============================================================
    public static void DeleteAll()
    {
        Debug.Log("Delete all assets directories.");

        // Removes the whole download folder recursively, including every category; InitDirectories
        // recreates the top folder before the next download. The extraction cache under the
        // temporary path is cleared only by DeleteOnDemandUnzipCache.
        string foldername = Path.Combine(RuntimeInfo.AssetBundlePath, ASSET_DIR);

        if (Directory.Exists(foldername))
        {
            Debug.Log("Delete dir : " + foldername);

            Directory.Delete(foldername, true);
        }
        else
        {
            Debug.Log("Directory not exists: " + foldername);
        }
        return;
    }

    //=============================================================
    // その他の読み込み
    //=============================================================

    public static AudioClip GetBGM(string code)
    {
        try
        {
            // A bundle load failure is logged and gives null, so callers must cope with a missing
            // clip.
            return GetAsset<AudioClip>(MstContent.GetCategoryName(MstContent.Category.BGM), code);
        }
        catch (AssetBundleLoadFailed e)
        {
            Debug.LogError(e.Message);
            return null;
        }
    }

    public static AudioClip GetSE(string code)
    {
        try
        {
            // Same handling as BGM: the failure is logged and null is returned.
            return GetAsset<AudioClip>(MstContent.GetCategoryName(MstContent.Category.SE), code);
        }
        catch (AssetBundleLoadFailed e)
        {
            Debug.LogError(e.Message);
            return null;
        }
    }

	public static AudioClip GetVoice(string code)
	{
		// Unlike the BGM and SE getters, this one does not catch failures; they reach the caller.
		return GetAsset<AudioClip>(MstContent.GetCategoryName(MstContent.Category.Voice), code);
	}

    public static GameObject GetLive2DData(string code)
    {
        // Returns the bundle's prefab itself, not an instance.
        return GetAsset<GameObject>(MstContent.GetCategoryName(MstContent.Category.Live2D), code);
    }
    public static Texture2D GetLive2DTexture(string name)
    {
        // Live2D textures sit in a "Textures" subfolder of the Live2D category; the name is joined
        // as "Textures/name" and split again by GetAsset.
        return GetAsset<Texture2D>(MstContent.GetCategoryName(MstContent.Category.Live2D), "Textures", name);
    }

    /// <summary>
    /// ガチャバナー取得処理
    /// </summary>
    /// <param name="code">ガチャのコード</param>
    /// <returns>ガチャバナー</returns>
    public static GameObject GetGachaBanner(string code)
    {
        // とってくる
        GameObject gachaBannerContainter = GetGachaBannerContainerObj();
        // The container prefab holds one child per gacha code. Find looks the code up as a child
        // name, and an unknown code throws instead of returning a placeholder.
        Transform targetBanner = gachaBannerContainter.transform.Find(code);

        if (targetBanner == null)
        {
            throw new ApplicationError("Banner not found : " + code);
        }

        // 中身出す
        Transform gachaBanner = targetBanner.transform.FindChild("GachaBanner");

        // Prefabにしてみる
        GameObject gachaBannerObj = gachaBanner.gameObject;
        // Instantiates a copy, so the caller can change or destroy it without affecting the
        // container loaded from the bundle.
        GameObject instance = UnityEngine.Object.Instantiate(gachaBannerObj) as GameObject;

        // 返す
        return instance;
    }

    public static GameObject GetGachaText(string code)
    {
        // とってくる
        GameObject gachaBannerContainer = GetGachaBannerContainerObj();
        // Same lookup as GetGachaBanner, but it takes the "GachaText" child.
        Transform targetBanner = gachaBannerContainer.transform.Find(code);

        // 中身出す
        Transform gachaText = targetBanner.transform.FindChild("GachaText");

        // Prefabにしてみる
        GameObject gachaTextObj = gachaText.gameObject;
        GameObject instance = UnityEngine.Object.Instantiate(gachaTextObj) as GameObject;

        // 返す
        return instance;
    }

    public static GameObject GetGachaBannerContainerObj()
    {
        // Both gacha getters load this container from the Banner category on every call.
        return GetAsset<GameObject>(MstContent.GetCategoryName(MstContent.Category.Banner), "GachaBannerContainer");
    }

    /// <summary>
    /// ホームバナー取得処理
    /// </summary>
    /// <returns>ホームバナー画像リスト</returns>
    public static GameObject[] GetHomeBannerList()
    {
        List<GameObject> tmpList = new List<GameObject>();

        GameObject homeBannerContainerObj = GetAsset<GameObject>(MstContent.GetCategoryName(MstContent.Category.Banner), "HomeBannerContainer");

        // Each child of the container is instantiated in order, so the array matches the child
        // order; an empty container gives an empty array.
        int childCount = homeBannerContainerObj.transform.childCount;

        for (int index = 0; index < childCount; index++)
        {
            GameObject target = homeBannerContainerObj.transform.GetChild(index).gameObject;

            tmpList.Add(UnityEngine.Object.Instantiate(target) as GameObject);
        }

        return tmpList.ToArray();
    }

    public static Texture GetAccessoryIcon(string code)
    {
        try
        {
            // When AssetBundleLoadFailed reaches an icon getter, it logs the message and returns
            // UNKNOWN_ICON instead of throwing.
            return GetAsset<Texture>(MstContent.GetCategoryName(MstContent.Category.Icon), "Accessory", code);
        }
        catch (AssetBundleLoadFailed e)
        {
            Debug.LogError(e.Message);
            return UNKNOWN_ICON;
        }
    }

    public static Texture GetDressupPartsIcon(string code)
    {
        try
        {
            return GetAsset<Texture>(MstContent.GetCategoryName(MstContent.Category.Icon), "DressupParts", code);
        }
        catch (AssetBundleLoadFailed e)
        {
            Debug.LogError(e.Message);
            return UNKNOWN_ICON;
        }
    }

    public static Texture GetFaceIcon(string code)
    {
        try
        {
            return GetAsset<Texture>(MstContent.GetCategoryName(MstContent.Category.Icon), "Face", code);
        }
        catch (AssetBundleLoadFailed e)
        {
            Debug.LogError(e.Message);
            return UNKNOWN_ICON;
        }
    }

    public static Texture GetWeaponIcon(string code)
    {
        try
        {
            return GetAsset<Texture>(MstContent.GetCategoryName(MstContent.Category.Icon), "Weapon", code);
        }
        catch (AssetBundleLoadFailed e)
        {
            Debug.LogError(e.Message);
            return UNKNOWN_ICON;
        }
    }

    public static Texture GetItemIcon(string code)
    {
        try
        {
            return GetAsset<Texture>(MstContent.GetCategoryName(MstContent.Category.Icon), "Item", code);
        }
        catch (AssetBundleLoadFailed e)
        {
            Debug.LogError(e.Message);
            return UNKNOWN_ICON;
        }
    }

    public static Texture GetOthertemIcon(string code)
    {
        try
        {
            return GetAsset<Texture>(MstContent.GetCategoryName(MstContent.Category.Icon), "OtherItem", code);
        }
        catch (AssetBundleLoadFailed e)
        {
            Debug.LogError(e.Message);
            return UNKNOWN_ICON;
        }
    }

    public static Texture GetOopartsIcon(string code)
    {
        try
        {
            // Ooparts icons are read from the Image category rather than Icon, and on failure they
            // fall back to the Ooparts placeholder image.
            return GetAsset<Texture>(MstContent.GetCategoryName(MstContent.Category.Image), "Ooparts", code);
        }
        catch (AssetBundleLoadFailed e)
        {
            Debug.LogError(e.Message);
            return UNKNOWN_OOPARTS_IMAGE;
        }
    }

    public static Texture GetEvolveMaterialIcon(string code)
    {
        try
        {
            return GetAsset<Texture>(MstContent.GetCategoryName(MstContent.Category.Icon), "Evolve", code);
        }
        catch (AssetBundleLoadFailed e)
        {
            Debug.LogError(e.Message);
            return UNKNOWN_ICON;
        }
    }

    public static Texture GetEnemyIcon(string code)
    {
        try
        {
            return GetAsset<Texture>(MstContent.GetCategoryName(MstContent.Category.Icon), "Enemy", code);
        }
        catch (AssetBundleLoadFailed e)
        {
            Debug.LogError(e.Message);
            return UNKNOWN_ICON;
        }
    }

    public static Texture GetCharacterImage(string code)
    {
        try
        {
            // On failure this returns the image placeholder without logging.
            return GetAsset<Texture>(MstContent.GetCategoryName(MstContent.Category.Image), "Character", code);
        }
        catch (AssetBundleLoadFailed)
        {
            return UNKNOWN_IMAGE;
        }
    }

    public static Texture GetItemImage(string code)
    {
        // No fallback here: failures reach the caller.
        return GetAsset<Texture>(MstContent.GetCategoryName(MstContent.Category.Image), "Item", code);
    }

    public static Texture GetOtherItemImage(string code)
    {
        try
        {
            return GetAsset<Texture>(MstContent.GetCategoryName(MstContent.Category.Image), "OtherItem", code);
        }
        catch (AssetBundleLoadFailed e)
        {
            Debug.LogError(e.Message);
            // The fallback is the icon placeholder, not UNKNOWN_IMAGE.
            return UNKNOWN_ICON;
        }
    }

    public static Texture GetWeaponImage(string code)
    {
        return GetAsset<Texture>(MstContent.GetCategoryName(MstContent.Category.Image), "Weapon", code);
    }

    public static Texture GetOopartsImage(string code)
    {
        try
        {
            return GetAsset<Texture>(MstContent.GetCategoryName(MstContent.Category.Image), "Ooparts", code);
        }
        catch (AssetBundleLoadFailed e)
        {
            Debug.LogError(e.Message);
            return UNKNOWN_OOPARTS_IMAGE;
        }
    }

    public static Texture GetEvolveMaterialImage(string code)
    {
        try
        {
            return GetAsset<Texture>(MstContent.GetCategoryName(MstContent.Category.Image), "Evolve", code);
        }
        catch (AssetBundleLoadFailed e)
        {
            Debug.LogError(e.Message);
            return UNKNOWN_ICON;
        }
    }

    /// <summary>
    /// NPC用イメージ読み込み処理
    /// </summary>
    /// <param name="code"></param>
    /// <returns></returns>
    public static Texture GetNPCImage(string code)
    {
        try
        {
            return GetAsset<Texture>(MstContent.GetCategoryName(MstContent.Category.Image), "NPC", code);
        }
        catch (AssetBundleLoadFailed e)
        {
            Debug.LogError(e.Message);
            return UNKNOWN_ICON;
        }
    }

    /// <summary>
    /// UiCharctr取得処理
    /// </summary>
    /// <param name="subCategory"></param>
    /// <param name="code"></param>
    /// <returns></returns>
    public static GameObject GetUICharacter(string subCategory, string code)
    {
        try
        {
            // On failure the placeholder prefab itself is returned; this method does not
            // instantiate anything.
            return GetAsset<GameObject>(MstContent.GetCategoryName(MstContent.Category.UICharacter), subCategory, code);
        }
        catch (AssetBundleLoadFailed)
        {
            return UNKNOWN_UICHARACTER;
        }
    }

    public static GameObject GetUICharacter(string code)
    {
        // Same as the two-part overload, but the path has no subfolder.
        try { return GetAsset<GameObject>(MstContent.GetCategoryName(MstContent.Category.UICharacter), code); }
        catch (AssetBundleLoadFailed) { return UNKNOWN_UICHARACTER; }
    }

    /// <summary>
    /// バトルテキスト読み込み処理
    /// </summary>
    /// <param name="code">カテゴリ無し</param>
    /// <returns>テキスト</returns>
    public static string GetBattleText(string code)
    {
        // Returns the raw text of a TextAsset; failures are not caught here.
        return GetAsset<TextAsset>(MstContent.GetCategoryName(MstContent.Category.BattleText), code).text;
    }

    /// <summary>
    /// オーバーライド版
    /// カテゴリ有無版
    /// </summary>
    /// <param name="subCategory">カテゴリ名</param>
    /// <param name="code"></param>
    /// <returns></returns>
    public static string GetBattleText(string subCategory, string code)
    {
        // A load failure gives an empty string instead of an exception.
        try { return GetAsset<TextAsset>(MstContent.GetCategoryName(MstContent.Category.BattleText), subCategory, code).text; }
        catch (AssetBundleLoadFailed) { return string.Empty; }
    }

    /// <summary>
    /// ショートストーリー取得処理
    /// </summary>
    /// <typeparam name="T">ShortStory,BattleShortStory</typeparam>
    /// <param name="code"></param>
    /// <returns></returns>
    public static T GetShortStory<T>(string code) where T : Component
    {
        // Only the two story component types are accepted; any other T is rejected before anything
        // is loaded.
        if (typeof(T) != typeof(ShortStory) && typeof(T) != typeof(BattleShortStory))
        {
            throw new ApplicationError("ショートストーリーの型の指定に誤り：" + typeof(T).Name);
        }
        GameObject shortStoryObj = GetAsset<GameObject>(MstContent.GetCategoryName(MstContent.Category.ShortStory), code);
        // The prefab is instantiated first and the component is taken from the copy, so each call
        // produces a new object.
        GameObject shortStoryGameObject = UnityEngine.Object.Instantiate(shortStoryObj) as GameObject;
        T shortStoryComponent = shortStoryGameObject.GetComponent<T>();

        if (shortStoryComponent == null)
        {
            throw new ApplicationError("ショートストーリーのインスタンス生成に失敗: " + code);
        }

        return shortStoryComponent;
    }

    /// <summary>
    /// チュートリアル読み込み処理
    /// </summary>
    /// <param name="code"></param>
    /// <returns></returns>
    public static GameObject GetTutorial(string code)
    {
        try
        {
            // A texture and two fonts are loaded first from the Tutorial category through the bool
            // overload of GetAsset, and their results are discarded. An AssetBundleLoadFailed from
            // any of them stops the method before the prefab is loaded.
            GetAsset<Texture>(MstContent.GetCategoryName(MstContent.Category.Tutorial),
                                "Tutorial", true);
            GetAsset<Font>(MstContent.GetCategoryName(MstContent.Category.Tutorial),
                                "SoftGothicBold", true);
            GetAsset<Font>(MstContent.GetCategoryName(MstContent.Category.Tutorial),
                                "Shinmarugo", true);

            return GetAsset<GameObject>(MstContent.GetCategoryName(MstContent.Category.Tutorial), code);
        }
        catch (AssetBundleLoadFailed e)
        {
            Debug.LogException(e);

            return null;
        }
    }

    /// <summary>
    /// チュートリアルスクリーンショット読み込み処理
    /// </summary>
    /// <param name="code"></param>
    /// <returns></returns>
    public static Texture GetTutorialScreenShot(string code)
    {
        try
        {
            // Screenshots are textures in the Tutorial category with no subfolder; on failure the
            // icon placeholder is returned.
            return GetAsset<Texture>(MstContent.GetCategoryName(MstContent.Category.Tutorial), code);
        }
        catch (AssetBundleLoadFailed)
        {
            return UNKNOWN_ICON;
        }
    }


    // ==戦闘==

    /// <summary>
    /// エフェクト取得処理
    /// </summary>
    /// <param name="code"></param>
    /// <returns></returns>
    public static GameObject GetEffect(string code)
    {
        // Returns the bundle's prefab itself, unlike the battle getters below, which instantiate.
        return GetAsset<GameObject>(MstContent.GetCategoryName(MstContent.Category.Effect), code);
    }

    public static GameObject GetCharacterUnit(string bundleName)
    {
        // The first three characters name the family subfolder; for example "abc123" is loaded
        // from CharacterUnit/abc/abc123. Shorter names cannot form a family and are rejected.
        if (bundleName.Length < 3)
        {
            throw new ApplicationError("Unitのバンドル名が不正です。: " + bundleName);
        }

        string family = bundleName.Substring(0, 3);

        GameObject obj = GetAsset<GameObject>(MstContent.GetCategoryName(MstContent.Category.CharacterUnit), family, bundleName);
        // Each call returns a fresh instance.
        return UnityEngine.Object.Instantiate(obj) as GameObject;
    }

    /// <summary>
    /// 武器の読み込み
    /// </summary>
    /// <param name="bundleName"></param>
    /// <returns></returns>
    public static GameObject GetWeapon(string bundleName)
    {
        GameObject obj = GetAsset<GameObject>(MstContent.GetCategoryName(MstContent.Category.Weapon), bundleName);
        return UnityEngine.Object.Instantiate(obj) as GameObject;
    }

    /// <summary>
    /// 法具の読み込み
    /// </summary>
    /// <param name="bundleName"></param>
    /// <returns></returns>
    public static GameObject GetBless(string bundleName)
    {
        GameObject obj = GetAsset<GameObject>(MstContent.GetCategoryName(MstContent.Category.Bless), bundleName);
        return UnityEngine.Object.Instantiate(obj) as GameObject;
    }

    public static GameObject GetEnemy(string code)
    {
        // The enemy master row supplies both the family subfolder and the bundle name; the code
        // itself does not appear in the path.
        MstEnemy mstEnemy = MstEnemy.FindByCode(code);

        GameObject enemyObj = GetAsset<GameObject>(MstContent.GetCategoryName(MstContent.Category.Enemy), mstEnemy.FamilyName, mstEnemy.BundleName);

        return UnityEngine.Object.Instantiate(enemyObj) as GameObject;
    }

    public static GameObject GetStage(string bundleName)
    {
        GameObject obj = GetAsset<GameObject>(MstContent.GetCategoryName(MstContent.Category.Stage), bundleName);
        return UnityEngine.Object.Instantiate(obj) as GameObject;
    }

    public static GameObject GetMovie(string bundleName)
    {
        GameObject obj = GetAsset<GameObject>(MstContent.GetCategoryName(MstContent.Category.Movie), bundleName);
        return UnityEngine.Object.Instantiate(obj) as GameObject;
    }

	/// <summary>
	/// アセットの読み込み
	/// </summary>
	/// <typeparam name="T"></typeparam>
	/// <param name="categoryName"></param>
	/// <param name="assetName"></param>
	/// <param name="shared"></param>
	/// <returns></returns>
	private static T GetAsset<T>(string categoryName, string assetName, bool shared = false)
	where T : UnityEngine.Object
	{
		// カテゴリ指定の有無
		string subCategory = string.Empty;
		// A name like "Item/abc" gives subCategory "Item" and assetName "abc". Any other name
		// leaves subCategory empty and is used whole; for example "/abc", produced by an empty
		// subfolder, keeps its slash.
		Match subDirPatternResult = SUB_DIR_PATTERN.Match(assetName);
		if (subDirPatternResult.Success)
		{
			subCategory = subDirPatternResult.Groups[1].Value;
			assetName = subDirPatternResult.Groups[2].Value;
		}
		
		string unzipPath;
		AssetBundle assetBundle = null;
		// Builds the failure handler. It opens a retry-or-abort dialog on the main game object,
		// where retry calls GetAsset again with the captured variables and abort returns to the
		// title. The handler only opens the dialog, and GetAsset returns null right after calling
		// it.
		System.Action<System.Exception> retry = (ex) =>
		{
			var main = Gamemain.Instance;
			ErrorDialog.OpenRetryOrAbortDialog(
				main.gameObject,
				"ファイル読み込み失敗",
				"ファイルの読み込みに失敗しました。\nストレージの空き容量不足やアプリ外からのキャッシュ削除などにより、ファイルが破損している可能性があります。\nタイトル画面の【データ修復】により復旧できる可能性があります。",
				() => { GetAsset<T>(categoryName, assetName, shared); },
				() => { CommonUIMain.GotoTitleForcibly(); }
			);
		};
        try
        {
			string assetDir = string.Empty;
			string fileName = string.Empty;

                // ファイルは解凍して保存しておき以降はそちらを使う
                if (MstContentsExtensions.IsOnDemandUnzipAsset(MstContent.GetCategoryByName(categoryName)))
                {

					// ダウンロードした圧縮済みファイル
					string zipped = GetDownloadedContentsPath(categoryName, subCategory, assetName);
	
					// On-demand archives are stored per platform: an _iPhone.zip or _Android.zip
					// suffix is added to the readable path before its file name is hashed.
					if (ClientInfo.DeviceType.IsIPhone)
					{
						zipped = zipped + "_iPhone.zip";
					}
					else
					{
						zipped = zipped + "_Android.zip";
					}


					//MD5へ－＞
					string zippedDir = Path.GetDirectoryName(zipped);
					string originalFileName = Path.GetFileName(zipped);
					// Only the file name is hashed; the category, subfolder and _SHARED folders
					// built by CreateUnzipPath keep their readable names.
					zipped = Path.Combine(zippedDir, Extensions.ToMD5(originalFileName));

                    // 解凍先
                    unzipPath = PrepareOnDemandUnzipPath(categoryName, subCategory, assetName) + ".unity3d";
					
					//MD5へ－＞
					assetDir = Path.GetDirectoryName(unzipPath);
					// The extracted bundle lives under the temporary cache's unzip folder with a
					// .unity3d suffix, and its file name is hashed as well.
					fileName = Path.GetFileName(unzipPath);
					unzipPath = Path.Combine(assetDir, Extensions.ToMD5(fileName));

                    // Extraction happens only when the cached bundle is missing, so later loads
                    // reuse it until DeleteOnDemandUnzipCache removes the cache folder.
                    if (!File.Exists(unzipPath))
                    {
                        Zip.UnzipFile(zipped, unzipPath, null);
                    }
                }
                else
                {
                    // ダウンロードできたデータ自体
                    unzipPath = GetDownloadedContentsPath(categoryName, subCategory, assetName) + ".unity3d";
					
					// Other categories were extracted when they were downloaded, so the bundle is
					// expected in the persistent folder at the hashed form of the name plus
					// .unity3d.
					assetDir = Path.GetDirectoryName(unzipPath);
					fileName = Path.GetFileName(unzipPath);

					//MD5へ－＞
					unzipPath = Path.Combine(assetDir, Extensions.ToMD5(fileName));
                }
                
				Debug.Log("*** load asset from downloaded file: " + unzipPath);

				// The bundle is opened from the resolved hashed path; a null result becomes an
				// error that names both the hashed path and the readable one.
				assetBundle = AssetBundleManager.CreateFromFile(unzipPath);

				if (assetBundle == null)
                {
                	// Rebuilds the readable, pre-hash path only for the error message.
                	string path  = Path.Combine(assetDir, fileName);
                	
                    throw new ApplicationError(
						"Loading asset from AssetBundle failed (md5 path): {0}, (original): {1} "
							.FormatWith(unzipPath, path));
                }
        }
        catch (AssetBundleLoadFailed e)
        {
            // Both caught failures log the exception, show the retry dialog and return null, so
            // the caller receives null instead of an exception.
            Debug.LogException(e);
            retry(e);
            return null;
        }
        catch (FileNotFoundException e)
        {
            Debug.LogException(e);
            retry(e);
            return null;
        }

        // アセットを返す
        T asset = assetBundle.Load(assetName, typeof(T)) as T;

        // A bundle can open yet hold no asset with that bare name and type; that case throws
        // instead of returning null.
        if (asset == null)
        {
            throw new ApplicationError("Loading asset failed ; " + assetName);
        }

        return asset;
    }

	/// <summary>
	/// ローカルに保存されているアセットを探す
	/// </summary>
	/// <typeparam name="T">アセットの型</typeparam>
	/// <param name="subCategory">サブカテゴリ名</param>
	/// <param name="assetName">アセット名</param>
	/// <returns>アセット</returns>
    private static T GetAsset<T>(string categoryName, string subCategory, string assetName)
        where T : UnityEngine.Object
    {
        // Joins the parts so the two-argument overload can split them again with SUB_DIR_PATTERN;
        // for example ("Icon", "Item", "abc") becomes "Item/abc".
        string path = subCategory + "/" + assetName;
        return GetAsset<T>(categoryName, path);
    }

    /// <summary>
    /// 型に対応する拡張子を返す.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <returns></returns>
    private static string GetSuffix<T>()
    {
        if (typeof(T) == typeof(GameObject))
        {
            return "prefab";
        }
        else if (typeof(T) == typeof(AudioClip))
        {
            return "mp3";
        }
        else if (typeof(T) == typeof(Texture))
        {
            return "png";
        }
        else if (typeof(T) == typeof(Texture2D))
        {
            return "png";
        }
        else if (typeof(T) == typeof(TextAsset))
        {
            return "txt";
        }

        return "asset";
    }

	/// <summary>
	/// ダウンロードしてきたファイルの格納先を取得する
	/// </summary>
	/// <param name="category"></param>
	/// <returns></returns>
    private static string PrepareDownloadedContentsPath(
        string category, string subDir, string name)
    {
        // Used when writing: missing folders are created along the way.
        return CreateUnzipPath(RuntimeInfo.AssetBundlePath, category, subDir, name, true);
    }

	/// <summary>
	/// ダウンロードしてきたファイルの格納先を取得する
	/// </summary>
	/// <param name="category"></param>
	/// <returns></returns>
    private static string GetDownloadedContentsPath(
        string category, string subDir, string name)
    {
        // Used when reading: the path is only computed, and no folder is created.
        return CreateUnzipPath(RuntimeInfo.AssetBundlePath, category, subDir, name, false);
    }

    /// <summary>
    /// オンデマンドダウンロード対象コンテンツの格納先を取得する
    /// </summary>
    ///
    /// <param name="category"></param>
    /// <returns></returns>
    private static string PrepareOnDemandUnzipPath(
        string category, string subDir, string name)
    {
        // On-demand bundles are extracted under the temporary cache rather than the persistent
        // folder. Folders are created here because extraction writes into them.
        string downloadTempCachePath = Path.Combine(
            RuntimeInfo.TemporaryCachePath, "unzip");
        return CreateUnzipPath(downloadTempCachePath, category, subDir, name, true);
    }

    /// <summary>
    /// オンデマンドダウンロード対象コンテンツの解凍済みキャッシュを削除する
    /// </summary>
    public static void DeleteOnDemandUnzipCache()
    {
        string downloadCachePath = Path.Combine(RuntimeInfo.TemporaryCachePath, "unzip");
        if (Directory.Exists(downloadCachePath))
        {
            // Moveするとファイルの読み取り専用だけは解除されるようだ
            string tempPath = downloadCachePath + "~delete";
            // Once the cache folder is gone, GetAsset no longer finds an extracted bundle and
            // extracts it again from the stored archive.
            Directory.Move(downloadCachePath, tempPath);
            Directory.Delete(tempPath, true);
        }
    }

    /// <summary>
    /// ダウンロードファイルの格納先を作る
    /// </summary>
    /// <param name="basePath"></param>
    /// <param name="category"></param>
    /// <param name="subDir"></param>
    /// <param name="name"></param>
    /// <param name="forOutput"></param>
    /// <returns></returns>
    private static string CreateUnzipPath(string basePath, string category, string subDir, string name, bool forOutput = true)
    {
        Debug.Log(string.Format("*** GetDestPath category: {0}, subDir: {1}, name: {2}", category, subDir, name));

		// Layout is basePath/downloadAssetBundle/category[/subDir][/_SHARED]/name, and folders are
		// created only when forOutput is true.
		string path = Path.Combine(basePath, ASSET_DIR);
		path = Path.Combine(path, category);
		
        if (forOutput && !Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }

        // An empty subDir adds no level, so category-level assets sit directly in the category
        // folder.
        if (subDir != string.Empty)
        {
            path = Path.Combine(path, subDir);

            if (forOutput && !Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
        }

        // _SHARED_付きの場合/_SHARED_を格納先のディレクトリとして使用し_SHARED_以降をファイル名にする
        string assetBundleName = name;
        // The pattern is built on every call. Example: the name "_SHARED_common" in category
        // "Tutorial" with no subDir gives …/Tutorial/_SHARED/common. A name that is exactly
        // "_SHARED_" does not match, because at least one character must follow.
        Regex sharedPattern = new Regex(@"^_SHARED_(?<filename>.+)");
        Match sharedResult = sharedPattern.Match(assetBundleName);
        if (sharedResult.Success)
        {
            path = Path.Combine(path, "_SHARED");
            if (forOutput && !Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            assetBundleName = sharedResult.Groups["filename"].Value;
        }

        path = Path.Combine(path, assetBundleName);

        return path;
    }

}
