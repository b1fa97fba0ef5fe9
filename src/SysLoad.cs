/*
 * Wraps scene loading and CDN downloads on the component attached to Gamemain's object. The static
 * scene loaders touch Gamemain.Instance before calling Application's load methods. Every download
 * runs as a coroutine on this component through the private Download routine, which makes one
 * request plus retryCount retries and hands the finished WWW to a success delegate or calls the
 * error delegate. DownloadAssetBundle drives Download once per content in array order. It turns
 * each bundle URL, without its query, into a subfolder and file name and passes the bytes to
 * storeFunc, stopping at the first failure.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// シーンの読み込みと、CDN からのダウンロード（テキスト・バイナリ・アセットバンドル）。
/// Gamemain のオブジェクトに載っていて、シーンをまたいでダウンロードを続けられる。
/// URL は呼び出し側が ServerInfo.CDNHost から組み立てて渡す。
/// </summary>
public class SysLoad : MonoBehaviour
{
	/// <summary>
	/// アセットバンドル1件あたりの再試行回数と間隔（秒）
	/// </summary>
	public const int ASSET_BUNDLE_RETRY_COUNT = 3;
	public const float ASSET_BUNDLE_RETRY_INTERVAL = 1f;

	/// <summary>
	/// Looked up on every access rather than cached; it returns null when Gamemain's object has no
	/// SysLoad component.
	/// </summary>
	public static SysLoad Instance
	{
		get { return Gamemain.Instance.GetComponent<SysLoad>(); }
	}

	#region シーン

	/// <summary>
	/// シーンを読み込む。今のシーンのオブジェクトは（DontDestroyOnLoad のものを除き）破棄される。
	/// </summary>
	public static void SceneLoad(string sceneName)
	{
		Prepare();
		Application.LoadLevel(sceneName);
	}

	/// <summary>
	/// ビルド番号でシーンを読み込む（戻り先シーンなど）
	/// </summary>
	public static void SceneLoad(int level)
	{
		Prepare();
		Application.LoadLevel(level);
	}

	/// <summary>
	/// 今のシーンに重ねて読み込む
	/// </summary>
	public static void SceneLoadAdditive(string sceneName)
	{
		Prepare();
		Application.LoadLevelAdditive(sceneName);
	}

	/// <summary>
	/// 今のシーンに重ねて非同期に読み込む。isDone で完了が分かる。
	/// </summary>
	public static AsyncOperation SceneLoadAdditiveAsync(string sceneName)
	{
		Prepare();
		return Application.LoadLevelAdditiveAsync(sceneName);
	}

	/// <summary>
	/// 最初のシーン読み込みより前に Gamemain（接続先と端末の初期化）を用意する
	/// </summary>
	private static void Prepare()
	{
		var main = Gamemain.Instance;
	}

	#endregion

	#region ダウンロード

	/// <summary>
	/// テキストをダウンロードする。失敗したら retryInterval 秒おいて最大 retryCount 回やり直し、
	/// それでも失敗したら errorFunc（null なら何もしない）。
	/// </summary>
	public void DownloadText(string url, Action<string> callback, Action errorFunc, int retryCount, float retryInterval)
	{
		// callback is invoked unguarded on success, so it must be non-null; errorFunc may be null
		// because Download checks it before calling.
		StartCoroutine(Download(url, retryCount, retryInterval,
			www => callback(www.text), errorFunc));
	}

	/// <summary>
	/// バイナリをダウンロードする。再試行は DownloadText と同じ。
	/// </summary>
	public void DownloadBinary(string url, Action<byte[]> callback, Action errorFunc, int retryCount, float retryInterval)
	{
		StartCoroutine(Download(url, retryCount, retryInterval,
			www => callback(www.bytes), errorFunc));
	}

	/// <summary>
	/// コンテンツを順にダウンロードするコルーチン。StartCoroutine に渡して使う。
	/// 始めに resetFunc（進捗を 0 に）、1件ごとに storeFunc（URL の無いコンテンツは skipFunc）、
	/// 全部終わったら callback。1件でも失敗（再試行しても取れない、storeFunc が例外）したら
	/// errorFunc を呼んでそこで止める。
	/// </summary>
	public IEnumerator DownloadAssetBundle(
		MstContent[] contents,
		Action<DownloadData> storeFunc,
		Action callback,
		Action skipFunc,
		Action resetFunc,
		Action errorFunc)
	{
		if (resetFunc != null)
		{
			resetFunc();
		}

		foreach (var content in contents)
		{
			if (string.IsNullOrEmpty(content.BundleUrl))
			{
				Debug.Log("*** skip download (no url): " + content.BundleName);
				if (skipFunc != null)
				{
					skipFunc();
				}
				continue;
			}

			byte[] data = null;
			// Waits for the nested coroutine to end; data is only assigned by the success
			// delegate, so null here means every attempt failed. No error delegate is passed
			// because that failure is handled just below.
			yield return StartCoroutine(Download(content.BundleUrl,
				ASSET_BUNDLE_RETRY_COUNT, ASSET_BUNDLE_RETRY_INTERVAL,
				www => data = www.bytes, null));
			if (data == null)
			{
				Debug.LogError("Download failed: " + content.BundleUrl);
				if (errorFunc != null)
				{
					errorFunc();
				}
				yield break;
			}

			string path = StripQuery(content.BundleUrl);
			var downloadData = new DownloadData(content, GetSubDirName(content, path), System.IO.Path.GetFileName(path), data);
			try
			{
				// An exception from storeFunc is treated like a failed download: it is logged,
				// errorFunc runs and no later contents are fetched.
				storeFunc(downloadData);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				if (errorFunc != null)
				{
					errorFunc();
				}
				yield break;
			}
		}

		if (callback != null)
		{
			callback();
		}
	}

	/// <summary>
	/// 1件のダウンロード。最初の1回と再試行 retryCount 回。成功なら onSuccess、全部失敗なら onError。
	/// </summary>
	private IEnumerator Download(string url, int retryCount, float retryInterval, Action<WWW> onSuccess, Action onError)
	{
		// attempt runs from 0 to retryCount, so with ASSET_BUNDLE_RETRY_COUNT 3 there are four
		// requests and up to three 1-second waits, each before a retry; the first request is not
		// delayed.
		for (int attempt = 0; attempt <= retryCount; ++attempt)
		{
			if (attempt > 0)
			{
				yield return new WaitForSeconds(retryInterval);
			}
			var www = new WWW(url);
			yield return www;
			if (string.IsNullOrEmpty(www.error))
			{
				onSuccess(www);
				yield break;
			}
			Debug.LogWarning(string.Format("Download error ({0}/{1}): {2} : {3}", attempt + 1, retryCount + 1, url, www.error));
		}
		if (onError != null)
		{
			onError();
		}
	}

	private static string StripQuery(string url)
	{
		int q = url.IndexOf('?');
		return q < 0 ? url : url.Substring(0, q);
	}

	/// <summary>
	/// zip の入っているフォルダの、カテゴリのフォルダからの相対パス。
	/// "http://host/Sound/BGM/Town/a.zip"（カテゴリ "Sound/BGM"）なら "Town"、カテゴリ直下なら空文字列。
	/// </summary>
	private static string GetSubDirName(MstContent content, string url)
	{
		string path = Uri.IsWellFormedUriString(url, UriKind.Absolute) ? new Uri(url).AbsolutePath : url;
		path = Uri.UnescapeDataString(path).TrimStart('/');
		string category = MstContent.GetCategoryName((MstContent.Category)content.BundleCategory);
		// The category prefix is removed only when followed by a slash; a path outside the
		// category, such as "Other/x/a.zip", keeps its full folder "Other/x".
		if (path.StartsWith(category + "/"))
		{
			path = path.Substring(category.Length + 1);
		}
		int slash = path.LastIndexOf('/');
		return slash < 0 ? string.Empty : path.Substring(0, slash);
	}

	#endregion
}
