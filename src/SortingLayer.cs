/*
 * Applies the serialized sorting layer name and order to every Renderer on this GameObject, both
 * when it wakes and when the values are edited in the inspector; ExecuteInEditMode also lets Awake
 * run in the editor.
 */
using UnityEngine;

[RequireComponent( typeof(Renderer) ), ExecuteInEditMode]
public class SortingLayer : MonoBehaviour {

    [SerializeField] private int orderInLayer = default(int);
    [SerializeField, SortingLayer] private string layerName = "Default";

    private Renderer _renderer = null;

    public string LayerName {
        get {
            return layerName;
        }
        set {
            layerName = value;

            // GetComponents covers only this GameObject, not its children.
            foreach( Renderer r in GetComponents<Renderer>() ) {
                r.sortingLayerName = layerName;
            }
        }
    }

    public int OrderInLayer {
        get {
            return orderInLayer;
        }
        set {
            orderInLayer = value;

            foreach( Renderer r in GetComponents<Renderer>() ) {
                r.sortingOrder = orderInLayer;
            }
        }
    }

    private void Awake()
    {
        // The values are re-assigned through the properties so that their setters push them to the
        // renderers.
        LayerName    = this.layerName;
        OrderInLayer = this.orderInLayer;
    }

    private void OnValidate()
    {
        LayerName    = this.layerName;
        OrderInLayer = this.orderInLayer;

    }
}
class SortingLayerAttribute : PropertyAttribute {}
