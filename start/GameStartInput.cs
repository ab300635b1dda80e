// battle1: what a finger does at screen points (the in-game pad reads touches), and handler
// arguments that name a component by its object's path (a member's icon).
using System;
using UnityEngine;

public static partial class GameStart
{
	/// <summary>
	/// Runs frames until the game waits again: until nothing changes for a while, or, in a quest's
	/// battle (which never rests: its enemies act on), for about two seconds.
	/// </summary>
	public static void Settle()
	{
		const int Chunk = 61;
		for (int total = 0; total < 6000; total += Chunk)
		{
			// Sixty quiet frames within a chunk of sixty-one end it early: the game waits.
			if (EngineLoop.RunUntilIdle(60, Chunk) < Chunk || InBattle)
			{
				return;
			}
		}
	}

	/// <summary>
	/// Runs frames after a tap: a finger put down (a handler XxxDown whose component has XxxUp,
	/// TalkView.EventTalkScreenDown) stays down one frame, so the next tap lifts it as a quick tap does;
	/// after any other tap, until the game waits again.
	/// </summary>
	public static void SettleTap()
	{
		if (FingerDown)
		{
			EngineLoop.RunFrame();
			return;
		}
		Settle();
	}

	/// <summary>Whether a quest's battle is on (its actor manager is up).</summary>
	public static bool InBattle
	{
		get { return ActorManager.IsInitialized && UnityEngine.Object.FindObjectOfType<ActorManager>() != null; }
	}

	/// <summary>A quick tap at a screen point: the finger down one frame, up the next.</summary>
	public static void Touch(Vector2 _at)
	{
		Swipe(_at, _at, 0);
	}

	/// <summary>A finger put down at one point, moved to another over the given frames, held there for
	/// more frames (at least one) and lifted.</summary>
	public static void Swipe(Vector2 _from, Vector2 _to, int _frames, int _hold = 1)
	{
		Finger(_from, TouchPhase.Began);
		for (int i = 1; i <= _frames; i++)
		{
			Finger(Vector2.Lerp(_from, _to, (float)i / _frames), TouchPhase.Moved);
		}
		for (int i = 0; _frames > 0 && i < Math.Max(1, _hold); i++)
		{
			Finger(_to, TouchPhase.Stationary);
		}
		Finger(_to, TouchPhase.Ended);
		// The pad takes a new touch only after a frame without fingers.
		EngineLoop.RunFrame();
	}

	static void Finger(Vector2 _at, TouchPhase _phase)
	{
		Input.AddTouch(new Touch { fingerId = 1, position = _at, phase = _phase });
		EngineLoop.RunFrame();
	}

	/// <summary>A handler's component argument (a member's icon): that component of the active object at the path.</summary>
	static bool SceneObjectArgument(string _path, Type _type, out object _value)
	{
		_value = null;
		if (!typeof(Component).IsAssignableFrom(_type))
		{
			return false;
		}
		GameObject obj = Find(_path);
		_value = obj == null ? null : obj.GetComponent(_type);
		return true;
	}
}
