/*
 * Positions a HUD marker over the enemy that is currently targeted. ActivateForEnemy records the
 * target's transform and chooses a marker type from its unit base and part type. ChangeTargetType
 * then shows the matching child object and hides the previous one. Each frame, Update projects the
 * target's world position into HUD space and drops the marker once the target object is
 * deactivated. PartsBreak swaps or hides the marker when the targeted part breaks, and Disactivate
 * clears the references and hides the whole panel.
 */
using UnityEngine;
using System.Collections;

public class HUDTarget : MonoBehaviour {
	public enum TargetType
	{
		BOSS,
		BOSS_PART,
		ZAKO,
	}

	private Transform __Trans;
	/// <summary>
	/// Caches transform on first access and returns the cached reference after that.
	/// </summary>
	private Transform Trans
	{
		get
		{
			if( __Trans == null )
			{
				__Trans = transform;
			}
			return __Trans;
		}
	}
	private GameObject __GObj;
	private GameObject GObj
	{
		get
		{
			if( __GObj == null )
			{
				__GObj = gameObject;
			}
			return __GObj;
		}
	}
	/// <summary>
	/// Marker child that is currently shown. Null means nothing is being followed, and Update then
	/// skips its work.
	/// </summary>
	private GameObject CurrentTargetObj;
	private Transform TargetTrans = null;
	private ActorEnemy TargetActorEnemy { get; set; }
	private ActorEnemyParts TargetActorEnemyParts { get; set; }

	private TargetType Type;

	[SerializeField]
	private GameObject BossTargetObj;
	[SerializeField]
	private GameObject EnemyTargetObj;
	[SerializeField]
	private GameObject BossPartTargetObj;
	[SerializeField]
	private GameObject FriendTargetObj;

	private IEnumerator Start () 
	{
		isInitialized = false;
		//ターゲットパネルを非アクティブ化
		GObj.SetActive( false );
		isInitialized = true;
		yield break;
	}

	private bool isInitialized;
	private void Update()
	{
		if( !isInitialized )
		{
			return;
		}
		if( CurrentTargetObj == null )
		{
			return;
		}
		// Only the target's own active flag is checked. When it is off, the marker is hidden and
		// unlinked, so following stops until ChangeTargetType runs again.
		if( TargetTrans.gameObject.activeSelf )
		{
			Trans.localPosition = (Vector3)InGameHUD.WorldToHUDTransPoint( TargetTrans.position );
		}
		else
		{
			CurrentTargetObj.SetActive( false );
			CurrentTargetObj = null;
		}
	}


	/// <summary>
	/// Acts only when the targeted part's body entry has this child ID. A BREAK_REBORN part falls
	/// back to the boss marker, and any other part type hides the marker.
	/// </summary>
	public void	PartsBreak( int _childID)
	{
		if( TargetActorEnemyParts != null )
		{
			if( TargetActorEnemyParts.BodyController.EnemyBodyPartsList[TargetActorEnemyParts.IndexID] != null)
			{
				ActorEnemyBodyController.EnemyBodyParts partsInfo = TargetActorEnemyParts.BodyController.EnemyBodyPartsList[TargetActorEnemyParts.IndexID] ;	
				if( partsInfo.childID != _childID )
				{
					return;
				}
				if( TargetActorEnemyParts.PartsType == ActorEnemyParts.PartsTypes.BREAK_REBORN )
				{
					Type = TargetType.BOSS;
					ChangeTargetType( Type );
				}
				else
				{
					if( CurrentTargetObj != null )
					{
						CurrentTargetObj.SetActive( false );
					}
					CurrentTargetObj = null;
				}
			}
		}
	}

