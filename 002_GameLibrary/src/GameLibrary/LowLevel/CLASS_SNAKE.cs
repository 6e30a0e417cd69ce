using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace GameLibrary.LowLevel
{
    /// <summary>
    /// Draws body sprites along a ring buffer of sampled head positions, one body every m_snkEccart
    /// samples behind the head.
    /// </summary>
    public class CLASS_SNAKE : System.IDisposable
    {
        private STRUCT_TRAINE_SGMT[] m_TrnSegments = null;            // Points of the trail
        public int m_TrnNbSegments;           // Number of trail points
        public int m_TrnIdx;                     // Current trail point being displayed
        float m_TrnFreqSampleCur;          // Frequency of the current sample
        float m_TrnFreqSample;             // Frequency of the sample

        // Definition of the entier snake
        GraphicsDevice m_snkGraphicsDevice;     // graphic device
        ContentManager m_snkContent;            // Content of the elements to load
        /// <summary>
        /// Fixed capacity. The total loaded through Ark_SnkLoadSprite must stay at 50 or fewer, or
        /// the store throws IndexOutOfRangeException.
        /// </summary>
        CLASS_SPR[] m_snkSpriteBody = new CLASS_SPR[50];	// Only 50 bodies
        public bool m_allowProcess = true;
        int m_snkMaxBody;                   // Max number of bodies for this snake
        int m_snkEccart;                    // Distance between 2 segments
        int m_snkHandler;                   // Current handler

        /// <summary>
        /// Shared across instances. Each new snake takes the next handler value.
        /// </summary>
        static int m_CurHandler = 0;

        public CLASS_SNAKE()
        {
            m_snkHandler = m_CurHandler++;
        }

        public void Dispose()
        {
            m_TrnSegments = null;
            m_snkGraphicsDevice = null;
            m_snkContent = null;

            // Only loaded bodies are disposed. Slots past m_snkMaxBody are still null.
            for (int i = 0; i < m_snkMaxBody; ++i)
                m_snkSpriteBody[i].Dispose();
            m_snkSpriteBody = null;
        }

        /// <summary>
        /// Appends _idx sprites after those already loaded, so repeated calls can mix sprite files.
        /// New bodies start at 640, 384, depth 420.
        /// </summary>
        public void Ark_SnkLoadSprite(string _fichierSpr, ContentManager _content, SpriteBatch _spriteBatch, int _idx) // _fichierSpr mean name of the file to load, _content => Content of the elements to load, _spriteBatch _= ref of the SpriteBatch of the 2d Game to uses the Blend style of the rendering, _index = number of sprites with this sz
        {
            for (long i = 0; i < _idx; i++)      // alart 50 body max
            {
                m_snkSpriteBody[i + m_snkMaxBody] = new CLASS_SPR(_fichierSpr, _content, _spriteBatch);
                m_snkSpriteBody[i + m_snkMaxBody].m_sprX = 640;
                m_snkSpriteBody[i + m_snkMaxBody].m_sprY = 384;
                m_snkSpriteBody[i + m_snkMaxBody].m_sprZ = 420;
            }

            m_snkMaxBody += _idx;
        }
        /// <summary>
        /// Resets the body count to zero, so call it before Ark_SnkLoadSprite. Sprites loaded
        /// earlier would be skipped by every loop.
        /// </summary>
        public void Ark_SnkInit(int _NbSegment) // debut
        {
            // Samples start at zero until one of the ReInit overloads fills them.
            m_TrnSegments = new STRUCT_TRAINE_SGMT[_NbSegment];
            m_TrnNbSegments = _NbSegment;

            // Setting the distance bewtween points
            this.m_snkEccart = 5;
            m_snkMaxBody = 0;
            m_allowProcess = true;

            m_TrnIdx = 0;
            m_TrnFreqSampleCur = 0;
            m_TrnFreqSample = 1;
        }
        /// <summary>
        /// Puts the whole trail and every body on one point. Until the head moves, Process sees no
        /// movement and keeps the stored rotation.
        /// </summary>
        public void Ark_SnkReInit(float _x, float _y)   // center body
        {
            int i = 0;
            for (; i < m_snkMaxBody; i++)                             // alart 50 body max
            {
                m_snkSpriteBody[i].m_sprX = _x;
                m_snkSpriteBody[i].m_sprY = _y;
            }

            for (i = 0; i < m_TrnNbSegments; ++i)
            {
                m_TrnSegments[i].TrnSgmX = _x;
                m_TrnSegments[i].TrnSgmY = _y;
            }

            m_TrnIdx = 0;
            m_TrnFreqSampleCur = 0;
            m_TrnFreqSample = 1;
        }

        /// <summary>
        /// Lays the trail out in a line, with sample i at start + i * velocity. For example, 4
        /// samples from (0,0) with (2,1) give (0,0), (2,1), (4,2), (6,3). The bodies then go to
        /// (8,4), one step past the last sample.
        /// </summary>
        public void Ark_SnkReInit(float _x, float _y, float _vx, float _vy)
        {
            for (int i = 0; i < m_TrnNbSegments; ++i)
            {
                m_TrnSegments[i].TrnSgmX = _x;
                m_TrnSegments[i].TrnSgmY = _y;
                _x += _vx;
                _y += _vy;
            }

            for (int i = 0; i < m_snkMaxBody; i++)                             // alart 50 body max
            {
                m_snkSpriteBody[i].m_sprX = _x;
                m_snkSpriteBody[i].m_sprY = _y;
            }

            m_TrnIdx = 0;
            m_TrnFreqSampleCur = 0;
            m_TrnFreqSample = 1;
        }

        public void Ark_SnkSetEccart(int _eccart)
        {
            m_snkEccart = _eccart;
        }

        public void Ark_SnkSetShaderGlobalOn()
        {
            for (long i = 0; i < m_snkMaxBody; i++)                             // alart 50 body max
            {
                m_snkSpriteBody[i].m_sprShaderType = SHADER_TYPE.POSTPROCESS;
            }
        }

        public void Ark_SnkSetShaderGlobalOff()
        {
            for (long i = 0; i < m_snkMaxBody; i++)                             // alart 50 body max
            {
                m_snkSpriteBody[i].m_sprShaderType = SHADER_TYPE.NONE;
            }
        }

        public void Ark_SnkSetCameraOn(bool _on)
        {
            for (long i = 0; i < m_snkMaxBody; i++)                             // alart 50 body max
            {
                m_snkSpriteBody[i].m_gphCameraOn = _on;
            }
        }

        public void Ark_SnkSetZ(float _z)
        {
            for (long i = 0; i < m_snkMaxBody; i++)                             // alart 50 body max
            {
                m_snkSpriteBody[i].m_sprZ = _z;
            }
        }

        public void Ark_SnkSetAnimSpeed(float _animspeed)
        {
            for (long i = 0; i < m_snkMaxBody; i++)                             // alart 50 body max
            {
                m_snkSpriteBody[i].m_sprAnmSpeed = _animspeed;
            }
        }

        /// <summary>
        /// Call once per frame with the head position. Each call overwrites the oldest sample, so
        /// the trail spans m_TrnNbSegments calls.
        /// </summary>
        public void Ark_SnkProcess(float _x, float _y)
        {
            float vx, vy;
            int oldidx = m_TrnIdx;

            // Keeping the direction of the segment before the new one
            vx = m_TrnSegments[m_TrnIdx].TrnSgmX - _x;
            vy = m_TrnSegments[m_TrnIdx].TrnSgmY - _y;

            // We increase the index and it its out, we replace it to 0
            m_TrnIdx++;
            if (m_TrnIdx >= m_TrnNbSegments)
                m_TrnIdx = 0;

            // We archive the new point
            m_TrnSegments[m_TrnIdx].TrnSgmX = _x;
            m_TrnSegments[m_TrnIdx].TrnSgmY = _y;

            // If there is no movement, we keeping the same direction vector
            if ((vx == 0) && (vy == 0))
            {
                m_TrnSegments[m_TrnIdx].TrnSgmRot = m_TrnSegments[oldidx].TrnSgmRot;
                return;
            }

            // Gettng the new rotation by the angle of the 2 vectors
            m_TrnSegments[m_TrnIdx].TrnSgmRot = MathHelper.ToDegrees((float)Math.Atan2(-vy, vx));
        }

        /// <summary>
        /// Walks backwards from the newest sample and places body n at (n + 1) * m_snkEccart
        /// samples behind it. With spacing 5 and 20 segments the loop covers 19 samples, so bodies
        /// land 5, 10 and 15 back and only 3 are drawn. Showing every body needs at least spacing *
        /// bodies + 1 segments.
        /// </summary>
        public void Ark_SnkDisplayToZSort()
        {
            int i;

            // We go thought the snake segments
            int _idx = m_TrnIdx - 1;                   // One step backward....
            int _idxbody=0;                     // Reset of index body
            int _eccart=0;                      // Reset of eccart

            for (i = 0; i < m_TrnNbSegments - 1; i++)
            {
                // The wrap is checked before the read, so a head at index 0 continues from the
                // last slot.
                if (_idx < 0)
                    _idx = (m_TrnNbSegments - 1);
                _eccart++;
                if (_eccart == m_snkEccart)                   // display body ?
                {
                    _eccart = 0;
                    if (_idxbody < m_snkMaxBody)
                    {
                        // We change the position and the rotation of the sprite and process it.

                        m_snkSpriteBody[_idxbody].m_sprX = m_TrnSegments[_idx].TrnSgmX;
                        m_snkSpriteBody[_idxbody].m_sprY = m_TrnSegments[_idx].TrnSgmY;
                        // The trail angle is offset by a quarter turn for the sprite's rotation.
                        m_snkSpriteBody[_idxbody].m_sprRotation = m_TrnSegments[_idx].TrnSgmRot + 90;
                        m_snkSpriteBody[_idxbody].Ark_GphDisplayToZSort();
                        _idxbody++;
                    }
                }

                _idx--;
            }
        }

        public void Ark_SnkDisplay(float _elapsed)
        {
            m_snkSpriteBody[0].Ark_GphDisplay(_elapsed);
        }

        /// <summary>
        /// Runs the particle test once per loaded body, so _CB can fire for several bodies in one
        /// call. Only each body's first collision circle is used.
        /// </summary>
        public void Ark_SnkColGenPointToCircle(CLASS_GEN.TYPE_GEN_CALLBACK _CB, uint _Type, int _param)
        {
            Circle _circle = new Circle();

            for (int j = 0; j < m_snkMaxBody; j++)
            {
                _circle.Radius = m_snkSpriteBody[j].m_sprColCircle[0].m_colBCircleR;
                _circle.Center.X = m_snkSpriteBody[j].m_sprX + (m_snkSpriteBody[j].m_sprColCircle[0].m_colBCircleX - m_snkSpriteBody[j].m_sprOriginX);
                _circle.Center.Y = m_snkSpriteBody[j].m_sprY + (m_snkSpriteBody[j].m_sprColCircle[0].m_colBCircleY - m_snkSpriteBody[j].m_sprOriginY);

                CLASS_PARTICULE.Ark_PartColGenPointToCircleAllGroups(_CB, _circle, _Type, _param);
            }
        }

        /// <summary>
        /// Returns true at the first body whose first collision box overlaps _rect. Returns false
        /// when no bodies are loaded.
        /// </summary>
        public bool Ark_SnkColSprRectToRect(Rectangle _rect)
        {
            for (int i = 0; i < m_snkMaxBody; i++)
            {
                // Getting the square introduced
                Rectangle recta = new Rectangle
                    (
                    (int)(m_snkSpriteBody[i].m_sprColBox[0].m_colBBoxX + m_snkSpriteBody[i].m_sprX - m_snkSpriteBody[i].m_sprOriginX),
                    (int)(m_snkSpriteBody[i].m_sprColBox[0].m_colBBoxY + m_snkSpriteBody[i].m_sprY - m_snkSpriteBody[i].m_sprOriginY),
                    (int)m_snkSpriteBody[i].m_sprColBox[0].m_colBBoxW,
                    (int)m_snkSpriteBody[i].m_sprColBox[0].m_colBBoxH
                    );

                if (recta.Intersects(_rect))
                    return true;
            }

            return false;
        }
    }
}
