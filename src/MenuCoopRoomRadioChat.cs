/*
 * Runs a singleton radio-chat panel for the co-op room: a stamp picker that slides on and off
 * screen, and speech bubbles that show the stamps players send. Awake must register the instance
 * before SetRadioChat runs. SetRadioChat resets the tabs and fills each tab of both the height and
 * width windows with eight stamps. Clicking a stamp previews it in SelectStampImages. Tapping the
 * preview sends its id through SpawnRadioChat, which shows it locally and, when playing online,
 * sends the same RPC to the other players. The static accessors all go through _instance, and
 * SetActiveWindow flips the open/closed state held in iSOpen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using NORVIRIX;

public class MenuCoopRoomRadioChat : Photon.MonoBehaviour
{
    #region Class define

    // Icon
    [System.Serializable]
    public class Icones
    {
        /// <summary>
        /// SetRadioChat, OnClickRadioChatIcon and GetIconTexture all look icons up by this key.
        /// SetRadioChat needs ids from 1 up to eight times the tab count to be present.
        /// </summary>
        public int IconId;
        public int Category;
        public string IconName;
        public Sprite Icon;
    }

    // TabWindow
    [System.Serializable]
    public class SyncTabGroup
    {
        //table
        public bool Active;
        /// <summary>
        /// Its name is the tab's key: OnClickTabButton compares it with the clicked object's name,
        /// and InitTab looks for "_01" in it. Its alpha marks the selected tab.
        /// </summary>
        public Image OnTab;
        public Image OffTab;
        public GameObject InconList;
        /// <summary>
        /// Parent passed to each stamp created for this tab.
        /// </summary>
        public RectTransform Content;
    }

    [System.Serializable]
    public class ChatWindow
    {
        /// <summary>
        /// SetActiveWindow slides this object's RectTransform, and only the height window's is
        /// moved.
        /// </summary>
        public GameObject OffSet;
        public GameObject OnTabs;
        public GameObject OffTabs;
        public GameObject IconList;
        public List<SyncTabGroup> TabGroup;
    }
    #endregion Class define

    #region Variable define
    // Instance
    static MenuCoopRoomRadioChat _instance;
    /// <summary>
    /// These are cached from _instance on first read and kept afterwards, so the instance must be
    /// alive at that first read.
    /// </summary>
    static Transform __Trans;
    static GameObject __GObj;
    static PhotonView __PView;
    static MenuCoopRoomRadioChat Instance { get { return _instance; } set { _instance = value; } }
    static Transform Trans { get { if (__Trans == null) { __Trans = _instance.transform; } return __Trans; } }
    static GameObject GObj { get { if (__GObj == null) { __GObj = _instance.gameObject; } return __GObj; } }
    static PhotonView PView { get { if (__PView == null) { __PView = _instance.photonView; } return __PView; } }

    [SerializeField]
    List<MenuCoopRoomHukidasi> _PlayerHukidasi = new List<MenuCoopRoomHukidasi>();
    /// <summary>
    /// Static wrappers like this one dereference Instance, so they need a live instance.
    /// </summary>
    public static List<MenuCoopRoomHukidasi> PlayerHukidasi { get { return Instance._PlayerHukidasi; } set { Instance._PlayerHukidasi = value; } }

    [SerializeField]
    GameObject _MaskObject;
    public static GameObject MaskObject { get { return Instance._MaskObject; } set { Instance._MaskObject = value; } }

    [SerializeField]
    GameObject RadioChatTabObj;

    [SerializeField]
    List<Icones> _CategoryIcones = new List<Icones>();
    public static List<Icones> CategoryIcones { get { return Instance._CategoryIcones; } set { Instance._CategoryIcones = value; } }

    [SerializeField]
    float _HukidasiDispTime = 2f;
    public static float HukidasiDispTime { get { return Instance._HukidasiDispTime; } set { Instance._HukidasiDispTime = value; } }

    List<int> TabPageNumber;

    [SerializeField]
    ChatWindow _HeightWindow;
    [SerializeField]
    ChatWindow _WidthWindow;
    public static ChatWindow HeightWindow { get { return Instance._HeightWindow; } set { Instance._HeightWindow = value; } }
    public static ChatWindow WidthWindow { get { return Instance._WidthWindow; } set { Instance._WidthWindow = value; } }

    [SerializeField]
    GameObject StampObj;
    List<HUDRadioChatStamp> HeightWindowStampList = new List<HUDRadioChatStamp>();
    List<HUDRadioChatStamp> WidthWindowStampList = new List<HUDRadioChatStamp>();

    bool IsMove = false;
    /// <summary>
    /// Anchored positions for the slide. Each hidden/active pair shares its y value, so the slide
    /// is purely horizontal.
    /// </summary>
    readonly Vector2 HIDDEN_POS_FOR_RIGHTHEIGHT = new Vector2(878f, -580f);
    readonly Vector2 ACTIVE_POS_FOR_RIGHTHEIGHT = new Vector2(40f, -580f);
    readonly Vector2 HIDDEN_POS_FOR_LEFTHEIGHT = new Vector2(-878f, -550f);
    readonly Vector2 ACTIVE_POS_FOR_LEFTHEIGHT = new Vector2(-40f, -550f);
    readonly Vector2 HIDDEN_POS_FOR_RIGHTWIDTH = new Vector2(1560f, -283f);
    readonly Vector2 ACTIVE_POS_FOR_RIGHTWIDTH = new Vector2(57f, -283f);
    readonly Vector2 HIDDEN_POS_FOR_LEFTWIDTH = new Vector2(-1560f, -283f);
    readonly Vector2 ACTIVE_POS_FOR_LEFTWIDTH = new Vector2(-57f, -283f);

    float ScrollPos = 0;

    bool IsActive = false;
    static bool isInitialized = false;
    /// <summary>
    /// Returns false once OnDestroy has cleared _instance, even though the static flag stays set.
    /// </summary>
    public static bool IsInitialized { get { if (_instance == null) { return false; } return isInitialized; } }

    bool iSOpen = false;

    // Call
    System.Action EndActionCallBack;

    [SerializeField]
    private GameObject[] SelectStampObjs;
    [SerializeField]
    private Image[] SelectStampImages;
    /// <summary>
    /// Zero means nothing is selected. SetRadioChat creates stamp ids starting at 1, and
    /// SetActiveSelectChatIcon(false) resets this to 0.
    /// </summary>
    private int SelectStampId;
    #endregion

    #region Awake
    void Awake()
    {
        Initialize();

        if (_instance != null)
        {
            // The error is logged only if another instance registered earlier; the newest instance
            // still replaces it.
            Debug.LogError("シングルトンのスクリプト「ActorSkillManager」が複数存在するようです。");
        }
        _instance = this;
        isInitialized = true;
    }
    #endregion

    #region Initialize
    void Initialize()
    {
        IsMove = false;
    }
    #endregion

    #region Function
    void OnDestroy()
    {
        _instance = null;
    }

    // タブのボタン
    public void OnClickTabButton(GameObject tab)
    {
        if (IsMove) { return; }

        // Both windows are updated by name, so a tab in the other window becomes selected only if
        // it shares the clicked tab's name.
        for (int i = 0; i < HeightWindow.TabGroup.Count; i++)
        {
            if (HeightWindow.TabGroup[i].OnTab.name == tab.name)
            {
                HeightWindow.TabGroup[i].InconList.SetActive(true);
                SetColorAlpha(HeightWindow.TabGroup[i].OnTab, 1f);
                HeightWindow.TabGroup[i].Active = true;
            }
            else
            {
                HeightWindow.TabGroup[i].InconList.SetActive(false);
                HeightWindow.TabGroup[i].Active = false;
                SetColorAlpha(HeightWindow.TabGroup[i].OnTab, 0f);
            }
        }

        for (int i = 0; i < WidthWindow.TabGroup.Count; i++)
        {
            if (WidthWindow.TabGroup[i].OnTab.name == tab.name)
            {
                WidthWindow.TabGroup[i].InconList.SetActive(true);
                SetColorAlpha(WidthWindow.TabGroup[i].OnTab, 1f);
                WidthWindow.TabGroup[i].Active = true;
            }
            else
            {
                WidthWindow.TabGroup[i].InconList.SetActive(false);
                WidthWindow.TabGroup[i].Active = false;
                SetColorAlpha(WidthWindow.TabGroup[i].OnTab, 0f);
            }
        }
    }

    #region //< UI >
    // チャットボタンの一つを押したとき
    public void OnClickRadioChatIcon(int _iconID)
    {
        // Clicking the already selected stamp does nothing. A new id swaps the sprite in every
        // preview image and shows the preview objects.
        if (SelectStampId != _iconID)
        {
            // アイコンの変更
            foreach (Image stampTx in SelectStampImages)
            {
                // SpriteをListから探して張り付ける
                stampTx.sprite = CategoryIcones.Find(_r => _r.IconId == _iconID).Icon;
            }

            // Stampオブジェクトのアクティブ化
            SetActiveSelectChatIcon(true);
            // スタンプIDに登録
            SelectStampId = _iconID;
        }
    }

    // チャットボタンを押したとき
    public void OnTapSelectChatIcon()
    {
        if (IsMove) { return; }
        // スタンプID登録
        if (PhotonNetwork.player != null)
        {
            // Sends with the local player's ID, so the bubble used is the one tied to that ID.
            SpawnRadioChat(PhotonNetwork.player.ID, SelectStampId);
        }

        // Toggles the window; when it is open this closes it and clears the selection.
        SetActiveWindow();
    }

    // スタンプオブジェクトのアクティブを変更
    private void SetActiveSelectChatIcon(bool _active)
    {
        foreach (GameObject stamp in SelectStampObjs)
        {
            stamp.SetActive(_active);
        }

        // Clearing the id means the next click on any stamp, even the same one, counts as a new
        // selection.
        if (!_active)
        {
            SelectStampId = 0;
        }
    }

    // ウィンドウを閉じる
    public void OnTapCloseTab()
    {
        SetActiveWindow();
    }

    // 閉じるボタン
    public void OnClickCloseButton()
    {
        if (IsMove) { return; }
        // アクティブ化
        SetActiveWindow();
    }
    #endregion //< UI >

    #region ウィンドウを開閉する
    // [safty win] 開閉ウィンドウの制御
    public void SetActiveWindow()
    {
        // With iSOpen false, the panel slides from the hidden x to the active x (878 to 40) over
        // 0.2 s. Otherwise it slides back out and clears the selected stamp.
        if (!iSOpen)
        {
            // SE
            AudioController.Play("RadioChat_Close");

            Slide(
                _instance._HeightWindow.OffSet.GetComponent<RectTransform>(),
                HIDDEN_POS_FOR_RIGHTHEIGHT,
                ACTIVE_POS_FOR_RIGHTHEIGHT,
                iSOpen,
                0.2f);
        }
        else
        {
            // SE
            AudioController.Play("RadioChat_Open");

            Slide(
                     _instance._HeightWindow.OffSet.GetComponent<RectTransform>(),
                     ACTIVE_POS_FOR_RIGHTHEIGHT,
                     HIDDEN_POS_FOR_RIGHTHEIGHT,
                     iSOpen,
                     0.2f);

            SetActiveSelectChatIcon(false);
        }

        // The stored callback runs only on the transition from iSOpen false and is then cleared,
        // so it fires once per SetCloseActionCall.
        if (!iSOpen && _instance.EndActionCallBack != null)
        {
            _instance.EndActionCallBack();
            _instance.EndActionCallBack = null;
        }

        // IsActive mirrors the new state and gates SwichLandscapeMode.
        iSOpen = (!iSOpen);
        IsActive = iSOpen;
    }

    #region LandscropMode
    public void SwichLandscapeMode()
    {
        if (!IsActive) return;

        StartCoroutine(SwichLandscapeModeCR());
    }
    IEnumerator SwichLandscapeModeCR()
    {
        // Runs only while IsActive is set, so the first toggle closes the panel. The 0.2 s slide
        // out finishes inside the 0.3 s wait, and the second toggle slides the panel back in.
        SetActiveWindow();
        yield return new WaitForSeconds(0.3f);
        SetActiveWindow();
    }

    #endregion

    #region Slide
    // スライド演出
    void Slide(RectTransform _target, Vector2 _from, Vector2 _to, bool _in, float _time)
    {
        StartCoroutine(SlideCR(_target, _from, _to, _in, _time));
    }

    IEnumerator SlideCR(RectTransform _target, Vector2 _from, Vector2 _to, bool _in, float _time)
    {
        // Each progress value _f from FloatFade is eased with QuadOut between 0 and 1. That eased
        // value then interpolates between _from and _to. Yielding on the fade keeps this coroutine
        // alive until the slide ends.
        int next = 1, now = 0;
        float current = 0f;

        yield return StartCoroutine(NORVIRIX.Fade.FloatFade(
            (_f) =>
            {
                current = NORVIRIX.Fade.Lerp((float)now, (float)next, _f, NORVIRIX.Easing.QuadOut);

                Vector2 pos = Vector2.Lerp(_from, _to, current);
                _target.anchoredPosition = pos;
            },
            _time,
            true));
    }
    #endregion

    #endregion 

    // Activeになった時に開いているウィンドウを閉じてからCall関数を開く（呼びたい関数をActiveの直前に登録する）
    public void SetCloseActionCall(System.Action _callBack = null)
    {
        // Passing null leaves any earlier callback in place.
        if (_callBack != null)
        {
            _instance.EndActionCallBack = _callBack;
        }
    }

    public static void SetRadioChat(System.Action _cakkBack = null)
    {
        if (!isInitialized) { return; }

        #region 初期化
        // Tabs and iSOpen are reset before building, so the next SetActiveWindow slides the panel
        // in.
        _instance.InitTab();
        // ウインドウを開いる状態にしとく
        _instance.iSOpen = false;
        #endregion

        // stampID carries on across tabs. With three tabs, tab 0 gets ids 1–8, tab 1 gets 9–16 and
        // tab 2 gets 17–24.
        int stampID = 1;
        int tabID = 0;

        foreach (SyncTabGroup tab in _instance._HeightWindow.TabGroup)
        {
            // チャットアイコンの生成
            for (int i = 0; i < 8; i++)
            {
                Icones stampTx = CategoryIcones.Find(_r => _r.IconId == stampID);
                HUDRadioChatStamp stamp = _instance.CreateStamp(tab.Content, stampTx.IconId, stampTx.Icon, _instance.OnClickRadioChatIcon);

                // Each call appends new stamps; earlier ones are not removed here.
                _instance.HeightWindowStampList.Add(stamp);

                stampID++;
            }

            tabID++;
        }

        // Restarts at 1, so the width window holds the same ids at the same tab positions as the
        // height window.
        stampID = 1;
        tabID = 0;
        foreach (SyncTabGroup tab in _instance._WidthWindow.TabGroup)
        {
            // チャットアイコンの生成
            for (int i = 0; i < 8; i++)
            {
                Icones stampTx = CategoryIcones.Find(_r => _r.IconId == stampID);
                HUDRadioChatStamp stamp = _instance.CreateStamp(tab.Content, stampTx.IconId, stampTx.Icon, _instance.OnClickRadioChatIcon);

                _instance.WidthWindowStampList.Add(stamp);

                stampID++;
            }

            tabID++;
        }


        // コールバック
        if (_cakkBack != null)
        {
            _cakkBack();
        }
    }

    #region UIの初期化
    void InitTab()
    {

        for (int i = 0; i < HeightWindow.TabGroup.Count; i++)
        {
            // A tab whose OnTab name contains "_01" starts selected. Every other tab is hidden and
            // its OnTab made transparent.
            if (HeightWindow.TabGroup[i].OnTab.name.Contains("_01"))
            {
                HeightWindow.TabGroup[i].InconList.SetActive(true);
                HeightWindow.TabGroup[i].Active = true;
                _instance.SetColorAlpha(HeightWindow.TabGroup[i].OnTab, 1f);
            }
            else
            {
                HeightWindow.TabGroup[i].InconList.SetActive(false);
                HeightWindow.TabGroup[i].Active = false;
                _instance.SetColorAlpha(HeightWindow.TabGroup[i].OnTab, 0f);
            }
        }

        for (int i = 0; i < WidthWindow.TabGroup.Count; i++)
        {
            if (WidthWindow.TabGroup[i].OnTab.name.Contains("_01"))
            {
                WidthWindow.TabGroup[i].InconList.SetActive(true);
                WidthWindow.TabGroup[i].Active = true;
                _instance.SetColorAlpha(WidthWindow.TabGroup[i].OnTab, 1f);
            }
            else
            {
                WidthWindow.TabGroup[i].InconList.SetActive(false);
                WidthWindow.TabGroup[i].Active = false;
                _instance.SetColorAlpha(WidthWindow.TabGroup[i].OnTab, 0f);
            }
        }
    }
    #endregion

    #region カスタムスタンプ生成
    HUDRadioChatStamp CreateStamp(Transform _parent, int _stampId, Sprite _stamp, System.Action<int> _cbk)
    {
        GameObject copyStampObj = FFO.Instantiate(StampObj);
        HUDRadioChatStamp stamp = copyStampObj.GetComponent<HUDRadioChatStamp>();
        stamp.Init(_parent, _stampId, _stamp, _cbk);

        // The stamp is activated only after Init, so it is set up before it shows.
        copyStampObj.SetActive(true);
        return stamp;
    }
    #endregion

    #region ブロードキャスト
    public void ClosedWindow()
    {
        // Toggles like the close handlers do, so it closes the panel only when it is open.
        SetActiveWindow();
    }
    #endregion

    // 色の透明度を変更
    void SetColorAlpha(Image _img, float _a)
    {

        if (_img == null) { return; }

        // Color is a struct, so the code copies it, changes the alpha and assigns it back.
        Color col = _img.color;
        col.a = _a;
        _img.color = col;
    }

    // 他プレイヤーのスタンプを画面に表示
    public static void SpawnRadioChat(int _photonID, int _iconID)
    {
        int playerPhotonID = -1;

        playerPhotonID = _photonID;

        // マルチプレイ時
        if (FFOPhotonClient.IsOnlinePlaying)
        {
            _instance.SpawnRadioChatOnNetwork(playerPhotonID, _iconID);
            _instance.photonView.RPC("SpawnRadioChatOnNetwork", PhotonTargets.Others, playerPhotonID, _iconID);
        }
        else
        {

            _instance.SpawnRadioChatOnNetwork(playerPhotonID, _iconID);
        }
    }

    /// <summary>
    /// Runs on the sender through a direct call and on the other clients through the RPC.
    /// </summary>
    [PunRPC]
    void SpawnRadioChatOnNetwork(int _playerID, int _iconID)
    {
        // 指定IDの吹き出しを取得する
        MenuCoopRoomHukidasi hukidasi = GetHukidasi(_playerID);

        // 最終生成時間を更新
        hukidasi.LastModifiedTime = Time.time;

        // データ反映
        hukidasi.ChatIcon.sprite = GetIconTexture(_iconID);
        hukidasi.Activate();
    }

    // 指定プレイヤーIDに紐づいている吹き出しを取得
    static MenuCoopRoomHukidasi GetHukidasi(int _targetID)
    {
        // Returns the first bubble whose TargetID matches. With no match it returns the bubble
        // with the smallest LastModifiedTime, the earliest one winning ties. For example, with
        // times 5, 2 and 7 and no match, index 1 is returned. The list must not be empty.
        float minLastModifiedTime = float.MaxValue;
        int minIndex = 0;

        for (int i = 0; i < _instance._PlayerHukidasi.Count; ++i)
        {
            if (_instance._PlayerHukidasi[i].TargetID == _targetID)
            {
                return _instance._PlayerHukidasi[i];
            }

            if (_instance._PlayerHukidasi[i].LastModifiedTime < minLastModifiedTime)
            {
                minLastModifiedTime = _instance._PlayerHukidasi[i].LastModifiedTime;
                minIndex = i;
            }
        }

        // 見つからない場合は最終更新が一番古いものを使う
        return _instance._PlayerHukidasi[minIndex];
    }

    static Sprite GetIconTexture(int _iconID)
    {
        // Returns a Sprite made by FFO.Instantiate from the first icon whose IconId matches, or
        // null when none matches.
        Sprite stamp = null;
        for (int i = 0; i < _instance._CategoryIcones.Count; i++)
        {
            if (_instance._CategoryIcones[i].IconId == _iconID)
            {
                stamp = FFO.Instantiate(_instance._CategoryIcones[i].Icon);
                break;
            }
        }
        return stamp;
    }

    #endregion

    /// <summary>
    /// The body is empty; the stamp exchange goes only through the SpawnRadioChatOnNetwork RPC.
    /// </summary>
    void OnPhotonSerializeView()
    {

    }
}
