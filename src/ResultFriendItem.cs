/*
 * Fills one result-screen row for another player's unit: unit icon, unit and user names, rank,
 * limit-over badge, advantage icons and time since last login. Init does all the setup in one
 * call. IsSelect swaps the check sprite. IsFriend reads back the friend icon state that Init sets.
 * UserId is taken from the unit's user_id, so it only holds a real value after Init.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections;

public class ResultFriendItem : MonoBehaviour
{
	#region SerializeField
	[SerializeField, Tooltip("ユニットパーツ用Transform")]
	private Transform UnitParent;
	[SerializeField, Tooltip("フレンド時のアイコン")]
	private GameObject FriendIcon;
    [SerializeField, Tooltip("ユニット名")]
    private Text UnitName;
    [SerializeField, Tooltip("Uniti名の表示位置(制限解放が有効)")]
    private Vector2 ActiveLimitIconNamePos;
    [SerializeField, Tooltip("ユニット名の表示位置（制限解放が無効)")]
    private Vector2 NoneLimitIconNamePos;
    [SerializeField, Tooltip("ユーザー名")]
    private Text UserName;
    [SerializeField, Tooltip("最終ログイン日時")]
    private Text LoginTime;
    [SerializeField, Tooltip("ユーザーランク")]
    private Text UserRank;
    [SerializeField, Tooltip("制限解放顕彰")]
    private Image LimitOverIcon;
    [SerializeField, Tooltip("有利取りアイコン用表示親")]
    private RectTransform AttackTrans;
    [SerializeField, Tooltip("有利取り表示用アイコン")]
    private Image[] AttackIcons;
    [SerializeField, Tooltip("有利取りアイコンの表示位置（フレンド有効)")]
    private Vector2 ActiveFriendAttackPos;
    [SerializeField, Tooltip("有利取りアイコンの表示位置（フレンド無効)")]
    private Vector2 NoneFriendAttackPos;
    [SerializeField, Tooltip("選択中アイコン")]
    private Image SelectImage;
    [SerializeField, Tooltip("選択中アイコン画像（チェック入ってるヤツ）")]
    private Sprite ActiveSelectSprite;
    [SerializeField, Tooltip("選択中アイコン画像（チェック外れてるヤツ）")]
    private Sprite NoneSelectSprite;
	#endregion
	private bool _IsSelect = false;
	/// <summary>
	/// The setter changes only the sprite, not the visibility of SelectImage. Init hides that image
	/// for friends, so toggling IsSelect on a friend row has no visible effect.
	/// </summary>
	public bool IsSelect
	{
		get
		{
			return _IsSelect;
		}
		set
		{
			_IsSelect = value;
			if(value)
			{
                SelectImage.sprite = ActiveSelectSprite;
            }
			else
			{
                SelectImage.sprite = NoneSelectSprite;
            }
		}
	}
	/// <summary>
	/// Reads the friend icon's active state rather than a stored flag. Before Init runs, it reports
	/// whatever state the prefab had.
	/// </summary>
	public bool IsFriend
	{
		get
		{
			return FriendIcon.activeSelf;
		}
	}
	public int UserId
	{
		get;
		set;
	}
    // 初期化があるかどうか
    bool isInitialized;
    private IEnumerator Start()
    {
        isInitialized = false;

        isInitialized = true;

        yield break;
    }
    private void Update()
    {
        if (!isInitialized)
            return;
    }
    public void Init(FFOAPI.Unit _unit,string _userName,int _rank,bool _isFriend,ulong _loginTime)
    {
        var unitData = LocalMasterDataManager.GetUnit(_unit.id);
        CommonMenuUnit.Create(UnitParent, _unit,null,CommonMenuBase.IconSize.Medium);
        UnitName.text = unitData.name;
        UserName.text = _userName;
        UserId = _unit.user_id;
        // A null sprite means the unit has no limit-over badge. That one result decides both
        // whether the badge shows and which of the two name positions is used.
        Sprite limitImage = MenuIconManager.GetLimitOverIcon(_unit.limitover);
        LimitOverIcon.sprite = limitImage;
        LimitOverIcon.gameObject.SetActive(limitImage != null);
        if (limitImage != null)
        {
            UnitName.rectTransform.anchoredPosition = ActiveLimitIconNamePos;
        }
        else
        {
            UnitName.rectTransform.anchoredPosition = NoneLimitIconNamePos;
        }
        FriendIcon.SetActive(_isFriend);
        // Friend rows show the friend icon instead of the selection check. The advantage row is
        // also moved to a different anchored position.
        SelectImage.gameObject.SetActive(!_isFriend);
        if (_isFriend)
        {
            AttackTrans.anchoredPosition = ActiveFriendAttackPos;
        }
        else
        {
            AttackTrans.anchoredPosition = NoneFriendAttackPos;
        }
        var attackIcons = MainMenuUtility.GetTribeAttackForUnit(_unit);
        // Every slot is hidden first, so icons from an earlier Init do not remain when the new
        // unit has fewer advantages.
        foreach (var icon in AttackIcons)
        {
            icon.gameObject.SetActive(false);
        }
        int index = 0;
        // Icons fill slots from the first one; advantages past the AttackIcons slots are dropped.
        foreach (var icon in attackIcons)
        {
            if (AttackIcons.Length <= index)
            {
                break;
            }
            AttackIcons[index].sprite = MenuIconManager.GetEnemyIcon(icon);
            AttackIcons[index].gameObject.SetActive(true);
            index++;
        }

        TextManager.InsertValueOutLabel(UserRank, "wrd_p_Rank3", _rank);
        System.TimeSpan time;
        // On the server-sync path the login value is multiplied by 1000 before conversion, so 5
        // becomes 5000. The other path gets the raw value.
        if (ServerSyncTimeUtil.UseServerSyncTime)
        {
            time = ServerSyncTimeUtil.ElapsedTimeForDataTime(_loginTime * 1000UL);
        }
        else
        {
            time = MainMenuUtility.ElapsedTimeForDataTime (_loginTime);
        }
        // Only the largest nonzero unit is shown. For example, 1 day 5 hours shows the day text
        // with 1, and 0 days 3 hours shows hours with 3. Anything under an hour shows minutes,
        // including 0.
        if (time.Days > 0)
        {
            TextManager.InsertValueOutLabel(LoginTime, "txt_p_ValueTimeDay", time.Days);
        }
        else if(time.Hours > 0)
        {
            TextManager.InsertValueOutLabel(LoginTime, "txt_p_ValueTimeHours", time.Hours);
        }
        else
        {
            TextManager.InsertValueOutLabel(LoginTime, "txt_p_ValueTimeMinutes", time.Minutes);
        }
    }
}
