// Generated Code from OpenAPI Document.
// DO NOT EDIT!
namespace FFOAPI
{
	/// <summary>
	/// ガチャ消費リソース
	/// </summary>
	public class GachaConsumes {

		public GachaConsumes() {}

		/// <summary>
		/// 通常のガチャ消費リソース
		/// </summary>
		public GachaConsumeSingle SINGLE {get; set;}


		public GachaConsumeSequential SEQUENTIAL {get; set;}


		/// <summary>
		/// 石折りガチャ消費リソース
		/// </summary>
		public GachaConsumePaySingle PAY_SINGLE {get; set;}


		/// <summary>
		/// 無料ガチャ消費リソース
		/// </summary>
		public GachaConsumeDailyFree DAILY_FREE {get; set;}


		/// <summary>
		/// アイテム消費ガチャ消費リソース
		/// </summary>
		public GachaConsumeItem[] ITEM {get; set;}
		public override string ToString() {
			string ls_ret__ = "GachaConsumes:\r\n";
			ls_ret__ += "SINGLE:"+SINGLE+"\r\n";
			ls_ret__ += "SEQUENTIAL:"+SEQUENTIAL+"\r\n";
			ls_ret__ += "PAY_SINGLE:"+PAY_SINGLE+"\r\n";
			ls_ret__ += "DAILY_FREE:"+DAILY_FREE+"\r\n";
			ls_ret__+="ITEM: + "+(ITEM == null ? "null" : "\r\n");
			if(ITEM != null)
			for(int indexOfITEM = 0; indexOfITEM < ITEM.Length; indexOfITEM++) {
				ls_ret__ += "\t"+indexOfITEM+": "+ITEM[indexOfITEM]+"\r\n";
			}
			return ls_ret__;
		}
		/// <summary>
		/// 通常のガチャ消費リソース
		/// </summary>
		public class GachaConsumeSingle {

			public GachaConsumeSingle() {}

			/// <summary>
			/// 消費量
			/// </summary>
			public int consume_amount {get; set;}


			/// <summary>
			/// 消費可能な量
			/// </summary>
			public int usable_amount {get; set;}


			/// <summary>
			/// ガチャ可能回数
			/// </summary>
			public int sequence_count {get; set;}


			/// <summary>
			/// 割引中かどうか
			/// </summary>
			public bool is_discount {get; set;}
			public override string ToString() {
				string ls_ret__ = "GachaConsumeSingle:{\r\n";
				ls_ret__ += "consume_amount:"+consume_amount+"\r\n";
				ls_ret__ += "usable_amount:"+usable_amount+"\r\n";
				ls_ret__ += "sequence_count:"+sequence_count+"\r\n";
				ls_ret__ += "is_discount:"+is_discount+"\r\n";
				return ls_ret__+"}\r\n";
			}
		}
		/// <summary>
		/// 連鎖ガチャ消費リソース
		/// </summary>
		public class GachaConsumeSequential {

			public GachaConsumeSequential() {}

			/// <summary>
			/// 消費量
			/// </summary>
			public int consume_amount {get; set;}


			/// <summary>
			/// 消費可能な量
			/// </summary>
			public int usable_amount {get; set;}


			/// <summary>
			/// ガチャ可能回数
			/// </summary>
			public int sequence_count {get; set;}


			/// <summary>
			/// 割引中かどうか
			/// </summary>
			public bool is_discount {get; set;}
			public override string ToString() {
				string ls_ret__ = "GachaConsumeSequential:{\r\n";
				ls_ret__ += "consume_amount:"+consume_amount+"\r\n";
				ls_ret__ += "usable_amount:"+usable_amount+"\r\n";
				ls_ret__ += "sequence_count:"+sequence_count+"\r\n";
				ls_ret__ += "is_discount:"+is_discount+"\r\n";
				return ls_ret__+"}\r\n";
			}
		}
		/// <summary>
		/// 石折りガチャ消費リソース
		/// </summary>
		public class GachaConsumePaySingle {

			public GachaConsumePaySingle() {}

			/// <summary>
			/// 消費量
			/// </summary>
			public int consume_amount {get; set;}


			/// <summary>
			/// 消費可能な量
			/// </summary>
			public int usable_amount {get; set;}


			/// <summary>
			/// ガチャ可能回数
			/// </summary>
			public int sequence_count {get; set;}


			/// <summary>
			/// 割引中かどうか
			/// </summary>
			public bool is_discount {get; set;}
			public override string ToString() {
				string ls_ret__ = "GachaConsumePaySingle:{\r\n";
				ls_ret__ += "consume_amount:"+consume_amount+"\r\n";
				ls_ret__ += "usable_amount:"+usable_amount+"\r\n";
				ls_ret__ += "sequence_count:"+sequence_count+"\r\n";
				ls_ret__ += "is_discount:"+is_discount+"\r\n";
				return ls_ret__+"}\r\n";
			}
		}
		/// <summary>
		/// 無料ガチャ消費リソース
		/// </summary>
		public class GachaConsumeDailyFree {

			public GachaConsumeDailyFree() {}

			/// <summary>
			/// 消費量
			/// </summary>
			public int consume_amount {get; set;}


			/// <summary>
			/// 消費可能な量
			/// </summary>
			public int usable_amount {get; set;}


			/// <summary>
			/// ガチャ可能回数
			/// </summary>
			public int sequence_count {get; set;}


			/// <summary>
			/// 割引中かどうか
			/// </summary>
			public bool is_discount {get; set;}
			public override string ToString() {
				string ls_ret__ = "GachaConsumeDailyFree:{\r\n";
				ls_ret__ += "consume_amount:"+consume_amount+"\r\n";
				ls_ret__ += "usable_amount:"+usable_amount+"\r\n";
				ls_ret__ += "sequence_count:"+sequence_count+"\r\n";
				ls_ret__ += "is_discount:"+is_discount+"\r\n";
				return ls_ret__+"}\r\n";
			}
		}
		/// <summary>
		/// アイテム消費ガチャ消費リソース
		/// </summary>
		public class GachaConsumeItem {

