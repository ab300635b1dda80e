/*
 * Maps each asset kind to a Resources folder and hands the loaded object to a callback through a
 * started coroutine. Every loader except LoadLocalMaster goes through LoadCR or ReturnCR. The
 * asset is loaded synchronously with Resources.Load, then CallBackCR passes it to the callback and
 * ends. The asset is therefore already loaded before the returned Coroutine starts.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;
using UnityEngine;
using NORVIRIX;

/// <summary>
/// Loads the game's assets by name. Every load runs as a coroutine and hands its result to the
/// callback (null when there is none). The assets come through Resources: data tables from their
/// data files, prefabs by name, art as Resources gives it.
/// </summary>
public partial class AssetBundleManager
{
	//ローカルマスターのフォルダ
	private const string LocalMasterFolder = "LocalMaster/";

	//------------------------------------------------------------
	// データ
	//------------------------------------------------------------

	/// <summary>
	/// Reads every table of the local master data: each field of LocalMasterData from the XML file
	/// named after its type (LocalMaster/units.xml for units). A missing file leaves its table null.
	/// </summary>
	public static Coroutine LoadLocalMaster( Action<LocalMasterData> _callBack )
	{
		return CoroutineManager.StartCR( LoadLocalMasterCR( _callBack ) );
	}

	private static IEnumerator LoadLocalMasterCR( Action<LocalMasterData> _callBack )
	{
		// The table is created empty and filled field by field through reflection, so any new
		// public instance field on LocalMasterData is read from a file named after its type.
		LocalMasterData data = ScriptableObject.CreateInstance<LocalMasterData>();
		foreach( FieldInfo field in typeof( LocalMasterData ).GetFields( BindingFlags.Instance | BindingFlags.Public ) )
		{
			// The path has no extension, as Resources.Load requires; the field's type name picks
			// the file, not the field's own name.
			TextAsset text = Resources.Load<TextAsset>( LocalMasterFolder + field.FieldType.Name );
			if( text == null )
			{
				Debug.LogError( "ローカルマスターがありません:" + field.FieldType.Name );
				continue;
			}
			using( var reader = new StringReader( text.text ) )
			{
				// A new XmlSerializer is built for each field; malformed XML makes Deserialize
				// throw, which ends the coroutine before the callback is reached.
				field.SetValue( data, new XmlSerializer( field.FieldType ).Deserialize( reader ) );
			}
		}
		_callBack( data );
		yield break;
	}

	/// <summary>
	/// A DataStack table by its asset name ("SkillDBAsset" is a SkillDB), from the DataObject folder.
	/// </summary>
	public static Coroutine LoadDataStackPrefab( string _dbName, Action<ScriptableObject> _callBack )
	{
		// The last five characters are dropped without checking that they are "Asset", and a name
		// shorter than five throws. Type.GetType with a bare name finds only types in the calling
		// assembly or the core library.
		Type type = Type.GetType( _dbName.Substring( 0, _dbName.Length - "Asset".Length ) );
		// An unknown type or a missing asset reaches the callback as null rather than failing.
		ScriptableObject table = type == null ? null : Resources.Load( DefineDataSystem.DataObjectFolderName + "/" + _dbName, type ) as ScriptableObject;
		return ReturnCR( table, _callBack );
	}

	//エリアマップ
	public static Coroutine LoadQuestMap( Action<MenuQuestMapLocalMaster> _callBack )
	{
		return LoadCR( DefineDataSystem.DataObjectFolderName + "/MenuQuestMapLocalMasterAsset", _callBack );
	}

	//チップスの定義
	public static Coroutine LoadTipsDefine( Action<TipsDefines> _callBack )
	{
		// Tips definitions and tips textures share the Tips folder; the requested type keeps them
		// apart.
		return LoadCR( "Tips/TipsDefines", _callBack );
	}

	//------------------------------------------------------------
	// プレハブ
	//------------------------------------------------------------

	public static Coroutine LoadMainMenuUI( string _name, Action<GameObject> _callBack )
	{
		return LoadCR( "MainMenuUI/" + _name, _callBack );
	}

	public static Coroutine LoadCharacterPrefab( string _name, Action<GameObject> _callBack )
	{
		return LoadCR( "Characters/" + _name, _callBack );
	}

	public static Coroutine LoadWeaponModel( string _name, Action<GameObject> _callBack )
	{
		return LoadCR( "Weapons/" + _name, _callBack );
	}

	public static Coroutine LoadSkillModel( string _name, Action<GameObject> _callBack )
	{
		return LoadCR( "Skills/" + _name, _callBack );
	}

	public static Coroutine LoadSkillModelNormalAttacks( string _name, Action<GameObject> _callBack )
	{
		return LoadCR( "Skills/NormalAttacks/" + _name, _callBack );
	}

	public static Coroutine LoadEffectModel( string _name, Action<GameObject> _callBack )
	{
		return LoadCR( "Effects/" + _name, _callBack );
	}

	public static Coroutine LoadEffectModelInWeapons( string _name, Action<GameObject> _callBack )
	{
		return LoadCR( "Effects/Weapons/" + _name, _callBack );
	}

	public static Coroutine LoadEffectModelInPassive( string _name, Action<GameObject> _callBack )
	{
		return LoadCR( "Effects/Passive/" + _name, _callBack );
	}

	//------------------------------------------------------------
	// テクスチャ
	//------------------------------------------------------------

	public static Coroutine LoadThumbnail( string _name, Action<Texture2D> _callBack )
	{
		return LoadCR( "Thumbnails/" + _name, _callBack );
	}

	public static Coroutine LoadUnitTexture( int _unitId, string _name, Action<Texture2D> _callBack )
	{
		// Numbers are joined into the path as text: unit 12 with name "face" loads
		// "Units/12/face".
		return LoadCR( "Units/" + _unitId + "/" + _name, _callBack );
	}

	public static Coroutine LoadGachaBanner( int _gachaId, Action<Texture2D> _callBack )
	{
		return LoadCR( "Gacha/Banners/" + _gachaId, _callBack );
	}

	public static Coroutine LoadGachaTicketSprite( string _name, Action<Texture2D> _callBack )
	{
		return LoadCR( "Gacha/Tickets/" + _name, _callBack );
	}

	public static Coroutine LoadGachaUnitSelf( int _unitId, Action<Texture2D> _callBack )
	{
		return LoadCR( "Gacha/Units/" + _unitId, _callBack );
	}

	public static Coroutine LoadMapQuestIcon( string _name, Action<Texture2D> _callBack )
	{
		return LoadCR( "Maps/" + _name, _callBack );
	}

	public static Coroutine LoadQuestBackImage( string _name, Action<Texture2D> _callBack )
	{
		return LoadCR( "QuestMaps/" + _name, _callBack );
	}

	public static Coroutine LoadAreaIcon( int _areaId, Action<Texture2D> _callBack )
	{
		return LoadCR( "Areas/" + _areaId, _callBack );
	}

	public static Coroutine LoadPurchaseTexture( int _imageNo, Action<Texture2D> _callBack )
	{
		return LoadCR( "Purchase/" + _imageNo, _callBack );
	}

	public static Coroutine LoadTipsTexture( string _name, Action<Texture2D> _callBack )
	{
		return LoadCR( "Tips/" + _name, _callBack );
	}

	public static Coroutine LoadDiceItemSprite( int _dieId, Action<Texture2D> _callBack )
	{
		return LoadCR( "Items/Dice/" + _dieId, _callBack );
	}

	public static Coroutine LoadBoostItemSprite( int _supplementId, Action<Texture2D> _callBack )
	{
		return LoadCR( "Items/Boosts/" + _supplementId, _callBack );
	}

	public static Coroutine LoadPartyBackgroundSprite( string _name, Action<Texture2D> _callBack )
	{
		return LoadCR( "PartyBackgrounds/" + _name, _callBack );
	}

	public static Coroutine LoadCampaignQuestBanner( int _campaignId, Action<Texture2D> _callBack )
	{
		return LoadCR( "CampaignBanners/" + _campaignId, _callBack );
	}

	//------------------------------------------------------------

	private static Coroutine LoadCR<T>( string _path, Action<T> _callBack ) where T : UnityEngine.Object
	{
		// Resources.Load returns null both when nothing is at the path and when the asset there is
		// not of type T.
		return ReturnCR( Resources.Load<T>( _path ), _callBack );
	}

	private static Coroutine ReturnCR<T>( T _asset, Action<T> _callBack ) where T : UnityEngine.Object
	{
		return CoroutineManager.StartCR( CallBackCR( _asset, _callBack ) );
	}

	private static IEnumerator CallBackCR<T>( T _asset, Action<T> _callBack ) where T : UnityEngine.Object
	{
		// The callback runs in the coroutine's first step, and the coroutine ends right after.
		_callBack( _asset );
		yield break;
	}
}
