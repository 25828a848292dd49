/*
 * Runs the in-game help as a carousel of ten pages that slide sideways inside a clipped area.
 * OnEnter loads the help asset packs and shifts the global offset. It builds the HelpScreen frame,
 * wires its Exit, Next and Back buttons, and reads three anchors that set where a page sits at the
 * centre, left and right. Next and Back slide the shown page out and a newly built neighbour in,
 * with buttons disabled until the outgoing slide's completion callback swaps the incoming page
 * into place and disposes the old one. Stepping past either end wraps to the other end, and OnExit
 * releases everything and re-enables the main scene's buttons.
 */
using System.Collections.Generic;
using System.Timers;
using CS.Core.GameClasses.Objects;
using CS.Core.GameClasses.Objects.HelpPages;
using CS.Core.GameClasses.Scenes;
using Kraken;
using Kraken.Core;
using Kraken.Core.Assets;
using Kraken.Core.Audio;
using Kraken.Core.Events;
using static Kraken.Core.Events.Defined.Input;
using Kraken.Core.Graphics.Animation;
using Kraken.Core.Graphics.Animation.Actions;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.GameLogic;
using Kraken.Core.GameLogic.States;
using Kraken.Core.GameLogic.States.BuiltIn;
using Kraken.Core.Input;
using System;
using OpenTK;
using Kraken.Core.Layout;
using Kraken.Core.Platform.Analytics;
using Kraken.Core.Language;

namespace CS.Core.GameClasses.States
{
    /// <summary>
    /// Game state for the help carousel; _CurrentPage is the only navigation state, and every page
    /// object is rebuilt from it by GetNextPage rather than kept.
    /// </summary>
    public class HelpState : GameState
    {
        #region Fields

        /// <summary>
        /// Text scale for page descriptions and labels on every page except the three large labels
        /// on page 2.
        /// </summary>
        private const float BODY_SCALE = .37f;
        /// <summary>
        /// Larger text scale used only for the three left-aligned labels on page 2.
        /// </summary>
        private const float BONUS_SCALE = .5f;
        /// <summary>
        /// Length of one slide, passed as the duration to every AddTranslatableAction call in this
        /// state.
        /// </summary>
        private const float CHANGE_DURATION = .25f;
        private const double FADE_DURATION = 500;
        /// <summary>
        /// Highest page number; GetNextPage has a case for each page from 1 to 10, and Next and
        /// Back wrap between 1 and this value.
        /// </summary>
        private const int NUM_PAGES = 10;

        /// <summary>
        /// Anchor position where the visible page rests; also the position every HelpPage is
        /// constructed with.
        /// </summary>
        private Vector2 _CenterPosition;

        /// <summary>
        /// Clipping height read from the HelpBlackSprite in OnEnter and handed to each new
        /// HelpPage.
        /// </summary>
        private int _ClipperHeight;

        /// <summary>
        /// Clipping width handed to each HelpPage; OnEnter sets it to a fixed 1756.
        /// </summary>
        private int _ClipperWidth;

        /// <summary>
        /// 1-based number of the page shown or sliding in; between a button press and its
        /// completion callback it can briefly be 0 or NUM_PAGES + 1 before being wrapped.
        /// </summary>
        private int _CurrentPage;

        /// <summary>
        /// Page currently on screen; disposed and replaced by _NextHelpScreen when a slide
        /// completes.
        /// </summary>
        private HelpPage _CurrentSprite;

        /// <summary>
        /// Frame holding the Exit, Next and Back buttons and the clipper sprite; created in OnEnter
        /// and disposed in OnExit.
        /// </summary>
        private HelpScreen _CurrentHelpScreen;

        /// <summary>
        /// Off-screen anchor positions used as the start and end points of slides.
        /// </summary>
        private Vector2 _LeftPosition;

        /// <summary>
        /// Page sliding in during a transition; set back to null once the completion callback makes
        /// it current.
        /// </summary>
        private HelpPage _NextHelpScreen;

        private Vector2 _RightPosition;

        #endregion

        #region Constructors

        /// <summary>
        /// Registers the state under the name HelpState; all setup waits for OnEnter.
        /// </summary>
        public HelpState()
            : base("HelpState")
        {

        }

