/*
 * Builds drama asset names and loads the assets from Resources. Scripts come from a
 * DramaScriptContainer asset under Drama/, and sprites come from Drama/Image/ through a
 * per-instance cache keyed by name.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ドラマで使うファイルの読み込み.
/// スクリプトは Resources の Drama/（DramaScriptContainer）、画像は Drama/Image/ から読む.
/// </summary>
public class DramaFileManager
{
	// フォルダ
	private const string SCRIPT_FOLDER = "Drama/";
	private const string IMAGE_FOLDER = "Drama/Image/";

	// 読んだ画像
	private Dictionary<string, Sprite> spriteTable = new Dictionary<string, Sprite>();

	//-------------------------------------------------------------
	// 背景のファイル名（番号 3 なら bg_003）
	//-------------------------------------------------------------
	public static string BgStr( int no )
	{
		// D3 pads to at least three digits: 3 gives bg_003, and 1234 gives bg_1234.
		return string.Format( "bg_{0:D3}", no );
	}

	//-------------------------------------------------------------
	// ぼかした背景のファイル名
	//-------------------------------------------------------------
	public static string BgBlurStr( int no )
	{
		return BgStr( no ) + "_blur";
	}

	//-------------------------------------------------------------
	// 顔画像のファイル名（番号 1 なら face_0001）
	//-------------------------------------------------------------
	public static string FaceStr( int no )
	{
		// Four-digit padding, so 12 gives face_0012.
		return string.Format( "face_{0:D4}", no );
	}

	//-------------------------------------------------------------
	// スクリプトを読む　無ければ null
	//-------------------------------------------------------------
	public DramaScript LoadScript( string id )
	{
		DramaScriptContainer container = Resources.Load<DramaScriptContainer>( SCRIPT_FOLDER + id );
		if ( container == null ) {
			return null;
		}
		return container.Script;
	}

	//-------------------------------------------------------------
	// 画像を読む　一度読んだものは取っておく
	//-------------------------------------------------------------
	public Sprite GetSprite( string name )
	{
		Sprite sprite = null;
		// A cached entry that is null, or an asset that is destroyed or was never found, triggers
		// another Resources.Load, so a missing image is tried again on every call.
		if ( !spriteTable.TryGetValue( name, out sprite ) || sprite == null ) {
			sprite = Resources.Load<Sprite>( IMAGE_FOLDER + name );
			spriteTable[name] = sprite;
		}
		return sprite;
	}
}
