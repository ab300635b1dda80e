// The drama's prefabs, as their files would hold them (EngineLoop.RegisterPrefab): the drama that
// DramaSystem plays in (DramaCtrl with the canvases, views and buttons it finds by name) and the
// prefabs DramaCtrl links by field: the HUD holding the balloon and emotion sprites, the talk, still
// and choice nodes, the story text and the emotion stamps.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

public static class DramaLayout
{
	/// <summary>Letters a view can have moving in at once.</summary>
	const int TextPoolSize = 160;

	public static void Register()
	{
		EngineLoop.RegisterPrefab("DramaSystem", BuildDrama, typeof(DramaSystem), typeof(DramaCtrl), typeof(SepiaTone), typeof(Grayscale), typeof(Blur));
		EngineLoop.RegisterPrefab("DramaCtrl.dramaHudFab", BuildHud);
		EngineLoop.RegisterPrefab("DramaCtrl.storyTextFab", typeof(TextSender));
		foreach (string side in new[] { "L", "R", "C" })
		{
			EngineLoop.RegisterPrefab("DramaCtrl.nodeFab" + side, typeof(BaseNode));
		}
		EngineLoop.RegisterPrefab("DramaCtrl.nodeFabS", typeof(SelectNode));
		foreach (string side in new[] { "L", "R" })
		{
			EngineLoop.RegisterPrefab("DramaCtrl.stillFab" + side, typeof(StillNode));
			for (int i = 1; i <= 7; i++)
			{
				EngineLoop.RegisterPrefab(string.Format("DramaCtrl.emoFab{0:D2}{1}", i, side), typeof(Image));
			}
		}
	}

	static void BuildDrama(GameObject root)
	{
		// The camera's image effects start off.
		root.GetComponent<SepiaTone>().enabled = false;
		root.GetComponent<Grayscale>().enabled = false;
		root.GetComponent<Blur>().enabled = false;

		Transform bg = root.transform.Find("bgCanvasObj");
		foreach (string path in new[] { "BasePanel/DramaBG/BG1", "BasePanel/DramaBG/BG2", "BasePanel/EffectBG1", "BasePanel/EffectBG2" })
		{
			Add(bg, path, typeof(Image));
		}

		Transform canvas = root.transform.Find("canvasObj");
		GameObject talk = Add(canvas, "BasePanel/TalkView", typeof(TalkView), typeof(ScrollRect));
		talk.GetComponent<RectTransform>().sizeDelta = new Vector2(720f, 960f);
		talk.GetComponent<ScrollRect>().content = (RectTransform)Add(talk.transform, "Content", typeof(VerticalLayoutGroup)).transform;
		FillTextPool(talk.transform.Find("ParentTextObject"));
		GameObject story = Add(canvas, "BasePanel/StoryView", typeof(StoryView));
		FillTextPool(story.transform.Find("ParentTextObject"));

		Transform ui = root.transform.Find("uiCanvasObj");
		Add(ui, "BasePanel/UserInterface", typeof(CanvasGroup));
		foreach (string button in new[] { "ButtonSkip", "ButtonAuto", "ButtonStop", "ButtonBalloonOff", "ButtonBalloonOn" })
		{
			Add(ui, "BasePanel/UserInterface/" + button, typeof(Button));
		}
		foreach (string button in new[] { "ButtonSkip", "ButtonAuto", "ButtonStop" })
		{
			Add(ui, "BasePanel/StoryInterface/" + button, typeof(Button));
		}
	}

	static void BuildHud(GameObject hud)
	{
		// The sprites the talk mode's mask, the stamps and the balloons take by name.
		var names = new List<string> { "bg_mask_gray" };
		for (int i = 1; i <= 7; i++)
		{
			names.Add(string.Format("emo_{0:D2}", i));
		}
		for (int i = 1; i < (int)DramaParam.BALLOON_KIND.MAX; i++)
		{
			names.Add(string.Format("balloon_{0:D2}", i));
		}
		foreach (string name in names)
		{
			Add(hud.transform, name, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Drama/Image/" + name);
		}
	}

	static void FillTextPool(Transform pool)
	{
		// Hidden: a letter shows while TextSender has it out of the pool.
		pool.gameObject.SetActive(false);
		for (int i = 0; i < TextPoolSize; i++)
		{
			Add(pool, "Text" + i, typeof(Text));
		}
	}

	/// <summary>The object at path below parent, made where missing, with these components.</summary>
	static GameObject Add(Transform parent, string path, params Type[] components)
	{
		Transform t = parent;
		foreach (string part in path.Split('/'))
		{
			Transform child = t.Find(part);
			if (child == null)
			{
				child = new GameObject(part).transform;
				child.SetParent(t, false);
			}
			t = child;
		}
		foreach (Type type in components)
		{
			if (t.GetComponent(type) == null)
			{
				t.gameObject.AddComponent(type);
			}
		}
		return t.gameObject;
	}
}
