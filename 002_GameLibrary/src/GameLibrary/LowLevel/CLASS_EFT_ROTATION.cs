using System;
using HELLYEAH_Shared;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GameLibrary.LowLevel
{
    /// <summary>
    /// Effect to spin a graph
    /// </summary>
    public class CLASS_EFT_ROTATION : CLASS_EFFECT
    {
        // Cumulated time
        private float m_timer;
        // Amount of time to be added every second
        private float m_timerInc;
        // Limit of time
        private float m_timerLimit;
        // Speed amount every second
        private float m_rotationSpeed;

        public CLASS_EFT_ROTATION(CLASS_GPH _graph)
            : base(_graph)
        {
            m_type = EFFECT_TYPE.ROTATION;
            m_timer = 0f;
            m_timerInc = 0f;
            m_timerLimit = 0f;
            m_rotationSpeed = 0f;
        }
        /// <summary>
        /// Create a spin effect
        /// </summary>
        /// <param name="_graph">Graph affected by the effect</param>
        /// <param name="_rotationSpeed">Spinning speed</param>
        public CLASS_EFT_ROTATION(CLASS_GPH _graph, float _rotationSpeed)
            : this(_graph)
        {
            this.SetRotation(_rotationSpeed);
        }
        /// <summary>
        /// Create a spin effect limited by a number of cycle
        /// </summary>
        /// <param name="_graph">Graph affected by the effect</param>
        /// <param name="_rotationSpeed">Spinning speed</param>
        /// <param name="_nbCycles">Number of cycle</param>
        public CLASS_EFT_ROTATION(CLASS_GPH _graph, float _rotationSpeed, float _nbCycles)
            : this(_graph)
        {
            this.SetRotation(_rotationSpeed, _nbCycles);
        }
        public override CLASS_EFFECT GetClone(CLASS_GPH _graph)
        {
            CLASS_EFT_ROTATION retour = new CLASS_EFT_ROTATION(_graph);
            retour.Clone(this, _graph);
            return retour;
        }
        protected override void Clone(CLASS_EFFECT _effect, CLASS_GPH _graph)
        {
            CLASS_EFT_ROTATION model = (CLASS_EFT_ROTATION)_effect;

            this.m_timer = model.m_timer;
            this.m_timerInc = model.m_timerInc;
            this.m_timerLimit = model.m_timerLimit;
            this.m_rotationSpeed = model.m_rotationSpeed;

            base.Clone(_effect, _graph);
        }
        public void SetRotation(float _rotationSpeed)
        {
            SetRotation(_rotationSpeed, -1f);
        }
        public void SetRotation(float _rotationSpeed, float _nbCycles)
        {
            this.m_timer = 0f;
            if (_nbCycles != -1f)
            {
                // The timer counts absolute degrees so a negative speed still reaches the cycle
                // limit; the sign only sets the direction of the rotation.
                this.m_timerInc = Math.Abs(_rotationSpeed);
                this.m_timerLimit = 360f * _nbCycles;
            }
            else
            {
                this.m_timerInc = Math.Abs(_rotationSpeed);
                this.m_timerLimit = -1f;
            }
            this.m_rotationSpeed = _rotationSpeed;
        }
        public override void Process(float _elapsed)
        {
            if (m_effectOn)
            {
                m_timer += m_timerInc * _elapsed;
                if (m_timerLimit != -1f)
                {
                    // On the frame the limit is passed the rotation is advanced only up to the
                    // limit, so the last fraction of a cycle is kept.
                    if (m_timer > m_timerLimit)
                    {
                        m_graph.m_gphDecRotation += m_rotationSpeed * _elapsed - Math.Sign(m_rotationSpeed) * (m_timer - m_timerLimit);
                        m_effectOn = false;
                    }
                    else
                        m_graph.m_gphDecRotation += m_rotationSpeed * _elapsed;
                }
                else
                {
                    if (m_timer > 360f)
                        m_timer -= 360f;

                    m_graph.m_gphDecRotation += m_rotationSpeed * _elapsed;
                }

                // The rotation is kept in 0..360 by a single wrap, which holds only while a frame
                // adds less than 360 degrees.
                if (m_graph.m_gphDecRotation < 0f)
                    m_graph.m_gphDecRotation += 360f;
                else if (m_graph.m_gphDecRotation >= 360f)
                    m_graph.m_gphDecRotation -= 360f;
            }
        }
    }
}
