/*
 * Drives one summon crystal pickup through a timed sequence: spawning, falling to the ground,
 * waiting, then homing onto the local player and granting summon energy on contact. Activate
 * positions it and starts a coroutine that shows the start effect and, after 1.7 seconds, switches
 * to the loop effect and arms the vanish timer. Update reads the shared flags HomingFlag,
 * ActPlayer and HitFlag to choose between waiting, chasing and sticking to the player. EndCrystle
 * sets ActPlayer once the player comes near, and OnTriggerEnter sets HitFlag once the enabled
 * collider touches the player.
 */
using UnityEngine;
using System;
using System.Collections;

public class ActorSummonCrystal : NORVIRIX.PoolableObject
{
	#region Members
	//--------------------------------------------
	// 변수들
	//--------------------------------------------
	[SerializeField] GameObject CrystalStartObj;
	[SerializeField] GameObject CrystalLoopObj;
	[SerializeField] GameObject CrystalEndObj;
	[SerializeField] GameObject WispLoopObj;
	[SerializeField] GameObject WispEndObj;

	SphereCollider _Col;
	/// <summary>
	/// The SphereCollider is looked up on first use and cached, so Activate can disable it before
	/// anything else reads it.
	/// </summary>
	[SerializeField] public SphereCollider Col {
		get {
			if(_Col == null)
				_Col = GetComponent< SphereCollider >();

			return _Col;
		}
	}
	
	/// <summary>
	/// Counts down from VanishTime only while waiting for the player; once it reaches zero, the
	/// crystal fades and is destroyed.
	/// </summary>
	float VanishCount = 0.0f;
	[SerializeField] float _VanishTime;
	public float VanishTime {
		get {
			return this._VanishTime;
		}
	}
	[SerializeField] float _HomingStartDistance;
	public float HomingStartDistance {
		get {
			return this._HomingStartDistance;
		}
	}
	[SerializeField] float _HomingStartSpd;
	public float HomingStartSpd {
		get {
			return this._HomingStartSpd;
		}
	}
	[SerializeField] float _HomingAccel;
	public float HomingAccel {
		get {
			return this._HomingAccel;
		}
	}
	[SerializeField] float _HomingAccelY;
	public float HomingAccelY {
		get {
			return this._HomingAccelY;
		}
	}
	[SerializeField] float _HomingSpdMax;
	public float HomingSpdMax {
		get {
			return this._HomingSpdMax;
		}
	}
	[SerializeField] float _DropDownSpd;
	public float DropDownSpd {
		get {
			return this._DropDownSpd;
		}
	}



	/// <summary>
	/// Stays null until EndCrystle assigns it, and homing in Update starts only after that.
	/// </summary>
	ActorPlayer ActPlayer;
	float HomingSpd;
	bool HomingFlag;
	bool HitFlag;
	#endregion Members

	#region API
	//--------------------------------------------
	// 외부 API
	//--------------------------------------------
	public void Activate(Vector3 _position)
	{
		// 콜라이더 비활성화
		Col.enabled = false;

		// 활성화
		IsActive = true;	
		GObj.SetActive(true);
		var CloneTriggerStartPosition = _position + new Vector3( 0.0f, 0, 0.0f );

		this.Trans.position    = CloneTriggerStartPosition;

		this.Trans.localRotation = Quaternion.identity;

		HomingSpd = HomingStartSpd;

		StartActive();
	}	
	
	public void Deactivate() {
		// 비활성화
		IsActive	= false;
		GObj.SetActive(false);
		// Stops any pending StartCR or EndCrystle, so a deactivated crystal does not switch its
		// effects back on later.
		StopAllCoroutines();
	}	
	#endregion API

