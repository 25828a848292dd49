/*
 * Connects the engine's social calls to Google Play Games leaderboards and achievements, and to
 * Facebook login. When the game client is not available, the show and query methods start a
 * connection and park a retry in OnSignIn, and submitted scores are queued in _LeaderboardEntries.
 * After the SignInSucceeded event, LoadSocialData reloads achievements from the service, pushes
 * progress from SocialManager.Achievements, submits queued scores and then runs the parked action.
 * Achievement calls are skipped while the client is unavailable and for ids starting with "Test".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Gms.Games;
using Android.Gms.Games.Achievement;
using Android.Gms.Games.LeaderBoard;
using Android.Runtime;
using Kraken.Core.Events;
using Kraken.Core.Social;
using Xamarin.Facebook;
using Xamarin.Facebook.Login;
using Object = Java.Lang.Object;

namespace Kraken.Android.Social
{
	/// <summary>
	/// Preserve with AllMembers keeps the Xamarin linker from stripping members of this type.
	/// </summary>
	[Preserve( AllMembers = true )]
	public class SocialHandler : Kraken.Core.Social.SocialHandler
	{
		/// <summary>
		/// Request codes passed to StartActivityForResult so each Play Games screen can be told
		/// apart.
		/// </summary>
		private const Int32 REQUEST_ACHIEVEMENTS = 9004;
		private const Int32 REQUEST_ALL_LEADERBOARDS = 9003;
		private const Int32 REQUEST_LEADERBOARDS = 9002;

		/// <summary>
		/// Local snapshot of one Play Games achievement, filled by LoadSocialData; Id and
		/// Incremental are fixed, and the other fields can change.
		/// </summary>
		private struct AndroidAchievement
		{
			public readonly String Id;
			public readonly Boolean Incremental;
			public String Name;
			public Int32 CurrentStep;
			public Boolean Unlocked;

			public AndroidAchievement(String id, String name, Boolean increment, Int32 step, Boolean unlocked)
			{
				Id = id;
				Incremental = increment;
				CurrentStep = step;
				Unlocked = unlocked;
				Name = name;
			}
		}

		private readonly List< AndroidAchievement > _Achievements = new List< AndroidAchievement >();

		private struct AndroidLeaderboardEntry
		{
			public readonly String Id;
			public readonly Int64 Value;

			public AndroidLeaderboardEntry(String id, Int64 value)
			{
				Id = id;
				Value = value;
			}
		}

		/// <summary>
		/// Scores submitted while the client was unavailable, holding at most one entry per
		/// leaderboard id; LoadSocialData submits and removes them.
		/// </summary>
		private readonly List< AndroidLeaderboardEntry > _LeaderboardEntries = new List< AndroidLeaderboardEntry >();

		/// <summary>
		/// Holds a single pending action for after sign-in; each new request overwrites the
		/// previous one instead of queuing it.
		/// </summary>
		private Action OnSignIn;

		internal static ICallbackManager FacebookCallbackManager;

		public override void Init()
		{
			// The handler is hooked only if the event is already registered in EventsService;
			// otherwise no sign-in hook is added.
			if(EventsService.IsEventRegistered(Defined.Social.SignInSucceeded))
			{
				EventsService.HookEvent( Defined.Social.SignInSucceeded , OnSignInSucceed );
			}
		}

		public override void Dispose()
		{
			if(EventsService.IsEventRegistered(Defined.Social.SignInSucceeded))
			{
				EventsService.UnHookEvent( Defined.Social.SignInSucceeded , OnSignInSucceed );
			}
		}

		public override void ShowLeaderboards()
		{
			// The same pattern appears in ShowLeaderboard, ShowAchievements and
			// GetLeaderboardEntries: if the client is unavailable, start connecting and retry this
			// same call after sign-in; otherwise open the screen right away.
			if( !KrakenActivity.GetSingleton().ClientAvailable() )
			{
				KrakenActivity.GetSingleton().ConnectGameClient();
				OnSignIn = ShowLeaderboards;
			}
			else
			{
				Intent intent = GamesClass.Leaderboards.GetAllLeaderboardsIntent( KrakenActivity.GetSingleton().Client );
				KrakenActivity.GetSingleton().StartActivityForResult( intent , REQUEST_ALL_LEADERBOARDS );
			}
		}

		public override void ShowLeaderboard(String androidId , String iOsId)
		{
			if( !KrakenActivity.GetSingleton().ClientAvailable() )
			{
				KrakenActivity.GetSingleton().ConnectGameClient();
				OnSignIn = () =>
				           {
					           ShowLeaderboard( androidId , iOsId );
				           };
			}
			else
			{
				Intent intent = GamesClass.Leaderboards.GetLeaderboardIntent( KrakenActivity.GetSingleton().Client , androidId );
				KrakenActivity.GetSingleton().StartActivityForResult( intent , REQUEST_LEADERBOARDS );
			}
		}

		public override void ShowAchievements()
		{
			if( !KrakenActivity.GetSingleton().ClientAvailable() )
			{
				KrakenActivity.GetSingleton().ConnectGameClient();
				OnSignIn = ShowAchievements;
			}
			else
			{
				// A further check: even when the client is reported available, nothing is shown
				// unless it is also connected.
				if( !KrakenActivity.GetSingleton().Client.IsConnected )
				{
					return;
				}

				Intent intent = GamesClass.Achievements.GetAchievementsIntent( KrakenActivity.GetSingleton().Client );

				KrakenActivity.GetSingleton().StartActivityForResult( intent , REQUEST_ACHIEVEMENTS );
			}
		}

		public override void SetLeaderboardProgress(String androidId , String iOsId , Int64 score)
		{
			if( !KrakenActivity.GetSingleton().ClientAvailable() )
			{
				// Replaces any queued score for the same leaderboard, so only the latest value is
				// sent after sign-in; iOsId is not used on Android.
				if(_LeaderboardEntries.Any(s => s.Id == androidId))
				{
					_LeaderboardEntries.RemoveAll(s => s.Id == androidId);
				}

				_LeaderboardEntries.Add(new AndroidLeaderboardEntry(androidId, score));
			}
			else
			{
				GamesClass.Leaderboards.SubmitScoreImmediate( KrakenActivity.GetSingleton().Client , androidId , score );
			}
		}

		public override void GetLeaderboardEntries(String androidId , String iOsId , Action< LeaderBoardEntry[] > action , Int32 numEntries)
		{
			if( !KrakenActivity.GetSingleton().ClientAvailable() )
			{
				KrakenActivity.GetSingleton().ConnectGameClient();
				OnSignIn = () =>
				           {
					           GetLeaderboardEntries( androidId , iOsId , action , numEntries );
				           };
			}
			else
			{
				Task< ILeaderboardsLoadScoresResult > scores = LoadTopScores( androidId , numEntries );

				// Blocks on the load task, and action is not called when the result is null. Rank
				// and raw score are cast from Int64 to Int32.
				ILeaderboardsLoadScoresResult result = scores.Result;
				if( result != null )
				{
					action( result.Scores.Select( leaderboardScore => new LeaderBoardEntry()
					                                                  {
						                                                  PlayerName = leaderboardScore.ScoreHolderDisplayName ,
						                                                  Position = (Int32)leaderboardScore.Rank ,
						                                                  Score = (Int32)leaderboardScore.RawScore
					                                                  } ).ToArray() );
				}
			}
		}

		public override void ConnectToService()
		{
			if( !KrakenActivity.GetSingleton().ClientAvailable() )
			{
				KrakenActivity.GetSingleton().ConnectGameClient();
			}
		}

		public override void UpdateAchievementProgress(Achievement achievement , Single percentageProgress)
		{
			if(achievement.AndroidId.StartsWith("Test"))
			{
				return;
			}

			if(!KrakenActivity.GetSingleton().ClientAvailable())
			{
				return;
			}

			// When the id is not in the loaded list, FirstOrDefault yields a default struct with
			// CurrentStep 0 and Incremental false.
			AndroidAchievement singleAchievement = _Achievements.FirstOrDefault( s => s.Id == achievement.AndroidId );

			// The percentage is truncated to a step count, so 42.7 becomes 42. A step of 0, or one
			// equal to the last known step, sends nothing.
			Int32 step = (Int32)percentageProgress;

			if( step == singleAchievement.CurrentStep || step == 0 )
			{
				return;
			}

			singleAchievement.CurrentStep = step;

			GamesClass.Achievements.SetSteps( KrakenActivity.GetSingleton().Client , achievement.AndroidId , singleAchievement.CurrentStep );
		}

		public override void AwardAchievement(Achievement achievement , Single percentageProgress)
		{
			if( achievement.AndroidId.StartsWith( "Test" ) )
			{
				return;
			}

			if( !KrakenActivity.GetSingleton().ClientAvailable() )
			{
				return;
			}

			AndroidAchievement singleAchievement = _Achievements.FirstOrDefault( s => s.Id == achievement.AndroidId );
			singleAchievement.Unlocked = true;

			// Incremental achievements are completed by setting their steps to percentageProgress,
			// which is 100 when called from LoadSocialData; other achievements are unlocked
			// directly.
			if( singleAchievement.Incremental )
			{
				GamesClass.Achievements.SetSteps( KrakenActivity.GetSingleton().Client , achievement.AndroidId , (Int32)percentageProgress );
			}
			else
			{
				GamesClass.Achievements.Unlock( KrakenActivity.GetSingleton().Client , achievement.AndroidId );
			}
		}

		private void OnSignInSucceed(object data)
		{
			LoadSocialData();
		}

		public async Task LoadSocialData()
		{
			// Waits for the forced reload of achievements; a null result leaves the previous list
			// in place.
			IAchievementsLoadAchievementsResult achievementsScores = LoadAchievements().Result;
			if( achievementsScores != null )
			{
				_Achievements.Clear();
				IList< IAchievement > achievements = achievementsScores.Achievements;
				foreach( IAchievement singleAchievements in achievements )
				{
					Boolean isIncremental = singleAchievements.Type == IAchievement.TypeIncremental;
					Int32 current = isIncremental ? singleAchievements.CurrentSteps : 0;
					Boolean isUnlocked = singleAchievements.State == IAchievement.StateUnlocked;

					String achievementName = singleAchievements.Name;

					_Achievements.Add( new AndroidAchievement( singleAchievements.AchievementId , achievementName , isIncremental , current , isUnlocked ) );
				}
			}


			// An engine achievement whose value has reached its last target is awarded, and one
			// with any positive value gets a progress update instead.
			foreach(Achievement achievement in SocialManager.Achievements)
			{
				if (achievement.CurrentValue >= achievement.TargetValues.Last())
				{
					AwardAchievement(achievement, 100);
				}
				else if (achievement.CurrentValue > 0)
				{
					UpdateAchievementProgress(achievement, (Single)(achievement.CurrentValue / achievement.TargetValues.Last()) * 100);
				}
			}

			// Iterates over a copy so entries can be removed from the list inside the loop; each
			// one goes through SetLeaderboardProgress with its Android id passed for both ids.
			foreach(AndroidLeaderboardEntry entry in _LeaderboardEntries.ToList())
			{
				SetLeaderboardProgress(entry.Id, entry.Id, entry.Value);
				_LeaderboardEntries.Remove(entry);
			}

			// Runs after achievements and leaderboards have been synced, and is cleared first, so it
			// runs only once.
			Action onSignIn = OnSignIn;
			OnSignIn = null;
			onSignIn?.Invoke();
		}

		private async Task< IAchievementsLoadAchievementsResult > LoadAchievements()
		{
			// Passing true asks the service for fresh data rather than cached results.
			return await GamesClass.Achievements.LoadAsync( KrakenActivity.GetSingleton().Client , true );
		}

		private async Task< ILeaderboardsLoadScoresResult > LoadTopScores(String androidId , Int32 numEntries)
		{
			// Loads the top numEntries all-time public scores, again with a forced reload.
			return await GamesClass.Leaderboards.LoadTopScoresAsync( KrakenActivity.GetSingleton().Client , androidId , LeaderboardVariant.TimespanAllTime , LeaderboardVariant.CollectionPublic , numEntries , true );
		}

		public override void LoginFacebook(String appId , List< String > permissions , Action onLogin)
		{
			// The login action is stored in OnSignIn as well, so it also runs from OnInitialized
			// or after the next Play Games sign-in.
			OnSignIn = onLogin;

			FacebookSdk.ApplicationId = appId;
			// onLogin runs when the login succeeds, not when the SDK finishes initializing; the
			// activity hands its results to the callback manager kept here.
			FacebookSdk.SdkInitialize( KrakenActivity.GetSingleton() , new FacebookCallbackHandler( null ) );
			FacebookCallbackManager = CallbackManagerFactory.Create();
			LoginManager.Instance.RegisterCallback( FacebookCallbackManager , new FacebookCallback( onLogin ) );
			LoginManager.Instance.LogInWithReadPermissions( KrakenActivity.GetSingleton() , permissions );
		}

		/// <summary>
		/// Runs the pending OnSignIn action without clearing it, unlike LoadSocialData.
		/// </summary>
		public void OnInitialized()
		{
			OnSignIn?.Invoke();
		}

		/// <summary>
		/// Adapter for the SDK's initialize callback; it derives from Java.Lang.Object so it can be
		/// passed to the Java side.
		/// </summary>
		private class FacebookCallbackHandler : Object , FacebookSdk.IInitializeCallback
		{
			private readonly Action _OnComplete;
			public FacebookCallbackHandler(Action onComplete)
			{
				_OnComplete = onComplete;
			}
			public void OnInitialized()
			{
				_OnComplete?.Invoke();
			}
		}

		/// <summary>
		/// Login callback in which only success runs the action; cancel and error do nothing.
		/// </summary>
		private class FacebookCallback : Object , IFacebookCallback
		{
			private readonly Action _OnLogin;
			public FacebookCallback(Action onLogin)
			{
				_OnLogin = onLogin;
			}
			public void OnCancel()
			{
			}

			public void OnError(FacebookException p0)
			{
			}

			public void OnSuccess(Object p0)
			{
				_OnLogin?.Invoke();
			}
		}
	}
}
