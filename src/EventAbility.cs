/*
 * Plays the full-screen presentation for using an ability on a unit. MainAbility starts a
 * coroutine that shows the ability's name and icon, hides the footer, raises the header, switches
 * to the mecanim camera and loads two character models. It then runs the background animator until
 * its start state finishes or the skip button is tapped, and waits for a touch before lowering the
 * play flag and invoking the caller's callback. InitEnd reverses the camera, UI, model and icon
 * changes. The execute flag set at the start of the coroutine guards InitEnd, so a second call
 * does nothing. IsSkip is shared between OnTapSkip and the coroutine's wait loop.
 */
using UnityEngine;
using System;
using System.Collections;

public class EventAbility : MonoBehaviour 
{
	[SerializeField] private Camera mecanimCamera;
	
	[SerializeField] private GameObject sourceModelObj;
	[SerializeField] private GameObject operateModelObj;
	[SerializeField] private GameObject sourceRootObj;
	[SerializeField] private GameObject operateRootObj;
	
	[SerializeField] private GameObject d2Obj;
	[SerializeField] private UnityEngine.UI.Text skillNameText;
	[SerializeField] private GameObject skillIconObj;
	[SerializeField] private GameObject buttonObj;
	
	[SerializeField] private GameObject[] hiddenObj;
	
	/// <summary>
	/// Cleared when a sequence starts so gimmick input is refused; this class never sets it back to
	/// true, only the stateTouch setter can.
	/// </summary>
	private bool touchState;
	/// <summary>
	/// Raised at the start of MainAbilityCR and checked and cleared by InitEnd; the property getter
	/// is private, so other classes can set it but not read it.
	/// </summary>
	private bool executeState;
	
	private CommonMenuAbility abilityIcon;
	[SerializeField] private GameObject SkipGmObj;
	/// <summary>
	/// Set by OnTapSkip only while the animator is in EV_START, consumed by the wait loop in
	/// MainAbilityCR and cleared when the sequence ends.
	/// </summary>
	private bool IsSkip;
	
	[System.NonSerialized]
	private static readonly int EV_START = UnityEngine.Animator.StringToHash("Base Layer.prd_accession_ev_start");
	private static readonly int EV_IDLE = UnityEngine.Animator.StringToHash("Base Layer.prd_accession_ev_idle");
	
	//----------------------------------------------------
	//			プロパティ
	//----------------------------------------------------
	
	//!< タッチ状態
	public bool stateTouch {
		get { return touchState; }
		set { touchState = value; }
	}
	//!< エフェクトの実行中
	public bool stateExecute {
		private get { return executeState; }
		set { executeState = value; }
	}
    //----------------------------------------------------
    //----------------------------------------------------

    #region offLine
    /// <summary>
    /// 初期化
    /// </summary>
    private IEnumerator Start() 
	{
		// 初期値設定
		touchState = false;
		executeState = false;
		IsSkip = false;
		yield break;
	}
	#endregion

	#region public

	/// <summary>
	/// 分析メイン関数
	/// </summary>
	/// <param name="_abilityid"></param>
	/// <param name="_BaseUnit"></param>
	/// <param name="_UsedUnit"></param>
	/// <param name="endcallback"></param>
	public void MainAbility(int _abilityid, FFOAPI.Unit _BaseUnit, FFOAPI.Unit _UsedUnit, Action endcallback = null)
	{
		// コルーチン実行
		StartCoroutine(MainAbilityCR(_abilityid, _BaseUnit, _UsedUnit, endcallback));
	}

	/// <summary>
	/// The caller's callback runs only after the final touch; the screen stays in presentation mode
	/// until InitEnd restores it.
	/// </summary>
	IEnumerator MainAbilityCR(int _abilityid, FFOAPI.Unit _BaseUnit, FFOAPI.Unit _UsedUnit, Action endcallback = null)
	{
		// 実行中状態に
		stateExecute = true;

		// Same animator that OnTapSkip inspects, so both read the same current state.
		Animator anm = UnitSubMenu.Bg.AnimatorAbility;

		// アビリティアイコンを出力
		SetAbilityIcon (_abilityid, _UsedUnit);

		// ギミック操作処理を受け付けないように
		touchState = false;

		// footerの表示物非アクティブ化
		MainMenuCommonManager.GetFooter.IsActive = false;

		// Headerの表示位置調整
		MainMenuCommonManager.GetHeader.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 1310f);

