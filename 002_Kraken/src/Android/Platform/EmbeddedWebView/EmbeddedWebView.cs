/*
 * Overlays an Android WebView on the game view at a rectangle given in game coordinates. The
 * rectangle is converted to screen pixels with a per-axis scale: the game view's displayed size
 * over the target size of window 0. Every change to the native view is posted to the UI thread and
 * made under a lock on this object, which guards _View. The view exists only once the
 * constructor's posted work has run; until then, position changes are only stored in _Position and
 * URL loads are dropped.
 */
using System;
using Android.Views;
using Android.Webkit;
using Kraken.Core;
using Kraken.Core.Graphics;
using OpenTK;
using Uri = System.Uri;
using View = Android.Views.View;

namespace Kraken.Android.Platform.EmbeddedWebView
{
    /// <inheritdoc />
    public class EmbeddedWebView : Kraken.Core.Platform.Objects.EmbeddedWebView
    {
        private WebView _View;
        /// <summary>
        /// Screen pixels per game unit on each axis, computed once in the constructor.
        /// </summary>
        private Vector2 _Scale;
        
        /// <inheritdoc />
        public override Vector2 Position
        {
            get => _Position.TopLeft();
            set
            {
                // The field is updated before posting, so the UI-thread work reads the latest
                // position even if several sets are queued.
                _Position.X = value.X;
                _Position.Y = value.Y;

                KrakenActivity.GetSingleton().RunOnUiThread(() =>
                {
                    lock (this)
                    {
                        if (_View == null)
                            return;
                        _View.TranslationX = _Position.X * _Scale.X;
                        _View.TranslationY = _Position.Y * _Scale.Y;
                    }
                });
            }
        }

        /// <inheritdoc />
        public override bool Visible
        {
            get => _Visible;
            set
            {
                if (value) 
                    Show();
                else 
                    Hide();
            }
        }
        
        internal EmbeddedWebView(Uri url, Kraken.Core.Rect position)
        {
            _Url = url;
            _Position = position;

            // Example: a game view 1080 px wide at ScaleX 1 over a target 540 wide gives a scale
            // of 2, so a left edge at 100 becomes a translation of 200 px.
            var scale = new Vector2((float) (KrakenActivity.GameView.Width * KrakenActivity.GameView.ScaleX / GraphicsManager.GetWindow(0).GetTargetSize().Width),
                (float) (KrakenActivity.GameView.Height * KrakenActivity.GameView.ScaleY / GraphicsManager.GetWindow(0).GetTargetSize().Height));
            _Scale = scale;
            
            var act = KrakenActivity.GetSingleton();
            
            // The view is created later on the UI thread, so _View stays null for a while and
            // Show and Hide do nothing until then.
            act.RunOnUiThread(() =>
            {
                lock (this)
                {
                    _View = new WebView(act);

                    act.FindViewById<global::Android.Views.ViewGroup>(act.GetMainContentViewId())
                        .AddView(_View);

                    _View.TranslationX = _Position.X * scale.X;
                    _View.TranslationY = _Position.Y * scale.Y;

                    // Size is scaled into screen pixels, like the translation above.
                    _View.LayoutParameters.Width = (int) (position.Width * scale.X);
                    _View.LayoutParameters.Height = (int) (position.Height * scale.Y);
                    // Assigning the parameters back is what makes Android apply the new width and
                    // height.
                    _View.LayoutParameters = _View.LayoutParameters;

                    _View.SetInitialScale(1);

                    _View.LoadUrl(url.OriginalString);
                    
                    _View.SetWebViewClient(new CustomWebClient());
                }
            });
        }

        /// <inheritdoc />
        public override void Dispose()
        {
            KrakenActivity act = KrakenActivity.GetSingleton();
            
            // Removal and disposal happen on the UI thread after this method has returned.
            act.RunOnUiThread(() =>
            {
                lock (this)
                {
                    act.FindViewById<global::Android.Views.ViewGroup>(act.GetMainContentViewId())
                        .RemoveView(_View);

                    _View.Dispose();
                }
            });
        }

        /// <inheritdoc />
        public override void Translate(Vector2 position)
        {
            // Goes through the Position setter, so the offset is added to the current top-left and
            // the native view moves with it.
            Position = Position + position;
        }

        /// <inheritdoc />
        public override void Show()
        {
            if (_View != null)
            {
                KrakenActivity.GetSingleton().RunOnUiThread(() =>
                {
                    lock (this)
                    {
                        _View.Visibility = ViewStates.Visible;
                    }

                    // _Visible changes only when the posted work runs, so Visible can still read
                    // the old value right after Show returns.
                    _Visible = true;
                });
            }
        }

        /// <inheritdoc />
        public override void Hide()
        {
            if (_View != null)
            {
                KrakenActivity.GetSingleton().RunOnUiThread(() =>
                {
                    lock (this)
                    {
                        _View.Visibility = ViewStates.Gone;
                    }

                    _Visible = false;
                });
            }
        }

        /// <inheritdoc />
        public override void LoadUrl(Uri newUrl)
        {
            // Marshalled to the UI thread like the other view changes.
            KrakenActivity.GetSingleton().RunOnUiThread(() =>
            {
                lock (this)
                {
                    _View?.LoadUrl(newUrl.OriginalString);
                }
            });
        }
    }
}
