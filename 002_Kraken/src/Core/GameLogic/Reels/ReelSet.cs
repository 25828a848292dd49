using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Kraken.Core.Assets;
using Kraken.Core.ErrorManagement;
using Kraken.Core.ErrorManagement.Exceptions;
using Kraken.Core.Interfaces;
using Kraken.Core.Layout;
using Logger = Kraken.Core.ErrorManagement.Logger;

#pragma warning disable 618

namespace Kraken.Core.GameLogic.Reels
{
    #region ReelSets
    /// <summary>
    ///     A ReelSet is a collection of reels
    ///     Offers utility methods to spin, and the reelSet class handles much stuff automatically
    ///     e.g. various nullchecks and pipbar highlighting
    /// </summary>
    public class ReelSet : GameObject, IAlphable
    {
        #region Constructors

        /// <summary>
        ///     Don't use this unless you know what you're doing
        /// </summary>
        /// <param name="uniqueName"></param>
        public ReelSet(string uniqueName) : base(uniqueName, true, false)
        {
            // Only the name is set here; reels, pip bars and symbol definitions must be added
            // afterwards through the setters, since nothing is built from layout data.
            Name = uniqueName;
        }

        /// <summary>
        /// Construct a reelset using xml.
        /// </summary>
        /// <param name="node">The Xml node for the reelset itself (2.3 etc)</param>
        public ReelSet(XElement node) : base(node, true, false)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node", "node is null, building reelSet from xml failed");
            }

            // Reel nodes are collected first and registered only after the loop, so their
            // registered names do not depend on where they appear among the other child nodes.
            var reelNodes = new List<XElement>();

            // Keeps the names registered with LayoutIo so that Dispose can unregister exactly
            // those, and no others.
            _RegisteredXmlReels = new List<string>();
            foreach (var child in node.Elements())
            {
                // Node names are matched case-insensitively; unknown child nodes are skipped
                // without error.
                switch (child.Name.ToString().ToLowerInvariant())
                {
                    case "position":
                        // Only checks that some attribute exists; a node that has attributes but
                        // lacks X or Y still fails when the attribute is read.
                        if (!child.Attributes().Any())
                        {
                            throw new BadLayoutXML(
                                "Attributes missing on Position Node");
                        }
                        // Parsing uses the invariant culture so that "1.5" reads the same on
                        // devices whose locale uses a comma as the decimal separator.
                        X = float.Parse(child.Attribute("X").Value, CultureInfo.InvariantCulture.NumberFormat);
                        Y = float.Parse(child.Attribute("Y").Value, CultureInfo.InvariantCulture.NumberFormat);
                        break;
                    case "parentanchor":
                        // The anchor must be given as plain text; any nested element is rejected.
                        if (child.Descendants().Any())
                        {
                            throw new BadLayoutXML(
                                "Parent Node format not correct");
                        }
                        ParentAnchor = Anchor.GetAnchorByName(child.Value, true);
                        break;
                    case "offset":
                        if (!child.Attributes().Any())
                        {
                            throw new BadLayoutXML(
                                "Attributes missing on Offset Node");
                        }
                        XOffset = float.Parse(child.Attribute("X").Value, CultureInfo.InvariantCulture.NumberFormat);
                        YOffset = float.Parse(child.Attribute("Y").Value, CultureInfo.InvariantCulture.NumberFormat);
                        break;
                    case "reel":
                        reelNodes.Add(child);
                        break;
                    case "visible":
                        // bool.Parse accepts only "true" or "false" in any letter case; anything
                        // else throws.
                        Visible = bool.Parse(child.Value);
                        break;
                    case "symbol":
                        // Definitions are made with no parent reel; reels receive copies of them
                        // later.
                        var symbol = new Symbol(child, null);
                        // Keyed by stats symbol, so two definitions with the same stats symbol
                        // make Add throw.
                        _SymbolDefinitions.Add(symbol.GetStatsSymbol(), symbol);
                        break;
                }
            }

            // Each reel node is registered under "<name>-<index>", so a reelset named "Main" with
            // three reels registers "Main-0", "Main-1" and "Main-2".
            for (var i = 0; i < reelNodes.Count; i++)
            {
                LayoutIo.RegisterLoadedNode(Name + "-" + i, reelNodes[i]);
                _RegisteredXmlReels.Add(Name+"-"+i);
            }

