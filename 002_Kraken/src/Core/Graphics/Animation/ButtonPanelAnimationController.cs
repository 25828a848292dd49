/*
 * Moves the panel shown on screen from one anchor to another, either by sliding the old and new
 * panels sideways or by fading the old panel's buttons and sprites out and the new panel's in. All
 * state is static. StaticInit works out three horizontal slots from the window width,
 * SetCurrentAnchorName must be called before any transition, and a Transition or Fade call sets
 * start and end positions plus a duration. Update then moves the animation forward each frame and,
 * when the remaining time reaches zero, makes the next anchor name current. Starting a transition
 * while another is still running first snaps the old one to its end through ResetTransition.
 */
using System;
using System.Linq;
using OpenTK;
using Kraken.Core.Layout;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Input;

namespace Kraken.Core.Graphics.Animation
{
	public static class ButtonPanelAnimationController
	{
		public enum AnimationType
		{
			TRANSLATING,
			FADING_OUT,
			FADING_IN
		}

		private const float BUTTON_PANEL_WIDTH = 1366f;
		/// <summary>
		/// X positions of three slots. Middle centres a panel in the window, and Left and Right sit
		/// one panel width to either side of it.
		/// </summary>
		private static float _Left;
		private static float _Middle;
		private static float _Right;

		/// <summary>
		/// Total and remaining time of the current phase. Update does nothing while the remaining
		/// time is zero.
		/// </summary>
		private static TimeSpan _TransitionDurationTotal;
		private static TimeSpan _TransitionDurationRemaining;

		private static Vector2 _CurrentPanelStartPosition;
		private static Vector2 _CurrentPanelFinalPosition;
		private static Vector2 _NextPanelStartPosition;
		private static Vector2 _NextPanelFinalPosition;

		private static AnimationType _AnimType;

		/// <summary>
		/// Anchor of the panel that was last current. It is used as the outgoing panel when the
		/// current name is empty.
		/// </summary>
		private static Anchor _PreviousPanelAnchor;

		/// <summary>
		/// Empty names mean no panel. ResetTransition and the sliding branch of Update skip anchor
		/// work for them, and Update sets the next name to empty when a transition finishes.
		/// </summary>
		private static string _CurrentPanelAnchorName;
		private static Anchor _CurrentPanelAnchor;
		private static string _NextPanelAnchorName;
		private static Anchor _NextPanelAnchor;

		/// <summary>
		/// Dependents of whichever anchor was queried last. _ButtonsToFade and _SpritesToFade are
		/// the subsets whose alpha a fade changes.
		/// </summary>
		private static System.Collections.Generic.List<GameObject> _ObjectsToFade;
		private static System.Collections.Generic.List<Button> _ButtonsToFade;
		private static System.Collections.Generic.List<Sprite> _SpritesToFade;

		/// <summary>
		/// Uses window 3 if it exists, otherwise window 0. Example: a width of 1920 gives Middle =
		/// (1920 - 1366) / 2 = 277, Left = -1089 and Right = 1643.
		/// </summary>
		public static void StaticInit()
		{
			_TransitionDurationTotal = TimeSpan.Zero;
			_TransitionDurationRemaining = TimeSpan.Zero;

			WindowInstance win = GraphicsManager.GetWindow(3);
			if (win == null) { win = GraphicsManager.GetWindow(0); }
			_Middle = (win.GetWidth() - 1366f) / 2f;
			_Left = _Middle - 1366f;
			_Right = _Middle + 1366f;

			_CurrentPanelStartPosition = _CurrentPanelFinalPosition = new Vector2(_Middle, 0);
			_NextPanelStartPosition = _NextPanelFinalPosition = new Vector2(_Left, 0);
		}

		public static void SetCurrentAnchorName(string anchorName)
		{
			_CurrentPanelAnchorName = anchorName;
		}

