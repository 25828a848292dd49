/*
 * Plays a scripted scene transition: a slingshot drops in and bounces, a watermelon hops left onto
 * it, and the sling is drawn and released. The melon then flies at the screen and splats, and a
 * full-screen overlay fades over the view. Update adds each frame's time to _TimeToAdvance and
 * runs the case for _CurrentState; every state change resets that timer, so each case measures
 * time from its own start. After the splat the machine parks in WAITING_SCENE_LOAD, which
 * IsHoldingOverlay reports. It stays there until the caller invokes ContinueOverlayFade, which
 * fades the overlay out and ends in COMPLETE for IsComplete. A canvas-offset event keeps the fade
 * overlay aligned while the scene lives, and Dispose unhooks it.
 */
using System;
using CS.Core.GameClasses.Objects;
using Kraken.Core;
using Kraken.Core.Audio;
using Kraken.Core.Events;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Animation;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Layout;
using OpenTK;

namespace CS.Core.GameClasses.Scenes
{
    public class TransitionScreen : Scene
    {
        /// <summary>
        /// Update steps through these states in declared order. WAITING_SCENE_LOAD and COMPLETE
        /// have no case in Update, so only ContinueOverlayFade can move on from the former.
        /// </summary>
        private enum AnimState
        {
            FALLING_SLINGSHOT = 0,
            SLINGSHOT_BOUNCE_DOWN = 1,
            SLINGSHOT_BOUNCE_UP = 2,
            MELON_MOVING = 3,
            MELON_JUMP_SLINGSHOT = 4,
            SLINGSHOT_DRAW = 5,
            SLINGSHOT_RELEASE = 6,
            MELON_FLYING = 7,
            EXPANDING_SPLAT = 8,
            HOLDING_SPLAT = 9,
            WAITING_SCENE_LOAD = 10,
            OVERLAY_FADING = 11,
            COMPLETE = 12
        }

        /// <summary>
        /// Durations are in seconds and are compared with _TimeToAdvance.TotalSeconds.
        /// Decelerations are added to a velocity each second; a negative velocity lowers Y.
        /// </summary>
        private const double BOUNCE_DURATION = 0.08;
        private const float BOUNCE_STRENGTH = 50;
        private const double DRAW_DURATION = 0.3;
        private const double FADE_DURATION = 1;
        private const double MELON_FLY_DECEL = 10000;
        private const double MELON_FLY_DURATION = 0.5;
        private const float MELON_FLY_VELOCITY = -1400f;
        private const double MELON_JUMP_DECEL = 15000;
        private const double MELON_JUMP_DURATION = 0.5;
        private const float MELON_JUMP_SLING_VELOCITY = -3000;
        private const double MELON_JUMP_SLINGSHOT_DECEL = 9000;
        private const float MELON_JUMP_VELOCITY = -3000;
        private const double RELEASE_DURATION = 0.1;
        private const double SLINGSHOT_FALL_DURATION = 0.55;
        /// <summary>
        /// Besides timing the splat fades, this 0.3 value is used as the watermelon's resting scale
        /// and as the sling's draw amount.
        /// </summary>
        private const float SPLAT_FADE_DURATION = 0.3f;
        private readonly Container _SlingshotContainer;
        private readonly Sprite _SplatFour;
        private readonly Sprite _SplatOne;
        private readonly Sprite _SplatThree;
        /// <summary>
        /// The X of 2100 is far to the right of the final move X of 1240, so the melon travels
        /// leftwards onto the slingshot.
        /// </summary>
        private readonly Vector2 _StartMelonPosition = new Vector2( 2100f, 684f );
        private readonly Vector2 _StartSlingshotPosition = new Vector2( 720f, 1085f );
        public readonly Sprite MainSplat;

        //resources
        public readonly Sprite Sling;

        public readonly Sprite SplatFive;
        public readonly Sprite SplatTwo;

