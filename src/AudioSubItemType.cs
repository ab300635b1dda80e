/*
 * Tells whether an audio sub-item refers to a clip or to another item.
 */
using UnityEngine;



#region パブリック列挙型宣言


public enum AudioSubItemType
{
	Clip,
	
	Item,
}
#endregion
