/*
 * Serializable drama script data: a title, a map scene name and an array of orders, each holding
 * an ID, a condition ID, wait settings and eight string parameters; a ScriptableObject holds one
 * script.
 */
using System;
using UnityEngine;
[Serializable]
public class DramaScript
{
	public string ScriptTitle;
	public string MapSceneName;
	public Order[] ScriptOrders;
	
	[Serializable]
	public struct Order
	{
		public int ID;
		public int ConditionID;
		public bool ExecuteWaitFlag;
		public float ExecuteWaitTime;
		public string Parameter1;
		public string Parameter2;
		public string Parameter3;
		public string Parameter4;
		public string Parameter5;
		public string Parameter6;
		public string Parameter7;
		public string Parameter8;
	}
}
public class DramaScriptContainer : ScriptableObject
{
	[SerializeField]
	public DramaScript Script;
}
