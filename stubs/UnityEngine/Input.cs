// Stand-in for the Unity engine (UnityEngine.Input): no device is read. The start and the tests press
// keys and touch the screen through PressKey / Touch; a press is down for one frame and up the next.
// As Unity does each frame before Update, the first finger (or the left button) sends OnMouseDown to the
// scripts of the 2D collider under it that a camera sees, OnMouseDrag to them while it stays down and
// OnMouseUp when it lifts.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Tab = 9,
		Return = 13,
		Escape = 27,
		Space = 32,
		Mouse0 = 323,
		Mouse1 = 324
	}

	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public enum DeviceOrientation
	{
		Unknown,
		Portrait,
		PortraitUpsideDown,
		LandscapeLeft,
		LandscapeRight,
		FaceUp,
		FaceDown
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	public class Input
	{
		static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> releaseNext = new HashSet<KeyCode>();
		static readonly List<Touch> touchList = new List<Touch>();
		static GameObject mouseTarget;
		static bool mouseWasDown;

		static Input()
		{
			EngineLoop.EndOfFrame += NextFrame;
		}

		/// <summary>Presses a key: down this frame, released the next.</summary>
		public static void PressKey(KeyCode key)
		{
			down.Add(key);
			held.Add(key);
			releaseNext.Add(key);
		}

		/// <summary>Puts a touch on the screen for this frame.</summary>
		public static void AddTouch(Touch touch)
		{
			touchList.Add(touch);
			mousePosition = new Vector3(touch.position.x, touch.position.y, 0f);
		}

		static void NextFrame()
		{
			up.Clear();
			down.Clear();
			foreach (KeyCode k in releaseNext)
			{
				held.Remove(k);
				up.Add(k);
			}
			releaseNext.Clear();
			touchList.Clear();
		}

		/// <summary>The mouse events of this frame (EngineLoop, before Update).</summary>
		internal static void SendMouseEvents()
		{
			bool down = touchList.Count > 0 ? touchList[0].phase != TouchPhase.Ended && touchList[0].phase != TouchPhase.Canceled : GetMouseButton(0);
			if (down && !mouseWasDown)
			{
				mouseTarget = ColliderAt(mousePosition);
				Send("OnMouseDown");
			}
			else
			{
				Send(down ? "OnMouseDrag" : mouseWasDown ? "OnMouseUp" : null);
			}
			mouseWasDown = down;
		}

		static void Send(string message)
		{
			if (message != null && mouseTarget)
			{
				mouseTarget.SendMessage(message, SendMessageOptions.DontRequireReceiver);
			}
		}

		/// <summary>The object of the nearest live 2D collider on a camera's ray through the screen point.</summary>
		static GameObject ColliderAt(Vector3 point)
		{
			float nearest = Mathf.Infinity;
			GameObject hit = null;
			CircleCollider2D[] colliders = Object.FindObjectsOfType<CircleCollider2D>();
			foreach (Camera camera in Object.FindObjectsOfType<Camera>())
			{
				Ray ray = camera.ScreenPointToRay(point);
				foreach (CircleCollider2D c in colliders)
				{
					// Where the ray crosses the collider's plane.
					Vector3 center = c.transform.position;
					float t = ray.direction.z != 0f ? (center.z - ray.origin.z) / ray.direction.z : -1f;
					Vector3 s = c.transform.lossyScale;
					if (t >= 0f && t < nearest && Vector3.Distance(ray.origin + ray.direction * t, center) <= c.radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y)))
					{
						nearest = t;
						hit = c.gameObject;
					}
				}
			}
			return hit;
		}

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
		public static bool GetMouseButton(int button) { return held.Contains(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return down.Contains(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return up.Contains(KeyCode.Mouse0 + button); }
		public static bool anyKey { get { return held.Count > 0; } }
		public static bool anyKeyDown { get { return down.Count > 0; } }

		public static Vector3 mousePosition { get; set; }
		public static Vector3 acceleration { get; set; }
		public static DeviceOrientation deviceOrientation { get; set; } = DeviceOrientation.Portrait;
		public static bool multiTouchEnabled { get; set; } = true;

		public static int touchCount
		{
			get { return touchList.Count; }
		}

		public static Touch[] touches
		{
			get { return touchList.ToArray(); }
		}

		public static Touch GetTouch(int index)
		{
			return touchList[index];
		}
	}
}
