// Stand-in for Android.Webkit of Xamarin's Mono.Android: a web view that records the page it was told to load; nothing is fetched.
using Android.Content;
using Android.Views;

namespace Android.Webkit
{
	public class WebViewClient : Java.Lang.Object
	{
		public virtual bool ShouldOverrideUrlLoading(WebView view, string url) { return false; }
	}

	public class WebView : View
	{
		public WebView(Context context) : base(context)
		{
			LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
		}

		public string Url { get; private set; }

		public int InitialScale { get; private set; }

		public WebViewClient Client { get; private set; }

		public void SetInitialScale(int scaleInPercent) { InitialScale = scaleInPercent; }

		public void LoadUrl(string url) { Url = url; }

		public void SetWebViewClient(WebViewClient client) { Client = client; }

		/// <summary>Host side: a tap on a link in the page, handed to the client as a device does.</summary>
		public void FollowLink(string url)
		{
			if (Client == null || !Client.ShouldOverrideUrlLoading(this, url)) Url = url;
		}
	}
}
