/*
 * Shows the player's level as a round gauge. Two half overlays rotate over a full ring, one turn
 * per level, with the displayed level number at the centre. AddXp turns earned points into levels
 * and a target rotation, then splits the points into fruit that fly to the bar. Each fruit that
 * lands moves the target forward by its share through AddFruitXp. Update eases the rotation toward
 * the target and raises the displayed level on each completed turn. Progress is stored as a
 * 36-byte record in user storage; it is read in the constructor and rewritten after level and XP
 * changes.
 */
#region

using System;
using System.Collections.Generic;
using CS.Core.Global;
using CS.Core.GameClasses.Objects.Map;
using Kraken.Core;
using Kraken.Core.Assets;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Layout;
using OpenTK;
using Kraken.Core.Sys;
using Math = System.Math;

#endregion

namespace CS.Core.GameClasses.Objects
{
    public class XpBar : Kraken.Core.Object, Kraken.Core.Interfaces.IUpdateable
    {
        private static readonly Random _Rng = new Random();
        /// <summary>
        /// This is the total rotation the current batch of fruit adds. Each fruit contributes a
        /// share proportional to its value.
        /// </summary>
        private float _ActiveFruitRotation;
        /// <summary>
        /// This holds the XP of the current batch. A value of 0 means no batch is active, and
        /// AddFruitXp then ignores arriving fruit.
        /// </summary>
        private double _ActiveFruitXp;
        private int _CurrentDisplayedLevel;
        private float _CurrentRotation;
        private double _CurrentXp;
        /// <summary>
        /// Counts levels reached in AddXp that the bar has not yet shown with a full turn. Update
        /// lowers it by one per turn.
        /// </summary>
        private int _DisplayedLevelDiff;
        /// <summary>
        /// This is where the target ends once the whole batch has landed. It is measured in radians
        /// from the start of the displayed level.
        /// </summary>
        private float _FinalFruitRotation;
        private TextPrinter _LevelNumber;
        private int _NewLevel;
        /// <summary>
        /// This is the easing factor. Each update closes this value times the elapsed seconds of
        /// the remaining gap, which is about 10% per update at 60 updates a second.
        /// </summary>
        private readonly float _RotationSpeed = 6.25f;
        private float _TargetRotation;
        private double _TotalXp;
        private Sprite _XpBarBackground;
        private Sprite _XpBarEmptyLeft;
        private Sprite _XpBarEmptyRight;
        private Sprite _XpBarFull;

