// Stand-in for the Photon client library (ExitGames.Client.Photon): the property table that PUN sends
// for rooms and players, and the operation response type that the PUN callbacks name.
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
	/// <summary>A Dictionary whose indexer gives null for a missing key, as Photon's Hashtable does.</summary>
	public class Hashtable : Dictionary<object, object>
	{
		public new object this[object key]
		{
			get
			{
				object value;
				TryGetValue(key, out value);
				return value;
			}
			set { base[key] = value; }
		}
	}

	public class OperationResponse
	{
	}
}
