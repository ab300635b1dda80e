namespace NORVIRIX
{
	/// <summary>
	/// 補完の種類（Fade.EaseFunc が曲線にする）
	/// </summary>
	public enum Easing
	{
		Linear,
		QuadOut,
		QuadIn,
		QuadInOut,
		SinOut,
		SinIn,
		SinInOut,
	}
}
