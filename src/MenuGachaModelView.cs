/*
 * Shows gacha results. On Start it rescales every listed camera's viewport to fit the screen's
 * aspect ratio. It then exposes animator flags for play, reset and detail, and a body-type integer
 * for the unit being shown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using NORVIRIX;

/// <summary>
/// ガチャ結果のビュワー
/// </summary>
public class MenuGachaModelView : MonoBehaviour
{
	#region 変数
	/// <summary>
	/// 全カメラリスト（アスペクト調整のため）
	/// </summary>
	[SerializeField]
	private List<Camera> CameraList = null;

	/// <summary>
	/// キャラクタを表示する親要素
	/// </summary>
	[SerializeField]
	private Transform _ShowParent = null;
	public Transform ShowParent { get { return _ShowParent; } }

	/// <summary>
	/// 親要素のアニメータ
	/// </summary>
	[SerializeField]
	private Animator _GachaAnimator = null;
	public Animator GachaAnimator { get { return _GachaAnimator; } }

	/// <summary>
	/// 初期化済み
	/// </summary>
	private bool isInitialized;
	#endregion

	#region 初期化
	private IEnumerator Start()
	{
		isInitialized = false;
		// カメラのアスペクトを調整
		float aspectMul = (float)Screen.width / (float)Screen.height / 0.5625f;
		foreach (Camera camera in CameraList)
		{
			Rect rect = camera.rect;
			rect.width *= 1.0f / aspectMul;
			rect.x = (-(0.5f - rect.x) / aspectMul) + 0.5f;
			camera.rect = rect;
		}
		isInitialized = true;
		yield break;
	}
	#endregion

	#region 更新
	private void Update()
	{
		if (!isInitialized)
			return;
	}

	/// <summary>
	/// 再生
	/// </summary>
	public void Play()
	{
		GachaAnimator.SetBool("play", true);
	}

	/// <summary>
	/// リセット
	/// </summary>
	public void Reset()
	{
		GachaAnimator.SetBool("reset", true);
	}

	/// <summary>
	/// 詳細
	/// </summary>
	public void Detail()
	{
		GachaAnimator.SetBool("Detail", true);
	}
	#endregion

	/// <summary>
	/// ユニットのセット
	/// </summary>
	/// <param name="_unitId"></param>
	public void SetUnit(int _unitId)
	{
		var unit = LocalMasterDataManager.GetUnit(_unitId);
		SetUnit(unit);
	}

	/// <summary>
	/// ユニットのセット
	/// </summary>
	/// <param name="_unit">ユニットのマスター</param>
	public void SetUnit(FFO_LocalMaster.unitsUnit _unit)
	{
		int calType = 0;
		// SHORT, NORMAL, MUSCLE and TALL map to 1–4; any other body type leaves cal_type at 0.
		switch (_unit.body_type)
		{
			case "SHORT":
				calType = 1;
				break;
			case "NORMAL":
				calType = 2;
				break;
			case "MUSCLE":
				calType = 3;
				break;
			case "TALL":
				calType = 4;
				break;
		}
		GachaAnimator.SetInteger("cal_type", calType);
	}
}
