/*
 * Holds pips keyed by an int id and spreads them evenly down a vertical strip that starts at X,Y.
 * When built from a layout Container, the bar registers with the container's top-left anchor, and
 * LayoutPositionUpdate moves the bar, rereads the height and re-spaces the pips. Highlighting
 * marks the chosen pips and dims the rest, and it records the marked ones so ResetPipHighlights
 * can undo both effects. Alpha and Visible are pushed to each pip present when they are set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kraken.Core.GameLogic.Reels.Pips;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Interfaces;
using Kraken.Core.Layout;
using OpenTK;

namespace Kraken.Core.GameLogic.Reels
{
    public class PipBar : GameObject, IAlphable
    {
        /// <summary>
        /// Length of the strip the pips are spread over; it is re-read from the container on every
        /// layout update when there is one.
        /// </summary>
        protected float _Height;

        /// <summary>
        /// Null when the bar is built from explicit coordinates; layout updates then only re-space
        /// the pips at the current position.
        /// </summary>
        protected Container _LayoutContainer;

        /// <summary>
        /// Subtracted from the height so the last pip's top sits at Y + height - pipHeight and the
        /// pip stays inside the strip.
        /// </summary>
        protected float _PipHeight;

        /// <summary>
        /// HighlightPips appends here without clearing, so calling it twice before a reset lists a
        /// pip twice.
        /// </summary>
        protected readonly List<Pip> _HighlightedPips = new List<Pip>();

        /// <summary>
        /// AutoPositionPips orders pips by the dictionary's enumeration, not by sorted id.
        /// </summary>
        protected readonly Dictionary<int, Pip> _Pips = new Dictionary<int, Pip>();

        protected float _Alpha = 1;

        public PipBar(float x, float y, float height, float pipHeight, string name = null)
            : base(name, true, false)
        {
            lock (this)
            {
                _Height = height;
                X = x;
                Y = y;
                _PipHeight = pipHeight;
            }
        }

        public PipBar(Container layoutContainer, float pipHeight, string name = null)
            : base(name, true, false)
        {
            lock (this)
            {
                _Height = layoutContainer.Height;
                X = layoutContainer.TopLeftAnchor.X;
                Y = layoutContainer.TopLeftAnchor.Y;
                // Registers the bar with the anchor whose position LayoutPositionUpdate later
                // receives.
                layoutContainer.TopLeftAnchor.AddDependent(this);
                _PipHeight = pipHeight;
                _LayoutContainer = layoutContainer;
            }
        }

        public virtual float Alpha
        {
            get { return _Alpha; }
            set
            {
                _Alpha = value;
                // Only pips already added get the value; a pip added later keeps its own alpha.
                foreach (KeyValuePair<int, Pip> pip in _Pips)
                {
                    pip.Value.Alpha = value;
                }
            }
        }

        public Dictionary<int, Pip> Pips
        {
            get { return _Pips; }
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
        }

        public override void LayoutPositionUpdate(Anchor anchor)
        {
            lock (this)
            {
                base.LayoutPositionUpdate(anchor);
                if (_LayoutContainer != null)
                {
                    SetPosition(anchor.X, anchor.Y);
                    _Height = _LayoutContainer.Height;
                }
                // Runs with or without a container, so the pips are re-spaced even when the bar
                // itself is not moved.
                AutoPositionPips();
            }
        }

        public virtual Pip GetPip(int id)
        {
            lock (this)
            {
                // An unknown id gives null rather than an exception.
                return _Pips.ContainsKey(id) ? _Pips[id] : null;
            }
        }

        public virtual void AddPip(int id, Pip pip)
        {
            lock (this)
            {
                // Add throws on a duplicate id, and the new pip stays where it is until
                // AutoPositionPips runs.
                _Pips.Add(id, pip);
            }
        }

        public virtual void AutoPositionPips()
        {
            lock (this)
            {
                // With four pips step is 1/3, so pips sit at 0, 1/3, 2/3 and all of (height -
                // pipHeight) below Y. One pip gets a step of 0 and sits at the top; with none the
                // loop does nothing.
                float step = _Pips.Count > 1 ? 1f / (_Pips.Count - 1) : 0f;
                // Snapshot of the values; index i picks each pip's slot down the strip.
                Pip[] pips = _Pips.Values.ToArray();
                for (int i = 0; i < _Pips.Count; i++)
                {
                    pips[i].SetPosition(X, Y + (_Height - _PipHeight) * (i * step));
                }
            }
        }

        /// <summary>
        /// Each pip is either highlighted or dimmed; an id missing from the list means dimmed.
        /// Unlike the Pip overload, there is no null guard here.
        /// </summary>
        public virtual void HighlightPips(List<int> highlightedPips)

        {
            lock (this)
            {
                foreach (var kvp in _Pips)
                {
                    if (highlightedPips.Contains(kvp.Key))
                    {
                        kvp.Value.HighlightStart();
                        _HighlightedPips.Add(kvp.Value);
                    }
                    else
                    {
                        kvp.Value.DimStart();
                    }
                }
            }
        }

        /// <summary>
        /// Matches by pip reference rather than by id, and a null list leaves every pip untouched.
        /// </summary>
        public virtual void HighlightPips(List<Pip> highlightedPips)
        {
            if (highlightedPips == null)
            {
                return;
            }
            lock (this)
            {
                foreach (var kvp in _Pips)
                {
                    if (highlightedPips.Contains(kvp.Value))
                    {
                        kvp.Value.HighlightStart();
                        _HighlightedPips.Add(kvp.Value);
                    }
                    else
                    {
                        kvp.Value.DimStart();
                    }
                }
            }
        }
        public virtual void ResetPipHighlights()
        {
            lock (this)
            {
                // Pips that were not recorded as highlighted get DimStop; if no highlight ran
                // since the last reset, this covers every pip.
                foreach (var kvp in _Pips.Where(kvp => !_HighlightedPips.Contains(kvp.Value)))
                {
                    kvp.Value.DimStop();
                }

                foreach (var pip in _HighlightedPips)
                {
                    pip.HighlightStop();
                }

                // Cleared last, so the next HighlightPips starts from an empty record.
                _HighlightedPips.Clear();
            }
        }

        public override bool Visible
        {
            get { return base.Visible; }
            set
            {
                foreach (KeyValuePair<int, Pip> kvp in _Pips)
                {
                    kvp.Value.Visible = value;
                }
                base.Visible = value;
            }
        }

        public Container GetContainer()
        {
            return _LayoutContainer;
        }
    }
}
