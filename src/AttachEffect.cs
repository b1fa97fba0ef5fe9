/*
 * Creates a copy of a named effect prefab as a hidden child of this object, then shows or hides it
 * each frame from the serialized m_EffectActive flag. Awake must build the instance before Update
 * touches it, and GetInstanceObject returns that same child.
 */
using UnityEngine;

public class AttachEffect : MonoBehaviour {
    [SerializeField]
    private string m_PrefabName;
    [SerializeField]
    private bool m_EffectActive;

    private GameObject m_Instance;
    public GameObject GetInstanceObject { get { return m_Instance; } }
    private bool m_BuffActive = false;

    private Color m_SpriteRendererColor;

    void Awake()
    {
        GameObject asset = PersistentAssetLoader.GetEffect(m_PrefabName);
        m_Instance = Instantiate(asset) as GameObject;
        // The copy is parented first so that the local position, rotation and scale copied from
        // the asset are applied relative to this object.
        m_Instance.transform.parent = this.gameObject.transform;
        m_Instance.transform.localPosition = asset.transform.localPosition;
        m_Instance.transform.localRotation = asset.transform.localRotation;
        m_Instance.transform.localScale = asset.transform.localScale;
        m_Instance.SetActive(false);
    }

	// Update is called once per frame
	void Update ()
    {
        // m_BuffActive makes the switch-on happen once per activation; while the flag is off, the
        // child is hidden again on every frame.
        if (m_EffectActive && !m_BuffActive)
        {
            m_Instance.SetActive(true);
            m_BuffActive = true;
        }
        else if(!m_EffectActive)
        {
            m_Instance.SetActive(false);
            m_BuffActive = false;
        }
	}
}
