/*
 * Debug handlers that fill NGUI grids with gacha and home banners. Each build method parents the
 * created banner objects to a grid, sets their scale back to one and calls Reposition so the grid
 * lays them out. DoHomeBannerRebuild empties the home banner grid first and then runs its
 * UIWrapContent again. Awake hooks the home banner grid's UICenterOnChild so each finished
 * centering logs the centered object.
 */
using UnityEngine;
using System.Linq;

public class APITestOther : MonoBehaviour
{
    [SerializeField]
    private UIGrid m_gachaGrid = null;
    [SerializeField]
    private UIGrid m_bannerGrid = null;
    [SerializeField]
    private UISprite m_rope = null;
    [SerializeField]
    private UIGrid m_homeBannerGrid = null;

    private void Awake()
    {
        UICenterOnChild center = m_homeBannerGrid.GetComponent<UICenterOnChild>();
        // The lambda captures center, so the log always refers to this grid's centering component.
        center.onFinished = () => { Debug.Log(center.centeredObject); };
    }

    public void DoGachaTest()
    {
        var availableGachas = MstGacha.FindAvailables();

        Debug.Log(string.Join(",", availableGachas.Select(g => g.ToString()).ToArray()));
        var gachaBanners = Gacha.GetBanners(availableGachas);
        foreach (var gachaBanner in gachaBanners) {
            m_gachaGrid.AddChild(gachaBanner.transform);
            gachaBanner.transform.localScale = Vector3.one;
        }
        m_gachaGrid.Reposition();
    }

    public void DoGachaTicketCount()
    {
        Debug.Log("ticket count: " + DataManager.Instance.GetTicketsCount("Item_ticket"));
    }

    public void DoHomeBannerTest()
    {
        var homeBanners = PersistentAssetLoader.GetHomeBannerList();
        foreach (var homeBanner in homeBanners) {
            m_bannerGrid.AddChild(homeBanner.transform);
            homeBanner.transform.localScale = Vector3.one;
        }
        m_bannerGrid.Reposition();
    }

    public void DoHomeBannerResetTest()
    {
        // Takes the grid's first child and makes UICenterOnChild scroll the home banner grid to
        // it.
        var t = m_homeBannerGrid.GetChild(0);
        var c = m_homeBannerGrid.GetComponent<UICenterOnChild>();
        c.CenterOn(t);
    }

    public void DoHomeBannerRebuild()
    {
        Debug.Log("========");

        // ClearGrid detaches children before destroying them, so only the new banners are children
        // when Reposition and WrapContent run.
        GameObjectUtil.ClearGrid(m_homeBannerGrid);
        var homeBanners = PersistentAssetLoader.GetHomeBannerList();
        foreach (var homeBanner in homeBanners) {
            Debug.Log("****");
            m_homeBannerGrid.AddChild(homeBanner.transform);
            homeBanner.transform.localScale = Vector3.one;
        }
        m_homeBannerGrid.Reposition();
        
        var wrapContent = m_homeBannerGrid.GetComponent<UIWrapContent>();
        wrapContent.WrapContent();
    }
}
