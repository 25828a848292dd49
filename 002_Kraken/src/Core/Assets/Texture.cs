/*
 * Describes a texture as a region of a shared source texture, with four corner UVs, a pixel size,
 * a name, and a source ID. Assigning the source ID keeps that source's usage count up to date. The
 * defaults cover the whole source, with top-left at 0,0 and bottom-right at 1,1.
 */
using System;
using Kraken.Core;
using Kraken.Core.Interfaces;
using OpenTK;

namespace Kraken.Core.Assets
{
    public class Texture : Object, INameable, Kraken.Core.Interfaces.IDisposable, System.IDisposable
    {
        private int _SourceTextureID = -1;
        public float SourceBlUvX;
        public float SourceBlUvY = 1.0f;
        public float SourceBrUvX = 1.0f;
        public float SourceBrUvY = 1.0f;
        /// <summary>
        /// Width and Height stay -1 until set. CreateSubTexture divides by the base texture's size,
        /// so a base texture needs real values here.
        /// </summary>
        public float Height = -1;
        public float SourceTlUvX = 0.0f;
        public float SourceTlUvY = 0.0f;
        public float SourceTrUvX = 1.0f;
        public float SourceTrUvY = 0.0f;
        public float Width = -1;

        public int SourceTextureID
        {
            get { return _SourceTextureID; }
            // Assigning moves one usage reference: the old source's count is decremented and the
            // new source's count incremented, with -1 meaning no source.
            set
            {
                if ( _SourceTextureID != -1 )
                {
                    TextureManager.GetSourceTexture( _SourceTextureID ).UsageCount--;
                }
                _SourceTextureID = value;
                if ( value != -1 )
                {
                    TextureManager.GetSourceTexture( value ).UsageCount++;
                }
            }
        }

        public string Name { get; set; }

        public override void Dispose()
        {
            _Disposed = true;
            if ( _SourceTextureID != -1 )
                TextureManager.GetSourceTexture( _SourceTextureID ).UsageCount--;
            // Cleared through the field rather than the property so the count is not decremented a
            // second time. The texture's name is then unloaded from the manager.
            _SourceTextureID = -1;
            TextureManager.UnloadTexture( Name );
        }

        public float GetWidth()
        {
            return Width;
        }

        public float GetHeight()
        {
            return Height;
        }

        public TextureManager.SourceTexture GetSourceTexture()
        {
            return TextureManager.GetSourceTexture(SourceTextureID);
        }
    }
}
