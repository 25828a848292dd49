/*
 * A table of integer-array results parsed from XML, picked either at random through the parent
 * game model or by an explicit index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

using Kraken.Core;
using Kraken.Core.GameLogic;

namespace Kraken.GameModel.PickTable
{
    public class PickTable : ParsedObject
    {
        private GameModel _ParentGameModel;
        private readonly List<int[]> _Choices;

        public PickTable(GameModel parentGameModel, XElement node) : base( node)
        {
            _Choices = new List<int[]>();
            _ParentGameModel = parentGameModel;
            foreach (var choice in node.Elements())
            {
                // Each child element's text is split on single spaces and parsed as ints, so "3 1
                // 4" gives [3, 1, 4]; non-numeric text makes int.Parse throw.
                _Choices.Add(choice.Value.Split(' ').Select(int.Parse).ToArray());
            }
        }

        #region Overrides of Object

        public override void Dispose()
        {
            _Choices.Clear();
            _ParentGameModel = null;
            base.Dispose();
        }

        #endregion

        public int[] GetResult()
        {
            // The index comes from the parent model's GetRandom, given the table length. Dispose
            // nulls the parent, so this must not be called after disposal.
            return _Choices[_ParentGameModel.GetRandom(_Choices.Count)];
        }

        public int[] GetResult(int choice)
        {
            if (choice < 0 ||choice >= _Choices.Count)
            {
                throw new ArgumentOutOfRangeException(string.Format("{0} is out of range of picktable: {1}",choice,Name));
            }
            return _Choices[choice];
        }

        public int TableLength { get {
            return _Choices.Count;
        }}
    }
}
