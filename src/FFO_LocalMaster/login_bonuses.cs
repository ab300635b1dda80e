using System;
using System.Xml.Serialization;

namespace FFO_LocalMaster
{
	/// <summary>
	/// Local master table login_bonuses (data/Resources/LocalMaster/login_bonuses.xml): the "login_bonus" rows.
	/// </summary>
	[Serializable]
	public class login_bonuses
	{
		[XmlElement( "login_bonus" )]
		public login_bonusesLogin_bonus[] Items;
	}
}
