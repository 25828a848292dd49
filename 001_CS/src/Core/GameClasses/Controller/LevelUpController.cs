using System;
using System.Collections.Generic;
using System.Linq;
using CS.Core.GameClasses.Objects;
using CS.Core.GameClasses.Objects.Map;
using CS.Core.GameClasses.Objects.Scroll;
using CS.Core.GameClasses.ProgressionWheel;
using static CS.Core.GameClasses.ProgressionWheel.WheelTypes;
using CS.Core.Stats;
using Kraken.Core;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Layout;
using Kraken.Core.Assets;
using Kraken.Core.Audio;
using Kraken.Core.Events;
using Kraken.Core.Graphics.Animation;
using Kraken.Core.Graphics.Animation.Actions;
using Kraken.Core.GameLogic;
using Kraken.Core.Input;
using Kraken.Core.Language;
using Kraken.Core.Platform;
using Kraken.Core.Platform.Analytics;
using Kraken.Core.Social;
using OpenTK;

namespace CS.Core.GameClasses.Controller {
	public class LevelUpController : GameObject {
		private enum AnimState {
			ADDING_FRUIT,
			FADING_IN,
			INITIAL_MESSAGE,
			HOLDING_INITIAL_MESSAGE,
			MOVING_WHEEL_DOWN,
			FADING_IN_BUTTON,
			AWAITING_BUTTON,
			SHOWING_WHEEL,
			SHOWING_MESSAGE,
			HIDING_MESSAGE,
			MOVING_WHEEL_UP,
			ADDING_REWARD,
			HOLDING_REWARD,
			CHECKING_STAKE_UNLOCK,
			WAITING_STAKE_MESSAGE,
			FADING_STAKE_MESSAGE,
			CHECKING_WORLD_UNLOCK,
			FADING_OUT,
			COMPLETE
		}

		private const float FADE_DURATION = 0.33f;
		private const float FIREWORK_SPAWN = 0.16f;
		private const float INITIAL_TEXT_DURATION = 0.5f;
		private const double L_XP_VAL = 25;
		private const double M_XP_VAL = 15;
		private const float MAX_ALPHA = 0.70f;
		private const int NEXT_STAKE_LEVEL = 3;
		private const double S_XP_VAL = 7.5;
		private const float TEXT_FADE_DURATION = 0.2f;
		private const float TEXT_SHOW_DURATION = 2f;
		private const double XL_XP_VAL = 70;
		private AnimState _CurrentState;
		private Sprite _FadeSprite;
		private TimeSpan _FireworkTime;
		private Button _InvisiBtn;
		private bool _IsNextMapUnlocked;
		private TextPrinter _MessagePrinter;
		private static readonly Random _Rng = new Random();
		private bool _ShouldEmitFireworks;
		private bool _ShouldProgress;
		private Button _SpinBtn;
		private TimeSpan _TimeTilAdvance;
		private TimeSpan _TotalFireworkTime;
		private SegmentedWheel _Wheel;
		private Container _WheelContainer;
		private Vector2 _WheelDownPos = new Vector2(471f,5f);
		private Vector2 _WheelUpPos = new Vector2(471f, -1605f);
		private WorldMapAnimator _WorldMapAnimator;

		public LevelUpController(int xp) : base(true, false) {
			Game.MainSceneInstance.XpBar.AddXp(xp, false);
			_CurrentState = AnimState.ADDING_FRUIT;

			_FireworkTime = TimeSpan.Zero;
			_TotalFireworkTime = TimeSpan.Zero;
			_ShouldEmitFireworks = false;
			_ShouldProgress = false;
		}

		public override void Dispose() {
			base.Dispose();
			_SpinBtn.DisposeIfNotNull();
			_SpinBtn = null;

			_MessagePrinter.DisposeIfNotNull();
			_MessagePrinter = null;

			_FadeSprite.DisposeIfNotNull();
			_FadeSprite = null;

			_WorldMapAnimator.DisposeIfNotNull();
			_WorldMapAnimator = null;
		}

