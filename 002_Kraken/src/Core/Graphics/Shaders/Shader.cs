/*
 * Provides the shader base class, the backend contract that compiles and feeds GPU programs, a
 * static facade over that backend, and a plain textured shader. ShaderManager holds one
 * ShaderHandler, created by reflection from SystemTypes.ShaderHandler in StaticInit. Nearly every
 * call on ShaderManager or on a Shader is forwarded to that instance, so StaticInit must run
 * before any shader is constructed, and shaders cannot be used after StaticDispose. Each Shader
 * registers itself with the update service and the handler on construction, and unregisters on
 * Dispose. Programs are tracked per RenderEngine in ProgramIDs. The handler builds them from
 * sources that carry its version string in front.
 */
using Kraken.Core.Graphics.Sprites;
using OpenTK;
using System;
using System.Collections.Generic;
using System.Linq;
using Kraken.Core.Assets;
using Kraken.Core.GameLogic;
using Kraken.Core.Interfaces;
using static Kraken.Core.UsefulThings;

namespace Kraken.Core.Graphics.Shaders
{
    public abstract class Shader : Object, IUpdateable
    {
        public abstract void Update(TimeSpan timeSinceUpdate);

        internal Dictionary<string, int> Variables
        {
            get;
            set;
        } = new Dictionary<string, int>();

        /// <summary>
        /// Holds one program ID per render engine. An entry of 0, or no entry at all, means the
        /// shader is not compiled for that engine, which is what IsCompiled checks.
        /// </summary>
        internal Dictionary<RenderEngine, int> ProgramIDs
        {
            get;
        } = new Dictionary<RenderEngine, int>();

        /// <summary>
        /// Registration dereferences the manager's handler, so constructing any shader before
        /// ShaderManager.StaticInit, or after StaticDispose, throws a NullReferenceException.
        /// </summary>
        protected Shader()
        {
            UpdateService.RegisterUpdateableObject(this);
            ShaderManager.RegisterShader(this);
        }

        public virtual bool CanUpdate()
        {
            return true;
        }

        protected abstract string GetVertexSource();
        protected abstract string GetFragmentSource();

        /// <summary>
        /// The version string comes first, so any precision statement a subclass adds follows it.
        /// </summary>
        internal string InternalGetVertexSource()
        {
            return ShaderManager.GetActiveShaderHandler().GetShaderVersionString() + GetVertexSource();
        }

        internal string InternalGetFragmentSource()
        {
            return ShaderManager.GetActiveShaderHandler().GetShaderVersionString() + GetFragmentSource();
        }

        internal bool Compile(RenderEngine engine)
        {
            return ShaderManager.GetActiveShaderHandler().Compile(engine, this);
        }

        /// <summary>
        /// Returns false both when the engine has never been seen and when its stored ID is 0.
        /// </summary>
        internal bool IsCompiled(RenderEngine engine)
        {
            if (!ProgramIDs.ContainsKey(engine))
            {
                return false;
            }

            return ProgramIDs[engine] != 0;
        }

        protected int GetVariableLocation(RenderEngine engine, string name)
        {
            return ShaderManager.GetActiveShaderHandler().GetVariableLocation(engine, this, name);
        }

        /// <summary>
        /// This overload and the other engine-less ones apply the value on every engine that has an
        /// entry in ProgramIDs. Before the shader has an entry for any engine, they do nothing.
        /// </summary>
        public void SetVariable(string name, float x)
        {
            foreach (var engine in ProgramIDs.Keys)
            {
                ShaderManager.GetActiveShaderHandler().SetVariable(engine, this, name, x);
            }
        }

        public void SetVariable(string name, float x, float y)
        {
            foreach (var engine in ProgramIDs.Keys)
            {
                ShaderManager.GetActiveShaderHandler().SetVariable(engine, this, name, x, y);
            }
        }

        public void SetVariable(string name, float x, float y, float z)
        {
            foreach (var engine in ProgramIDs.Keys)
            {
                ShaderManager.GetActiveShaderHandler().SetVariable(engine, this, name, x, y, z);
            }
        }

        public void SetVariable(string name, float x, float y, float z, float w)
        {
            foreach (var engine in ProgramIDs.Keys)
            {
                ShaderManager.GetActiveShaderHandler().SetVariable(engine, this, name, x, y, z, w);
            }
        }