		/// <summary>
		/// Slides the current panel from Middle to Right while the next panel comes in from Left to
		/// Middle; each panel keeps its own anchor Y. Throws if no current name has been set, and
		/// does nothing if nextAnchorName is already current.
		/// </summary>
		public static void TransitionLeftToRight(string nextAnchorName, TimeSpan duration)
		{
			if (_CurrentPanelAnchorName == null)
			{
				throw new NullReferenceException("CurrentPanelAnchorName is null - call SetCurrentAnchorName before calling this function!");
			}

			if (_CurrentPanelAnchorName != nextAnchorName)
			{
				// A transition is still running. Snap it to its end so its next panel becomes
				// current, and stop if that panel is the one being asked for.
				if (_TransitionDurationRemaining.Ticks > 0)
				{
					ResetTransition();
					if (_CurrentPanelAnchorName == nextAnchorName)
					{
						return;
					}
				}

				_TransitionDurationTotal = duration;
				_TransitionDurationRemaining = duration;

				_NextPanelAnchorName = nextAnchorName;
				// When the current name is empty, the previous anchor slides out instead of an
				// anchor looked up by name.
				if (_CurrentPanelAnchorName != "")
				{
					_CurrentPanelAnchor = Anchor.GetAnchorByName(_CurrentPanelAnchorName, true);
				}
				else
				{
					_CurrentPanelAnchor = _PreviousPanelAnchor;
				}
				_CurrentPanelStartPosition = new Vector2(_Middle, _CurrentPanelAnchor.Y);
				_CurrentPanelFinalPosition = new Vector2(_Right, _CurrentPanelAnchor.Y);

				_NextPanelAnchor = Anchor.GetAnchorByName(nextAnchorName, true);
				_NextPanelStartPosition = new Vector2(_Left, _NextPanelAnchor.Y);
				_NextPanelFinalPosition = new Vector2(_Middle, _NextPanelAnchor.Y);


				// Make the incoming panel's buttons and sprites fully opaque and visible before it
				// slides in, because a fade or a finished slide may have left them hidden or
				// transparent.
				_ObjectsToFade = _NextPanelAnchor.GetAllDependents<GameObject>();
				foreach (Button b in _ObjectsToFade.OfType<Button>())
				{
					b.Alpha = 1.0f;
					b.Visible = true;
				}
				foreach (Sprite s in _ObjectsToFade.OfType<Sprite>().Where(s => !s.IsDisposed()))
				{
					s.Alpha = 1.0f;
					s.Visible = true;
				}

				_AnimType = AnimationType.TRANSLATING;
			}
		}

		/// <summary>
		/// Mirror of TransitionLeftToRight: the current panel leaves toward Left and the next panel
		/// comes in from Right.
		/// </summary>
		public static void TransitionRightToLeft(string nextAnchorName, TimeSpan duration)
		{
			if (_CurrentPanelAnchorName == null)
			{
				throw new NullReferenceException("CurrentPanelAnchorName is null - call SetCurrentAnchorName before calling this function!");
			}

			if (_CurrentPanelAnchorName != nextAnchorName)
			{
				if (_TransitionDurationRemaining.Ticks > 0)
				{
					ResetTransition();
					if (_CurrentPanelAnchorName == nextAnchorName)
					{
						return;
					}
				}

				_TransitionDurationTotal = duration;
				_TransitionDurationRemaining = duration;

				_NextPanelAnchorName = nextAnchorName;
				if (_CurrentPanelAnchorName != "")
				{
					_CurrentPanelAnchor = Anchor.GetAnchorByName(_CurrentPanelAnchorName, true);
				}
				else
				{
					_CurrentPanelAnchor = _PreviousPanelAnchor;
				}
				_CurrentPanelStartPosition = new Vector2(_Middle, _CurrentPanelAnchor.Y);
				_CurrentPanelFinalPosition = new Vector2(_Left, _CurrentPanelAnchor.Y);

				_NextPanelAnchor = Anchor.GetAnchorByName(nextAnchorName, true);
				_NextPanelStartPosition = new Vector2(_Right, _NextPanelAnchor.Y);
				_NextPanelFinalPosition = new Vector2(_Middle, _NextPanelAnchor.Y);

				_ObjectsToFade = _NextPanelAnchor.GetAllDependents<GameObject>();
				foreach (Button b in _ObjectsToFade.OfType<Button>())
				{
					b.Alpha = 1.0f;
					b.Visible = true;
				}
				foreach (Sprite s in _ObjectsToFade.OfType<Sprite>().Where(s => !s.IsDisposed()))
				{
					s.Alpha = 1.0f;
					s.Visible = true;
				}

				_AnimType = AnimationType.TRANSLATING;
			}
		}