			public GachaConsumeItem() {}

			/// <summary>
			/// 消費量
			/// </summary>
			public int consume_amount {get; set;}


			/// <summary>
			/// 消費可能な量
			/// </summary>
			public int usable_amount {get; set;}


			/// <summary>
			/// ガチャ可能回数
			/// </summary>
			public int sequence_count {get; set;}


			/// <summary>
			/// 割引中かどうか
			/// </summary>
			public bool is_discount {get; set;}


			/// <summary>
			/// アイテムID
			/// </summary>
			public int item_id {get; set;}
			public override string ToString() {
				string ls_ret__ = "GachaConsumeItem:{\r\n";
				ls_ret__ += "consume_amount:"+consume_amount+"\r\n";
				ls_ret__ += "usable_amount:"+usable_amount+"\r\n";
				ls_ret__ += "sequence_count:"+sequence_count+"\r\n";
				ls_ret__ += "is_discount:"+is_discount+"\r\n";
				ls_ret__ += "item_id:"+item_id+"\r\n";
				return ls_ret__+"}\r\n";
			}
		}
	}
}
namespace FFOAPI
{
	/// <summary>
	/// サプリメント情報
	/// </summary>
	public class Supplement {

		public Supplement() {}

		/// <summary>
		/// サプリメントID
		/// </summary>
		public int supplement_id {get; set;}


		/// <summary>
		/// サプリメント所持数
		/// </summary>
		public int count {get; set;}
		public override string ToString() {
			string ls_ret__ = "Supplement:\r\n";
			ls_ret__ += "supplement_id:"+supplement_id+"\r\n";
			ls_ret__ += "count:"+count+"\r\n";
			return ls_ret__;
		}
	}
}
namespace FFOAPI
{
	/// <summary>
	/// 魂情報
	/// </summary>
	public class Soul {

		public Soul() {}

		/// <summary>
		/// 魂ID
		/// </summary>
		public int soul_id {get; set;}


		/// <summary>
		/// 魂所持数
		/// </summary>
		public int count {get; set;}
		public override string ToString() {
			string ls_ret__ = "Soul:\r\n";
			ls_ret__ += "soul_id:"+soul_id+"\r\n";
			ls_ret__ += "count:"+count+"\r\n";
			return ls_ret__;
		}
	}
}
namespace FFOAPI
{
	/// <summary>
	/// 因情報
	/// </summary>
	public class Die {

		public Die() {}

		/// <summary>
		/// 因ID
		/// </summary>
		public int die_id {get; set;}


		/// <summary>
		/// 因所持数
		/// </summary>
		public int count {get; set;}
		public override string ToString() {
			string ls_ret__ = "Die:\r\n";
			ls_ret__ += "die_id:"+die_id+"\r\n";
			ls_ret__ += "count:"+count+"\r\n";
			return ls_ret__;
		}
	}
}
namespace FFOAPI
{
	/// <summary>
	/// アナザー
	/// </summary>
	public class Asterisk {

		public Asterisk() {}

		/// <summary>
		/// ユニーク付与ID
		/// </summary>
		public int user_asterisk_id {get; set;}


		/// <summary>
		/// 改造覚醒アビリティID
		/// </summary>
		public int ability_id {get; set;}


		public int unit_id {get; set;}
		public override string ToString() {
			string ls_ret__ = "Asterisk:\r\n";
			ls_ret__ += "user_asterisk_id:"+user_asterisk_id+"\r\n";
			ls_ret__ += "ability_id:"+ability_id+"\r\n";
			ls_ret__ += "unit_id:"+unit_id+"\r\n";
			return ls_ret__;
		}
	}
}
namespace FFOAPI
{
	/// <summary>
	/// お知らせ
	/// </summary>
	public class Mail {

		public Mail() {}

		/// <summary>
		/// お知らせID
		/// </summary>
		public int id {get; set;}


		/// <summary>
		/// タイトル
		/// </summary>
		public string title {get; set;}


		/// <summary>
		/// 内容
		/// </summary>
		public string message {get; set;}


		/// <summary>
		/// 種別: 'item_gil', 'item_soul', 'item_die', 'item_supplement', 'item_soul_product'
		/// </summary>
		public string kind {get; set;}


		/// <summary>
		/// アイテムID
		/// </summary>
		public int item_id {get; set;}


		/// <summary>
		/// 報酬数
		/// </summary>
		public int count {get; set;}


		/// <summary>
		/// [保留]
		/// </summary>
		public string detail {get; set;}


		/// <summary>
		/// 開封済みかどうか
		/// </summary>
		public bool is_opened {get; set;}


		/// <summary>
		/// 削除済みかどうか
		/// </summary>
		public bool is_deleted {get; set;}


		/// <summary>
		/// 配信日時
		/// </summary>
		public ulong created_at {get; set;}


		/// <summary>
		/// 開封日時
		/// </summary>
		public ulong opened_at {get; set;}
		public override string ToString() {
			string ls_ret__ = "Mail:\r\n";
			ls_ret__ += "id:"+id+"\r\n";
			ls_ret__ += "title:"+title+"\r\n";
			ls_ret__ += "message:"+message+"\r\n";
			ls_ret__ += "kind:"+kind+"\r\n";
			ls_ret__ += "item_id:"+item_id+"\r\n";
			ls_ret__ += "count:"+count+"\r\n";
			ls_ret__ += "detail:"+detail+"\r\n";
			ls_ret__ += "is_opened:"+is_opened+"\r\n";
			ls_ret__ += "is_deleted:"+is_deleted+"\r\n";
			ls_ret__ += "created_at:"+created_at+"\r\n";
			ls_ret__ += "opened_at:"+opened_at+"\r\n";
			return ls_ret__;
		}
	}
}
namespace FFOAPI
{
	/// <summary>
	/// フレンド
	/// </summary>
	public class Friend {

