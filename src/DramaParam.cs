using UnityEngine;
/**
 * ドラマのパラメータを設定するクラス
 *
 */
public class DramaParam : MonoBehaviour {
	
	//將ダイアログのモード
	public enum MODE_ID {
		/// <summary>
		/// Conversation mode; the per-step settings live in ParamEnv.mode.
		/// </summary>
		TALK,		//普通話
		STORY,		//描繪漫畫調的故事
	}

	//再生するもの
	public enum SEL_NODE {
		TALK, 
		STILL,
		SELECT,
	}
	
	//將ボタンの用途
	public enum BUTTON_KIND {
		/// <summary>
		/// Values are spaced in tens, so code that stores or compares them must use these numbers,
		/// not the order they appear in.
		/// </summary>
		NON = 0,
		SCREEN = 10,		//接著,如果按下畫面.
		SELECT = 20,		//分支
	}
	
	//ダイアログのアイコンの種類
	public enum ICON_KIND {
		NOTHING = 0,
		NOTE = 1,			//音符
		HEART,				//ハート
		SWEAT,				//汗
		ANGER,				//怒り
		EXCLAMATION,		//感嘆符
		QUESTION,			//疑問符
		ELECTRIC,			//電球
		/// <summary>
		/// End marker, not a real icon, so it must stay last.
		/// </summary>
		MAX,
	}
	
	//吹き出しの用途
	public enum BALLOON_KIND {
		/// <summary>
		/// Negative so it stays apart from NOTHING, which is a shown state with no balloon.
		/// </summary>
		HIDDEN = -1,		//非表表示状態を表す
		NOTHING = 0,		//何もない.
		NORMAL = 1,			//小波特.(会話的气球)
		SITUATION,			//大ゴマ用(セリフのないト書き的物)
		STRONGER,			//強調言い回し(富語)
		CRY,				//叫び吹き出し
		SPECULATION,		//推測吹き出し1（波線
		CONCEPT,			//噂吹き出し(■)
		MYSTERY,			//噂吹き出し(？)
		CONCEPT2,			//２個粒（■）
		MYSTERY2,			//２個粒状(?)
		/// <summary>
		/// End marker, not a real balloon, so it must stay last.
		/// </summary>
		MAX,				//終端 
	}
	
	//このようにスクリプトを進める構造体
	public struct ParamEnv {
		public MODE_ID	mode;			//ダイアログのモード
		public SEL_NODE nkind;
		public bool 	dir;			//真：左,偽：右
		public int 		id;				//将表示的人物的ID ※id 0表話的
		public int 		face;			//将表示卡纳的表情类型
		public ICON_KIND sicon;			//表示的图标
		public float	wait;			//到下次之间时间
	}
}
