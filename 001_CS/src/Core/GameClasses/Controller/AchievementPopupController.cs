/*
 * Queues achievement and value pairs and shows them one popup at a time. The constructor registers
 * with the update service, which calls Update each tick. Update opens a popup from the queue head
 * only while display is allowed and no live popup exists, then drops the reference once that popup
 * reports it is disposed.
 */
using System;
using System.Collections.Generic;
using CS.Core.GameClasses.Objects;
using Kraken.Core;
using Kraken.Core.GameLogic;
using Kraken.Core.Interfaces;
using Kraken.Core.Social;

namespace CS.Core.GameClasses.Controller
{
	public class AchievementPopupController : IUpdateable
	{
		private AchievementPopup _CurrentPopup;
		private bool _ShouldDisplay;
		public List<Tuple<Achievement, double>> AchievementsToAnimate;

		public AchievementPopupController()
		{
			UpdateService.RegisterUpdateableObject (this);
			ShouldDisplay = true;
			AchievementsToAnimate = new List<Tuple<Achievement, double>> ();
		}
		#region IUpdateable implementation

		public bool ShouldDisplay
		{
			get { return _ShouldDisplay; }
			set
			{
				_ShouldDisplay = value;
				// Turning display off dismisses only the live popup; queued entries are kept and
				// resume once ShouldDisplay is set back to true.
				if (!_ShouldDisplay && _CurrentPopup != null && !_CurrentPopup.IsDisposed ()) {
					_CurrentPopup.DismissPopup ();
				}
			}
		}

		public bool CanUpdate ()
		{
			return true;
		}

		public void Update (TimeSpan timeSinceUpdate)
		{
			if (AchievementsToAnimate.Count > 0 && ShouldDisplay) {
				// A disposed popup counts as an empty slot, so the next queued entry can open on
				// the same tick that the old one is seen as disposed.
				if (_CurrentPopup == null || (_CurrentPopup != null && _CurrentPopup.IsDisposed ())) {
					_CurrentPopup = new AchievementPopup (AchievementsToAnimate [0].Item1, AchievementsToAnimate[0].Item2);
					AchievementsToAnimate.RemoveAt (0);
				}
			}
			if (_CurrentPopup != null && _CurrentPopup.IsDisposed ()) {
				_CurrentPopup = null;
			}
		}
		#endregion

		public void AddAchievementToAnimate(Achievement achievement, double value)
		{
			AchievementsToAnimate.Add (new Tuple<Achievement, double>(achievement, value));
		}
		public void Dispose ()
		{
			// Clearing the queue first means no further popup is created, and unregistering stops
			// later Update calls.
			AchievementsToAnimate.Clear ();
			if (_CurrentPopup != null && !_CurrentPopup.IsDisposed ()) {
				((Kraken.Core.Object)_CurrentPopup).Dispose ();
			}
			_CurrentPopup = null;
			UpdateService.UnRegisterUpdateableObject (this);
		}
	}
}