        #endregion

        #region Methods

        /// <summary>
        /// Builds a new HelpPage for the current value of _CurrentPage, not for a page number
        /// passed in, so callers must update _CurrentPage first. Each case localises its title and
        /// labels through LanguageManager and adds the page's image, labels and AddNewLine calls,
        /// each line given a start and an end point. Every call creates a new object that the
        /// caller then owns and disposes.
        /// </summary>
        public HelpPage GetNextPage(Vector2 position)
        {
            switch (_CurrentPage)
            {
                case 1:
                    {
                        HelpPage page = new HelpPage(LanguageManager.GetString("HelpPage1Title"), _CenterPosition, _ClipperWidth, _ClipperHeight);
                        page.AddImage("Graphics/HelpScreen/HelpPage1.png", new Vector2(457, 315));
                        // Description text is placed at half the clipper width, so with the width
                        // 1756 set in OnEnter it sits at x 878.
                        page.AddTextPrinter(LanguageManager.GetString("HelpPage1Desc"), new Vector2(_ClipperWidth / 2, 80), BODY_SCALE);
                        page.AddTextPrinter(LanguageManager.GetString("HelpPage1NextReel"), new Vector2(236, 230), BODY_SCALE);
                        page.AddNewLine(new Vector2(376, 273), new Vector2(547, 365));
                        page.AddTextPrinter(LanguageManager.GetString("HelpPage1Fruit"), new Vector2(715, 195), BODY_SCALE);
                        page.AddNewLine(new Vector2(715, 297), new Vector2(716, 379));
                        page.AddTextPrinter(LanguageManager.GetString("HelpPage1Reelset"), new Vector2(228, 337), BODY_SCALE);
                        page.AddNewLine(new Vector2(369, 423), new Vector2(780, 659));
                        // Labels given Sprite.HorizontalAlignment.LEFT are aligned from their x
                        // coordinate; the others use the text printer's default alignment.
                        page.AddTextPrinter(LanguageManager.GetString("HelpPage1Level"), new Vector2(30, 531), BODY_SCALE, Sprite.HorizontalAlignment.LEFT);
                        page.AddNewLine(new Vector2(396, 556), new Vector2(904, 766));
                        page.AddTextPrinter(LanguageManager.GetString("HelpPage1Stake"), new Vector2(115, 606), BODY_SCALE, Sprite.HorizontalAlignment.LEFT);
                        page.AddNewLine(new Vector2(364, 631), new Vector2(709, 769));
                        page.AddTextPrinter(LanguageManager.GetString("HelpPage1Options"), new Vector2(170, 734), BODY_SCALE);
                        page.AddNewLine(new Vector2(243, 756), new Vector2(472, 786));
                        page.AddTextPrinter(LanguageManager.GetString("HelpPage1Wins"), new Vector2(1331, 195), BODY_SCALE);
                        page.AddNewLine(new Vector2(1014, 297), new Vector2(1010, 386));
                        page.AddTextPrinter(LanguageManager.GetString("HelpPage1Winplan"), new Vector2(1567, 368), BODY_SCALE);
                        page.AddNewLine(new Vector2(1488, 390), new Vector2(1318, 420));
                        page.AddTextPrinter(LanguageManager.GetString("HelpPage1Score"), new Vector2(1573, 520), BODY_SCALE);
                        page.AddNewLine(new Vector2(1443, 541), new Vector2(927, 469));
                        page.AddTextPrinter(LanguageManager.GetString("HelpPage1Credit"), new Vector2(1581, 705), BODY_SCALE);
                        page.AddNewLine(new Vector2(1453, 726), new Vector2(1212, 793));

                        // Only pages 1 and 2 assign the position argument here; the other cases
                        // return with the position given to the constructor, _CenterPosition.
                        page.Position = position;
                        return page;
                    }
                case 2:
                    {
                        HelpPage page = new HelpPage(LanguageManager.GetString("HelpPage2Title"), _CenterPosition, _ClipperWidth, _ClipperHeight);
                        page.AddImage("Graphics/HelpScreen/HelpPage2.png", new Vector2(38, 164));
                        page.AddTextPrinter(LanguageManager.GetString("HelpPage2Desc"), new Vector2(_ClipperWidth / 2, 88), BODY_SCALE);
                        // Page 2 uses the larger BONUS_SCALE for its three labels and adds no
                        // lines.
                        page.AddTextPrinter(LanguageManager.GetString("HelpPage2Nine"), new Vector2(645, 258), BONUS_SCALE, Sprite.HorizontalAlignment.LEFT);
                        page.AddTextPrinter(LanguageManager.GetString("HelpPage2Three"), new Vector2(872, 487), BONUS_SCALE, Sprite.HorizontalAlignment.LEFT);
                        page.AddTextPrinter(LanguageManager.GetString("HelpPage2Four"), new Vector2(1005, 707), BONUS_SCALE, Sprite.HorizontalAlignment.LEFT);
                        page.Position = position;
                        return page;
                    }
                case 3:
                    {
                        HelpPage page = new HelpPage(LanguageManager.GetString("HelpPage3Title"), _CenterPosition, _ClipperWidth, _ClipperHeight);
                        page.AddImage("Graphics/HelpScreen/HelpPage3.png", new Vector2(467, 316));
                        page.AddTextPrinter(LanguageManager.GetString("HelpPage3Desc"), new Vector2(_ClipperWidth / 2, 88), BODY_SCALE);
                        page.AddTextPrinter(LanguageManager.GetString("HelpPage3Pos"), new Vector2(38, 392), BODY_SCALE, Sprite.HorizontalAlignment.LEFT);
                        page.AddNewLine(new Vector2(329, 421), new Vector2(573, 536));
                        page.AddTextPrinter(LanguageManager.GetString("HelpPage3Game"), new Vector2(73, 645), BODY_SCALE, Sprite.HorizontalAlignment.LEFT);
                        page.AddNewLine(new Vector2(326, 668), new Vector2(526, 668));
                        page.AddTextPrinter(LanguageManager.GetString("HelpPage3Prizes"), new Vector2(1490, 652), BODY_SCALE, Sprite.HorizontalAlignment.LEFT);
                        page.AddNewLine(new Vector2(1488, 672), new Vector2(1242, 621));
                        page.AddTextPrinter(LanguageManager.GetString("HelpPage3Fruit"), new Vector2(1463, 459), BODY_SCALE, Sprite.HorizontalAlignment.LEFT);
                        page.AddNewLine(new Vector2(1459, 478), new Vector2(1290, 462));
                        page.AddTextPrinter(LanguageManager.GetString("HelpPage3World"), new Vector2(1440, 328), BODY_SCALE, Sprite.HorizontalAlignment.LEFT);
                        page.AddNewLine(new Vector2(1440, 352), new Vector2(1287, 389));
                        return page;
                    }
                case 4:
                    {
                        HelpPage page = new HelpPage(LanguageManager.GetString("HelpPage4Title"), _CenterPosition, _ClipperWidth, _ClipperHeight);
                        page.AddImage("Graphics/HelpScreen/HelpPage4.png", new Vector2(481, 333));

                        page.AddTextPrinter(LanguageManager.GetString("HelpPage4Desc"), new Vector2(_ClipperWidth / 2, 88), BODY_SCALE);
                        page.AddTextPrinter(LanguageManager.GetString("HelpPage4Win"), new Vector2(139, 389), BODY_SCALE, Sprite.HorizontalAlignment.LEFT);
                        page.AddNewLine(new Vector2(338, 416), new Vector2(496, 455));
                        page.AddTextPrinter(LanguageManager.GetString("HelpPage4Tomato"), new Vector2(246, 698), BODY_SCALE);
                        page.AddNewLine(new Vector2(451, 748), new Vector2(827, 736));
                        page.AddTextPrinter(LanguageManager.GetString("HelpPage4Crank"), new Vector2(1536, 606), BODY_SCALE);
                        page.AddNewLine(new Vector2(1446, 600), new Vector2(1271, 481));
                        page.AddTextPrinter(LanguageManager.GetString("HelpPage4Score"), new Vector2(1451, 391), BODY_SCALE, Sprite.HorizontalAlignment.LEFT);
                        page.AddNewLine(new Vector2(1444, 416), new Vector2(978, 427));
                        return page;
                    }
                case 5:
                    {
                        HelpPage page = new HelpPage(LanguageManager.GetString("HelpPage5Title"), _CenterPosition, _ClipperWidth, _ClipperHeight);
                        page.AddImage("Graphics/HelpScreen/HelpPage5.png", new Vector2(448, 280));
                        page.AddTextPrinter(LanguageManager.GetString("HelpPage5Desc"), new Vector2(_ClipperWidth / 2, 88), BODY_SCALE);
                        page.AddTextPrinter(LanguageManager.GetString("HelpPage5Adjust"), new Vector2(220, 292), BODY_SCALE);
                        page.AddNewLine(new Vector2(366, 436), new Vector2(758, 360));
                        page.AddNewLine(new Vector2(371, 456), new Vector2(1002, 351));
                        page.AddTextPrinter(LanguageManager.GetString("HelpPage5Collect"), new Vector2(201, 700), BODY_SCALE);
                        page.AddNewLine(new Vector2(361, 756), new Vector2(597, 729));
                        page.AddTextPrinter(LanguageManager.GetString("HelpPage5Gamble"), new Vector2(658, 790), BODY_SCALE);
                        page.AddNewLine(new Vector2(750, 796), new Vector2(800, 682));
                        page.AddTextPrinter(LanguageManager.GetString("HelpPage5Spin"), new Vector2(1150, 795), BODY_SCALE);
                        page.AddNewLine(new Vector2(1030, 815), new Vector2(968, 739));
                        page.AddTextPrinter(LanguageManager.GetString("HelpPage5Save"), new Vector2(1552, 738), BODY_SCALE);
                        page.AddNewLine(new Vector2(1417, 786), new Vector2(1192, 739));
                        page.AddTextPrinter(LanguageManager.GetString("HelpPage5Swap"), new Vector2(1510, 408), BODY_SCALE);
                        page.AddNewLine(new Vector2(1397, 470), new Vector2(931, 510));
                        return page;
                    }
                case 6:
                    {
                        HelpPage page = new HelpPage(LanguageManager.GetString("HelpPage6Title"), _CenterPosition, _ClipperWidth, _ClipperHeight);
                        page.AddImage("Graphics/HelpScreen/HelpPage6.png", new Vector2(465, 259));
                        // Page 6 has no description text; it carries ten labels, each followed by
                        // one line.
                        page.AddTextPrinter(LanguageManager.GetString("HelpPage6Turbo"), new Vector2(903, 159), BODY_SCALE);
                        page.AddNewLine(new Vector2(902, 201), new Vector2(902, 398));
                        page.AddTextPrinter(LanguageManager.GetString("HelpPage6Gamble"), new Vector2(1185, 161), BODY_SCALE);
                        page.AddNewLine(new Vector2(1126, 204), new Vector2(1063, 397));
                        page.AddTextPrinter(LanguageManager.GetString("HelpPage6Exit"), new Vector2(1520, 115), BODY_SCALE);
                        page.AddNewLine(new Vector2(1428, 148), new Vector2(1205, 412));
                        page.AddTextPrinter(LanguageManager.GetString("HelpPage6Twitter"), new Vector2(1557, 354), BODY_SCALE);
                        page.AddNewLine(new Vector2(1393, 447), new Vector2(1225, 521));
                        page.AddTextPrinter(LanguageManager.GetString("HelpPage6Facebook"), new Vector2(1557, 707), BODY_SCALE);
                        page.AddNewLine(new Vector2(1393, 772), new Vector2(1083, 565));
                        page.AddTextPrinter(LanguageManager.GetString("HelpPage6Free"), new Vector2(895, 797), BODY_SCALE);
                        page.AddNewLine(new Vector2(780, 804), new Vector2(726, 741));
                        page.AddTextPrinter(LanguageManager.GetString("HelpPage6Store"), new Vector2(300, 777), BODY_SCALE);
                        page.AddNewLine(new Vector2(351, 790), new Vector2(912, 566));
                        page.AddTextPrinter(LanguageManager.GetString("HelpPage6Volume"), new Vector2(266, 541), BODY_SCALE);
                        page.AddNewLine(new Vector2(343, 561), new Vector2(729, 561));
                        page.AddTextPrinter(LanguageManager.GetString("HelpPage6Leaderboard"), new Vector2(155, 423), BODY_SCALE);
                        page.AddNewLine(new Vector2(287, 455), new Vector2(588, 514));
                        page.AddTextPrinter(LanguageManager.GetString("HelpPage6Achievement"), new Vector2(203, 271), BODY_SCALE);
                        page.AddNewLine(new Vector2(344, 307), new Vector2(597, 405));
                        return page;
                    }
                case 7:
                    {
                        HelpPage page = new HelpPage(LanguageManager.GetString("HelpPage7Title"), _CenterPosition, _ClipperWidth, _ClipperHeight);
                        page.AddImage("Graphics/HelpScreen/HelpPage7.png", new Vector2(430, 266));
                        page.AddTextPrinter(LanguageManager.GetString("HelpPage7Desc"), new Vector2(_ClipperWidth / 2, 88), BODY_SCALE);
                        return page;
                    }
                case 8:
                    {
                        HelpPage page = new HelpPage(LanguageManager.GetString("HelpPage8Title"), _CenterPosition, _ClipperWidth, _ClipperHeight);
                        page.AddImage("Graphics/HelpScreen/HelpPage8.png", new Vector2(440, 291));
                        page.AddTextPrinter(LanguageManager.GetString("HelpPage8Desc"), new Vector2(_ClipperWidth / 2, 88), BODY_SCALE);
                        return page;
                    }
                case 9:
                    {
                        HelpPage page = new HelpPage(LanguageManager.GetString("HelpPage9Title"), _CenterPosition, _ClipperWidth, _ClipperHeight);
                        page.AddImage("Graphics/HelpScreen/HelpPage9.png", new Vector2(474, 313));
                        page.AddTextPrinter(LanguageManager.GetString("HelpPage9Desc"), new Vector2(_ClipperWidth / 2, 88), BODY_SCALE);
                        return page;
                    }
                case 10:
                    {
                        // Page 10 has only a title and description, with no image.
                        HelpPage page = new HelpPage(LanguageManager.GetString("HelpPage10Title"), _CenterPosition, _ClipperWidth, _ClipperHeight);
                        page.AddTextPrinter(LanguageManager.GetString("HelpPage10Desc"), new Vector2(_ClipperWidth / 2, 88), BODY_SCALE);
                        return page;
                    }
                default:
                    break;
            }
            // Any page number outside 1 to 10 falls through to a placeholder page with a fixed,
            // non-localised title and no content. Next and Back do not reach it, because they call
            // GetNextPage only for numbers in range and leave the wrap to the completion
            // callbacks.
            return new HelpPage("Help Test", _CenterPosition, _ClipperWidth, _ClipperHeight);
        }

