/*
 * Shows a leaderboard page that starts in a loading state and fills in rows when an asynchronous
 * fetch returns. The constructor builds the fixed elements and adds a platform leaderboard button
 * on iOS or Android only. It then requests entries through SocialManager, with UpdateLeaderBoard
 * as the callback. UpdateLeaderBoard and Dispose both take one static lock and share the _Disposed
 * flag, so a callback that arrives after disposal adds nothing. Results become a ContainerList
 * with one clipped row per entry.
 */
using System;

using Kraken.Core;
using Kraken.Core.Assets;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Input;
using Kraken.Core.Language;
using Kraken.Core.Layout;
using Kraken.Core.Social;

using OpenTK;

namespace CS.Core.GameClasses.Scenes
{
	/// <summary>
	/// Leaderboard scene.
	/// </summary>
	public class LeaderboardScreen : Scene
	{
		public readonly Button BackBtn;

		/// <summary>
		/// Initializes a new instance of the LeaderboardScreen class.
		/// </summary>
		public LeaderboardScreen()
			: base("LeaderboardScreen")
		{
			// The lock is held for the whole build, including the fetch request, so a callback
			// that fires at once waits until every field here is set.
			lock(_LockingObject)
			{
				BackBtn = new Button(LayoutOrders.GetZValue("LeaderboardBackBtn"),
					new Sprite("Graphics/List/Button_Back_ON.png"))
				{
					ParentAnchor = Anchor.GetAnchorByName("LeaderboardBackBtnContainerTL"),
					Visible = true
				};
				AddObjectToScene(BackBtn);
				
				Sprite background = new Sprite()
				{
					Texture = Game.MainSceneInstance.MapBackground.Texture,
					Z = LayoutOrders.GetZValue("MapBackground"),
					ParentAnchor = Anchor.GetAnchorByName("LeaderboardScreenRoot"),
					ScaleX = Game.MainSceneInstance.MapBackground.ScaleX,
					ScaleY = Game.MainSceneInstance.MapBackground.ScaleY,
					YOffset = -180.0f,
					Visible = true
				};
				AddObjectToScene(background);

				TextPrinter _credits = new TextPrinter(LayoutOrders.GetZValue("LeaderboardElementText"), "Graphics/Fonts/OutlinedFont")
					{
						HorizontalAlign = Sprite.HorizontalAlignment.LEFT,
						VerticalAlign = Sprite.VerticalAlignment.CENTER,
						TextContainer = Container.GetContainerByName("LeaderboardCreditContainer"),
						HorizontalSpacing = -4.0f,
						Visible = true
					};
				// Unlike the help page, the credit is printed with plain ToString, without group
				// separators.
				_credits.Text = Game.MainSceneInstance.CashBox.GetShownCredit().ToString();
				AddObjectToScene(_credits);

				// Starts hidden while holding the localized loading text; UpdateLeaderBoard sets
				// it hidden again once results arrive.
				_LeaderboardStatus = new TextPrinter(LayoutOrders.GetZValue("LeaderboardStatusTxt"), "Graphics/Fonts/OutlinedFont")
					{
						HorizontalAlign = Sprite.HorizontalAlignment.CENTER,
						VerticalAlign = Sprite.VerticalAlignment.CENTER,
						ParentAnchor = Anchor.GetAnchorByName("LeaderboardScreenContainerC"),
						Scale = 1.0f,
						Visible = false
					};
				_LeaderboardStatus.Text = LanguageManager.GetString("PurchaseLoading");
				AddObjectToScene(_LeaderboardStatus);
				Visible = true;

				// Both platform branches attach the same handler. In any other mode
				// _GameCenterButton stays null and no platform button is shown.
				if(GameCore.CurrentGameMode == GameCore.GameMode.IOS)
				{
					_GameCenterButton = new Button(LayoutOrders.GetZValue("LeaderboardStatusTxt"), new Sprite("Graphics/GameWide/Social/Game-Center-icon.png"))
						{
							ParentAnchor = Anchor.GetAnchorByName("LeaderBoardGameCenterButton"),
							Visible = true
						};
					_GameCenterButton.OnRelease += GameCenterButton_OnRelease;
					AddObjectToScene(_GameCenterButton);
				}
				else if(GameCore.CurrentGameMode == GameCore.GameMode.ANDROID)
				{
					_GameCenterButton = new Button(LayoutOrders.GetZValue("LeaderboardStatusTxt"), new Sprite("Graphics/GameWide/Social/GooglePlay.png"))
						{
							ParentAnchor = Anchor.GetAnchorByName("LeaderBoardGameCenterButton"),
							Visible = true,
							Offset = new Vector2(10.0f, 15.0f)
						};
					_GameCenterButton.OnRelease += GameCenterButton_OnRelease;
					AddObjectToScene(_GameCenterButton);
				}
				
				SocialManager.GetLeaderboardEntrys("GOOGLE_PLAY_LEADERBOARD_ID",
					"GAME_CENTER_LEADERBOARD_ID", UpdateLeaderBoard, 25);
			}
		}

