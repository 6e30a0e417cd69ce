using HELLYEAH_Shared;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GameLibrary.LowLevel
{
    /// <summary>
    /// Effect to scale in/out a graph
    /// </summary>
    public class CLASS_EFT_SCALE : CLASS_EFFECT
    {
        // Value (0f to 1f) to scale in X axis to
        private float m_scaleToX;
        // Value (0f to 1f) to scale in Y axis to
        private float m_scaleToY;
        // Amount to be added in X axis every second
        private float m_scaleIncX;
        // Amount to be added in Y axis every second
        private float m_scaleIncY;

        public CLASS_EFT_SCALE(CLASS_GPH _graph)
            : base(_graph)
        {
            m_type = EFFECT_TYPE.SCALE;
            m_scaleToX = 0;
            m_scaleToY = 0;
            m_scaleIncX = 0;
            m_scaleIncY = 0;
        }
        /// <summary>
        /// Create a scale effect in X/Y axis
        /// </summary>
        /// <param name="_graph">Graph affected by the effect</param>
        /// <param name="_duree">Duration of the effect</param>
        /// <param name="_scaleIn">Scale in: Scale out</param>
        public CLASS_EFT_SCALE(CLASS_GPH _graph, float _duree, bool _scaleIn)
            : this(_graph)
        {
            if (_scaleIn) this.SetScaleIn(_duree);
            else this.SetScaleOut(_duree);
        }
        /// <summary>
        /// Create a scale effect in X/Y axis - Will go from it's current value to _scaleTo value
        /// </summary>
        /// <param name="_graph">Graph affected by the effect</param>
        /// <param name="_duree">Duration of the effect</param>
        /// <param name="_scaleTo">Value (0f to 1f) to reach</param>
        public CLASS_EFT_SCALE(CLASS_GPH _graph, float _duree, float _scaleTo)
            : this(_graph)
        {
            this.SetScale(_duree, _scaleTo);
        }
        public override CLASS_EFFECT GetClone(CLASS_GPH _graph)
        {
            CLASS_EFT_SCALE retour = new CLASS_EFT_SCALE(_graph);
            retour.Clone(this, _graph);
            return retour;
        }
        protected override void Clone(CLASS_EFFECT _effect, CLASS_GPH _graph)
        {
            CLASS_EFT_SCALE model = (CLASS_EFT_SCALE)_effect;

            m_scaleToX = model.m_scaleToX;
            m_scaleToY = model.m_scaleToY;
            m_scaleIncX = model.m_scaleIncX;
            m_scaleIncY = model.m_scaleIncY;

            base.Clone(_effect, _graph);
        }
        public void SetScaleIn(float _duree)
        {
            SetScale(_duree, 1f);
        }
        public void SetScaleOut(float _duree)
        {
            SetScale(_duree, 0f);
        }
        public void SetScale(float _duree, float _scaleTo)
        {
            m_scaleToX = m_scaleToY = _scaleTo;
            // With one target both increments come from the X scale, so a graph whose Y scale
            // differs reaches the target on X only; a zero duration gives an infinite increment.
            m_scaleIncX = m_scaleIncY = (_scaleTo - m_graph.m_gphScaleX) / _duree;
        }
        public void SetScale(float _duree, float _scaleToX, float _scaleToY)
        {
            m_scaleToX = _scaleToX;
            m_scaleToY = _scaleToY;
            // The increment is computed from the graph scale at this call, so set up after the
            // graph has its starting scale.
            m_scaleIncX = (_scaleToX - m_graph.m_gphScaleX) / _duree;
            m_scaleIncY = (_scaleToY - m_graph.m_gphScaleY) / _duree;
        }
        public override void Process(float _elapsed)
        {
            if (m_effectOn)
            {
                m_graph.m_gphScaleX += m_scaleIncX * _elapsed;
                m_graph.m_gphScaleY += m_scaleIncY * _elapsed;

                // Each axis is tested in its own direction; an axis with no increment is done.
                bool doneX = m_scaleIncX < 0 ? m_graph.m_gphScaleX <= m_scaleToX : (m_scaleIncX == 0 || m_graph.m_gphScaleX >= m_scaleToX);
                bool doneY = m_scaleIncY < 0 ? m_graph.m_gphScaleY <= m_scaleToY : (m_scaleIncY == 0 || m_graph.m_gphScaleY >= m_scaleToY);
                if (doneX) m_graph.m_gphScaleX = m_scaleToX;
                if (doneY) m_graph.m_gphScaleY = m_scaleToY;
                // The effect ends once both axes have reached their targets.
                if (doneX && doneY)
                {
                    m_scaleIncX = 0;
                    m_scaleIncY = 0;
                    m_effectOn = false;
                }
            }
        }
    }
}
