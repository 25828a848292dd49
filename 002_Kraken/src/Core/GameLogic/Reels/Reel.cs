/*
 * Animates one vertical slot reel as a strip of symbols that scrolls downward and lands on a
 * requested window of characters. A reel is built from parameters or from an XML element.
 * DefineSymbols and SetReelBand supply the character-to-symbol map and the band, and PreloadReels
 * fills the strip once both exist. Spin stores a target window, and each Update then moves the
 * reel through PRESPINSTART, SPINSTART, SPIN, SPINEND and STOPPED, with virtual hooks deciding
 * when each stage ends. Update also scrolls a fractional offset; each time it passes one symbol,
 * the strip shifts down, the bottom symbol is disposed and a new top symbol is made from the band
 * or, while ending, from the target window.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Kraken.Core.Assets;
using Kraken.Core.ErrorManagement;
using Kraken.Core.ErrorManagement.Exceptions;
using Kraken.Core.Interfaces;
using Kraken.Core.Layout;
using Kraken.GameModel;
using OpenTK;
using System.Xml.Linq;

namespace Kraken.Core.GameLogic.Reels
{
	/// <summary>
	///     What a reel does:
	///         spin            - the spin function takes a character array which represents the reel window outcome
	///                           the reel should land on.
	/// </summary>
	public class Reel : GameObject, IAlphable
	{
		/// <summary>
		/// Holds an optional callback for one spin milestone; Invoke runs it and, when RemoveAction
		/// is set, clears it so a one-shot callback runs only once. The default value has no action
		/// and RemoveAction false, so invoking it does nothing.
		/// </summary>
		private struct ReelEvent
		{
			internal Action		EventAction;
			internal bool		RemoveAction;

			internal ReelEvent ( Action action = null, bool removeOnComplete = true )
			{
				EventAction = action;
				RemoveAction = removeOnComplete;
			}

			internal void Invoke ()
			{
				EventAction?.Invoke();

				if (RemoveAction)
				{
					EventAction = null;
				}
			}
		}

		protected readonly double _ComputedSymbolYOffset;

		protected readonly Dictionary<char, Symbol> _SymbolDefinitions = new Dictionary<char, Symbol>();

		protected readonly Symbol[] _Symbols;
		protected readonly double _SymbolHeight = 200;
		protected readonly int _TopSymbolsOffset;
		protected readonly int _TotalSymbols;
		protected readonly int _WindowHeight;

		protected double _BounceDuration;
		protected double _BounceStrength;

		protected int	_ClipRectHeight;
		protected int	_ClipRectWidth;
		protected int	_ClipRectX;
		protected int	_ClipRectY;

		protected int _CurrentReelBandPosition;

		protected TimeSpan  _CurrentSpinDuration;
		protected SpinState _CurrentSpinState;
		private Action<SpinState> _StateChangeAction;

		protected bool _IsBouncing;
		private   bool _IsBouncingDownward;
		protected bool _OverrideClipper;

		protected ReelBand _ReelBand;

		protected Container _ReelContainer;

		protected double _ReelOffset;

		protected int _ReelsetPositionID;

		protected static Random _RND          = new Random ();
		protected static bool   _FastPlay	  = false;

		protected bool _SkipSpin;
		protected bool _SpinLock;

		protected double _SpinSpeed;

		protected double _SpinSpeedAcceleration = 0.005;

		protected double _SpinSpeedDecceleration = 0.5;

		protected double _SpinSpeedTarget = 0.2;

		private float _SpinStartDelayMs;

		protected double _SpinTime = 1000;

		protected char[] _TargetWindow;

		protected int       _TargetWindowOffset;
		protected TimeSpan  _TimeSinceLastSpinStart;
		private   TimeSpan  _TimeTilFullStop;
		protected float     _TopSymbolPadding;
		private   ReelEvent _PostSpinStartEvent;
		private   ReelEvent _PreSpinEndEvent;
		private   ReelEvent _PostSpinEndEvent;

		protected float _Alpha = 1;

		public Reel ( string uniqueName, int z, float symbolHeight, int reelsetPositionID, Container container,
			int windowHeight = 3, int totalSymbols = 7 ) : base ( uniqueName )
		{
			Z = z;
			_SymbolHeight = symbolHeight;
			_ReelsetPositionID = reelsetPositionID;
			_WindowHeight = windowHeight;
			_TotalSymbols = totalSymbols;
			_Symbols = new Symbol[_TotalSymbols];
			// Number of hidden slots above the visible window; e.g. 7 total and 3 visible gives (4
			// * 0.5) = 2, so strip indexes 2..4 form the window, and 8 total with 3 visible
			// truncates 2.5 to 2.
			_TopSymbolsOffset = (int)((_TotalSymbols - _WindowHeight) * 0.5f);
			// Shifts the whole strip up by the hidden top slots so the window starts at the reel
			// origin; e.g. 2 hidden slots of height 200 give -400.
			_ComputedSymbolYOffset = -(_TopSymbolsOffset * _SymbolHeight) + _TopSymbolPadding;
			_ReelContainer = container;
			_ClipRectWidth = (int)_ReelContainer.Width;
			_ClipRectHeight = (int)_ReelContainer.Height;
			ParentAnchor = _ReelContainer.TopLeftAnchor;

			_PostSpinStartEvent = default(ReelEvent);
			_PreSpinEndEvent = default(ReelEvent);
			_PostSpinEndEvent = default(ReelEvent);

			// Sets the clip origin to the current reel position; the strip is still empty, so no
			// symbol is touched yet.
			UpdateClipperBounds ();
		}

		protected Reel(string xmlReferenceName) : this(LayoutIo.GetLoadedNode(xmlReferenceName))
		{
		}

		public Reel ( XElement node ) : base ( node )
		{
			if ( node == null )
			{
				throw new ArgumentNullException ( nameof ( node ) );
			}

			// Each child element sets one setting by tag name; unrecognised tags only log a
			// warning, and if both delay tags are present the later one wins.
			foreach ( XElement element in node.Elements () )
			{
				switch ( element.Name.ToString () )
				{
					case "Z":
						Z = int.Parse ( element.Value );
						break;
					case "SpinSpeed":
						_SpinSpeedTarget = double.Parse ( element.Value, CultureInfo.InvariantCulture.NumberFormat );
						break;
					case "SpinTime":
						_SpinTime = double.Parse ( element.Value, CultureInfo.InvariantCulture.NumberFormat );
						break;
					case "SpinAcceleration":
						_SpinSpeedAcceleration = double.Parse ( element.Value, CultureInfo.InvariantCulture.NumberFormat );
						break;
					case "SpinDecceleration":
						_SpinSpeedDecceleration = double.Parse ( element.Value, CultureInfo.InvariantCulture.NumberFormat );
						break;
					case "SymbolHeight":
						// SymbolHeight is parsed with the invariant culture, like the other
						// decimal settings.
						_SymbolHeight = double.Parse ( element.Value, CultureInfo.InvariantCulture.NumberFormat );
						break;
					case "ReelsetPositionID":
						_ReelsetPositionID = int.Parse ( element.Value );
						break;
					case "WindowHeight":
						_WindowHeight = int.Parse ( element.Value );
						break;
					case "TotalSymbols":
						_TotalSymbols = int.Parse ( element.Value );
						break;
					case "SpinStartDelaySeconds":
						// Seconds are converted to milliseconds, the unit PreSpinStart compares
						// against.
						_SpinStartDelayMs = float.Parse ( element.Value, CultureInfo.InvariantCulture.NumberFormat )*1000f;
						break;
					case "BounceStrength":
						_BounceStrength = double.Parse ( element.Value, CultureInfo.InvariantCulture.NumberFormat );
						break;
					case "BounceDuration":
						_BounceDuration = double.Parse ( element.Value, CultureInfo.InvariantCulture.NumberFormat );
						break;
					case "AdditionalWindowYOffset":
						_TopSymbolPadding = float.Parse ( element.Value, CultureInfo.InvariantCulture.NumberFormat );
						break;
					case "SpinStartDelayMS":
						_SpinStartDelayMs = float.Parse ( element.Value, CultureInfo.InvariantCulture.NumberFormat );
						break;
					case "Container":
						_ReelContainer = Container.GetContainerByName ( element.Value );
						break;
					default:
						Logger.Log ( Logger.LogType.WARNING,"UnrecognisedXML Tag In Reel Definition");
						break;
				}
			}

			// The container is required because the parent anchor and the clip rectangle size are
			// both taken from it.
			if ( _ReelContainer == null )
			{
				throw new BadLayoutXML ( "A container must be specified!" );
			}

			ParentAnchor = _ReelContainer.TopLeftAnchor;
			_ClipRectWidth = (int)_ReelContainer.Width;
			_ClipRectHeight = (int)_ReelContainer.Height;
			// The strip and its derived offsets are computed only after all tags are read, so a
			// TotalSymbols or WindowHeight tag anywhere in the element takes effect.
			_Symbols = new Symbol[_TotalSymbols];
			_TopSymbolsOffset = (int)((_TotalSymbols - _WindowHeight) * 0.5f);
			_ComputedSymbolYOffset = -(_TopSymbolsOffset * _SymbolHeight);

			_PostSpinStartEvent = default(ReelEvent);
			_PreSpinEndEvent = default(ReelEvent);
			_PostSpinEndEvent = default(ReelEvent);

			UpdateClipperBounds ();
			Logger.LogDebug ( $"Reel {Name} Created using xml" );
			// The band is not set yet here, so this returns without filling the strip; SetReelBand
			// and DefineSymbols call it again once data exists.
			PreloadReels ();
		}



		public Container ReelContainer
		{
			get
			{
				return _ReelContainer;
			}
			set
			{
				_ReelContainer = value;
			}
		}

		/// <summary>
		/// Changing Z repositions every symbol so they are drawn at the new depth; setting the same
		/// value does nothing.
		/// </summary>
		public override int Z
		{
			set
			{
				if ( _Z == value )
				{
					return;
				}

				_Z = value;

				UpdateSymbolPositions ();
			}
			get
			{
				return _Z;
			}
		}

		public virtual float Alpha
		{
			get
			{
				return _Alpha;
			}
			// Pushes the alpha to each symbol currently on the strip, skipping empty slots.
			set
			{
				_Alpha = value;
				foreach ( Symbol reelSymbol in _Symbols )
				{
					if ( reelSymbol != null )
					{
						reelSymbol.Alpha = value;
					}
				}
			}
		}

		public int WindowHeight
		{
			get
			{
				return _WindowHeight;
			}
		}

		public int TotalSymbols
		{
			get
			{
				return _TotalSymbols;
			}
		}

		/// <summary>
		/// Drives the spin state machine once per frame and then scrolls the strip; at most one
		/// state transition happens per call, since each case only moves to the next state.
		/// </summary>
		public override void Update ( TimeSpan timeSinceLastUpdate )
		{
			// Reset to zero by Spin; PreSpinStart uses it to hold the reel for the start delay.
			_TimeSinceLastSpinStart += timeSinceLastUpdate;

			// While the spin lock is set the spin duration stops growing, so the SPIN phase, which
			// compares that duration with _SpinTime, lasts until the lock is released unless fast
			// play or StopSpin ends it.
			if ( !_SpinLock )
			{
				_CurrentSpinDuration += timeSinceLastUpdate;
			}

			var previousSpinState = _CurrentSpinState;
			switch ( _CurrentSpinState )
			{
				case SpinState.PRESPINSTART:
					if ( !PreSpinStart () )
					{
						_CurrentSpinState = SpinState.SPINSTART;
					}
					break;
				case SpinState.SPINSTART:
					if ( !SpinStartLogic ( timeSinceLastUpdate ) )
					{
						PostSpinStart ();
						_CurrentSpinState = SpinState.SPIN;
						// Restarting the duration here makes _SpinTime count from the moment full
						// speed is reached, not from the Spin call.
						_CurrentSpinDuration = new TimeSpan ( 0 );
					}
					break;
				case SpinState.SPIN:
					if ( !SpinLogic () )
					{
						PreSpinEnd ();
						_CurrentSpinState = SpinState.SPINEND;
						// Prepares the ending: the bounce starts heading downward, and
						// _TargetWindowOffset counts how many new symbols have entered the strip
						// since SPINEND began.
						_IsBouncingDownward = true;
						_TimeTilFullStop = TimeSpan.Zero;
						_TargetWindowOffset = 0;
					}
					break;
				case SpinState.SPINEND:
					// Fast play skips scrolling: each window slot is overwritten with its target
					// symbol, the offset snaps to zero and the land events fire at once.
					if ( _FastPlay )
					{
						for (int i = _TopSymbolsOffset; i < _WindowHeight + _TopSymbolsOffset; i++)
						{
							if (!_SymbolDefinitions.ContainsKey(_TargetWindow[i - _TopSymbolsOffset]))
							{
								throw new KeyNotFoundException("The symbol " + _TargetWindow[i - _TopSymbolsOffset] + " has not been defined in the reelband.");
							}

							_Symbols[i].Clone(_SymbolDefinitions[_TargetWindow[i - _TopSymbolsOffset]]);
						}

						_ReelOffset = 0.0f; // Jump directly to the position

						PostSpinEnd ();
						for ( int i = _TopSymbolsOffset; i < _WindowHeight + _TopSymbolsOffset; i++ )
						{
							_Symbols[i].FireLandedOnReel ( this );
						}

						_CurrentSpinState = SpinState.STOPPED;
					}
					else
					{
						// Fraction of the ending still to travel; e.g. 7 total symbols, 3 entered
						// and an offset of 0.5 give 1 - 3.5 / 7 = 0.5, clamped into 0..1 and
						// reaching 0 once all 7 have entered.
						double distanceFromTarget = 1 - ( _TargetWindowOffset + _ReelOffset ) / _TotalSymbols;
						distanceFromTarget = Math.Max ( 0, distanceFromTarget );
						distanceFromTarget = Math.Min ( 1, distanceFromTarget );

						if ( !SpinEndLogic ( distanceFromTarget, timeSinceLastUpdate ) )
						{
							PostSpinEnd ();
							// Fire the land on event
							for ( int i = _TopSymbolsOffset; i < _WindowHeight + _TopSymbolsOffset; i++ )
							{
								_Symbols[i].FireLandedOnReel ( this );
							}
							// Landing resets the offset and repositions the symbols so they sit
							// exactly on their slots.
							_ReelOffset = 0.0f;
							UpdateSymbolPositions ();
							_CurrentSpinState = SpinState.STOPPED;
						}
					}

					break;
				case SpinState.STOPPED:
					break;
			}
			// The state-change callback receives the new state only when this frame changed it.
			if ( _CurrentSpinState != previousSpinState )
			{
				_StateChangeAction?.Invoke ( _CurrentSpinState );
			}

			if ( _CurrentSpinState != SpinState.STOPPED )
			{
				if ( !_IsBouncing )
				{
					// Speed is measured per 1/60 s frame, so the scroll is frame-rate independent;
					// e.g. speed 0.2 over a 1/60 s frame adds 0.2 symbol, 12 symbols per second,
					// and fast play multiplies that by 10. During the bounce SpinEndLogic sets the
					// offset directly instead.
					_ReelOffset += ( _FastPlay ? _SpinSpeed * 10 : _SpinSpeed ) * ( timeSinceLastUpdate.TotalSeconds * 60.0 );
				}

				// Each whole symbol of scroll shifts the strip down by one slot, so a large frame
				// step can shift several times.
				while ( _ReelOffset > 1 )
				{
					_ReelOffset--;

					// The bottom symbol leaves the strip, so it is disposed before the shift
					// overwrites its slot.
					_Symbols[_Symbols.Length - 1].Dispose ();

					for ( int i = _Symbols.Length - 1; i > 0; i-- 	)
					{
						_Symbols [i] = _Symbols [i - 1];
					}

					if ( _CurrentSpinState == SpinState.SPINEND )
					{
						// Target characters are placed so they end up in the window when the
						// ending finishes; e.g. 7 total, 3 visible, 2 hidden on top gives
						// bottomSymbolsOffset 2, so entries 2, 3 and 4 take target[2], target[1]
						// and target[0], and after entries 0..6 those sit at strip indexes 4, 3
						// and 2.
						int bottomSymbolsOffset = _TotalSymbols - _WindowHeight - _TopSymbolsOffset;
						if ( _TargetWindowOffset >= bottomSymbolsOffset &&
							_TargetWindowOffset - bottomSymbolsOffset < _WindowHeight )
						{
							// Characters that are missing from the symbol map stop the spin with
							// an exception instead of showing a wrong symbol.
							char nextSymbol = _TargetWindow[_WindowHeight - 1 - ( _TargetWindowOffset - bottomSymbolsOffset )];
							if ( !_SymbolDefinitions.ContainsKey ( nextSymbol ) )
							{
								throw new KeyNotFoundException ( "The symbol " + nextSymbol + " has not been defined in the reelband." );
							}

							// Note: The end of the spin is in reverse order, since the win positions are read from directly up to down, but the symbols are clearly
							// added from down to up on the actual spin itself.
							_Symbols[0] = _SymbolDefinitions[nextSymbol].Copy(this);
							PostSymbolCreate ( _Symbols[0] );
						}
						else
						{
							// Entries before and after the target characters are filler taken from
							// the band.
							_Symbols[0] = GetNextSymbolDefinition ( 1 ).Copy(this);
							PostSymbolCreate(_Symbols[0]);
						}
						_TargetWindowOffset++;
					}
					else
					{
						// Outside the ending, every new top symbol comes from the band in order.
						_Symbols[0] = GetNextSymbolDefinition ( 1 ).Copy(this);
						PostSymbolCreate(_Symbols [0]);
					}

					UpdateClipperBounds ();
					UpdateSymbolPositions ();

					// The new symbol follows the reel's current visibility.
					_Symbols[0].Visible = Visible;
				}

				// Negative offsets are folded back to above -1; no symbols are shifted for them.
				while ( _ReelOffset < -1 )
				{
					_ReelOffset++;
				}
				UpdateSymbolPositions ();
			}
		}

		/// <summary>
		/// Hook called after each symbol is created during scrolling or SetReel; the base version
		/// does nothing.
		/// </summary>
		protected virtual void PostSymbolCreate(Symbol sym)
		{

		}

		/// <summary>
		/// Advances the band position first and wraps it modulo the band length, so the symbol
		/// returned is the one after the stored position; e.g. length 10 and position 9 with
		/// direction 1 reads index 0.
		/// </summary>
		protected virtual Symbol GetNextSymbolDefinition ( int direction )
		{
			_CurrentReelBandPosition += direction;
			_CurrentReelBandPosition %= _ReelBand.Length;

			if ( !_SymbolDefinitions.ContainsKey ( _ReelBand[_CurrentReelBandPosition] ) )
			{
				throw new KeyNotFoundException ( "The symbol " + _ReelBand[_CurrentReelBandPosition] +
					" has not been defined in the reelband." );
			}

			return _SymbolDefinitions[_ReelBand[_CurrentReelBandPosition]];
		}

		/// <summary>
		/// Stores the caller's array itself; Update reads indexes 0..WindowHeight-1 from it during
		/// SPINEND.
		/// </summary>
		protected virtual void SetTargetWindow ( char[] targetWindow )
		{
			_TargetWindow = targetWindow;
		}

		public virtual char[] GetTargetWindow ()
		{
			return _TargetWindow;
		}

		public void SetSpinLock ( bool spinlock )
		{
			_SpinLock = spinlock;
		}

		public void SetBounceStrength ( float strength )
		{
			_BounceStrength = strength;
		}

		public void SetBounceDuration ( float duration )
		{
			_BounceDuration = duration;
		}

		/// <summary>
		/// With limitWindow, position counts from the top of the window; e.g. position 0 with 2
		/// hidden slots returns strip index 2. Otherwise it is a raw strip index.
		/// </summary>
		public virtual Symbol GetSymbolAtPosition ( int position, bool limitWindow = true )
		{
			if ( !limitWindow )
				return _Symbols[position];

			return _Symbols[_TopSymbolsOffset + position];
		}

		public override void SetPosition ( float x, float y )
		{
			base.SetPosition ( x, y );

			UpdateSymbolPositions ();
			UpdateClipperBounds ();
		}

		protected virtual void UpdateSymbolPositions ()
		{
			// This may be called during asynchronous init methods. Exit in this case with no error
			if ( _Symbols == null )
				return;

			for ( int i = 0; i < _Symbols.Length; i++ )
			{
				if ( _Symbols[i] != null )
				{
					// Slot i sits at _Y + (offset + i) * height + computed offset + padding; e.g.
					// height 200, offset 0.5, i 2 and -400 give _Y + 100, so the strip moves down
					// as the offset grows.
					_Symbols[i]
						.UpdatePosition (
							new Vector2 ( _X,
										 _Y +
										 (float)
										 ( _ReelOffset * _SymbolHeight + _SymbolHeight * i + _ComputedSymbolYOffset +
										  _TopSymbolPadding ) ), _Z );
				}
			}
		}

		/// <summary>
		/// Unless an override is active, the clip origin follows the reel position; width and
		/// height keep their last values.
		/// </summary>
		public virtual void UpdateClipperBounds ( bool overriding = false )
		{
			if ( !_OverrideClipper )
			{
				_ClipRectX = (int)_X;
				_ClipRectY = (int)_Y;
			}

			// This may be called during asynchronous init methods. Exit in this case with no error
			if ( _Symbols == null )
				return;

			foreach ( var sym in _Symbols.Where ( a => a != null ) )
			{
				sym.UpdateClipperBounds ( _ClipRectX, _ClipRectY, _ClipRectWidth, _ClipRectHeight );
			}
		}

		/// <summary>
		/// Returns true while the start delay has not elapsed, which keeps the reel in
		/// PRESPINSTART; e.g. a 150 ms delay holds it for the first 150 ms after Spin.
		/// </summary>
		protected virtual bool PreSpinStart ()
		{
			return _TimeSinceLastSpinStart.TotalMilliseconds <= _SpinStartDelayMs;
		}

		/// <summary>
		/// Replaces any earlier action; with removeOnCall true it runs only for the next spin.
		/// </summary>
		public void SetPostSpinStartAction(Action action, bool removeOnCall = true)
		{
			_PostSpinStartEvent.EventAction = action;
			_PostSpinStartEvent.RemoveAction = removeOnCall;
		}

		protected virtual void PostSpinStart()
		{
			// Invoked directly on the field, so clearing a one-shot action persists into the
			// stored struct.
			_PostSpinStartEvent.Invoke();
		}

		public void SetPreSpinEndAction(Action action, bool removeOnCall = true)
		{
			_PreSpinEndEvent.EventAction = action;
			_PreSpinEndEvent.RemoveAction = removeOnCall;
		}

		protected virtual void PreSpinEnd()
		{
			_PreSpinEndEvent.Invoke();
		}

		public void SetPostSpinEndAction(Action action, bool removeOnCall)
		{
			_PostSpinEndEvent.EventAction = action;
			_PostSpinEndEvent.RemoveAction = removeOnCall;
		}

		protected virtual void PostSpinEnd()
		{
			_PostSpinEndEvent.Invoke();
		}

		/// <summary>
		/// Returns true while still accelerating; e.g. acceleration 0.005 per 1/60 s toward 0.2
		/// takes about 40 frames, about 0.67 s at 60 frames per second. An overshoot is clamped to
		/// the target on the following call, which also ends the phase.
		/// </summary>
		protected virtual bool SpinStartLogic ( TimeSpan timeSinceLastUpdate )
		{
			if ( _FastPlay )
			{
				return false;
			}

			// If we haven't reached target speed yet - accelerate
			if ( _SpinSpeed < _SpinSpeedTarget )
			{
				_SpinSpeed += _SpinSpeedAcceleration * ( timeSinceLastUpdate.TotalSeconds * 60.0 );
				return true;
			}
			else
			{
				// Make sure we're at exactly the target speed - incase we displayed something higher last time
				_SpinSpeed = _SpinSpeedTarget;

				return false;
			}
		}

		/// <summary>
		/// Keeps spinning while the duration is below _SpinTime milliseconds, and stops at once
		/// under fast play or after StopSpin.
		/// </summary>
		protected virtual bool SpinLogic ()
		{
			return _CurrentSpinDuration.TotalMilliseconds < _SpinTime && !_FastPlay && !_SkipSpin;
		}

		/// <summary>
		/// Returns true while the ending is still running. It first slows the reel as the target
		/// window scrolls in, then plays the bounce once all TotalSymbols new symbols have entered.
		/// </summary>
		protected virtual bool SpinEndLogic ( double distanceFromTarget, TimeSpan timeSinceLastUpdate )
		{
			if ( _FastPlay )
			{
				return false;
			}

			// If we're at our target position - and we have bounce enabled
			if ( _TargetWindowOffset > _TotalSymbols - 1 )
			{
				// After StopSpin the bounce is skipped and the reel lands immediately.
				if ( _SkipSpin )
				{
					_IsBouncing = false;
					return false;
				}

				_IsBouncing = true;
				if ( _IsBouncingDownward ) // If we're still heading downwards
				{
					_TimeTilFullStop += timeSinceLastUpdate;
					// Downward half of the bounce: the offset grows linearly to _BounceStrength
					// over _BounceDuration seconds, then the time is pinned to the full duration
					// so the return starts from the peak.
					double deltaFromMaxDuration = Math.Min ( _TimeTilFullStop.TotalSeconds / _BounceDuration, 1.0f );

					distanceFromTarget = _BounceStrength * deltaFromMaxDuration;
					_ReelOffset = distanceFromTarget;

					if ( _TimeTilFullStop.TotalSeconds >= _BounceDuration )
					{
						_IsBouncingDownward = false;
						_TimeTilFullStop = TimeSpan.FromSeconds ( _BounceDuration );
					}
				}
				else // Heading Upwards to remove the bounce
				{
					// Upward half: the elapsed time runs back down, bringing the offset back to
					// zero, clamped there.
					_TimeTilFullStop -= timeSinceLastUpdate;

					double deltaFromMaxDuration = _TimeTilFullStop.TotalSeconds / _BounceDuration;

					_ReelOffset = deltaFromMaxDuration * _BounceStrength;

					if ( _ReelOffset <= 0 )
					{
						_ReelOffset = 0;
					}
				}

				// The bounce ends once the offset is within 0.001 of rest; with a bounce strength
				// of zero this happens on the first frame.
				if ( Math.Abs ( Math.Abs ( _ReelOffset ) ) < 0.001f )
				{
					_IsBouncing = false;
					return false;
				}

				return true;
			}

			// Otherwise we are trying to slow down for deceleration
			if ( _SpinSpeedDecceleration > 0 )
			{
				// Speed falls linearly with the remaining distance; e.g. target 0.2 and
				// deceleration 0.5 give (0.6 * 0.5 + 0.2) = 0.5, so 0.51 at the start of the
				// ending and 0.01 at the end. With deceleration zero or below, the speed is left
				// unchanged.
				_SpinSpeed = ( ( _SpinSpeedTarget * 3 ) * _SpinSpeedDecceleration + _SpinSpeedTarget ) * distanceFromTarget +
					0.01f;
			}

			return true;
		}

		/// <summary>
		/// Ignored unless the reel is stopped. It starts the band at a random position and, under
		/// fast play, goes straight to SPINEND.
		/// </summary>
		public virtual void Spin ( char[] targetWindow )
		{
			if ( _CurrentSpinState != SpinState.STOPPED )
			{
				return;
			}

			_SkipSpin = false;
			SetTargetWindow ( targetWindow );
			_CurrentReelBandPosition = _RND.Next ( 0, _ReelBand.Length );
			_CurrentSpinState = _FastPlay ? SpinState.SPINEND : SpinState.PRESPINSTART;
			_SpinSpeed = 0;
			_TimeSinceLastSpinStart = TimeSpan.FromTicks ( 0 );
		}

		/// <summary>
		/// Replaces the whole symbol map, sets each definition to this reel's depth, and fills the
		/// strip if the band is already set and the strip is empty.
		/// </summary>
		public virtual void DefineSymbols ( Dictionary<char, Symbol> definitions )
		{
			_SymbolDefinitions.Clear ();
			foreach ( var definition in definitions )
			{
				_SymbolDefinitions.Add ( definition.Key, definition.Value );
				definition.Value.SetZ ( _Z );
			}
			PreloadReels ();
		}

		public virtual void SetTargetSpinSpeed ( double newSpinSpeed )
		{
			_SpinSpeedTarget = newSpinSpeed;
		}

		/// <summary>
		/// Fills the strip only if it is still empty and symbols are defined; an already filled
		/// strip keeps its symbols.
		/// </summary>
		public virtual void SetReelBand ( ReelBand newReelBand )
		{
			_ReelBand = newReelBand;
			PreloadReels ();
		}

		public virtual void SetSpinSpeedAcceleration ( double acceleration )
		{
			_SpinSpeedAcceleration = acceleration;
		}

		/// <summary>
		/// Ends the SPIN phase on the next Update and skips the bounce; the next Spin clears it.
		/// </summary>
		public virtual void StopSpin ()
		{
			_SkipSpin = true;
		}

		public virtual void SetSpinSpeedDecceleration ( double decceleration )
		{
			_SpinSpeedDecceleration = decceleration;
		}

		/// <summary>
		/// The next band symbol read is the one after this position; Spin and PreloadReels
		/// overwrite it with a random start.
		/// </summary>
		public virtual void SetReelbandPosition ( int newposition )
		{
			_CurrentReelBandPosition = newposition;
		}

		/// <summary>
		/// Pins the clip rectangle to these values until ResetClipperOverride, applying them to the
		/// current symbols at once.
		/// </summary>
		public virtual void OverrideClipperBounds ( int x, int y, int width, int height )
		{
			_ClipRectX = x;
			_ClipRectY = y;
			_ClipRectWidth = width;
			_ClipRectHeight = height;
			_OverrideClipper = true;

			UpdateClipperBounds ( true );
		}

		/// <summary>
		/// Only clears the flag; the origin follows the reel again on the next UpdateClipperBounds
		/// call, from SetPosition or a strip shift, and the width and height stay as overridden.
		/// </summary>
		public void ResetClipperOverride ()
		{
			_OverrideClipper = false;
		}

		/// <summary>
		/// Takes effect the next time symbol positions are updated.
		/// </summary>
		public virtual void SetWindowTopPadding ( float padding )
		{
			_TopSymbolPadding = padding;
		}

		public virtual void SetSpinTime ( double timeInMs )
		{
			_SpinTime = timeInMs;
		}

		public virtual SpinState GetCurrentSpinState ()
		{
			return _CurrentSpinState;
		}

		/// <summary>
		/// The action is called with the new state each time Update moves the reel to another
		/// spin state.
		/// </summary>
		public void SetStateChangeAction ( Action<SpinState> action )
		{
			_StateChangeAction = action;
		}

		public override bool IsUpdatePaused ()
		{
			return true;
		}

		public override bool Visible
		{
			get
			{
				return base.Visible;
			}
			set
			{
				// Visibility is applied to each present symbol before the reel itself.
				foreach ( var sym in _Symbols.Where ( a => a != null ) )
				{
					sym.Visible = value;
				}
				base.Visible = value;
			}
		}

		/// <summary>
		/// Fills every slot from the band, starting at a random position, and lays the strip out;
		/// it does nothing once slot 0 is filled.
		/// </summary>
		protected void PreloadReels ()
		{
			// Only preload once
			if ( _Symbols[0] != null )
			{
				return;
			}
			// If the reelband or symboldefs are null, the view will preload them manually later
			if ( _ReelBand == null || _ReelBand.Length == 0 || _SymbolDefinitions == null || _SymbolDefinitions.Count == 0 )
			{
				return;
			}

			_CurrentReelBandPosition = _RND.Next ( 0, _ReelBand.Length );

			for ( int i = 0; i < _TotalSymbols; i++ )
			{
				_Symbols[i] = GetNextSymbolDefinition ( 1 ).Copy(this);
			}
			UpdateSymbolPositions ();
			UpdateClipperBounds ();
		}

		/// <summary>
		/// Places fixed symbols without spinning: either just the window slots or the whole strip,
		/// checked against the matching length. A character missing from the symbol map throws from
		/// the dictionary lookup, and each placed symbol is made visible whatever the reel's
		/// visibility.
		/// </summary>
		public virtual void SetReel ( char[] symbols, bool limitWindow = true )
		{
			// They will be preloaded later
			if ( _ReelBand == null || _ReelBand.Length == 0 || _SymbolDefinitions == null || _SymbolDefinitions.Count == 0 )
			{
				return;
			}

			if ( limitWindow )
			{
				// The number of symbols should be the window
				if ( symbols.Length != _WindowHeight )
				{
					throw new ArgumentException ( "The number of symbols given for the reel is wrong - there should be " +
						_WindowHeight + " symbols" );
				}

				// Old window symbols are disposed only when the strip was already filled;
				// otherwise only the window slots get symbols.
				if ( _Symbols[0] != null )
				{
					for ( int i = 0; i < _WindowHeight; i++ )
					{
						_Symbols[i + _TopSymbolsOffset].Dispose ();
					}
				}
			}
			else
			{
				// The number of symbols should be the whole reel
				if ( symbols.Length != _TotalSymbols )
				{
					throw new ArgumentException ( "The number of symbols given for the reel is wrong - there should be " +
						_TotalSymbols + " symbols" );
				}

				if ( _Symbols[0] != null )
				{
					foreach ( var sym in _Symbols )
					{
						sym.Dispose ();
					}
				}
			}


			for ( int i = 0; i < symbols.Length; i++ )
			{
				var symIndex = limitWindow ? i + _TopSymbolsOffset : i;
				_Symbols[symIndex] = _SymbolDefinitions[symbols[i]].Copy(this);
				PostSymbolCreate(_Symbols[symIndex]);

				_Symbols[symIndex].Visible = true;
			}
			UpdateSymbolPositions ();
			UpdateClipperBounds ();
		}

		public List<Symbol> GetWindowSymbols()
		{
			lock (this)
			{
				var result = new List<Symbol>();

				for (int i = _TopSymbolsOffset; i < _TopSymbolsOffset + _WindowHeight; i++)
					result.Add(_Symbols[i]);

				return result;
			}
		}

		/// <summary>
		/// Returns the strip without its window slots; e.g. 7 total and 3 visible leave 4 symbols
		/// in strip order.
		/// </summary>
		public List<Symbol> GetNonWindowSymbols()
		{
			lock (this)
			{
				var result = new List<Symbol>();

				for (int i = _TopSymbolsOffset; i < _TopSymbolsOffset + _WindowHeight; i++)
					result.Add(_Symbols[i]);

				var fullList = _Symbols.ToList();

				foreach (var sym in result)
					fullList.Remove(sym);

				return fullList;
			}
		}

		public double SymbolHeight ()
		{
			return _SymbolHeight;
		}

		public float TopSymPadding ()
		{
			return _TopSymbolPadding;
		}

		/// <summary>
		/// These accessors take a lock on the reel while reading or writing the setting.
		/// </summary>
		public virtual int GetReelsetPositionID ()
		{
			lock ( this )
			{
				return _ReelsetPositionID;
			}
		}

		public virtual double GetSpinTime ()
		{
			lock ( this )
			{
				return _SpinTime;
			}
		}

		public virtual double GetSpinSpeed ()
		{
			lock ( this )
			{
				return _SpinSpeed;
			}
		}

		public virtual double GetTargetSpinSpeed ()
		{
			lock ( this )
			{
				return _SpinSpeedTarget;
			}
		}

		public virtual double GetSpinAccelerationSpeed ()
		{
			lock ( this )
			{
				return _SpinSpeedAcceleration;
			}
		}

		public virtual double GetSpinDeccelerationSpeed ()
		{
			lock ( this )
			{
				return _SpinSpeedDecceleration;
			}
		}

		public virtual float GetSpinStartDelayMs()
		{
			lock (this)
			{
				return _SpinStartDelayMs;
			}
		}

		public virtual void SetSpinStartDelayMS ( float value )
		{
			lock (this)
			{
				_SpinStartDelayMs = value;
			}
		}

		public virtual void SetSpinStartDelayMS ( TimeSpan value )
		{
			lock (this)
			{
				_SpinStartDelayMs = (float)value.TotalMilliseconds;
			}
		}

		/// <summary>
		/// Clears the symbol map, disposes and empties every slot and drops the band before the
		/// base disposal.
		/// </summary>
		public override void Dispose ()
		{
			_SymbolDefinitions.Clear ();
			if ( _Symbols != null )
			{
				for ( int i = 0; i < _Symbols.Length; i++ )
				{
					if ( _Symbols[i] != null )
					{
						_Symbols[i].Dispose ();
					}
					_Symbols[i] = null;
				}
			}
			_ReelBand = null;
			base.Dispose ();
		}

		/// <summary>
		/// Turns a reel element into a package of short keyed values for the editor. Tags are
		/// matched case-insensitively, unknown tags are skipped without a warning, and the
		/// container stays as its name.
		/// </summary>
		public static ParsedPackage XMLToParsedPackage ( XElement node )
		{
			var package = GameObject.XMLToParsedPackage( node );

			var list = new List<Tuple<string, object>>();

			foreach ( XElement element in node.Elements () )
			{
				switch ( element.Name.ToString ().ToLowerInvariant() )
				{
					case "spinspeed":
						list.Add ( new Tuple<string, object>("SpS", float.Parse ( element.Value, CultureInfo.InvariantCulture.NumberFormat )));
						break;
					case "spintime":
						list.Add ( new Tuple<string, object>("SpT", float.Parse ( element.Value, CultureInfo.InvariantCulture.NumberFormat )));
						break;
					case "spinacceleration":
						list.Add ( new Tuple<string, object>("SpA", float.Parse ( element.Value, CultureInfo.InvariantCulture.NumberFormat )));
						break;
					case "spindecceleration":
						list.Add ( new Tuple<string, object>("SpD", float.Parse ( element.Value, CultureInfo.InvariantCulture.NumberFormat )));
						break;
					case "symbolheight":
						list.Add ( new Tuple<string, object>("SymH", float.Parse ( element.Value, CultureInfo.InvariantCulture.NumberFormat )));
						break;
					case "windowheight":
						list.Add ( new Tuple<string, object>("WinH", int.Parse ( element.Value, CultureInfo.InvariantCulture.NumberFormat )));
						break;
					case "reelsetpositionid":
						list.Add ( new Tuple<string, object>("RPID", int.Parse ( element.Value, CultureInfo.InvariantCulture.NumberFormat )));
						break;
					case "totalsymbols":
						list.Add ( new Tuple<string, object>("TotSym", int.Parse ( element.Value, CultureInfo.InvariantCulture.NumberFormat )));
						break;
					case "spinstartdelayseconds":
						list.Add ( new Tuple<string, object>("SSDS", float.Parse ( element.Value, CultureInfo.InvariantCulture.NumberFormat )));
						break;
					case "spinstartdelayms":
						list.Add ( new Tuple<string, object>("SSDMS", float.Parse ( element.Value, CultureInfo.InvariantCulture.NumberFormat )));
						break;
					case "bouncestrength":
						list.Add ( new Tuple<string, object>("BStr", float.Parse ( element.Value, CultureInfo.InvariantCulture.NumberFormat )));
						break;
					case "bounceduration":
						list.Add ( new Tuple<string, object>("BDur", float.Parse ( element.Value, CultureInfo.InvariantCulture.NumberFormat )));
						break;
					case "additionalwindowyoffset":
						list.Add ( new Tuple<string, object>("WinYOff", float.Parse ( element.Value, CultureInfo.InvariantCulture.NumberFormat )));
						break;
					case "container":
						list.Add(new Tuple<string, object>("Container", element.Value ));
						break;
				}
			}

			package.Type = PARSEDPACKAGENAME;
			package.Values.AddRange ( list );

			return package;
		}

		#region Editor

		/// <summary>
		/// Type tag written into packages built by XMLToParsedPackage.
		/// </summary>
		internal const string PARSEDPACKAGENAME = "Reel";

		#endregion

		/// <summary>
		/// States in the order Update passes through them; STOPPED is both the idle state and the
		/// end of a spin.
		/// </summary>
		public enum SpinState
		{
			STOPPED,
			PRESPINSTART,
			SPINSTART,
			SPIN,
			SPINEND
		}
	}
}
