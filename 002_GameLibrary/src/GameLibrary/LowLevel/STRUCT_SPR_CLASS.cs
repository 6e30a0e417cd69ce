using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System;
using System.Runtime.InteropServices;


namespace GameLibrary.LowLevel
{
    /// <summary>
    /// Holds the textures and frame data of one loaded sprite; Dispose releases every texture, so
    /// every slot of m_textures must be filled before Dispose is called.
    /// </summary>
    public class CLASS_SPR_LOAD : IDisposable
    {
        public Texture2D[]   m_textures;
        public STRUCT_SPRFRAME[] m_framesInfos;
        public STRUCT_SPR_INFO m_infos;

        public bool m_sprBigFile;

        public CLASS_SPR_LOAD()
        {
            m_textures = new Texture2D[1];
            m_sprBigFile = false;
        }

        /// <summary>
        /// Sized for one texture per frame, and marks the sprite as coming from a packed file.
        /// </summary>
        public CLASS_SPR_LOAD(int _nbFrames)
        {
            m_textures = new Texture2D[_nbFrames];
            m_sprBigFile = true;
        }

        public void Dispose()
        {
            for (int i = 0; i < m_textures.Length; i++)
            {
                // An unfilled slot is null here and throws, which stops the remaining textures
                // from being released.
                m_textures[i].Dispose();
            }
            m_textures = null;
            m_framesInfos = null;
        }
    }
    [StructLayout(LayoutKind.Sequential)]
    public struct CLASS_SPR_LOC
    {
        public CLASS_SPR_LOAD   m_sprite;
        /// <summary>
        /// Only wraps a reference; the wrapped sprite is shared, not copied.
        /// </summary>
        public CLASS_SPR_LOC( CLASS_SPR_LOAD _sprite )
        {
            m_sprite    =   _sprite;
        }
    }

}
