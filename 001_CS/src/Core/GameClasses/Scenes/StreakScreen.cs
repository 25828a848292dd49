/*
 * Builds a streak-feature scene from sprites and a crank that are already in the scene layout. It
 * adds only a copy of the main map background. For each of seven symbol kinds, it gathers three
 * symbol sprites and three glow sprites by name into public arrays, indexed 0 to 2 for names
 * ending 1 to 3. Update does nothing, so the scene has no per-frame logic of its own; its public
 * fields are the handles for changing what it shows.
 */
using System;
using CS.Core.GameClasses.Objects;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Input;
using Kraken.Core.Layout;

namespace CS.Core.GameClasses.Scenes
{
    public class StreakScreen : Scene
    {
        /// <summary>
        /// Passed to FeatureCrank as its hold time.
        /// </summary>
        private const float CRANK_HOLD_TIME = 500; // Milliseconds
        public readonly Sprite[] BellGlowSprites;
        public readonly Sprite[] BellSprites;
        public readonly Sprite[] CherryGlowSprites;
        public readonly Sprite[] CherrySprites;
        public readonly FeatureCrank Crank;
        public readonly Sprite EndOfFeatureOn;
        public readonly Sprite MapBg;
        public readonly Sprite[] OrangeGlowSprites;
        public readonly Sprite[] OrangeSprites;
        public readonly Sprite[] PlumGlowSprites;
        public readonly Sprite[] PlumSprites;
        public readonly Sprite[] StrawberryGlowSprites;
        public readonly Sprite[] StrawberrySprites;
        public readonly Sprite[] WatermelonGlowSprites;
        public readonly Sprite[] WatermelonSprites;
        public Sprite ButtonBg;
        public Button SpinButton;
        public readonly Sprite TomatoBg;
        public readonly Sprite[] TomatoGlowSprites;
        public readonly Sprite[] TomatoSprites;
        public TextPrinter TotalBankText;

