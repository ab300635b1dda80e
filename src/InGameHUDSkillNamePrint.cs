/*
 * Shows skill names in a set of HUD popups, each animated through a fade-in with a slide, a hold,
 * and a fade-out with a slide. Callers reach the single scene instance through the static
 * SkillNamePrint, which restarts one popup by index. It sets the text, zeroes the alpha, moves the
 * popup out by SlideDist and sets the state to ALPHA_UP. Start records each popup's rest position
 * and parks every popup in END. After that, Update drives each popup's state machine every frame
 * through PopupUpdate, timing each phase from PopTimeCount, which each phase resets when it
 * finishes.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class InGameHUDSkillNamePrint : MonoBehaviour
{
	/// <summary>
	/// Set by the latest Awake. A second copy logs an error and replaces the first, and OnDestroy
	/// clears it.
	/// </summary>
	private static InGameHUDSkillNamePrint _instance;
	private RectTransform __Trans;
	private GameObject __GObj;

	public static InGameHUDSkillNamePrint Instance
	{
		get { return _instance; }
	}
	public RectTransform Trans
	{
		get { if(__Trans==null) { __Trans = GetComponent<RectTransform>(); } return __Trans; }
	}
	private GameObject GObj
	{
		get { if (__GObj == null) { __GObj = gameObject; } return __GObj; }
	}

	[SerializeField]
	bool		SkillNameMoveFlag;
	[SerializeField]
	SkillNamePopUpState[]	SkillPopup;
	private bool		isInitialized;

	void Awake()
	{
		if (_instance != null) {
			Debug.LogError("シングルトンのスクリプト「InGameHUDSkillNamePrint」が複数存在するようです。");
		}
		_instance = this;
	}

	private IEnumerator Start()
	{
		isInitialized = false;

		for (int i = 0; i < SkillPopup.Length; i++) {
			SkillPopup[i].PopTimeCount = 0.0f;
			SkillPopup[i].PopState = PopupState.END;
			// The editor-set position becomes the base that GetMoveStateDirKindPos offsets at each
			// restart.
			SkillPopup[i].PopPosSave = SkillPopup[i].Obj.transform.localPosition;
		}

		isInitialized = true;
		yield break;
	}

	private void Update()
	{
		if (!isInitialized) {
			return;
		}

		for (int i = 0; i < SkillPopup.Length; i++) {
			PopupUpdate (i);
		}
	}

	private void OnDestroy()
	{
		if(_instance!=null) {
			Destroy(_instance.gameObject);
		}
		_instance = null;
	}

	/// <summary>
	/// Needs a live instance and a valid _num. A null or empty name leaves the popup untouched;
	/// otherwise the popup restarts even mid-animation, since its timer and state are overwritten.
	/// </summary>
	public static void SkillNamePrint(string _name, int _num = 0)
	{
		if (string.IsNullOrEmpty (_name)) {
			return;
		}

		_instance.SkillPopup [_num].PopTimeCount = Time.time;

		float	 alpha = 0.0f;
		Color color = _instance.SkillPopup[_num].BackFrame.color;
		color.a = alpha;
		_instance.SkillPopup[_num].BackFrame.color = color;
		color = _instance.SkillPopup[_num].SkillNameText.color;
		color.a = alpha;
		if(!_instance.SkillNameMoveFlag) {
			color.a = 0.0f;
		}
		_instance.SkillPopup[_num].SkillNameText.color = color;

		_instance.SkillPopup [_num].SkillNameText.text = _name;
		_instance.SkillPopup[_num].PopState = PopupState.ALPHA_UP;

		Vector3 pos = _instance.GetMoveStateDirKindPos (_instance.SkillPopup [_num]);
		_instance.SkillPopup [_num].Obj.transform.localPosition = pos;
	}

	/// <summary>
	/// Shifts the saved rest position by SlideDist along the start direction; rest (0, 10, 0) with
	/// UP and SlideDist 40 gives (0, 50, 0).
	/// </summary>
	Vector3 GetMoveStateDirKindPos(SkillNamePopUpState _state)
	{
		Vector3		pos = _state.PopPosSave;

		switch(_state.PopStartMoveDirKind) {
		case	PopupMoveState.UP:
			pos.y += _state.SlideDist;
			break;
		case	PopupMoveState.DOWN:
			pos.y -= _state.SlideDist;
			break;
		case	PopupMoveState.RIGHT:
			pos.x += _state.SlideDist;
			break;
		case	PopupMoveState.LEFT:
			pos.x -= _state.SlideDist;
			break;
		}

		return	pos;
	}

	public static void ReleaseSkillNamePrint()
	{
	}

	/// <summary>
	/// Moves one popup from ALPHA_UP to Pop_KEEP to ALPHA_DOWN to END, each step only when its
	/// phase method returns true. END stays idle until SkillNamePrint restarts the popup.
	/// </summary>
	private	void	PopupUpdate(int _playerKind)
	{
		switch(SkillPopup[_playerKind].PopState) {
		case	PopupState.ALPHA_UP:
			if(AlphaUp(_playerKind)) {
				// With the move flag off, the text was kept invisible during the fade-in, so it is
				// shown at full alpha for the hold.
				if(!_instance.SkillNameMoveFlag) {
					Color		colordown = SkillPopup[_playerKind].SkillNameText.color;
					colordown.a = 1.0f;
					SkillPopup[_playerKind].SkillNameText.color = colordown;
				}
				SkillPopup[_playerKind].PopState = PopupState.Pop_KEEP;
			}
			break;
		case	PopupState.Pop_KEEP:
			if(PopKeep(_playerKind)) {
				SkillPopup[_playerKind].PopState = PopupState.ALPHA_DOWN;
			}
			break;
		case	PopupState.ALPHA_DOWN:
			if(AlphaDown(_playerKind)) {
				SkillPopup[_playerKind].PopState = PopupState.END;
			}
			break;
		case	PopupState.END:
			break;
		}
	}

	private bool	AlphaUp(int _playerKind)
	{
		bool	ret = false;
		float	alpha = 0.0f;

		// Fraction of PopStartTime elapsed; PopStartTime 0.5 with 0.25 s elapsed gives 0.5. Past 1
		// it is clamped, the phase ends and the timer restarts for the hold.
		alpha = (Time.time - SkillPopup[_playerKind].PopTimeCount) / SkillPopup [_playerKind].PopStartTime;
		if(alpha>1.0f) {
			alpha = 1.0f;
			ret = true;
			SkillPopup [_playerKind].PopTimeCount = Time.time;
		}

		// The offset shrinks from SlideDist to 0 as alpha rises, so SlideDist 40 at alpha 0.5
		// gives 20. It is written straight into the one axis named by the start direction, leaving
		// the other axes unchanged.
		float	offset = SkillPopup [_playerKind].SlideDist - (SkillPopup [_playerKind].SlideDist * alpha);
		if(offset < 0.0f) { offset = 0.0f; }
		Vector3 pos = SkillPopup [_playerKind].Obj.transform.localPosition;
		switch (SkillPopup [_playerKind].PopStartMoveDirKind) {
		case PopupMoveState.UP:
			pos.y = offset;
			break;
		case PopupMoveState.DOWN:
			pos.y = -offset;
			break;
		case PopupMoveState.RIGHT:
			pos.x = offset;
			break;
		case PopupMoveState.LEFT:
			pos.x = -offset;
			break;
		}
		SkillPopup[_playerKind].Obj.transform.localPosition = pos;

		Color color = SkillPopup[_playerKind].BackFrame.color;
		color.a = alpha;
		SkillPopup[_playerKind].BackFrame.color = color;

		color = SkillPopup[_playerKind].SkillNameText.color;
		color.a = alpha;
		if(!_instance.SkillNameMoveFlag) {
			color.a = 0.0f;
		}
		SkillPopup[_playerKind].SkillNameText.color = color;

		return	ret;
	}

	private bool PopKeep(int _playerKind)
	{
		bool	ret = false;

		// Ends the hold once more than PopKeepTime seconds have passed since the fade-in finished,
		// restarting the timer for the fade-out.
		if (Time.time - SkillPopup[_playerKind].PopTimeCount > SkillPopup[_playerKind].PopKeepTime) {
			ret = true;
			SkillPopup [_playerKind].PopTimeCount = Time.time;
		}

		return	ret;
	}

	private	bool	AlphaDown(int _playerKind)
	{
		bool	ret = false;
		float	alpha = 0.0f;

		// The fade-out also lasts PopStartTime, with alpha running from 1 down to 0; below 0 it is
		// clamped and the phase ends.
		alpha = 1.0f-((Time.time - SkillPopup [_playerKind].PopTimeCount) / SkillPopup [_playerKind].PopStartTime);
		if(alpha<0.0f) {
			alpha = 0.0f;
			ret = true;
			SkillPopup [_playerKind].PopTimeCount = Time.time;
		}

		// Here the offset grows as alpha falls, along PopEndMoveDirKind; SlideDist 40 at alpha
		// 0.25 gives 30.
		float	offset = SkillPopup [_playerKind].SlideDist - (SkillPopup [_playerKind].SlideDist * alpha);
		if(offset < 0.0f) { offset = 0.0f; }
		Vector3 pos = SkillPopup [_playerKind].Obj.transform.localPosition;
		switch (SkillPopup [_playerKind].PopEndMoveDirKind) {
		case PopupMoveState.UP:
			pos.y = offset;
			break;
		case PopupMoveState.DOWN:
			pos.y = -offset;
			break;
		case PopupMoveState.RIGHT:
			pos.x = offset;
			break;
		case PopupMoveState.LEFT:
			pos.x = -offset;
			break;
		}
		SkillPopup[_playerKind].Obj.transform.localPosition = pos;

		Color color = SkillPopup[_playerKind].BackFrame.color;
		color.a = alpha;
		SkillPopup[_playerKind].BackFrame.color = color;

		color = SkillPopup[_playerKind].SkillNameText.color;
		color.a = alpha;
		if(!_instance.SkillNameMoveFlag) {
			color.a = 0.0f;
		}
		SkillPopup[_playerKind].SkillNameText.color = color;

		return	ret;
	}

	public enum	PrintKind
	{
		PLAYER = 0,
		ENEMY,
		MAX,
	}

	public enum	PopupState
	{
		ALPHA_UP = 0,
		Pop_KEEP,
		ALPHA_DOWN,
		END,
	}

	public enum	PopupMoveState
	{ 
		UP = 0,
		DOWN,
		RIGHT,
		LEFT,
	}

	// ---------------------------------------------
	// データ型

	[System.Serializable]
	public class SkillNamePopUpState {
		public string	Name;
		public GameObject	Obj;
		public Image	BackFrame;
		public Text		SkillNameText;
		public PopupMoveState	PopStartMoveDirKind;
		public float	PopStartTime;
		public float	PopKeepTime;
		public PopupMoveState	PopEndMoveDirKind;
		public float	SlideDist;
		/// <summary>
		/// These runtime fields are set by code rather than in the inspector: the phase start time,
		/// the current phase and the rest position saved in Start.
		/// </summary>
		[HideInInspector]
		public float	PopTimeCount;
		[HideInInspector]
		public PopupState	PopState;
		[HideInInspector]
		public Vector3	PopPosSave;
	}
}