        //things for sprite movement
        private float _CurrentMelonVelocity;

        private AnimState _CurrentState;
        /// <summary>
        /// This value is overwritten when FALLING_SLINGSHOT finishes, from the sling container's
        /// measured position.
        /// </summary>
        private Vector2 _FinalMelonJumpPosition = new Vector2( 9999, 74 );
        private Vector2 _FinalMelonMovePosition = new Vector2( 1240f, 684f );
        private Vector2 _FinalSlingshotPosition = new Vector2( 720, 415 );
        /// <summary>
        /// Horizontal speed in pixels per second used in MELON_MOVING. Squashing lowers it and
        /// stretching raises it, at 4000 per second each.
        /// </summary>
        private double _MelonSpeed = 1000;
        /// <summary>
        /// Time elapsed in the current state; every transition sets it back to zero.
        /// </summary>
        private TimeSpan _TimeToAdvance;
        public Sprite FadeSprite;
        public Sprite Slingshot;
        public Sprite Watermelon;

        /// <summary>
        /// Looks up the scene's sprites by name, gives each a layout Z order and sets the starting
        /// visibility and positions. It then enters FALLING_SLINGSHOT with a zero timer.
        /// </summary>
        public TransitionScreen() : base( "TransitionScreen" )
        {
            //stash some pointers to the scene entities

            _SlingshotContainer = Container.GetContainerByName( "SlingshotContainer" );

            Slingshot = GetSpriteFromScene( "Slingshot" );
            Slingshot.SetZ( LayoutOrders.GetZValue( "TransitionSlingshot" ) );

            Sling = GetSpriteFromScene( "Sling" );
            Sling.SetZ( LayoutOrders.GetZValue( "TransitionSling" ) );
            // Scaling about the bottom centre makes the sling shrink down towards its base when it
            // is drawn back.
            Sling.ScaleOrigin = new Vector2( Sling.Width/2f, Sling.Height );
            Watermelon = GetSpriteFromScene( "Watermelon" );
            // Centre alignment together with the 0.3 scale keeps the melon scaling about its
            // middle during the squash and stretch later.
            Watermelon.Scale = SPLAT_FADE_DURATION;
            Watermelon.HorizontalAlign = Sprite.HorizontalAlignment.CENTER;
            Watermelon.VerticalAlign = Sprite.VerticalAlignment.CENTER;
            Watermelon.SetZ( LayoutOrders.GetZValue( "TransitionWatermelon" ) );

        	Watermelon.Position = _StartMelonPosition;

            FadeSprite = GetSpriteFromScene( "TransitionFade" );
            FadeSprite.SetZ( LayoutOrders.GetZValue( "TransitionFade" ) );

            //Map background actually should returns rect scaled to canv
            FadeSprite.Size = Game.MainSceneInstance.MapBackground.GetSize( true );

            // The overlay is sized and placed over the map background but starts hidden, fully
            // transparent and black. MELON_JUMP_SLINGSHOT fades it in, and EXPANDING_SPLAT tints
            // it red.
            FadeSprite.Position = Game.MainSceneInstance.MapBackground.Position;
            Visible = true;
            FadeSprite.Visible = false;
            FadeSprite.Alpha = 0;
            FadeSprite.Colour = new Colour( 0, 0, 0, 255 );

            MainSplat = GetSpriteFromScene( "MainSplat" );
            MainSplat.SetZ( LayoutOrders.GetZValue( "TransitionMainSplat" ) );
            MainSplat.Visible = false;

            _SplatOne = GetSpriteFromScene( "SplatOne" );
            _SplatOne.SetZ( LayoutOrders.GetZValue( "TransitionOtherSplats" ) );
            // Every small splat starts at zero alpha and is faded in only at the moment of impact
            // in MELON_FLYING.
            _SplatOne.Alpha = 0;

            SplatTwo = GetSpriteFromScene( "SplatTwo" );
            SplatTwo.SetZ( LayoutOrders.GetZValue( "TransitionOtherSplats" ) );
            SplatTwo.Alpha = 0;

            _SplatThree = GetSpriteFromScene( "SplatThree" );
            _SplatThree.SetZ( LayoutOrders.GetZValue( "TransitionOtherSplats" ) );
            _SplatThree.Alpha = 0;

            _SplatFour = GetSpriteFromScene( "SplatFour" );
            _SplatFour.SetZ( LayoutOrders.GetZValue( "TransitionOtherSplats" ) );
            _SplatFour.Alpha = 0;

            SplatFive = GetSpriteFromScene( "SplatFive" );
            SplatFive.SetZ( LayoutOrders.GetZValue( "TransitionOtherSplats" ) );
            SplatFive.Alpha = 0;

            // Screen-relative positions are shifted by this anchor. The final slingshot and both
            // melon positions get the offset, while the slingshot start position and the container
            // it places do not.
            var offset = Anchor.GetAnchorByName( "C_MainScreenTL" ).GetAbsolutePosition();

            //make the slingshot start position anchor (fix as new canvas)
            _SlingshotContainer.Position = _StartSlingshotPosition;

            //fix up any of the positions to the current screen coords
            _FinalSlingshotPosition += offset;
            _StartMelonPosition += offset;
            _FinalMelonMovePosition += offset;

            //start the animations and timers!!!
            _CurrentState = AnimState.FALLING_SLINGSHOT;
            _TimeToAdvance = TimeSpan.Zero;
            // Keeps FadeSprite aligned with the canvas; Dispose unhooks this handler.
            EventsService.HookEvent( Defined.Graphics.WindowCanvasOffsetChanged, CanvasPosChanged );
        }

