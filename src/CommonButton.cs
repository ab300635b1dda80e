/*
 * Wraps a Unity Button so that a tap passes through shared guards before it reaches the listeners
 * added with AddListener. Awake routes the Button's onClick to OnClick. OnClick drops the tap
 * while the static IsCallBack is set, or while some other button holds the static OnlyButton slot.
 * Otherwise it plays TapSound when IsSound is on and invokes OnTap. When the OnlyButton itself is
 * tapped, the slot is cleared and its stored callback runs once.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// 共通ボタン：Button のタップに効果音、操作可否、長押し直後の抑止、
/// チュートリアル中の単独ボタン（OnlyButton）を付ける
/// </summary>
[RequireComponent(typeof(Button))]
public class CommonButton : MonoBehaviour
{
	/// <summary>
	/// 長押しが反応した直後は true：その指離しをタップにしない
	/// </summary>
	public static bool IsCallBack { get; set; }

	/// <summary>
	/// Static, so one OnlyButton and its callback are shared by every CommonButton. Calling
	/// SetOnlyButton again replaces the previous pair.
	/// </summary>
	private static CommonButton _OnlyButton;
	private static Action OnlyButtonCallBack;

	/// <summary>
	/// これだけがタップを受ける（null なら制限なし）
	/// </summary>
	public static CommonButton OnlyButton { get { return _OnlyButton; } }

	[SerializeField]
	private Text _Text;

	[SerializeField]
	private MenuSoundManager.SoundType TapSound = MenuSoundManager.SoundType.Yes;

	private Button _Button;
	private bool _IsSound = true;
	/// <summary>
	/// Listeners here run only from OnClick, so the guards above apply to them; a listener put
	/// directly on Button.onClick skips them.
	/// </summary>
	private UnityEvent OnTap = new UnityEvent();

	public Button Button
	{
		get
		{
			if (_Button == null)
			{
				_Button = GetComponent<Button>();
			}
			return _Button;
		}
	}

	/// <summary>
	/// 押せるか
	/// </summary>
	public bool IsActive
	{
		get { return Button.interactable; }
		set { Button.interactable = value; }
	}

	/// <summary>
	/// タップで効果音を鳴らすか
	/// </summary>
	public bool IsSound
	{
		get { return _IsSound; }
		set { _IsSound = value; }
	}

	/// <summary>
	/// ボタンの文字
	/// </summary>
	public string Text
	{
		get { return _Text.text; }
		set { _Text.text = value; }
	}

	private void Awake()
	{
		Button.onClick.AddListener(OnClick);
	}

	public void AddListener(UnityAction _call)
	{
		OnTap.AddListener(_call);
	}

	/// <summary>
	/// 単独ボタンの設定：そのボタンのタップ後に _endCallBack。null で解除
	/// </summary>
	public static void SetOnlyButton(CommonButton _button, Action _endCallBack)
	{
		_OnlyButton = _button;
		OnlyButtonCallBack = _endCallBack;
	}

	private void OnClick()
	{
		if (IsCallBack)
		{
			return;
		}
		if (_OnlyButton != null && _OnlyButton != this)
		{
			return;
		}

		if (IsSound)
		{
			MenuSoundManager.Play(TapSound);
		}
		OnTap.Invoke();

		// 単独ボタンは一度押されたら解除してから通知（通知先が次を設定できる）
		if (_OnlyButton == this)
		{
			Action callBack = OnlyButtonCallBack;
			SetOnlyButton(null, null);
			if (callBack != null)
			{
				callBack();
			}
		}
	}
}
