/*
 * Drives the radio-chat stamp panel in the HUD and the HUDHukidasi bubbles that show a chosen
 * stamp next to a player. The one live component is kept in the static _instance, and the static
 * properties and methods read its serialized fields through it, so Awake must have run before they
 * are used. SetRadioChat fills each tab of both panel layouts with HUDRadioChatStamp buttons. A
 * tapped stamp calls back into OnClickRadioChatIcon, which shows a preview. OnTapSelectChatIcon
 * then sends the stamp through SpawnRadioChat: it is shown locally, and also sent to the other
 * clients by RPC when online. SetActiveWindow picks the tall or wide panel from the screen mode
 * and slides it in or out with a coroutine.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class HUDRadioChat : Photon.MonoBehaviour {
	private static HUDRadioChat _instance;
	private static Transform __Trans;
	private static GameObject __GObj;
	private static PhotonView __PView;
	private List<int> TabPageNumber;
	private bool IsMove;
	private float ScrollPos;
	private bool IsActive;
	/// <summary>
	/// The selected stamp id, where 0 means nothing is selected; the ids that SetRadioChat creates
	/// start at 1.
	/// </summary>
	private int SelectStampId;
	/// <summary>
	/// The screen mode in use when the panel was last opened, so closing slides back the same panel
	/// even if the current mode has changed since.
	/// </summary>
	private InGameHUD.ScreenModes screenMode;
	[SerializeField]
	GameObject _HukidasiGroup;
	[SerializeField]
	GameObject _MaskObject;
	[SerializeField]
	GameObject RadioChatTabObj;
	[SerializeField]
	ChatWindow _HeightWindow;
	[SerializeField]
	ChatWindow _WidthWindow;
	[SerializeField]
	GameObject StampObj;
	[SerializeField]
	GameObject SelectStampObjs;
	[SerializeField]
	UnityEngine.UI.Image SelectStampImages;
	private static bool isInitialized;
	private Action EndActionCallBack;

	/// <summary>
	/// These are anchoredPosition values measured from the edge anchor that SetActiveWindow sets.
	/// Hidden positions lie beyond that edge and active positions lie inside it, and each left pair
	/// mirrors its right pair by the sign of x.
	/// </summary>
	private readonly Vector2 HIDDEN_POS_FOR_RIGHTHEIGHT = new Vector2(428f, -550f);
	private readonly Vector2 ACTIVE_POS_FOR_RIGHTHEIGHT = new Vector2(-410f, -550f);
	private readonly Vector2 HIDDEN_POS_FOR_LEFTHEIGHT = new Vector2(-428f, -550f);
	private readonly Vector2 ACTIVE_POS_FOR_LEFTHEIGHT = new Vector2(410f, -550f);
	private readonly Vector2 HIDDEN_POS_FOR_RIGHTWIDTH = new Vector2(760f, -160f);
	private readonly Vector2 ACTIVE_POS_FOR_RIGHTWIDTH = new Vector2(-530f, -160f);
	private readonly Vector2 HIDDEN_POS_FOR_LEFTWIDTH = new Vector2(-760f, -160f);
	private readonly Vector2 ACTIVE_POS_FOR_LEFTWIDTH = new Vector2(530f, -160f);
	/// <summary>
	/// Where the selected-stamp preview is placed for the tall and the wide panel.
	/// </summary>
	private readonly Vector2 HEIGHT_SELECT_ICON_POS = new Vector2(0f, -123f);
	private readonly Vector2 WIDTH_SELECT_ICON_POS = new Vector2(0f, 200f);

	private List<HUDRadioChatStamp> HeightWindowStampList = new List<HUDRadioChatStamp>();
	private List<HUDRadioChatStamp> WidthWindowStampList = new List<HUDRadioChatStamp>();
	[SerializeField]
	List<HUDHukidasi> _PlayerHukidasi = new List<HUDHukidasi>();
	[SerializeField]
	List<Icones> _CategoryIcones = new List<Icones>();
	[SerializeField]
	float _HukidasiDispTime = 2f;

	private static HUDRadioChat Instance {
		get { return _instance; }
		set { _instance = value; }
	}

	/// <summary>
	/// The component is taken from _instance on the first read and reused while the cache does not
	/// compare equal to null.
	/// </summary>
	private static Transform Trans {
		get {
			if ( __Trans == null ) {
				__Trans = _instance.transform;
			}
			return __Trans;
		}
	}

	private static GameObject GObj {
		get {
			if ( __GObj == null ) {
				__GObj = _instance.gameObject;
			}
			return __GObj;
		}
	}

	private static PhotonView PView {
		get {
			if ( __PView == null ) {
				__PView = _instance.photonView;
			}
			return __PView;
		}
	}

	/// <summary>
	/// These static accessors forward to the instance's serialized fields, so they throw if no
	/// instance has registered in Awake.
	/// </summary>
	public static GameObject HukidasiGroup {
		get { return Instance._HukidasiGroup; }
		set { Instance._HukidasiGroup = value; }
	}

	public static List<HUDHukidasi> PlayerHukidasi {
		get { return Instance._PlayerHukidasi; }
		set { Instance._PlayerHukidasi = value; }
	}

	public static GameObject MaskObject {
		get { return Instance._MaskObject; }
		set { Instance._MaskObject = value; }
	}

	public static List<Icones> CategoryIcones {
		get { return Instance._CategoryIcones; }
		set { Instance._CategoryIcones = value; }
	}

	public static float HukidasiDispTime {
		get { return Instance._HukidasiDispTime; }
		set { Instance._HukidasiDispTime = value; }
	}

	public static ChatWindow HeightWindow {
		get { return Instance._HeightWindow; }
		set { Instance._HeightWindow = value; }
	}

	public static ChatWindow WidthWindow {
		get { return Instance._WidthWindow; }
		set { Instance._WidthWindow = value; }
	}

	/// <summary>
	/// This reports false before Awake and again after OnDestroy clears _instance, even though the
	/// isInitialized flag itself stays true.
	/// </summary>
	public static bool IsInitialized {
		get {
			if ( _instance == null ) {
				return false;
			}
			return isInitialized;
		}
	}

	/// <summary>
	/// Initialize touches only this object's fields, so it can run before the static registration.
	/// A later instance logs an error and then takes over _instance.
	/// </summary>
	void Awake () {
		Initialize();
		if ( _instance != null ) {
			Debug.LogError("シングルトンのスクリプト「ActorSkillManager」が複数存在するようです。");
		}
		_instance = this;
		isInitialized = true;
	}

	void Initialize () {
		if ( _HukidasiGroup == null ) {
			// This expects the scene root to hold a child at InGameHUD/HukidasiGroup when the
			// inspector left the field empty.
			_HukidasiGroup = transform.root.FindChild("InGameHUD/HukidasiGroup").gameObject;
		}
		if ( _PlayerHukidasi.Count == 0 && _HukidasiGroup != null ) {
			// The bubble pool is collected only if the inspector list is empty. The true argument
			// includes inactive children, so bubbles that are hidden at start still join the pool.
			_HukidasiGroup.GetComponentsInChildren<HUDHukidasi>(true, _PlayerHukidasi);
		}
		IsMove = false;
	}

	void Update () {
		if ( !isInitialized ) {
			return;
		}
	}

	/// <summary>
	/// Only the registered instance clears the static reference, so destroying a duplicate leaves
	/// the live one in place.
	/// </summary>
	void OnDestroy () {
		if ( _instance == this ) {
			Destroy(_instance.gameObject);
			_instance = null;
		}
	}

	/// <summary>
	/// The tab is matched by GameObject name against each OnTab in both panels, so the same tab
	/// stays selected after the layout switches. The click is ignored while IsMove is set.
	/// </summary>
	public void OnClickTabButton ( GameObject tab ) {
		if ( IsMove ) {
			return;
		}
		for ( int i = 0; i < HeightWindow.TabGroup.Count; i++ ) {
			if ( HeightWindow.TabGroup[i].OnTab.name == tab.name ) {
				HeightWindow.TabGroup[i].InconList.SetActive(true);
				SetColorAlpha(HeightWindow.TabGroup[i].OnTab, 1f);
				HeightWindow.TabGroup[i].Active = true;
			} else {
				HeightWindow.TabGroup[i].InconList.SetActive(false);
				HeightWindow.TabGroup[i].Active = false;
				SetColorAlpha(HeightWindow.TabGroup[i].OnTab, 0f);
			}
		}
		for ( int i = 0; i < WidthWindow.TabGroup.Count; i++ ) {
			if ( WidthWindow.TabGroup[i].OnTab.name == tab.name ) {
				WidthWindow.TabGroup[i].InconList.SetActive(true);
				SetColorAlpha(WidthWindow.TabGroup[i].OnTab, 1f);
				WidthWindow.TabGroup[i].Active = true;
			} else {
				WidthWindow.TabGroup[i].InconList.SetActive(false);
				WidthWindow.TabGroup[i].Active = false;
				SetColorAlpha(WidthWindow.TabGroup[i].OnTab, 0f);
			}
		}
	}

	/// <summary>
	/// Clicking the already selected id does nothing. The id must exist in CategoryIcones, because
	/// the result of Find is read without a check.
	/// </summary>
	public void OnClickRadioChatIcon ( int _iconID ) {
		if ( SelectStampId != _iconID ) {
			SelectStampImages.sprite = CategoryIcones.Find(_r => _r.IconId == _iconID).Icon;
			SetActiveSelectChatIcon(true);
			SelectStampId = _iconID;
		}
	}

	/// <summary>
	/// Sends the selected stamp for the local player's active character, then closes the panel,
	/// which also clears the selection.
	/// </summary>
	public void OnTapSelectChatIcon () {
		if ( IsMove ) {
			return;
		}
		if ( ActorManager.MyPlayerController != null ) {
			SpawnRadioChat(ActorManager.MyPlayerController.CurrentActivePlayer, SelectStampId);
		}
		SetActiveWindow(false);
	}

	/// <summary>
	/// Hiding the preview resets the id to 0, so the next click shows a preview even if it is on
	/// the same stamp as before.
	/// </summary>
	void SetActiveSelectChatIcon ( bool _active ) {
		SelectStampObjs.SetActive(_active);
		if ( !_active ) {
			SelectStampId = 0;
		}
	}

	public void OnTapCloseTab () {
		SetActiveWindow(false);
	}

	public void OnClickCloseButton () {
		if ( IsMove ) {
			return;
		}
		SetActiveWindow(false);
	}

	/// <summary>
	/// Opening shows the mask and pins the panel's anchor to the middle of the left edge (x 0) or
	/// the right edge (x 1). Landscape modes use the wide panel and portrait modes use the tall
	/// one, and each slides in over 0.2 seconds. Example: PortraitRightHand anchors at (1, 0.5) and
	/// slides from (428, -550) to (-410, -550). Closing reverses the slide for the stored
	/// screenMode and clears the selection.
	/// </summary>
	public void SetActiveWindow ( bool _active ) {
		_instance._MaskObject.SetActive(_active);
		RectTransform rect = null;
		if ( _active ) {
			switch ( InGameHUD.CurrentScreenMode ) {
			case InGameHUD.ScreenModes.LandscapeLeftHand:
				screenMode = InGameHUD.CurrentScreenMode;
				rect = _instance._WidthWindow.OffSet.GetComponent<RectTransform>();
				rect.anchorMax = new Vector2(0f, 0.5f);
				rect.anchorMin = new Vector2(0f, 0.5f);
				Slide(rect, HIDDEN_POS_FOR_LEFTWIDTH, ACTIVE_POS_FOR_LEFTWIDTH, _active, 0.2f);
				SelectStampObjs.GetComponent<RectTransform>().anchoredPosition = WIDTH_SELECT_ICON_POS;
				break;
			case InGameHUD.ScreenModes.LandscapeRightHand:
				screenMode = InGameHUD.CurrentScreenMode;
				rect = _instance._WidthWindow.OffSet.GetComponent<RectTransform>();
				rect.anchorMax = new Vector2(1f, 0.5f);
				rect.anchorMin = new Vector2(1f, 0.5f);
				Slide(rect, HIDDEN_POS_FOR_RIGHTWIDTH, ACTIVE_POS_FOR_RIGHTWIDTH, _active, 0.2f);
				SelectStampObjs.GetComponent<RectTransform>().anchoredPosition = WIDTH_SELECT_ICON_POS;
				break;
			case InGameHUD.ScreenModes.PortraitLeftHand:
				screenMode = InGameHUD.CurrentScreenMode;
				rect = _instance._HeightWindow.OffSet.GetComponent<RectTransform>();
				rect.anchorMax = new Vector2(0f, 0.5f);
				rect.anchorMin = new Vector2(0f, 0.5f);
				Slide(rect, HIDDEN_POS_FOR_LEFTHEIGHT, ACTIVE_POS_FOR_LEFTHEIGHT, _active, 0.2f);
				SelectStampObjs.GetComponent<RectTransform>().anchoredPosition = HEIGHT_SELECT_ICON_POS;
				break;
			case InGameHUD.ScreenModes.PortraitRightHand:
				screenMode = InGameHUD.CurrentScreenMode;
				rect = _instance._HeightWindow.OffSet.GetComponent<RectTransform>();
				rect.anchorMax = new Vector2(1f, 0.5f);
				rect.anchorMin = new Vector2(1f, 0.5f);
				Slide(rect, HIDDEN_POS_FOR_RIGHTHEIGHT, ACTIVE_POS_FOR_RIGHTHEIGHT, _active, 0.2f);
				SelectStampObjs.GetComponent<RectTransform>().anchoredPosition = HEIGHT_SELECT_ICON_POS;
				break;
			}
		} else {
			switch ( screenMode ) {
			case InGameHUD.ScreenModes.LandscapeLeftHand:
				Slide(_instance._WidthWindow.OffSet.GetComponent<RectTransform>(), ACTIVE_POS_FOR_LEFTWIDTH, HIDDEN_POS_FOR_LEFTWIDTH, _active, 0.2f);
				break;
			case InGameHUD.ScreenModes.LandscapeRightHand:
				Slide(_instance._WidthWindow.OffSet.GetComponent<RectTransform>(), ACTIVE_POS_FOR_RIGHTWIDTH, HIDDEN_POS_FOR_RIGHTWIDTH, _active, 0.2f);
				break;
			case InGameHUD.ScreenModes.PortraitLeftHand:
				Slide(_instance._HeightWindow.OffSet.GetComponent<RectTransform>(), ACTIVE_POS_FOR_LEFTHEIGHT, HIDDEN_POS_FOR_LEFTHEIGHT, _active, 0.2f);
				break;
			case InGameHUD.ScreenModes.PortraitRightHand:
				Slide(_instance._HeightWindow.OffSet.GetComponent<RectTransform>(), ACTIVE_POS_FOR_RIGHTHEIGHT, HIDDEN_POS_FOR_RIGHTHEIGHT, _active, 0.2f);
				break;
			}
			SetActiveSelectChatIcon(false);
		}
		// The close callback runs once and is then dropped, so the next close calls it only if
		// SetCloseActionCall registered it again.
		if ( !_active && _instance.EndActionCallBack != null ) {
			_instance.EndActionCallBack();
			_instance.EndActionCallBack = null;
		}
		IsActive = _active;
	}

	/// <summary>
	/// This works only while the panel is open. It hides the current panel at once, with no slide,
	/// then reopens for InGameHUD.CurrentScreenMode, which also updates screenMode.
	/// </summary>
	public void SwichLandscapeMode () {
		if ( !IsActive ) {
			return;
		}
		switch ( screenMode ) {
		case InGameHUD.ScreenModes.LandscapeLeftHand:
			_WidthWindow.OffSet.SetActive(false);
			break;
		case InGameHUD.ScreenModes.LandscapeRightHand:
			_WidthWindow.OffSet.SetActive(false);
			break;
		case InGameHUD.ScreenModes.PortraitLeftHand:
			_HeightWindow.OffSet.SetActive(false);
			break;
		case InGameHUD.ScreenModes.PortraitRightHand:
			_HeightWindow.OffSet.SetActive(false);
			break;
		}
		SetActiveWindow(true);
	}

	/// <summary>
	/// The slide runs as a coroutine, so this returns before the movement ends.
	/// </summary>
	void Slide ( RectTransform _target, Vector2 _from, Vector2 _to, bool _in, float _time ) {
		NORVIRIX.CoroutineManager.StartCR(SlideCR(_target, _from, _to, _in, _time));
	}

	/// <summary>
	/// On a slide-in, the target is shown and RadioChatTabObj is hidden before moving. On a
	/// slide-out, they swap back only after the fade coroutine finishes. now and next set the eased
	/// range to 0..1, which Vector2.Lerp, clamped to that range, uses as the fraction between _from
	/// and _to.
	/// </summary>
	IEnumerator SlideCR ( RectTransform _target, Vector2 _from, Vector2 _to, bool _in, float _time ) {
		int next = 1;
		int now = 0;
		float current = 0f;
		if ( _in ) {
			_target.gameObject.SetActive(true);
			RadioChatTabObj.SetActive(false);
		}
		yield return NORVIRIX.CoroutineManager.StartCR(NORVIRIX.Fade.FloatFade(new Action<float>((float _f) => {
			current = NORVIRIX.Fade.Lerp((float)now, (float)next, _f, NORVIRIX.Easing.QuadOut);
			Vector2 pos = Vector2.Lerp(_from, _to, current);
			_target.anchoredPosition = pos;
		}), _time, true));
		if ( !_in ) {
			_target.gameObject.SetActive(false);
			RadioChatTabObj.SetActive(true);
		}
	}

	/// <summary>
	/// A null argument keeps any callback already registered, while a non-null one replaces it.
	/// </summary>
	public void SetCloseActionCall ( Action _callBack = null ) {
		if ( _callBack != null ) {
			_instance.EndActionCallBack = _callBack;
		}
	}

	/// <summary>
	/// This does nothing before Awake. Each tab gets 8 stamps with ids that run on across tabs, so
	/// tab 0 holds 1 to 8 and tab 1 holds 9 to 16. The wide panel restarts at 1, so both layouts
	/// carry the same ids. CategoryIcones must contain every id that is reached.
	/// </summary>
	public static void SetRadioChat ( Action _cakkBack = null ) {
		if ( !isInitialized ) {
			return;
		}
		_instance.InitTab();
		int stampID = 1;
		foreach ( SyncTabGroup group in _instance._HeightWindow.TabGroup ) {
			for ( int i = 0; i < 8; i++ ) {
				// The lambda reads stampID while Find runs, so it sees the id for the current
				// pass.
				Icones icon = CategoryIcones.Find(_r => _r.IconId == stampID);
				HUDRadioChatStamp stamp = _instance.CreateStamp(group.Content, icon.IconId, icon.Icon, _instance.OnClickRadioChatIcon);
				_instance.HeightWindowStampList.Add(stamp);
				stampID++;
			}
		}
		stampID = 1;
		foreach ( SyncTabGroup group in _instance._WidthWindow.TabGroup ) {
			for ( int i = 0; i < 8; i++ ) {
				Icones icon = CategoryIcones.Find(_r => _r.IconId == stampID);
				HUDRadioChatStamp stamp = _instance.CreateStamp(group.Content, icon.IconId, icon.Icon, _instance.OnClickRadioChatIcon);
				_instance.WidthWindowStampList.Add(stamp);
				stampID++;
			}
		}
		if ( _cakkBack != null ) {
			_cakkBack();
		}
	}

	/// <summary>
	/// The tab whose OnTab name contains "_01" becomes the active one in each panel; every other
	/// tab is hidden and its OnTab is made fully transparent.
	/// </summary>
	void InitTab () {
		for ( int i = 0; i < HeightWindow.TabGroup.Count; i++ ) {
			if ( HeightWindow.TabGroup[i].OnTab.name.Contains("_01") ) {
				HeightWindow.TabGroup[i].InconList.SetActive(true);
				HeightWindow.TabGroup[i].Active = true;
				_instance.SetColorAlpha(HeightWindow.TabGroup[i].OnTab, 1f);
			} else {
				HeightWindow.TabGroup[i].InconList.SetActive(false);
				HeightWindow.TabGroup[i].Active = false;
				_instance.SetColorAlpha(HeightWindow.TabGroup[i].OnTab, 0f);
			}
		}
		for ( int i = 0; i < WidthWindow.TabGroup.Count; i++ ) {
			if ( WidthWindow.TabGroup[i].OnTab.name.Contains("_01") ) {
				WidthWindow.TabGroup[i].InconList.SetActive(true);
				WidthWindow.TabGroup[i].Active = true;
				_instance.SetColorAlpha(WidthWindow.TabGroup[i].OnTab, 1f);
			} else {
				WidthWindow.TabGroup[i].InconList.SetActive(false);
				WidthWindow.TabGroup[i].Active = false;
				_instance.SetColorAlpha(WidthWindow.TabGroup[i].OnTab, 0f);
			}
		}
	}

	/// <summary>
	/// The StampObj template is copied and only activated after Init has reparented it, so the
	/// template itself may stay inactive.
	/// </summary>
	HUDRadioChatStamp CreateStamp ( Transform _parent, int _stampId, Sprite _stamp, Action<int> _cbk ) {
		GameObject obj = FFO.Instantiate<GameObject>(StampObj);
		HUDRadioChatStamp stamp = obj.GetComponent<HUDRadioChatStamp>();
		stamp.Init(_parent, _stampId, _stamp, _cbk);
		obj.SetActive(true);
		return stamp;
	}

	public void ClosedWindow () {
		SetActiveWindow(false);
	}

	/// <summary>
	/// Only the alpha changes; the other colour channels are kept.
	/// </summary>
	void SetColorAlpha ( UnityEngine.UI.Image _img, float _a ) {
		if ( _img == null ) {
			return;
		}
		Color color = _img.color;
		color.a = _a;
		_img.color = color;
	}

	/// <summary>
	/// Players are identified by the PhotonView viewID of their controller. Online, the sender
	/// shows the bubble directly and sends the RPC to Others, so it does not also receive it;
	/// offline, only the local call runs.
	/// </summary>
	public static void SpawnRadioChat ( ActorPlayer _act, int _iconID ) {
		int viewID = _act.PlayerCtrler.PView.viewID;
		if ( FFOPhotonClient.IsOnlinePlaying ) {
			_instance.SpawnRadioChatOnNetwork(viewID, _iconID);
			_instance.photonView.RPC("SpawnRadioChatOnNetwork", PhotonTargets.Others, new object[] { viewID, _iconID });
		} else {
			_instance.SpawnRadioChatOnNetwork(viewID, _iconID);
		}
	}

	[PunRPC]
	void SpawnRadioChatOnNetwork ( int _playerID, int _iconID ) {
		ActorPlayer player = ActorManager.FindPlayerControllerFromPhotonID(_playerID).CurrentActivePlayer;
		HUDHukidasi hukidasi = GetHukidasi(player.GetInstanceID());
		hukidasi.LastModifiedTime = Time.time;
		hukidasi.ChatIcon.sprite = GetIconTexture(_iconID);
		hukidasi.Activate(player);
	}

	/// <summary>
	/// Moves the first bubble that tracks beforePlayer over to afterPlayer; nothing changes if none
	/// tracks it.
	/// </summary>
	public void SwapRadioChatIcon ( ActorPlayer beforePlayer, ActorPlayer afterPlayer ) {
		int beforeID = beforePlayer.GetInstanceID();
		for ( int i = 0; i < _instance._PlayerHukidasi.Count; i++ ) {
			if ( _instance._PlayerHukidasi[i].TargetID == beforeID ) {
				_instance._PlayerHukidasi[i].SwapTarget(afterPlayer);
				break;
			}
		}
	}

	/// <summary>
	/// Returns the bubble already tracking the target; otherwise it reuses the one with the
	/// smallest LastModifiedTime. Example: times 5, 2 and 8 with no match pick index 1, and on a
	/// tie the earlier index wins. The pool needs at least one bubble.
	/// </summary>
	static HUDHukidasi GetHukidasi ( int _targetID ) {
		float oldestTime = float.MaxValue;
		int oldestIndex = 0;
		for ( int i = 0; i < _instance._PlayerHukidasi.Count; i++ ) {
			if ( _instance._PlayerHukidasi[i].TargetID == _targetID ) {
				return _instance._PlayerHukidasi[i];
			}
			if ( _instance._PlayerHukidasi[i].LastModifiedTime < oldestTime ) {
				oldestTime = _instance._PlayerHukidasi[i].LastModifiedTime;
				oldestIndex = i;
			}
		}
		return _instance._PlayerHukidasi[oldestIndex];
	}

	/// <summary>
	/// Returns what FFO.Instantiate makes from the matching sprite, or null when no icon has the
	/// id.
	/// </summary>
	static Sprite GetIconTexture ( int _iconID ) {
		Sprite sprite = null;
		for ( int i = 0; i < _instance._CategoryIcones.Count; i++ ) {
			if ( _instance._CategoryIcones[i].IconId == _iconID ) {
				sprite = FFO.Instantiate<Sprite>(_instance._CategoryIcones[i].Icon);
				break;
			}
		}
		return sprite;
	}

	void OnPhotonSerializeView () {
	}

	[Serializable]
	public class Icones {
		public int IconId;
		public int Category;
		public string IconName;
		public Sprite Icon;
	}

	[Serializable]
	public class SyncTabGroup {
		public bool Active;
		public UnityEngine.UI.Image OnTab;
		public UnityEngine.UI.Image OffTab;
		public GameObject InconList;
		public RectTransform Content;
	}

	[Serializable]
	public class ChatWindow {
		public GameObject OffSet;
		public GameObject OnTabs;
		public GameObject OffTabs;
		public GameObject IconList;
		public List<SyncTabGroup> TabGroup;
	}
}
