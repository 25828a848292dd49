// Stand-in for Google Play Games (Android.Gms.*): sign-in always succeeds for one local player; achievements and leaderboard scores are kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Gms.Common.Apis;
using Android.Gms.Games.Achievement;
using Android.Gms.Games.LeaderBoard;

namespace Android.Gms.Common
{
	public class ConnectionResult : Java.Lang.Object
	{
		public const int Success = 0;
		public const int SignInRequired = 4;

		public ConnectionResult(int errorCode) { ErrorCode = errorCode; }

		public int ErrorCode { get; }

		/// <summary>
		/// This is always false here and StartResolutionForResult does nothing, while in Play
		/// services a result with a resolution starts the screen that fixes it, such as sign-in.
		/// </summary>
		public bool HasResolution => false;

		public void StartResolutionForResult(Activity activity, int requestCode) { }
	}

	public class GoogleApiAvailability : Java.Lang.Object
	{
		public static GoogleApiAvailability Instance { get; } = new GoogleApiAvailability();

		/// <summary>
		/// Every device gets success here, while Play services checks that it is installed and
		/// current.
		/// </summary>
		public int IsGooglePlayServicesAvailable(Context context) { return ConnectionResult.Success; }

		public string GetErrorString(int errorCode) { return errorCode == ConnectionResult.Success ? "SUCCESS" : "ERROR " + errorCode; }
	}
}

namespace Android.Gms.Common.Apis
{
	public class Api : Java.Lang.Object
	{
		internal Api(string name) { Name = name; }

		public string Name { get; }
	}

	public class Scope : Java.Lang.Object
	{
		internal Scope(string uri) { Uri = uri; }

		public string Uri { get; }
	}

	public class GoogleApiClient : Java.Lang.Object
	{
		public interface IConnectionCallbacks : Runtime.IJavaObject
		{
			void OnConnected(Bundle connectionHint);

			void OnConnectionSuspended(int cause);
		}

		public interface IOnConnectionFailedListener : Runtime.IJavaObject
		{
			void OnConnectionFailed(ConnectionResult result);
		}

		readonly Context _Context;
		readonly IConnectionCallbacks _Callbacks;

		GoogleApiClient(Context context, IConnectionCallbacks callbacks, string accountName)
		{
			_Context = context;
			_Callbacks = callbacks;
			AccountName = string.IsNullOrEmpty(accountName) ? "player@localhost" : accountName;
		}

		internal string AccountName { get; }

		public bool IsConnected { get; private set; }

		public bool IsConnecting { get; private set; }

		/// <summary>Connects at once; OnConnected arrives on the UI thread.</summary>
		public void Connect()
		{
			// When the context is not an activity, OnConnected runs before Connect returns,
			// whereas Play services calls back later; the failure listener is never called.
			if (IsConnected || IsConnecting) return;
			IsConnecting = true;
			Action done = () =>
			{
				IsConnecting = false;
				IsConnected = true;
				_Callbacks?.OnConnected(null);
			};
			if (_Context is Activity activity) activity.RunOnUiThread(done);
			else done();
		}

		public void Disconnect()
		{
			IsConnected = false;
			IsConnecting = false;
		}

		public class Builder : Java.Lang.Object
		{
			readonly Context _Context;
			readonly IConnectionCallbacks _Callbacks;
			string _Account;

			public Builder(Context context, IConnectionCallbacks callbacks, IOnConnectionFailedListener failedListener)
			{
				_Context = context;
				_Callbacks = callbacks;
			}

			/// <summary>
			/// APIs and scopes are dropped, so Build succeeds with none, while the Play services
			/// builder throws when no API was added.
			/// </summary>
			public Builder AddApi(Api api) { return this; }

			public Builder AddScope(Scope scope) { return this; }

			public Builder SetGravityForPopups(int gravity) { return this; }

			public Builder SetAccountName(string accountName) { _Account = accountName; return this; }

			public GoogleApiClient Build() { return new GoogleApiClient(_Context, _Callbacks, _Account); }
		}
	}
}

namespace Android.Gms.Games
{
	public static class GamesClass
	{
		public static readonly Api API = new Api("Games.API");
		public static readonly Scope ScopeGames = new Scope("https://www.googleapis.com/auth/games");

		public static AchievementsApi Achievements { get; } = new AchievementsApi();

		public static LeaderboardsApi Leaderboards { get; } = new LeaderboardsApi();

		public static string GetCurrentAccountName(GoogleApiClient client) { return client.AccountName; }

		const string PlayerName = "Player";

		static void Connected(GoogleApiClient client)
		{
			if (client == null || !client.IsConnected) throw new InvalidOperationException("GoogleApiClient is not connected yet.");
		}

		public class AchievementsApi
		{
			readonly Dictionary<string, AchievementEntry> _Entries = new Dictionary<string, AchievementEntry>();

			public Intent GetAchievementsIntent(GoogleApiClient client)
			{
				Connected(client);
				return new Intent("com.google.android.gms.games.VIEW_ACHIEVEMENTS");
			}

			AchievementEntry Entry(string id)
			{
				if (!_Entries.TryGetValue(id, out var e)) _Entries.Add(id, e = new AchievementEntry { AchievementId = id, Name = id });
				return e;
			}

