// Stand-in for the Unity engine's UI (UnityEngine.UI): the widgets hold their state and raise their
// events; nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Graphic : UIBehaviour
	{
		[SerializeField] Color m_Color = Color.white;

		public virtual Color color
		{
			get { return m_Color; }
			set { m_Color = value; }
		}

		public bool raycastTarget { get; set; } = true;

		public virtual Material material { get; set; }

		public RectTransform rectTransform
		{
			get { return (RectTransform)transform; }
		}

		public void SetAllDirty()
		{
		}

		public virtual void SetVerticesDirty()
		{
		}

		public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
		{
			Color c = color;
			c.a = alpha;
			color = c;
		}

		public void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
		{
			color = targetColor;
		}
	}

	public class MaskableGraphic : Graphic
	{
		public bool maskable { get; set; } = true;
	}

	public class Text : MaskableGraphic
	{
		[SerializeField] string m_Text = "";

		public virtual string text
		{
			get { return m_Text; }
			set
			{
				if (m_Text != value)
				{
					m_Text = value ?? "";
				}
			}
		}

		[SerializeField] Font m_Font = defaultFont;
		[SerializeField] int m_FontSize = 14;
		[SerializeField] FontStyle m_FontStyle = FontStyle.Normal;
		[SerializeField] TextAnchor m_Alignment = TextAnchor.UpperLeft;
		[SerializeField] bool m_RichText = true;

		// Unity's built-in font, which a new Text starts with.
		static readonly Font defaultFont = new Font { name = "Arial" };

		public Font font
		{
			get { return m_Font; }
			set { m_Font = value; }
		}

		public int fontSize
		{
			get { return m_FontSize; }
			set { m_FontSize = value; }
		}

		public FontStyle fontStyle
		{
			get { return m_FontStyle; }
			set { m_FontStyle = value; }
		}

		public TextAnchor alignment
		{
			get { return m_Alignment; }
			set { m_Alignment = value; }
		}

		public bool supportRichText
		{
			get { return m_RichText; }
			set { m_RichText = value; }
		}

		// Nothing is laid out: a plain measure of the text, a full-width character a fontSize square,
		// a narrow one half as wide, a line 1.125 fontSize high.
		public float preferredWidth
		{
			get
			{
				float widest = 0f;
				foreach (string line in PlainText().Split('\n'))
				{
					float w = 0f;
					foreach (char ch in line)
					{
						w += ch < 0x100 ? m_FontSize * 0.5f : m_FontSize;
					}
					widest = Mathf.Max(widest, w);
				}
				return widest;
			}
		}

		public float preferredHeight
		{
			get { return PlainText().Split('\n').Length * m_FontSize * 1.125f; }
		}

		string PlainText()
		{
			return m_RichText ? System.Text.RegularExpressions.Regex.Replace(m_Text, "</?(b|i|size|color)(=[^>]*)?>", "") : m_Text;
		}
	}
}
