using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GameLibrary.LowLevel
{
    /// <summary>
    /// Effect to float a graph back and forth along a sine, through its display offsets
    /// </summary>
    public class CLASS_EFT_MOVESIN : CLASS_EFFECT
    {
        // Cumulated angle, in degrees
        private float m_timer;
        // Degrees added every second
        private float m_timerInc;
        // Amplitude in pixels on each axis
        private float m_ampX;
        private float m_ampY;

        public CLASS_EFT_MOVESIN(CLASS_GPH _graph)
            : base(_graph)
        {
            m_type = EFFECT_TYPE.MOVESIN;
            m_timer = 0f;
            m_timerInc = 0f;
            m_ampX = 0f;
            m_ampY = 0f;
        }
        public override CLASS_EFFECT GetClone(CLASS_GPH _graph)
        {
            CLASS_EFT_MOVESIN retour = new CLASS_EFT_MOVESIN(_graph);
            retour.Clone(this, _graph);
            return retour;
        }
        protected override void Clone(CLASS_EFFECT _effect, CLASS_GPH _graph)
        {
            CLASS_EFT_MOVESIN model = (CLASS_EFT_MOVESIN)_effect;

            m_timer = model.m_timer;
            m_timerInc = model.m_timerInc;
            m_ampX = model.m_ampX;
            m_ampY = model.m_ampY;

            base.Clone(_effect, _graph);
        }
        /// <summary>
        /// One full period lasts _freq frames at 60 per second; e.g. 120 gives a 2 second swing.
        /// </summary>
        public void SetMoveSin(int _freq, float _ampX, float _ampY)
        {
            m_timer = 0f;
            m_timerInc = 360f * 60f / _freq;
            m_ampX = _ampX;
            m_ampY = _ampY;
        }
        public override void Reset()
        {
            m_timer = 0f;
            m_graph.m_gphDecX = 0f;
            m_graph.m_gphDecY = 0f;
        }
        public override void Process(float _elapsed)
        {
            if (m_effectOn)
            {
                m_timer += m_timerInc * _elapsed;
                if (m_timer > 360f)
                {
                    m_timer -= 360f;
                }

                float sin = (float)Math.Sin(MathHelper.ToRadians(m_timer));
                m_graph.m_gphDecX = sin * m_ampX;
                m_graph.m_gphDecY = sin * m_ampY;
            }
        }
    }
}
