/*
 * Places one group of three Reels on screen, chosen by an id that indexes four parallel offset
 * tables, so the id must be 0 to 3. The clip rectangle is built from those tables on first use and
 * cached. The constructor hands it to every reel, centres a score label on it and lays a dimming
 * sprite over it. FadeInScore and FadeOutScore animate the label and the dimmer together, keeping
 * handles to the running actions so that a fade-out can cancel whatever is still playing.
 */
using System;
using System.Linq;
using Kraken.Core;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Animation;
using Kraken.Core.Graphics.Animation.Actions;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Input;
using Kraken.Core.Layout;
using CS.Core.GameClasses.Objects.Map;
using Kraken.Core.GameLogic;
using OpenTK;

namespace CS.Core.GameClasses.Objects
{
    public class ReelSet : GameObject
    {
        public const int REELCOUNT = 3;
        /// <summary>
        /// Parallel tables indexed by set id: clipper widths and Y, then set position X and Y, four
        /// entries each.
        /// </summary>
        private static readonly int[] _MainReelSetsClipperWidths = new[] {312, 314, 312, 313};
        private static readonly int[] _MainReelSetsClipperYOffsets = new[] {558, 558, 558, 558};
        private static readonly int[] _MainReelSetsXOffsets = new[] {97, 570, 1042, 1513};
        private static readonly int[] _MainReelSetsYOffsets = new[] {561, 561, 561, 561};

        /// <summary>
        /// Handles to running alpha actions; each completion callback nulls its own field, so a
        /// non-null value means that fade is still in progress.
        /// </summary>
        private TAction _ScoreFade;
        private TAction _ScoreBgFade;

        public readonly Sprite FadeSprite;
        public readonly int Id;

        public readonly Reel[] Reels;
        public readonly TextPrinter ScoreText;

        private Rect _ClipperRect;

        public ReelSet(int id) : base(true, false)
        {
            Position = new Vector2(_MainReelSetsXOffsets[id], _MainReelSetsYOffsets[id]);
            Id = id;
            Reels = new Reel[REELCOUNT];
            for (int i = 0; i < REELCOUNT; i++)
            {
                Reels[i] = new Reel(i);
                // The first call builds and caches the rect, so all three reels receive the same
                // Rect instance.
                Reels[i].SetClipper(GetClipper());
            }
            // Centred on the clipper: for id 0 this gives X = 97 + 312/2 = 253 and Y = 558 + 290/2
            // = 703.
            ScoreText = new TextPrinter(LayoutOrders.GetZValue("ReelText"), "Graphics/Fonts/OutlinedFont")
            {
                X = GetClipper().X + GetClipper().Width/2,
                Y = GetClipper().Y + GetClipper().Height/2,
                Text = "0",
                HorizontalAlign = Sprite.HorizontalAlignment.CENTER,
                VerticalAlign = Sprite.VerticalAlignment.CENTER,
                Colour = new Colour(1, 1, 0, 0),
                Visible = true
            };
            AddSprite(ScoreText);

            // Starts fully transparent; FadeInScore raises it to 0.7 alpha to dim the reels behind
            // the score.
            FadeSprite = new Sprite(LayoutOrders.GetZValue("ReelFader"), "System/BlackPixel")
            {
                X = GetClipper().X,
                Y = GetClipper().Y,
                Width = GetClipper().Width,
                Height = GetClipper().Height,
                Alpha = 0,
                Visible = true
            };
            AddSprite(FadeSprite);
        }

        public bool Full
        {
            // Only the last reel is checked, and through Populated only its first slot.
            get { return Reels[REELCOUNT - 1].Populated; }
        }

        public override bool Visible
        {
            get { return base.Visible; }
            set
            {
                base.Visible = value;
                foreach (Reel t in Reels.Where(a => a != null))
                {
                    t.Visible = value;
                }
            }
        }

        public void FadeInScore()
        {
            _ScoreFade = AnimationController.AddAlphaAction(ScoreText, 0.0f, 1.0f, 0.3f, TAction.AnimType.LINEAR,
                delegate { _ScoreFade = null; });
            _ScoreBgFade = AnimationController.AddAlphaAction(FadeSprite, 0.0f, 0.7f, 0.3f, TAction.AnimType.LINEAR,
                delegate { _ScoreBgFade = null; });
        }

        public void FadeOutScore()
        {
            // Any fade still in progress is cancelled and its handle cleared before the outgoing
            // fade starts.
            if (_ScoreBgFade != null) _ScoreBgFade.Cancel();
            _ScoreBgFade = null;
            if (_ScoreFade != null) _ScoreFade.Cancel();
            _ScoreFade = null;
            // In turbo mode both sprites are hidden at once instead of animating, leaving no
            // action handles behind.
            if (Game.TurboActive)
            {
                ScoreText.Alpha = 0;
                FadeSprite.Alpha = 0;
                return;
            }
            _ScoreFade = AnimationController.AddAlphaAction(ScoreText, 1.0f, 0.0f, 0.3f, TAction.AnimType.LINEAR,
                delegate { _ScoreFade = null; });
            _ScoreBgFade = AnimationController.AddAlphaAction(FadeSprite, 0.7f, 0.0f, 0.3f, TAction.AnimType.LINEAR,
                delegate { _ScoreBgFade = null; });
        }

        public override void Dispose()
        {
            foreach (Reel reel in Reels)
            {
                reel.Dispose();
            }
        }

        public Rect GetClipper()
        {
            // Built once and cached, with height fixed at 290 for every set; for example, id 1
            // gives Rect(570, 558, 314, 290).
            return _ClipperRect ??
                   (_ClipperRect =
                       new Rect(_MainReelSetsXOffsets[Id], _MainReelSetsClipperYOffsets[Id],
                           _MainReelSetsClipperWidths[Id], 290));
        }

        ///Update called once per frame, time since last update is tracked via the TimeSpan variable
        public override void Update(TimeSpan timeSinceUpdate)
        {
            //UNUSED
        }
    }
}