	public void ActivateForEnemy( ActorEnemyBase _act )
	{

		GObj.SetActive( true );
		ActorEnemyBase.UnitBaseType enemyBase = _act.UnitBase;
		TargetTrans = _act.Trans;
		// BOSS and SMALL_BOSS targets use the boss marker when the enemy type is Normal. Parts
		// targets use the part marker for BREAK_DEATH and BREAK_REBORN, and the boss marker for
		// DAMAGE_ONLY. For any other enemy type, Type keeps its previous value.
		switch( enemyBase )
		{
		case ActorEnemyBase.UnitBaseType.BOSS:
		case ActorEnemyBase.UnitBaseType.SMALL_BOSS:
			if( _act.EnemyType == ActorEnemyBase.EnemyTypeProperty.Normal )
			{
				TargetActorEnemy = _act.GetComponent<ActorEnemy>();
				Type = TargetType.BOSS;
			}
			if( _act.EnemyType == ActorEnemyBase.EnemyTypeProperty.Parts )
			{
				TargetActorEnemyParts = _act.GetComponent<ActorEnemyParts>();
				switch( TargetActorEnemyParts.PartsType )
				{
				case ActorEnemyParts.PartsTypes.BREAK_DEATH:
					Type = TargetType.BOSS_PART;
					break;
				case ActorEnemyParts.PartsTypes.BREAK_REBORN:
					Type = TargetType.BOSS_PART;
					break;
				case ActorEnemyParts.PartsTypes.DAMAGE_ONLY:
					Type = TargetType.BOSS;
					break;
				}
			}
			break;
		case ActorEnemyBase.UnitBaseType.BOSSPARTS:
			TargetActorEnemyParts = _act.GetComponent<ActorEnemyParts>();
			Type = TargetType.BOSS_PART;
			break;
		case ActorEnemyBase.UnitBaseType.ZAKO:
			TargetActorEnemy = _act.GetComponent<ActorEnemy>();
			Type = TargetType.ZAKO;
			break;
		}

		ChangeTargetType( Type );
	}

	public void ActivateForPlayer( ActorPlayer _act )
	{
	}

	/// <summary>
	/// Hides the previous marker first so that at most one marker child is shown after the switch.
	/// </summary>
	private void ChangeTargetType( TargetType _type )
	{
		if( CurrentTargetObj != null )
		{
			CurrentTargetObj.SetActive( false );
		}

		switch( _type )
		{
		case TargetType.BOSS:
			CurrentTargetObj = BossTargetObj;
			BossTargetObj.SetActive( true );
			break;
		case TargetType.BOSS_PART:
			CurrentTargetObj = BossPartTargetObj;
			// If the targeted part is already broken, the boss marker is shown instead. This case
			// needs TargetActorEnemyParts to be set.
			if( TargetActorEnemyParts.BodyController.EnemyBodyPartsList[TargetActorEnemyParts.IndexID] != null )
			{
				ActorEnemyBodyController.EnemyBodyParts partsInfo = TargetActorEnemyParts.BodyController.EnemyBodyPartsList[TargetActorEnemyParts.IndexID] ;
				if( partsInfo.IsBreak )
				{
					CurrentTargetObj = BossTargetObj;
					BossTargetObj.SetActive( true );
				}
				else
				{
					BossPartTargetObj.SetActive( true );
				}
			}
			else
			{
				BossPartTargetObj.SetActive( true );
			}
			break;
		case TargetType.ZAKO:
			CurrentTargetObj = EnemyTargetObj;
			EnemyTargetObj.SetActive( true );
			break;
		}
	}

	public void Disactivate()
	{
		// Every TargetType value leads to DisactivateForEnemy, so both references are cleared
		// before the panel is hidden.
		switch( Type )
		{
		case TargetType.BOSS:
		case TargetType.BOSS_PART:
		case TargetType.ZAKO:
			DisactivateForEnemy();
			break;
		}
		GObj.SetActive( false );
	}

	private void DisactivateForEnemy()
	{
		TargetActorEnemy = null;
		TargetActorEnemyParts = null;
		if( CurrentTargetObj != null )
		{
			CurrentTargetObj.SetActive( false );
		}
	}

	/// <summary>
	/// Set only for Normal BOSS or SMALL_BOSS enemies and for ZAKO enemies. Disactivate resets it
	/// to null.
	/// </summary>
	public ActorEnemy GetTargetEnemy()
	{
		return TargetActorEnemy;
	}

}
