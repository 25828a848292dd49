/*
 * Forwards analytics calls from the engine to a single AnalyticsHandler instance, which StaticInit
 * creates by reflection from the type registered in SystemTypes. Calls must come in this order:
 * StaticInit, then StartSession, then the others. Every forwarding method except StartSession
 * returns silently unless a handler exists and StartSession has completed without throwing.
 * Exceptions thrown by the handler are caught and logged through Logger, except in the two
 * LogError overloads, which drop them without logging.
 */
using Kraken.Core.ErrorManagement;
using Kraken.Core.Platform.IAP;
using System;
using System.Collections.Generic;
using static Kraken.Core.UsefulThings;

namespace Kraken.Core.Platform.Analytics
{
    /// <summary>
    /// Contract that a platform analytics backend implements; AnalyticsManager holds one instance
    /// and calls these members only after its own handler and session checks.
    /// </summary>
    [Preserve(AllMembers = true)]
    internal abstract class AnalyticsHandler
    {
        #region Virtuals

        internal abstract void StartSession(string idGoogle, string userID);

        internal abstract void LogEvent(string eventName, IEnumerable<Tuple<string, string>> parameters);

        internal abstract void SetSessionFlags(IEnumerable<Tuple<string, string>> parameters);

        internal abstract void SetGameState(string stateName);

        internal abstract void LogError(Exception exception);

        internal abstract void LogError(string error);

        internal abstract void LogPurchase(PurchaseManager.Product product);

        #endregion Virtuals
    }

    [Preserve(AllMembers = true)]
    public static class AnalyticsManager
    {
        /// <summary>
        /// Stays null when no handler type is registered, which turns every public method here into
        /// a no-op.
        /// </summary>
        private static AnalyticsHandler _AnalyticsHandler;

        /// <summary>
        /// Only ever set to true, by a StartSession call whose handler call returned normally.
        /// </summary>
        private static bool _SessionStarted;

        #region Static Methods

        public static void StartSession(string idGoogle, string userID = null)
        {
            if (_AnalyticsHandler == null)
            {
                return;
            }

            try
            {
                _AnalyticsHandler.StartSession(idGoogle, userID);
                // Set after the handler call, so a StartSession that throws leaves the session
                // unstarted and later logging calls ignored.
                _SessionStarted = true;
            }
            catch (Exception exception)
            {
                Logger.Log(Logger.LogType.ERROR, exception);
            }
        }

        public static bool HasSessionStarted()
        {
            return _AnalyticsHandler != null && _SessionStarted;
        }

        public static void LogEvent(string eventName, IEnumerable<Tuple<string, string>> parameters = null)
        {
            if (_AnalyticsHandler == null)
            {
                return;
            }

            if (!_SessionStarted)
            {
                return;
            }

            try
            {
                _AnalyticsHandler.LogEvent(eventName, parameters);
            }
            catch (Exception exception)
            {
                Logger.Log(Logger.LogType.ERROR, exception);
            }
        }

        internal static void StaticInit()
        {
            if (SystemTypes.AnalyticsHandler == null) return;
            if (_AnalyticsHandler == null)
            {
                // Activator.CreateInstance uses the type's public parameterless constructor, and
                // the cast throws if the type does not derive from AnalyticsHandler. Later
                // StaticInit calls keep the first instance.
                _AnalyticsHandler = (AnalyticsHandler)Activator.CreateInstance(SystemTypes.AnalyticsHandler);
            }
        }

        public static void SetSessionProperties(IEnumerable<Tuple<string, string>> parameters)
        {
            if (_AnalyticsHandler == null)
            {
                return;
            }

            if (!_SessionStarted)
            {
                return;
            }
            try
            {
                _AnalyticsHandler.SetSessionFlags(parameters);
            }
            catch (Exception exception)
            {
                Logger.Log(Logger.LogType.ERROR, exception);
            }
        }

        public static void SetGameState(string stateName)
        {
            if (_AnalyticsHandler == null)
            {
                return;
            }

            if (!_SessionStarted)
            {
                return;
            }

            try
            {
                _AnalyticsHandler.SetGameState(stateName);
            }
            catch (Exception exception)
            {
                Logger.Log(Logger.LogType.ERROR, exception);
            }
        }

        internal static void LogError(Exception exception)
        {
            if (_AnalyticsHandler == null)
            {
                return;
            }

            if (!_SessionStarted)
            {
                return;
            }
            // Exceptions raised while reporting an error are discarded without being logged.
            try
            {
                _AnalyticsHandler.LogError(exception);
            }
            catch
            {
            }
        }

        internal static void LogError(string error)
        {
            if (_AnalyticsHandler == null)
            {
                return;
            }

            if (!_SessionStarted)
            {
                return;
            }

            try
            {
                _AnalyticsHandler.LogError(error);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Called by PurchaseManager when a purchase succeeds, with the product carried by that
        /// event.
        /// </summary>
        internal static void LogPurcahse(PurchaseManager.Product p)
        {
            if (_AnalyticsHandler == null)
            {
                return;
            }

            if (!_SessionStarted)
            {
                return;
            }

            try
            {
                _AnalyticsHandler.LogPurchase(p);
            }
            catch (Exception exception)
            {
                Logger.Log(Logger.LogType.ERROR, exception);
            }
        }

        #endregion Static Methods     
    }
}