		// カメラ切り替え
		UnitSubMenu.Bg.ActiveCamera.enabled = false;
		mecanimCamera.enabled = true;

		// MenuBg非表示
		UnitSubMenu.Bg.VisibleBg(UnitSubMenuBg.BG_KIND.ABILITY, false);
		// 背景とライトの戻し
		RenderSettings.ambientLight = Color.white;

		// キャラクタ生成
		UnitSubMenuPlayer sorPlayer = sourceModelObj.GetComponent<UnitSubMenuPlayer>();
		UnitSubMenuPlayer opePlayer = operateModelObj.GetComponent<UnitSubMenuPlayer>();
		bool sorFlag = false;
		bool opeFlag = false;

		// Each setup is awaited in turn, but completion is tracked through the callbacks; the loop
		// below waits until both flags are set.
		yield return StartCoroutine(sorPlayer.SetupPlayer (_BaseUnit, sourceRootObj, 0f, () => sorFlag = true, false));
		yield return StartCoroutine(opePlayer.SetupPlayer (_UsedUnit, operateRootObj, 0f, () => opeFlag = true, false));

		// Polls once per frame, so at least one frame passes even when both callbacks have already
		// fired.
		while(true)
		{
			yield return null;
			if(sorFlag && opeFlag) break;
		}

		// D2部分のON
		d2Obj.SetActive (true);
		// アニメーションの実行
		anm.SetBool ("skip", false);
		anm.SetBool ("play", true);
		SkipGmObj.SetActive (true);

		// アニメーション実行に数フレームかかるため数フレーム回して発動しておく
		yield return null;
		yield return null;

		// カメラの制御値を切る前にスタートポジション演出用の値を入れ込んでおく
		SetTestStartCameraPosition ();

		// 少し待たせて、フレームコストがもろもろ終わったところでフェードインに
		yield return new WaitForSeconds (0.1f);
		yield return GlobalFade.FadeIn (1f, null);

		while(true)
		{
			yield return null;
			AnimatorStateInfo animStateInfo = anm.GetCurrentAnimatorStateInfo (0);

			// normalizedTime >= 1.0 means the start state has played one full pass; a skip ends
			// the wait early instead.
			if((animStateInfo.fullPathHash == EV_START && animStateInfo.normalizedTime >= 1.0f) || IsSkip)
			{
				// Setting skip moves the background animator out of the start state, and the
				// source character's kime flag is pulsed for one frame.
				anm.SetBool ("skip", true);

				Animator sorAnime = sorPlayer.CharacterObj.GetComponent<Animator>();
				sorAnime.SetBool ("kime", true);
				sorAnime.SetBool ("set_idle", false);
				// The one-frame wait lets the character animator see kime as true before it is
				// reset.
				yield return null;
				sorAnime.SetBool ("kime", false);
				break;
			}
		}

		// Holds the final pose until UnitSubMenu.CheckTouch reports a touch; the skip button is
		// hidden only after that.
		while(!UnitSubMenu.CheckTouch())
		{
			yield return null;
		}
		SkipGmObj.SetActive (false);

		// 分析フラグおろし
		anm.SetBool ("end", true);
		anm.SetBool ("play", false);
		// Reset so a skip tapped during this run does not carry into the next one.
		IsSkip = false;

		if (endcallback != null) {
			endcallback ();
		}

