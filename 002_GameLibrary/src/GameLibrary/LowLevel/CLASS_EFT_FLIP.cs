using System;
using HELLYEAH_Shared;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GameLibrary.LowLevel
{
    /// <summary>
    /// Effect to flip a graph like as if the graph was a piece of cardboard
    /// </summary>
    public class CLASS_EFT_FLIP : CLASS_EFFECT
    {
        // Cumulated time
        private float m_timer;
        // Amount of time to be added every second
        private float m_timerInc;
        // Graph scale to start at
        private float m_scaleXMin;
        // Graph scale to reach
        private float m_scaleXMax;
        // Graph scale to start at
        private float m_scaleYMin;
        // Graph scale to reach
        private float m_scaleYMax;

        public CLASS_EFT_FLIP(CLASS_GPH _graph)
            : base(_graph)
        {
            m_type = EFFECT_TYPE.FLIP;
            m_timer = 0f;
            m_timerInc = 0f;
            m_scaleXMin = 0f;
            m_scaleXMax = 0f;
            m_scaleYMin = 0f;
            m_scaleYMax = 0f;
        }
        /// <summary>
        /// Create a Flip effect
        /// </summary>
        /// <param name="_graph">Graph affected by the effect</param>
        /// <param name="_duree">Duration of the effect</param>
        /// <param name="_scaleXMin">Initial scale value in X axis</param>
        /// <param name="_scaleXMax">Final scale value in X axis</param>
        /// <param name="_scaleYMin">Initial scale value in Y axis</param>
        /// <param name="_scaleYMax">Final scale value in Y axis</param>
        /// <param name="_startMilieu">Put the effect to the mid point of the spin effect</param>
        public CLASS_EFT_FLIP(CLASS_GPH _graph, float _duree, float _scaleXMin, float _scaleXMax, float _scaleYMin, float _scaleYMax, bool _startMilieu)
            : this(_graph)
        {
            this.SetFlip(_duree, _scaleXMin, _scaleXMax, _scaleYMin, _scaleYMax, _startMilieu);
        }
        public override CLASS_EFFECT GetClone(CLASS_GPH _graph)
        {
            CLASS_EFT_FLIP retour = new CLASS_EFT_FLIP(_graph);
            retour.Clone(this, _graph);
            return retour;
        }
        protected override void Clone(CLASS_EFFECT _effect, CLASS_GPH _graph)
        {
            CLASS_EFT_FLIP model = (CLASS_EFT_FLIP)_effect;

            m_timer = model.m_timer;
            m_timerInc = model.m_timerInc;
            m_scaleXMin = model.m_scaleXMin;
            m_scaleXMax = model.m_scaleXMax;
            m_scaleYMin = model.m_scaleYMin;
            m_scaleYMax = model.m_scaleYMax;

            base.Clone(_effect, _graph);
        }
        public void SetFlip(float _duree, float _scaleXMin, float _scaleXMax, float _scaleYMin, float _scaleYMax, bool _startMilieu)
        {
            // Starting at 90 degrees begins at the turning point, where the scale equals the
            // minimum.
            if (_startMilieu) m_timer = 90f;
            else m_timer = 0f;

            // A zero or negative duration falls back to a one-second flip instead of dividing by
            // zero.
            if (_duree > 0f)
                this.m_timerInc = 180f / _duree;
            else
                this.m_timerInc = 180f;

            this.m_scaleXMin = _scaleXMin;
            this.m_scaleXMax = _scaleXMax;
            this.m_scaleYMin = _scaleYMin;
            this.m_scaleYMax = _scaleYMax;
        }
        public override void Process(float _elapsed)
        {
            if (m_effectOn)
            {
                m_timer += m_timerInc * _elapsed;
                // The effect stops but still writes this frame's scale, with the timer held at
                // 180 so the final scale equals the maximum.
                if (m_timer > 180f)
                {
                    m_timer = 180f;
                    m_effectOn = false;
                }

                // At 0 and 180 degrees the scale equals the maximum; at 90 it equals the minimum,
                // e.g. max 1 and min -1 gives -1 at the midpoint for a mirrored face.
                m_graph.m_gphScaleX = (float)(-Math.Sin(MathHelper.ToRadians(m_timer))) * (m_scaleXMax - m_scaleXMin) + m_scaleXMax;
                m_graph.m_gphScaleY = (float)(-Math.Sin(MathHelper.ToRadians(m_timer))) * (m_scaleYMax - m_scaleYMin) + m_scaleYMax;
            }
        }
    }
}
