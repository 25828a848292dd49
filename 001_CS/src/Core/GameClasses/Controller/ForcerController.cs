/*
 * Builds and runs a debug overlay for forcing game outcomes. It offers three rows of symbol
 * buttons that each rewrite one entry of the model's next reel band, a button that re-forces a
 * stored earlier reel, buttons that switch the main scene's map type, and a button that starts a
 * level-up sequence. The constructor builds the elements, registers with the update service and
 * leaves the menu hidden. Activate and Deactivate then switch visibility, input and draw layer
 * together through SetElementsActive. Each Update clears a finished level-up controller and
 * refreshes the three labels from the model's next reel band, and Dispose releases the elements
 * and unregisters.
 */
using System;
using System.Linq;
using Kraken.Core;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Input;
using Kraken.Core.Interfaces;
using Kraken.Core.Layout;
using CS.Core.Global;
using Kraken.Core.GameLogic;
using Kraken.Core.Assets;
using CS.Core.GameClasses.Objects.Map;

#nullable disable

namespace CS.Core.GameClasses.Controller
{
    /// <summary>
    /// Forcer Menu for cheats and testing.
    /// </summary>
    public class ForcerController : IUpdateable, System.IDisposable
    {
        #region - - Constants - -

        /// <summary>
        /// Number of reel rows. It sizes the symbol-button rows and their background panes. The
        /// label array is written out by hand with three entries, and UpdateTextPrinters reads that
        /// many entries from the reel band, so changing this value alone leaves them out of step.
        /// </summary>
        private const int NUM_OF_SYMBOLS = 3;
        /// <summary>
        /// Horizontal position shared by all three reel labels. The labels are centre aligned, so
        /// their text stays centred on this x whatever its length.
        /// </summary>
        private const int SYMBOL_TEXT_PRINTER_X_POS = 269;
        /// <summary>
        /// Vertical step between reel rows. It spaces the labels (at 250, 430 and 610) and also the
        /// symbol button groups (starting at 180, 360 and 540), which keeps each label level with
        /// its own group of buttons.
        /// </summary>
        private const int SYMBOL_TEXT_PRINTER_Y_OFFSET = 180;
        /// <summary>
        /// Y of the first reel label; the second and third labels add one and two offsets to it.
        /// </summary>
        private const int SYMBOL_TEXT_PRINTER_Y_POS = 250;

        #endregion - - Constants - -

        #region - - Global Variables - -

        /// <summary>
        /// Forcer Menu Level 1 Credit Button
        /// </summary>
        private TextButton _CreditBtn;

        /// <summary>
        /// Forcer Menu Level 1 Desert Map Button
        /// </summary>
        private TextButton _DesertBtn;

        /// <summary>
        /// Forcer Menu Level 1 Background Pane
        /// </summary>
        private Button _ForcerBackground;

        /// <summary>
        /// Forcer Menu Level 1 Forest Map Button
        /// </summary>
        private TextButton _ForestBtn;

        /// <summary>
        /// Forcer Menu Level 1 Is Forcer Menu Active
        /// </summary>
        private bool _IsActive;

        /// <summary>
        /// Forcer Menu Level 1 Level Up Button
        /// </summary>
        private TextButton _LevelUpBtn;

        /// <summary>
        /// Forcer Menu Level 1 Level Up Controller
        /// </summary>
        private LevelUpController _LevelUpController;

        /// <summary>
        /// Forcer Menu Level 1 Symbol Textprinters Array
        /// </summary>
        private TextPrinter[] _NextReelTextPrinter;

        /// <summary>
        /// Forcer Menu Level 1 Original Map Button
        /// </summary>
        private TextButton _OriginalBtn;

        /// <summary>
        /// Forcer Menu Level 1 Last Reel Used
        /// </summary>
        private int[] _PreviousReel;

        /// <summary>
        /// Forcer Menu Level 1 Snow Map Button
        /// </summary>
        private TextButton _SnowBtn;

        /// <summary>
        /// Forcer Menu Level 1 Space Map Button
        /// </summary>
        private TextButton _SpaceBtn;

        /// <summary>
        /// Forcer Menu Level 1 Caveman Map Button
        /// </summary>
        private TextButton _CavemanBtn;

