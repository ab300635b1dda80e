/// <summary>
/// 大きさのトゥイーン（UnityEngine.UI.TweenScale と同じもの）
/// </summary>
public class TweenScale : UnityEngine.UI.TweenScale
{
}
