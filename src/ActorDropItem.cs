/*
 * Drives a pooled pickup dropped in the field. Activate places and shows it and starts a
 * coroutine. After a short wait, that coroutine pulls the item toward the local player's active
 * character each frame and picks it up once within reach. Pickup runs the optional heal callback,
 * logs soul pickups, plays a sound and releases. An item nobody reaches releases itself when its
 * lifetime ends. Release clears the per-drop callback and data so a reused object starts empty.
 */
using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// 倒した敵が落とすアイテム。落ちた後に操作中のキャラへ飛んでいき、拾うと消える
/// </summary>
public class ActorDropItem : NORVIRIX.PoolableObject
{
	// 拾うまでの待ち時間
	const float WAIT_TIME = 0.5f;
	// 拾える距離
	const float PICKUP_DIST = 1.0f;
	// 飛んでいく速さ
	const float FLY_SPEED = 15f;
	// 拾われなくても消える時間
	const float LIFE_TIME = 10f;

	[SerializeField] private Renderer _ItemRenderer;	// 見た目

	/// <summary>
	/// 拾った時の回復（HP/MP クリスタル）
	/// </summary>
	public Action<ActorPlayer> HealAction;

	/// <summary>
	/// ソウルの名前（拾った時のログ）
	/// </summary>
	public string SoulName;

	// 落としたアイテム
	FFOAPI.Treasureitem ItemDefine;

	/// <summary>
	/// 指定位置に落とす
	/// </summary>
	public void Activate(Vector3 _position, FFOAPI.Treasureitem _itemDefine)
	{
		ItemDefine = _itemDefine;
		Trans.position = _position;
		IsActive = true;
		GObj.SetActive(true);
		StartCoroutine(PickupCR());
	}

	/// <summary>
	/// ソウルの色と大きさ（レベル）
	/// </summary>
	public void TweakSouls(Color32[] _colors, int _lv)
	{
		if (_colors != null && _colors.Length > 0)
		{
			_ItemRenderer.material.SetColor("_Color", _colors[0]);
		}
		// Scale grows by a tenth for each level above 1: level 3 gives 1.2, and levels 0 and 1
		// both give 1.0.
		Trans.localScale = Vector3.one * (1f + 0.1f * Mathf.Max(0, _lv - 1));
	}

	/// <summary>
	/// 装備の見た目（カテゴリ、神秘、レアリティの色）
	/// </summary>
	public void TweakEquips(Texture2D _categoryTex, Texture2D _mysticityTex, int _rarity, Color32[] _rarityColors, int _mysticity, Color32[] _mysticityColors, AnimationCurve _trailCurve, int _category)
	{
		Material mat = _ItemRenderer.material;
		// The mysticity texture is used only when mysticity is positive and that texture is given;
		// otherwise the category texture is used.
		mat.mainTexture = _mysticity > 0 && _mysticityTex != null ? _mysticityTex : _categoryTex;
		if (_rarityColors != null && _rarityColors.Length > 0)
		{
			mat.SetColor("_Color", _rarityColors[0]);
		}
	}

	/// <summary>
	/// 少し待ってから操作中のキャラへ飛び、届いたら拾う
	/// </summary>
	IEnumerator PickupCR()
	{
		yield return new WaitForSeconds(WAIT_TIME);

		// The lifetime counts from the drop, so the initial wait already uses part of it.
		float past = WAIT_TIME;
		while (past < LIFE_TIME)
		{
			ActorPlayer player = ActorManager.MyPlayerController != null ? ActorManager.MyPlayerController.CurrentActivePlayer : null;
			// With no living controlled character the item stays where it is, but its lifetime
			// still runs out.
			if (player != null && player.IsAlive)
			{
				Vector3 to = player.Trans.position - Trans.position;
				if (to.magnitude <= PICKUP_DIST)
				{
					Pickup(player);
					yield break;
				}
				// The step is capped at the remaining distance so it never overshoots; at 60 fps
				// it moves 0.25 units a frame.
				Trans.position += to.normalized * Mathf.Min(FLY_SPEED * Time.deltaTime, to.magnitude);
			}
			past += Time.deltaTime;
			yield return null;
		}
		Release();
	}

	void Pickup(ActorPlayer _player)
	{
		if (HealAction != null)
		{
			HealAction(_player);
		}
		// The soul log needs a name, a drop definition and the SOUL kind; heal-only drops skip it.
		if (!string.IsNullOrEmpty(SoulName) && ItemDefine != null && ItemDefine.kind == "SOUL")
		{
			InGameHUD.LogEntryBySoul(_player.PlayerCtrler.PView.viewID, SoulName);
		}
		AudioController.Play("Item_Get");
		Release();
	}

	void Release()
	{
		HealAction = null;
		SoulName = null;
		ItemDefine = null;
		IsActive = false;
		GObj.SetActive(false);
	}
}
