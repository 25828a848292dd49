using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Kraken.Core.Debugging;
using Kraken.Core.ErrorManagement;
using Kraken.Core.Interfaces;

namespace Kraken.Core.GameLogic
{

	/// <summary>
	/// Simple custom Game update remote I always wanted
	/// </summary>
	public static class UpdateService
	{
		#region STUFF I DGAF

		/// <summary>
		/// Shared by every update thread and guarded by locking the list itself. Duplicates are
		/// allowed, so an object registered twice gets updated twice per frame.
		/// </summary>
		private static readonly List<IUpdateable> _UpdateableObjects = new List<IUpdateable>();

		#endregion
		/// <summary>
		/// Update Method - Called from game core
		/// </summary>
		/// <param name="timeSinceLastUpdate">Delta Time</param>
		internal static void Update(TimeSpan timeSinceLastUpdate)
		{
			if (GameCore.Debug)
			{
				DebugUpdate(timeSinceLastUpdate);
				return;
			}

			List<IUpdateable> updateable;
			lock (_UpdateableObjects)
			{
				// Works on a snapshot so that Update calls can register or unregister objects
				// without breaking the loop.
				updateable = new List<IUpdateable>(_UpdateableObjects);
			}

			var deltaTime = new TimeSpan(timeSinceLastUpdate.Ticks);
			// CanUpdate is checked for each object just before its Update call, so an object
			// disposed by an earlier object's update in the same frame is skipped.
			foreach (var updateableObject in updateable.Where(updateableObject => updateableObject.CanUpdate()))
			{

				updateableObject.Update(deltaTime);
			}
		}

		//A Version that works the some as above but gets stats and clever stuff from the backend
		private static void DebugUpdate(TimeSpan timeSinceLastUpdate)
		{
			List<IUpdateable> updateable;
			lock (_UpdateableObjects)
			{
				updateable = new List<IUpdateable>(_UpdateableObjects);
			}
			
			var totalUpdate = new Stopwatch();
			totalUpdate.Start();
			
			foreach (var updateableObject in updateable)
			{
				// Each object's time is measured as a difference from one shared stopwatch, which
				// avoids creating a stopwatch per object.
				var startTicks = totalUpdate.Elapsed.TotalMilliseconds;
				
				if (updateableObject.CanUpdate())
				{
					updateableObject.Update(new TimeSpan(timeSinceLastUpdate.Ticks));
				}
				var endTicks = totalUpdate.Elapsed.TotalMilliseconds - startTicks;
				
				// Warns about any single update longer than 2 ms; skipped objects are timed too.
				if (endTicks > 2 )
					Logger.Log(Logger.LogType.WARNING, "Object Update Took " + endTicks + " ms:" + updateableObject.GetType());
			}
			totalUpdate.Stop();

			// This is one frame at 60 fps (1000 / 60 ms) written as a single-precision float.
			if (totalUpdate.Elapsed.TotalMilliseconds > 16.66666603088379)
				Logger.Log(Logger.LogType.WARNING, "Updater Overrun, taken :" + totalUpdate.Elapsed.TotalMilliseconds);
		}

		/// <summary>
		/// Registers an updateable remote
		/// </summary>
		/// <param name="updateableObject"></param>
		public static void RegisterUpdateableObject(IUpdateable updateableObject)
		{
			lock (_UpdateableObjects)
			{
				// Duplicates are only reported in debug mode and are still added.
				if (GameCore.Debug && _UpdateableObjects.Contains(updateableObject))
				{
					Logger.Log(Logger.LogType.WARNING, "UpdateService.RegisterUpdateableObject warning: " + updateableObject + " already registered!");
				}
				_UpdateableObjects.Add(updateableObject);
				SystemMonitor.UpdateGameObjectCount(_UpdateableObjects.Count);
			}
		}

		/// <summary>
		/// Deregisters an updatable remote
		/// </summary>
		/// <param name="updateableObject"></param>
		public static void UnRegisterUpdateableObject(IUpdateable updateableObject)
		{
			lock (_UpdateableObjects)
			{
				// Remove takes out only one entry, so an object added twice stays registered once.
				_UpdateableObjects.Remove(updateableObject);
				SystemMonitor.UpdateGameObjectCount(_UpdateableObjects.Count);
			}
		}

		/// <summary>
		/// Called to Dispose of the updateable service
		/// </summary>
		public static void StaticDispose()
		{
			lock (_UpdateableObjects)
			{
				_UpdateableObjects.Clear();
			}
		}

		/// <summary>
		/// Gets all the Updatables
		/// </summary>
		/// <returns>List Updatables</returns>
		internal static List<IUpdateable> GetAllUpdateables()
		{
			lock (_UpdateableObjects)
			{
				return new List<IUpdateable>(_UpdateableObjects);
			}
		}

	}
}