        /// <summary>
        /// Handles the Back button. It slides the shown page to the right anchor and decrements
        /// _CurrentPage. Unless the number drops below 1, it builds the previous page and slides it
        /// from the left anchor to the centre at the same time. Both slides use CHANGE_DURATION so
        /// they move in step; the wrap from page 1 to NUM_PAGES is left to OnPreviousComplete.
        /// </summary>
        public void OnBackRelease(Button btn)
        {
            // The completion callback is attached to the outgoing page's slide, so the swap in
            // OnPreviousComplete runs once that slide ends.
            AnimationController.AddTranslatableAction(_CurrentSprite, _CenterPosition, _RightPosition, CHANGE_DURATION, TAction.AnimType.LINEAR, TAction.AnimType.LINEAR, OnPreviousComplete);

            // Sets the state of the pressed button; OnPreviousComplete sets BackBtn back to ON,
            // and it is the same button whether this runs from a press or from OnAndroidBack.
            btn.State = Button.ButtonState.OFF;
            _CurrentPage--;

            if (_CurrentPage >= 1)
            {
                // Built at the left anchor because the previous page enters from the left.
                _NextHelpScreen = GetNextPage(_LeftPosition);
                _NextHelpScreen.Visible = true;
                AnimationController.AddTranslatableAction(_NextHelpScreen, _LeftPosition, _CenterPosition, CHANGE_DURATION, TAction.AnimType.LINEAR, TAction.AnimType.LINEAR);
            }

            AudioManager.PlayAudio("Button-Other");

            // Buttons are disabled here and only re-enabled in the completion callback once the
            // swap is done.
            _CurrentHelpScreen.EnableButtons(false);
        }

