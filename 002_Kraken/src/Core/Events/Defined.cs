namespace Kraken.Core.Events
{
    /// <summary>
    /// Names of the engine's shared events; the parameter type each handler gets is given in its
    /// summary, and the service matches names without regard to case.
    /// </summary>
    public static class Defined
    {
        // Low level engine event handles
        public static class Graphics
        {
            /// <summary>
            ///     Null Parameter
            /// </summary>
            /// <remarks>Graphics (System) Layer</remarks>
            public static readonly EventHandle WindowCreated = new EventHandle("System-Graphics-WindowCreated");

            /// <summary>
            ///     Vector2 Parameter
            /// </summary>
            /// <remarks>Graphics (System) Layer</remarks>
            public static readonly EventHandle WindowCanvasOffsetChanged = new EventHandle("System-Graphics-WindowCanvasOffsetChanged");
            public static readonly EventHandle ViewPortChanged = new EventHandle("System-Graphics-ViewPortChanged");
        }

        public static class Audio
        {
            /// <summary>
            ///     Float Parameter
            /// </summary>
            /// <remarks>Graphics (Engine) Layer</remarks>
            public static readonly EventHandle VolumeControlOnChange = new EventHandle("System-Audio-VolumeControlOnChange");
        }

        public static class Input
        {
            /// <summary>
            ///     MouseInfo Parameter
            /// </summary>
            /// <remarks>Input (System) Layer</remarks>
            public static readonly EventHandle MousePressed = new EventHandle("System-Input-MousePressed");

            /// <summary>
            ///     MouseInfo Parameter
            /// </summary>
            /// <remarks>Input (System) Layer</remarks>
            public static readonly EventHandle MouseReleased = new EventHandle("System-Input-MouseReleased");

            /// <summary>
            ///     MouseInfo Parameter
            /// </summary>
            /// <remarks>Input (System) Layer</remarks>
            public static readonly EventHandle MouseMoved = new EventHandle("System-Input-MouseMoved");

            /// <summary>
            ///     KeyInfo Parameter
            /// </summary>
            /// <remarks>Input (System) Layer</remarks>
            public static readonly EventHandle KeyPressed = new EventHandle("System-Input-KeyPressed");

            /// <summary>
            ///     KeyInfo Parameter
            /// </summary>
            /// <remarks>Input (System) Layer</remarks>
            public static readonly EventHandle KeyReleased = new EventHandle("System-Input-KeyReleased");

            public static class Mobile
            {
                /// <summary>
                ///     Null Parameter
                /// </summary>
                /// <remarks>Input (System) Layer</remarks>
                public static readonly EventHandle GravitySensorChange = new EventHandle("System-Input-GravitySensorChange");

                /// <summary>
                ///     Null Parameter
                /// </summary>
                /// <remarks>Input (System) Layer</remarks>
                public static readonly EventHandle AndroidBackPressed = new EventHandle("System-Input-Mobile-AndroidBackPressed");
                public static readonly EventHandle OnMobileKeyPressed = new EventHandle("System-Input-Mobile-OnMobileKeyPressed");
                public static readonly EventHandle OnMobileKeyReleased = new EventHandle("System-Input-Mobile-OnMobileKeyReleased");
            }
        }

        public static class IAP
        {
            /// <summary>
            ///     Null Parameter
            /// </summary>
            /// <remarks>IAP Layer</remarks>
            public static readonly EventHandle OnAndroidPurchase = new EventHandle("System-IAP-OnAndroidPurchase");

            /// <summary>
            /// These names must differ from every other defined name even when case is ignored,
            /// because DefineEvent throws on any duplicate.
            /// </summary>
            public static readonly EventHandle PurchaseSucceeded = new EventHandle("System-IAP-PurchaseSuceeded");
            public static readonly EventHandle PurchaseFailed = new EventHandle("System-IAP-PurchaseFailed");
        }

        public static class Pal
        {
            /// <summary>
            /// ulong Parameter
            /// </summary>
            /// <remarks>Pal Layer</remarks>
            public static readonly EventHandle OnCreditChange = new EventHandle("System-Pal-OnCreditChange");

            /// <summary>
            /// ulong Parameter
            /// </summary>
            /// <remarks>Pal Layer</remarks>
            public static readonly EventHandle OnWinningsChange = new EventHandle("System-Pal-OnWinningsChange");

            /// <summary>
            /// null Parameter
            /// </summary>
            /// <remarks>Pal Layer</remarks>
            public static readonly EventHandle OnPreBlock = new EventHandle("System-Pal-OnPreBlock");

            /// <summary>
            /// null Parameter
            /// </summary>
            /// <remarks>Pal Layer</remarks>
            public static readonly EventHandle OnPostUnblock = new EventHandle("System-Pal-OnPostUnblock");

            /// <summary>
            /// null Parameter
            /// </summary>
            /// <remarks>Pal Layer</remarks>
            public static readonly EventHandle OnLostFocus = new EventHandle("System-Pal-OnLostFocus");

            /// <summary>
            /// null Parameter
            /// </summary>
            /// <remarks>Pal Layer</remarks>
            public static readonly EventHandle OnGainFocus = new EventHandle("System-Pal-OnGainFocus");

            /// <summary>
            /// null Parameter.
            /// </summary>
            /// <remarks>Pal Layer</remarks>
            public static readonly EventHandle OnStartGameBegin = new EventHandle("System-Pal-OnStartGameBegin");

            /// <summary>
            /// null Parameter.
            /// </summary>
            /// <remarks>Pal Layer</remarks>
            public static readonly EventHandle OnStartGameEnd = new EventHandle("System-Pal-OnStartGameEnd");

            /// <summary>
            /// null Parameter.
            /// </summary>
            /// <remarks>Pal Layer</remarks>
            public static readonly EventHandle OnEndGameBegin = new EventHandle("System-Pal-OnEndGameBegin");

            /// <summary>
            /// null Parameter.
            /// </summary>
            /// <remarks>Pal Layer</remarks>
            public static readonly EventHandle OnEndGameEnd = new EventHandle("System-Pal-OnEndGameEnd");

            /// <summary>
            /// null Parameter
            /// </summary>
            /// <remarks>Pal Layer</remarks>
            public static readonly EventHandle OnAppRate = new EventHandle("System-Pal-OnAppRate");
        }

        public static class GameCore
        {
            /// <summary>
            /// null Parameter.
            /// </summary>
            /// <remarks>Core Layer</remarks>
            public static readonly EventHandle PreFirstFrameDraw = new EventHandle("System-GameCore-PreFirstFrameDraw");

            /// <summary>
            /// null Parameter.
            /// </summary>
            /// <remarks>Core Layer</remarks>
            public static readonly EventHandle OnExit = new EventHandle("System-GameCore-OnExit");
        }

        public static class GameLogic
        {
            /// <summary>
            /// Handlers of these events run on the old state; the new one is read from the game
            /// core.
            /// </summary>
            public static class GameState
            {
                /// <summary>
                /// Exception Parameter.
                /// </summary>
                /// <remarks>GameLogic Layer | State this event is fired on is the old event, new state is accessible via GameCore.CurrentGameState</remarks>
                public static readonly EventHandle StateBegin = new EventHandle("System-GameLogic-GameState-StateBegin");

                /// <summary>
                /// Exception Parameter.
                /// </summary>
                /// <remarks>GameLogic Layer | State this event is fired on is the old event, new state is accessible via GameCore.CurrentGameState</remarks>
                public static readonly EventHandle StateEnd = new EventHandle("System-GameLogic-GameState-StateEnd");
            }
        }

        public static class Social
        {
            /// <summary>
            ///     string parameter.
            /// </summary>
            /// <remarks>Social due to I need to know the achievment ID, name or whatever</remarks>
            public static readonly EventHandle AchievementAwarded = new EventHandle("System-Social-AchievementAwarded");
            public static readonly EventHandle SignInSucceeded = new EventHandle("System-Social-SignInSucceeded");
            public static readonly EventHandle SignInFailed = new EventHandle("System-Social-SignInFailed");
        }
    }
}
