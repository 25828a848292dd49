/*
 * Plays the level-up sequence that unlocks a world-map entry, as a state machine advanced by
 * Update and by the callbacks of alpha fades. The constructor looks up the map for the XP bar's
 * previous level; if that map exists and is locked, it unlocks and saves it and shows a message,
 * and otherwise the animator starts complete. The states run in order: message, fade to the world
 * map, node animation, fireworks, wait for back, fade back to the game, complete. The fade sprite,
 * message printer and map scene are shared across the states and released in Dispose. Callers poll
 * IsComplete.
 */
using System;
using System.Linq;
using CS.Core.GameClasses.Objects;
using CS.Core.GameClasses.Scenes;
using Kraken.Core.Assets;
using Kraken.Core.Audio;
using Kraken.Core.Events;
using static Kraken.Core.Events.Defined.Input;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Animation;
using Kraken.Core.Graphics.Animation.Actions;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Interfaces;
using Kraken.Core.Language;
using Kraken.Core.Layout;
using Kraken.Core.Platform;
using OpenTK;

namespace CS.Core.GameClasses.Controller
{
    public class WorldMapAnimator : GameObject
    {
        /// <summary>
        /// Shared generator for the sideways jitter of each firework.
        /// </summary>
        private static readonly Random _Rng = new Random();

        /// <summary>
        /// Seconds between firework spawns while fireworks are on.
        /// </summary>
        private const float PARTICLE_CHANGE_TIME = 0.15f;
        private const float DISPLAYING_DURATION = 2.5f;
        private const double ANIMATION_DURATION = 1.0;
        private const float SCENE_CHANGE_DURATION = 0.5f;
        private const float FIREWORK_DURATION = 4.0f;

        private enum AnimState
        {
            DISPLAYING_MESSAGE,
            FADING_TO_WORLD,
            ANIMATING_BAR,
            SHOWING_FIREWORKS,
            WAITING_BACK_PRESS,
            FADING_TO_GAME,
            COMPLETE
        };

        private AnimState _CurrentState;
        /// <summary>
        /// Time spent in the current state; it is reset to zero at each timed transition.
        /// </summary>
        private TimeSpan _TimeTilAdvance = new TimeSpan();

        private Sprite _FadeSprite;
        private TextPrinter _MessagePrinter;
        private WorldMap _WorldMapScene;

        private bool _ShouldEmitFireworks = false;
        private float _ParticlePositionTime = 0;

        /// <summary>
        /// X and Y are the global offset applied while the map is shown, and Y also shifts the
        /// message into map space. Z is halved to give the centre, 960. W is the y at which
        /// fireworks spawn.
        /// </summary>
        private Vector4 _ScreenBounds = new Vector4(0.0f, -2160.0f, 1920.0f, -1080.0f);

        public WorldMapAnimator()
            : base(true, false)
        {
            // Takes the first map whose level equals the XP bar's previous level, or null if none
            // does.
            MapObject levelUp = UnlockedMapManager.GetMapList().FirstOrDefault(t => t.Level == Game.MainSceneInstance.XpBar.PreviousLevel);

            // Only a locked map starts the sequence; a missing or already unlocked map leaves the
            // animator complete at once.
            if (levelUp != null && !levelUp.IsUnlocked)
            {
                _TimeTilAdvance = new TimeSpan();

                levelUp.IsUnlocked = true;
                // The unlock is saved before any animation runs.
                UnlockedMapManager.Save();

                _ShouldEmitFireworks = false;
                _MessagePrinter = new TextPrinter(LayoutOrders.GetZValue("WorldMapText"), "Graphics/Fonts/JovialFont", null)
                {
                    TextAlign = TextPrinter.TextAlignment.CENTER,
                    HorizontalAlign = Sprite.HorizontalAlignment.CENTER,
                    VerticalAlign = Sprite.VerticalAlignment.CENTER,
                    X = 960,
                    Y = 710,
                    Text = LanguageManager.GetString("UnlockedWorldNew"),
                    Alpha = 0.0f,
                    ShadowActive = true,
                    ShadowColour = Colour.Black,
                    ShadowOffset = new Vector2(5f, 5f)
                }
                ;

                _MessagePrinter.Visible = true;
                AudioManager.PlayAudio("ProgWheel3End", -1, 1.0f, 1.0f, false);
                // Fades the message in over 0.4 s while the state timer counts toward
                // DISPLAYING_DURATION.
                AnimationController.AddAlphaAction(_MessagePrinter, 0.0f, 1.0f, durationInSecs: 0.4f);
                _CurrentState = AnimState.DISPLAYING_MESSAGE;
            }
            else
            {
                _CurrentState = AnimState.COMPLETE;
            }
        }

