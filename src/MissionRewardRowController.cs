/*
 * Shows one reward's icon and count; the setters only store values and mark the row dirty, and
 * Update draws once on the next frame, so values set right after instantiation are applied after
 * Start has looked up the icon.
 */
using UnityEngine;

public class MissionRewardRowController : BelradorBehaviour {
  [AssertNotNull, SerializeField] private PrefabLoader m_iconProxy;
  [AssertNotNull, SerializeField] private UILabel m_countLabel;

  private ItemIcon m_itemIcon;
  private string m_formatCount;
  private IIconSource m_iconSource;
  private int m_count;

  private bool m_invalidate;

  protected override void Awake()
  {
    base.Awake();
    // The label's authored text is kept as the count format, since Draw overwrites it.
    m_formatCount = m_countLabel.text;
  }

  void Start()
  {
    m_itemIcon = m_iconProxy.Instance.GetComponent<ItemIcon>();
  }

  void Update()
  {
    if (m_invalidate) {
      Draw();
      m_invalidate = false;
    }
  }

  private void Draw()
  {
    m_itemIcon.IconSource = m_iconSource;
    m_countLabel.text = m_formatCount.FormatWith(m_count);
  }

  public IIconSource IconSource
  {
    set {
      m_iconSource = value;
      m_invalidate = true;
    }
  }

  public int Count
  {
    set {
      m_count = value;
      m_invalidate = true;
    }
  }

}
