// Stand-in for the Unity engine (UnityEngine): members of the art shells and small engine types that
// the UI stand-in needs, pending their merge with the engine part.
namespace UnityEngine
{
	public partial class Font
	{
		public Material material { get; set; }
	}

	public partial class Sprite
	{
		public Rect rect { get; set; }
	}

	[System.Serializable]
	public class RectOffset
	{
		[SerializeField] int m_Top;

		public int top
		{
			get { return m_Top; }
			set { m_Top = value; }
		}
	}
}
