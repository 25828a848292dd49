/*
 * Holds two ordered lists of reel bands, real and fake, loaded from XML or added in code. Callers
 * read bands by index or as copies of the lists, and can replace or remove them. Copy builds a new
 * set of the same runtime type, with each band copied.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Kraken.Core.GameLogic;


namespace Kraken.GameModel
{
    public class ReelBandSet : ParsedObject
    {
        protected readonly List<ReelBand> _Bands = new List<ReelBand>();
        protected readonly List<ReelBand> _FakeBands = new List<ReelBand>();
       
       

       
        public ReelBandSet(string uniqueName = null)
            : base(uniqueName)
        {
        }

        /// <summary>
        /// Every descendant is checked, so reelband or fakereelband elements at any depth are
        /// collected in document order; each element's characters become one band's symbols.
        /// </summary>
        internal ReelBandSet(XElement xmlNode) : base(xmlNode)
        {
         foreach (var band in xmlNode.Descendants())
            {   
                switch (band.Name.ToString().ToLowerInvariant())
                {
                    case "reelband":
                        _Bands.Add(new ReelBand(band.Value.ToCharArray()));
                        break;
                    case "fakereelband":
                        _FakeBands.Add(new ReelBand(band.Value.ToCharArray()));
                        break;
                }
            }
        }

       
        /// <summary>
        /// Bands, GetBands and GetFakeBands return new containers, so changing them does not alter
        /// the set, though the ReelBand objects inside are shared.
        /// </summary>
        public ReelBand[] Bands {
            get { return _Bands.ToArray(); }
        }
       

        public ReelBand GetRealBand(int id)
        {
            if (id < 0 || id >= _Bands.Count)
            {
                throw new ArgumentOutOfRangeException("id");
            }
            return _Bands[id];
        }
        public ReelBand GetFakeBand(int id)
        {
            if (id < 0 || id >= _FakeBands.Count)
            {
                throw new ArgumentOutOfRangeException("id");
            }
            return _FakeBands[id];
        }


        public int AddRealReelBand(ReelBand band)
        {
            if (band == null || band.Length ==0)
            {
                throw new ArgumentNullException("band");
            }
            _Bands.Add(band);
            return band.Length - 1;
        }
        public int AddFakeReelBand(ReelBand band)
        {
            if (band == null || band.Length == 0)
            {
                throw new ArgumentNullException("band");
            }
            _FakeBands.Add(band);
            return band.Length - 1;
        }
        public List<ReelBand> GetBands()
        {
            return new List<ReelBand>(_Bands);
        }

        public List<ReelBand> GetFakeBands()
        {
            return new List<ReelBand>(_FakeBands);
        }

        /// <summary>
        /// position must be an existing index in the chosen list; otherwise the list indexer throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public void SetReelband(int position, bool real, ReelBand newBand)
        {
            if (real)
            {
                _Bands[position] = newBand;
                return;
            }
            
            _FakeBands[position] = newBand;
        }


        /// <summary>
        /// Removes the first matching occurrence from both lists, so a band present in each is
        /// dropped from each.
        /// </summary>
        public void RemoveBand(ReelBand bandToRemove)
        {
            _Bands.Remove(bandToRemove);
            _FakeBands.Remove(bandToRemove);
        }




		public ReelBandSet Copy()
		{
			// Derived types must expose a public constructor taking a single string, since the
			// copy is built through Activator with an empty name.
			var rdbs = (ReelBandSet)Activator.CreateInstance(GetType(), new object[]{string.Empty});
			foreach (var rb in _Bands)
			{
				rdbs.AddRealReelBand(rb.Copy());
			}
			foreach (var rb in _FakeBands)
			{
				rdbs.AddFakeReelBand(rb.Copy());
			}
			return rdbs;
		}
	}
}
