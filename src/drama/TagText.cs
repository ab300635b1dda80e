/*
 * Splits a tagged string once, in the constructor. Characters outside "<...>" are appended to
 * PlainText. Each complete tag becomes a TagInfo holding its span in the full text, the plain-text
 * index where it takes effect, its raw text and a kind taken from its name. TagManager then
 * consumes these TagInfos in order through SetTagData.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
namespace drama
{
	/// <summary>
	/// 文字列にタグ情報を付加したクラス
	/// </summary>
	public class TagText
	{
		/// <summary>
		/// タグ付きの文字列.
		/// </summary>
		public string			FullText;
		/// <summary>
		/// タグを取り除いた文字列.
		/// </summary>
		public string			PlainText;
		/// <summary>
		/// タグの情報一覧.
		/// </summary>
		public List<TagInfo>	TagInfos;
		
		/// <summary>
		/// 置き換えテーブル.
		/// </summary>
		private static Dictionary<string, int>	replaceTable;
		
		/// <summary>
		/// タグ付き文字列から情報に分解するコンストラクタ.
		/// </summary>
		/// <param name="_fullText">タグを含む文字列.</param>
		public TagText( string _fullText )
		{
			FullText  = _fullText;
			PlainText = string.Empty;
			TagInfos  = new List<TagInfo>();
			
			// 平文中のタグの位置を取得する.
			bool isTagNow   = false;  // 現在文字列はタグの要素下か.
			// A '<' met inside a tag does not restart it. A tag with no closing '>' is dropped,
			// and its characters appear in neither PlainText nor TagInfos.
			int tagStartPos = 0;      // タグが始まる位置
			// フルテキストを１文字ずつ解析
			for( int i=0; i<_fullText.Length; i++ )
			{
				// タグの中ではない
				if( !isTagNow )
				{
					// 文字としてタグの開始文字を検出.
					if( _fullText[i]=='<' )
					{
						// タグ
						isTagNow    = true;
						tagStartPos = i;
					} else {
						// 文字
						PlainText += _fullText[i];
					}
				} else
				{
					// 文字としてタグの終了文字を検出.
					if( _fullText[i]=='>' )
					{
						// タグ要素から抜ける
						isTagNow = false;
						
						// タグ情報を作成
						TagInfo info     = new TagInfo();
						info.StartPosition        = tagStartPos;
						// This is the number of plain characters before the tag, which is the
						// index of the next visible character. In "ab<i>c</i>", "<i>" gets 2 and
						// "</i>" gets 3.
						info.StartPositionInPlain = PlainText.Length;
						info.EndPosition          = i;
						// Length is EndPosition minus StartPosition, so adding 1 keeps the '>'.
						// "<i>" at 2..4 has Length 2 and yields three characters.
						info.TagTexts             = _fullText.Substring(tagStartPos,info.Length+1);
						SelectTagKinds(info);
						TagInfos.Add(info);
					}
				}
			}
		}
		
		/// <summary>
		/// タグの種類を決める.
		/// </summary>
		/// <param name="info">タグ情報</param>
		private void SelectTagKinds( TagInfo info )
		{
			// The tag counts as an end tag if "</" appears anywhere in its text. The name starts
			// after "<" or "</".
			info.isEndTag = ( 0 <= info.TagTexts.IndexOf("</") );
			string tagName = info.TagTexts.Substring( info.isEndTag?2:1 );
			// The name ends before the first '=' or before the final '>'. For example,
			// "<color=#FF0000>" gives "color", and "</i>" gives "i".
			if( 0 <= tagName.IndexOf('=') )
			{
				tagName = tagName.Substring( 0, tagName.IndexOf('=') );
			} else
			{
				tagName = tagName.Substring( 0, tagName.Length-1  );
			}
			// Uppercasing with the current culture's TextInfo makes the name match
			// case-insensitively.
			TextInfo ti = CultureInfo.CurrentCulture.TextInfo;
			switch( ti.ToUpper(tagName) )
			{
			case "SCALEIN":		info.TagKind = TagKinds.BigSmallInsert;	break;
			case "FADE":		info.TagKind = TagKinds.FadeInsert;		break;
			case "JUMP":		info.TagKind = TagKinds.JumpInsert;		break;
			case "CURTAIN":		info.TagKind = TagKinds.CurtainInsert;	break;
			case "SHAKE":		info.TagKind = TagKinds.ShakeInsert;	break;
			case "WAIT":		info.TagKind = TagKinds.Wait;			break;
			case "COLOR":		info.TagKind = TagKinds.Color;			break;
			case "SPAWN":		info.TagKind = TagKinds.Spawn;			break;
			// SPEED and INTERVAL share one kind.
			case "SPEED":
			case "INTERVAL":	info.TagKind = TagKinds.Interval;		break;
			case "SIZE":		info.TagKind = TagKinds.Size;			break;
			// "B" leaves TagKind at the enum's default value, because the TagInfo is freshly
			// created.
			case "B":			break;
			case "I":			info.TagKind = TagKinds.Italic;			break;
			// Unknown names become NONE, which SetTagData ignores.
			default:			info.TagKind = TagKinds.NONE;			break;
			}
		}

		/// <summary>
		/// タグ情報を表す内部クラス.
		/// </summary>
		public class TagInfo
		{
			/// <summary>
			///   平文中の開始位置.
			/// </summary>
			public int		StartPositionInPlain;
			/// <summary>
			///   フル文字列中の開始位置.
			/// </summary>
			public int		StartPosition;
			/// <summary>
			///   フル文字列中の終了位置（終了文字の位置）.
			/// </summary>
			public int		EndPosition;	
			/// <summary>
			///   タグの種類.
			/// </summary>
			public TagKinds	TagKind;
			/// <summary>
			///   タグ情報.
			/// </summary>
			public string	TagTexts;
			/// <summary>
			///	  終了タグ文字列か.
			/// </summary>
			public bool		isEndTag;

			/// <summary>
			///   タグの長さ.
			/// </summary>
			public int Length
			{
				get
				{
					// This is the distance from '<' to '>', one less than the tag's character
					// count.
					return EndPosition - StartPosition;
				}
			}
			
			/// <summary>
			///   タグが変化タグか.
			/// </summary>
			public bool IsRichTag
			{
				get
				{
					// This is true only when the kind is not NONE and its numeric value is at most
					// 4. The result therefore depends on the declared order of TagKinds.
					return !( TagKind == TagKinds.NONE || 4 < (int)TagKind );
				}
			}
		}
	}
}
