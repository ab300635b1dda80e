/*
 * Draws one party member's face, HP and MP gauges and numbers, attack element, down state and
 * ailment icons. The icon finds its slot by comparing itself with InGameHUD's icon objects, and
 * that slot is the default party index. ChangePlayer can point it at another index, after which
 * UpdateIcon and SetElementImage read that player from the local PlayerController's list. Each
 * update does nothing while that player can't be found.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// HUD のキャラクターアイコン（顔、HP/MP ゲージ、属性、状態異常）。
/// メインが操作中のキャラ、ほか２つが控えのキャラを表示する
/// </summary>
public class HUDCharIcon : MonoBehaviour
{
	[SerializeField] private Image _CharImage;			// 顔
	[SerializeField] private Image _ElementImage;		// 攻撃属性
	[SerializeField] private Image _HpGauge;			// HP ゲージ
	[SerializeField] private Image _MpGauge;			// MP ゲージ
	[SerializeField] private Text _HpText;				// HP 数値
	[SerializeField] private Text _MpText;				// MP 数値
	[SerializeField] private GameObject _DeathObj;		// 戦闘不能の表示
	[SerializeField] private InGameHUDStateAilmentIcon _StateAilmentIcon;	// 状態異常

	/// <summary>
	/// アイコンの番号（0:メイン 1,2:控え）
	/// </summary>
	public int CharIconID
	{
		get
		{
			if (this == InGameHUD.MainCharIconObj)
			{
				return 0;
			}
			if (this == InGameHUD.OtherCharIcon1Obj)
			{
				return 1;
			}
			// Any icon that is neither the main icon nor OtherCharIcon1Obj counts as slot 2.
			return 2;
		}
	}

	int _DisplayingCharacterIndex = -1;
	/// <summary>
	/// 表示しているキャラのパーティ番号（最初はアイコンの番号と同じ）
	/// </summary>
	public int DisplayingCharacterIndex
	{
		get
		{
			// A negative stored index, the initial -1 or one set later, is replaced by the slot
			// number on the next read.
			if (_DisplayingCharacterIndex < 0)
			{
				_DisplayingCharacterIndex = CharIconID;
			}
			return _DisplayingCharacterIndex;
		}
		set { _DisplayingCharacterIndex = value; }
	}

	ActorPlayer DisplayingPlayer
	{
		get
		{
			PlayerController ctrl = ActorManager.MyPlayerController;
			// Null when there is no controller or player list, or when the index is past the end
			// of the list.
			if (ctrl == null || ctrl.Players == null || DisplayingCharacterIndex >= ctrl.Players.Count)
			{
				return null;
			}
			return ctrl.Players[DisplayingCharacterIndex];
		}
	}

	/// <summary>
	/// 表示するキャラを替える
	/// </summary>
	public void ChangePlayer(int _characterIndex)
	{
		DisplayingCharacterIndex = _characterIndex;
		// Clears the previous character's ailment icons before the new one's state is shown.
		_StateAilmentIcon.ReleaseAilmentIcon();
		UpdateIcon();
		SetElementImage();
	}

	/// <summary>
	/// 顔と HP/MP、戦闘不能の表示を更新する
	/// </summary>
	public void UpdateIcon()
	{
		ActorPlayer player = DisplayingPlayer;
		if (player == null)
		{
			return;
		}

		Texture2D[] icons = ActorManager.MyPlayerController.SummonIconTextures;
		if (icons != null && DisplayingCharacterIndex < icons.Length && icons[DisplayingCharacterIndex] != null)
		{
			Texture2D tex = icons[DisplayingCharacterIndex];
			// Makes a new sprite on every update, covering the whole texture with a centred pivot.
			_CharImage.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
		}

		// A max of zero gives an empty gauge instead of dividing by zero.
		_HpGauge.fillAmount = player.MaxHitPoint > 0f ? player.CurrentHitPoint / player.MaxHitPoint : 0f;
		_MpGauge.fillAmount = player.MaxMagicPoint > 0f ? player.CurrentMagicPoint / player.MaxMagicPoint : 0f;
		// HP rounds up, so 0.4 of 100 reads 1/100 while the gauge is 0.004. MP's current value
		// rounds down, so 12.7 of 30 reads 12/30.
		_HpText.text = Mathf.CeilToInt(player.CurrentHitPoint) + "/" + Mathf.CeilToInt(player.MaxHitPoint);
		_MpText.text = Mathf.FloorToInt(player.CurrentMagicPoint) + "/" + Mathf.CeilToInt(player.MaxMagicPoint);
		_DeathObj.SetActive(!player.IsAlive);
	}

	/// <summary>
	/// 攻撃属性のアイコン（属性付与のパッシブがあればその属性）
	/// </summary>
	public void SetElementImage()
	{
		ActorPlayer player = DisplayingPlayer;
		if (player == null)
		{
			return;
		}
		UserType type = player.GetPassiveAbiritySave().PassiveAbirityTypeAttack();
		// REFERENCE means no passive sets an element, so the character's own attack type is shown
		// instead.
		if (type == UserType.REFERENCE)
		{
			type = player.GetStates().ActorStates.CharAttackType;
		}
		_ElementImage.sprite = SkillIconManager.GetElementIcon((int)type);
	}

	public void SetStateAilment(int _id, int _begine)
	{
		_StateAilmentIcon.SetAilmentIcon(_id, _begine);
	}

	public void ReleaseStateAilment(int _id, int _begine)
	{
		_StateAilmentIcon.ReleaseAilmentIcon(_id, _begine);
	}
}