        /// <summary>
        /// Handles Exit: starts a 500 ms Fader for this state unless one is already active, so
        /// repeated presses during the fade start only one.
        /// </summary>
        public void OnExitRelease(Button btn)
        {
            if (GameStateService.IsGameStateActive("Fader"))
                return;
            _CurrentHelpScreen.EnableButtons(false);
            GameStateService.StartState(new Fader(this, null, TimeSpan.FromMilliseconds(500)));

            AudioManager.PlayAudio("Button-Other");
        }

        /// <summary>
        /// Callback for the end of a Next slide. If the page number is in range, it re-enables the
        /// buttons, disposes the page that slid out and makes the incoming page current. Past the
        /// last page it wraps: _CurrentPage becomes 1 and page 1 is built and slid from the right
        /// anchor to the centre, with this same method as its callback. The old page stays current
        /// until that second slide ends and the in-range branch disposes it.
        /// </summary>
        public void OnNextComplete()
        {
            _CurrentHelpScreen.NextBtn.State = Button.ButtonState.ON;

            if (_CurrentPage <= NUM_PAGES)
            {
                _CurrentHelpScreen.EnableButtons(true);
                _CurrentSprite.Dispose();
                _CurrentSprite = _NextHelpScreen;
                _NextHelpScreen = null;
            }
            else
            {
                // Example: pressing Next on page 10 makes _CurrentPage 11, so OnNextRelease builds
                // nothing; here it becomes 1 and page 1 slides in.
                _CurrentPage = 1;

                _NextHelpScreen = GetNextPage(_LeftPosition);
                _NextHelpScreen.Visible = true;
                AnimationController.AddTranslatableAction(_NextHelpScreen, _RightPosition, _CenterPosition, CHANGE_DURATION, TAction.AnimType.LINEAR, TAction.AnimType.LINEAR, OnNextComplete);
            }
        }

