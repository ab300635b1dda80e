/*
 * Shows a party's models from MenuModelManager in front of this view's own camera. A Load call
 * picks the position table, reloads the models, then activates the view and its camera. ShowParty
 * borrows the models under PartyRoot and places them, ChangePartyFade slides PartyRoot during a
 * party change, and EndView hands everything back. LoadCoop also builds a partner model, which
 * this view owns and destroys in EndView.
 */
using System;
using System.Collections;
using UnityEngine;
using FFOAPI;

/// <summary>
/// ユニットメニュー、編成、出撃準備のパーティ3D表示：MenuModelManager のモデルを並べて見せ、
/// パーティの切り替えではスライドさせる
/// </summary>
public class MenuPartyModelView : MonoBehaviour
{
	/// <summary> 一覧での並び（左、中央、右） </summary>
	public static readonly Vector3[] UnitPosList = new Vector3[] { new Vector3(-1.2f, 0f, 0.5f), new Vector3(0f, 0f, 0f), new Vector3(1.2f, 0f, 0.5f) };
	/// <summary> 編成での並び（一覧より詰める） </summary>
	public static readonly Vector3[] UnitPosEdit = new Vector3[] { new Vector3(-0.9f, 0f, 0.3f), new Vector3(0f, 0f, 0f), new Vector3(0.9f, 0f, 0.3f) };
	/// <summary> パートナーの位置 </summary>
	private static readonly Vector3 PARTNER_POS = new Vector3(2.2f, 0f, 1f);
	/// <summary> パーティの切り替えで動く幅 </summary>
	private const float SLIDE_WIDTH = 6f;

	[SerializeField]
	private Camera ViewCamera;

	[SerializeField]
	private Transform PartyRoot;

	/// <summary>
	/// The position table used by ShowParty; each Load and each SetUnitPosition call replaces it.
	/// </summary>
	private Vector3[] UnitPos = UnitPosList;
	/// <summary>
	/// -1 means no party is shown, so SetUnitPosition only stores the table.
	/// </summary>
	private int ShowPartyNumber = -1;

	/// <summary> 出撃準備のパートナー </summary>
	public CharacterBuilder PartnarCharacterBuilder { get; private set; }

	public bool CameraEnabled
	{
		get { return ViewCamera.enabled; }
		set { ViewCamera.enabled = value; }
	}

	public void LoadPartyList(Party[] _parties, Action _callBack)
	{
		Load(_parties, UnitPosList, _callBack);
	}

	public void LoadPartyEdit(Party[] _parties, Action _callBack)
	{
		Load(_parties, UnitPosEdit, _callBack);
	}

	/// <summary>
	/// 出撃準備：パートナーがいれば（ソロ）パートナーも出す
	/// </summary>
	public void LoadCoop(Party[] _parties, Action _callBack)
	{
		Load(_parties, UnitPosList, () =>
		{
			// Without a partner the callback runs as soon as the party models are loaded.
			if (MainMenu.PartnerData == null || MainMenu.PartnerData.unit == null)
			{
				_callBack();
				return;
			}
			MenuModelManager.CreateUnitModel(MainMenu.PartnerData.unit, PartyRoot, (_b) =>
			{
				PartnarCharacterBuilder = _b;
				// The partner stands to the right and is turned 180 degrees around the up axis,
				// like the party models.
				_b.Trans.localPosition = PARTNER_POS;
				_b.Trans.localRotation = Quaternion.AngleAxis(180f, Vector3.up);
				_b.InitAnimation();
				_callBack();
			}, CharacterBuilder.CharacterBuildModes.Outgame);
		});
	}

	private void Load(Party[] _parties, Vector3[] _unitPos, Action _callBack)
	{
		UnitPos = _unitPos;
		MenuModelManager.ReLoad(_parties, () =>
		{
			gameObject.SetActive(true);
			CameraEnabled = true;
			if (_callBack != null)
			{
				_callBack();
			}
		});
	}

	/// <summary>
	/// パーティのモデルを並べる（前に出していたパーティは控えへ）
	/// </summary>
	public void ShowParty(int _partyNumber)
	{
		// Every party is returned first, so only this party's models remain under PartyRoot.
		MenuModelManager.ResetParent();
		ShowPartyNumber = _partyNumber;
		MenuModelManager.PartyModel party = MenuModelManager.GetParty(_partyNumber);
		for (int i = 0; i < party.Models.Count; i++)
		{
			party.SetUnitParent(i, PartyRoot, false);
		}
		SetUnitPosition(_partyNumber, UnitPos);
		party.StartAnime();
	}

	/// <summary>
	/// 表示中のパーティのモデルの位置を変える
	/// </summary>
	public void SetUnitPosition(int _partyNumber, Vector3[] _unitPos)
	{
		UnitPos = _unitPos;
		if (_partyNumber != ShowPartyNumber)
		{
			return;
		}
		MenuModelManager.PartyModel party = MenuModelManager.GetParty(_partyNumber);
		// Only as many models as there are positions get placed; with a three-entry table, a
		// fourth model keeps its previous local position.
		for (int i = 0; i < party.Models.Count && i < _unitPos.Length; i++)
		{
			party.Models[i].Trans.localPosition = _unitPos[i];
			party.Models[i].Trans.localRotation = Quaternion.AngleAxis(180f, Vector3.up);
		}
	}

	/// <summary>
	/// パーティの切り替え：_show でなければ中央から出ていき、_show なら反対側から中央へ入る（_f は 0 から 1）
	/// </summary>
	public void ChangePartyFade(float _f, bool _isLeft, bool _show)
	{
		float dir = _isLeft ? -1f : 1f;
		// With _isLeft true, dir is -1. A leaving party moves from x 0 to -6 as _f goes from 0 to
		// 1, and an entering party moves from 6 to 0, coming in from the right.
		float x = _show ? (1f - _f) * -dir * SLIDE_WIDTH : _f * dir * SLIDE_WIDTH;
		PartyRoot.localPosition = new Vector3(x, 0f, 0f);
	}

	/// <summary>
	/// 表示を終える：モデルを控えへ戻し、パートナーは消す
	/// </summary>
	public void EndView()
	{
		MenuModelManager.ResetParent();
		ShowPartyNumber = -1;
		// PartyRoot is centred again so that a slide interrupted midway does not shift the next
		// party shown.
		PartyRoot.localPosition = Vector3.zero;
		if (PartnarCharacterBuilder != null)
		{
			Destroy(PartnarCharacterBuilder.gameObject);
			PartnarCharacterBuilder = null;
		}
		CameraEnabled = false;
	}
}
