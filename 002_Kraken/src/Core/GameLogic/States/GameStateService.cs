/*
 * Keeps a static directory of game states by name and a list of the states currently active, and
 * moves states in and out of that list. A GameState adds itself to the directory in its
 * constructor and removes itself on Dispose. StartState and ExitState run a state's enter or exit,
 * fire the StateBegin or StateEnd engine event, and register or unregister the state with
 * UpdateService. Each Update swaps any active state that reports IsComplete for the state it named
 * as next. The directory, the active list and the single-state flag are all read and written under
 * one lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kraken.Core.ErrorManagement;
using Kraken.Core.Events;
using Kraken.Core.ErrorManagement.Exceptions;

namespace Kraken.Core.GameLogic.States
{
    public static class GameStateService
    {
        private static readonly List<GameState> _ActiveGameStates = new List<GameState>();
        private static readonly Dictionary<string, GameState> _StateDirectory = new Dictionary<string, GameState>();

        private static readonly object _LockingObject =  new object();
        
        internal static void StaticInit()
        {
            EventsService.DefineEvent(Core.Events.Defined.GameLogic.GameState.StateBegin, EventsService.EventType.ENGINE);
            EventsService.DefineEvent(Core.Events.Defined.GameLogic.GameState.StateEnd, EventsService.EventType.ENGINE);
        }

        internal static void Update()
        {
            List<GameState> gameStates;
            // The copy is taken under the lock, and the exits and starts below take the lock again
            // themselves, so entering or leaving states during the pass never changes the list
            // being enumerated.
            lock (_LockingObject)
                 gameStates = new List<GameState>(_ActiveGameStates);
            
            // Example: active state A has called SetNextGameState(B). A is exited and removed,
            // then B is added, StateBegin fires, and B.Enter clears B's own next state and age.
            foreach(GameState state in gameStates.Where(g => g.IsComplete()))
            {
                GameState nextState = state.GetNextGameState();
                InternalExitState(state);

                InternalStartState(nextState);

                // IsComplete is virtual, so an override can return true with no next state. Then
                // nothing is started, and in single-state mode this exception is thrown after the
                // old state has already been exited.
                if (_LockedToSingleState && nextState == null)
                    throw new ErrorManagement.Exceptions.LoggedException("When the GSS is locked to single state mode, having no states active is not supported");
            }
        }

        internal static void StaticDispose()
        {
            EventsService.UnDefineEvent(Core.Events.Defined.GameLogic.GameState.StateBegin);
            EventsService.UnDefineEvent(Core.Events.Defined.GameLogic.GameState.StateEnd);

            lock (_LockingObject)
            {
                // The values are copied first because each GameState.Dispose calls
                // UnRegisterGameState, which removes entries from _StateDirectory. Re-entering the
                // lock on the same thread is allowed by Monitor.
                foreach (GameState state in new List<GameState>(_StateDirectory.Values))
                {
                    state.Dispose();     
                }
                _StateDirectory.Clear();
                _ActiveGameStates.Clear();
            }
        }

        public static void StartState(GameState state)
        {
            if (state == null)
                return;

            lock (_LockingObject)
            {
                // In single-state mode, starting a state while any state is active throws before
                // anything changes. StateBegin fires before Enter, so listeners see the state
                // before OnEnter runs.
                if (_ActiveGameStates.Count > 0 && _LockedToSingleState)
                    throw new LoggedException("When the GSS is locked to single state mode, having multiple states active at once is not supported");
                _ActiveGameStates.Add(state);
            }
            UpdateService.RegisterUpdateableObject(state);
           
            EventsService.TriggerEvent(Core.Events.Defined.GameLogic.GameState.StateBegin, state);
            state.Enter();
        }

        /// <summary>
        /// Causes a game state to be exited, and the updateables are automatically let go
        /// </summary>
        /// <param name="state"></param>
        public static void ExitState(GameState state)
        {
            if (state == null)
                return;
            state.Exit();
            EventsService.TriggerEvent(Core.Events.Defined.GameLogic.GameState.StateEnd, state);
			
            lock (_LockingObject)
            {
                // OnExit and StateEnd have already run when this check is made. If it throws, the
                // state stays in the active list and stays registered for updates.
                if (_ActiveGameStates.Count == 1 && _LockedToSingleState)
                    throw new LoggedException("When the GSS is locked to single state mode, having zero states active is not supported");

                _ActiveGameStates.Remove(state);
            }
            UpdateService.UnRegisterUpdateableObject(state);
        }

        /// <summary>
        /// Update uses this for transitions. Unlike StartState it makes no single-state check,
        /// because the outgoing state was removed just before.
        /// </summary>
        internal static void InternalStartState(GameState state)
        {
            if (state == null)
                return;

            lock (_LockingObject)
            {
                _ActiveGameStates.Add(state);
            }

            EventsService.TriggerEvent(Core.Events.Defined.GameLogic.GameState.StateBegin, state);
            UpdateService.RegisterUpdateableObject(state);

			if (GameCore.Debug && Settings.GameLogic.GameStates.DebugLogVerbose)
				Logger.LogDebug($"Entering State {state.StateName}");

            state.Enter();

        }

        internal static void InternalExitState(GameState state)
        {
            if (state == null)
                return;

            state.Exit();

            lock (_LockingObject)
            {
                _ActiveGameStates.Remove(state);
            }

            EventsService.TriggerEvent(Core.Events.Defined.GameLogic.GameState.StateEnd, state);
            UpdateService.UnRegisterUpdateableObject(state);

			if (GameCore.Debug && Settings.GameLogic.GameStates.DebugLogVerbose)
				Logger.LogDebug($"Exiting State {state.StateName}");

		}

        public static GameState GetGameState(string stateName)
        {
            lock (_LockingObject)
            {
                if (_StateDirectory.ContainsKey(stateName))
                    return _StateDirectory[stateName];
            }

            // An unknown name throws LoggedException, so GameState.SetNextGameState(string) fails
            // instead of storing null.
            throw new LoggedException("Failed to find state " + stateName);
        }

        public static void LockToSingleState(bool active)
        {
            lock (_LockingObject)
            {
                _LockedToSingleState = active;
            }
        }

        public static bool IsLockedToSingleState()
        {
            bool active;

            lock (_LockingObject)
            {
                active = _LockedToSingleState;
            }

            return active;
        }

        public static bool IsGameStateActive(GameState state)
        {
            bool activeState;
            lock (_LockingObject)
            {
                activeState = _ActiveGameStates.Contains(state);
            }

            return activeState;
        }

        public static bool IsGameStateActive(string stateName)
        {
            bool activeState;

            lock (_LockingObject)
            {
                activeState = _ActiveGameStates.Any(a => (a.StateName.Equals(stateName)));
            }

            return activeState;
        }

        internal static void RegisterGameState(GameState state, string name)
        {
            lock (_LockingObject)
            {
                // Dictionary.Add throws on a repeated key, so constructing a second state with an
                // existing name fails inside its constructor.
                _StateDirectory.Add(name, state);
            }
        }

        internal static void UnRegisterGameState(string name)
        {
            lock (_LockingObject)
            {
                _StateDirectory.Remove(name);
            }
        }

        /// <summary>
        /// This defaults to false, so any number of states may be active until
        /// LockToSingleState(true) is called.
        /// </summary>
        private static bool _LockedToSingleState;
    }
}
