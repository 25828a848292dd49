/*
 * Draws textured, vertex-coloured geometry and can shift the hue and scale the saturation and
 * brightness of each fragment. HSVOffset holds the adjustment on the C# side, and PreDraw uploads
 * it as a uniform together with an HSVActive flag. The fragment shader converts the shaded colour
 * to HSV, applies the offset, converts back and keeps the original alpha. The fragment source gets
 * a leading precision statement in every game mode except SLOTMAKER and ELNOLIX.
 */
namespace Kraken.Core.Graphics.Shaders
{
    public class HsvShader : Shader
    {
        /// <summary>
        /// Identity adjustment: no hue shift, and saturation and value multipliers of 1. PreDraw
        /// compares HSVOffset against it to decide whether the HSV path runs.
        /// </summary>
        protected OpenTK.Vector3 _OFF = new OpenTK.Vector3(0f, 1f, 1f);
        /// <summary>
        /// X is added to hue, while Y multiplies saturation and Z multiplies value. Hue wraps in
        /// hsv2rgb through fract, so an X of 0.5 turns a hue of 0.8 into 1.3, which is drawn as
        /// 0.3.
        /// </summary>
        protected OpenTK.Vector3 _HSVOffset = new OpenTK.Vector3(0f, 1f, 1f);
        public OpenTK.Vector3 HSVOffset
        {
            get
            {
                return _HSVOffset;
            }

            set
            {
                _HSVOffset = value;
            }
        }

        /// <summary>
        /// The vertex colour is divided by 255 here, so a_Color is supplied in the 0 to 255 range
        /// and reaches the fragment shader as 0 to 1.
        /// </summary>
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

            // The verbatim source begins with a line break, so the inserted statement ends up on
            // its own line. Shader.InternalGetFragmentSource later puts the handler's version
            // string in front of all of it.
            return VideoShader.Insert(0, "precision mediump float;");
        }

        private string VideoShader
        {
            get
            {
                return @"
uniform sampler2D primaryTexture;

uniform vec3 HSVOffset;
uniform bool HSVActive;

varying vec3 v_Position;        // Interpolated position for this fragment.
varying vec4 v_Color;           // This is the color from the vertex shader interpolated across the triangle per fragment.
varying vec2 v_TexCoordinate;   // Interpolated texture coordinate per fragment.

vec3 rgb2hsv(vec3 c)
{
    vec4 K = vec4(0.0, -1.0 / 3.0, 2.0 / 3.0, -1.0);
    vec4 p = mix(vec4(c.bg, K.wz), vec4(c.gb, K.xy), step(c.b, c.g));
    vec4 q = mix(vec4(p.xyw, c.r), vec4(c.r, p.yzx), step(p.x, c.r));

    float d = q.x - min(q.w, q.y);
    float e = 1.0e-10;
    return vec3(abs(q.z + (q.w - q.y) / (6.0 * d + e)), d / (q.x + e), q.x);
}

vec3 hsv2rgb(vec3 c)
{
    vec4 K = vec4(1.0, 2.0 / 3.0, 1.0 / 3.0, 3.0);
    vec3 p = abs(fract(c.xxx + K.xyz) * 6.0 - K.www);
    return c.z * mix(K.xxx, clamp(p - K.xxx, 0.0, 1.0), c.y);
}

void main()
{

    if(HSVActive)
    {
        vec4 initalColour = (texture2D( primaryTexture,v_TexCoordinate) * v_Color);
        vec3 hsv = rgb2hsv(initalColour.xyz);
        hsv.x = hsv.x + HSVOffset.x;
        hsv.y = hsv.y * HSVOffset.y;
        hsv.z = hsv.z * HSVOffset.z;
        gl_FragColor = vec4(hsv2rgb(hsv),initalColour.w);
    }
    else
    {
        gl_FragColor = texture2D( primaryTexture,v_TexCoordinate) * v_Color;
    }

}
";
            }
        }

        public override void Update(System.TimeSpan timeSinceUpdate)
        {
            //No Update
        }

        public override void PreDraw( RenderEngine engine )
        {
            // Vector3 equality compares exact components, so any change away from (0, 1, 1),
            // however small, switches on the HSV conversion. At the identity the fragment shader
            // takes the plain texture-times-colour path.
            ShaderManager.SetVariable(engine, this, "HSVActive", _HSVOffset == _OFF ? 0 : 1);
            ShaderManager.SetVariable(engine, this, "HSVOffset", _HSVOffset.X, _HSVOffset.Y, _HSVOffset.Z);
        }
    }
}
