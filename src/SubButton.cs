/*
 * Controls a sub-menu button that can be shown as selected by swapping its image sprite and
 * nudging its label down. It reports taps to a stored callback, passing itself. Start registers
 * OnTapSelf with the CommonButton, while the owner sets the callback and ID and toggles IsSelect.
 * The default sprite is taken from the Image component the first time it is needed, and the select
 * sprite keeps the first sprite assigned to it.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
/// <summary>
/// SubButtonを制御しているクラス
/// 現在 イマジネーションのサブメニューボタンにアタッチしてある
/// </summary>
public class SubButton : MonoBehaviour
{

    private CommonButton _Button;

    /// <summary>
    /// ボタン押下時に呼ばれるコールバック
    /// </summary>
    private System.Action<SubButton> OnTapSelfCallBack;

    /// <summary>
    /// ボタンのIDを返す
    /// </summary>
    private int __ID = -1;

    /// <summary>
    /// 選択強制に使うボタンの状態変数
    /// </summary>
    private bool _IsSelect;

    [SerializeField]
    private RectTransform TextRectTrasn;

    /// <summary>
    /// While selected, the label's anchored position moves 3 units down. Deselecting returns it to
    /// zero.
    /// </summary>
    readonly Vector2 SELECT_TEXT_POS = new Vector2(0F, -3F);

    private Sprite __default;

    [SerializeField]
    private Sprite __select;

    #region poroperty
    CommonButton Button
    {
        get
        {
            // GetComponent is called only while the cached field is null. A value assigned through
            // the setter is used as is.
            if (_Button == null)
            {
                _Button = this.GetComponent<CommonButton>();
            }

            return _Button;
        }
        set { _Button = value; }
    }

    /// <summary>
    /// ボタンタップ時に呼ばれるコールバック
    /// </summary>
    public System.Action<SubButton> SetOnTapSelfCallBack
    {
        set { OnTapSelfCallBack = value; }
    }

    /// <summary>
    /// IDを返す
    /// </summary>
    public int ID
    {
        get { return __ID; }
        set { __ID = value; }
    }

    /// <summary>
    /// 表示選択状態の設定
    /// </summary>
    public bool IsSelect
    {
        get { return _IsSelect; }
        set
        {
            _IsSelect = value;
            // Setting the same value again still reapplies the sprite and the label position.
            if (IsSelect)
            {
                Button.Button.image.sprite = SelectSprite;
                // テキスト位置も少し下に下げる
                TextRectTrasn.anchoredPosition = SELECT_TEXT_POS;
            }
            else
            {
                // とりあえず元からあるSpriteがデフォルト表示
                Button.Button.image.sprite = DefaultSprite;
                // 元に戻す
                TextRectTrasn.anchoredPosition = Vector2.zero;
            }
        }
    }

    /// <summary>
    /// 基本となるSprite
    /// </summary>
    private Sprite DefaultSprite
    {
        get
        {
            if (__default == null)
            {
                __default = this.GetComponent<Image>().sprite;
            }
            return __default;
        }
        set { __default = value; }
    }

    /// <summary>
    /// 選択ボタンの際に使うSprite
    /// </summary>
    public Sprite SelectSprite
    {
        private get
        {
            // Reading the select sprite first stores the Image's current sprite as the default.
            // This saves the original look before IsSelect replaces the sprite, so a later
            // deselect can restore it.
            if (__default == null)
            {
                __default = this.GetComponent<Image>().sprite;
            }
            return __select;
        }
        set
        {
            // 一度きりしか上書きしないように
            if (__select == null)
            {
                // Once __select holds a sprite, later assignments are ignored.
                __select = value;
            }
        }
    }
    #endregion


    bool isInitialized;
    IEnumerator Start()
    {
        isInitialized = false;
        // ボタンタップのコールバック登録
        this.Button.AddListener(OnTapSelf);
        isInitialized = true;
        yield break;
    }

    // Update is called once per frame
    void Update()
    {
        if (!isInitialized)
            return;
    }

    void OnTapSelf()
    {
        // With no callback set, a tap does nothing.
        if (this.OnTapSelfCallBack != null)
        {
            OnTapSelfCallBack(this);
        }
    }
}