		/// <summary>
		/// Fades the current panel's buttons and non-background sprites out, then moves the panels
		/// and fades the next panel's elements in. Each phase lasts duration, so a one-second
		/// duration takes two seconds in all. An empty nextAnchorName only fades the current panel
		/// out, and an empty current name goes straight to fading in.
		/// </summary>
		public static void FadeToPanel(string nextAnchorName, TimeSpan duration)
		{
			if (_CurrentPanelAnchorName == null)
			{
				throw new NullReferenceException("CurrentPanelAnchorName is null - call SetCurrentAnchorName before calling this function!");
			}

			if (_CurrentPanelAnchorName != nextAnchorName)
			{
				if (_TransitionDurationRemaining.Ticks > 0)
				{
					ResetTransition();
					if (_CurrentPanelAnchorName == nextAnchorName)
					{
						return;
					}
				}

				_TransitionDurationRemaining = duration;
				_TransitionDurationTotal = duration;

				_NextPanelAnchorName = nextAnchorName;
				if (nextAnchorName != "")
				{
					_NextPanelAnchor = Anchor.GetAnchorByName(nextAnchorName, true);
					
					_ObjectsToFade = _NextPanelAnchor.GetAllDependents<GameObject>();
					_ButtonsToFade = _ObjectsToFade.OfType<Button>().ToList();
					foreach (Button b in _ButtonsToFade)
					{
						b.Visible = true;
					}
					_SpritesToFade = _ObjectsToFade.OfType<Sprite>().Where(s => !s.IsDisposed()).ToList();
					foreach (Sprite s in _SpritesToFade)
					{
						s.Visible = true;
						s.Alpha = 1.0f;
					}
					// Sprites whose name contains "background" are left out of the fade list, so
					// they stay at the alpha 1 set just above.
					_SpritesToFade = _SpritesToFade.Where(s => !s.Name.ToLower().Contains("background")).ToList();
				}

				if (_CurrentPanelAnchorName != "")
				{
					_CurrentPanelAnchor = Anchor.GetAnchorByName(_CurrentPanelAnchorName, true);

					_CurrentPanelFinalPosition = new Vector2(_Left, _CurrentPanelAnchor.Y);
					_NextPanelFinalPosition = new Vector2(_Middle, nextAnchorName != "" ? _NextPanelAnchor.Y : _CurrentPanelAnchor.Y);

					// The fade-out acts on the current panel, so the lists built for the next
					// panel above are replaced here. FADING_OUT rebuilds them for the next panel
					// when it switches to fading in.
					_ObjectsToFade = _CurrentPanelAnchor.GetAllDependents<GameObject>();					
					_ButtonsToFade = _ObjectsToFade.OfType<Button>().ToList();
					_SpritesToFade = _ObjectsToFade.OfType<Sprite>().Where(s => !s.IsDisposed()).Where(s => !s.Name.ToLower().Contains("background")).ToList();

					_AnimType = AnimationType.FADING_OUT;
				}
				else
				{
					// With no current panel, the anchor still held in _CurrentPanelAnchor moves to
					// Left at once and the next panel moves to Middle. The next panel's fade lists
					// are set to alpha 0 so that Update can raise them.
					_CurrentPanelFinalPosition = new Vector2(_Left, _CurrentPanelAnchor.Y);
					_NextPanelFinalPosition = new Vector2(_Middle, _NextPanelAnchor.Y);

					_CurrentPanelAnchor.Position = _CurrentPanelFinalPosition;
					_NextPanelAnchor.Position = _NextPanelFinalPosition;

					foreach (Button b in _ButtonsToFade)
					{
						b.Alpha = 0;
					}
					foreach (Sprite s in _SpritesToFade)
					{
						s.Alpha = 0;
					}

					_AnimType = AnimationType.FADING_IN;
				}
			}
		}

