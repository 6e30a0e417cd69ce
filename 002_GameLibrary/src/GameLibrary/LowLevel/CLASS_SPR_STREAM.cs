using System;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace GameLibrary.LowLevel
{
    /// <summary>
    /// Sprites decoded from a raw frame stream (Ark_SprLoadBigfile, Ark_SprStream). A stream is
    /// a header of four shorts (frame count, width, height, 0) followed by the frames, each
    /// width x height RGBA pixels, premultiplied. Every frame is decoded into the same texture.
    /// </summary>
    public unsafe partial class CLASS_SPR : CLASS_GPH
    {
        public CLASS_SPR(byte[] _stream, ContentManager _content, SpriteBatch _spriteBatch, int _Flag)
            : this(new Texture2D(_spriteBatch.GraphicsDevice, BitConverter.ToInt16(_stream, 2), BitConverter.ToInt16(_stream, 4)), _content, _spriteBatch)
        {
            // One texture shows one frame at a time, so the sprite itself has a single frame.
            m_sprFrmNb = 1;
            m_sprFrmStop = 0;
            Ark_SprDecodeStream(_stream, _spriteBatch, _Flag);
        }

        /// <summary>
        /// _Flag 0 starts the stream over: the data is copied once to unmanaged memory, which the
        /// static pointers walk, and frame 0 is decoded. Any other flag decodes the next frame of
        /// the stream already started, back to frame 0 after the last one; _stream is not read.
        /// </summary>
        public void Ark_SprDecodeStream(byte[] _stream, SpriteBatch _spriteBatch, int _Flag)
        {
            if (_Flag == 0)
            {
                if (m_ptrStartDecodeStream != null)
                    Marshal.FreeHGlobal((IntPtr)m_ptrStartDecodeStream);
                m_ptrStartDecodeStream = (byte*)Marshal.AllocHGlobal(_stream.Length);
                Marshal.Copy(_stream, 0, (IntPtr)m_ptrStartDecodeStream, _stream.Length);
                m_NbFrameStream = *(short*)m_ptrStartDecodeStream;
                m_CurFrameStream = 0;
                m_ptrCurDecodeStream = m_ptrStartDecodeStream + 8;
            }
            else if (++m_CurFrameStream >= m_NbFrameStream)
            {
                m_CurFrameStream = 0;
                m_ptrCurDecodeStream = m_ptrStartDecodeStream + 8;
            }

            byte[] pixels = new byte[m_texture.Width * m_texture.Height * 4];
            Marshal.Copy((IntPtr)m_ptrCurDecodeStream, pixels, 0, pixels.Length);
            m_texture.SetData(pixels);
            m_ptrCurDecodeStream += pixels.Length;
        }
    }
}
