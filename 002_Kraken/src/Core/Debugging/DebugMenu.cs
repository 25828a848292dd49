/*
 * Builds a draggable, initially hidden debug panel: a container with a title, a translucent black
 * background and a drag bar, all anchored to the container's top-left corner. Callers hand in
 * containers, text printers, sprites or buttons. Each one is measured, the panel grows to fit
 * through WidthCheck and HeightCheck, and the object is pushed below the title. Pressing the drag
 * bar hooks the mouse-moved event, and releasing it unhooks it. A single list of parts drives both
 * the Visible setter and Dispose.
 */
#region Using Statements

using System;
using System.Collections.Generic;
using Kraken.Core.Assets;
using Kraken.Core.Events;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Input;
using Kraken.Core.Layout;
using OpenTK;

#endregion

namespace Kraken.Core.Debugging
{
    /// <summary>
    /// Objects passed to the Add methods join the tracked list, so they are shown, hidden and
    /// disposed together with the menu.
    /// </summary>
    internal class DebugMenu : Object
    {
        #region Static Fields and Constants
        private const float BACKGROUND_ALPHA = 0.4f;
        private const float BUTTON_ALPHA = 0.6f;
        private const float BUTTON_SCALE = 2;
        #endregion

        #region Fields
        /// <summary>
        /// Makes repeated presses or releases harmless, so MouseMove is hooked at most once per
        /// drag and never unhooked when it was not hooked.
        /// </summary>
        private bool _EventHooked;
        private readonly Button _DragBtn;
        private readonly Sprite _BackgroundSprite;
        /// <summary>
        /// Cursor-to-drag-bar offset captured on the first move of each drag, so the panel keeps
        /// its grab point instead of snapping its corner to the cursor.
        /// </summary>
        private Vector2 _DragVector = new Vector2(0,0);
        private bool _VectorSet = false;
        private readonly TextPrinter _TitlePrinter;
        private readonly Container _MenuContainer;
        private readonly List<GameObject> _GameObjects = new List<GameObject>();
        private bool _Visible = true;
        #endregion

        #region Constructor
        public DebugMenu(int z, int windowId, string name)
        {
            var win = GraphicsManager.GetWindow(windowId);

            // The container starts at the window's canvas offset with zero size; it only grows
            // through WidthCheck and HeightCheck.
            _MenuContainer = new Container(name + "_DebuMenu", win.GetCanvasOffset().X, win.GetCanvasOffset().Y, 0, 0);
            _GameObjects.Add(_MenuContainer);

            _TitlePrinter = new TextPrinter(z +2, TextureManager.GetAltDebugFontAddress())
            {
                Text = name,
                Scale = BUTTON_SCALE,
                HorizontalAlign = Sprite.HorizontalAlignment.CENTER
            };
            _TitlePrinter.ParentAnchor = _MenuContainer.TopLeftAnchor;
            _GameObjects.Add(_TitlePrinter);

            // Takes the container's size, which is still zero here; SetWidth and SetHeight enlarge
            // it later.
            _BackgroundSprite = new Sprite(z, TextureManager.GetBlackPixel())
            {
                Alpha = BACKGROUND_ALPHA,
                Width = _MenuContainer.Width,
                Height = _MenuContainer.Height,
                ParentAnchor = _MenuContainer.TopLeftAnchor
            };
            _GameObjects.Add(_BackgroundSprite);

            Sprite dragSprite = new Sprite(z + 1, TextureManager.GetBlackPixel())
            {
                Height = _TitlePrinter.Height,
                Width = _MenuContainer.Width
            };
            // SetWidth later resizes this button's LIT sprite, dividing by ScaleX so the scaled
            // bar still spans the panel.
            _DragBtn = new Button(z + 1, dragSprite, null, null, null, null, null)
            {
                ParentAnchor = _MenuContainer.TopLeftAnchor,
                Scale = BUTTON_SCALE,
                Alpha = BUTTON_ALPHA
            };
            _GameObjects.Add(_DragBtn);
            _DragBtn.OnPress += button =>
                {
                    // A second press while already hooked is ignored; otherwise the press clears
                    // _VectorSet so the next move records a fresh grab offset.
                    if (_EventHooked) return;
                    EventsService.HookEvent(Defined.Input.MouseMoved, MouseMove);
                    _VectorSet = false;
                    _EventHooked = true;
                };
            _DragBtn.OnRelease += button =>
                {
                    if (!_EventHooked) return;
                    EventsService.UnHookEvent(Defined.Input.MouseMoved, MouseMove);
                    _EventHooked = false;
                };

            // Sizes the empty panel to the title. For example, with a title height of 10 and
            // ScaleY of 2, HeightCheck(10) compares 10 + 20 with 0 and sets the container height
            // to 30.
            WidthCheck(_TitlePrinter.Width);
            HeightCheck(_TitlePrinter.Height);

            // Every part is built visible, so this hides them all; the setter only acts on a
            // change, which is why the backing field starts true.
            Visible = false;
        }
        #endregion

