using System;
using System.Xml.Serialization;

namespace FFO_LocalMaster
{
	/// <summary>
	/// One "items" entry of questsQuest.
	/// </summary>
	[Serializable]
	public class questsQuestItems
	{
		[XmlArrayItem( "item" )]
		public item[] drops;
		[XmlArrayItem( "item" )]
		public item[] parts;
	}
}
