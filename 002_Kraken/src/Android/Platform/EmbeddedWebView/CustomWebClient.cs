/*
 * Stops the embedded web view from following links itself. Returning true cancels every in-view
 * navigation, and links from a visible view open in the external browser instead.
 */
using Android.Content;
using Android.Webkit;
using Kraken.Core.GameLogic;
using Kraken.Core.Platform;
using Uri = System.Uri;

namespace Kraken.Android.Platform.EmbeddedWebView
{
    /// <inheritdoc />
    public class CustomWebClient : WebViewClient
    {
        /// <inheritdoc />
        public override bool ShouldOverrideUrlLoading(global::Android.Webkit.WebView view, string url)
        {
            if (view.Visibility == global::Android.Views.ViewStates.Visible)
            {
                //Open Url outside of webview
                PalGateway.ActivePal.OpenUrlInExternalBrowser(new Uri(url));
            }

            return true;
        }
    }
}
