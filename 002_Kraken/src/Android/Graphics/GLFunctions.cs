/*
 * Implements the engine's IGLFunctions interface by forwarding each call to OpenTK's OpenGL ES 2.0
 * bindings, so core code can compile, link and use shader programs and set uniforms without
 * referencing OpenTK. Engine enum values are cast straight to OpenTK enums, and most members are
 * explicit interface implementations reachable only through IGLFunctions. Shader setup follows the
 * GL order: create, set source, compile, check status, attach, link, check status, use.
 */
namespace Kraken.Android.Graphics
{
    using OpenTK;
    using OpenTK.Graphics;
    using OpenTK.Graphics.ES20;
    using Core.Interfaces;

    internal class GLFunctions : IGLFunctions
    {
        public GLFunctions()
        {
        }

        /// <summary>
        /// The cast requires GLStringName values to equal OpenTK StringName values; any other value
        /// is passed to GL unchanged.
        /// </summary>
        public string GetString(GLFunctionEnums.GLStringName name)
        {
            return OpenTK.Graphics.ES20.GL.GetString((StringName)name);
        }

        /// <summary>
        /// pos is the program ID; GL returns -1 when the name is not an active uniform of that
        /// program.
        /// </summary>
        public int GetUniformLocation(int pos, string name)
        {
            return OpenTK.Graphics.ES20.GL.GetUniformLocation(pos, name);
        }

        /// <summary>
        /// Returns -1 when the name is not an active attribute of the program.
        /// </summary>
        public int GetAttributeLocation(int pos, string name)
        {
            return OpenTK.Graphics.ES20.GL.GetAttribLocation(pos, name);
        }

        void IGLFunctions.UseProgram(int programID)
        {
            OpenTK.Graphics.ES20.GL.UseProgram(programID);
        }

        void IGLFunctions.Uniform1(int location, int value)
        {
            OpenTK.Graphics.ES20.GL.Uniform1(location, value);
        }

        void IGLFunctions.Uniform1(int location, float value)
        {
            OpenTK.Graphics.ES20.GL.Uniform1(location, value);
        }

        void IGLFunctions.Uniform2(int location, float value1, float value2)
        {
            OpenTK.Graphics.ES20.GL.Uniform2(location, value1, value2);
        }

        void IGLFunctions.Uniform3(int location, float value1, float value2, float value3)
        {
            OpenTK.Graphics.ES20.GL.Uniform3(location, value1, value2, value3);
        }

        void IGLFunctions.Uniform4(int location, float value1, float value2, float value3, float value4)
        {
            OpenTK.Graphics.ES20.GL.Uniform4(location, value1, value2, value3, value4);
        }

        /// <summary>
        /// Passes transpose false, so the matrix is uploaded in its stored layout; ref avoids
        /// copying the 64-byte struct.
        /// </summary>
        void IGLFunctions.UniformMatrix4(int location, ref Matrix4 value)
        {
            OpenTK.Graphics.ES20.GL.UniformMatrix4(location, false, ref value);
        }

        void IGLFunctions.DeleteProgram(int programID)
        {
            OpenTK.Graphics.ES20.GL.DeleteProgram(programID);
        }

        int IGLFunctions.CreateProgram()
        {
            return OpenTK.Graphics.ES20.GL.CreateProgram();
        }

        /// <summary>
        /// Same cast rule as GetString: GLShaderType values must match OpenTK ShaderType.
        /// </summary>
        int IGLFunctions.CreateShader(GLFunctionEnums.GLShaderType shaderType)
        {
            return OpenTK.Graphics.ES20.GL.CreateShader((ShaderType)shaderType);
        }

        /// <summary>
        /// Replaces any source already set; CompileShader must be called afterwards.
        /// </summary>
        void IGLFunctions.ShaderSource(int shaderID, string shaderSource)
        {
            OpenTK.Graphics.ES20.GL.ShaderSource(shaderID, shaderSource);
        }

        void IGLFunctions.DeleteShader(int shaderID)
        {
            OpenTK.Graphics.ES20.GL.DeleteShader(shaderID);
        }

        void IGLFunctions.CompileShader(int shaderID)
        {
            OpenTK.Graphics.ES20.GL.CompileShader(shaderID);
        }

        /// <summary>
        /// The out variable named length actually receives the log text, which is returned.
        /// </summary>
        string IGLFunctions.GetShaderInfoLog(int shaderID)
        {
            OpenTK.Graphics.ES20.GL.GetShaderInfoLog(shaderID, out string length);
            return length;
        }

        /// <summary>
        /// Gives 1 when the last compile succeeded and 0 when it failed; read the info log on 0.
        /// </summary>
        int IGLFunctions.GetShaderCompileStatus(int shaderID)
        {
            OpenTK.Graphics.ES20.GL.GetShader(shaderID, ShaderParameter.CompileStatus, out int length);
            return length;
        }

        /// <summary>
        /// The shader must be compiled and the program not yet linked for the attachment to take
        /// effect.
        /// </summary>
        void IGLFunctions.AttachShader(int programID, int shaderID)
        {
            OpenTK.Graphics.ES20.GL.AttachShader(programID, shaderID);
        }

        void IGLFunctions.LinkProgram(int programID)
        {
            OpenTK.Graphics.ES20.GL.LinkProgram(programID);
        }

        string IGLFunctions.GetProgramInfoLog(int programID)
        {
            OpenTK.Graphics.ES20.GL.GetProgramInfoLog(programID, out string length);
            return length;
        }

        /// <summary>
        /// Gives 1 when the last link succeeded and 0 when it failed.
        /// </summary>
        int IGLFunctions.GetProgramLinkStatus(int programID)
        {
            OpenTK.Graphics.ES20.GL.GetProgram(programID, GetProgramParameterName.LinkStatus, out int length);
            return length;
        }
    }
}
