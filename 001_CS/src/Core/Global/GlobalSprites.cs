/*
 * Loads and releases the symbol and forcer sprites, which are held as shared static fields.
 * GenerateSprites creates each sprite from an image path and then gathers the ten normal-size
 * symbols into SymbolSpritesArray. Dispose releases every sprite that GenerateSprites created and
 * clears the array. The two calls must run in that order, because Dispose calls a method on every
 * field and would throw a NullReferenceException if any field were still null.
 */
using Kraken.Core.Graphics.Sprites;

namespace CS.Core.Global
{
    public static class GlobalSprites
    {
        #region Symbols

        /// <summary>
        /// Prefix that GenerateSprites joins to the NormalSymbols/ or BigSymbols/ file names.
        /// </summary>
        private const string SYMBOL_ROOT = "Graphics/GameWide/Symbols/";

        /// <summary>
        /// Big versions of the ten symbols, loaded from BigSymbols and released together with the
        /// normal set, but never placed in SymbolSpritesArray.
        /// </summary>
        public static Sprite LargeSymBell;

        public static Sprite LargeSymBlueSeven;
        public static Sprite LargeSymCherry;

        public static Sprite LargeSymFeature;
        public static Sprite LargeSymLemon;
        public static Sprite LargeSymMelon;
        public static Sprite LargeSymOrange;
        public static Sprite LargeSymPlum;
        public static Sprite LargeSymRedStar;
        public static Sprite LargeSymStrawberry;
        /// <summary>
        /// Normal-size symbols, the only ones collected into SymbolSpritesArray.
        /// </summary>
        public static Sprite SymBell;

        public static Sprite SymBlueSeven;
        public static Sprite SymCherry;

        public static Sprite SymFeature;
        public static Sprite SymLemon;
        public static Sprite SymMelon;
        public static Sprite SymOrange;
        public static Sprite SymPlum;
        public static Sprite SymRedStar;
        public static Sprite SymStrawberry;
        /// <summary>
        /// Ordered cherry, orange, lemon, plum, strawberry, melon, red star, blue seven, bell,
        /// feature, so index 0 is SymCherry and index 9 is SymFeature; reordering the initializer
        /// changes which sprite every index returns.
        /// </summary>
        public static Sprite[] SymbolSpritesArray;

        /// <summary>
        /// Unlike the symbols, these come from the System pixel images and pass an extra true
        /// argument to the Sprite constructor.
        /// </summary>
        public static Sprite ForcerBackgroundSprite;
        public static Sprite ForcerButtonSprite;

        #endregion

        public static void Dispose()
        {
            SymFeature.Dispose();
            SymBell.Dispose();
            SymBlueSeven.Dispose();
            SymRedStar.Dispose();
            SymMelon.Dispose();
            SymStrawberry.Dispose();
            SymPlum.Dispose();
            SymLemon.Dispose();
            SymOrange.Dispose();
            SymCherry.Dispose();

            LargeSymFeature.Dispose();
            LargeSymBell.Dispose();
            LargeSymBlueSeven.Dispose();
            LargeSymRedStar.Dispose();
            LargeSymMelon.Dispose();
            LargeSymStrawberry.Dispose();
            LargeSymPlum.Dispose();
            LargeSymLemon.Dispose();
            LargeSymOrange.Dispose();
            LargeSymCherry.Dispose();

            ForcerBackgroundSprite.Dispose();
            ForcerButtonSprite.Dispose();

            // Only the array is cleared here; the individual fields still refer to the disposed
            // sprites until GenerateSprites assigns new ones.
            SymbolSpritesArray = null;
        }

        /// <summary>
        ///     Populates all the sprites.
        /// </summary>
        public static void GenerateSprites()
        {

            SymFeature = new Sprite(SYMBOL_ROOT + "NormalSymbols/Feature.png", 0, 0);
            SymBell = new Sprite(SYMBOL_ROOT + "NormalSymbols/Bell.png", 0, 0);
            SymBlueSeven = new Sprite(SYMBOL_ROOT + "NormalSymbols/Seven.png", 0, 0);
            SymRedStar = new Sprite(SYMBOL_ROOT + "NormalSymbols/Star.png", 0, 0);
            SymMelon = new Sprite(SYMBOL_ROOT + "NormalSymbols/Melon.png", 0, 0);
            SymStrawberry = new Sprite(SYMBOL_ROOT + "NormalSymbols/Strawberry.png", 0, 0);
            SymPlum = new Sprite(SYMBOL_ROOT + "NormalSymbols/Plum.png", 0, 0);
            SymLemon = new Sprite(SYMBOL_ROOT + "NormalSymbols/Lemon.png", 0, 0);
            SymOrange = new Sprite(SYMBOL_ROOT + "NormalSymbols/Orange.png", 0, 0);
            SymCherry = new Sprite(SYMBOL_ROOT + "NormalSymbols/Cherry.png", 0, 0);

            LargeSymFeature = new Sprite(SYMBOL_ROOT + "BigSymbols/BigFeature.png", 0, 0);
            LargeSymBell = new Sprite(SYMBOL_ROOT + "BigSymbols/BigBell.png", 0, 0);
            LargeSymBlueSeven = new Sprite(SYMBOL_ROOT + "BigSymbols/BigSeven.png", 0, 0);
            LargeSymRedStar = new Sprite(SYMBOL_ROOT + "BigSymbols/BigStar.png", 0, 0);
            LargeSymMelon = new Sprite(SYMBOL_ROOT + "BigSymbols/BigMelon.png", 0, 0);
            LargeSymStrawberry = new Sprite(SYMBOL_ROOT + "BigSymbols/BigStrawberry.png", 0, 0);
            LargeSymPlum = new Sprite(SYMBOL_ROOT + "BigSymbols/BigPlum.png", 0, 0);
            LargeSymLemon = new Sprite(SYMBOL_ROOT + "BigSymbols/BigLemon.png", 0, 0);
            LargeSymOrange = new Sprite(SYMBOL_ROOT + "BigSymbols/BigOrange.png", 0, 0);
            LargeSymCherry = new Sprite(SYMBOL_ROOT + "BigSymbols/BigCherry.png", 0, 0);

            // These two paths lie outside SYMBOL_ROOT and have no file extension, and these are
            // the only sprites that pass true as the fourth constructor argument.
            ForcerBackgroundSprite = new Sprite("System/WhitePixel", 0, 0, true);
            ForcerButtonSprite = new Sprite("System/BlackPixel", 0, 0, true);

            // Built only after all ten normal sprites are assigned; Dispose releases them through
            // the fields, not through this array.
            SymbolSpritesArray = new[]
                                 {
                                     SymCherry,
                                     SymOrange,
                                     SymLemon,
                                     SymPlum,
                                     SymStrawberry,
                                     SymMelon,
                                     SymRedStar,
                                     SymBlueSeven,
                                     SymBell,
                                     SymFeature
                                 };
        }
    }
}