        public override void Dispose()
        {
            base.Dispose();

            if (_MessagePrinter != null)
            {
                _MessagePrinter.Dispose();
                _MessagePrinter = null;
            }

            if (_WorldMapScene != null)
            {
                _WorldMapScene.Dispose();
                _WorldMapScene = null;
            }

            if (_FadeSprite != null)
            {
                _FadeSprite.Dispose();
                _FadeSprite = null;
            }
        }

        public bool IsComplete()
        {
            return _CurrentState == AnimState.COMPLETE;
        }

        /// <summary>
        /// Acts only while waiting for back. It sets HasChosen, which Update polls to start the
        /// fade back, and hides the button.
        /// </summary>
        public void OnBackRelease(Kraken.Core.Input.Button btn)
        {
            if (_CurrentState != AnimState.WAITING_BACK_PRESS)
            {
                return;
            }

            _WorldMapScene.HasChosen = true;
            _WorldMapScene.BackBtn.Visible = false;
        }

        /// <summary>
        /// End of the fade chain: the game scene is visible again and its back handling is
        /// restored.
        /// </summary>
        public void OnMainSceneFadeIn()
        {
            _CurrentState = AnimState.COMPLETE;

            Game.MainSceneInstance.SetAndroidBackEvent(true);
        }

        /// <summary>
        /// Fade-out callback, run once the main scene is fully covered. It moves the fader and the
        /// global offset to the world map, loads the map pack and builds the scene with its back
        /// button hidden. It then fades the black away and calls OnWorldMapFadeIn.
        /// </summary>
        public void OnMainSceneFadeOut()
        {
            _FadeSprite.Position = Anchor.GetAnchorByName("WorldMapScreenRoot", true).GetAbsolutePosition() - (Vector2.UnitY * 180.0f);
            Game.SetGlobalOffset(new Vector2(_ScreenBounds.X, _ScreenBounds.Y));

            AssetPack.LoadAssetPack("Content/Graphics/WorldMap.pack", "WorldMap");

            _WorldMapScene = new WorldMap(true);
            _WorldMapScene.BackBtn.Visible = false;

            // Main-scene back handling is turned off while the map is shown; OnMainSceneFadeIn
            // turns it back on.
            Game.MainSceneInstance.SetAndroidBackEvent(false);

            AnimationController.AddAlphaAction(_FadeSprite, 1.0f, 0.0f, SCENE_CHANGE_DURATION, TAction.AnimType.LINEAR, OnWorldMapFadeIn);
            if (Game.MainSceneInstance.MapInstance.AmbientController != null)
            {
                Game.MainSceneInstance.MapInstance.AmbientController.Enabled = false;
            }
        }

        /// <summary>
        /// Starts the node animation timer from zero once the map is fully visible.
        /// </summary>
        public void OnWorldMapFadeIn()
        {
            _CurrentState = AnimState.ANIMATING_BAR;
            _WorldMapScene.IsAnimating = true;
            _TimeTilAdvance = new TimeSpan();
        }

