using System;
using System.Xml.Serialization;

namespace FFO_LocalMaster
{
	/// <summary>
	/// Local master table armor_parameters (data/Resources/LocalMaster/armor_parameters.xml): the "armor_parameter" rows.
	/// </summary>
	[Serializable]
	public class armor_parameters
	{
		[XmlElement( "armor_parameter" )]
		public armor_parametersArmor_parameter[] Items;
	}
}
