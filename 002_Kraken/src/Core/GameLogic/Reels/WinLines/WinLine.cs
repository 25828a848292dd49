/*
 * Builds a winline as a chain of BatchLine segments that trace a win across the reelset. The chain
 * runs from an optional start pip to the first reel, across each reel at the row given by the
 * symbol positions, over short bridges between reels, and on to an optional end pip. Pip links and
 * bridges go in the main list, and the one segment drawn across each reel goes in the symbol list.
 * This split lets Show reveal only some reel segments while every main segment is shown.
 * UpdatePositions disposes every segment and rebuilds the chain from the reels' current geometry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kraken.Core.ErrorManagement;
using Kraken.Core.GameLogic.Reels.Pips;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Graphics.Sprites.Primitives;
using OpenTK;

namespace Kraken.Core.GameLogic.Reels.WinLines
{
    /// <summary>
    /// Enables (RICH)winlines, each Winline is a path following the symbols graphically highlighting a win
    /// </summary>
    public class WinLine : IDisposable
    {
        /// <summary>
        /// ID of this winline, this value will be the same index as the winpattern in the gamestate
        /// </summary>
        public readonly int ID;

        protected Pip _EndPip;
        protected List<BatchLine> _MainWinlines;
        protected ReelSet _ParentReelset;
        protected Pip _StartPip;
        /// <summary>
        /// One row index per reel, counted in symbol heights from the top of the reel's container.
        /// Entry i is read with reel i, so the array must be non-empty and no longer than the reel
        /// count.
        /// </summary>
        protected int[] _SymbolPositions;
        protected List<BatchLine> _SymbolWinlines;
        protected Colour _WinlineColour;
        protected int _WinlineZ;
        protected float _WinlineThickness;
        /// <summary>
        /// Inset from the left and right edges of each reel container where the line enters and
        /// leaves that reel.
        /// </summary>
        protected float _ReelXOffset;

        public WinLine(int z, int id, Colour col, ReelSet reelSet, Pip startPip, Pip endPip, int[] symbolPositions,
            float winlineThickness = 10.0f, float reelXOffset = 0.0f)
        {
            ID = id;
            _ReelXOffset = reelXOffset;
            _SymbolPositions = symbolPositions;
            _StartPip = startPip;
            _EndPip = endPip;
            _ParentReelset = reelSet;
            _WinlineZ = z;
            _WinlineColour = col;
            _WinlineThickness = winlineThickness;
            _MainWinlines = new List<BatchLine>();
            _SymbolWinlines = new List<BatchLine>();
            // Segments are built at once, so the reelset must already hold its reels, and they
            // must report their positions and symbol heights.
            CalculateWinlineParts();
        }


        /// <summary>
        /// Destroy this winline
        /// </summary>
        public virtual void Dispose()
        {
            // Disposes every segment and clears both lists, then drops the references to the
            // reelset and pips.
            lock (this)
            {
                if (_MainWinlines != null)
                {
                    foreach (var l in _MainWinlines)
                    {
                        l.Dispose();
                    }
                    _MainWinlines.Clear();
                }
                _MainWinlines = null;

                if (_SymbolWinlines != null)
                {
                    foreach (var l in _SymbolWinlines)
                    {
                        l.Dispose();
                    }
                    _SymbolWinlines.Clear();
                }
                _SymbolWinlines = null;
                _ParentReelset = null;
                _StartPip = null;
                _EndPip = null;
            }
        }

        /// <summary>
        /// Update the winline positions incase thr reelset it is based on has moved
        /// </summary>
        public virtual void UpdatePositions()
        {
            // Old segments are disposed before rebuilding so no stale lines from the previous
            // layout stay drawn.
            foreach (var l in _MainWinlines)
            {
                l.Dispose();
            }
            _MainWinlines.Clear();
            foreach (var l in _SymbolWinlines)
            {
                l.Dispose();
            }
            _SymbolWinlines.Clear();

            CalculateWinlineParts();
        }

        public virtual void CalculateWinlineParts()
        {
            var listOfverts = new List<Vector2>();

            if (_StartPip != null)
            {
                listOfverts.Add(_StartPip.GetPipGraphic().GetCenterPosition());
            }

            // Targets the vertical centre of the chosen row, for example container Y 100, row 2
            // and symbol height 150 give 100 + 300 + 75 = 475.
            float yValue = (float)(_ParentReelset[0].ReelContainer.Y + _SymbolPositions[0]*_ParentReelset[0].SymbolHeight() +
                         _ParentReelset[0].SymbolHeight()/2.0f);

            // Ends the first main segment at reel 0's inset left edge. With no start pip, this
            // segment has only this one vertex.
            listOfverts.Add(new Vector2(_ParentReelset[0].ReelContainer.X + _ReelXOffset,yValue));

            // ToList hands the line its own vertex list, because listOfverts is cleared and
            // refilled for later segments.
            var lastLine = new BatchLine(_WinlineZ, listOfverts.ToList(), _WinlineColour, _WinlineThickness);

            _MainWinlines.Add(lastLine);

            for (var i = 0; i < _SymbolPositions.Length; i++)
            {
                listOfverts.Clear();
                yValue = (float)(_ParentReelset[i].ReelContainer.Y + _SymbolPositions[i]*_ParentReelset[i].SymbolHeight() +
                         _ParentReelset[i].SymbolHeight()/2.0f);

                // Each reel segment has three points: the inset left edge, the container centre
                // and the inset right edge, all on the row's y.
                listOfverts.Add(new Vector2(_ParentReelset[i].ReelContainer.X + _ReelXOffset, yValue));
                listOfverts.Add(new Vector2(_ParentReelset[i].ReelContainer.CenterAnchor.X, yValue));
                listOfverts.Add(new Vector2(_ParentReelset[i].ReelContainer.TopRightAnchor.X - _ReelXOffset, yValue));

                var symbolLine = new BatchLine(_WinlineZ, listOfverts.ToList(), _WinlineColour, _WinlineThickness);

                // Connecting each segment to the one before joins the pieces into one continuous
                // path.
                symbolLine.ConnectLine(lastLine);

                _SymbolWinlines.Add(symbolLine);

                lastLine = symbolLine;

                // A bridge is added only when both a next position and a next reel exist. After
                // the last reel, yValue keeps that reel's row, and the end-pip segment uses it.
                if (i + 1 >= _SymbolPositions.Length || i + 1 >= _ParentReelset.GetReels().Length) continue;

                listOfverts.Clear();

                listOfverts.Add(new Vector2(_ParentReelset[i].ReelContainer.TopRightAnchor.X - _ReelXOffset, yValue));

                // Recomputes yValue for reel i + 1, so the bridge slopes from this reel's row to
                // the next reel's row.
                yValue = (float)(_ParentReelset[i + 1].ReelContainer.Y + _SymbolPositions[i + 1]*_ParentReelset[i + 1].SymbolHeight() +
                         _ParentReelset[i + 1].SymbolHeight()/2.0f);

                listOfverts.Add(new Vector2(_ParentReelset[i + 1].ReelContainer.X + _ReelXOffset, yValue));

                symbolLine = new BatchLine(_WinlineZ, listOfverts.ToList(), _WinlineColour, _WinlineThickness);

                symbolLine.ConnectLine(lastLine);

                _MainWinlines.Add(symbolLine);

                lastLine = symbolLine;
            }

            listOfverts.Clear();

            if (_EndPip != null)
            {
                // Starts at the right edge of the last reel with no inset, at the y of the last
                // row computed in the loop.
                listOfverts.Add(new Vector2(_ParentReelset.GetReels().Last().ReelContainer.TopRightAnchor.X,
                    yValue));

                listOfverts.Add(_EndPip.GetPipGraphic().GetCenterPosition());

                var endLine = new BatchLine(_WinlineZ, listOfverts, _WinlineColour, _WinlineThickness);

                endLine.ConnectLine(lastLine);

                _MainWinlines.Add(endLine);
            }
        }

        /// <summary>
        /// Hook for changing the colour of the lines, leaves the lines unchanged
        /// </summary>
        /// <param name="effectColour">the colour to change the lines to</param>
        public virtual void SetEffectColour(Colour effectColour)
        {
            lock (this)
            {
            }
        }

        /// <summary>
        /// show the winline, optionally only to a certain number of symbols
        /// </summary>
        /// <param name="numSymbols">The number of symbols to show the winline touching, 0 for all</param>
        public virtual void Show(int numSymbols = 0)
        {
            lock (this)
            {
                foreach (var l in _MainWinlines)
                {
                    l.Visible = true;
                }

                // Zero or less shows every reel segment. For example, 3 on a five-reel set shows
                // the first three reel segments, while all bridges and pip links stay visible.
                if (numSymbols <= 0)
                {
                    foreach (var line in _SymbolWinlines)
                    {
                        line.Visible = true;
                    }
                }
                else
                {
                    // The count check stops numSymbols larger than the segment count from indexing
                    // past the list.
                    for (var i = 0; i < numSymbols && i < _SymbolWinlines.Count; i++)
                    {
                        _SymbolWinlines[i].Visible = true;
                    }
                }
            }
        }

        /// <summary>
        /// Hide Winline
        /// </summary>
        public virtual void Hide()
        {
            lock (this)
            {
                foreach (var l in _MainWinlines)
                {
                    l.Visible = false;
                }
                foreach (var l in _SymbolWinlines)
                {
                    l.Visible = false;
                }
            }
        }
    }
}
