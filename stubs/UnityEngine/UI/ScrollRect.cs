// Stand-in for the Unity engine's UI (UnityEngine.UI.ScrollRect): holds its content, settings,
// velocity and scroll position, and raises onValueChanged when the position changes or, as Unity's
// does, when a script has moved the content. Nothing is dragged, so nothing moves by itself.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class ScrollRect : UIBehaviour
	{
		public enum MovementType
		{
			Unrestricted,
			Elastic,
			Clamped
		}

		[Serializable]
		public class ScrollRectEvent : UnityEvent<Vector2>
		{
		}

		[SerializeField] RectTransform m_Content;
		[SerializeField] bool m_Horizontal = true;
		[SerializeField] bool m_Vertical = true;
		[SerializeField] MovementType m_MovementType = MovementType.Elastic;
		[SerializeField] ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
		[SerializeField] Vector2 m_NormalizedPosition = new Vector2(0f, 1f);
		Vector2 m_Velocity;
		Vector2 m_PrevPosition;

		public RectTransform content
		{
			get { return m_Content; }
			set { m_Content = value; }
		}

		public bool horizontal
		{
			get { return m_Horizontal; }
			set { m_Horizontal = value; }
		}

		public bool vertical
		{
			get { return m_Vertical; }
			set { m_Vertical = value; }
		}

		public MovementType movementType
		{
			get { return m_MovementType; }
			set { m_MovementType = value; }
		}

		public ScrollRectEvent onValueChanged
		{
			get { return m_OnValueChanged; }
			set { m_OnValueChanged = value; }
		}

		public Vector2 velocity
		{
			get { return m_Velocity; }
			set { m_Velocity = value; }
		}

		/// <summary>0 is the left / bottom end, 1 the right / top end; a change raises onValueChanged.</summary>
		public Vector2 normalizedPosition
		{
			get { return m_NormalizedPosition; }
			set
			{
				if (m_NormalizedPosition == value)
				{
					return;
				}
				m_NormalizedPosition = value;
				m_OnValueChanged.Invoke(value);
			}
		}

		public float verticalNormalizedPosition
		{
			get { return m_NormalizedPosition.y; }
			set { normalizedPosition = new Vector2(m_NormalizedPosition.x, value); }
		}

		void LateUpdate()
		{
			if (m_Content == null || m_Content.anchoredPosition == m_PrevPosition)
			{
				return;
			}
			m_PrevPosition = m_Content.anchoredPosition;
			m_OnValueChanged.Invoke(m_NormalizedPosition);
		}

		public void StopMovement()
		{
			m_Velocity = Vector2.zero;
		}

		internal override void MadeWithParts()
		{
			// A scroll view made in a scene comes with its Viewport and Content.
			var viewport = new GameObject("Viewport", gameObject.isAsset);
			viewport.transform.SetParent(transform, false);
			var content = new GameObject("Content", gameObject.isAsset);
			content.transform.SetParent(viewport.transform, false);
			m_Content = (RectTransform)content.transform;
		}
	}
}
