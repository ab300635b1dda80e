/*
 * Keeps one participant's party of up to three ActorPlayer units, or one ally unit, under a Photon
 * view, and drives three flows over the shared Players list and CurrentActivePlayerID. Spawning
 * reserves Photon view IDs up front, builds each unit in a coroutine, and lets remote clients
 * build matching copies later from a cached buffered RPC. Swapping the active unit runs locally,
 * then buffered RPCs carry the unit index and HP to other clients, which replay the swap. On
 * wipe-out, dialog coroutines chain through a continue check, gem and retry checks and, in co-op,
 * a reborn-lock handshake before a server continue request and a buffered heal RPC. IsDialogOpen,
 * IsWipedout and IsRebornLock gate re-entry into the revival flow.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Each instance owns its own PhotonView, and units are parented under its transform.
/// ActorManager.MyPlayerController marks the instance belonging to the local client.
/// </summary>
public class PlayerController: Photon.MonoBehaviour {

	private Transform __Trans;
	/// <summary>
	/// Looks up the Transform once on first use and returns the cached value afterwards.
	/// </summary>
	public Transform Trans{ get{ if( __Trans == null ){ __Trans = transform; } return __Trans;} }
	

	private PhotonView __PView;
	/// <summary>
	/// Caches the inherited photonView the same way. Ownership checks on this view decide which
	/// client drives swaps and dialogs.
	/// </summary>
	public PhotonView PView{ get{ if( __PView == null ){ __PView = photonView; } return __PView;} }

	[SerializeField]
	CoopCompanyEffect _CompanyEffect;
	public CoopCompanyEffect CompanyEffect { get{ return _CompanyEffect; }}

	[SerializeField]
	bool _ChangePlayerDelay = false;
	public bool ChangePlayerDelay { 
		get { return _ChangePlayerDelay; }
		set { _ChangePlayerDelay = value; }
	}

	/// <summary>
	/// Update returns early until Start has finished resetting the counters below.
	/// </summary>
	private bool isInitialized = false;

	const int JOB_BUSHI = 1;
	const int JOB_THIEF = 2;
	const int JOB_MONK = 3;
	const int JOB_BLACKMAGE = 4;
	const int JOB_WHITEMAGE = 5;
	const int JOB_DKNIGHT = 6;
	const int JOB_HUNTER = 7;
	const int JOB_ENGINEER = 8;
	const int JOB_TAKUMI = 9;
	const int JOB_REDMAGE = 10;
	const int JOB_SAMURAI = 11;
	const int JOB_ONMYOJI = 12;
	const int JOB_NINJA = 13;
	const int JOB_STRANGER = 14;
	const int JOB_ARAHITOGAMI = 15;
	const int JOB_HERFARAHITOGAMI = 16;

	/// <summary>
	/// Used in two ways: as the gem cost checked before a continue, and as the ceiling for
	/// SummonPoint in SummonPointControl.
	/// </summary>
	const int CONTINUE_USED_JEM = 100;

	int[] JOB_NUMBER = { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16 };
	/// <summary>
	/// Indexed by job ID minus one in SetJobAvirity, so job 1 reads element 0 and job 16 reads
	/// element 15.
	/// </summary>
	string[] JOB_AVIRITY = { 
		"PA_JS_SP_000_05",// 01：侍
		"PA_JS_SP_000_15",// 02：盗賊
		"PA_JS_SP_000_16",// 03：モンク
		"PA_JS_SP_000_09",// 04：黒魔道士
		"PA_JS_SP_000_17",// 05：白魔道士
		"PA_JS_SP_000_04",// 06：暗黒騎士
		"PA_JS_SP_000_11",// 07：狩人
		"PA_JS_SP_000_03",// 08：錬金術師
		"PA_JS_SP_000_07",// 09：巧
		"PA_JS_SP_000_00",// 10：赤魔道士
		"PA_JS_SP_000_06",// 11：武士
		"PA_JS_SP_000_13",// 12：陰陽師
		"PA_JS_SP_000_01",// 13：忍者
		"PA_JS_SP_000_18",// 14：通りすがり
		"PA_JS_SP_000_19",// 15：現人神
		"PA_JS_SP_000_20",// 16：現人神伴侶
	};

	// Use this for initialization
	IEnumerator Start () {

		// Start is a coroutine that never yields before its end. It clears the wipe-out state and
		// refills the retries to MaxRetryTickets (3).
		isInitialized = false;

		ChangeDylay = 0;
		SummonPoint = 0;
		IsWipedout = false;
		Auferstehung = false;
		AuferstehungResponse = false;
		RemainingRetryCounts = MaxRetryTickets;
		ChangePlayerDelay = false;

		isInitialized = true;
		yield break;
	}

	/// <summary>
	/// Length in seconds of the online continue countdown that Update runs while a revival dialog
	/// is open.
	/// </summary>
	const float COOP_CONTINUE_FINISH_TIME = 30f;
	float CoopContinueFinishCount = 0;
	bool IsCountinueTimeUp = false;

	// Update is called once per frame
	void Update () {

		if (isInitialized == false)
			return;

		// Counts down by frame time. It may end slightly below zero and then stays there until set
		// again.
		if( ChangeDylay > 0 ){
			ChangeDylay -= Time.deltaTime;
		}

		// The countdown runs only on the owning client in online play. It uses unscaled time, so
		// it keeps counting while a dialog has set Time.timeScale to 0.
		if (IsDialogOpen 
		 && FFOPhotonClient.IsOnlinePlaying 
		 && this.PView.isMine)
		{
			IsCountinueTimeUp = false;
			CoopContinueFinishCount += Time.unscaledDeltaTime;

			// Shows the whole seconds left. For example, after 12.4 s the value is (int)17.6,
			// which is 17.
			InGameHUD.CommonDialog.TimeCounterUpate((int)(COOP_CONTINUE_FINISH_TIME - CoopContinueFinishCount));

			if (CoopContinueFinishCount > COOP_CONTINUE_FINISH_TIME)
			{
				// On timeout the dialog is closed, the revival guard is cleared, and
				// SetIsGameState marks this party as wiped out and sends that state to the other
				// clients.
				IsCountinueTimeUp = true;
				CoopContinueFinishCount = 0;

				IsDialogOpen = false;
				isProcessingReviveMainUnit = false;
				InGameHUD.CommonDialog.SuspendDialog();


				this.SetIsGameState(true, false, true);
			}
		}
		else if (CoopContinueFinishCount != 0)
		{
			// Resets the counter as soon as the dialog closes or ownership no longer matches, so
			// the next dialog starts again from a full 30 s.
			CoopContinueFinishCount = 0;
		}
		
		
	}
	public float ChangeDylay{ get; set; }
	public int SummonPoint{ get; set; }
	public SummonInfo SummonInfo{ get; set; }

	// 内部に格納しているプレイヤー.
	public List< ActorPlayer > Players{ get; set; }
	/// <summary>
	/// Set at the end of SpawnAllyCR to the single unit it built.
	/// </summary>
	public ActorPlayer ActiveAlly { get; set; }

	// プレイヤーの初期化フラグ.
	public bool PlayersSpawnEnd { get; set; }
	public bool AllySpawnEnd { get; set; }
	public Texture2D[] SummonIconTextures{ get; set; }

	// メンバーデータ
	public int  PhotonPlayerID{ get; set; } // phothonPlayerID
	public string PhotonPlayerName{ get; set; } // name

	/// <summary>
	/// Member panel found during spawning. It is re-targeted whenever the active unit changes.
	/// </summary>
	public HUDCoopMemberInfo HudPlayerInfo{ get; set; }
	
	/// <summary>
	/// Passes the new master client ID on to every unit in the party.
	/// </summary>
	public void ChangePhotonMaster(int _photonID){

		foreach(var player in Players){
			player.ChangePhotonMaster(_photonID);
		}
	}
	
	/// <summary>
	/// Players the summon point control.
	/// </summary>
	/// <returns>The summon point control.</returns>
	/// <param name="_addSummonPoint">Add summon point.</param>
	public int SummonPointControl(int _addSummonPoint){
		
		SummonPoint += _addSummonPoint;
		
		var FloorValue = 0;
		if( SummonPoint < FloorValue ){
			SummonPoint = FloorValue;
		}
		
		var CeilingValue = CONTINUE_USED_JEM;
		if( SummonPoint > CeilingValue ){
			SummonPoint = CeilingValue;
		}
		return SummonPoint;
	}
	
	/// <summary>
	/// Picks the alive unit with the lowest index. If that unit is already active, ChangePlayerCR
	/// leaves things as they are, but the method still returns true.
	/// </summary>
	public bool ChangePlayerToAliveOne(){
		for( int i = 0; i < Players.Count; i++ ){
			var player = Players[i];
			if( player.IsAlive == false ){
				continue;
			}
			var idx = i;
			ChangePlayer( idx );
			return true;
		}

		// When no unit is alive, the owning client logs an annihilation entry in online play,
		// unless the active unit is an ally.
		if( PView.isMine && FFOPhotonClient.IsOnlinePlaying && CurrentActivePlayer.ThisAlly == false)
		{
			InGameHUD.LogEntry(LOG_STYLE.ANNIHILATION, PView.viewID);
		}

		return false;
	}

	/// <summary>
	/// Only the owner starts a tapped swap. It runs the swap locally, then sends a buffered RPC
	/// carrying the target's current HP. In online play the index must be valid, because
	/// Players[_afterPlayerID] is read before the RPC is built.
	/// </summary>
	public void ChangePlayerOnTapedButton( int _afterPlayerID, bool _arive = true ){
		if (PView.isMine == false)
			return;

		ChangePlayerTapedButtonRPC(_afterPlayerID, _arive);

		if( FFOPhotonClient.IsOnlinePlaying ){
			PView.RPC("ChangePlayerTapedButtonMessRPC", PhotonTargets.OthersBuffered, new object[]{ _afterPlayerID, (int)Players[_afterPlayerID].CurrentHitPoint, _arive } );

		}
	}

	/// <summary>
	/// Same owner-only pattern as the tapped swap, but it uses the coroutine path with motions.
	/// Others receive the target's HP so their copy passes the same alive check.
	/// </summary>
	public void ChangePlayer( int _afterPlayerID, bool _arive = true ){
		if (PView.isMine == false)
			return;

		ChangePlayerRPC( _afterPlayerID, _arive );
		
		if( FFOPhotonClient.IsOnlinePlaying ){
			PView.RPC( "ChangePlayerMessRPC", PhotonTargets.OthersBuffered, new object[]{ _afterPlayerID, (int)Players[_afterPlayerID].CurrentHitPoint, _arive } );
		}
	}

	/// <summary>
	/// Runs beside ChangePlayerTapedButtonRPC. It starts before that method sets the new ID, so
	/// beforePlayerID here is still the outgoing unit. That unit keeps playing its exit motion for
	/// 0.2 s while the incoming unit is already active. After that it is hidden, and
	/// ChangePlayerDelay stays true for another 0.2 s.
	/// </summary>
	public IEnumerator ChangePlayerTapedButtonCR(int _afterPlayerID, bool _arive = true)
	{
		var beforePlayerID = this.CurrentActivePlayerID;

		if (_afterPlayerID == beforePlayerID){
			yield break;
		}
		var beforePlayer = this.Players[ beforePlayerID ];

		if (_arive)
		{
			beforePlayer.ChangeOutPlayerMotion();
			yield return new WaitForSeconds(0.2f);
		}

		beforePlayer.StopEtcCR();
		ChangePlayerDelay = true;

		beforePlayer.GObj.SetActive(false);

		if (_arive)
		{
			beforePlayer.ChangeOutPlayerStateAliment();
		}

		yield return new WaitForSeconds(0.2f);
		ChangePlayerDelay = false;
		yield break;
	}

	public IEnumerator ChangePlayerCR( int _afterPlayerID, bool _arive = true ){

		// Rejects a bad index, a swap to the unit that is already active, and an alive-swap to a
		// dead unit, all before any visual change.
		if( IsValidPlayerIndex( _afterPlayerID ) == false ) {yield break;}
		var beforePlayerID = this.CurrentActivePlayerID;
		if( _afterPlayerID == beforePlayerID ) {yield break;}
		var beforePlayer = this.Players[ beforePlayerID ];
		var afterPlayer  = this.Players[ _afterPlayerID ];
		if (_arive && afterPlayer.IsAlive == false ){yield break;}

		if (_arive)
		{
			beforePlayer.ChangeOutPlayerMotion();
			yield return new WaitForSeconds(0.2f);
		}

		// The navmesh agent is turned off before the transform is moved, so the new unit takes the
		// outgoing unit's exact pose. It is turned back on only on the client that owns that
		// unit's view.
		afterPlayer.NmAgent.enabled = false;

		afterPlayer.Trans.position = beforePlayer.Trans.position;
		afterPlayer.Trans.rotation = beforePlayer.Trans.rotation;

		if (afterPlayer.photonView.isMine)
		{
			afterPlayer.NmAgent.enabled = true;
		}
		else
		{
			afterPlayer.NmAgent.enabled = false;
		}

		// Coroutines pending on both units are stopped before visibility flips, so none of them
		// keeps running on the unit being hidden.
		beforePlayer.StopEtcCR();
		afterPlayer.StopEtcCR();

		beforePlayer.GObj.SetActive( false );
		afterPlayer.GObj.SetActive( true );

		// The ID changes only after the objects are switched. From here on, CurrentActivePlayer
		// returns the incoming unit.
		this.CurrentActivePlayerID = _afterPlayerID;

		if( _arive ){
			beforePlayer.ChangeOutPlayerStateAliment();
		}

		// The auto-attack setting carries over to the incoming unit, and the outgoing unit is
		// handed to it through ChangePlayer.
		afterPlayer.SetAutoAttack(beforePlayer.GetAutoAttack());
		afterPlayer.NavmeshAgentEnabled = false;
		afterPlayer.ChangePlayer(beforePlayer, _arive);
		afterPlayer.ChangeInPlayerMotion(_arive);

		// Icons and skill buttons change only on the owning client, and only when the incoming
		// unit is not in self-auto mode.
		if (this.photonView.isMine && afterPlayer.SelfAutoModeChaeck() == false)
		{
			InGameHUD.SwapCharacterIcon(beforePlayer, beforePlayerID, afterPlayer, _afterPlayerID);
			InGameHUD.SetSkillButton(InGameHUD.GetPlayerSkill(_afterPlayerID), afterPlayer.GetWeaponID(), afterPlayer.GetJobID());
			InGameHUD.UpdateSkillObj();
			InGameHUD.SwapCharacterChatIcon(beforePlayer, afterPlayer);
		}

		if (this.HudPlayerInfo != null)
		{
			this.HudPlayerInfo.SwapTarget(afterPlayer);
		}

		if (IngameTutorialManager.IsTutorial)
		{
			IngameTutorialManager.UnitChange();
		}


	}

	/// <summary>
	/// Remote-side tapped swap. It first applies the HP sent by the owner, so the alive check uses
	/// the owner's value. It always passes true to ChangePlayer and to the entry motion, whatever
	/// _arive is.
	/// </summary>
	public IEnumerator ChangePlayerTapedButtonMess(int _afterPlayerID, int _afterPlayerHP, bool _arive)
	{
		if (IsValidPlayerIndex(_afterPlayerID) == false){
			yield break;
		}
		var beforePlayerID = this.CurrentActivePlayerID;

		if (_afterPlayerID == beforePlayerID){
			yield break;
		}
		var beforePlayer = this.Players[ beforePlayerID ];
		var afterPlayer  = this.Players[ _afterPlayerID ];
		afterPlayer.CurrentHitPoint = (_afterPlayerHP);
		if (!afterPlayer.IsAlive){
			yield break;
		}

		if (_arive)
		{
			beforePlayer.ChangeOutPlayerMotion();
			yield return new WaitForSeconds(0.2f);
		}

		afterPlayer.NmAgent.enabled = false;

		afterPlayer.Trans.position = beforePlayer.Trans.position;
		afterPlayer.Trans.rotation = beforePlayer.Trans.rotation;

		if (afterPlayer.photonView.isMine)
		{
			afterPlayer.NmAgent.enabled = true;
		}
		else
		{
			afterPlayer.NmAgent.enabled = false;
		}

		beforePlayer.StopEtcCR();
		afterPlayer.StopEtcCR();

		beforePlayer.GObj.SetActive( false );
		afterPlayer.GObj.SetActive( true );

		this.CurrentActivePlayerID = _afterPlayerID;

		afterPlayer.SetAutoAttack(beforePlayer.GetAutoAttack());
		afterPlayer.NavmeshAgentEnabled = false;
		afterPlayer.ChangePlayer(beforePlayer, true);
		afterPlayer.ChangeInPlayerMotion(true);

		if (this.HudPlayerInfo != null)
		{
			this.HudPlayerInfo.SwapTarget(afterPlayer);
		}

	}

	/// <summary>
	/// Started by ChangePlayerMessRPC on receiving clients. Unlike ChangePlayerCR, it writes the
	/// sent HP first and rejects a dead target even when _arive is false. It also skips the
	/// outgoing state call, the HUD and the tutorial hook.
	/// </summary>
	public IEnumerator ChangePlayerMess( int _afterPlayerID, int _afterPlayerHP, bool _arive )
	{

		if( IsValidPlayerIndex( _afterPlayerID ) == false ) {yield break;}
		var beforePlayerID = this.CurrentActivePlayerID;
		if( _afterPlayerID == beforePlayerID ) {yield break;}
		var beforePlayer = this.Players[ beforePlayerID ];
		var afterPlayer  = this.Players[ _afterPlayerID ];
		afterPlayer.CurrentHitPoint = (_afterPlayerHP); 
		if( afterPlayer.IsAlive == false ){yield break;}

		if (_arive)
		{
			beforePlayer.ChangeOutPlayerMotion();
			yield return new WaitForSeconds(0.2f);
		}

		afterPlayer.NmAgent.enabled = false;

		afterPlayer.Trans.position = beforePlayer.Trans.position;
		afterPlayer.Trans.rotation = beforePlayer.Trans.rotation;

		if (afterPlayer.photonView.isMine)
		{
			afterPlayer.NmAgent.enabled = true;
		}
		else
		{
			afterPlayer.NmAgent.enabled = false;
		}

		beforePlayer.StopEtcCR();
		afterPlayer.StopEtcCR();

		beforePlayer.GObj.SetActive( false );
		afterPlayer.GObj.SetActive( true );

		this.CurrentActivePlayerID = _afterPlayerID;

		afterPlayer.SetAutoAttack(beforePlayer.GetAutoAttack());
		afterPlayer.NavmeshAgentEnabled = false;
		afterPlayer.ChangePlayer(beforePlayer, true);
		afterPlayer.ChangeInPlayerMotion(true);

		if (this.HudPlayerInfo != null)
		{
			this.HudPlayerInfo.SwapTarget(afterPlayer);
		}

	}

	/// <summary>
	/// Does the tapped swap at once, in the same frame. The incoming unit is shown and becomes
	/// active immediately. When _arive is true, the exit motion and hiding of the outgoing unit are
	/// left to ChangePlayerTapedButtonCR.
	/// </summary>
	[PunRPC]
	public void ChangePlayerTapedButtonRPC( int _afterPlayerID, bool _arive ){

		if( IsValidPlayerIndex( _afterPlayerID ) == false ) {return;}
		var beforePlayerID = this.CurrentActivePlayerID;
		if( _afterPlayerID == beforePlayerID ) {return;}
		var beforePlayer = this.Players[ beforePlayerID ];
		var afterPlayer  = this.Players[ _afterPlayerID ];
		if (_arive && afterPlayer.IsAlive == false ){return;}
		
		if( _arive ){
			StartCoroutine( this.ChangePlayerTapedButtonCR( _afterPlayerID, _arive ) );
		}

		afterPlayer.NmAgent.enabled = false;
		
		afterPlayer.Trans.position = beforePlayer.Trans.position;
		afterPlayer.Trans.rotation = beforePlayer.Trans.rotation;
		
		if (afterPlayer.photonView.isMine)
		{
			afterPlayer.NmAgent.enabled = true;
		}
		else
		{
			afterPlayer.NmAgent.enabled = false;
		}
		
		afterPlayer.StopEtcCR();

		afterPlayer.GObj.SetActive( true );
		
		this.CurrentActivePlayerID = _afterPlayerID;
		
		afterPlayer.SetAutoAttack(beforePlayer.GetAutoAttack());
		afterPlayer.NavmeshAgentEnabled = false;
		afterPlayer.ChangePlayer(beforePlayer, _arive);

		if (this.photonView.isMine && afterPlayer.SelfAutoModeChaeck() == false)
		{
			InGameHUD.SwapCharacterIcon(beforePlayer, beforePlayerID, afterPlayer, _afterPlayerID);
			InGameHUD.SetSkillButton(InGameHUD.GetPlayerSkill(_afterPlayerID), afterPlayer.GetWeaponID(), afterPlayer.GetJobID());
			InGameHUD.UpdateSkillObj();
			InGameHUD.SwapCharacterChatIcon(beforePlayer, afterPlayer);
		}
		
		if (this.HudPlayerInfo != null)
		{
			this.HudPlayerInfo.SwapTarget(afterPlayer);
		}
		
		if (IngameTutorialManager.IsTutorial)
		{
			IngameTutorialManager.UnitChange();
		}
		
		// Ends with the entry call that has no motion, in place of the entry motion used by
		// ChangePlayerCR.
		afterPlayer.ChangeInPlayerNonMotion(_arive);

	}

	[PunRPC]
	public void ChangePlayerRPC( int _afterPlayerID, bool _arive ){
		// Called directly by the owner and, through Photon, as an RPC. In both cases it defers to
		// the coroutine so the 0.2 s waits can happen.
		StartCoroutine( this.ChangePlayerCR( _afterPlayerID, _arive ) );
	}

	/// <summary>
	/// Receiving side of ChangePlayerTapedButtonOnTapedButton: it mirrors
	/// ChangePlayerTapedButtonRPC but writes the sender's HP first and leaves out the HUD and
	/// tutorial updates.
	/// </summary>
	[PunRPC]
	public void ChangePlayerTapedButtonMessRPC(int _afterPlayerID, int _afterPlayerHP, bool _arive = true)
	{

		if (IsValidPlayerIndex(_afterPlayerID) == false) { return; }
		var beforePlayerID = this.CurrentActivePlayerID;
		if (_afterPlayerID == beforePlayerID) { return; }
		var beforePlayer = this.Players[beforePlayerID];
		var afterPlayer = this.Players[_afterPlayerID];
		afterPlayer.CurrentHitPoint = (_afterPlayerHP);
		if (_arive && afterPlayer.IsAlive == false) { return; }

		if (_arive)
		{
			StartCoroutine(this.ChangePlayerTapedButtonCR(_afterPlayerID, _arive));
		}

		afterPlayer.NmAgent.enabled = false;

		afterPlayer.Trans.position = beforePlayer.Trans.position;
		afterPlayer.Trans.rotation = beforePlayer.Trans.rotation;

		if (afterPlayer.photonView.isMine)
		{
			afterPlayer.NmAgent.enabled = true;
		}
		else
		{
			afterPlayer.NmAgent.enabled = false;
		}

		afterPlayer.StopEtcCR();

		afterPlayer.GObj.SetActive(true);

		this.CurrentActivePlayerID = _afterPlayerID;

		afterPlayer.SetAutoAttack(beforePlayer.GetAutoAttack());
		afterPlayer.NavmeshAgentEnabled = false;
		afterPlayer.ChangePlayer(beforePlayer, _arive);
		
		if (this.HudPlayerInfo != null)
		{
			this.HudPlayerInfo.SwapTarget(afterPlayer);
		}

		afterPlayer.ChangeInPlayerNonMotion(_arive);

	}

	[PunRPC]
	public void ChangePlayerMessRPC( int _afterPlayerID, int _afterPlayerHP, bool _arive = true ){

		StartCoroutine( this.ChangePlayerMess( _afterPlayerID, _afterPlayerHP, _arive ) );
	}

	/// <summary>
	/// A valid index needs Players to exist and the index to lie in 0..Count-1.
	/// </summary>
	private bool IsValidPlayerIndex( int _idx ){
		return this.Players != null && _idx >= 0 && _idx < this.Players.Count;
	}

	
	/// <summary>
	/// Returns null when Players is missing or the stored ID is past the end of the list. For
	/// example, this happens when Clear has just emptied the list.
	/// </summary>
	public ActorPlayer CurrentActivePlayer{
		get{
			if (this.Players == null) {return null;}
			if (this.Players.Count <= this.CurrentActivePlayerID) { return null; }
			
			return this.Players[ this.CurrentActivePlayerID ];
		}
	}
	public int CurrentActivePlayerID{ get; private set; }
	/// <summary>
	/// Reads the icon array at the same index as the active unit.
	/// </summary>
	public Texture2D CurrentActivePlayerIcon{
		get{
			if (SummonIconTextures == null) {return null;}
			if (Players == null) {return null;}

			return SummonIconTextures[ this.CurrentActivePlayerID ];
		}
	}

	/// <summary>
	/// Reserves three view IDs even if the party is smaller, so each slot's unit has a fixed ID. In
	/// online play with a party, the IDs go to the other clients through a buffered RPC, so their
	/// copies use the same views.
	/// </summary>
	public void SpawnPlayers( Vector3 _popPoint, Quaternion _popRot, Action _callBack = null, FFOAPI.Party _party = null )
	{

		// viewIDをTrasnformIDから予め決めておくやり方で同期する.
		int[] PhotonViewIDs = new int[ 3 ];
		for( int i = 0; i < PhotonViewIDs.Length; i++ ){
			PhotonViewIDs[i] = PhotonNetwork.AllocateViewID();
		}

		if (FFOPhotonClient.IsOnlinePlaying )
		{
			this.PhotonPlayerID = PhotonNetwork.player.ID;
			this.PhotonPlayerName = FFOPhotonClient.PlayerInfos[PhotonPlayerID].PlayerName;

			if (_party != null)
			{
				PView.RPC("SpawnRemotePlayers", PhotonTargets.OthersBuffered, new object[] { _popPoint, _popRot, this.PhotonPlayerID, PhotonViewIDs });
			}
		} else if (MainMenu.Header != null)
		{
			// Offline, the display name comes from the menu header, if one exists.
			this.PhotonPlayerName = MainMenu.Header.name;
		}

		StartCoroutine( this.SpawnPlayersCR_Wait( _popPoint, _popRot, PhotonViewIDs, _callBack, _party ) );
	}

	/// <summary>
	/// Receiving clients only store the spawn parameters here. The build happens later in
	/// SpawnRemotePlayerDelay, which reads that player's party from FFOPhotonClient.PlayerInfos.
	/// </summary>
	[PunRPC]
	public void SpawnRemotePlayers(Vector3 _popPoint, Quaternion _popRot, int _playerID, int[] _viewIDs)
	{
		
		this.PhotonPlayerID = _playerID; 
		this.PhotonPlayerName = FFOPhotonClient.PlayerInfos[PhotonPlayerID].PlayerName;
		
		this.DbgLog("<color=yellow>PhotonNetwork.AllocateViewID::" + _playerID + "</color>");
		this.DbgLog("<color=yellow>PView.owner.ID::" + PView.owner.ID + "</color>");

		_spawnDelayCache = new SpawnDelayCache(_popPoint, _popRot, _playerID, _viewIDs);
		
	}

	/// <summary>
	/// Holds one pending remote spawn. A newer RPC overwrites any earlier pending one.
	/// </summary>
	public class SpawnDelayCache
	{
		public Vector3 popPoint;
		public Quaternion popRot;
		public int playerID;
		public int[] viewIDs;

		public SpawnDelayCache(Vector3 _popPoint, Quaternion _popRot, int _playerID, int[] _viewIDs)
		{
			popPoint = _popPoint;
			popRot = _popRot;
			playerID = _playerID;
			viewIDs = _viewIDs;
		}
	}

	SpawnDelayCache _spawnDelayCache = null;

	public bool HasSpawnDelayCache
	{
		get
		{
			return (!(_spawnDelayCache == null));
		}
	}

	/// <summary>
	/// Does nothing when no spawn is pending. The cache is cleared only after the spawn coroutine
	/// has finished.
	/// </summary>
	public IEnumerator SpawnRemotePlayerDelay()
	{
		if (_spawnDelayCache != null)
		{
			yield return StartCoroutine(this.SpawnPlayersCR_Wait(_spawnDelayCache.popPoint, _spawnDelayCache.popRot, _spawnDelayCache.viewIDs, null, FFOPhotonClient.PlayerInfos[_spawnDelayCache.playerID].Party));

			_spawnDelayCache = null;
		}
	}

	/// <summary>
	/// Makes spawns run one at a time. SpawnPlayersCR sets it before its first yield, so a second
	/// waiter that resumes in the same frame still sees true.
	/// </summary>
	bool SpawnPlayersCRIsRunning = false;

	IEnumerator SpawnPlayersCR_Wait(Vector3 _popPoint, Quaternion _popRot, int[] _PhotonViewIDs, Action _callBack, FFOAPI.Party _party)
	{
		// Checks once per frame until the running spawn has cleared the flag.
		while (SpawnPlayersCRIsRunning)
		{
			yield return null;
		}

		yield return StartCoroutine( this.SpawnPlayersCR( _popPoint, _popRot, _PhotonViewIDs, _callBack, _party ) );
	}

	IEnumerator SpawnPlayersCR( Vector3 _popPoint, Quaternion _popRot, int[] _PhotonViewIDs, Action _callBack, FFOAPI.Party _party ){

		// PlayersSpawnEnd stays false until every unit, the icons and the HUD are ready.
		this.PlayersSpawnEnd = false;
		SpawnPlayersCRIsRunning = true;

		// 存在する奴はクリアする.
		this.Clear();

		if (_party.units == null)
		{
			Debug.LogError("パーティ情報が存在しません");
		}

		// Builds at most three units and stops early when the party has fewer.
		for( int i = 0; i < 3; i ++ ){

			if( i >= _party.units.Length ){
				break;
			}

			// Only slot 0 starts visible. The active ID is pinned to 0 on every pass.
			var isActive = ( i == 0 );
			this.CurrentActivePlayerID = 0;

			var chara = (CharacterBuilder)null;
			var unitLM = LocalMasterDataManager.GetUnit(_party.units[i].id);
			
			yield return CharacterBuilder.BuildCharacter(unitLM, CharacterBuilder.CharacterBuildModes.IngamePlayer, (b) => chara = b);
			
			if (chara == null) {
				Debug.LogError ("キャラクターの作成に失敗しました。");
			}

			var act = chara.ActPlayer;

			act.UnitInfo = _party.units [i];
			var lmUnit = LocalMasterDataManager.GetUnit (act.UnitInfo.id);
			act.UnitName = lmUnit.name;
			yield return chara.LoadWeapon(LocalMasterDataManager.GetWeaponModelID(_party.units[i]), null);

			// photonviewのIDは先に生成したものを入れる.
			act.PView.viewID = _PhotonViewIDs[ i ];
			act.Trans.SetParent( this.Trans, true );
			act.Init();

			// Slot 0 is kept for the weapon skill, filled in after the attacks load. Slots 1 to 3
			// take active abilities in list order. A unit with five active abilities fills only
			// the first three.
			SetAbilitySkillData[] skillList = new SetAbilitySkillData[4];
			for (int n = 0; n < 4; n++)
			{
				skillList [n] = new SetAbilitySkillData ();
			}
			skillList [0].SkillID = 0;
			
			var AbilityList = LocalMasterDataManager.GetUnitAbilityList (_party.units [i].id);
			var paName = new List<string> ();
			int number = 1;
			foreach (var ability in AbilityList) {
				if( number >= skillList.Length ){
					break;
				}

				// Abilities that fail the unit check or have ID 0 are skipped. Passive abilities
				// go to paName by label instead of taking a slot, and an active ability with no
				// skill data also takes no slot.
				if( MainMenuUtility.CheckUnitAbility( ability, _party.units[i], false ) == false ){
					continue;
				}
				
				if( ability.ability_id == 0 ){
					continue;
				}
				
				var LocalAbilityData = LocalMasterDataManager.GetAbilityById (ability.ability_id);
				if (LocalAbilityData.is_passive != 1) {
					var data = DataSocket.Instance.GetSkillDataByID (LocalAbilityData.id);
					if (data == null) {
						continue;
					}
					skillList [number].SkillID = data.skill_id;
					skillList [number].SkillElementID = data.element;
					skillList [number].SkillIconID = data.icon_id;
					skillList [number].SkillAbnormalIconID = data.abnormal_id;
					skillList [number].SkillUseWeapon = data.weapon;
					skillList [number].SkillUseJob = data.job;
					number++;
					continue;
				} else {
					paName.Add (LocalAbilityData.label);
				}
			}
			// The unit's own ability_id is tried last, and only while a slot is free. When all
			// three slots are taken, it is not added even if it is passive.
			if( _party.units[i].ability_id != 0 && number < skillList.Length ){
				var LocalAbilityData = LocalMasterDataManager.GetAbilityById (_party.units[i].ability_id);
				if (LocalAbilityData.is_passive != 1) {
					var data = DataSocket.Instance.GetSkillDataByID (LocalAbilityData.id);
					if (data != null) {
						skillList [number].SkillID = data.skill_id;
						skillList [number].SkillElementID = data.element;
						skillList [number].SkillIconID = data.icon_id;
						skillList [number].SkillAbnormalIconID = data.abnormal_id;
						skillList [number].SkillUseWeapon = data.weapon;
						skillList [number].SkillUseJob = data.job;
						number++;
					}
				} else {
					paName.Add (LocalAbilityData.label);
				}
			}

			act.PlayerUsedSkillList = skillList;

			// アビリティスキルをロードします
			if( i == 0 && (FFO.AllSkillOpenFlag || ActorSkillManager.usedAllSkill) )
			{
				var skillLabel = DataSocket.Instance.GetSkillLabel();
				foreach (var skillID in skillLabel)
				{
					if (skillID == 0)
						continue;

					yield return chara.LoadSkill(true, skillID, null, false);
				}
			}
			else 
			{
				foreach (var skillData in skillList)
				{
					if (skillData.SkillID == 0)
						continue;

					yield return chara.LoadSkill(true, skillData.SkillID, null, false);
				}
			}

			// Loads the normal-attack combo. Each step's ID is the weapon category followed by a
			// two-digit step: category 3, step 1 gives "301", which is 301; category 12, step 2
			// gives 1202. Loading stops when a skill is not found or has no next skill.
			var normalAttack = InGameHUD.GetPlayerNormalAttackName( chara.WeaponCategoryID );
			int atkNumber = 1;
			string work = string.Empty;
			foreach (var attack in normalAttack) {
				work = string.Format ("{0}{1:D2}", chara.WeaponCategoryID, atkNumber);
				yield return chara.LoadSkill(false, attack, null, false, int.Parse(work));
				var actSkill = ActorSkillManager.GetSkillByName (attack);
				if (actSkill == null) {
					break;
				}

				var nextSkill = actSkill.PlaySkillDef.GetNextSkill ();
				if (nextSkill == null) {
					break;
				}
				atkNumber++;
			}
			// ２コンボ目以降の攻撃を登録する
			skillList [0].SkillID = InGameHUD.GetPlayerSkillWeaponID(chara.WeaponCategoryID);

			// Every unit is placed at the spawn pose. Only the owning client leaves the navmesh
			// agent on.
			chara.GObj.SetActive( isActive );
			act.NmAgent.enabled = false;
			act.Trans.position = _popPoint;
			act.Trans.rotation = _popRot;

			if (act.photonView.isMine)
			{
				act.NmAgent.enabled = true;
			}

			// Playerに必要コンポーネント追加/設定.
			act.PlayerCtrler = this;
			act.PlayerStatus.JobID = LocalMasterDataManager.GetUnit(_party.units[i].id).job_id;
			act.PlayerStatus.WeaponID = chara.WeaponCategoryID;
			
			if( act.photonView.isMine == false ){
				act.NmAgent.enabled = false;
			}

			// The unit is added to Players before the passives are registered and before the stats
			// are set in SetCharStatus.
			this.Players.Add( act );
			this.SetJobAvirity(act, act.PlayerStatus.JobID);
			this.SetCharRaceAttack(act, unitLM);
			foreach (var name in paName) {
				act.AddPassiveAbiritySave (name, 0f, null, act, 0, Vector3.zero, 0f, string.Empty, 0, Vector3.zero, 0f, null, null, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, true);
			}
			// The active slot starts with state 0. Benched units also get bit 4096 set.
			if( this.CurrentActivePlayerID == i ){ 
				act.PlayerStateAliment = 0;
			}else{
				act.PlayerStateAliment = 0;
				act.PlayerStateAliment |= 4096;
			}
			
			this.SetCharStatus( act, _party.units[i], unitLM );
		}

		// Icon names come only from units that have a master entry and a thumbnail.
		var partyStr = (from _p in _party.units
		                let LM_unit = LocalMasterDataManager.GetUnit(_p.id)
		                where LM_unit != null && LM_unit.thumbnail_id != null
		                select LM_unit.thumbnail_id);
		
		yield return this.SetCharIconTextures(partyStr.ToArray());

		// メンバーUI設定
		if (FFOPhotonClient.IsOnlinePlaying)
		{
			HudPlayerInfo = HUDCoopMember.GetCoopMemberInfo(this, PhotonPlayerID);

			if (HudPlayerInfo != null)
			{
				var statusHP = this.CurrentActivePlayer.PlayerStatus.ActorStates.MaxHp;
				HudPlayerInfo.PlayerName = PhotonPlayerName;
				HudPlayerInfo.HpGauge.value = (statusHP / statusHP);
				HudPlayerInfo.Activate(CurrentActivePlayer);
			}
		}

		HUDComboCount.DBDataInit ();

		// The callback runs while the running flag is still true. If the callback starts another
		// spawn, that spawn waits until this one finishes.
		this.PlayersSpawnEnd = true;
		if( _callBack != null ){
			_callBack.Invoke();
		}

		SpawnPlayersCRIsRunning = false;

		yield break;
	}

	/// <summary>
	/// Reserves a single view ID. Unlike SpawnPlayers, no RPC is sent from here.
	/// </summary>
	public void SpawnAlly( string _userName, Vector3 _popPoint, Quaternion _popRot, Action _callBack = null, FFOAPI.Unit _ally = null )
	{
		int PhotonViewID = PhotonNetwork.AllocateViewID();

		StartCoroutine( this.SpawnAllyCR_Wait( _userName, _popPoint, _popRot, PhotonViewID, _callBack, _ally ) );
	}

	bool SpawnAllyCRIsRunning = false;

	IEnumerator SpawnAllyCR_Wait(string _userName, Vector3 _popPoint, Quaternion _popRot, int _PhotonViewID, Action _callBack, FFOAPI.Unit _ally)
	{
		while (SpawnAllyCRIsRunning)
		{
			yield return null;
		}

		yield return StartCoroutine( this.SpawnAllyCR( _userName, _popPoint, _popRot, _PhotonViewID, _callBack, _ally ) );
	}

	IEnumerator SpawnAllyCR( string _userName, Vector3 _popPoint, Quaternion _popRot, int _PhotonViewID, Action _callBack, FFOAPI.Unit _ally = null ){

		// Clear leaves this controller holding only the ally unit.
		this.AllySpawnEnd = false;
		SpawnAllyCRIsRunning = true;

		// 存在する奴はクリアする.
		this.Clear();

		if( _ally != null ){

			this.CurrentActivePlayerID = 0;

			var chara = (CharacterBuilder)null;
			var unitLM = LocalMasterDataManager.GetUnit(_ally.id);

			yield return CharacterBuilder.BuildCharacter(unitLM, CharacterBuilder.CharacterBuildModes.IngamePlayer, (b) => chara = b);

			if (chara == null) {
				Debug.LogError ("キャラクターの作成に失敗しました。");
			}

			var act = chara.GetComponent<ActorPlayer>();

			act.UnitInfo = _ally;
			var lmUnit = LocalMasterDataManager.GetUnit (act.UnitInfo.id);
			act.UnitName = lmUnit.name;

			DbgLog("<color=yellow> allyCreate : " + _PhotonViewID + " </color>");
			// The ally is initialised before its weapon loads and its view ID is set, which is the
			// reverse of the party path.
			act.Init();

			yield return chara.LoadWeapon(LocalMasterDataManager.GetWeaponModelID(_ally), null);

			act.PView.viewID = _PhotonViewID;
			act.Trans.SetParent( this.Trans, true );

			// Uses the same slot rules as the party build: slot 0 for the weapon skill, slots 1 to
			// 3 for active abilities, and passives gathered by label.
			SetAbilitySkillData[] skillList = new SetAbilitySkillData[4];
			for (int n = 0; n < skillList.Length; n++)
			{
				skillList [n] = new SetAbilitySkillData ();
			}
			skillList [0].SkillID = 0;

			var AbilityList = LocalMasterDataManager.GetUnitAbilityList (_ally.id);
			var paName = new List<string> ();
			int number = 1;
			foreach (var ability in AbilityList) {
				if( number >= skillList.Length ){
					break;
				}

				if( MainMenuUtility.CheckUnitAbility( ability, _ally, false ) == false ){
					continue;
				}

				if( ability.ability_id == 0 ){
					continue;
				}

				var abilityLM = LocalMasterDataManager.GetAbilityById (ability.ability_id);
				if (abilityLM.is_passive == 1) {
					paName.Add (abilityLM.label);
					continue;
				}

				var skillData = DataSocket.Instance.GetSkillDataByID (abilityLM.id);
				if (skillData == null) {
					continue;
				}
				skillList [number].SkillID = skillData.skill_id;
				skillList [number].SkillElementID = skillData.element;
				skillList [number].SkillIconID = skillData.icon_id;
				skillList [number].SkillAbnormalIconID = skillData.abnormal_id;
				skillList [number].SkillUseWeapon = skillData.weapon;
				skillList [number].SkillUseJob = skillData.job;
				number++;
			}
			if( _ally.ability_id != 0 && number < skillList.Length ){
				var abilityLM = LocalMasterDataManager.GetAbilityById (_ally.ability_id);
				if (abilityLM.is_passive == 1) {
					paName.Add (abilityLM.label);
				} else {
					var skillData = DataSocket.Instance.GetSkillDataByID (abilityLM.id);
					if (skillData != null) {
						skillList [number].SkillID = skillData.skill_id;
						skillList [number].SkillElementID = skillData.element;
						skillList [number].SkillIconID = skillData.icon_id;
						skillList [number].SkillAbnormalIconID = skillData.abnormal_id;
						skillList [number].SkillUseWeapon = skillData.weapon;
						skillList [number].SkillUseJob = skillData.job;
						number++;
					}
				}
			}

			act.PlayerUsedSkillList = skillList;

			// アビリティスキルをロードします
			foreach (var usedSkill in skillList)
			{
				if (usedSkill.SkillID == 0)
					continue;

				yield return chara.LoadSkill(true, usedSkill.SkillID, null, false);
			}

			var normalAttack = InGameHUD.GetPlayerNormalAttackName( chara.WeaponCategoryID );
			int atkNumber = 1;
			string work = string.Empty;
			foreach (var attack in normalAttack) {
				work = string.Format ("{0}{1:D2}", chara.WeaponCategoryID, atkNumber);
				yield return chara.LoadSkill(false, attack, null, false, int.Parse(work));
				var actSkill = ActorSkillManager.GetSkillByName (attack);
				if (actSkill == null) {
					break;
				}

				if (actSkill.PlaySkillDef.GetNextSkill () == null) {
					break;
				}
				atkNumber++;
			}
			skillList [0].SkillID = InGameHUD.GetPlayerSkillWeaponID(chara.WeaponCategoryID);

			chara.GObj.SetActive( true );
			act.NmAgent.enabled = false;
			act.Trans.position = _popPoint;
			act.Trans.rotation = _popRot;

			// 出現位置の後方に少し離して配置する.
			var backVector = act.Trans.rotation * -Vector3.forward;
			backVector.y = 0;
			backVector.Normalize();
			act.Trans.position = _popPoint + backVector * 2f;

			if (act.photonView.isMine)
			{
				act.NmAgent.enabled = true;
			}

			// Playerに必要コンポーネント追加/設定.
			act.PlayerCtrler = this;
			act.PlayerStatus.JobID = LocalMasterDataManager.GetUnit(_ally.id).job_id;
			act.PlayerStatus.WeaponID = chara.WeaponCategoryID;

			if( act.photonView.isMine == false ){
				act.NmAgent.enabled = false;
			}

			this.Players.Add( act );
			this.SetJobAvirity(act, act.PlayerStatus.JobID);
			this.SetCharRaceAttack(act, unitLM);
			foreach (var name in paName) {
				act.AddPassiveAbiritySave (name, 0f, null, act, 0, Vector3.zero, 0f, string.Empty, 0, Vector3.zero, 0f, null, null, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, true);
			}
			// The ally starts with no state bits, is marked as an ally, and runs in auto mode.
			act.PlayerStateAliment = 0;
			act.ThisAlly = true;
			act.PlayerAutoMode = true;

			this.SetCharStatus( act, _ally, unitLM );
			this.ActiveAlly = act;
		}

		this.AllySpawnEnd = true;

		// メンバーUI設定
		HudPlayerInfo = HUDCoopMember.GetMemberInfo(this);
		var statusHP = this.CurrentActivePlayer.PlayerStatus.ActorStates.MaxHp;
		HudPlayerInfo.PlayerName = _userName;
		HudPlayerInfo.HpGauge.value = (statusHP / statusHP);
		HudPlayerInfo.Activate(CurrentActivePlayer);

		this.PhotonPlayerName = _userName;

		if( _callBack != null ){
			_callBack.Invoke();
		}

		SpawnAllyCRIsRunning = false;
	}

	void SetJobAvirity( ActorPlayer _act, int _jobID ){
		// Accepts job IDs 1 to 16 only. Job 4 reads JOB_AVIRITY[3]; job 0 or 17 adds nothing.
		if( _jobID <= 0 || JOB_AVIRITY.Length <= _jobID - 1 ){
			return;
		}
		_act.AddPassiveAbiritySave( JOB_AVIRITY[ _jobID - 1 ], 0f, null, _act, 0, Vector3.zero, 0f, string.Empty, 0, Vector3.zero, 0f, null, null, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, true );
	}

	Coroutine SetCharIconTextures( string[] _texNames ){
		// Runs on NORVIRIX.CoroutineManager rather than on this component and returns the handle,
		// so SpawnPlayersCR can wait for it.
		return NORVIRIX.CoroutineManager.StartCR( SetCharIconTexturesCR( _texNames ) );
	}

	public IEnumerator SetCharIconTexturesCR( string[] _texNames ){
		// The array length matches the name list, and the load callback for index i stores its
		// texture in slot i.
		SummonIconTextures = new Texture2D[ _texNames.Length ];

		for( int i = 0; i < _texNames.Length; i++ ){
			yield return AssetBundleManager.LoadThumbnail( _texNames[ i ], (_t) => { SummonIconTextures[ i ] = _t; } );
		}
	}

	void SetCharRaceAttack( ActorPlayer _actPlayer, FFO_LocalMaster.unitsUnit _unit ){
		// Each non-null label on the unit's master row is registered as a passive ability.
		foreach( var label in _unit.labels ){
			if( label == null ){
				continue;
			}
			_actPlayer.AddPassiveAbiritySave( label.Value, 0f, null, _actPlayer, 0, Vector3.zero, 0f, null, 0, Vector3.zero, 0f, null, null, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, true );
		}
	}

	void SetCharStatus( ActorPlayer _actPlayer, FFOAPI.Unit _setState, FFO_LocalMaster.unitsUnit _setStateLM ){

		// 装備のマスターデータ
		FFO_LocalMaster.weaponsWeapon weaponLM = null;
		// Looks up master rows for the equipped weapon and armor. Accessory slots go in a fixed
		// order: ear 0, neck 1, wrist 2, finger 3. An empty slot stays null.
		if( _setState.weapon != null ){
			weaponLM = LocalMasterDataManager.GetWeapon( _setState.weapon.id );
		}
		FFO_LocalMaster.armorsArmor armorLM = null;
		if( _setState.armor != null ){
			armorLM = LocalMasterDataManager.GetArmor( _setState.armor.id );
		}
		var accessoryLMs = new FFO_LocalMaster.accessoriesAccessory[ 4 ];
		if( _setState.accessories != null ){
			if( _setState.accessories.ear != null ){
				accessoryLMs[ 0 ] = LocalMasterDataManager.GetAccessory( _setState.accessories.ear.id );
			}
			if( _setState.accessories.neck != null ){
				accessoryLMs[ 1 ] = LocalMasterDataManager.GetAccessory( _setState.accessories.neck.id );
			}
			if( _setState.accessories.wrist != null ){
				accessoryLMs[ 2 ] = LocalMasterDataManager.GetAccessory( _setState.accessories.wrist.id );
			}
			if( _setState.accessories.finger != null ){
				accessoryLMs[ 3 ] = LocalMasterDataManager.GetAccessory( _setState.accessories.finger.id );
			}
		}

		// 装備に付いた状態異常スキル
		var weaponAilments = new List<StatusAilmentDB.Data>();
		// Weapon and armor ailment labels come from the equipped items themselves. Accessory
		// labels come from the accessory master rows. A label with no ailment data is dropped.
		if( _setState.weapon != null ){
			foreach( var label in _setState.weapon.labels ){
				var ailment = DataSocket.Instance.GetStatusAilmentSkillData( label );
				if( ailment != null ){
					weaponAilments.Add( ailment );
				}
			}
		}
		var armorAilments = new List<StatusAilmentDB.Data>();
		if( _setState.armor != null ){
			foreach( var label in _setState.armor.labels ){
				var ailment = DataSocket.Instance.GetStatusAilmentSkillData( label );
				if( ailment != null ){
					armorAilments.Add( ailment );
				}
			}
		}
		var accessoryAilments = new List<StatusAilmentDB.Data>();
		if( _setState.accessories != null ){
			foreach( var accessoryLM in accessoryLMs ){
				if( accessoryLM == null ){
					continue;
				}
				foreach( var label in accessoryLM.labels ){
					var ailment = DataSocket.Instance.GetStatusAilmentSkillData( label.Value );
					if( ailment != null ){
						accessoryAilments.Add( ailment );
					}
				}
			}
		}

		// ステータス設定
		var param = UnitParameterCalculation.CalculateUnitALLParameterByInGame( _setState );
		_actPlayer.PlayerStatus.ActorStates.MaxHp = param.HP;
		_actPlayer.PlayerStatus.ActorStates.MaxMp = param.MP;
		_actPlayer.PlayerStatus.ActorStates.Str = param.STR;
		_actPlayer.PlayerStatus.ActorStates.MStr = param.MSTR;
		_actPlayer.PlayerStatus.ActorStates.Def = param.DEF;
		_actPlayer.PlayerStatus.ActorStates.MDef = param.MDEF;
		_actPlayer.PlayerStatus.ActorStates.MaxGuardBreak = _setStateLM.guard;
		_actPlayer.PlayerStatus.ActorStates.CritProbability = _setStateLM.luck;
		_actPlayer.PlayerStatus.ActorStates.CritMagni = _setStateLM.critical;
		_actPlayer.PlayerStatus.ActorStates.MinimamDamageMagni = 0.1f;

		// The attack and defence attributes change only when the matching equipment master row
		// exists.
		if( weaponLM != null ){
			_actPlayer.PlayerStatus.ActorStates.CharAttackType = ActorCharPassiveAbirity.GetStringAttrivuteEnum( weaponLM.attribute );
		}
		if( armorLM != null ){
			_actPlayer.PlayerStatus.ActorStates.CharDefenceType = ActorCharPassiveAbirity.GetStringAttrivuteEnum( armorLM.attribute );
		}

		foreach( var ailment in weaponAilments ){
			_actPlayer.AddPassiveAbiritySave( ailment.skill_label, 0f, null, _actPlayer, 0, Vector3.zero, 0f, null, 0, Vector3.zero, 0f, null, null, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, true );
		}
		foreach( var ailment in armorAilments ){
			_actPlayer.AddPassiveAbiritySave( ailment.skill_label, 0f, null, _actPlayer, 0, Vector3.zero, 0f, null, 0, Vector3.zero, 0f, null, null, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, true );
		}
		foreach( var ailment in accessoryAilments ){
			_actPlayer.AddPassiveAbiritySave( ailment.skill_label, 0f, null, _actPlayer, 0, Vector3.zero, 0f, null, 0, Vector3.zero, 0f, null, null, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, true );
		}

		// Applied last, after every stat and passive has been set.
		_actPlayer.SetStatus();
	}

	public void Clear(){
		// Walks the children backwards and destroys each unit object, keeping the company effect.
		// Players is then replaced with a new empty list.
		for( int i = Trans.childCount - 1; i >= 0; i-- ){
			var child = Trans.GetChild( i );
			if( child.name == "CoopCompanyEffect" ){
				continue;
			}
			Destroy( child.gameObject );
		}
		Players = new List<ActorPlayer>();
	}

	public void DestroySelf(){
		// The view ID is read before the object is destroyed, then handed back to Photon's pool.
		var viewID = PView.viewID;
		Destroy( gameObject );
		PhotonNetwork.UnAllocateViewID( viewID );
	}

	public void AutoModeChange(){
		Debug.Log( "<color=yellow> 接続切れ </color>" );

		// Hands this view to the master client and tells every unit. It then marks the party wiped
		// out with no retries left. Passing false as the last argument makes SetIsGameState apply
		// and broadcast the state, even with the friend-unit flag set.
		PView.ownerId = PhotonNetwork.masterClient.ID;
		foreach( var player in Players ){
			player.DisconnectedPlayer( PhotonNetwork.masterClient.ID );
		}

		IsAllWipedout = true;
		IsWipedout = true;
		RemainingRetryCounts = 0;

		SetIsGameState( true, true, true, false );
	}

	IEnumerator GeneralBooleanDialogInternal( string title, string message, bool pause, bool revival, Action<bool> callback ){
		// -1:未選択 0:いいえ 1:はい
		int isDone = -1;
		Action<int> cb = (b) => { isDone = b; };

		InGameHUD.CommonDialog.DispGenericDialog_YesNo( title, message, pause, () => cb( 1 ), () => cb( 0 ) );
		InGameHUD.CommonDialog.SetUpTimeCounter();

		while( isDone == -1 ){
			yield return null;
		}

		// Pauses the game after the answer only when pause is asked for and revival is false.
		if( pause && !revival ){
			Time.timeScale = 0;
		}

		InGameHUD.Interactable = true;
		callback( isDone == 1 );
	}

	IEnumerator GeneralNoticeDialogInternal( string title, string message, bool pause ){
		var isDone = false;

		InGameHUD.CommonDialog.DispGenericDialog_OK( title, message, pause, () => { isDone = true; } );
		InGameHUD.CommonDialog.SetUpTimeCounter();

		while( isDone == false ){
			yield return null;
		}
	}

	/// <summary>
	/// Blocks a second revival dialog while one is open, and keeps Update's countdown running.
	/// </summary>
	public bool IsDialogOpen { get; private set; }
	public bool IsWipedout { get; private set; }
	public bool IsAllWipedout { get; private set; }
	
	bool Auferstehung;
	bool AuferstehungResponse;
	const int MaxRetryTickets = 3;
	int RemainingRetryCounts;
	/// <summary>
	/// Calls on any other controller go to the local player's controller, so each client keeps one
	/// retry count.
	/// </summary>
	public int GetRetryCount() {
		
		if (ActorManager.MyPlayerController != this)
		{
			return ActorManager.MyPlayerController.GetRetryCount();
		}

		return RemainingRetryCounts;
	}
	public int DecrementRetryCount(int val = 1) {
		
		if (ActorManager.MyPlayerController != this)
		{
			return ActorManager.MyPlayerController.DecrementRetryCount(val);
		}
		
		// Never goes below zero: 1 minus 2 is stored as 0.
		RemainingRetryCounts -= val;
		if (RemainingRetryCounts < 0) {
			RemainingRetryCounts = 0;
		}
		return RemainingRetryCounts;
	}
	/// <summary>
	/// Continuing is possible while the local controller has at least one retry left.
	/// </summary>
	public bool isContinuable(bool isCoop) 
	{
		if (ActorManager.MyPlayerController != this)
		{
			return ActorManager.MyPlayerController.isContinuable(isCoop);
		}
		
		return (RemainingRetryCounts > 0);
	}

	bool isProcessingReviveMainUnit = false;

	/// <summary>
	/// Does nothing when the mission-failed panel is showing or a revival is already in progress.
	/// Non-owners only record the wipe-out; the owner closes other dialogs and starts the continue
	/// check.
	/// </summary>
	public IEnumerator OnWipedout(bool isCoop)
	{
		if (InGameHUD.MissionFailedObj.activeSelf)
		{
			IsDialogOpen = false;
			yield break;
		}

		if (isProcessingReviveMainUnit)
		{
			DbgLog("<color=yellow> すでにメインユニットの復活ダイアログが開かれています </color>");
			yield break;
		}

		IsDialogOpen = false;
		isProcessingReviveMainUnit = true;

		DbgLog("<color=yellow> 全滅時にまず最初に呼ぶ </color>");

		Debug.Assert( IsWipedout == false );
		IsWipedout = true;

		if( this.photonView.isMine ){

			InGameHUD.CommonDialog.SuspendDialog ();

			IsDialogOpen = true;
			InGameHUD.InGameOptionHudClose(isCoop);
			yield return StartCoroutine( ContinueCountCheckPhase(isCoop, false, false) );
		}

		isProcessingReviveMainUnit = false;
	}

	public void OnTappedUnit(bool isCoop)
	{
		if (IsDialogOpen)
		{
			DbgLog("<color=yellow> すでに復活ダイアログが開かれています </color>");
			return;
		}

		// Solo path: it goes on only if the local active unit is alive, this controller's active
		// unit has its collider off, and every unit here is dead. Only then does it offer to
		// revive a dead ally in the last slot.
		if (isCoop == false)
		{
			if (ActorManager.MyPlayerController.CurrentActivePlayer.CheckDeath() == true)
			{
				return;
			}

			if (CurrentActivePlayer.PlayerMyCollider.enabled == true)
			{
				return;
			}

			for (int i = 0; i < Players.Count; i++)
			{
				if (Players[i].CheckDeath() == false)
				{
					return;
				}
			}

			//ゲストユニット
			if (Players[Players.Count - 1].ThisAlly && !Players[Players.Count - 1].IsAlive)
			{
				IsDialogOpen = true;
				StartCoroutine(ContinueCountCheckPhase(false, true, true));
			}

		}
		else
		{
			// In co-op, tapping a wiped-out party that another client owns, or whose leader is on
			// auto, goes straight to the rescue prompt as a friend unit. This needs the local
			// active unit to be alive.
			if (this.photonView.isMine == false || Players[0].SelfAutoModeChaeck())
			{
				if (IsWipedout)
				{
					if (ActorManager.MyPlayerController.CurrentActivePlayer.CheckDeath() == true)
					{
						return;
					}
					
					IsDialogOpen = true;
					
					StartCoroutine( EnterTotalLossPhase2(isCoop, true, false) );
					
					return;
				}
			}

			// The owner of a wiped-out party goes through the continue check first.
			if (IsWipedout)
			{
				IsDialogOpen = true;
				
				StartCoroutine( ContinueCountCheckPhase(isCoop, false, false) );
			}
		}
	}

	public void OnTappedMember(int _num, bool _isCoop)
	{
		if (IsDialogOpen)
		{
			DbgLog("<color=yellow> すでに復活ダイアログが開かれています </color>");
			return;
		}

		// Reviving a member needs the local active unit to be alive. Only the owner opens the
		// prompt.
		if (ActorManager.MyPlayerController.CurrentActivePlayer.CheckDeath() == true)
		{
			return;
		}
		
		if (this.photonView.isMine)
		{
			DbgLog("<color=yellow> メンバ復活処理 </color>");
			IsDialogOpen = true;
			
			StartCoroutine( CheckRevivalMember(_num, _isCoop, false) );
		}
	}

	IEnumerator ContinueCountCheckPhase(bool isCoop, bool friendUnit, bool ally = false)
	{
		// Waits one frame, so the dialog that was just suspended has closed before the next one
		// opens.
		yield return null;
		
		DbgLog("<color=yellow> コンティニュー判定 </color>");
		if( isCoop && ally == false )
		{
			// In co-op, with no retries or fewer than 100 gems, it tries to end this party. For a
			// friend unit, SetIsGameState returns false at once, so the notice below is still
			// shown.
			if( (ActorManager.MyPlayerController.isContinuable(isCoop) == false) || (MainMenu.Header.gem < CONTINUE_USED_JEM) )
			{
				if (SetIsGameState(true, friendUnit, isCoop))
				{
					IsDialogOpen = false;
					yield break;
				}
			}
			
			DbgLog("<color=yellow> コンティニュー確認 </color>");
			var title = GetContinueMessageAndTitle(isCoop, false, friendUnit)[0];
			var message = GetContinueMessageAndTitle(isCoop, false, friendUnit)[1];

			DialogMessage = message;
			
			yield return StartCoroutine( GeneralNoticeDialogInternal(title, message, !isCoop) );
			
			// Checks the retries again after the notice. When none are left, it goes to the limit
			// flow instead of the revival prompt.
			if (ActorManager.MyPlayerController.isContinuable(isCoop) == false)
			{
				DbgLog("<color=yellow> コンティニュー不足 </color>");
				
				yield return StartCoroutine( ExceededContinuingLimit2(isCoop, friendUnit) );
				
				IsDialogOpen = false;
				
				yield break;
			}
		}
		
		yield return StartCoroutine( EnterTotalLossPhase2(isCoop, friendUnit, ally) );
	}

	/// <summary>
	/// A unit can be reborn only when it is dead and no reborn lock is held.
	/// </summary>
	bool RebornCheckPlayer(ActorPlayer _act)
	{
		var flag = false;

		if (_act.CheckDeath() && IsRebornLock == 0)
		{
			flag = true;
		}

		return flag;
	}

	IEnumerator EnterTotalLossPhase2(bool isCoop, bool friendUnit, bool ally = false)
	{
		yield return null;

		DbgLog("<color=yellow> 全滅処理開始 </color>");
		bool additionalCoins = true;
		var mess = GetMessageAndTitle(isCoop, friendUnit, false, ally);
		// The prompt text gets the player's gem count and the cost of 100.
		mess[1] = TextManager.InsertValue(mess[1], MainMenuUtility.ParameterCountLimit(MainMenu.Header.gem), CONTINUE_USED_JEM.ToString());

		DialogMessage = mess[1];
		
		yield return StartCoroutine( GeneralBooleanDialogInternal(mess[0], mess[1], !isCoop, true, (b) => {additionalCoins = b;}) );
		
		if (additionalCoins)
		{
			// Yes goes on to the gem check only if this controller's active unit can still be
			// reborn. Otherwise the dialog just closes.
			if(RebornCheckPlayer(this.CurrentActivePlayer) == false)
			{
				IsDialogOpen = false;
				yield break;
			}

			yield return StartCoroutine( CheckCurrencyReserves2(isCoop, friendUnit, ally) );
		}
		else
		{
			// Saying No to an ally or friend closes the prompt. For the player's own party, it
			// ends the state and, unless the whole co-op game was lost, shows the retire flow.
			if (ally || friendUnit)
			{
				IsDialogOpen = false;
				yield break;
			}
			
			if (!SetIsGameState(true, friendUnit, isCoop))
			{
				yield return StartCoroutine(RetireFromGame2(isCoop, false, friendUnit));
			}
			IsDialogOpen = false;
			yield break;
		}	
	}

	/// <summary>
	/// Picks the text labels from the mode. Co-op friend rescue adds the retry count and owner
	/// name. Co-op own party adds the retry count. Solo ally adds the owner name. Member revival
	/// and solo leader use fixed text.
	/// </summary>
	private string[] GetMessageAndTitle(bool isCoop,  bool friendUnit, bool member, bool ally = false)
	{
		var result = new string[2];
		var Text = string.Empty;
		var Title = string.Empty;
		
		if( isCoop ){
			if (friendUnit)
			{
				Title = TextManager.GetInGameTextByLabel("wrd_t_CoopAttendContinue");
				Text = TextManager.GetInGameTextByLabel("txt_w_CoopAttendContinueExplanation");
				Text = TextManager.InsertContinueCount(Text, GetRetryCount().ToString());
				Text = TextManager.InsertUserName(Text, this.PhotonPlayerName);
			}
			else if (member)
			{
				Title = TextManager.GetInGameTextByLabel("wrd_t_SubMemberContinue");
				Text = TextManager.GetInGameTextByLabel("txt_w_SubMemberContinueExplanation");
			}
			else
			{
				Title = TextManager.GetInGameTextByLabel("wrd_t_CoopContinue");
				Text = TextManager.GetInGameTextByLabel("txt_w_CoopContinueExplanation");
				Text = TextManager.InsertContinueCount(Text, GetRetryCount().ToString());
			}
		}
		else if (ally)
		{
			Title = TextManager.GetInGameTextByLabel("wrd_t_AttendContinue");
			Text = TextManager.GetInGameTextByLabel("txt_w_AttendContinueExplanation");
			Text = TextManager.InsertUserName(Text, this.PhotonPlayerName);
		}
		else if (member)
		{
			Title = TextManager.GetInGameTextByLabel("wrd_t_SubMemberContinue");
			Text = TextManager.GetInGameTextByLabel("txt_w_SubMemberContinueExplanation");
		}
		else
		{
			Title = TextManager.GetInGameTextByLabel("wrd_t_SingleContinue");
			Text = TextManager.GetInGameTextByLabel("txt_w_SingleContinueExplanation");
		}
		
		result[0] = Title;
		result[1] = Text;
		
		return result;
	}
	/// <summary>
	/// isCheck wins over isRimit. When both are false, the title and text stay empty.
	/// </summary>
	private string[] GetContinueMessageAndTitle( bool isCheck, bool isRimit, bool friendUnit ){
		var result = new string[2];
		var Text = string.Empty;
		var Title = string.Empty;
		
		if( isCheck ){
			Title = TextManager.GetInGameTextByLabel( "wrd_t_CoopContinue" );
			Text = TextManager.GetInGameTextByLabel( "txt_w_CoopContinueExplanatory" );
			Text = TextManager.InsertContinueCount( Text, GetRetryCount().ToString() );
		}else if( isRimit ){
			if( friendUnit ){
				Title = TextManager.GetInGameTextByLabel( "wrd_t_CoopContinue" );
				Text = TextManager.GetInGameTextByLabel( "txt_w_CAContinueDeficiency" );
				Text = TextManager.InsertUserName( Text, this.PhotonPlayerName );
			}else{
				Title = TextManager.GetInGameTextByLabel( "wrd_t_CoopContinue" );
				Text = TextManager.GetInGameTextByLabel( "txt_w_CCLimit" );
			}
		}
		
		result[0] = Title;
		result[1] = Text;
		
		return result;
	}

	private string[] GetContinueChancelMessageAndTitle()
	{
		var result = new string[2];
		var Text = string.Empty;
		var Title = string.Empty;
		
		Title = string.Empty;
		Text = TextManager.GetInGameTextByLabel("txt_w_CoopAttendContinueCancel");
		
		result[0] = Title;
		result[1] = Text;
		
		return result;
	}
	
	/// <summary>
	/// The title is always empty. The friend and member flags do not change the text.
	/// </summary>
	private string[] GetbuyCoinsMessageAndTitle( bool isCoop, bool _friendUnit, bool _member ){
		var result = new string[2];
		var Text = string.Empty;
		var Title = string.Empty;

		if( isCoop ){
			Text = TextManager.GetInGameTextByLabel("txt_w_CCJemDeficiency");
			Text = TextManager.InsertValue(Text, MainMenuUtility.ParameterCountLimit(MainMenu.Header.gem), CONTINUE_USED_JEM.ToString());
		}else{

			Text = TextManager.GetInGameTextByLabel("txt_w_SCJemDeficiency");

			Text = TextManager.InsertValue( Text, MainMenuUtility.ParameterCountLimit( MainMenu.Header.gem ), CONTINUE_USED_JEM.ToString() );
		}
		
		result[0] = Title;
		result[1] = Text;
		
		return result;
	}
	
	private string[] GetRetireMessageAndTitle( bool _isCoop ){
		var result = new string[2];
		var Text = string.Empty;
		var Title = string.Empty;
		
		Text = string.Empty;
		if ( _isCoop )
		{
			Text = TextManager.GetInGameTextByLabel("txt_w_CCClose");
		}else{
			Text = TextManager.GetInGameTextByLabel( "txt_w_SCWithdrawalExplanation" );
		}
		
		result[0] = Title;
		result[1] = Text;
		
		return result;
	}

	/// <summary>
	/// Only co-op produces text. Solo returns two empty strings.
	/// </summary>
	private string[] GetCristalNoneMessageAndTitle(bool isCoop, bool friendUnit, bool member)
	{
		var result = new string[2];
		var Text = string.Empty;
		var Title = string.Empty;

		if (isCoop)
		{
			if (friendUnit)
			{
				Text = TextManager.InsertValue(TextManager.GetInGameTextByLabel("txt_w_CANotJem"), MainMenuUtility.ParameterCountLimit(MainMenu.Header.gem), CONTINUE_USED_JEM.ToString());
			}
			else if (member)
			{
				Text = TextManager.InsertValue(TextManager.GetInGameTextByLabel("txt_w_SCNotJem"), MainMenuUtility.ParameterCountLimit(MainMenu.Header.gem), CONTINUE_USED_JEM.ToString());
			}
			else
			{
				Text = TextManager.InsertValue(TextManager.GetInGameTextByLabel("txt_w_CCNotJem"), MainMenuUtility.ParameterCountLimit(MainMenu.Header.gem), CONTINUE_USED_JEM.ToString());
			}
		}

		result[0] = Title;
		result[1] = Text;

		return result;
	}

	IEnumerator CheckCurrencyReserves2(bool isCoop, bool friendUnit, bool ally = false)
	{
		
		DbgLog("<color=yellow> 有料通貨残高チェック : " + MainMenu.Header.gem  + " </color>");
		var available = false;
		
		// Checks in this order: no retries leads to the limit flow; enough gems leads to the
		// continue; otherwise the solo gem shop or the co-op notice.
		if (MainMenu.Header.gem >= PlayerController.CONTINUE_USED_JEM) {
			available = true;	
		}
		
		if (isContinuable(isCoop) == false)
		{
			// Both coroutines are started without waiting for them. The limit path clears
			// IsDialogOpen while its notice may still be showing.
			StartCoroutine( ExceededContinuingLimit2(isCoop, friendUnit) );
			IsDialogOpen = false;
		}
		
		else if (available)
		{
			StartCoroutine( TryToContinueGame2(isCoop, friendUnit, ally) );
		}
		else
		{
			if (isCoop == false )
			{
				var buyCoins = true;
				var message = string.Empty;
				var title = string.Empty;

				title = GetbuyCoinsMessageAndTitle( isCoop, friendUnit, false )[0];
				message = GetbuyCoinsMessageAndTitle( isCoop, friendUnit, false )[1];
				DialogMessage = message;
				yield return StartCoroutine( GeneralBooleanDialogInternal( title, message, !isCoop, true, (b) => {buyCoins = b;}) );
				
				if( buyCoins ){
					var buyFlag = false;
					var cancelFlag = false;
					// Waits each frame until the shop reports a purchase or a cancel. Either way,
					// the continue check then runs again.
					InGameHUD.ShowGemShop(() => { buyFlag = true; }, () => { cancelFlag = true; }, !isCoop );
					while( true ){
						if( buyFlag || cancelFlag ){
							break;
						}
						yield return null;
					}
				}

				StartCoroutine( this.ContinueCountCheckPhase( isCoop, friendUnit, ally ) );

			}else{
				if( SetIsGameState( true, friendUnit, isCoop ) == false )
				{
					var message = string.Empty;
					var title = string.Empty;

					title = GetCristalNoneMessageAndTitle( isCoop, friendUnit, false )[0];
					message = GetCristalNoneMessageAndTitle( isCoop, friendUnit, false )[1];
					DialogMessage = message;
					yield return StartCoroutine( GeneralNoticeDialogInternal( title, message, !isCoop ) );
				}

				IsDialogOpen = false;
			}
		}
	}

	IEnumerator CheckRevivalMember(int _num, bool isCoop, bool friendUnit)
	{
		yield return null;
		DbgLog("<color=yellow> 全滅処理開始 </color>");
		bool additionalCoins = true;
		
		var mess = GetMessageAndTitle(isCoop, friendUnit, true, false);
		mess[1] = TextManager.InsertValue(mess[1], MainMenuUtility.ParameterCountLimit(MainMenu.Header.gem), CONTINUE_USED_JEM.ToString());
		// Adds the gem count, the cost and the name of the chosen member to the prompt.
		mess[1] = TextManager.InsertUnit(mess[1], Players[_num].UnitName);
		DialogMessage = mess[1];
		
		yield return StartCoroutine( GeneralBooleanDialogInternal(mess[0], mess[1], !isCoop, true, (b) => {additionalCoins = b;}) );
		
		if (additionalCoins)
		{
			StartCoroutine(this.CheckCurrencyReservesMem2(_num, isCoop, friendUnit));
		}
		else
		{
			IsDialogOpen = false;
		}	
	}
	
	IEnumerator CheckCurrencyReservesMem2(int _num, bool isCoop, bool friendUnit)
	{
		DbgLog("<color=yellow> 有料通貨残高チェック : " + MainMenu.Header.gem  + " </color>");
		var available = false;
		
		if (MainMenu.Header.gem >= CONTINUE_USED_JEM) {
			available = true;	
		}
		
		if (available)
		{
			FFOAPI.QuestContinueReturn contRet = null;
			
			// The reply replaces the menu header. A null result means the request failed, and the
			// dialog closes.
			yield return HttpLitJsonRequest.SendQuestContinueRequest(GetRetryCount(), (_r) =>
			                                                         {
				MainMenu.Header = _r.header;
				contRet = _r;
			});

			if (contRet == null) {
				IsDialogOpen = false;
				yield break;
			}
			
			// Revives the member where it stands, without a swap. This path does not use up a
			// retry.
			HealPartyMember( _num, isCoop, false );
		}
		else
		{
			if (isCoop == false )
			{
				var buyCoins = true;
				
				var title = GetbuyCoinsMessageAndTitle( isCoop, friendUnit, true )[0];
				var message = GetbuyCoinsMessageAndTitle( isCoop, friendUnit, true )[1];
				DialogMessage = message;
				
				yield return StartCoroutine( GeneralBooleanDialogInternal( title, message, !isCoop, true, (b) => {buyCoins = b;}) );
				
				if( buyCoins ){
					var buyFlag = false;
					var cancelFlag = false;
					InGameHUD.ShowGemShop(() => { buyFlag = true; }, () => { cancelFlag = true; }, !isCoop );
					while( true ){
						if( buyFlag || cancelFlag ){
							break;
						}
						yield return null;
					}

					StartCoroutine( this.CheckRevivalMember( _num, isCoop, friendUnit ) );
				}
				else
				{
					IsDialogOpen = false;
				}
			}
			else{
				var message = string.Empty;
				var title = string.Empty;
				
				title = GetCristalNoneMessageAndTitle( isCoop, friendUnit, true )[0];
				message = GetCristalNoneMessageAndTitle( isCoop, friendUnit, true )[1];
				DialogMessage = message;
				yield return StartCoroutine( GeneralNoticeDialogInternal( title, message, !isCoop ) );
				IsDialogOpen = false;
			}
		}
	}

	/// <summary>
	/// The body is empty, so every DbgLog call in the class writes nothing.
	/// </summary>
	void DbgLog(string _str)
	{
	}
	
	/// <summary>
	/// Text of the latest dialog shown by the revival flow.
	/// </summary>
	string DialogMessage;

	[PunRPC]
	void RebornRequestRelease(int _rebornPlayerControllerPview, int _lockControllerPview)
	{
		// Acts only on the client whose local controller matches the reborn target. It clears the
		// lock only if the named requester holds it.
		if (_rebornPlayerControllerPview != ActorManager.MyPlayerController.PView.viewID)
			return;
		
		if (IsRebornLock == _lockControllerPview)
		{
			IsRebornLock = 0;
		}
	}

	IEnumerator CharRebornRequestWait(int _lockCharPview, int _LockID)
	{
		// Releases the lock after 10 s, but only if the same requester and lock generation still
		// hold it. For example, lock 5 released and re-taken as lock 6 keeps an old timer for 5
		// from clearing 6.
		yield return new WaitForSeconds(10);
		if (_lockCharPview == IsRebornLock && _LockID == IsRebornLockID)
		{
			IsRebornLock = 0;
		}
	}

	[PunRPC]
	void CharRebornRequestRC(int _rebornPlayerControllerPview, int _playControllerPview)
	{
		
		DbgLog("<color=yellow> Request " +  _rebornPlayerControllerPview + "_to_" + _playControllerPview + " </color>");

		// Only one client decides: the owner of the target, or, when the target is on auto, the
		// client whose controller has the same owner.
		var target = ActorManager.FindPlayerControllerFromPhotonID(_rebornPlayerControllerPview);

		if (target.CurrentActivePlayer.SelfAutoModeChaeck() == true)
		{
			if (target.PView.ownerId != ActorManager.MyPlayerController.PView.ownerId )
			{
				return;
			}
		}
		else
		{
			if (_rebornPlayerControllerPview != ActorManager.MyPlayerController.PView.viewID)
			{
				return;
			}
		}
		
		DbgLog("<color=yellow> 本人認証許可 </color>");
		
		// The first requester gets the lock and a new generation number, which starts its timeout.
		// Everyone else is refused until the lock is released.
		if (IsRebornLock == 0)
		{
			IsRebornLock = _playControllerPview;
			
			IsRebornLockID += 1;
			StartCoroutine(this.CharRebornRequestWait(IsRebornLock, IsRebornLockID));
			
			DbgLog("<color=yellow> Request OK </color>");
			
			// The answer is applied locally and also sent as a buffered RPC, so the requesting
			// client receives it whether it is local or remote.
			CharRebornRequestReturnRC(_rebornPlayerControllerPview, _playControllerPview, true);
			
			if (FFOPhotonClient.IsOnlinePlaying)
			{
				photonView.RPC("CharRebornRequestReturnRC", PhotonTargets.OthersBuffered, _rebornPlayerControllerPview, _playControllerPview, true);
			}
		}
		else
		{
			DbgLog("<color=yellow> Request NG </color>");
			CharRebornRequestReturnRC(_rebornPlayerControllerPview, _playControllerPview, false);
			
			if (FFOPhotonClient.IsOnlinePlaying)
			{
				photonView.RPC("CharRebornRequestReturnRC", PhotonTargets.OthersBuffered, _rebornPlayerControllerPview, _playControllerPview, false);
			}
		}
	}

	[PunRPC]
	void CharRebornRequestReturnRC(int _rebornPlayerControllerPview, int _playControllerPview, bool _flag)
	{
		// Only the requesting client acts on the answer. A refusal shows the cancel notice and
		// closes the dialog.
		if (_playControllerPview != ActorManager.MyPlayerController.PView.viewID)
			return;
		
		if (_flag == false)
		{
			DbgLog("<color=yellow> 蘇生できませんでした。 </color>");
			var title = GetContinueChancelMessageAndTitle()[0];
			var message = GetContinueChancelMessageAndTitle()[1];
			DialogMessage = message;
			StartCoroutine(GeneralNoticeDialogInternal(title, message, false));
			IsDialogOpen = false;
			return;
		}
		else
		{
			if (_playControllerPview == ActorManager.MyPlayerController.PView.viewID)
			{
				// The rescue counts as a friend rescue when the requester is not the target. The
				// target controller is found by its view ID.
				var isCoop = _playControllerPview != _rebornPlayerControllerPview;
				PlayerController ctrl = null;
				for (int i = 0; i < ActorManager.PlayerControllers.Count; i ++)
				{
					if (ActorManager.PlayerControllers[i].PView.viewID == _rebornPlayerControllerPview)
					{
						ctrl = ActorManager.PlayerControllers[i];
					}
				}
				DbgLog("<color=yellow> 蘇生:" + _rebornPlayerControllerPview + " </color>");

				StartCoroutine(TryToSendQuestContinueRequest(ctrl, true, isCoop));
			}
		}
	}

	IEnumerator TryToSendQuestContinueRequest(PlayerController ctrl, bool isCoop, bool friendUnit, bool ally = false)
	{
		FFOAPI.QuestContinueReturn contRet = null;
		
		// Sends the current retry count with the continue request. On success it uses up one local
		// retry and revives the target's leader.
		yield return HttpLitJsonRequest.SendQuestContinueRequest(GetRetryCount(), (_r) =>
		{
			MainMenu.Header = _r.header;
			contRet = _r;
		});
		
		if (contRet == null) {
			IsDialogOpen = false;
			yield break;
		}

		DecrementRetryCount(1);

		ctrl.ResurrectPartyLeader(isCoop);

		if (friendUnit)
		{
			InGameHUD.LogEntry(LOG_STYLE.IT_CONTINUE, ActorManager.MyPlayerController.PView.viewID, ctrl.PView.viewID);
		}
	}


	IEnumerator TryToContinueGame2(bool isCoop, bool friendUnit, bool ally = false)
	{
		yield return null;

		// In co-op nothing is spent yet: the reborn lock is requested locally and by RPC, and the
		// heal happens in CharRebornRequestReturnRC.
		if (isCoop)
		{
			DbgLog("<color=yellow> " + ActorManager.MyPlayerController.PView.viewID + " -> " + PView.viewID +" </color>");
			DbgLog(" : " + FFOPhotonClient.IsOnlinePlaying);
			CharRebornRequestRC(PView.viewID, ActorManager.MyPlayerController.PView.viewID);

			if (FFOPhotonClient.IsOnlinePlaying)
			{
				photonView.RPC("CharRebornRequestRC", PhotonTargets.OthersBuffered, PView.viewID, ActorManager.MyPlayerController.PView.viewID);
			}
			
			yield break;
		}
		
		FFOAPI.QuestContinueReturn contRet = null;
		
		// Solo path: it asks the server directly. A null reply closes the dialog.
		yield return HttpLitJsonRequest.SendQuestContinueRequest(GetRetryCount(), (_r) =>
		{
			MainMenu.Header = _r.header;
			contRet = _r;
		});
		
		if (contRet == null) {
			IsDialogOpen = false;
			yield break;
		}
		
		if (!ally)
		{
			if (isCoop)
			{
				DecrementRetryCount(1);

			}
			
			// Revives the leader with a swap. The ally branch below revives the ally controller
			// instead.
			ResurrectPartyLeader(isCoop);

			if (isCoop && friendUnit)
			{
				InGameHUD.LogEntry(LOG_STYLE.IT_CONTINUE, ActorManager.MyPlayerController.PView.viewID, this.PView.viewID);
			}
		}
		else
		{
			ResurrectAlly(isCoop);
		}
	}

	IEnumerator ExceededContinuingLimit2(bool isCoop, bool friendUnit)
	{
		// Passes true as the last argument, so for a friend unit this returns without changing the
		// state.
		SetIsGameState(true, friendUnit, isCoop,true);

		if (friendUnit)
		{
			DbgLog("<color=yellow> 全滅状態のままインゲーム復帰 </color>");

			var title = GetContinueMessageAndTitle(false, true, friendUnit)[0];
			var message = GetContinueMessageAndTitle(false, true, friendUnit)[1];
			DialogMessage = message;
			
			yield return StartCoroutine( GeneralNoticeDialogInternal(title, message, !isCoop) );
		}
		else
		{
			DbgLog("<color=yellow> リタイア確認 </color>");

			var title = GetContinueMessageAndTitle(false, true, friendUnit)[0];
			var message = GetContinueMessageAndTitle(false, true, friendUnit)[1];
			DialogMessage = message;

			yield return StartCoroutine( GeneralNoticeDialogInternal( title, message, !isCoop) );
		}
	}

	[PunRPC]
	void SetIsAllWipedout(bool state, bool isCoop, bool isMember)
	{
		DbgLog("<color=yellow> 全滅処理　" + state + " </color>");
		// Runs locally and as a buffered RPC. In co-op it also starts the retire flow with
		// isOvertime set.
		IsAllWipedout = state;

		if (isCoop)
		{
			StartCoroutine(RetireFromGame2(isCoop, isMember, true));
		}
	}

	private bool SetIsGameState(bool _state, bool _frendUnit, bool _isCoop, bool _log = true)
	{
		var retFlag = false;

		// 一人が蘇生準備を始めたら処理を終了するように変更
		if (_frendUnit && _log == true)
		{
			return retFlag;
		}

		// Applied locally with the friend flag as the member flag. The co-op broadcast always
		// sends true as the member flag.
		SetIsAllWipedout(_state, _isCoop, _frendUnit);
		
		if (_isCoop)
		{
			photonView.RPC("SetIsAllWipedout", PhotonTargets.OthersBuffered, _state, _isCoop, true);
		}
		
		// Returns true only when marking this party wiped out leaves every co-op party lost, which
		// also sets the game-over flag.
		if (_state && _isCoop)
		{
			if (ActorManager.IsTotalLossOfAllPartiesOnCoop() == true)
			{
				CurrentGameFailedOnCoop();
				retFlag = true;
			}
		}

		return retFlag;
	}

	[PunRPC]
	void NoticeToLeaveGame()
	{
	}

	IEnumerator RetireFromGame2(bool isCoop, bool _frendUnit, bool isOvertime)
	{
		DbgLog("<color=yellow> ゲームからの離脱処理 </color>");

		var ti =  GetRetireMessageAndTitle(isCoop)[0];
		var mes = GetRetireMessageAndTitle(isCoop)[1];
		DialogMessage = mes;

		if (isCoop)
		{
			// In co-op, losing every party ends the quest. Otherwise, a friend unit skips the
			// notice, and a countdown timeout uses up its flag and returns without one.
			if (ActorManager.IsTotalLossOfAllPartiesOnCoop() == true)
			{
				CurrentGameFailedOnCoop();
			}
			else if (_frendUnit == false)
			{
				if( IsCountinueTimeUp == true ){
					IsCountinueTimeUp = false;
					yield break;
				}
				yield return StartCoroutine(GeneralNoticeDialogInternal(ti, mes, !isCoop));

			}
		}
		else
		{
			//off line
			var isDone = true;
			// Solo: Yes ends the game. No returns to the continue check with the game paused,
			// unless isOvertime is set.
			yield return StartCoroutine( GeneralBooleanDialogInternal(ti, mes, !isCoop, true, (b) => { isDone = b;}) );
			
			if (isDone)
			{
				PlayerContinueGameOver(true);
			}
			else
			{
				
				if (isOvertime) yield break;
				

				if (!isCoop) Time.timeScale = 0;

				yield return StartCoroutine( ContinueCountCheckPhase(isCoop, false, false) );
			}
			
		}
	}

	private void CurrentGameFailedOnCoop()
	{
		DbgLog("<color=yellow> クエスト失敗処理 </color>");
		FFOPhotonClient.SetGameOverFlag();
	}

	public static void PlayerContinueGameOver(bool _isAnnihilation)
	{
		InGameHUD.CommonDialog.SuspendDialog();
		ActorManager.GameOver( _isAnnihilation, true );
	}

	void ResurrectPartyLeader(bool isCoop)
	{
		DbgLog("<color=yellow> リーダーを復活させる </color>");
		// Heals unit 0 and swaps it in.
		HealPartyMember( 0, isCoop, true );
	}

	void ResurrectAlly(bool isCoop)
	{
		DbgLog("<color=yellow> お供を復活させる </color>");

		// Targets the last controller in ActorManager's list and revives its unit 0 in place,
		// using the ally branch.
		var id = (ActorManager.PlayerControllers.Count - 1);
		ActorManager.PlayerControllers[id].HealPartyMember(0, isCoop, false,  9999, 9999, true );
	}
	
	void HealPartyMember( int id, bool isCoop, bool isChange, float fixHp = 9999, float fixMp = 9999, bool isAlly = false )
	{
		// Applied locally first, then mirrored to the other clients by a buffered RPC in co-op. By
		// default 9999 is passed for both HP and MP.
		HealPartyMember0(id, isChange, fixHp, fixMp, isAlly);
		
		if( isCoop ){
			photonView.RPC( "HealPartyMember0", PhotonTargets.OthersBuffered, new object[]{ id , isChange, fixHp, fixMp, isAlly} );
		}
	}
	
	/// <summary>
	/// 0 means no lock is held; otherwise it is the view ID of the requesting controller.
	/// IsRebornLockID counts lock grants, so timeouts can tell generations apart.
	/// </summary>
	int IsRebornLock = 0;
	int IsRebornLockID = 0;
	
	[PunRPC]
	void HealPartyMember0( int id, bool isChange, float fixHp, float fixMp, bool isAlly )
	{
		StartCoroutine(HealPartyMember1(id, isChange, fixHp, fixMp, isAlly));
	}
	
	IEnumerator HealPartyMember1( int id, bool isChange, float fixHp, float fixMp, bool isAlly )
	{
		// An out-of-range index asserts and closes the dialog without healing anyone.
		if (id < 0 || id >= Players.Count)
		{
			Debug.Assert(false);
			IsDialogOpen = false;
			yield break;
		}

		if (IsDialogOpen)
		{
			InGameHUD.CommonDialog.SuspendDialog();
		}

		if (isAlly)
		{
			var act2 = Players[id];
			if (!act2.IsAlive)
			{
				act2.RebornEffect();
				act2.NavmeshAgentEnabled = false;
			}
			act2.StopEtcCR();
			act2.Reborn (fixHp, fixMp);
		}
		else
		{
			bool isNpc = false;

			if (isChange)
			{
				var act1 = CurrentActivePlayer;
				var act2 = Players[id];
				// When wiped out, or when the target is dead, the current unit plays the reborn
				// effect. When the current unit is alive, it plays its exit motion for 0.2 s
				// first. If the target is the active unit, act1 and act2 are the same object and
				// are hidden, then shown again.
				if (IsWipedout || !act2.IsAlive)
				{
					act1.RebornEffect();
					act1.NavmeshAgentEnabled = false;
				}
				else if (!IsWipedout && act1.IsAlive)
				{
					act1.ChangeOutPlayerMotion();
					yield return new WaitForSeconds(0.2f);
				}

				var prevId = CurrentActivePlayerID;

				act2.NmAgent.enabled = act2.photonView.isMine;
				act2.Trans.position = act1.Trans.position;
				act2.Trans.rotation = act1.Trans.rotation;

				act1.StopEtcCR();
				act2.StopEtcCR();

				act1.GObj.SetActive( false );
				
				act2.GObj.SetActive( true );

				if (!IsWipedout && act1.IsAlive)
				{
					act1.ChangeOutPlayerStateAliment();
				}
				
				CurrentActivePlayerID = id;

				act2.Reborn (fixHp, fixMp);
				act2.SetAutoAttack(act1.GetAutoAttack());
				// The navmesh agent is enabled only on the client that owns the revived unit.
				act2.NavmeshAgentEnabled = act2.photonView.isMine;
				act2.ChangePlayer(act1, false);
				act2.ChangeInPlayerMotion(false);

				if (act2.SelfAutoModeChaeck())
				{
					isNpc = true;
				}
				
				if (this.photonView.isMine && act2.SelfAutoModeChaeck() == false)
				{
					InGameHUD.SwapCharacterIcon(act1, prevId, act2, id);
					InGameHUD.SetSkillButton(InGameHUD.GetPlayerSkill(id), act2.GetWeaponID(), act2.GetJobID());
					InGameHUD.UpdateSkillObj();
					InGameHUD.Interactable = true;
				}

				InGameHUD.SwapCharacterChatIcon(act1, act2);
				if (this.HudPlayerInfo != null)
				{
					this.HudPlayerInfo.SwapTarget(act2);
				}
			}
			else
			{
				var act2 = Players[id];
				act2.RebornNoMotion (fixHp, fixMp);
				if (act2.SelfAutoModeChaeck())
				{
					isNpc = true;
				}
				if (this.photonView.isMine && act2.SelfAutoModeChaeck() == false)
				{
					ActorManager.HUDPlayerGaugeUpdate();
					InGameHUD.Interactable = true;
				}
			}
			// A unit on self-auto does not clear the wipe-out flags. Any other unit clears them
			// locally on each client that runs this RPC.
			if (isNpc == false)
			{
				IsWipedout = false;
				SetIsAllWipedout(false, false, false);
			}
		}

		// Every path that completes a heal releases the reborn lock and closes the dialog.
		IsRebornLock = 0;

		IsDialogOpen = false;
	}

	public void WarpPlayer(Vector3 _destination, Quaternion _destRot)
	{
		var act1 = CurrentActivePlayer;
		
		// The agent is disabled while moving to the start position derived from the destination.
		// It is re-enabled only for the owner, before the unit's own Warp runs.
		act1.NmAgent.enabled = false;
		
		act1.Trans.position = ActorManager.GetStartPosition(_destination, _destRot);
		act1.Trans.rotation = _destRot;
		
		act1.MoveState = ActorPlayer.MoveStates.None;
		
		if (act1.photonView.isMine)
		{
			act1.NmAgent.enabled = true;
		}
		
		act1.NavmeshAgentEnabled = false;
		act1.Warp();
	}

	public enum UnitSerchOption
	{
		MINI_HP,
		MIN_HP_RATE,
	}

	/// <summary>
	/// Ignores dead units and returns null when none are alive. Otherwise it returns the unit with
	/// the lowest HP, or the lowest HP ratio by default.
	/// </summary>
	public ActorPlayer GetAlivePlayerBySearchOption(UnitSerchOption searchOption = UnitSerchOption.MIN_HP_RATE)
	{
		var list = new List<ActorPlayer>();

		for (int i = 0; i < Players.Count; i ++)
		{
			if (Players[i].CheckDeath())
				continue;

			list.Add(Players[i]);
		}

		if (list.Count == 0)
			return null;

		list.Sort((a, b) =>
		{
			var res = 0;
			
			if (searchOption == UnitSerchOption.MINI_HP)
			{
				float num2 = a.CurrentHitPoint - b.CurrentHitPoint;
				res = ((num2 > 0f) ? 1 : ((num2 == 0f) ? 0 : -1));
			}
			else
			{
				float num2 = (a.CurrentHitPoint / a.MaxHitPoint) - (b.CurrentHitPoint / b.MaxHitPoint);
				res = ((num2 > 0f) ? 1 : ((num2 == 0f) ? 0 : -1));
			}

			// Ties put the active unit first: if a is active, bI - aI is -1. For ratios of 0.5
			// (active) and 0.5 (benched), the active unit wins. For 0.3 against 0.8, the 0.3 unit
			// comes first.
			if (res == 0)
			{
				//a b, is self?
				int aI = (a == CurrentActivePlayer) ? 1 : 0;
				int bI = (b == CurrentActivePlayer) ? 1 : 0;
				return bI - aI;
			}

			return res;
		});

		return list[0];
	}
	
}
