/*
 * Sets up the Android build of the game: when the mode is Android it requests one 1920x1080 window
 * on the activity's game view, and any other mode is refused. Init sets the app-rating text, adds
 * the asset content directory and creates the shared tracker before running the base
 * initialisation.
 */
using System;
using CS.Core.GameClasses.Controller;
using Kraken.Core;
using Kraken.Core.Assets;
using Kraken.Core.Graphics;
using Kraken.Android;
using Kraken.Core.GameLogic;
using Kraken.Core.Platform;
using OpenTK;

using Android.App;
using Android.Content.PM;
using CS.Core.Global;

namespace CS.Android
{
    class Game : Core.Game
    {
        /// <summary>
        /// Public and static, so other code reaches this one tracker through the class; each Init
        /// call replaces it.
        /// </summary>
        public static ClientGameTracker _GameTracker = null;

        override protected void GenerateWindows()
        {
            GameCore.GameMode mode = GameCore.CurrentGameMode;

            if (mode == GameCore.GameMode.ANDROID)
            {
                GraphicsManager.RequestWindow(new GraphicsManager.WindowRequest(KrakenActivity.GameView, 1920, 1080));
                GraphicsManager.StaticInit();

                RootScreenOffset = Vector2.Zero;
            }
            else
            {
                // Every mode other than Android throws here, so no window is created for it.
                throw new ArgumentOutOfRangeException();
            }
        }

        override protected bool Init()
        {
            PalGateway.ActivePal.SetAppRateInfo(0, "Crazy Slots Adventure", "Help us add new worlds and content and get some Free Credit by rating the app Now!");
            ContentManager.AddContentDirectory("assets");

            _GameTracker = new ClientGameTracker();

            return base.Init();
        }
    }
}
