/*
 * Serializable data for menu tutorials: each ViewInfo is one panel with a message box, character
 * icon and an arrow animated between two points, grouped into ordered arrays per
 * mandatory-tutorial state or per screen.
 */
using UnityEngine;
using System.Collections.Generic;

public class MenuTutorialScriptable : ScriptableObject
{
	[System.Serializable]
	public class ViewInfo
	{
		public string Action;
		public int CharaIcon;
		[SerializeField]
		[TextArea]
		public string Message;
		public Vector2 Pos = new Vector2(0, 370);
		public Vector2 Size = new Vector2(770, 300);

		public float Ang;	// デフォルト
		public Vector2 ArrowPosTo = Vector2.zero;	// デフォルト
		public Vector2 ArrowPosFrom = Vector2.zero;	// デフォルト
		public bool IsLoop;	// デフォルト
		public bool IsAttach;	// デフォルト
		/// <summary>
		/// Default curve rises from 0 to 1 over normalized time 0 to 1.
		/// </summary>
		public AnimationCurve ArrowCurve = new AnimationCurve(new Keyframe(0, 0, 0, 1), new Keyframe(1, 1, 1, 0));
		public float ArrowTime = 0.2f;
	}
	[System.Serializable]
	public class MustInfo
	{
		public TutorialSequence.MustTutorialStates Id;
		public ViewInfo[] Views;
	}
	[System.Serializable]
	public class ScreenInfo
	{
		public OutgameTutorialManager.ScreenView Id;
		public ViewInfo[] Views;
	}

	public List<MustInfo> MustViews;
}
