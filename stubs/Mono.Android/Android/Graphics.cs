// Stand-in for Android.Graphics of Xamarin's Mono.Android (the rectangle and pixel format the views use).
namespace Android.Graphics
{
	public class Rect : Java.Lang.Object
	{
		public int Left, Top, Right, Bottom;

		public Rect() { }

		public Rect(int left, int top, int right, int bottom)
		{
			Left = left;
			Top = top;
			Right = right;
			Bottom = bottom;
		}

		public void Set(int left, int top, int right, int bottom)
		{
			Left = left;
			Top = top;
			Right = right;
			Bottom = bottom;
		}
	}

	public enum Format
	{
		Rgba8888 = 1,
		Rgbx8888 = 2,
		Rgb888 = 3,
		Rgb565 = 4
	}
}
