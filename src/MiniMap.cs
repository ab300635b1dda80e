/*
 * Draws a minimap in the UI. It scrolls a map texture and a marker root to follow the camera gaze
 * point, places player, ally, warp-point, door and pooled enemy markers, and rotates them with the
 * camera azimuth unless rotate-lock is on. It also turns a tap on the map into an animated azimuth
 * reset and a drag into camera rotate/zoom input. InitMap must run first, since Update does
 * nothing until it sets IsInit; InitMap loads the texture and bounds, builds warp and door
 * markers, records centerPos and fills the enemy marker pool. Each frame Update runs input, map
 * scroll and player sprite, then the other markers on one frame in five, then rotation.
 * ForceUpdate bypasses every "changed since last draw" check for one Update pass and is cleared at
 * its end.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using NORVIRIX;
using UnityEngine.UI;

public class MiniMap : MonoBehaviour {
	/// <summary>
	/// Used twice: added to the gaze azimuth to get the map rotation, and as the half-turn limit
	/// when choosing the shorter way round in ChangeAzimuthCR.
	/// </summary>
	private const float NorthAzimuth = 180f;
	/// <summary>
	/// Converted to a squared pixel distance by DragThresholdPixelSqr.
	/// </summary>
	private const float DragThresholdInches = 0.05f;	//0.05インチ以下をタップと判定

	/// <summary>
	/// Inactive means no pointer is held. ChangeMapAzimuth lasts from pointer down until the
	/// pointer moves or is held long enough to count as a drag; releasing in this mode is a tap.
	/// RotateZoomMap forwards drag deltas to the camera.
	/// </summary>
	public enum ControlModes{
		Inactive,
		ChangeMapAzimuth,
		RotateZoomMap,
	}
	/// <summary>
	/// Both spans (z minus x, w minus y) are divisors in WorldPosToMapUV and UpdateMap, so min and
	/// max must differ on each axis.
	/// </summary>
	public Vector4 MapOffset; // min xz, max xz

	[SerializeField]
	private Transform _MarkersParent;
	public Transform MarkersParent{
		get{return _MarkersParent;}
	}
	[SerializeField]
	private Transform _OverlayMarkersParent;
	public Transform OverlayMarkersParent{
		get{return _OverlayMarkersParent;}
	}
	[SerializeField]
	private MinimapDirectionIndicator _DirectionIndicator;
	public MinimapDirectionIndicator DirectionIndicator{
		get{return _DirectionIndicator;}
	}

	[SerializeField]
	private Image _PlayerSprite;
	public Image PlayerSprite{
		get{return _PlayerSprite;}
	}
	[SerializeField]
	private Image[] _AllySprites;
	public Image[] AllySprites{
		get{return _AllySprites;}
	}
	[SerializeField]
	private RawImage _MapImage;
	public RawImage MapImage{
		get{return _MapImage;}
	}

	[SerializeField]
	private Image[] _CompassImages;
	public Image[] CompassImages{
		get{return _CompassImages;}
	}
	/// <summary>
	/// Picked on first read from the lock state at that moment, and kept even if the lock option
	/// changes later.
	/// </summary>
	private Transform __CompassTrans;
	private Transform CompassTrans{
		get{
			if(__CompassTrans == null){
				__CompassTrans = CompassImages[(IsMiniMapRotateLock)?1:0].transform;
			}
			return __CompassTrans;
		}
	}

	[SerializeField]
	private Transform _EnemyParent;
	public Transform EnemyParent{
		get{return _EnemyParent;}
	}
	[SerializeField]
	private int _EnemyInitNum = 20;
	public int EnemyInitNum{
		get{return _EnemyInitNum;}
	}
	[SerializeField]
	private Transform _WarpPointParent;
	public Transform WarpPointParent{
		get{return _WarpPointParent;}
	}
	[SerializeField]
	private Transform _DoorParent;
	public Transform DoorParent{
		get{return _DoorParent;}
	}

	[SerializeField]
	private Sprite _EnemySprite;
	public Sprite EnemySprite{
		get{return _EnemySprite;}
	}
	[SerializeField]
	private Sprite _BossEnemySprite;
	public Sprite BossEnemySprite{
		get{return _BossEnemySprite;}
	}
	[SerializeField]
	private Sprite _TreasureSprite;
	public Sprite TreasureSprite{
		get{return _TreasureSprite;}
	}
	[SerializeField]
	private Sprite _WarpPointSprite;
	public Sprite WarpPointSprite{
		get{return _WarpPointSprite;}
	}
	[SerializeField]
	private Sprite _DoorSprite;
	public Sprite DoorSprite{
		get{return _DoorSprite;}
	}
	[SerializeField]
	private Sprite _ObstacleSprite;
	public Sprite ObstacleSprite{
		get{return _ObstacleSprite;}
	}
	[SerializeField]
	private Sprite _BreakObjectSprite;
	public Sprite BreakObjectSprite{
		get{return _BreakObjectSprite;}
	}

	[SerializeField]
	private GameObject _EnemyMarkerPrefab;
	public GameObject EnemyMarkerPrefab{
		get{return _EnemyMarkerPrefab;}
	}
	[SerializeField]
	private GameObject _GenericMarkerPrefab;
	public GameObject GenericMarkerPrefab{
		get{return _GenericMarkerPrefab;}
	}

	[SerializeField]
	private RectTransform _MapRoot;
	public RectTransform MapRoot{
		get{return _MapRoot;}
	}

	[SerializeField]
	private float _SpriteScale = 0.25f;
	public float SpriteScale{
		get{return _SpriteScale;}
	}

	[SerializeField]
	private float _AzimuthChangeTime;
	public float AzimuthChangeTime{
		get{return _AzimuthChangeTime;}
	}

	[SerializeField, Range(0f,0.5f)]
	private float _DragNoReactionMin = 0.25f;
	public float DragNoReactionMin{
		get{return _DragNoReactionMin;}
	}
	[SerializeField, Range(0.5f,1f)]
	private float _DragNoReactionMax = 0.75f;
	public float DragNoReactionMax{
		get{return _DragNoReactionMax;}
	}
	[SerializeField]
	private float _DragReactionStartTime = 0.2f;
	public float DragReactionStartTime{
		get{return _DragReactionStartTime;}
	}

	/// <summary>
	/// Locked maps stay at 0; otherwise, for example, a gaze azimuth of 90 gives 270.
	/// </summary>
	private float MapRotation{
		get{
			if(IsMiniMapRotateLock){
				return 0f;
			}
			return NorthAzimuth + FFOCamera.GazeAzimuth;
		}
	}
	/// <summary>
	/// Falls back to the world origin when there is no controller or active player, so the player
	/// sprite is then drawn at the origin's map position.
	/// </summary>
	public Vector3 MyPlayerPos{
		get{
			if(ActorManager.MyPlayerController == null) return Vector3.zero;
			if(ActorManager.MyPlayerController.CurrentActivePlayer == null) return Vector3.zero;
			return ActorManager.MyPlayerController.CurrentActivePlayer.Trans.position;
		}
	}
	private Quaternion MyPlayerRot{
		get{ 
			if(ActorManager.MyPlayerController == null) return Quaternion.identity;
			if(ActorManager.MyPlayerController.CurrentActivePlayer == null) return Quaternion.identity;
			return ActorManager.MyPlayerController.CurrentActivePlayer.Trans.rotation;
		}
	}
	private bool _IsMiniMapRotateLock;
	/// <summary>
	/// The setter shows exactly one of the first two compass images, so CompassImages needs at
	/// least two entries. It runs every frame through UpdateFromOption while the HUD is
	/// interactable.
	/// </summary>
	private bool IsMiniMapRotateLock{
		get{return _IsMiniMapRotateLock;}
		set{
			_IsMiniMapRotateLock = value;
			CompassImages[0].enabled = !value;
			CompassImages[1].enabled = value;
		}
	}
	public float CurrentScale;
	private int CurrentScaleIndex;
	/// <summary>
	/// UI units per world unit. uvDrawSize shows CurrentScale world units of texture, and this maps
	/// them across 400 UI units: CurrentScale 50 gives 8. CurrentScale must be nonzero.
	/// </summary>
	public float CurrentScreenScale{get{return 1f/CurrentScale*400f;}}
	public bool ForceUpdate{ get; private set; }

	public float mapSizeZ = 1f;
	public float mapSizeX = 1f;

	MapObjectState playerSpriteState { get; set; }
	/// <summary>
	/// Three entries, created in InitMap, indexed in parallel with AllySprites in UpdateMapObjects.
	/// </summary>
	List<MapObjectState> AllySpritesMarkers;
	List<MapObjectState> WarpPointMarkerState;
	List<MapObjectState> DoorMarkerState;

	//ーーーー	ーーーー	ーーーー	ーーーー	ーーーー	ーーーー	ーーーー
	//	初期化
	//ーーーー	ーーーー	ーーーー	ーーーー	ーーーー	ーーーー	ーーーー
	bool IsInit;
	/// <summary>
	/// Without SceneSettings it returns before IsInit is set, so Update stays idle. InitDoorMarkers
	/// must run here because it records centerPos, which every marker position and the MapRoot
	/// offset are measured from.
	/// </summary>
	public void InitMap(){
		if(SceneSettings.CurrentInstance == null){return;}
		ControlMode = ControlModes.Inactive;
		MapImage.texture = SceneSettings.CurrentInstance.MinimapTexture;
		MapOffset = SceneSettings.CurrentInstance.MinimapTextureOffset;
		InitWarpMarkers();
		InitDoorMarkers();
		EnemyMarkerPool = new ObjectPool<MinimapEnemyMarker>(EnemyParent, EnemyMarkerPrefab);
		EnemyMarkerPool.InitPoolNum = EnemyInitNum;
		EnemyMarkerPool.InitPool();
		foreach(Image img in AllySprites){img.enabled = false;}
		// Applied once here so the compass images match the saved option even if the HUD is not
		// interactable yet.
		IsMiniMapRotateLock = UserData.SaveOptionData.IsMiniMapRatateLock;

		playerSpriteState = new MapObjectState();
		playerSpriteState.SpriteTrans = PlayerSprite.transform;

		AllySpritesMarkers = new List<MapObjectState>();
		const int playerNum = 3;
		for(int i = 0; i < playerNum; ++ i){
			MapObjectState s = new MapObjectState();
			AllySpritesMarkers.Add(s);
		}
		ForceUpdate = false;
		IsInit = true;
	}
	/// <summary>
	/// UpdateControl runs before the drawing steps so a ForceUpdate raised by a drag this frame is
	/// seen by all of them in the same frame.
	/// </summary>
	void Update(){
		if(!IsInit) return;
		UpdateFromOption();
		UpdateControl();
		UpdateMap();
		UpdatePlayerObjects();
		// Casting the instance ID to uint keeps the remainder in 0..4 even for negative IDs, so
		// the non-player markers refresh on one frame in five.
		if(ForceUpdate || (Time.frameCount % 5) == ((uint)GetInstanceID() % 5u)){
			UpdateMapObjects();
		}
		if(ForceUpdate || mapRotationState != MapRotation){
			MarkersParent.localRotation = Quaternion.AngleAxis(MapRotation, Vector3.forward);
			OverlayMarkersParent.localRotation = Quaternion.AngleAxis(MapRotation, Vector3.forward);
			CompassTrans.localRotation = Quaternion.AngleAxis(MapRotation, Vector3.forward);
			mapRotationState = MapRotation;
		}
		// Cleared last so a forced redraw covers exactly one complete pass.
		if(ForceUpdate){
			ForceUpdate = false;
		}
	}
	private void UpdateFromOption(){
		if(!InGameHUD.Interactable){return;}
		IsMiniMapRotateLock = UserData.SaveOptionData.IsMiniMapRatateLock;
	}
	//ーーーー	ーーーー	ーーーー	ーーーー	ーーーー	ーーーー	ーーーー
	//	更新
	//ーーーー	ーーーー	ーーーー	ーーーー	ーーーー	ーーーー	ーーーー
	float tmpGazePointZ;
	float tmpGazePointX;
	float miniMapOffsetY;
	float miniMapOffsetX;
	/// <summary>
	/// MapRoot is only moved when the gaze point changes. The texture window is recomputed every
	/// frame, because it also depends on CurrentScale and MapOffset.
	/// </summary>
	private void UpdateMap(){
		if(ForceUpdate || ((tmpGazePointZ != FFOCamera.GazePoint.z || tmpGazePointX != FFOCamera.GazePoint.x))){
			tmpGazePointZ = FFOCamera.GazePoint.z;
			tmpGazePointX = FFOCamera.GazePoint.x;
			// World z maps to screen y. The root moves opposite to the gaze point's offset from
			// centerPos so the gaze point stays at the map centre.
			miniMapOffsetY = -(tmpGazePointZ - centerPos.z) * CurrentScreenScale;
			miniMapOffsetX = -(tmpGazePointX - centerPos.x) * CurrentScreenScale;
			MapRoot.localPosition = new Vector2(miniMapOffsetX, miniMapOffsetY);
		}
		// Fraction of the texture to show. For example, CurrentScale 50 over a 200-unit span gives
		// 0.25, and the Rect below is centred on the gaze point's UV.
		Vector2 uvDrawSize = new Vector2(CurrentScale/(MapOffset.z - MapOffset.x), CurrentScale/(MapOffset.w - MapOffset.y));
		Vector2 uvCenterPos = WorldPosToMapUV(FFOCamera.GazePoint);
		MapImage.uvRect = new Rect(uvCenterPos - uvDrawSize*0.5f, uvDrawSize);
	}
	/// <summary>
	/// Yaw is negated because world yaw turns clockwise seen from above while UI z rotation turns
	/// counterclockwise. The sprite then turns the same way as the player. Its parent is rotated
	/// separately by MapRotation.
	/// </summary>
	private void UpdatePlayerObjects(){
		if(ForceUpdate || playerSpriteState.tmpWorldPos != MyPlayerPos){
			playerSpriteState.SpriteTrans.localPosition =  GetMapPosition(MyPlayerPos);
			playerSpriteState.tmpWorldPos = MyPlayerPos;
		}
		if(ForceUpdate || playerSpriteState.QuatY != MyPlayerRot.eulerAngles.y){
			playerSpriteState.SpriteTrans.localRotation = Quaternion.AngleAxis(-MyPlayerRot.eulerAngles.y, Vector3.forward);
			playerSpriteState.QuatY = MyPlayerRot.eulerAngles.y;
		}
	}
	/// <summary>
	/// Last rotation written to the marker parents and compass; Update compares it with MapRotation
	/// to skip unchanged writes.
	/// </summary>
	float mapRotationState { get; set; }

	/// <summary>
	/// Ally sprites are handled only while playing online. Slot i follows PlayerControllers[i] for
	/// the first three controllers; slots past the controller count are hidden. A slot is enabled
	/// before the null-player check, so a controller without an active player keeps its sprite at
	/// its last position.
	/// </summary>
	private void UpdateMapObjects(){
		if(FFOPhotonClient.IsOnlinePlaying){
			for(int i = 0; i < 3; ++ i){
				if(i >= ActorManager.PlayerControllers.Count){
					if(AllySprites[i].enabled){AllySprites[i].enabled = false;}
					continue;
				}
				if(!AllySprites[i].enabled){AllySprites[i].enabled = true;}
				ActorPlayer player = ActorManager.PlayerControllers[i].CurrentActivePlayer;
				if(player == null)continue;
				if(AllySpritesMarkers[i].SpriteTrans == null){AllySpritesMarkers[i].SpriteTrans = AllySprites[i].transform;}
				if(ForceUpdate || AllySpritesMarkers[i].tmpWorldPos != player.Trans.position){
					AllySpritesMarkers[i].SpriteTrans.localPosition =  GetMapPosition(player.Trans.position);
					AllySpritesMarkers[i].tmpWorldPos = player.Trans.position;
				}
				if(ForceUpdate || AllySpritesMarkers[i].QuatY != player.Trans.rotation.eulerAngles.y){
					AllySpritesMarkers[i].SpriteTrans.localRotation = Quaternion.AngleAxis(-player.Trans.rotation.eulerAngles.y, Vector3.forward);
					AllySpritesMarkers[i].QuatY = player.Trans.rotation.eulerAngles.y;
				}
			}
		}
		UpdateWarpMarkers();
		UpdateDoorMarkers();
		UpdateEnemyMarkers();
    }
	//ーーーーーーーーーーーー	ーーーーーーーーーーーー
	//Enemy	スポーンマーカー
	//ーーーーーーーーーーーー	ーーーーーーーーーーーー
	ObjectPool<MinimapEnemyMarker> EnemyMarkerPool { get; set; }
	/// <summary>
	/// Markers taken from the pool and still being updated. Entries whose marker reports inactive
	/// are dropped in UpdateEnemyMarkers.
	/// </summary>
	List<MinimapEnemyMarker> ActiveEnemyMarkers = new List<MinimapEnemyMarker>();
	/// <summary>
	/// Boss and SmallBoss share one sprite; Zako and any type not listed get the plain enemy
	/// sprite.
	/// </summary>
	public Sprite GetEnemySprite(EnemySpawn.SpawnTypes _type){
		switch(_type){
		case EnemySpawn.SpawnTypes.Boss:
		case EnemySpawn.SpawnTypes.SmallBoss:
			return BossEnemySprite;
		case EnemySpawn.SpawnTypes.Treasure:
			return TreasureSprite;
		case EnemySpawn.SpawnTypes.BreakObject:
			return BreakObjectSprite;
		case EnemySpawn.SpawnTypes.Zako:
		default:
			return EnemySprite;
		}
	}
	/// <summary>
	/// The first UpdateObserveTarget call places the marker right away instead of waiting for the
	/// next staggered UpdateMapObjects frame.
	/// </summary>
	public void SpawnEnemy(ActorEnemy _enemy, EnemySpawn.SpawnTypes _markerType){
		MinimapEnemyMarker enemyMarker = EnemyMarkerPool.GetObject();
		enemyMarker.Activate(_enemy, this, _markerType);
		ActiveEnemyMarkers.Add(enemyMarker);
		enemyMarker.UpdateObserveTarget();
	}
	public void UpdateEnemyMarkers(){
		// Iterates backwards so RemoveAt does not shift entries that have not been visited yet.
		for(int i = ActiveEnemyMarkers.Count - 1; i >= 0; -- i){
			MinimapEnemyMarker enemyMarker = ActiveEnemyMarkers[i];
			if(enemyMarker.IsActive == false){
				ActiveEnemyMarkers.RemoveAt(i);
				continue;
			}
			enemyMarker.UpdateObserveTarget();
		}
	}
	//ーーーーーーーーーーーー	ーーーーーーーーーーーー
	//	WarpPoint マーカー
	//ーーーーーーーーーーーー	ーーーーーーーーーーーー
	List<Image> WarpPointMarkers;
	WarpPoint[] WarpPoints;
	/// <summary>
	/// Builds three parallel lists with the same index per warp point: marker image, warp point and
	/// cached state. FindObjectsOfType returns only active objects, so a warp point that is
	/// inactive at init gets no marker.
	/// </summary>
	private void InitWarpMarkers(){
		WarpPointMarkers = new List<UnityEngine.UI.Image>();
		WarpPoints = GameObject.FindObjectsOfType<WarpPoint>();
		WarpPointMarkerState = new List<MapObjectState>();
		for(int i = 0; i < WarpPoints.Length; ++ i){
			GameObject spawnedobject = FFO.Instantiate<GameObject>(GenericMarkerPrefab);
			spawnedobject.transform.SetParent(WarpPointParent, false);
			spawnedobject.transform.localPosition = Vector3.zero;
			spawnedobject.transform.localRotation = Quaternion.identity;
			Image m = spawnedobject.GetComponent<UnityEngine.UI.Image>();
			m.sprite = WarpPointSprite;
			m.rectTransform.sizeDelta = new Vector2(WarpPointSprite.rect.width,WarpPointSprite.rect.height);
			WarpPointMarkers.Add(m);
			// A hidden warp point is deactivated, and UpdateWarpMarkers reads the active flag, so
			// its marker also stays disabled.
			if(WarpPoints[i].IsHide){
				WarpPoints[i].gameObject.SetActive(false);
			}
			MapObjectState state = new MapObjectState();
			state.tmpWorldPos = Vector3.zero;
			state.ObjWorldTrans = WarpPoints[i].transform;
			WarpPointMarkerState.Add(state);
		}
	}
	/// <summary>
	/// The size check compares the cached size with the marker's current sizeDelta. After the first
	/// scaled write it only fires again under ForceUpdate or if sizeDelta changes elsewhere.
	/// Example: a 32x32 sprite, SpriteScale 0.25 and CurrentScreenScale 8 give 64x64.
	/// </summary>
	private void UpdateWarpMarkers(){
		if(WarpPoints == null) return;
		for(int i = 0; i < WarpPoints.Length; ++ i){
			WarpPointMarkerState[i].IsActive = WarpPoints[i].gameObject.GetActive();
			WarpPointMarkers[i].enabled = WarpPointMarkerState[i].IsActive;
			if(WarpPointMarkers[i].enabled == false) continue;
			if(ForceUpdate || WarpPointMarkerState[i].tmpWorldPos != WarpPointMarkerState[i].ObjWorldTrans.position){
				WarpPointMarkers[i].rectTransform.localPosition = GetMapPosition(WarpPointMarkerState[i].ObjWorldTrans.position);
				WarpPointMarkerState[i].tmpWorldPos = WarpPointMarkerState[i].ObjWorldTrans.position;
			}
			if(ForceUpdate || WarpPointMarkerState[i].SpriteSize != WarpPointMarkers[i].rectTransform.sizeDelta){
				WarpPointMarkers[i].rectTransform.sizeDelta = new Vector2(WarpPointSprite.rect.width,WarpPointSprite.rect.height) * SpriteScale *CurrentScreenScale;
				WarpPointMarkerState[i].SpriteSize = WarpPointMarkers[i].rectTransform.sizeDelta;
			}

		}
	}
	//ーーーーーーーーーーーー	ーーーーーーーーーーーー
	//	Door マーカー
	//ーーーーーーーーーーーー	ーーーーーーーーーーーー
	List<Image> DoorMarkers;
	MapDoor[] Doors;
	/// <summary>
	/// The door sprite is chosen once here from Broken. Later changes to Broken do not swap it.
	/// </summary>
	private void InitDoorMarkers(){
		Doors = GameObject.FindObjectsOfType<MapDoor>();
		DoorMarkers = new List<UnityEngine.UI.Image>();
		DoorMarkerState = new List<MapObjectState>();
		for(int i = 0; i < Doors.Length; ++ i){
			MapDoor d = Doors[i];
			GameObject spawnedobject = FFO.Instantiate<GameObject>(GenericMarkerPrefab);
			spawnedobject.transform.SetParent(DoorParent, false);
			spawnedobject.transform.localPosition = Vector3.zero;
			Image m = spawnedobject.GetComponent<UnityEngine.UI.Image>();
			m.sprite = (d.Broken)?ObstacleSprite:DoorSprite;
			DoorMarkers.Add(m);

			MapObjectState state = new MapObjectState();
			state.tmpWorldPos = Vector3.zero;
			state.SpriteTrans =  m.transform;
			state.ObjWorldTrans = d.transform;
			DoorMarkerState.Add(state);
		}
		// The gaze point at init becomes the fixed anchor for GetMapPosition and the MapRoot
		// offset.
		centerPos = FFOCamera.GazePoint;
	}
	public Vector3 centerPos;
	/// <summary>
	/// Unlike warp markers, the size check compares against the door's own DoorSpriteSize, so a
	/// door that changes size is redrawn without ForceUpdate. Rotation follows the door yaw the
	/// same way the player sprite does.
	/// </summary>
	private void UpdateDoorMarkers(){
		if(Doors == null) return;
		for(int i = 0; i < Doors.Length; ++ i){
			if(Doors[i].CurrentState == MapDoor.DoorState.Disable){
				if(DoorMarkers[i].enabled)DoorMarkers[i].enabled = false;
				continue;
			}
			if(!DoorMarkers[i].enabled)DoorMarkers[i].enabled = true;
			if(ForceUpdate || DoorMarkerState[i].tmpWorldPos != DoorMarkerState[i].ObjWorldTrans.position){
				DoorMarkers[i].rectTransform.localPosition = GetMapPosition(DoorMarkerState[i].ObjWorldTrans.position);
				DoorMarkerState[i].tmpWorldPos = DoorMarkerState[i].ObjWorldTrans.position;
			}
			if(ForceUpdate || DoorMarkerState[i].SpriteSize != Doors[i].DoorSpriteSize){
				DoorMarkers[i].rectTransform.sizeDelta = Doors[i].DoorSpriteSize * CurrentScreenScale;
				DoorMarkerState[i].SpriteSize = Doors[i].DoorSpriteSize;
			}
			if(ForceUpdate || DoorMarkerState[i].QuatY != DoorMarkerState[i].ObjWorldTrans.rotation.eulerAngles.y){
				DoorMarkers[i].rectTransform.localRotation = Quaternion.AngleAxis(-DoorMarkerState[i].ObjWorldTrans.rotation.eulerAngles.y, Vector3.forward);
				DoorMarkerState[i].QuatY = DoorMarkerState[i].ObjWorldTrans.rotation.eulerAngles.y;
			}
		}
	}
	//ーーーーーーーーーーーー	ーーーーーーーーーーーー
	//	表示位置取得
	//ーーーーーーーーーーーー	ーーーーーーーーーーーー
	public Vector2 WorldPosToMapUV(Vector3 _worldPos){
		return new Vector2((_worldPos.x - MapOffset.x)/(MapOffset.z - MapOffset.x), (_worldPos.z - MapOffset.y)/(MapOffset.w - MapOffset.y));
	}
	/// <summary>
	/// Unlike GetMapPosition, this measures from the live gaze point rather than centerPos.
	/// </summary>
	public Vector3 WorldPosToMinimapPos(Vector3 _worldPos){
		Vector3 v3 = (_worldPos - FFOCamera.GazePoint);
		v3.y = v3.z;
		v3.z = 0f;
		v3 = v3 * CurrentScreenScale;
		return v3;
	}
	/// <summary>
	/// Any running tween is stopped first so only one coroutine drives the azimuth. With
	/// IsCameraReset the target is the player's yaw plus 180, so yaw 270 gives 450 % 360 = 90.
	/// Otherwise it is 180.
	/// </summary>
	private void ChangeAzimuth(){
		IsMiniMapRotateLock = UserData.SaveOptionData.IsMiniMapRatateLock;
		if(RuuningChangeAzimuthIE != null){ StopCoroutine(RuuningChangeAzimuthIE);}
		float _targetAzimuth = (UserData.SaveOptionData.IsCameraReset)? MyPlayerRot.eulerAngles.y + NorthAzimuth: NorthAzimuth;
		_targetAzimuth %= 360f;
		RuuningChangeAzimuthIE = ChangeAzimuthCR(_targetAzimuth);
		StartCoroutine(RuuningChangeAzimuthIE);
	}
	private IEnumerator RuuningChangeAzimuthIE;
	/// <summary>
	/// The start is normalised to 0..360, so -30 becomes 330. One end is then shifted by 360 so the
	/// turn is at most half a circle: start 10 and target 350 make the target -10, a 20-degree
	/// turn. It uses unscaled time, so it also runs when the time scale is 0. A zero
	/// AzimuthChangeTime skips the loop and jumps straight to the target.
	/// </summary>
	private IEnumerator ChangeAzimuthCR(float _targetAzimuth){
		float startAzimuth = FFOCamera.GetAzimuth();
		float elapsedTime = 0f;
		if(startAzimuth < 0f){startAzimuth += 360f;}
		startAzimuth %= 360f;
		float diff = _targetAzimuth - startAzimuth;
		if(diff > NorthAzimuth){
			_targetAzimuth -= 360f;
		}
		else if(diff < -NorthAzimuth){
			startAzimuth -= 360f;
		}
		while(elapsedTime < AzimuthChangeTime){
			float currentAzimuth = NORVIRIX.Fade.Lerp(startAzimuth, _targetAzimuth, elapsedTime/AzimuthChangeTime, Easing.QuadOut);
			FFOCamera.SetAzimuth(currentAzimuth);
			yield return null;
			elapsedTime += Time.unscaledDeltaTime;
			// Each step changes the camera azimuth, so every map element is redrawn on the
			// following Update.
			ForceUpdate = true;
		}
		FFOCamera.SetAzimuth(_targetAzimuth);
		yield break;
	}

	//ーーーー	ーーーー	ーーーー	ーーーー	ーーーー	ーーーー	ーーーー
	//	操作
	//ーーーー	ーーーー	ーーーー	ーーーー	ーーーー	ーーーー	ーーーー
	ControlModes ControlMode;
	float DragStartTime;
	bool MapTouchIsMouse;
	int MapTouchFingerID;
	Vector2 MapTouchStartPosition;
	Vector3 MapDragStartPosiotion;
	Vector3 PreviousFrameMousePosition;
	/// <summary>
	/// Tap-or-drag state machine driven by OnPointerDowned. Losing the mouse button or the tracked
	/// finger always ends in OnPointerUp.
	/// </summary>
	private void UpdateControl(){
		switch(ControlMode){
		case ControlModes.Inactive:
			return;
		case ControlModes.ChangeMapAzimuth:
			if(MapTouchIsMouse){
				if(!Input.GetMouseButton(0))  {OnPointerUp(); return;}
				// Despite its name this holds the displacement vector; comparing its squared
				// magnitude with a squared threshold avoids a square root.
				Vector2 sqrDistance = (Input.mousePosition - MapDragStartPosiotion);
				// A drag starts after enough movement or after the pointer is held past
				// DragReactionStartTime. DragStartTime grows only below, so it counts seconds
				// held.
				if(sqrDistance.sqrMagnitude > DragThresholdPixelSqr || DragStartTime > DragReactionStartTime){
					ControlMode = ControlModes.RotateZoomMap;
					// Re-based here so the first drag delta counts only from the moment the drag
					// is recognised.
					PreviousFrameMousePosition = Input.mousePosition;
				}
			}
			else{
				Touch t;
				if(UnityManager.GetTouchFromFingerID(MapTouchFingerID, out t) == false) {OnPointerUp(); return;}
				Vector2 sqrDistance = t.position - MapTouchStartPosition;
				if(sqrDistance.sqrMagnitude > DragThresholdPixelSqr || DragStartTime > DragReactionStartTime){
					ControlMode = ControlModes.RotateZoomMap;
				}
			}
			DragStartTime += Time.unscaledDeltaTime;
			break;
		// Each frame's delta is reduced to one axis, diagonal moves are ignored, and the
		// horizontal part is dropped while the camera is locked onto an enemy.
		case ControlModes.RotateZoomMap:
			if(MapTouchIsMouse){
				if(!Input.GetMouseButton(0))  {OnPointerUp(); return;}
				Vector2 offsetDeltaPosition = Input.mousePosition - PreviousFrameMousePosition;
				PreviousFrameMousePosition = Input.mousePosition;
				if(offsetDeltaPosition.sqrMagnitude > 0f){
					switch(CheckDragSlope(offsetDeltaPosition)){
					case SlopeTypes.Middle:
						return;
					case SlopeTypes.Gentle:
						offsetDeltaPosition.y = 0f;
						break;
					case SlopeTypes.Steep:
						offsetDeltaPosition.x = 0f;
						break;
					}
					if(IsCameraTargetedEnemy){
						offsetDeltaPosition.x = 0f;
					}
					FFOCamera.RotateAndZoomCamera(offsetDeltaPosition);
					ForceUpdate = true;
				}
			}
			else{
				Touch t;
				if(UnityManager.GetTouchFromFingerID(MapTouchFingerID, out t) == false) {OnPointerUp(); return;}
				// Touch input uses Unity's per-frame deltaPosition, so no previous position is
				// stored.
				Vector2 offsetDeltaPosition = t.deltaPosition;
				if(offsetDeltaPosition.sqrMagnitude > 0f){
					switch(CheckDragSlope(offsetDeltaPosition)){
					case SlopeTypes.Middle:
						return;
					case SlopeTypes.Gentle:
						offsetDeltaPosition.y = 0f;
						break;
					case SlopeTypes.Steep:
						offsetDeltaPosition.x = 0f;
						break;
					}
					if(IsCameraTargetedEnemy){
						offsetDeltaPosition.x = 0f;
					}
					FFOCamera.RotateAndZoomCamera(offsetDeltaPosition);
					ForceUpdate = true;
				}
			}
			break;
		}
	}
	enum SlopeTypes{
		Gentle,
		Middle,
		Steep,
	}
	/// <summary>
	/// The absolute y of the normalised delta is the sine of the angle from horizontal. With the
	/// defaults 0.25 and 0.75, moves within about 14.5 degrees of horizontal are Gentle, those
	/// above about 48.6 degrees are Steep, and those in between are Middle.
	/// </summary>
	private SlopeTypes CheckDragSlope(Vector2 deltaPosition){
		Vector2 movePower = deltaPosition.normalized;
		movePower.x = Mathf.Abs(movePower.x);
		movePower.y = Mathf.Abs(movePower.y);
		//傾きが小さい（だいたい水平に操作している）とき
		if(movePower.y < DragNoReactionMin){
			return SlopeTypes.Gentle;
		}
		//傾きが大きい（だいたい垂直に操作している）とき
		else if(movePower.y > DragNoReactionMax){
			return SlopeTypes.Steep;
		}
		return SlopeTypes.Middle;
	}


	/// <summary>
	/// World xz offset from centerPos becomes UI xy. With centerPos at the origin, world (10,0,5)
	/// and scale 8 give (80,40,0). Markers sit under MapRoot, which is shifted by the opposite gaze
	/// offset, so on screen they end up at (world minus gaze) times scale.
	/// </summary>
	private Vector3 GetMapPosition(Vector3 _worldPos){
		Vector3 vec3 = _worldPos - centerPos;
		vec3 = new Vector3(vec3.x, vec3.z, 0);
		vec3 = vec3 * CurrentScreenScale;
		return vec3;
	}

	/// <summary>
	/// Computed lazily on first use. Screen.dpi can report 0, so it is floored at 50. At 400 dpi,
	/// 0.05 inch is 20 pixels, stored as 400.
	/// </summary>
	private float _DragThresholdPixelSqr = -1f;
	private float DragThresholdPixelSqr{
		get{
			if(_DragThresholdPixelSqr < 0f){
				float scale = Mathf.Max(Screen.dpi, 50);
				_DragThresholdPixelSqr = scale * scale * DragThresholdInches * DragThresholdInches;
			}
			return _DragThresholdPixelSqr;
		}
	}
	/// <summary>
	/// Mouse is checked first; for touch the most recent touch in the list is tracked by finger ID.
	/// </summary>
	public void OnPointerDowned(){
		NORVIRIX.Dbg.Log("p_down");
		InGameHUD.BlockFallBackSt();
		ControlMode = ControlModes.ChangeMapAzimuth;
		DragStartTime = 0f;
		if(Input.GetMouseButtonDown(0)){
			MapTouchIsMouse = true;
			MapDragStartPosiotion = Input.mousePosition;
			return;
		}
		if(Input.touchCount > 0){
			MapTouchIsMouse = false;
			Touch touch = Input.touches[Input.touchCount-1];
			MapTouchFingerID = touch.fingerId;
			MapTouchStartPosition = touch.position;
			return;
		}
	}
	/// <summary>
	/// Only a pointer that never became a drag resets the azimuth and releases a camera-locked
	/// enemy target.
	/// </summary>
	private void OnPointerUp(){
		if(ControlMode == ControlModes.ChangeMapAzimuth){
			ChangeAzimuth();
			UnsetEnemyTarget();
		}
		ControlMode = ControlModes.Inactive;
	}
	/// <summary>
	/// True only when an enemy is targeted and the camera-target option for its kind (ZAKO or any
	/// other kind) is enabled.
	/// </summary>
	private bool IsCameraTargetedEnemy{
		get{
			if(FFOVirtualPad.NowTargetingEnemy == null){return false;}
			if(FFOVirtualPad.NowTargetingEnemy.UnitBase == ActorEnemyBase.UnitBaseType.ZAKO){
				if(UserData.SaveOptionData.IsZakoTargetCamera){return true;}
			}
			else{
				if(UserData.SaveOptionData.IsBossTargetCamera){return true;}
			}
			return false;
		}
	}
	private void UnsetEnemyTarget(){
		if(IsCameraTargetedEnemy == false){return;}
		FFOVirtualPad.UnsetEnemyTarget(true);
		InGameHUD.TargetDisactivate_2D();
		InGameHUD.ReleaseTargetEnemyHPGauge();
	}

	/// <summary>
	/// Per-marker cache of the last values written, used to skip unchanged transform writes. Each
	/// marker kind uses a subset: warp markers use IsActive, position and size; doors use position,
	/// size and yaw; player and ally sprites use position and yaw.
	/// </summary>
	public class MapObjectState{
		public Vector3 tmpWorldPos { get; set; }
		public Vector2 SpriteSize { get; set; }
		public float QuatY { get; set; }
		public bool IsActive { get; set; }
		public Transform SpriteTrans { get; set; }
		public Transform ObjWorldTrans { get; set; }
	}

}
