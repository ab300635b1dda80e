// battle1: what a finger does on the screen (the in-game pad reads touches), and handler arguments
// that name a scene object by its path (a skill button, a member's icon).
using System;
using UnityEngine;

public static partial class GameStart
{
	/// <summary>A quick tap at a screen point: the finger down one frame, up the next.</summary>
	public static void Touch(Vector2 _at)
	{
		Drag(_at, _at, 0);
	}

	/// <summary>A finger put down at one point, moved to another over the given frames, held there for
	/// more frames (at least one) and lifted.</summary>
	public static void Drag(Vector2 _from, Vector2 _to, int _frames, int _hold = 1)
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

	/// <summary>A handler's GameObject or component argument: the active scene object at that path.</summary>
	static bool SceneObjectArgument(string _path, Type _type, out object _value)
	{
		_value = null;
		if (_type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(_type))
		{
			return false;
		}
		GameObject obj = GameObject.Find(_path);
		_value = obj == null || _type == typeof(GameObject) ? (object)obj : obj.GetComponent(_type);
		return true;
	}
}
