using Kraken.Core;

namespace Kraken.Android.Graphics
{
    /// <summary>
    /// The sizes AndroidGameView gives the window: the view's pixel rectangle, the part of it that
    /// shows the canvas, and the canvas size in game units (Core's screen bounds).
    /// </summary>
    public partial class WindowInstance
    {
        internal void SetWindowSize(Rect windowRect)
        {
            _WindowRect = windowRect;
        }

        internal void SetView(Rect viewRect)
        {
            _ViewRect = viewRect;
        }

        /// <summary>
        /// Only the size is taken; the canvas offset stays where SetCanvasOffset put it.
        /// </summary>
        internal void SetTargetSize(Rect targetSize)
        {
            _ScreenBounds.Z = targetSize.Width;
            _ScreenBounds.W = targetSize.Height;
        }

        /// <summary>
        /// The scale is view pixels per game unit, e.g. a 960 pixel wide view of a 1920 wide canvas gives 0.5.
        /// </summary>
        internal void UpdateCanvasScaling()
        {
            if (_ScreenBounds.Z > 0 && _ScreenBounds.W > 0)
            {
                _CanvasScaleX = _ViewRect.Width / _ScreenBounds.Z;
                _CanvasScaleY = _ViewRect.Height / _ScreenBounds.W;
            }
        }
    }
}