		/// <summary>
		/// Disposes this instance of the LeaderboardScreen class.
		/// </summary>
		public override void Dispose()
		{
			// _Disposed is set under the same lock UpdateLeaderBoard uses, so a fetch that
			// finishes after this point returns before touching the scene.
			lock(_LockingObject)
			{
				_GameCenterButton = null;
				if(_LeaderboardList != null)
					_LeaderboardList.Dispose();
				_LeaderboardList = null;
				_Disposed = true;
				base.Dispose();
			}
		}

		/// <summary>
		/// Updates all objects in this scene.
		/// </summary>
		/// <param name="timeSinceLastUpdate">The time since the last update frame.</param>
		public override void Update(TimeSpan timeSinceLastUpdate)
		{/* none */}

		/// <summary>
		/// Static because it only asks SocialManager to open the platform leaderboard view and
		/// needs no instance state.
		/// </summary>
		private static void GameCenterButton_OnRelease(Button button)
		{
			SocialManager.ShowPlatformLeaderboards();
		}

		private void UpdateLeaderBoard(LeaderBoardEntry[] entries)
		{
			// GameCore's lock is taken before the object lock. On the disposed path it has to be
			// released by hand before returning, because the lock statement releases only
			// _LockingObject.
			GameCore.Lock();
			lock(_LockingObject)
			{
				if(_Disposed)
				{
					GameCore.UnLock();
					return;
				}
				// A null result is treated like an empty one: count is 0, the list is built with
				// no rows, and the loop is skipped.
				int count = entries == null ? 0 : entries.Length;
				_LeaderboardStatus.Visible = false;
				
				_LeaderboardList = new ContainerList(Anchor.GetAnchorByName("LeaderboardListContainerTL"), 1744.0f, 816.0f, 110.0f, 2, count, "_LeaderboardList_", 0.12f, 406.0f);
				for(int i = 0; i < count; i++)
				{
					// Row i of the list takes entry i, so the list's container count must equal
					// count for this indexing to hold.
					Container entry = _LeaderboardList.Containers[i];

					Sprite background = new Sprite(LayoutOrders.GetZValue("LeaderboardElementBg"),
						TextureManager.GetTexture("Graphics/Leaderboard/Leaderboard_Short.png"))
					{
						ParentAnchor = entry.TopLeftAnchor,
						ClipperState = true,
						Visible = true
					};
					// Every row element is clipped to the list's rectangle: its anchor position
					// cut to whole units, sized 1744 by 816. Rows outside that area are not drawn.
					background.ClipperBounds = new Vector4(
						(int)_LeaderboardList.ParentAnchor.X,
						(int)_LeaderboardList.ParentAnchor.Y,
						1744.0f,
						816.0f);
					AddObjectToScene(background);

					TextPrinter position = new TextPrinter(LayoutOrders.GetZValue("LeaderboardElementText"), "Graphics/Fonts/OutlinedFont")
					{
						ParentAnchor = entry.TopLeftAnchor,
						XOffset = 40.0f,
						Scale = 0.6f,
						YOffset = 15.0f,
						Text = entries[i].Position.ToString(),
						ClipperState = true,
						Visible = true
					};
					position.ClipperBounds = new Vector4(
						(int)_LeaderboardList.ParentAnchor.X,
						(int)_LeaderboardList.ParentAnchor.Y,
						1744.0f,
						816.0f);
					AddObjectToScene(position);
					
					// The name starts 70 units right of the row's left edge plus the printed
					// position's width. A position text 30 wide therefore puts the name at 100.
					TextPrinter playerName = new TextPrinter(LayoutOrders.GetZValue("LeaderboardElementText"), "Graphics/Fonts/OutlinedFont")
					{
						ParentAnchor = entry.TopLeftAnchor,
						Scale = 0.55f,
						XOffset = 70.0f + position.Width,
						YOffset = 15.0f,
						Text = entries[i].PlayerName,
						ClipperState = true,
						Visible = true
					};
					playerName.ClipperBounds = new Vector4(
						(int)_LeaderboardList.ParentAnchor.X,
						(int)_LeaderboardList.ParentAnchor.Y,
						1744.0f,
						816.0f);
					AddObjectToScene(playerName);
					
					// The score hangs from the row's top-right anchor and is right-aligned 40
					// units in from that edge, so a longer score grows to the left.
					TextPrinter score = new TextPrinter(LayoutOrders.GetZValue("LeaderboardElementText"), "Graphics/Fonts/OutlinedFont")
					{
						ParentAnchor = entry.TopRightAnchor,
						ClipperState = true,
						ClipperBounds = new Vector4(
							(int)_LeaderboardList.ParentAnchor.X,
							(int)_LeaderboardList.ParentAnchor.Y,
							1744.0f,
							816.0f),
						HorizontalAlign = Sprite.HorizontalAlignment.RIGHT,
						Scale = 0.6f,
						XOffset = -40.0f,
						YOffset = 15.0f,
						Text = entries[i].Score.ToString(),
						Visible = true
					};
					AddObjectToScene(score);
				}
			}

			GameCore.UnLock();
		}

		private readonly TextPrinter _LeaderboardStatus;
		private Button _GameCenterButton = null;
		private ContainerList _LeaderboardList = null;
		private bool _Disposed = false;

		/// <summary>
		/// Static, so every LeaderboardScreen instance shares it. Construction, disposal and
		/// callbacks of different instances also wait on each other.
		/// </summary>
		private static readonly object _LockingObject = new object();
	}
}
