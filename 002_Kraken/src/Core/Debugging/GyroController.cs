/*
 * Simulates a device gravity sensor from a debug window. A dial button can be dragged inside a
 * white square. While the controller is activated, each Update turns the dial's displacement from
 * its starting offset into x and y readings and fires the GravitySensorChange event, with z fixed
 * at 9.81. The mouse-moved event is hooked only while the window is visible. It either drags the
 * window or drags the dial, depending on flags set by button presses. Mouse-released is hooked for
 * the object's whole life and ends dial dragging.
 */
#region Using Statements

using System;
using System.Collections.Generic;
using Kraken.Core.Assets;
using Kraken.Core.ErrorManagement;
using Kraken.Core.Events;
using Kraken.Core.Input;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Layout;
using OpenTK;
#endregion

namespace Kraken.Core.Debugging
{
    class GyroController : GameObject
    {
        #region Static Fields and Constants

        private const float GYRO_X_SCALE_FACTOR = 100f;
        private const float GYRO_Y_SCALE_FACTOR = 30f;

        private const int WIDTH_VAL = 2;
        private const int HEIGHT_VAL = 3;

        #endregion

        #region Fields
        /// <summary>
        /// Toggled by the Activate button; Update only emits sensor readings while this is true.
        /// </summary>
        private bool _GyroActive = false;
        private readonly Container _MenuContainer;
        
        private Sprite _Background;
        private Sprite _GyroBackground;

        private bool _DraggingWindow = false;
        private Vector2 _WinDragOffset;

        /// <summary>
        /// _OffsetSet is shared by both drag modes. Each press clears it, so the first following
        /// move records a fresh grab offset.
        /// </summary>
        private bool _DraggingDial = false;
        private Vector2 _DialOffset;
        private bool _OffsetSet = false;

        private readonly int _WinID;
        #endregion

        #region Members
        private readonly List<Button> _GyroButtons;
        private Button _DialBtn;
        private Button _DragBtn;
        /// <summary>
        /// The dial's centered starting offset; SetGyroParameteres measures displacement from it,
        /// and Reset restores it.
        /// </summary>
        private Vector2 _DialOrigin;
        #endregion

        #region Constructor

        public GyroController(int zVal, int windowID):base(true)
        {
            _GyroButtons = new List<Button>();

            Z = zVal;
            _WinID = windowID;
            var win = GraphicsManager.GetWindow(windowID);

            // The container starts a quarter of the way in from the top-left and is half the
            // window wide and a third high. An 800x600 window gives a 400x200 panel at (200,150).
            _MenuContainer = new Container("GyroContainer", win.GetWidth() / 4f, win.GetHeight() / 4f, win.GetWidth() / 2f, win.GetHeight() / 3f);

            // The background must be built first because CreateButtons sizes the dial from
            // _GyroBackground.
            CreateBackground();
            CreateButtons();

            // Defines the event only if nothing else has, so SetGyroParameteres always has an
            // event to trigger.
            if (!EventsService.IsEventRegistered(Defined.Input.Mobile.GravitySensorChange))
                Events.EventsService.DefineEvent(Defined.Input.Mobile.GravitySensorChange, EventsService.EventType.ENGINE);

            // Stays hooked until Dispose, unlike MouseMove, which follows visibility.
            EventsService.HookEvent(Defined.Input.MouseReleased, MouseRelease);

            Visible = false;
        }
        #endregion

        #region Inherited
        public override void Dispose()
        {
            EventsService.UnHookEvent(Defined.Input.MouseReleased, MouseRelease);
            base.Dispose();

            _Background.Dispose();
            _Background = null;

            foreach (var button in _GyroButtons)
                button.Dispose();
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            // While active, a reading is fired on every update, even when the dial has not moved.
            if (!_GyroActive) return;
            SetGyroParameteres();
        }

        public override bool Visible
        {
            get { return base.Visible; }
            set { SetMenuVisible(value); }
        }
        #endregion

        #region Private Methods
        private void SetMenuVisible(bool vis)
        {
            base.Visible = vis;
            
            // Every visibility change puts the panel back at the window's quarter point, so a
            // dragged window reopens at its starting place.
            _MenuContainer.X = GraphicsManager.GetWindow(_WinID).GetWidth()/4f;
            _MenuContainer.Y = GraphicsManager.GetWindow(_WinID).GetHeight()/4f;

            if(vis)
                EventsService.HookEvent(Defined.Input.MouseMoved, MouseMove);
            else
                EventsService.UnHookEvent(Defined.Input.MouseMoved, MouseMove);

            _Background.Visible = vis;
            _GyroBackground.Visible = vis;
            foreach (var button in _GyroButtons)
            {
                button.Visible = vis;
                button.InputEnabled = vis;
            }
        }

