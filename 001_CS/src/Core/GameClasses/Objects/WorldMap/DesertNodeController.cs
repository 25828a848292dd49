/*
 * Spawns tumbleweeds on a desert map node at random intervals. Each weed goes through a
 * launch-and-bounce phase, a short rolling phase and then a fade-out. The controller's Update adds
 * a weed when its timer passes the current interval and drops weeds that have disposed themselves.
 * Each weed disposes itself when its fade ends, and disposing the controller disposes any weeds
 * still on screen.
 */
using System;
using System.Collections.Generic;
using CS.Core.GameClasses.Objects.Areas;
using Kraken.Core;
using Kraken.Core.Events;
using Kraken.Core.Graphics.Animation;
using Kraken.Core.Graphics.Animation.Actions;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.GameLogic;
using Kraken.Core.Layout;
using OpenTK;
using Math = System.Math;

namespace CS.Core.GameClasses.Objects.WorldMap
{
	internal class DesertNodeController : AmbientController
	{
		private static readonly Random _RNG = new Random();
		private readonly Rect _Bounds;
		private readonly List<TumbleWeed> _ActiveWeed = new List<TumbleWeed>();
		private TimeSpan _LastWeed = TimeSpan.Zero;
		/// <summary>
		/// This starts at 5 s. After each spawn it is redrawn as a whole number of seconds from 4
		/// to 8.
		/// </summary>
		private TimeSpan _WeedInterval = TimeSpan.FromSeconds(5);

		public DesertNodeController(Rect bounds, Anchor parentAnchor)
		{
			_Bounds = bounds;
			ParentAnchor = parentAnchor;
		}

		public override void Dispose()
		{
			foreach (var ball in _ActiveWeed)
			{
				ball.Dispose();
			}
			_ActiveWeed.Clear();
			base.Dispose();
		}

		public override void Init()
		{
			
		}

		public override void Update(TimeSpan timeSinceLastUpdate)
		{
			_LastWeed += timeSinceLastUpdate;
			if (_LastWeed > _WeedInterval)
			{
				// Subtracting keeps the overshoot, so a long frame does not delay the next spawn.
				_LastWeed -= _WeedInterval;
				_WeedInterval = TimeSpan.FromSeconds(_RNG.Next(4, 9));
				// A factor of 0.70 to 0.99 with a random sign sets the weed's horizontal speed and
				// direction. The vertical start of −1000 launches it upward.
				var velocity = _RNG.Next(70, 100) / 100f;
				var randomX = _RNG.NextDouble() > 0.5 ? 1 : -1;
				_ActiveWeed.Add(new TumbleWeed(ParentAnchor, _Bounds, velocity * randomX, -1000));
			}
			// Weeds dispose themselves after fading, so they are removed from the list here.
			_ActiveWeed.RemoveAll(w => w.IsDisposed());
		}

		internal class TumbleWeed : GameObject
		{
			private const float GRAVITY = 950.0f;

			/// <summary>
			/// This is the ground line. A resting weed sits at REEL_TOP − height, so its bottom
			/// edge lies on this line.
			/// </summary>
			private const float REEL_TOP = 20.0f;

			private const float RESTITUTION = 0.3f;

			private const float SPEED_FLUCTUATIONS_RANGE = 0.7f;

			private const float TARGET_SPEED = 100.0f;

			private readonly Rect _Bounds;

			private readonly float _Height;

			private readonly int _NextZ;

			private readonly float _StartingY;

			private readonly bool _UsesSin;

			private readonly float _XVelocity;

			private readonly float _YVariance;

			private TAction _FadeAction;

			private bool _IsBouncing;

			private bool _IsFading;

			private TimeSpan _MovementTime;

			private Vector2 _Position;

			private Sprite _Sprite;

			private bool _VelSwitched;

			private float _YStep;

			private float _YVelocity;

			private float _SpeedFluctuations = 1f;

			public TumbleWeed(Anchor parentAnchor, Rect bounds, float xVel, float startVel = -1000)
				: base(true)
			{
				_IsBouncing = true;
				ParentAnchor = parentAnchor;
				_Bounds = bounds;
				_XVelocity = xVel;
				_YVelocity = startVel;
				_NextZ = LayoutOrders.GetZValue("WorldMapAmbient");
				// Choosing sine or cosine for the rolling hop puts weeds at different phases.
				_UsesSin = (float)_RNG.NextDouble() >= 0.5f;
				_Sprite = new Sprite(LayoutOrders.GetZValue("WorldMapBehindNode"), "Graphics/GameWide/AmbientEffects/BG_Tumbleweed.png")
				{
					ParentAnchor = parentAnchor,
					Visible = true
				};
				// The weed starts centred on the anchor horizontally, half the bounds height above
				// it, and drawn behind the node.
				_Position = new Vector2((-_Sprite.Width / 2f), (-bounds.Height / 2f));
				_Sprite.SetOffset(_Position);
				_Height = _Sprite.GetSize().Y;
				_YVariance = _RNG.Next(10, 100);
				_Sprite.RotationOrigin = _Sprite.GetSize() * 0.5f;
				// Rotation follows X at one radian per 60 px, so the weed appears to roll as it
				// moves.
				_Sprite.Rotation = _Position.X / 60f;
				_StartingY = REEL_TOP;
				_VelSwitched = false;
				_IsFading = false;
			}

