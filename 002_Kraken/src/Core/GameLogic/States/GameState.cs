using System;
using Kraken.Core.Events;
using Kraken.Core.Interfaces;
using Kraken.Core.Language;

namespace Kraken.Core.GameLogic.States
{
    /// <summary>
    /// A named state that registers itself with GameStateService. It counts as complete once a next
    /// state has been set, and the service then swaps it for that next state.
    /// </summary>
    public abstract class GameState : IUpdateable
    {
        private GameState _NextState;

        private TimeSpan _TimeSinceStateEnter;
        private bool _IsDisposed;

        /// <inheritdoc/>
        public string StateName { get; }

        /// <summary>
        /// Registration adds the name to a dictionary, so creating a second state with the same
        /// name throws.
        /// </summary>
        protected GameState(string name)
        {
            StateName = name;
            _TimeSinceStateEnter = new TimeSpan(0);
            GameStateService.RegisterGameState(this, StateName);
        }

        internal GameState(string name, bool skipRegister)
        {
            StateName = name;
            _TimeSinceStateEnter = new TimeSpan(0);
            if (!skipRegister)
                GameStateService.RegisterGameState(this, StateName);
        }
        
        #region Virtual Methods

        /// <summary>
        /// The dispose method
        /// </summary>
        public virtual void Dispose()
        {
            // Removes the state from the directory but not from the active list.
            _NextState = null;
            GameStateService.UnRegisterGameState(StateName);
            _IsDisposed = true;
        }

        #region Update Behaviour

        /// <inheritdoc/>
        public bool IsDisposed()
        {
            return _IsDisposed;
        }

        /// <inheritdoc/>
        public virtual void Update(TimeSpan timeSinceUpdate)
        {
            _TimeSinceStateEnter += timeSinceUpdate;
        }

        /// <inheritdoc/>
        public virtual bool CanUpdate()
        {
            return true;
        }

        /// <inheritdoc/>
        public virtual bool IsUpdatePaused()
        {
            return false;
        }

        #endregion
   
        /// <summary>
        /// The next state is cleared before OnEnter, so OnEnter may call SetNextGameState and have
        /// it kept. The age is reset after OnEnter, so the time OnEnter takes does not count.
        /// </summary>
        internal void Enter()
        {
            _NextState = null;
            OnEnter();
            _TimeSinceStateEnter = new TimeSpan(0);
        }

        internal void Exit()
        {
            OnExit();
        }

        public virtual TimeSpan GetStateAge() { return _TimeSinceStateEnter; }

        /// <summary>
        /// Get the GameState that this game state has set to be the next one
        /// </summary>
        /// <returns></returns>
        public virtual GameState GetNextGameState()
        {
            return _NextState;
        }

        /// <summary>
        /// Defines the Game State that this one should switch to next.
        /// </summary>
        /// <param name="state"></param>
        public virtual void SetNextGameState(GameState state)
        {
            _NextState = state;
        }

        /// <summary>
        /// Defines the Game State that this one should switch to next.
        /// </summary>
        /// <param name="stateName"></param>
        public virtual void SetNextGameState(string stateName)
        {
            // Throws LoggedException when the name is not registered.
            _NextState = GameStateService.GetGameState(stateName);
        }
        

        /// <summary>
        /// Gets if this game state is complete, i.e. should switch to next state
        /// </summary>
        /// <returns></returns>
        public virtual bool IsComplete()
        {
            return _NextState != null;  
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Called when this GameState is entered, like a constructor, don't construct things unless this state is active, or is going to be shortly
        /// </summary>
        protected abstract void OnEnter();

        /// <summary>
        /// Called when this GameState is exited, like a destructor, put all fields back to null and dispose of anything you are currently using
        /// </summary>
        protected abstract void OnExit();

        #endregion
    }
}
