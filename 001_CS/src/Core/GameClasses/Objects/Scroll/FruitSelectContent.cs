namespace CS.Core.GameClasses.Objects.Scroll
{
    using CS.Core.GameClasses.Controller;
    using CS.Core.GameClasses.Objects.Map;
    using static CS.Core.GameClasses.Scenes.MainScene;
    using Kraken.Core.Assets;
    using Kraken.Core.Audio;
    using Kraken.Core.Events;
    using Kraken.Core.Graphics;
    using Kraken.Core.Graphics.Animation;
    using Kraken.Core.Graphics.Animation.Actions;
    using Kraken.Core.Graphics.Sprites;
    using Kraken.Core.Input;
    using Kraken.Core.Layout;
    using Kraken.Core.Platform;
    using Kraken.Core.Platform.Analytics;
    using OpenTK;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Scroll content for setting the player's fruit. May be the first time the player is choosing a fruit, so will disable certain things
    /// </summary>
    public class FruitSelectContent : ScrollContent
    {
        #region Constants

        /// <summary>
        /// Name string for the bell button
        /// </summary>
        private const string BELL_BUTTON_NAME = "BellBtn";

        /// <summary>
        /// How long to spend fading the back button out and the spinners in
        /// </summary>
        private const float BUTTON_FADE_DURATION = 0.4F;

        /// <summary>
        /// Name string for the cherry button
        /// </summary>
        private const string CHERRY_BUTTON_NAME = "CherryBtn";

        /// <summary>
        /// How long to spend fading the other fruits to lock
        /// </summary>
        private const float FADE_DURATION = 0.5F;

        /// <summary>
        /// Location of Fruit Select images
        /// </summary>
        private const string FRUIT_SELECT_ROOT = "Graphics/FruitSelect/";

        /// <summary>
        /// Name string for the lemon button
        /// </summary>
        private const string LEMON_BUTTON_NAME = "LemonBtn";

        /// <summary>
        /// Name string for the melon button
        /// </summary>
        private const string MELON_BUTTON_NAME = "MelonBtn";

        /// <summary>
        /// Name string for the orange button
        /// </summary>
        private const string ORANGE_BUTTON_NAME = "OrangeBtn";

        /// <summary>
        /// Name string for the plum button
        /// </summary>
        private const string PLUM_BUTTON_NAME = "PlumBtn";

        /// <summary>
        /// Name string for the seven button
        /// </summary>
        private const string SEVEN_BUTTON_NAME = "SevenBtn";

        /// <summary>
        /// Name string for the star button
        /// </summary>
        private const string STAR_BUTTON_NAME = "StarBtn";

        /// <summary>
        /// Name string for the strawberry button
        /// </summary>
        private const string STRAWBERRY_BUTTON_NAME = "StrawberryBtn";

        #endregion Constants

        #region Fields

        /// <summary>
        /// Whether or not the player is choosing their fruit for the first time
        /// </summary>
        private readonly bool _FirstTime;

        /// <summary>
        /// Button for the bell fruit
        /// </summary>
        private Button _BellBtn;

        /// <summary>
        /// The bell fruit
        /// </summary>
        private FruitSelectFruit _BellSprite;

        /// <summary>
        /// Cherry fruit button
        /// </summary>
        private Button _CherryBtn;

        /// <summary>
        /// Cherry fruit
        /// </summary>
        private FruitSelectFruit _CherrySprite;

        /// <summary>
        /// Currently selected fruit button
        /// </summary>
        private Button _ChosenFruitButton;

        /// <summary>
        /// Actions which are causing things to pulse
        /// </summary>
        private readonly List<TAction> _PulsingActions = new List<TAction>();

        /// <summary>
        /// Lemon fruit button
        /// </summary>
        private Button _LemonBtn;

        /// <summary>
        /// Lemon fruit
        /// </summary>
        private FruitSelectFruit _LemonSprite;

        /// <summary>
        /// Melon fruit button
        /// </summary>
        private Button _MelonBtn;

        /// <summary>
        /// Melon fruit
        /// </summary>
        private FruitSelectFruit _MelonSprite;

        /// <summary>
        /// Orange fruit button
        /// </summary>
        private Button _OrangeBtn;

        /// <summary>
        /// Orange fruit
        /// </summary>
        private FruitSelectFruit _OrangeSprite;

        /// <summary>
        /// Plum fruit button
        /// </summary>
        private Button _PlumBtn;

        /// <summary>
        /// Plum fruit
        /// </summary>
        private FruitSelectFruit _PlumSprite;

        /// <summary>
        /// The currently highlighted fruit
        /// </summary>
        private Map.SymbolType _SelectedSymbol;

        /// <summary>
        /// Seven fruit button
        /// </summary>
        private Button _SevenBtn;

        /// <summary>
        /// Seven fruit
        /// </summary>
        private FruitSelectFruit _SevenSprite;

        /// <summary>
        /// Star fruit button
        /// </summary>
        private Button _StarBtn;

        /// <summary>
        /// Star fruit
        /// </summary>
        private FruitSelectFruit _StarSprite;

        /// <summary>
        /// Strawberry fruit button
        /// </summary>
        private Button _StrawberryBtn;

        /// <summary>
        /// Strawberry fruit
        /// </summary>
        private FruitSelectFruit _StrawberrySprite;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initialises a new instance of the <see cref="FruitSelectContent" /> class.
        /// </summary>
        /// <param name="defaultText">The text to display when the scroll opens.</param>
        /// <param name="firstTime">If this is the content's first time opening, or not</param>
        public FruitSelectContent(string defaultText, bool firstTime = false) :
            base("Graphics/GameWide/Scroll/ScrollBg_Green.png", defaultText)
        {
            // The pack is loaded under the name "FruitSelect" before any fruit sprite is built in
            // Initialise, and Dispose unloads it by that same name.
            AssetPack.LoadAssetPack("Content/Graphics/FruitSelect.pack", "FruitSelect");
            _FirstTime = firstTime;

            if (_FirstTime)
            {
                foreach (var sprite in _BackBtn.GetSprites())
                {
                    if (sprite == null) continue;
                    // Flipping on X with the origin at the centre keeps the back arrow in place
                    // while it points the other way; on the first time it is anchored to the
                    // right-hand arrow position.
                    sprite.ScaleOriginPercent = new Vector2(0.5F, 0.5F); // Flipping will then be around the centre.
                    sprite.ScaleX = -1.0F;
                }

                _BackBtn.ParentAnchor = Anchor.GetAnchorByName("MapBackArrowRightBtnTL");
            }
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Whether or not this Button is visible and should be updated and drawn
        /// </summary>
        public override bool Visible
        {
            get { return base.Visible; }

            set
            {
                // The base is set first, then every fruit sprite and button, since they are
                // separate objects that do not follow the scroll's own visibility.
                base.Visible = value;

                _CherrySprite.Visible = value;
                _CherryBtn.Visible = value;

                _LemonSprite.Visible = value;
                _LemonBtn.Visible = value;

                _OrangeSprite.Visible = value;
                _OrangeBtn.Visible = value;

                _PlumSprite.Visible = value;
                _PlumBtn.Visible = value;

                _StrawberrySprite.Visible = value;
                _StrawberryBtn.Visible = value;

                _MelonSprite.Visible = value;
                _MelonBtn.Visible = value;

                _SevenSprite.Visible = value;
                _SevenBtn.Visible = value;

                _StarSprite.Visible = value;
                _StarBtn.Visible = value;

                _BellSprite.Visible = value;
                _BellBtn.Visible = value;
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Disposes this instance.
        /// </summary>
        public override void Dispose()
        {
            // Every field is null-checked because Dispose may run before Initialise has built
            // them, or for fruits that SetUpFruit never created.
            base.Dispose();

            _CherrySprite?.Dispose();
            _CherrySprite = null;
            _CherryBtn?.Dispose();
            _CherryBtn = null;

            _LemonSprite?.Dispose();
            _LemonSprite = null;
            _LemonBtn?.Dispose();
            _LemonBtn = null;

            _OrangeSprite?.Dispose();
            _OrangeSprite = null;
            _OrangeBtn?.Dispose();
            _OrangeBtn = null;

            _PlumSprite?.Dispose();
            _PlumSprite = null;
            _PlumBtn?.Dispose();
            _PlumBtn = null;

            _StrawberrySprite?.Dispose();
            _StrawberrySprite = null;
            _StrawberryBtn?.Dispose();
            _StrawberryBtn = null;

            _MelonSprite?.Dispose();
            _MelonSprite = null;
            _MelonBtn?.Dispose();
            _MelonBtn = null;

            _SevenSprite?.Dispose();
            _SevenSprite = null;
            _SevenBtn?.Dispose();
            _SevenBtn = null;

            _StarSprite?.Dispose();
            _StarSprite = null;
            _StarBtn?.Dispose();
            _StarBtn = null;

            _BellSprite?.Dispose();
            _BellSprite = null;
            _BellBtn?.Dispose();
            _BellBtn = null;

            // Unloaded last, after all sprites that draw from the pack are disposed.
            AssetPack.UnloadAssetPack("FruitSelect");
        }

        /// <summary>
        /// Enables or disables all of the buttons that should be worked on whilst the scroll is active
        /// </summary>
        /// <param name="toEnable">If the buttons should be enabled (true), or disabled (false)</param>
        public void EnableButtons(bool toEnable)
        {
            _CherryBtn.InputEnabled = toEnable;
            _LemonBtn.InputEnabled = toEnable;
            _OrangeBtn.InputEnabled = toEnable;

            _PlumBtn.InputEnabled = toEnable;
            _StrawberryBtn.InputEnabled = toEnable;
            _MelonBtn.InputEnabled = toEnable;

            _SevenBtn.InputEnabled = toEnable;
            _StarBtn.InputEnabled = toEnable;
            _BellBtn.InputEnabled = toEnable;
        }

        /// <summary>
        /// Initialise this instance.
        /// </summary>
        public override void Initialise()
        {
            base.Initialise();

            // Must be read before SetUpFruit, since InitialiseButton compares each fruit to it to
            // choose which button starts lit.
            _SelectedSymbol = Game.MainSceneInstance.MapInstance.GetFruitType();

            // Only fruits in this list get a sprite and button. Visible, Dispose's caller paths,
            // EnableButtons, SetClipper and the first-time code use every fruit field without null
            // checks, so each of the nine types is expected to be in the list.
            var fruitList = UnlockedFruitManager.GetFruitList();
            foreach (var fruit in fruitList)
            {
                SetUpFruit(fruit);
            }

            if (_FirstTime)
            {
                _PulsingActions.Add(AnimationController.AddColourAction(_CherryBtn, Colour.Red, Colour.White,
                    Colour.White, 1.0F, 1.0F, FlashingColourAction.FlashingType.PULSING, null,
                    TAction.EndBehaviour.STOP));
                _CherrySprite.LockSprite.Visible = false;
                // Frame 23 is set while the lock is hidden; the lock only shows and plays again
                // for the two starters that are not picked.
                _CherrySprite.LockSprite.CurrentFrame = 23;

                _PulsingActions.Add(AnimationController.AddColourAction(_LemonBtn, Colour.Red, Colour.White,
                    Colour.White, 1.0F, 1.0F, FlashingColourAction.FlashingType.PULSING, null,
                    TAction.EndBehaviour.STOP));
                _LemonSprite.LockSprite.Visible = false;
                _LemonSprite.LockSprite.CurrentFrame = 23;

                _PulsingActions.Add(AnimationController.AddColourAction(_OrangeBtn, Colour.Red, Colour.White,
                    Colour.White, 1.0F, 1.0F, FlashingColourAction.FlashingType.PULSING, null,
                    TAction.EndBehaviour.STOP));
                _OrangeSprite.LockSprite.Visible = false;
                _OrangeSprite.LockSprite.CurrentFrame = 23;

                // On the first time the back button is invisible and takes no input, so the scroll
                // cannot close until a starter is chosen and the lock sequence has run.
                _BackBtn.Alpha = 0.0F;
                _BackBtn.InputEnabled = false;

                // The fruit saved from the map was lit by InitialiseButton; on the first time no
                // fruit may be preselected, so it is unlit and forgotten. This assumes one of the
                // unlocked fruits matched _SelectedSymbol, otherwise _ChosenFruitButton is null
                // here.
                _ChosenFruitButton.State = Button.ButtonState.OFF;
                _ChosenFruitButton = null;

                // The options button is raised to the stake-button layer for the first-time flow;
                // OnScrollCloseStart puts it back on its own layer and enables its input.
                Game.MainSceneInstance.OptionsBtn.Z = LayoutOrders.GetZValue("StakeButton");
            }
        }

        /// <summary>
        /// Initialises the given fruit button positioned in the given container with the given name and fruit
        /// </summary>
        /// <param name="button">The button to initialise</param>
        /// <param name="containerName">The container name</param>
        /// <param name="buttonName">The button name</param>
        /// <param name="type">The type of fruit the button is for.</param>
        public void InitialiseButton(out Button button, string containerName, string buttonName, Map.SymbolType type)
        {
            // Greyed images for the first two states and red for the next two, so a button shows
            // red when lit and grey otherwise.
            button = new Button(LayoutOrders.GetZValue("ScrollLogo"), new Sprite(FRUIT_SELECT_ROOT + "Select_Box_Greyed.png"),
                 new Sprite(FRUIT_SELECT_ROOT + "Select_Box_Greyed.png"), new Sprite(FRUIT_SELECT_ROOT + "Select_Box_Red.png"),
                 new Sprite(FRUIT_SELECT_ROOT + "Select_Box_Red.png"), null, null, buttonName);

            button.ClipperState = true;
            button.ParentAnchor = Anchor.GetAnchorByName(containerName);
            button.Visible = true;
            // The state is set here and then set again in the branch below to the same value; the
            // branch is what also records the chosen button.
            button.State = type == _SelectedSymbol ? Button.ButtonState.ON : Button.ButtonState.OFF;
            if (type == _SelectedSymbol)
            {
                button.State = Button.ButtonState.ON;
                _ChosenFruitButton = button;
            }
            else
            {
                button.State = Button.ButtonState.OFF;
            }
            button.OnRelease += OnButtonRelease;
        }

        /// <summary>
        /// Callback when any of the fruit buttons are pressed
        /// </summary>
        /// <param name="btn">The button pressed</param>
        public void OnButtonRelease(Button btn)
        {
            // A release on the lit button, the current choice, is ignored. This check runs before
            // the old choice is unlit, so an ignored release leaves the current highlight alone.
            if (btn.Lit) return;

            AudioManager.PlayAudio("Button-Other"); // Play the basic button audio!
            bool startTransition = false;

            // The old choice is unlit before the switch, but a locked-fruit case returns straight
            // after, leaving nothing lit although _ChosenFruitButton and _SelectedSymbol keep the
            // previous values.
            if (_ChosenFruitButton != null)
            {
                _ChosenFruitButton.State = Button.ButtonState.OFF;
            }

            switch (btn.Name)
            {
                #region Fruit Button Switch

                case CHERRY_BUTTON_NAME:
                {
                    if (_CherrySprite.IsLocked)
                    {
                        return; // You can't select fruit you haven't unlocked!
                    }

                    _ChosenFruitButton = _CherryBtn;
                    _SelectedSymbol = Map.SymbolType.CHERRY;
                    startTransition = true;
                    break;
                }
                case LEMON_BUTTON_NAME:
                {
                    if (_LemonSprite.IsLocked)
                    {
                        return; // You can't select fruit you haven't unlocked!
                    }

                    _ChosenFruitButton = _LemonBtn;
                    _SelectedSymbol = Map.SymbolType.LEMON;
                    startTransition = true;
                    break;
                }
                case ORANGE_BUTTON_NAME:
                {
                    if (_OrangeSprite.IsLocked)
                    {
                        return; // You can't select fruit you haven't unlocked!
                    }

                    _ChosenFruitButton = _OrangeBtn;
                    _SelectedSymbol = Map.SymbolType.ORANGE;
                    startTransition = true;
                    break;
                }
                case PLUM_BUTTON_NAME:
                {
                    if (_PlumSprite.IsLocked)
                    {
                        return; // You can't select fruit you haven't unlocked!
                    }

                    _ChosenFruitButton = _PlumBtn;
                    _SelectedSymbol = Map.SymbolType.PLUM;
                    startTransition = true;
                    break;
                }
                case STRAWBERRY_BUTTON_NAME:
                {
                    if (_StrawberrySprite.IsLocked)
                    {
                        return; // You can't select fruit you haven't unlocked!
                    }

                    _ChosenFruitButton = _StrawberryBtn;
                    _SelectedSymbol = Map.SymbolType.STRAWBERRY;
                    startTransition = true;
                    break;
                }
                case MELON_BUTTON_NAME:
                {
                    if (_MelonSprite.IsLocked)
                    {
                        return; // You can't select fruit you haven't unlocked!
                    }

                    _ChosenFruitButton = _MelonBtn;
                    _SelectedSymbol = Map.SymbolType.MELON;
                    startTransition = true;
                    break;
                }
                case SEVEN_BUTTON_NAME:
                {
                    if (_SevenSprite.IsLocked)
                    {
                        return; // You can't select fruit you haven't unlocked!
                    }

                    _ChosenFruitButton = _SevenBtn;
                    _SelectedSymbol = Map.SymbolType.SEVEN;
                    startTransition = true;
                    break;
                }
                case STAR_BUTTON_NAME:
                {
                    if (_StarSprite.IsLocked)
                    {
                        return; // You can't select fruit you haven't unlocked!
                    }

                    _ChosenFruitButton = _StarBtn;
                    _SelectedSymbol = Map.SymbolType.STAR;
                    startTransition = true;
                    break;
                }
                case BELL_BUTTON_NAME:
                {
                    if (_BellSprite.IsLocked)
                    {
                        return; // You can't select fruit you haven't unlocked!
                    }

                    _ChosenFruitButton = _BellBtn;
                    _SelectedSymbol = Map.SymbolType.BELL;
                    startTransition = true;
                    break;
                }

                #endregion Fruit Button Switch
            }

            // Null only on the first time, before any valid pick, because Initialise clears the
            // preselection.
            if (_ChosenFruitButton != null)
            {
                _ChosenFruitButton.State = Button.ButtonState.ON;
            }

            // A pick that returned early for a locked fruit never reaches here, and a button whose
            // name matches no case leaves startTransition false, so neither starts the first-time
            // sequence.
            if (startTransition && _FirstTime) // Need to begin a transition to the next scroll content
            {
                AnalyticsManager.LogEvent("FirstFruitSelect", new List<Tuple<string, string>>
                {
                    new Tuple<string, string>("Fruit", _SelectedSymbol.ToString())
                });

                // Cancel all of the pulsing actions
                foreach (var action in _PulsingActions)
                {
                    action.Cancel();
                    action.Dispose();
                }
                _PulsingActions.Clear();

                FruitSelectFruit backup1Fruit;
                FruitSelectFruit backup2Fruit;

                // Only the three starters are valid here, because only they pulse and have their
                // lock sprites readied in Initialise. Any other symbol throws, so the starter set
                // here, in Initialise and in OnScrollCloseStart must stay the same.
                switch (_SelectedSymbol)
                {
                    case Map.SymbolType.CHERRY:
                    {
                        backup1Fruit = _LemonSprite;
                        backup2Fruit = _OrangeSprite;
                        break;
                    }
                    case Map.SymbolType.LEMON:
                    {
                        backup1Fruit = _CherrySprite;
                        backup2Fruit = _OrangeSprite;
                        break;
                    }
                    case Map.SymbolType.ORANGE:
                    {
                        backup1Fruit = _CherrySprite;
                        backup2Fruit = _LemonSprite;
                        break;
                    }
                    default: { throw new ArgumentException("Symbol type chosen for first fruit is invalid!"); }
                }

                // First-time lock sequence: after FADE_DURATION, both unchosen starters show their
                // lock animation; when the second lock finishes, both fruits fade to 0.35 and
                // their locks to 0.65, and once the first fruit's fade ends plus
                // BUTTON_FADE_DURATION, the back button fades in and only then takes input. Total
                // wait before the back button is usable is 0.5 + lock animation + 0.5 + 0.4 + 0.5
                // seconds.
                new TimedCallback(TimeSpan.FromSeconds(FADE_DURATION), delegate
                {
                    backup1Fruit.LockSprite.Visible = true;
                    backup1Fruit.LockSprite.Alpha = 1.0F;
                    backup1Fruit.LockSprite.Playing = true;

                    backup2Fruit.LockSprite.Visible = true;
                    backup2Fruit.LockSprite.Playing = true;
                    backup2Fruit.LockSprite.Alpha = 1.0F;
                    backup2Fruit.LockSprite.OnAnimComplete += delegate
                        {
                            AnimationController.AddAlphaAction(backup1Fruit.LockSprite,
                                1.0F, 0.65F, durationInSecs: FADE_DURATION);
                            AnimationController.AddAlphaAction(backup2Fruit.FruitSprite,
                                1.0F, 0.35F, durationInSecs: FADE_DURATION);

                            AnimationController.AddAlphaAction(backup2Fruit.LockSprite,
                                1.0F, 0.65F, durationInSecs: FADE_DURATION);
                            AnimationController.AddAlphaAction(backup1Fruit.FruitSprite, 1.0F, 0.35F, FADE_DURATION,
                                TAction.AnimType.LINEAR, delegate
                                {
                                    new TimedCallback(TimeSpan.FromSeconds(BUTTON_FADE_DURATION), delegate
                                    {
                                        AnimationController.AddAlphaAction(_BackBtn, 0.0F, 1.0F, FADE_DURATION, TAction.AnimType.LINEAR, delegate
                                            {
                                                _BackBtn.InputEnabled = true;
                                                _BackBtn.State = Button.ButtonState.ON;
                                            });
                                    });
                                });
                        };
                });
                // Disabling every fruit button stops a second pick from starting another lock
                // sequence while this one runs; the back button is hidden and input-disabled from
                // Initialise until the sequence above re-enables it.
                EnableButtons(false);
            }
        }

        /// <summary>
        /// Executed on the closing of this content
        /// </summary>
        public override void OnScrollCloseStart()
        {
            base.OnScrollCloseStart();

            // The choice is saved as the integer value of the symbol enum, so reordering that enum
            // would change what saved values mean.
            PalGateway.ActivePal.SetSavedSetting("PlayerCharacter", (int)_SelectedSymbol);

            // Compared before Game.FruitType is overwritten below, so the event is logged only for
            // a real change.
            if (Game.FruitType != _SelectedSymbol)
            {
                AnalyticsManager.LogEvent("ChangedFruit", new List<Tuple<string, string>>
                {
                    new Tuple<string, string>("NewFruit", Map.GetFruitAssetName(_SelectedSymbol))
                });
            }

            Game.FruitType = _SelectedSymbol;
            Game.MainSceneInstance.MapInstance.SetPlayerFruit(_SelectedSymbol);

            // After the first choice, the two unchosen starters are locked for good through
            // UnlockedFruitManager, matching the lock animation the player saw.
            if (_FirstTime)
            {
                if (_SelectedSymbol != Map.SymbolType.CHERRY)
                {
                    UnlockedFruitManager.LockFruit(Map.SymbolType.CHERRY);
                }
                if (_SelectedSymbol != Map.SymbolType.LEMON)
                {
                    UnlockedFruitManager.LockFruit(Map.SymbolType.LEMON);
                }
                if (_SelectedSymbol != Map.SymbolType.ORANGE)
                {
                    UnlockedFruitManager.LockFruit(Map.SymbolType.ORANGE);
                }

                Game.MainSceneInstance.OptionsBtn.InputEnabled = true;
                Game.MainSceneInstance.OptionsBtn.Z = LayoutOrders.GetZValue("OptionsBtn");
            }
        }

        /// <summary>
        /// Sets the clipper of this object
        /// </summary>
        /// <param name="x">x.</param>
        /// <param name="y">The y coordinate.</param>
        /// <param name="width">Width.</param>
        /// <param name="height">Height.</param>
        public override void SetClipper(int x, int y, int width, int height)
        {
            base.SetClipper(x, y, width, height);

            // Sprites and buttons get the same bounds so a fruit and its box are clipped alike as
            // the scroll moves.
            _CherrySprite.SetClipperBounds(x, y, width, height);
            _CherryBtn.ClipperBounds = new Vector4(x, y, width, height);

            _LemonSprite.SetClipperBounds(x, y, width, height);
            _LemonBtn.ClipperBounds = new Vector4(x, y, width, height);

            _OrangeSprite.SetClipperBounds(x, y, width, height);
            _OrangeBtn.ClipperBounds = new Vector4(x, y, width, height);

            _PlumSprite.SetClipperBounds(x, y, width, height);
            _PlumBtn.ClipperBounds = new Vector4(x, y, width, height);

            _StrawberrySprite.SetClipperBounds(x, y, width, height);
            _StrawberryBtn.ClipperBounds = new Vector4(x, y, width, height);

            _MelonSprite.SetClipperBounds(x, y, width, height);
            _MelonBtn.ClipperBounds = new Vector4(x, y, width, height);

            _SevenSprite.SetClipperBounds(x, y, width, height);
            _SevenBtn.ClipperBounds = new Vector4(x, y, width, height);

            _StarSprite.SetClipperBounds(x, y, width, height);
            _StarBtn.ClipperBounds = new Vector4(x, y, width, height);

            _BellSprite.SetClipperBounds(x, y, width, height);
            _BellBtn.ClipperBounds = new Vector4(x, y, width, height);
        }

        /// <summary>
        /// Sets up the sprite and button for the given fruit.
        /// </summary>
        /// <param name="fruit">Fruit.</param>
        public void SetUpFruit(FruitCharacter fruit)
        {
            // A type with no case here gets no sprite or button, leaving its fields null.
            switch (fruit.Type)
            {
                case Map.SymbolType.CHERRY:
                {
                    _CherrySprite = new FruitSelectFruit("CherryFruitSelectFruitTL", "CherryFruitButtonTL",
                        Map.SymbolType.CHERRY, fruit.IsLocked);
                    // The button is anchored to the same container the fruit sprite is built
                    // against, so both move and clip together.
                    InitialiseButton(out _CherryBtn, "CherryFruitButtonTL", CHERRY_BUTTON_NAME, Map.SymbolType.CHERRY);
                    break;
                }
                case Map.SymbolType.LEMON:
                {
                    _LemonSprite = new FruitSelectFruit("LemonFruitSelectFruitTL", "LemonFruitButtonTL",
                        Map.SymbolType.LEMON, fruit.IsLocked);
                    InitialiseButton(out _LemonBtn, "LemonFruitButtonTL", LEMON_BUTTON_NAME, Map.SymbolType.LEMON);
                    break;
                }
                case Map.SymbolType.ORANGE:
                {
                    _OrangeSprite = new FruitSelectFruit("OrangeFruitSelectFruitTL", "OrangeFruitButtonTL",
                        Map.SymbolType.ORANGE, fruit.IsLocked);
                    InitialiseButton(out _OrangeBtn, "OrangeFruitButtonTL", ORANGE_BUTTON_NAME, Map.SymbolType.ORANGE);
                    break;
                }
                case Map.SymbolType.PLUM:
                {
                    _PlumSprite = new FruitSelectFruit("PlumFruitSelectFruitTL", "PlumFruitButtonTL", Map.SymbolType.PLUM,
                        fruit.IsLocked);
                    InitialiseButton(out _PlumBtn, "PlumFruitButtonTL", PLUM_BUTTON_NAME, Map.SymbolType.PLUM);
                    break;
                }
                case Map.SymbolType.STRAWBERRY:
                {
                    _StrawberrySprite = new FruitSelectFruit("StrawberryFruitSelectFruitTL", "StrawberryFruitButtonTL",
                        Map.SymbolType.STRAWBERRY, fruit.IsLocked);
                    InitialiseButton(out _StrawberryBtn, "StrawberryFruitButtonTL", STRAWBERRY_BUTTON_NAME,
                        Map.SymbolType.STRAWBERRY);
                    break;
                }
                case Map.SymbolType.MELON:
                {
                    _MelonSprite = new FruitSelectFruit("MelonFruitSelectFruitTL", "MelonFruitButtonTL",
                        Map.SymbolType.MELON, fruit.IsLocked);
                    InitialiseButton(out _MelonBtn, "MelonFruitButtonTL", MELON_BUTTON_NAME, Map.SymbolType.MELON);
                    break;
                }
                case Map.SymbolType.SEVEN:
                {
                    _SevenSprite = new FruitSelectFruit("SevenFruitSelectFruitTL", "SevenFruitButtonTL",
                        Map.SymbolType.SEVEN, fruit.IsLocked);
                    InitialiseButton(out _SevenBtn, "SevenFruitButtonTL", SEVEN_BUTTON_NAME, Map.SymbolType.SEVEN);
                    break;
                }
                case Map.SymbolType.STAR:
                {
                    _StarSprite = new FruitSelectFruit("StarFruitSelectFruitTL", "StarFruitButtonTL", Map.SymbolType.STAR,
                        fruit.IsLocked);
                    InitialiseButton(out _StarBtn, "StarFruitButtonTL", STAR_BUTTON_NAME, Map.SymbolType.STAR);
                    break;
                }
                case Map.SymbolType.BELL:
                {
                    _BellSprite = new FruitSelectFruit("BellFruitSelectFruitTL", "BellFruitButtonTL", Map.SymbolType.BELL,
                        fruit.IsLocked);
                    InitialiseButton(out _BellBtn, "BellFruitButtonTL", BELL_BUTTON_NAME, Map.SymbolType.BELL);
                    break;
                }
            }
        }

        #endregion Methods
    }
}
