// Stand-in for the Unity engine's UI (UnityEngine.UI.Selectable, InputField): state and events only.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Selectable : UIBehaviour
	{
		[SerializeField] bool m_Interactable = true;
		[SerializeField] Graphic m_TargetGraphic;
		[SerializeField] SpriteState m_SpriteState;

		public bool interactable
		{
			get { return m_Interactable; }
			set { m_Interactable = value; }
		}

		public Graphic targetGraphic
		{
			get { return m_TargetGraphic; }
			set { m_TargetGraphic = value; }
		}

		public Image image
		{
			get { return m_TargetGraphic as Image; }
			set { m_TargetGraphic = value; }
		}

		internal override void MadeWithParts()
		{
			// As the editor sets it when the component is added: the graphic on the same object.
			m_TargetGraphic = GetComponent<Graphic>();
		}

		public SpriteState spriteState
		{
			get { return m_SpriteState; }
			set { m_SpriteState = value; }
		}

		/// <summary>Interactable, and no CanvasGroup above it turns interaction off.</summary>
		public virtual bool IsInteractable()
		{
			// Unlike Unity, whose IsInteractable answers only from this flag and the CanvasGroups
			// above, this stub also answers false while the object is inactive or the component is
			// disabled.
			if (!m_Interactable || !isActiveAndEnabled)
			{
				return false;
			}
			for (Transform t = transform; t != null; t = t.parent)
			{
				foreach (CanvasGroup g in t.GetComponents<CanvasGroup>())
				{
					if (g.enabled && !g.interactable)
					{
						return false;
					}
				}
			}
			return true;
		}
	}

	[Serializable]
	public struct SpriteState
	{
		[SerializeField] Sprite m_HighlightedSprite;
		[SerializeField] Sprite m_PressedSprite;
		[SerializeField] Sprite m_DisabledSprite;

		public Sprite highlightedSprite
		{
			get { return m_HighlightedSprite; }
			set { m_HighlightedSprite = value; }
		}

		public Sprite pressedSprite
		{
			get { return m_PressedSprite; }
			set { m_PressedSprite = value; }
		}

		public Sprite disabledSprite
		{
			get { return m_DisabledSprite; }
			set { m_DisabledSprite = value; }
		}
	}

	public class InputField : Selectable
	{
		[Serializable]
		public class OnChangeEvent : UnityEvent<string>
		{
		}

		[Serializable]
		public class SubmitEvent : UnityEvent<string>
		{
		}

		[SerializeField] string m_Text = "";
		[SerializeField] int m_CharacterLimit;
		[SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();
		[SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();
		bool focused;

		/// <summary>Cut to characterLimit when it is above 0; a change raises onValueChanged.</summary>
		public string text
		{
			get { return m_Text; }
			set
			{
				string s = value ?? "";
				if (m_CharacterLimit > 0 && s.Length > m_CharacterLimit)
				{
					s = s.Substring(0, m_CharacterLimit);
				}
				if (s == m_Text)
				{
					return;
				}
				m_Text = s;
				m_OnValueChanged.Invoke(m_Text);
			}
		}

		public int characterLimit
		{
			get { return m_CharacterLimit; }
			set
			{
				m_CharacterLimit = Math.Max(0, value);
				text = m_Text;
			}
		}

		public OnChangeEvent onValueChanged
		{
			get { return m_OnValueChanged; }
			set { m_OnValueChanged = value; }
		}

		public SubmitEvent onEndEdit
		{
			get { return m_OnEndEdit; }
			set { m_OnEndEdit = value; }
		}

		/// <summary>Starts editing: the field takes the typing until DeactivateInputField.</summary>
		public void ActivateInputField()
		{
			// Focus is taken at once here, while Unity takes it at its next update.
			if (IsActive() && IsInteractable())
			{
				focused = true;
			}
		}

		/// <summary>Ends editing and raises onEndEdit with the text.</summary>
		public void DeactivateInputField()
		{
			if (!focused)
			{
				return;
			}
			focused = false;
			m_OnEndEdit.Invoke(m_Text);
		}
	}
}
