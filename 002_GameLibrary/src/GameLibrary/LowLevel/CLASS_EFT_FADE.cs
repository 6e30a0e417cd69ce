using HELLYEAH_Shared;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GameLibrary.LowLevel
{
    /// <summary>
    /// Effect to fade in/out a graph
    /// </summary>
    public class CLASS_EFT_FADE : CLASS_EFFECT
    {
        // Amount of alpha to be added/substracted every second
        private float m_fadeInc;
        // Current alpha (0 to 255)
        private float m_alphaCur;
        // Destination alpha (0 to 255) - 255 by default
        private float m_alphaMax;
        // Initial delay before the effect starts
        private float m_timerStart;

        public CLASS_EFT_FADE(CLASS_GPH _graph)
            : base(_graph)
        {
            m_type = EFFECT_TYPE.FADE;
            m_fadeInc = 0;
            m_alphaCur = 0;
            m_alphaMax = 0;
            m_timerStart = 0;
        }
        /// <summary>
        /// Create a fade-in/out
        /// </summary>
        /// <param name="_graph">Graph affected by the effect</param>
        /// <param name="_duree">Duration of the effect</param>
        /// <param name="_startTimer">Delay before effect starts</param>
        /// <param name="_fadeIn">Fade in : Fade out</param>
        public CLASS_EFT_FADE(CLASS_GPH _graph, float _duree, float _startTimer, bool _fadeIn)
            : this(_graph)
        {
            if (_fadeIn) this.SetFadeIn(_duree, _startTimer);
            else this.SetFadeOut(_duree, _startTimer);
        }
        /// <summary>
        /// Create a fade-in
        /// </summary>
        /// <param name="_graph">Graph affected by the effect</param>
        /// <param name="_duree">Duration of the effect</param>
        /// <param name="_startTimer">Delay before effect starts</param>
        /// <param name="_alphaMax">Alpha final value (0 to 255)</param>
        public CLASS_EFT_FADE(CLASS_GPH _graph, float _duree, float _startTimer, int _alphaMax)
            : this(_graph)
        {
            this.SetFadeIn(_duree, _startTimer, _alphaMax);
        }
        public override CLASS_EFFECT GetClone(CLASS_GPH _graph)
        {
            CLASS_EFT_FADE retour = new CLASS_EFT_FADE(_graph);
            retour.Clone(this, _graph);
            return retour;
        }
        protected override void Clone(CLASS_EFFECT _effect, CLASS_GPH _graph)
        {
            CLASS_EFT_FADE model = (CLASS_EFT_FADE)_effect;

            m_fadeInc = model.m_fadeInc;
            m_alphaCur = model.m_alphaCur;
            m_alphaMax = model.m_alphaMax;
            m_timerStart = model.m_timerStart;

            base.Clone(_effect, _graph);
        }
        public void SetFadeIn(float _duree, float _startTimer)
        {
            // A zero or negative duration falls back to 255 per second, a one-second fade, instead
            // of dividing by zero.
            if (_duree > 0f)
                m_fadeInc = 255f / _duree;
            else
                m_fadeInc = 255f;

            m_alphaMax = 255f;
            // The fade starts from the graph's alpha at the time of this call, not at Start, so
            // set it up after the graph has its starting alpha.
            m_alphaCur = m_graph.m_gphRGBA.A;
            m_timerStart = _startTimer;
        }
        public void SetFadeIn(float _duree, float _startTimer, int _alphaMax)
        {
            if (_duree > 0f)
                m_fadeInc = _alphaMax / _duree;
            else
                m_fadeInc = _alphaMax;

            m_alphaMax = _alphaMax;
            m_alphaCur = m_graph.m_gphRGBA.A;
            m_timerStart = _startTimer;
        }
        /// <summary>
        /// A fade-out leaves the alpha target untouched; it always ends at 0.
        /// </summary>
        public void SetFadeOut(float _duree, float _startTimer)
        {
            if (_duree > 0f)
                m_fadeInc = -255f / _duree;
            else
                m_fadeInc = -255f;

            m_alphaCur = m_graph.m_gphRGBA.A;
            m_timerStart = _startTimer;
        }
        public override void Process(float _elapsed)
        {
            if (m_effectOn)
            {
                // The start delay counts down first; the alpha is still written to the graph every
                // frame while it waits.
                if (m_timerStart <= 0f)
                {
                    m_alphaCur += m_fadeInc * _elapsed;
                    // The overshoot is clamped so the byte cast below never wraps past 255 or
                    // below 0.
                    if (m_fadeInc > 0 && m_alphaCur > m_alphaMax)
                    {
                        m_alphaCur = m_alphaMax;
                        m_fadeInc = 0f;
                        m_effectOn = false;
                    }
                    else if (m_fadeInc < 0 && m_alphaCur < 0)
                    {
                        m_alphaCur = 0f;
                        m_fadeInc = 0f;
                        m_effectOn = false;
                    }
                }
                else
                {
                    m_timerStart -= _elapsed;
                }

                // A zero increment, as after the fade ends, never stops the effect through these
                // branches; it only stops once a limit is crossed.
                m_graph.m_gphRGBA = new Color(m_graph.m_gphRGBA.R, m_graph.m_gphRGBA.G, m_graph.m_gphRGBA.B, (byte)m_alphaCur);
            }
        }
    }
}
