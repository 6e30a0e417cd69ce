using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GameLibrary.LowLevel
{
    /// <summary>
    /// Effect to slide a graph by a fixed offset and back, through its display offsets
    /// </summary>
    public class CLASS_EFT_MOVE : CLASS_EFFECT
    {
        // Duration of one slide, in seconds
        private float m_duree;
        // Offset reached once moved in
        private float m_moveX;
        private float m_moveY;
        // Progress of the current slide, 0f to 1f
        private float m_moveCur;
        // Sliding toward the offset (in) or back to no offset (out)
        private bool m_moveIn;

        public CLASS_EFT_MOVE(CLASS_GPH _graph)
            : base(_graph)
        {
            m_type = EFFECT_TYPE.MOVE;
            m_duree = 0f;
            m_moveX = 0f;
            m_moveY = 0f;
            m_moveCur = 0f;
            m_moveIn = true;
        }
        public override CLASS_EFFECT GetClone(CLASS_GPH _graph)
        {
            CLASS_EFT_MOVE retour = new CLASS_EFT_MOVE(_graph);
            retour.Clone(this, _graph);
            return retour;
        }
        protected override void Clone(CLASS_EFFECT _effect, CLASS_GPH _graph)
        {
            CLASS_EFT_MOVE model = (CLASS_EFT_MOVE)_effect;

            m_duree = model.m_duree;
            m_moveX = model.m_moveX;
            m_moveY = model.m_moveY;
            m_moveCur = model.m_moveCur;
            m_moveIn = model.m_moveIn;

            base.Clone(_effect, _graph);
        }
        /// <summary>
        /// The graph slides by (_moveX, _moveY) pixels in _duree seconds.
        /// </summary>
        public void SetMovement(float _duree, float _moveX, float _moveY)
        {
            m_duree = _duree;
            m_moveX = _moveX;
            m_moveY = _moveY;
        }
        /// <summary>
        /// Next slide goes from the graph's position to position + offset. Start runs it.
        /// </summary>
        public void MoveIn()
        {
            m_moveIn = true;
            m_moveCur = 0f;
            m_graph.m_gphDecX = 0f;
            m_graph.m_gphDecY = 0f;
        }
        /// <summary>
        /// Next slide goes from position + offset back to the graph's position.
        /// </summary>
        public void MoveOut()
        {
            m_moveIn = false;
            m_moveCur = 0f;
            m_graph.m_gphDecX = m_moveX;
            m_graph.m_gphDecY = m_moveY;
        }
        public override void Process(float _elapsed)
        {
            if (m_effectOn)
            {
                m_moveCur += _elapsed / m_duree;
                if (m_moveCur >= 1f)
                {
                    m_moveCur = 1f;
                    m_effectOn = false;
                }

                float ratio = m_moveIn ? m_moveCur : 1f - m_moveCur;
                m_graph.m_gphDecX = m_moveX * ratio;
                m_graph.m_gphDecY = m_moveY * ratio;
            }
        }
    }
}
