/*
 * Draws a character icon with its element backgrounds. Setting IconSource only marks the icon
 * dirty, and the next Update redraws it once, so several assignments in one frame cause a single
 * draw.
 */
using UnityEngine;

/// <summary>
/// キャラ画像表示
/// </summary>
public class EnemyIcon : MonoBehaviour
{
    [SerializeField]
    private UISprite m_backgroundNone;
    [SerializeField]
    private UISprite m_backgroundFire;    // 属性 - 火.
    [SerializeField]
    private UISprite m_backgroundWater;   // 属性 - 水.
    [SerializeField]
    private UISprite m_backgroundThunder; // 属性 - 雷.
    [SerializeField]
    private UISprite[] m_elementTypes;
    [SerializeField]
    private UITexture m_icon;           // キャラクター画像

    protected bool m_invalidate;

    private IIconSource m_iconSource;

    public IIconSource IconSource
    {
        get
        {
            return m_iconSource;
        }
        set
        {
            m_iconSource = value;
            m_invalidate = true;
        }
    }

    void Awake()
    {
    }

    void Update()
    {
        // The source must be non-null by the time Update draws, since DrawIcon reads its texture
        // and element type.
        if(m_invalidate)
        {
            DrawIcon();
            m_invalidate = false;
        }
    }

    void DrawIcon()
    {
        m_icon.mainTexture = m_iconSource.IconTexture;

        int elementType = m_iconSource.ElementType;

        // One background is shown when the element is NON, FIRE, WATER or THUNDER; any other value
        // hides all four.
        m_backgroundNone.gameObject.SetActive(elementType == (int)DefineList.ELEMENT_LIST.NON);
        m_backgroundFire.gameObject.SetActive(elementType == (int)DefineList.ELEMENT_LIST.FIRE);
        m_backgroundWater.gameObject.SetActive(elementType == (int)DefineList.ELEMENT_LIST.WATER);
        m_backgroundThunder.gameObject.SetActive(elementType == (int)DefineList.ELEMENT_LIST.THUNDER);
        SetElement(m_iconSource.ElementType);

        // UIの深度はcontainerに依存するので、深度を再設定する
        NGUIUtility.AdjustUIDepth(gameObject, transform.parent.gameObject);
    }
    
    private void SetElement(int elementType)
    {
        // The loop stops after THUNDER even if MAX lies further on.
        for (int type = (int)DefineList.ELEMENT_LIST.FIRE; type < (int)DefineList.ELEMENT_LIST.MAX; ++type)
        {
            if (type > (int)DefineList.ELEMENT_LIST.THUNDER)
            {
                break;
            }
            // Entries are indexed from FIRE's value minus one, so for an element of WATER only the
            // WATER entry is turned on.
            m_elementTypes[type - 1].gameObject.SetActive(type == elementType);
        }
    }
}
