using UnityEngine;

/// <summary>
/// Instantiates the prefab as a sibling at this object's local transform. It then pushes the depth
/// of all its widgets up by m_offsetDepth, so it draws above or below its neighbours.
/// </summary>
public class PrefabLoader : BelradorBehaviour {
    [SerializeField][AssertNotNull]
    GameObject m_sourcePrefab;
	[SerializeField]
	int m_offsetDepth;

    GameObject m_instance;
    public GameObject Instance {
        get { return m_instance; }
    }

    protected override void Awake ()
    {
        base.Awake();
        m_instance = Instantiate(m_sourcePrefab) as GameObject;
        m_instance.transform.parent = this.transform.parent;
        m_instance.transform.localPosition = transform.localPosition;
		m_instance.transform.localScale = transform.localScale;
		m_instance.transform.localRotation = transform.localRotation;

		UIWidget widget = m_instance.GetComponent<UIWidget>();
		if( null != widget ){
			SetOffsetDepth(widget);
		}
    }

	/// <summary>
	/// GetComponentsInChildren also returns the root widget, so the root is skipped in the loop.
	/// For example, with an offset of 5, the root and each child gain 5.
	/// </summary>
	private void SetOffsetDepth(UIWidget widget){
		widget.depth += m_offsetDepth;
		UIWidget[] widgets = widget.GetComponentsInChildren<UIWidget>();
		foreach(UIWidget w in widgets){
			if( w != widget ) w.depth += m_offsetDepth;
		}
	}
}
