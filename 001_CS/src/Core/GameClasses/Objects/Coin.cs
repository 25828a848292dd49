/*
 * Runs a physics-driven coin whose size and image depend on its denomination. The constructor
 * picks the sprite and scale from the value, adds a dynamic circle fixture to the shared
 * Game.PhysicsWorld, applies the starting impulse and registers the coin in a static list of live
 * coins. Each Update pushes the coin according to screen orientation, copies the body's pose to
 * the sprite, and disposes the coin once it passes MAX_Y. Dispose plays a rate-limited drop sound,
 * unregisters the coin, passes Value to CashBox.ClaimCoin and removes the fixture from the world.
 */
using System;
using System.Collections.Generic;

using Kraken.Core.Assets;
using Kraken.Core.Audio;
using Kraken.Core.Graphics.Animation;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.GameLogic;

using Farseer = FarseerPhysics;
using OpenTK;

namespace CS.Core.GameClasses.Objects
{
    internal class Coin : Kraken.Core.GameLogic.GameObject
    {
        #region Consts

        /// <summary>
        /// Display-unit Y limit: Update disposes the coin as soon as its sprite's Y exceeds this.
        /// </summary>
        private const float MAX_Y = 992.0f;

        private const string COIN_ROOT = "Graphics/GameWide/Coins/Coin_";

        #endregion

        #region Variables

        /// <summary>
        /// Shared by every coin and guarded by locking the list itself: the constructor adds,
        /// Dispose removes, and GetListOfActiveCoins copies.
        /// </summary>
        static List< Coin > _ActiveCoins = new List<Coin>();

        /// <summary>
        /// Static so one throttle covers all coins: a drop sound only plays if more than 150 ms
        /// have passed since any coin last played one. The timestamp starts at DateTime.MinValue,
        /// so the first Dispose always plays.
        /// </summary>
        static readonly TimeSpan _MinCoinDropInterval = new TimeSpan(0, 0, 0, 0, 150);
        static DateTime _LastCoinDropPlayTime;
        static readonly Random _RND = new Random();

        readonly float _Scale;
        
        Sprite _Sprite = null;
        Farseer.Dynamics.Fixture _PhysicsFixture;
        bool _PhysicsEnabled;

        /// <summary>
        /// Starts at the full-size radius in display units and is multiplied by _Scale in the
        /// constructor, e.g. 50 × 0.8 = 40 for a value of 1000.
        /// </summary>
        float _Radius = 50.0f;

        #endregion

        #region Constructor
        public Coin(int value, OpenTK.Vector2 initalVelocity, OpenTK.Vector2 initialPosition)
           : base(true, false)
        {
            // If value matches no case, this default image is kept but _Scale is never assigned
            // and stays 0, so the radius and sprite scale become 0.
            string imageAsset = "Copper2.png";

            // The upper bound of Random.Next is exclusive, so variant is 1 or 2.
            int variant = _RND.Next(1, 3);

            switch (value)
            {
                case 100000:
                    _Scale = 1;
                    imageAsset = "Gold" + variant + ".png";
                    break;

                case 10000:
                    _Scale = 0.9f;
                    imageAsset = "Gold" + variant + ".png";
                    break;

                case 1000:
                    _Scale = 0.8f;
                    imageAsset = "Gold" + variant + ".png";
                    break;

                case 100:
                    _Scale = 0.7f;
                    imageAsset = "Silver" + variant + ".png";
                    break;

                case 10:
                    _Scale = 0.65f;
                    imageAsset = "Silver" + variant + ".png";
                    break;
                case 1:
                    _Scale = 0.6f;
                    imageAsset = "Copper" + variant + ".png";
                    break;
            }

            Value = value;

            _Sprite = new Sprite(Kraken.Core.Layout.LayoutOrders.GetZValue("CoinSprite"), COIN_ROOT + imageAsset, 0, 0, true);
            _Radius *= _Scale;

            _Sprite.Scale = _Scale;
            // The sprite, and the fixture created from its position, are shifted up and left by
            // one radius from initialPosition.
            _Sprite.Position = initialPosition - new OpenTK.Vector2(_Radius, _Radius);
            _Sprite.HorizontalAlign = Sprite.HorizontalAlignment.CENTER;
            _Sprite.VerticalAlign = Sprite.VerticalAlignment.CENTER;

            _Sprite.Visible = true;
           
            // Physics
            _PhysicsFixture = Game.PhysicsWorld.CreateCircle(Farseer.ConvertUnits.ToSimUnits(_Radius), Farseer.ConvertUnits.ToSimUnits(_Sprite.Position));
            // Dynamic bodies are moved by the world's simulation; Update reads the result back
            // each tick.
            _PhysicsFixture.Body.BodyType = Farseer.Dynamics.BodyType.Dynamic;
            _PhysicsFixture.Body.AngularDamping = 1.5f;
            _PhysicsFixture.Body.Friction = 0.5f;
            _PhysicsFixture.Body.Restitution = 0.5f;

            _PhysicsFixture.UserData = this;
            // Coins are in Cat2 and collide only with Cat1. Farseer requires each fixture's mask
            // to include the other's category, so coins do not hit each other.
            _PhysicsFixture.CollidesWith = Farseer.Dynamics.Category.Cat1;
            _PhysicsFixture.CollisionCategories = Farseer.Dynamics.Category.Cat2;

            // Physics is switched on first, so GiveImpulse applies the starting velocity.
            PhysicsActive = true;
            // This must follow the PhysicsActive assignment, because GiveImpulse does nothing
            // while physics is off.
            GiveImpulse(initalVelocity);


            lock ( _ActiveCoins )
            {
                _ActiveCoins.Add(this);
            }
        }
        #endregion