        public void SetVariable(string name, Matrix4 matrix)
        {
            foreach (var engine in ProgramIDs.Keys)
            {
                ShaderManager.GetActiveShaderHandler().SetVariable(engine, this, name, matrix);
            }
        }

        /// <summary>
        /// Unlike the other matrix overload, this one targets only the given engine.
        /// </summary>
        public void SetVariable(RenderEngine re, string name, Matrix4 matrix)
        {
            ShaderManager.GetActiveShaderHandler().SetVariable(re, this, name, matrix);
        }

        public void SetVariable(string name, Vector2 vector)
        {
            SetVariable(name, vector.X, vector.Y);
        }

        public void SetVariable(string name, Vector3 vector)
        {
            SetVariable(name, vector.X, vector.Y, vector.Z);
        }

        public void SetVariable(string name, Vector4 vector)
        {
            SetVariable(name, vector.X, vector.Y, vector.Z, vector.W);
        }

        /// <summary>
        /// Each channel is divided by 255, so a channel of 128 becomes about 0.502 and 255 becomes
        /// 1.0.
        /// </summary>
        public void SetVariable(string name, Colour color)
        {
            SetVariable(name, color.R / 255f, color.G / 255f, color.B / 255f, color.A / 255f);
        }

        public void Bind(RenderEngine engine, bool triggerPreDraw = false)
        {
            ShaderManager.GetActiveShaderHandler().Bind(engine, this, triggerPreDraw);
        }

        public enum Type
        {
            VERTEX = 1,
            FRAGMENT = 2
        }

        /// <summary>
        /// Unregisters first, then deletes the program on each engine. The keys are copied with
        /// ToList so the loop stays valid if DeleteShader removes entries from ProgramIDs.
        /// </summary>
        public override void Dispose()
        {
            _Disposed = true;
            ShaderManager.UnRegisterShader(this);
            UpdateService.UnRegisterUpdateableObject(this);
            foreach (var engine in ProgramIDs.Keys.ToList())
            {
                ShaderManager.GetActiveShaderHandler().DeleteShader(engine, this);
            }
        }

        /// <summary>
        /// Subclasses upload their per-draw uniforms here through ShaderManager.SetVariable, as the
        /// HSV and masking shaders do.
        /// </summary>
        public abstract void PreDraw(RenderEngine engine);

        public static bool IsSupported()
        {
            return ShaderManager.GetActiveShaderHandler().IsSupported();
        }
    }

    /// <summary>
    /// Contract for the graphics backend. ShaderManager creates the one instance through Activator
    /// with no constructor arguments.
    /// </summary>
    [Preserve(AllMembers = true)]
    internal abstract class ShaderHandler
    {
        public abstract bool IsSupported();
        public abstract bool Compile(RenderEngine engine, Shader shader);
        public abstract int GetVariableLocation(RenderEngine engine, Shader shader, string name);
        public abstract int GetAttribLocation(RenderEngine engine, Shader shader, string name);
        public abstract void SetVariable(RenderEngine engine, Shader shader, string name, int x);
        public abstract void SetVariable(RenderEngine engine, Shader shader, string name, float x);
        public abstract void SetVariable(RenderEngine engine, Shader shader, string name, float x, float y);
        public abstract void SetVariable(RenderEngine engine, Shader shader, string name, float x, float y, float z);
        public abstract void SetVariable(RenderEngine engine, Shader shader, string name, float x, float y, float z, float w);
        public abstract void SetVariable(RenderEngine engine, Shader shader, string name, Matrix4 matrix);
        public abstract void SetVariable(RenderEngine engine, Shader shader, string name, Texture texture, int textureUnit);

        public abstract void Bind(RenderEngine engine, Shader shader, bool triggerPreDraw = false);
        public abstract void DeleteShader(RenderEngine engine, Shader shader);

        /// <summary>
        /// Put in front of every vertex and fragment source by Shader.InternalGetVertexSource and
        /// InternalGetFragmentSource.
        /// </summary>
        internal abstract string GetShaderVersionString();
        public abstract StockShader GetStockShader();
        public abstract StockShader CreateStockShader();
        public abstract HsvShader CreateHsvShader();
        public abstract MaskingShader CreateMaskingShader(Texture texture, Sprite parentSprite);

