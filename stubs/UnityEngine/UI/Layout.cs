// Stand-in for the Unity engine's UI layout (UnityEngine.UI.CanvasScaler, LayoutElement,
// VerticalLayoutGroup, RectOffset): they hold their settings; nothing is laid out.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class CanvasScaler : UIBehaviour
	{
		[SerializeField] Vector2 m_ReferenceResolution = new Vector2(800f, 600f);

		public Vector2 referenceResolution
		{
			get { return m_ReferenceResolution; }
			set { m_ReferenceResolution = value; }
		}
	}

	public class LayoutElement : UIBehaviour
	{
		[SerializeField] float m_MinHeight = -1f;

		public virtual float minHeight
		{
			get { return m_MinHeight; }
			set { m_MinHeight = value; }
		}
	}

	public class VerticalLayoutGroup : UIBehaviour
	{
		[SerializeField] RectOffset m_Padding = new RectOffset();

		public RectOffset padding
		{
			get { return m_Padding; }
			set { m_Padding = value; }
		}
	}
}

namespace UnityEngine
{
	/// <summary>
	/// Only top is held here; Unity's RectOffset also has left, right, bottom, horizontal and
	/// vertical.
	/// </summary>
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