            // The reelset's own node is registered only if the name is not already taken, so an
            // earlier registration under the same name is kept.
            if(!LayoutIo.IsXMLNodeRegistered(Name))
            {
                LayoutIo.RegisterLoadedNode(Name, node);
            }

            Logger.LogDebug("ReelSet Created using xml");
        }
        #endregion

        #region Private_Protected_Variables
        private readonly List<string> _RegisteredXmlReels;
        private char[][] _LastTarget;
        private PipBar _LeftPipBar;
        private PipBar _RightPipBar;
        private bool _Spinning;
        /// <summary>
        /// Starts fully opaque; the setter passes every new value on to the reels and to any pip
        /// bars that are present.
        /// </summary>
        protected float _Alpha = 1.0f;
        #endregion

        #region Class_Variables
        internal const string PARSEDPACKAGENAME = "ReelSet";
        /// <summary>
        /// Shared symbol definitions, keyed by stats symbol; this reelset owns them and disposes of
        /// them in Dispose.
        /// </summary>
        protected readonly Dictionary<char, Symbol> _SymbolDefinitions = new Dictionary<char, Symbol>();
        private List<Reel> _Reels = new List<Reel>();

        /// <summary>
        /// Gets or sets the alpha.
        /// </summary>
        /// <value>
        /// The alpha.
        /// </value>
        public virtual float Alpha
        {
            get { return _Alpha; }
            set
            {
                _Alpha = value;
                foreach (var r in _Reels)
                {
                    r.Alpha = value;
                }

                if (_LeftPipBar != null)
                {
                    _LeftPipBar.Alpha = value;
                }

                if (_RightPipBar != null)
                {
                    _RightPipBar.Alpha = value;
                }
            }
        }

        /// <summary>
        /// To save on memory symbols are defined in the reelset, and cloned to the reels when needed
        /// </summary>
        /// <returns></returns>
        public Dictionary<char, Symbol> GetSymbolDefinitions
        {
            get { return _SymbolDefinitions; }
        }

        /// <summary>
        ///     Get a reel from the reelset by index
        /// </summary>
        /// <param name="i">the reel number to get</param>
        /// <returns>The reel itself</returns>
        public Reel this[int i]
        {
            // Throws ArgumentOutOfRangeException for an index outside the reel list.
            get { return _Reels[i]; }
        }

        /// <summary>
        ///     Gets or sets z values for all components
        /// </summary>
        public override int Z
        {
            // The extra 0 keeps Max from throwing on an empty reel list and sets a floor, so with
            // reels at -5 and -3 this returns 0.
            get { return _Reels.Select(reel => reel.GetZ()).Concat(new[] {0}).Max(); }
            set
            {
                foreach (var r in _Reels)
                {
                    r.SetZ(value);
                }

                foreach (var r in _Reels)
                {
                    r.SetZ(value);
                }

                // The win line container is kept one layer above the reels.
                if (_WinLineContainer != null)
                {
                    _WinLineContainer.Z = value + 1;
                }
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Gets or sets the name of this reelset
        /// </summary>
        public sealed override string Name
        {
            get { return base.Name; }
            set { base.Name = value; }
        }

        /// <summary>
        /// Sets the entire window on all reels without spinning
        /// </summary>
        /// <param name="window">Grid of symbols to seet the window to</param>
        /// <param name="limitWindow">Passed on to each reel when setting its symbols</param>
        public virtual void SetWindow(char[][] window, bool limitWindow = true)
        {
            // The number of columns in the window decides how many reels are set; a window with
            // more columns than there are reels throws.
            for (var i = 0; i < window.Length; i++)
            {   
                _Reels[i].SetReel(window[i], limitWindow);
            }
        }

        /// <summary>
        /// Initialise this reelset, sets visible
        /// </summary>
        public virtual void Init()
        {
            // Assigning the property to itself runs the setter, which pushes the current
            // visibility down to the reels and pip bars.
            Visible = Visible;
        }

        /// <summary>
        /// Is the entire reelset in a spinning state
        /// </summary>
        /// <returns></returns>
        public virtual bool IsSpinning()
        {
            return _Spinning;
        }

        /// <summary>
        /// Update all reels and checks if all the reels are done spinning
        /// if they are calls SpinningEnd()
        /// </summary>
        /// <param name="timeSinceLastUpdate"></param>
        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            if (_Reels != null)
            {
                foreach (var r in _Reels)
                {
                    r.Update(timeSinceLastUpdate);
                }
            }

            // Reels are updated on every frame, but the check for a finished spin only runs while
            // a spin is in progress.
            if (!_Spinning)
            {
                return;
            }

            // The spin ends only once every reel reports STOPPED; a single reel still moving
            // keeps the whole set spinning.
            if (_Reels == null || _Reels.Any(r => r.GetCurrentSpinState() != Reel.SpinState.STOPPED))
            {
                return;
            }

            // The flag is cleared before the hook runs, so a hook that starts the next spin is
            // not dropped.
            _Spinning = false;
            SpinningEnd();
        }

        /// <summary>
        /// Hook for things To happen after the reels have finished spinning
        /// </summary>
        public virtual void SpinningEnd()
        {
            
        }

        /// <summary>
        /// Tell every reel to stop spinning
        /// </summary>
        public virtual void StopReels()
        {
            foreach (var r in _Reels)
            {
                r.StopSpin();
            }
        }

        /// <summary>
        /// Get the last target ran, mostly here for pips
        /// </summary>
        /// <returns>The last window spun to(as far as this class is concerned)</returns>
        public virtual char[][] GetLastTarget()
        {
            return _LastTarget;
        }

        /// <summary>
        ///     Target the reels to a given window
        /// </summary>
        /// <param name="targetWindow">Grid of chars to target each visible symbol to</param>
        // ReSharper disable once CyclomaticComplexity
        public virtual void Spin(char[][] targetWindow)
        {
            // A spin requested while another is still in progress is dropped, and the last target
            // is left unchanged.
            if (IsSpinning())
            {
                return;
            }

            // The array is stored as passed in, so changing it later also changes what
            // GetLastTarget returns.
            _LastTarget = targetWindow;
            _Spinning = true;
            // The target needs at least one column per reel; extra columns are ignored.
            for (var i = 0; i < _Reels.Count; i++)
            {
                _Reels[i].Spin(targetWindow[i]);
            }
        }
        /// <summary>
        ///     Dispose of this reelset, the safe way
        /// </summary>
        public override void Dispose()
        {
            // Reels are disposed before the list is dropped; after this the reel list is null, and
            // any member that loops over it throws.
            for (var i = 0; i < _Reels.Count; i++)
            {
                _Reels[i].Dispose();
                _Reels[i] = null;
            }

            _Reels = null;

            if (_LeftPipBar != null)
            {
                _LeftPipBar.Dispose();
                _LeftPipBar = null;
            }

            if (_RightPipBar != null)
            {
                _RightPipBar.Dispose();
                _RightPipBar = null;
            }

            if (_WinLineContainer != null)
            {
                _WinLineContainer.Dispose();
                _WinLineContainer = null;
            }

            // Symbol definitions are owned by the reelset and are disposed here, together with the
            // graphics they hold.
            if (_SymbolDefinitions.Count > 0)
            {
                foreach (var sym in _SymbolDefinitions.Values)
                {
                    sym.Dispose();
                }

                _SymbolDefinitions.Clear();
            }

            // Only the per-reel names are unregistered here; the node registered under the
            // reelset's own name stays registered.
            if (_RegisteredXmlReels != null)
            {
                foreach (var reel in _RegisteredXmlReels)
                {
                    LayoutIo.UnRegisterLoadedNode(reel);
                }

                _RegisteredXmlReels.Clear();
            }

            base.Dispose();
        }

        #region WinLines

        private WinLines.WinLineContainer _WinLineContainer;

        /// <summary>
        ///     This will always either be null or a winline processor
        /// </summary>
        /// <returns>The winline processor attached to the reelset</returns>
        public virtual WinLines.WinLineContainer GetWinLineContainer()
        {
            return _WinLineContainer;
        }

        /// <summary>
        ///     Set the winline processor attached to this reelset
        ///     Will be started automatically when the first pip sets a win
        /// </summary>
        /// <param name="newContainer">The winline processor to attach</param>
        public void SetWinLineContainer(WinLines.WinLineContainer newContainer)
        {
            _WinLineContainer = newContainer;
            // The new container is put one layer above the reels, matching what the Z setter does.
            _WinLineContainer.Z = Z + 1;
        }
        #endregion
        #region Pips

        /// <summary>
        ///     Turns on a pips graphic and attempts to start the pip container
        ///     if the pip hasn't previously been highlighted
        /// </summary>
        /// <param name="pipsToHighlight">IDs of the pip graphics to show</param>
        public virtual void HighlightPips(List<int> pipsToHighlight)
        {
            // Both pip bars must already be set; a missing bar makes this throw.
            _LeftPipBar.HighlightPips(pipsToHighlight);
            _RightPipBar.HighlightPips(pipsToHighlight);
        }

        /// <summary>
        ///     Hide all pip graphics and call the pip containers reset hook immediately
        /// </summary>
        public virtual void ResetPipHighlights()
        {
            // Both pip bars must already be set; a missing bar makes this throw.
            _LeftPipBar.ResetPipHighlights();
            _RightPipBar.ResetPipHighlights();
        }
        #endregion
        #endregion

        /// <summary>
        ///     Gets or sets the Visibility of this ReelSet
        /// </summary>
        public override bool Visible
        {
            get { return base.Visible; }
            set
            {
                // The null check allows this setter to run while the base constructor is still
                // executing, before the reel list exists, and again after Dispose.
                if (_Reels != null)
                {
                    foreach (var r in _Reels)
                    {
                        r.Visible = value;
                    }
                }

                if (_LeftPipBar != null)
                {
                    _LeftPipBar.Visible = value;
                }

                if (_RightPipBar != null)
                {
                    _RightPipBar.Visible = value;
                }
                // The base value is stored last, after the reels and pip bars have been updated.
                base.Visible = value;
            }
        }

        /// <summary>
        ///     Get all the reels else than a single reel
        /// </summary>
        public Reel[] GetReels()
        {
            // Returns a copy; adding or removing items in the array leaves the reelset's reels
            // unchanged.
            return _Reels.ToArray();
        }

        /// <summary>
        /// Sets the selected symbols as highlighted, and everything else to not highlighed
        /// And optionally darkens other symbols
        /// </summary>
        /// <param name="symbolsToHighlight">2 dimentional array of symbols, true for highlighed, false otherwise</param>
        /// <param name="dimOthers">Dim the symbols that are not to be highlighted</param>
        /// <param name="dimOutsideOfWindow">Other dim symbols outside the reel window</param>
        /// <param name="dimVal">amount to dim symbols by</param>
        public virtual void SetSymbolHighlight(bool[][] symbolsToHighlight, bool dimOthers = true,
            bool dimOutsideOfWindow = true, float dimVal = 0.4f)
        {
            // Locking on this object shares one lock with the pip bar and reel setters, so the
            // reels cannot be swapped halfway through highlighting.
            lock (this)
            {
                // Symbols outside the window are dimmed whatever dimOthers says.
                if (dimOutsideOfWindow)
                {
                    foreach (var sym in _Reels.SelectMany(reel => reel.GetNonWindowSymbols()))
                    {
                        sym.DimStart(dimVal);
                    }
                }

                // The first index is the reel and the second is the window position on that reel;
                // a grid wider than the reel list throws.
                for (var i = 0; i < symbolsToHighlight.Length; i++)
                {
                    for (var j = 0; j < symbolsToHighlight[i].Length; j++)
                    {
                        if (symbolsToHighlight[i][j])
                        {
                            // Highlighting only sets a flag; it does not undo a dim that an
                            // earlier call has applied.
                            _Reels[i].GetSymbolAtPosition(j, true).HighlightStart();
                        }
                        else if (dimOthers)
                        {
                            _Reels[i].GetSymbolAtPosition(j, true).DimStart(dimVal);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Disables symbol highlighting on all symbols.
        /// </summary>
        public virtual void StopSymbolHighlight()
        {
            lock (this)
            {
                // Clears dim and highlight across all reels, whatever grid was passed to
                // SetSymbolHighlight.
                foreach (var sym in _Reels.SelectMany(r => r.GetNonWindowSymbols()).Where(sym => sym.IsDimmed()))
                {
                    sym.DimStop();
                }

                foreach (var sym in _Reels.SelectMany(reel => reel.GetWindowSymbols()))
                {
                    if (sym.IsDimmed())
                    {
                        sym.DimStop();
                    }
                    if (sym.IsHighlighted())
                    {
                        sym.HighlightStop();
                    }
                }
            }
        }

        /// <summary>
        /// Set this reelsets position
        /// Also moves the attached winline container
        /// </summary>
        /// <param name="x">Xt</param>
        /// <param name="y">Yt</param>
        public override void SetPosition(float x, float y)
        {
            if (_WinLineContainer != null)
            {
                // The container is given the same coordinates as the reelset.
                _WinLineContainer.SetPosition(x, y);
            }
            base.SetPosition(x, y);
        }

        #region Setters_Getters


        /// <summary>
        ///     Get the left pipbar
        /// </summary>
        /// <returns></returns>
        public PipBar GetLeftPipBar()
        {
            lock (this)
            {
                return _LeftPipBar;
            }
        }


        /// <summary>
        ///     Get the right pip bar
        /// </summary>
        /// <returns></returns>
        public PipBar GetRightPipBar()
        {
            lock (this)
            {
                return _RightPipBar;
            }
        }


        /// <summary>
        ///     Set the left pipbar, replacing any that already exists
        ///     does NOT delete the old pipbar
        /// </summary>
        /// <param name="newPipbar">the pip bar to insert</param>
        public void SetLeftPipBar(PipBar newPipbar)
        {
            lock (this)
            {
                // The previous pip bar is neither disposed nor hidden; the caller keeps ownership
                // of it.
                _LeftPipBar = newPipbar;
            }
        }


        /// <summary>
        ///     Set the right pipbar, replacing any that already exist
        ///     does NOT delete the original
        /// </summary>
        /// <param name="newPipbar">the pipbar to insert</param>
        public void SetRightPipBar(PipBar newPipbar)
        {
            lock (this)
            {
                // The previous pip bar is neither disposed nor hidden; the caller keeps ownership
                // of it.
                _RightPipBar = newPipbar;
            }
        }

        /// <summary>
        ///     Set all reels in this reelset, replaceing any other reels
        /// </summary>
        /// <param name="newReels">An array of reels to insert</param>
        /// <param name="disposeOfOld">Dispose of reels that are being removed</param>
        public void SetReels(Reel[] newReels, bool disposeOfOld = true)
        {
            lock (this)
            {
                // After Dispose the reel list is null, and this call does nothing.
                if (_Reels == null)
                {
                    return;
                }

                // With disposeOfOld false, the caller takes back ownership of the old reels.
                if (disposeOfOld)
                {
                    foreach (var r in _Reels)
                    {
                        r.Dispose();
                    }
                }

                _Reels.Clear();
                // The array items are copied into the existing list; changing the array afterwards
                // leaves the reelset unchanged.
                _Reels.AddRange(newReels);
            }
        }


        /// <summary>
        ///     Add a reel to the end of this reelset
        /// </summary>
        /// <param name="newReel">The Reel to add</param>
        public void AddReel(Reel newReel)
        {
            lock (this)
            {
                _Reels.Add(newReel);
            }
        }


        /// <summary>
        ///     Get a single reel, throws on an invalid id
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public Reel GetReel(int id)
        {
            lock (this)
            {
                return _Reels[id];
            }
        }

        #endregion



        /// <summary>
        /// Used when converting a reelset to a parsed packet for sending, do not use this unless you know
        /// what you are doing
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        public new static ParsedPackage XMLToParsedPackage(XElement node)
        {
            var output = GameObject.XMLToParsedPackage(node);

            var vals = new List<Tuple<string, object>>();
            foreach (var child in node.Elements())
            {
                switch (child.Name.ToString().ToLowerInvariant())
                {
                
                   case "reel":
                        // Each reel node becomes its own nested packet; nodes that are neither
                        // reels nor symbols are left out.
                        vals.Add(new Tuple<string, object>("Reel", Reel.XMLToParsedPackage(child).ToPacket()));
                       break;
                   case "symbol":
                        vals.Add(new Tuple<string, object>("Sym", ParsedObject.XMLToParsedPackage(child).ToPacket()));
                       break;
                }
            }

            // The type is set after the base conversion so that this package is read as a reelset
            // and not as a plain game object.
            output.Type = PARSEDPACKAGENAME;

            output.Values.AddRange(vals);

            return output;
        }
    }
    #endregion
}
