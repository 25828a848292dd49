using System;
using OpenTK;

namespace Kraken.Core.Platform.Objects
{
    /// <summary>
    /// A web page shown over the game at a place on the screen; the platform's Pal creates it.
    /// </summary>
    public abstract class EmbeddedWebView : Object
    {
        protected Uri _Url;
        protected Rect _Position;
        protected bool _Visible;

        public abstract Vector2 Position { get; set; }

        public abstract bool Visible { get; set; }

        public abstract void Translate(Vector2 position);

        public abstract void Show();

        public abstract void Hide();

        public abstract void LoadUrl(Uri newUrl);
    }
}
