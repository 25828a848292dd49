/*
 * Animates one symbol on a Reel. It slides its sprite toward a target with constant acceleration,
 * wobbles it while a wiggle timer runs, and can expose a tap button that plays a laugh and starts
 * a short wiggle. Setting TargetLocation primes velocity and direction on each axis. Each Update
 * then advances the position, snaps it on arrival or overshoot, writes it to the sprite, and
 * disposes the symbol once it has fallen below Y 2000. The sprite is clipped to the parent reel's
 * rectangle whenever it is set up.
 */
using System;
using Kraken.Core;
using Kraken.Core.Audio;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Animation;
using Kraken.Core.Graphics.Animation.Actions;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Input;
using Kraken.Core.Layout;
using CS.Core.GameClasses.Controller;
using Kraken.Core.GameLogic;
using Kraken.Core.GameLogic.Reels;
using OpenTK;
using Symbols = CS.Stats.Symbols;

namespace CS.Core.GameClasses.Objects
{
    public class Symbol : GameObject
    {
        public const float ACCELERATION = 1.5f;
        /// <summary>
        /// Shared by every symbol to pick among the laugh sounds.
        /// </summary>
        public static readonly Random RND = new Random();

        public readonly Symbols Type;
        private Reel _Parent;
        private Sprite _Sprite;
        private Vector2 _TargetLocation;
        /// <summary>
        /// Remaining wiggle time in seconds; Update lowers it by the elapsed seconds and rotates
        /// the sprite while it is positive.
        /// </summary>
        private float _WiggleCount;
        private float _WiggleSpeed;

        private float _XAccel;

        private int _XDirection;
        private float _XVelocity;
        private float _YAccel;

        private int _YDirection;
        private float _YVelocity;

        public Vector2 CurrentLocation;

        public Symbol(Reel parent, Sprite sprite, Symbols type) : base(true, false)
        {
            _Sprite = sprite;
            _Parent = parent;
            Type = type;
            _WiggleCount = 0;
            if (_Sprite != null)
            {
                SetupSprite();
            }
        }

        public Symbol() : base(true, false)
        {
        }

        public Vector2 TargetLocation
        {
            get { return _TargetLocation; }
            set
            {
                _TargetLocation = value;
                // A zero difference yields direction -1, but that axis then gets zero acceleration
                // below, so it does not move.
                _XDirection = _TargetLocation.X - CurrentLocation.X > 0 ? 1 : -1;
                _YDirection = _TargetLocation.Y - CurrentLocation.Y > 0 ? 1 : -1;
                if (CurrentLocation.X != _TargetLocation.X)
                {
                    // 0.01 is above the 0.001 threshold in Reel.IsSymbolsInMotion, so the symbol
                    // reads as moving from the moment a target is set.
                    _XVelocity = 0.01f;
                    _XAccel = ACCELERATION;
                }
                else
                {
                    _XAccel = 0;
                    _XVelocity = 0;
                }
                if (CurrentLocation.Y != _TargetLocation.Y)
                {
                    _YVelocity = 0.01f;
                    _YAccel = ACCELERATION;
                }
                else
                {
                    _YAccel = 0;
                    _YVelocity = 0;
                }
            }
        }

        public Button TickleButton { get; private set; }

        public void AddWiggleCount(float newCount, float wiggleSpeed = 6.0f)
        {
            // Adds to any wiggle time still left, while SetWiggleCount replaces it; both overwrite
            // the speed.
            _WiggleCount += newCount;
            _WiggleSpeed = wiggleSpeed;
        }

        public void DisableTickle()
        {
            if (TickleButton != null) TickleButton.Dispose();
            TickleButton = null;
        }

        public override void Dispose()
        {
            DisableTickle();
            _Parent = null;
            _Sprite = null;
            base.Dispose();
        }

        public void EnableTickle(string zValue = "SymbolButton", Rect rect = null)
        {
            if (TickleButton != null) return;
            // The default tap area uses the sprite's size, so a sprite must already be set.
            if (rect == null) rect = new Rect((int) CurrentLocation.X, (int) CurrentLocation.Y, (int) _Sprite.Width, (int) _Sprite.Height);
            TickleButton = new Button(LayoutOrders.GetZValue(zValue),
                new Sprite("System/WhitePixel") {Width = rect.Width, Height = rect.Height},
                new Sprite("System/WhitePixel") {Width = rect.Width, Height = rect.Height})
            {
                Position = rect.TopLeft()
            };
            TickleButton.OnRelease += OnTicklePress;
            TickleButton.Visible = false;
        }

