/*
 * Shows a rotating list of messages in the MainTextBox layout area and switches between them with
 * a fade. Update runs a four-state cycle: FADEOUT lowers alpha to 0, CHANGE swaps in the current
 * entry and colour while the text is invisible, FADEIN raises alpha to 1, and STATIC waits 2.5
 * seconds before moving to the next entry. Both SetText overloads replace the list and restart the
 * cycle with a fade-out. A single-entry list stays on screen, because advancing leaves the index
 * unchanged.
 */
using Kraken.Core;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Layout;
using CS.Core.GameClasses.Controller;
using Kraken.Core.GameLogic;
using System;
using System.Collections.Generic;

namespace CS.Core.GameClasses.Objects
{
    public class TextBox : GameObject
    {
        private readonly List<string> _DisplayedText;
        /// <summary>
        /// Time spent fading also counts toward this interval, since the timer advances in every
        /// state.
        /// </summary>
        private readonly TimeSpan _TextChangeRate = TimeSpan.FromSeconds(2.5f);

        private Container _Container;

        private Colour _TextColour = Colour.White;
        private TimeSpan _TimeSinceLastChange = TimeSpan.Zero;

        private DisplayStates _CurrentDisplayState;
        private int _DisplayedTextID;
        private TextPrinter _TextPrinter;

        public TextBox() : base("TextBox")
        {
            // Starts with one empty entry at alpha 0 in STATIC, so nothing shows until SetText
            // starts a fade.
            _DisplayedText = new List<string> {""};
            _Container = Container.GetContainerByName("MainTextBox");
            _TextPrinter = new TextPrinter(LayoutOrders.GetZValue("MainTextBox"), "Graphics/Fonts/JovialFont")
            {
                TextContainer = _Container,
                Width = _Container.Width,
                Height = _Container.Height,
                Alpha = 0,
                Scale = 0.7f,
                HorizontalAlign = Sprite.HorizontalAlignment.CENTER,
                VerticalAlign = Sprite.VerticalAlignment.CENTER,
                Visible = true
            };
            _CurrentDisplayState = DisplayStates.STATIC;
        }

        public string CurrentText
        {
            // Returns an empty string once Dispose has cleared the printer.
            get { if (_TextPrinter != null) return _TextPrinter.Text; return ""; }
        }

        public override void Dispose()
        {
            _TextPrinter.Dispose();
            _TextPrinter = null;
            _Container = null;
            base.Dispose();
        }

        public override void LayoutPositionUpdate(Anchor anchor)
        {
            // Skipped after Dispose, which nulls the container.
            if (_Container == null) return;
            base.LayoutPositionUpdate(anchor);
        }

        public void SetText(string text)
        {
            // This overload replaces the list and fades to the new text straight away.
            _DisplayedText.Clear();
            // The colour last set by the list overload is kept.
            _DisplayedText.Add(text);
            _DisplayedTextID = 0;
            _TimeSinceLastChange = TimeSpan.Zero;
            _CurrentDisplayState = DisplayStates.FADEOUT;
        }

        public void SetText(List<string> text, Colour newColour, bool setToFirst = false, bool updateInstantly = true)
        {
            if (text == null) throw new ArgumentNullException("text");
            // Asking again for the single message already shown changes nothing, so the box does
            // not fade out and back in.
            if (text.Count == 1 && text[0].Equals(_TextPrinter.Text)) return;
            // Otherwise a longer list keeps the current index and state, so the rotation carries
            // on from where it was.
            if (setToFirst || text.Count == 1)
            {
                _DisplayedTextID = 0;
                _CurrentDisplayState = DisplayStates.FADEOUT;
            }
            _TextColour = newColour;
            _DisplayedText.Clear();
            _DisplayedText.AddRange(text);
            if (updateInstantly)
            {
                _TimeSinceLastChange = TimeSpan.Zero;
                // The index is wrapped into the new list: index 4 with a new list of three becomes
                // 1, and an empty list gives 0.
                _DisplayedTextID = _DisplayedText.Count > 0 ? _DisplayedTextID%_DisplayedText.Count : 0;
                // A fade already under way is left to run; only a static box is pushed into a
                // fade-out.
                if (_CurrentDisplayState == DisplayStates.STATIC)
                {
                    _CurrentDisplayState = DisplayStates.FADEOUT;
                }
            }
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            _TimeSinceLastChange += timeSinceLastUpdate;
            switch (_CurrentDisplayState)
            {
                case DisplayStates.FADEIN:
                    // Alpha moves by 0.1 per 15 ms, so with 15 ms frames a full fade takes ten
                    // frames, about 150 ms.
                    _TextPrinter.Alpha += 0.1f*(float) (timeSinceLastUpdate.TotalMilliseconds/15.0);
                    if (_TextPrinter.Alpha >= 1)
                    {
                        _TextPrinter.Alpha = 1;
                        _CurrentDisplayState = DisplayStates.STATIC;
                    }
                    return;
                case DisplayStates.STATIC:
                    if (_TimeSinceLastChange > _TextChangeRate)
                    {
                        int prevText = _DisplayedTextID;
                        _TimeSinceLastChange = TimeSpan.Zero;
                        if (_DisplayedText.Count > 0)
                        {
                            _DisplayedTextID = (_DisplayedTextID + 1)%_DisplayedText.Count;
                        }
                        else
                        {
                            _DisplayedTextID = 0;
                        }
                        // With a single entry the index stays 0, so no fade happens and the text
                        // remains.
                        if (prevText != _DisplayedTextID)
                        {
                            _CurrentDisplayState = DisplayStates.FADEOUT;
                        }
                    }
                    return;
                case DisplayStates.FADEOUT:
                    _TextPrinter.Alpha -= 0.1f*(float) (timeSinceLastUpdate.TotalMilliseconds/15.0);
                    if (_TextPrinter.Alpha <= 0)
                    {
                        _TextPrinter.Alpha = 0;
                        _CurrentDisplayState = DisplayStates.CHANGE;
                    }
                    return;
                case DisplayStates.CHANGE:
                    _CurrentDisplayState = DisplayStates.FADEIN;
                    // Guards against a list that has shrunk since the index was set; with an empty
                    // list the old text stays and fades back in.
                    if (_DisplayedTextID >= _DisplayedText.Count) _DisplayedTextID = 0;
                    if (_DisplayedText.Count > 0)
                    {
                        _TextPrinter.Text = _DisplayedText[_DisplayedTextID];
                        _TextPrinter.Colour = _TextColour;
                    }
                    return;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        #region Nested type: DisplayStates

        private enum DisplayStates
        {
            FADEIN,
            STATIC,
            FADEOUT,
            CHANGE
        }

        #endregion
    }
}