        /// <summary>
        /// Handles Next. It slides the shown page to the left anchor with OnNextComplete as its
        /// callback and increments _CurrentPage. While the number stays within NUM_PAGES, it builds
        /// that page and slides it in from the right anchor alongside.
        /// </summary>
        public void OnNextRelease(Button btn)
        {
            AnimationController.AddTranslatableAction(_CurrentSprite, _CenterPosition, _LeftPosition, CHANGE_DURATION, TAction.AnimType.LINEAR, TAction.AnimType.LINEAR, OnNextComplete);

            _CurrentHelpScreen.NextBtn.State = Button.ButtonState.OFF;
            _CurrentPage++;

            // At NUM_PAGES + 1 no page is built here; OnNextComplete does the wrap to page 1 after
            // the outgoing slide ends.
            if (_CurrentPage <= NUM_PAGES)
            {
                _NextHelpScreen = GetNextPage(_LeftPosition);
                _NextHelpScreen.Visible = true;
                AnimationController.AddTranslatableAction(_NextHelpScreen, _RightPosition, _CenterPosition, CHANGE_DURATION, TAction.AnimType.LINEAR, TAction.AnimType.LINEAR);
            }

            AudioManager.PlayAudio("Button-Other");

            _CurrentHelpScreen.EnableButtons(false);
        }