        public StreakScreen()
            : base("StreakScreen")
        {
            // CRANK
            Crank = new FeatureCrank(GetSpriteFromScene("StreakCrankHandle"), GetSpriteFromScene("StreakCrankBall"),
                                     CRANK_HOLD_TIME);
            AddObjectToScene(Crank);

            // Background
            MapBg = new Sprite
                        {
                            Texture = Game.MainSceneInstance.MapBackground.Texture,
                            Z = LayoutOrders.GetZValue("StreakBackground"),

                            ParentAnchor = Anchor.GetAnchorByName("StreakScreenRoot"),
                            YOffset = -180,
                            ScaleX = Game.MainSceneInstance.MapBackground.ScaleX,
                            ScaleY = Game.MainSceneInstance.MapBackground.ScaleY
                        };
            MapBg.Visible = true;
            AddObjectToScene(MapBg);
            // Symbols
            BellSprites = new Sprite[3];
            BellSprites[0] = GetSpriteFromScene("StreakBell1");
            BellSprites[1] = GetSpriteFromScene("StreakBell2");
            BellSprites[2] = GetSpriteFromScene("StreakBell3");

            BellGlowSprites = new Sprite[3];
            BellGlowSprites[0] = GetSpriteFromScene("StreakBellGlow1");
            BellGlowSprites[1] = GetSpriteFromScene("StreakBellGlow2");
            BellGlowSprites[2] = GetSpriteFromScene("StreakBellGlow3");

            StrawberrySprites = new Sprite[3];
            StrawberrySprites[0] = GetSpriteFromScene("StreakStrawberry1");
            StrawberrySprites[1] = GetSpriteFromScene("StreakStrawberry2");
            StrawberrySprites[2] = GetSpriteFromScene("StreakStrawberry3");

            StrawberryGlowSprites = new Sprite[3];
            StrawberryGlowSprites[0] = GetSpriteFromScene("StreakStrawberryGlow1");
            StrawberryGlowSprites[1] = GetSpriteFromScene("StreakStrawberryGlow2");
            StrawberryGlowSprites[2] = GetSpriteFromScene("StreakStrawberryGlow3");

            WatermelonSprites = new Sprite[3];
            WatermelonSprites[0] = GetSpriteFromScene("StreakWatermelon1");
            WatermelonSprites[1] = GetSpriteFromScene("StreakWatermelon2");
            WatermelonSprites[2] = GetSpriteFromScene("StreakWatermelon3");

            WatermelonGlowSprites = new Sprite[3];
            WatermelonGlowSprites[0] = GetSpriteFromScene("StreakWatermelonGlow1");
            WatermelonGlowSprites[1] = GetSpriteFromScene("StreakWatermelonGlow2");
            WatermelonGlowSprites[2] = GetSpriteFromScene("StreakWatermelonGlow3");

            PlumSprites = new Sprite[3];
            PlumSprites[0] = GetSpriteFromScene("StreakPlum1");
            PlumSprites[1] = GetSpriteFromScene("StreakPlum2");
            PlumSprites[2] = GetSpriteFromScene("StreakPlum3");

            PlumGlowSprites = new Sprite[3];
            PlumGlowSprites[0] = GetSpriteFromScene("StreakPlumGlow1");
            PlumGlowSprites[1] = GetSpriteFromScene("StreakPlumGlow2");
            PlumGlowSprites[2] = GetSpriteFromScene("StreakPlumGlow3");

            OrangeSprites = new Sprite[3];
            OrangeSprites[0] = GetSpriteFromScene("StreakOrange1");
            OrangeSprites[1] = GetSpriteFromScene("StreakOrange2");
            OrangeSprites[2] = GetSpriteFromScene("StreakOrange3");

            OrangeGlowSprites = new Sprite[3];
            OrangeGlowSprites[0] = GetSpriteFromScene("StreakOrangeGlow1");
            OrangeGlowSprites[1] = GetSpriteFromScene("StreakOrangeGlow2");
            OrangeGlowSprites[2] = GetSpriteFromScene("StreakOrangeGlow3");

            CherrySprites = new Sprite[3];
            CherrySprites[0] = GetSpriteFromScene("StreakCherry1");
            CherrySprites[1] = GetSpriteFromScene("StreakCherry2");
            CherrySprites[2] = GetSpriteFromScene("StreakCherry3");

            CherryGlowSprites = new Sprite[3];
            CherryGlowSprites[0] = GetSpriteFromScene("StreakCherryGlow1");
            CherryGlowSprites[1] = GetSpriteFromScene("StreakCherryGlow2");
            CherryGlowSprites[2] = GetSpriteFromScene("StreakCherryGlow3");

            TomatoBg = GetSpriteFromScene("TomatoBackground");
            // The tomato background's layer is reset to the streak boxes layer rather than left at
            // the layout's value.
            TomatoBg.SetZ(LayoutOrders.GetZValue("StreakBoxes"));
            TomatoSprites = new Sprite[3];
            TomatoSprites[0] = GetSpriteFromScene("StreakTomato1");
            TomatoSprites[1] = GetSpriteFromScene("StreakTomato2");
            TomatoSprites[2] = GetSpriteFromScene("StreakTomato3");

            TomatoGlowSprites = new Sprite[3];
            TomatoGlowSprites[0] = GetSpriteFromScene("StreakTomatoGlow1");
            TomatoGlowSprites[1] = GetSpriteFromScene("StreakTomatoGlow2");
            TomatoGlowSprites[2] = GetSpriteFromScene("StreakTomatoGlow3");

            // Read from the scene by name like the symbols; showing or hiding it is done through
            // this public field.
            EndOfFeatureOn = GetSpriteFromScene("StreakEndFeatureOnText");
        }

        /// <summary>
        /// Left empty on purpose: the scene changes nothing per frame, and the crank and sprites
        /// are driven through the public fields.
        /// </summary>
        public override void Update(TimeSpan timeSinceLastUpdate)
        {
        }
    }
}