        void CreateBackground()
        {
            _Background = new Sprite(TextureManager.GetBlackPixel())
            {
                Width = _MenuContainer.Width,
                Height = _MenuContainer.Height,
                Z = Z,
                Alpha = 0.4f,
                ParentAnchor = _MenuContainer.TopLeftAnchor,
                Visible = false
            };

            // Object initializers run after the constructor, so Z ends up as Z + 1. The square is
            // half the background's size, for example 200x100 for a 400x200 panel, and is centered
            // on the container.
            _GyroBackground = new Sprite(Z + 2, TextureManager.GetWhitePixel())
            {
                ParentAnchor = _MenuContainer.CenterAnchor,
                Z = Z +1, 
                VerticalAlign = Sprite.VerticalAlignment.CENTER,
                HorizontalAlign = Sprite.HorizontalAlignment.CENTER,
                Width = _Background.Width/2,
                Height = _Background.Height/2,
                Visible = false
            };
        }

        void CreateButtons()
        {
            var scale = 1f;
            // Every button starts hidden and only becomes visible and clickable through
            // SetMenuVisible.
            var dragBtn = new TextButton(Z + 1, TextureManager.GetDebugFontAddress(), new Sprite(TextureManager.GetTransparentPixel()){Width = 60, Height = 15})
            {
                ParentAnchor = _MenuContainer.TopLeftAnchor,
                Text = "Drag",
                ScaleX = scale,
                ScaleY = scale,
                Visible = false
            };

            _DragBtn = dragBtn;
            _GyroButtons.Add(dragBtn);

            var closeButton = new TextButton(Z + 1, TextureManager.GetDebugFontAddress(), new Sprite(TextureManager.GetTransparentPixel()){Width = 70,Height = 15})
            {
                ParentAnchor = _MenuContainer.TopRightAnchor,
                Text = "Close",
                ScaleX = scale,
                ScaleY = scale,
                Visible = false
            };
            // A negative text-width offset keeps the button inside the top-right corner; the
            // Activate and Reset offsets below do the same for the bottom edges.
            closeButton.Offset = new Vector2(-closeButton.ButtonTextPrinter.Width, 0);
            _GyroButtons.Add(closeButton);

            var activateBtn = new TextButton(Z + 1, TextureManager.GetDebugFontAddress(), new Sprite(TextureManager.GetTransparentPixel()){Width = 120, Height = 15})
            {
                ParentAnchor = _MenuContainer.BottomLeftAnchor,
                Text = "Activate",
                ScaleX = scale,
                ScaleY = scale,
                Visible = false
            };
            activateBtn.Offset = new Vector2(0, -activateBtn.ButtonTextPrinter.Height);
            _GyroButtons.Add(activateBtn);

            var resetBtn = new TextButton(Z + 1, TextureManager.GetDebugFontAddress(), new Sprite(TextureManager.GetTransparentPixel()){Width = 70, Height = 15})
            {
                ParentAnchor = _MenuContainer.BottomRightAnchor,
                Text = "Reset",
                ScaleX = scale,
                ScaleY = scale,
                Visible = false
            };
            resetBtn.Offset = new Vector2(-resetBtn.ButtonTextPrinter.Width, -resetBtn.ButtonTextPrinter.Height);
            _GyroButtons.Add(resetBtn);

            // The dial is a third of the square's width and half its height, so a 200x100 square
            // gives roughly a 66.7x50 dial.
            Sprite dialSprite = new Sprite(Z + 2, TextureManager.GetBlackPixel())
            {
                Height = _GyroBackground.Height/2,
                Width = _GyroBackground.Width/3
            };

            var dialButton = new Button(Z + 2, dialSprite, null, null, null, null, null)
            {
                ParentAnchor = _MenuContainer.CenterAnchor,
                Offset = new Vector2(-dialSprite.Width / 2, -dialSprite.Height / 2),
                Visible = false
            };
            // The offset centers the dial on the container's center anchor, for example
            // (-33.3,-25); that value is saved as the origin.
            _DialOrigin = new Vector2(dialButton.XOffset, dialButton.YOffset);
            _DialBtn = dialButton;
            _GyroButtons.Add(dialButton);

            dragBtn.OnPress += button =>
            {
                _DraggingWindow = true;
                _OffsetSet = false;
            };
            // Window dragging ends on the drag button's release; dial dragging has no release
            // handler and ends in MouseRelease instead.
            dragBtn.OnRelease += button =>
            {
                _DraggingWindow = false;
            };

            closeButton.OnPress += button =>
            {
                Visible = false;
            };

            activateBtn.OnPress += button =>
            {
                // Each press flips the state, and the label always names the action the next press
                // will take.
                _GyroActive = !_GyroActive;
                activateBtn.Text = _GyroActive ? "Deactivate" : "Activate";
                Logger.Log(Logger.LogType.DEBUG, $"Gyro Overide: {activateBtn.Text}");
            };

            resetBtn.OnPress += button =>
            {
                // Putting the dial back at its origin makes the delta zero, so the x and y
                // readings become 0.
                dialButton.Offset = new Vector2(-dialSprite.Width/2, -dialSprite.Height/2);
            };

            dialButton.OnPress += button =>
            {
                _DraggingDial = true;
                _OffsetSet = false;
            };
        }

