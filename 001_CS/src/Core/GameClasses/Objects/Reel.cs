/*
 * Holds up to three symbols for one reel column and the clip rectangle they draw through. ReelSet
 * pushes the clip in through SetClipper, which makes each present symbol rerun its sprite setup;
 * Symbol reads it back through GetClipper. Clearing sends symbols off-screen rather than
 * destroying them at once.
 */
using System;
using System.Linq;
using CS.Stats;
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
using Kraken.GameModel;
using OpenTK;

namespace CS.Core.GameClasses.Objects
{
    public class Reel : GameObject
    {
        public const int SYMBOLS_PER_REEL = 3;

        private Rect _Clipper;

        public int ID;

        public Symbol[] Symbols;

        public Reel(int id) : base(true, false)
        {
            ID = id;
            Symbols = new Symbol[SYMBOLS_PER_REEL];
        }

        /// <summary>
        /// Only slot 0 is checked, so a reel counts as populated as soon as its first symbol is
        /// placed.
        /// </summary>
        public virtual bool Populated { get { return Symbols[0] != null; } }

        public override bool Visible {
            get { return base.Visible; }
            set
            {
                base.Visible = value;
                foreach (Symbol t in Symbols.Where(t => t != null))
                {
                    t.Visible = value;
                }
            }
        }

        public virtual void Clear()
        {
            for (int i = 0; i < Symbols.Length; i++)
            {
                if (Symbols[i] == null) continue;

                // Moving the target 3000 down makes the symbol slide away in its own Update, which
                // disposes it once Y passes 2000; in turbo mode it is disposed here instead.
                Symbols[i].TargetLocation = new Vector2(Symbols[i].TargetLocation.X,
                    Symbols[i].TargetLocation.Y + 3000);
                if (Game.TurboActive) Symbols[i].Dispose();
                Symbols[i] = null;
            }
        }

        public override void Dispose()
        {
            Clear();
        }

        public virtual Rect GetClipper()
        {
            return _Clipper;
        }

        public virtual bool IsSymbolsInMotion()
        {
            // A symbol counts as moving while either velocity exceeds 0.001 in magnitude;
            // Symbol.Update zeroes both on arrival.
            return
                Symbols.Where(a => a != null)
                    .Any(a => Math.Abs(a.GetYVelocity()) > 0.001f || Math.Abs(a.GetXVelocity()) > 0.001f);
        }

        public virtual void SetClipper(Rect newClipper)
        {
            _Clipper = newClipper;
            foreach (Symbol t in Symbols.Where(t => t != null))
            {
                t.TriggerClipperUpdate();
            }
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            //UNUSED
        }
    }
}
