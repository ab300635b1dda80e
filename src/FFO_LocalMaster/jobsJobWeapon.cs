using System;
using System.Xml.Serialization;

namespace FFO_LocalMaster
{
	/// <summary>
	/// One "weapon" entry of jobsJob.
	/// </summary>
	[Serializable]
	public class jobsJobWeapon
	{
		[XmlText]
		public int Value;
	}
}
