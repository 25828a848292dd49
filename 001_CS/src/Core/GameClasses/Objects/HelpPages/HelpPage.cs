/*
 * A clipped help page that collects images, line pointers and text printers. Each one is added as
 * a sprite of this object and also kept in a typed list. Every child shares the clip rectangle
 * fixed at construction. SetPosition walks the three lists and places each child at the page
 * position plus that child's own offset. Children added after a SetPosition call stay unplaced
 * until the next call. The title is added first through AddTextPrinter, so it moves like any other
 * text.
 */
using System;
using System.Collections.Generic;
using Kraken.Core.Assets;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Layout;
using OpenTK;
using GameObject = Kraken.Core.GameLogic.GameObject;

namespace CS.Core.GameClasses.Objects.HelpPages
{
    public class HelpPage : GameObject
    {
        #region constants

        protected const string ASSET_ROOT = "Graphics/HelpScreen/";
        protected const float TITLE_SCALE = 0.75f;
        protected const float TITLE_Y_OFFSET = 10;
        private const float LINE_THICKNESS = 8;

        #endregion

        #region fieldss

        /// <summary>
        /// Stored as (x, y, width, height) and applied unchanged to every child.
        /// </summary>
        private readonly Vector4 _ClipperBounds;
        protected readonly List<Sprite> _HelpImages = new List<Sprite>();
        protected readonly List<HelpPointer> _HelpPointers = new List<HelpPointer>();
        protected readonly List<TextPrinter> _HelpText = new List<TextPrinter>();
        /// <summary>
        /// Half the clip width with centre alignment centres the title across the page, 10 units
        /// down.
        /// </summary>
        protected Vector2 _TitleOffset;

        #endregion

        #region .ctors

        public HelpPage(string titleText, Vector2 clipperPos, float clipperWidth, float clipperHeight)
            : base(true)
        {
            //Store Clipper Bounds
            _ClipperBounds = new Vector4(clipperPos.X, clipperPos.Y, clipperWidth, clipperHeight);

            //Title Offset and TextPrinter
            _TitleOffset = new Vector2(clipperWidth/2, TITLE_Y_OFFSET);
            AddTextPrinter(titleText, _TitleOffset, TITLE_SCALE);
        }

        #endregion

        #region functions

        /// <summary>
        ///     Add an image to this help page.
        ///     Coordinates need to be in UnitSpace
        /// </summary>
        /// <param name="imageName">Image name from assets</param>
        /// <param name="offset"></param>
        public void AddImage(string imageName, Vector2 offset)
        {
            //Create image and store it
            var image = new Sprite(LayoutOrders.GetZValue("HelpPageImage"), imageName, 0, 0)
                        {
                            Offset = offset
                        };
            image.Visible = true;
            image.ClipperState = true;
            image.ClipperBounds = _ClipperBounds;
            // AddSprite attaches the image to this object; the list lets SetPosition reposition it
            // later.
            AddSprite(image);
            _HelpImages.Add(image);
        }

        public void AddNewLine(Vector2 startPosition, Vector2 endPosition)
        {
            // The pointer keeps its start point as its own offset and is drawn with a thickness of
            // 8.
            var helpPointer = new HelpPointer(LayoutOrders.GetZValue("HelpPagePointer"),
                                              startPosition,
                                              endPosition,
                                              LINE_THICKNESS)
                              {
                                  Visible = true,
                                  ClipperState = true,
                                  ClipperBounds = _ClipperBounds
                              };
            AddSprite(helpPointer);
            _HelpPointers.Add(helpPointer);
        }

        /// <summary>
        ///     Adds text to the help page.
        /// </summary>
        /// <param name="text">Text to be displayed</param>
        /// <param name="offset">Offset based in UnitSpace</param>
        /// <param name="scale">Adjust scale of the text</param>
        /// <param name="horizonAlign"> </param>
        public void AddTextPrinter(string text,
                                   Vector2 offset,
                                   float scale,
                                   Sprite.HorizontalAlignment horizonAlign = Sprite.HorizontalAlignment.CENTER)
        {
            //Create TextPrinter and store it
            var textPrinter = new TextPrinter(LayoutOrders.GetZValue("HelpPageText"),
                                              "Graphics/Fonts/OutlinedFont",
                                              null)
                              {
                                  Text = text,
                                  Offset = offset,
                                  Scale = scale,
                                  HorizontalAlign = horizonAlign,
                                  TextAlign = TextPrinter.TextAlignment.CENTER
                              };
            textPrinter.Visible = true;
            textPrinter.ClipperState = true;
            textPrinter.ClipperBounds = _ClipperBounds;
            AddSprite(textPrinter);
            _HelpText.Add(textPrinter);
        }

        /// <summary>
        ///     Help Pages dtor
        /// </summary>
        public override void Dispose()
        {
            // The lists only hold references, and clearing them disposes nothing by itself.
            base.Dispose();

            _HelpPointers.Clear();
            _HelpText.Clear();
            _HelpImages.Clear();
        }

        /// <summary>
        ///     Updates all images X and Y postions
        /// </summary>
        /// <param name="x">X UnitsSpace</param>
        /// <param name="y">Y UnitsSpace</param>
        public override void SetPosition(float x, float y)
        {
            base.SetPosition(x, y);

            foreach (Sprite image in _HelpImages)
            {
                // Images and text add their stored offsets here. Pointers get the bare page
                // position because HelpPointer adds its start point itself. For example, a page at
                // (100, 50) with an image offset of (20, 30) puts the image at (120, 80).
                image.SetPosition(x + image.XOffset, y + image.YOffset);
            }

            foreach (HelpPointer helpPointer in _HelpPointers)
            {
                helpPointer.SetPosition(x, y);
            }

            foreach (TextPrinter textPrinter in _HelpText)
            {
                textPrinter.SetPosition(x + textPrinter.XOffset, y + textPrinter.YOffset);
            }
        }

        /// <summary>
        /// Nothing on the page animates, so there is no per-frame work.
        /// </summary>
        public override void Update(TimeSpan timeSinceLastUpdate)
        {
        }

        #endregion
    }
}
