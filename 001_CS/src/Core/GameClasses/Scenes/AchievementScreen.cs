/*
 * Builds a scrollable list of the game's achievements, with one row per target value, and colours
 * each row that has been reached. The constructor does all the setup. It fetches the achievements,
 * sizes a ContainerList to the total number of target values, then walks the containers in order
 * while stepping through each achievement's target values. It also shows a reached/total tally
 * and, on the IOS and ANDROID modes only, a platform achievements button. Update keeps the credit
 * text current each frame, and Dispose releases the list and the platform button.
 */
using Kraken.Core;
using Kraken.Core.Assets;
using Kraken.Core.Audio;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Animation.Actions;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Input;
using Kraken.Core.Language;
using Kraken.Core.Layout;
using Kraken.Core.Social;
using System;
using System.Collections.Generic;
using System.Linq;
using OpenTK;
using Kraken.Core.Graphics.Animation;

namespace CS.Core.GameClasses.Scenes
{
    public class AchievementScreen : Scene
    {

        /// <summary>
        /// Holds one container per achievement target value. Dispose disposes it and sets it to
        /// null.
        /// </summary>
        ContainerList _AchievementList = null;

        /// <summary>
        /// Dispose disposes this button itself, because it is never passed to AddObjectToScene.
        /// </summary>
        Button _GameCenterButton = null;
        /// <summary>
        /// Update rewrites this text every frame. Dispose sets it to null, which Update checks
        /// before using it.
        /// </summary>
        TextPrinter _UserCredit = null;

        /// <summary>
        /// This class attaches no release handler to the back button.
        /// </summary>
        public Button BackBtn;

