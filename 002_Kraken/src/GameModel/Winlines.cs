/*
 * Stores winline shapes: each is an int array with one entry per reel, giving the row index read
 * on that reel, as LineWinsHandler uses it. Shapes come from code or from XML width and data
 * elements, and can be read, replaced, added or removed by index. SetWidth resizes every stored
 * shape to the new width.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Kraken.Core.GameLogic;

namespace Kraken.GameModel
{
    public class Winlines : ParsedObject
    {
        protected int _Width;

        protected List<int[]> _WinLineShapes;

        /// <summary>
        /// this winline object can be used to create traditional lines on the reelbands. the grid is puzzled together from X (width) amounts of arrays.
        /// </summary>
        /// <param name="winLines">The new winlines</param>
        /// <param name="width">the number of reels each line spans.</param>
        public Winlines(string uniqueName, IEnumerable<int[]> winLines, int width) : base(uniqueName)
		{
			// A null name is replaced with a new GUID string.
			if (uniqueName == null) uniqueName = Guid.NewGuid().ToString();
			Name = uniqueName;
            _WinLineShapes = winLines != null ? winLines.ToList() : new List<int[]>();

            _Width = width;
        }

	    
        internal Winlines(XElement xmlNode) : base(xmlNode)
        {
			
			foreach (var position in xmlNode.Descendants())
			{
				string nt = position.Name.ToString().ToLowerInvariant();

				switch (nt)
				{
					case "width":
						_Width = int.Parse(position.Value);
						break;
					case "data":
						// Only line elements under data are taken; each holds comma-separated row
						// indices, so "1,1,1,1,1" becomes [1, 1, 1, 1, 1].
						var tempWinlineVals = position.Descendants().Cast<XElement>().Where(cn => cn.Name.ToString().ToLowerInvariant().Equals("line")).Select(cn => cn.Value).ToList();

						_WinLineShapes = new List<int[]>();
						var i = 0;
						
						for (; i < tempWinlineVals.Count; i++)
						{
							var nodes = tempWinlineVals[i].Split(',');
							_WinLineShapes.Add(new int[nodes.Length]);
							for (var j = 0; j < nodes.Length; j++)
							{
								_WinLineShapes[i][j] = int.Parse(nodes[j]);
							}
						}

						tempWinlineVals.Clear();
						break;
				}
			}
			
        }

        public virtual int[][] GetLines()
        {
            // Returns null when no data element was parsed; otherwise it returns a new array over
            // the same line arrays.
            return _WinLineShapes?.ToArray();
        }
        public virtual int GetCount()
        {
            return _WinLineShapes.Count;
        }
        public virtual int[] GetLine(int id)
        {
            if (id < 0 || id >= _WinLineShapes.Count)
            {
                throw new ArgumentOutOfRangeException("id");
            }
            return _WinLineShapes[id];
        }
        public virtual void SetLine(int id, int[] winline)
        {
            if (id < 0 || id >= _WinLineShapes.Count)
            {
                throw new ArgumentOutOfRangeException("id");
            }
            _WinLineShapes[id] = winline;
        }
        public void ReplaceWinlines(IEnumerable<int[]> newWinlines)
        {
            // Copies the sequence into a new list; the width is not changed, so lines of other
            // lengths are kept as they are.
            _WinLineShapes = new List<int[]>(newWinlines);
        }
        /// <summary>
        /// Pads or truncates each shape to _Width, filling new slots with 0: at width 3,
        /// [1,0,2,2,1] becomes [1,0,2], and at width 5, [1,0,2] becomes [1,0,2,0,0].
        /// </summary>
        private void ReshapeArray()
        {
            var newStack = new List<int[]>();
            for (var i = 0; i < _WinLineShapes.Count; i++)
            {
                newStack.Add(new int[_Width]);//i = height
            }
            for (var i = 0; i < _WinLineShapes.Count; i++)
            {
                if (_WinLineShapes == null) break;
                for (var j = 0; j < _Width; j++)
                {
                    if (_WinLineShapes.Count > i && _WinLineShapes[i].Length > j)
                    {
                        newStack[i][j] = _WinLineShapes[i][j];
                    }
                }
            }
            _WinLineShapes = newStack;
        }

        /// <summary>
        /// The line is stored as given; the return value is its index in the list.
        /// </summary>
        public virtual int AddWinline(int[] newline)
        {
            _WinLineShapes.Add(newline);
            return _WinLineShapes.Count - 1;
        }
        public virtual void RemoveWinLine(int id)
        {
            _WinLineShapes.RemoveAt(id);
        }
        public virtual int GetWidth()
        {
            return _Width;
        }
        public virtual void SetWidth(int newWidth)
        {
            _Width = newWidth;
            ReshapeArray();
        }
    }
}
