/*
 * Draws a sprite's texture cut out by a second mask texture, with the same optional HSV adjustment
 * as the HSV shader. The constructor fixes the parent sprite and an initial mask, and SetMask
 * swaps the mask later. PreDraw binds the mask to texture unit 1 and uploads the top-left UV of
 * both the sprite's texture region and the mask's region. The fragment shader uses those two
 * corners to map each fragment's UV into the mask, then lowers the output alpha where the mask is
 * opaque. The precision statement is added only in the ANDROID and IOS game modes.
 */
using Kraken.Core.Assets;
using Kraken.Core.Graphics.Sprites;
namespace Kraken.Core.Graphics.Shaders
{
    public class MaskingShader : Shader
    {
        /// <summary>
        /// Read on every PreDraw, which dereferences it, so it must be non-null before the sprite
        /// is drawn.
        /// </summary>
        private Texture _MaskingTexture;
        /// <summary>
        /// Its Texture supplies the originalOffset corner on each PreDraw.
        /// </summary>
        private readonly Sprite _ParentSprite;

        /// <summary>
        /// Identity HSV adjustment (no hue shift, unit saturation and value). While HSVOffset
        /// matches it, the HSV path stays off.
        /// </summary>
        protected OpenTK.Vector3 _OFF = new OpenTK.Vector3(0f, 1f, 1f);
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

        public MaskingShader(Texture maskingTexture, Sprite parentSprite)
        {
            _MaskingTexture = maskingTexture;
            _ParentSprite = parentSprite;
        }

        /// <summary>
        /// Takes effect at the next PreDraw; nothing is uploaded here.
        /// </summary>
        public void SetMask(Texture mask)
        {
            _MaskingTexture = mask;
        }


        public override void Update(System.TimeSpan timeSinceUpdate)
        {
            //No Update
        }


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
            // texOffset only translates the UV, so the mask region must span the same UV size as
            // the sprite's region to line up. Example: a sprite corner of (0.25, 0.5), a mask
            // corner of (0, 0.75) and a fragment UV of (0.30, 0.55) sample the mask at (0.05,
            // 0.80). Output alpha is (1 - mask alpha) times the vertex and texture alpha, so a
            // mask alpha of 0.75 leaves a quarter of the sprite's opacity and a fully opaque mask
            // hides it.
            var source = @"

uniform sampler2D primaryTexture;
uniform sampler2D maskingTexture;
uniform vec2 originalOffset;
uniform vec2 maskOffset;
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
    vec2 texOffset = v_TexCoordinate - originalOffset + maskOffset;
    vec4 mask_color = texture2D(maskingTexture, texOffset);
    vec4 texColor = texture2D(primaryTexture, v_TexCoordinate);
    vec4 initialColour = vec4(v_Color.x * texColor.x, v_Color.y * texColor.y, v_Color.z * texColor.z, (1.0 - mask_color.w) * v_Color.w * texColor.w); 

    if(HSVActive)
    {
        vec3 hsv = rgb2hsv(initialColour.xyz);
        hsv.x = hsv.x + HSVOffset.x;
        hsv.y = hsv.y * HSVOffset.y;
        hsv.z = hsv.z * HSVOffset.z;
        gl_FragColor = vec4(hsv2rgb(hsv),initialColour.w);
    }
    else
    {
        gl_FragColor = initialColour;
    }
}
";


            // Unlike the HSV and stock shaders, which add the statement in all but two modes, this
            // shader adds it only for these two. The source starts with a line break, so the
            // statement sits on its own line.
            if (GameLogic.GameCore.CurrentGameMode == GameLogic.GameCore.GameMode.ANDROID || GameLogic.GameCore.CurrentGameMode == GameLogic.GameCore.GameMode.IOS)
            {
                source = source.Insert(0, "precision mediump float;");
            }

            return source;
        }

        public override void PreDraw( RenderEngine engine )
        {
            // The mask goes to texture unit 1; primaryTexture is not assigned in this method.
            ShaderManager.SetVariable(engine, this, "maskingTexture", _MaskingTexture, 1);
            ShaderManager.SetVariable(engine, this, "originalOffset", _ParentSprite.Texture.SourceTlUvX, _ParentSprite.Texture.SourceTlUvY);
            ShaderManager.SetVariable(engine, this, "maskOffset", _MaskingTexture.SourceTlUvX, _MaskingTexture.SourceTlUvY);
            // Exact Vector3 comparison: any deviation from (0, 1, 1) enables the HSV conversion.
            ShaderManager.SetVariable(engine, this, "HSVActive", _HSVOffset == _OFF ? 0 : 1);
            ShaderManager.SetVariable(engine, this, "HSVOffset", _HSVOffset.X, _HSVOffset.Y, _HSVOffset.Z);
        }

    }

}
