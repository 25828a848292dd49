using System;
using System.Linq;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Text;
using System.IO;
using Kraken.Core;
using Kraken.Core.ErrorManagement.Exceptions;
using Kraken.Core.Events;
using static Kraken.Core.Events.Defined;
using Kraken.Core.GameLogic;
using Kraken.Core.Sys;
using Kraken.GameModel.PickTable;
using Kraken.GameModel.WinHandler;
using Kraken.GameModel.Wins;
using Stream = System.IO.Stream;
using GameCore = Kraken.Core.Events.Defined.GameCore;

namespace Kraken.GameModel
{
    /// <summary>
    /// The Base Game Model Class.<br />
    /// This handles the line defenitions, wins etc.
    /// </summary>
    public abstract class GameModel : ParsedObject
    {

        #region Internal Variables
        /// <summary>
        ///     
        /// The active win handlers
        /// </summary> 
        protected readonly List<BaseWinHandler> _ActiveWinHandlers = new List<BaseWinHandler>();

        /// <summary>
        /// The active reel band sets
        /// </summary>
        protected readonly List<ReelBandSet> _LoadedReelBandSets = new List<ReelBandSet>();
        /// <summary>
        /// The active winline sets
        /// </summary>
        protected readonly List<Winlines> _LoadedWinlineSets = new List<Winlines>();
        /// <summary>
        /// The pick tables
        /// </summary>
        protected readonly List<PickTable.PickTable> _LoadedPickTables = new List<PickTable.PickTable>();

        /// <summary>
        /// The random function.
        /// </summary>
        private readonly Random _RND = new Random();
        /// <summary>
        /// The current loaded symbols
        /// </summary>
        //since we are allowing multi chared symbols...we need an array that works the same way as the bands(Symbol and extra?)
        protected readonly List<Tuple<char, string>> _Symbols = new List<Tuple<char, string>>();
        /// <summary>
        /// The loaded distributions
        /// </summary>
        private List<Distribution> _LoadedDistributions = new List<Distribution>();
        /// <summary>
        /// The message string.
        /// </summary>
        public readonly StringBuilder Message = new StringBuilder();

        /// <summary>
        /// The last target window.
        /// </summary>
        protected char[][] _LastTargetWindow;

        /// <summary>
        /// Should we payout based on the distribution weights or just its average?
        /// </summary>
        protected bool _PayAverageForDistribution;

        /// <summary>
        /// Initializes the specified model.<br />
        /// This adds all parts together etc, non potential enhancement unless I restructure the states to define it.
        /// </summary>
        public abstract void Init();
        /// <summary>
        /// Calculates the wins.<br />
        /// This is where all the action is done from the handled wins, the physical wins handled are not the final wins but the base wins, everything is based off of this.
        /// </summary>
        /// <param name="winsFoundByHandlers">The wins found by handlers.</param>
        /// <returns></returns>
        protected abstract List<BaseWin> CalculateWins(List<BaseWin> winsFoundByHandlers);
        #endregion

