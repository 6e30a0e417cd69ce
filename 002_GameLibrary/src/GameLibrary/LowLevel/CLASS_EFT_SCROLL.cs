/*
 * Scrolls a sprite's texture at a steady rate. SetScroll stores a rate in pixels per second. While
 * the effect is on and its graph is a sprite, each Process adds the rate times the elapsed seconds
 * to the sprite's scroll offsets and wraps them into the texture size. Reset puts both offsets
 * back to zero, and GetClone makes a copy with the same rates bound to another graph.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GameLibrary.LowLevel
{
    /// <summary>
    /// Effect to scroll the texture inside a sprite (used with texture repeat for endless
    /// backgrounds). Other graphs are left untouched.
    /// </summary>
    public class CLASS_EFT_SCROLL : CLASS_EFFECT
    {
        // Pixels scrolled every second on each axis
        private float m_incX;
        private float m_incY;

        public CLASS_EFT_SCROLL(CLASS_GPH _graph)
            : base(_graph)
        {
            m_type = EFFECT_TYPE.SCROLL;
            m_incX = 0f;
            m_incY = 0f;
        }
        public override CLASS_EFFECT GetClone(CLASS_GPH _graph)
        {
            CLASS_EFT_SCROLL retour = new CLASS_EFT_SCROLL(_graph);
            retour.Clone(this, _graph);
            return retour;
        }
        protected override void Clone(CLASS_EFFECT _effect, CLASS_GPH _graph)
        {
            CLASS_EFT_SCROLL model = (CLASS_EFT_SCROLL)_effect;

            m_incX = model.m_incX;
            m_incY = model.m_incY;

            base.Clone(_effect, _graph);
        }
        /// <summary>
        /// Negative rates scroll the other way; Process wraps the offsets back into range either
        /// way.
        /// </summary>
        public void SetScroll(float _incX, float _incY)
        {
            m_incX = _incX;
            m_incY = _incY;
        }
        public override void Reset()
        {
            CLASS_SPR sprite = m_graph as CLASS_SPR;
            if (sprite != null)
            {
                sprite.m_sprEftScrollXCur = 0f;
                sprite.m_sprEftScrollYCur = 0f;
            }
        }
        public override void Process(float _elapsed)
        {
            CLASS_SPR sprite = m_graph as CLASS_SPR;
            if (m_effectOn && sprite != null)
            {
                // Kept within one texture size, which the repeating texture makes seamless.
                sprite.m_sprEftScrollXCur = (sprite.m_sprEftScrollXCur + m_incX * _elapsed) % sprite.m_texWidth;
                sprite.m_sprEftScrollYCur = (sprite.m_sprEftScrollYCur + m_incY * _elapsed) % sprite.m_texHeight;
                // C# % keeps the sign. With a width of 256, an offset of 250 plus 10 gives 260 %
                // 256 = 4, while 3 minus 10 gives -7, which this step raises to 249.
                if (sprite.m_sprEftScrollXCur < 0)
                    sprite.m_sprEftScrollXCur += sprite.m_texWidth;
                if (sprite.m_sprEftScrollYCur < 0)
                    sprite.m_sprEftScrollYCur += sprite.m_texHeight;
            }
        }
    }
}
