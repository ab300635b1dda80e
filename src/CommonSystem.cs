using UnityEngine;

/// <summary>
/// ゲーム初期化等の共通システム
/// </summary>
public class CommonSystem : MonoBehaviour
{
	/// <summary>
	/// 実体のプロパティ
	/// </summary>
	public static bool SystemIsLoaded
	{
		get; private set;
	}

	/// <summary>
	/// 絶対に削除できない
	/// </summary>
	private void Start()
	{
		// Keeps this object across scene loads. SystemIsLoaded is never reset here once Start has
		// run.
		DontDestroyOnLoad( gameObject );
		SystemIsLoaded = true;
	}
}
