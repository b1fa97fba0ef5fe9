/*
 * Base for master records tied to an asset bundle, holding the bundle category, name, version and
 * URL behind read-only properties. The fields are protected, so subclasses such as MstUnit read
 * bundle_name directly. The protected parameterless constructor leaves them at 0 and null for
 * subclasses that start empty.
 */
using System;
using RSG;

public class UnityAssetBundleBase
{
    protected int bundle_category;
    protected string bundle_name;
    protected int bundle_version;
    protected string bundle_url;
    /// <summary>
    /// 子孫クラスからクエリなどから値復元するためにコールされる
    /// </summary>

    protected UnityAssetBundleBase()
    {

    }

    /// <summary>
    /// 代表コンストラクタ
    /// </summary>

    public UnityAssetBundleBase(
        int bundle_category,
        String bundle_name,
        int bundle_version,
        String bundle_url
        )
    {
        this.bundle_category = bundle_category;
        this.bundle_name = bundle_name;
        this.bundle_version = bundle_version;
        this.bundle_url = bundle_url;
    }

    public int BundleCategory { get { return bundle_category; } }
    public String BundleName { get { return bundle_name; } }
    public int BundleVersion { get { return bundle_version; } }
    public String BundleUrl { get { return bundle_url; } }

    public override string ToString()
    {
        return String.Format("[UnityAssetBundleBase: bundle_category={0}, bundle_name={1}, bundle_version={2}, bundle_url={3}]", bundle_category, bundle_name, bundle_version, bundle_url);
    }


}
