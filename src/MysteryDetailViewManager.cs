/*
 * Builds a vertical stack of MysteryDetailView rows, one per label, as children of this object. It
 * resizes ViewRectTrans to the stack's height so the popup can read it through GetViewSize. Rows
 * are kept in MysteryViewList until Destroy removes them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 詳細情報を表示させるためのマネージャークラス
/// </summary>
public class MysteryDetailViewManager : MonoBehaviour
{
    /// <summary>
    /// Row height: each row sits this far below the previous one and adds this much to the view
    /// height.
    /// </summary>
    private const float ITEM_SPACE_SIZE = 160f;     // 要素を派置する間隔

    [SerializeField]    // 中央配置用の基準RectTrans
    private RectTransform ViewRectTrans;
    [SerializeField]
    private GameObject NotMysteryObj;               // ミステリーがない場合に表示させるオブジェクト
    [SerializeField]
    private GameObject MysteryDetailViewPrefab;     // ミステリー詳細用プレハブ
    private List<MysteryDetailView> MysteryViewList = new List<MysteryDetailView>();
    private bool isInitialized = false;             //!< 初期化判定用

    public Vector2 GetViewSize
    {
        get
        {
            return ViewRectTrans.sizeDelta;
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
    /// ミステリー詳細画面の作成
    /// </summary>
    /// <param name="_label"></param>
    /// <returns></returns>
    private MysteryDetailView CreateMystery(string _label)
    {
        var mysteryObj = FFO.Instantiate(MysteryDetailViewPrefab);
        // Passing false keeps the prefab's local layout instead of preserving its world position
        // under the new parent.
        mysteryObj.transform.SetParent(transform, false);

        var mystery = mysteryObj.GetComponent<MysteryDetailView>();
        mystery.Init(_label);
        mystery.gameObject.SetActive(true);
        return mystery;
    }

    /// <summary>
    /// ミステリーを複数表示する場合に使用
    /// </summary>
    /// <param name="_labels"></param>
    public void SetMystery(string[] _labels)
    {
        if(_labels.Length == 0)
        {
            this.NotMysteryObj.SetActive(true);
            // With no labels the view still reserves one row's height, 160, for the empty-state
            // object.
            this.ViewRectTrans.sizeDelta = new Vector2(ViewRectTrans.sizeDelta.x, ITEM_SPACE_SIZE);
            return;
        }

        this.NotMysteryObj.SetActive(false);

        Vector2 pos = new Vector2(0,0);
        this.ViewRectTrans.sizeDelta = new Vector2(ViewRectTrans.sizeDelta.x, ITEM_SPACE_SIZE * _labels.Length);

        int count = 0;
        foreach (var label in _labels)
        {
            var mystery = this.CreateMystery(label);
            // Rows go downward from 0; the third label (count 2) lands at y = -320.
            pos.Set(0, (count * ITEM_SPACE_SIZE) * -1);
            mystery.RectTrans.anchoredPosition = pos;
            MysteryViewList.Add(mystery);
            ++count;
        }   
    }

    public void Destroy()
    {
        // The one-argument call resolves to Unity's Object.Destroy, not this parameterless method;
        // the list is cleared afterwards so no destroyed rows stay referenced.
        for(int i = MysteryViewList.Count -1; i >= 0; --i)
        {
            Destroy(MysteryViewList[i].gameObject);
        }
        MysteryViewList.Clear();
    }
}
