/*
 * Tracks nested text tag state as tags are met in text order. SetTagData takes a TagInfo built by
 * TagText: an opening tag pushes its parsed value onto the stack for its kind, and an end tag pops
 * that stack, so each stack's top is the innermost open value. CreateTextCompData reads the tops
 * of the size, color and italic stacks into a TextCompData. The wait, interval, spawn and
 * send-type stacks are only exposed through the properties. Clear empties every stack so the next
 * text starts with no open tags.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
namespace drama
{
	public class TagManager
	{
		public Stack<int>	Size
		{
			get
			{
				return _TagDataSize;
			}
		}

		public Stack<Color>	Color
		{
			get
			{
				return _TagDataColor;
			}
		}

		public Stack<bool>	Italic
		{
			get
			{
				return _TagDataItalic;
			}
		}

		public Stack<float>	Wait
		{
			get
			{
				return _TagDataWait;
			}
		}

		public Stack<float>	Interval
		{
			get
			{
				return _TagDataInterval;
			}
		}

		public Stack<bool>	Spawn
		{
			get
			{
				return _TagDataSpawn;
			}
		}
		
		public Stack<SpeakParam.eTextAnime>	SendType
		{
			get
			{
				return _TagDataSendType;
			}
		}
		
		private Stack<int> _TagDataSize = new Stack<int>();
		
		private Stack<Color> _TagDataColor = new Stack<Color>();
		
		private Stack<bool> _TagDataItalic = new Stack<bool>();
		
		private Stack<float> _TagDataWait = new Stack<float>();
		
		private Stack<float> _TagDataInterval = new Stack<float>();
		
		private Stack<bool> _TagDataSpawn = new Stack<bool>();

		private Stack<SpeakParam.eTextAnime> _TagDataSendType = new Stack<SpeakParam.eTextAnime>();
	
		/// <summary>
		/// 保持する値をクリアする.
		/// </summary>
		public void Clear()
		{
			_TagDataSize.Clear();
			_TagDataColor.Clear();
			_TagDataItalic.Clear();
			_TagDataWait.Clear();
			_TagDataInterval.Clear();
			_TagDataSpawn.Clear();
			_TagDataSendType.Clear();
		}
		
		/// <summary>
		/// タグで渡される値を保持する.
		/// </summary>
		/// <param name="tagInfo">タグ情報</param>
		public void SetTagData( TagText.TagInfo tagInfo )
		{
			// An end tag with no open tag of its kind makes Pop throw InvalidOperationException.
			// The five insert kinds share one send-type stack, so an end tag pops the innermost
			// animation whatever its kind. For example, "<fade><jump>x</fade>" pops JUMP and
			// leaves FADE on top. Kinds not listed, such as NONE, change nothing.
			switch( tagInfo.TagKind )
			{
			case TagKinds.Wait:
				if( tagInfo.isEndTag )	{_TagDataWait.Pop();}
				else					{_TagDataWait.Push(AnalyzeWaitTag(tagInfo.TagTexts));}
				break;
			case TagKinds.Interval:
				if( tagInfo.isEndTag )	{_TagDataInterval.Pop();}
				else					{_TagDataInterval.Push(AnalyzeIntervalTag(tagInfo.TagTexts));}
				break;
			case TagKinds.Spawn:
				if( tagInfo.isEndTag )	{_TagDataSpawn.Pop();}
				else					{_TagDataSpawn.Push(AnalyzeSpawnTag(tagInfo.TagTexts));}
				break;
			case TagKinds.Size:
				if( tagInfo.isEndTag )	{_TagDataSize.Pop();}
				else					{_TagDataSize.Push(AnalyzeSizeTag(tagInfo.TagTexts));}
				break;
			case TagKinds.Color:
				if( tagInfo.isEndTag )	{_TagDataColor.Pop();}
				else					{_TagDataColor.Push(AnalyzeColorTag(tagInfo.TagTexts));}
				break;
			case TagKinds.Italic:
				if( tagInfo.isEndTag )	{_TagDataItalic.Pop();}
				else					{_TagDataItalic.Push(AnalyzeItalicTag(tagInfo.TagTexts));}
				break;
			case TagKinds.FadeInsert:
				if( tagInfo.isEndTag )	{_TagDataSendType.Pop();}
				else					{_TagDataSendType.Push(SpeakParam.eTextAnime.FADE);}
				break;
			case TagKinds.BigSmallInsert:
				if( tagInfo.isEndTag )	{_TagDataSendType.Pop();}
				else					{_TagDataSendType.Push(SpeakParam.eTextAnime.SCALE);}
				break;
			case TagKinds.JumpInsert:
				if( tagInfo.isEndTag )	{_TagDataSendType.Pop();}
				else					{_TagDataSendType.Push(SpeakParam.eTextAnime.JUMP);}
				break;
			case TagKinds.CurtainInsert:
				if( tagInfo.isEndTag )	{_TagDataSendType.Pop();}
				else					{_TagDataSendType.Push(SpeakParam.eTextAnime.CURTAIN);}
				break;
			case TagKinds.ShakeInsert:
				if( tagInfo.isEndTag )	{_TagDataSendType.Pop();}
				else					{_TagDataSendType.Push(SpeakParam.eTextAnime.SHAKE);}
				break;
			default :	break;
			}
		}
		
		/// <summary>
		/// Wait情報を解析して返す.
		/// </summary>
		/// <param name="tag">タグ情報.</param>
		private float AnalyzeWaitTag(string tag)
		{
			float sec = 0.0f;
			// Cutting the fixed "<wait=" prefix and the closing '>' turns "<wait=1.5>" into "1.5".
			// The prefix is removed by length, so "<WAIT=1.5>" gives the same result.
			tag = tag.Substring("<wait=".Length);
			tag = tag.Substring(0, tag.Length-1);
			// This parses using the invariant culture. On failure it logs and returns 0.
			if( !float.TryParse(tag, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out sec ) )
			{
				Debug.LogError("!!!ERR WaitTag Unexpected Data ["+tag+"]");
			}
			return sec;
		}
		
		/// <summary>
		/// Interval情報を解析して返す.
		/// </summary>
		/// <param name="tag">タグ情報.</param>
		private float AnalyzeIntervalTag(string tag)
		{
			float sec = 0.0f;
			// The value starts after the '=', so "<speed=0.05>" and "<interval=0.05>" both give "0.05".
			tag = tag.Substring(tag.IndexOf('=')+1);
			// Drops the closing '>'.
			tag = tag.Substring(0, tag.Length-1);
			// This parses using the invariant culture. On a bad value this logs and returns 0 seconds.
			if( !float.TryParse(tag, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out sec ) )
			{
				Debug.LogError("!!!ERR WaitTag Unexpected Data ["+tag+"]");
			}
			return sec;
		}
		
		/// <summary>
		/// Spawn情報を解析して返す.
		/// </summary>
		/// <param name="tag">タグ情報.</param>
		private bool AnalyzeSpawnTag(string tag)
		{
			return true; // 今は、スポーンタグが指定されたらtrueを常に返す.
		}
		
		/// <summary>
		/// サイズ情報を解析して返す.
		/// </summary>
		/// <param name="tag">タグ情報.</param>
		private int AnalyzeSizeTag(string tag)
		{
			int size = 0;
			tag = tag.Substring("<size=".Length);
			tag = tag.Substring(0, tag.Length-1);
			// This parses with the current culture. "<size=24>" gives 24. A bad value logs an
			// error and returns 0.
			if( !int.TryParse(tag, out size ) )
			{
				Debug.LogError("!!!ERR WaitTag Unexpected Data ["+tag+"]");
			}
			return size;
		}

		/// <summary>
		/// カラー情報を解析して返す.
		/// </summary>
		/// <param name="tag">タグ情報.</param>
		private Color AnalyzeColorTag(string tag)
		{
			byte r = 0x00;
			byte g = 0x00;
			byte b = 0x00;
			byte a = 0xFF; // デフォルトは不透明度 MAX

			// After the "<color=#" prefix and the '>' are cut, "<color=#FF8000>" leaves "FF8000".
			// Each two-digit hex pair becomes one byte: r=255, g=128, b=0. Alpha stays 255.
			tag = tag.Substring("<color=#".Length);
			tag = tag.Substring(0, tag.Length-1);
			// A pair that fails to parse sets its byte to 0. Fewer than six digits make Substring
			// throw ArgumentOutOfRangeException.
			byte.TryParse(tag.Substring(0,2),System.Globalization.NumberStyles.AllowHexSpecifier, null,out r);
			byte.TryParse(tag.Substring(2,2),System.Globalization.NumberStyles.AllowHexSpecifier, null,out g);
			byte.TryParse(tag.Substring(4,2),System.Globalization.NumberStyles.AllowHexSpecifier, null,out b);
			// Alpha is read only for exactly eight digits, as in "FF800080", which gives a=128. A
			// bad alpha pair gives 0, which is fully transparent.
			if( tag.Length == 8 )
			{
				byte.TryParse(tag.Substring(6,2),System.Globalization.NumberStyles.AllowHexSpecifier, null,out a);
			}
			// The implicit conversion to Color scales each byte to 0..1 by dividing by 255.
			return new Color32(r,g,b,a);
		}

		/// <summary>
		/// 太字情報を解析して返す.
		/// </summary>
		/// <param name="tag">タグ情報.</param>
		private bool AnalyzeBoldTag(string tag)
		{
			return true; // 今は、太字タグが指定されたらtrueを常に返す.
		}

		/// <summary>
		/// 斜体情報を解析して返す.
		/// </summary>
		/// <param name="tag">タグ情報.</param>
		private bool AnalyzeItalicTag(string tag)
		{
			return true; // 今は、斜体タグが指定されたらtrueを常に返す.
		}
		
		/// <summary>
		/// 格納中のタグから構造体を作成して返す.
		/// </summary>
		public TextCompData	CreateTextCompData()
		{
			// When no tag is open, the fields keep the TextCompData defaults: size -1 and color
			// (0,0,0,0).
			TextCompData	comp = new TextCompData();
			if( 0 < Size.Count )
			{
				comp.size = _TagDataSize.Peek();
			}
			if( 0 < Color.Count )
			{
				comp.color = _TagDataColor.Peek();
			}
			if( 0 < Italic.Count )
			{
				// Any open italic tag sets Italic; the pushed value is not read.
				comp.style = FontStyle.Italic;
			}
			return comp;
		}
	}
}
