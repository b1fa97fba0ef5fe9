/*
 * Age-selection popup for the shop: each button handler closes and destroys the popup, then
 * reports the chosen MstShop.AgeRange through OnAgeSelect.
 */
using System;
using UnityEngine;

public class AgeVerification : BelradorUIPopup
{
    /// <summary>
    /// Invoked without a null check, so it must be set before any age button is pressed.
    /// </summary>
    public Action<MstShop.AgeRange> OnAgeSelect
    {
        get;
        set;
    }

    public static AgeVerification Open(GameObject go)
    {
        var prefab = Resources.Load<GameObject>("UI/Common/CrystalShop/AgeVerification");
        var gameObject = Instantiate(prefab) as GameObject;
        var age = gameObject.GetComponent<AgeVerification>();
        age.Show();
        return age;
    }

    protected override void Awake()
    {
        base.Awake();
    }

    public void OnUnder16()
    {
        Close(() =>
        {
            OnAgeSelect(MstShop.AgeRange.Under16);
        });
    }

    public void OnFrom16to19()
    {
        Close(() =>
        {
            OnAgeSelect(MstShop.AgeRange.From16To19);
        });
    }

    public void OnOver19()
    {
        Close(() =>
        {
            OnAgeSelect(MstShop.AgeRange.Over19);
        });
    }

    void Close(Action callback)
    {
        // true destroys the popup once it is hidden.
        Hide(callback, true);
    }
}