        /// <summary>
        /// Callback for the end of a Back slide, mirroring OnNextComplete. In range, it swaps in
        /// the incoming page and disposes the old one. At page 0 it wraps to NUM_PAGES, builds that
        /// page and slides it in from the left with itself as callback, so the swap and button
        /// re-enabling happen when that second slide finishes.
        /// </summary>
        public void OnPreviousComplete()
        {
            _CurrentHelpScreen.BackBtn.State = Button.ButtonState.ON;
            if (_CurrentPage >= 1)
            {
                _CurrentHelpScreen.EnableButtons(true);
                _CurrentSprite.Dispose();
                _CurrentSprite = _NextHelpScreen;
                _NextHelpScreen = null;
            }
            else
            {
                _CurrentPage = NUM_PAGES;

                _NextHelpScreen = GetNextPage(_LeftPosition);
                _NextHelpScreen.Visible = true;
                AnimationController.AddTranslatableAction(_NextHelpScreen, _LeftPosition, _CenterPosition, CHANGE_DURATION, TAction.AnimType.LINEAR, TAction.AnimType.LINEAR, OnPreviousComplete);
            }
        }

        /// <summary>
        /// Sets up the help state. The anchors and clipper size must be read before the first
        /// GetNextPage call, because every page is constructed from _CenterPosition and the clipper
        /// dimensions.
        /// </summary>
        protected override void OnEnter()
        {
            // Analytics
            AnalyticsManager.SetGameState("Help");

            AssetPack.LoadAssetPack("Content/Graphics/List.pack", "List");
            AssetPack.LoadAssetPack("Content/Graphics/HelpScreen.pack", "HelpScreen");

            // Shifts the whole scene horizontally by 5760; OnExit sets the offset back to zero.
            Game.SetGlobalOffset(new Vector2(5760, 0));

            _CurrentHelpScreen = new HelpScreen();
            _CurrentHelpScreen.ExitBtn.OnRelease += OnExitRelease;
            _CurrentHelpScreen.NextBtn.OnRelease += OnNextRelease;
            _CurrentHelpScreen.BackBtn.OnRelease += OnBackRelease;
            _CurrentHelpScreen.Visible = true;
            Sprite clipper = _CurrentHelpScreen.GetSpriteFromScene("HelpBlackSprite");
            _ClipperWidth = 1756;
            _ClipperHeight = ((int)clipper.Height);
            Anchor anchor = Anchor.GetAnchorByName("CenterHelpPageAnchor");
            _CenterPosition = new Vector2(anchor.X, anchor.Y);
            anchor = Anchor.GetAnchorByName("RightHelpPageAnchor");
            _RightPosition = new Vector2(anchor.X, anchor.Y);
            anchor = Anchor.GetAnchorByName("LeftHelpPageAnchor");
            _LeftPosition = new Vector2(anchor.X, anchor.Y);

            // Page 1 is built directly at the centre anchor, with no slide and no _NextHelpScreen.
            _CurrentPage = 1;
            _CurrentSprite = GetNextPage(_CenterPosition);
            _CurrentSprite.Visible = true;

            // The Android back event is hooked only when it is registered; OnExit checks the same
            // condition before unhooking.
            if (EventsService.IsEventRegistered(Mobile.AndroidBackPressed))
            {
                EventsService.HookEvent(Mobile.AndroidBackPressed, OnAndroidBack);
            }
        }

