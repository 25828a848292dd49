/*
 * Base panel shown inside a Scroll. It builds a background, title text, logo, back button and a
 * full-screen transparent button, all clipped. The owning Scroll drives it through Initialise,
 * SetClipper, the logo scaling calls and the virtual hooks. The back button and the Android back
 * event ask Game.ScrollInstance to close, but only while it is holding. Text set through SetText
 * reverts to the default title after TEXT_DURATION through Update.
 */
using System;
using Kraken.Core.Assets;
using Kraken.Core.Audio;
using Kraken.Core.Events;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Animation;
using Kraken.Core.Graphics.Animation.Actions;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Input;
using Kraken.Core.Layout;
using OpenTK;

// ReSharper disable once CheckNamespace

namespace CS.Core.GameClasses.Objects.Scroll
{
    public class ScrollContent : GameObject
    {
        /// <summary>
        /// All durations are in seconds. The logo grows from 0 to 1.2 over SCALE_OUT_EXTRA_DURATION
        /// and settles to 1 over SCALE_OUT_DURATION, totalling 0.4 s. It shrinks to 0 over
        /// SCALE_IN_DURATION.
        /// </summary>
        private const float SCALE_IN_DURATION = 0.5f;
        private const float SCALE_OUT_DURATION = 0.10f;
        private const float SCALE_OUT_EXTRA_DURATION = 0.30f;
        private const float TEXT_DURATION = 5;
        protected Button _BackBtn;
        /// <summary>
        /// Its texture is the name passed to the constructor.
        /// </summary>
        protected readonly Sprite _Background;

        protected string _DefaultText;
        private Button _InvisiBtn;

        protected readonly Sprite _Logo;
        protected readonly TextPrinter _TitleText;
        /// <summary>
        /// A countdown from SetText; once it goes negative, Update restores _DefaultText.
        /// </summary>
        protected TimeSpan _TitleTextTime;

        public ScrollContent(string name, string defaultText) : base(true)
        {
            _DefaultText = defaultText;

            // Created hidden; Initialise makes the background, title and logo visible.
            _Background = new Sprite(LayoutOrders.GetZValue("ScrollBackground"), name)
            {
                ParentAnchor = Anchor.GetAnchorByName("ScrollBgContainerTL"),
                ClipperState = true,
                Visible = false
            };

            AddSprite(_Background);

            _TitleText = new TextPrinter(LayoutOrders.GetZValue("ScrollText"), "Graphics/Fonts/JovialFont", null)
            {
                ParentAnchor = Anchor.GetAnchorByName("ScrollTitleC"),
                Scale = 0.9f,
                HorizontalAlign = Sprite.HorizontalAlignment.CENTER,
                VerticalAlign = Sprite.VerticalAlignment.CENTER,
                ClipperState = true
                ,
                Text = defaultText
                ,
                Visible = false
            };


            AddSprite(_TitleText);
            _TitleTextTime = TimeSpan.Zero;

            // Starts at scale 0 so StartScalingOutLogo can grow it into view.
            _Logo = new Sprite(LayoutOrders.GetZValue("ScrollLogo"), @"Graphics/GameWide/Scroll/ScrollLogo.png")
            {
                ParentAnchor = Anchor.GetAnchorByName("ScrollLogoC"),
                ClipperState = true,
                HorizontalAlign = Sprite.HorizontalAlignment.CENTER,
                VerticalAlign = Sprite.VerticalAlignment.CENTER,
                Scale = 0,
                Visible = false
            };

            AddSprite(_Logo);

            // Unlike the other sprites, this button is visible from construction; its release
            // handler requests the close.
            _BackBtn = new Button(
                LayoutOrders.GetZValue("ScrollButton"),
                new Sprite(@"Graphics/GameWide/Options/BackBtn.png"),
                null,
                new Sprite(@"Graphics/GameWide/Options/BackBtn_Off.png"),
                new Sprite(@"Graphics/GameWide/Options/BackBtn_Off.png"),
                null,
                null)
            {
                ParentAnchor = Anchor.GetAnchorByName("MapBackArrowLeftBtnTL"),
                ClipperState = true,
                Visible = true
            };

            _BackBtn.OnRelease += OnBackRelease;

            // Covers a 1920 by 1080 area from the origin with input enabled. A new Guid is
            // appended to its name so each instance gets a distinct name.
            _InvisiBtn = new Button(
                LayoutOrders.GetZValue("MapInvisiBtn"),
                new Sprite(TextureManager.GetTransparentPixel()) { Width = 1920, Height = 1080 },
                null,
                null,
                null,
                null,
                null,
                "ScrollInvisiBtn" + Guid.NewGuid())
            { Position = Vector2.Zero, InputEnabled = true };

            // android back
            Game.MainSceneInstance.SetAndroidBackEvent(false);

            // Hooked only if the event exists; Dispose runs the same check before unhooking.
            if (EventsService.IsEventRegistered(Defined.Input.Mobile.AndroidBackPressed))
                EventsService.HookEvent(Defined.Input.Mobile.AndroidBackPressed, OnAndroidBack);
        }