        void MouseMove(object obj)
        {
            object[] data = (object[])obj;
            float x = (float)data[0];
            float y = (float)data[1];

            // Window dragging takes precedence; dial dragging is only considered when the window
            // is not being dragged.
            if (_DraggingWindow)
            {
                if (!_OffsetSet)
                {
                    _WinDragOffset = new Vector2(x, y) - _DragBtn.Position;
                    _OffsetSet = true;
                }
               _MenuContainer.X = x - _WinDragOffset.X;
               _MenuContainer.Y = y - _WinDragOffset.Y;
            }
            else if (_DraggingDial)
            {
                if (!_OffsetSet)
                {
                    _DialOffset = new Vector2(x, y) - _DialBtn.Position;
                    _OffsetSet = true;
                }

                // Converts the cursor position into an offset from the container's center anchor,
                // which is where the dial is parented.
                _DialBtn.XOffset = x - _DialOffset.X - _MenuContainer.CenterAnchor.X;
                _DialBtn.YOffset = y - _DialOffset.Y - _MenuContainer.CenterAnchor.Y;

                // Clamps the dial inside the square, keeping XOffset within [-W/2, W/2 - hit box
                // width]. With W = 200 and a 66-wide hit box, that range is [-100, 34]; Y is
                // clamped the same way.
                if (_DialBtn.XOffset <= -_GyroBackground.Width/2)
                {
                    _DialBtn.XOffset = -_GyroBackground.Width/2;
                }
                else if (_DialBtn.XOffset >= _GyroBackground.Width / 2 - _DialBtn.HitBoxWidth)
                {
                    _DialBtn.XOffset = _GyroBackground.Width / 2 - _DialBtn.HitBoxWidth;
                }

                if (_DialBtn.YOffset <= -_GyroBackground.Height/2)
                {
                    _DialBtn.YOffset = -_GyroBackground.Height/2;
                }
                else if (_DialBtn.YOffset >= _GyroBackground.Height / 2 - _DialBtn.HitBoxHeight)
                {
                    _DialBtn.YOffset = _GyroBackground.Height / 2 - _DialBtn.HitBoxHeight;
                }
            }
        }

        #endregion

        #region Gyro Controller
        void SetGyroParameteres()
        {
            // Delta is origin minus offset, so moving the dial right or down gives negative
            // readings. With origin X -33.3 and offset X 34, x is -67.3/100 ≈ -0.67. With origin Y
            // -25 and offset Y -50, y is 25/30 ≈ 0.83.
            Vector2 delta = _DialOrigin - _DialBtn.Offset;

            float xVal = delta.X / GYRO_X_SCALE_FACTOR;
            float yVal = delta.Y / GYRO_Y_SCALE_FACTOR;
            float zVal = 9.81f;

            // Event data is an array of x, y and z in that order.
            float[] sensor = new[] { xVal, yVal, zVal };
            EventsService.TriggerEvent(Defined.Input.Mobile.GravitySensorChange, sensor);
        }
        #endregion
        #region Sensor Reset
        void MouseRelease(object data)
        {
            // Only dial dragging ends here; window dragging ends through the drag button's
            // OnRelease.
            if (_DraggingDial)
            {
                _DraggingDial = false;
            }
        }
        #endregion
    }
}
