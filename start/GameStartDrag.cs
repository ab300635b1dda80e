// The start's drag: a finger held on one object until its long press, then moved to another and
// lifted there (the party edit's unit icons are moved so). Objects are named by their path as
// `screen` prints it; `name[n]` picks the n-th active child of that name. The UI is a canvas
// 1600 units high centred on the screen (the game's 900 x 1600 layout), so an object's position on
// the canvas (its root) gives the screen point the finger is at.
using System;
using System.Linq;
using UnityEngine;

public static partial class GameStart
{
	const float CanvasHeight = 1600f;
	const int MoveFrames = 10;
	const int HoldFrames = 3;

	/// <summary>
	/// Drags from one object to another: the held object's long-press handlers (OnTapLongPress, as
	/// its long-press event is wired) run, the touch moves to the target over some frames, rests,
	/// and ends there.
	/// </summary>
	public static string Drag(string fromPath, string toPath)
	{
		GameObject from = Find(fromPath), to = Find(toPath);
		if (from == null)
		{
			return "drag: no active " + fromPath;
		}
		if (to == null)
		{
			return "drag: no active " + toPath;
		}
		Vector2 start = ScreenPoint(from), end = ScreenPoint(to);
		Touch(start, TouchPhase.Began);
		EngineLoop.RunFrame();
		foreach (MonoBehaviour mb in from.GetComponents<MonoBehaviour>())
		{
			var handler = mb.GetType().GetMethod("OnTapLongPress", Type.EmptyTypes);
			if (handler != null)
			{
				handler.Invoke(mb, null);
			}
		}
		Touch(start, TouchPhase.Stationary);
		EngineLoop.RunFrame();
		for (int i = 1; i <= MoveFrames; i++)
		{
			Touch(Vector2.Lerp(start, end, (float)i / MoveFrames), TouchPhase.Moved);
			EngineLoop.RunFrame();
		}
		for (int i = 0; i < HoldFrames; i++)
		{
			Touch(end, TouchPhase.Stationary);
			EngineLoop.RunFrame();
		}
		Touch(end, TouchPhase.Ended);
		EngineLoop.RunFrame();
		return null;
	}

	static void Touch(Vector2 position, TouchPhase phase)
	{
		Input.AddTouch(new Touch { fingerId = 0, position = position, phase = phase, tapCount = 1 });
	}

	/// <summary>The screen point over an object: its position on the centred canvas (its root).</summary>
	static Vector2 ScreenPoint(GameObject go)
	{
		float scale = UnityEngine.Screen.height / CanvasHeight;
		Vector3 p = go.transform.root.InverseTransformPoint(go.transform.position);
		return new Vector2(p.x * scale + UnityEngine.Screen.width * 0.5f, p.y * scale + UnityEngine.Screen.height * 0.5f);
	}

	/// <summary>The active object at a path as `screen` prints it; `name[n]` is the n-th active child of that name.</summary>
	static GameObject Find(string path)
	{
		string[] names = path.Split('/');
		GameObject current = null;
		foreach (string part in names)
		{
			string name = part;
			int index = 0;
			int open = part.LastIndexOf('[');
			if (open > 0 && part.EndsWith("]") && int.TryParse(part.Substring(open + 1, part.Length - open - 2), out index))
			{
				name = part.Substring(0, open);
			}
			var candidates = current == null
				? RootObjects().Where(g => g.name == name && g.activeInHierarchy)
				: current.transform.Cast<Transform>().Select(t => t.gameObject).Where(g => g.name == name && g.activeInHierarchy);
			current = candidates.Skip(index).FirstOrDefault();
			if (current == null)
			{
				return null;
			}
		}
		return current;
	}
}
