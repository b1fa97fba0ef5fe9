/*
 * Static helpers for Unity objects: copying a component's public fields, emptying an NGUI grid,
 * finding cameras by culling layer and scaling particle start sizes. GetCameraForObject goes
 * through the int overload to the string overload, which returns the first camera whose culling
 * mask includes that layer, or null.
 */
using UnityEngine;
using System;

public class GameObjectUtil : MonoBehaviour
{
    public static T CopyComponent<T>(T original, GameObject destination) where T : Component
    {
        Type type = original.GetType();
        Component copy = destination.AddComponent(type);
        // GetFields with no flags returns only public fields, so private serialized fields and
        // properties are not copied.
        System.Reflection.FieldInfo[] fields = type.GetFields();
        foreach (System.Reflection.FieldInfo field in fields)
        {
            field.SetValue(copy, field.GetValue(original));
        }
        return copy as T;
    }
    public static void ClearGrid(UIGrid target)
    {
        Debug.Log("[GameObjectUtil.ClearGrid] childCount: {0}".FormatWith(target.transform.childCount));
        // Detaching removes the child from childCount at once; Destroy alone only takes effect at
        // the end of the frame, so without it the loop would never end.
        while (0 < target.transform.childCount) {
            var child = target.transform.GetChild(0);
            Debug.Log("[GameObjectUtil.ClearGrid] child:{0}".FormatWith(child.name), child);
            child.parent = null;
            Destroy(child.gameObject);
        }
    }
    public static Camera GetCameraForLayer(int layer)
    {
        return GetCameraForLayer(LayerMask.LayerToName(layer));
    }
    public static Camera GetCameraForLayer(string layerName)
    {
        Camera[] cams = FindObjectsOfType<Camera>();
        int layerMask = LayerMask.GetMask(new string[] { layerName });
        // A layer at index 8 gives mask 256, and a camera whose cullingMask has bit 8 set matches;
        // an unknown layer name gives mask 0, so nothing matches.
        return Array.Find(cams, c => (c.cullingMask & layerMask) != 0);
    }
    public static Camera GetCameraForObject(GameObject obj)
    {
        return GetCameraForLayer(obj.layer);
    }
    public static Camera[] GetCamerasForLayer(string layerName)
    {
        Camera[] cams = FindObjectsOfType<Camera>();
        int layerMask = LayerMask.GetMask(new string[] { layerName });
        return Array.FindAll(cams, delegate (Camera c) {
            // Unlike GetCameraForLayer, this also requires the camera's own GameObject to be
            // activeSelf.
            return ((c.cullingMask & layerMask) != 0) && c.gameObject.activeSelf;
        });
    }
    public static Camera[] GetAllPerspectiveCameras()
    {
        Camera[] cams = FindObjectsOfType<Camera>();
        return Array.FindAll(cams, c => c.orthographic == false);
    }
    public static void SetParticleScale(GameObject target, float factor)
    {
        var particles = target.GetComponentsInChildren<ParticleSystem>();
        foreach (var p in particles) {
            // Multiplies the current startSize, so two calls with factor 2 make particles four
            // times as large.
            p.startSize = p.startSize * factor;
        }
    }
}
