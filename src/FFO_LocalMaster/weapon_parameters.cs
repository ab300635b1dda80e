using System;
using System.Xml.Serialization;

namespace FFO_LocalMaster
{
	/// <summary>
	/// Local master table weapon_parameters (data/Resources/LocalMaster/weapon_parameters.xml): the "weapon_parameter" rows.
	/// </summary>
	[Serializable]
	public class weapon_parameters
	{
		[XmlElement( "weapon_parameter" )]
		public weapon_parametersWeapon_parameter[] Items;
	}
}