        public XpBar()
        {
            _CurrentXp = 0;
            _TotalXp = 0;
            _CurrentDisplayedLevel = 0;
            _DisplayedLevelDiff = 0;
            XpToNextLevel = 0;
            _NewLevel = 0;
            PreviousLevel = _CurrentDisplayedLevel;
            _XpBarBackground = new Sprite(LayoutOrders.GetZValue("XpBarBackground"),
                "Graphics/GameWide/XpBar/XpBarBg.png")
            {
                Size = new Vector2(174, 156),
                ParentAnchor = Anchor.GetAnchorByName("XpBarTL"),
                Visible = true
            };
            _XpBarFull = new Sprite(LayoutOrders.GetZValue("XpBarFull"),
                TextureManager.GetTexture("Graphics/GameWide/XpBar/LevelFull.png"))
            {
                Size = new Vector2(137, 137),
                ParentAnchor = Anchor.GetAnchorByName("XpBarFullTL"),
                Visible = true
            };
            var overlayAnchor = Anchor.GetAnchorByName("XpBarOverlayC");
            _XpBarEmptyLeft = new Sprite(LayoutOrders.GetZValue("XpBarEmpty"),
                TextureManager.GetTexture("Graphics/GameWide/XpBar/LevelOffLeft.png"))
            {
                Size = new Vector2(70, 139),
                ParentAnchor = Anchor.GetAnchorByName("XpBarOverlayTL"),
                ClipperState = true
            };
            _XpBarEmptyLeft.ClipperBounds = new Vector4((int) _XpBarEmptyLeft.X, (int) (_XpBarEmptyLeft.Y - 5),
                (int) _XpBarEmptyLeft.Width, (int) _XpBarEmptyLeft.Height + 5);
            _XpBarEmptyLeft.Visible = true;
            // Both overlays rotate about the centre anchor. The rotation origin is given relative
            // to each sprite's own position.
            _XpBarEmptyLeft.RotationOrigin = overlayAnchor.Position - _XpBarEmptyLeft.Position;
            _XpBarEmptyRight = new Sprite(LayoutOrders.GetZValue("XpBarEmpty"),
                TextureManager.GetTexture("Graphics/GameWide/XpBar/LevelOffRight.png"))
            {
                Size = new Vector2(70, 139),
                ParentAnchor = Anchor.GetAnchorByName("XpBarOverlayTR"),
                ClipperBounds = new Vector4((int) _XpBarEmptyLeft.X, (int) (_XpBarEmptyLeft.Y - 5),
                    (int) _XpBarEmptyLeft.Width, (int) _XpBarEmptyLeft.Height + 5)
            };
            _XpBarEmptyRight.Visible = true;
            // The right half is anchored at the top-right corner, so it is shifted left by its
            // width to sit over the ring.
            _XpBarEmptyRight.XOffset = -_XpBarEmptyRight.Width;
            _XpBarEmptyRight.RotationOrigin = overlayAnchor.Position - _XpBarEmptyRight.Position;
            _TargetRotation = 0f;
            _CurrentRotation = 0f;
            _LevelNumber = new TextPrinter(LayoutOrders.GetZValue("XpBarText"), 
                "Graphics/Fonts/OutlinedFont")
            {
                HorizontalAlign = Sprite.HorizontalAlignment.CENTER,
                VerticalAlign = Sprite.VerticalAlignment.CENTER,
                ParentAnchor = Anchor.GetAnchorByName("XpBarOverlayC"),
                Scale = 0.55f,
                Text = "0",
                Visible = true
            };
            // Load may replace the defaults above and then runs AddXp with force. The bar
            // therefore starts at the saved progress without spawning fruit.
            Load();
            // If levels were reached before the last save but never shown, the bar spins through
            // them after start.
            _DisplayedLevelDiff = _NewLevel - _CurrentDisplayedLevel;
            _LevelNumber.Text = CurrentDisplayedLevel.ToString();
            UpdateService.RegisterUpdateableObject(this);
        }

        public int CurrentDisplayedLevel
        {
            // The shown value is capped at 80 even when the stored value is higher.
            get { return Math.Min(_CurrentDisplayedLevel, 80); }
            private set { _CurrentDisplayedLevel = value; }
        }

        public int PreviousLevel { get; private set; }
        public double XpToNextLevel { get; private set; }

        public bool CanUpdate()
        {
            return true;
        }

        public void Update(TimeSpan timeSinceUpdate)
        {
            // A full turn means one level has been shown. The displayed level rises to at most 80,
            // the pending count drops, and all three rotations move back by 2π. The next turn then
            // starts near zero with the same remaining gap.
            if (_CurrentRotation >= 2 * Math.PI)
            {
                if (CurrentDisplayedLevel < 80)
                    CurrentDisplayedLevel++;
                _DisplayedLevelDiff--;
                Save();
                _LevelNumber.Text = CurrentDisplayedLevel.ToString();
                _CurrentRotation -= MathHelper.TwoPi;
                _TargetRotation -= MathHelper.TwoPi;
                _FinalFruitRotation -= MathHelper.TwoPi;
            
                _XpBarEmptyRight.SetClipperState(false);
                _XpBarEmptyLeft.Visible = true;
            }
            // Within 0.01 rad the rotation snaps to the target, so the easing ends instead of
            // creeping forever.
            var diff = _TargetRotation - _CurrentRotation;
            if (Math.Abs(diff) > .01f)
            {
                _CurrentRotation += diff*_RotationSpeed*(float) timeSinceUpdate.TotalSeconds;
            }
            else
            {
                _CurrentRotation = _TargetRotation;
            }

            // The angle modulo 2π tells which half of the turn the gauge is in. From π to 2π the
            // left overlay is hidden and the right one is clipped; below π the right clipping is
            // off and the left overlay is shown.
            if (_CurrentRotation % (2 * Math.PI) >= Math.PI)
            {
                _XpBarEmptyLeft.Visible = false;
                _XpBarEmptyRight.ClipperState = true;
            }
            else
            {
                _XpBarEmptyRight.ClipperState = false;
                _XpBarEmptyLeft.Visible = true;
            }
            _XpBarEmptyLeft.Rotation = _CurrentRotation;
            _XpBarEmptyRight.Rotation = _CurrentRotation;
        }

