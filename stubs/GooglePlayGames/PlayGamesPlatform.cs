// Stand-in for the Google Play Games plugin (GooglePlayGames.PlayGamesPlatform): the service is not
// reachable, so the user stays signed out and no achievement progress is accepted.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.Impl;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform
	{
		static PlayGamesPlatform instance;
		readonly LocalUser user = new LocalUser();

		public static bool DebugLogEnabled { get; set; }

		public static PlayGamesPlatform Instance
		{
			get { return instance ?? (instance = new PlayGamesPlatform()); }
		}

		/// <summary>Makes this the platform that UnityEngine.Social uses.</summary>
		public static PlayGamesPlatform Activate()
		{
			Social.Active = Instance;
			return Instance;
		}

		public ILocalUser localUser
		{
			get { return user; }
		}

		public void ShowAchievementsUI()
		{
		}

		/// <summary>Signed out: the report is refused.</summary>
		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			callback?.Invoke(user.authenticated);
		}
	}
}
