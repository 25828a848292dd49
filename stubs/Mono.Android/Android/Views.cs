// Stand-in for Android.Views of Xamarin's Mono.Android: views as plain objects with a size, the window, the display and touch events built by the host.
using System;
using System.Collections.Generic;
using Android.Content;

namespace Android.Views
{
	public enum ViewStates
	{
		Visible = 0,
		Invisible = 4,
		Gone = 8
	}

	[Flags]
	public enum StatusBarVisibility
	{
		Visible = 0,
		Hidden = 1
	}

	public enum WindowFeatures
	{
		NoTitle = 1
	}

	[Flags]
	public enum GravityFlags
	{
		Top = 48,
		Bottom = 80,
		Left = 3,
		Right = 5,
		Center = 17
	}

	public class View : Java.Lang.Object
	{
		public View(Context context) { Context = context; }

		public Context Context { get; }

		public int Id { get; set; }

		public virtual ViewStates Visibility { get; set; }

		public ViewGroup.LayoutParams LayoutParameters { get; set; } = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);

		public float TranslationX { get; set; }

		public float TranslationY { get; set; }

		public float ScaleX { get; set; } = 1;

		public float ScaleY { get; set; } = 1;

		public StatusBarVisibility SystemUiVisibility { get; set; }

		public int Width { get; private set; }

		public int Height { get; private set; }

		/// <summary>Places the view; a new size reaches OnSizeChanged, as on a device.</summary>
		public void Layout(int l, int t, int r, int b)
		{
			int oldW = Width, oldH = Height;
			Width = r - l;
			Height = b - t;
			if (oldW != Width || oldH != Height)
			{
				OnSizeChanged(Width, Height, oldW, oldH);
			}
		}

		protected virtual void OnSizeChanged(int w, int h, int oldw, int oldh) { }

		/// <summary>
		/// Gives the view's own size at the origin; Android gives the window's visible area in
		/// screen coordinates, without the system bars.
		/// </summary>
		public void GetWindowVisibleDisplayFrame(Graphics.Rect outRect)
		{
			outRect.Set(0, 0, Width, Height);
		}
	}

	public class ViewGroup : View
	{
		readonly List<View> _Children = new List<View>();

		public ViewGroup(Context context) : base(context) { }

		public IReadOnlyList<View> Children => _Children;

		/// <summary>
		/// Sets no parent and does not throw when the child already has a parent, where Android
		/// throws.
		/// </summary>
		public void AddView(View child)
		{
			lock (_Children) _Children.Add(child);
		}

		public void RemoveView(View view)
		{
			lock (_Children) _Children.Remove(view);
		}

		public class LayoutParams : Java.Lang.Object
		{
			public const int MatchParent = -1;
			public const int WrapContent = -2;

			public int Width;
			public int Height;

			public LayoutParams(int width, int height)
			{
				Width = width;
				Height = height;
			}
		}
	}

	public class Window : Java.Lang.Object
	{
		public View DecorView { get; } = new View(null);
	}

	public interface IWindowManager
	{
		Display DefaultDisplay { get; }
	}

	public class Display : Java.Lang.Object
	{
		/// <summary>The screen's size in pixels; the host may set it.</summary>
		public static int RealWidth = 1920, RealHeight = 1080;

		public void GetRealMetrics(Util.DisplayMetrics outMetrics)
		{
			outMetrics.WidthPixels = RealWidth;
			outMetrics.HeightPixels = RealHeight;
		}
	}

	public interface ISurfaceHolder
	{
		void SetFormat(Graphics.Format format);
	}

	public class SurfaceView : View
	{
		public SurfaceView(Context context) : base(context) { }

		public ISurfaceHolder Holder { get; } = new SurfaceHolder();

		public void SetZOrderOnTop(bool onTop) { }

		class SurfaceHolder : ISurfaceHolder
		{
			public void SetFormat(Graphics.Format format) { }
		}
	}

	[Flags]
	public enum MotionEventActions
	{
		Down = 0,
		Up = 1,
		Move = 2,
		Cancel = 3,
		Outside = 4,
		PointerDown = 5,
		PointerUp = 6,
		Mask = 0xff,
		PointerIndexMask = 0xff00,
		PointerIndexShift = 8
	}

	/// <summary>A touch with one or more pointers, made by the host with Obtain.</summary>
	public class MotionEvent : Java.Lang.Object
	{
		float[] _X, _Y;
		int[] _Ids;

		MotionEvent() { }

		/// <summary>
		/// Drops the times and the meta state, which Android's MotionEvent keeps for its getters.
		/// </summary>
		public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, float x, float y, int metaState)
		{
			return new MotionEvent { Action = action, _X = new[] { x }, _Y = new[] { y }, _Ids = new[] { 0 } };
		}

		/// <summary>Several pointers at once; ids[i] is the id of the pointer at (xs[i], ys[i]).</summary>
		public static MotionEvent Obtain(MotionEventActions action, int[] ids, float[] xs, float[] ys)
		{
			return new MotionEvent { Action = action, _X = xs, _Y = ys, _Ids = ids };
		}

		public MotionEventActions Action { get; private set; }

		public int ActionIndex => ((int)Action & (int)MotionEventActions.PointerIndexMask) >> (int)MotionEventActions.PointerIndexShift;

		public int PointerCount => _X.Length;

		/// <summary>
		/// Same as GetX(0); Android's raw coordinates are on the screen, with the view's offset
		/// added.
		/// </summary>
		public float RawX => _X[0];

		public float RawY => _Y[0];

		public float GetX(int pointerIndex) { return _X[pointerIndex]; }

		public float GetY(int pointerIndex) { return _Y[pointerIndex]; }

		public int GetPointerId(int pointerIndex) { return _Ids[pointerIndex]; }
	}
}
