/*
 * Swings a graph back and forth by writing a sine-shaped angle into its m_gphDecRotation field.
 * SetSwing sets the period, the amplitude and optionally a duration. While the base active flag is
 * set, Process advances an angle by degrees per second times the elapsed time and assigns
 * sin(angle) times the amplitude, overwriting any earlier value in that field. A timed swing ends
 * by zeroing the rotation and clearing the active flag.
 */
using System;
using HELLYEAH_Shared;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GameLibrary.LowLevel
{
    /// <summary>
    /// Effect to swing a graph like if the graph was attached to a cord
    /// </summary>
    public class CLASS_EFT_SWING : CLASS_EFFECT
    {
        // Cumulated time
        private float m_timer;
        // Amount of time to be added every second
        private float m_timerInc;
        // Maximum time in this effect
        private float m_timerMax;
        // Maximum amplitude for effect
        private int m_amp;

        public CLASS_EFT_SWING(CLASS_GPH _graph)
            : base(_graph)
        {
            m_type = EFFECT_TYPE.SWING;
            m_timer = 0f;
            m_timerInc = 0f;
            m_amp = 0;
        }
        public CLASS_EFT_SWING(CLASS_GPH _graph, int _freq, int _amp)
            : this(_graph)
        {
            this.SetSwing(_freq, _amp);
        }
        public CLASS_EFT_SWING(CLASS_GPH _graph, int _freq, int _amp, float _duree)
            : this(_graph)
        {
            this.SetSwing(_freq, _amp, _duree);
        }
        public override CLASS_EFFECT GetClone(CLASS_GPH _graph)
        {
            CLASS_EFT_SWING retour = new CLASS_EFT_SWING(_graph);
            retour.Clone(this, _graph);
            return retour;
        }
        protected override void Clone(CLASS_EFFECT _effect, CLASS_GPH _graph)
        {
            CLASS_EFT_SWING model = (CLASS_EFT_SWING)_effect;

            m_timer = model.m_timer;
            m_timerInc = model.m_timerInc;
            m_timerMax = model.m_timerMax;
            m_amp = model.m_amp;

            base.Clone(_effect, _graph);
        }
        public void SetSwing(int _freq, int _amp)
        {
            this.m_timer = 0f;
            // _freq is the number of seconds per full swing: 2 gives 180 degrees per second.
            this.m_timerInc = 360f / _freq;
            this.m_timerMax = -1f;
            this.m_amp = _amp;
        }
        public void SetSwing(int _freq, int _amp, float _duree)
        {
            this.m_timer = 0f;
            this.m_timerInc = 360f / _freq;
            // Turns the duration in seconds into the angle reached by then; freq 2 and 3 seconds
            // give 540.
            this.m_timerMax = m_timerInc * _duree;
            this.m_amp = _amp;
        }
        public override void Reset()
        {
            m_timer = 0;
            m_graph.m_gphDecRotation = 0;
        }
        public override void Process(float _elapsed)
        {
            if (m_effectOn)
            {
                m_timer += m_timerInc * _elapsed;
                // Only endless swings wrap; a timed swing keeps counting so it can be compared
                // with m_timerMax.
                if (m_timer > 360f && m_timerMax == -1f)
                {
                    m_timer -= 360f;
                }

                // With amp 10 and freq 2, at 0.5 s the angle is 90 and the rotation 10; at 1.5 s
                // the angle is 270 and the rotation -10.
                m_graph.m_gphDecRotation = (float)Math.Sin(MathHelper.ToRadians(m_timer)) * m_amp;

                if (m_timerMax > -1f && m_timer >= m_timerMax)
                {
                    m_graph.m_gphDecRotation = 0;
                    m_effectOn = false;
                }
            }
        }
    }
}
