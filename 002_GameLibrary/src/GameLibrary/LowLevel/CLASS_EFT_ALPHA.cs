/*
 * Pulses a graph's alpha between a minimum and a maximum along a half sine wave. Ark_EftSet turns
 * a cycle length in seconds into a rate in degrees per second. Once the base Start sets the active
 * flag, each Process call advances the angle by that rate times the elapsed time, wraps it past
 * 180 and writes the alpha into the graph's color, keeping red, green and blue. The effect never
 * turns itself off.
 */
using System;
using HELLYEAH_Shared;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GameLibrary.LowLevel
{
    /// <summary>
    /// Effect to alpha on a graph
    /// </summary>
    public class CLASS_EFT_ALPHA : CLASS_EFFECT
    {
        // Cumulated time
        private float m_timer;
        // Amount of alpha to be added every second
        private float m_alphaInc;
        // Current alpha (0 to 255)
        private float m_alphaCur;
        // Minimum alpha (0 to 255)
        private int m_alphaMin;
        // Maximum alpha (0 to 255)
        private int m_alphaMax;

        public CLASS_EFT_ALPHA(CLASS_GPH _graph)
            : base(_graph)
        {
            m_type = EFFECT_TYPE.ALPHA;
            m_timer = 0f;
            m_alphaInc = 0f;
            m_alphaCur = 0f;
            m_alphaMin = 0;
            m_alphaMax = 0;
        }
        public CLASS_EFT_ALPHA(CLASS_GPH _graph, int _min, int _max, float _dureeCycle)
            : this(_graph)
        {
            this.Ark_EftSet(_min, _max, _dureeCycle);
        }
        public CLASS_EFT_ALPHA(CLASS_GPH _graph, int _min, int _max, float _dureeCycle, float _startCycle)
            : this(_graph)
        {
            this.Ark_EftSet(_min, _max, _dureeCycle, _startCycle);
        }
        public override CLASS_EFFECT GetClone(CLASS_GPH _graph)
        {
            CLASS_EFT_ALPHA retour = new CLASS_EFT_ALPHA(_graph);
            retour.Clone(this, _graph);
            return retour;
        }
        protected override void Clone(CLASS_EFFECT _effect, CLASS_GPH _graph)
        {
            CLASS_EFT_ALPHA model = (CLASS_EFT_ALPHA)_effect;

            m_timer = model.m_timer;
            m_alphaInc = model.m_alphaInc;
            m_alphaCur = model.m_alphaCur;
            m_alphaMin = model.m_alphaMin;
            m_alphaMax = model.m_alphaMax;

            base.Clone(_effect, _graph);
        }
        public void Ark_EftSet(int _min, int _max, float _dureeCycle)
        {
            this.m_alphaMin = _min;
            this.m_alphaMax = _max;
            // Degrees per second, so that one 0 to 180 sweep takes _dureeCycle seconds; a 2 second
            // cycle gives 90.
            this.m_alphaInc = 180f / (float)_dureeCycle;
            this.m_alphaCur = (float)_min;
            this.m_timer = 0f;
        }
        public void Ark_EftSet(int _min, int _max, float _dureeCycle, float _startCycle)
        {
            this.m_alphaMin = _min;
            this.m_alphaMax = _max;
            this.m_alphaInc = 180f / (float)_dureeCycle;
            this.m_alphaCur = (float)_min;
            // Starts the angle where _startCycle seconds of running would leave it. Alpha still
            // reads _min until the first active Process.
            this.m_timer = _startCycle * m_alphaInc;
        }
        public override void Reset()
        {
            // Sets only the stored alpha and angle; the graph's color changes on the next active
            // Process.
            this.m_alphaCur = this.m_alphaMin;
            this.m_timer = 0;
        }
        public override void Process(float _elapsed)
        {
            if (m_effectOn)
            {
                m_timer += m_alphaInc * _elapsed;

                if (m_timer > 180f)
                {
                    m_timer -= 180f;
                }

                // Sine is 0 at 0 and 180 degrees and 1 at 90, so alpha goes min, max, min each
                // cycle. With min 50, max 250 and a 2 second cycle, after 1 s the angle is 90 and
                // alpha is 250; after 2 s the angle is 180 and alpha is back at 50.
                m_alphaCur = (float)Math.Sin(MathHelper.ToRadians(m_timer)) * (m_alphaMax - m_alphaMin) + m_alphaMin;

                m_graph.m_gphRGBA = new Color(m_graph.m_gphRGBA.R, m_graph.m_gphRGBA.G, m_graph.m_gphRGBA.B, (byte)m_alphaCur);
            }
        }
    }
}
