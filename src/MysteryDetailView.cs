/*
 * One row showing the name and effect text of an entry looked up by label; the manager places it
 * through RectTrans.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// レアネス詳細
/// </summary>
public class MysteryDetailView : MonoBehaviour
{
    [SerializeField]
    private Text Name;      // 名前
    [SerializeField]
    private Text Effect;    // 効果
    private RectTransform __RectTrans;    // レクトトランスフォーム
    private bool isInitialized = false; //!< 初期化判定用

    /// <summary>
    /// Fetches the RectTransform on first access and caches it for later calls.
    /// </summary>
    public RectTransform RectTrans
    {
        get
        {
            if(__RectTrans == null)
            {
                __RectTrans = GetComponent<RectTransform>();
            }
            return __RectTrans;
        }
    }

    /// <summary>
    /// 初期化処理
    /// </summary>
    /// <returns></returns>
    private IEnumerator Start()
    {
        isInitialized = false;
        isInitialized = true;
        yield break;
    }


    /// <summary>
    /// 更新処理
    /// </summary>
    private void Update()
    {
        if (!isInitialized)
        {
            return;
        }
    }

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="_label"></param>
    public void Init(string _label)
    {
        // Uses the same support-ability lookup as the equipment view's accessory effect text.
        var rareness = MainMenuUtility.GetSuppoutAbilityDataByLabel(_label);
        this.Name.text = rareness.name;
        this.Effect.text = rareness.text;
    }
}