        public void AddFruitXp(XpFruit fruitToAdd)
        {
            // After ResetActiveFruit no batch is active, so any fruit that still arrives leaves
            // the target alone.
            if (_ActiveFruitXp == 0)
                return;
            // A fruit calls this before it disposes itself, so a count of 1 means it is the last
            // of the batch. The target then snaps to the exact final rotation, absorbing rounding
            // in the shares.
            if (XpFruit.ActiveFruit.Count == 1)
            {
                _TargetRotation = _FinalFruitRotation;
                return;
            }
            // For example, a 100-point fruit in a 250-point batch adds 40% of the batch rotation.
            float percentage = fruitToAdd.Value/(float) _ActiveFruitXp;
            _TargetRotation += _ActiveFruitRotation*percentage;
        }

        public void AddXp(int xpToAdd, bool force = false)
        {
            _CurrentXp += xpToAdd;
            _TotalXp += xpToAdd;

            // One add can cross several levels. The next requirement scales with the current max
            // stake, so a change of stake changes later thresholds. If the requirement is zero,
            // the loop runs up to the cap at 80 and stops there.
            while (_CurrentXp >= XpToNextLevel)
            {
                _NewLevel++;
                _DisplayedLevelDiff++;
                // At the cap the level stays at 80 and PreviousLevel goes down by one, so
                // HasLevelledUp still reports a change. The XP is still spent unless the
                // requirement is not positive.
                if (_NewLevel > 80)
                {
                    _NewLevel--;
                    PreviousLevel--;
                    if (XpToNextLevel <= 0)
                        break;
                }
                _CurrentXp -= XpToNextLevel;
                // For example, 50 points at a max stake of 200 gives 50 × round(20) = 1000. A max
                // stake of 4 gives round(0.4) = 0, which is a zero requirement.
                XpToNextLevel = Game.GameModel.GetPointsForLevel(_NewLevel)*Math.Round(Game.GameModel.GetCurrentMaxStake()*0.1f);
            }
            // The target counts one full turn per pending level plus the fraction of the current
            // level. With one pending level and 50 of 200 XP, it is 2π + π/2.
            var x = MathHelper.TwoPi*_DisplayedLevelDiff;
            if (XpToNextLevel > 0)
            {
                x += (float) (_CurrentXp/XpToNextLevel*(2*Math.PI));
            }
            _FinalFruitRotation = x;
            // With force set, the fruit animation is skipped and the target is set directly, as
            // Load does.
            if (!force)
            {
                // The batch rotation is the gap between the current target and the final one. A
                // batch started while earlier fruit are still flying therefore continues from
                // where those fruit left the target.
                _ActiveFruitRotation = _FinalFruitRotation - _TargetRotation;
                _ActiveFruitXp = xpToAdd;

                // This splits the points into fruit worth 10000, 1000, 100, 10 and 1. A
                // denomination is used only while at least two of it fit, or when it is 1. So 250
                // yields one 100, fourteen 10s and ten 1s.
                var tmp = 10000;
                while (tmp >= 1 && xpToAdd > 0)
                {
                    if (xpToAdd/tmp > 1 || tmp == 1)
                    {
                        xpToAdd -= tmp;
                        // Each fruit adds itself to XpFruit.ActiveFruit and starts with a random
                        // push of −20 to 19 px per axis.
                        new XpFruit(tmp,
                            new Vector2(_Rng.Next(-20, 20), _Rng.Next(-20, 20)));
                    }
                    else
                    {
                        tmp /= 10;
                    }
                }
            }
            else
            {
                _TargetRotation = x;
            }
            Save();
        }

        public override void Dispose()
        {
            _Disposed = true;
            _XpBarFull.Dispose();
            _XpBarFull = null;
            _XpBarBackground.Dispose();
            _XpBarBackground = null;
            _XpBarEmptyLeft.Dispose();
            _XpBarEmptyLeft = null;
            _XpBarEmptyRight.Dispose();
            _XpBarEmptyRight = null;
            _LevelNumber.Dispose();
            _LevelNumber = null;

            UpdateService.UnRegisterUpdateableObject(this);
        }