        public abstract IReadOnlyCollection<Shader> GetShaders();

        /// <summary>
        /// The registry is list-backed: registering the same shader twice stores it twice, and each
        /// UnRegisterShader call removes one occurrence.
        /// </summary>
        internal virtual void RegisterShader(Shader shader)
        {
            _ActiveShaders.Add(shader);
        }

        internal virtual void UnRegisterShader(Shader shader)
        {
            _ActiveShaders.Remove(shader);
        }

        protected readonly List<Shader> _ActiveShaders = new List<Shader>();
    }

    public static class ShaderManager
    {
        /// <summary>
        /// Null until StaticInit and again after StaticDispose. Every forwarding method below
        /// dereferences it.
        /// </summary>
        private static ShaderHandler _ActiveShaderHandler;

        /// <summary>
        /// Creates the handler only once; repeated calls keep the existing instance until
        /// StaticDispose clears it.
        /// </summary>
        internal static void StaticInit()
        {
            if (_ActiveShaderHandler == null)
            {
                _ActiveShaderHandler = (ShaderHandler)Activator.CreateInstance(SystemTypes.ShaderHandler);
            }
        }

        /// <summary>
        /// Only drops the reference; this method deletes none of the shaders or programs the old
        /// handler knew about.
        /// </summary>
        internal static void StaticDispose()
        {
            _ActiveShaderHandler = null;
        }

        internal static ShaderHandler GetActiveShaderHandler()
        {
            return _ActiveShaderHandler;
        }

        public static int GetVariableLocation(RenderEngine engine, Shader shader, string name)
        {
            return _ActiveShaderHandler.GetVariableLocation(engine, shader, name);
        }

        public static int GetAttribLocation(RenderEngine engine, Shader shader, string name)
        {
            return _ActiveShaderHandler.GetAttribLocation(engine, shader, name);
        }

        public static StockShader GetStockShader()
        {
            return _ActiveShaderHandler.GetStockShader();
        }

        public static StockShader CreateStockShader()
        {
            return _ActiveShaderHandler.CreateStockShader();
        }

        public static MaskingShader CreateMaskingShader(Texture texture, Sprite parentSprite)
        {
            return _ActiveShaderHandler.CreateMaskingShader(texture, parentSprite);
        }

        public static HsvShader CreateHsvShader()
        {
            return _ActiveShaderHandler.CreateHsvShader();
        }

        internal static IEnumerable<Shader> GetShaders()
        {
            return _ActiveShaderHandler.GetShaders();
        }

        /// <summary>
        /// Deletes every shader's program on the engine, e.g. when its textures are unloaded on pause.
        /// </summary>
        public static void DeleteAllShaders(RenderEngine engine)
        {
            // The shader list is copied first, so the loop does not depend on the handler's
            // collection staying unchanged while programs are deleted. The shaders stay
            // registered; only their programs for this engine go to DeleteShader.
            foreach (var shader in _ActiveShaderHandler.GetShaders().ToList())
            {
                _ActiveShaderHandler.DeleteShader(engine, shader);
            }
        }

        internal static void RegisterShader(Shader shader)
        {
            _ActiveShaderHandler.RegisterShader(shader);
        }

        internal static void UnRegisterShader(Shader shader)
        {
            _ActiveShaderHandler.UnRegisterShader(shader);
        }

        public static void SetVariable(RenderEngine engine, Shader shader, string name, int x)
        {
            _ActiveShaderHandler.SetVariable(engine, shader, name, x);
        }

        public static void SetVariable(RenderEngine engine, Shader shader, string name, float x)
        {
            _ActiveShaderHandler.SetVariable(engine, shader, name, x);
        }

        public static void SetVariable(RenderEngine engine, Shader shader, string name, float x, float y)
        {
            _ActiveShaderHandler.SetVariable(engine, shader, name, x, y);
        }

        public static void SetVariable(RenderEngine engine, Shader shader, string name, float x, float y, float z)
        {
            _ActiveShaderHandler.SetVariable(engine, shader, name, x, y, z);
        }

