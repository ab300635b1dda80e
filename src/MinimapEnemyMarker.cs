/*
 * Moves a pooled UI image on the minimap to follow one enemy. Activate binds the enemy, the
 * minimap and the sprite, UpdateObserveTarget is then called repeatedly to place and turn the
 * marker, and Deactivate clears the binding and hides the object once the enemy is missing or
 * dead. The image stays hidden from Activate until the enemy reports it is initialized, so no
 * marker is drawn before the enemy is ready.
 */
using UnityEngine;
using NORVIRIX;

[RequireComponent(typeof(UnityEngine.UI.Image))]
public class MinimapEnemyMarker : PoolableObject
{
	[SerializeField] private UnityEngine.UI.Image _ImageSprite;

	public UnityEngine.UI.Image ImageSprite
	{
		get
		{
			return _ImageSprite;
		}
	}

	public MiniMap ParentMinimap { get; private set; }  // MiniMap referenced by parent (InGameHUD.MinimapScr)
	public ActorEnemy TargetEnemy { get; private set; } // ActorEnemy that this marker follows  
	public bool ObserveRotation { get; private set; }   // whether follow ActorEnemy rotation
	private MiniMap.MapObjectState markerState;

	public void UpdateObserveTarget()
	{
		// check if Target ActorEnemy is valid
		if(TargetEnemy == null)
		{
			Debug.LogError("敵が何かのエラーで消えました。ミニマップアイコンも消滅します。");
			Deactivate();
			return;
		}
		if(!TargetEnemy.IsInitialized)
		{
			return;
		}

		if(!ImageSprite.enabled) { ImageSprite.enabled = true; }

		// deactivate  
		if(!TargetEnemy.IsAlive)
		{
			Deactivate();
			return;
		}

		// update position
		if(ParentMinimap.ForceUpdate || markerState.tmpWorldPos != TargetEnemy.Trans.position)
		{
            Vector3 ObjPos = TargetEnemy.Trans.position;
            Trans.localPosition = ObjPos;
			// The world X/Z offset from the minimap centre becomes the UI X/Y position, then it is
			// scaled; for example, enemy (10,0,5), centre (4,0,1) and scale 2 give local position
			// (12,8,0).
			Vector3 delta = Trans.localPosition - ParentMinimap.centerPos;
			Trans.localPosition = new Vector3(delta.x, delta.z, 0) * ParentMinimap.CurrentScreenScale;

			markerState.tmpWorldPos = Trans.localPosition;
		}

		// update rotation
        if (ObserveRotation)
        {
            if (ParentMinimap.ForceUpdate || markerState.QuatY != TargetEnemy.Trans.rotation.eulerAngles.y)
            {
                // Yaw is negated because a UI Z rotation turns counterclockwise while yaw turns
                // clockwise seen from above; only Boss and SmallBoss markers rotate at all.
                Trans.localRotation = Quaternion.AngleAxis(-TargetEnemy.Trans.rotation.eulerAngles.y, Vector3.forward);
                markerState.QuatY = TargetEnemy.Trans.rotation.eulerAngles.y;
            }
        }
    }

	public void Activate(ActorEnemy _target, MiniMap _parentMinimap, EnemySpawn.SpawnTypes _markerType)
	{
		IsActive = true;
        GObj.SetActive(true);

		ParentMinimap = _parentMinimap;

		TargetEnemy = _target;
		ObserveRotation = _markerType == EnemySpawn.SpawnTypes.Boss || _markerType == EnemySpawn.SpawnTypes.SmallBoss;

		// load appropriate marker sprite
		Sprite sprite = ParentMinimap.GetEnemySprite(_markerType);
		ImageSprite.sprite = sprite;
		// Sizes the rect to the sprite's pixel rect so each marker type is drawn at its native
		// size.
		ImageSprite.rectTransform.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);

		ImageSprite.enabled = false;

		markerState = new MiniMap.MapObjectState();
	}

	public void Deactivate()
	{
		Trans.localRotation = Quaternion.identity;
		TargetEnemy = null;
		ObserveRotation = false;
		ImageSprite.sprite = null;

		GObj.SetActive(false);
		IsActive = false;
	}
}