        /// <summary>
        /// Forcer Menu Level 1 Rainbow Map Button
        /// </summary>
        private TextButton _RainbowBtn;

        /// <summary>
        /// Forcer Menu Level 1 Dragons Map Button
        /// </summary>
        private TextButton _DragonsBtn;

        /// <summary>
        /// Forcer Menu Level 1 Symbols Buttons
        /// </summary>
        private Button[][] _SymbolSelectButtons;

        /// <summary>
        /// Forcer Menu Level 1 Symbols Background Panes
        /// </summary>
        private Sprite[] _SymbolSelectionBackground;

        /// <summary>
        /// Forcer Menu Level 1 Use Previous Reel Button
        /// </summary>
        private TextButton _UsePreviousReelBtn;

        /// <summary>
        /// Forcer Menu Level 1 Water Map Button
        /// </summary>
        private TextButton _WaterBtn;

        /// <summary>
        /// Creates a new forcer controller object.
        /// </summary>
        public ForcerController()
        {
            _IsActive = false;
            // Elements must exist before Deactivate runs, because SetElementsActive dereferences
            // each of them without null checks.
            CreateForcerElements();
            // From here on the update service holds this object; IsUpdatePaused reports paused
            // until Activate is called.
            UpdateService.RegisterUpdateableObject(this);
            // Hides every element and moves it to its "Hidden" draw layer, so the menu starts
            // closed.
            Deactivate();
            // Replaces the placeholder "TEST MESSAGE" text with the current next reel band
            // straight away. This also means Game.GameModel must already exist when the controller
            // is built.
            UpdateTextPrinters();
        }

        #endregion - - Global Variables - -

        #region - - Functions - -

        /// <summary>
        /// Dispose.
        /// </summary>
        public void Dispose()
        {
            // Array entries are filtered with Where so that null slots are skipped, while the
            // background and the arrays themselves are dereferenced directly.
            _ForcerBackground.Dispose();
            foreach (var printer in _NextReelTextPrinter.Where(item => item != null)) { printer.Dispose(); }
            // SelectMany flattens the reel-by-symbol jagged array so that each symbol button is
            // visited exactly once.
            foreach (var button in _SymbolSelectButtons.SelectMany(buttons => buttons).Where(item => item != null)) { button.Dispose(); }
            foreach (var background in _SymbolSelectionBackground.Where(item => item != null)) { background.Dispose(); }

            // The fields are cleared after disposal so the released objects are no longer
            // referenced from this controller.
            _ForcerBackground = null;
            _NextReelTextPrinter = null;
            _SymbolSelectButtons = null;
            _SymbolSelectionBackground = null;

            _UsePreviousReelBtn.DisposeIfNotNull();
            _UsePreviousReelBtn = null;

            _OriginalBtn.DisposeIfNotNull();
            _OriginalBtn = null;

            _ForestBtn.DisposeIfNotNull();
            _ForestBtn = null;

            _DesertBtn.DisposeIfNotNull();
            _DesertBtn = null;

            _SnowBtn.DisposeIfNotNull();
            _SnowBtn = null;

            _WaterBtn.DisposeIfNotNull();
            _WaterBtn = null;

            _SpaceBtn.DisposeIfNotNull();
            _SpaceBtn = null;

            _RainbowBtn.DisposeIfNotNull();
            _RainbowBtn = null;

            _CavemanBtn.DisposeIfNotNull();
            _CavemanBtn = null;

            _DragonsBtn.DisposeIfNotNull();
            _DragonsBtn = null;

            _CreditBtn.DisposeIfNotNull();
            _CreditBtn = null;

            _LevelUpBtn.DisposeIfNotNull();
            _LevelUpBtn = null;

            // Undoes the registration made in the constructor.
            UpdateService.UnRegisterUpdateableObject(this);
        }

        /// <summary>
        /// Can update.
        /// </summary>
        /// <returns>Return Value</returns>
        public bool CanUpdate()
        {
            // Always true. Whether updates should run is instead signalled through IsUpdatePaused,
            // which follows the active flag.
            return true;
        }

        /// <summary>
        /// Update.
        /// </summary>
        /// <param name="timeSinceUpdate">Time Since Update</param>
        public void Update(TimeSpan timeSinceUpdate)
        {
            // The finished level-up controller is cleared first, then the labels are refreshed.
            // Because the refresh runs on every call, the labels also pick up changes made to the
            // next reel band outside this menu.
            CheckForButtonInput();
            UpdateTextPrinters();
        }

