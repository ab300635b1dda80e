// The program's entry: boots the game, then reads one command a line from standard input for what a
// person would do on the screen, and runs frames until the game waits again (in a battle, which never
// rests, about two seconds):
//   tap Type.Method [argument]   call that public handler on the active component of that type
//                                (PATH/Type.Method: on the object at that path; "" is an empty argument;
//                                PATH/Button.OnPointerClick clicks that button; XxxDown then XxxUp: a quick tap)
//   key KeyCode                  press a key (key Escape)
//   drag FROM TO                 hold the object at path FROM (as screen prints it; name[n] = n-th of
//                                that name) until its long press, move the finger to TO and lift it
//   touch X Y                    a quick tap of a finger at that screen point (the in-game pad)
//   swipe X Y X2 Y2 [N [H]]      a finger put down at a screen point, moved over N frames (10), held H (1), lifted
//   wait N                       run N frames
//   screen                       print the text of every active Text / InputField by object path
//   quit                         end
using System;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		GameStart.Boot();
		Console.WriteLine("> ready");
		string line;
		while (!Application.QuitRequested && (line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#"))
			{
				continue;
			}
			string[] parts = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
			string error = null;
			switch (parts[0])
			{
				case "tap":
					// "" is the empty text (tap InputField.set_text "").
					error = parts.Length < 2 ? "tap: give Type.Method" : GameStart.Tap(parts[1], parts.Length > 2 ? (parts[2] == "\"\"" ? "" : parts[2]) : null);
					GameStart.SettleTap();
					break;
				case "drag":
					string[] ends = parts.Length > 2 ? new[] { parts[1], parts[2] } : null;
					error = ends == null ? "drag: give FROM TO" : GameStart.Drag(ends[0], ends[1]);
					EngineLoop.RunUntilIdle();
					break;
				case "key":
					KeyCode key;
					if (parts.Length < 2 || !Enum.TryParse(parts[1], true, out key))
					{
						error = "key: unknown key";
						break;
					}
					Input.PressKey(key);
					GameStart.Settle();
					break;
				case "touch":
				case "swipe":
					float[] at = parts.Length > 1 ? Array.ConvertAll(line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)[1..], s => float.Parse(s, System.Globalization.CultureInfo.InvariantCulture)) : new float[0];
					if (parts[0] == "touch" && at.Length == 2)
					{
						GameStart.Touch(new Vector2(at[0], at[1]));
					}
					else if (parts[0] == "swipe" && at.Length >= 4)
					{
						GameStart.Swipe(new Vector2(at[0], at[1]), new Vector2(at[2], at[3]), at.Length > 4 ? (int)at[4] : 10, at.Length > 5 ? (int)at[5] : 1);
					}
					else
					{
						error = parts[0] + ": give x y" + (parts[0] == "swipe" ? " x2 y2 [frames [held frames]]" : "");
						break;
					}
					break;
				case "wait":
					int frames;
					EngineLoop.RunFrames(parts.Length > 1 && int.TryParse(parts[1], out frames) ? frames : 1);
					break;
				case "screen":
					Console.Write(GameStart.Screen());
					break;
				case "quit":
					return 0;
				default:
					error = "unknown command: " + parts[0];
					break;
			}
			Console.WriteLine(error == null ? "> ok" : "> " + error);
		}
		return 0;
	}
}
