/*
 * Declares the GL calls that shader handling makes, so core code can compile, link and feed
 * shaders without depending on a particular GL binding; GLFunctionEnums supplies the enum
 * arguments.
 */
using OpenTK;

namespace Kraken.Core.Interfaces
{
    /// <summary>
    /// The GL calls that shader handling needs, made by the platform's GL binding (SystemTypes.GLFunctions).
    /// </summary>
    public interface IGLFunctions
    {
        string GetString(GLFunctionEnums.GLStringName name);
        /// <summary>
        /// Here pos is a program id, as GLShaderHandler passes it; the result is -1 when the name
        /// is not an active uniform.
        /// </summary>
        int GetUniformLocation(int pos, string name);
        int GetAttributeLocation(int pos, string name);
        void UseProgram(int programID);
        void Uniform1(int location, int value);
        void Uniform1(int location, float value);
        void Uniform2(int location, float value1, float value2);
        void Uniform3(int location, float value1, float value2, float value3);
        void Uniform4(int location, float value1, float value2, float value3, float value4);
        /// <summary>
        /// Takes the matrix by reference; GLShaderHandler passes its own parameter, which is a copy
        /// of the caller's matrix.
        /// </summary>
        void UniformMatrix4(int location, ref Matrix4 value);
        void DeleteProgram(int programID);
        int CreateProgram();
        int CreateShader(GLFunctionEnums.GLShaderType shaderType);
        void ShaderSource(int shaderID, string shaderSource);
        void DeleteShader(int shaderID);
        void CompileShader(int shaderID);
        string GetShaderInfoLog(int shaderID);
        /// <summary>
        /// Returns 0 when compiling failed, as CompileStage tests; GetProgramLinkStatus works the
        /// same way for linking.
        /// </summary>
        int GetShaderCompileStatus(int shaderID);
        void AttachShader(int programID, int shaderID);
        void LinkProgram(int programID);
        string GetProgramInfoLog(int programID);
        int GetProgramLinkStatus(int programID);
    }

    /// <summary>
    /// GL enum values, equal to the GL constants, since bindings cast them straight across.
    /// </summary>
    public static class GLFunctionEnums
    {
        public enum GLStringName
        {
            Vendor = 0x1F00,
            Renderer = 0x1F01,
            Version = 0x1F02,
            Extensions = 0x1F03,
            ShadingLanguageVersion = 0x8B8C
        }

        public enum GLShaderType
        {
            FragmentShader = 0x8B30,
            VertexShader = 0x8B31
        }
    }
}
