using System;
using HELLYEAH_Shared;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GameLibrary.LowLevel
{
    /// <summary>
    /// Effect to bounce a graph like a leaf
    /// </summary>
    public class CLASS_EFT_BOUNCE : CLASS_EFFECT
    {
        // Cumulated time
        private float m_timer;
        // Amount of time to be added every second
        private float m_timerInc;
        // Limit of time
        private float m_timerLimit;
        // Max bouncing amount if the scale is 1.0f
        private float m_ampScaleX;
        // Max bouncing amount if the scale is 1.0f
        private float m_ampScaleY;

        public CLASS_EFT_BOUNCE(CLASS_GPH _graph)
            : base(_graph)
        {
            m_type = EFFECT_TYPE.BOUNCE;
            m_timer = 0f;
            m_timerInc = 0f;
            m_timerLimit = 0f;
            m_ampScaleX = 0f;
            m_ampScaleY = 0f;
        }
        /// <summary>
        /// Create a bouncing effect
        /// </summary>
        /// <param name="_graph">Graph affected by the effect</param>
        /// <param name="_freq">Bouncing frequency</param>
        /// <param name="_ampScaleX">Amplitude in X axis</param>
        /// <param name="_ampScaleY">Amplitude in Y axis</param>
        /// <param name="_nbCycles">Number of cycles executed</param>
        public CLASS_EFT_BOUNCE(CLASS_GPH _graph, float _freq, float _ampScaleX, float _ampScaleY, float _nbCycles)
            : this(_graph)
        {
            this.SetBounce(_freq, _ampScaleX, _ampScaleY, _nbCycles);
        }
        /// <summary>
        /// Create a bouncing effect
        /// </summary>
        /// <param name="_graph">Graph affected by the effect</param>
        /// <param name="_freq">Bouncing frequency</param>
        /// <param name="_ampScaleX">Amplitude in X axis</param>
        /// <param name="_ampScaleY">Amplitude in Y axis</param>
        /// <param name="_startCycle">Number of first cycle</param>
        /// <param name="_stopCycle">Number of last cycle</param>
        public CLASS_EFT_BOUNCE(CLASS_GPH _graph, float _freq, float _ampScaleX, float _ampScaleY, float _startCycle, float _stopCycle)
            : this(_graph)
        {
            this.SetBounce(_freq, _ampScaleX, _ampScaleY, _startCycle, _stopCycle);
        }
        public override CLASS_EFFECT GetClone(CLASS_GPH _graph)
        {
            CLASS_EFT_BOUNCE retour = new CLASS_EFT_BOUNCE(_graph);
            retour.Clone(this, _graph);
            return retour;
        }
        protected override void Clone(CLASS_EFFECT _effect, CLASS_GPH _graph)
        {
            CLASS_EFT_BOUNCE model = (CLASS_EFT_BOUNCE)_effect;

            m_timer = model.m_timer;
            m_timerInc = model.m_timerInc;
            m_timerLimit = model.m_timerLimit;
            m_ampScaleX = model.m_ampScaleX;
            m_ampScaleY = model.m_ampScaleY;

            base.Clone(_effect, _graph);
        }
        public void SetBounce(float _freq, float _ampScaleX, float _ampScaleY, float _nbCycles)
        {
            this.m_timer = 0f;
            if (_nbCycles != -1f)
            {
                // The timer is in degrees: one full sine period is spread over the frequency value
                // in seconds; e.g. a frequency of 2 gives 180 degrees per second.
                this.m_timerInc = 360f / _freq;
                // A value of -1 means endless; any other count stops after that many full
                // 360-degree periods.
                this.m_timerLimit = 360f * _nbCycles;
            }
            else
            {
                this.m_timerInc = 360f / _freq;
                this.m_timerLimit = -1f;
            }
            this.m_ampScaleX = _ampScaleX;
            this.m_ampScaleY = _ampScaleY;
        }
        public void SetBounce(float _freq, float _ampScaleX, float _ampScaleY, float _startCycle, float _stopCycle)
        {
            this.m_timer = _startCycle * 360f;
            // The speed is multiplied by the span of cycles, so the whole start-to-stop range
            // takes the frequency value in seconds, whatever its length.
            this.m_timerInc = 360f / _freq * (_stopCycle - _startCycle);
            this.m_timerLimit = 360f * _stopCycle;
            this.m_ampScaleX = _ampScaleX;
            this.m_ampScaleY = _ampScaleY;
        }
        /// <summary>
        /// Restart the effect by finishing it smoothly but quickly
        /// </summary>
        public void Restart()
        {
            // Only for limited effects, and only past the first quarter of a half period does it
            // mirror the phase to the matching falling point, so the sine heads straight back to
            // zero.
            if (m_timerLimit != -1f)
                if ((m_timer % 180f) >= 90f)
                    m_timer = (float)Math.Floor(m_timer / 180f) * 180f + 180f - (m_timer % 180f);
        }
        public override void Reset()
        {
            m_timer = 0;
            // The bounce writes offsets added to the scale, not the scale itself, so clearing them
            // restores the base scale.
            m_graph.m_gphDecScaleX = 0;
            m_graph.m_gphDecScaleY = 0;
        }
        public override void Process(float _elapsed)
        {
            if (m_effectOn)
            {
                m_timer += m_timerInc * _elapsed;

                if (m_timerLimit != -1f)
                {
                    // At the limit the offsets are cleared rather than left at the last sine
                    // value, so the graph rests at its base scale.
                    if (m_timer > m_timerLimit)
                    {
                        m_effectOn = false;
                        m_graph.m_gphDecScaleX = 0;
                        m_graph.m_gphDecScaleY = 0;
                    }
                    else
                    {
                        m_graph.m_gphDecScaleX = (float)Math.Sin(MathHelper.ToRadians(m_timer)) * m_ampScaleX;
                        m_graph.m_gphDecScaleY = (float)Math.Sin(MathHelper.ToRadians(m_timer)) * m_ampScaleY;
                    }
                }
                else
                {
                    // The endless case wraps the timer at 360 to keep the float small and precise
                    // over long play.
                    if (m_timer > 360f)
                    {
                        m_timer -= 360f;
                    }

                    m_graph.m_gphDecScaleX = (float)Math.Sin(MathHelper.ToRadians(m_timer)) * m_ampScaleX;
                    m_graph.m_gphDecScaleY = (float)Math.Sin(MathHelper.ToRadians(m_timer)) * m_ampScaleY;
                }
            }
        }
    }
}
