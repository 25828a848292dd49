/*
 * Sends analytics and crash data to Firebase. StartSession must run first: it fetches the
 * FirebaseAnalytics instance for the activity, which the other analytics methods use, and LogEvent
 * throws if that has not happened. Event, parameter and screen names are normalised by replacing
 * spaces with underscores and lowercasing. Repeated game states are filtered out by remembering
 * the last one sent, and errors go to Firebase Crash instead.
 */
using System;
using System.Collections.Generic;
using Android.OS;
using Firebase.Analytics;
using Firebase.Crash;
using Kraken.Core;
using Kraken.Core.Platform;
using Kraken.Core.Platform.Analytics;

namespace Kraken.Android.Platform.Analytics
{
    [global::Android.Runtime.PreserveAttribute(AllMembers = true)]
    internal partial class AnalyticsHandler : Kraken.Core.Platform.Analytics.AnalyticsHandler
    {
        private string _LastGameState = "";
        private FirebaseAnalytics _FirebaseInstance;
        
        internal override void StartSession(string idGoogle, string userID)
        {
            _FirebaseInstance = FirebaseAnalytics.GetInstance(KrakenActivity.GetSingleton());
            
            // A null user id leaves the Firebase user id unchanged.
            if (userID != null)
                _FirebaseInstance.SetUserId(userID);
        }

        internal override void LogEvent(string eventName, IEnumerable<Tuple<string, string>> parameters)
        {
            if(_FirebaseInstance == null)
                throw new Exception("Analytics session must to be started before venturing forth");

            try
            {
                var bundle = new Bundle();
                if (parameters != null)
                {
                    foreach (var parameter in parameters)
                    {
                        // FirebaseAnalytics cant have spaces in any of their strings
                        bundle.PutString(parameter.Item1.Replace(' ', '_').ToLowerInvariant(),
                            parameter.Item2.Replace(' ', '_').ToLowerInvariant());
                    }
                }

                // For example, "Level Complete" is logged as "level_complete"; any failure while
                // building the bundle or logging is swallowed.
                _FirebaseInstance.LogEvent(eventName.Replace(' ', '_').ToLowerInvariant(), bundle);
            }
            catch
            {
            }
        }

        internal override void SetGameState(string stateName)
        {
            // The stored state starts empty, so the first non-empty state is always sent, and a
            // state equal to the last one is skipped.
            if (!_LastGameState.Equals(stateName))
            {
                _LastGameState = stateName;
                
                //FirebaseAnalytics cant have spaces in any of their strings
                _FirebaseInstance.SetCurrentScreen(KrakenActivity.GetSingleton(),
                    stateName.Replace(' ', '_').ToLowerInvariant(), null);
            }
        }

        internal override void LogError(Exception exception)
        {
            FirebaseCrash.Report(exception);
        }

        internal override void LogError(string error)
        {
            FirebaseCrash.Log(error);
        }

        internal void LogPurchase(string currencyCode, long microsPrice, string name, string productID)
        {
            // A new GUID is made on each call, so every logged purchase gets its own transaction
            // id.
            string transactionID = Guid.NewGuid().ToString();
            
            var bundle = new Bundle();
            bundle.PutString(FirebaseAnalytics.Param.TransactionId, transactionID);
            bundle.PutString(FirebaseAnalytics.Param.ItemName, name);
            bundle.PutString(FirebaseAnalytics.Param.Currency, currencyCode);
            // Prices arrive in micros, millionths of a unit, so 1990000 becomes 1.99.
            bundle.PutDouble(FirebaseAnalytics.Param.Value, microsPrice / 1000000.0);
            
            _FirebaseInstance.LogEvent("ecommerce_purchase", bundle);
        }
    }
}
