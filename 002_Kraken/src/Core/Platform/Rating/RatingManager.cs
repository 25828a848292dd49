using System;
using Kraken.Core.GameLogic;

namespace Kraken.Core.Platform.Rating
{
    /// <summary>
    /// What the rating prompt says and when it may appear.
    /// </summary>
    public class RatingSettings
    {
        public int LaunchesUntilPrompt;
        public int EventsUntilPrompt;
        public double DaysUntilPrompt;
        public string AppName;
        public string Message;
        public string RateText;
        public string CancelText;
        public string RateLaterText;
    }

    /// <summary>
    /// The platform's rating prompt, created from SystemTypes.RatingHandler.
    /// </summary>
    public abstract class RatingHandler : Object
    {
        internal abstract void Init(RatingSettings settings);
        internal abstract void RateApp();
        internal abstract void IncrementLaunches(bool canShowPopup);
        internal abstract void IncrementEvents();
        internal abstract void ResetProgress();
    }

    /// <summary>
    /// Counts launches and events towards the rating prompt. The prompt asks after 15 launches and
    /// 2 days, with the name and message the Pal was given in SetAppRateInfo.
    /// </summary>
    public class RatingManager
    {
        private static RatingManager _Instance;
        private RatingHandler _Handler;

        public static RatingManager Instance => _Instance ?? (_Instance = new RatingManager());

        private RatingManager()
        {
        }

        /// <summary>
        /// The handler is made once the engine has initialised: an activity resume during start-up
        /// comes before the handler type, the saved data and the Pal's rate info are there, and
        /// counts nothing.
        /// </summary>
        private RatingHandler Handler
        {
            get
            {
                if (_Handler == null && GameCore.IsInit() && SystemTypes.RatingHandler != null) CreateHandler();
                return _Handler;
            }
        }

        private void CreateHandler()
        {
            _Handler = (RatingHandler)Activator.CreateInstance(SystemTypes.RatingHandler, true);
            _Handler.Init(new RatingSettings
            {
                LaunchesUntilPrompt = 15,
                EventsUntilPrompt = 0,
                DaysUntilPrompt = 2,
                AppName = PalGateway.ActivePal?.RateApplicationName,
                Message = PalGateway.ActivePal?.RateApplicationMessage,
                RateText = "Yes",
                CancelText = "No",
                RateLaterText = "Maybe Later"
            });
        }

        public void IncrementLaunches(bool canShowPopup)
        {
            Handler?.IncrementLaunches(canShowPopup);
        }

        public void IncreaseEvents()
        {
            Handler?.IncrementEvents();
        }
    }
}
