using System;
using System.Xml.Serialization;

namespace FFO_LocalMaster
{
	/// <summary>
	/// One "unit_grow" row of the unit_grows table.
	/// </summary>
	[Serializable]
	public class unit_growsUnit_grow
	{
		public int id;
		[XmlArrayItem( "item" )]
		public unit_growsUnit_growItem[] items;
	}
}
