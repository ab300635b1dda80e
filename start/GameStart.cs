// The program's start: registers the scene table (scenes are not written: each scene is the list of
// its root components), builds the first scene and runs the player loop. What a person would do on
// the screen comes as commands (see Program.cs); this class carries them out.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class GameStart
{
	/// <summary>The first scene's name.</summary>
	public const string FirstScene = "Boot";

	/// <summary>Each scene of the game and the components of its root objects.</summary>
	public static void RegisterScenes()
	{
		EngineLoop.RegisterScene(FirstScene, typeof(CommonSystem));
		RegisterAppScenes();
		RegisterMenuScenes();
		RegisterBattleScenes();
		RegisterQuestScenes();

		// Drama (drama part): the drama DramaSystem plays in and the prefabs its DramaCtrl links
		DramaLayout.Register();

		// Player side (battle1): the physics layers that never touch (the collision matrix)
		PhysicsLayers.Register();
	}

	// The app's scenes: the first scene, the title, the main menu (GameStartApp.cs).
	static partial void RegisterAppScenes();

	// The main menu's screens and what their prefabs hold (GameStartMenu.cs).
	static partial void RegisterMenuScenes();

	// The battle's scenes: the quests, their maps, the result, the enemies (GameStartBattle.cs).
	static partial void RegisterBattleScenes();

	// The quest screens' prefabs (GameStartQuest.cs).
	static partial void RegisterQuestScenes();

	/// <summary>Starts the program from nothing: the scene table, the first scene, its first frames.</summary>
	public static void Boot()
	{
		EngineLoop.Reset();
		RegisterScenes();
		EngineLoop.LoadSceneNow(FirstScene);
		EngineLoop.RunUntilIdle();
	}

	/// <summary>
	/// Taps a button: calls the public handler Type.Method on the active component of that type, or
	/// on the one of the object at a path (path/Type.Method, the path as screen prints it; name[n] is the
	/// n-th active child of that name). While a
	/// tutorial leaves only one button (CommonButton.OnlyButton), a tap reaches only that button: the
	/// handler is one on it or above it that no other button there is named for (MainMenuFooter.OnTapUnit
	/// is _UnitButton's), and the button is pressed after it. A pointer handler (Button.OnPointerClick)
	/// gets a left click; what a handler throws is logged, as the engine logs it, and the game goes on.
	/// </summary>
	public static string Tap(string target, string argument)
	{
		FingerDown = false;
		int dot = target.LastIndexOf('.');
		if (dot < 0)
		{
			return "tap: give Type.Method";
		}
		string typeName = target.Substring(0, dot), methodName = target.Substring(dot + 1);
		int slash = typeName.LastIndexOf('/');
		GameObject owner = slash < 0 ? null : Find(typeName.Substring(0, slash));
		typeName = typeName.Substring(slash + 1);
		CommonButton only = CommonButton.OnlyButton;
		IEnumerable<Component> candidates = slash >= 0 ? (owner != null ? owner.GetComponents<Component>() : new Component[0])
			: only != null ? only.GetComponentsInParent<Component>()
			: UnityEngine.Object.FindObjectsOfType(typeof(Component)).Cast<Component>();
		Component component = candidates
			.Where(c => only == null || (only.transform == c.transform || only.transform.IsChildOf(c.transform)) && !OtherButtonNamed(c, methodName, only))
			.FirstOrDefault(c => c.GetType().Name == typeName || c.GetType().FullName == typeName);
		if (component == null)
		{
			return only == null ? "tap: no active " + typeName : "tap: only " + only.name + " can be tapped";
		}
		MethodInfo method = component.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
			.Where(m => m.Name == methodName && m.GetParameters().Length == (argument == null ? 0 : 1))
			.FirstOrDefault() ?? (argument == null ? component.GetType().GetMethod(methodName, new[] { typeof(PointerEventData) }) : null);
		if (method == null)
		{
			return "tap: " + typeName + " has no public " + methodName + (argument == null ? "()" : "(argument)");
		}
		object[] args;
		try
		{
			args = method.GetParameters().Length == 0 ? null : new[] { Convert(argument, method.GetParameters()[0].ParameterType) };
		}
		catch (FormatException)
		{
			// A text where the handler takes a number: refused, as a wrong name is.
			return "tap: " + methodName + " takes a " + method.GetParameters()[0].ParameterType.Name + ", not \"" + argument + "\"";
		}
		// A handler XxxDown of a component with XxxUp puts a finger down (TalkView.EventTalkScreenDown).
		FingerDown = methodName.EndsWith("Down") && component.GetType().GetMethods().Any(m => m.Name == methodName.Substring(0, methodName.Length - 4) + "Up");
		object result;
		try
		{
			result = method.Invoke(component, args);
		}
		catch (TargetInvocationException e)
		{
			Debug.LogException(e.InnerException);
			return null;
		}
		if (result is System.Collections.IEnumerator routine && component is MonoBehaviour mb)
		{
			mb.StartCoroutine(routine);
		}
		if (only != null && CommonButton.OnlyButton == only)
		{
			only.Button.onClick.Invoke();
		}
		return null;
	}

	// Whether the last tap put a finger down (SettleTap).
	static bool FingerDown;

	/// <summary>Whether a button under the handler's component, other than the only one, is named for the handler (_UnitButton for OnTapUnit).</summary>
	static bool OtherButtonNamed(Component owner, string methodName, CommonButton only)
	{
		string name = methodName.Replace("OnTap", "").Replace("OnClick", "");
		return owner.GetComponentsInChildren<CommonButton>().Any(b => b != only && b.name.Trim('_').Replace("Button", "") == name);
	}

	static object Convert(string text, Type type)
	{
		if (type == typeof(PointerEventData))
		{
			// A pointer handler's event: a left click (Button.OnPointerClick raises its onClick).
			return new PointerEventData(EventSystem.current);
		}
		if (type == typeof(string))
		{
			return text;
		}
		if (type.IsEnum)
		{
			return Enum.Parse(type, text, true);
		}
		if (type == typeof(GameObject))
		{
			// A button that passes an object: the object by its path as screen prints it (see Find;
			// name[n] is the n-th of that name), or by its name.
			return Find(text) ?? GameObject.Find(text);
		}
		if (type == typeof(bool))
		{
			return text == "1" || text.Equals("true", StringComparison.OrdinalIgnoreCase);
		}
		object sceneObject;
		if (SceneObjectArgument(text, type, out sceneObject))
		{
			return sceneObject;
		}
		return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
	}

	/// <summary>The text of every active Text and InputField, each line "path: text", in hierarchy order.</summary>
	public static string Screen()
	{
		var sb = new StringBuilder();
		foreach (GameObject root in RootObjects())
		{
			Write(root, root.name, sb);
		}
		return sb.ToString();
	}

	static IEnumerable<GameObject> RootObjects()
	{
		return UnityEngine.Object.FindObjectsOfType(typeof(Transform)).Cast<Transform>()
			.Where(t => t.parent == null).Select(t => t.gameObject);
	}

	static void Write(GameObject go, string path, StringBuilder sb)
	{
		if (!go.activeInHierarchy)
		{
			return;
		}
		foreach (Text text in go.GetComponents<Text>())
		{
			if (text.enabled && text.text.Length > 0)
			{
				sb.Append(path).Append(": ").Append(text.text.Replace("\n", " / ")).Append('\n');
			}
		}
		foreach (InputField field in go.GetComponents<InputField>())
		{
			if (field.enabled)
			{
				sb.Append(path).Append(" [input]: ").Append(field.text).Append('\n');
			}
		}
		foreach (Transform child in go.transform)
		{
			Write(child.gameObject, path + "/" + child.name, sb);
		}
	}
}
