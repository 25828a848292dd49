/*
 * Owns the drawn WinLine for each line in a Winlines layout and links each line to the pip that
 * labels it in the left or right pip bars. RecalculatePositions rebuilds all the lines and the
 * line-to-pip map; it runs from the constructor and whenever new positions are set. Highlights are
 * started or stopped either by line id or by pip. When pips are included, starting a highlight
 * lights the line's pip in every bar, and stopping resets all pip highlights in both bars. Pips
 * are found by slot, using GetPipOrder to map a line id to a slot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kraken.Core.GameLogic.Reels.Pips;
using Kraken.Core.Graphics;
using Kraken.GameModel;
using OpenTK;

namespace Kraken.Core.GameLogic.Reels.WinLines
{
	public class WinLineContainer : GameObject
	{
		protected const float DEFAULT_WINLINE_THICKNESS = 10.0f;

		protected readonly List<PipBar> _LeftPipBars = new List<PipBar>();

		protected readonly List<PipBar> _RightPipBars = new List<PipBar>();


		/// <summary>
		/// Each entry is a line id, and the entry's index is the pip slot that shows that line (see
		/// GetPipOrder).
		/// </summary>
		protected readonly int[] _LineOrder;

		protected readonly ReelSet _ParentReelset;

		protected readonly Colour[] _WinlineColours;

		protected readonly float _WinlineThickness;

		protected Winlines _WinLinePositions;

		protected float _ReelXOffset;


		/// <summary>
		/// Filled only by RecalculatePositions, and a line with no pip in either bar gets no entry.
		/// </summary>
		protected readonly Dictionary<WinLine, Pip> _WinlinePipAssociations = new Dictionary<WinLine, Pip>();

		protected readonly List<WinLine> _Winlines = new List<WinLine>();

		public WinLineContainer(Colour[] winlineColours, int z, ReelSet reelSet, 
			int[] winlinePipOrder, Winlines winLinePositions, IEnumerable<PipBar> leftPipBars = null, 
			IEnumerable<PipBar> rightPipBars = null, string name = null, float winlineThickness = WinLineContainer.DEFAULT_WINLINE_THICKNESS, float reelXOffset = 0.0f)
			: base(name)
		{

			lock (this)
			{
				if (leftPipBars != null)
				{
					_LeftPipBars.AddRange(leftPipBars);
				}

				if (rightPipBars != null)
				{
					_RightPipBars.AddRange(rightPipBars);
				}

				_LineOrder = winlinePipOrder;
				_WinlineColours = winlineColours;
				_ParentReelset = reelSet;
				_ReelXOffset = reelXOffset;
				_WinLinePositions = winLinePositions;
				_WinlineThickness = winlineThickness;
				RecalculatePositions(z);
				Z = z;
			}
		}

		public void SetWinlinePositions(Winlines winLinePositions)
		{
			_WinLinePositions = winLinePositions;
			RecalculatePositions(Z);
		}

		public void RecalculatePositions(int z)
		{
			// The old lines are disposed before the lists are cleared, so a rebuild leaves none of
			// them still drawn.
			foreach (var w in _Winlines)
				w.Dispose();

			_WinlinePipAssociations.Clear();
			_Winlines.Clear();
			var lines = _WinLinePositions.GetLines();
			for (var i = 0; i < _WinLinePositions.GetCount(); i++)
			{
				// The colour and the line geometry use the line index i, and only the pip lookup
				// goes through GetPipOrder, so the colour array needs at least GetCount() entries.
				var winline = new WinLine(z, i, _WinlineColours[i], _ParentReelset,
					GetPipFromCollection(GetPipOrder(i), _LeftPipBars), GetPipFromCollection(GetPipOrder(i), _RightPipBars), lines[i], _WinlineThickness, _ReelXOffset);
				_Winlines.Add(winline);
			    var leftPip = GetPipFromCollection(GetPipOrder(i), _LeftPipBars);
			    if (leftPip != null) _WinlinePipAssociations.Add(_Winlines[i], leftPip);
			    var rightpip = GetPipFromCollection(GetPipOrder(i), _RightPipBars);
			    if (rightpip != null) _WinlinePipAssociations.Add(_Winlines[i], rightpip);
			}
		}

		/// <summary>
		/// Returns the rendering order for the passed ID.
		/// As an example, the standard 10 line layout has to render in pips 3 first, due to the jumble interception.
		/// </summary>
		/// <param name="id">Winline id.</param>
		/// <returns>The new int id that defines rendering order.</returns>
		protected virtual int GetPipOrder(int id)
		{
			lock (this)
			{
				// Returns the slot where id appears in _LineOrder, or id unchanged if it is
				// absent: with an order of {2, 0, 1}, id 0 gives 1 and id 5 gives 5.
				for (var i = 0; i < _LineOrder.Length; i++)
				{
					if (id != _LineOrder[i]) continue;
					id = i;
					break;
				}

				return id;
			}
		}

		public virtual void StartHighlightWinLine(Pip p)
		{
			// Lines without a pip are skipped below; this returns early when none were mapped at all.
			if (_WinlinePipAssociations.Count == 0) return;
			lock (this)
			{
				// A pip can be linked to several lines, and each of those lines is shown with its
				// pips highlighted.
				foreach (var pair in _Winlines.Where(line => _WinlinePipAssociations.ContainsKey(line) && _WinlinePipAssociations[line] == p))
				{
					StartHighlightWinLine(pair.ID, true);
				}
			}
		}

		public virtual void StopHighlightWinLine(Pip p)
		{
			if (_WinlinePipAssociations.Count == 0) return;
			lock (this)
			{
				foreach (var pair in _Winlines.Where(line => _WinlinePipAssociations.ContainsKey(line) && _WinlinePipAssociations[line] == p))
				{
					StopHighlightWinLine(pair.ID, true);
				}
			}
		}

		public virtual void ClearHighlights(bool incAssociatedPips = false)
		{
			lock (this)
			{
				foreach (var line in _Winlines)
				{
					// Every line is hidden, and with incAssociatedPips the pips in both bars are
					// reset as well.
					line.Hide();
					if (!incAssociatedPips) continue;
					foreach (var p in _LeftPipBars)
						p.ResetPipHighlights();
					foreach (var p in _RightPipBars)
						p.ResetPipHighlights();
				}
			}
		}

		public virtual void StartHighlightWinLine(int id, bool incAssociatedPips = false, int numberSymbols = 0)
		{
			lock (this)
			{
				// An unknown id does nothing, and numberSymbols is passed on to the line's Show.
				var line = _Winlines.FirstOrDefault(a =>
				{
					return (a.ID == id);
				});

				if (line == null) return;
				line.Show(numberSymbols);
				if (!incAssociatedPips) return;
				if (!_WinlinePipAssociations.ContainsKey(line) || _WinlinePipAssociations[line] == null) return;
				var pips = new List<Pip> { _WinlinePipAssociations[line] };
				foreach (var p in _LeftPipBars)
					p.HighlightPips(pips);
				foreach (var p in _RightPipBars)
					p.HighlightPips(pips);
			}
		}

		public virtual void StopHighlightWinLine(int id, bool incAssociatedPips = false)
		{
			lock (this)
			{
				var line = _Winlines.FirstOrDefault(a =>
				{
					return (a.ID == id);
				});

				if (line == null)
				{
					return;
				}
				line.Hide();
				if (!incAssociatedPips) return;
				foreach (var p in _LeftPipBars)
					p.ResetPipHighlights();
				foreach (var p in _RightPipBars)
					p.ResetPipHighlights();
			}
		}

		protected virtual Pip GetPipFromCollection(int id, IEnumerable<PipBar> collection)
		{
			if (collection == null) return null;
			lock (this)
			{
				// The bars are searched in list order, and the first non-null pip for the slot
				// wins.
				var pips = collection.Where(p => p != null).Select(pipBar => pipBar.GetPip(id));
				return pips.FirstOrDefault(a => a != null);
			}
		}

		public void SetAllWinlineEffectColours(Colour colour)
		{
			lock (this)
			{
				foreach (var wl in _Winlines)
					wl.SetEffectColour(colour);
			}
		}

		public override void Dispose()
		{
			lock (this)
			{
				foreach (var wl in _Winlines)
				{
					wl.Dispose();
				}

				_Winlines.Clear();
				_WinlinePipAssociations.Clear();
				_LeftPipBars.Clear();
				_RightPipBars.Clear();

				base.Dispose();
			}
		}

		public override void SetPosition(float x, float y)
		{
			foreach (var l in _Winlines)
				l.UpdatePositions();

			base.SetPosition(x, y);
		}

		public Colour GetWinlineColour(int id)
		{
			// Ids past the end of the colour array fall back to white.
			if (id < _WinlineColours.Length)
				return _WinlineColours[id];

			return Colour.White;
		}

		public override void Update(TimeSpan timeSinceLastUpdate)
		{
		}
	}
}
