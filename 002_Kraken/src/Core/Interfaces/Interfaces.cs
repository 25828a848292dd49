using System;
using OpenTK;
using Kraken.Core.Graphics;
using Kraken.Core.Layout;

namespace Kraken.Core.Interfaces
{
    /// <summary>
    /// An object that is updated once a frame.
    /// </summary>
    public interface IUpdateable
    {
        bool CanUpdate();

        void Update(TimeSpan timeSinceLastUpdate);
    }

    /// <summary>
    /// An object that can be found by its name.
    /// </summary>
    public interface INameable
    {
        string Name { get; }
    }

    /// <summary>
    /// An object that can be shown or hidden.
    /// </summary>
    public interface IVisible
    {
    }

    /// <summary>
    /// An object whose alpha can be animated.
    /// </summary>
    public interface IAlphable : IDisposable
    {
        float Alpha { set; }
    }

    /// <summary>
    /// An object whose scale can be animated.
    /// </summary>
    public interface IScalable : IDisposable
    {
        float Scale { set; }

        float ScaleX { set; }

        float ScaleY { set; }
    }

    /// <summary>
    /// An object whose colour can be animated.
    /// </summary>
    public interface IColourable : IDisposable
    {
        Colour Colour { set; }
    }

    /// <summary>
    /// An object whose rotation can be animated.
    /// </summary>
    public interface IRotatable : IDisposable
    {
        float Rotation { set; }

        void Rotate(float rotation);
    }

    /// <summary>
    /// An object whose position can be animated.
    /// </summary>
    public interface ITranslatable : IDisposable
    {
        Vector2 Position { set; }
    }

    /// <summary>
    /// An object that follows the layout's anchors when they move.
    /// </summary>
    public interface ILayoutUpdateable : IDisposable
    {
        Anchor ParentAnchor { set; }

        Vector2 Offset { set; }

        void LayoutPositionUpdate(Anchor anchor);
    }

    /// <summary>
    /// An object that takes touches and clicks.
    /// </summary>
    public interface IInputListener
    {
        string Name { get; }

        bool InputEnabled { get; }

        int TouchPriority { get; }

        bool PerformHitTest(Vector2 position);

        bool OnMousePress(int id, Vector2 position, out bool shouldConsume);

        bool OnMouseMove(int id, Vector2 position);

        void OnMouseRelease(int id, Vector2 position);

        void CancelPress();
    }

    /// <summary>
    /// An input listener that is told when the pointer hovers over it.
    /// </summary>
    public interface IHoverInputListener : IInputListener
    {
        bool HoverEnabled { get; }

        void StartHover(Vector2 position);

        void OnHover(Vector2 position);

        void StopHover();
    }

    /// <summary>
    /// Kraken's own disposable: an object that frees its resources.
    /// </summary>
    public interface IDisposable : System.IDisposable
    {
        bool IsDisposed();
    }
}
