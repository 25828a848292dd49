/*
 * Lets the user drag any container with the mouse while left Shift is held, and lock or unlock
 * containers by clicking with left Control held. Init hooks press, move and release. A Shift-press
 * picks the first unlocked container under the cursor and records both start positions. Each move
 * shifts that container by the cursor's travel. Releasing the mouse or letting go of Shift ends
 * the drag. Locked containers are skipped by Shift-grabs, and StaticDispose clears the lock list
 * and any drag in progress.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using System.Linq;
using Kraken.Core.Events;
using Kraken.Core.Input;
using Kraken.Core.Layout;
using OpenTK;
#endregion

namespace Kraken.Core.Debugging
{
    /// <summary>
    /// Handles Navigation Layout positioning
    /// </summary>
	internal static class LayoutAdjuster
	{
        #region Traversal Fields
	    /// <summary>
	    /// Drag state shared by the three mouse handlers; a drag exists only while _IsGrabbing is
	    /// true and _ContainerBeingDragged is not null.
	    /// </summary>
	    static bool _IsGrabbing;
        static Vector2 _StartGrabPosition;
        static Vector2 _StartContainerPosition;
        static Container _ContainerBeingDragged;
        #endregion

        #region Public Methods
        /// <summary>
        /// Until this runs, no handler is hooked and nothing can be dragged.
        /// </summary>
        public static void Init()
        {
			EventsService.HookEvent(Defined.Input.MousePressed, GrabMouseEvent);
            EventsService.HookEvent(Defined.Input.MouseMoved, MoveMouseEvent);
            EventsService.HookEvent(Defined.Input.MouseReleased, ReleaseMouseEvent);
		}

		/// <summary>
		/// Called when the mouse moves
		/// </summary>
		static void MoveMouseEvent(object data)
		{
			if (!_IsGrabbing)
				return;

			if (_ContainerBeingDragged == null)
			{
				_IsGrabbing = false;
				return;
			}

			// Letting go of Shift mid-drag cancels the drag on the next move.
			if (_IsGrabbing == true && !Input.Keyboard.IsKeyDown (Input.Keyboard.Key.SHIFT_LEFT)) {
				_IsGrabbing = false;
				_ContainerBeingDragged = null;
				return;
			}

			if (_IsGrabbing)
			{
				object[] values = (object[])data;
				Vector2 movePos = new Vector2((float)values[0], (float)values[1]);
				// The container moves by the cursor's travel since the grab. A container starting
				// at (50,40), grabbed at (60,45), with the cursor now at (80,50), moves to
				// (70,45).
				Vector2 newPos = _StartContainerPosition + (movePos - _StartGrabPosition);
				_ContainerBeingDragged.SetPosition (newPos.X, newPos.Y);
			}
		}

		/// <summary>
		/// Empty; all the work happens in the event handlers.
		/// </summary>
		public static void Update (TimeSpan timeSinceUpdate)
		{
		}
        #endregion

        #region Input Handling
		/// <summary>
		/// Called when the mouse is grabbed
		/// </summary>
		public static void GrabMouseEvent(object data)
		{
            float x = (float) ((object[]) data)[0];
            float y = (float) ((object[]) data)[1];

		    if (Keyboard.IsKeyDown(Input.Keyboard.Key.SHIFT_LEFT))
		    {
                _IsGrabbing = true;
                _StartGrabPosition = new Vector2(x, y);

                 // The hit test includes the edges, and the first matching container in
                 // GetAllKnownContainers order wins.
                 var cons = Container.GetAllKnownContainers().Where(container => !_LockedContainers.Contains(container));
                foreach (var con in cons)
                {
                    if (con.X <= x && con.Y <= y && con.Right >= x && con.Bottom >= y)
                    {
                        _ContainerBeingDragged = con;
                        _StartContainerPosition = con.GetPosition(true);
                        break;
                    }
                }
            }

            // Checked on its own, so a press with both Shift and Control held can start a drag and
            // toggle a lock. Locked containers are included here so a second Control-click unlocks
            // them.
            if (Keyboard.IsKeyDown(Input.Keyboard.Key.CONTROL_LEFT))
            {
                _StartGrabPosition = new Vector2(x, y);

                foreach (var con in Container.GetAllKnownContainers())
                {
                    if (con.X <= x && con.Y <= y && con.Right >= x && con.Bottom >= y)
                    {
                        if (_LockedContainers.Contains(con))
                        {
                            _LockedContainers.Remove(con);
                            break;
                        }
                        
                        _LockedContainers.Add(con);
                        
                        break;
                    }
                }
            }

			// A press without Shift, or one that hit no container, leaves grabbing off.
			if (_ContainerBeingDragged == null) {
				_IsGrabbing = false;
			}
		}

        /// <summary>
        /// Called when the mouse is released
        /// </summary>
        public static void ReleaseMouseEvent(object data)
        {
            // Any release ends the drag, wherever the cursor is.
            _IsGrabbing = false;
            _ContainerBeingDragged = null;
        }

        #endregion

        #region Members
        static readonly List<Container> _LockedContainers = new List<Container>();

        /// <summary>
        /// Clears the shared drag target and every lock.
        /// </summary>
        public static void StaticDispose()
        {
            _ContainerBeingDragged = null;

            _LockedContainers.Clear();
        }
        #endregion
	}
}