        public AchievementScreen()
            : base("AchievementScreen")
        {

            // These two sprites come from the scene data. Only their draw order is set here, using
            // named layout Z values.
            GetSpriteFromScene("AchievementScreen_Bg").SetZ(LayoutOrders.GetZValue("AchievementBg"));
            GetSpriteFromScene("AchievementScreen_Mask").SetZ(LayoutOrders.GetZValue("AchievementMask"));

            //Back Button
            BackBtn = new Kraken.Core.Input.Button(LayoutOrders.GetZValue("AchievementBackBtn"),
                                                    new Sprite("Graphics/List/Button_Back_ON.png", 0, 0),
                 null, null, null, null, null, null)
            {
                ParentAnchor = Anchor.GetAnchorByName("AchievementBackBtnContainerTL"),
                Visible = true
            };
            AddObjectToScene(BackBtn);



            //Background
            Sprite bg = new Sprite()
            {
                Texture = Game.MainSceneInstance.MapBackground.Texture,
                Z = LayoutOrders.GetZValue("MapBackground"),
                ParentAnchor = Anchor.GetAnchorByName("AchievementScreenRoot"),
                ScaleX = Game.MainSceneInstance.MapBackground.ScaleX,
                ScaleY = Game.MainSceneInstance.MapBackground.ScaleY,
                YOffset = -180f,

            };

            bg.Visible = true;

            AddObjectToScene(bg);


            // Credit
            _UserCredit = new TextPrinter(LayoutOrders.GetZValue("AchievementCredit"),
                                                            "Graphics/Fonts/OutlinedFont")
            {
                HorizontalAlign = Sprite.HorizontalAlignment.LEFT,
                VerticalAlign = Sprite.VerticalAlignment.CENTER,
                TextContainer = Container.GetContainerByName("AchievementCreditContainer"),
                HorizontalSpacing = -4
            };
            _UserCredit.Visible = true;
            AddObjectToScene(_UserCredit);



            // Lists every achievement. Entry order decides row order below.
            List<Achievement> achievements = Achievements.GetAllAchievements();
                // Counts every target value of every achievement. Each achievement adds 1 plus its
                // extra targets. For example, achievements with 3 and 1 targets give 2 + (2 + 0) =
                // 4 rows.
                int LEVELS_PER_THEME = achievements.Count +
                (from Achievement achiev in achievements select achiev.TargetValues.Length - 1).Sum(); ;

            //Start List
            _AchievementList = new ContainerList(Anchor.GetAnchorByName("AchievementListContainerTL"), 1744, 816, 110, 2, LEVELS_PER_THEME, "AchievementList-", 0.12f, 408);

            // index picks the achievement. levelsAchieved is the position within that
            // achievement's TargetValues, not a count of levels reached. amountAchieved counts
            // highlighted rows.
            int index =0;
            int levelsAchieved = 0;
            int amountAchieved = 0;


            // The walk expects exactly one container per target value, in the order counted above.
            foreach (Container endSMItem in _AchievementList.Containers)
            {
                   // Every row starts with the OFF texture and is clipped to the list area, so
                   // rows scrolled outside it are not drawn.
                   Sprite bd = new Sprite(LayoutOrders.GetZValue("AchievementListElementBg"),
                                             TextureManager.GetTexture("Graphics/Achievements/Achievement_List_OFF.png"),
                                             0, 0, true, null)
                   {
                       ParentAnchor = endSMItem.TopLeftAnchor,
                       ClipperState =  true,
                       ClipperBounds = new Vector4((int)_AchievementList.ParentAnchor.X, (int)_AchievementList.ParentAnchor.Y, 1744, 816),
                   };
                   bd.Visible = true;
                   AddObjectToScene(bd);

                   // Contianer
                   Container c = new Container(string.Format("AchievementContainer-{0}", index), endSMItem.TopLeftAnchor, 726, 79, 108, 15);
                   AddObjectToScene(c);

                   // Level Name
                   TextPrinter lvlNameTxt = new TextPrinter(LayoutOrders.GetZValue("AchievementListElementText"),
                                                               "Graphics/Fonts/OutlinedFont")
                   {
                       TextContainer = c,
                       Colour = new Kraken.Core.Graphics.Colour(0.2f, 0.2f, 0.2f, 1.0f),
                       Scale = 0.8f,
                   };
                   lvlNameTxt.Visible = true;
                   lvlNameTxt.VerticalAlign = Sprite.VerticalAlignment.CENTER;
                   lvlNameTxt.ClipperState = true;
                   lvlNameTxt.ClipperBounds = new Vector4((int)_AchievementList.ParentAnchor.X, (int)_AchievementList.ParentAnchor.Y, 1744, 816);
                   // For an achievement with several targets, Name is used as a format string that
                   // takes the current target value. For example, target 50 fills {0} with 50. A
                   // single-target name is shown as is.
                   if (achievements[index].TargetValues.Length > 1)
                   {
                       lvlNameTxt.Text = string.Format(achievements[index].Name, achievements[index].TargetValues[levelsAchieved]);
                   }
                   else
                       lvlNameTxt.Text = string.Format("{0}", achievements[index].Name);
                   AddObjectToScene(lvlNameTxt);

                   // A row counts as reached when the achievement's reached levels include this
                   // row's target value. It then turns yellow and switches to the ON texture.
                   if (achievements[index].GetLevelsAchieved().Contains(achievements[index].TargetValues[levelsAchieved]))
                   {
                       lvlNameTxt.Colour = new Kraken.Core.Graphics.Colour(1.0f, 1.0f, 0.0f, 1.0f);
                       bd.SetTexture("Graphics/Achievements/Achievement_List_ON.png");
                       amountAchieved++;
                   }

                // Moves to the next target value. Past the last one it wraps to 0 and moves to the
                // next achievement. With targets 3 and 1, rows map to (0,0), (0,1), (0,2) and
                // (1,0).
                levelsAchieved++;
                if (levelsAchieved >= achievements[index].TargetValues.Length)
                {
                    levelsAchieved = 0;
                    index++;
                }
            }

            //Amount Achieved
            TextPrinter userScore = new TextPrinter(LayoutOrders.GetZValue("AchievementCredit"),
                                                            "Graphics/Fonts/OutlinedFont")
            {
                ParentAnchor = Anchor.GetAnchorByName("AchievementCompleteContainerC"),
                HorizontalAlign = Sprite.HorizontalAlignment.CENTER,
                VerticalAlign = Sprite.VerticalAlignment.CENTER,
                Text = amountAchieved.ToString() + "/" + LEVELS_PER_THEME.ToString(),
            };
            // Shows highlighted rows over all rows, for example 3/4.
            userScore.Visible = true;

            AddObjectToScene(userScore);

            // The platform button exists only in the IOS and ANDROID modes. In any other mode
            // _GameCenterButton stays null, which Dispose allows for.
            if (GameCore.CurrentGameMode == GameCore.GameMode.IOS)
            {
                _GameCenterButton = new Button(LayoutOrders.GetZValue("AchievementCredit"),
                                       new Sprite("Graphics/GameWide/Social/Game-Center-icon.png", 0, 0),
                null, null, null, null, null, null)
                {
                    ParentAnchor = Anchor.GetAnchorByName("AchievementGameCenterButton"),
                    Visible = true,
                };

                _GameCenterButton.OnRelease += GameCenterButton_OnRelease;
            }
            else if (GameCore.CurrentGameMode == GameCore.GameMode.ANDROID)
            {
                _GameCenterButton = new Button(LayoutOrders.GetZValue("AchievementCredit"),
                                    new Sprite("Graphics/GameWide/Social/GooglePlay.png", 0, 0),
                                        null, null, null, null, null, null)
                {
                    ParentAnchor = Anchor.GetAnchorByName("AchievementGameCenterButton"),
                    Visible = true,
                    Offset = new Vector2(10, 15),

                };

                _GameCenterButton.OnRelease += GameCenterButton_OnRelease;
            }





            Visible = true;

            // Connects the social client once the screen is built.
            SocialManager.ConnectToClient();
        }

        /// <summary>
        /// The base scene is disposed first. Then the platform button and the list, which are held
        /// apart from it, are disposed and every field is cleared.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            _GameCenterButton?.Dispose();
            _GameCenterButton = null;

            BackBtn = null;

            _AchievementList?.Dispose();
            _AchievementList = null;

            _UserCredit = null;
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {

            if (_UserCredit != null)
            {
                // Formats the shown credit with group separators, so 12345 becomes "12,345" under
                // an English culture.
                _UserCredit.Text = string.Format("{0:n0}", Game.MainSceneInstance.CashBox.GetShownCredit());
            }


        }

        /// <summary>
        /// Static because it uses no screen state. It only opens the platform's own achievements
        /// view.
        /// </summary>
        private static void GameCenterButton_OnRelease(Kraken.Core.Input.Button button)
        {
            SocialManager.ShowPlatformAchievements();
        }
    }

}
