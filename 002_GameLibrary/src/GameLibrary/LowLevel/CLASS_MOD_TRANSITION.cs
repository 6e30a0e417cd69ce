using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace GameLibrary.LowLevel
{
    /// <summary>
    /// Static iris transition: a scaled mask sprite centred on a 1280x720 screen, with four black
    /// quads covering everything outside it. All state is static, so only one transition exists at
    /// a time.
    /// The screen fade lives here too: one instance, m_fadeCurrent, built by Mod_FadeInit around a
    /// full-screen quad whose alpha its Update steps and its Draw queues.
    /// </summary>
    public class CLASS_MOD_TRANSITION : DrawableGameComponent
    {
        private static CLASS_SPR m_sprMask;
        private static CLASS_SPR[] m_sprContour;
        private static float m_scaleMax;
        private static float m_scale;
        private static float m_scaleInc;

        public static CLASS_MOD_TRANSITION m_fadeCurrent;
        private static CLASS_SPR m_sprFade;
        /// <summary>
        /// Fade cover from 0 (clear) to 255 (fully covered), and its step per Update call:
        /// negative while fading in, positive while fading out.
        /// </summary>
        private static float m_fadeAlpha;
        private static float m_fadeAlphaInc;

        public static bool m_fadeIsFading { get { return m_fadeAlphaInc != 0; } }
        public static bool m_fadeIsFadingIn { get { return m_fadeAlphaInc < 0; } }
        public static bool m_fadeIsFadingOut { get { return m_fadeAlphaInc > 0; } }
        /// <summary>
        /// True once a fade out has finished and the screen stays covered.
        /// </summary>
        public static bool m_fadeHasFadedOut { get { return m_fadeAlphaInc == 0 && m_fadeAlpha >= 255; } }


        /// <summary>
        /// True while the scale is moving. Update resets the increment to zero once the scale
        /// reaches 0 or m_scaleMax.
        /// </summary>
        public static bool m_transIsTransitioning
        {
            get
            {
                return m_scaleInc != 0;
            }
        }


        private CLASS_MOD_TRANSITION(Game game, string _sprite, ContentManager _content, SpriteBatch _spriteBatch)
            : base(game)
        {
            m_sprFade = new CLASS_SPR(_sprite, _content, _spriteBatch);
            m_sprFade.m_sprZ = 0;
            m_sprFade.m_sprCameraOn = false;
            m_sprFade.m_sprShaderType = SHADER_TYPE.NONE;
        }

        /// <summary>
        /// Builds the fade instance around the black quad, stretched over _width x _height. The
        /// screen starts clear.
        /// </summary>
        public static void Mod_FadeInit(Game _game, ContentManager _content, SpriteBatch _spriteBatch, int _width, int _height)
        {
            m_fadeCurrent = new CLASS_MOD_TRANSITION(_game, "QuadNoir", _content, _spriteBatch);
            // The quad pivots on its centre, so it is centred and scaled to the whole screen.
            m_sprFade.m_sprX = _width / 2;
            m_sprFade.m_sprY = _height / 2;
            m_sprFade.m_sprScaleX = (float)_width / m_sprFade.m_sprFrmWidth;
            m_sprFade.m_sprScaleY = (float)_height / m_sprFade.m_sprFrmHeight;
            m_fadeAlpha = 0;
            m_fadeAlphaInc = 0;
        }

        public static void Mod_TransInit(Game _game, ContentManager _content, SpriteBatch _spriteBatch, float _scaleMax)
        {
            m_sprMask = new CLASS_SPR("TRANS_Mask", _content, _spriteBatch);
            m_sprMask.m_sprX = 1280 / 2;
            m_sprMask.m_sprY = 720 / 2;
            m_sprMask.m_sprZ = 0;
            m_sprMask.m_sprCameraOn = false;
            m_sprMask.m_sprShaderType = SHADER_TYPE.NONE;

            m_sprContour = new CLASS_SPR[4];

            m_sprContour[0] = new CLASS_SPR("QuadNoir", _content, _spriteBatch);
            m_sprContour[0].m_sprZ = m_sprMask.m_sprZ;
            m_sprContour[0].m_sprCameraOn = false;
            m_sprContour[0].m_sprShaderType = SHADER_TYPE.NONE;
            // The other three border quads copy the first one's Z, camera and shader settings.
            m_sprContour[1] = new CLASS_SPR(m_sprContour[0]);
            m_sprContour[2] = new CLASS_SPR(m_sprContour[0]);
            m_sprContour[3] = new CLASS_SPR(m_sprContour[0]);


            m_scaleMax = _scaleMax;
            // Starts fully open at the maximum scale, with no motion.
            m_scale = m_scaleMax;
            m_scaleInc = 0;
        }

        public override void Initialize()
        {
            base.Initialize();
        }

        #region BLACK/WHITE FADE
        /// <summary>
        /// Like the transition, _duree counts Update calls. A fade in uncovers the screen from
        /// fully covered; a fade out covers it from clear. A duration of zero takes one call.
        /// </summary>
        public static void Mod_FadeStartFadeInBlack(int _duree)
        {
            m_sprFade.Ark_SprSetShader(SPR_SHADER.SHADER_NONE);
            m_fadeAlpha = 255;
            m_fadeAlphaInc = -255f / Math.Max(_duree, 1);
        }

        public static void Mod_FadeStartFadeOutBlack(int _duree)
        {
            m_sprFade.Ark_SprSetShader(SPR_SHADER.SHADER_NONE);
            m_fadeAlpha = 0;
            m_fadeAlphaInc = 255f / Math.Max(_duree, 1);
        }
        //FAde WHITE
        public static void Mod_FadeStartFadeInWhite(int _duree)
        {
            Mod_FadeStartFadeInBlack(_duree);
            m_sprFade.Ark_SprSetShader(SPR_SHADER.SHADER_WHITE);
        }

        public static void Mod_FadeStartFadeOutWhite(int _duree)
        {
            Mod_FadeStartFadeOutBlack(_duree);
            m_sprFade.Ark_SprSetShader(SPR_SHADER.SHADER_WHITE);
        }
        #endregion

        public static void Mod_TransStartTransIn(int _duree)
        {
            if(_duree != 0)
            {
                // The duration counts Update calls: the scale covers its full range in _duree
                // steps. For example, a max of 2 over 60 calls gives about 0.033 per call. A
                // duration of zero jumps in a single call.
                m_scaleInc = m_scaleMax / _duree;
            }
            else
            {
                m_scaleInc = m_scaleMax
                    ;
            }
        }

        public static void Mod_TransStartTransOut(int _duree)
        {
            if (_duree != 0)
            {
                // A negative increment shrinks the mask, with the same step count rule.
                m_scaleInc = -m_scaleMax / _duree;
            }
            else
            {
                m_scaleInc = -m_scaleMax
                    ;
            }
        }

        /// <summary>
        /// Call once per frame before Display. It advances and clamps the scale, then rebuilds the
        /// four border quads from the mask's scaled frame.
        /// </summary>
        public static void Update()
        {
            if(m_scaleInc < 0)
            {
                m_scale += m_scaleInc;
                if(m_scale < 0)
                {
                    m_scale = 0;
                    m_scaleInc = 0;
                }
            }
            else if (m_scaleInc > 0)
            {
                m_scale += m_scaleInc;
                if (m_scale > m_scaleMax)
                {
                    m_scale = m_scaleMax;
                    m_scaleInc = 0;
                }
            }

            m_sprMask.m_sprScaleX = m_scale;
            m_sprMask.m_sprScaleY = m_scale;

            m_sprContour[0].m_sprX = 0;
            m_sprContour[0].m_sprY = 0;
            m_sprContour[0].m_sprOriginX = 0;
            m_sprContour[0].m_sprOriginY = 0;
            m_sprContour[0].m_sprFrmWidth = 1280;
            // The top band runs from the screen top to the mask's top edge, rounded up so no gap
            // shows. For example, mask Y 360, frame height 400 and scale 0.5 give 360 - 100 = 260.
            // It goes negative when the mask overflows the screen, so it is clamped to 0.
            m_sprContour[0].m_sprFrmHeight = (Int16)Math.Ceiling(m_sprMask.m_sprY - m_sprMask.m_sprFrmHeight * m_sprMask.m_sprScaleY / 2);
            if (m_sprContour[0].m_sprFrmHeight < 0)
            {
                m_sprContour[0].m_sprFrmHeight = 0;
            }

            m_sprContour[1].m_sprX = 0;
            m_sprContour[1].m_sprY = 720;
            m_sprContour[1].m_sprFrmWidth = 1280;
            m_sprContour[1].m_sprFrmHeight = (Int16)(720 - (Int16)Math.Floor(m_sprMask.m_sprY + m_sprMask.m_sprFrmHeight * m_sprMask.m_sprScaleY / 2));
            if (m_sprContour[1].m_sprFrmHeight < 0)
            {
                m_sprContour[1].m_sprFrmHeight = 0;
            }
            m_sprContour[1].m_sprOriginX = 0;
            // With the origin at its own height, the band extends upward from the bottom edge at Y
            // 720.
            m_sprContour[1].m_sprOriginY = m_sprContour[1].m_sprFrmHeight;

            m_sprContour[2].m_sprX = 0;
            // The side bands fill the gap between the top and bottom bands, so their heights
            // depend on those two being clamped first.
            m_sprContour[2].m_sprY = m_sprContour[0].m_sprFrmHeight;
            m_sprContour[2].m_sprOriginX = 0;
            m_sprContour[2].m_sprOriginY = 0;
            m_sprContour[2].m_sprFrmWidth = (Int16)Math.Ceiling(m_sprMask.m_sprX - m_sprMask.m_sprFrmWidth * m_sprMask.m_sprScaleX / 2);
            m_sprContour[2].m_sprFrmHeight = (Int16)(720 - m_sprContour[0].m_sprFrmHeight - m_sprContour[1].m_sprFrmHeight);
            if (m_sprContour[2].m_sprFrmWidth < 0)
            {
                m_sprContour[2].m_sprFrmWidth = 0;
            }

            m_sprContour[3].m_sprX = 1280;
            m_sprContour[3].m_sprY = m_sprContour[0].m_sprFrmHeight;
            m_sprContour[3].m_sprFrmWidth = (Int16)(1280 - (Int16)Math.Floor(m_sprMask.m_sprX + m_sprMask.m_sprFrmWidth * m_sprMask.m_sprScaleX / 2));
            m_sprContour[3].m_sprFrmHeight = (Int16)(720 - m_sprContour[0].m_sprFrmHeight - m_sprContour[1].m_sprFrmHeight);
            // With the origin at its own width, the band extends leftward from the right edge at X
            // 1280.
            m_sprContour[3].m_sprOriginX = m_sprContour[3].m_sprFrmWidth;
            m_sprContour[3].m_sprOriginY = 0;
            if (m_sprContour[3].m_sprFrmWidth < 0)
            {
                m_sprContour[3].m_sprFrmWidth = 0;
            }
        }

        /// <summary>
        /// Steps the fade once, stopping at clear or fully covered.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            m_fadeAlpha += m_fadeAlphaInc;
            if (m_fadeAlpha <= 0 || m_fadeAlpha >= 255)
            {
                m_fadeAlpha = MathHelper.Clamp(m_fadeAlpha, 0, 255);
                m_fadeAlphaInc = 0;
            }
            base.Update(gameTime);
        }

        /// <summary>
        /// Queues the fade quad for z-sorted drawing while the screen is not clear.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            base.Update(gameTime);
            if (m_fadeAlpha > 0)
            {
                m_sprFade.m_sprRGBA = new Color(255, 255, 255, (int)m_fadeAlpha);
                m_sprFade.Ark_SprDisplayToZSort();
            }
        }

        

        /// <summary>
        /// Queues the mask and the borders for z-sorted drawing; all five share the mask's Z.
        /// </summary>
        public static void Display()
        {
            m_sprMask.Ark_SprDisplayToZSort();


            m_sprContour[0].Ark_SprDisplayToZSort();
            m_sprContour[1].Ark_SprDisplayToZSort();
            m_sprContour[2].Ark_SprDisplayToZSort();
            m_sprContour[3].Ark_SprDisplayToZSort();
        }
    }
}