		public Friend() {}

		/// <summary>
		/// プレイヤID
		/// </summary>
		public int uid {get; set;}


		/// <summary>
		/// プレイヤ名
		/// </summary>
		public string name {get; set;}


		/// <summary>
		/// プレイヤランク
		/// </summary>
		public int rank {get; set;}


		/// <summary>
		/// 最終ログイン日時
		/// </summary>
		public ulong last_login {get; set;}


		/// <summary>
		/// 編成中ユニット
		/// </summary>
		public Unit unit {get; set;}
		public override string ToString() {
			string ls_ret__ = "Friend:\r\n";
			ls_ret__ += "uid:"+uid+"\r\n";
			ls_ret__ += "name:"+name+"\r\n";
			ls_ret__ += "rank:"+rank+"\r\n";
			ls_ret__ += "last_login:"+last_login+"\r\n";
			ls_ret__ += "unit:"+unit+"\r\n";
			return ls_ret__;
		}
	}
}
namespace FFOAPI
{
	/// <summary>
	/// 解放マップ
	/// </summary>
	public class Openareas {

		public Openareas() {}

		/// <summary>
		/// 解放済みマップID: 通常マップ
		/// </summary>
		public int[] normals {get; set;}


		/// <summary>
		/// 解放済みマップID: イベントマップ
		/// </summary>
		public int[] events {get; set;}
		public override string ToString() {
			string ls_ret__ = "Openareas:\r\n";
			ls_ret__+="normals: + "+(normals == null ? "null" : "\r\n");
			if(normals != null)
			for(int indexOfnormals = 0; indexOfnormals < normals.Length; indexOfnormals++) {
				ls_ret__ += "\t"+indexOfnormals+": "+normals[indexOfnormals]+"\r\n";
			}
			ls_ret__+="events: + "+(events == null ? "null" : "\r\n");
			if(events != null)
			for(int indexOfevents = 0; indexOfevents < events.Length; indexOfevents++) {
				ls_ret__ += "\t"+indexOfevents+": "+events[indexOfevents]+"\r\n";
			}
			return ls_ret__;
		}
	}
}
namespace FFOAPI
{
	/// <summary>
	/// すごろくデータ
	/// </summary>
	public class Sugoroku {

		public Sugoroku() {}

		/// <summary>
		/// すごろくID
		/// </summary>
		public int sugoroku_id {get; set;}


		/// <summary>
		/// 周回数
		/// </summary>
		public int lap_count {get; set;}


		/// <summary>
		/// 現在止まっているマスの位置
		/// </summary>
		public int stay_position {get; set;}


		/// <summary>
		/// 施設がレベルアップ可能かどうか
		/// </summary>
		public bool is_facility_levelup {get; set;}


		/// <summary>
		/// すごろく開始日時
		/// </summary>
		public ulong start_at {get; set;}


		/// <summary>
		/// 止まったマスの回数
		/// </summary>
		public int[] stay_counts {get; set;}


		/// <summary>
		/// ランダムに選ばれたフレンドリスト
		/// </summary>
		public SugorokuFriend[] friends {get; set;}
		public override string ToString() {
			string ls_ret__ = "Sugoroku:\r\n";
			ls_ret__ += "sugoroku_id:"+sugoroku_id+"\r\n";
			ls_ret__ += "lap_count:"+lap_count+"\r\n";
			ls_ret__ += "stay_position:"+stay_position+"\r\n";
			ls_ret__ += "is_facility_levelup:"+is_facility_levelup+"\r\n";
			ls_ret__ += "start_at:"+start_at+"\r\n";
			ls_ret__+="stay_counts: + "+(stay_counts == null ? "null" : "\r\n");
			if(stay_counts != null)
			for(int indexOfstay_counts = 0; indexOfstay_counts < stay_counts.Length; indexOfstay_counts++) {
				ls_ret__ += "\t"+indexOfstay_counts+": "+stay_counts[indexOfstay_counts]+"\r\n";
			}
			ls_ret__+="friends: + "+(friends == null ? "null" : "\r\n");
			if(friends != null)
			for(int indexOffriends = 0; indexOffriends < friends.Length; indexOffriends++) {
				ls_ret__ += "\t"+indexOffriends+": "+friends[indexOffriends]+"\r\n";
			}
			return ls_ret__;
		}
		/// <summary>
		/// フレンドリスト
		/// </summary>
		public class SugorokuFriend {

			public SugorokuFriend() {}

			/// <summary>
			/// プレイヤーID
			/// </summary>
			public int uid {get; set;}


			/// <summary>
			/// プレイヤー名
			/// </summary>
			public string name {get; set;}


			/// <summary>
			/// プレイヤーランク
			/// </summary>
			public int rank {get; set;}


			/// <summary>
			/// 最終ログイン日時
			/// </summary>
			public ulong last_login {get; set;}


			/// <summary>
			/// 編成中ユニット
			/// </summary>
			public Unit unit {get; set;}


			/// <summary>
			/// 止まっている位置
			/// </summary>
			public int sttay_position {get; set;}
			public override string ToString() {
				string ls_ret__ = "SugorokuFriend:{\r\n";
				ls_ret__ += "uid:"+uid+"\r\n";
				ls_ret__ += "name:"+name+"\r\n";
				ls_ret__ += "rank:"+rank+"\r\n";
				ls_ret__ += "last_login:"+last_login+"\r\n";
				ls_ret__ += "unit:"+unit+"\r\n";
				ls_ret__ += "sttay_position:"+sttay_position+"\r\n";
				return ls_ret__+"}\r\n";
			}
		}
	}
}
namespace FFOAPI
{
	/// <summary>
	/// 施設
	/// </summary>
	public class Facility {

		public Facility() {}

		/// <summary>
		/// 設備ID
		/// </summary>
		public int facility_id {get; set;}


