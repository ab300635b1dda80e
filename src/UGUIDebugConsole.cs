/*
 * Publishes the two button roots set in the Inspector through static properties in Awake, so other
 * code can reach them without a reference. The console that awakes last wins.
 */
using UnityEngine;

/// <summary>
/// デバッグコンソール：デバッグ機能のボタン一覧（ButtonsObj）と、サブデバッガーを出している間のボタン（SubButtonsObj）
/// </summary>
public class UGUIDebugConsole : MonoBehaviour
{
	[SerializeField]
	private GameObject _ButtonsObj;

	[SerializeField]
	private GameObject _SubButtonsObj;

	/// <summary>
	/// デバッグ機能のボタン一覧
	/// </summary>
	public static GameObject ButtonsObj { get; private set; }

	/// <summary>
	/// サブデバッガー（StressDebugger など）のボタン
	/// </summary>
	public static GameObject SubButtonsObj { get; private set; }

	private void Awake()
	{
		ButtonsObj = _ButtonsObj;
		SubButtonsObj = _SubButtonsObj;
	}
}
