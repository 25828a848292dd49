/*
 * Simulates a pool of sprite particles on the CPU and turns the living ones into textured quads
 * for the shared vertex buffers. Settings come either from the first constructor plus setters or
 * from XML: XMLToParsedPackage flattens elements into string-keyed tuples, and the package
 * constructor reads those same keys back, so the two must agree. Each Update spawns batches on a
 * time accumulator, then ages, moves, colours and scales every live particle and bakes it into
 * PolyStore, packed from index zero. The AppendToVBO methods then copy exactly _BakedQuadCount
 * quads into the caller's colour, texture coordinate, vertex and index arrays, so they show what
 * the last Update baked.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Kraken.Core.Assets;
using Kraken.Core.ErrorManagement;
using Kraken.Core.ErrorManagement.Exceptions;
using OpenTK;
using Half = OpenTK.Half;

namespace Kraken.Core.Graphics.Sprites.Effects
{
    /// <summary>
    /// A very simple particle system
    /// Just copy this code :)
    /// </summary>
    public class CpuParticleSystem : Sprite
    {
        /// <summary>
        /// Shared by every instance for spawn position, spawn velocity, random frame, colour blend
        /// and scale picks.
        /// </summary>
        protected static readonly Random _Random = new Random();

        /// <summary>
        /// Tag written into ParsedPackage.Type by XMLToParsedPackage; new hides the Sprite constant
        /// of the same name.
        /// </summary>
        internal new const string PARSEDPACKAGENAME = "CpuParticleSystem";
        protected float _AnimationSpeed;
        protected AnimationMode _AnimMode;
        /// <summary>
        /// Number of quads written into PolyStore by the last Update that reached the baking loop;
        /// QuadValue and all three AppendToVBO methods use it as the quad count.
        /// </summary>
        protected int _BakedQuadCount = 0;
        protected Colour _ColourEnd = new Colour( 1.0f, 1.0f, 1.0f, 0.0f );
        protected ColourChangeMode _ColourMode = ColourChangeMode.RANDOM;
        protected Colour _ColourStart = Colour.White;
        protected bool _IsEnabled;
        protected bool _IsOneShot;
        protected Vector2 _LinearDrag = Vector2.Zero;
        /// <summary>
        /// Count of occupied slots: AddParticle increments it when it fills a slot and Update
        /// decrements it when a particle's age reaches zero; Update skips its per-particle pass
        /// when it is zero or below.
        /// </summary>
        protected int _LivingCount;
        protected ScaleChangeMode _ScaleMode;
        /// <summary>
        /// Pool size for this instance; both constructors size _Particles and PolyStore from it,
        /// and the package constructor assigns it from the MaxPart value.
        /// </summary>
        protected readonly int _MaximumParticles;
        /// <summary>
        /// Particles per spawn batch; Update divides it by the spawn rate to get the seconds
        /// between batches.
        /// </summary>
        protected int _NumberParticlesToAdd = 1;
        /// <summary>
        /// Frame count on the texture page, forced to at least 1 by SetTexturePage; it bounds the
        /// random frame in DISTRIBUTION mode and sets the cycle length in SEQUENCE mode.
        /// </summary>
        protected int _NumTexturePageSprites;
        /// <summary>
        /// Lifetime in seconds; Update divides elapsed time by it to get how far each particle's
        /// normalised Age drops.
        /// </summary>
        protected float _ParticleAge;
        /// <summary>
        /// Fixed pool of structs; a slot whose Age is zero or less is free for AddParticle to
        /// reuse.
        /// </summary>
        protected Particle[] _Particles;
        /// <summary>
        /// Set by AddParticle whenever emission is enabled, even when no slot was free; with
        /// one-shot on, Update turns emitting off once it is true.
        /// </summary>
        protected bool _ParticlesAdded;
        /// <summary>
        /// Screen bounds set by SetLimitToScreen; null means drawing is not tied to one screen.
        /// </summary>
        protected Rect _RenderScreenLimiter;
        protected float _ScaleEnd = 1.0f;
        protected float _ScaleStart = 1.0f;
        protected Vector2 _SpawnPositionLower = Vector2.Zero;
        protected Vector2 _SpawnPositionUpper = Vector2.Zero;
        protected Vector2 _SpawnVelocityLower = Vector2.Zero;
        protected Vector2 _SpawnVelocityUpper = Vector2.Zero;
        /// <summary>
        /// Seconds accumulated towards the next spawn batch; Update carries any leftover smaller
        /// than one batch interval into the next frame.
        /// </summary>
        protected double _SpawnCounterRemainder;
        /// <summary>
        /// Particles per second, kept as a float so a rate below 1 gives batch intervals longer
        /// than a second: 0.5 per second with one particle per batch spawns every 2 s.
        /// </summary>
        protected float _SpawnRate;
        /// <summary>
        /// Width and height of one sprite as a fraction of the texture, from SetTexturePage; when
        /// both are 1, Update uses the texture's whole source UVs instead of cutting out a frame.
        /// </summary>
        protected float _TexturePageHeightProportion = 1.0f;
        protected float _TexturePageWidthProportion = 1.0f;
        /// <summary>
        /// Grid size used by Update to divide the texture size into the quad size and to split
        /// TexID into a grid position.
        /// </summary>
        protected int _TextureNumColumns;
        protected int _TextureNumRows;
        /// <summary>
        /// Baked quads, packed from index 0 up to _BakedQuadCount; an entry's index does not follow
        /// the particle's slot, because dead particles are skipped while baking.
        /// </summary>
        internal Poly[] PolyStore;

        /// <summary>
        /// Creates a CPUParticleSystem
        /// </summary>
        /// <param name="maximumParticles">Maximum number of particles on screen</param>
        /// <param name="particlesToEmitPerSec">Number of particles to emit per second, defaults to 10</param>
        /// <param name="zOffset">The z width of the particle makes it appear behind the default draw order</param>
        public CpuParticleSystem ( int maximumParticles, int particlesToEmitPerSec = 10, int zOffset = ushort.MaxValue )
        {
            // Particle is a struct, so the new array holds zeroed particles with Age 0, which
            // makes every slot free from the start.
            _MaximumParticles = maximumParticles;
            _Particles = new Particle[ _MaximumParticles ];
            PolyStore = new Poly[ _MaximumParticles ];

            // Loaded once here and shared by every PolyStore entry and by the system's own
            // texture.
            Texture tex = TextureManager.GetTexture( "System/WhitePixel", true );

            for ( int i = 0 ; i < _Particles.Length ; i++ )
            {
                // Alpha zero keeps a never-used slot invisible; the rest of the struct is already
                // zero.
                _Particles[ i ].Colour.A = 0;
                // Each slot starts with its own Poly on the white pixel; Update overwrites the
                // entries it bakes.
                PolyStore[ i ] = new Poly { Tex = tex };
            }

            // Assigned directly, so SetSpawnRate's low-rate warning is not logged from here.
            _SpawnRate = particlesToEmitPerSec;

            Z = zOffset;
            // Emission starts off: AddParticle does nothing until SetEmitting(true) or Emitting =
            // true.
            _IsEnabled = false;
            _IsOneShot = false;
            _ParticlesAdded = false;

            _AnimMode = AnimationMode.NONE;

            // Goes through the overridden Texture setter, so SetTexturePage runs with a 1×1 grid
            // and full-size sprites, setting BaseQuad.Tex and both page proportions to 1.
            Texture = tex;
            _TextureNumColumns = 1;
            _TextureNumRows = 1;

            UpdateResume();
        }

        /// <summary>
        /// Returns a ParsedPackage from the xml
        /// </summary>
        /// <param name="node">Xml node with all of the certain values to run for this particle system</param>
        /// <returns>ParsedPackage for this type of object type</returns>
        public static new ParsedPackage XMLToParsedPackage ( XElement node )
        {
            // Base sprite values are parsed first; the particle values below are appended after
            // them in the same package.
            ParsedPackage package = Sprite.XMLToParsedPackage( node );

            // Collected here and appended to the package in one go after the loop.
            List<Tuple<String, object>> toReturn = new List<Tuple<String, object>>();

            //Go through each element
            foreach ( XElement element in node.Elements() )
            {
                // Element names are compared in lower case, so their case in the XML does not
                // matter, while attribute names below are looked up exactly as written, such as
                // TextureName. Elements not listed fall through the switch and are ignored.
                switch ( element.Name.ToString().ToLowerInvariant() )
                {
                    case "texturepage":
                        {
                            // Only rejects an element with no attributes at all; the six named
                            // checks below then require each attribute on its own.
                            if ( !element.Attributes().Any() )
                            {
                                throw new BadLayoutXML( "TexturePage needs attributes for the TextureName and SpriteHeight" );
                            }

                            //NumSprites int
                            if ( element.Attribute( "NumSprites" ) == null )
                            {
                                throw new BadLayoutXML( "NumSprites missing for the TexturePage of the particle system" );
                            }
                            //TextureName string
                            if ( element.Attribute( "TextureName" ) == null )
                            {
                                throw new BadLayoutXML( "TextureName missing for the TexturePage of the particle system" );
                            }
                            //NumRows int
                            if ( element.Attribute( "NumRows" ) == null )
                            {
                                throw new BadLayoutXML( "NumRows missing for the TexturePage of the particle system" );
                            }
                            //NumColumns int
                            if ( element.Attribute( "NumColumns" ) == null )
                            {
                                throw new BadLayoutXML( "NumColumns missing for the TexturePage of the particle system" );
                            }
                            //SpriteWidth Int
                            if ( element.Attribute( "SpriteWidth" ) == null )
                            {
                                throw new BadLayoutXML( "SpriteWidth missing for the TexturePage of the particle system" );
                            }
                            //SpriteHeight Int
                            if ( element.Attribute( "SpriteHeight" ) == null )
                            {
                                throw new BadLayoutXML( "SpriteHeight missing for the TexturePage of the particle system" );
                            }

                            // Integers here use the invariant culture. Keys such as TPSHeight are
                            // the strings the package constructor switches on, so renaming one
                            // side means renaming the other.
                            toReturn.Add( new Tuple<string, object>( "TPTexName", element.Attribute( "TextureName" ).Value ) );
                            toReturn.Add( new Tuple<string, object>( "TPSHeight", int.Parse( element.Attribute( "SpriteHeight" ).Value, CultureInfo.InvariantCulture.NumberFormat ) ) );
                            toReturn.Add( new Tuple<string, object>( "TPSWidth", int.Parse( element.Attribute( "SpriteWidth" ).Value, CultureInfo.InvariantCulture.NumberFormat ) ) );
                            toReturn.Add( new Tuple<string, object>( "TPNumColumns", int.Parse( element.Attribute( "NumColumns" ).Value, CultureInfo.InvariantCulture.NumberFormat ) ) );
                            toReturn.Add( new Tuple<string, object>( "TPNumRows", int.Parse( element.Attribute( "NumRows" ).Value, CultureInfo.InvariantCulture.NumberFormat ) ) );
                            toReturn.Add( new Tuple<string, object>( "TPNumSprites", int.Parse( element.Attribute( "NumSprites" ).Value, CultureInfo.InvariantCulture.NumberFormat ) ) );
                        }
                        break;

                    case "maximumparticles":
                        // Parsed with the current culture, unlike the texture page values; text
                        // that is not an integer makes int.Parse throw FormatException.
                        toReturn.Add( new Tuple<string, object>( "MaxPart", int.Parse( element.Value ) ) );
                        break;

                    case "colourrange":
                        {
                            // Both colours must appear somewhere below ColourRange; Descendants
                            // searches every depth, not only direct children.
                            if ( !( element.Descendants().Any( s => s.Name.ToString().ToLowerInvariant() == "startcolour" ) && element.Descendants().Any( s => s.Name.ToString().ToLowerInvariant() == "endcolour" ) ) )
                            {
                                throw new BadLayoutXML( "ColourRange needs a StartColour and EndColour!" );
                            }

                            // Other descendants are ignored. A colour given twice adds two sets of
                            // tuples, and the package constructor keeps the last set because it
                            // assigns in list order.
                            foreach ( XElement colour in element.Descendants() )
                            {
                                switch ( colour.Name.ToString().ToLowerInvariant() )
                                {
                                    case "startcolour":
                                        // Only an empty attribute set is rejected here; R, G, B
                                        // and A are then each read by name as invariant-culture
                                        // floats.
                                        if ( !colour.Attributes().Any() )
                                        {
                                            throw new BadLayoutXML( "StartColour needs R, G, B, A attributes" );
                                        }

                                        toReturn.Add( new Tuple<string, object>( "SColourR", float.Parse( colour.Attribute( "R" ).Value, CultureInfo.InvariantCulture.NumberFormat ) ) );
                                        toReturn.Add( new Tuple<string, object>( "SColourG", float.Parse( colour.Attribute( "G" ).Value, CultureInfo.InvariantCulture.NumberFormat ) ) );
                                        toReturn.Add( new Tuple<string, object>( "SColourB", float.Parse( colour.Attribute( "B" ).Value, CultureInfo.InvariantCulture.NumberFormat ) ) );
                                        toReturn.Add( new Tuple<string, object>( "SColourA", float.Parse( colour.Attribute( "A" ).Value, CultureInfo.InvariantCulture.NumberFormat ) ) );
                                        break;

                                    case "endcolour":
                                        if ( !colour.Attributes().Any() )
                                        {
                                            throw new BadLayoutXML( "EndColour needs R, G, B, A attributes" );
                                        }

                                        toReturn.Add( new Tuple<string, object>( "EColourR", float.Parse( colour.Attribute( "R" ).Value, CultureInfo.InvariantCulture.NumberFormat ) ) );
                                        toReturn.Add( new Tuple<string, object>( "EColourG", float.Parse( colour.Attribute( "G" ).Value, CultureInfo.InvariantCulture.NumberFormat ) ) );
                                        toReturn.Add( new Tuple<string, object>( "EColourB", float.Parse( colour.Attribute( "B" ).Value, CultureInfo.InvariantCulture.NumberFormat ) ) );
                                        toReturn.Add( new Tuple<string, object>( "EColourA", float.Parse( colour.Attribute( "A" ).Value, CultureInfo.InvariantCulture.NumberFormat ) ) );
                                        break;
                                }
                            }
                        }
                        break;
                    case "colourmode":
                        // Enum.Parse matches the name case-sensitively by default and throws on an
                        // unknown name; the result is boxed as a short, which the package
                        // constructor unboxes and casts back to the enum.
                        toReturn.Add( new Tuple<string, object>( "CMode", (short)(ColourChangeMode)Enum.Parse( typeof( ColourChangeMode ), element.Value ) ) );
                        break;
                    case "spawnrate":
                        // Boxed as an int although the runtime field is a float, so spawn rates
                        // from XML are whole particles per second.
                        toReturn.Add( new Tuple<string, object>( "SpawnRate", int.Parse( element.Value ) ) );
                        break;
                    case "isenabled":
                        // bool.Parse accepts true or false in any letter case and throws on
                        // anything else.
                        toReturn.Add( new Tuple<string, object>( "Enabled", bool.Parse( element.Value ) ) );
                        break;
                    case "isoneshot":
                        toReturn.Add( new Tuple<string, object>( "1Shot", bool.Parse( element.Value ) ) );
                        break;
                    case "animationmode":
                        toReturn.Add( new Tuple<string, object>( "AnimMode", (short)(AnimationMode)Enum.Parse( typeof( AnimationMode ), element.Value ) ) );
                        break;
                    case "particlestoadd":
                        toReturn.Add( new Tuple<string, object>( "PartCount", int.Parse( element.Value ) ) );
                        break;
                    case "velocityrange":
                        if ( !element.Attributes().Any() )
                        {
                            throw new BadLayoutXML( "VelocityRange needs UpperX, LowerX, UpperY, LowerY attributes" );
                        }

                        // The four bounds are stored separately, upper and lower for each axis,
                        // and the package constructor passes them on to SetVelocityRange.
                        toReturn.Add( new Tuple<string, object>( "VRNGUX", float.Parse( element.Attribute( "UpperX" ).Value, CultureInfo.InvariantCulture.NumberFormat ) ) );
                        toReturn.Add( new Tuple<string, object>( "VRNGLX", float.Parse( element.Attribute( "LowerX" ).Value, CultureInfo.InvariantCulture.NumberFormat ) ) );
                        toReturn.Add( new Tuple<string, object>( "VRNGUY", float.Parse( element.Attribute( "UpperY" ).Value, CultureInfo.InvariantCulture.NumberFormat ) ) );
                        toReturn.Add( new Tuple<string, object>( "VRNGLY", float.Parse( element.Attribute( "LowerY" ).Value, CultureInfo.InvariantCulture.NumberFormat ) ) );
                        break;
                    case "lineardrag":
                        if ( !element.Attributes().Any() )
                        {
                            throw new BadLayoutXML( "LinearDrag needs X, Y attributes" );
                        }

                        toReturn.Add( new Tuple<string, object>( "LDRAGX", float.Parse( element.Attribute( "X" ).Value, CultureInfo.InvariantCulture.NumberFormat ) ) );
                        toReturn.Add( new Tuple<string, object>( "LDRAGY", float.Parse( element.Attribute( "Y" ).Value, CultureInfo.InvariantCulture.NumberFormat ) ) );
                        break;
                    case "spawnrange":
                        if ( !element.Attributes().Any() )
                        {
                            throw new BadLayoutXML( "SpawnRange needs X, Y, Width and Height float attributes" );
                        }

                        // X and Y are offsets from the emitter and Width and Height the size of
                        // the area; the package constructor packs the four into one Vector4 and
                        // builds a Rect from it.
                        toReturn.Add( new Tuple<string, object>( "SRNGX", float.Parse( element.Attribute( "X" ).Value, CultureInfo.InvariantCulture.NumberFormat ) ) );
                        toReturn.Add( new Tuple<string, object>( "SRNGY", float.Parse( element.Attribute( "Y" ).Value, CultureInfo.InvariantCulture.NumberFormat ) ) );
                        toReturn.Add( new Tuple<string, object>( "SRNGWidth", float.Parse( element.Attribute( "Width" ).Value, CultureInfo.InvariantCulture.NumberFormat ) ) );
                        toReturn.Add( new Tuple<string, object>( "SRNGHeight", float.Parse( element.Attribute( "Height" ).Value, CultureInfo.InvariantCulture.NumberFormat ) ) );
                        break;
                    case "particleage":
                        // Lifetime of each particle in seconds, read with the invariant culture.
                        toReturn.Add( new Tuple<string, object>( "PAge", float.Parse( element.Value, CultureInfo.InvariantCulture.NumberFormat ) ) );
                        break;
                    case "animationspeed":
                        toReturn.Add( new Tuple<string, object>( "ASpeed", float.Parse( element.Value, CultureInfo.InvariantCulture.NumberFormat ) ) );
                        break;
                    case "scalerange":
                        if ( !element.Attributes().Any() )
                        {
                            throw new BadLayoutXML( "ScaleRange needs Lower and Upper float attributes" );
                        }

                        // Lower becomes the start scale and Upper the end scale, the two ends used
                        // by the LERP and RANDOM scale modes.
                        toReturn.Add( new Tuple<string, object>( "SCLower", float.Parse( element.Attribute( "Lower" ).Value, CultureInfo.InvariantCulture.NumberFormat ) ) );
                        toReturn.Add( new Tuple<string, object>( "SCUpper", float.Parse( element.Attribute( "Upper" ).Value, CultureInfo.InvariantCulture.NumberFormat ) ) );
                        break;
                    case "scalemode":
                        toReturn.Add( new Tuple<string, object>( "ScaleMode", (short)(ScaleChangeMode)Enum.Parse( typeof( ScaleChangeMode ), element.Value ) ) );
                        break;
                }
            }

            package.Type = PARSEDPACKAGENAME;
            package.Values.AddRange( toReturn );
            return package;
        }

        /// <summary>
        /// Default load from xml constructor
        /// </summary>
        /// <param name="package">XML to stealthily force upon Kraken</param>
        public CpuParticleSystem ( ParsedPackage package ) : base( package, true )
        {
            //To fully initalise our object, we need to compute some values
            //These are applied once the values are computed from the parsed package
            Texture texPage = null;
            // The texture page values are gathered first because SetTexturePage needs all six at
            // once, and the tuples may arrive in any order.
            int spriteHeight = 0;
            int spriteWidth = 0;
            int numColumns = 0;
            int numRows = 0;
            int numSprites = 0;

            // Both colours default to all ones, so without a ColourRange the start and end are the
            // same and the LERP modes change nothing.
            Vector4 startColour = Vector4.One;
            Vector4 endColour = Vector4.One;

            Vector2 lowerVelocity = Vector2.Zero;
            Vector2 upperVelocity = Vector2.Zero;

            Vector2 linearDrag = Vector2.Zero;

            // Holds X, Y, Width and Height in X, Y, Z and W; spawnRangeExists records whether any
            // of the four arrived, since zero is a valid value.
            Vector4 spawnRange = Vector4.Zero;
            bool spawnRangeExists = false;

            //For each bit of data
            foreach ( Tuple<String, object> t in package.Values )
            {
                // Keys match those produced by XMLToParsedPackage; base Sprite keys in the same
                // list fall through untouched. When a key appears more than once, the last value
                // wins.
                switch ( t.Item1 )
                {
                    //Retrieving all values
                    //Texture page
                    case "TPTexName":
                        // The page texture is loaded as soon as its name is seen, but the page
                        // itself is applied only after the loop, once every layout value is known.
                        texPage = TextureManager.GetTexture( (String)t.Item2, true );
                        break;
                    case "TPSHeight":
                        // Each cast unboxes the object stored by XMLToParsedPackage, so it must
                        // name the exact boxed type: int for counts, float for colours and ranges,
                        // short for modes. A mismatch throws InvalidCastException.
                        spriteHeight = (int)t.Item2;
                        break;
                    case "TPSWidth":
                        spriteWidth = (int)t.Item2;
                        break;
                    case "TPNumColumns":
                        numColumns = (int)t.Item2;
                        break;
                    case "TPNumRows":
                        numRows = (int)t.Item2;
                        break;
                    case "TPNumSprites":
                        numSprites = (int)t.Item2;
                        break;
                    //General values
                    case "MaxPart":
                        // The readonly field may be assigned here because this is a constructor;
                        // the arrays built after the loop are sized from it.
                        _MaximumParticles = (int)t.Item2;
                        break;
                    //RGBA
                    case "SColourR":
                        startColour.X = (float)t.Item2;
                        break;
                    case "SColourG":
                        startColour.Y = (float)t.Item2;
                        break;
                    case "SColourB":
                        startColour.Z = (float)t.Item2;
                        break;
                    case "SColourA":
                        startColour.W = (float)t.Item2;
                        break;
                    case "EColourR":
                        endColour.X = (float)t.Item2;
                        break;
                    case "EColourG":
                        endColour.Y = (float)t.Item2;
                        break;
                    case "EColourB":
                        endColour.Z = (float)t.Item2;
                        break;
                    case "EColourA":
                        endColour.W = (float)t.Item2;
                        break;
                    case "CMode":
                        // Boxed as a short by the parser, so it is unboxed to short before the
                        // enum conversion.
                        _ColourMode = (ColourChangeMode)(short)t.Item2;
                        break;
                    case "SpawnRate":
                        _SpawnRate = (int)t.Item2;
                        break;
                    case "Enabled":
                        _IsEnabled = (bool)t.Item2;
                        break;
                    case "1Shot":
                        _IsOneShot = (bool)t.Item2;
                        break;
                    case "AnimMode":
                        _AnimMode = (AnimationMode)(short)t.Item2;
                        break;
                    case "PartCount":
                        _NumberParticlesToAdd = (int)t.Item2;
                        break;
                    //Velocity
                    case "VRNGUX":
                        upperVelocity.X = (float)t.Item2;
                        break;
                    case "VRNGLX":
                        lowerVelocity.X = (float)t.Item2;
                        break;
                    case "VRNGUY":
                        upperVelocity.Y = (float)t.Item2;
                        break;
                    case "VRNGLY":
                        lowerVelocity.Y = (float)t.Item2;
                        break;
                    //LDRAG
                    case "LDRAGX":
                        linearDrag.X = (float)t.Item2;
                        break;
                    case "LDRAGY":
                        linearDrag.Y = (float)t.Item2;
                        break;
                    //Spawn Range
                    case "SRNGX":
                        spawnRangeExists = true;
                        spawnRange.X = (float)t.Item2;
                        break;
                    case "SRNGY":
                        spawnRangeExists = true;
                        spawnRange.Y = (float)t.Item2;
                        break;
                    case "SRNGWidth":
                        spawnRangeExists = true;
                        spawnRange.Z = (float)t.Item2;
                        break;
                    case "SRNGHeight":
                        spawnRangeExists = true;
                        spawnRange.W = (float)t.Item2;
                        break;
                    case "SCLower":
                        _ScaleStart = (float)t.Item2;
                        break;
                    case "SCUpper":
                        _ScaleEnd = (float)t.Item2;
                        break;
                    case "ScaleMode":
                        _ScaleMode = (ScaleChangeMode)(short)t.Item2;
                        break;
                    case "PAge":
                        _ParticleAge = (float)t.Item2;
                        break;
                    case "ASpeed":
                        _AnimationSpeed = (float)t.Item2;
                        break;
                }
            }

            // This runs after the loop because the page settings arrive as separate tuples in any
            // order. With no TexturePage in the package, texPage is still null here, and the
            // white-pixel fallback below gives the texture.
            if ( texPage != null )
            {
                SetTexturePage( texPage, spriteHeight, spriteWidth, numColumns, numRows, numSprites );
            }
            // Always applied, so a package without VelocityRange spawns particles with zero
            // velocity. The arguments follow the method's lowerX, upperX, lowerY, upperY order.
            SetVelocityRange( lowerVelocity.X, upperVelocity.X, lowerVelocity.Y, upperVelocity.Y );
            LinearDrag = linearDrag;
            if ( spawnRangeExists )
            {
                // SetSpawnRange stores the rectangle's top-left and bottom-right corners as the
                // lower and upper offsets from the emitter.
                SetSpawnRange( new Rect( spawnRange ) );
            }
            else
            {
                // Without a spawn range both offsets stay zero, so particles spawn exactly at the
                // emitter's position.
                Position = new Vector2( _X, _Y );
            }
            _ColourStart = (Colour)startColour;
            _ColourEnd = (Colour)endColour;

            _ParticlesAdded = false;

            // A package with no MaximumParticles element leaves the pool size at zero, and that is
            // rejected before any array is built.
            if ( _MaximumParticles == 0 )
            {
                throw new NotSupportedException( "MaximumParticles is 0 - did you set it?" );
            }

            // When no texture has been set by this point, the white pixel is used through
            // SetTexture, which also resets the page to a single frame.
            if ( Texture == null )
            {
                SetTexture( TextureManager.GetTexture( "System/WhitePixel", true ) );
            }

            // Built only now because the pool size is known only after the loop; each Poly starts
            // on the current texture.
            _Particles = new Particle[ _MaximumParticles ];
            PolyStore = new Poly[ _MaximumParticles ];

            for ( int i = 0 ; i < _Particles.Length ; i++ )
            {
                _Particles[ i ].Colour.A = 0;
                PolyStore[ i ] = new Poly { Tex = Texture };
            }

            UpdateResume();
        }

        /// <summary>
        /// Width in pixels of the whole texture, not of one frame on the page.
        /// </summary>
        public virtual float ParticleSize
        {
            get
            {
                return Texture.Width;
            }
        }

        /// <summary>
        /// Scans every slot for a positive Age and stops at the first match, so the cost grows with
        /// the pool size when nothing is alive.
        /// </summary>
        public bool AnyParticlesAlive
        {
            get
            {
                for ( int i = 0 ; i < _MaximumParticles ; i++ )
                {
                    if ( _Particles[ i ].Age > 0 )
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Setting a texture always resets the page to one full-size frame through SetTexture; call
        /// SetTexturePage afterwards for a sprite sheet.
        /// </summary>
        public override Texture Texture
        {
            get
            {
                return base.Texture;
            }
            set
            {
                SetTexture( value );
            }
        }

        /// <summary>
        /// Sets the lerp start and end as this value
        /// </summary>
        public override float Scale
        {
            // Sets both ends of the range, so the LERP and RANDOM scale modes then give one
            // constant scale.
            set
            {
                _ScaleStart = _ScaleEnd = value;
            }
        }

        /// <summary>
        /// The start colour as Lerped or initial.
        /// </summary>
        public virtual Colour StartColour
        {
            get
            {
                return _ColourStart;
            }
            set
            {
                _ColourStart = value;
            }
        }

        /// <summary>
        /// The ending colour as lerped towards
        /// </summary>
        public virtual Colour EndColour
        {
            get
            {
                return _ColourEnd;
            }
            set
            {
                _ColourEnd = value;
            }
        }

        public virtual ColourChangeMode ColourMode
        {
            get
            {
                return _ColourMode;
            }
            set
            {
                _ColourMode = value;
            }
        }

        /// <summary>
        /// The setter goes through SetSpawnRate, which logs a warning below one particle per
        /// second.
        /// </summary>
        public virtual float SpawnRate
        {
            get
            {
                return _SpawnRate;
            }
            set
            {
                SetSpawnRate( value );
            }
        }

        public virtual bool Emitting
        {
            get
            {
                return _IsEnabled;
            }
            set
            {
                _IsEnabled = value;
            }
        }

        /// <summary>
        /// Setting it through SetOneShot also clears _ParticlesAdded, so the system can emit again
        /// before Update turns emitting off.
        /// </summary>
        public virtual bool OneShot
        {
            get
            {
                return _IsOneShot;
            }
            set
            {
                SetOneShot( value );
            }
        }

        public virtual AnimationMode AnimMode
        {
            get
            {
                return _AnimMode;
            }
            set
            {
                _AnimMode = value;
            }
        }

        public virtual ScaleChangeMode ScaleMode
        {
            get
            {
                return _ScaleMode;
            }
            set
            {
                _ScaleMode = value;
            }
        }

        /// <summary>
        /// X is the start scale and Y the end scale.
        /// </summary>
        public virtual Vector2 ScaleRange
        {
            get
            {
                return new Vector2( _ScaleStart, _ScaleEnd );
            }
            set
            {
                _ScaleStart = value.X;
                _ScaleEnd = value.Y;
            }
        }

        /// <summary>
        /// The number of particles to emit at once
        /// </summary>
        public virtual int NumberOfParticleToAdd
        {
            get
            {
                return _NumberParticlesToAdd;
            }
            set
            {
                _NumberParticlesToAdd = value;
            }
        }

        /// <summary>
        /// VelocityRange
        /// </summary>
        public virtual Vector4 VelocityRange
        {
            // Packed as (lowerX, lowerY, upperX, upperY). The setter reorders the components for
            // SetVelocityRange's (lowerX, upperX, lowerY, upperY) parameters, so a value read and
            // written back is unchanged. For example (-5, 0, 5, 10) spawns X velocities in [-5, 5)
            // and Y velocities in [0, 10).
            get
            {
                return new Vector4( _SpawnVelocityLower.X, _SpawnVelocityLower.Y, _SpawnVelocityUpper.X, _SpawnVelocityUpper.Y );
            }
            set
            {
                SetVelocityRange( value.X, value.Z, value.Y, value.W );
            }
        }

        /// <summary>
        /// Drag over a period of time
        /// </summary>
        public virtual Vector2 LinearDrag
        {
            // Added to every live particle's velocity, scaled by delta time, so it acts as a
            // constant acceleration rather than a damping factor; (0, 9.8) speeds particles up
            // along +Y.
            get
            {
                return _LinearDrag;
            }
            set
            {
                _LinearDrag = value;
            }
        }

        public virtual Vector4 SpawnRange
        {
            // Returns the lower corner in X and Y and the upper corner in Z and W; the setter
            // takes the same layout, not the X, Y, Width, Height layout the XML uses.
            get
            {
                return new Vector4( _SpawnPositionLower.X, _SpawnPositionLower.Y, _SpawnPositionUpper.X, _SpawnPositionUpper.Y );
            }
            set
            {
                SetSpawnRange( value );
            }
        }

        /// <summary>
        /// How long particles live for, in seconds
        /// </summary>
        public virtual float ParticleAge
        {
            get
            {
                return _ParticleAge;
            }
            set
            {
                _ParticleAge = value;
            }
        }

        /// <summary>
        /// Animation Speed in Frames Per Second
        /// </summary>
        public virtual float AnimationSpeed
        {
            // Frames per second for SEQUENCE mode; Update takes its reciprocal as seconds per
            // frame.
            get
            {
                return _AnimationSpeed;
            }
            set
            {
                _AnimationSpeed = value;
            }
        }

        protected virtual void SetOneShot ( bool isOneShot )
        {
            _IsOneShot = isOneShot;
            // Clearing this re-arms a one-shot system so that it can emit one more time.
            _ParticlesAdded = false;
        }

        /// <summary>
        /// Update function
        /// </summary>
        /// <param name="timeSinceLastUpdate"></param>
        public override void Update ( TimeSpan timeSinceLastUpdate )
        {
            /* CurrentTimeMillis functions seem to suffer from garbage collections the most out of all of the timing functions.
             * Luckily we have build in delta time values coming into the system anyway from the default update stack.
             */

            //The rate at which the particles spawn 
            float deltaTime = (float)timeSinceLastUpdate.TotalSeconds;
            // A skipped system neither spawns, ages nor re-bakes, so its particles freeze and the
            // last baked quad count stays.
            if ( _SkipRender )
            {
                return;
            }

            //Update frame animation of particles

            //System hasn't been disabled so lets do some spawnings
            if ( _SpawnRate > 0.0f && _NumberParticlesToAdd > 0 )
            {
                // Time accumulates even while emitting is off, and the loop still drains it
                // because AddParticle returns early, so time spent disabled is not saved up as a
                // burst. One batch is spawned per whole interval of _NumberParticlesToAdd /
                // _SpawnRate seconds: with 2 per batch at 10 per second the interval is 0.2 s, so
                // a 0.5 s frame spawns two batches (0.5, then 0.3, both above 0.2) and carries 0.1
                // s forward.
                _SpawnCounterRemainder += deltaTime;
                //Time per new particle
                double spawnRate = _NumberParticlesToAdd / _SpawnRate;
                //Time per new particle set, spawn
                while ( _SpawnCounterRemainder > spawnRate )
                {
                    //Remove amount from counter
                    _SpawnCounterRemainder -= spawnRate;
                    //Add correct amount of particles at once per tick
                    for ( int i = 0 ; i < _NumberParticlesToAdd ; i++ )
                    {
                        //AddParticle has checks, so should be OK
                        AddParticle();
                    }
                }
            }

            // Checked after spawning, so a one-shot system emits every batch due in the frame
            // where it first adds a particle and then stops; particles already alive keep
            // updating.
            if ( _IsOneShot && _ParticlesAdded )
            {
                SetEmitting( false );
            }

            // With nothing alive the bake is skipped, and _BakedQuadCount keeps its value from the
            // last pass that ran.
            if ( _LivingCount <= 0 )
            {
                return;
            }

            //Animation speed in seconds per quad
            float animationSpeed = 1 / _AnimationSpeed;
            //Calculate once in update rather than repeatedly in PartAlive
            float invTotalAge = 1.0f / _ParticleAge;

            // Reset before baking; each surviving particle is written at this index and then
            // advances it, which packs the quads from 0.
            _BakedQuadCount = 0;
            //Go through all alive points and update
            for ( int i = 0 ; i < _MaximumParticles ; i++ )
            {
                // Slots with an Age of exactly 0 are free and skipped. Age runs from 1 at spawn
                // down to 0: with a 2 s ParticleAge and 0.5 s frames it falls by 0.25 per Update,
                // and the particle dies on the fourth. A ParticleAge of 0 makes the step infinite,
                // so a particle dies on its first Update.
                if ( _Particles[ i ].Age != 0 )
                {
                    //Decrement age by delta t as a percentage of lifespan
                    _Particles[ i ].Age -= ( invTotalAge * deltaTime );

                    //Not alive
                    if ( _Particles[ i ].Age <= 0 )
                    {
                        // This branch runs at most once per particle, because Age is set to
                        // exactly 0 here and the check above then skips the slot.
                        PolyStore[ i ].Colour.A = 0;
                        //To be safe, assign it
                        _Particles[ i ].Age = 0;
                        //Decrease amount of particles alive
                        _LivingCount--;
                    }
                    //Still alive
                    else
                    {
                        //Move life forwards
                        _Particles[ i ].Lifetime += timeSinceLastUpdate;

                        //Set position to current velocity + world drag kind of thing
                        _Particles[ i ].VelocityX += _LinearDrag.X * deltaTime;
                        _Particles[ i ].VelocityY += _LinearDrag.Y * deltaTime;

                        //New position is old position + new velocity
                        _Particles[ i ].X += _Particles[ i ].VelocityX * deltaTime;
                        // Uses the velocity just changed by drag, so drag already affects this
                        // frame's movement. Positions are in world space and stay where they are
                        // when the emitter moves.
                        _Particles[ i ].Y += _Particles[ i ].VelocityY * deltaTime;

                        //Animate the particle - this does not need to baked per quad
                        switch ( _AnimMode )
                        {
                            // Lifetime modulo one full cycle gives the time into the current loop,
                            // and dividing it by seconds per frame picks the frame. At 4 fps with
                            // 3 frames the cycle is 0.75 s: a lifetime of 0.6 s gives 2.4, so
                            // frame 2, and 0.8 s wraps to 0.05 s, so frame 0. The clamp keeps the
                            // result between 0 and frames minus 1.
                            case AnimationMode.SEQUENCE:
                                //Return a "time in seconds" value for this quad
                                float timeForQuad = ( (float)_Particles[ i ].Lifetime.TotalSeconds % ( animationSpeed * _NumTexturePageSprites ) ); //( EG, 2 frames per second = 0.5 speed per tile (assuming 1 second lifespan), 3 tiles per quad, cycles every 1.5 seconds )
                                _Particles[ i ].TexID = ( (int)( timeForQuad / animationSpeed ) ).Clamp( 0, _NumTexturePageSprites - 1 );
                                break;
                            // DISTRIBUTION frames were chosen once by AddParticle and stay fixed;
                            // NONE keeps TexID 0.
                            case AnimationMode.DISTRIBUTION:
                                break;
                        }

                        //Animate Colour
                        switch ( _ColourMode )
                        {
                            // Age weights the start colour, so a particle shows StartColour at Age
                            // 1 and EndColour at Age 0; at Age 0.25 it is a quarter start colour
                            // and three quarters end colour.
                            case ColourChangeMode.LERP:
                                //Current Age is a percentage - therefore, linear interpolation in terms of time.
                                _Particles[ i ].Colour = _ColourStart * _Particles[ i ].Age + ( _ColourEnd * ( 1.0f - _Particles[ i ].Age ) );
                                break;
                            // Only alpha is blended; red, green and blue stay as set at spawn.
                            case ColourChangeMode.LERP_ALPHA:
                                //Lerp between the two points
                                _Particles[ i ].Colour.A = _ColourStart.A * _Particles[ i ].Age + ( _ColourEnd.A * ( 1.0f - _Particles[ i ].Age ) );
                                break;
                            // NONE keeps the start colour, and RANDOM keeps the blend picked in
                            // AddParticle.
                            case ColourChangeMode.NONE:
                            case ColourChangeMode.RANDOM:
                                break;
                            default:
                                throw new ArgumentOutOfRangeException();
                        }
                        //Animate Scale
                        switch ( _ScaleMode )
                        {
                            // Same weighting as the colour lerp; NONE and RANDOM keep the scale
                            // set at spawn.
                            case ScaleChangeMode.LERP:
                                //Current Age is a percentage - therefore, linear interpolation in terms of time.
                                float interpolatedScale = _ScaleStart * _Particles[ i ].Age + ( _ScaleEnd * ( 1.0f - _Particles[ i ].Age ) );
                                _Particles[ i ].Scale = new Vector2( interpolatedScale, interpolatedScale );
                                break;
                        }

                        //Only apply baked rotation/scale if needed
                        if ( ( Math.Abs( _Particles[ i ].Rotation ) > 0.001f ) || ( Math.Abs( _Particles[ i ].Scale.X - 1.0f ) > 0.001f && Math.Abs( _Particles[ i ].Scale.Y - 1.0f ) > 0.001f ) )
                        {
                            // The rotated and scaled builder is used only when rotation exceeds
                            // 0.001 or both scale axes differ from 1 by more than 0.001, so a
                            // scale of (2, 1) takes the plain path. The quad size is the texture
                            // size divided by the grid: 256 px over 4 columns gives quads 64 px
                            // wide.
                            PolyStore[ _BakedQuadCount ] = Poly.FromComplex(
                                new Vector3( _Particles[ i ].X, _Particles[ i ].Y, 0 ),
                                ( BaseQuad.Tex.Width / _TextureNumColumns ), ( BaseQuad.Tex.Height / _TextureNumRows ),
                                _Particles[ i ].Rotation, _RotationOrigin,
                                _Particles[ i ].Scale, _Particles[ i ].ScaleOrigin );
                        }
                        else
                        {
                            PolyStore[ _BakedQuadCount ] = Poly.FromSimple( new Vector3( _Particles[ i ].X, _Particles[ i ].Y, 0 ),
                                                                          ( BaseQuad.Tex.Width / _TextureNumColumns ), ( BaseQuad.Tex.Height / _TextureNumRows ) );
                        }

                        // Taken when the texture holds more than one frame. TexID is split using
                        // _TextureNumRows: with 2 rows, TexID 3 gives r = 1 and c = 1. r picks the
                        // horizontal span and c the vertical one; with a source U range of 0 to 1
                        // and a width proportion of 0.25, r = 1 gives U from 0.25 to 0.5. Results
                        // are clamped to 0–1 and stored as Half.
                        if ( _TexturePageHeightProportion != 1.0f || _TexturePageWidthProportion != 1.0f )
                        {
                            //NEW METHOD USING MODULO
                            //Calculate the relative positioning of the text
                            int r = _Particles[ i ].TexID / _TextureNumRows;
                            int r2 = r * _TextureNumRows;
                            int c = _Particles[ i ].TexID - r2;

                            float delta = BaseQuad.Tex.SourceTrUvX - BaseQuad.Tex.SourceTlUvX;

                            PolyStore[ _BakedQuadCount ].UvTl.X = (Half)( BaseQuad.Tex.SourceTlUvX + ( delta * ( r * _TexturePageWidthProportion ) ) ).Clamp( 0.0f, 1.0f );
                            PolyStore[ _BakedQuadCount ].UvBr.X = (Half)( BaseQuad.Tex.SourceTlUvX + ( delta * ( ( r + 1 ) * _TexturePageWidthProportion ) ) ).Clamp( 0.0f, 1.0f );

                            delta = ( BaseQuad.Tex.SourceBrUvY - BaseQuad.Tex.SourceTlUvY );
                            PolyStore[ _BakedQuadCount ].UvTl.Y = (Half)( BaseQuad.Tex.SourceTlUvY + ( delta * ( c * _TexturePageHeightProportion ) ) ).Clamp( 0.0f, 1.0f );
                            PolyStore[ _BakedQuadCount ].UvBr.Y = (Half)( BaseQuad.Tex.SourceTlUvY + ( delta * ( ( c + 1 ) * _TexturePageHeightProportion ) ) ).Clamp( 0.0f, 1.0f );

                            // The other two corners are copied from the two computed ones, which
                            // keeps the frame an axis-aligned rectangle.
                            PolyStore[ _BakedQuadCount ].UvTr.X = PolyStore[ _BakedQuadCount ].UvBr.X;
                            PolyStore[ _BakedQuadCount ].UvTr.Y = PolyStore[ _BakedQuadCount ].UvTl.Y;

                            PolyStore[ _BakedQuadCount ].UvBl.X = PolyStore[ _BakedQuadCount ].UvTl.X;
                            PolyStore[ _BakedQuadCount ].UvBl.Y = PolyStore[ _BakedQuadCount ].UvBr.Y;
                        }
                        else
                        {
                            // A single-frame texture uses the four corners of the source rectangle
                            // unchanged.
                            PolyStore[ _BakedQuadCount ].UvTl.X = (Half)BaseQuad.Tex.SourceTlUvX;
                            PolyStore[ _BakedQuadCount ].UvBr.X = (Half)BaseQuad.Tex.SourceBrUvX;

                            PolyStore[ _BakedQuadCount ].UvTl.Y = (Half)BaseQuad.Tex.SourceTlUvY;
                            PolyStore[ _BakedQuadCount ].UvBr.Y = (Half)BaseQuad.Tex.SourceBrUvY;

                            PolyStore[ _BakedQuadCount ].UvTr.X = (Half)BaseQuad.Tex.SourceTrUvX;
                            PolyStore[ _BakedQuadCount ].UvTr.Y = (Half)BaseQuad.Tex.SourceTrUvY;

                            PolyStore[ _BakedQuadCount ].UvBl.X = (Half)BaseQuad.Tex.SourceBlUvX;
                            PolyStore[ _BakedQuadCount ].UvBl.Y = (Half)BaseQuad.Tex.SourceBlUvY;
                        }

                        PolyStore[ _BakedQuadCount ].Tex = BaseQuad.Tex;
                        // The poly takes the particle's current colour, which AppendToVBO_C later
                        // writes to all four vertices.
                        PolyStore[ _BakedQuadCount ].Colour = _Particles[ i ].Colour;

                        _BakedQuadCount++;
                    }
                }
            }
        }

        public virtual int GetMaximumParticles ()
        {
            return _MaximumParticles;
        }

        public virtual float GetParticleAge ()
        {
            return _ParticleAge;
        }

        public virtual float GetSpawnRate ()
        {
            return _SpawnRate;
        }

        /// <summary>
        /// Any value is stored; below 1 per second a warning is logged, and a value of 0 or less
        /// stops Update from spawning at all.
        /// </summary>
        protected virtual void SetSpawnRate ( float particlesPerSecond )
        {
            _SpawnRate = particlesPerSecond;
            if ( _SpawnRate < 1 )
            {
                Logger.Log( Logger.LogType.WARNING, "Emit rate is very small - this is highly unrecommended!" );
            }
        }

        /// <summary>
        /// CalculateSpawnVelocity samples each axis uniformly between these bounds; if lower is
        /// above upper the same interval is simply sampled from the other end.
        /// </summary>
        public virtual void SetVelocityRange ( float lowerX, float upperX, float lowerY, float upperY )
        {
            _SpawnVelocityLower = new Vector2( lowerX, lowerY );
            _SpawnVelocityUpper = new Vector2( upperX, upperY );
        }

        /// <summary>
        /// The corners are offsets from the emitter position, not absolute coordinates.
        /// </summary>
        public virtual void SetSpawnRange ( Rect spawnRange )
        {
            _SpawnPositionLower = spawnRange.TopLeft();
            _SpawnPositionUpper = spawnRange.BottomRight();
        }

        /// <summary>
        /// Z and W are read directly as the upper corner, which matches the SpawnRange getter.
        /// </summary>
        public virtual void SetSpawnRange ( Vector4 spawnRange )
        {
            _SpawnPositionLower = spawnRange.Xy;
            _SpawnPositionUpper = spawnRange.Zw;
        }

        /// <summary>
        /// You have to call SetTexturePage with _NumX and NumY and _FW and _FH defines
        /// </summary>
        /// <param name="tex"></param>
        /// <param name="spriteHeight"></param>
        /// <param name="spriteWidth"></param>
        /// <param name="numColumns"></param>
        /// <param name="numRows"></param>
        /// <param name="numSprites"></param>
        public void SetTexturePage ( Texture tex, int spriteHeight, int spriteWidth, int numColumns, int numRows, int numSprites )
        {
            // BaseQuad.Tex and the sprite count are assigned before the checks below, so a throw
            // still leaves them changed.
            BaseQuad.Tex = tex;

            _NumTexturePageSprites = numSprites;

            // A sprite size of zero means one sprite spans the whole texture on that axis.
            if ( spriteHeight == 0 )
            {
                spriteHeight = (int)tex.Height;
            }
            if ( spriteWidth == 0 )
            {
                spriteWidth = (int)tex.Width;
            }
            // Sprites must fit inside the texture: on a 256×128 texture, 64×64 sprites allow up to
            // 4 columns and 2 rows, and a product exactly equal to the size is accepted.
            if ( ( spriteHeight * numRows ) > (int)tex.Height )
            {
                throw new ArgumentException( "SpriteHeight incorrect - height * row is greater than the texture's height!" );
            }
            if ( ( spriteWidth * numColumns ) > (int)tex.Width )
            {
                throw new ArgumentException( "SpriteWidth incorrect - width * column is greater than the texture's width!" );
            }

            _TextureNumRows = numRows;
            _TextureNumColumns = numColumns;

            // With that 256×128 example these become 0.25 and 0.5; the float cast keeps the
            // division from being integer division.
            _TexturePageWidthProportion = spriteWidth / (float)tex.Width;
            _TexturePageHeightProportion = spriteHeight / (float)tex.Height;

            // Keeps the count positive, since Random.Next and the SEQUENCE modulo in Update both
            // use it as a bound.
            if ( _NumTexturePageSprites == 0 )
            {
                _NumTexturePageSprites = 1;
            }
        }

        /// <summary>
        /// Assigns a texture to the particle system
        /// </summary>
        /// <param name="tex">New texture</param>
        public void SetTexture ( Texture tex )
        {
            // One full-texture frame, so both proportions become 1 and Update uses the whole
            // source UVs.
            SetTexturePage( tex, (int)tex.Height, (int)tex.Width, 1, 1, 1 );
        }

        public override void SetTexture ( string textureName )
        {
            // Looks the texture up by name, then resets the page the same way as the overload
            // above.
            Texture tex = TextureManager.GetTexture( textureName, true );

            SetTexturePage( tex, (int)tex.Height, (int)tex.Width, 1, 1, 1 );
        }

        /// <summary>
        /// Also affects particles already alive from the next Update, because Age is reduced by
        /// elapsed time divided by this value.
        /// </summary>
        public virtual void SetParticleAge ( float totalAgeInSeconds )
        {
            _ParticleAge = totalAgeInSeconds;
        }

        /// <summary>
        /// LERP modes pick up new colours for live particles on the next Update; RANDOM colours
        /// stay as they were fixed at spawn.
        /// </summary>
        public virtual void SetColour ( Colour start, Colour end )
        {
            _ColourStart = start;
            _ColourEnd = end;
        }

        /// <summary>
        /// Takes frames per second. At 0, seconds per frame becomes infinite in Update and SEQUENCE
        /// stays on frame 0.
        /// </summary>
        public void SetAnimationSpeed ( float speedFps )
        {
            _AnimationSpeed = speedFps;
        }

        protected virtual Vector2 CalculateSpawnPosition ()
        {
            // Emitter X and Y plus a uniform offset per axis: with lower (-10, 0), upper (10, 5)
            // and the emitter at (100, 200), x falls in [90, 110) and y in [200, 205).
            return new Vector2( X + ( _SpawnPositionLower.X + (float)( _Random.NextDouble() * ( _SpawnPositionUpper.X - _SpawnPositionLower.X ) ) ),
                                Y + ( _SpawnPositionLower.Y + (float)( _Random.NextDouble() * ( _SpawnPositionUpper.Y - _SpawnPositionLower.Y ) ) ) );
        }

        protected virtual Vector2 CalculateSpawnVelocity ()
        {
            // Same uniform sampling without the emitter position, since velocity is not a
            // location.
            return new Vector2( _SpawnVelocityLower.X + (float)( _Random.NextDouble() * ( _SpawnVelocityUpper.X - _SpawnVelocityLower.X ) ),
                                _SpawnVelocityLower.Y + (float)( _Random.NextDouble() * ( _SpawnVelocityUpper.Y - _SpawnVelocityLower.Y ) ) );
        }

        /// <summary>
        /// Adds a particle
        /// </summary>
        public virtual void AddParticle ()
        {
            //No point adding particles when it's disabled
            if ( !_IsEnabled )
            {
                return;
            }
            // Set before the free-slot search, so with a full pool the call still counts as having
            // added a particle for one-shot handling.
            _ParticlesAdded = true;

            //Find an inactive one
            int freePos = 0;
            // Linear scan from slot 0 for the first slot that is not alive, so each call costs up
            // to the pool size.
            for ( ; freePos < _MaximumParticles; freePos++ )
            {
                if ( !_Particles[ freePos ].IsAlive() )
                {
                    break;
                }
            }

            //If it's a free one then load it with properties
            if ( freePos < _MaximumParticles )
            {
                // A full pool drops the particle silently. Otherwise the frame is 0 unless
                // DISTRIBUTION picks one uniformly from 0 to _NumTexturePageSprites minus 1.
                int texturePage = 0;
                //Choose a random image / animation frame for this particle
                switch ( _AnimMode )
                {
                    case AnimationMode.DISTRIBUTION:
                        texturePage = _Random.Next( _NumTexturePageSprites );
                        break;
                }

                _Particles[ freePos ].TexID = texturePage;

                _LivingCount++;

                Vector2 spawnPosition = CalculateSpawnPosition();
                Vector2 spawnVelocity = CalculateSpawnVelocity();

                //Assign position and velocity
                _Particles[ freePos ].X = spawnPosition.X;
                _Particles[ freePos ].Y = spawnPosition.Y;
                _Particles[ freePos ].VelocityX = spawnVelocity.X;
                _Particles[ freePos ].VelocityY = spawnVelocity.Y;

                //Assign age and reset current life
                _Particles[ freePos ].Age = 1;
                // Age 1 marks a fresh particle, and Lifetime restarts so that SEQUENCE animation
                // in a reused slot begins again at frame 0.
                _Particles[ freePos ].Lifetime = TimeSpan.Zero;

                //Set angle/rotation
                _Particles[ freePos ].Rotation = _Rotation;
                // Rotation and scale origin are copied from the emitter at spawn; Update never
                // changes a particle's rotation afterwards.
                _Particles[ freePos ].ScaleOrigin = _ScaleOrigin;

                //Set colour
                switch ( _ColourMode )
                {
                    case ColourChangeMode.NONE:
                    case ColourChangeMode.LERP:
                    case ColourChangeMode.LERP_ALPHA:
                        _Particles[ freePos ].Colour = _ColourStart;
                        break;
                    case ColourChangeMode.RANDOM:
                        // One blend factor is used for every channel, so each particle's colour
                        // lies on the line between the start and end colours and then stays fixed.
                        float randAlpha = (float)_Random.NextDouble();
                        _Particles[ freePos ].Colour = _ColourStart * randAlpha + ( _ColourEnd * ( 1.0f - randAlpha ) );
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }

                //Set scale
                switch ( _ScaleMode )
                {
                    // NONE and LERP both start at the start scale; only LERP moves towards the end
                    // scale in Update.
                    case ScaleChangeMode.NONE:
                    case ScaleChangeMode.LERP:
                        _Particles[ freePos ].Scale = new Vector2( _ScaleStart, _ScaleStart );
                        break;
                    case ScaleChangeMode.RANDOM:
                        // One random factor is shared by both axes, so each particle is scaled
                        // evenly somewhere between the start and end scale.
                        float randScale = (float)_Random.NextDouble();
                        float actualRand = _ScaleStart * randScale + ( _ScaleEnd * ( 1.0f - randScale ) );
                        _Particles[ freePos ].Scale = new Vector2( actualRand, actualRand );
                        break;
                }
            }
        }

        /// <summary>
        /// Appends to the currently running quad data set for this frame
        /// </summary>
        /// <param name="position">Number of coordinates actually written - therefore current position in the array</param>
        /// <param name="colorArray">Pointer to floats for the colours</param>
        public override void AppendToVBO_C ( ref byte[] colorArray, ref int position )
        {
            //Loop across all particles/aka quads added, we don't care about dead particles here
            for ( int i = 0 ; i < _BakedQuadCount ; i++ )
            {
                // Each of the four vertices gets the same RGBA bytes, 16 bytes per quad.
                // Components are scaled from 0–1 to 0–255 and truncated, so 0.5 becomes 127.
                Poly poly = PolyStore[ i ];
                /*
                 * So, using the VBO C standard of [ tl ] [ bl ] [ br ] ( [ tr ] [ tl ] [ br ] = [ bl ] rule )
                 */
                for ( int j = 0 ; j < 4 ; j++ )
                {
                    colorArray[ position++ ] = (byte)( poly.Colour.R * 255.0f );
                    colorArray[ position++ ] = (byte)( poly.Colour.G * 255.0f );
                    colorArray[ position++ ] = (byte)( poly.Colour.B * 255.0f );
                    colorArray[ position++ ] = (byte)( poly.Colour.A * 255.0f );
                }
            }
        }

        /// <summary>
        /// Appends the vertex data to the quad
        /// </summary>
        /// <param name="textureCoordinateArray">Pointer to floats for the tex coords</param>
        /// <param name="position">Number of coordinates actually written - therefore current position in the array</param>
        public override void AppendToVBO_TC ( ref float[] textureCoordinateArray, ref int position )
        {
            //Loop across all particles/aka quads added, we don't care about dead particles here
            for ( int i = 0 ; i < _BakedQuadCount ; i++ )
            {
                // Writes 8 floats per quad in the order TL, BL, BR, TR, the same vertex order
                // AppendToVBO_VI uses, so each UV lines up with its vertex.
                Poly poly = PolyStore[ i ];

                /*
                 * So, using the VBO TC standard of [ tl ] [ bl ] [ br ] ( [ tr ] [ tl ] [ br ] = [ bl ] rule )
                 */
                //TL
                textureCoordinateArray[ position++ ] = (float)poly.UvTl.X;
                textureCoordinateArray[ position++ ] = (float)poly.UvTl.Y;
                //BL
                textureCoordinateArray[ position++ ] = (float)poly.UvBl.X;
                textureCoordinateArray[ position++ ] = (float)poly.UvBl.Y;
                //BR
                textureCoordinateArray[ position++ ] = (float)poly.UvBr.X;
                textureCoordinateArray[ position++ ] = (float)poly.UvBr.Y;
                //TR
                textureCoordinateArray[ position++ ] = (float)poly.UvTr.X;
                textureCoordinateArray[ position++ ] = (float)poly.UvTr.Y;
            }
        }

        /// <summary>
        /// Writes 8 vertex floats and 6 indices per baked quad; vertPos counts floats, so the
        /// quad's first vertex index is vertPos / 2.
        /// </summary>
        public override void AppendToVBO_VI ( ref float[] vertexArray, ref ushort[] indexList, ref int vertPos, ref int indexPos )
        {
            //Go through every quad supporting this
            for ( int i = 0 ; i < _BakedQuadCount ; i++ )
            {
                //Cache
                Poly poly = PolyStore[ i ];

                //If needed
                ushort ii = (ushort)( vertPos / 2 ); //( each ushort = 2 floats, so half count )
                /*
                 * So, using the VBO Vert + Index standard of [ tl ] [ bl ] [ br ] ( [ tr ] [ tl ] [ br ] = [ bl ] rule )
                 */
                //Vertexes

                //TL
                vertexArray[ vertPos++ ] = poly.Tl.X;
                vertexArray[ vertPos++ ] = poly.Tl.Y;
                //BL
                vertexArray[ vertPos++ ] = poly.Bl.X;
                vertexArray[ vertPos++ ] = poly.Bl.Y;
                //BR
                vertexArray[ vertPos++ ] = poly.Br.X;
                vertexArray[ vertPos++ ] = poly.Br.Y;
                //TR
                vertexArray[ vertPos++ ] = poly.Tr.X;
                vertexArray[ vertPos++ ] = poly.Tr.Y;

                //Indexes
                //tl, bl, br
                //tl, br, tr
                indexList[ indexPos++ ] = ii;
                // The indices form the triangles TL-BL-BR and TL-BR-TR: with vertPos 16 on entry,
                // ii is 8 and the indices are 8, 9, 10, 8, 10, 11. ushort indices can address at
                // most 65,536 vertices.
                indexList[ indexPos++ ] = (ushort)( ii + 1 );
                indexList[ indexPos++ ] = (ushort)( ii + 2 );
                indexList[ indexPos++ ] = ii;
                indexList[ indexPos++ ] = (ushort)( ii + 2 );
                indexList[ indexPos++ ] = (ushort)( ii + 3 );
            }
        }

        /// <summary>
        /// Number of quads the AppendToVBO methods will write for the current frame.
        /// </summary>
        public override int QuadValue ()
        {
            return _BakedQuadCount;
        }

        /// <summary>
        /// With a screen limit set, the system counts as visible only when the given bounds equal
        /// that screen's rectangle exactly; overlap is not enough. Without a limit it is visible
        /// everywhere.
        /// </summary>
        public override bool VisibleWithinBounds ( int x, int y, int right, int bottom )
        {
            if ( _RenderScreenLimiter == null )
            {
                return true;
            }
            if ( x != _RenderScreenLimiter.X )
            {
                return false;
            }
            if ( y != _RenderScreenLimiter.Y )
            {
                return false;
            }
            if ( right != ( _RenderScreenLimiter.X + _RenderScreenLimiter.Width ) )
            {
                return false;
            }
            if ( bottom != ( _RenderScreenLimiter.Y + _RenderScreenLimiter.Height ) )
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Same bounds test as VisibleWithinBounds, except that a disposed or skipped system is
        /// never drawn.
        /// </summary>
        internal override bool InternalShouldDraw ( int x, int y, int right, int bottom )
        {
            if ( _Disposed )
            {
                return false;
            }
            if ( _SkipRender )
            {
                return false;
            }
            if ( _RenderScreenLimiter == null )
            {
                return true;
            }

            if ( x != _RenderScreenLimiter.X )
            {
                return false;
            }
            if ( y != _RenderScreenLimiter.Y )
            {
                return false;
            }
            if ( right != ( _RenderScreenLimiter.X + _RenderScreenLimiter.Width ) )
            {
                return false;
            }
            if ( bottom != ( _RenderScreenLimiter.Y + _RenderScreenLimiter.Height ) )
            {
                return false;
            }
            return true;
        }

        public virtual void SetLimitToScreen ( int id )
        {
            WindowInstance inst = GraphicsManager.GetWindow( id );
            // The previous limit is cleared first, so an unknown window id leaves the system
            // unlimited.
            _RenderScreenLimiter = null;
            if ( inst == null )
            {
                return;
            }

            _RenderScreenLimiter = new Rect( inst.GetScreenBounds() );
        }

        public virtual void SetEmitting ( bool enabled )
        {
            // Does not affect particles already alive; they run out their lifetimes.
            _IsEnabled = enabled;
        }

        public bool IsEmitting ()
        {
            return _IsEnabled;
        }

        public override void Dispose ()
        {
            base.Dispose();
            // Afterwards Update returns early on _SkipRender, so it never reads the arrays nulled
            // below, and the Visible setter checks the pool for null.
            _SkipRender = true;
            _IsEnabled = false;
            BaseQuad.Tex = null;
            _Particles = null;
            PolyStore = null;
        }

        /// <summary>
        /// NONE keeps frame 0, DISTRIBUTION gives each particle a random frame at spawn, and
        /// SEQUENCE cycles through the frames over its lifetime at AnimationSpeed.
        /// </summary>
        public enum AnimationMode
        {
            NONE,
            DISTRIBUTION,
            SEQUENCE
        }

        /// <summary>
        /// Chooses how AddParticle and Update derive a particle's colour; a value outside these
        /// four makes both throw ArgumentOutOfRangeException.
        /// </summary>
        public enum ColourChangeMode
        {
            NONE,
            LERP,
            LERP_ALPHA,
            RANDOM
        }

        /// <summary>
        /// RANDOM fixes each particle's scale at spawn, while LERP moves it from the start scale to
        /// the end scale over its life.
        /// </summary>
        public enum ScaleChangeMode
        {
            NONE,
            LERP,
            RANDOM
        }

        /// <summary>
        /// Mutable struct held in an array, so the code changes fields in place through
        /// _Particles[i]; a copy in a local variable would change only the copy.
        /// </summary>
        protected struct Particle
        {
            /// <summary>
            /// From 1 to 0
            /// </summary>
            public float Age;

            public Colour Colour;
            /// <summary>
            /// Elapsed time since spawn; unlike Age it is not normalised, and it drives SEQUENCE
            /// frames.
            /// </summary>
            public TimeSpan Lifetime;
            /// <summary>
            /// Rotation from the last time it was calculated (cached)
            /// </summary>
            public float Rotation;

            public Vector2 Scale;
            public Vector3 ScaleOrigin;
            /// <summary>
            /// Frame index on the texture page, split into a grid position when baking.
            /// </summary>
            public int TexID;

            //Current velocity
            public float VelocityX;
            public float VelocityY;
            /// <summary>
            /// World position, including the emitter position at the moment of spawn.
            /// </summary>
            public float X;
            public float Y;

            /// <summary>
            /// Whether or not this particle is still alive
            /// </summary>
            public bool IsAlive ()
            {
                // Free slots hold an Age of exactly 0, because Update sets any non-positive Age to
                // 0.
                return Age > 0;
            }
        }

        public override bool Visible
        {
            get
            {
                return base.Visible;
            }
            set
            {
                // Hiding kills every particle by zeroing its Age and poly alpha, and showing again
                // does not bring them back. The null check covers a disposed system.
                base.Visible = value;
                if ( _Particles != null && !value )
                {
                    for ( int i = 0 ; i < _Particles.Length ; i++ )
                    {
                        _Particles[ i ].Age = 0;
                        PolyStore[ i ].Colour.A = 0;
                    }
                }
            }
        }

        public virtual Vector2 GetSpawnPosLowerBounds ()
        {
            return _SpawnPositionLower;
        }

        public virtual Vector2 GetSpawnPosUpperBounds ()
        {
            return _SpawnPositionUpper;
        }

        public override Vector2 GetCenterPosition ()
        {
            // The centre is the emitter's position, not the middle of the particles.
            return Position;
        }
    }
}
