/*
 * A reel whose Clear sends each current symbol falling instead of removing it. The symbol moves to
 * a leaving slot with a target far below, and Update disposes of it once it reaches Y 800.
 */
using System;
using CS.Core.Global;
using Kraken.Core;
using Kraken.Core.Assets;
using Kraken.Core.Graphics.Animation;
using Kraken.Core.Graphics.Animation.Actions;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Language;
using Kraken.Core.Layout;
using OpenTK;
using Math = System.Math;
using Color = Kraken.Core.Graphics.Colour;
using Kraken.Core.Events;
using Kraken.Core.Interfaces;

namespace CS.Core.GameClasses.Objects
{
	public class NextReel : Reel
	{
		private readonly Symbol[]			_LeavingSymbols;

		public NextReel(int id)
			: base(id)
		{
			// Clear indexes this by the index of Symbols, so Symbols must have at most three
			// entries.
			_LeavingSymbols					= new Symbol[3];
		}

		public override void Clear()
		{
			for( int i = 0; i < Symbols.Length; ++i )
			{
				if(Symbols[i] != null)
				{
					// A symbol still falling from an earlier Clear is disposed before its slot is
					// reused.
					if(_LeavingSymbols[i] != null) _LeavingSymbols[i].Dispose();
					_LeavingSymbols[i] = Symbols[i];
					_LeavingSymbols[i].TargetLocation = new Vector2(_LeavingSymbols[i].TargetLocation.X, _LeavingSymbols[i].TargetLocation.Y + 3000);
				}

				Symbols[i] = null;
			}
		}
		public override void Dispose()
		{
			for( int i = 0; i < Symbols.Length; ++i )
			{
				if(Symbols[i] != null) Symbols[i].Dispose();

				Symbols[i] = null;
			}

			// Dispose clears both the current and the leaving symbols.
			for( int i = 0; i < _LeavingSymbols.Length; ++i )
			{
				if(_LeavingSymbols[i] != null) _LeavingSymbols[i].Dispose();
				_LeavingSymbols[i] = null;
			}
		}

		public override void Update(TimeSpan timeSinceLastUpdate)
		{
			for( int i = 0; i < _LeavingSymbols.Length; ++i )
			{
				if(_LeavingSymbols[i] != null)
				{
					if(_LeavingSymbols[i].Y >= 800)
					{
						_LeavingSymbols[i].Dispose();
						_LeavingSymbols[i]	= null;
					}
				}
			}
		}
	}
}
