using System;
using System.Collections.Generic;

namespace CS.Stats
{
    /// <summary>
    /// The streak feature won by a feature line in one reel set: the spins drawn for it by
    /// FeatureDataCollection and the total they add to that set.
    /// </summary>
    public class FeatureModel : IDisposable
    {
        public readonly int ReelSet;
        public List<FeatureSpin> FeatGameData;
        public readonly int TotalFeatureWin;

        public FeatureModel(int reelSet)
        {
            ReelSet = reelSet;
            FeatureData data = FeatureDataCollection.GetGameFeatureData();
            FeatGameData = data.Spins;
            TotalFeatureWin = data.AwardValue;
        }

        public void Dispose()
        {
            FeatGameData = null;
        }
    }
}
