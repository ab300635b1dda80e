/*
 * Plays menu sound effects by mapping each SoundType value to a clip name and passing it to
 * AudioController.Play, returning the AudioObject it gives back. The mapping is positional:
 * SoundName is indexed by the enum's integer value, so both lists must keep the same order and
 * length.
 */
using NORVIRIX;


public class MenuSoundManager
{
	/// <summary>
	/// Adding, removing or reordering a member here shifts every later index into SoundName, so the
	/// matching string has to go in at the same position there.
	/// </summary>
	public enum SoundType
	{
		None,
		Back,
		Yes,
		No,
		Footer,
		Yes_S,
		Yes_M,
		Sortie,
		Fail,
		Scroll,
		WindowOpen,
		WindowClose,


        SugorokuDice,
		SugorokuRun,
		SugorokuStop,
		SugorokuSP,
		SugorokuFacility,
		SugorokuFriend,
		SugorokuPut,
		SugorokuBonus,

		GachaCrystalLoop,
		GachaSetCrystalDrop,
		GachaMachineStart,
		GachaMachineDive,
		GachaFaceAppear,
		GachaRunHoodman,
		GachaOutHoodman,
		GachaPreviewCharacter,
		GachaViewCharacter,
		GachaCrystalPool,
		GachaStarCount,
        System_TapToStart,

	    System_CheckBox,

        StrengthenUnit_Soul,
        StrengthenUnit_Aura,

        StrengthenUnit_Unlock,

        RadioChat_Select,
        RadioChat_IncomingChat,

		// Awaken
		Awaken_FallIcon,
		Awaken_SparkIcon,
		Awaken_KimePose,
		Awaken_RiseGauge,
		Awaken_Complete,

		// 継承
		Succession_UnitToIcon,

		Succession_FallIcon,

		Succession_RiseIcon,

		Succession_Complete,

		Succession_SetAbilityIcon,
	}

    /// <summary>
    /// Index 0 pairs with None, and Yes and Yes_S both map to System_Button_Yes_S; for example
    /// SoundType.Scroll has value 9 and picks System_Window_Scroll.
    /// </summary>
    static readonly string[] SoundName =
    {
        string.Empty,
		"System_Back",
		"System_Button_Yes_S",
		"System_Button_No",
		"System_Footer",


		"System_Button_Yes_S",
		"System_Button_Yes_M",
		"System_Sortie",
		"System_Fail",
		"System_Window_Scroll",
		"System_Window_Open",
		"System_Window_Close",

		"Sugoroku_Dice",
		"Sugoroku_Run",
		"Sugoroku_Stop",
		"Sugoroku_Stop_SP",
		"Sugoroku_Stop_Facility",
		"Sugoroku_FriendBonus",
		"Sugoroku_Facility_Put",
		"Sugoroku_AroundBonus",


		"Gatya_Crystal_Loop",
		"Gatya_SetCrystal_Drop",
		"Gatya_MachineStart",
		"Gatya_MachineDive",
		"Gatya_FaceAppear",
		"Gatya_RunHoodman",
		"Gatya_OutHoodman",
		"Gatya_PreviewCharacter",
		"Gatya_ViewCharacter",
		"Gatya_Crystal_pool",
		"Gatya_StarCount",
		"System_TapToStart",


        "System_CheckBox",


		"StrengthenUnit_Soul",
		"StrengthenUnit_Aura",

		"StrengthenUnit_Unlock",

		"RadioChat_Select",
		"RadioChat_IncomingChat",

		"Awaken_FallIcon",
		"Awaken_SparkIcon",
		"Awaken_KimePose",
		"Awaken_RiseGauge",
		"Awaken_Complete",

		"Succession_UnitToIcon",
		"Succession_FallIcon",
		"Succession_RiseIcon",
		"Succession_Complete",
		"Succession_SetAbilityIcon",
    };


    /// <summary>
    /// A value cast from outside the enum's range gives an index outside the array and throws
    /// IndexOutOfRangeException.
    /// </summary>
    public static AudioObject Play( SoundType _soundType) {
        return AudioController.Play(SoundName[(int)_soundType]);
    }
}
