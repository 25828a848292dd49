/*
 * Keeps one dragon at a time on the map node. The first appears after a random delay, and each
 * time the current dragon has disposed itself, another is scheduled. Dispose cancels any pending
 * spawn and removes the live dragon.
 */
using System;
using CS.Core.GameClasses.Objects.Areas;
using Kraken.Core;
using Kraken.Core.Events;
using Kraken.Core.Layout;

namespace CS.Core.GameClasses.Objects.WorldMap
{
	internal class AsianNodeController : AmbientController
	{
		private static readonly Random _Rng = new Random();
		private readonly Anchor _SignAnchor;
		private readonly Rect _Bounds;
		private Dragon _Dragon;
		private TimedCallback _DragonSpawn;

		public AsianNodeController(Rect bounds, Anchor parentAnchor)
		{
			_SignAnchor = parentAnchor;
			_Bounds = bounds;
			// The delay is 3000 to 5999 ms. The callback clears the timer, so Dispose only cancels
			// a timer that is still pending.
			_DragonSpawn = new TimedCallback(TimeSpan.FromMilliseconds(_Rng.Next(3000, 6000)), delegate
			{
				_Dragon = new Dragon(_SignAnchor, _Bounds);
				_DragonSpawn = null;
			});
		}

		public override void Update(TimeSpan timeSinceLastUpdate)
		{
			// This polls every update, so a replacement is scheduled on the first update after the
			// dragon is gone.
			if (_Dragon != null && _Dragon.IsDisposed())
			{
				_Dragon = null;
				_DragonSpawn = new TimedCallback(TimeSpan.FromMilliseconds(_Rng.Next(3000, 6000)), delegate
				{
					_Dragon = new Dragon(_SignAnchor, _Bounds);
					_DragonSpawn = null;
				});
			}
		}

		public override void Init()
		{
		}

		public override void Dispose()
		{
			base.Dispose();
			_DragonSpawn?.CancelTimer();
			_DragonSpawn = null;
			_Dragon?.Dispose();
			_Dragon = null;
		}
	}
}
