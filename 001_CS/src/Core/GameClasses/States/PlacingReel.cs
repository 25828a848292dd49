/*
 * Runs the step where the player picks which of four reel sets receives the next reel. OnEnter
 * resets the per-entry flags and marks the symbols that could make a win with the upcoming reel
 * band, then starts flashes on them. It also fades in a highlight over the first unpopulated reel
 * of each set that is not full, sets the button states, and attaches and enables the four slot
 * buttons. A slot release passes a set index from 0 to 3 to TryPlaceReel, which places at most one
 * reel per entry and then queues a WaitTillStationary state built with the wins-handling state.
 * OnExit cancels the flashes, disposes the highlights and detaches the handlers, and Dispose
 * repeats that cleanup with null checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CS.Core.GameClasses.Objects;
using CS.Core.GameClasses.Objects.Map;
using CS.Core.Global;
using Kraken.Core.Assets;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Animation;
using Kraken.Core.Graphics.Animation.Actions;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.GameLogic.States;
using Kraken.Core.Input;
using Kraken.Core.Layout;
using OpenTK;

namespace CS.Core.GameClasses.States
{
	public class PlacingReel: GameState
	{
		/// <summary>
		/// Per-symbol flash actions built in SetFlashingSymbols. The list is created on entry and
		/// set to null on exit, which is why Dispose tests it for null.
		/// </summary>
		private List<TAction> _FlashingSprites;
		/// <summary>
		/// One highlight sprite per set that is not full, rebuilt on each entry. The list is
		/// readonly, so it is only cleared and never replaced.
		/// </summary>
		private readonly List<Sprite> _ReelFlashingSprites;
		private List<TAction> _ReelFlashingSpritesActions;
		/// <summary>
		/// Scratch marks indexed by reel set, reel and row, sized 4×3×3 in OnEnter.
		/// SetFlashingSymbols clears each mark it reads back, so a new entry starts with none set.
		/// </summary>
		private bool[][][] _SpriteFlashCheck;
		/// <summary>
		/// Blocks a second placement within one entry of the state; OnEnter resets it to false.
		/// </summary>
		private bool _PlacingReel;

		#region Constructor
		public PlacingReel()
			: base("Placing Reel")
		{
			_ReelFlashingSprites = new List<Sprite>();
			_ReelFlashingSpritesActions = new List<TAction>();
		}
		#endregion
		
		#region Implementation
		public override void Dispose()
		{
			if (_FlashingSprites != null)
			{
				// Cast throws if any entry is not a FlashingColourAction.
				foreach (var t in _FlashingSprites.Cast<FlashingColourAction>())
				{
					t.Cancel();

				}
				_FlashingSprites.Clear();
				_FlashingSprites = null;
			}
			if (_ReelFlashingSpritesActions != null)
			{
				foreach (var t in _ReelFlashingSpritesActions)
				{
					t.Cancel();
				}
				_ReelFlashingSpritesActions.Clear();
				_ReelFlashingSpritesActions = null;
			}

			if (_ReelFlashingSprites != null)
			{
				foreach (var spr in _ReelFlashingSprites)
				{
					spr.Dispose();
				}
				_ReelFlashingSprites.Clear();
			}
			base.Dispose();
		}

		/// <summary>
		/// The reelset argument indexes GlobalGameElements.Reelsets. The call returns without
		/// effect while the idle state is active, when that set is full, or after a reel has
		/// already been placed in this entry.
		/// </summary>
		public void TryPlaceReel(int reelset)
		{
			if (GameStateService.IsGameStateActive(Game.GsIdle))
			{
				return;
			}

			if (GlobalGameElements.Reelsets[reelset].Full)
			{
				return;
			}

			if (_PlacingReel)
			{
				return;
			}

			// The buttons go off before the model changes, so no further release can arrive while
			// the placement and the scene update run.
			Game.MainSceneInstance.SlotOneBtn.InputEnabled = false;
			Game.MainSceneInstance.SlotTwoBtn.InputEnabled = false;
			Game.MainSceneInstance.SlotThreeBtn.InputEnabled = false;
			Game.MainSceneInstance.SlotFourBtn.InputEnabled = false;

			// Set before PlaceReelSet, so any later call in this entry returns early.
			_PlacingReel = true;
			Game.GameModel.PlaceReelSet(reelset);
			CS.Core.GameClasses.Objects.Map.Map.PlayAreaSpecificSound("Place", 0.1f, 0.25f, true);
			Game.MainSceneInstance.UpdateScene();
			SetNextGameState(new WaitTillStationary(Game.GsHandlingWins));
		}

		public override void Update(TimeSpan timeSinceUpdate)
		{
		}

		protected override void OnEnter()
		{
			// Undoes the vertical shift that the store state applies.
			Game.SetGlobalOffset(new Vector2(0,0));

			Kraken.Core.Platform.Analytics.AnalyticsManager.SetGameState("Game-" + CS.Core.Game.MainSceneInstance.MapInstance.Type);
			_PlacingReel = false;
			_FlashingSprites = new List<TAction>();
			// The sizes are 4 sets, 3 reels and 3 rows. SetFlashingSymbols indexes this array by
			// reelSet.Id and reel.ID, so those values must stay below 4 and 3.
			_SpriteFlashCheck = new bool[4][][];
			for (int i = 0; i < _SpriteFlashCheck.Length; i++)
			{
				_SpriteFlashCheck[i] = new bool[3][];
				for (int j = 0; j < _SpriteFlashCheck[i].Length; j++)
				{
					_SpriteFlashCheck[i][j] = new bool[3];
				}
			}
			CS.Core.Game.MainSceneInstance.ClearSlotButtonPresses();
			SetFlashingSymbols();
			UpdateButtons();
			foreach (var reelSet in GlobalGameElements.Reelsets)
			{
				if (!reelSet.Full)
				{
					// A set that is not Full must have an unpopulated reel, otherwise First
					// throws.
					Reel r = reelSet.Reels.First(t => !t.Populated);
					// For set Id 2 and reel ID 1 this looks up the container "Reelset2Reel1" and
					// loads highlight image 1.
					Container c = Container.GetContainerByName(string.Format("Reelset{0}Reel{1}", reelSet.Id, r.ID));
					Sprite s = new Sprite(LayoutOrders.GetZValue("ReelOverlay"), string.Format("Graphics/GameWide/ReelScreen/Reel_Highlight{0}.png", r.ID))
					{
						Position = c.GetPosition(), Width = c.Width, Height = c.Height,
						Visible = true,
						Alpha = 0f
					};
					_ReelFlashingSprites.Add(s);
				}
			}

			foreach (var spr in _ReelFlashingSprites)
			{
				// The sixth argument is 0.6 divided by the displayed XP level, with the level
				// floored at 1: level 0 gives 0.6 and level 3 gives 0.2.
				_ReelFlashingSpritesActions.Add(AnimationController.AddAlphaAction(spr,
					0, 5, 1, 0f, (0.6f / Math.Max(Game.MainSceneInstance.XpBar.CurrentDisplayedLevel, 1)),
					FlashingColourAction.FlashingType.REGULAR, null, TAction.EndBehaviour.STOP, 1f, ""));
			}

			// The handlers are added on each entry and removed in OnExit. Without that removal,
			// one release would call TryPlaceReel once per past entry.
			Game.MainSceneInstance.SlotOneBtn.OnRelease += OnSlotRelease;
			Game.MainSceneInstance.SlotTwoBtn.OnRelease += OnSlotRelease;
			Game.MainSceneInstance.SlotThreeBtn.OnRelease += OnSlotRelease;
			Game.MainSceneInstance.SlotFourBtn.OnRelease += OnSlotRelease;

			Game.MainSceneInstance.SlotOneBtn.InputEnabled = true;
			Game.MainSceneInstance.SlotTwoBtn.InputEnabled = true;
			Game.MainSceneInstance.SlotThreeBtn.InputEnabled = true;
			Game.MainSceneInstance.SlotFourBtn.InputEnabled = true;
		}

		protected override void OnExit()
		{
			foreach (var t in _FlashingSprites)
			{
				t.Cancel();
			}
			_FlashingSprites.Clear();
			_FlashingSprites = null;
			DeactivateButtons();
			CS.Core.Game.MainSceneInstance.ClearNextReel();
			foreach (var t in _ReelFlashingSpritesActions)
			{
				t.Cancel();

			}
			_ReelFlashingSpritesActions.Clear();
			foreach (var spr in _ReelFlashingSprites)
			{
				spr.Dispose();
			}
			_ReelFlashingSprites.Clear();
			
			Game.MainSceneInstance.SlotOneBtn.OnRelease -= OnSlotRelease;
			Game.MainSceneInstance.SlotTwoBtn.OnRelease -= OnSlotRelease;
			Game.MainSceneInstance.SlotThreeBtn.OnRelease -= OnSlotRelease;
			Game.MainSceneInstance.SlotFourBtn.OnRelease -= OnSlotRelease;
		}
		
		private void OnSlotRelease(Button btn)
		{
			// Buttons set INACTIVE (full reel sets, or after exit) ignore releases;
			// ON ones still react.
			if (btn.State != Button.ButtonState.INACTIVE)
			{
				// Buttons one to four map to reel set indices 0 to 3.
				if(btn == Game.MainSceneInstance.SlotOneBtn)
					TryPlaceReel(0);
				else if (btn == Game.MainSceneInstance.SlotTwoBtn)
					TryPlaceReel(1);
				else if (btn == Game.MainSceneInstance.SlotThreeBtn)
					TryPlaceReel(2);
				else if (btn == Game.MainSceneInstance.SlotFourBtn)
					TryPlaceReel(3);
			}
		}

		private static void DeactivateButtons()
		{
			Game.MainSceneInstance.SlotOneBtn.State = Button.ButtonState.INACTIVE;
			Game.MainSceneInstance.SlotTwoBtn.State = Button.ButtonState.INACTIVE;
			Game.MainSceneInstance.SlotThreeBtn.State = Button.ButtonState.INACTIVE;
			Game.MainSceneInstance.SlotFourBtn.State = Button.ButtonState.INACTIVE;
		}
		
		/// <summary>
		/// Each winline holds a row for reel 0, reel 1 and reel 2. This only acts on sets where
		/// reel 0 is populated and reel 2 is not. If reel 1 is also empty, a reel-0 row is marked
		/// when its symbol equals the next band's entry at the line's second index. For example,
		/// line {2,1,0} marks reel 0 row 2 when that symbol equals band[1]. If reel 1 is known,
		/// rows on reels 0 and 1 are marked when both symbols equal band[line[2]].
		/// </summary>
		private void SetFlashingSymbols()
		{
			int[][] winlines = Game.GameModel.GetWinlines();
			var activeReelSets = Game.GameModel.GetMainReelSets();
			// The loop index i is the first index into _SpriteFlashCheck, but the second pass
			// reads marks by reelSet.Id, so the order of main sets must match their Ids.
			for (int i = 0; i < activeReelSets.Count; i++)
			{
				int[] nextReelBand = Game.GameModel.GetNextReelBand();
				var reelSet = activeReelSets[i];

				if (reelSet.IsReelPopulated(0) && !reelSet.IsReelPopulated(2))
				{
					if (!reelSet.IsReelPopulated(1))
					{
						foreach (var point in winlines.Where(t => reelSet.GetSymbol(0, t[0]) == Game.GameModel.GetNextReelBand()[t[1]]))
						{
							_SpriteFlashCheck[i][0][point[0]] = true;
						}
					}
					else if (reelSet.IsReelPopulated(1))// Both known
					{
						foreach (var point in
							winlines.Where(t => reelSet.GetSymbol(0, t[0]) == reelSet.GetSymbol(1, t[1]) && 
							                    reelSet.GetSymbol(0, t[0]) == nextReelBand[t[2]]).ToList())
						{
							    _SpriteFlashCheck[i][0][point[0]] = true;
							    _SpriteFlashCheck[i][1][point[1]] = true;
						}
					}
				}
			}

			// Starts a flash for each marked symbol that has an object, and clears every mark it
			// reads.
			foreach (ReelSet reelSet in GlobalGameElements.Reelsets)
			{
				foreach (Reel reel in reelSet.Reels)
				{
					for (int i = 0; i < reel.Symbols.Length; i++)
					{
						if (_SpriteFlashCheck[reelSet.Id][reel.ID][i])
						{
							if(reel.Symbols[i] != null)
								_FlashingSprites.Add(AnimationController.AddAlphaAction(reel.Symbols[i].GetSprite(),
								                                                       1, 1, 0.25f, 0, 1,
								                                                       FlashingColourAction.FlashingType.REGULAR, null,
								                                                       TAction.EndBehaviour.STOP, 1f));
							_SpriteFlashCheck[reelSet.Id][reel.ID][i] = false;
						}
					}
				}
			}
		}

		private void UpdateButtons()
		{
			// Full sets become INACTIVE so OnSlotRelease ignores them; the others take
			// ON.
			Game.MainSceneInstance.SlotOneBtn.State = GlobalGameElements.Reelsets[0].Full ? Button.ButtonState.INACTIVE : Button.ButtonState.ON;
			Game.MainSceneInstance.SlotTwoBtn.State = GlobalGameElements.Reelsets[1].Full ? Button.ButtonState.INACTIVE : Button.ButtonState.ON;
			Game.MainSceneInstance.SlotThreeBtn.State = GlobalGameElements.Reelsets[2].Full ? Button.ButtonState.INACTIVE : Button.ButtonState.ON;
			Game.MainSceneInstance.SlotFourBtn.State = GlobalGameElements.Reelsets[3].Full ? Button.ButtonState.INACTIVE : Button.ButtonState.ON;
		}

		#endregion
	}
}
