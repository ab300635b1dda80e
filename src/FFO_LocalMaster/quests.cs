using System;
using System.Xml.Serialization;

namespace FFO_LocalMaster
{
	/// <summary>
	/// Local master table quests (data/Resources/LocalMaster/quests.xml): the "quest" rows.
	/// </summary>
	[Serializable]
	public class quests
	{
		[XmlElement( "quest" )]
		public questsQuest[] Items;
	}
}
