/*
 * CLASS_SPR_LOAD holds a sprite's textures, one trimmed box per texture in m_framesInfos, and its
 * animation and collision data in m_infos. It is built one of three ways: the default constructor
 * makes one empty slot, the count constructor makes N empty slots marked as big-file, and the
 * raw-bytes constructor decodes one image. ReadInfos then fills m_infos and m_framesInfos from a
 * binary block. Dispose disposes every texture and drops both arrays, so the object cannot be used
 * afterwards. CLASS_SPR_LOC only wraps a reference to one CLASS_SPR_LOAD.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System;
using System.IO;
using System.Runtime.InteropServices;


namespace GameLibrary.LowLevel
{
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
        /// The slots start empty and are filled by the caller; m_sprBigFile marks sprites built
        /// this way.
        /// </summary>
        public CLASS_SPR_LOAD(int _nbFrames)
        {
            m_textures = new Texture2D[_nbFrames];
            m_sprBigFile = true;
        }

        /// <summary>
        /// Builds a one-frame sprite from raw image file bytes (PNG, JPEG or BMP). Such images
        /// are not premultiplied, so the sprite is flagged NP_ALPHA.
        /// </summary>
        public CLASS_SPR_LOAD(byte[] _raw, GraphicsDevice _graphicsDevice)
            : this()
        {
            // The stream is disposed as soon as the texture has been created from it.
            using (MemoryStream stream = new MemoryStream(_raw))
            {
                m_textures[0] = Texture2D.FromStream(_graphicsDevice, stream);
            }
            m_infos.m_sprFlg = FLG_GPH.NP_ALPHA;
            m_infos.m_sprFrmWidth = (short)m_textures[0].Width;
            m_infos.m_sprFrmHeight = (short)m_textures[0].Height;
            m_infos.m_sprFrmNb = 1;
            m_infos.m_sprAnmSpeed = 1.0f;
            m_infos.m_sprAnmOn = true;
            m_infos.m_sprAnmLoopOn = true;
        }

        /// <summary>
        /// Reads the info block of a sprite entry into m_infos and m_framesInfos. The block starts
        /// with the .sprinfo layout that CLASS_SPR.Ark_SprLoadColInfo reads (format 0: one box per
        /// frame, relative to the frame centre; any other format: fixed header, two boxes and two
        /// circles). Then come one trimmed box per texture (STRUCT_SPRFRAME) and the start X, Y, Z.
        /// The textures must be read first, because their count gives the number of boxes.
        /// </summary>
        public void ReadInfos(byte[] _infos, GraphicsDevice _graphicsDevice)
        {
            using (BinaryReader binIn = new BinaryReader(new MemoryStream(_infos)))
            {
                // Default animation values; only format 1 and higher overwrite start, stop and
                // loop below.
                m_infos.m_sprFrmStart = 0;
                m_infos.m_sprFrmLoop = 0;
                m_infos.m_sprAnmOn = true;
                m_infos.m_sprAnmLoopOn = true;
                m_infos.m_sprAnmReverseOn = false;

                binIn.ReadInt32();      //0
                int format = binIn.ReadInt32();
                // Format 0 reads a box count, which also becomes the frame count; any other format
                // uses two boxes and reads the frame count separately. Example: format 0 with a
                // count of 6 gives 6 frames, 6 boxes and a stop frame of 5.
                int nbBox = (format == 0) ? binIn.ReadInt16() : 2;
                m_infos.m_sprFrmNb = (format == 0) ? (short)nbBox : binIn.ReadInt16();
                m_infos.m_sprFrmStop = (short)(m_infos.m_sprFrmNb - 1);
                // Three 16-bit values skipped here, then the frame size as 32-bit integers stored
                // as short.
                binIn.ReadInt16();
                binIn.ReadInt16();
                binIn.ReadInt16();
                m_infos.m_sprFrmWidth = (short)binIn.ReadInt32();
                m_infos.m_sprFrmHeight = (short)binIn.ReadInt32();
                binIn.ReadInt16();
                binIn.ReadInt16();
                // Same speed rule as the .sprinfo reader: -1 turns the animation off and 0 means
                // one tick per frame.
                m_infos.m_sprAnmSpeed = binIn.ReadSingle();
                if (m_infos.m_sprAnmSpeed == -1.0f)
                    m_infos.m_sprAnmOn = false;
                else if (m_infos.m_sprAnmSpeed == 0.0f)
                    m_infos.m_sprAnmSpeed = 1.0f;

                if (format != 0)
                {
                    //flag pong-pong
                    if ((binIn.ReadInt32() & 0x0400) != 0)
                        m_infos.m_sprFlg |= FLG_GPH.ANM_PONG;
                    m_infos.m_sprFrmStart = binIn.ReadInt16();
                    m_infos.m_sprFrmStop = binIn.ReadInt16();
                    // A stop of -1 means the last frame.
                    if (m_infos.m_sprFrmStop == -1)
                        m_infos.m_sprFrmStop = (short)(m_infos.m_sprFrmNb - 1);
                    m_infos.m_sprFrmLoop = binIn.ReadInt16();
                    // A loop frame equal to the stop frame turns looping off.
                    if (m_infos.m_sprFrmStop == m_infos.m_sprFrmLoop)
                        m_infos.m_sprAnmLoopOn = false;
                    binIn.ReadInt16();
                }

                m_infos.m_sprColBox = new STRUCT_COL_BOX[nbBox];
                for (int i = 0; i < nbBox; i++)
                {
                    m_infos.m_sprColBox[i].m_colBBoxX = binIn.ReadInt16();
                    m_infos.m_sprColBox[i].m_colBBoxY = binIn.ReadInt16();
                    m_infos.m_sprColBox[i].m_colBBoxW = binIn.ReadInt16();
                    m_infos.m_sprColBox[i].m_colBBoxH = binIn.ReadInt16();
                    if (format == 0)
                    {
                        // Format-0 boxes are stored relative to the frame centre and shifted here
                        // to the top-left corner. Example: a 64x32 frame and a box at (-10,-5)
                        // give (22,11).
                        m_infos.m_sprColBox[i].m_colBBoxX += (short)(m_infos.m_sprFrmWidth / 2);
                        m_infos.m_sprColBox[i].m_colBBoxY += (short)(m_infos.m_sprFrmHeight / 2);
                    }
                }
                if (format != 0)
                {
                    m_infos.m_sprColCircle = new STRUCT_COL_CIRCLE[2];
                    for (int i = 0; i < 2; i++)
                    {
                        m_infos.m_sprColCircle[i].m_colBCircleX = binIn.ReadInt16();
                        m_infos.m_sprColCircle[i].m_colBCircleY = binIn.ReadInt16();
                        m_infos.m_sprColCircle[i].m_colBCircleR = binIn.ReadInt16();
                    }
                }

                m_framesInfos = new STRUCT_SPRFRAME[m_textures.Length];
                for (int i = 0; i < m_framesInfos.Length; i++)
                {
                    m_framesInfos[i].m_frmGBBoxX = binIn.ReadInt16();
                    m_framesInfos[i].m_frmGBBoxY = binIn.ReadInt16();
                    m_framesInfos[i].m_frmGBBoxW = binIn.ReadInt16();
                    m_framesInfos[i].m_frmGBBoxH = binIn.ReadInt16();
                }
                m_infos.m_sprX = binIn.ReadSingle();
                m_infos.m_sprY = binIn.ReadSingle();
                m_infos.m_sprZ = binIn.ReadSingle();
                // Marks m_infos as filled from an info block.
                m_infos.m_sprInfo = true;
            }
        }

        public void Dispose()
        {
            // Each slot is disposed without a null check, so every texture slot must be filled
            // before Dispose is called.
            for (int i = 0; i < m_textures.Length; i++)
            {
                m_textures[i].Dispose();
            }
            m_textures = null;
            m_framesInfos = null;
        }
    }
    /// <summary>
    /// As a struct holding only a reference, each copy of CLASS_SPR_LOC points to the same
    /// CLASS_SPR_LOAD.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct CLASS_SPR_LOC
    {
        public CLASS_SPR_LOAD   m_sprite;
        public CLASS_SPR_LOC( CLASS_SPR_LOAD _sprite )
        {
            m_sprite    =   _sprite;
        }
    }

}
