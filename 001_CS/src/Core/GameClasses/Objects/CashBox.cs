/*
 * Keeps the displayed credit in step with falling coins and handles presses on the cash box. The
 * static _CoinCredit holds the value of coins spawned by CreateCoins or by merges, and ClaimCoin
 * lowers it; GetShownCredit subtracts it from the real credit. CreateCoins also groups crowded
 * denominations into batches of ten, which Update pulls together and replaces with one coin worth
 * ten times as much. Holding the box's button pushes active coins toward it. Any platform credit
 * change or OnCoinChange refreshes the credit text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kraken.Core.Audio;
using Kraken.Core.Events;
using Kraken.Core.GameLogic;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Input;
using Kraken.Core.Layout;
using Kraken.Core.Platform;
using Kraken.Core.Platform.Analytics;
using OpenTK;

namespace CS.Core.GameClasses.Objects
{
    public class CashBox : GameObject
    {
        /// <summary>
        /// Defined and hooked by the constructor and undefined in Dispose; it fires whenever
        /// _CoinCredit changes.
        /// </summary>
        public static readonly EventHandle OnCoinChange = new EventHandle("Game-CashBox-OnCoinAdded");

        private const float COIN_MERGE_OFFSET = 20;
        private const float COIN_MERGE_SPEED = 4;
        private const float MERGE_THRESHOLD = 15;
        /// <summary>
        /// Shared across instances; it must never go below zero.
        /// </summary>
        private static int _CoinCredit;
        /// <summary>
        /// Each inner list is a batch of ten same-value coins waiting to merge; the first coin is
        /// the point the others are drawn to.
        /// </summary>
        private static readonly List<List<Coin>> _CoinsToMove = new List<List<Coin>>();
        private static readonly Random _RND = new Random();
        private Button _Button;
        private bool _ForceImpulse;

        private Sprite _Sprite;
        /// <summary>
        /// How long the button has been held with no coins on screen.
        /// </summary>
        private TimeSpan _EasterEggTrigger = TimeSpan.Zero;

        public CashBox() : base("Cash Box", true, false)
        {
            _Sprite = Game.MainSceneInstance.GetSpriteFromScene("CashBoxOverlay");
            _Sprite.SetZ(LayoutOrders.GetZValue("CashBoxSprite"));

            EventsService.DefineEvent(OnCoinChange);
            EventsService.HookEvent(Defined.Pal.OnCreditChange, OnCreditChange);
            EventsService.HookEvent(OnCoinChange, OnCreditChange);

            // The initial value comes from the platform bank; later refreshes come from the game
            // model in OnCreditChange.
            CurrentCredit = PalGateway.ActivePal.GetCreditBank();

            // The button is sized and placed over the overlay, so presses on the cash box
            // register.
            _Button = new Button(LayoutOrders.GetZValue("CashBoxButton"),
                                 new Sprite("System/WhitePixel", 0, 0)
                                 {
                                     Width = _Sprite.Width,
                                     Height = _Sprite.Height
                                 })
            {
                Position = _Sprite.Position
            };
        }

        public Currency CurrentCredit { get; private set; }

        /// <summary>
        /// The event fires before the check, so the display refreshes even when the count goes
        /// negative and the exception follows.
        /// </summary>
        public static void ClaimCoin(int value)
        {
            _CoinCredit -= value;

            EventsService.TriggerEvent(OnCoinChange);

            if (_CoinCredit < 0)
            {
                throw new Exception("Incorrect coins");
            }
        }

        public static void CreateCoins(int value)
        {
            if (value == 0)
            {
                return;
            }
            // Visits the values 1, 10, 100 and 1000. A value with 20 or more active coins is split
            // into batches of ten, always leaving between one and ten coins behind: 20 coins give
            // one batch with 10 left, 21 give two with 1 left, and 25 give two with 5 left.
            for (var i = 1; i < 10000; i *= 10)
            {
                var coinsToMove = Coin.GetListOfActiveCoins().Where(s => s.Value == i).ToList();
                if (coinsToMove.Count() >= 20)
                {
                    var subList = new List<Coin>();
                    for (var j = 0; j < coinsToMove.Count - 10; j += 10)
                    {
                        for (var k = j; k < j + 10; k++)
                        {
                            // Physics is switched off so that only the merge step in Update moves
                            // these coins.
                            coinsToMove[k].PhysicsActive = false;
                            subList.Add(coinsToMove[k]);
                        }
                        _CoinsToMove.Add(subList);
                        subList = new List<Coin>();
                    }
                }
            }

            AudioManager.PlayAudio("Pay");
            // Added before value is broken down below, so the full amount counts as coin credit.
            _CoinCredit += value;
            var ceiling = 100000;
            // Splits value into coins greedily, from 100000 down. Because of integer division, a
            // denomination is used only while at least twice its value remains. For 25 this gives
            // one 10 coin and then fifteen 1 coins, the last of which comes from the value == 1
            // case.
            while (ceiling >= 1 && value > 0)
            {
                if ((value / ceiling > 1) || (value == 1 && ceiling == 1))
                {
                    value = value - ceiling;
                    // Each coin gets a random x from -20 to 19 in its first vector, and a start
                    // point with x from 660 to 1259 at y -400.
                    var coin = new Coin(ceiling, new Vector2(_RND.Next(-20, 20), 0),
                                        new Vector2(_RND.Next(660, 1260), -400))
                    {
                    };
                }
                else
                {
                    ceiling /= 10;
                }
            }
            EventsService.TriggerEvent(OnCoinChange);
        }

        public override void Dispose()
        {
            EventsService.UnHookEvent(Defined.Pal.OnCreditChange, OnCreditChange);
            EventsService.UnHookEvent(OnCoinChange, OnCreditChange);
            EventsService.UnDefineEvent(OnCoinChange);
            // The overlay sprite was fetched from the main scene, so only the reference is
            // dropped; the button was created here and is disposed.
            _Sprite = null;
            _Button.Dispose();
            _Button = null;
        }

        public void ForceImpulse()
        {
            _ForceImpulse = true;
        }

        public int GetShownCredit()
        {
            // Real credit minus the value of unclaimed coins; for example, 500 credit with 300 in
            // unclaimed coins shows 200.
            return (int)CurrentCredit - _CoinCredit;
        }

        public void OnCreditChange(object obj)
        {
            CurrentCredit = Game.GameModel.GetCurrentCredit();

            if (Game.MainSceneInstance != null && Game.MainSceneInstance.UsersCredit != null)
            {
                // The "{0:n0}" format groups thousands and drops decimals, so 12345 shows as
                // 12,345 under the current culture's separator.
                Game.MainSceneInstance.UsersCredit.Text = string.Format("{0:n0}", GetShownCredit());
            }
        }

        public override void Update(TimeSpan timeSinceLastUpdate)
        {
            // A forced impulse keeps pushing coins without a press until a press, or an empty
            // screen, clears it.
            if ((_Button.Pressed) || (_ForceImpulse))
            {
                if (_Button.Pressed)
                {
                    _ForceImpulse = false;
                }
                var coins = Coin.GetListOfActiveCoins();
                var always_left = new Vector2(30, 2);
                var always_Right = new Vector2(-30, 2);

                foreach (var coin in coins)
                {
                    // Coins left of the button's horizontal centre get +30 on x and coins to the
                    // right get -30, both with +2 on y, scaled by frame time, so every coin is
                    // pushed toward the centre.
                    var impulse = coin.Position.X < _Button.HitBoxX + (_Button.HitBoxWidth / 2f) ? always_left : always_Right;
                    coin.GiveImpulse(impulse * (float)timeSinceLastUpdate.TotalSeconds);
                }

                if (coins.Count == 0)
                {
                    _ForceImpulse = false;
                    if (_Button.Pressed)
                    {
                        // Counts only while the button is held over an empty screen; any coin on
                        // screen resets it.
                        _EasterEggTrigger += timeSinceLastUpdate;
                    }
                }
                else
                {
                    _EasterEggTrigger = TimeSpan.Zero;
                }
            }

            if (_EasterEggTrigger.TotalSeconds > 5)
            {
                _EasterEggTrigger = TimeSpan.Zero;
                // Spawns coins for the whole current credit, which lowers the shown credit by that
                // amount until the coins are claimed.
                CreateCoins((int)Game.GameModel.GetCurrentCredit());
                AnalyticsManager.LogEvent("EasterEgg-CreditBox");
                EventsService.TriggerEvent(OnCoinChange);
            }

            // Iterating over snapshots lets batches be removed during the loop.
            var copyOfAnimList = _CoinsToMove.ToList();
            foreach (var coinList in copyOfAnimList)
            {
                var copyOfCoinList = coinList.ToList();
                var targetPos = copyOfCoinList.First().Position;

                for (var i = 1; i < copyOfCoinList.Count; i++)
                {
                    var vector = targetPos - copyOfCoinList[i].Position;
                    // Each coin closes a fixed share of its remaining gap per second (rate 4), so
                    // its approach slows as it nears the lead coin.
                    copyOfCoinList[i].Position += vector * (float)timeSinceLastUpdate.TotalSeconds * COIN_MERGE_SPEED;
                }

                // Merges once every coin in the batch is within 15 units of the lead coin.
                if (!copyOfCoinList.Any(s => Math.Abs((targetPos - s.Position).Length) > MERGE_THRESHOLD))
                {
                    var newValue = copyOfCoinList.First().Value * 10;
                    var targetPosition = copyOfCoinList.First().Position;
                    targetPosition.Y -= COIN_MERGE_OFFSET;
                    for (var i = 0; i < copyOfCoinList.Count; i++)
                    {
                        // Disposes through the original list, which holds the same coins as the
                        // snapshot.
                        coinList[i].Dispose();
                    }
                    coinList.Clear();
                    _CoinsToMove.Remove(coinList);

                    // The replacement coin is worth ten times as much, so ten 10 coins become one
                    // 100 coin. It is placed 20 units lower in Y than the lead coin.
                    var coin = new Coin(newValue, new Vector2(_RND.Next(-20, 20), 0),
                        targetPosition)
                    {
                    };
                    _CoinCredit += newValue;
                    EventsService.TriggerEvent(OnCoinChange);
                }
            }
        }
    }
}
