/*
 * Lists the ways an audio item picks its sub-items: disabled, random, in sequence, or several at
 * once.
 */
using UnityEngine;



#region パブリック列挙型宣言

public enum AudioPickSubItemMode
{
	Disabled,
	
	Random,
	
	RandomNotSameTwice,
	
	Sequence,
	
	SequenceWithRandomStart,
	
	AllSimultaneously,
	
	TwoSimultaneously,
	
	StartLoopSequenceWithFirst,
	
	RandomNotSameTwiceOddsEvens,
}
#endregion
