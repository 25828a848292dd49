/*
 * Builds the streak feature's reel set from the StreakReelSet layout node: seven image-backed
 * symbols, three StreakReels, and for each reel a band taken from the game model. The symbol
 * definitions are keyed by the feature's symbol list in order, and the same definitions are handed
 * to every reel. Reels are set on the base before Init runs, and the Z order is applied last.
 */
using Kraken.Core;
using Kraken.Core.Audio;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Animation;
using Kraken.Core.Graphics.Animation.Actions;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Input;
using Kraken.Core.Layout;
using CS.Core.GameClasses.Controller;
using CS.Core.GameClasses.Objects.Map;
using Kraken.Core.GameLogic;
using Kraken.Core.GameLogic.Reels;
using Kraken.GameModel;
using OpenTK;

namespace CS.Core.GameClasses.Objects
{
    public class StreakReelSet : Kraken.Core.GameLogic.Reels.ReelSet
    {
        /// <summary>
        /// Number of reels the constructor creates.
        /// </summary>
        public const int REEL_WIDTH = 3;

        private const string SYMBOL_ROOT = "Graphics/StreakFeature/Symbols/";

        public StreakReelSet() : base(LayoutIo.GetLoadedNode("StreakReelSet"))
        {
            var reels = new Kraken.Core.GameLogic.Reels.Reel[REEL_WIDTH];
            var symbols = new[]
            {
                new Kraken.Core.GameLogic.Reels.Symbol(SYMBOL_ROOT + '1' + ".png", '1'),
                new Kraken.Core.GameLogic.Reels.Symbol(SYMBOL_ROOT + '2' + ".png", '2'),
                new Kraken.Core.GameLogic.Reels.Symbol(SYMBOL_ROOT + '3' + ".png", '3'),
                new Kraken.Core.GameLogic.Reels.Symbol(SYMBOL_ROOT + '4' + ".png", '4'),
                new Kraken.Core.GameLogic.Reels.Symbol(SYMBOL_ROOT + '5' + ".png", '5'),
                new Kraken.Core.GameLogic.Reels.Symbol(SYMBOL_ROOT + '6' + ".png", '6'),
                new Kraken.Core.GameLogic.Reels.Symbol(SYMBOL_ROOT + '7' + ".png", '7'),
            };
            // Replaces any definitions the base already holds; the i-th entry of AllSyms is paired
            // with image i+1, so AllSyms can hold at most seven entries.
            _SymbolDefinitions.Clear();
            for (int i = 0; i < CS.Stats.FeatureDataCollection.StreakSymbols.AllSyms.Length; i++)
            {
                _SymbolDefinitions.Add(CS.Stats.FeatureDataCollection.StreakSymbols.AllSyms[i], symbols[i]);
            }
            foreach (var sym in _SymbolDefinitions)
            {
                sym.Value.LandedOnReel += OnSymbolLandedOnReel;
                // Centres the rotation origin so that any rotation turns the sprite about its
                // middle.
                sym.Value.GetSprite().RotationOrigin = new Vector2(sym.Value.GetSprite().Width / 2.0f,
                    sym.Value.GetSprite().Height / 2.0f);
            }
            for (int i = 0; i < reels.Length; i++)
            {
                reels[i] = new StreakReel(i);
                reels[i].DefineSymbols(_SymbolDefinitions);
                // The model's band string becomes a character array, one symbol key per band
                // position.
                reels[i].SetReelBand(new ReelBand(Game.GameModel.GetStreakReelBand(i).ToCharArray()));
            }
            SetReels(reels);
            Init();
            Z = LayoutOrders.GetZValue("StreakReelSet");
        }

        public void OnSymbolLandedOnReel(Kraken.Core.GameLogic.Reels.Reel reel, Kraken.Core.GameLogic.Reels.Symbol symbol)
        {
        }
    }
}
