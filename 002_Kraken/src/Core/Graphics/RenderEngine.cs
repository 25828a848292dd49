using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kraken.Core.Assets;
using Kraken.Core.Graphics.Sprites;
using OpenTK;
using static Kraken.Core.UsefulThings;

namespace Kraken.Core.Graphics
{
    /// <summary>
    /// All render engine classes extend from this, a render engine carries out the actual instructions from the graphics manager.
    /// </summary>
    public abstract class RenderEngine : Object
    {
        #region Sprite vertex builders

        /// <summary>
        /// This defines the interval(s) during a render where the render call will be swapped
        /// e.g. The render call will stay the same, there will be more ~15,000 vertexs /4 * 6 sprites
        /// therfore, there will 1 detectable interval, since the draw function is called every
        /// 15,000 vertices we get the following;
        /// Ref: { QuadCount = 2500, SourceTextureID = 1}
        /// This means that we are going to be drawing the first 2500 Encoded Vertexs using the 1st loaded texture
        /// </summary>
        public struct RenderInterval
        {
            internal Shaders.Shader Shader;
            internal int QuadCount;
            internal int SourceTextureID;
            internal Vector4 Clipper;

            /// <summary>
            /// Construct a new interval
            /// </summary>
            /// <param name="quadCount">The number of encoded quads</param>
            /// <param name="sourceTextureID">The source texture OpenGL ID</param>
            /// <param name="clipper">The clipper</param>
            /// <param name="shader">The shader</param>
            internal RenderInterval(int quadCount, int sourceTextureID, Vector4 clipper, Shaders.Shader shader)
            {
                QuadCount = quadCount;
                SourceTextureID = sourceTextureID;
                Shader = shader;
                Clipper = clipper;
            }
        }

        /// <summary>
        /// Each quad has four corners of two floats each, so 8 position values per quad.
        /// </summary>
        protected const int VERTPARTSPERQUAD = 8;
        /// <summary>
        /// Two triangles per quad, three indices each, so 6 index entries per quad.
        /// </summary>
        protected const int INDEXPARTPERQUAD = 6;
        /// <summary>
        /// Four corners of four colour bytes each give 16 colour entries per quad.
        /// </summary>
        protected const int COLOURPARTPERQUAD = 16;

        /// <summary>
        /// Four corners of two texture coordinates each give 8 values per quad.
        /// </summary>
        protected const int TCPARTSPERQUAD = 8;

        /// <summary>
        /// Filled in order by BuildArrays; each entry marks the quad offset where a texture,
        /// clipper or shader change begins.
        /// </summary>
        protected readonly List<RenderInterval> _RenderIntervals = new List<RenderInterval>();

        protected Colour _ClearColour = Colour.Black;

        /// <summary>
        /// Starts true so the first frame applies the camera offset even if SetOffset was never
        /// called.
        /// </summary>
        protected bool _PendingCameraOffsetSet = true;

        #endregion

        #region Instance fields

        #region Serialized

        /// <summary>
        /// Each thread gets its own builder; it starts null on every thread.
        /// </summary>
        [ThreadStatic]
        protected static StringBuilder _DebugRenderExplination;

        protected static int _AssignedTextureMemory;

        protected bool _BuffersBuilt;

        protected byte[] _ColourList;

        protected ushort[] _IndexList;

        protected int _LastBoundTexture;

        protected Vector4 _LastClipperState;

        protected Shaders.Shader _LastShaderState;

        protected Matrix4 _ModelViewMatrix;

        protected WindowInstance _ParentWindow;

        protected Vector2 _PendingCameraOffset;

        protected Matrix4 _ProjectionMatrix;

        protected bool _ScissorActive;

        protected bool _TargetVsync;

        protected float[] _TextureCoordinateList;

        protected int _VboColorPointer;

        protected int _VboIndiciesPointer;

        protected int _VboTextureCoordinatesPointer;

        protected int _VboVertexPointer;

        protected float[] _VertexList;

        protected bool _ViewportDirty;

        protected bool _VsyncEnabled;

        protected bool _IsCurrent;

        #endregion

        #endregion

