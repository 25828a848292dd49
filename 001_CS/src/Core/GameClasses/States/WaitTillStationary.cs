/*
 * Waits until every reel of every global reel set has stopped moving, then plays a stop sound
 * unless turbo mode is on and hands over to the state given at construction.
 */
using System;
using System.Linq;
using CS.Core.Global;
using CS.Core.GameClasses.Objects;
using CS.Core.GameClasses.Objects.Map;
using Kraken.Core.Audio;
using Kraken.Core.GameLogic.States;
using Kraken.Core.Platform.Analytics;

namespace CS.Core.GameClasses.States
{
    internal class WaitTillStationary : GameState
    {
        private GameState _NextGameState;

        public WaitTillStationary(GameState nextGameState)
            : base("WaitTillStationary")
        {
            _NextGameState = nextGameState;
        }

        public override void Update(TimeSpan timeSinceUpdate)
        {
            // Checked every frame; LINQ All is true on an empty sequence, so with no reels the
            // switch happens at once.
            if (GlobalGameElements.Reelsets.SelectMany(a => a.Reels).All(a => !a.IsSymbolsInMotion()))
            {
                if (!Game.TurboActive)
                {
                    Map.PlayAreaSpecificSound("ReelStop", 0.1f, 0.7f);
                }

                SetNextGameState(_NextGameState);
            }
        }

        protected override void OnEnter()
        {
            AnalyticsManager.SetGameState("Game-" + Game.MainSceneInstance.MapInstance.Type);
        }

        protected override void OnExit()
        {
            // Drops the next-state reference and disposes itself, so an instance serves a single
            // transition.
            _NextGameState = null;
            Dispose();
        }
    }
}
