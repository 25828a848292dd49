/*
 * Draws a horizontal progress track made of start, middle and end strip sprites, each in an "on"
 * and an "off" version. A fruit sprite advances along the track as the score rises and bounces
 * with squash and shadow effects as it goes. The constructor loads the map type's asset pack,
 * builds the track through LoadAssets and InitialiseMaps, adds an invisible full-area button and a
 * black fade overlay, then registers for updates. IncreaseScore sets _TargetOffset, and each
 * Update moves the fruit or scrolls the track toward it before running the bounce. ChangeType
 * fades to black, swaps asset packs, rebuilds the track and fades back in, with _IsLoading
 * blocking overlapping switches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CS.Core.GameClasses.Objects.Areas;
using CS.Core.GameClasses.Objects.Scroll;
using CS.Core.Shaders;
using Kraken.Core;
using Kraken.Core.Assets;
using Kraken.Core.Audio;
using Kraken.Core.Graphics.Animation;
using Kraken.Core.Graphics.Animation.Actions;
using Kraken.Core.Graphics.Shaders;
using Kraken.Core.Graphics.Sprites;
using Kraken.Core.Input;
using Kraken.Core.Interfaces;
using Kraken.Core.Layout;
using Kraken.Core.Numbers;
using Math = System.Math;

using OpenTK;
using Kraken.Core.GameLogic.States;
using Kraken.Core.GameLogic;
using Kraken.Core.Platform.Pals;
using Kraken.Core.Platform;

namespace CS.Core.GameClasses.Objects.Map
{

	/// <summary>
	/// Update is driven by UpdateService once the constructor registers the instance, and CanUpdate
	/// never refuses, so every registered frame runs both movement and bounce.
	/// </summary>
	public class Map : Kraken.Core.Object, IUpdateable
	{
		#region Enums

		/// <summary>
		/// NUM_TYPES only counts the real entries. GetFruitAssetPrefix and ChangeType throw for it,
		/// SetAssetPack ignores it, and LoadAssets and OnMapClick have no case for it.
		/// </summary>
		public enum MapType

		{
			ORIGINAL,
			FOREST,
			DESERT,
			SNOW,
			WATER,
			SPACE,
			CAVEMAN,
			IRISH,
			ASIAN,
			NUM_TYPES
		}

		/// <summary>
		/// GetFruitAssetName turns each value into the base of a fruit texture file name under the
		/// current map's prefix.
		/// </summary>
		public enum SymbolType

		{
			CHERRY,
			LEMON,
			ORANGE,
			PLUM,
			MELON,
			SEVEN,
			STAR,
			STRAWBERRY,
			BELL
		}

		#endregion Enums

		#region Public Fields

		public Sprite PlayerFruit;

		public Sprite PlayerShadow;

		#endregion Public Fields

		#region Private Fields

		/// <summary>
		/// Peak swing of the ground line around _DefaultFruitY once the fruit has passed the first
		/// target.
		/// </summary>
		private const float AMPLITUDE = 20.0f;

		private const float BASE_MOVE_SPEED = 300f;

		/// <summary>
		/// Multiplied by _MoveSpeed to give the sine frequency: at BASE_MOVE_SPEED, 300 × 0.0025974
		/// ≈ 0.77922, the baseCycleDist constant used in IncreaseScore.
		/// </summary>
		private const float FREQUENCY = 0.0025974f;

		/// <summary>
		/// Added to the vertical velocity every second while airborne. Y grows downward, so the
		/// negative jump velocities below launch the fruit upward. With 600 and 4000 the rise lasts
		/// 600/4000 = 0.15 s and peaks about 600²/(2×4000) = 45 units above the ground.
		/// </summary>
		private const float NORMAL_DECEL_RATE = 4000;

		private const float NORMAL_JUMP_VELOCITY = -600.0f;

		/// <summary>
		/// Per-second rate at which the fruit widens while squashing on landing and narrows again
		/// afterwards.
		/// </summary>
		private const float NORMAL_SCALE_X_FACTOR = 4.0f;

		/// <summary>
		/// Per-second rate of the vertical squash: at 8 per second, ScaleY falls from 1.0 to the
		/// 0.5 limit in about 0.0625 s.
		/// </summary>
		private const float NORMAL_SCALE_Y_FACTOR = 8.0f;

		/// <summary>
		/// Divisor turning vertical velocity into the shadow's per-second width change while the
		/// fruit is airborne.
		/// </summary>
		private const float NORMAL_SHADOW_SCALE = 100.0f;

		/// <summary>
		/// With a jump velocity of -150 the rise lasts 0.75 s and peaks about 150²/400 ≈ 56 units
		/// up.
		/// </summary>
		private const float SPACE_DECEL_RATE = 200;

		private const float SPACE_JUMP_VELOCITY = -150.0f;

		/// <summary>
		/// Zero is also tested as a flag: while _ScaleYFactor equals it, SetPlayerAnimation skips
		/// squashing and stretching entirely.
		/// </summary>
		private const float SPACE_SCALE_FACTOR = 0.0f;

		private const float SPACE_SHADOW_SCALE = 1.0f;

		/// <summary>
		/// With a jump velocity of -200 the rise lasts about 0.67 s and peaks about 200²/600 ≈ 67
		/// units up.
		/// </summary>
		private const float WATER_DECEL_RATE = 300;

		private const float WATER_JUMP_VELOCITY = -200.0f;

		private const float WATER_SCALE_X_FACTOR = 1.4f;

		private const float WATER_SCALE_Y_FACTOR = 2.8f;

		private const float WATER_SHADOW_SCALE = 200.0f;

		/// <summary>
		/// Layout container that every track sprite, target, the fruit and the shadow are anchored
		/// to, and that sets the clipping and button bounds.
		/// </summary>
		private readonly Container _MapArea;

		/// <summary>
		/// Current vertical velocity of the fruit; a negative value moves it up.
		/// </summary>
		private float _CurrentFruitVelocity;

		/// <summary>
		/// Ground line the fruit lands on. It rises linearly before the first target and follows
		/// the sine bob afterwards.
		/// </summary>
		private float _CurrentFruitY;

		/// <summary>
		/// Index of the next target that will start scaling once the fruit reaches its X offset.
		/// </summary>
		private int _CurrentTarget;

		private float _DecelRate;

		/// <summary>
		/// Centre line of the sine bob applied to _CurrentFruitY.
		/// </summary>
		private float _DefaultFruitY;

		/// <summary>
		/// Black overlay covering the map area. Its alpha is faded up to hide a rebuild and back
		/// down to reveal it.
		/// </summary>
		private Sprite _FadeSprite;

		/// <summary>
		/// Only its X is read, as the fruit screen offset after which the sine bob replaces the
		/// linear rise.
		/// </summary>
		private Vector2 _FirstTargetPosition;

		private string _FruitPrefix;

		private SymbolType _FruitType;

		private Vector2 _InitialPosition;

		/// <summary>
		/// Transparent sprite button the size of the map area; releasing it calls OnMapClick.
		/// </summary>
		private Button _InvisiBtn;

		/// <summary>
		/// Keeps the landing branch active across frames while the squash is still running.
		/// </summary>
		private bool _IsBouncing;

		private bool _IsFruitMoving;

		/// <summary>
		/// True from the start of a ChangeType switch until OnChangeMapComplete. While set,
		/// ChangeType ignores non-forced requests.
		/// </summary>
		private bool _IsLoading;

		private float _JumpVelocity;

		/// <summary>
		/// Parallel to _MapSpritesOn, so index i in both lists is the same strip piece.
		/// </summary>
		private List<Sprite> _MapSpritesOff;

		private List<Sprite> _MapSpritesOn;

		/// <summary>
		/// Filled by InitialiseMaps with numTargets entries, ordered left to right along the track.
		/// </summary>
		private List<MapTarget> _MapTargets;

		private float _MoveSpeed;

		/// <summary>
		/// Score the fruit's target distance is currently derived from; MapScore exposes it.
		/// </summary>
		private int _NewScore;

		private int _NumTargets;

		/// <summary>
		/// Pack that DisposeMainAssets unloads. ChangeType sets it to the outgoing type before Type
		/// changes.
		/// </summary>
		private MapType _PreviousType;

		private float _ScaleXFactor;

		private float _ScaleYFactor;

		private float _ShadowScaleFactor;

		/// <summary>
		/// Time fed to the sine bob. IncreaseScore rescales it when the speed changes, and reset
		/// code restores it to a quarter of 1/(FREQUENCY × speed).
		/// </summary>
		private TimeSpan _SineTime;

		/// <summary>
		/// Distance along the track, measured from the start strip's current left edge, that the
		/// fruit moves toward.
		/// </summary>
		private float _TargetOffset;

		//All maps we will have in the game
		public static readonly List<MapType> OriginalMaps = new List<MapType>
		{MapType.ORIGINAL, MapType.FOREST, MapType.DESERT, MapType.SNOW, MapType.WATER, MapType.SPACE};

		/// <summary>
		/// Groups of extra map types. AllMaps appends them after OriginalMaps, group by group.
		/// </summary>
		public static readonly List<List<MapType>> ExtraMaps = new List<List<MapType>>
		{new List<MapType> {MapType.CAVEMAN, MapType.ASIAN, MapType.IRISH}};

		/// <summary>
		/// Shared generator for the random pitch in PlayAreaSpecificSound.
		/// </summary>
		private static readonly Random _RND = new Random();

		#endregion Private Fields

		#region Public Constructors

		public Map(MapType type)
		{
			// The pack must be loaded before LoadAssets asks TextureManager for the map's
			// textures.
			SetAssetPack(type, true);
			_NewScore = _CurrentTarget = 0;

			var bgCont = Container.GetContainerByName("ScrollBgContainer");
			var bounds = new Rect(bgCont.X, bgCont.Y, bgCont.Width, bgCont.Height);

			// Type has to be set before LoadAssets, which chooses textures, layout and physics by
			// switching on it.
			Type = type;
			_MapArea = Container.GetContainerByName("MapAreaContainer");
			_FruitType = Game.FruitType;
			LoadAssets();

			_CurrentFruitVelocity = _JumpVelocity;
			// Covers the whole map area so a release anywhere on the map opens the map scroll.
			_InvisiBtn = new Button(
				LayoutOrders.GetZValue("MapButton"),
				new Sprite(TextureManager.GetTransparentPixel())
				{
					Width = _MapArea.Width,
					Height = _MapArea.Height
				},
				null, null, null, null, null, "MapButton")
			{
				Position = _MapArea.GetPosition()
			};

			_InvisiBtn.OnRelease += OnMapClick;

			// Starts visible but fully transparent. ChangeType and ResetMap fade it up to hide the
			// rebuild, and their callbacks fade it back to 0.
			_FadeSprite = new Sprite(LayoutOrders.GetZValue("MapFade"), "System/BlackPixel")
			{
				Position = _MapArea.GetPosition(),
				Width = _MapArea.Width,
				Height = _MapArea.Height,
				Visible = true,
				Alpha = 0.0f
			};

			_IsLoading = false;

			// Dispose unregisters the instance again. Until then Update runs every frame.
			UpdateService.RegisterUpdateableObject(this);
		}

		#endregion Public Constructors

		#region Public Properties

		/// <summary>
		/// Builds a new list on each read, so callers may change it freely. Order: the six original
		/// maps, then each ExtraMaps group in turn.
		/// </summary>
		public static List<MapType> AllMaps
		{
			get
			{
				var maps = new List<MapType>(OriginalMaps);
				foreach (List<MapType> extraMaps in ExtraMaps)
				{
					maps.AddRange(extraMaps);
				}
				return maps;
			}
		}

		public float MapScore => _NewScore;

		public MapType Type { get; private set; }


		internal AmbientController AmbientController { get; private set; }

		#endregion Public Properties

		#region Public Methods

		public bool CanUpdate()
		{
			return true;
		}

		/// <summary>
		/// The position step runs first so the shadow placed at the end of SetPlayerAnimation uses
		/// this frame's fruit X.
		/// </summary>
		public void Update(TimeSpan timeSinceUpdate)
		{
			SetMapPosition(timeSinceUpdate);
			SetPlayerAnimation(timeSinceUpdate);
		}

		/// <summary>
		/// Unlisted values fall back to "Cherry".
		/// </summary>
		public static string GetFruitAssetName(SymbolType type)
		{
			switch (type)
			{
				case SymbolType.CHERRY:
					return "Cherry";
				case SymbolType.LEMON:
					return "Lemon";
				case SymbolType.ORANGE:
					return "Orange";
				case SymbolType.PLUM:
					return "Plum";
				case SymbolType.STRAWBERRY:
					return "Strawberry";
				case SymbolType.MELON:
					return "Melon";
				case SymbolType.SEVEN:
					return "Seven";
				case SymbolType.STAR:
					return "Star";
				case SymbolType.BELL:
					return "Bell";
				default:
					return "Cherry";
			}
		}

		/// <summary>
		/// Only NUM_TYPES reaches the default case and throws.
		/// </summary>
		public static string GetFruitAssetPrefix(MapType type)
		{
			switch (type)
			{
				case MapType.ORIGINAL:
					return "Graphics/MapOriginal/Fruit/";
				case MapType.FOREST:
					return "Graphics/MapForest/Fruit/";
				case MapType.DESERT:
					return "Graphics/MapDesert/Fruit/";
				case MapType.SNOW:
					return "Graphics/MapSnow/Fruit/";
				case MapType.SPACE:
					return "Graphics/MapSpace/Fruit/";
				case MapType.WATER:
					return "Graphics/MapWater/Fruit/";
				case MapType.CAVEMAN:
					return "Graphics/MapCaveman/Fruit/";
				case MapType.ASIAN:
					return "Graphics/MapDragons/Fruit/";
				case MapType.IRISH:
					return "Graphics/MapRainbow/Fruit/";
				default:
					throw new ArgumentException("The given map type " + type + " does not have a fruit asset prefix defined");
			}
		}

		/// <summary>
		/// Reads the live map through Game.MainSceneInstance.MapInstance, so a map must exist
		/// before this is called.
		/// </summary>
		public static void PlayAreaSpecificSound(string soundName, float pitchVariance = 0.0f, float volume = 1f, bool pitchRandom = true)
		{
			var mapType = Game.MainSceneInstance.MapInstance.Type;

			// With pitchRandom the pitch is uniform in 1 ± pitchVariance: variance 0.1 gives [0.9,
			// 1.1). Without it, pitchVariance is used directly as the pitch.
			float pitch = pitchRandom ? 1.0f + ((float)_RND.NextDouble() * (pitchVariance * 2) - pitchVariance) : pitchVariance;

			// The lower-cased map type is prefixed to the name, e.g. FOREST and "jump" give
			// "forest-jump".
			string newSound = $"{mapType.ToString().ToLower()}-{soundName}";

			// If no map-specific variant is registered, the plain name plays with default
			// settings, ignoring pitch and volume.
			if (AudioManager.IsAudioFileRegistered(newSound))
			{
				switch (mapType)
				{
					case MapType.FOREST:
					case MapType.DESERT:
					case MapType.SNOW:
					case MapType.WATER:
					case MapType.SPACE:
					case MapType.CAVEMAN:
					case MapType.IRISH:
					case MapType.ASIAN:
						AudioManager.PlayAudio(newSound, -1, volume, pitch, false);
						break;
					// ORIGINAL lands here, so even a registered "original-" variant is never
					// played; the plain name is used instead.
					default:
						AudioManager.PlayAudio(soundName);
						break;
				}
			}
			else
			{
				AudioManager.PlayAudio(soundName);
			}
		}

		/// <summary>
		/// &amp;&amp; binds tighter than ||, so force bypasses every check, including _IsLoading.
		/// Without force the map must not be loading, the world-map or idle state must be active,
		/// and the scroll must be idle. Asking for the current type does nothing.
		/// </summary>
		public void ChangeType(MapType type, bool force = false)
		{
			if (
				_IsLoading == false &&
				(
					GameStateService.IsGameStateActive(Game.GsWorldMap) || GameStateService.IsGameStateActive(Game.GsIdle)
				)
				&& Game.ScrollInstance.IsIdle() || force)
			{
				if (Type != type)
				{
					Game.MainSceneInstance.ResetPointsText();
					_NewScore = 0;

					// Without force the outer condition has already required an idle scroll, so
					// this close only happens on forced switches.
					if (!Game.ScrollInstance.IsIdle())
					{
						Game.ScrollInstance.StartClosing(true);
					}

					// The outgoing type is remembered so DisposeMainAssets, reached through
					// OnChangeMapFadeout, unloads its pack and not the new one.
					_PreviousType = Type;
					_IsLoading = true;

					// Type changes before the fade so OnChangeMapFadeout loads and builds the
					// incoming map.
					Type = type;

					// The incoming pack is preloaded here; SetAssetPack in OnChangeMapFadeout
					// loads it once the screen is black.
					switch (type)
					{
						case MapType.ORIGINAL:
							AssetPack.PreLoadAssetPack(@"Content/Graphics/MapOriginal.pack", "MapOriginal");
							break;
						case MapType.FOREST:
							AssetPack.PreLoadAssetPack(@"Content/Graphics/MapForest.pack", "MapForest");
							break;
						case MapType.DESERT:
							AssetPack.PreLoadAssetPack(@"Content/Graphics/MapDesert.pack", "MapDesert");
							break;
						case MapType.SNOW:
							AssetPack.PreLoadAssetPack(@"Content/Graphics/MapSnow.pack", "MapSnow");
							break;
						case MapType.SPACE:
							AssetPack.PreLoadAssetPack(@"Content/Graphics/MapSpace.pack", "MapSpace");
							break;
						case MapType.WATER:
							AssetPack.PreLoadAssetPack(@"Content/Graphics/MapWater.pack", "MapWater");
							break;
						case MapType.CAVEMAN:
							AssetPack.PreLoadAssetPack(@"Content/Graphics/MapCaveman.pack", "MapCaveman");
							break;
						case MapType.IRISH:
							AssetPack.PreLoadAssetPack(@"Content/Graphics/MapRainbow.pack", "MapRainbow");
							break;
						case MapType.ASIAN:
							AssetPack.PreLoadAssetPack(@"Content/Graphics/MapDragons.pack", "MapDragons");
							break;

						default:
							throw new ArgumentOutOfRangeException("type", type, null);
					}

					// A forced switch rebuilds at once without fading out. OnChangeMapFadeout
					// still fades the overlay in from alpha 1 to 0.
					if (force)
						OnChangeMapFadeout();
					else
						AnimationController.AddAlphaAction(_FadeSprite, 0.0f, 1f, 0.3f, TAction.AnimType.LINEAR, OnChangeMapFadeout);
				}
			}
		}

		/// <summary>
		/// Order: track sprites, targets, fruit and shadow go first, along with the previous type's
		/// pack, then the button and overlay. Unregistering comes last so no further Update reaches
		/// the nulled sprites.
		/// </summary>
		public override void Dispose()
		{
			_Disposed = true;
			DisposeMainAssets();

			_InvisiBtn.Dispose();
			_InvisiBtn = null;

			_FadeSprite.Dispose();
			_FadeSprite = null;

			UpdateService.UnRegisterUpdateableObject(this);
		}

		/// <summary>
		/// PlayerFruit and PlayerShadow are disposed without a null check, so this needs them to
		/// exist. It runs at most once between LoadAssets calls.
		/// </summary>
		public void DisposeMainAssets()
		{
			if (_MapSpritesOn != null)
			{
				for (int i = 0; i < _MapSpritesOn.Count; i++)
				{
					_MapSpritesOn[i].Dispose();
					_MapSpritesOn[i] = null;
				}
			}
			_MapSpritesOn = null;

			if (_MapSpritesOff != null)
			{
				for (int i = 0; i < _MapSpritesOff.Count; i++)
				{
					_MapSpritesOff[i].Dispose();
					_MapSpritesOff[i] = null;
				}
			}
			_MapSpritesOff = null;

			if (_MapTargets != null)
			{
				for (int i = 0; i < _MapTargets.Count; i++)
				{
					_MapTargets[i].Dispose();
					_MapTargets[i] = null;
				}
				_MapTargets = null;
			}

			PlayerFruit.Dispose();
			PlayerFruit = null;

			PlayerShadow.Dispose();
			PlayerShadow = null;

            // Unloads the pack of _PreviousType, not Type. During a switch, Type already names the
            // incoming map.
            SetAssetPack(_PreviousType, false);
		}

		public SymbolType GetFruitType()
		{
			return _FruitType;
		}

		/// <summary>
		/// A repeated score is ignored unless forced. The loop finds the first target whose Score
		/// is at least the new score, stopping at the last target. The fruit's goal is then
		/// interpolated between the previous target, or the start position, and that target.
		/// </summary>
		public void IncreaseScore(int score, bool shouldSpeedUp = false, bool force = false)
		{
			if (_NewScore != score || force)
			{
				_NewScore = score;

				int target = 0;

				while (target + 1 < _MapTargets.Count && score > _MapTargets[target].Score)
				{
					target = target + 1;
				}

				// Holds whenever the list is non-empty. An empty target list leaves _TargetOffset
				// unchanged, so nothing moves.
				if (target < _MapTargets.Count)
				{
					Vector2 lastPosition;
					int lastScore = 0;
					if (target - 1 < 0)
					{
						lastPosition = _InitialPosition;
					}
					else
					{
						lastPosition = _MapTargets[target - 1].DefaultPosition;
						lastScore = _MapTargets[target - 1].Score;
					}

					float drawSize = _MapTargets[target].DefaultPosition.X - lastPosition.X;
					float diffScore = _NewScore - lastScore;
					float diffTotal = _MapTargets[target].Score - lastScore;
					// Example: a previous target with Score 100 at X 200 and a next target with
					// Score 300 at X 400. A score of 200 gives 200 + 200 × (100/200) = 300. Below
					// the first target, the start X 84 and score 0 are the base: a score of 50
					// against Score 100 at X 200 gives 84 + 116 × 0.5 = 142.
					_TargetOffset = lastPosition.X + (drawSize * (diffScore / diffTotal));

					// Past the last threshold the fraction exceeds 1, so the goal is capped at the
					// final target's position.
					if (target == _MapTargets.Count - 1)
					{
						_TargetOffset = Math.Min(_TargetOffset, _MapTargets[target].DefaultPosition.X);
					}

					if (shouldSpeedUp)
					{
						// Remaining distance, measured as the fruit's X minus the start strip's X
						// so that any scrolling is included. Dividing by 6 picks a speed that
						// covers the gap in about six seconds.
						float drawDiff = _TargetOffset - (PlayerFruit.XOffset - _MapSpritesOn[0].XOffset);
						drawDiff = drawDiff / 6;

						// The sine rate at the base move speed
						float baseCycleDist = 0.77922f;

						// Never slower than BASE_MOVE_SPEED: a 3000-unit gap gives 500, a 600-unit
						// gap stays at 300.
						_MoveSpeed = Math.Max(drawDiff, BASE_MOVE_SPEED);

						// The sine rate at the new move speed
						float realDistTravel = _MoveSpeed * FREQUENCY;

						// Rescale the sine time so the motion carries on smoothly at the new rate
						_SineTime = TimeSpan.FromSeconds(_SineTime.TotalSeconds / (realDistTravel / baseCycleDist));
					}
					else
					{
						_MoveSpeed = BASE_MOVE_SPEED;
					}
				}
			}
		}

		/// <summary>
		/// Builds numTargets strip pieces in each list (start, numTargets-2 middles, end) and
		/// numTargets targets, so numTargets must be at least 2. GetScoreThresholds must return at
		/// least numTargets entries, read by index.
		/// </summary>
		public void InitialiseMaps(string assetRoot, int numTargets, Vector2 firstTargetPosition, float middleTargetY, Vector2 finalTargetPosition, Vector2 initialPlayerPosition, float defaultFruitY)
		{
			_MapSpritesOn = new List<Sprite>();
			_MapSpritesOff = new List<Sprite>();
			_MapTargets = new List<MapTarget>();
			_NumTargets = numTargets;
			_MapSpritesOn.Add(new Sprite(
				LayoutOrders.GetZValue("MapArea"), TextureManager.GetTexture(assetRoot + "Map_Start.png", true), 0,
				0, true));
			_MapSpritesOff.Add(new Sprite(
				LayoutOrders.GetZValue("MapArea"), TextureManager.GetTexture(assetRoot + "Map_Start_OFF.png", true), 0, 0,
				true));

			_FirstTargetPosition = firstTargetPosition;

			// Running X of the next strip boundary, starting at the right edge of the start piece.
			float xOffset = _MapSpritesOn[0].Width;

			List<Tuple<int, int>> thresholds = Game.GameModel.GetScoreThresholds();

			// Each middle target is placed at the left edge of the middle piece just added, at the
			// shared middleTargetY height.
			for (int i = 0; i < numTargets - 2; i++)
			{
				_MapSpritesOn.Add(
					new Sprite(LayoutOrders.GetZValue("MapArea"), TextureManager.GetTexture(assetRoot + "Map_Middle.png", true)));
				_MapSpritesOff.Add(
					new Sprite(LayoutOrders.GetZValue("MapArea"), TextureManager.GetTexture(assetRoot + "Map_Middle_OFF.png", true)));
				_MapTargets.Add(new MapTarget(i, thresholds[i].Item1, thresholds[i].Item2, new Vector2(xOffset, middleTargetY),
					_MapArea.TopLeftAnchor));
				xOffset += _MapSpritesOn.Last().Width;
			}

			// This target sits at the left edge of the end piece, where xOffset now stops.
			_MapTargets.Add(new MapTarget(numTargets - 2, thresholds[numTargets - 2].Item1, thresholds[numTargets - 2].Item2,
				new Vector2(xOffset, middleTargetY), _MapArea.TopLeftAnchor));

			_MapSpritesOn.Add(
				new Sprite(LayoutOrders.GetZValue("MapArea"), TextureManager.GetTexture(assetRoot + "Map_End.png", true), 0, 0,
				true));
			_MapSpritesOff.Add(
				new Sprite(LayoutOrders.GetZValue("MapArea"), TextureManager.GetTexture(assetRoot + "Map_End_OFF.png", true), 0, 0,
				true));

			// All strips are anchored to the map area's top-left and clipped, so SetClipping can
			// split them at the fruit.
			foreach (Sprite sprite in _MapSpritesOff)
			{
				sprite.ParentAnchor = _MapArea.TopLeftAnchor;
				sprite.ClipperState = true;
				sprite.Visible = true;
			}

			foreach (Sprite sprite in _MapSpritesOn)
			{
				sprite.ParentAnchor = _MapArea.TopLeftAnchor;
				sprite.ClipperState = true;
				sprite.Visible = true;
			}

			// The final target is placed inside the end piece, offset by finalTargetPosition.X
			// from its left edge.
			_MapTargets.Add(new MapTarget(numTargets - 1, thresholds[numTargets - 1].Item1, thresholds[numTargets - 1].Item2,
				new Vector2(xOffset + finalTargetPosition.X, finalTargetPosition.Y), _MapArea.TopLeftAnchor));
			_MoveSpeed = BASE_MOVE_SPEED;

			_InitialPosition = initialPlayerPosition;
			
			// A quarter of 1/(FREQUENCY × speed): at 300 that is (1/0.77922)/4 ≈ 0.321 s.
			float startTime = (1 / (FREQUENCY * _MoveSpeed)) / 4;

			_SineTime = TimeSpan.FromSeconds(startTime);
			_DefaultFruitY = defaultFruitY;
		}

		public bool IsFruitMoving()
		{
			return _IsFruitMoving;
		}

		/// <summary>
		/// Rebuilds the whole map for the current Type. ORIGINAL leaves AmbientController null. All
		/// types share one layout (9 targets and the same positions) and differ in art, ambient
		/// controller and bounce constants. ResetPositions at the end needs the fruit, shadow and
		/// track to exist.
		/// </summary>
		public void LoadAssets()
		{
			if (AmbientController != null)
			{
				AmbientController.Dispose();
				AmbientController = null;
			}

			switch (Type)
			{
				case MapType.ORIGINAL:
					InitialiseMaps(@"Graphics/MapOriginal/", 9, new Vector2(249, 113), 122, new Vector2(411, 115),
						new Vector2(84, 160), 168);
					_FruitPrefix = @"Graphics/MapOriginal/Fruit/";
					Game.MainSceneInstance.MapBackground.Texture = TextureManager.GetTexture(@"Graphics/MapOriginal/BG_Original.png", true);

					// The background shader is only touched on high-performance platforms: WATER
					// sets the ocean shader and every other type clears it.
					if (PalGateway.ActivePal.PerformanceIndex == BasePal.PlatformPerformanceIndex.HIGH)
						Game.MainSceneInstance.MapBackground.SetCustomShader(null);

					_JumpVelocity = NORMAL_JUMP_VELOCITY;
					_ScaleYFactor = NORMAL_SCALE_Y_FACTOR;
					_ScaleXFactor = NORMAL_SCALE_X_FACTOR;
					_DecelRate = NORMAL_DECEL_RATE;
					_ShadowScaleFactor = NORMAL_SHADOW_SCALE;
					break;

				case MapType.FOREST:
					InitialiseMaps(@"Graphics/MapForest/", 9, new Vector2(249, 113), 122, new Vector2(411, 115),
						new Vector2(84, 160), 168);
					_FruitPrefix = @"Graphics/MapForest/Fruit/";
					Game.MainSceneInstance.MapBackground.Texture = TextureManager.GetTexture(@"Graphics/MapForest/BG_Forest.png", true);
					if (PalGateway.ActivePal.PerformanceIndex == BasePal.PlatformPerformanceIndex.HIGH)
						Game.MainSceneInstance.MapBackground.SetCustomShader(null);

					AmbientController = new ForestController();
					_JumpVelocity = NORMAL_JUMP_VELOCITY;
					_ScaleYFactor = NORMAL_SCALE_Y_FACTOR;
					_ScaleXFactor = NORMAL_SCALE_X_FACTOR;
					_DecelRate = NORMAL_DECEL_RATE;
					_ShadowScaleFactor = NORMAL_SHADOW_SCALE;

					break;

				case MapType.DESERT:
					InitialiseMaps(@"Graphics/MapDesert/", 9, new Vector2(249, 113), 122, new Vector2(411, 115),
						new Vector2(84, 160), 168);
					_FruitPrefix = @"Graphics/MapDesert/Fruit/";

					Game.MainSceneInstance.MapBackground.Texture = TextureManager.GetTexture(@"Graphics/MapDesert/BG_Desert.png", true);
					if (PalGateway.ActivePal.PerformanceIndex == BasePal.PlatformPerformanceIndex.HIGH)
						Game.MainSceneInstance.MapBackground.SetCustomShader(null);

					AmbientController = new DesertController();
					_JumpVelocity = NORMAL_JUMP_VELOCITY;
					_ScaleYFactor = NORMAL_SCALE_Y_FACTOR;
					_ScaleXFactor = NORMAL_SCALE_X_FACTOR;
					_DecelRate = NORMAL_DECEL_RATE;
					_ShadowScaleFactor = NORMAL_SHADOW_SCALE;
					break;

				case MapType.SNOW:
					InitialiseMaps(@"Graphics/MapSnow/", 9, new Vector2(249, 113), 122, new Vector2(411, 115),
						new Vector2(84, 160), 168);
					_FruitPrefix = @"Graphics/MapSnow/Fruit/";

					Game.MainSceneInstance.MapBackground.Texture = TextureManager.GetTexture(@"Graphics/MapSnow/BG_Ice.png", true);
					if (PalGateway.ActivePal.PerformanceIndex == BasePal.PlatformPerformanceIndex.HIGH)
						Game.MainSceneInstance.MapBackground.SetCustomShader(null);

					AmbientController = new SnowController();
					_JumpVelocity = NORMAL_JUMP_VELOCITY;
					_ScaleYFactor = NORMAL_SCALE_Y_FACTOR;
					_ScaleXFactor = NORMAL_SCALE_X_FACTOR;
					_DecelRate = NORMAL_DECEL_RATE;
					_ShadowScaleFactor = NORMAL_SHADOW_SCALE;
					break;

				case MapType.WATER:
					InitialiseMaps(@"Graphics/MapWater/", 9, new Vector2(249, 113), 122, new Vector2(411, 115),
						new Vector2(84, 160), 168);
					_FruitPrefix = @"Graphics/MapWater/Fruit/";
					Game.MainSceneInstance.MapBackground.Texture = TextureManager.GetTexture(@"Graphics/MapWater/BG_Sea.png", true);

					if (PalGateway.ActivePal.PerformanceIndex == BasePal.PlatformPerformanceIndex.HIGH)
					{
						Game.MainSceneInstance.MapBackground.SetCustomShader(new OceanBackground());
					}
					AmbientController = new WaterController();
					_JumpVelocity = WATER_JUMP_VELOCITY;
					_ScaleYFactor = WATER_SCALE_Y_FACTOR;
					_ScaleXFactor = WATER_SCALE_X_FACTOR;
					_DecelRate = WATER_DECEL_RATE;
					_ShadowScaleFactor = WATER_SHADOW_SCALE;

					break;

				case MapType.CAVEMAN:
					InitialiseMaps(@"Graphics/MapCaveman/", 9, new Vector2(249, 113), 122, new Vector2(411, 115),
						new Vector2(84, 160), 168);
					_FruitPrefix = @"Graphics/MapCaveman/Fruit/";
					Game.MainSceneInstance.MapBackground.Texture = TextureManager.GetTexture(@"Graphics/MapCaveman/BG_CCM.png", true);

					if (PalGateway.ActivePal.PerformanceIndex == BasePal.PlatformPerformanceIndex.HIGH)
						Game.MainSceneInstance.MapBackground.SetCustomShader(null);

					AmbientController = new CavemanController();
					_JumpVelocity = NORMAL_JUMP_VELOCITY;
					_ScaleYFactor = NORMAL_SCALE_Y_FACTOR;
					_ScaleXFactor = NORMAL_SCALE_X_FACTOR;
					_DecelRate = NORMAL_DECEL_RATE;
					_ShadowScaleFactor = NORMAL_SHADOW_SCALE;

					break;

				case MapType.IRISH:
					InitialiseMaps(@"Graphics/MapRainbow/", 9, new Vector2(249, 113), 122, new Vector2(411, 115),
						new Vector2(84, 160), 168);
					_FruitPrefix = @"Graphics/MapRainbow/Fruit/";
					Game.MainSceneInstance.MapBackground.Texture = TextureManager.GetTexture(@"Graphics/MapRainbow/BG_Rainbow.png",
						true);
					if (PalGateway.ActivePal.PerformanceIndex == BasePal.PlatformPerformanceIndex.HIGH)
						Game.MainSceneInstance.MapBackground.SetCustomShader(null);

					AmbientController = new IrishController();
					_JumpVelocity = NORMAL_JUMP_VELOCITY;
					_ScaleYFactor = NORMAL_SCALE_Y_FACTOR;
					_ScaleXFactor = NORMAL_SCALE_X_FACTOR;
					_DecelRate = NORMAL_DECEL_RATE;
					_ShadowScaleFactor = NORMAL_SHADOW_SCALE;

					break;

				case MapType.ASIAN:
					InitialiseMaps(@"Graphics/MapDragons/", 9, new Vector2(249, 113), 122, new Vector2(411, 115),
						new Vector2(84, 160), 168);
					_FruitPrefix = @"Graphics/MapDragons/Fruit/";
					Game.MainSceneInstance.MapBackground.Texture = TextureManager.GetTexture(@"Graphics/MapDragons/BG_Dragons.png",
						true);
					if (PalGateway.ActivePal.PerformanceIndex == BasePal.PlatformPerformanceIndex.HIGH)
						Game.MainSceneInstance.MapBackground.SetCustomShader(null);

					AmbientController = new AsianController();
					_JumpVelocity = NORMAL_JUMP_VELOCITY;
					_ScaleYFactor = NORMAL_SCALE_Y_FACTOR;
					_ScaleXFactor = NORMAL_SCALE_X_FACTOR;
					_DecelRate = NORMAL_DECEL_RATE;
					_ShadowScaleFactor = NORMAL_SHADOW_SCALE;

					break;

				case MapType.SPACE:
					InitialiseMaps(@"Graphics/MapSpace/", 9, new Vector2(249, 113), 122, new Vector2(411, 115),
						new Vector2(84, 160), 168);
					_FruitPrefix = @"Graphics/MapSpace/Fruit/";
					Game.MainSceneInstance.MapBackground.Texture = TextureManager.GetTexture(@"Graphics/MapSpace/BG_Space.png", true);
					if (PalGateway.ActivePal.PerformanceIndex == BasePal.PlatformPerformanceIndex.HIGH)
						Game.MainSceneInstance.MapBackground.SetCustomShader(null);

					AmbientController = new SpaceController();
					_JumpVelocity = SPACE_JUMP_VELOCITY;
					_ScaleYFactor = SPACE_SCALE_FACTOR;
					_ScaleXFactor = SPACE_SCALE_FACTOR;
					_DecelRate = SPACE_DECEL_RATE;
					_ShadowScaleFactor = SPACE_SHADOW_SCALE;

					break;
			}

			// InitialiseMaps has already set _InitialPosition, which the new fruit starts at. The
			// fruit texture comes from this map's fruit folder.
			PlayerFruit?.Dispose();
			PlayerFruit = new Sprite(LayoutOrders.GetZValue("MapFruit"),
				TextureManager.GetTexture(_FruitPrefix + GetFruitAssetName(_FruitType) + ".png", true), 0, 0, true)
			{
				ParentAnchor = _MapArea.TopLeftAnchor,
				HorizontalAlign = Sprite.HorizontalAlignment.CENTER,
				VerticalAlign = Sprite.VerticalAlignment.BOTTOM,
				Offset = _InitialPosition
			};

			PlayerFruit.Visible = true;

			if (PlayerShadow != null)
			{
				PlayerShadow.Dispose();
			}

			// Placed 5 units below the fruit's start offset, because subtracting (0, -5) adds 5 to
			// Y. Hidden on SPACE, where there is no ground.
			PlayerShadow = new Sprite(LayoutOrders.GetZValue("MapFruitShadow"),
				TextureManager.GetTexture(@"Graphics/GameWide/Symbols/SymbolShadow.png", true), 0, 0, true)
			{
				ParentAnchor = _MapArea.TopLeftAnchor,
				HorizontalAlign = Sprite.HorizontalAlignment.CENTER,
				VerticalAlign = Sprite.VerticalAlignment.CENTER,
				Offset = _InitialPosition - new Vector2(0, -5),
				Visible = Type != MapType.SPACE
			};

			ResetPositions();
		}

		public void OnChangeMapComplete()
		{
			_IsLoading = false;
		}

		/// <summary>
		/// The old sprites are disposed and the old pack unloaded before the new pack loads and the
		/// map rebuilds. The fade-in then clears _IsLoading through OnChangeMapComplete.
		/// </summary>
		public void OnChangeMapFadeout()
		{
			DisposeMainAssets();
			SetAssetPack(Type, true);
			LoadAssets();
			AnimationController.AddAlphaAction(_FadeSprite, 1.0f, 0.0f, 0.3f, TAction.AnimType.LINEAR, OnChangeMapComplete);
		}

		/// <summary>
		/// Runs while the overlay is black: resets score, positions, speed and sine phase as in
		/// InitialiseMaps, then fades back in.
		/// </summary>
		public void OnFadeoutSprite()
		{
			_NewScore = _CurrentTarget = 0;
			ResetPositions();

			AnimationController.AddAlphaAction(_FadeSprite, 1.0f, 0.0f, 0.3f, TAction.AnimType.LINEAR);

			_MoveSpeed = BASE_MOVE_SPEED;
			float startTime = (1 / (FREQUENCY * _MoveSpeed)) / 4;

			_SineTime = TimeSpan.FromSeconds(startTime);
		}

		/// <summary>
		/// Opens the map scroll only while the scroll is idle and enabled, with this map's scroll
		/// art and the current score. NUM_TYPES has no case, so only the click sound plays.
		/// </summary>
		public void OnMapClick(Button btn)
		{
			if (Game.ScrollInstance.IsIdle() && Game.ScrollInstance.IsEnabled())
			{
				Kraken.Core.Audio.AudioManager.PlayAudio("Button-Scroll", -1, 1.0f, 1.0f, false);

				switch (Type)
				{
					case MapType.ORIGINAL:
						Game.ScrollInstance.InitialiseInstance(Scroll.Scroll.ScrollType.MAP,
							new MapContent(@"Graphics/MapOriginal/Scroll_Crazy_ON.png", MapType.ORIGINAL, _NewScore));
						break;

					case MapType.FOREST:
						Game.ScrollInstance.InitialiseInstance(Scroll.Scroll.ScrollType.MAP,
							new MapContent(@"Graphics/MapForest/ScrollBg_Forest.png", MapType.FOREST, _NewScore));
						break;

					case MapType.DESERT:
						Game.ScrollInstance.InitialiseInstance(Scroll.Scroll.ScrollType.MAP,
							new MapContent(@"Graphics/MapDesert/Scroll_Desert_ON.png", MapType.DESERT, _NewScore));
						break;

					case MapType.SNOW:
						Game.ScrollInstance.InitialiseInstance(Scroll.Scroll.ScrollType.MAP,
							new MapContent(@"Graphics/MapSnow/ScrollBg_Snow.png", MapType.SNOW, _NewScore));
						break;

					case MapType.WATER:
						Game.ScrollInstance.InitialiseInstance(Scroll.Scroll.ScrollType.MAP,
							new MapContent(@"Graphics/MapWater/ScrollBg_Water.png", MapType.WATER, _NewScore));
						break;

					case MapType.CAVEMAN:
						Game.ScrollInstance.InitialiseInstance(Scroll.Scroll.ScrollType.MAP,
							new MapContent(@"Graphics/MapCaveman/Scroll_CCM_ON.png", MapType.CAVEMAN, _NewScore));
						break;

					case MapType.IRISH:
						Game.ScrollInstance.InitialiseInstance(Scroll.Scroll.ScrollType.MAP,
							new MapContent(@"Graphics/MapRainbow/Scroll_Rainbow_ON.png", MapType.IRISH, _NewScore));
						break;

					case MapType.ASIAN:
						Game.ScrollInstance.InitialiseInstance(Scroll.Scroll.ScrollType.MAP,
							new MapContent(@"Graphics/MapDragons/Scroll_Dragons_ON.png", MapType.ASIAN, _NewScore));
						break;

					case MapType.SPACE:
						Game.ScrollInstance.InitialiseInstance(Scroll.Scroll.ScrollType.MAP,
						 new MapContent(@"Graphics/MapSpace/ScrollBg_Space.png", MapType.SPACE, _NewScore));
						break;
				}
			}
		}

		/// <summary>
		/// With a score of 0 nothing happens unless forced. Otherwise OnFadeoutSprite runs once the
		/// overlay is opaque.
		/// </summary>
		public void ResetMap(bool force = false)
		{
			if (_NewScore != 0 || force)
			{
				AnimationController.AddAlphaAction(_FadeSprite, 0.0f, 1f, 0.3f, TAction.AnimType.LINEAR, OnFadeoutSprite);
			}
		}

		/// <summary>
		/// Returns fruit, shadow, targets and strips to their starting layout. It loops _NumTargets
		/// over _MapTargets, which InitialiseMaps fills with exactly that many entries.
		/// </summary>
		public void ResetPositions()
		{
			PlayerFruit.SetOffset(_InitialPosition);
			PlayerShadow.SetOffset(_InitialPosition - new Vector2(0, -5));

			for (int i = 0; i < _NumTargets; i++)
			{
				_MapTargets[i].ResetPosition();
			}

			float xOffset = 0;
			for (int i = 0; i < _MapSpritesOn.Count; i++)
			{
				_MapSpritesOn[i].SetOffset(xOffset, 0);
				// Each off piece sits 1 unit right of its on twin.
				_MapSpritesOff[i].SetOffset(xOffset + 1, 0);
				xOffset += _MapSpritesOn[i].Width;
			}

			_CurrentTarget = 0;
			_TargetOffset = 0;

			_CurrentFruitY = PlayerFruit.YOffset;
			_CurrentFruitVelocity = _JumpVelocity;

			_IsBouncing = false;

			_MapSpritesOn[0].Visible = true;
			_MapSpritesOff[0].Visible = true;

			// The first piece always stays visible. Any other piece is hidden if it ends left of 0
			// or starts beyond the map area's right anchor.
			for (int i = 1; i < _MapSpritesOn.Count; i++)
			{
				if (_MapSpritesOn[i].XOffset + _MapSpritesOn[i].Width < 0)
				{
					_MapSpritesOn[i].Visible = false;
					_MapSpritesOff[i].Visible = false;
				}
				else
				{
					_MapSpritesOn[i].Visible = true;
					_MapSpritesOff[i].Visible = true;
				}

				if (_MapSpritesOn[i].XOffset > _MapArea.TopRightAnchor.X)
				{
					_MapSpritesOn[i].Visible = false;
				}
				if (_MapSpritesOff[i].XOffset > _MapArea.TopRightAnchor.X)
				{
					_MapSpritesOff[i].Visible = false;
				}
			}

			foreach (MapTarget target in _MapTargets)
			{
				target.CheckBounds();
				target.Visible = true;
				target.ResetVisibility();
			}

			SetClipping();
		}

		/// <summary>
		/// Loads or unloads the pack for one type. NUM_TYPES matches no case and does nothing.
		/// </summary>
		public static void SetAssetPack(MapType type, bool toLoad)
		{
			switch (type)
			{
				case MapType.ORIGINAL:
					if (toLoad)
						AssetPack.LoadAssetPack(@"Content/Graphics/MapOriginal.pack", "MapOriginal");
					else
						AssetPack.UnloadAssetPack("MapOriginal");
					break;

				case MapType.FOREST:
					if (toLoad)
						AssetPack.LoadAssetPack(@"Content/Graphics/MapForest.pack", "MapForest");
					else
						AssetPack.UnloadAssetPack("MapForest");
					break;

				case MapType.DESERT:
					if (toLoad)
						AssetPack.LoadAssetPack(@"Content/Graphics/MapDesert.pack", "MapDesert");
					else
						AssetPack.UnloadAssetPack("MapDesert");
					break;

				case MapType.SNOW:
					if (toLoad)
						AssetPack.LoadAssetPack(@"Content/Graphics/MapSnow.pack", "MapSnow");
					else
						AssetPack.UnloadAssetPack("MapSnow");
					break;

				case MapType.SPACE:
					if (toLoad)
						AssetPack.LoadAssetPack(@"Content/Graphics/MapSpace.pack", "MapSpace");
					else
						AssetPack.UnloadAssetPack("MapSpace");
					break;

				case MapType.WATER:
					if (toLoad)
						AssetPack.LoadAssetPack(@"Content/Graphics/MapWater.pack", "MapWater");
					else
						AssetPack.UnloadAssetPack("MapWater");
					break;

				case MapType.CAVEMAN:
					if (toLoad)
						AssetPack.LoadAssetPack(@"Content/Graphics/MapCaveman.pack", "MapCaveman");
					else
						AssetPack.UnloadAssetPack("MapCaveman");
					break;

				case MapType.IRISH:
					if (toLoad)
						AssetPack.LoadAssetPack(@"Content/Graphics/MapRainbow.pack", "MapRainbow");
					else
						AssetPack.UnloadAssetPack("MapRainbow");
					break;

				case MapType.ASIAN:
					if (toLoad)
						AssetPack.LoadAssetPack(@"Content/Graphics/MapDragons.pack", "MapDragons");
					else
						AssetPack.UnloadAssetPack("MapDragons");
					break;
			}
		}

		/// <summary>
		/// On pieces are clipped to the part of the map area left of the fruit and off pieces to
		/// the part right of it, so the track looks lit behind the fruit. Example: area X 10, width
		/// 480, fruit at 150 gives on clip x 10 width 150 and off clip x 160 width 330.
		/// </summary>
		public void SetClipping()
		{
			for (int i = 0; i < _MapSpritesOn.Count; i++)
			{
				if (_MapSpritesOn[i].Visible)
					_MapSpritesOn[i].SetClipperBounds(
						(int)(_MapArea.X),
						(int)(_MapArea.Y),
						(int)PlayerFruit.XOffset,
						(int)(_MapArea.Height)
						);
				if (_MapSpritesOff[i].Visible)
					_MapSpritesOff[i].SetClipperBounds(
						(int)(_MapArea.X + PlayerFruit.XOffset),
						(int)(_MapArea.Y),
						(int)(_MapArea.Width - PlayerFruit.XOffset),
						(int)(_MapArea.Height)
						);
			}

			foreach (MapTarget target in _MapTargets.Where(t => t.Visible))
			{
				target.SetClipperBounds(_MapArea.X,
					_MapArea.Y,
					_MapArea.Width,
					_MapArea.Height,
					PlayerFruit.XOffset
					);
			}
		}

		/// <summary>
		/// Swaps only the fruit's texture and keeps its current offset, which is read first, so
		/// PlayerFruit must already exist.
		/// </summary>
		public void SetPlayerFruit(SymbolType type)
		{
			_FruitType = type;
			var newOffset = PlayerFruit.Offset;
			PlayerFruit?.Dispose();
			PlayerFruit = new Sprite(LayoutOrders.GetZValue("MapFruit"),
				TextureManager.GetTexture(_FruitPrefix + GetFruitAssetName(_FruitType) + ".png", true), 0, 0, true)
			{
				ParentAnchor = _MapArea.TopLeftAnchor,
				HorizontalAlign = Sprite.HorizontalAlignment.CENTER,
				VerticalAlign = Sprite.VerticalAlignment.BOTTOM,
				Offset = newOffset
			};
			PlayerFruit.Visible = true;
		}

		#endregion Public Methods

		#region Private Methods

		/// <summary>
		/// Acts only while the fruit's distance along the track is short of _TargetOffset. The
		/// fruit walks right until it reaches the area's centre, then the track scrolls left under
		/// it while the end piece still overhangs the area, then the fruit walks again. At 300 per
		/// second a 1/60 s frame covers 5 units.
		/// </summary>
		private void SetMapPosition(TimeSpan timeSinceUpdate)
		{
			_IsFruitMoving = false;

			if (_MapSpritesOn != null && _MapSpritesOn.Count > 0 && PlayerFruit.XOffset - _MapSpritesOn[0].XOffset < _TargetOffset)
			{
				_IsFruitMoving = true;

				float distance = _MoveSpeed * (float)timeSinceUpdate.TotalSeconds;

				if (PlayerFruit.XOffset < _MapArea.CenterAnchor.Position.X - _MapArea.TopLeftAnchor.Position.X)
				{
					PlayerFruit.XOffset = Math.Min(PlayerFruit.XOffset + distance, _MapArea.CenterAnchor.Position.X - _MapArea.TopLeftAnchor.Position.X);
					PlayerFruit.XOffset = Math.Min(PlayerFruit.XOffset, _TargetOffset);
				}
				else if (_MapSpritesOn[_MapSpritesOn.Count - 1].XOffset + _MapSpritesOn[_MapSpritesOn.Count - 1].Width > _MapArea.Width)
				{
					SetMapSpriteOffset(distance);
				}
				else
				{
					PlayerFruit.XOffset = PlayerFruit.XOffset + distance;
				}

				// Before the first target the ground line climbs 0.06061 × speed per second (about
				// 18 at speed 300) and is held at 148. Past it, the sine bob takes over.
				if (PlayerFruit.XOffset > _FirstTargetPosition.X)
				{
					_SineTime = _SineTime + timeSinceUpdate;
					_CurrentFruitY = _DefaultFruitY - Equations.CalculateSinePosition(AMPLITUDE, FREQUENCY * _MoveSpeed,
						_SineTime);
				}
				else
				{
					_CurrentFruitY -= (float)timeSinceUpdate.TotalSeconds * (0.06061f * _MoveSpeed);
					_CurrentFruitY = Math.Max(_CurrentFruitY, 148);
				}



				// At most one target starts scaling per frame, in order, as the fruit reaches its
				// X offset.
				if (_CurrentTarget < _MapTargets.Count && PlayerFruit.XOffset >= _MapTargets[_CurrentTarget].GetXOffset())
				{
					_MapTargets[_CurrentTarget].StartScaling(_MapArea.X, _MapArea.Y, _MapArea.Width, _MapArea.Height);
					_CurrentTarget++;
				}

				SetClipping();
			}
		}

		/// <summary>
		/// Shifts every strip piece and target left by the given amount, never past -_TargetOffset,
		/// and hides pieces that have moved fully off the left edge.
		/// </summary>
		private void SetMapSpriteOffset(float xOffset)
		{
			for (int i = 0; i < _MapSpritesOn.Count; i++)
			{
				_MapSpritesOn[i].XOffset = Math.Max(_MapSpritesOn[i].XOffset - xOffset, -_TargetOffset);
				_MapSpritesOff[i].XOffset = Math.Max(_MapSpritesOff[i].XOffset - xOffset, -_TargetOffset);

				if (_MapSpritesOn[i].XOffset + _MapSpritesOn[i].Width < 0)
				{
					if (_MapSpritesOn[i].Visible)
						_MapSpritesOn[i].Visible = false;
				}
				else
				{
					_MapSpritesOn[i].Visible = true;
				}
				if (_MapSpritesOff[i].XOffset + _MapSpritesOff[i].Width < 0)
				{
					if (_MapSpritesOff[i].Visible)
						_MapSpritesOff[i].Visible = false;
				}
				else
				{
					_MapSpritesOff[i].Visible = true;
				}
			}

			for (int i = 0; i < _MapTargets.Count; i++)
			{
				_MapTargets[i].SetXOffset(Math.Max(_MapTargets[i].GetXOffset() - xOffset, -_TargetOffset));
				_MapTargets[i].CheckBounds();
			}
		}

		/// <summary>
		/// Bounce cycle: fall under gravity, squash on landing until ScaleY reaches 0.5, relaunch
		/// with _JumpVelocity, then unsquash to 1.0 before gravity resumes. With a zero scale
		/// factor (SPACE) the squash stages are skipped and landing relaunches at once.
		/// </summary>
		private void SetPlayerAnimation(TimeSpan timeSinceUpdate)
		{
			if (PlayerFruit == null) return;

			float yOffset = PlayerFruit.YOffset;

			// The landing branch is taken only while falling (velocity above 0) and either about
			// to reach the ground or already squashing. After a relaunch the velocity is negative,
			// so the else branch takes over even though _IsBouncing stays true.
			if ((yOffset + _CurrentFruitVelocity * (float)timeSinceUpdate.TotalSeconds >= _CurrentFruitY || _IsBouncing) && _CurrentFruitVelocity > 0)
			{
				if (PlayerFruit.ScaleY > 0.5f && _ScaleYFactor != SPACE_SCALE_FACTOR)
				{
					// We're squashing the sprite, reduce the Y while expanding X
					PlayerFruit.ScaleY -= (float)timeSinceUpdate.TotalSeconds * _ScaleYFactor;
					PlayerFruit.ScaleX += (float)timeSinceUpdate.TotalSeconds * _ScaleXFactor;
					PlayerShadow.ScaleX += _ScaleXFactor * (float)timeSinceUpdate.TotalSeconds;
					PlayerShadow.ScaleX = PlayerShadow.ScaleX.Clamp(0.6f, 1.5f);
					PlayerFruit.YOffset = _CurrentFruitY;

					_IsBouncing = true;
				}
				else
				{
					// Done squashing the sprite, reactivate the gravity
					_CurrentFruitVelocity = _JumpVelocity;
					PlayerFruit.YOffset = _CurrentFruitY;
				}
			}
			else
			{
				if (PlayerFruit.ScaleY < 1.0f && _ScaleYFactor != SPACE_SCALE_FACTOR)
				{
					// We're returning the sprite to its original size
					PlayerFruit.ScaleY += (float)timeSinceUpdate.TotalSeconds * _ScaleYFactor;
					PlayerFruit.ScaleY = Math.Min(PlayerFruit.ScaleY, 1.0f);
					PlayerFruit.ScaleX -= (float)timeSinceUpdate.TotalSeconds * _ScaleXFactor;

					PlayerShadow.ScaleX -= _ScaleXFactor * (float)timeSinceUpdate.TotalSeconds;
					PlayerShadow.ScaleX = PlayerShadow.ScaleX.Clamp(0.6f, 1.5f);

					PlayerFruit.YOffset = _CurrentFruitY;
					_IsBouncing = false;
				}
				else
				{
					// We're waiting for gravity to bring the fruit back down
					_CurrentFruitVelocity = _CurrentFruitVelocity + (float)(_DecelRate * timeSinceUpdate.TotalSeconds);
					// The fruit is never placed below the ground line. As it falls faster the
					// shadow widens, and while rising it narrows, kept between 0.5 and 1.0.
					PlayerFruit.YOffset = Math.Min(yOffset + _CurrentFruitVelocity * (float)timeSinceUpdate.TotalSeconds,
						_CurrentFruitY);

					PlayerShadow.ScaleX += _CurrentFruitVelocity / _ShadowScaleFactor * (float)timeSinceUpdate.TotalSeconds;
					PlayerShadow.ScaleX = PlayerShadow.ScaleX.Clamp(0.5f, 1.0f);
				}
			}

			// The shadow follows the fruit's X but stays pinned 5 units above the ground line,
			// whatever the jump height.
			PlayerShadow.SetOffset(PlayerFruit.XOffset, _CurrentFruitY - 5);
		}

		#endregion Private Methods
	}
}