        /// <summary>
        /// Activate the Forcer Menu
        /// </summary>
        public void Activate()
        {
            _IsActive = true;
            // Activation does not refresh the labels itself; the next Update call does that.
            SetElementsActive(true);
        }

        /// <summary>
        /// Deactivate the Forcer Menu
        /// </summary>
        public void Deactivate()
        {
            _IsActive = false;
            SetElementsActive(false);
        }

        /// <summary>
        /// Is Active.
        /// </summary>
        /// <returns>Return Value</returns>
        public bool IsActive()
        {
            return _IsActive;
        }

        /// <summary>
        /// Is Update Paused
        /// </summary>
        /// <returns>Return Value</returns>
        public bool IsUpdatePaused()
        {
            // The inverse of _IsActive, so the menu reports itself paused exactly while it is
            // hidden.
            return !_IsActive;
        }

        /// <summary>
        /// Set Previous REEL
        /// </summary>
        /// <param name="prevReel">Previous Reel</param>
        public void SetPreviousReel(int[] prevReel)
        {
            // Keeps the caller's array reference without copying it, so later changes the caller
            // makes to that array show up here. Passing null makes the Previous Reel button do
            // nothing.
            _PreviousReel = prevReel;
        }

        /// <summary>
        /// Symbol Ints To String
        /// </summary>
        /// <param name="symbolInt">Symbol Int</param>
        /// <returns>Return Value</returns>
        private static string SymbolsIntToString(int symbolInt)
        {
            // Values 1 to 10 name symbols, and any other value, including 0 or a negative number,
            // gives "Null". A symbol button at index j in a row forces the value j + 1, so index 0
            // shows as "Cherries" and index 9 shows as "Feature".
            return symbolInt switch
            {
                1 => "Cherries",
                2 => "Orange",
                3 => "Lemon",
                4 => "Plum",
                5 => "Strawberry",
                6 => "Melon",
                7 => "Red Star",
                8 => "Blue Seven",
                9 => "Bell",
                10 => "Feature",
                _ => "Null"
            };
        }

        /// <summary>
        /// On Map Button Release
        /// </summary>
        /// <param name="btn">Button</param>
        private void OnMapButtonRelease(Button btn)
        {
            // The pressed button is matched by reference against the map buttons. Note that the
            // Dragons button selects ASIAN and the Rainbow button selects IRISH.
            if (btn == _OriginalBtn)
            {
                Game.MapType = Map.MapType.ORIGINAL;
            }
            else if (btn == _ForestBtn)
            {
                Game.MapType = Map.MapType.FOREST;
            }
            else if (btn == _DesertBtn)
            {
                Game.MapType = Map.MapType.DESERT;
            }
            else if (btn == _SnowBtn)
            {
                Game.MapType = Map.MapType.SNOW;
            }
            else if (btn == _WaterBtn)
            {
                Game.MapType = Map.MapType.WATER;
            }
            else if (btn == _SpaceBtn)
            {
                Game.MapType = Map.MapType.SPACE;
            }
            else if (btn == _CavemanBtn)
            {
                Game.MapType = Map.MapType.CAVEMAN;
            }
            else if (btn == _DragonsBtn)
            {
                Game.MapType = Map.MapType.ASIAN;
            }
            else if (btn == _RainbowBtn)
            {
                Game.MapType = Map.MapType.IRISH;
            }

            // Runs for any button routed here. If a button matches no branch, the map type already
            // stored in Game.MapType is reapplied unchanged.
            Game.MainSceneInstance.MapInstance.ChangeType(Game.MapType, false);
        }

