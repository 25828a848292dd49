/*
 * Tracks a drag that must start inside a fixed rectangle. On release over a reel set's clip area,
 * it asks the reel-placing state to place that reel. Init must run first to hook both mouse
 * events.
 */
using System;
using CS.Core.Global;
using Kraken.Core;
using Kraken.Core.Events;
using static Kraken.Core.Events.Defined;
using OpenTK;
using CS.Core;

namespace	CS.Core.GameClasses.Controller
{
	public static class DragController
	{
		private static readonly Rect _NextReelRect = new Rect(177f, 65f, 149f, 369f);
		private static bool _Dragging = false;

		public static void Init()
		{
			EventsService.HookEvent(Input.MousePressed, new EventsService.Event(MousePressed));
			EventsService.HookEvent(Input.MouseReleased, new EventsService.Event(MouseReleased));
		}
		public static void MousePressed (object data)
		{
			// Event data is cast as an object array holding float x at index 0 and y at index 1.
			object[] d = (object[])data;
			float x = (float)d[0];
			float y = (float)d[1];
			_Dragging = _NextReelRect.Contains(new Vector2(x, y));
		}
		public static void MouseReleased (object data)
		{
			object[] d = (object[])data;
			float x = (float)d[0];
			float y = (float)d[1];
			if (!_Dragging)
			{
				return;
			}
			_Dragging = false;
			foreach (var reel in GlobalGameElements.Reelsets)
			{
				// The first reel set whose clipper contains the release point is placed, and the
				// loop stops there.
				if (reel.GetClipper().Contains(new Vector2(x, y)))
				{
					Game.GsPlacingReel.TryPlaceReel(reel.Id);
					return;
				}
			}
		}
	}
}
