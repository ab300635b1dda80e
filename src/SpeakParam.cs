/*
 * Turns one drama script order into the display settings for a speech or stamp line, copying the
 * order's positional string parameters into typed fields that callers read through the getters.
 * The constructor picks message or stamp handling from the order's ID, and any other ID keeps
 * every field default. A message order may also carry a comma-separated key=value string that
 * overrides text colour, send animation, animation speed and send interval.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class SpeakParam
{
	public enum eTextAnime
	{
		FADE,
		SLIDE,
		SCALE,
		JUMP,
		CURTAIN,
		SHAKE,
	};

	public enum ePosition
	{
		LEFT,
		RIGHT,
	};

	public enum eTextAlign
	{
		LEFT,
		CENTER,
		RIGHT,
	};

	private ePosition Position_ = ePosition.LEFT;
	private eTextAlign TextAlign_ = eTextAlign.LEFT;
	/// <summary>
	/// Has no initializer, so it stays FADE, the enum's first member, unless an ANIME entry sets
	/// it.
	/// </summary>
	private eTextAnime TextSendAnime_;
	private string Name_ = "ナナシ";
	private string ThumnailID_ = "0001";
	private string BalloonID_ = "1";
	private string StampID_ = "1";
	private string SpeakText_ = "初期テキストです\n　\nあいうえお！";
	private Color TextColor_ = Color.black;
	/// <summary>
	/// Stays -1 unless an ANIMESPEED entry in the optional key=value string sets it.
	/// </summary>
	private float TextAnimeSpeed_ = -1f;
	private float TextSendInterval_ = 0.025f;

	//------------------------------//
	public SpeakParam(ref DramaScript.Order order)
	{
		// ID 100 reads a message layout and 200 a stamp layout; any other ID leaves every field at
		// its default.
		switch (order.ID)
		{
		case 100:
			MessageParam(ref order);
			break;
		case 200:
			StampParam(ref order);
			break;
		}
	}

	public string Name { get { return Name_; } }
	public string ThumnailID { get { return ThumnailID_; } }
	public ePosition Position { get { return Position_; } }
	public eTextAlign TextAlign { get { return TextAlign_; } }
	public string BalloonID { get { return BalloonID_; } }
	public string StampID { get { return StampID_; } }
	public string SpeakText { get { return SpeakText_; } }
	public Color TextColor { get { return TextColor_; } }
	public eTextAnime TextSendAnime { get { return TextSendAnime_; } }
	public float TextAnimeSpeed { get { return TextAnimeSpeed_; } }
	public float TextSendInterval { get { return TextSendInterval_; } }

	//----------------------------------//

	private void MessageParam(ref DramaScript.Order order)
	{
		Name_ = order.Parameter1;
		ThumnailID_ = order.Parameter2;

		// Set before the switch so an unmatched value still ends as LEFT after the warning;
		// matching is exact and case-sensitive, so "Left" is reported as unknown.
		Position_ = ePosition.LEFT;
		switch (order.Parameter3)
		{
			case "left"		: { Position_ = ePosition.LEFT; } break;
			case "right"	: { Position_ = ePosition.RIGHT; } break;
			default			: { Debug.LogWarning("!!!ERR Unknown Position [" + order.Parameter3 + "]"); } break;
		}

		TextAlign_ = eTextAlign.LEFT;
		switch (order.Parameter4)
		{
			case "left"		: { TextAlign_ = eTextAlign.LEFT; } break;
			case "center"	: { TextAlign_ = eTextAlign.CENTER; } break;
			case "right"	: { TextAlign_ = eTextAlign.RIGHT; } break;
			default			: { Debug.LogWarning("!!!ERR Unknown TextAlign [" + order.Parameter4 + "]"); } break;
		}

		BalloonID_ = order.Parameter5;
		SpeakText_ = order.Parameter6;

		// The optional key=value string is skipped when null or empty, and colour, animation,
		// speed and interval then keep their defaults.
		if (order.Parameter7 != null && order.Parameter7 != string.Empty)
		{
			MessageDefaultParam(order.Parameter7);
		}
	}

	private void MessageDefaultParam(string defaultParam)
	{
		TextInfo textInfo = CultureInfo.CurrentCulture.TextInfo;

		// Line breaks are removed before splitting, so "COLOR=#FF0000,\nANIME=jump" splits into
		// the two entries "COLOR=#FF0000" and "ANIME=jump".
		string str = defaultParam.Replace("\r", string.Empty).Replace("\n", string.Empty);
		string[] split = str.Split(',');

		for (int i = 0; i < split.Length; ++i)
		{
			string param_ = split[i].Trim();
			// Entries without '=' are ignored; otherwise the key is the text before the first '='
			// and the value is everything after it.
			int pos = param_.IndexOf('=');
			if (pos < 0)
			{
				continue;
			}

			string Name_ = param_.Substring(0, pos);
			string Command = param_.Substring(pos + 1);

			// Keys are upper-cased with the current culture, so "color" and "Color" both match;
			// unrecognised keys are ignored.
			switch (textInfo.ToUpper(Name_))
			{
			case "COLOR":
				{
					// The first character (such as '#') is dropped and three two-digit hex pairs
					// follow: "#FF8000" gives R=255, G=128, B=0. A pair that fails to parse leaves
					// that channel 0, and alpha is always 255.
					Command = Command.Substring(1);
					byte R = 0, G = 0, B = 0;
					byte.TryParse(Command.Substring(0, 2), System.Globalization.NumberStyles.HexNumber, null, out R);
					byte.TryParse(Command.Substring(2, 2), System.Globalization.NumberStyles.HexNumber, null, out G);
					byte.TryParse(Command.Substring(4, 2), System.Globalization.NumberStyles.HexNumber, null, out B);
					this.TextColor_ = new Color32(R, G, B, 255);
				}
				break;
			case "ANIME":
				{
					// "SCALEIN" selects SCALE; any value not listed, including "SLIDE", falls to
					// SLIDE.
					switch (textInfo.ToUpper(Command))
					{
					case "SCALEIN":	{ TextSendAnime_ = eTextAnime.SCALE; }			break;
					case "JUMP":	{ TextSendAnime_ = eTextAnime.JUMP; }			break;
					case "CURTAIN":	{ TextSendAnime_ = eTextAnime.CURTAIN; }		break;
					case "SHAKE":	{ TextSendAnime_ = eTextAnime.SHAKE; }			break;
					case "FADE":	{ TextSendAnime_ = eTextAnime.FADE; }			break;
					default:		{ TextSendAnime_ = eTextAnime.SLIDE; }			break;
					}
				}
				break;
			case "ANIMESPEED":
				{
					float time = .2f;
					// Parsed with the invariant culture, so "0.5" reads the same whatever the
					// device locale.
					float.TryParse(Command, NumberStyles.Float, CultureInfo.InvariantCulture, out time);
					this.TextAnimeSpeed_ = time;
				}
				break;
			case "INTERVAL":
				{
					float time = .2f;
					float.TryParse(Command, NumberStyles.Float, CultureInfo.InvariantCulture, out time);
					this.TextSendInterval_ = time;
				}
				break;
			}
		}
	}

	/// <summary>
	/// Stamp orders reuse the first three parameters like messages, Parameter4 holds the stamp ID,
	/// and text, balloon, colour and timing keep their defaults.
	/// </summary>
	private void StampParam(ref DramaScript.Order order)
	{
		Name_ = order.Parameter1;
		ThumnailID_ = order.Parameter2;

		Position_ = ePosition.LEFT;

		switch (order.Parameter3)
		{
			case "left"		: { Position_ = ePosition.LEFT; } break;
			case "right"	: { Position_ = ePosition.RIGHT; } break;
			default			: { Debug.LogWarning("!!!ERR Unknown Position [" + order.Parameter3 + "]"); } break;
		}
		StampID_ = order.Parameter4;
	}
}