        #region Properties
        public override OpenTK.Vector2 Position
        {
            get { return _Sprite.Position; }
            set
            {
                if (_Sprite == null)
                    return;

                _Sprite.Position = value;
                // Rotation follows horizontal position like a rolling wheel, e.g. X = 100 with
                // radius 40 gives 2.5.
                _Sprite.Rotation = value.X / _Radius;
                if ( _PhysicsFixture != null )
                    _PhysicsFixture.Body.Position = Farseer.ConvertUnits.ToSimUnits(value);
            }
        }
        
        public bool PhysicsActive
        {
            get { return _PhysicsEnabled; }
            set 
            { 
                // The flag is kept even without a fixture; GiveImpulse and Update test it before
                // touching the body.
                _PhysicsEnabled = value;
                if ( _PhysicsFixture != null )
                    _PhysicsFixture.Body.Enabled = value;
            }
        }

        public int Value { get; }

        #endregion

        #region Methods

        public override void Dispose()
        {
            // sounds
            if ( DateTime.Now - _LastCoinDropPlayTime > _MinCoinDropInterval )
            {
                // Next(5, 11) / 10f gives 0.5 to 1.0 and Next(7, 12) / 10f gives 0.7 to 1.1, so
                // each drop sounds slightly different.
                AudioManager.PlayAudio("CoinIn", -1, _RND.Next(5, 11) / 10f, _RND.Next(7, 12) / 10f);
                _LastCoinDropPlayTime = DateTime.Now;
            }
            

            // stop processing
            lock ( _ActiveCoins )
            {
                // Removed before teardown, so snapshots taken from now on no longer include this
                // coin.
                _ActiveCoins.Remove(this);
            }
           

            // graphics
            _Sprite.Dispose();      

            CashBox.ClaimCoin(Value);

            // With the sprite nulled, the Position setter returns early for a disposed coin.
            _Sprite = null;

            //physics
            Game.PhysicsWorld.RemoveFixture(_PhysicsFixture);
            // With the fixture nulled, the Position and PhysicsActive setters skip the body.
            _PhysicsFixture = null;

            
            base.Dispose();
        }

        /// <summary>
        /// This is the preferred way to set the coins velocity, it is friendlier on the physics engine
        /// </summary>
        /// <param name="impulse">The initial impulse to give the coin</param>
        public void GiveImpulse(OpenTK.Vector2 impulse)
        {
            // The impulse is scaled by the sprite's ScaleX before conversion to simulation units,
            // e.g. (0, -100) at scale 0.8 becomes (0, -80).
            if ( PhysicsActive )
                _PhysicsFixture.Body.ApplyLinearImpulse(Farseer.ConvertUnits.ToSimUnits(impulse * _Sprite.ScaleX));
        }

        public override void Update(TimeSpan timeSinceUpdate)
        {
            if ( PhysicsActive )
            {
                float x = Game.GetCurrentScreenOrientation().X;
                float y = Game.GetCurrentScreenOrientation().Y;
                
                // The orientation's X weights a push of -60 and its Y a push of -200 per second,
                // multiplied by elapsed seconds. For example, X = 0, Y = 1 and 0.016 s gives (0,
                // -3.2).
                GiveImpulse((new OpenTK.Vector2(-60.0f, 0) * x + new OpenTK.Vector2(0, -200.0f) * y) * (float)timeSinceUpdate.TotalSeconds);

                _Sprite.Rotation = _PhysicsFixture.Body.Rotation;
                // The body position is converted back to display units so the MAX_Y check below
                // works in screen space.
                _Sprite.Position = Farseer.ConvertUnits.ToDisplayUnits(_PhysicsFixture.Body.Position);

                if (_Sprite.Position.Y > MAX_Y)
                    Dispose();
            }
        }

        internal static List<Coin> GetListOfActiveCoins()
        {
            lock (_ActiveCoins)
            {
                // A copy is returned so callers can iterate while coins dispose themselves and
                // remove entries from the shared list.
                return new List<Coin>(_ActiveCoins);
            }
        }

        #endregion
    }
}