		/// <summary>
		/// Ends a transition at once. It snaps the next anchor to its final position and the
		/// current anchor, stored as previous, to its own, makes both panels' buttons and sprites
		/// opaque and visible, and makes the next name current. It does not clear the remaining
		/// time; the Transition and Fade callers overwrite it right after.
		/// </summary>
		public static void ResetTransition()
		{
			if (_NextPanelAnchorName != "")
			{
				_NextPanelAnchor.Position = _NextPanelFinalPosition;
				_ObjectsToFade = _NextPanelAnchor.GetAllDependents<GameObject>();
				foreach (Button b in _ObjectsToFade.OfType<Button>())
				{
					b.Alpha = 1.0f;
					b.Visible = true;
				}
				foreach (Sprite s in _ObjectsToFade.OfType<Sprite>().Where(s => !s.IsDisposed()))
				{
					s.Alpha = 1.0f;
					s.Visible = true;
				}
			}

			if (_CurrentPanelAnchorName != "")
			{
				_PreviousPanelAnchor = _CurrentPanelAnchor;
				_CurrentPanelAnchor.Position = _CurrentPanelFinalPosition;
				
				_ObjectsToFade = _CurrentPanelAnchor.GetAllDependents<GameObject>();
				foreach (Button b in _ObjectsToFade.OfType<Button>())
				{
					b.Alpha = 1.0f;
					b.Visible = true;
				}
				foreach (Sprite s in _ObjectsToFade.OfType<Sprite>().Where(s => !s.IsDisposed()))
				{
					s.Alpha = 1.0f;
					s.Visible = true;
				}
			}

			_CurrentPanelAnchorName = _NextPanelAnchorName;
		}

