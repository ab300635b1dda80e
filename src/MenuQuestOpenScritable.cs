using UnityEngine;

/// <summary>
/// クエイストマップ解放したいクエスト
/// </summary>
public class MenuQuestOpenScritable : ScriptableObject
{
    /// <summary>
    /// Extra has no state of its own here, so a difficulty can be unlocked only as Normal or Hard.
    /// </summary>
    public enum OpenState
    {
        None,		// 未開放
        Normal,		// normal
        Hard,		// hard
    }
    /// <summary>
    /// どのバトルをしたら解放するか
    /// </summary>
    [System.Serializable]
    public class OpenInfo
    {
        /// <summary>
        /// Single and Coop pick which battle modes trigger the unlock; with both false this entry
        /// unlocks nothing.
        /// </summary>
        public bool                  Single;    //!< シングルなら開放
        public bool                    Coop;    //!< Coopなら開放
        public OpenState               Open;    //!< 解放するモード
    }

    /// <summary>
    /// クエストの開放者情報
    /// </summary>
    [System.Serializable]
    public class QuestInfo
    {
        public int                       ID;    //!< キーとして使うエリアID
        public OpenInfo			     Normal;    //!< Normalのエリアを解放するのに必要な情報
        public OpenInfo				   Hard;    //!< Hardのエリアを解放に必要な情報
        public OpenInfo				  Extra;    //!< Extraのエリアを解放に必要な情報
    }

    // QuestIDの配列(ダイアログ表示順に合わせる！)
    public QuestInfo[] Data;
}
