// Stand-in for the CloudOnce plug-in (Trollpants.CloudOnce): a plain stand-in of a sign-in and cloud-save service
// that is never signed in: no player, sign-in fails, loads report nothing or failure, saves and score submits do nothing.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SocialPlatforms;

namespace Trollpants.CloudOnce
{
	public static class Cloud
	{
		// Never raised: with no sign-in there are no new cloud values and no change of the signed-in state.
#pragma warning disable 67
		public static event UnityAction<string[]> OnNewCloudValues;
		public static event UnityAction<bool> OnSignedInChanged;
#pragma warning restore 67
		public static event UnityAction<bool> OnCloudLoadComplete;
		public static event UnityAction OnSignInFailed;

		public static bool IsSignedIn
		{
			get { return false; }
		}

		public static string PlayerID
		{
			get { return ""; }
		}

		public static string PlayerDisplayName
		{
			get { return ""; }
		}

		public static void LoadUsers(string[] userIds, Action<IUserProfile[]> callback)
		{
			if (callback != null)
				callback(new IUserProfile[0]);
		}

		internal static void SignIn()
		{
			if (OnSignInFailed != null)
				OnSignInFailed();
		}

		public static class Storage
		{
			public static void Load()
			{
				if (OnCloudLoadComplete != null)
					OnCloudLoadComplete(false);
			}

			public static void Save()
			{
			}
		}
	}

	// The values kept in the cloud save: here only in memory.
	public static class CloudVariables
	{
		public static string progress = "";
	}
}

namespace Trollpants.CloudOnce.Leaderboards
{
	public static class MultiplayerScores
	{
		public static void LoadScores(Action<IScore[]> callback)
		{
			if (callback != null)
				callback(new IScore[0]);
		}

		public static void SubmitScore(long score)
		{
		}
	}
}

namespace Trollpants.CloudOnce.QuickStart
{
	// The component that starts the service: Ini() signs in, which fails here.
	public class InitializeCloudOnce : MonoBehaviour
	{
		public static InitializeCloudOnce Instance { get; private set; }

		void Awake()
		{
			Instance = this;
		}

		public void Ini()
		{
			Cloud.SignIn();
		}
	}
}
