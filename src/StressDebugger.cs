/*
 * Singleton debug panel for stress tests. It pauses or resumes enemy AI, toggles named scene
 * objects on and off by id, and attaches a debug plane to the targeted enemy. StartStressDebugger
 * loads and instantiates the prefab on first use. It then swaps the debug console's main buttons
 * for the sub buttons, and ReturnWindow swaps them back. Objects are remembered in SetObjectList
 * the first time they are found. GameObject.Find only returns active objects, so a hidden object
 * can only be shown again through the list.
 */
using UnityEngine;
using NORVIRIX;
using System.Collections.Generic;

public class StressDebugger : SingletonMonoBehaviourFast<StressDebugger>
{

	public StressDebugger stressDebugger;

	[System.Serializable]
	public class SetObject
	{
		public string Name{get;set;}
		public GameObject Obj{get;set;}
	}
	public List<SetObject> SetObjectList;

	public static void StartStressDebugger ()
	{
		if (Instance != null) {
			Instance.StartSubDebugger ();
		} else {
			string path = "Debugger/StressDebugger";
			var debuggerPrefab = Resources.Load<GameObject> (path);
			if(debuggerPrefab == null)
			{
				Debug.LogError ("取得できず :");
			}
			FFO.Instantiate<GameObject> (debuggerPrefab);
			Instance.StartSubDebugger ();
		}

	}

	public void StartSubDebugger ()
	{
		UGUIDebugConsole.ButtonsObj.SetActive (false);
		UGUIDebugConsole.SubButtonsObj.SetActive (true);
	}

	public void ReturnWindow ()
	{
		UGUIDebugConsole.ButtonsObj.SetActive (true);
		UGUIDebugConsole.SubButtonsObj.SetActive (false);
	}

	public void StopAllAI ()
	{
		if (ActorManager.EnemyAIPause) {
			ActorManager.EnemyAIPause = false;
		} else {
			ActorManager.EnemyAIPause = true;
		}
	}

	/// <summary>
	/// Each id from 1 to 8 names one object to toggle. Any other id does nothing.
	/// </summary>
	public void StressTest (int _id)
	{
		switch (_id) {
		case 1:
			ObjectOnOff ("MiniMap");
			break;
		case 2:
			ObjectOnOff ("Free");
			break;
		case 3:
			ObjectOnOff ("CoopCompanyEffect");
			break;
		case 4:
			ObjectOnOff ("combo_count");
			break;
		case 5:
			ObjectOnOff ("LeftUp");
			break;
		case 6:
			ObjectOnOff ("CenterCenter");
			break;
		case 7:
			ObjectOnOff ("CenterDown");
			break;
		case 8:
			ObjectOnOff ("RadioChat");
			break;
		default:
			break;
		}
	}

	void Start ()
	{
		// The list is only created here, so ObjectOnOff, CheckObj and GetObj need Start to have
		// run first.
		SetObjectList = new List<SetObject> ();
	}

	public void ObjectOnOff (string _name)
	{
		if (CheckObj (_name)) {
			var resultObj = GetObj (_name);
			if (resultObj.activeSelf) {
				resultObj.SetActive (false);
			} else {
				resultObj.SetActive(true);
			}
		} else {

			// This path runs only on the first toggle of a name. The object is found and stored,
			// then flipped, so it can be turned back on later even while inactive.
			var obj = GameObject.Find (_name);
			if (obj != null) {
				var so = new SetObject ();
				so.Name = _name;
				so.Obj = obj;
				SetObjectList.Add (so);
				if (obj.activeSelf) {
					obj.SetActive (false);
				} else {
					obj.SetActive (true);
				}
			} else {
				Debug.LogError ("この名前のオブジェクトはありません :" + _name);
			}
		}
	}

	public bool CheckObj (string _name)
	{
		foreach (var item in SetObjectList) {
			if (item.Name == _name) {
			return true;
			}
		}
		return false;
	}

	public GameObject GetObj (string _name)
	{
		foreach (var item in SetObjectList) {
			if (item.Name == _name) {
				return item.Obj;
			}
		}
		return null;
	}

	public bool DebugCircle{ get; set; }

	GameObject plane;

	/// <summary>
	/// Each call flips the state. With a target enemy, the first call creates the plane, parents it
	/// to the enemy at zero offset with no rotation, and sets DebugCircle to true. The next call
	/// destroys the plane and sets it to false. If there is no target, the plane is destroyed at
	/// once and DebugCircle stays false.
	/// </summary>
	public void ONDebugCircle ()
	{
		if (!DebugCircle) {

			if (plane == null) {
				string path = "Debugger/Debug_Plane";
				plane = FFO.Instantiate<GameObject> (Resources.Load<GameObject> (path));
			} else {
				plane.SetActive (true);
			}
			var enemy = InGameHUD.TargetObj.GetTargetEnemy ();
			if (enemy == null) {
				GameObject.Destroy(plane);
				DebugCircle = false;
				return;
			}
			plane.transform.parent = enemy.Trans;
			plane.transform.localPosition = new Vector3(0, 0, 0);
			plane.transform.localRotation = Quaternion.identity;
			DebugCircle = true;
		} else {
			if (plane != null)
				GameObject.Destroy (plane);
			DebugCircle = false;
		}
	}
}
