/// <summary>
/// 位置のトゥイーン（UnityEngine.UI.TweenPos と同じもの）
/// </summary>
public class TweenPos : UnityEngine.UI.TweenPos
{
}
