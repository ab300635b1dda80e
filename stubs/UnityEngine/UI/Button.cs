// Stand-in for the Unity engine's UI (UnityEngine.UI.Button, Toggle, ToggleGroup, Slider): they hold
// their state and raise their events. Nothing touches a screen: a click is a call of OnPointerClick.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Button : Selectable, IPointerClickHandler
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent
		{
		}

		[SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick
		{
			get { return m_OnClick; }
			set { m_OnClick = value; }
		}

		internal override void MadeWithParts()
		{
			// A button made in a scene comes with its Image.
			targetGraphic = GetComponent<Graphic>() ?? gameObject.AddComponent<Image>();
		}

		/// <summary>A left click on an active, interactable button raises onClick.</summary>
		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable())
			{
				return;
			}
			m_OnClick.Invoke();
		}
	}

	public class Toggle : Selectable, IPointerClickHandler
	{
		[Serializable]
		public class ToggleEvent : UnityEvent<bool>
		{
		}

		[SerializeField] ToggleGroup m_Group;
		[SerializeField] bool m_IsOn;
		public ToggleEvent onValueChanged = new ToggleEvent();

		public ToggleGroup group
		{
			get { return m_Group; }
			set { SetToggleGroup(value); }
		}

		/// <summary>A change raises onValueChanged; turning on turns the others of its group off.</summary>
		public bool isOn
		{
			get { return m_IsOn; }
			set
			{
				if (m_IsOn == value)
				{
					return;
				}
				m_IsOn = value;
				if (m_Group != null && m_Group.isActiveAndEnabled && IsActive())
				{
					// A group that may not be all off keeps this one on.
					if (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff))
					{
						m_IsOn = true;
						m_Group.NotifyToggleOn(this);
					}
				}
				onValueChanged.Invoke(m_IsOn);
			}
		}

		protected override void OnEnable()
		{
			SetToggleGroup(m_Group);
		}

		protected override void OnDisable()
		{
			if (m_Group != null)
			{
				m_Group.toggles.Remove(this);
			}
		}

		void SetToggleGroup(ToggleGroup newGroup)
		{
			if (m_Group != null)
			{
				m_Group.toggles.Remove(this);
			}
			m_Group = newGroup;
			if (newGroup != null && IsActive())
			{
				newGroup.toggles.Add(this);
				if (m_IsOn)
				{
					newGroup.NotifyToggleOn(this);
				}
			}
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable())
			{
				return;
			}
			isOn = !isOn;
		}
	}

	public class ToggleGroup : UIBehaviour
	{
		[SerializeField] bool m_AllowSwitchOff;
		internal readonly List<Toggle> toggles = new List<Toggle>();

		public bool allowSwitchOff
		{
			get { return m_AllowSwitchOff; }
			set { m_AllowSwitchOff = value; }
		}

		public void NotifyToggleOn(Toggle toggle)
		{
			foreach (Toggle t in toggles.ToArray())
			{
				if (t != toggle)
				{
					t.isOn = false;
				}
			}
		}

		public bool AnyTogglesOn()
		{
			return toggles.Exists(t => t.isOn);
		}
	}

	public class Slider : Selectable
	{
		[Serializable]
		public class SliderEvent : UnityEvent<float>
		{
		}

		[SerializeField] float m_MinValue;
		[SerializeField] float m_MaxValue = 1f;
		[SerializeField] float m_Value;
		[SerializeField] SliderEvent m_OnValueChanged = new SliderEvent();

		public float minValue
		{
			get { return m_MinValue; }
			set
			{
				m_MinValue = value;
				this.value = m_Value;
			}
		}

		public float maxValue
		{
			get { return m_MaxValue; }
			set
			{
				m_MaxValue = value;
				this.value = m_Value;
			}
		}

		/// <summary>Kept within minValue and maxValue ; a change raises onValueChanged.</summary>
		public virtual float value
		{
			get { return m_Value; }
			set
			{
				float v = Mathf.Clamp(value, m_MinValue, m_MaxValue);
				if (m_Value == v)
				{
					return;
				}
				m_Value = v;
				m_OnValueChanged.Invoke(v);
			}
		}

		public SliderEvent onValueChanged
		{
			get { return m_OnValueChanged; }
			set { m_OnValueChanged = value; }
		}

		internal override void MadeWithParts()
		{
			// A slider made in a scene comes with its Background image.
			base.MadeWithParts();
			var background = new GameObject("Background", gameObject.isAsset);
			background.transform.SetParent(transform, false);
			background.AddComponent<Image>();
		}
	}
}
