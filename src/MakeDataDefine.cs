using UnityEngine;

public class MakeDataDefine : MonoBehaviour
{
	/// <summary>カプセルコライダーの向きです。</summary>
	public enum CapsuleColliderDirection
	{
		/// <summary>X方向に球（カプセルの向きと同じ方向に向けたとき</summary>
		xAxis = 0,

		/// <summary>Y方向に球（カプセルの向きと同じ方向に向けたとき</summary>
		yAxis = 1,

		/// <summary>Z方向に球（カプセルの向きと同じ方向に向けたとき</summary>
		zAxis = 2,
	}

	/// <summary>
	/// コライダーのタイプです。
	/// </summary>
	public enum SetColliderType
	{
		/// <summary>球</summary>
		Sphere = 0,
		/// <summary>横カプセル</summary>
		X_Capsule,
		/// <summary>縦カプセル</summary>
		Y_Capsule,
		/// <summary>奥カプセル</summary>
		Z_Capsule,
	};

	/// <summary>
	/// コライダーのタイプです。
	/// </summary>
	public enum SetTouchColliderType
	{
		/// <summary>球</summary>
		Sphere = 0,
		/// <summary>横カプセル</summary>
		X_Capsule,
		/// <summary>縦カプセル</summary>
		Y_Capsule,
		/// <summary>奥カプセル</summary>
		Z_Capsule,
	};
}