        /// <summary>
        /// This runs once per process, before the first model is used. It makes sure the engine
        /// exit event exists, then empties the shared XML cache when the event fires.
        /// </summary>
        static GameModel()
        {
            if (!EventsService.IsEventRegistered(GameCore.OnExit))
                EventsService.DefineEvent(GameCore.OnExit, EventsService.EventType.ENGINE);
            EventsService.HookEvent(GameCore.OnExit, data => LoadedModels.Clear());
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GameModel"/> class.
        /// </summary>
        /// <param name="name">The name of this Game Model.</param>
        /// <param name="winHandelers">The win handelers.</param>
        /// <param name="distributions">The distributions.</param>
        /// <param name="reelBandSets">The reel band set.</param>
        /// <param name="winlines">The winlines.</param>
        protected GameModel(string name, IEnumerable<BaseWinHandler> winHandelers,
            IEnumerable<Distribution> distributions, IEnumerable<ReelBandSet> reelBandSets,
            IEnumerable<Winlines> winlines)
            : base(name)
        {
            // Name is set again after the base constructor has received it.
            Name = name;
            if (winHandelers != null)
            {
                // The handlers are kept in the order given, which is the order GetWins runs them
                // in.
                foreach (BaseWinHandler bandSet in winHandelers)
                {
                    _ActiveWinHandlers.Add(bandSet);
                }
            }
            if (distributions != null)
            {
                foreach (var dist in distributions)
                    _LoadedDistributions.Add(dist);
            }
            if (reelBandSets != null)
            {
                foreach (var bandSset in reelBandSets)
                    _LoadedReelBandSets.Add(bandSset);
            }
            if (winlines != null)
            {
                foreach (var wls in winlines)
                    _LoadedWinlineSets.Add(wls);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GameModel"/> class.
        /// </summary>
        /// <param name="xmlReferenceNamemodelName">The reference name of the loaded xml model to use.</param>
        public GameModel(string xmlReferenceNamemodelName)
            : this(LoadedModels.ContainsKey(xmlReferenceNamemodelName)
                ? LoadedModels[xmlReferenceNamemodelName]
                : null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GameModel"/> class using an Xml Node.
        /// </summary>
        internal GameModel(XElement currentNode)
            : base(currentNode)
        {
            // The first descendant is taken as the first section; its following siblings are
            // walked after it. Sections nested deeper are not visited.
            currentNode = currentNode.Descendants().First();
            while (currentNode != null)
            {
                // Element names are matched case-insensitively. Unknown sections are ignored.
                switch (currentNode.Name.ToString().ToLowerInvariant())
                {
                    case "symbols":
                        {
                            // For each symbol entry, the first child's text is split on commas.
                            // The first character of part one is the symbol, and part two, if
                            // present, is its info string.
                            var tmpSymArr = (from node in currentNode.Elements().Cast<XElement>()
                                        let cVal = node.Descendants().First()
                                        select cVal.Value.Split(',')).ToArray();

                            foreach (var symb in tmpSymArr)
                            {
                                _Symbols.Add(new Tuple<char, string>(symb[0].ToCharArray()[0], symb.Length > 1 ? symb[1] : ""));
                            }
                        }
                        break;
                    case "reelset":
                        {

                            ReelBandSet tmpBandSet = new ReelBandSet(currentNode);
                            _LoadedReelBandSets.Add(tmpBandSet);
                        }
                        break;
                    case "distribution":
                        {
                            Distribution tmpDist = new Distribution(currentNode);
                            _LoadedDistributions.Add(tmpDist);
                        }
                        break;
                    case "winlines":
                        {
                            Winlines tmpWLs = new Winlines(currentNode);
                            _LoadedWinlineSets.Add(tmpWLs);
                        }
                        break;
                    case "linewinhandler":
                        {

                            BaseWinHandler tmpHandler = new LineWinsHandler(currentNode);
                            _ActiveWinHandlers.Add(tmpHandler);
                        }
                        break;
                    case "basicscatterhandler":
                        {

                            BaseWinHandler tmpHandler = new BasicScatterHandler(currentNode, this);
                            _ActiveWinHandlers.Add(tmpHandler);
                        }
                        break;
                    case "picktable":
                        {
                            // This compares each table's string Name with the XName of the current
                            // node, which is always "picktable", through an implicit conversion.
                            if (!_LoadedPickTables.Where(s => s.Name == currentNode.Name).Any())
                            {
                                _LoadedPickTables.Add(new PickTable.PickTable(this, currentNode));
                            }
                            else
                                throw new InvalidDataException($"XML Pick Table :{currentNode.Name} is already loaded");
                        }
                        break;
                }
                var next = currentNode.NextNode;
                // Comments between sections are skipped. Any other non-element node, such as text,
                // would make the cast below throw.
                while (next is XComment)
                    next = next.NextNode;
                // The cast of a null NextNode gives null, which ends the loop after the last
                // section.
                currentNode = (XElement)next;
            }
        }

        /// <summary>
        /// Gets or sets the loaded distributions.
        /// </summary>
        /// <value>The loaded distributions.</value>
        public List<Distribution> LoadedDistributions
        {
            get
            {
                if (_Disposed)
                    throw new IsDisposedException();
                return _LoadedDistributions;
            }
            set
            {
                if (_Disposed)
                    throw new IsDisposedException();
                _LoadedDistributions = value;
            }
        }

        #region Reference Store / Functionality
        /// <summary>
        ///     
        /// The model cache.
        /// </summary>
        internal static readonly Dictionary<string, XElement> LoadedModels = new Dictionary<string, XElement>();
        #endregion

        #region interface to get information
        /// <summary>
        /// Releases all resource used by this <see cref="T:Kraken.GameModel.GameModel"/> object.
        /// </summary>
        /// <remarks>
        /// Call <see cref="M:Dispose"/> when you are finished using the
        /// <see cref="T:Kraken.GameModel.GameModel"/>. The <see cref="M:Dispose"/> method leaves the
        /// <see cref="T:Kraken.GameModel.GameModel"/> in an unusable state. After calling
        /// <see cref="M:Dispose"/>, you must release all references to the
        /// <see cref="T:Kraken.GameModel.GameModel"/> so the garbage collector can reclaim the memory that the
        /// <see cref="T:Kraken.GameModel.GameModel"/> was occupying.
        /// </remarks>
        public override void Dispose()
        {
            // Every owned object is disposed before its list is cleared, so this model ends up
            // owning the handlers, band sets, winline sets, pick tables and distributions passed
            // to it.
            foreach (BaseWinHandler wH in _ActiveWinHandlers)
                wH.Dispose();
            _ActiveWinHandlers.Clear();
            foreach (ReelBandSet rbs in _LoadedReelBandSets)
                rbs.Dispose();
            _LoadedReelBandSets.Clear();
            foreach (var wls in _LoadedWinlineSets)
                wls.Dispose();
            _LoadedWinlineSets.Clear();
            foreach (var pickTable in _LoadedPickTables)
                pickTable.Dispose();
            _LoadedPickTables.Clear();
            _Symbols.Clear();
            foreach (Distribution d in _LoadedDistributions)
                d.Dispose();
            _LoadedDistributions.Clear();
            base.Dispose();
        }

        /// <summary>
        ///     
        /// Gets the reel band set with the matching name it can find.
        /// </summary>
        /// <param name="name">The name of the reel band set in the game model.</param>
        /// <returns>
        /// The named band, or null if no such thing exists.
        /// </returns>
        public virtual ReelBandSet GetReelBandSet(string name)
        {
            if (_Disposed)
                throw new IsDisposedException();
            // The returned object is shared, not copied. Only the search is under the lock.
            lock (this)
                foreach (var bandSet in _LoadedReelBandSets.Where(bandSet => bandSet.Name == name))
                    return bandSet;
            return null;
        }

        /// <summary>
        /// Gets all reel bands.
        /// </summary>
        /// <returns></returns>
        public virtual ReelBandSet[] GetAllReelBands()
        {
            if (_Disposed)
                throw new IsDisposedException();
            lock (this)
                return _LoadedReelBandSets.ToArray();
        }

        /// <summary>
        /// Gets all loaded symbol.
        /// </summary>
        /// <returns></returns>
        public virtual Tuple<char, string>[] GetAllSymbols()
        {
            if (_Disposed)
                throw new IsDisposedException();
            lock (this)
                return _Symbols.ToArray();
        }

        /// <summary>
        /// Gets all loaded distributions.
        /// </summary>
        /// <returns></returns>
        public virtual Distribution[] GetAllDistributions()
        {
            if (_Disposed)
                throw new IsDisposedException();
            lock (this)
                return _LoadedDistributions.ToArray();
        }

        /// <summary>
        /// Gets all loaded winline sets.
        /// </summary>
        /// <returns></returns>
        public virtual Winlines[] GetAllWinlineSets()
        {
            if (_Disposed)
                throw new IsDisposedException();
            lock (this)
                return _LoadedWinlineSets.ToArray();
        }

        /// <summary>
        /// Gets all loaded current win handlers.
        /// </summary>
        /// <returns></returns>
        public virtual BaseWinHandler[] GetAllWinHandlers()
        {
            if (_Disposed)
                throw new IsDisposedException();
            lock (this)
                return _ActiveWinHandlers.ToArray();
        }

        /// <summary>
        /// Gets the distribution with the matching name.
        /// </summary>
        /// <param name="name">The name of the distribution in the game model.</param>
        /// <returns>
        /// The named dist, or null if no such thing exists.
        /// </returns>
        public virtual Distribution GetDistribution(string name)
        {
            if (_Disposed)
                throw new IsDisposedException();
            // Taking the same lock twice is allowed for Monitor, which is re-entrant, and has no
            // extra effect.
            lock (this)
                lock (this)
                    foreach (Distribution distr in _LoadedDistributions.Where(distribution => distribution.Name == name))
                        return distr;
            return null;
        }

        /// <summary>
        ///     
        /// Gets the winlines set with the matching name it can find.
        /// </summary>
        /// <param name="name">The name of the winlines set in the game model.</param>
        /// <returns>
        /// The named winline, or null if no such thing exists.
        /// </returns>
        public virtual Winlines GetWinlineSet(string name)
        {
            if (_Disposed)
                throw new IsDisposedException();
            lock (this)
                lock (this)
                    foreach (Winlines wls in _LoadedWinlineSets.Where(wls => wls.Name == name))
                        return wls;
            return null;
        }

        /// <summary>
        ///     
        /// Gets the wine handler with the given name.
        /// </summary>
        /// <param name="name">The name of the win handler in the game model.</param>
        /// <returns>
        /// A WinHandler instance which has the given name,
        /// or null if no such thing exists.
        /// </returns>
        public virtual BaseWinHandler GetWinHandler(string name)
        {
            if (_Disposed)
                throw new IsDisposedException();
            lock (this)
                lock (this)
                    foreach (BaseWinHandler wh in _ActiveWinHandlers.Where(wh => wh.Name == name))
                        return wh;
            return null;
        }

        /// <summary>
        ///     
        /// Calculates and returns all of the wins for current active window.
        /// </summary>
        /// <param name="window">This param will cause this function to target the given window, otherwise the last active will be used</param>
        /// <returns>A list of wins</returns>
        public virtual List<BaseWin> GetWins(char[][] window = null)
        {
            if (_Disposed)
                throw new IsDisposedException();
            // With no window, the last stored one is used. Nothing shown here assigns
            // _LastTargetWindow, so it may be null.
            if (window == null)
                window = _LastTargetWindow;

            var handlersResult = new List<BaseWin>();
            BaseWinHandler[] handlers;
            lock (this)
            {
                // The handler list is copied under the lock so that handlers can run without
                // holding it, while others register or remove handlers.
                handlers = new List<BaseWinHandler>(_ActiveWinHandlers).ToArray();
            }
            // Message is cleared before the handlers run, so it holds only this call's output.
            Message.Clear();
            foreach (BaseWinHandler handler in handlers)
                handlersResult.AddRange(handler.DetectWins(window));
            return CalculateWins(handlersResult);
        }

        /// <summary>
        ///     
        /// Spins the reels based on the band set given and the calculated offsets, this is a helper function for windows.
        /// </summary>
        /// <param name="bandSet">The band set.</param>
        /// <returns></returns>
        public virtual char[][] GetSpinTarget(ReelBandSet bandSet)
        {
            if (_Disposed)
                throw new IsDisposedException();
            lock (this)
                return CalculateSpinTarget(bandSet);
        }

        /// <summary>
        ///     
        /// Return a list of the names in the current model loaded in the library.
        /// </summary>
        /// <returns></returns>
        public static string[] GetCurrentLoadedModelReferences()
        {
            return LoadedModels.Keys.ToArray();
        }

        /// <summary>
        ///     
        /// The Currently Loaded Symbols.
        /// </summary>
        /// <returns></returns>
        public List<char> GetCurrentLoadedSymbols()
        {
            if (_Disposed)
                throw new IsDisposedException();
            return _Symbols.Select(tuple => tuple.Item1).ToList();
        }

        /// <summary>
        ///     
        /// Adds a symbol.
        /// </summary>
        /// <param name="symTuple">The sym tuple.</param>
        public void RegisterSymbol(Tuple<char, string> symTuple)
        {
            if (_Disposed)
                throw new IsDisposedException();
            _Symbols.Add(symTuple);
        }

        /// <summary>
        ///     
        /// Removes the symbol by its index.
        /// </summary>
        /// <param name="index">The index.</param>
        public void UnRegisterSymbol(int index)
        {
            if (_Disposed)
                throw new IsDisposedException();
            _Symbols.RemoveAt(index);
        }

        /// <summary>
        ///     
        /// Removes the symbol by its char.
        /// </summary>
        /// <param name="index">The index.</param>
        public void UnRegisterSymbol(char index)
        {
            if (_Disposed)
                throw new IsDisposedException();
            // When no symbol matches, FirstOrDefault gives null and Remove(null) simply returns
            // false.
            _Symbols.Remove(_Symbols.FirstOrDefault(a => a.Item1 == index));
        }

        /// <summary>
        ///     
        /// The Currently Loaded Symbols - with optional info string.
        /// </summary>
        /// <returns></returns>
        public List<Tuple<char, string>> GetCurrentLoadedSymbolData()
        {
            if (_Disposed)
                throw new IsDisposedException();
            return _Symbols.ToList();
        }
        /// <summary>
        ///     
        /// Defines a win handler.
        /// </summary>
        /// <param name="handler">The handler.</param>
        public virtual void RegisterWinHandler(BaseWinHandler handler)
        {
            if (_Disposed)
                throw new IsDisposedException();
            lock (this)
                _ActiveWinHandlers.Add(handler);
        }

        /// <summary>
        ///     
        /// Removes a win handler.
        /// </summary>
        /// <param name="handler">The handler.</param>
        public virtual void UnRegisterWinHandler(BaseWinHandler handler)
        {
            if (_Disposed)
                throw new IsDisposedException();
            if (handler == null)
                return;
            lock (this)
                _ActiveWinHandlers.Remove(handler);
        }

        /// <summary>
        ///     
        /// Defines a reel band set.
        /// </summary>
        /// <param name="reelSet">The reel set.</param>
        public virtual void RegisterReelBandSet(ReelBandSet reelSet)
        {
            if (_Disposed)
                throw new IsDisposedException();
            lock (this)
                _LoadedReelBandSets.Add(reelSet);
        }

        /// <summary>
        ///     
        /// Removes a reel band set.
        /// </summary>
        /// <param name="reelSet">The reel set.</param>
        public virtual void UnRegisterReelBandSet(ReelBandSet reelSet)
        {
            if (_Disposed)
                throw new IsDisposedException();
            if (reelSet == null)
                return;
            lock (this)
                _LoadedReelBandSets.Remove(reelSet);
        }

        /// <summary>
        ///     
        /// Defines a distribution.
        /// </summary>
        /// <param name="dist">The dist.</param>
        public virtual void RegisterDistribution(Distribution dist)
        {
            if (_Disposed)
                throw new IsDisposedException();
            lock (this)
                _LoadedDistributions.Add(dist);
        }

        /// <summary>
        ///     
        /// Removes a distribution.
        /// </summary>
        /// <param name="dist">The dist.</param>
        public virtual void UnRegisterDistribution(Distribution dist)
        {
            if (_Disposed)
                throw new IsDisposedException();
            if (dist == null)
                return;
            lock (this)
                _LoadedDistributions.Remove(dist);
        }

        /// <summary>
        ///     
        /// Defines a winline set.
        /// </summary>
        /// <param name="wl">The wl.</param>
        public virtual void RegisterWinlinesSet(Winlines wl)
        {
            if (_Disposed)
                throw new IsDisposedException();
            lock (this)
                _LoadedWinlineSets.Add(wl);
        }

        /// <summary>
        ///     
        /// Removes a winline set.
        /// </summary>
        /// <param name="wl">The wl.</param>
        public virtual void UnRegisterWinlinesSet(Winlines wl)
        {
            if (_Disposed)
                throw new IsDisposedException();
            if (wl == null)
                return;
            lock (this)
                _LoadedWinlineSets.Remove(wl);
        }

        /// <summary>
        /// Gets the last created SpinTarget.
        /// </summary>
        /// <returns></returns>
        public char[][] GetLastTargetWindow()
        {
            if (_Disposed)
                throw new IsDisposedException();
            lock (this)
                return _LastTargetWindow;
        }

        /// <summary>
        /// Loads an Xml model file.
        /// </summary>
        /// <param name="filename">The filename.</param>
        /// <param name="replace">if set to <c>true</c> [replace]. Otherwise attempt to merge them.</param>
        public static string LoadXML(string filename, bool replace = false)
        {
            return LoadXML(Io.Open(filename), replace);
        }

        /// <summary>
        /// Loads an Xml model file from the given byte array.
        /// </summary>
        /// <param name="file">The bytes.</param>
        /// <param name="replace">if set to <c>true</c> [replace]. Otherwise attempt to merge them.</param>
        public static string LoadXML(byte[] file, bool replace = false)
        {
            return LoadXML(new MemoryStream(file), replace);
        }

        /// <summary>
        /// Loads an Xml model file from the given stream.
        /// </summary>
        /// <param name="s">The stream.</param>
        /// <param name="replace">if set to <c>true</c> [replace]. Otherwise attempt to merge them.</param>
        public static string LoadXML(Stream s, bool replace = false)
        {
            // The using block owns the stream. The Dispose call inside it only closes the stream
            // early, which is harmless after Load has read it.
            using (s)
            {
                XDocument file = XDocument.Load(s);
                s.Dispose();
                // The root element is the first descendant. The loop walks it and its siblings,
                // and only the first GameModel element found is loaded.
                var node = file.Descendants().First();
                while (node != null)
                {
                    if (node.Name.ToString().Equals("GameModel"))
                    {
                        // A GameModel with no referencename attribute is stored under the empty
                        // string.
                        var currRef = "";
                        if (node.Attributes().Any())
                        {
                            foreach (XAttribute xat in node.Attributes())
                            {
                                switch (xat.Name.ToString().ToLowerInvariant())
                                {
                                    case "referencename":
                                        currRef = xat.Value;
                                        break;

                                }
                            }
                        }
                        if (LoadedModels.ContainsKey(currRef))
                        {
                            if (replace)
                            {
                                LoadedModels.Remove(currRef);
                                LoadedModels.Add(currRef, node);
                            }
                            else
                            {
                                // In merge mode, the incoming children are appended under the
                                // cached model. Adding an element that already has a parent clones
                                // it, so NextNode still walks the source document.
                                var nodeEle = node.Elements().First();
                                while (nodeEle != null)
                                {
                                    LoadedModels[currRef].Add(nodeEle);
                                    // A comment or text node between children would make this cast
                                    // throw.
                                    nodeEle = (XElement)nodeEle.NextNode;
                                }
                            }

                        }
                        else
                        {
                            LoadedModels.Add(currRef, node);
                        }
                        return currRef;
                    }
                    // This cast throws if the sibling is not an element.
                    node = (XElement)node.NextNode;
                }
            }
            return null;
        }

        /// <summary>
        /// Determines whether the specified file is loaded.
        /// </summary>
        /// <param name="referenceName">The file.</param>
        /// <returns></returns>
        public static bool IsLoaded(string referenceName)
        {
            return LoadedModels.ContainsKey(referenceName);
        }
        #endregion

        #region private internals
        /// <summary>
        /// Creates the spin offsets.
        /// </summary>
        /// <returns></returns>
        public virtual char[][] CalculateSpinTarget(ReelBandSet bandSet, int reelWidth = 5, int reelHeight = 3)
        {
            if (_Disposed)
                throw new IsDisposedException();
            
            var offsets = new string[reelWidth];
            for (int i = 0; i < reelWidth; i++)
            {
                // Each reel column i uses band i of the set as a string, which wraps around. A
                // stop at off takes chars off, off+1, ... mod length. On a band of 20 with off 19
                // and height 3, the indices are 19, 0, 1.
                string band = bandSet.GetRealBand(i).ToString();
                offsets[i] = "";
                // Next(0, Length) gives a start in 0..Length-1. An empty band makes the modulo
                // below divide by zero.
                int off = (GetRandom(0, band.Length));
                for (int j = 0; j < reelHeight; j++)
                    offsets[i] += band.ToCharArray()[(off + j) % band.Length];
            }
            var res = new char[reelWidth][];
            for (int i = 0; i < reelWidth; i++)
                res[i] = offsets[i].ToCharArray();

            return res;
        }

        /// <summary>
        /// Gets the pick table.
        /// </summary>
        /// <param name="tableName">Name of the table.</param>
        /// <returns></returns>
        public virtual PickTable.PickTable GetPickTable(string tableName)
        {
            if (_Disposed)
                throw new IsDisposedException();

            return _LoadedPickTables.Find(ptble => ptble.Name == tableName);
        }

        /// <summary>
        /// A random function.
        /// </summary>
        /// <param name="max">The maximum.</param>
        /// <returns></returns>
        public virtual int GetRandom(int max)
        {
            if (_Disposed)
                throw new IsDisposedException();
            // System.Random is not thread-safe, so every draw is serialised on the generator
            // itself.
            lock (_RND)
                return _RND.Next(max);
        }

        /// <summary>
        /// A random function.
        /// </summary>
        /// <param name="min">The minimum.</param>
        /// <param name="max">The maximum.</param>
        /// <returns></returns>
        public virtual int GetRandom(int min, int max)
        {
            if (_Disposed)
                throw new IsDisposedException();
            lock (_RND)
                return _RND.Next(min, max);
        }
        #endregion
    }
}