        public virtual Sprite GetSprite()
        {
            return _Sprite;
        }

        public float GetWiggleCount()
        {
            return _WiggleCount;
        }

        public virtual float GetXVelocity()
        {
            return _XVelocity;
        }

        public virtual float GetYVelocity()
        {
            return _YVelocity;
        }

        public void OnTicklePress(Button btn)
        {
            // RND.Next(6) gives 0 to 5, so one of Laugh1 to Laugh6 plays.
            AudioManager.PlayAudio("Laugh" + (RND.Next(6) + 1), -1);
            _WiggleSpeed = 10;
            _WiggleCount = 0.7f;
        }

        public virtual void SetSprite(Sprite newSprite)
        {
            if (_Sprite != null)
            {
                // The old sprite is detached and disposed, so the symbol takes ownership of any
                // sprite passed in.
                RemoveSprite(_Sprite);
                _Sprite.Dispose();
            }
            _Sprite = newSprite;
            if (_Sprite != null)
            {
                SetupSprite();
            }
        }

        public void SetWiggleCount(float newCount, float wiggleSpeed = 6.0f)
        {
            _WiggleCount = newCount;
            _WiggleSpeed = wiggleSpeed;
        }

        public void TriggerClipperUpdate()
        {
            SetupSprite();
        }

        public override void Update(TimeSpan timeSinceUpdate)
        {
            // Step is frame-normalised, so a 16 ms frame gives 1. A fresh Y move then reaches
            // velocity 0.01 + 1.5 = 1.51 after one frame and 3.01 after two, moving 1.51 and then
            // 3.01 units.
            var step = (float) (timeSinceUpdate.TotalMilliseconds/16.0);
            if (_Sprite != null) _Sprite.Rotation = _WiggleCount > 0 ? Wiggle.CalculateRotation(_WiggleCount, _WiggleSpeed) : 0;
            if (_WiggleCount > 0) _WiggleCount -= (float) timeSinceUpdate.TotalSeconds;
            if (CurrentLocation != TargetLocation)
            {
                if (Game.TurboActive)
                {
                    CurrentLocation = TargetLocation;
                }
                else
                {
                    // The tap button is removed once the symbol moves, because its area was fixed
                    // at the old position.
                    DisableTickle();
                    _YVelocity += _YAccel*step*_YDirection;
                    CurrentLocation.Y += _YVelocity*step;
                    _XVelocity += _XAccel*step*_XDirection;
                    CurrentLocation.X += _XVelocity*step;
                }
                // Distance left along each axis in its travel direction. It becomes zero or
                // negative on reaching or overshooting the target, and an idle axis stays at zero,
                // so the snap fires once both axes are done.
                float leftY = (TargetLocation.Y - CurrentLocation.Y)*_YDirection;
                if ((TargetLocation.X - CurrentLocation.X)*_XDirection <= 0 && leftY <= 0)
                {
                    CurrentLocation.Y = TargetLocation.Y;
                    CurrentLocation.X = TargetLocation.X;
                    _YVelocity = 0;
                    _XVelocity = 0;
                }
            }
            else
            {
                CurrentLocation.Y = TargetLocation.Y;
                CurrentLocation.X = TargetLocation.X;
                _YVelocity = 0;
                _XVelocity = 0;
            }
            if (_Sprite != null) _Sprite.Position = CurrentLocation;
            // Reel.Clear moves targets 3000 down, so cleared symbols fall past this line and
            // dispose themselves.
            if (CurrentLocation.Y > 2000)
            {
                Dispose();
            }
        }

        private void SetupSprite()
        {
            DisableTickle();
            _Sprite.RotationOriginX = _Sprite.Width*0.5f;
            _Sprite.RotationOriginY = _Sprite.Height*0.5f;
            _Sprite.Position = CurrentLocation;
            _Sprite.Visible = true;
            // Without a parent, as with the parameterless constructor, the sprite is left
            // unclipped.
            Rect clipper = _Parent?.GetClipper();
            if (clipper != null)
            {
                _Sprite.SetClipperBounds(clipper);
                _Sprite.SetClipperState(true);
            }
            AddSprite(_Sprite);
        }
    }
}