        #region Public Methods
        public override void Dispose()
        {
            foreach (GameObject go in _GameObjects)
                go.Dispose();
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Mouse data arrives as an object array holding x and y floats. With the drag bar at
        /// (100,50) and a first move to (110,55), the offset is (10,5). A later move to (130,60)
        /// places the container at (120,55).
        /// </summary>
        void MouseMove(object obj)
        {
            object[] data = (object[])obj;
            float x = (float)data[0];
            float y = (float)data[1];

            if (!_VectorSet)
            {
                _DragVector = new Vector2(x, y) - _DragBtn.Position;
                _VectorSet = true;
            }
            _MenuContainer.Position = new Vector2(x, y)  - _DragVector;
        }
        #endregion

        #region Getters and Setters
        public bool Visible
        {
            get { return _Visible; }
            set
            {
                // The setter acts only on a change, so setting the same value twice does nothing.
                if (_Visible == value) return;
                _Visible = value;
                foreach (GameObject go in _GameObjects)
                    go.Visible = _Visible;
                // Input is switched off while hidden so the invisible drag bar cannot start a
                // drag.
                _DragBtn.InputEnabled = value;
            }
        }

        public Vector2 Position
        {
            get { return _MenuContainer.Position; }
            set { _MenuContainer.Position = value; }
        }
        #endregion

        #region Add Objects
        /// <summary>
        /// Each Add method measures the object's far edge as its size plus its offset before adding
        /// it. Title height is left out here because HeightCheck adds it.
        /// </summary>
        public void AddContainer(Container cont)
        {
            WidthCheck(cont.Width + cont.Offset.X);
            HeightCheck(cont.Height + cont.Offset.Y);
            AddObjectToMenu(cont);
        }

        public void AddTextPrinter(TextPrinter txtPrinter)
        {
            WidthCheck(txtPrinter.Width + txtPrinter.Offset.X);
            HeightCheck(txtPrinter.Height + txtPrinter.Offset.Y);
            AddObjectToMenu(txtPrinter);
        }

        public void AddSprite(Sprite sprt)
        {
            // Sprites are measured at their scaled size, while buttons are measured by their hit
            // box.
            WidthCheck((sprt.Width * sprt.ScaleX) + sprt.Offset.X);
            HeightCheck((sprt.Height * sprt.ScaleY) + sprt.Offset.Y);
            AddObjectToMenu(sprt);
        }

        public void AddButton(Button btn)
        {
            WidthCheck(btn.HitBoxWidth + btn.Offset.X);
            HeightCheck(btn.HitBoxHeight + btn.Offset.Y);
            AddObjectToMenu(btn);
        }

        private void AddObjectToMenu(GameObject obj)
        {
            // Changes the caller's own object, so adding the same object twice shifts it down by
            // the title height twice.
            obj.Offset = new Vector2(obj.Offset.X, obj.Offset.Y + _TitlePrinter.Height);
            obj.ParentAnchor = _MenuContainer.TopLeftAnchor;
            _GameObjects.Add(obj);
        }
        #endregion

        #region Window Size Checking
        /// <summary>
        /// Only grows the panel; a smaller width leaves it unchanged.
        /// </summary>
        public void WidthCheck(float width)
        {
            if (width <= _MenuContainer.Width) return;
            SetWidth(width);
        }

        internal void SetWidth(float width)
        {
            if (_MenuContainer.Width == width) return;
            _MenuContainer.Width = width;
            _BackgroundSprite.Width = width;
            // For example, a width of 200 with ScaleX 2 gives a sprite width of 100, which the
            // scale draws at 200.
            _DragBtn.GetSprite(Button.ButtonSprites.LIT).Width = width / _DragBtn.ScaleX;
            // The title is center-aligned, so offsetting it by half the width centers it over the
            // panel.
            _TitlePrinter.XOffset = width / 2;
        }

        public void HeightCheck(float height)
        {
            // The height argument excludes the title, and the scaled title height is added before
            // comparing with the container.
            if (height + (_TitlePrinter.Height * _TitlePrinter.ScaleY) <= _MenuContainer.Height) return;
            SetHeight(height);
        }

        /// <summary>
        /// Callers pass the content height; the container then gets the scaled title height added
        /// on top.
        /// </summary>
        public void SetHeight(float height)
        {
            if (height == _MenuContainer.Height) return;
            _MenuContainer.Height = height + (_TitlePrinter.Height * _TitlePrinter.ScaleY);
            _BackgroundSprite.Height = height + _TitlePrinter.Height;
        }
        #endregion
    }
}