        /// <summary>
        /// The back button is not added through AddSprite, so its visibility is forwarded here.
        /// </summary>
        public override bool Visible
        {
            get { return base.Visible; }
            set
            {
                base.Visible = value;
                _BackBtn.Visible = value;
            }
        }

        /// <summary>
        /// Unhooks the Android back handler and disposes both buttons, then nulls them.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            _Disposed = true;

            if (EventsService.IsEventRegistered(Defined.Input.Mobile.AndroidBackPressed))
                EventsService.UnHookEvent(Defined.Input.Mobile.AndroidBackPressed, OnAndroidBack);

            _BackBtn.Dispose();
            _BackBtn = null;

            if (Game.MainSceneInstance != null) Game.MainSceneInstance.SetAndroidBackEvent(false);

            _InvisiBtn.Dispose();
            _InvisiBtn = null;

        }

        public virtual void Initialise()
        {
            _TitleText.Visible = true;
            _Background.Visible = true;
            _Logo.Visible = true;
        }

        /// <summary>
        /// Goes through the back button's InputEnabled flag, so EnableButtons(false) also blocks
        /// the hardware back action.
        /// </summary>
        public void OnAndroidBack(object data)
        {
            if (_BackBtn.InputEnabled)
            {
                OnBackRelease(_BackBtn);
            }
        }

        public virtual void EnableButtons(bool toEnable)
        {
            _BackBtn.InputEnabled = toEnable;
        }

        public void OnBackRelease(Button btn)
        {
            // Acts only on the INACTIVE or ON states. Closing is allowed only while the scroll is
            // fully open, so repeated presses during an animation do nothing.
            if (btn.State == Button.ButtonState.INACTIVE || btn.State == Button.ButtonState.ON)
            {
                if (Game.ScrollInstance.IsHolding())
                {
                    AudioManager.PlayAudio("Button-Scroll");
                    Game.ScrollInstance.StartClosing();
                }
            }
        }

        /// <summary>
        /// Completion callback of StartScalingOutLogo; settles the logo from 1.2 back to 1.
        /// </summary>
        public void OnScaleOut()
        {
            AnimationController.AddScalingAction(_Logo, Vector2.One * 1.2f, Vector2.One, SCALE_OUT_DURATION);
        }

        /// <summary>
        /// No-op hooks: Scroll calls this at close start, OnScrollOpened when fully open and
        /// OnScrollStartHide before sliding up; subclasses override them.
        /// </summary>
        public virtual void OnScrollCloseStart()
        {

        }

        public virtual void OnScrollOpened()
        {
        }
        public virtual void OnScrollStartHide()
        {

        }

        public void ScaleInLogo()
        {
            AnimationController.AddScalingAction(_Logo, Vector2.One, Vector2.Zero, SCALE_IN_DURATION);
        }

        /// <summary>
        /// Virtual so derived panels can clip their own sprites too; the button takes the same
        /// rectangle as an x, y, width, height Vector4.
        /// </summary>
        public virtual void SetClipper(int x, int y, int width, int height)
        {
            _Background.SetClipperBounds(x, y, width, height);
            _TitleText.SetClipperBounds(x, y, width, height);
            _Logo.SetClipperBounds(x, y, width, height);
            _BackBtn.ClipperBounds = new Vector4(x, y, width, height);
        }

        /// <summary>
        /// Only changes the revert target. If the countdown has already expired, the next Update
        /// switches the title to it immediately.
        /// </summary>
        public void SetDefaultText(string text)
        {
            _DefaultText = text;
        }

        /// <summary>
        /// For example, SetText sets the countdown to 5 s; once the frame times passed to Update
        /// sum past 5 s, the title reverts.
        /// </summary>
        public void SetText(string text)
        {
            if (_TitleText == null) return;
            _TitleText.Text = text;
            _TitleTextTime = TimeSpan.FromSeconds(TEXT_DURATION);
        }

        public void StartScalingOutLogo()
        {
            AnimationController.AddScalingAction(_Logo, Vector2.Zero, Vector2.One * 1.2f, SCALE_OUT_EXTRA_DURATION,
                TAction.AnimType.LINEAR, TAction.AnimType.LINEAR, OnScaleOut);
        }

        /// <summary>
        /// The countdown keeps decreasing after expiry. The text comparison keeps Update from
        /// reassigning a title that already shows the default.
        /// </summary>
        public override void Update(TimeSpan timeSinceUpdate)
        {
            _TitleTextTime -= timeSinceUpdate;
            if (_TitleTextTime < TimeSpan.Zero && _TitleText != null && _TitleText.Text != _DefaultText)
            {
                _TitleText.Text = _DefaultText;
            }
        }
    }
}