		public bool IsComplete() {
			return _CurrentState == AnimState.COMPLETE;
		}

		public void OnSpinRelease(Button btn) {
			if(_CurrentState != AnimState.AWAITING_BUTTON) {
				return;
			}

			_CurrentState = AnimState.SHOWING_WHEEL;

			_SpinBtn.OnRelease -= OnSpinRelease;
			AnimationController.AddAlphaAction(_MessagePrinter, 1f, 0f, durationInSecs: TEXT_FADE_DURATION);
			AnimationController.AddAlphaAction(_SpinBtn, 1f, 0f, durationInSecs: TEXT_FADE_DURATION);

			AudioManager.SetFade("GenericMusic", AudioManager.FadeState.FADING_OUT, TimeSpan.FromSeconds(0.5f));
			_Wheel.StartSpinning();
		}

		public void StartFadingInText() {
			_MessagePrinter.Text = String.Format("{0}\n{1}", LanguageManager.GetString("LevelUp_Intro"), LanguageManager.GetString("LevelUp_Intro2"));
			_MessagePrinter.Alpha = 0f;
			_MessagePrinter.Visible = true;
			AnimationController.AddAlphaAction(_MessagePrinter, 0f, 1f, durationInSecs: TEXT_FADE_DURATION);
		}

		public override void Update(TimeSpan timeSinceLastUpdate) {
			if (_ShouldEmitFireworks) {
				_FireworkTime += timeSinceLastUpdate;
				_TotalFireworkTime += timeSinceLastUpdate;

				// Only spawn a new firework after a certain amount of time has passed
				if (_FireworkTime.TotalSeconds > FIREWORK_SPAWN) {
					// Scale in [0.5, 1.0). Only part of the interval is subtracted, so some time
					// is left over and the next firework comes sooner. Spawns land roughly 0.08 to
					// 0.16 s apart rather than on a fixed beat.
					float diff = (float)((_Rng.NextDouble() * 0.5f) + 0.5f);
					new Firework(LayoutOrders.GetZValue("LevellingFireworks"), new Vector2(960 + _Rng.Next(-300, 300), 1300));
					_FireworkTime -= TimeSpan.FromSeconds(FIREWORK_SPAWN * diff);
				}

				// The burst lasts about one second of accumulated frame time after
				// _TotalFireworkTime is reset in SHOWING_WHEEL.
				if (_TotalFireworkTime.TotalSeconds > 1d) {
					_ShouldEmitFireworks = false;
				}
			}

			switch (_CurrentState) {
				// Get all the fruit from existing
				case AnimState.ADDING_FRUIT:
					// Nothing starts until every XP fruit has landed, so the bar's level-up check
					// sees the full XP total. This state is also re-entered after each level's
					// sequence, which lets several level-ups chain.
					if (XpFruit.ActiveFruit.Count == 0) {
						// Check if we have levelled up
						if (Game.MainSceneInstance.XpBar.HasLevelledUp()) {
							Game.PopupController.ShouldDisplay = false;
							Game.MainSceneInstance.OptionsBtn.Visible = false;
							Game.MainSceneInstance.XpBar.IncreaseLevel();
							Game.ScrollInstance.SetEnabled(false);

							SocialManager.SetAchievementProgress(Achievements.LevelUp5, Game.MainSceneInstance.XpBar.PreviousLevel);
							SocialManager.SetAchievementProgress(Achievements.LevelUp10, Game.MainSceneInstance.XpBar.PreviousLevel);
							SocialManager.SetAchievementProgress(Achievements.LevelUp20, Game.MainSceneInstance.XpBar.PreviousLevel);
							SocialManager.SetAchievementProgress(Achievements.LevelUp39, Game.MainSceneInstance.XpBar.PreviousLevel);

							//Check to see if their is a need to unlock a new World Map Tile
							var mapTileInfo = UnlockedMapManager.GetMapList().FirstOrDefault(t => t.Level == Game.MainSceneInstance.XpBar.GetCurrentLevel());
							// Captured now, before later states run, so the stake and fade
							// decisions below use the level just reached. The flag is true only
							// when a map tile exists for this level and is still locked.
							_IsNextMapUnlocked = mapTileInfo != null && !mapTileInfo.IsUnlocked;

							// We have, high-five!
							if(_WheelContainer == null)
								_WheelContainer = Container.GetContainerByName("WheelContainer");

							// Have we got a wheel? If not, lets set one up
							if (_Wheel == null) {
								// Proceed to fade in background
								_CurrentState = AnimState.FADING_IN;
								_FadeSprite = new Sprite(LayoutOrders.GetZValue("LevelUpFade"), "System/BlackPixel") {
									Size = Game.MainSceneInstance.MapBackground.GetSize(),
									Position = Game.MainSceneInstance.MapBackground.Position,
									Alpha = 0f
								};

								_InvisiBtn = new Button(LayoutOrders.GetZValue("LevelUpFade"), _FadeSprite) {
									X = 0,
									Y = 0,
									Alpha = 0,
									Position = Game.MainSceneInstance.MapBackground.Position,
									Visible = true
								};
							
								// The alpha ramp targets _InvisiBtn, which is built from
								// _FadeSprite. FADING_IN waits for _FadeSprite.Alpha to reach
								// MAX_ALPHA exactly.
								_FadeSprite.Visible = true;
								AnimationController.AddAlphaAction(_InvisiBtn, 0f, MAX_ALPHA, durationInSecs: FADE_DURATION);
								// Only preloaded here. The pack is fully loaded in
								// HOLDING_INITIAL_MESSAGE, just before the wheel that uses it is
								// created, and unloaded in FADING_OUT.
								AssetPack.PreLoadAssetPack("Content/Graphics/LevelWheel.pack", "LevelWheel");
							}
							else {
								StartFadingInText();
								_CurrentState = AnimState.INITIAL_MESSAGE;
							}
						}
						else {
							// The wheel exists, so we must be chaining.
							// Move off, then continue after 0.5s
							if(_Wheel != null) {
								// Move it off
								if(_WheelContainer.Y != _WheelUpPos.Y) {
									AnimationController.AddTranslatableAction(
										_WheelContainer,
										_WheelDownPos,
										_WheelUpPos,
										0.5f
									);
								}

								// Remove the dim up
								if(_InvisiBtn != null && _InvisiBtn.Alpha == MAX_ALPHA) {
									AnimationController.AddAlphaAction(_InvisiBtn, MAX_ALPHA, 0f, durationInSecs: 0.5f);
								}

								_CurrentState = AnimState.FADING_OUT;
							}
							else {
								// No wheel, so carry on!
								_CurrentState = AnimState.COMPLETE;
							}
						}
					}
					break;
				// Create the wheel and add fade to a dim
				case AnimState.FADING_IN:
					// Open the BG when we have faded in
					if (_FadeSprite.Alpha == MAX_ALPHA) {
						// Lets play some music
						AudioManager.PlayAudio("GenericMusic", -1, 1f, 1f, true);
						//Create Text
						_MessagePrinter = new TextPrinter(LayoutOrders.GetZValue("WheelTextOverlay"),"Graphics/Fonts/JovialFont", null) {
							TextAlign = TextPrinter.TextAlignment.CENTER,
							HorizontalAlign = Sprite.HorizontalAlignment.CENTER,
							VerticalAlign = Sprite.VerticalAlignment.CENTER,
							X = 960,
							Y = 710,
							ShadowActive = true,
							ShadowColour = Colour.Black,
							ShadowOffset = new Vector2(5,5)
						};

						StartFadingInText();
						_CurrentState = AnimState.INITIAL_MESSAGE;
					}
					break;
				// Wait for message to fade in		
				case AnimState.INITIAL_MESSAGE:
					if (_MessagePrinter.Alpha == 1) {
						if (_Wheel == null) {
							_TimeTilAdvance = TimeSpan.Zero;
							_CurrentState = AnimState.HOLDING_INITIAL_MESSAGE;
						}
						else {
							_CurrentState = AnimState.MOVING_WHEEL_DOWN;
							AnimationController.AddTranslatableAction(
								_WheelContainer,
								_WheelUpPos,
								_WheelDownPos,
								0.5f
							);
						}
					}
					break;
				// Hold the message for a bit then proceed to bring in container
				case AnimState.HOLDING_INITIAL_MESSAGE:
					_TimeTilAdvance += timeSinceLastUpdate;
					if (_TimeTilAdvance.TotalSeconds >= INITIAL_TEXT_DURATION) {
						_CurrentState = AnimState.MOVING_WHEEL_DOWN;
						AssetPack.LoadAssetPack("Content/Graphics/LevelWheel.pack", "LevelWheel");

						// Wheel arguments are passed through as given. The container is fetched
						// again after the wheel is built and parked off-screen above, so the 1 s
						// slide starts out of view.
						_Wheel = new SegmentedWheel(Container.GetContainerByName("WheelContainer"), 3, 14, "ProgressionWheel") {
							Visible = true
						};
						_Wheel.DimAll();
						_WheelContainer = Container.GetContainerByName("WheelContainer");
						_WheelContainer.Position = _WheelUpPos;

						AnimationController.AddTranslatableAction(_WheelContainer, _WheelUpPos, _WheelDownPos, 1f);
					}
					break;
				// Move the container down then proceed
				case AnimState.MOVING_WHEEL_DOWN:
					if (_WheelContainer.Y == _WheelDownPos.Y) {
						_CurrentState = AnimState.FADING_IN_BUTTON;

						if (_SpinBtn == null) {
							_SpinBtn = new Button(
								LayoutOrders.GetZValue("WheelTextOverlay"),
								new Sprite("Graphics/LevelWheel/SpinButton_On.png"),
								null,
								new Sprite("Graphics/LevelWheel/SpinButton_Off.png"),
								null
							) {
								X = 725,
								Y = 820,
								Alpha = 0
							};
						}
						_SpinBtn.Visible = true;
						// Starts disabled. The release handler is attached only after the fade-in
						// completes, and OnSpinRelease also ignores any state other than
						// AWAITING_BUTTON.
						_SpinBtn.State = Button.ButtonState.INACTIVE;
						AnimationController.AddAlphaAction(_SpinBtn, 0f, 1f, durationInSecs: TEXT_FADE_DURATION);
					}
					break;
				// Wait for the button to fade in
				case AnimState.FADING_IN_BUTTON:
					if (_SpinBtn.Alpha == 1) {
						_SpinBtn.OnRelease += OnSpinRelease;
						_CurrentState = AnimState.AWAITING_BUTTON;
					}
					break;
				// When the wheel has stopped, show the message
				case AnimState.SHOWING_WHEEL:
					// From here the result is only shown. Nothing is granted until ADDING_REWARD,
					// which repeats the same calculations and must stay in step with this text.
					if (_Wheel.IsFinished() == true) {
						// Stop the music
						AudioManager.StopAudio("GenericMusic");

						_CurrentState = AnimState.SHOWING_MESSAGE;

						string resultString = "";

						_ShouldEmitFireworks = true;
						_TotalFireworkTime = TimeSpan.Zero;

						// Item1 is the reward kind. Item2 is the size tier (1 to 4), or for
						// UNLOCK_FRUIT the symbol value cast to Map.SymbolType.
						switch (_Wheel.WinningSegment.Item1) {
							// Get the correct multiple
							case SegmentType.CREDIT:
								// Credit tiers are 1x, 2x, 3x and 5x the current max stake. With a
								// max stake of 50 that is 50, 100, 150 or 250. Any other tier
								// gives 0.
								int multiple = 0;
								switch (_Wheel.WinningSegment.Item2) {
									// Small
									case 1:
										multiple = Game.GameModel.GetCurrentMaxStake();
										break;
									// Medium
									case 2:
										multiple = Game.GameModel.GetCurrentMaxStake() * 2;
										break;
									// Large
									case 3:
										multiple = Game.GameModel.GetCurrentMaxStake() * 3;
										break;
									// X-Large
									case 4:
										multiple = Game.GameModel.GetCurrentMaxStake() * 5;
										break;
								}

								resultString = String.Format(LanguageManager.GetString("LevelUp_WinCredits"), multiple);

								AnalyticsManager.LogEvent("LevelUpWheel", new List<Tuple<string, string>> {
									new Tuple<string, string>("Credits", multiple.ToString()),
									new Tuple<string, string>("Level", Game.MainSceneInstance.XpBar.CurrentDisplayedLevel.ToString())
								});
								break;
							// Get the fruit whose index is this index plus one
							// our list of fruit begins from kraken, our segments begin with the first fruit
							case SegmentType.UNLOCK_FRUIT:
								resultString = String.Format(LanguageManager.GetString("CharacterUnlockText"), Map.GetFruitAssetName((Map.SymbolType)_Wheel.WinningSegment.Item2));

								AnalyticsManager.LogEvent("LevelUpWheel", new List<Tuple<string, string>> {
									new Tuple<string, string>("Fruit", Map.GetFruitAssetName((Map.SymbolType)_Wheel.WinningSegment.Item2)),
									new Tuple<string, string>("Level", Game.MainSceneInstance.XpBar.CurrentDisplayedLevel.ToString())
								});
								break;
							// Get a new fruit while they are still locked, else credits
							case SegmentType.ARROW:
								if (!UnlockedFruitManager.IsFruitUnlocked(Map.SymbolType.BELL)) {
									resultString = LanguageManager.GetString("LevelUp_BellCharacter");
									AnalyticsManager.LogEvent("LevelUpWheel", new List<Tuple<string, string>> {
										new Tuple<string, string>("Fruit", "Bell"),
										new Tuple<string, string>("Level", Game.MainSceneInstance.XpBar.CurrentDisplayedLevel.ToString())
									});
								}
								else {
									resultString = String.Format(LanguageManager.GetString("LevelUp_WinCredits"), Game.GameModel.GetCurrentMaxStake() * 5);
									AnalyticsManager.LogEvent("LevelUpWheel", new List<Tuple<string, string>> {
										new Tuple<string, string>("Fruit", (Game.GameModel.GetCurrentMaxStake() * 5).ToString()),
										new Tuple<string, string>("Level", Game.MainSceneInstance.XpBar.CurrentDisplayedLevel.ToString())
									});
								}
								break;
							case SegmentType.MORE_XP:
								// Rounded to 10% of the max stake: a max stake of 50 gives 5.
								double maxStake = Math.Round(Game.GameModel.GetCurrentMaxStake() * 0.1f);
								int allocatedXp = 0;
								int levelXp = Game.GameModel.GetPointsForLevel(Game.MainSceneInstance.XpBar.PreviousLevel);

								switch (_Wheel.WinningSegment.Item2) {
									// Small
									case 1:
										// With levelXp nonzero this reduces to tier constant ×
										// maxStake. Small with maxStake 5 gives 7.5 × 5 = 37.5,
										// truncated to 37.
										allocatedXp = (int)(levelXp / (levelXp / S_XP_VAL) * maxStake);
										break;
									// Medium
									case 2:
										allocatedXp = (int)(levelXp / (levelXp / M_XP_VAL) * maxStake);
										break;
									// Large
									case 3:
										allocatedXp = (int)(levelXp / (levelXp / L_XP_VAL) * maxStake);
										break;
									// X-Large
									case 4:
										allocatedXp = (int)(levelXp / (levelXp / XL_XP_VAL) * maxStake);
										break;
								}

								// The shown figure is ten times the XP that is logged and later
								// added. For 37 XP the message reads 370.
								resultString = String.Format(LanguageManager.GetString("LevelUp_WinXP"), allocatedXp * 10);
								
								AnalyticsManager.LogEvent("LevelUpWheel", new List<Tuple<string, string>> {
									new Tuple<string, string>("XP", allocatedXp.ToString()),
									new Tuple<string, string>("Level", Game.MainSceneInstance.XpBar.CurrentDisplayedLevel.ToString())
								});
								break;
						}

						// Set the text and fade it in
						_MessagePrinter.Text = resultString;
						AnimationController.AddAlphaAction(_MessagePrinter, 0f, 1f, durationInSecs: TEXT_FADE_DURATION);
						_TimeTilAdvance = TimeSpan.Zero;
					}
					break;
				// Hold the message for a bit then fade it out
				case AnimState.SHOWING_MESSAGE:
					_TimeTilAdvance += timeSinceLastUpdate;
					if(_TimeTilAdvance.TotalSeconds >= TEXT_SHOW_DURATION) {
						AnimationController.AddAlphaAction(_MessagePrinter, 1f, 0f, durationInSecs: TEXT_FADE_DURATION);

						// Check if we got an arrow and we already have the bell
						bool arrowError = UnlockedFruitManager.IsFruitUnlocked(Map.SymbolType.BELL) && _Wheel.WinningSegment.Item1 == SegmentType.ARROW;
						// In these cases the wheel slides away before the reward is applied.
						// Otherwise (a new fruit or bell with nothing else pending) the wheel
						// stays down so its segments can show the unlock, and only the text fades.
						if(_Wheel.WinningSegment.Item1 == SegmentType.CREDIT || 
							_Wheel.WinningSegment.Item1 == SegmentType.MORE_XP || 
							arrowError ||
							Game.GameModel.HasReachedStakeLevel(Game.MainSceneInstance.XpBar.PreviousLevel) ||
							_IsNextMapUnlocked ||
							Game.MainSceneInstance.XpBar.PreviousLevel == 1) {
							// Bring the wheel back up and once done, we can remove any dimming
							AnimationController.AddTranslatableAction(
								_WheelContainer,
								_WheelDownPos,
								_WheelUpPos,
								0.5f
							);

							_CurrentState = AnimState.MOVING_WHEEL_UP;
							
						}
						else {
							_CurrentState = AnimState.HIDING_MESSAGE;
						}

					}
					break;
				// Once the wheel is up, proceed
				case AnimState.MOVING_WHEEL_UP:
					if (_WheelContainer.Y == _WheelUpPos.Y) {
						_CurrentState = AnimState.ADDING_REWARD;
						// Dims the wheel off-screen so it is ready to be shown again when a
						// chained level-up reuses it.
						_Wheel.DimAll();
					}
					break;
				// Once faded out, proceed
				case AnimState.HIDING_MESSAGE:
					if (_MessagePrinter.Alpha == 0) {
						_CurrentState = AnimState.ADDING_REWARD;
					}
					break;
				// Add the reward and wait for it to settle
				case AnimState.ADDING_REWARD:
					// Seconds to wait before HOLDING_REWARD may move on. Some branches set it to
					// 0.
					float time = 1f;
					switch (_Wheel.WinningSegment.Item1) {
						// Find out the multiple
						case SegmentType.CREDIT:
							// Must match the credit tiers used for the message in SHOWING_WHEEL.
							int creditReward = 0;
							switch (_Wheel.WinningSegment.Item2) {
								// Small
								case 1:
									creditReward = Game.GameModel.GetCurrentMaxStake();
									break;
								// Medium
								case 2:
									creditReward = Game.GameModel.GetCurrentMaxStake() * 2;
									break;
								// Large
								case 3:
									creditReward = Game.GameModel.GetCurrentMaxStake() * 3;
									break;
								// X-Large
								case 4:
									creditReward = Game.GameModel.GetCurrentMaxStake() * 5;
									break;
							}

							Game.GameModel.BankLevelUpWinnings(creditReward);
							CashBox.CreateCoins(creditReward);
							break;
						// Unlock the next fruit and make sure the fruit is correctly shaded
						case SegmentType.UNLOCK_FRUIT:
							UnlockedFruitManager.UnlockFruit((Map.SymbolType)_Wheel.WinningSegment.Item2);
							// Re-shades the wheel so the newly unlocked fruit is shown as
							// available.
							_Wheel.UpdateSegments((Map.SymbolType)_Wheel.WinningSegment.Item2);
							
							// This solves the issue of F"L"UTTER when you unlock her just before Level 3
							if (Game.MainSceneInstance.XpBar.PreviousLevel == 1)
							{
								Game.ScrollInstance.SetEnabled(true);
								Game.ScrollInstance.InitialiseInstance(Scroll.ScrollType.FRUIT_SELECT, new FruitSelectContent(LanguageManager.GetString("CharacterTitle"), false));
								Game.MainSceneInstance.OptionsBtn.InputEnabled = false;
								Game.MainSceneInstance.OptionsBtn.Z = LayoutOrders.GetZValue("StakeButton");
							}
							else
							{
								time = 0; //Negate wait after message (Fix buggy wheel winning animation/Bell behind the message slot machine asset).
							}
							break;
						// Get more XP
						case SegmentType.MORE_XP:
							int extraXp = 0;
							// Same formula as the message in SHOWING_WHEEL, so the XP added is one
							// tenth of the number shown.
							double maxStake = Math.Round(Game.GameModel.GetCurrentMaxStake() * 0.1f);
							int levelXp = Game.GameModel.GetPointsForLevel(Game.MainSceneInstance.XpBar.PreviousLevel);

							switch (_Wheel.WinningSegment.Item2) {
								// Small
								case 1:
									extraXp = (int)(levelXp / (levelXp / S_XP_VAL) * maxStake);
									break;
								// Medium
								case 2:
									extraXp = (int)(levelXp / (levelXp / M_XP_VAL) * maxStake);
									break;
								// Large
								case 3:
									extraXp = (int)(levelXp / (levelXp / L_XP_VAL) * maxStake);
									break;
								// X-Large
								case 4:
									extraXp = (int)(levelXp / (levelXp / XL_XP_VAL) * maxStake);
									break;
							}

							// Adding XP here can set up another level-up. HasLevelledUp below and
							// ADDING_FRUIT later pick that up.
							Game.MainSceneInstance.XpBar.AddXp(extraXp, false);
							break;
						case SegmentType.ARROW:
							// We have high-fived before, give the bell
							if (!UnlockedFruitManager.IsFruitUnlocked(Map.SymbolType.BELL)) {
								UnlockedFruitManager.UnlockFruit(Map.SymbolType.BELL);
								time = 0; //Negate wait after message (Fix buggy wheel winning animation/Bell behind the message slot machine asset).
							}
							// Give the credits
							else {
								int creditAmount = Game.GameModel.GetCurrentMaxStake() * 5;
								Game.GameModel.BankLevelUpWinnings(creditAmount);
								CashBox.CreateCoins(creditAmount);
							}
							break;
					}

					_CurrentState = AnimState.HOLDING_REWARD;

					// The dim is kept if a stake message, map unlock or further level-up will
					// follow. Otherwise it fades now.
					if (!Game.GameModel.HasReachedStakeLevel(Game.MainSceneInstance.XpBar.PreviousLevel) && !_IsNextMapUnlocked && !Game.MainSceneInstance.XpBar.HasLevelledUp()) {
						AnimationController.AddAlphaAction(_InvisiBtn, MAX_ALPHA, 0f, durationInSecs: FADE_DURATION);
					}

					// We need time for the animation to run
					new TimedCallback(TimeSpan.FromSeconds(time), delegate {
						_ShouldProgress = true;
					});

					break;
				// Hold the reward until the user interacts or aborts the timer
				case AnimState.HOLDING_REWARD:
					// Both conditions are needed: the reward delay has passed, and any scroll
					// opened at level 1 has been closed.
					if (Game.ScrollInstance.IsIdle() && _ShouldProgress) {
						_CurrentState = AnimState.CHECKING_STAKE_UNLOCK;
						Game.ScrollInstance.SetEnabled(false);
						Game.MainSceneInstance.OptionsBtn.InputEnabled = true;
						Game.MainSceneInstance.OptionsBtn.Z = LayoutOrders.GetZValue("OptionsBtn");
					}

					break;
				// Check if this level unlocks a new stake, and if the player can increase
				case AnimState.CHECKING_STAKE_UNLOCK:
					if(Game.GameModel.HasReachedStakeLevel(Game.MainSceneInstance.XpBar.PreviousLevel)) {
						AudioManager.PlayAudio("StakeMaxIncrease");
						// Set and fade in our message
						_MessagePrinter.Text = LanguageManager.GetString("LevelUp_NewMaxStake");
						// The max-stake index is raised before the threshold for the next stake
						// unlock is moved further out.
						Game.GameModel.CurrentMaxStakeIndex++;
						Game.GameModel.NextLevelUnlockStake += Game.GameModel.GetNextStakeLevel(Game.MainSceneInstance.XpBar.PreviousLevel);

						// Fade in the fade BG if necessary
						if(_FadeSprite.Alpha == 0) {
							AnimationController.AddAlphaAction(_FadeSprite, 0f, MAX_ALPHA, durationInSecs: FADE_DURATION);
						}

						// Fade in the message
						AnimationController.AddAlphaAction(_MessagePrinter, 0f, 1f, durationInSecs: 0.5f);

						// We hold on the message for a bit
						new TimedCallback(TimeSpan.FromSeconds(3.5), delegate {
							// Start fading the message out
							AnimationController.AddAlphaAction(_MessagePrinter, 1f, 0f, durationInSecs: 0.5f);
							// Set from the callback after 3.5 s. Until then the state stays
							// WAITING_STAKE_MESSAGE and Update does nothing.
							_CurrentState = AnimState.FADING_STAKE_MESSAGE;
						});

						_CurrentState = AnimState.WAITING_STAKE_MESSAGE;
					}
					else {
						//Check to see if a new World Map Tile needs to be added
						_WorldMapAnimator = new WorldMapAnimator();
						_CurrentState = AnimState.CHECKING_WORLD_UNLOCK;
					}
					break;
				// Once the message fades out, proceed to the next state
				case AnimState.FADING_STAKE_MESSAGE:
					if(_MessagePrinter.Alpha == 0) {
						// Change the stake.
						if(PalGateway.ActivePal.GetCreditBank(true) >= (Currency)Game.GameModel.StakeArray[Game.GameModel.CurrentMaxStakeIndex])
							Game.GameModel.CurrentStakeIndex = Game.GameModel.CurrentMaxStakeIndex;

						// Created in both stake branches, so CHECKING_WORLD_UNLOCK always has an
						// animator to poll.
						_WorldMapAnimator = new WorldMapAnimator();

						Game.GyroEnabled = false;
						_CurrentState = AnimState.CHECKING_WORLD_UNLOCK;
					}
					break;
				// Check if we have a new world to show and if so, show it
				case AnimState.CHECKING_WORLD_UNLOCK:
					if(_WorldMapAnimator.IsComplete()) {
						Game.PopupController.ShouldDisplay = true;
						Game.GyroEnabled = true;
						_WorldMapAnimator.Dispose();
						_WorldMapAnimator = null;

						// Returning to ADDING_FRUIT lets a pending further level-up start another
						// round. Otherwise the wheel is taken down and the sequence ends.
						_CurrentState = AnimState.ADDING_FRUIT;
					}

					break;
				// Fade out the BG and call last update
				case AnimState.FADING_OUT:
					// Ending cleanup, run once: input, scroll and options are restored, and the
					// wheel and its asset pack are released.
					if (_FadeSprite.Alpha == 0) {
						_InvisiBtn.Dispose();
						_InvisiBtn = null;

						_CurrentState = AnimState.COMPLETE;

						Game.ScrollInstance.SetEnabled(true);
						Game.MainSceneInstance.OptionsBtn.Visible = true;
						
						_Wheel.Dispose();
						_Wheel = null;

						AssetPack.UnloadAssetPack("LevelWheel");
					}
					break;
				// There is nothing to do, as the point is to allow the user to press the btn
				case AnimState.AWAITING_BUTTON:
					break;
				// Nothing to do, we are showing the message leading to the lock
				case AnimState.WAITING_STAKE_MESSAGE:
					break;
			}
		}
	}
}
