using System;
using System.Xml.Serialization;

namespace FFO_LocalMaster
{
	/// <summary>
	/// One "item" entry of unit_growsUnit_grow.
	/// </summary>
	[Serializable]
	public class unit_growsUnit_growItem
	{
		public int mana;
		[XmlArrayItem( "soul" )]
		public unit_growsUnit_growItemSoul[] souls;
	}
}