			/// <summary>
			/// Here any id becomes incremental and unlocks at 100 steps, while Play Games takes an
			/// achievement's type and step total from its set-up and fails for an unknown id.
			/// </summary>
			public void SetSteps(GoogleApiClient client, string id, int numSteps)
			{
				Connected(client);
				lock (_Entries)
				{
					var e = Entry(id);
					e.Type = IAchievement.TypeIncremental;
					e.CurrentSteps = Math.Max(e.CurrentSteps, numSteps);
					if (e.CurrentSteps >= 100) e.State = IAchievement.StateUnlocked;
				}
			}

			public void Unlock(GoogleApiClient client, string id)
			{
				Connected(client);
				lock (_Entries) Entry(id).State = IAchievement.StateUnlocked;
			}

			public Task<IAchievementsLoadAchievementsResult> LoadAsync(GoogleApiClient client, bool forceReload)
			{
				Connected(client);
				lock (_Entries)
				{
					// Only achievements already stepped or unlocked are listed, while Play Games
					// lists every achievement the game defines.
					IList<IAchievement> list = _Entries.Values.Select(e => (IAchievement)e.Copy()).ToList();
					return Task.FromResult<IAchievementsLoadAchievementsResult>(new AchievementsResult { Achievements = list });
				}
			}
		}

		public class LeaderboardsApi
		{
			readonly Dictionary<string, long> _Best = new Dictionary<string, long>();

			public Intent GetAllLeaderboardsIntent(GoogleApiClient client)
			{
				Connected(client);
				return new Intent("com.google.android.gms.games.VIEW_LEADERBOARDS");
			}

			public Intent GetLeaderboardIntent(GoogleApiClient client, string leaderboardId)
			{
				Connected(client);
				return new Intent("com.google.android.gms.games.VIEW_LEADERBOARD_SCORES").PutExtra("leaderboardId", leaderboardId);
			}

			/// <summary>Keeps the player's best score per board.</summary>
			public void SubmitScoreImmediate(GoogleApiClient client, string leaderboardId, long score)
			{
				Connected(client);
				lock (_Best)
				{
					// Higher always counts as better and no timespan is kept, unlike Play Games
					// boards, which can rank lower scores first and reset daily or weekly.
					if (!_Best.TryGetValue(leaderboardId, out var best) || score > best) _Best[leaderboardId] = score;
				}
			}

			/// <summary>Only the local player is on the board.</summary>
			public Task<ILeaderboardsLoadScoresResult> LoadTopScoresAsync(GoogleApiClient client, string leaderboardId, int span, int leaderboardCollection, int maxResults, bool forceReload)
			{
				Connected(client);
				var scores = new List<ILeaderboardScore>();
				lock (_Best)
				{
					if (maxResults > 0 && _Best.TryGetValue(leaderboardId, out var best))
						scores.Add(new ScoreEntry { ScoreHolderDisplayName = PlayerName, Rank = 1, RawScore = best });
				}
				return Task.FromResult<ILeaderboardsLoadScoresResult>(new ScoresResult { Scores = scores });
			}
		}

		class AchievementEntry : Java.Lang.Object, IAchievement
		{
			public string AchievementId { get; set; }
			public string Name { get; set; }
			public int Type { get; set; } = IAchievement.TypeStandard;
			public int State { get; set; } = IAchievement.StateRevealed;
			public int CurrentSteps { get; set; }

			public AchievementEntry Copy() { return (AchievementEntry)MemberwiseClone(); }
		}

		class AchievementsResult : Java.Lang.Object, IAchievementsLoadAchievementsResult
		{
			public IList<IAchievement> Achievements { get; set; }
		}

		class ScoreEntry : Java.Lang.Object, ILeaderboardScore
		{
			public string ScoreHolderDisplayName { get; set; }
			public long Rank { get; set; }
			public long RawScore { get; set; }
		}

		class ScoresResult : Java.Lang.Object, ILeaderboardsLoadScoresResult
		{
			public IEnumerable<ILeaderboardScore> Scores { get; set; }
		}
	}
}

namespace Android.Gms.Games.Achievement
{
	public interface IAchievement : Runtime.IJavaObject
	{
		const int TypeStandard = 0;
		const int TypeIncremental = 1;
		const int StateUnlocked = 0;
		const int StateRevealed = 1;
		const int StateHidden = 2;

		string AchievementId { get; }
		string Name { get; }
		int Type { get; }
		int State { get; }
		int CurrentSteps { get; }
	}

	public interface IAchievementsLoadAchievementsResult : Runtime.IJavaObject
	{
		IList<IAchievement> Achievements { get; }
	}
}

namespace Android.Gms.Games.LeaderBoard
{
	public static class LeaderboardVariant
	{
		public const int TimespanDaily = 0;
		public const int TimespanWeekly = 1;
		public const int TimespanAllTime = 2;
		public const int CollectionPublic = 0;
		public const int CollectionSocial = 1;
	}

	public interface ILeaderboardScore : Runtime.IJavaObject
	{
		string ScoreHolderDisplayName { get; }
		long Rank { get; }
		long RawScore { get; }
	}

	public interface ILeaderboardsLoadScoresResult : Runtime.IJavaObject
	{
		IEnumerable<ILeaderboardScore> Scores { get; }
	}
}
