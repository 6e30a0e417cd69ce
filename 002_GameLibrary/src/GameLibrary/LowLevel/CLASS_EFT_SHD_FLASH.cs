using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GameLibrary.LowLevel
{
    /// <summary>
    /// Effect to blink a sprite with the flash shader for a while (hit feedback). One instance
    /// may be added to several sprites: it drives the one in Graph, the last it was added to.
    /// </summary>
    public class CLASS_EFT_SHD_FLASH : CLASS_EFFECT
    {
        // Time spent flashing, in seconds
        private float m_timer;
        // Flashes per second
        private float m_freq;
        // Duration of the flashing, in seconds
        private float m_duree;

        public CLASS_EFT_SHD_FLASH(CLASS_GPH _graph)
            : base(_graph)
        {
            m_type = EFFECT_TYPE.SHD_FLASH;
            m_timer = 0f;
            m_freq = 0f;
            m_duree = 0f;
        }
        public override CLASS_EFFECT GetClone(CLASS_GPH _graph)
        {
            CLASS_EFT_SHD_FLASH retour = new CLASS_EFT_SHD_FLASH(_graph);
            retour.Clone(this, _graph);
            return retour;
        }
        protected override void Clone(CLASS_EFFECT _effect, CLASS_GPH _graph)
        {
            CLASS_EFT_SHD_FLASH model = (CLASS_EFT_SHD_FLASH)_effect;

            m_timer = model.m_timer;
            m_freq = model.m_freq;
            m_duree = model.m_duree;

            base.Clone(_effect, _graph);
        }
        /// <summary>
        /// Flashes _freq times a second for _duree seconds once started.
        /// </summary>
        public void SetShdFlash(float _freq, float _duree)
        {
            m_freq = _freq;
            m_duree = _duree;
        }
        public override void Reset()
        {
            m_timer = 0f;
            CLASS_SPR sprite = m_graph as CLASS_SPR;
            if (sprite != null)
                sprite.Ark_SprSetShader(SPR_SHADER.SHADER_NONE);
        }
        public override void Process(float _elapsed)
        {
            CLASS_SPR sprite = m_graph as CLASS_SPR;
            if (m_effectOn && sprite != null)
            {
                m_timer += _elapsed;
                if (m_timer >= m_duree)
                {
                    sprite.Ark_SprSetShader(SPR_SHADER.SHADER_NONE);
                    m_effectOn = false;
                }
                else
                {
                    // Flash on the first half of each period, off on the second.
                    sprite.Ark_SprSetShader(((int)(m_timer * m_freq * 2f) % 2 == 0) ? SPR_SHADER.SHADER_FLASH : SPR_SHADER.SHADER_NONE);
                }
            }
        }
    }
}
