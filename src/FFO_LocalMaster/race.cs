using System;
using System.Xml.Serialization;

namespace FFO_LocalMaster
{
	/// <summary>
	/// One "race" entry of questsQuest.
	/// </summary>
	[Serializable]
	public class race
	{
		[XmlElement( "race" )]
		public string race1;
		public int is_boss;
	}
}
