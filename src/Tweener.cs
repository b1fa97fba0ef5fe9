/*
 * Clones the prefab's tweens onto this object at startup and plays prefab tweens on other targets,
 * each time using a temporary prefab instance.
 */
using System;
using UnityEngine;

public class Tweener : MonoBehaviour
{
    [SerializeField]
    UnityEngine.Object mPrefab;

    [SerializeField]
    bool isEnabled = true;

    void Awake()
    {
        GameObject obj = Instantiate(mPrefab) as GameObject;

        // GetComponentsInParent also searches the instance itself, which is a root object with no
        // parents.
        var tweens = obj.GetComponentsInParent<UITweener>();
        foreach (var tween in tweens)
        {
            var copyTween = GameObjectUtil.CopyComponent<UITweener>(tween, gameObject);
            copyTween.enabled = isEnabled;
        }
        Destroy(obj);
    }

    public void PlayTween(GameObject target, bool forward, Action callback)
    {
        var obj = Instantiate(mPrefab) as GameObject;
        TweenManager.PlayTween(target, obj, forward, false, () =>
        {
            // The caller's callback runs first, then the temporary prefab instance is destroyed.
            callback();
            Destroy(obj);
        }, false);
    }

    public class TweenInfo
    {
        public string name;
        public UnityEngine.Object Prefab;
    }
}