        /// <summary>
        /// Maps the Android back key onto the help's Back button, but only while that button has
        /// input enabled.
        /// </summary>
        private void OnAndroidBack(object data)
        {
            if (_CurrentHelpScreen.BackBtn.InputEnabled)
            {
                OnBackRelease(_CurrentHelpScreen.BackBtn);
            }
        }

        /// <summary>
        /// Tears down in roughly the reverse order of OnEnter. It disposes the frame and the shown
        /// page, resets the global offset, unloads the packs in reverse load order and unhooks the
        /// back key. It also re-enables the options screen's buttons when that screen exists, sets
        /// Game.GyroEnabled and re-enables the scroll buttons.
        /// </summary>
        protected override void OnExit()
        {
            _CurrentHelpScreen.Dispose();
            _CurrentHelpScreen = null;
            _CurrentSprite.DisposeIfNotNull();
            _CurrentSprite = null;

            Game.SetGlobalOffset(Vector2.Zero);
            if (Game.MainSceneInstance.OptionsScreenInstance != null)
                Game.MainSceneInstance.OptionsScreenInstance.EnableButtons(true);
            Game.GyroEnabled = true;

            AssetPack.UnloadAssetPack("HelpScreen");
            AssetPack.UnloadAssetPack("List");

            if (EventsService.IsEventRegistered(Mobile.AndroidBackPressed))
            {
                EventsService.UnHookEvent(Mobile.AndroidBackPressed, OnAndroidBack);
            }

            Game.ScrollInstance.EnableButtons(true);
        }

        #endregion
    }
}