		UnitSubMenu.Player.animeMode = true;
	} 	// MainAbility

    #endregion



    /// <summary>
    /// アビリティを使用した時のバグ回避 初期化処理
    /// EventAbility.MainAbilityを呼んだらここを絶対にとおしてください
    /// </summary>
	public void InitEnd()
	{
		// Only undoes the presentation when a sequence has started and not yet been cleaned up.
		if (stateExecute)
		{
            stateExecute = false;
            // ポーズ中断対策の代替処置
            UnitSubMenuPlayer sorPlayer = sourceModelObj.GetComponent<UnitSubMenuPlayer>();
            UnitSubMenuPlayer opePlayer = operateModelObj.GetComponent<UnitSubMenuPlayer>();

            // もとに戻す
            // カメラ切り替え
            UnitSubMenu.Bg.ActiveCamera.enabled = true;
            mecanimCamera.enabled = false;

            // footerの表示物アクティブ化
            MainMenuCommonManager.GetFooter.IsActive = true;

            // Headerの表示位置調整
            MainMenuCommonManager.GetHeader.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 310f);

            // D2部分のOFF
            d2Obj.SetActive (false);

            // 表示物を元に戻す
            UnitSubMenu.AllHiddenObject (hiddenObj, false);

            // キャラの削除
            sorPlayer.RemovePlayer();
            opePlayer.RemovePlayer();

            //アイコン削除
            RemoveAbilityIcon();
		}
	} 	// InitEnd

    /// <summary>
    /// アビリティアイコンのセット
    /// </summary>
    /// <param name="_abilityid"></param>
    /// <param name="_unit"></param>
	void SetAbilityIcon(int _abilityid, FFOAPI.Unit _unit)
	{
		// 可視状態切り替え
		UnityEngine.UI.Image _skillIcon = skillIconObj.GetComponent<UnityEngine.UI.Image> ();
		// The Image on the icon holder is switched off; the icon created below is parented under
		// this holder.
		_skillIcon.enabled = false;

        FFO_LocalMaster.abilitiesAbility abilMaster = LocalMasterDataManager.GetAbilityById(_abilityid);
        // 特性だったら
        if (abilMaster.is_passive == 1)
        {
			StatusAilmentDB.Data statusData = MainMenuUtility.GetSuppoutAbilityDataById (abilMaster.id);
			skillNameText.text = statusData.name;
		} else {
			SkillDB.Data skillData = MainMenuUtility.GetActionAbilityDataById (abilMaster.id);
			skillNameText.text = skillData.name;
		}

		// アビリティアイコンを生成
		abilityIcon = CommonMenuAbility.Create (skillIconObj.transform, abilMaster.id, abilMaster.is_passive == 1, CommonMenuAbility.ICON_SIZE.SMALL, null);
		abilityIcon.transform.SetParent (skillIconObj.transform);
    } // SetAbilityIcon

    /// <summary>
    /// アビリティアイコンの開放
    /// </summary>
	void RemoveAbilityIcon()
	{
		// Lets InitEnd call this when no icon was created.
		if (abilityIcon != null)
		{
			NORVIRIX.UnityExtensions.DestroyAllChildren(abilityIcon.transform);
			Destroy (abilityIcon.gameObject);
			abilityIcon = null;
		}
    }   // RemoveAbilityIcon

    /// <summary>
    /// カメラの位置決め(ハードコーディング)
    /// </summary>
	void SetTestStartCameraPosition()
	{
		// Noneからの開始
		UnitSubMenu.Bg.activeCameraPosion = new Vector3(-1.27f, 2.97f, 2.766f);
		UnitSubMenu.Bg.activeCameraRotation = new Vector3(34.17888f, 159.3397f, -1.032015e-06f);
    } // SetTestStartCameraPosition

    /// <summary>
    /// スキップボタン
    /// </summary>
	public void OnTapSkip()
	{
		Animator anm = UnitSubMenu.Bg.AnimatorAbility;
		// Skip is accepted only during the start state; taps during idle or after are ignored.
		if (anm.GetCurrentAnimatorStateInfo (0).fullPathHash == EV_START) {
			IsSkip = true;
		}
    } // OnTapSkip

}
