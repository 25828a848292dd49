/*
 * Represents one entry in a scrollable fruit selection by pairing a fruit sprite with a lock
 * animation sprite, each attached to a named anchor and clipped. The constructor loads the fruit
 * texture from a path built from the fruit type. When the entry is locked, it dims the fruit and
 * shows the lock. Show and Hide toggle both sprites directly, SetClipperBounds passes one
 * rectangle to both, and Dispose releases them.
 */
using System;
using CS.Core.GameClasses.Objects.Map;
using Kraken.Core.Assets;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Layout;
using OpenTK;

namespace CS.Core.GameClasses.Objects.Scroll
{
    public class FruitSelectFruit : Kraken.Core.Object, Kraken.Core.Interfaces.IVisible
    {
        private const string FRUIT_SELECT_ROOT = "Graphics/FruitSelect/";
        private const int LOCK_ANIM_SPEED = 24;

        public const float FRUIT_ALPHA = 0.35f;
        public const float LOCK_ALPHA = 0.65f;

        private readonly Vector2 _LockAnimOffset = new Vector2(108f ,102f);

        public bool IsVisible;

        public Sprite FruitSprite;

        public readonly bool IsLocked;
        public AnimSprite LockSprite;

        public FruitSelectFruit(string spriteAnchorName, string lockAnchorName, Map.Map.SymbolType type, bool locked)
        {
            IsLocked = locked;

            // For a type whose asset name is X, this resolves to Graphics/FruitSelect/X_On.png.
            string fileName = FRUIT_SELECT_ROOT
                + Map.Map.GetFruitAssetName(type) + "_On.png";

            FruitSprite = new Sprite(LayoutOrders.GetZValue("ScrollText"),
                TextureManager.GetTexture(fileName), 0f ,0f, true)
            {
                ParentAnchor = Anchor.GetAnchorByName(spriteAnchorName),
                Visible = true,
                ClipperState = true
            };

            // Unlocked fruit keep the sprite's default alpha, while locked ones are drawn at 0.35.
            if (IsLocked)
                FruitSprite.Alpha = FRUIT_ALPHA;

            // The animation runs at the negated speed and stops at its end; locked entries start
            // at frame 0 and unlocked ones at frame 23.
            LockSprite = new AnimSprite(FRUIT_SELECT_ROOT + "LockAnim", LOCK_ANIM_SPEED)
            {
                Z = LayoutOrders.GetZValue("ScrollFruitLock"),
                HorizontalAlign = Sprite.HorizontalAlignment.CENTER,
                VerticalAlign = Sprite.VerticalAlignment.CENTER,
                ParentAnchor = Anchor.GetAnchorByName(lockAnchorName),
                Offset = _LockAnimOffset,
                Alpha = LOCK_ALPHA,
                Visible = IsLocked,
                ClipperState = true,
                Fps = -LOCK_ANIM_SPEED,
                EndBehaviour = AnimSprite.EndAnimBehaviour.STOP_AT_END,
                CurrentFrame = IsLocked ? 0 : 23
            };
        }

        public void Show()
        {
            FruitSprite.Visible = true;

            // The lock reappears only for locked entries, so Show never reveals it on an unlocked
            // fruit.
            LockSprite.Visible = IsLocked;
        }

        public void Hide()
        {
            FruitSprite.Visible = false;


            LockSprite.Visible = false;
        }

        public override void
            Dispose()
        {
            // Both references are cleared after disposal, so Show, Hide and SetClipperBounds must
            // not be called afterwards.
            FruitSprite?.Dispose();
            FruitSprite = null;

            LockSprite?.Dispose();
            LockSprite = null;
        }

        /// <summary>
        /// Only stores the flag; neither sprite's visibility changes, since Show and Hide control
        /// that.
        /// </summary>
        public bool Visible { get { return IsVisible; } set { IsVisible = value; } }

        public void SetClipperBounds(int x, int y, int width, int height)
        {
            FruitSprite.SetClipperBounds(x, y, width, height);
            LockSprite.SetClipperBounds(x, y, width, height);
        }
    }
}