        /// <summary>
        /// Resumes the sequence after WAITING_SCENE_LOAD. It hides the slingshot, puts its
        /// container back at the start position, and moves the overlay to the given offset lifted
        /// 180 pixels. The splats are shifted by that offset (added, not assigned), and the timer
        /// is reset so OVERLAY_FADING starts its second-long fade from zero.
        /// </summary>
        public void ContinueOverlayFade( Vector2 offset )
        {
            _CurrentState = AnimState.OVERLAY_FADING;
            Slingshot.Visible = false;
            _SlingshotContainer.Position = _StartSlingshotPosition;

            FadeSprite.Position = offset - Vector2.UnitY*180f;
            MainSplat.Position += offset;
            _SplatOne.Position += offset;
            SplatTwo.Position += offset;
            _SplatThree.Position += offset;
            _SplatFour.Position += offset;
            SplatFive.Position += offset;

            _TimeToAdvance = TimeSpan.Zero;
        }

        /// <summary>
        /// Unhooking first stops the canvas handler from running while the sprites are torn down.
        /// Nulling FadeSprite makes the handler's null check skip it if it still fires.
        /// </summary>
        public override void Dispose()
        {
            EventsService.UnHookEvent( Defined.Graphics.WindowCanvasOffsetChanged, CanvasPosChanged );
            UsefulThings.DisposeIfNotNull( Slingshot );
            Slingshot = null;
            UsefulThings.DisposeIfNotNull( Watermelon );
            Watermelon = null;
            UsefulThings.DisposeIfNotNull( FadeSprite );
            FadeSprite = null;
            base.Dispose();
        }

        public bool IsComplete()
        {
            return _CurrentState == AnimState.COMPLETE;
        }

        public bool IsHoldingOverlay()
        {
            return _CurrentState == AnimState.WAITING_SCENE_LOAD;
        }