        public static void SetVariable(RenderEngine engine, Shader shader, string name, float x, float y, float z, float w)
        {
            _ActiveShaderHandler.SetVariable(engine, shader, name, x, y, z, w);
        }

        public static void SetVariable(RenderEngine engine, Shader shader, string name, Matrix4 matrix)
        {
            _ActiveShaderHandler.SetVariable(engine, shader, name, matrix);
        }

        public static void SetVariable(RenderEngine engine, Shader shader, string name, Texture texture, int textureUnit)
        {
            _ActiveShaderHandler.SetVariable(engine, shader, name, texture, textureUnit);
        }
    }

    /// <summary>
    /// Default program: the texture sample multiplied by the vertex colour. It has no uniforms of
    /// its own, so PreDraw and Update are empty.
    /// </summary>
    public class StockShader : Shader
    {
        protected override string GetVertexSource()
        {
            return @"
uniform mat4 u_PMatrix; 
uniform mat4 u_MVMatrix;

attribute vec4 a_Position;      // Per-vertex position information we will pass in.
attribute vec4 a_Color;         // Per-vertex color information we will pass in.
attribute vec2 a_TexCoordinate; // Per-vertex texture coordinate information we will pass in.

varying vec3 v_Position;        // This will be passed into the fragment shader.
varying vec4 v_Color;           // This will be passed into the fragment shader.
varying vec2 v_TexCoordinate;   // This will be passed into the fragment shader

void main()
{

    v_Position = vec3(u_MVMatrix*a_Position);
    v_Color = a_Color/255.0;
    v_TexCoordinate = a_TexCoordinate;

    gl_Position = u_PMatrix* u_MVMatrix*a_Position;
}
";
        }

        protected override string GetFragmentSource()
        {
            //Zero Android GPU's do floating point high by default
            if (GameLogic.GameCore.CurrentGameMode == GameLogic.GameCore.GameMode.SLOTMAKER || GameLogic.GameCore.CurrentGameMode == GameLogic.GameCore.GameMode.ELNOLIX)
            {
                return VideoShader;
            }

            // Here the precision statement carries its own line break, unlike the HSV shader's
            // insertion.
            return VideoShader.Insert(0, "precision mediump float;\r\n");
        }

        private string VideoShader
        {
            get
            {
                return @"
uniform sampler2D primaryTexture;

varying vec3 v_Position;        // Interpolated position for this fragment.
varying vec4 v_Color;           // This is the color from the vertex shader interpolated across the triangle per fragment.
varying vec2 v_TexCoordinate;   // Interpolated texture coordinate per fragment.

vec4 ColourBlindFIlter( vec4 finalColour)
{
const mat4 mDeuteranomaly = mat4( 0.8  ,  0.2  ,  0.0  ,  0.0,
								 0.258,  0.742,  0.0  ,  0.0,
								 0.0  ,  0.142,  0.858,  0.0,
                                 0.0  ,  0.0  ,  0.0  ,  1.0 );

const mat4 mDeuteranopia = mat4( 0.43 ,  0.72 , -0.15 ,  0.0 ,
                                 0.34 ,  0.57 ,  0.09 ,  0.0 ,
                                -0.02 ,  0.03 ,  1.00 ,  0.0 ,
                                 0.0  ,  0.0  ,  0.0  ,  1.0 );

const mat4 mProtanomaly = mat4( 0.817, 0.183	, 0.0  , 0.0,
							   0.333, 0.667	, 0.0  , 0.0,
							   0.0  , 0.125	, 0.875, 0.0,
                               0.0  ,  0.0  , 0.0  , 1.0 );

const mat4 mProtanopia = mat4( 0.20 ,  0.99 , -0.19 ,  0.0 ,
                                   0.16 ,  0.79 ,  0.04 ,  0.0 ,
                                   0.01 , -0.01 ,  1.00 ,  0.0 ,
                                   0.0  ,  0.0  ,  0.0  ,  1.0 );

return finalColour;
}

void main()
{    
    gl_FragColor = ColourBlindFIlter(texture2D(primaryTexture,v_TexCoordinate) * v_Color);
}



";
            }
        }

        public override void Update(TimeSpan timeSinceUpdate)
        {
            //No Update
        }

        public override void PreDraw( RenderEngine engine )
        {
            //No predraw
        }
    }



}
