/*
 * Maps layer names to Z values read from a comma-separated list in a layout file's registered
 * node.
 */
using System;
using System.Collections.Generic;

namespace Kraken.Core.Layout
{
	public static class LayoutOrders
	{
		private readonly static Dictionary<string, int> _ZOrders = new Dictionary<string, int>();

		public static void Init(string directory, string name, int difference = 5)
		{
		    _ZOrders.Clear();

		    LayoutIo.LoadXML(directory + name + ".xml", true);

			// The file must register a node whose ReferenceName equals name.
			string[] types = LayoutIo.GetLoadedNode(name).Value.Split(new[] {','});

			int i = 0;
			foreach (string t in types)
			{
				// Values start at difference, not 0. "A, B, C" with 5 gives 5, 10 and 15. A
				// repeated name throws.
				_ZOrders.Add(t.Trim(), i += difference);
			}
		}

		public static int GetZValue(string layer)
		{
			if(!_ZOrders.ContainsKey(layer))
			{
				throw new ArgumentException(String.Format("Z value {0} does not exist", layer));
			}

			return _ZOrders[layer];
		}
	}
}