		public static void Update(TimeSpan timeSinceUpdate)
		{
			if (_TransitionDurationRemaining.Ticks > 0)
			{
				_TransitionDurationRemaining -= timeSinceUpdate;
				// Clamp so that the last frame lands exactly on the end positions and alpha
				// values.
				if (_TransitionDurationRemaining.Ticks < 0)
				{
					_TransitionDurationRemaining = TimeSpan.Zero;
				}

				// t is the elapsed fraction of the phase, from 0 to 1. Example: with 1 second in
				// total and 0.25 seconds left, t is 0.75.
				float t = 1.0f - (float)_TransitionDurationRemaining.Ticks / (float)_TransitionDurationTotal.Ticks;
				switch (_AnimType)
				{
					case AnimationType.TRANSLATING:
					{
						if (_NextPanelAnchorName != "")
						{
							t *= t; // make the animation ease in

							// Linear blend from start to end. Example: halfway through, t becomes
							// 0.25 after squaring, so the current panel is a quarter of the way,
							// 341.5 pixels, from Middle toward its end.
							Vector2 CurrentPanelPos = (_CurrentPanelStartPosition * (1.0f - t)) + (_CurrentPanelFinalPosition * t);
							Vector2 NextPanelPos = (_NextPanelStartPosition * (1.0f - t)) + (_NextPanelFinalPosition * t);
							_NextPanelAnchor.Position = NextPanelPos;
							_CurrentPanelAnchor.Position = CurrentPanelPos;

							// Once the slide ends, the outgoing panel's buttons and sprites are
							// hidden.
							if (_TransitionDurationRemaining == TimeSpan.Zero)
							{
								_ObjectsToFade = _CurrentPanelAnchor.GetAllDependents<GameObject>();
								foreach (Button b in _ObjectsToFade.OfType<Button>())
								{
									b.Visible = false;
								}
								foreach (Sprite s in _ObjectsToFade.OfType<Sprite>().Where(s => !s.IsDisposed()))
								{
									s.Visible = false;
								}
							}
						}
						break;
					}
					case AnimationType.FADING_OUT:
					{
						// Alpha falls from 1 to 0 as time passes.
						t = 1.0f - t;

						foreach (Button b in _ButtonsToFade)
						{
							b.Alpha = t;
						}
						foreach (Sprite s in _SpritesToFade.Where(s => !s.IsDisposed()))
						{
							s.Alpha = t;
						}

						// When the fade-out ends and there is a next panel, the timer restarts for
						// the fade-in. The outgoing anchor is parked at Left, the next anchor is
						// placed at Middle, and the next panel's elements are set to t, which is 0
						// here, so they start invisible.
						if (_TransitionDurationRemaining == TimeSpan.Zero && _NextPanelAnchorName != "")
						{
							_TransitionDurationRemaining = _TransitionDurationTotal;
							_AnimType = AnimationType.FADING_IN;

							_CurrentPanelAnchor.Position = new Vector2(_Left, _NextPanelAnchor.Y);
							_NextPanelAnchor.Position = new Vector2(_Middle, _NextPanelAnchor.Y);

							_ObjectsToFade = _NextPanelAnchor.GetAllDependents<GameObject>();
							_ButtonsToFade = _ObjectsToFade.OfType<Button>().ToList();
							foreach (Button b in _ButtonsToFade)
							{
								b.Visible = true;
							}
							_SpritesToFade = _ObjectsToFade.OfType<Sprite>().Where(s => !s.IsDisposed()).ToList();
							foreach (Sprite s in _SpritesToFade)
							{
								s.Visible = true;
								s.Alpha = 1.0f;
							}
							_SpritesToFade = _SpritesToFade.Where(s => !s.Name.ToLower().Contains("background")).ToList();

							foreach (Button b in _ButtonsToFade)
							{
								b.Alpha = t;
							}
							foreach (Sprite s in _SpritesToFade)
							{
								s.Alpha = t;
							}
						}
						break;
					}
					case AnimationType.FADING_IN:
					{
						// Alpha rises from 0 to 1 over the phase.
						foreach (Button b in _ButtonsToFade)
						{
							b.Alpha = t;
						}
						foreach (Sprite s in _SpritesToFade.Where(s => !s.IsDisposed()))
						{
							s.Alpha = t;
						}
						break;
					}
				}


				// The fade-out resets the remaining time when it switches to fading in, so for a
				// fade this only runs after the final phase.
				if (_TransitionDurationRemaining == TimeSpan.Zero)
				{
					_PreviousPanelAnchor = _CurrentPanelAnchor;
					_CurrentPanelAnchorName = _NextPanelAnchorName;
					_NextPanelAnchorName = "";
				}
			}
		}

		/// <summary>
		/// Drops the anchor references and empties the fade lists. Names, timers and slot positions
		/// are left unchanged.
		/// </summary>
		public static void StaticDispose()
		{
			_CurrentPanelAnchor = null;
			_NextPanelAnchor = null;
			_PreviousPanelAnchor = null;
			if (_ObjectsToFade != null)
			{
				_ObjectsToFade.Clear();
				_ObjectsToFade = null;
			}
			if (_SpritesToFade != null)
			{
				_SpritesToFade.Clear();
				_SpritesToFade = null;
			}
			if (_ButtonsToFade != null)
			{
				_ButtonsToFade.Clear();
				_ButtonsToFade = null;
			}
		}
	}
}