        /// <summary>
        ///     This is the bind point when the thread updates
        /// </summary>
        internal abstract void MakeCurrent();

        /// <summary>
        ///     This is the release point where the graphicsContext is finally released.
        /// </summary>
        internal abstract void MakeNotCurrent();

        /// <summary>
        /// Prepare a texture
        /// </summary>
        /// <param name="id">the source id</param>
        /// <param name="textureUnit">0, a secondary texture needs 1</param>
        internal abstract void PrepareTexture(int id, int textureUnit = 0);

        /// <summary>
        ///     This is the rendering point where the thread builds the VBOs and calls the renderer
        /// </summary>
        /// <param name="spritesToBeRendered">A pruned list of sprites that should be rendered this frame</param>
        internal abstract void Render(LinkedList<Sprite> spritesToBeRendered);

        /// <summary>
        /// Called when a source texture needs to be unloaded
        /// </summary>
        /// <param name="id">the source texture id</param>
        internal abstract void UnloadSourceTexture(int id);

        /// <summary>
        /// Only records the wanted state; IsVsync reports the state actually applied, which can
        /// differ until the engine applies the target.
        /// </summary>
        internal void SetVsync(bool state)
        {
            _TargetVsync = state;
        }

        internal bool IsVsync()
        {
            return _VsyncEnabled;
        }

        /// <summary>
        /// The offset is stored and flagged for a later frame rather than applied at once, so it
        /// can be set from outside the render path.
        /// </summary>
        internal void SetOffset(float x, float y)
        {
            _PendingCameraOffset = new Vector2(x, y);
            _PendingCameraOffsetSet = true;
        }

        internal void SetViewportDirty()
        {
            _ViewportDirty = true;
        }

        internal void SetClearColour(Colour newColour)
        {
            _ClearColour = newColour;
        }

        /// <summary>
        /// Generates a clipper box for a given sprite
        /// </summary>
        /// <param name="sprite"></param>
        /// <returns></returns>
        protected Vector4 GenerateSpritesClippingBox(Sprite sprite)
        {
            // A zero vector stands for "no clipping" and compares equal for all unclipped sprites,
            // so they share one interval.
            if (!sprite.GetClipperState())
            {
                return Vector4.Zero;
            }

            // Width and height get one extra pixel, so a clip rect of 10x10 becomes 11x11.
            return new Vector4(sprite.ClipRectX, sprite.ClipRectY, sprite.ClipRectWidth + 1, sprite.ClipRectHeight + 1);
        }

        public static int GetAssignedTextureMemory()
        {
            return _AssignedTextureMemory;
        }

        /// <summary>
        /// The orthographic size comes from the window width and height truncated to whole pixels;
        /// the Y flip makes Y grow downward as in screen space.
        /// </summary>
        public void CalculateProjectionMatrix()
        {
            _ProjectionMatrix = Matrix4.Identity;

            _ProjectionMatrix *= Matrix4.CreateOrthographic((int) _ParentWindow.GetWidth(),
                (int) _ParentWindow.GetHeight(), 1f, 1000f);

            _ProjectionMatrix *= Matrix4.CreateScale(1, -1, 1);
        }

        public void CalculateViewMatrix()
        {
            _ModelViewMatrix = Matrix4.Identity;

            // The camera sits at z = 1 looking at the origin, inside the 1 to 1000 depth range set
            // by the projection.
            _ModelViewMatrix *= Matrix4.LookAt(0, 0, 1, 0, 0, 0, 0, 1, 0);

            // Moves the origin to the top-left corner; for an 800x480 window this is a shift of
            // (-400, -240). Integer division drops the half pixel on odd sizes.
            _ModelViewMatrix *= Matrix4.CreateTranslation((int) _ParentWindow.GetWidth()/-2,
                (int) _ParentWindow.GetHeight()/-2,
                0f);

            // The camera offset is subtracted, so a positive offset moves the scene left and up.
            _ModelViewMatrix *= Matrix4.CreateTranslation(-_PendingCameraOffset.X, -_PendingCameraOffset.Y, 0);
        }

