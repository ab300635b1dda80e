using System;

namespace FFO_LocalMaster
{
	/// <summary>
	/// One "login_bonus" row of the login_bonuses table.
	/// </summary>
	[Serializable]
	public class login_bonusesLogin_bonus
	{
		public int id;
	}
}