        public new Vector2 GetCenterPosition()
        {
            return _XpBarBackground.Position + new Vector2(_XpBarBackground.Width/2f, _XpBarBackground.Height/2f);
        }

        public int GetCurrentLevel()
        {
            return _NewLevel;
        }

        public double GetLevelRequirement()
        {
            return XpToNextLevel;
        }

        public new Vector2 GetPosition()
        {
            return _XpBarBackground.Position;
        }

        public new Vector2 GetWidthHeight()
        {
            return new Vector2(_XpBarBackground.Width, _XpBarBackground.Height);
        }

        /// <summary>
        /// PreviousLevel trails the level and catches up by one step per IncreaseLevel call. This
        /// reports true until the two match.
        /// </summary>
        public bool HasLevelledUp()
        {
            return PreviousLevel != _NewLevel;
        }

        public void IncreaseLevel()
        {
            PreviousLevel++;
            Save();
        }

        public void ResetActiveFruit()
        {
            // This is called when the last fruit disposes. Clearing the batch XP makes AddFruitXp
            // ignore fruit until AddXp starts a new batch.
            _FinalFruitRotation = 0f;
            _ActiveFruitRotation = 0f;
            _ActiveFruitXp = 0;
        }

        private void Load()
        {
            // The record holds PreviousLevel, the displayed level and the level as 4-byte ints at
            // offsets 0, 4 and 8. Total, requirement and current XP follow as 8-byte doubles at
            // 12, 20 and 28.
            var loadBytes = Io.ReadFromUserStorage("LevelProgress", 0, 36, false);
            if (loadBytes == null || loadBytes.Length == 0)
                return;
            PreviousLevel = BitConverter.ToInt32(loadBytes, 0);
            _CurrentDisplayedLevel = BitConverter.ToInt32(loadBytes, 4);
            _NewLevel = BitConverter.ToInt32(loadBytes, 8);
            _TotalXp = BitConverter.ToDouble(loadBytes, 12);
            XpToNextLevel = BitConverter.ToDouble(loadBytes, 20);
            _CurrentXp = BitConverter.ToDouble(loadBytes, 28);
            // The saved requirement is replaced by one computed from the current max stake, which
            // may differ from the stake at save time.
            XpToNextLevel = Game.GameModel.GetPointsForLevel(_NewLevel)*Math.Round(Game.GameModel.GetCurrentMaxStake()*0.1f);
            // Adding zero XP with force runs the level loop, so saved XP at or above the new
            // requirement turns into levels. It also sets the target rotation.
            AddXp(0, true);
        }

        private void Save()
        {
            // Fields are written at the same offsets Load reads, in the machine byte order used by
            // BitConverter.
            var writeBytes = new byte[36];
            Array.Copy(BitConverter.GetBytes(PreviousLevel), 0, writeBytes, 0, 4);
            Array.Copy(BitConverter.GetBytes(_CurrentDisplayedLevel), 0, writeBytes, 4, 4);
            Array.Copy(BitConverter.GetBytes(_NewLevel), 0, writeBytes, 8, 4);
            Array.Copy(BitConverter.GetBytes(_TotalXp), 0, writeBytes, 12, 8);
            Array.Copy(BitConverter.GetBytes(XpToNextLevel), 0, writeBytes, 20, 8);
            Array.Copy(BitConverter.GetBytes(_CurrentXp), 0, writeBytes, 28, 8);
            Io.SaveToUserStorage("LevelProgress", writeBytes, 0, false);
        }
    }

    /// <summary>
    /// A fruit sprite worth a fixed XP value. It flies from a fixed screen point toward the XP bar
    /// and hands its value to the bar when it arrives.
    /// </summary>
    public class XpFruit : GameObject
    {
        /// <summary>
        /// This list is shared by all fruit. The bar uses its count to detect the last fruit of a
        /// batch.
        /// </summary>
        public static readonly List<XpFruit> ActiveFruit = new List<XpFruit>();
        private readonly Rect _XpBarBox;
        private Vector2 _Direction;
        private Sprite _Sprite;
        private Vector2 _Velocity;

