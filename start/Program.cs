// The program's entry: boots the game, then reads one command a line from standard input for what a
// person would do on the screen, and runs frames until the game waits again:
//   tap Type.Method [argument]   call that public handler on the active component of that type
//   key KeyCode                  press a key (key Escape)
//   drag FROM TO                 hold the object at path FROM (as screen prints it; name[n] = n-th of
//                                that name) until its long press, move the finger to TO and lift it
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
					error = parts.Length < 2 ? "tap: give Type.Method" : GameStart.Tap(parts[1], parts.Length > 2 ? parts[2] : null);
					EngineLoop.RunUntilIdle();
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
					EngineLoop.RunUntilIdle();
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