		/// <summary>
		/// 設備レベル
		/// </summary>
		public int lv {get; set;}
		public override string ToString() {
			string ls_ret__ = "Facility:\r\n";
			ls_ret__ += "facility_id:"+facility_id+"\r\n";
			ls_ret__ += "lv:"+lv+"\r\n";
			return ls_ret__;
		}
	}
}
namespace FFOAPI
{
	/// <summary>
	/// 容量情報
	/// </summary>
	public class Capacity {

		public Capacity() {}

		/// <summary>
		/// ユニット
		/// </summary>
		public int unit {get; set;}


		/// <summary>
		/// 武器
		/// </summary>
		public int weapon {get; set;}


		/// <summary>
		/// 防具
		/// </summary>
		public int armor {get; set;}


		/// <summary>
		/// アクセサリ
		/// </summary>
		public int accessory {get; set;}


		/// <summary>
		/// フレンド
		/// </summary>
		public int friend {get; set;}


		/// <summary>
		/// ギル
		/// </summary>
		public int gil {get; set;}


		/// <summary>
		/// マナ
		/// </summary>
		public int mana {get; set;}


		/// <summary>
		/// 魂
		/// </summary>
		public int soul {get; set;}


		/// <summary>
		/// フレンド申請
		/// </summary>
		public int friend_request {get; set;}
		public override string ToString() {
			string ls_ret__ = "Capacity:\r\n";
			ls_ret__ += "unit:"+unit+"\r\n";
			ls_ret__ += "weapon:"+weapon+"\r\n";
			ls_ret__ += "armor:"+armor+"\r\n";
			ls_ret__ += "accessory:"+accessory+"\r\n";
			ls_ret__ += "friend:"+friend+"\r\n";
			ls_ret__ += "gil:"+gil+"\r\n";
			ls_ret__ += "mana:"+mana+"\r\n";
			ls_ret__ += "soul:"+soul+"\r\n";
			ls_ret__ += "friend_request:"+friend_request+"\r\n";
			return ls_ret__;
		}
	}
}
namespace FFOAPI
{
	/// <summary>
	/// サプリメントのプロダクト
	/// </summary>
	public class ProductSupplement {

		public ProductSupplement() {}

		/// <summary>
		/// プロダクトID
		/// </summary>
		public int id {get; set;}


		/// <summary>
		/// 購入価格
		/// </summary>
		public int price {get; set;}


		/// <summary>
		/// 購入制限カウント
		/// </summary>
		public int user_count {get; set;}
		public override string ToString() {
			string ls_ret__ = "ProductSupplement:\r\n";
			ls_ret__ += "id:"+id+"\r\n";
			ls_ret__ += "price:"+price+"\r\n";
			ls_ret__ += "user_count:"+user_count+"\r\n";
			return ls_ret__;
		}
	}
}
namespace FFOAPI
{
	/// <summary>
	/// サイコロのプロダクト
	/// </summary>
	public class ProductDice {

		public ProductDice() {}

		/// <summary>
		/// プロダクトID
		/// </summary>
		public int id {get; set;}


		/// <summary>
		/// 購入価格
		/// </summary>
		public int price {get; set;}


		/// <summary>
		/// 購入制限カウント
		/// </summary>
		public int user_count {get; set;}
		public override string ToString() {
			string ls_ret__ = "ProductDice:\r\n";
			ls_ret__ += "id:"+id+"\r\n";
			ls_ret__ += "price:"+price+"\r\n";
			ls_ret__ += "user_count:"+user_count+"\r\n";
			return ls_ret__;
		}
	}
}
namespace FFOAPI
{
	/// <summary>
	/// ログインボーナスリソース
	/// </summary>
	public class LoginBonuses {

		public LoginBonuses() {}

		/// <summary>
		/// ログインボーナスIDリソース
		/// </summary>
		public int login_bonus_id {get; set;}


		/// <summary>
		/// スタンプIDリソース
		/// </summary>
		public int stamp_id {get; set;}


		/// <summary>
		/// リワードリソース
		/// </summary>
		public LoginBonusReward reward {get; set;}
		public override string ToString() {
			string ls_ret__ = "LoginBonuses:\r\n";
			ls_ret__ += "login_bonus_id:"+login_bonus_id+"\r\n";
			ls_ret__ += "stamp_id:"+stamp_id+"\r\n";
			ls_ret__ += "reward:"+reward+"\r\n";
			return ls_ret__;
		}
		/// <summary>
		/// リワードリソース
		/// </summary>
		public class LoginBonusReward {

			public LoginBonusReward() {}

			/// <summary>
			/// 種別
			/// </summary>
			public string kind {get; set;}


			/// <summary>
			/// アイテムID
			/// </summary>
			public int item_id {get; set;}


			/// <summary>
			/// 個数
			/// </summary>
			public int count {get; set;}
			public override string ToString() {
				string ls_ret__ = "LoginBonusReward:{\r\n";
				ls_ret__ += "kind:"+kind+"\r\n";
				ls_ret__ += "item_id:"+item_id+"\r\n";
				ls_ret__ += "count:"+count+"\r\n";
				return ls_ret__+"}\r\n";
			}
		}
	}
}
namespace FFOAPI
{
	/// <summary>
	/// 対象クエストリソース
	/// </summary>
	public class MapQuest {

		public MapQuest() {}

		/// <summary>
		/// プレイヤー個別のマップID
		/// </summary>
		public int user_map_id {get; set;}


		/// <summary>
		/// マップID
		/// </summary>
		public int id {get; set;}


		/// <summary>
		/// 次週残り時間 単位は秒
		/// </summary>
		public int sec {get; set;}


		/// <summary>
		/// プレイ可能開始時間
		/// </summary>
		public ulong start_ts {get; set;}


		/// <summary>
		/// プレイ可能終了時間
		/// </summary>
		public ulong close_ts {get; set;}


		/// <summary>
		/// 登録されているクエストIDのリスト
		/// </summary>
		public int[] quest_ids {get; set;}


