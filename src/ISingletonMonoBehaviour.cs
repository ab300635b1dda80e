/// <summary>
/// Exposes whether a MonoBehaviour instance is the singleton object.
/// </summary>
internal interface ISingletonMonoBehaviour
{
	bool isSingletonObject { get; }
}
