/*
 * Keeps one static instance that owns a fixed set of party member markers and hands them out by
 * player. ReloadCoopMemberInfo frees every slot, GetMemberInfo binds slot 0, and GetCoopMemberInfo
 * finds or claims a slot for another player by Photon player ID.
 */
using UnityEngine;

using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// 協力プレイメンバーHUD.
/// </summary>
public class HUDCoopMember : MonoBehaviour
{
    private static HUDCoopMember _instance;

    [SerializeField]
    private HUDCoopMemberInfo[] _PlayerInfo;

    private RectTransform __Trans;

    private GameObject __GObj;

    
    /// <summary>
    /// 初期化完了判定
    /// </summary>
    private bool isInitialized;


    /// <summary>
    /// インスタンスの取得.
    /// </summary>
    public static HUDCoopMember Instance
    {
        get { return _instance; }
    }

    /// <summary>
    /// このゲームオブジェクトのTransform。
    /// </summary>
    public RectTransform Trans
    {
        get
        {
            if (__Trans == null)
            {
                __Trans = GetComponent<RectTransform>();
            }
            return __Trans;
        }
    }

    /// <summary>
    /// このゲームオブジェクト。
    /// </summary>
    private GameObject GObj
    {
        get
        {
            if (__GObj == null)
            {
                __GObj = gameObject;
            }
            return __GObj;
        }
    }

    /// <summary>
    /// Reads through Instance, so it throws if no instance has run Awake.
    /// </summary>
    public static HUDCoopMemberInfo[] PlayerInfo
    {
        get { return Instance._PlayerInfo; }
    }

    /// <summary>
    /// 起動時処理.
    /// </summary>
    private void Awake()
    {
        if (_instance != null)
        {
            Debug.LogError("シングルトンのスクリプト「HUDMemberInfo」が複数存在するようです。");
        }
        _instance = this;
    }

    /// <summary>
    /// Raises the destroy event.
    /// </summary>
    void OnDestroy()
    {

        if (_instance == this)
        {
            Destroy(_instance.gameObject);
            _instance = null;
        }
    }

    public static void ReloadCoopMemberInfo()
    {
        // Only unbinds the controllers; each marker's target and visibility stay as they were.
        for (int i = 0; i < PlayerInfo.Length; i++ )
        {
            PlayerInfo[i].TargetPlayerController = null;
        }
    }

    public static HUDCoopMemberInfo GetMemberInfo(PlayerController _PlayerController)
    {
        // Rebinds slot 0 on every call, whatever it held before.
        PlayerInfo[0].TargetPlayerController = _PlayerController;
        return PlayerInfo[0];
    }

    public static HUDCoopMemberInfo GetCoopMemberInfo(PlayerController _PlayerController, int _playerID)
    {
        // The local player's ID returns null here, so a slot holding the local controller never
        // matches in the loop and is passed over.
        if (ActorManager.MyPlayerController.PhotonPlayerID == _playerID) return null;

        // Slots are scanned in order, and the first one that is empty or already bound to this ID
        // wins; an empty slot is claimed for the caller. Returns null when every slot holds some
        // other player.
        for (int _i = 0; _i < PlayerInfo.Length; _i++)
        {
            if (PlayerInfo[_i].TargetPlayerController == null)
            {
                PlayerInfo[_i].TargetPlayerController = _PlayerController;
                return PlayerInfo[_i];
            }
            else if (PlayerInfo[_i].TargetPlayerController.PhotonPlayerID == _playerID)
            {
                return PlayerInfo[_i];
            }
        }
        return null;
    }
}