        public XpFruit(int value, Vector2 initialVel)
            : base(true)
        {
            // Each fruit copies the global symbol sprite for the current fruit type. Any type not
            // listed throws.
            switch (Game.FruitType)
            {
                case Map.Map.SymbolType.BELL:
                    _Sprite = (Sprite)GlobalSprites.SymBell.Copy();
                    break;
                case Map.Map.SymbolType.MELON:
                    _Sprite = (Sprite)GlobalSprites.SymMelon.Copy();
                    break;
                case Map.Map.SymbolType.STAR:
                    _Sprite = (Sprite)GlobalSprites.SymRedStar.Copy();
                    break;
                case Map.Map.SymbolType.SEVEN:
                    _Sprite = (Sprite)GlobalSprites.SymBlueSeven.Copy();
                    break;
                case Map.Map.SymbolType.PLUM:
                    _Sprite = (Sprite)GlobalSprites.SymPlum.Copy();
                    break;
                case Map.Map.SymbolType.STRAWBERRY:
                    _Sprite = (Sprite)GlobalSprites.SymStrawberry.Copy();
                    break;
                case Map.Map.SymbolType.ORANGE:
                    _Sprite = (Sprite)GlobalSprites.SymOrange.Copy();
                    break;
                case Map.Map.SymbolType.CHERRY:
                    _Sprite = (Sprite)GlobalSprites.SymCherry.Copy();
                    break;
                case Map.Map.SymbolType.LEMON:
                    _Sprite = (Sprite)GlobalSprites.SymLemon.Copy();
                    break;
                default:
                    throw new ArgumentException("Unknown fruit type selected for XP");
            }
            // Larger denominations from AddXp's split are drawn bigger. Any other value uses the
            // 1-point size.
            switch (value)
            {
                case 1:
                    _Sprite.Scale = .5f;
                    break;
                case 10:
                    _Sprite.Scale = .6f;
                    break;
                case 100:
                    _Sprite.Scale = .65f;
                    break;
                case 1000:
                    _Sprite.Scale = .7f;
                    break;
                case 10000:
                    _Sprite.Scale = .8f;
                    break;
                default:
                    _Sprite.Scale = .5f;
                    break;
            }
            Value = value;
            _Sprite.SetPosition(957, 172);
            _Sprite.Z = LayoutOrders.GetZValue("XpFruit");
            _Sprite.HorizontalAlign = Sprite.HorizontalAlignment.CENTER;
            _Sprite.VerticalAlign = Sprite.VerticalAlignment.CENTER;
            _Sprite.Visible = true;
            AddSprite(_Sprite);
            _Direction = Game.MainSceneInstance.XpBar.GetCenterPosition() -
                         _Sprite.Position;
            _Direction.Normalize();
            _Velocity = initialVel;
            // The hit box uses the bar's position and size at the moment the fruit is created.
            _XpBarBox = new Rect(Game.MainSceneInstance.XpBar.GetPosition(),
                Game.MainSceneInstance.XpBar.GetWidthHeight());
            ActiveFruit.Add(this);
        }

        public int Value { get; private set; }

        public override void Dispose()
        {
            _Sprite = null;
            // The fruit removes itself first, so a count of 0 here marks the end of the batch.
            ActiveFruit.Remove(this);
            if (ActiveFruit.Count == 0)
            {
                Game.MainSceneInstance.XpBar.ResetActiveFruit();
            }
            base.Dispose();
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            // A pull of 45 toward the bar centre is scaled by the elapsed seconds, while the
            // stored velocity is damped by 5% each update. The random starting push fades and the
            // fruit curves in. The velocity is added to the position as one step per update.
            _Direction = Game.MainSceneInstance.XpBar.GetCenterPosition() -
                         _Sprite.Position;
            _Direction.Normalize();
            _Direction *= 45;
            _Velocity *= 0.95f;
            _Velocity += _Direction*(float) timeSinceLastUpdate.TotalSeconds;
            _Sprite.Position = _Sprite.Position + _Velocity;
            // AddFruitXp runs before Dispose, so this fruit is still in ActiveFruit when the bar
            // checks for the last one.
            if (_XpBarBox.Contains(_Sprite.Position))
            {
                Game.MainSceneInstance.XpBar.AddFruitXp(this);
                Dispose();
            }
        }
    }
}