        /// <summary>
        /// On Symbol Select Release
        /// </summary>
        /// <param name="btn">Button</param>
        private void OnSymbolSelectRelease(Button btn)
        {
            // Read existing reel.
            var nextReel = Game.GameModel.GetNextReelBand();

            // Set new reel.
            for (var i = 0; i < _SymbolSelectButtons.Length; i++)
            {
                // Here i is the reel row and j the symbol column. Example: pressing the fourth
                // button (j = 3) in the second row (i = 1) sets nextReel[1] to 4, labelled "Plum",
                // and leaves the other reel entries as they were read.
                for (var j = 0; j < _SymbolSelectButtons[i].Length; j++)
                {
                    if (_SymbolSelectButtons[i][j] == btn)
                    {
                        nextReel[i] = j + 1;
                        // The whole band is written back with only the one entry changed. The
                        // early return stops the search once the pressed button is found, since
                        // each button instance sits in one slot.
                        Game.GameModel.ForceNextReelBand(nextReel);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// On Previous Reel Release
        /// </summary>
        /// <param name="btn">Button</param>
        private void OnPreviousReelRelease(Button btn)
        {
            // Nothing happens until SetPreviousReel has supplied a non-null array.
            if (_PreviousReel != null)
            {
                // ToArray gives the model a fresh copy, so anything the model does to that array
                // leaves the stored previous reel intact. Pressing the button again forces the
                // same values.
                Game.GameModel.ForceNextReelBand(_PreviousReel.ToArray());
            }
        }

        /// <summary>
        /// On Level Up Release
        /// </summary>
        /// <param name="btn">Button</param>
        private void OnLevelUpRelease(Button btn)
        {
            // The ??= operator creates a controller only when none is running, so presses made
            // while a level-up is in progress are ignored. The requirement read from the scene's
            // XP bar is cast to int, dropping any fraction.
            _LevelUpController ??= new LevelUpController(
                (int)Game.MainSceneInstance.XpBar.GetLevelRequirement());
        }

        /// <summary>
        /// On Credit Release
        /// </summary>
        /// <param name="btn">Button</param>
        private void OnCreditRelease(Button btn)
        {
        }

        /// <summary>
        /// Check For Button Input
        /// </summary>
        private void CheckForButtonInput()
        {
            // Check if the level up animation is complete.
            if (_LevelUpController != null && _LevelUpController.IsComplete())
            {
                // Once the controller reports complete, it is disposed and the field is nulled.
                // This lets the next Level Up press start a fresh controller, and the check
                // repeats on every Update.
                _LevelUpController.Dispose();
                _LevelUpController = null;
            }
        }

        /// <summary>
        /// Create Forcer Elements
        /// </summary>
        private void CreateForcerElements()
        {
            // Create background panel.
            var backgroundWindow = (Sprite)GlobalSprites.ForcerBackgroundSprite.Copy();
            // The background becomes a translucent pane, 1920 by 720 at half opacity.
            backgroundWindow.Width = 1920;
            backgroundWindow.Height = 720;
            backgroundWindow.Alpha = 0.5f;

            // The pane is wrapped in a Button and starts invisible and INACTIVE. SetElementsActive
            // later switches its state between ON and INACTIVE.
            _ForcerBackground = new Button(LayoutOrders.GetZValue("ForcerSymbolBackground"), backgroundWindow);
            _ForcerBackground.Visible = false;
            _ForcerBackground.State = Button.ButtonState.INACTIVE;
        
            // Level 1 Symbol Textprinters Array.
            _NextReelTextPrinter = new[]
            {
                new TextPrinter(
                    LayoutOrders.GetZValue("ForcerSymbol"),
                    TextureManager.GetDebugFontAddress(),
                    null)
                {
                    // The three labels differ only in Y. Their placeholder text is overwritten by
                    // UpdateTextPrinters before the menu is first shown.
                    HorizontalAlign = Sprite.HorizontalAlignment.CENTER,
                    VerticalAlign = Sprite.VerticalAlignment.CENTER,
                    X = SYMBOL_TEXT_PRINTER_X_POS,
                    Y = SYMBOL_TEXT_PRINTER_Y_POS,
                    Text = "TEST MESSAGE",
                    Visible = true
                },
                new TextPrinter(
                    LayoutOrders.GetZValue("ForcerSymbol"),
                    TextureManager.GetDebugFontAddress(),
                    null)
                {
                    HorizontalAlign = Sprite.HorizontalAlignment.CENTER,
                    VerticalAlign = Sprite.VerticalAlignment.CENTER,
                    X = SYMBOL_TEXT_PRINTER_X_POS,
                    Y = SYMBOL_TEXT_PRINTER_Y_POS + SYMBOL_TEXT_PRINTER_Y_OFFSET,
                    Text = "TEST MESSAGE",
                    Visible = true
                },
                new TextPrinter(
                    LayoutOrders.GetZValue("ForcerSymbol"),
                    TextureManager.GetDebugFontAddress(),
                    null)
                {
                    HorizontalAlign = Sprite.HorizontalAlignment.CENTER,
                    VerticalAlign = Sprite.VerticalAlignment.CENTER,
                    X = SYMBOL_TEXT_PRINTER_X_POS,
                    Y = SYMBOL_TEXT_PRINTER_Y_POS + SYMBOL_TEXT_PRINTER_Y_OFFSET * 2,
                    Text = "TEST MESSAGE",
                    Visible = true
                }
            };

            // Level 1 Symbols Buttons.
            var symbolSpritesArray = GlobalSprites.SymbolSpritesArray;

            // Initialise array (one row of buttons per reel).
            _SymbolSelectButtons = new Button[NUM_OF_SYMBOLS][];
            for (var i = 0; i < _SymbolSelectButtons.Length; ++i)
            {
                // Each row holds one button per symbol sprite, so the row length follows
                // GlobalSprites.SymbolSpritesArray.
                _SymbolSelectButtons[i] = new Button[symbolSpritesArray.Length];
            }

            // Create buttons.
            for (var i = 0; i < _SymbolSelectButtons.Length; ++i)
            {
                for (var j = 0; j < _SymbolSelectButtons[i].Length; ++j)
                {
                    // Column is j % (count / 2) and row is floor(j / 5). With ten sprites of width
                    // w and height h, the button j = 7 in reel row i = 1 lands at X = 380 + 2w and
                    // Y = 180 + h + 180, which is column 2 of the second line in that reel's
                    // five-wide grid. The two formulas describe the same five-wide grid when there
                    // are ten sprites.
                    _SymbolSelectButtons[i][j] = new Button(
                        LayoutOrders.GetZValue("ForcerSymbol"),
                        (Sprite)symbolSpritesArray[j].Copy())
                    {
                        X = 380 + symbolSpritesArray[j].Width * (j % (symbolSpritesArray.Length / 2)),
                        Y = 180 + (int)(j / 5.0f) * symbolSpritesArray[j].Height + SYMBOL_TEXT_PRINTER_Y_OFFSET * i,
                        Visible = true
                    };
                    // Every symbol button shares one handler, which finds the pressed button by
                    // searching this array.
                    _SymbolSelectButtons[i][j].OnRelease += OnSymbolSelectRelease;
                }
            }

            // Level 1 Symbols Background Array.

            // Create the initial background.
            var symbolBackground = new Sprite(LayoutOrders.GetZValue("ForcerSymbolBackground"), "System/BlackPixel", 0, 0, true);
            // Five sprite widths by two sprite heights, which is the size of one reel's grid of
            // buttons when all symbol sprites share the size of the first.
            symbolBackground.Width = symbolSpritesArray[0].Width * 5;
            symbolBackground.Height = symbolSpritesArray[0].Height * 2;

            // Copy off of background for additional backgrounds.
            _SymbolSelectionBackground = new Sprite[NUM_OF_SYMBOLS];
            for (var i = 0; i < _SymbolSelectionBackground.Length; ++i)
            {
                _SymbolSelectionBackground[i] = (Sprite)symbolBackground.Copy();
                // Each pane is anchored at its row group's first button, the top-left corner of
                // that group's grid.
                _SymbolSelectionBackground[i].X = _SymbolSelectButtons[i][0].X;
                _SymbolSelectionBackground[i].Y = _SymbolSelectButtons[i][0].Y;
                _SymbolSelectionBackground[0].Visible = true;
            }

            // Level 1 Use Previous Reel Button.
            var whitePixelSprite = new Sprite(LayoutOrders.GetZValue("ForcerSymbolBackground"), "System/WhitePixel", 0, 0, true);
            whitePixelSprite.Width = symbolSpritesArray[0].Width;
            whitePixelSprite.Height = symbolSpritesArray[0].Height;
            whitePixelSprite.Colour = new Colour(0, 1, 0, 255);

            // Each text button gets its own newly created 300 by 50 black sprite. A new sprite is
            // built before each button rather than reusing the earlier instance.
            var whitePixelBlackSprite = new Sprite("System/WhitePixel", 0, 0, true) { Colour = Colour.Black, Width = 300, Height = 50 };
            _UsePreviousReelBtn = new TextButton(LayoutOrders.GetZValue("ForcerButton"), "Graphics/Fonts/OutlinedFont", whitePixelBlackSprite, buttonText: "Previous Reel");
            _UsePreviousReelBtn.SetTextPrinterScale(0.5f, 0.5f);
            // Previous Reel is placed at the foot of the right-hand column of buttons.
            _UsePreviousReelBtn.SetPosition(1400, 600);
            _UsePreviousReelBtn.OnRelease += OnPreviousReelRelease;

            // Map Selectio Buttons
            whitePixelBlackSprite = new Sprite("System/WhitePixel", 0, 0, true) { Colour = Colour.Black, Width = 300, Height = 50 };
            // Map buttons fill a column at x = 1000 from y = 100 to 600 in steps of 100, then
            // continue at x = 1400. Credit, Level Up and Previous Reel extend that second column
            // down to y = 600.
            _OriginalBtn = new TextButton(LayoutOrders.GetZValue("ForcerButton"), "Graphics/Fonts/OutlinedFont", whitePixelBlackSprite, buttonText: "Original Map");
            _OriginalBtn.SetTextPrinterScale(0.5f, 0.5f);
            _OriginalBtn.SetPosition(1000, 100);
            _OriginalBtn.OnRelease += OnMapButtonRelease;

            whitePixelBlackSprite = new Sprite("System/WhitePixel", 0, 0, true) { Colour = Colour.Black, Width = 300, Height = 50 };
            _ForestBtn = new TextButton(LayoutOrders.GetZValue("ForcerButton"), "Graphics/Fonts/OutlinedFont", whitePixelBlackSprite, buttonText: "Forest Map");
            _ForestBtn.SetTextPrinterScale(0.5f, 0.5f);
            _ForestBtn.SetPosition(1000, 200);
            _ForestBtn.OnRelease += OnMapButtonRelease;

            whitePixelBlackSprite = new Sprite("System/WhitePixel", 0, 0, true) { Colour = Colour.Black, Width = 300, Height = 50 };
            _DesertBtn = new TextButton(LayoutOrders.GetZValue("ForcerButton"), "Graphics/Fonts/OutlinedFont", whitePixelBlackSprite, buttonText: "Desert Map");
            _DesertBtn.SetTextPrinterScale(0.5f, 0.5f);
            _DesertBtn.SetPosition(1000, 300);
            _DesertBtn.OnRelease += OnMapButtonRelease;

            whitePixelBlackSprite = new Sprite("System/WhitePixel", 0, 0, true) { Colour = Colour.Black, Width = 300, Height = 50 };
            _SnowBtn = new TextButton(LayoutOrders.GetZValue("ForcerButton"), "Graphics/Fonts/OutlinedFont", whitePixelBlackSprite, buttonText: "Snow Map");
            _SnowBtn.SetTextPrinterScale(0.5f, 0.5f);
            _SnowBtn.SetPosition(1000, 400);
            _SnowBtn.OnRelease += OnMapButtonRelease;

            // Builds the same black 300 by 50 sprite using separate assignments instead of an
            // object initializer.
            whitePixelBlackSprite = new Sprite("System/WhitePixel", 0, 0, true);
            whitePixelBlackSprite.Colour = Colour.Black;
            whitePixelBlackSprite.Width = 300;
            whitePixelBlackSprite.Height = 50;
            _WaterBtn = new TextButton(LayoutOrders.GetZValue("ForcerButton"), "Graphics/Fonts/OutlinedFont", whitePixelBlackSprite, buttonText: "Water Map");
            _WaterBtn.SetTextPrinterScale(0.5f, 0.5f);
            _WaterBtn.SetPosition(1000, 500);
            _WaterBtn.OnRelease += OnMapButtonRelease;

            whitePixelBlackSprite = new Sprite("System/WhitePixel", 0, 0, true);
            whitePixelBlackSprite.Colour = Colour.Black;
            whitePixelBlackSprite.Width = 300;
            whitePixelBlackSprite.Height = 50;
            _SpaceBtn = new TextButton(LayoutOrders.GetZValue("ForcerButton"), "Graphics/Fonts/OutlinedFont", whitePixelBlackSprite, buttonText: "Space Map");
            _SpaceBtn.SetTextPrinterScale(0.5f, 0.5f);
            _SpaceBtn.SetPosition(1000, 600);
            _SpaceBtn.OnRelease += OnMapButtonRelease;

            whitePixelBlackSprite = new Sprite("System/WhitePixel", 0, 0, true);
            whitePixelBlackSprite.Colour = Colour.Black;
            whitePixelBlackSprite.Width = 300;
            whitePixelBlackSprite.Height = 50;
            _CavemanBtn = new TextButton(LayoutOrders.GetZValue("ForcerButton"), "Graphics/Fonts/OutlinedFont", whitePixelBlackSprite, buttonText: "Caveman Map");
            _CavemanBtn.SetTextPrinterScale(0.5f, 0.5f);
            _CavemanBtn.SetPosition(1400, 100);
            _CavemanBtn.OnRelease += OnMapButtonRelease;

            whitePixelBlackSprite = new Sprite("System/WhitePixel", 0, 0, true);
            whitePixelBlackSprite.Colour = Colour.Black;
            whitePixelBlackSprite.Width = 300;
            whitePixelBlackSprite.Height = 50;
            _RainbowBtn = new TextButton(LayoutOrders.GetZValue("ForcerButton"), "Graphics/Fonts/OutlinedFont", whitePixelBlackSprite, buttonText: "Rainbow Map");
            _RainbowBtn.SetTextPrinterScale(0.5f, 0.5f);
            _RainbowBtn.SetPosition(1400, 200);
            _RainbowBtn.OnRelease += OnMapButtonRelease;

            whitePixelBlackSprite = new Sprite("System/WhitePixel", 0, 0, true);
            whitePixelBlackSprite.Colour = Colour.Black;
            whitePixelBlackSprite.Width = 300;
            whitePixelBlackSprite.Height = 50;
            _DragonsBtn = new TextButton(LayoutOrders.GetZValue("ForcerButton"), "Graphics/Fonts/OutlinedFont", whitePixelBlackSprite, buttonText: "Dragons Map");
            _DragonsBtn.SetTextPrinterScale(0.5f, 0.5f);
            _DragonsBtn.SetPosition(1400, 300);
            _DragonsBtn.OnRelease += OnMapButtonRelease;

            whitePixelBlackSprite = new Sprite("System/WhitePixel", 0, 0, true);
            whitePixelBlackSprite.Colour = Colour.Black;
            whitePixelBlackSprite.Width = 300;
            whitePixelBlackSprite.Height = 50;
            _CreditBtn = new TextButton(LayoutOrders.GetZValue("ForcerButton"), "Graphics/Fonts/OutlinedFont", whitePixelBlackSprite, buttonText: "Add Credit");
            _CreditBtn.SetTextPrinterScale(0.5f, 0.5f);
            _CreditBtn.SetPosition(1400, 400);
            _CreditBtn.OnRelease += OnCreditRelease;

            whitePixelBlackSprite = new Sprite("System/WhitePixel", 0, 0, true);
            whitePixelBlackSprite.Colour = Colour.Black;
            whitePixelBlackSprite.Width = 300;
            whitePixelBlackSprite.Height = 50;
            // Level Up sits directly above Previous Reel in the right-hand column.
            _LevelUpBtn = new TextButton(LayoutOrders.GetZValue("ForcerButton"), "Graphics/Fonts/OutlinedFont", whitePixelBlackSprite, buttonText: "Level Up");
            _LevelUpBtn.SetTextPrinterScale(0.5f, 0.5f);
            _LevelUpBtn.SetPosition(1400, 500);
            _LevelUpBtn.OnRelease += OnLevelUpRelease;
        }

        /// <summary>
        /// Set Elements Active
        /// </summary>
        /// <param name="isActive">Is Active</param>
        private void SetElementsActive(bool isActive)
        {
            // Set the top or bottom display.
            var appendText = isActive ? "" : "Hidden";

            // appendText chooses between a visible layer key and its "Hidden" variant, for example
            // "ForcerText" or "ForcerTextHidden". Hiding therefore changes the draw layer as well
            // as clearing Visible.
            _ForcerBackground.SetZ(LayoutOrders.GetZValue("ForcerBackground" + appendText));
            _ForcerBackground.Visible = isActive;
            _ForcerBackground.State = isActive ? Button.ButtonState.ON : Button.ButtonState.INACTIVE;
            // With input disabled while hidden, the pane stops taking presses as well as
            // disappearing from view.
            _ForcerBackground.InputEnabled = isActive;

            // Labels only change layer and visibility, because they take no input.
            foreach (var text in _NextReelTextPrinter)
            {
                text.SetZ(LayoutOrders.GetZValue("ForcerText" + appendText));
                text.Visible = isActive;
            }

            foreach (var button in _SymbolSelectButtons.SelectMany(t => t))
            {
                // After the first call, symbol buttons sit on the "ForcerText" layer keys, not on
                // the "ForcerSymbol" layer they were created with.
                button.SetZ(LayoutOrders.GetZValue("ForcerText" + appendText));
                button.InputEnabled = isActive;
                button.Visible = isActive;
            }

            // Background panes are plain sprites, so only their layer and visibility change.
            foreach (var backgrounds in _SymbolSelectionBackground)
            {
                backgrounds.SetZ(LayoutOrders.GetZValue("ForcerSymbolBackground" + appendText));
                backgrounds.Visible = isActive;
            }

            _UsePreviousReelBtn.SetZ(LayoutOrders.GetZValue("ForcerText" + appendText));
            _UsePreviousReelBtn.InputEnabled = isActive;
            _UsePreviousReelBtn.Visible = isActive;

            _OriginalBtn.SetZ(LayoutOrders.GetZValue("ForcerText" + appendText));
            _OriginalBtn.InputEnabled = isActive;
            _OriginalBtn.Visible = isActive;

            _ForestBtn.SetZ(LayoutOrders.GetZValue("ForcerText" + appendText));
            _ForestBtn.InputEnabled = isActive;
            _ForestBtn.Visible = isActive;

            _DesertBtn.SetZ(LayoutOrders.GetZValue("ForcerText" + appendText));
            _DesertBtn.InputEnabled = isActive;
            _DesertBtn.Visible = isActive;

            _SnowBtn.SetZ(LayoutOrders.GetZValue("ForcerText" + appendText));
            _SnowBtn.InputEnabled = isActive;
            _SnowBtn.Visible = isActive;

            _WaterBtn.SetZ(LayoutOrders.GetZValue("ForcerText" + appendText));
            _WaterBtn.InputEnabled = isActive;
            _WaterBtn.Visible = isActive;

            _SpaceBtn.SetZ(LayoutOrders.GetZValue("ForcerText" + appendText));
            _SpaceBtn.InputEnabled = isActive;
            _SpaceBtn.Visible = isActive;

            _CavemanBtn.SetZ(LayoutOrders.GetZValue("ForcerText" + appendText));
            _CavemanBtn.InputEnabled = isActive;
            _CavemanBtn.Visible = isActive;

            _RainbowBtn.SetZ(LayoutOrders.GetZValue("ForcerText" + appendText));
            _RainbowBtn.InputEnabled = isActive;
            _RainbowBtn.Visible = isActive;

            _DragonsBtn.SetZ(LayoutOrders.GetZValue("ForcerText" + appendText));
            _DragonsBtn.InputEnabled = isActive;
            _DragonsBtn.Visible = isActive;

            _CreditBtn.SetZ(LayoutOrders.GetZValue("ForcerText" + appendText));
            _CreditBtn.InputEnabled = isActive;
            _CreditBtn.Visible = isActive;

            _LevelUpBtn.SetZ(LayoutOrders.GetZValue("ForcerText" + appendText));
            _LevelUpBtn.InputEnabled = isActive;
            _LevelUpBtn.Visible = isActive;
        }

        /// <summary>
        /// Update Text Printers
        /// </summary>
        private void UpdateTextPrinters()
        {
            // Entries 0 to 2 are read, so the band must hold at least as many entries as there are
            // labels. This method runs from the constructor and on every Update.
            var nextReel = Game.GameModel.GetNextReelBand();

            for (var i = 0; i < _NextReelTextPrinter.Length; i++)
            {
                // Any value outside 1 to 10 is shown as "Null".
                _NextReelTextPrinter[i].Text = SymbolsIntToString(nextReel[i]);
            }
        }

        #endregion - - Functions - -
    }
}
