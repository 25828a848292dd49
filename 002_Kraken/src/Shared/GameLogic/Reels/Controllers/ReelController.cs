/*
 * An abstract reel controller that is built from an XML node and drives a list of reels through
 * their spin states. On each Update, every registered reel gets its run time advanced, unless it
 * is spin-locked. The reel then goes to the abstract hook that matches its current spin state, and
 * to OnRunning while it is not stopped. Subclasses implement the state hooks and symbol layout.
 * They can use the protected helpers to look up band symbols or to copy a reel's target window
 * straight into its window symbols.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Kraken.Core.GameLogic;
using Kraken.Core.GameLogic.Reels;
using Kraken.Core.Interfaces;
using System.Linq;

namespace Kraken.Shared.GameLogic.Reels.Controllers
{
    public abstract class ReelController : ParsedObject, IUpdateable
    {
        /// <summary>
        /// CanUpdate returns this flag; the constructor sets it to false.
        /// </summary>
        protected bool _IsSet;
        /// <summary>
        /// Reels that Update visits, in the order they were added; AddReel keeps out duplicates.
        /// </summary>
        protected List<Kraken.Core.GameLogic.Reels.Reel> _Reels;
        /// <summary>
        /// Motion settings start at zero here and are filled in by subclass constructors, which run
        /// after this base constructor.
        /// </summary>
        protected double _Acceleration;
        protected double _Deceleration;
        protected double _TargetSpeed;
        /// <summary>
        /// Taken from a "referencename" attribute matched without regard to case; stays null if the
        /// node has none.
        /// </summary>
        public string Name;

        // Method to be implemented when the reel has stopped. 
        public abstract void OnStopped(Kraken.Core.GameLogic.Reels.Reel reelIndex, TimeSpan timeSinceUpdate);

        // Method to be implemented when the reel spin has been set to active. Before acceleration begins.
        public abstract void OnPreStart(Kraken.Core.GameLogic.Reels.Reel reelIndex, TimeSpan timeSinceUpdate);

        // Method to be implemented when the reel spin has been set to active. After spin start selection.
        public abstract void OnStart(Kraken.Core.GameLogic.Reels.Reel reelIndex, TimeSpan timeSinceUpdate);

        // Method to be implemented when the reel is fully accelerated. Middle of spin
        public abstract void OnPostStart(Kraken.Core.GameLogic.Reels.Reel reelIndex, TimeSpan timeSinceUpdate);

        // Method to be implemented when the reel is stopping. This is after spin stop has been selected
        public abstract void OnEnd(Kraken.Core.GameLogic.Reels.Reel reelIndex, TimeSpan timeSinceUpdate);

        // Method to be implemented when the reel is stopping. Before the reel has stopped.
        public abstract void OnPostSpin(Kraken.Core.GameLogic.Reels.Reel reelIndex, TimeSpan timeSinceUpdate);

        // Method to be called when the reel is in motion.
        public abstract void OnRunning(Kraken.Core.GameLogic.Reels.Reel reelIndex, TimeSpan timeSinceUpdate);

        public abstract void UpdateSymbolPosition(Kraken.Core.GameLogic.Reels.Reel reel);

        /// <summary>
        /// The base constructor runs first, then the defaults, then the attribute scan, so a
        /// subclass that parses child elements afterwards overrides the zeroed motion values.
        /// </summary>
        protected ReelController(XElement node) : base(node)
        {
            InitialiseVariables();
            foreach (var attribute in node.Attributes())
            {
                // Lowercasing lets "ReferenceName" or "REFERENCENAME" match; if several match, the
                // last one wins.
                if (attribute.Name.ToString().ToLower() == "referencename")
                {
                    Name = attribute.Value;
                }

            }
        }

        private void InitialiseVariables()
        {
            _IsSet = false;
            _Reels = new List<Kraken.Core.GameLogic.Reels.Reel>();
            _Acceleration = _Deceleration = 0;
        }


        /// <summary>
        /// Each reel's hooks finish before the next reel is handled, so reels are processed
        /// strictly in list order within one tick.
        /// </summary>
        public void Update(TimeSpan timeSinceLastUpdate)
        {
            foreach (var reels in _Reels)
            {
                // A spin-locked reel still gets its state hook and OnRunning, but its
                // CurrentRunTime is frozen, so timing checks based on it stay where they are.
                if (!reels.SpinLock)
                    reels.CurrentRunTime += timeSinceLastUpdate;

                // The state is read before the hook runs, so a hook that changes the state only
                // sends the reel to the new hook on the next tick.
                switch (reels.GetCurrentSpinState())
                {
                    case Kraken.Core.GameLogic.Reels.Reel.SpinState.STOPPED:
                        OnStopped(reels, timeSinceLastUpdate);
                        break;
                    case Kraken.Core.GameLogic.Reels.Reel.SpinState.PRESPINSTART:
                        OnPreStart(reels, timeSinceLastUpdate);
                        break;
                    case Kraken.Core.GameLogic.Reels.Reel.SpinState.SPINSTART:
                        OnStart(reels, timeSinceLastUpdate);
                        break;
                    case Kraken.Core.GameLogic.Reels.Reel.SpinState.SPIN:
                        OnPostStart(reels, timeSinceLastUpdate);
                        break;
                    case Kraken.Core.GameLogic.Reels.Reel.SpinState.SPINEND:
                        OnEnd(reels, timeSinceLastUpdate);
                        break;
                    case Kraken.Core.GameLogic.Reels.Reel.SpinState.POSTSPIN:
                        OnPostSpin(reels, timeSinceLastUpdate);
                        break;
                    default:
                        // Any SpinState value not listed above fails loudly instead of being
                        // silently skipped.
                        throw new ArgumentOutOfRangeException();
                }

                // The state is read again after the hook, so a reel the hook has just set to
                // STOPPED gets no OnRunning on that tick.
                if (reels.GetCurrentSpinState() != Kraken.Core.GameLogic.Reels.Reel.SpinState.STOPPED)
                {
                    OnRunning(reels, timeSinceLastUpdate);
                }
            }
        }


        /// <summary>
        /// Adding the same reel again does nothing, so a reel is never updated twice per tick.
        /// </summary>
        public virtual void AddReel(Kraken.Core.GameLogic.Reels.Reel reel)
        {
            if (_Reels.Contains(reel))
                return;
            _Reels.Add(reel);
        }

        public bool CanUpdate()
        {
            return _IsSet;
        }

        protected Symbol GetNextSymbolDefinition(Kraken.Core.GameLogic.Reels.Reel reel, int direction)
        {
            return reel.GetNextSymbolDefinition(direction);
        }

        /// <summary>
        /// Maps a window offset to a target-window character counted from the bottom: with
        /// WindowHeight 3 and TopSymbolsOffset 2, offset 2 reads index 2, offset 3 index 1 and
        /// offset 4 index 0.
        /// </summary>
        protected Symbol GetOffsetSymbolDefinition(Kraken.Core.GameLogic.Reels.Reel reel, int targetWindowOffset)
        {
            char symbolReelBand = reel.GetTargetWindow()[(reel.WindowHeight - 1 - (targetWindowOffset - reel.TopSymbolsOffset))];
            return reel.GetDefinedSymbol(symbolReelBand);
        }

        /// <summary>
        /// Fills every window slot at once from the target window, with no scrolling, by copying
        /// each defined symbol for the reel.
        /// </summary>
        protected void FastSymbolPopulate(int reelIndex, Kraken.Core.GameLogic.Reels.Reel reel)
        {
            for (int targetWindowIndex = 0; targetWindowIndex < reel.WindowHeight; targetWindowIndex++)
            {
                char symbolReelBand = reel.GetTargetWindow()[targetWindowIndex];
                Symbol symbolDefinition = reel.GetDefinedSymbol(symbolReelBand);
                if (symbolDefinition == null)
                {
                    // A target-window character with no symbol defined for this reel stops the
                    // fill with an InvalidDataException.
                    throw new System.IO.InvalidDataException(string.Format("The symbol {0} has not been defined in the reelband.", symbolReelBand));
                }
                reel.GetWindowSymbols()[targetWindowIndex] = symbolDefinition.Copy(reel);
            }
        }

        /// <summary>
        /// Only marks the controller disposed; the reel list is left as it is.
        /// </summary>
        public override void Dispose()
        {
            _Disposed = true;
        }
    }

}
