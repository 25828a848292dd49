/*
 * Animates a blue-tinted wave pattern over textured geometry. Update advances a phase value on
 * each call, PreDraw passes that phase to the fragment shader as the offset uniform, and the
 * fragment shader blends each pixel between its own colour and a tinted copy, weighted by a sine
 * of the phase and the pixel's position.
 */
using System;
using Kraken.Core.Graphics;
using Kraken.Core.Graphics.Shaders;

namespace CS.Core.Shaders
{
    class OceanBackground : Shader
    {
        float _Offset = 0;

        public override void PreDraw(RenderEngine engine)
        {
            ShaderManager.SetVariable(engine, this, "offset", _Offset);
        }

        /// <summary>
        /// Steps by a fixed 0.03 per call and ignores timeSinceUpdate, so the speed follows the
        /// update rate; after 210 calls the value is 6.30, which passes 2π, and it restarts at 0.
        /// </summary>
        public override void Update(TimeSpan timeSinceUpdate)
        {
            _Offset += 0.03f;
            if (_Offset > Math.PI*2)
            {
                _Offset = 0;
            }
        }

        /// <summary>
        /// The sine weight runs from -1 to 1: at 1 a pixel shows its base colour, at 0 the tinted
        /// copy, and below 0 the blend goes past the tint; the x term scales y by 0.7 to 1.3, which
        /// bends the bands.
        /// </summary>
        protected override string GetFragmentSource()
        {
            return @"
precision mediump float;

uniform sampler2D primaryTexture;
uniform float offset;

varying vec3 v_Position;        // Interpolated position for this fragment.
varying vec4 v_Color;           // This is the color from the vertex shader interpolated across the triangle per fragment.
varying vec2 v_TexCoordinate;   // Interpolated texture coordinate per fragment.

void main()
{
    vec4 baseColour = texture2D( primaryTexture,v_TexCoordinate) * v_Color;
    vec4 shiftColour = baseColour * vec4(0.4,0.8,1.0,1.0);
    float xOffset = 1.0+(sin(v_Position.x/100.0)*0.3);
    float offset = sin(offset+((v_Position.y*xOffset)/50.0));
    gl_FragColor =  (baseColour*offset)+(shiftColour*(1.0-offset));
}
";
        }

        /// <summary>
        /// Vertex colours are divided by 255, so they are supplied in the 0 to 255 range, and the
        /// model-view position is passed on for the fragment wave.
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


    }
}