        /// <summary>
        /// Each case turns the state's elapsed time into a progress t (elapsed / duration) or runs
        /// simple velocity and gravity steps. When its condition is met it sets the next state and
        /// zeroes the timer.
        /// </summary>
        public override void Update( TimeSpan timeSinceLastUpdate )
        {
            _TimeToAdvance = _TimeToAdvance.Add( timeSinceLastUpdate );
            switch ( _CurrentState )
            {
                    //falling down statemachine
                case AnimState.FALLING_SLINGSHOT:
                {
                    //curve out normalised time
                    var t = (float) (_TimeToAdvance.TotalSeconds/SLINGSHOT_FALL_DURATION);

                    //compute difference between where the slingshot is and where it must end up
                    var diff = _FinalSlingshotPosition - _StartSlingshotPosition;

                    //then move within the anchor
                    _SlingshotContainer.Position = _StartSlingshotPosition + t*diff;
                    // t is not clamped in this state; the bounce states rewrite Y from
                    // _FinalSlingshotPosition straight after. At 0.275 s, t is 0.5 and the
                    // container sits halfway along diff.
                    if ( t >= 1 )
                    {
                        //next state
                        _CurrentState = AnimState.SLINGSHOT_BOUNCE_DOWN;
                        _TimeToAdvance = TimeSpan.Zero;

                        //set up current velocity
                        _CurrentMelonVelocity = MELON_JUMP_SLING_VELOCITY;

                        //get the sling anchor and calculate the final jump pos we need
                        var slingAnchor = Container.GetContainerByName( "SlingContainer" );
                        // Aims the jump at the sling container's centre, raised by 0.65 of half
                        // the melon's height. Example: a 200x100 container and a 120-high melon
                        // give an offset of (100, 50 - 39 = 11).
                        _FinalMelonJumpPosition = slingAnchor.GetPosition() +
                                                  new Vector2( slingAnchor.Width/2f,
                                                               slingAnchor.Height/2f - Watermelon.Height*0.65f/2 );
                    }
                }
                    break;
                    //bouncing down
                case AnimState.SLINGSHOT_BOUNCE_DOWN:
                {
                    // b rises from 0 to 1 over 0.08 s, so the container dips up to 50 pixels below
                    // its final Y; at 0.04 s it is 25 pixels down.
                    var b = Math.Min( _TimeToAdvance.TotalSeconds/BOUNCE_DURATION, 1 );

                    _SlingshotContainer.Y = _FinalSlingshotPosition.Y + (float) (BOUNCE_STRENGTH*b);

                    if ( _TimeToAdvance.TotalSeconds >= BOUNCE_DURATION )
                    {
                        _TimeToAdvance = TimeSpan.Zero;
                        _CurrentState = AnimState.SLINGSHOT_BOUNCE_UP;
                    }
                }
                    break;
                    //bounce upwards
                case AnimState.SLINGSHOT_BOUNCE_UP:

                {
                    // The mirror of the dip: b falls from 1 to 0, returning the container to
                    // exactly its final Y.
                    var b = 1 - Math.Min( _TimeToAdvance.TotalSeconds/BOUNCE_DURATION, 1 );

                    _SlingshotContainer.Y = _FinalSlingshotPosition.Y + (float) (BOUNCE_STRENGTH*b);

                    if ( _TimeToAdvance.TotalSeconds >= BOUNCE_DURATION )
                    {
                        _TimeToAdvance = TimeSpan.Zero;
                        _CurrentState = AnimState.MELON_MOVING;

                        // Scaling Y about half the height keeps the squash and stretch centred
                        // vertically.
                        Watermelon.ScaleOriginY = Watermelon.Height/2f;
                    }
                }
                    break;
                    //move down
                case AnimState.MELON_MOVING:
                {
                    //using unit main square stretch, stretch height stretches up or down the squash  before we head down
                    if ( Watermelon.Y + _CurrentMelonVelocity*(float) timeSinceLastUpdate.TotalSeconds >=
                         _FinalMelonMovePosition.Y && _CurrentMelonVelocity > 0 )
                    {
                        // Landing: while falling and about to reach the ground line, the melon
                        // squashes from 0.3 to 0.2 at 2 per second (0.05 s) and loses 200 of
                        // horizontal speed. It then relaunches at -3000. It jumps for the
                        // slingshot only if it has already reached the final X; otherwise it hops
                        // again.
                        if ( Watermelon.ScaleY > 0.2f )
                        {
                            _MelonSpeed -= 4000*timeSinceLastUpdate.TotalSeconds;
                            Watermelon.ScaleY -= (float) timeSinceLastUpdate.TotalSeconds*2;
                        }
                        else
                        {
                            _CurrentMelonVelocity = MELON_JUMP_SLING_VELOCITY;
                            if ( Math.Abs( Watermelon.X - _FinalMelonMovePosition.X ) < 0.001f )
                            {
                                _CurrentState = AnimState.MELON_JUMP_SLINGSHOT;
                                Watermelon.Y = _FinalMelonMovePosition.Y;
                                _CurrentMelonVelocity = MELON_JUMP_SLING_VELOCITY;
                                _TimeToAdvance = TimeSpan.Zero;
                            }
                        }
                    }
                    else
                    {
                        // Airborne: the melon first stretches back to 0.3, regaining speed. Then
                        // gravity of 15000 acts on the -3000 launch velocity, giving a 0.2 s rise
                        // of about 300 pixels before falling back to the capped ground line.
                        if ( Watermelon.ScaleY < SPLAT_FADE_DURATION )
                        {
                            _MelonSpeed += 4000*timeSinceLastUpdate.TotalSeconds;
                            Watermelon.ScaleY += (float) timeSinceLastUpdate.TotalSeconds*2;
                            Watermelon.ScaleY = Math.Min( Watermelon.ScaleY, SPLAT_FADE_DURATION );
                        }
                        else
                        {
                            _CurrentMelonVelocity += (float) (MELON_JUMP_DECEL*timeSinceLastUpdate.TotalSeconds);

                            //stop it passing through the gun
                            Watermelon.Y = Math.Min( Watermelon.Y + _CurrentMelonVelocity*(float) timeSinceLastUpdate.TotalSeconds,
                                                     _FinalMelonMovePosition.Y );
                        }
                    }
                    // Horizontal movement runs every frame regardless of hop phase, and is clamped
                    // so the melon stops exactly on the final X. The landing branch checks that X
                    // before jumping.
                    Watermelon.X -= (float) (_MelonSpeed*timeSinceLastUpdate.TotalSeconds);

                    if ( Watermelon.X < _FinalMelonMovePosition.X )
                    {
                        Watermelon.X = _FinalMelonMovePosition.X;
                    }
                }
                    break;
                    //do the jump with the slingshot
                case AnimState.MELON_JUMP_SLINGSHOT:
                {
                    //stretch sling stuff
                    if ( Watermelon.ScaleY < SPLAT_FADE_DURATION )
                    {
                        Watermelon.ScaleY += (float) timeSinceLastUpdate.TotalSeconds*1;
                        Watermelon.ScaleY = Math.Min( Watermelon.ScaleY, SPLAT_FADE_DURATION );
                    }

                    // X is interpolated linearly over 0.5 s while Y follows its own ballistic
                    // path. With -3000 and 9000 the apex comes after about 0.33 s and about 500
                    // pixels up.
                    var t = Math.Min( (float) (_TimeToAdvance.TotalSeconds/MELON_JUMP_DURATION), 1 );

                    //compute difference between where the melon is and where it must end up
                    var diff = _FinalMelonJumpPosition - _FinalMelonMovePosition;

                    //has had 0.5 seconds for lateral movement
                    Watermelon.X = _FinalMelonMovePosition.X + diff.X*t;

                    //gravity stuff and move
                    _CurrentMelonVelocity += (float) (MELON_JUMP_SLINGSHOT_DECEL*timeSinceLastUpdate.TotalSeconds);
                    Watermelon.Y += _CurrentMelonVelocity*(float) timeSinceLastUpdate.TotalSeconds;

                    //move down again and go to next part
                    if ( Watermelon.Y >= _FinalMelonJumpPosition.Y && _CurrentMelonVelocity > 0 )
                    {
                        // The overlay fade-in is started on landing, taking 0.5 s to reach full
                        // alpha.
                        AnimationController.AddAlphaAction( FadeSprite, 0, 1, durationInSecs: (float) MELON_JUMP_DURATION );
                        FadeSprite.Visible = true;
                        FadeSprite.Alpha = 0;

                        _CurrentState = AnimState.SLINGSHOT_DRAW;
                        _TimeToAdvance = TimeSpan.Zero;
                    }
                }
                    break;
                    //pull back ze slingshot
                case AnimState.SLINGSHOT_DRAW:

                {
                    // Over 0.3 s the melon scales from 0.3 to 0.2 and the sling from 1 to 0.7. t
                    // is clamped to exactly 1, so the tolerance check fires on the first frame
                    // past the duration.
                    var t = Math.Min( (float) (_TimeToAdvance.TotalSeconds/DRAW_DURATION), 1f );
                    Watermelon.Scale = SPLAT_FADE_DURATION - t*0.1f;
                    Sling.Scale = 1 - t*SPLAT_FADE_DURATION;

                    if ( Math.Abs( t - 1 ) < 0.001f )
                    {
                        _CurrentState = AnimState.SLINGSHOT_RELEASE;
                        _TimeToAdvance = TimeSpan.Zero;

                        //SLingshot released
                        AudioManager.PlayAudio( "Streak-Twang" );
                        AudioManager.PlayAudio( "Streak-Start" );
                    }
                }
                    break;
                    //release it
                case AnimState.SLINGSHOT_RELEASE:
                {
                    // The release is quicker, at 0.1 s: the melon scales 0.2 to 0.3 and the sling
                    // 0.7 to 1.0, undoing the draw.
                    var t = Math.Min( (float) (_TimeToAdvance.TotalSeconds/RELEASE_DURATION), 1f );

                    Watermelon.Scale = 0.2f + t*0.1f;
                    Sling.Scale = 0.7f + t*SPLAT_FADE_DURATION;

                    if ( Math.Abs( t - 1 ) < 0.001f )
                    {
                        _CurrentState = AnimState.MELON_FLYING;
                        _TimeToAdvance = TimeSpan.Zero;

                        // The slingshot and sling fade out over 0.3 s while the melon flies.
                        AnimationController.AddAlphaAction( Slingshot, 1, 0, durationInSecs: SPLAT_FADE_DURATION );
                        AnimationController.AddAlphaAction( Sling, 1, 0, durationInSecs: SPLAT_FADE_DURATION );

                        _CurrentMelonVelocity = MELON_FLY_VELOCITY;
                    }
                }
                    break;
                    //launch melon and make another thing
                case AnimState.MELON_FLYING:
                {
                    // Across 0.5 s the melon grows from scale 0.3 to 2.0 so it appears to approach
                    // the viewer. The -1400 launch with 10000 deceleration peaks at about 0.14 s,
                    // then drops about 550 pixels net by the end.
                    var t = Math.Min( (float) (_TimeToAdvance.TotalSeconds/MELON_FLY_DURATION), 1f );

                    Watermelon.Scale = SPLAT_FADE_DURATION + t*1.7f;

                    //do gravity effects and move sprites
                    _CurrentMelonVelocity += (float) (MELON_FLY_DECEL*timeSinceLastUpdate.TotalSeconds);
                    Watermelon.Y += _CurrentMelonVelocity*(float) timeSinceLastUpdate.TotalSeconds;

                    if ( Math.Abs( t - 1 ) < 0.001f )
                    {
                        //SPLATTTTTTT
                        AudioManager.PlayAudio( "Streak-Splat" );
                        _CurrentState = AnimState.EXPANDING_SPLAT;

                        //fade in the other sprites
                        AnimationController.AddAlphaAction( _SplatOne, 0, 1, durationInSecs: SPLAT_FADE_DURATION );
                        AnimationController.AddAlphaAction( SplatTwo, 0, 1, durationInSecs: SPLAT_FADE_DURATION );
                        AnimationController.AddAlphaAction( _SplatThree, 0, 1, durationInSecs: SPLAT_FADE_DURATION );
                        AnimationController.AddAlphaAction( _SplatFour, 0, 1, durationInSecs: SPLAT_FADE_DURATION );
                        AnimationController.AddAlphaAction( SplatFive, 0, 1, durationInSecs: SPLAT_FADE_DURATION );

                        // Ten MelonPiece objects are created from the splat centre, each given the
                        // window's current canvas rectangle.
                        var window = GraphicsManager.GetWindow(0);

                        for ( var i = 0; i < 10; i++ )
                        {
                            new MelonPiece( MainSplat.GetCenterPosition(),
                                            new Rect( window.GetCanvasOffset(),
                                                      new Vector2( window.GetWidth(),
                                                                   window.GetHeight() ) ) );
                        }

                        //show splat, hide melon
                        MainSplat.Visible = true;
                        Watermelon.Visible = false;

                        _TimeToAdvance = TimeSpan.Zero;
                    }
                }
                    break;
                // Waits 0.3 s for the small splats to finish appearing, then tints the overlay
                // from black to red over another 0.3 s.
                case AnimState.EXPANDING_SPLAT:
                    if ( _TimeToAdvance.TotalSeconds > SPLAT_FADE_DURATION )
                    {
                        //now it's time to fade!
                        AnimationController.AddColourAction( FadeSprite, Colour.Black, new Colour( 223, 0, 0 ),
                                                             SPLAT_FADE_DURATION );

                        _TimeToAdvance = TimeSpan.Zero;
                        _CurrentState = AnimState.HOLDING_SPLAT;
                    }
                    break;
                // Holds for 0.3 s and then parks in WAITING_SCENE_LOAD, where Update does nothing
                // until ContinueOverlayFade is called.
                case AnimState.HOLDING_SPLAT:
                    if ( _TimeToAdvance.TotalSeconds > SPLAT_FADE_DURATION )
                    {
                        _TimeToAdvance = TimeSpan.Zero;
                        _CurrentState = AnimState.WAITING_SCENE_LOAD;
                    }
                    break;
                // The overlay and all six splats share one alpha of 1 - t. At 0.25 s they are at
                // 0.75, and at 1 s they reach 0 and the state becomes COMPLETE.
                case AnimState.OVERLAY_FADING:
                {
                    //cap at 1 second
                    var t = Math.Min( (float) (_TimeToAdvance.TotalSeconds/FADE_DURATION), 1 );
                    FadeSprite.Alpha = 1 - t;
                    MainSplat.Alpha = 1 - t;
                    _SplatOne.Alpha = 1 - t;
                    SplatTwo.Alpha = 1 - t;
                    _SplatThree.Alpha = 1 - t;
                    _SplatFour.Alpha = 1 - t;
                    SplatFive.Alpha = 1 - t;

                    if ( Math.Abs( t - 1 ) < 0.001f )
                    {
                        _CurrentState = AnimState.COMPLETE;
                    }
                }
                    break;
            }
        }

        /// <summary>
        /// The event payload is cast to WindowInstance, and the overlay is moved to its canvas
        /// offset. The null check covers the case where Dispose has already released FadeSprite.
        /// </summary>
        private void CanvasPosChanged( object data )
        {
            var window = (WindowInstance) data;
            //move the fade
            if ( FadeSprite != null )
            {
                FadeSprite.Position = window.GetCanvasOffset();
            }
        }
    }
}