		/// <summary>
		/// マップ生成時間
		/// </summary>
		public ulong create_ts {get; set;}


		/// <summary>
		/// プレイ可能判定
		/// </summary>
		public bool is_playable {get; set;}
		public override string ToString() {
			string ls_ret__ = "MapQuest:\r\n";
			ls_ret__ += "user_map_id:"+user_map_id+"\r\n";
			ls_ret__ += "id:"+id+"\r\n";
			ls_ret__ += "sec:"+sec+"\r\n";
			ls_ret__ += "start_ts:"+start_ts+"\r\n";
			ls_ret__ += "close_ts:"+close_ts+"\r\n";
			ls_ret__+="quest_ids: + "+(quest_ids == null ? "null" : "\r\n");
			if(quest_ids != null)
			for(int indexOfquest_ids = 0; indexOfquest_ids < quest_ids.Length; indexOfquest_ids++) {
				ls_ret__ += "\t"+indexOfquest_ids+": "+quest_ids[indexOfquest_ids]+"\r\n";
			}
			ls_ret__ += "create_ts:"+create_ts+"\r\n";
			ls_ret__ += "is_playable:"+is_playable+"\r\n";
			return ls_ret__;
		}
	}
}
namespace FFOAPI
{
	/// <summary>
	/// 通信仕様書
	/// </summary>
	public class HashJsonHash {

		public HashJsonHash() {}

		/// <summary>
		/// Androidマスターデータハッシュ
		/// </summary>
		public string android {get; set;}


		/// <summary>
		/// iOSマスターデータハッシュ
		/// </summary>
		public string ios {get; set;}
		public override string ToString() {
			string ls_ret__ = "HashJsonHash:\r\n";
			ls_ret__ += "android:"+android+"\r\n";
			ls_ret__ += "ios:"+ios+"\r\n";
			return ls_ret__;
		}
	}
}
namespace FFOAPI
{
	/// <summary>
	/// 達成報酬通知情報
	/// </summary>
	public class AchievementNotice {

		public AchievementNotice() {}

		/// <summary>
		/// 達成報酬ID
		/// </summary>
		public int achievement_mission_id {get; set;}


		/// <summary>
		/// 通知ID
		/// </summary>
		public string notice_id {get; set;}
		public override string ToString() {
			string ls_ret__ = "AchievementNotice:\r\n";
			ls_ret__ += "achievement_mission_id:"+achievement_mission_id+"\r\n";
			ls_ret__ += "notice_id:"+notice_id+"\r\n";
			return ls_ret__;
		}
	}
}
namespace FFOAPI
{
	/// <summary>
	/// 作成素材情報
	/// </summary>
	public class Enhance {

		public Enhance() {}

		/// <summary>
		/// 素材ID
		/// </summary>
		public int id {get; set;}


		/// <summary>
		/// 強化倍率
		/// </summary>
		public int rate {get; set;}
		public override string ToString() {
			string ls_ret__ = "Enhance:\r\n";
			ls_ret__ += "id:"+id+"\r\n";
			ls_ret__ += "rate:"+rate+"\r\n";
			return ls_ret__;
		}
	}
}
namespace FFOAPI
{
	/// <summary>
	/// バナー情報
	/// </summary>
	public class Banner {

		public Banner() {}

		/// <summary>
		/// バナー画像ファイル名
		/// </summary>
		public string filename {get; set;}


		/// <summary>
		/// バナºタップ時コマンド
		/// </summary>
		public string command {get; set;}


		/// <summary>
		/// バナºタップ時コマンドから参照する値
		/// </summary>
		public string variable {get; set;}
		public override string ToString() {
			string ls_ret__ = "Banner:\r\n";
			ls_ret__ += "filename:"+filename+"\r\n";
			ls_ret__ += "command:"+command+"\r\n";
			ls_ret__ += "variable:"+variable+"\r\n";
			return ls_ret__;
		}
	}
}
namespace FFOAPI
{
	/// <summary>
	/// Photon情報
	/// </summary>
	public class Photon {

		public Photon() {}

		/// <summary>
		/// Photonサーバへ接続するURL
		/// </summary>
		public string url {get; set;}


		/// <summary>
		/// Photonサーバへ接続するためのポート番号
		/// </summary>
		public int port {get; set;}


		/// <summary>
		/// Photonサーバへの接続で使用する認証ユーザー名
		/// </summary>
		public string username {get; set;}


