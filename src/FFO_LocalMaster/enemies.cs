using System;
using System.Xml.Serialization;

namespace FFO_LocalMaster
{
	/// <summary>
	/// Local master table enemies (data/Resources/LocalMaster/enemies.xml): the "enemy" rows.
	/// </summary>
	[Serializable]
	public class enemies
	{
		[XmlElement( "enemy" )]
		public enemiesEnemy[] Items;
	}
}
