using System;
using System.Xml.Serialization;

namespace FFO_LocalMaster
{
	/// <summary>
	/// Local master table weapons (data/Resources/LocalMaster/weapons.xml): the "weapon" rows.
	/// </summary>
	[Serializable]
	public class weapons
	{
		[XmlElement( "weapon" )]
		public weaponsWeapon[] Items;
	}
}
