/*
 * Draws sprite lists with OpenGL ES 3.0 on Android by packing each sprite's quads into client-side
 * vertex, colour, texture-coordinate and index arrays and issuing one indexed draw per run of
 * quads that share a texture, clip box and shader. Render drives the frame in a fixed order: make
 * the context current, run PreRenderChecks, clear, compile shaders and push matrices, build and
 * draw batches, prune idle textures, swap, then release the context. Loaded GL textures, the
 * idle-frame counters and the texture memory total are static, so every instance shares them.
 * Textures are uploaded lazily by PrepareTexture and deleted by UnloadSourceTexture, either after
 * a run of unused frames or on pause.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using Kraken.Core.Assets;
using Kraken.Core.ErrorManagement;
using Kraken.Core.Events;
using static Kraken.Core.Events.Defined;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Shaders;
using Kraken.Core.Platform;
using static Kraken.Core.UsefulThings;
using OpenTK;
using OpenTK.Graphics;
using OpenTK.Graphics.ES30;
using OpenTK.Platform;
using Object = Kraken.Core.Object;
using Rect = Kraken.Core.Rect;
using GameLogic = Kraken.Core.GameLogic;

// Warning this is NOT a GenericRenderEngine derivative

namespace Kraken.Android.Graphics
{
    [Preserve(true)]
    public class RenderEngine : Kraken.Core.Graphics.RenderEngine
    {
        /// <summary>
        /// Per-quad sizes: 4 vertices times 2 floats, 6 indices for two triangles, 4 vertices times
        /// 4 colour bytes, and 4 vertices times 2 texture floats. Multiplied by the 15000-quad
        /// batch cap these give the array sizes allocated in PreRenderChecks.
        /// </summary>
        protected const int VERTPARTSPERQUAD = 8;
        protected const int INDEXPARTPERQUAD = 6;
        protected const int COLOURPARTPERQUAD = 16;
        protected const int TCPARTSPERQUAD = 8;

        [ThreadStatic] protected static StringBuilder _DebugRenderExplination;

        /// <summary>
        /// Running total of source texture bytes uploaded to the GPU, raised in PrepareTexture and
        /// lowered in UnloadSourceTexture.
        /// </summary>
        protected static int _AssignedTextureMemory;

        private static IWindowInfo _LastCurrent;
        private static IGraphicsContext _PrimaryContext;

        protected bool _BuffersBuilt;
        protected byte[] _ColourList;
        private bool _ContextConfigureRequired;
        protected ushort[] _IndexList;
        protected bool _IsCurrent;

        /// <summary>
        /// Batch boundaries for the current batch; each entry marks where a new texture, clip or
        /// shader run begins, plus a closing entry that marks where the last run ends.
        /// </summary>
        protected readonly List<RenderInterval> _RenderIntervals = new List<RenderInterval>();

        /// <summary>
        /// Texture, clip box and shader of the last interval opened, compared in BuildArrays to
        /// decide when a new interval must start.
        /// </summary>
        protected int _LastBoundTexture;
        protected Vector4 _LastClipperState;
        protected Shader _LastShaderState;

        /// <summary>
        /// Maps a source texture id to its GL texture name; an id missing here is generated and
        /// uploaded on its next PrepareTexture.
        /// </summary>
        protected static readonly Dictionary<int, int> _LoadedTextures = new Dictionary<int, int>();
        protected Matrix4 _ModelViewMatrix;

        protected Matrix4 _ProjectionMatrix;
        protected bool _ScissorActive;

        /// <summary>
        /// Frames since each loaded texture was last prepared, reset to 0 on use and raised once
        /// per rendered frame by PostRenderLogic.
        /// </summary>
        protected static readonly Dictionary<int, int> _TexturePruneHitList = new Dictionary<int, int>();
        /// <summary>
        /// A texture whose counter passes this value is unloaded; one last used in frame N reaches
        /// 61 at the end of frame N+60 and is deleted then.
        /// </summary>
        protected static int _TexturePruneAfterDraws = 60;
        protected static bool _TexturePruningActive = true;
        protected float[] _TextureCoordinateList;
        protected int _VboColorPointer;
        protected int _VboIndiciesPointer;
        protected int _VboTextureCoordinatesPointer;
        protected int _VboVertexPointer;
        protected float[] _VertexList;
        internal IGraphicsContext OpenGlContext;

        /// <summary>
        /// In non-debug builds a missing context is logged as critical and the instance is still
        /// built, just without a context.
        /// </summary>
        [Preserve(true)]
        internal RenderEngine(Core.Graphics.WindowInstance parentWindow, IGraphicsContext context = null)
        {
            _ParentWindow = parentWindow;

            try
            {
                if (context == null)
                {
                    throw new GraphicsException("Missing Context");
                }

                OpenGlContext = context;

                Logger.LogDebug("Render Engine Built at " + _ParentWindow.GetTargetSize().X + "x" +
                                _ParentWindow.GetTargetSize().Y + " Size: " +
                                _ParentWindow.GetTargetSize().Width + "x" + _ParentWindow.GetTargetSize().Height);

                SetVsync(true);

                _ContextConfigureRequired = true;
            }
            catch (Exception e)
            {
                Logger.Log(Logger.LogType.CRITICAL, Describe.DescribeException(e));
                if (GameLogic.GameCore.Debug)
                {
                    throw;
                }
            }
        }

        #region IRenderEngine

        /// <summary>
        /// Releases the context from the thread before disposing it; since _LoadedTextures is
        /// static, clearing it here drops the texture cache for every instance.
        /// </summary>
        [Preserve(true)]
        public override void Dispose()
        {
            _Disposed = true;

            if (OpenGlContext == null)
            {
                return;
            }

            try
            {
                OpenGlContext.MakeCurrent(null);
            }
            catch (Exception e)
            {
                Logger.Log(Logger.LogType.ERROR, e);
            }

            _RenderIntervals.Clear();
            _LoadedTextures.Clear();

            OpenGlContext.Dispose();
            OpenGlContext = null;
            _ParentWindow = null;
        }

        [Preserve(true)]
        public void SetVsync(bool state)
        {
            _TargetVsync = state;
        }

        [Preserve(true)]
        public bool IsVsync()
        {
            return _VsyncEnabled;
        }

        /// <summary>
        /// The offset is only stored; the next PreRenderChecks sees the flag and rebuilds the view
        /// matrix through UpdateViewport.
        /// </summary>
        [Preserve(true)]
        public void SetOffset(float x, float y)
        {
            _PendingCameraOffset = new Vector2(x, y);
            _PendingCameraOffsetSet = true;
        }

        [Preserve(true)]
        public void SetViewportDirty()
        {
            _ViewportDirty = true;
        }

        [Preserve(true)]
        public void SetClearColour(Colour newColour)
        {
            _ClearColour = newColour;
        }

        /// <summary>
        /// Skips the platform call when this context is already current on the thread.
        /// </summary>
        [Preserve(true)]
        internal override void MakeCurrent()
        {
            if (OpenGlContext.IsCurrent)
            {
                return;
            }

            AndroidGameView.Singleton.MakeCurrent();
        }

        [Preserve(true)]
        internal override void MakeNotCurrent()
        {
            _IsCurrent = false;

            AndroidGameView.Singleton.MakeNotCurrent();
        }

        /// <summary>
        /// Every exit path calls MakeNotCurrent, so the context is released even when nothing is
        /// drawn.
        /// </summary>
        [Preserve(true)]
        internal override void Render(LinkedList<Kraken.Core.Graphics.Sprites.Sprite> spritesToBeRendered)
        {
            MakeCurrent();

            if (!PreRenderChecks())
            {
                MakeNotCurrent();
                return;
            }

            Clear();

            // An empty list still presents the cleared frame but skips shader setup and texture
            // pruning, so idle counters do not advance on such frames.
            if (spritesToBeRendered.Count == 0)
            {
                SwapBuffers();
                MakeNotCurrent();
                return;
            }

            /* PRE RENDER PROCESSING */
            PreRenderLogic();

            /* MAIN RENDER PROCESSING */
            var enumurator = spritesToBeRendered.GetEnumerator();
            enumurator.MoveNext();
            var nextInRenderQueue = enumurator.Current;

            // Reset so the first drawable sprite always opens a new interval, even if its texture
            // matches the previous frame's.
            _LastBoundTexture = -1;
            while (nextInRenderQueue != null)
            {
                // Fills the arrays from the front and returns null when the list is exhausted, or
                // the sprite that would have overflowed the 15000-quad cap so the next pass starts
                // with it.
                nextInRenderQueue = BuildArrays(nextInRenderQueue, enumurator);

                PassDataToDevice();

                /* ACTUAL DRAW TO DEVICE */
                for (var T = 0; T < _RenderIntervals.Count - 1; T++)
                {
                    // Each interval is drawn up to the start of the next one. Example: intervals
                    // at quads 0 (texture A), 3 (texture B) and a closing one at 5 draw quads 0–2
                    // with A using 18 indices from offset 0, then quads 3–4 with B using 12
                    // indices from offset 18.
                    var drawFromQuad = _RenderIntervals[T].QuadCount;

                    // Runs before the empty-run check, so even a zero-length interval loads its
                    // texture and resets its idle counter.
                    PrepareTexture(_RenderIntervals[T].SourceTextureID); // Ensure textures are available

                    var drawToQuad = _RenderIntervals[T + 1].QuadCount;

                    var drawableQuads = drawToQuad - drawFromQuad;

                    if (drawableQuads == 0)
                    {
                        continue;
                    }

                    // Enables and sets the scissor when this interval has a clip box;
                    // PostDrawScissorStateCheck turns it off after the draw.
                    PreDrawScissorStateCheck(T, _ParentWindow.GetView(), _ParentWindow.GetWindowSize(),
                        _ParentWindow.GetWindowScaleX(), _ParentWindow.GetWindowScaleY());


                    var intervalSubArray = new ushort[drawableQuads * INDEXPARTPERQUAD];


                    // Pre Texture Bind Actions
                    _RenderIntervals[T].Shader.PreDraw(this);

                    // At this point all the 4 variables required have been defined and fed with data. (Vertices, Colours[Colors], Uvs (TexCoord), Indices)
                    // Begin shader section
                    _RenderIntervals[T].Shader.Bind(this, false); // Bind our shader
                    // The sampler reads unit 0, which is where PrepareTexture leaves the texture
                    // bound when called with its default unit.
                    GL.Uniform1(ShaderManager.GetVariableLocation(this, _RenderIntervals[T].Shader, "primaryTexture"),
                        0);


                    // Indices for this run start at QuadCount times 6 in the shared index array.
                    Array.Copy(_IndexList, _RenderIntervals[T].QuadCount * INDEXPARTPERQUAD, intervalSubArray, 0,
                        drawableQuads * INDEXPARTPERQUAD);

                    GL.DrawElements(PrimitiveType.Triangles, drawableQuads * INDEXPARTPERQUAD,
                        DrawElementsType.UnsignedShort,
                        intervalSubArray);

                    PostDrawScissorStateCheck();
                }

                // Intervals belong to one batch only; the next BuildArrays pass rewrites the
                // arrays from index 0.
                _RenderIntervals.Clear();
            }

            // Ages every loaded texture by one frame and unloads the stale ones before presenting.
            PostRenderLogic();
            SwapBuffers();

            MakeNotCurrent();
        }

        /// <summary>
        /// Binds the GL texture for a source id, creating and uploading it on first use; for a
        /// non-zero unit the active unit is switched for the bind and set back to unit 0
        /// afterwards.
        /// </summary>
        [Preserve(true)]
        internal override void PrepareTexture(int id, int textureUnit = 0)
        {
            if (textureUnit != 0)
            {
                GL.ActiveTexture(TextureUnit.Texture0 + textureUnit);
            }

            // Marks the texture as used this frame so PostRenderLogic will not prune it.
            if (_TexturePruningActive)
            {
                if (_TexturePruneHitList.ContainsKey(id))
                {
                    _TexturePruneHitList[id] = 0;
                }
                else
                {
                    _TexturePruneHitList.Add(id, 0);
                }
            }

            if (_LoadedTextures.ContainsKey(id)) // Already exists
            {
                GL.BindTexture(All.Texture2D, _LoadedTextures[id]);
            }
            else // Need to build
            {
                var loadedTexture = GL.GenTexture();
                GL.BindTexture(All.Texture2D, loadedTexture);

                // Linear filtering and edge clamping apply to every texture created here, set
                // while the new texture is bound.
                GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMinFilter, (float) All.Linear);
                GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMagFilter, (float) All.Linear);
                GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureWrapS,
                    (float) All.ClampToEdge);
                GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureWrapT,
                    (float) All.ClampToEdge);

                var currentTexturePack = TextureManager.GetSourceTexture(id);

                if (currentTexturePack.Compressed)
                {
                    Compress2DTextureImage(currentTexturePack);
                }
                else
                {
                    Texture2DImage(currentTexturePack);
                }

                // Counts the source data length, so a compressed texture adds its compressed size.
                _AssignedTextureMemory += currentTexturePack.Data.Length;

                _LoadedTextures.Add(id, loadedTexture);
            }

            if (textureUnit != 0)
            {
                GL.ActiveTexture(TextureUnit.Texture0);
            }
        }

        /// <summary>
        /// No-op for ids that are not loaded; memory is only subtracted when the source texture can
        /// still be fetched, and the id is dropped from the idle counters as well.
        /// </summary>
        [Preserve(true)]
        internal override void UnloadSourceTexture(int id)
        {
            if (_LoadedTextures.ContainsKey(id))
            {
                Logger.LogDebug($"Unloading Texture {id}");

                var sourceTexture = TextureManager.GetSourceTexture(id);

                if (sourceTexture != null)
                {
                    Logger.LogDebug($"Adjusting assigned memory due to unloading {id}");
                    _AssignedTextureMemory -= sourceTexture.Data.Length;
                }

                GL.DeleteTexture(_LoadedTextures[id]);
                _LoadedTextures.Remove(id);
                _TexturePruneHitList.Remove(id);
            }
        }

        public void PauseUnloadTextures()
        {
            // Iterates a snapshot because UnloadSourceTexture removes entries from the dictionary.
            // Textures reload on demand, and PreRenderLogic compiles any shader that reports
            // itself uncompiled.
            foreach (var item in _LoadedTextures.ToList())
            {
                UnloadSourceTexture(item.Key);
            }

            ShaderManager.DeleteAllShaders(this);
        }

        /// <summary>
        /// Orthographic projection over the target size, flipped in Y. With the view translation by
        /// half the size, world x 0..1280 maps to -1..+1 for a 1280-wide target, and world y 0
        /// lands at the top edge instead of the bottom.
        /// </summary>
        [Preserve(true)]
        public void CalculateProjectionMatrix()
        {
            _ProjectionMatrix = Matrix4.Identity;
            _ProjectionMatrix *=
                Matrix4.CreateOrthographic((int) _ParentWindow.GetTargetSize().Width,
                    (int) _ParentWindow.GetTargetSize().Height, 1f, 1000f);
            _ProjectionMatrix *= Matrix4.CreateScale(1f, -1f, 1f);
        }

        /// <summary>
        /// A point (x, y) ends up at (x - W/2 - offsetX, y - H/2 - offsetY), which the projection
        /// then maps to clip space.
        /// </summary>
        [Preserve(true)]
        public void CalculateViewMatrix()
        {
            _ModelViewMatrix = Matrix4.Identity;
            _ModelViewMatrix *= Matrix4.LookAt(0f, 0f, 1f, 0f, 0f, 0f, 0f, 1f, 0f);
            // The width and height are truncated to int before halving, so a width of 1281 shifts
            // by 640.
            _ModelViewMatrix *= Matrix4.CreateTranslation(
                -((int) _ParentWindow.GetTargetSize().Width / 2),
                -((int) _ParentWindow.GetTargetSize().Height / 2), 0f);
            _ModelViewMatrix *= Matrix4.CreateTranslation(-_PendingCameraOffset.X, -_PendingCameraOffset.Y, 0f);
        }

        /* INTERNAL */

        [Preserve(true)]
        private Kraken.Core.Graphics.Sprites.Sprite BuildArrays(Kraken.Core.Graphics.Sprites.Sprite currentSprite,
            LinkedList<Kraken.Core.Graphics.Sprites.Sprite>.Enumerator enumurator)
        {
            // Packs sprites into the four arrays from index 0, opening a RenderInterval whenever
            // texture, clip box or shader changes, until the list ends or adding a sprite would
            // reach 15000 quads.
            var stockShader = ShaderManager.GetStockShader();
            Rect targetSize = _ParentWindow.GetTargetSize();
            int vI = 0, cI = 0, iI = 0, tI = 0, quads = 0;

            do
            {
                if (currentSprite == null)
                {
                    break;
                }

                // Sprites with no texture, or that report they should not draw inside the target
                // rectangle, add no quads.
                if (currentSprite.Texture != null && currentSprite.InternalShouldDraw((int) targetSize.X, (int) targetSize.Y,
                    (int) targetSize.X + (int) targetSize.Width,
                    (int) targetSize.Y + (int) targetSize.Height))
                {
                    // Exit if we can't draw more quads
                    if (quads + currentSprite.QuadValue() >= 15000)
                    {
                        // Leaves currentSprite pointing at the sprite that did not fit, which the
                        // caller passes back for the next batch; no closing interval is added on
                        // this path.
                        break;
                    }

                    var targetShader = currentSprite.GetCustomShader() ?? stockShader;

                    // A difference in texture, clip box or shader starts a new run at the current
                    // quad count.
                    if (currentSprite.Texture.SourceTextureID != _LastBoundTexture ||
                        _LastClipperState != GenerateSpritesClippingBox(currentSprite) ||
                        _LastShaderState != targetShader) //Compare to possibly last texture
                    {
                        _LastBoundTexture = currentSprite.Texture.SourceTextureID;
                        _LastClipperState = GenerateSpritesClippingBox(currentSprite);
                        _LastShaderState = targetShader;
                        _RenderIntervals.Add(new RenderInterval(quads, currentSprite.Texture.SourceTextureID,
                            GenerateSpritesClippingBox(currentSprite), targetShader));
                    }

                    // The quad count is advanced before appending, but the intervals already
                    // recorded the starting count, so each run starts at the right offset.
                    quads += currentSprite.QuadValue();

                    currentSprite.AppendToVBO_VI(ref _VertexList, ref _IndexList, ref vI, ref iI);
                    currentSprite.AppendToVBO_C(ref _ColourList, ref cI);
                    currentSprite.AppendToVBO_TC(ref _TextureCoordinateList, ref tI);
                }

                if (!enumurator.MoveNext())
                {
                    // This closing interval is the end marker that the draw loop reads as the
                    // upper bound of the last run. Only its QuadCount matters; the texture, clip
                    // and stock shader are recorded but never drawn with. If that sprite has no
                    // Texture, the last bound texture is used instead.
                    _RenderIntervals.Add(new RenderInterval(quads, currentSprite.Texture != null ? currentSprite.Texture.SourceTextureID : _LastBoundTexture,
                        GenerateSpritesClippingBox(currentSprite), stockShader));
                    currentSprite = null;
                    break;
                }

                currentSprite = enumurator.Current;
            } while (quads < 15000);

            return currentSprite;
        }

        #endregion

        #region Kraken

        /// <summary>
        /// Swapping in a new context flags reconfiguration, so the next Render resets the texture
        /// cache, viewport, render state and arrays.
        /// </summary>
        [Preserve(true)]
        public void SetGraphicsContext(Core.Graphics.WindowInstance parentWindow, object context)
        {
            _ParentWindow = parentWindow;
            OpenGlContext = (IGraphicsContext) context;
            _ContextConfigureRequired = true;

            if (GameLogic.GameCore.Debug)
            {
                Logger.LogDebug("Graphics Device Set");
            }

            if (GameLogic.GameCore.Debug)
            {
                Logger.LogDebug("OpenGL " + GL.GetString(StringName.Version));
            }
        }

        /// <summary>
        /// Forces ConfigureContext on the next Render, which also reallocates the arrays and
        /// forgets loaded texture names.
        /// </summary>
        public void SetContextConfigDirty()
        {
            _ContextConfigureRequired = true;
        }

        /// <summary>
        /// Compiles any uncompiled shader, binds the stock shader and pushes the current projection
        /// and view matrices into every shader before drawing.
        /// </summary>
        [Preserve(true)]
        private void PreRenderLogic()
        {
            var stockShader = ShaderManager.GetStockShader();

            foreach (var shader in
                from shader in ShaderManager.GetShaders()
                where !shader.IsCompiled(this)
                select shader)
            {
                shader.Compile(this);
            }

            stockShader.Bind(this, false); // Bind our shader program with the 3 shaders attached.
            stockShader.PreDraw(this);

            // Attribute locations come from the stock shader only and PassDataToDevice uses them
            // for every interval's shader.
            _VboVertexPointer = ShaderManager.GetAttribLocation(this, stockShader, "a_Position");
            _VboColorPointer = ShaderManager.GetAttribLocation(this, stockShader, "a_Color");
            _VboTextureCoordinatesPointer =
                ShaderManager.GetAttribLocation(this, stockShader, "a_TexCoordinate");

            foreach (var shader in ShaderManager.GetShaders())
            {
                shader.SetVariable("u_PMatrix", _ProjectionMatrix);
                shader.SetVariable("u_MVMatrix", _ModelViewMatrix);
            }
        }

        /// <summary>
        /// Raises each texture's idle count and unloads those over the threshold; the key snapshot
        /// allows UnloadSourceTexture to remove entries during the loop.
        /// </summary>
        [Preserve(true)]
        private void PostRenderLogic()
        {
            if (!_TexturePruningActive)
            {
                return;
            }

            foreach (var texture in _TexturePruneHitList.Keys.ToList())
            {
                _TexturePruneHitList[texture]++;

                if (_TexturePruneHitList[texture] > _TexturePruneAfterDraws)
                {
                    UnloadSourceTexture(texture);
                }
            }
        }

        /// <summary>
        /// Uploads source data as ETC2 RGBA8 with EAC alpha, using the data length as the
        /// compressed image size.
        /// </summary>
        [Preserve(true)]
        private static void Compress2DTextureImage(TextureManager.SourceTexture currentTexturePack)
        {
            GL.CompressedTexImage2D(TextureTarget2d.Texture2D, 0, CompressedInternalFormat.CompressedRgba8Etc2Eac,
                currentTexturePack.Width, currentTexturePack.Height, 0, currentTexturePack.Data.Length,
                currentTexturePack.Data);
        }

        [Preserve(true)]
        private static void Texture2DImage(TextureManager.SourceTexture currentTexturePack)
        {
            GL.TexImage2D(TextureTarget2d.Texture2D, 0, TextureComponentCount.Rgba, currentTexturePack.Width,
                currentTexturePack.Height, 0, PixelFormat.Rgba, PixelType.UnsignedByte, currentTexturePack.Data);
        }

        /// <summary>
        /// Vector4.Zero stands for no clipping; otherwise width and height are widened by 1, so a
        /// clip of 99x49 becomes 100x50.
        /// </summary>
        [Preserve(true)]
        protected Vector4 GenerateSpritesClippingBox(Kraken.Core.Graphics.Sprites.Sprite sprite)
        {
            if (!sprite.GetClipperState())
            {
                return Vector4.Zero;
            }

            return new Vector4(sprite.ClipRectX, sprite.ClipRectY, sprite.ClipRectWidth + 1,
                sprite.ClipRectHeight + 1);
        }

        [Preserve(true)]
        public int GetAssignedTextureMemory()
        {
            return _AssignedTextureMemory;
        }

        /// <summary>
        /// Presents nothing while window 0 is paused or the platform layer reports blocked;
        /// failures are logged as warnings instead of thrown.
        /// </summary>
        [Preserve(true)]
        private void SwapBuffers()
        {
            try
            {
                if (GraphicsManager.GetWindow(0).IsPaused())
                {
                    return;
                }

                if (OpenGlContext != null && !PalGateway.ActivePal.IsBlocked())
                {
                    AndroidGameView.Singleton.SwapBuffers();
                }
            }
            catch (Exception e)
            {
                Logger.Log(Logger.LogType.WARNING, e);
            }
        }

        /// <summary>
        /// Points the three attributes at the client-side arrays, tightly packed with stride 0, so
        /// each batch's draws read straight from them.
        /// </summary>
        [Preserve(true)]
        private void PassDataToDevice()
        {
            GL.VertexAttribPointer(_VboVertexPointer, 2, VertexAttribPointerType.Float, false, 0,
                _VertexList);
            GL.EnableVertexAttribArray(_VboVertexPointer);

            // Colours are four bytes per vertex, not normalised, so the shader receives values
            // from 0 to 255.
            GL.VertexAttribPointer(_VboColorPointer, 4, VertexAttribPointerType.UnsignedByte, false, 0,
                _ColourList);
            GL.EnableVertexAttribArray(_VboColorPointer);

            GL.VertexAttribPointer(_VboTextureCoordinatesPointer, 2, VertexAttribPointerType.Float, false,
                0, _TextureCoordinateList);
            GL.EnableVertexAttribArray(_VboTextureCoordinatesPointer);
        }

        /// <summary>
        /// Returns false only when there is no context; otherwise applies pending configuration,
        /// viewport changes and the one-time array allocation.
        /// </summary>
        [Preserve(true)]
        private bool PreRenderChecks()
        {
            if (_ContextConfigureRequired)
            {
                if (GameLogic.GameCore.Debug)
                {
                    Logger.LogDebug("Context Configuration Required");
                }

                ConfigureContext();

                if (GameLogic.GameCore.Debug)
                {
                    Logger.LogDebug("Context Configuration Complete");
                }
            }

            if (OpenGlContext == null)
            {
                return false;
            }

            if (_PendingCameraOffsetSet || _ViewportDirty)
            {
                UpdateViewport();
            }

            if (!_BuffersBuilt)
            {
                if (GameLogic.GameCore.Debug)
                {
                    Logger.LogDebug("Buffer Building Required");
                }

                _BuffersBuilt = true;

                // 15000 quads times 8 floats, 6 indices, 16 colour bytes and 8 texture floats give
                // these sizes; 60000 vertices also stay within the ushort index range.
                _VertexList = new float[120000];
                _IndexList = new ushort[90000];
                _ColourList = new byte[240000];
                _TextureCoordinateList = new float[120000];

                if (GameLogic.GameCore.Debug)
                {
                    Logger.LogDebug("Buffer Building Completed");
                }
            }

            return true;
        }

        /// <summary>
        /// Resets per-context state and sets fixed render state: alpha blending on, depth and
        /// stencil tests off.
        /// </summary>
        [Preserve(true)]
        private void ConfigureContext()
        {
            // Loaded texture names are forgotten, not deleted, so each texture is generated and
            // uploaded again on its next PrepareTexture.
            _RenderIntervals.Clear();
            _LoadedTextures.Clear();

            if (GameLogic.GameCore.Debug)
            {
                Logger.LogDebug("Configuring Context");
            }

            _BuffersBuilt = false;
            _ContextConfigureRequired = false;
            // Starting the camera at the target's origin makes world point (X, Y) map to the
            // top-left corner.
            _PendingCameraOffset.X = _ParentWindow.GetTargetSize().X;
            _PendingCameraOffset.Y = _ParentWindow.GetTargetSize().Y;

            UpdateViewport();

            if (GameLogic.GameCore.Debug)
            {
                Logger.LogDebug("Setting Render State");
            }

            GL.Enable(EnableCap.Blend);
            GL.Disable(EnableCap.DepthTest);
            GL.Disable(EnableCap.StencilTest);
            // Colour uses standard source-over blending, while destination alpha accumulates as
            // source alpha plus destination alpha.
            GL.BlendFuncSeparate(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.OneMinusSrcAlpha,
                BlendingFactorSrc.SrcAlpha, BlendingFactorDest.One);
            GL.BlendEquation(BlendEquationMode.FuncAdd);

            if (GameLogic.GameCore.Debug)
            {
                Logger.LogDebug("Clearing back buffer");
            }

            // The clear runs before the clear colour is set here; Clear sets the colour again
            // every frame.
            GL.Clear(ClearBufferMask.ColorBufferBit | ClearBufferMask.DepthBufferBit);
            GL.ClearColor(_ClearColour.R, _ClearColour.G, _ClearColour.B, _ClearColour.A);
        }

        /// <summary>
        /// Debug builds always clear to transparent black for every known game mode; any other mode
        /// throws.
        /// </summary>
        [Preserve(true)]
        private void Clear()
        {
            if (GameLogic.GameCore.Debug)
            {
                switch (GameLogic.GameCore.CurrentGameMode)
                {
                    case GameLogic.GameCore.GameMode.ANDROID:
                    case GameLogic.GameCore.GameMode.IOS:
                        GL.ClearColor(0f, 0f, 0f, 0f);
                        break;
                    case GameLogic.GameCore.GameMode.DESKTOP:
                    case GameLogic.GameCore.GameMode.VIDEOBET:
                        GL.ClearColor(0f, 0f, 0f, 0f);
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
            else
            {
                GL.ClearColor(_ClearColour.R, _ClearColour.G, _ClearColour.B, _ClearColour.A);
            }

            GL.Clear(ClearBufferMask.ColorBufferBit);
        }

        /// <summary>
        /// Scissor is switched off after every draw so the next interval starts unclipped unless it
        /// has its own clip box.
        /// </summary>
        [Preserve(true)]
        private void PostDrawScissorStateCheck()
        {
            if (!_ScissorActive)
            {
                return;
            }

            GL.Disable(All.ScissorTest);
            _ScissorActive = false;
        }

        /// <summary>
        /// Applies the view rectangle, rebuilds both matrices and raises ViewPortChanged.
        /// </summary>
        [Preserve(true)]
        private void UpdateViewport()
        {
            Logger.LogDebug("Updating Viewport");

            // Flags are cleared before the context check, so a pending update is dropped when the
            // context is null.
            _ViewportDirty = false;
            _PendingCameraOffsetSet = false;

            if (OpenGlContext == null)
            {
                if (GameLogic.GameCore.Debug)
                {
                    Logger.LogDebug("Updating Viewport failed as context null");
                }

                return;
            }

            GL.Viewport((int) _ParentWindow.GetViewOffset().X, (int) _ParentWindow.GetViewOffset().Y,
                (int) _ParentWindow.GetViewWidth(), (int) _ParentWindow.GetViewHeight());

            if (GameLogic.GameCore.Debug)
            {
                Logger.Log(Logger.LogType.DEBUG,
                    "Render Engine Viewport TriggerPositionUpdate " + (int) _ParentWindow.GetViewWidth() + "x" +
                    (int) _ParentWindow.GetViewHeight());
            }


            if (GameLogic.GameCore.Debug)
            {
                Logger.Log(Logger.LogType.DEBUG, "CalculatingViewMatrix");
            }

            CalculateViewMatrix();

            if (GameLogic.GameCore.Debug)
            {
                Logger.Log(Logger.LogType.DEBUG, "CalculateProjectionMatrix");
            }

            CalculateProjectionMatrix();

            EventsService.TriggerEvent(Kraken.Core.Events.Defined.Graphics.ViewPortChanged, this);
        }

        /// <summary>
        /// Converts an interval's clip box from view units into window pixels for the scissor test.
        /// </summary>
        [Preserve(true)]
        private void PreDrawScissorStateCheck(int T, Rect viewRect, Rect windowRect,
            float windowScaleX, float windowScaleY)
        {
            if (_RenderIntervals[T].Clipper != Vector4.Zero)
            {
                if (!_ScissorActive)
                {
                    GL.Enable(EnableCap.ScissorTest);
                    _ScissorActive = true;
                }

                // GL measures scissor Y from the bottom. With window Y 0, height 720, view origin
                // 0, scale 1 and clip (10, 20, 100, 50), the box is x 10, y 720 - (20 + 50) = 650,
                // width 100, height 50.
                GL.Scissor(
                    (int) (viewRect.X + _RenderIntervals[T].Clipper.X * windowScaleX),
                    (int) (windowRect.Y + windowRect.Height - viewRect.Y - (_RenderIntervals[T].Clipper.Y +
                                                                            _RenderIntervals[T].Clipper.W) *
                           windowScaleY),
                    (int) (_RenderIntervals[T].Clipper.Z * windowScaleX),
                    (int) (_RenderIntervals[T].Clipper.W *
                           windowScaleY)); // Window command so calculate in terms of that
            }
            else if (_ScissorActive)
            {
                GL.Disable(EnableCap.ScissorTest);
                _ScissorActive = false;
            }
        }

        #endregion


        /// <summary>
        /// One run of quads: QuadCount is the batch quad index where the run starts, drawn with the
        /// given texture, clip box and shader.
        /// </summary>
        [Preserve(true)]
        public struct RenderInterval
        {
            internal int QuadCount;
            internal int SourceTextureID;
            internal Vector4 Clipper;
            internal Shader Shader;

            internal RenderInterval(int quadCount, int sourceTextureID, Vector4 clipper, Shader shader)
            {
                QuadCount = quadCount;
                SourceTextureID = sourceTextureID;
                Clipper = clipper;
                Shader = shader;
            }
        }
    }
}
