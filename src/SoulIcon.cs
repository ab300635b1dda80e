using UnityEngine;
using System.Collections;
using FFOAPI;
using UnityEngine.UI;

/// <summary>
/// ソウル所有、必要としてくるUIにつけるScript
/// </summary>
public class SoulIcon : MonoBehaviour
{

    /// <summary>
    /// 必要個数表示テキスト
    /// </summary>
    [SerializeField]
    private Text MustNum;

    /// <summary>
    /// 所持数表示テキスト
    /// </summary>
    [SerializeField]
    private Text HaveNum;

    /// <summary>
    /// アイコン画像
    /// </summary>
    [SerializeField]
    private Image Icon;

    /// <summary>
    /// 所持数表示の親オブジェクト
    /// </summary>
    [SerializeField]
    GameObject HaveNumParentObj;

    /// <summary>
    /// 所持数表示数値
    /// </summary>
    private int HaveCount;

    /// <summary>
    /// 必要数表示数値
    /// </summary>
    private int MustCount;

    /// <summary>
    /// 強化可否判定用。
    /// </summary>
    private bool _IsPowerUpOk;

    /// <summary>
    /// 初期化処理が全て完了したかどうかのフラグ
    /// </summary>
    private bool isInitialized;

    /// <summary>
    /// 表示オブジェクトのアクティブ切り替え
    /// </summary>
    public bool SetActive
    {
        set { gameObject.SetActive(value); }
    }
    /// <summary>
    /// そのソウルを使用して強化できるかどうかの判定用
    /// </summary>
    public bool IsPowerUpOk
    {
        get { return _IsPowerUpOk; }
    }

    /// <summary>
    /// ID
    /// </summary>
    private int _SoulId;

    /// <summary>
    /// CommonSoulのId
    /// </summary>
    public int SoulId
    {
        get { return this._SoulId; }
        private set { this._SoulId = value; }
    }

    /// <summary>
    /// 所持数表示有無
    /// </summary>
    public bool IsShowHaveNum
    {
        get
        {
            return HaveNumParentObj.activeSelf;
        }
        set
        {
            HaveNumParentObj.SetActive(value);
        }
    }

    IEnumerator Start()
    {
        // 一度falseにする
        isInitialized = false;

        // isInitializedをtrueにする
        isInitialized = true;

        yield break;
    }

    /// <summary>
    /// Update is called once per frame
    /// </summary>
    void Update()
    {
        if (!isInitialized)
            return;
    }

    /// <summary>
    /// ソウル表示オブジェクトの生成関数
    /// </summary>
    /// <param name="_parent">親オブジェクトのtransform</param>
    /// <param name="_pos">表示位置（親との相対距離。親のアンカーが中心）</param>
    /// <param name="_soul_status">対応するソウルステータス</param>
    /// <returns>生成されたオブジェクトのスクリプト</returns>
    public static SoulIcon Create(Transform _parent, Vector2 _pos, FFOAPI.Statusinfo.SoulStatus _soul_status)
    {
        GameObject _obj = Instantiate(MenuIconManager.GetCommonSoulIcon(), _pos, Quaternion.identity) as GameObject;
        var _icon_script = _obj.GetComponent<SoulIcon>();
        _icon_script.Init(_parent, _soul_status);
        return _icon_script;
    }

    /// <summary>
    /// ソウル表示オブジェクトの生成関数
    /// </summary>
    /// <param name="_parent">親オブジェクトのtransform</param>
    /// <param name="_pos">表示位置（親との相対距離）</param>
    /// <param name="_soulId">対応するソウルのId</param>
    /// <param name="_haveNum">所持数</param>
    /// <param name="_mustNum">必要数</param>
    /// <returns>生成されたオブジェクトのスクリプト</returns>
    public static SoulIcon Create(Transform _parent, Vector2 _pos, int _soulId, int _haveNum, int _mustNum)
    {
        GameObject _obj = Instantiate(MenuIconManager.GetCommonSoulIcon(), _pos, Quaternion.identity) as GameObject;
        var _icon_script = _obj.GetComponent<SoulIcon>();
        _icon_script.Init(_parent, _soulId, _haveNum, _mustNum);
        return _icon_script;
    }


