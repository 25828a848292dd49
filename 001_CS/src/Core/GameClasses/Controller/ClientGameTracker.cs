/*
 * Reports each finished game round to a stats backend. The constructor hooks the game start and
 * end events, loads or creates a persistent device id, and builds the service client from a
 * configured URI. Start records the wall-clock time. End computes the elapsed time and posts one
 * round message on a background task, with stake, wins and winnings taken from the game model.
 */
namespace CS.Core.GameClasses.Controller
{
    using System;
    using System.Threading.Tasks;


    using Google.Apis.Services;

    using Kraken.Core;
    using Kraken.Core.ErrorManagement;
    using Kraken.Core.Events;
    using Kraken.Core.GameLogic;
    using Kraken.Core.Platform;

    using Google.Apis.Crazyslots.v1;
    using Google.Apis.Crazyslots.v1.Data;

    /// <summary>
    /// Sends game events to the backend
    /// </summary>
    public class ClientGameTracker : Kraken.Core.Object
    {
        /// <summary>
        /// Client Interface for Google Backend Api
        /// </summary>
        private CrazyslotsService _CrazySlotsService;

        /// <summary>
        /// Holds its default value until the first game-start event arrives.
        /// </summary>
        private DateTime _StartTime;
        private string _DeviceId;

        /// <summary>
        /// Initializes a new instance of the <see cref="ClientGameTracker"/> class.
        /// </summary>
        public ClientGameTracker()
        {
            EventsService.HookEvent(Game.OnGameStart, OnStart);
            EventsService.HookEvent(Game.OnGameEnd, OnEndGame);
 
            _DeviceId = (string)PalGateway.ActivePal.GetSavedSetting("DeviceID");
            // A missing id is generated once and saved, so later sessions report the same id.
            if (_DeviceId == null)
            {
                _DeviceId = Guid.NewGuid().ToString();
                PalGateway.ActivePal.SetSavedSetting("DeviceID", _DeviceId);
            }

            _CrazySlotsService = new CrazyslotsService(new BaseClientService.Initializer() { ApplicationName = "CrossPromotions Service", BaseUri = (string)DataManager.GetINIValue("StatsServiceUri") });  
        }

        private void OnStart(object data)
        {
            _StartTime = DateTime.Now;
        }

        private void OnEndGame(object data)
        {
            // Elapsed time is taken here, before the task is queued, so any delay in the task does
            // not stretch the reported length.
            var gameTime = DateTime.Now - _StartTime;
            Task.Run(() =>
                {
                    // The game model getters run inside the task, so they read values at the
                    // moment the task executes.
                    try
                    {
                        _CrazySlotsService.Crazyslots.Postround(
                            new MessageTypesGameCsRoundMessage()
                                {
                                    GameLengthSeconds = gameTime.TotalSeconds,
                                    Staked = Game.GameModel.GetCurrentStake(),
                                    TotalPoints = Game.GameModel.GetTotalWins(),
                                    UserGuid = _DeviceId,
                                    Won = Game.GameModel.GetWinnings()
                                }).Execute();
                    }
                    catch (Exception e)
                    {
                        // Failures are only logged; the round is not retried, and nothing is
                        // thrown back to the event caller.
                        Logger.Log(Logger.LogType.ERROR, e);
                    }
                });
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        public override void Dispose()
        {
            _CrazySlotsService.Dispose();
            _CrazySlotsService = null;
        }
    }
}
