/*
 * Asset data that holds four string lists, filled in the Unity editor.
 */
using System.Collections.Generic;
using UnityEngine;

public class TipsDefines : ScriptableObject
{
	public List<string> TutorialImagesA;
	public List<string> TutorialImagesB;
	public List<string> TutorialImagesC;
	public List<string> RandomShowImages;
}
