/*
 * A map target drawn as two stacked TargetSprites: an "off" cross whose text is at 0.55 alpha and
 * shows normally, and an "on" cross shown while the target is hit. StartScaling swaps to the on
 * sprite and scales it from 1 to 1.3 over 0.25 s. Its completion callback, OnScaleOut, scales it
 * back and plays a sound. While _IsScaling is set, CheckBounds and SetClipperBounds leave the
 * sprites alone, and only ResetPosition clears that flag. The horizontal position is tracked in
 * _CurrentXOffset and pushed to both sprites together.
 */
#region

using System;
using Kraken.Core;
using Kraken.Core.Assets;
using Kraken.Core.Audio;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Animation;
using Kraken.Core.Graphics.Animation.Actions;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.GameLogic;
using Kraken.Core.Layout;
using OpenTK;

#endregion

namespace CS.Core.GameClasses.Objects.Map
{
    /// <summary>
    ///     Main class for Map Targets and target visuals (greyed out and white)
    /// </summary>
    public class MapTarget : GameObject
    {
        #region Public Fields
        /// <summary>
        /// Restored by ResetPosition; X is the resting horizontal offset.
        /// </summary>
        public Vector2 DefaultPosition;
        public readonly int Score;
        #endregion

        private const float SCALE_DURATION = .25f;
        private const float SCALE_IN_VAL = 1f;
        private const float SCALE_OUT_VAL = 1.3f;

        /// <summary>
        /// ID 0 plays FirstPrizePass when scaling starts; any other ID plays PrizePass when scaling
        /// ends.
        /// </summary>
        private readonly int _ID;

        private float _CurrentXOffset;
        private bool _IsScaling;

        private TargetSprite _TargetOff;
        private TargetSprite _TargetOn;

        #region Constructor

        public MapTarget(int id, int score, int multiplier, Vector2 position, Anchor anchor)
            : base(true)
        {
            _ID = id;
            Score = score;
            DefaultPosition = position;
            _CurrentXOffset = position.X;
            _IsScaling = false;

            // This is set before the sprites exist, which is why the Visible setter checks
            // _TargetOff for null.
            Visible = true;

            _TargetOn = new TargetSprite(LayoutOrders.GetZValue("MapTargetOn"),
                                         "Graphics/GameWide/MapTargets/CROSS.png",
                                         score,
                                         multiplier,
                                         anchor,
                                         position)
                        {Visible = false};


            // The off sprite keeps the default visibility and passes 0.55 as the alpha for its
            // score and multiplier text.
            _TargetOff = new TargetSprite(LayoutOrders.GetZValue("MapTargetOff"),
                                          "Graphics/GameWide/MapTargets/CROSS_OFF.png",
                                          score,
                                          multiplier,
                                          anchor,
                                          position,
                                          0.55f);
        }

        #endregion

        public override bool Visible
        {
            get { return base.Visible; }
            set
            {
                // Only the off sprite follows Visible; the on sprite's visibility is driven by
                // StartScaling and ResetVisibility.
                base.Visible = value;
                if (_TargetOff != null)
                    _TargetOff.Visible = value;
            }
        }

        public void CheckBounds()
        {
            if (!_IsScaling)
            {
                // A right edge left of offset 0 hides both sprites; otherwise the off sprite is
                // shown. For example, XOffset −120 with a width of 100 gives −20, which hides
                // them.
                if (_TargetOn.Target.XOffset + _TargetOn.Target.Width < 0)
                {
                    _TargetOn.Visible = false;
                    _TargetOff.Visible = false;
                }
                else
                {
                    _TargetOff.Visible = true;
                }
            }
        }

        public override void Dispose()
        {
            // Disposing both sprites also unhooks each one's stake-change handler.
            _TargetOn.Dispose();
            _TargetOn = null;
            _TargetOff.Dispose();
            _TargetOff = null;
        }

        public float GetXOffset()
        {
            return _CurrentXOffset;
        }

        public void OnScaleOut()
        {
            AnimationController.AddScalingAction(_TargetOn,
                                                 Vector2.One * SCALE_OUT_VAL,
                                                 Vector2.One * SCALE_IN_VAL,
                                                 SCALE_DURATION,
                                                 TAction.AnimType.LINEAR,
                                                 TAction.AnimType.LINEAR,
                                                 null,
                                                 TAction.EndBehaviour.STOP);

            if (_ID != 0)
            {
                // The last argument rises by 0.05 per ID: ID 4 gives 0.8 + 0.2 = 1.0.
                AudioManager.PlayAudio("PrizePass", -1, 0.6f, (0.8f) + (0.05f*_ID));
            }
        }

        public void ResetPosition()
        {
            _CurrentXOffset = DefaultPosition.X;

            _TargetOn.XOffset = DefaultPosition.X;
            _TargetOff.XOffset = DefaultPosition.X;

            // This is the only place the scaling lock is released.
            _IsScaling = false;
        }

        public void ResetVisibility()
        {
            _TargetOff.Visible = true;
            _TargetOn.Visible = false;
        }

        public void SetClipperBounds(float mapX, float mapY, float mapWidth, float mapHeight, float playerX)
        {
            if (!_IsScaling)
            {
                // Floats are truncated to ints, so 10.9 becomes 10.
                _TargetOn.SetClipperBounds((int) mapX, (int) mapY, (int) mapWidth, (int) mapHeight);
                _TargetOff.SetClipperBounds((int) mapX, (int) mapY, (int) mapWidth, (int) mapHeight);
            }
        }

        public void SetXOffset(float offset)
        {
            _CurrentXOffset = offset;
            _TargetOn.XOffset = offset;
            _TargetOff.XOffset = offset;
        }

        public void StartScaling(float mapX, float mapY, float width, float height)
        {
            _TargetOff.Visible = false;
            _TargetOn.Visible = true;
            _IsScaling = true;
            // Only the on sprite's clip is updated here, since the off sprite is hidden for the
            // duration.
            _TargetOn.SetClipperBounds((int) mapX, (int) mapY, (int) width, (int) height);

            if (_ID == 0)
            {
                AudioManager.PlayAudio("FirstPrizePass"); //First prize
            }

            // OnScaleOut runs when this action completes and chains the scale back down.
            AnimationController.AddScalingAction(_TargetOn,
                                                 Vector2.One * SCALE_IN_VAL,
                                                 Vector2.One * SCALE_OUT_VAL,
                                                 SCALE_DURATION,
                                                 TAction.AnimType.LINEAR,
                                                 TAction.AnimType.LINEAR,
                                                 OnScaleOut,
                                                 TAction.EndBehaviour.STOP);
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
        }
    }
}
