/*
 * Holds a fruit's symbol type together with whether it is locked; both are set in the constructor
 * and can be changed afterwards.
 */
using Kraken.Core;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Layout;
using OpenTK;
using Kraken.Core.Language;
using System;
using Kraken.Core.Interfaces;
using static CS.Core.GameClasses.Objects.Map.Map;

namespace CS.Core.GameClasses.Objects
{
	public class FruitCharacter
	{
		public FruitCharacter(bool isLocked, SymbolType type )
		{
			IsLocked			= isLocked;
			Type				= type;
		}

		public bool IsLocked    { get; set; }
		public SymbolType Type  { get; set; }
	}
}
