/*
 * Debug screen that lists the recipes returned by MstEvolveRecipe.FindAll as buttons, lets the
 * user pick one, and asks the server to grant that recipe's materials. Start runs as a coroutine
 * that fills the grid one frame per recipe. Each button's click stores its recipe in
 * m_selectedRecipeData, which Submit then reads.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Belrador.System.API;

public class DebugAddEvolveMaterial : MonoBehaviour
{
    [SerializeField]
    private UILabel m_currentUser;

    [SerializeField]
    private UILabel m_selectedRecipe;

    [SerializeField]
    private UIGrid m_materialGrid;

    [SerializeField]
    private UILabel m_itemLabelTemplate;

    // 選択中のレシピ。空の場合は未選択
    private MstEvolveRecipe m_selectedRecipeData;

    // Use this for initialization
    void Awake()
    {
    }

    IEnumerator Start()
    {
        // The user name is filled in whenever ReloadUser calls back; building the recipe list does
        // not wait for it.
        DataManager.Instance.ReloadUser(user =>
        {
            m_currentUser.text = user.Name;
        });
        yield return null;

        // レシピ取得をして、FindAllで出して
        var allRecipes = MstEvolveRecipe.FindAll();
        foreach (var recipe in allRecipes)
        {
            // Each row is a clone of the template label, and Bind fixes the current recipe into
            // the click handler so each button selects its own recipe.
            var unit = UnityEngine.Object.Instantiate(m_itemLabelTemplate.gameObject) as GameObject;
            unit.GetComponent<UILabel>().text = string.Format("[{0}] {1}=>{2}", recipe.Code, recipe.OriginMasterCode, recipe.EvolvedMasterCode);
            // メインに登録
            EventDelegate.Set(unit.GetComponent<UIButton>().onClick, Bind(recipe, mst =>
            {
                m_selectedRecipeData = mst;
                m_selectedRecipe.text = string.Format("[{0}] {1}=>{2}", mst.Code, mst.OriginMasterCode, mst.EvolvedMasterCode);
                Debug.Log("*** select : " + mst.Code);
            }));

            m_materialGrid.AddChild(unit.transform);
            unit.transform.localScale = Vector3.one;
            yield return null;
        }

        // テンプレを廃棄
        UnityEngine.Object.DestroyObject(m_itemLabelTemplate);

        // grid 再計算
        m_materialGrid.Reposition();
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void Submit()
    {
        Debug.Log(m_selectedRecipeData);
        // Without a selection an error dialog is shown and nothing is sent.
        if (m_selectedRecipeData == null)
        {
            // エラー出して終了
            ErrorDialog.OpenErrorDialog(gameObject, "error", "付与するアイテムを選択してください");
            return;
        }
        // The code is copied before the request, while the material list in the callback reads
        // m_selectedRecipeData when the response arrives, so a selection made in between changes
        // only the listed materials.
        var recipeCode = m_selectedRecipeData.Code;
        Server.Instance.DebugAddEvolveRecipeMaterials(m_selectedRecipeData.Code, res =>
        {
            Debug.Log("res: " + res);
            var message = string.Empty;
            // Only slots with a non-null material code are listed, one line each in the form code
            // x count.
            if (m_selectedRecipeData.MaterialCode1 != null)
            {
                message += m_selectedRecipeData.MaterialCode1 + " x " + m_selectedRecipeData.MaterialNum1 + "\n";
            }
            if (m_selectedRecipeData.MaterialCode2 != null)
            {
                message += m_selectedRecipeData.MaterialCode2 + " x " + m_selectedRecipeData.MaterialNum2 + "\n";
            }
            if (m_selectedRecipeData.MaterialCode3 != null)
            {
                message += m_selectedRecipeData.MaterialCode3 + " x " + m_selectedRecipeData.MaterialNum3 + "\n";
            }
            if (m_selectedRecipeData.MaterialCode4 != null)
            {
                message += m_selectedRecipeData.MaterialCode4 + " x " + m_selectedRecipeData.MaterialNum4 + "\n";
            }
            if (m_selectedRecipeData.MaterialCode5 != null)
            {
                message += m_selectedRecipeData.MaterialCode5 + " x " + m_selectedRecipeData.MaterialNum5 + "\n";
            }
            ErrorDialog.OpenErrorDialog(gameObject, "処理完了", string.Format("レシピ[{0}]に必要な素材を付与しました。\n{1}", recipeCode, message));
        });
    }

    public void Back()
    {
        SysLoad.SceneLoad("OtherFeaturesMenu");
    }

    // 引数を束縛したコールバックを返す
    EventDelegate.Callback Bind<T>(T param, Action<T> lambda)
    {
        // Turns the one-argument lambda into the parameterless callback that EventDelegate takes,
        // with param fixed when the callback is created.
        return () =>
        {
            lambda(param);
        };
    }
}