	void Update()
	{
		// After a pickup, the crystal follows the player for the remaining 0.4 seconds before its
		// GameObject is destroyed.
		if(HitFlag)
		{
			Trans.position = ActPlayer.transform.position;
			return;
		}

		//----------------------------------------------------
		//	결정체 Update
		//----------------------------------------------------
		if(ActPlayer != null)
		{
			// 결정체 Homming
			if( HomingSpd <= HomingSpdMax)
			{
				// Speed grows by a fixed amount per frame, not per second, and can pass the max
				// for one frame before being clamped: start 2, accel 1, max 5 gives 3, 4, 5, 6,
				// then 5.
				HomingSpd += HomingAccel;
			}
			else
			{
				HomingSpd = HomingSpdMax;
			}

			//	결정체 Y 올라감
			Vector3 YUPcalVec = new Vector3(0, HomingAccelY, 0);
			Trans.position += YUPcalVec*Time.deltaTime;

			Vector3 calVec = ActPlayer.transform.position - Trans.position;
			calVec.Normalize();

			// The upward drift and the pull toward the player are added separately, so the path
			// curves upward while closing in.
			Trans.position += calVec * HomingSpd * Time.deltaTime;	
			
		}
		// 결정체 일반 상태
		else if(HomingFlag)
		{
			var myPlayer = ActorManager.GetMyPlayer();
			//	타겟 있음
			if(myPlayer != null)
			{
				//	거리 계산
				float calDis = 0.0f;
				calDis = Vector3.Distance(myPlayer.transform.position, Trans.position);
				// While the player stays within range and ActPlayer is still null, this check runs
				// again on the next frame.
				if(calDis < HomingStartDistance)
				{
					// 	결정체 Disappear
					StartCoroutine(EndCrystle(myPlayer));
				}
			}

			// 결정체 사라지는 상황
			VanishCount -= Time.deltaTime;
			// With VanishTime 5, the crystal vanishes about 5 seconds after the loop effect starts
			// if the player never comes within range.
			if(VanishCount <=0.0f)
			{
				WispLoopObj.SetActive(false);
				WispEndObj.SetActive(true);
				Col.enabled = false;
				GameObject.Destroy(GObj, 0.4f);
			}
		}
		//	결정체 혼 내려옴
		if(CrystalLoopObj.activeSelf || CrystalStartObj.activeSelf)
		{
			// Falling applies only while the start or loop effect is shown. EndCrystle hides the
			// loop effect, so falling stops before homing begins, and y is clamped at 0.
			Vector3 YUPcalVec = new Vector3(0, DropDownSpd, 0);
			Trans.position -= YUPcalVec*Time.deltaTime;
			if(Trans.position.y < 0)
			{
				var flotTrans = Trans.position;
				flotTrans.y = 0.0f;
				Trans.position = flotTrans;
			}
		}
			
	}

	void OnTriggerEnter(Collider _other){
		if(HitFlag == true)
			return;

		//	플레이어 충돌
		var player = _other.GetComponent<ActorPlayer>();

		if(player != null)
		{
			AudioController.Play("GetCrystal");
			WispLoopObj.SetActive(false);
			WispEndObj.SetActive(true);


			// The gain is a tenth of the touching player's MaxMagicPoint, so 200 gives 20. It is
			// applied to the current active player.
			float gainSummonEnergy = player.MaxMagicPoint;
			
			ActorManager.MyPlayerController.CurrentActivePlayer.OnMagicControl(gainSummonEnergy / 10, false, false, true);
			InGameHUD.SummonGaugeUpdate();
			this.Col.enabled = false;
			HitFlag = true;

			GameObject.Destroy(GObj, 0.4f);
		}
	}


	#region MY_Disappear_하기 
	//---------------------------------------------
	//	결정체 활성화하기
	//---------------------------------------------
	public void StartActive()
	{
		StartCoroutine( StartCR());
	}
	IEnumerator StartCR()
	{
		// The timing adds up to a 0.2 second delay, the start effect for 1.5 seconds, and then the
		// loop effect.
		yield return new WaitForSeconds(0.2f);						//	결정체 나타나기	
		CrystalStartObj.SetActive(true);

		yield return new WaitForSeconds(1.5f);			//	일정 시간 사라지기
		VanishCount = VanishTime;
		LoopCrystle();		
	}

	//	루프 결정체
	void LoopCrystle()
	{
		CrystalStartObj.SetActive(false);
		CrystalLoopObj.SetActive(true);		
		HomingFlag = true;
	}

	//---------------------------------------------
	//	결정체 사라짐
	//---------------------------------------------
	IEnumerator EndCrystle(ActorPlayer _player)
	{
		CrystalEndObj.SetActive(true);
		CrystalLoopObj.SetActive(false);
		yield return new WaitForSeconds(0.2f);

		WispLoopObj.SetActive(true);

		yield return new WaitForSeconds(0.2f);
		// Setting ActPlayer starts homing in Update 0.4 seconds after the end effect begins.
		ActPlayer = _player;

		yield return new WaitForSeconds(0.4f);

		// The collider turns on only 0.8 seconds after the end sequence starts, so a pickup cannot
		// happen before the crystal is homing.
		Col.enabled = true;
	}
	#endregion

}