        /// <summary>
        /// Applies and saves the chosen node's type as the player's map, then disposes the scene
        /// and unloads its pack. The global offset goes back to the origin before the fade back to
        /// the game.
        /// </summary>
        public void OnWorldMapFadeOut()
        {
            Game.MapType = _WorldMapScene.ChosenNode.Type;
            PalGateway.ActivePal.SetSavedSetting("PlayerMap", (int)Game.MapType);
            Game.MainSceneInstance.MapInstance.ChangeType(_WorldMapScene.ChosenNode.Type, true);

            _WorldMapScene.Dispose();
            _WorldMapScene = null;

            AssetPack.UnloadAssetPack("WorldMap");

            _FadeSprite.Position = Game.MainSceneInstance.MapBackground.Position;
            Game.SetGlobalOffset(new Vector2(0, 0));

            if (Game.MainSceneInstance.MapInstance.AmbientController != null)
            {
                Game.MainSceneInstance.MapInstance.AmbientController.Enabled = true;
            }

            AnimationController.AddAlphaAction(_FadeSprite, 1.0f, 0.0f, SCENE_CHANGE_DURATION, TAction.AnimType.LINEAR, OnMainSceneFadeIn);
        }

        /// <summary>
        /// Spawns fireworks whenever they are on, then advances the current state. FADING_TO_WORLD
        /// and FADING_TO_GAME have no case here, because fade callbacks move them on.
        /// </summary>
        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            if (_ShouldEmitFireworks == true)
            {
                _ParticlePositionTime += (float)timeSinceLastUpdate.TotalSeconds;
                // Subtracting the interval keeps the leftover time, so spawns stay near one per
                // 0.15 s, with at most one per frame.
                if (_ParticlePositionTime > PARTICLE_CHANGE_TIME)
                {
                    // x = 0 + 1920 / 2 + Next(-300, 300), which lies in 660..1259; y is the W
                    // bound, -1080.
                    new Firework(LayoutOrders.GetZValue("WorldMapFireworks"), new Vector2(_ScreenBounds.X + _ScreenBounds.Z / 2.0f + _Rng.Next(-300, 300), _ScreenBounds.W));
                    _ParticlePositionTime -= PARTICLE_CHANGE_TIME;
                }
            }