    /// <summary>
    /// ソウル強化で使用する為所持数が多くなるのであれば赤表示に設定
    /// 編成後、戦果反映画面側で使用してます
    /// </summary>
    /// <param name="_mustNum">必要数</param>
    public void SetMustnum(int _mustNum)
    {
        // The text always changes to the new value, but colour and IsPowerUpOk depend on the
        // current HaveCount. If SetHaveNum is called later, it works out the colour and the flag
        // again.
        MustNum.text = _mustNum.ToString();

        // Needing exactly what is held counts as enough: must 3 and have 3 stays white, must 4 and
        // have 3 turns red.
        if (_mustNum > HaveCount)
        {
            MustCount = _mustNum;
            MustNum.color = Color.red;
            HaveNum.color = Color.red;
            _IsPowerUpOk = false;
            return;
        }

        // 問題ないので元の色に
        MustCount = _mustNum;
        MustNum.color = Color.white;
        HaveNum.color = Color.white;
        _IsPowerUpOk = true;
    }

    /// <summary>
    /// SetMustnumの実装から逆算してSetHaveNum
    /// Limit解放に所持ソウル個数をセットする為だけに使う
    /// SetSoul(_mustNum, _haveNum)かSetHaveNumと
    /// SetMustNumの呼ぶ順番はどちらが先でもOK
    /// </summary>
    /// <param name="_haveNum"></param>
    public void SetHaveNum(int _haveNum)
    {
        // The label goes through HaveCountLimit, while HaveCount keeps the raw number for
        // comparisons.
        HaveNum.text = MainMenuUtility.HaveCountLimit(_haveNum);
        HaveCount = _haveNum;
        _IsPowerUpOk = MustCount <= HaveCount;
        MustNum.color = _IsPowerUpOk ? Color.white : Color.red;
        HaveNum.color = _IsPowerUpOk ? Color.white : Color.red;
    }

    /// <summary>
    /// ソウル所持数のみ表示する。1/1の表記になる
    /// </summary>
    public void SetShowHaveNum(int _haveNum)
    {
        MustNum.color = Color.white;
        MustNum.text = MainMenuUtility.HaveCountLimit(_haveNum);
        IsShowHaveNum = false;
    }

    /// <summary>
    /// 初期化関数
    /// 親オブジェクト、表示ソウルステータスをもとに初期化
    /// </summary>
    /// <param name="_parent">親オブジェクトのtransform</param>
    /// <param name="_soul_status">対応するソウルステータス</param>
    void Init(Transform _parent, Statusinfo.SoulStatus _soul_status)
    {
        // worldPositionStays false keeps the prefab's local layout under the new parent.
        this.transform.SetParent(_parent, false);

        this.SoulId = _soul_status.soul_id;
        // In the soul status, count is passed as the required number and user_count as the held
        // number.
        _IsPowerUpOk = this.SetSoul(_soul_status.count, _soul_status.user_count);
        Icon.sprite = MenuIconManager.GetSoulItemIcon(_soul_status.soul_id);
    }

    /// <summary>
    /// 初期化関数
    /// 親オブジェクト、表示対処のソウルIdなどをもとに初期化
    /// </summary>
    /// <param name="_parent">親オブジェクトのtransform</param>
    /// <param name="_soulId">対処のソウルId</param>
    /// <param name="_haveNum">所持数</param>
    /// <param name="_mustNum">必要数</param>
    void Init(Transform _parent, int _soulId, int _haveNum, int _mustNum)
    {
        this.transform.SetParent(_parent, false);

        this.SoulId = _soulId;
        _IsPowerUpOk = this.SetSoul(_mustNum, _haveNum);
        Icon.sprite = MenuIconManager.GetSoulItemIcon(_soulId);
    }

    /// <summary>
    /// 所持数量と必要数量のセットと判定
    /// </summary>
    /// <param name="_mustNum"></param>
    /// <param name="_haveNum"></param>
    /// <returns></returns>
    private bool SetSoul(int _mustNum, int _haveNum)
    {
        MustCount = _mustNum;
        MustNum.text = _mustNum.ToString();
        HaveCount = _haveNum;
        HaveNum.text = MainMenuUtility.HaveCountLimit(_haveNum);

        if (_mustNum > _haveNum)
        {
            MustNum.color = Color.red;
            HaveNum.color = Color.red;
            return false;
        }

        MustNum.color = Color.white;
        HaveNum.color = Color.white;
        return true;
    }
}