		/// <summary>
		/// Photonサーバへの認証で使用するパスワード
		/// </summary>
		public string password {get; set;}
		public override string ToString() {
			string ls_ret__ = "Photon:\r\n";
			ls_ret__ += "url:"+url+"\r\n";
			ls_ret__ += "port:"+port+"\r\n";
			ls_ret__ += "username:"+username+"\r\n";
			ls_ret__ += "password:"+(string.IsNullOrEmpty(password) ? "" : "***")+"\r\n";
			return ls_ret__;
		}
	}
}
namespace FFOAPI
{
	/// <summary>
	/// EQListWeaponリターン
	/// </summary>
	public class EQListWeaponReturn :
		IFFOSession
	{

		public EQListWeaponReturn() {}

		/// <summary>
		/// SID
		/// </summary>
		public string sid {get; set;}


		/// <summary>
		/// 武器の一覧
		/// </summary>
		public Weapon[] equipments {get; set;}


		/// <summary>
		/// セーブデータ検証ハッシュ(gzip圧縮JSON/ファイル名毎のSHA-1)
		/// </summary>
		public HashJsonHash hash_json_hash {get; set;}
		public override string ToString() {
			string ls_ret__ = "EQListWeaponReturn:\r\n";
			ls_ret__ += "sid:"+sid+"\r\n";
			ls_ret__+="equipments: + "+(equipments == null ? "null" : "\r\n");
			if(equipments != null)
			for(int indexOfequipments = 0; indexOfequipments < equipments.Length; indexOfequipments++) {
				ls_ret__ += "\t"+indexOfequipments+": "+equipments[indexOfequipments]+"\r\n";
			}
			ls_ret__ += "hash_json_hash:"+hash_json_hash+"\r\n";
			return ls_ret__;
		}
	}
}
namespace FFOAPI
{
	/// <summary>
	/// EQListArmorリターン
	/// </summary>
	public class EQListArmorReturn :
		IFFOSession
	{

		public EQListArmorReturn() {}

		/// <summary>
		/// SID
		/// </summary>
		public string sid {get; set;}


		/// <summary>
		/// 防具の一覧
		/// </summary>
		public Armor[] equipments {get; set;}


		/// <summary>
		/// セーブデータ検証ハッシュ(gzip圧縮JSON/ファイル名毎のSHA-1)
		/// </summary>
		public HashJsonHash hash_json_hash {get; set;}
		public override string ToString() {
			string ls_ret__ = "EQListArmorReturn:\r\n";
			ls_ret__ += "sid:"+sid+"\r\n";
			ls_ret__+="equipments: + "+(equipments == null ? "null" : "\r\n");
			if(equipments != null)
			for(int indexOfequipments = 0; indexOfequipments < equipments.Length; indexOfequipments++) {
				ls_ret__ += "\t"+indexOfequipments+": "+equipments[indexOfequipments]+"\r\n";
			}
			ls_ret__ += "hash_json_hash:"+hash_json_hash+"\r\n";
			return ls_ret__;
		}
	}
}
namespace FFOAPI
{
	/// <summary>
	/// EQListAccessoryリターン
	/// </summary>
	public class EQListAccessoryReturn :
		IFFOSession
	{

		public EQListAccessoryReturn() {}

		/// <summary>
		/// SID
		/// </summary>
		public string sid {get; set;}


		/// <summary>
		/// アクセサリの一覧
		/// </summary>
		public Accessory[] equipments {get; set;}


		/// <summary>
		/// セーブデータ検証ハッシュ(gzip圧縮JSON/ファイル名毎のSHA-1)
		/// </summary>
		public HashJsonHash hash_json_hash {get; set;}
		public override string ToString() {
			string ls_ret__ = "EQListAccessoryReturn:\r\n";
			ls_ret__ += "sid:"+sid+"\r\n";
			ls_ret__+="equipments: + "+(equipments == null ? "null" : "\r\n");
			if(equipments != null)
			for(int indexOfequipments = 0; indexOfequipments < equipments.Length; indexOfequipments++) {
				ls_ret__ += "\t"+indexOfequipments+": "+equipments[indexOfequipments]+"\r\n";
			}
			ls_ret__ += "hash_json_hash:"+hash_json_hash+"\r\n";
			return ls_ret__;
		}
	}
}
namespace FFOAPI
{
	/// <summary>
	/// EQReplaceリターン
	/// </summary>
	public class EQRelaceReturn :
		IFFOSession
	{

		public EQRelaceReturn() {}

		/// <summary>
		/// SID
		/// </summary>
		public string sid {get; set;}


		/// <summary>
		/// ユニット
		/// </summary>
		public Unit unit {get; set;}


		/// <summary>
		/// セーブデータ検証ハッシュ(gzip圧縮JSON/ファイル名毎のSHA-1)
		/// </summary>
		public HashJsonHash hash_json_hash {get; set;}
		public override string ToString() {
			string ls_ret__ = "EQRelaceReturn:\r\n";
			ls_ret__ += "sid:"+sid+"\r\n";
			ls_ret__ += "unit:"+unit+"\r\n";
			ls_ret__ += "hash_json_hash:"+hash_json_hash+"\r\n";
			return ls_ret__;
		}
	}
}
namespace FFOAPI
{
	/// <summary>
	/// EQPowerupWeaponリターン
	/// </summary>
	public class EQPowerupWeaponReturn :
		IFFOSession
	{

		public EQPowerupWeaponReturn() {}

		/// <summary>
		/// SID
		/// </summary>
		public string sid {get; set;}


		/// <summary>
		/// 海外版でのみ出力
		/// </summary>
		public Header header {get; set;}


		/// <summary>
		/// 変化後の武器の一覧(ベースの武器も含む)
		/// </summary>
		public Weapon[] equipments {get; set;}


		/// <summary>
		/// 所持ギル
		/// </summary>
		public int gil {get; set;}


		/// <summary>
		/// ユニットの剣技LV
		/// </summary>
		public int exp {get; set;}


		/// <summary>
		/// 限界突破判定
		/// </summary>
		public bool great {get; set;}


		/// <summary>
		/// セーブデータ検証ハッシュ(gzip圧縮JSON/ファイル名毎のSHA-1)
		/// </summary>
		public HashJsonHash hash_json_hash {get; set;}


		/// <summary>
		/// 達成報酬情報
		/// </summary>
		public AchievementNotice[] achievement_notices {get; set;}
		public override string ToString() {
			string ls_ret__ = "EQPowerupWeaponReturn:\r\n";
			ls_ret__ += "sid:"+sid+"\r\n";
			ls_ret__ += "header:"+header+"\r\n";
			ls_ret__+="equipments: + "+(equipments == null ? "null" : "\r\n");
			if(equipments != null)
			for(int indexOfequipments = 0; indexOfequipments < equipments.Length; indexOfequipments++) {
				ls_ret__ += "\t"+indexOfequipments+": "+equipments[indexOfequipments]+"\r\n";
			}
			ls_ret__ += "gil:"+gil+"\r\n";
			ls_ret__ += "exp:"+exp+"\r\n";
			ls_ret__ += "great:"+great+"\r\n";
			ls_ret__ += "hash_json_hash:"+hash_json_hash+"\r\n";
			ls_ret__+="achievement_notices: + "+(achievement_notices == null ? "null" : "\r\n");
			if(achievement_notices != null)
			for(int indexOfachievement_notices = 0; indexOfachievement_notices < achievement_notices.Length; indexOfachievement_notices++) {
				ls_ret__ += "\t"+indexOfachievement_notices+": "+achievement_notices[indexOfachievement_notices]+"\r\n";
			}
			return ls_ret__;
		}
	}
}
namespace FFOAPI
{
	/// <summary>
	/// EQPowerupArmorリターン
	/// </summary>
	public class EQPowerupArmorReturn :
		IFFOSession
	{

		public EQPowerupArmorReturn() {}

		/// <summary>
		/// SID
		/// </summary>
		public string sid {get; set;}


		/// <summary>
		/// 海外版でのみ出力
		/// </summary>
		public Header header {get; set;}


		/// <summary>
		/// 強化後の防具の一覧(ベースの防具も含む)
		/// </summary>
		public Armor[] equipments {get; set;}


		/// <summary>
		/// 所持ギル
		/// </summary>
		public int gil {get; set;}


		public int exp {get; set;}


		/// <summary>
		/// 限界突破判定
		/// </summary>
		public bool great {get; set;}


		/// <summary>
		/// セーブデータ検証ハッシュ(gzip圧縮JSON/ファイル名毎のSHA-1)
		/// </summary>
		public HashJsonHash hash_json_hash {get; set;}


		/// <summary>
		/// 達成報酬情報
		/// </summary>
		public AchievementNotice[] achievement_notices {get; set;}
		public override string ToString() {
			string ls_ret__ = "EQPowerupArmorReturn:\r\n";
			ls_ret__ += "sid:"+sid+"\r\n";
			ls_ret__ += "header:"+header+"\r\n";
			ls_ret__+="equipments: + "+(equipments == null ? "null" : "\r\n");
			if(equipments != null)
			for(int indexOfequipments = 0; indexOfequipments < equipments.Length; indexOfequipments++) {
				ls_ret__ += "\t"+indexOfequipments+": "+equipments[indexOfequipments]+"\r\n";
			}
			ls_ret__ += "gil:"+gil+"\r\n";
			ls_ret__ += "exp:"+exp+"\r\n";
			ls_ret__ += "great:"+great+"\r\n";
			ls_ret__ += "hash_json_hash:"+hash_json_hash+"\r\n";
			ls_ret__+="achievement_notices: + "+(achievement_notices == null ? "null" : "\r\n");
			if(achievement_notices != null)
			for(int indexOfachievement_notices = 0; indexOfachievement_notices < achievement_notices.Length; indexOfachievement_notices++) {
				ls_ret__ += "\t"+indexOfachievement_notices+": "+achievement_notices[indexOfachievement_notices]+"\r\n";
			}
			return ls_ret__;
		}
	}
}
namespace FFOAPI
{
	/// <summary>
	/// 装備品情報リターン
	/// </summary>
	public class EquipmentAllReturn :
		IFFOSession
	{

		public EquipmentAllReturn() {}

		/// <summary>
		/// SID
		/// </summary>
		public string sid {get; set;}


		/// <summary>
		/// 武器
		/// </summary>
		public Weapon[] weapons {get; set;}


		/// <summary>
		/// 防具
		/// </summary>
		public Armor[] armors {get; set;}


		/// <summary>
		/// アクセサリ
		/// </summary>
		public Accessory[] accessories {get; set;}


		/// <summary>
		/// セーブデータ検証ハッシュ(gzip圧縮JSON/ファイル名毎のSHA-1)
		/// </summary>
		public HashJsonHash hash_json_hash {get; set;}
		public override string ToString() {
			string ls_ret__ = "EquipmentAllReturn:\r\n";
			ls_ret__ += "sid:"+sid+"\r\n";
			ls_ret__+="weapons: + "+(weapons == null ? "null" : "\r\n");
			if(weapons != null)
			for(int indexOfweapons = 0; indexOfweapons < weapons.Length; indexOfweapons++) {
				ls_ret__ += "\t"+indexOfweapons+": "+weapons[indexOfweapons]+"\r\n";
			}
			ls_ret__+="armors: + "+(armors == null ? "null" : "\r\n");
			if(armors != null)
			for(int indexOfarmors = 0; indexOfarmors < armors.Length; indexOfarmors++) {
				ls_ret__ += "\t"+indexOfarmors+": "+armors[indexOfarmors]+"\r\n";
			}
			ls_ret__+="accessories: + "+(accessories == null ? "null" : "\r\n");
			if(accessories != null)
			for(int indexOfaccessories = 0; indexOfaccessories < accessories.Length; indexOfaccessories++) {
				ls_ret__ += "\t"+indexOfaccessories+": "+accessories[indexOfaccessories]+"\r\n";
			}
			ls_ret__ += "hash_json_hash:"+hash_json_hash+"\r\n";
			return ls_ret__;
		}
	}
}
namespace FFOAPI
{
	/// <summary>
	/// 武器売却/強化したリターン時に装備品情報と売却金額を返却する用のモデル
	/// </summary>
	public class EquipmentSaleReturn :
		IFFOSession
	{

		public EquipmentSaleReturn() {}

		/// <summary>
		/// SID
		/// </summary>
		public string sid {get; set;}


		/// <summary>
		/// 海外版でのみ出力
		/// </summary>
		public Header header {get; set;}


		/// <summary>
		/// 1/10小数点付き数値(所持ギル+売却ギル)/10
		/// </summary>
		public int gil {get; set;}


		/// <summary>
		/// 武器一覧
		/// </summary>
		public Weapon[] weapons {get; set;}


		/// <summary>
		/// 防具一覧
		/// </summary>
		public Armor[] armors {get; set;}


		/// <summary>
		/// アクセサリ一覧
		/// </summary>
		public Accessory[] accessories {get; set;}


		/// <summary>
		/// セーブデータ検証ハッシュ(gzip圧縮JSON/ファイル名毎のSHA-1)
		/// </summary>
		public HashJsonHash hash_json_hash {get; set;}
		public override string ToString() {
			string ls_ret__ = "EquipmentSaleReturn:\r\n";
			ls_ret__ += "sid:"+sid+"\r\n";
			ls_ret__ += "header:"+header+"\r\n";
			ls_ret__ += "gil:"+gil+"\r\n";
			ls_ret__+="weapons: + "+(weapons == null ? "null" : "\r\n");
			if(weapons != null)
			for(int indexOfweapons = 0; indexOfweapons < weapons.Length; indexOfweapons++) {
				ls_ret__ += "\t"+indexOfweapons+": "+weapons[indexOfweapons]+"\r\n";
			}
			ls_ret__+="armors: + "+(armors == null ? "null" : "\r\n");
			if(armors != null)
			for(int indexOfarmors = 0; indexOfarmors < armors.Length; indexOfarmors++) {
				ls_ret__ += "\t"+indexOfarmors+": "+armors[indexOfarmors]+"\r\n";
			}
			ls_ret__+="accessories: + "+(accessories == null ? "null" : "\r\n");
			if(accessories != null)
			for(int indexOfaccessories = 0; indexOfaccessories < accessories.Length; indexOfaccessories++) {
				ls_ret__ += "\t"+indexOfaccessories+": "+accessories[indexOfaccessories]+"\r\n";
			}
			ls_ret__ += "hash_json_hash:"+hash_json_hash+"\r\n";
			return ls_ret__;
		}
	}
}
namespace FFOAPI
{
	/// <summary>
	/// API以外に起因するエラー
	/// </summary>
	public class FFOHttpError {