            switch (_CurrentState)
            {
                case AnimState.DISPLAYING_MESSAGE:
                    _TimeTilAdvance += timeSinceLastUpdate;
                    // After 2.5 s of message, a fader covering the map background fades to black
                    // over 0.5 s, and the map pack preloads meanwhile.
                    if (_TimeTilAdvance.TotalSeconds >= DISPLAYING_DURATION)
                    {
                        _TimeTilAdvance = new TimeSpan();

                        _FadeSprite = new Sprite(LayoutOrders.GetZValue("WorldMapFader"), "System/BlackPixel")
                        {
                            Size = Game.MainSceneInstance.MapBackground.GetSize(),
                            Position = Game.MainSceneInstance.MapBackground.Position,
                            Alpha = 0.0f
                        };
                        _FadeSprite.Visible = true;

                        AnimationController.AddAlphaAction(_FadeSprite, 0.0f, 1.0f, SCENE_CHANGE_DURATION, TAction.AnimType.LINEAR, OnMainSceneFadeOut);
                        _CurrentState = AnimState.FADING_TO_WORLD;

                        AssetPack.PreLoadAssetPack("Content/Graphics/WorldMap.pack", "WorldMap");
                    }
                    break;

                case AnimState.ANIMATING_BAR:
                    _TimeTilAdvance += timeSinceLastUpdate; //tick while displaying the bg

                    // Fraction of the one-second animation, capped at 1: 0.25 s in gives 0.25.
                    float timeScale = Math.Min(1.0f, (float)(_TimeTilAdvance.TotalSeconds / ANIMATION_DURATION));
                    float distanceToMove = (_WorldMapScene.NextNode.OriginalX - _WorldMapScene.OriginalOffset);
                    int previousLevel = Game.MainSceneInstance.XpBar.PreviousLevel;
                    int levelDiff = _WorldMapScene.NextNode.Level - _WorldMapScene.CurrentNode.Level;
                    // For example, next node level 10, current node level 5 and previous level 8
                    // give (10 − 7) / 5 = 0.6.
                    float barProgress = (_WorldMapScene.NextNode.Level - (previousLevel - 1)) / (float)levelDiff;

                    // The offset moves linearly toward the next node's x. The time argument goes
                    // from barProgress to 1; with 0.6 and timeScale 0.5 it is 0.8.
                    _WorldMapScene.SetScreenOffset(_WorldMapScene.OriginalOffset + distanceToMove * timeScale, TimeSpan.FromSeconds(barProgress + (1.0f - barProgress) * timeScale));

                    if (_TimeTilAdvance.TotalSeconds >= ANIMATION_DURATION)
                    {
                        _ShouldEmitFireworks = true;
                        _WorldMapScene.IsAnimating = false;
                        _CurrentState = AnimState.SHOWING_FIREWORKS;
                        // Shifts the message by the map's Y offset so it shows over the world map.
                        _MessagePrinter.Y += _ScreenBounds.Y;
                        _MessagePrinter.Alpha = 0.0f;
                        _MessagePrinter.Text = string.Format(LanguageManager.GetString("UnlockedWorldMessage"), _WorldMapScene.GetUnlockedLevelName());

                        // Fades in over 0.4 s, waits 2 s, fades out over 0.5 s, then switches to
                        // the press-back text, stops fireworks and fades in over 0.5 s.
                        AnimationController.AddAlphaAction(_MessagePrinter, 0.0f, 1.0f, 0.4f, TAction.AnimType.LINEAR, 
                            () => new TimedCallback(TimeSpan.FromSeconds(2), () => AnimationController.AddAlphaAction(_MessagePrinter, 1.0f, 0.0f, 0.5f, TAction.AnimType.LINEAR, () =>
                            {
                                _MessagePrinter.Text = LanguageManager.GetString("UnlockedWorldPressSign");
                                _ShouldEmitFireworks = false;
                                AnimationController.AddAlphaAction(_MessagePrinter, 0.0f, 1.0f, durationInSecs: 0.5f);
                            })));

                        _TimeTilAdvance = new TimeSpan();
                    }
                    break;

                case AnimState.SHOWING_FIREWORKS:
                    _TimeTilAdvance += timeSinceLastUpdate;
                    // The state advances 4 s after the node animation ends.
                    if (_TimeTilAdvance.TotalSeconds >= FIREWORK_DURATION)
                    {
                        if (EventsService.IsEventRegistered(Mobile.AndroidBackPressed))
                        {
                            EventsService.HookEvent(Mobile.AndroidBackPressed, OnAndroidBack);
                        }

                        _CurrentState = AnimState.WAITING_BACK_PRESS;

                        AnimationController.AddAlphaAction(_MessagePrinter, 1.0f, 0.0f, durationInSecs: 0.4f);

                        // Moves the selection to the next node and unlocks it; OnWorldMapFadeOut
                        // later reads ChosenNode as the map to apply.
                        _WorldMapScene.ChosenNode.DeSelect();
                        _WorldMapScene.NextNode.Unlock();
                        _WorldMapScene.NextNode.Select();
                        _WorldMapScene.ChosenNode = _WorldMapScene.NextNode;

                        _WorldMapScene.BackBtn.Visible = true;
                        _WorldMapScene.BackBtn.OnRelease += OnBackRelease;
                    }
                    break;

                case AnimState.WAITING_BACK_PRESS:
                    // Once a choice is made, it fades to black and calls OnWorldMapFadeOut, and
                    // the Android back hook is removed.
                    if (_WorldMapScene.HasChosen)
                    {
                        AnimationController.AddAlphaAction(_FadeSprite, 0.0f, 1.0f, SCENE_CHANGE_DURATION, TAction.AnimType.LINEAR, OnWorldMapFadeOut);
                        _CurrentState = AnimState.FADING_TO_GAME;

                        if (EventsService.IsEventRegistered(Mobile.AndroidBackPressed))
                        {
                            EventsService.UnHookEvent(Mobile.AndroidBackPressed, OnAndroidBack);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// The Android back key goes through the same path as the on-screen back button.
        /// </summary>
        private void OnAndroidBack(object data)
        {
            OnBackRelease(_WorldMapScene.BackBtn);
        }
    }
}