			public override void Dispose()
			{
				// An unfinished fade is cancelled before the sprite it animates is disposed.
				if (_FadeAction != null && !_FadeAction.IsComplete)
				{
					_FadeAction.Cancel();
				}
				_Sprite.Dispose();
				_Sprite = null;
				base.Dispose();
			}

			public void OnFadeout()
			{
				Dispose();
			}

			public override void Update(TimeSpan timeSinceLastUpdate)
			{
				if (_IsBouncing)
				{
					_Position.X += (TARGET_SPEED * _XVelocity) * (float)timeSinceLastUpdate.TotalSeconds;
					_YVelocity += (GRAVITY * (float)timeSinceLastUpdate.TotalSeconds);
					_Position.Y += 1f * (_YVelocity * (float)timeSinceLastUpdate.TotalSeconds);
					// A landing only counts while the weed is moving down; the velocity is then
					// reversed and cut to 30%. Bouncing ends when two updates in a row land,
					// meaning the rebound can no longer lift the weed. For example, landing at 30
					// rebounds at −9, one 1/60 s step of gravity adds about 15.8, and so the next
					// update lands again.
					if (_Position.Y >= (REEL_TOP - _Height) && (_YVelocity > 0))
					{
						_Position.Y = REEL_TOP - _Height;
						_YVelocity *= -1f;
						_YVelocity *= RESTITUTION;
						if (_VelSwitched)
						{
							_IsBouncing = false;
						}
						_VelSwitched = true;
					}
					else
					{
						_VelSwitched = false;
					}
					_Sprite.SetOffset(_Position);
					_Sprite.Rotation = _Position.X / 60f;
					// Once the weed has risen above the bounds by its own height, it moves from
					// the behind-node layer to the ambient layer. It keeps that layer from then
					// on.
					if (_Sprite.Z != _NextZ && _Position.Y < (-_Bounds.Height - _Sprite.Height))
					{
						_Sprite.Z = _NextZ;
					}
				}
				else
				{
					// The hop phase advances at 1.5π rad/s, times a random factor of 1 to 2 drawn
					// each update, times the current speed factor.
					_YStep += (float)((Math.PI * 1.5d) * timeSinceLastUpdate.TotalSeconds) * (float)(1 + _RNG.NextDouble()) * _SpeedFluctuations;
					_Position.X += (TARGET_SPEED * _XVelocity) * (float)timeSinceLastUpdate.TotalSeconds * _SpeedFluctuations;
					// The base is REEL_TOP, one weed height below the resting position. The weed
					// therefore lifts off only while the wave term is below −height; at all other
					// times the clamp holds it on the ground.
					_Position.Y = _StartingY + (float)((_UsesSin ? Math.Sin(_YStep) + 0.3f : Math.Cos(_YStep) + 0.3f) * _YVariance);
					if (_Position.Y + _Height > REEL_TOP)
					{
						_Position.Y = REEL_TOP - _Height;
					}
					// While on the ground, the speed factor drifts by up to ±0.05 per update and
					// is kept between 0.3 and 1.7.
					if (_Position.Y + _Height >= REEL_TOP)
					{
						_SpeedFluctuations += ((float)_RNG.NextDouble() - 0.5f) * 0.1f;
						_SpeedFluctuations = UsefulThings.Clamp(_SpeedFluctuations, RESTITUTION, 1.7f);
					}
					_Sprite.Rotation = _Position.X / 60f;
					_Sprite.SetOffset(_Position);
					_MovementTime += timeSinceLastUpdate;
					// After half a second of rolling, one fade from alpha 1 to 0 is started. Its
					// callback disposes the weed, and the controller then drops it from its list.
					if (_MovementTime.TotalSeconds > 0.5 && !_IsFading)
					{
						_FadeAction = AnimationController.AddAlphaAction(_Sprite, 1, 0, RESTITUTION, TAction.AnimType.LINEAR, OnFadeout);
						_IsFading = true;
					}
				}
			}
		}
	}
}