		public FFOHttpError(string pError, string pDetail = null) {
			this.app_error_code = pError;
			this.error_detail = pDetail;
		}

		/// <summary>
		/// 固定で '5000'
		/// </summary>
		public string app_error_code {get; set;}


		/// <summary>
		/// エラー詳細: http status / 'HTTP Stack Error'
		/// </summary>
		public string error_detail {get; set;}
		public bool IsNoError
		{
			get
			{
				return string.IsNullOrEmpty(this.app_error_code);
			}
		}
	}
}
namespace FFOAPI
{
	/// <summary>
	/// [TD]現在申請中のフレンド数を返す
	/// </summary>
	public class FriendDataReturn :
		IFFOSession
	{

		public FriendDataReturn() {}

		/// <summary>
		/// SID
		/// </summary>
		public string sid {get; set;}


		public int request_count {get; set;}


		public string user_code {get; set;}


		/// <summary>
		/// セーブデータ検証ハッシュ(gzip圧縮JSON/ファイル名毎のSHA-1)
		/// </summary>
		public HashJsonHash hash_json_hash {get; set;}
		public override string ToString() {
			string ls_ret__ = "FriendDataReturn:\r\n";
			ls_ret__ += "sid:"+sid+"\r\n";
			ls_ret__ += "request_count:"+request_count+"\r\n";
			ls_ret__ += "user_code:"+user_code+"\r\n";
			ls_ret__ += "hash_json_hash:"+hash_json_hash+"\r\n";
			return ls_ret__;
		}
	}
}
namespace FFOAPI
{
	/// <summary>
	/// [TD]現在承認済みのフレンドと申請中のフレンドを返す
	/// </summary>
	public class FriendListReturn :
		IFFOSession
	{

		public FriendListReturn() {}

		/// <summary>
		/// SID
		/// </summary>
		public string sid {get; set;}


		public Friends friends {get; set;}


		/// <summary>
		/// おすすめ
		/// </summary>
		public Friend[] recommended {get; set;}


		/// <summary>
		/// セーブデータ検証ハッシュ(gzip圧縮JSON/ファイル名毎のSHA-1)
		/// </summary>
		public HashJsonHash hash_json_hash {get; set;}
		public override string ToString() {
			string ls_ret__ = "FriendListReturn:\r\n";
			ls_ret__ += "sid:"+sid+"\r\n";
			ls_ret__ += "friends:"+friends+"\r\n";
			ls_ret__+="recommended: + "+(recommended == null ? "null" : "\r\n");
			if(recommended != null)
			for(int indexOfrecommended = 0; indexOfrecommended < recommended.Length; indexOfrecommended++) {
				ls_ret__ += "\t"+indexOfrecommended+": "+recommended[indexOfrecommended]+"\r\n";
			}
			ls_ret__ += "hash_json_hash:"+hash_json_hash+"\r\n";
			return ls_ret__;
		}
		/// <summary>
		/// FriendList's friends[n]
		/// </summary>
		public class Friends {

			public Friends() {}


			public Friend[] requests {get; set;}


			public Friend[] consents {get; set;}


			public Friend[] sent_requests {get; set;}
			public override string ToString() {
				string ls_ret__ = "Friends:{\r\n";
				ls_ret__+="requests: + "+(requests == null ? "null" : "\r\n");
				if(requests != null)
				for(int indexOfrequests = 0; indexOfrequests < requests.Length; indexOfrequests++) {
					ls_ret__ += "\t"+indexOfrequests+": "+requests[indexOfrequests]+"\r\n";
				}
				ls_ret__+="consents: + "+(consents == null ? "null" : "\r\n");
				if(consents != null)
				for(int indexOfconsents = 0; indexOfconsents < consents.Length; indexOfconsents++) {
					ls_ret__ += "\t"+indexOfconsents+": "+consents[indexOfconsents]+"\r\n";
				}
				ls_ret__+="sent_requests: + "+(sent_requests == null ? "null" : "\r\n");
				if(sent_requests != null)
				for(int indexOfsent_requests = 0; indexOfsent_requests < sent_requests.Length; indexOfsent_requests++) {
					ls_ret__ += "\t"+indexOfsent_requests+": "+sent_requests[indexOfsent_requests]+"\r\n";
				}
				return ls_ret__+"}\r\n";
			}
		}
	}
}