        /// <summary>
        /// This is the main DB to VB/IB conversion function. Used by all dependant RE's
        /// </summary>
        /// <param name="currentSprite">the zerothElemenet</param>
        /// <param name="enumurator"></param>
        /// <returns>The next element that has not been worked on, this is a recursive function</returns>
        protected virtual Sprite BuildArrays(Sprite currentSprite, LinkedList<Sprite>.Enumerator enumurator)
        {
            // Fills the shared vertex, index, colour and texture-coordinate arrays from the
            // current sprite onward, recording an interval at every state change. It stops before
            // 15000 quads and returns the first sprite not yet added, so the caller can draw and
            // call again with the rest.
            var stockShader = Shaders.ShaderManager.GetStockShader();
            var bounds = _ParentWindow.GetScreenBounds();
            var acquiredPositions = 0;
            var acquiredColours = 0;
            var acquiredIndcies = 0;
            var acquiredQuads = 0;
            var acquiredTC = 0;
            do
            {
                // Sprites without a texture or outside the screen rectangle (x, y, x + width,
                // y + height) are skipped but still move the enumerator on.
                if (currentSprite.Texture != null && currentSprite.InternalShouldDraw((int) bounds.X, (int) bounds.Y,
                    (int) bounds.X + (int) bounds.Z, (int) bounds.Y + (int) bounds.W))
                {
                    //Quit loop if we are about to get filled up
                    if (acquiredQuads + currentSprite.QuadValue() >= 15000)
                    {
                        // The sprite that would overflow is not consumed; it comes back as the
                        // return value and starts the next batch.
                        break;
                    }

                    var shader = (currentSprite.GetCustomShader() ?? stockShader);

                    // A new interval is needed whenever texture, clip box or shader differ from
                    // the last one, since one draw call can use only one of each.
                    if (currentSprite.Texture.SourceTextureID != _LastBoundTexture ||
                        _LastClipperState != GenerateSpritesClippingBox(currentSprite) ||
                        _LastShaderState != shader)
                    {
                        _LastBoundTexture = currentSprite.Texture.SourceTextureID;
                        _LastClipperState = GenerateSpritesClippingBox(currentSprite);
                        _LastShaderState = shader;

                        // The interval starts at the quad count reached before this sprite's quads
                        // are added.
                        _RenderIntervals.Add(new RenderInterval(acquiredQuads,
                            currentSprite.Texture.SourceTextureID,
                            GenerateSpritesClippingBox(currentSprite), shader));
                    }

                    // The count is raised before appending, and the append calls move their own
                    // offsets by ref.
                    acquiredQuads += currentSprite.QuadValue();

                    currentSprite.AppendToVBO_VI(ref _VertexList, ref _IndexList, ref acquiredPositions,
                        ref acquiredIndcies);
                    currentSprite.AppendToVBO_C(ref _ColourList, ref acquiredColours);
                    currentSprite.AppendToVBO_TC(ref _TextureCoordinateList, ref acquiredTC);
                }

                if (!enumurator.MoveNext())
                {
                    // A closing interval marks the end of the data, using the last sprite's
                    // texture and clipper with the stock shader. If that sprite has no Texture,
                    // the last bound texture is used instead.
                    _RenderIntervals.Add(new RenderInterval(acquiredQuads,
                        currentSprite.Texture != null ? currentSprite.Texture.SourceTextureID : _LastBoundTexture,
                        GenerateSpritesClippingBox(currentSprite), stockShader));

                    // Null tells the caller that every sprite has been consumed.
                    currentSprite = null;
                    break;
                }

                currentSprite = enumurator.Current;
            } while (acquiredQuads < 15000);

            return currentSprite; //return nextElement
        }

        #region Texture Management

        /// <summary>
        /// Static, so every render engine and window shares these tables.
        /// </summary>
        protected static readonly Dictionary<int, int> _LoadedTextures = new Dictionary<int, int>();

        protected static readonly Dictionary<int, int> _TexturePruneHitList = new Dictionary<int, int>();

        /// <summary>
        /// Used together with the hit list, which counts draws per texture before pruning.
        /// </summary>
        protected static int _TexturePruneAfterDraws = 30;

        protected static bool _TexturePruningActive = true;

        #endregion
    }
}
