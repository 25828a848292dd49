/*
 * Compiles each Shader into one GL program per RenderEngine and keeps the program id in
 * shader.ProgramIDs[engine]; 0 or a missing entry means there is none. Bind compiles on first use,
 * then makes the program current. The SetVariable overloads bind the program before each uniform
 * call, since GL uniform calls act on the current program, so they leave that program bound.
 * Without a program the location lookups give -1, which GL uniform calls ignore, so setting a
 * variable on a shader that failed to compile does nothing.
 */
using System;
using System.Collections.Generic;
using Kraken.Core.Assets;
using Kraken.Core.ErrorManagement;
using Kraken.Core.Interfaces;
using Kraken.Core.Graphics.Sprites;
using OpenTK;

namespace Kraken.Core.Graphics.Shaders
{
    /// <summary>
    /// Shader handling over the platform's GL calls (SystemTypes.GLFunctions): one linked program
    /// per shader and render engine. GL calls run on the thread whose context is current.
    /// </summary>
    internal class GLShaderHandler : ShaderHandler
    {
        /// <summary>
        /// Built by reflection from the platform's type, which must implement IGLFunctions and have
        /// a parameterless constructor, or creating the handler throws.
        /// </summary>
        private readonly IGLFunctions _GL = (IGLFunctions)Activator.CreateInstance(SystemTypes.GLFunctions);
        /// <summary>
        /// Made once by GetStockShader and reused after that; CreateStockShader itself makes a new
        /// one on each call.
        /// </summary>
        private StockShader _StockShader;

        public override bool IsSupported()
        {
            return true;
        }

        /// <summary>
        /// Returns the GL shader id, or 0 when compiling fails, after logging the info log and
        /// deleting the failed shader. GL never uses 0 as a shader name, so callers test for it.
        /// </summary>
        private int CompileStage(GLFunctionEnums.GLShaderType type, string source)
        {
            int id = _GL.CreateShader(type);
            _GL.ShaderSource(id, source);
            _GL.CompileShader(id);
            if (_GL.GetShaderCompileStatus(id) == 0)
            {
                Logger.Log(Logger.LogType.ERROR, type + " failed to compile: " + _GL.GetShaderInfoLog(id));
                _GL.DeleteShader(id);
                return 0;
            }
            return id;
        }

        public override bool Compile(RenderEngine engine, Shader shader)
        {
            // Clears any program from an earlier compile first, so a failed recompile leaves the
            // shader with no program for this engine rather than the old one.
            DeleteShader(engine, shader);
            int vertex = CompileStage(GLFunctionEnums.GLShaderType.VertexShader, shader.InternalGetVertexSource());
            int fragment = CompileStage(GLFunctionEnums.GLShaderType.FragmentShader, shader.InternalGetFragmentSource());
            if (vertex == 0 || fragment == 0)
            {
                return false;
            }
            int program = _GL.CreateProgram();
            _GL.AttachShader(program, vertex);
            _GL.AttachShader(program, fragment);
            _GL.LinkProgram(program);
            // Once the program is linked, GL only flags the stage shaders for deletion, and they
            // live on with the program, so nothing here needs them.
            _GL.DeleteShader(vertex);
            _GL.DeleteShader(fragment);
            if (_GL.GetProgramLinkStatus(program) == 0)
            {
                Logger.Log(Logger.LogType.ERROR, shader.GetType().Name + " failed to link: " + _GL.GetProgramInfoLog(program));
                _GL.DeleteProgram(program);
                return false;
            }
            // Only a linked program is stored; the ids from failed links are deleted above.
            shader.ProgramIDs[engine] = program;
            return true;
        }

        private int Program(RenderEngine engine, Shader shader)
        {
            return shader.ProgramIDs.TryGetValue(engine, out int program) ? program : 0;
        }

        public override int GetVariableLocation(RenderEngine engine, Shader shader, string name)
        {
            int program = Program(engine, shader);
            return program == 0 ? -1 : _GL.GetUniformLocation(program, name);
        }

        public override int GetAttribLocation(RenderEngine engine, Shader shader, string name)
        {
            int program = Program(engine, shader);
            return program == 0 ? -1 : _GL.GetAttributeLocation(program, name);
        }

        /// <summary>
        /// Binds the shader's program and gives its uniform location; -1 when it has none.
        /// </summary>
        private int Use(RenderEngine engine, Shader shader, string name)
        {
            int program = Program(engine, shader);
            if (program == 0)
            {
                return -1;
            }
            _GL.UseProgram(program);
            return _GL.GetUniformLocation(program, name);
        }

        public override void SetVariable(RenderEngine engine, Shader shader, string name, int x)
        {
            _GL.Uniform1(Use(engine, shader, name), x);
        }

        public override void SetVariable(RenderEngine engine, Shader shader, string name, float x)
        {
            _GL.Uniform1(Use(engine, shader, name), x);
        }

        public override void SetVariable(RenderEngine engine, Shader shader, string name, float x, float y)
        {
            _GL.Uniform2(Use(engine, shader, name), x, y);
        }

        public override void SetVariable(RenderEngine engine, Shader shader, string name, float x, float y, float z)
        {
            _GL.Uniform3(Use(engine, shader, name), x, y, z);
        }

        public override void SetVariable(RenderEngine engine, Shader shader, string name, float x, float y, float z, float w)
        {
            _GL.Uniform4(Use(engine, shader, name), x, y, z, w);
        }

        public override void SetVariable(RenderEngine engine, Shader shader, string name, Matrix4 matrix)
        {
            _GL.UniformMatrix4(Use(engine, shader, name), ref matrix);
        }

        public override void SetVariable(RenderEngine engine, Shader shader, string name, Texture texture, int textureUnit)
        {
            // Binds the texture to the unit, then points the sampler uniform at that unit number,
            // e.g. unit 1 makes the sampler read texture unit 1.
            engine.PrepareTexture(texture.SourceTextureID, textureUnit);
            _GL.Uniform1(Use(engine, shader, name), textureUnit);
        }

        public override void Bind(RenderEngine engine, Shader shader, bool triggerPreDraw = false)
        {
            // Compiles on the first bind. If that fails it returns without binding, so whichever
            // program was current stays in use and PreDraw does not run.
            if (!shader.IsCompiled(engine) && !Compile(engine, shader))
            {
                return;
            }
            _GL.UseProgram(Program(engine, shader));
            if (triggerPreDraw)
            {
                shader.PreDraw(engine);
            }
        }

        public override void DeleteShader(RenderEngine engine, Shader shader)
        {
            int program = Program(engine, shader);
            if (program != 0)
            {
                _GL.DeleteProgram(program);
            }
            // Removes the entry either way, leaving the shader with no program for this engine.
            shader.ProgramIDs.Remove(engine);
        }

        /// <summary>
        /// GLSL ES 1.00 needs no version line.
        /// </summary>
        internal override string GetShaderVersionString()
        {
            return "";
        }

        public override StockShader GetStockShader()
        {
            return _StockShader ?? (_StockShader = CreateStockShader());
        }

        public override StockShader CreateStockShader()
        {
            return new StockShader();
        }

        public override HsvShader CreateHsvShader()
        {
            return new HsvShader();
        }

        public override MaskingShader CreateMaskingShader(Texture texture, Sprite parentSprite)
        {
            return new MaskingShader(texture, parentSprite);
        }

        public override IReadOnlyCollection<Shader> GetShaders()
        {
            return _ActiveShaders.ToArray();
        }
    }
}
