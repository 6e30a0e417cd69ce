/*
 * Alternates a graph's whole RGBA color between an on color and an off color on a repeating
 * timetable. SetBlinkColor stores the on and off spans, the two colors and a total duration, where
 * -1 repeats until Stop. While the base active flag is set, each Process call adds the elapsed
 * time, finds the position inside the current on+off cycle and writes the matching color. A finite
 * run ends by writing the on color and clearing the active flag.
 */
using HELLYEAH_Shared;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GameLibrary.LowLevel
{
    /// <summary>
    /// Effect to blink a graph between two colors
    /// </summary>
    public class CLASS_EFT_BLINK_COLOR : CLASS_EFFECT
    {
        // Cumulated time
        private float m_blinkColorTimer;
        // On time
        private float m_blinkColorTimerOn;
        // Off time
        private float m_blinkColorTimerOff;
        // Total effect duration (-1 : until stopped)
        private float m_blinkColorTimerMax;
        // ON color
        private Microsoft.Xna.Framework.Color m_blinkColorColorOn;
        // Off color
        private Microsoft.Xna.Framework.Color m_blinkColorColorOff;

        public CLASS_EFT_BLINK_COLOR(CLASS_GPH _graph)
            : base(_graph)
        {
            m_type = EFFECT_TYPE.BLINK_COLOR;
            m_blinkColorTimer = 0f;
            m_blinkColorTimerOn = 0f;
            m_blinkColorTimerOff = 0f;
            m_blinkColorTimerMax = 0f;
            m_blinkColorColorOn = Microsoft.Xna.Framework.Color.White;
            m_blinkColorColorOff = Microsoft.Xna.Framework.Color.White;
        }
        public CLASS_EFT_BLINK_COLOR(CLASS_GPH _graph, float _timerBlink, float _duree, Microsoft.Xna.Framework.Color _colorOn, Microsoft.Xna.Framework.Color _colorOff)
            : this(_graph)
        {
            this.SetBlinkColor(_timerBlink, _duree, _colorOn, _colorOff);
        }
        public CLASS_EFT_BLINK_COLOR(CLASS_GPH _graph, float _timerOn, float _timerOff, float _duree, Microsoft.Xna.Framework.Color _colorOn, Microsoft.Xna.Framework.Color _colorOff)
            : this(_graph)
        {
            this.SetBlinkColor(_timerOn, _timerOff, _duree, _colorOn, _colorOff);
        }
        public override CLASS_EFFECT GetClone(CLASS_GPH _graph)
        {
            CLASS_EFT_BLINK_COLOR retour = new CLASS_EFT_BLINK_COLOR(_graph);
            retour.Clone(this, _graph);
            return retour;
        }
        protected override void Clone(CLASS_EFFECT _effect, CLASS_GPH _graph)
        {
            CLASS_EFT_BLINK_COLOR model = (CLASS_EFT_BLINK_COLOR)_effect;

            m_blinkColorTimer = model.m_blinkColorTimer;
            m_blinkColorTimerOn = model.m_blinkColorTimerOn;
            m_blinkColorTimerOff = model.m_blinkColorTimerOff;
            m_blinkColorTimerMax = model.m_blinkColorTimerMax;
            m_blinkColorColorOn = model.m_blinkColorColorOn;
            m_blinkColorColorOff = model.m_blinkColorColorOff;

            base.Clone(_effect, _graph);
        }
        /// <summary>
        /// One span is used for both halves, so the on and off colors last equally long.
        /// </summary>
        public void SetBlinkColor(float _timerBlink, float _duree, Microsoft.Xna.Framework.Color _colorOn, Microsoft.Xna.Framework.Color _colorOff)
        {
            m_blinkColorTimer = 0f;
            m_blinkColorTimerOn = _timerBlink;
            m_blinkColorTimerOff = _timerBlink;
            m_blinkColorTimerMax = _duree;
            m_blinkColorColorOn = _colorOn;
            m_blinkColorColorOff = _colorOff;
        }
        public void SetBlinkColor(float _timerOn, float _timerOff, float _duree, Microsoft.Xna.Framework.Color _colorOn, Microsoft.Xna.Framework.Color _colorOff)
        {
            m_blinkColorTimer = 0f;
            m_blinkColorTimerOn = _timerOn;
            m_blinkColorTimerOff = _timerOff;
            m_blinkColorTimerMax = _duree;
            m_blinkColorColorOn = _colorOn;
            m_blinkColorColorOff = _colorOff;
        }
        public override void Reset()
        {
            // Only the timer and the graph's m_gphEftGphOn flag are reset; the color stays as last
            // written until the next active Process.
            m_graph.m_gphEftGphOn = true;
            m_blinkColorTimer = 0f;
        }
        public override void Process(float _elapsed)
        {
            if (m_effectOn)
            {
                float timerTemp;
                // The cycle length is on plus off. With 0.1 and 0.4, the on color shows for the
                // first fifth of every 0.5 seconds.
                float timerPerCycles = m_blinkColorTimerOn + m_blinkColorTimerOff;

                m_blinkColorTimer += _elapsed;

                // Endless runs wrap the timer; finite runs keep the total time for the end test
                // below.
                if (m_blinkColorTimerMax == -1f && m_blinkColorTimer >= timerPerCycles)
                {
                    m_blinkColorTimer -= timerPerCycles;
                }

                // Flooring for m_blinkColorTimer is needed so there is no hicup when m_blinkColorTimerMax != -1f
                // (without flooring I saw the visual effect back at 0f when m_blinkColorTimerMax was over)
                timerTemp = m_blinkColorTimer - (int)(m_blinkColorTimer / timerPerCycles) * timerPerCycles;

                // Tracing on 0.1 and off 0.4: a timer of 1.05 leaves 0.05 in the cycle, under 0.1,
                // so the on color is written; 1.3 leaves 0.3 and gives the off color.
                if (timerTemp < m_blinkColorTimerOn)
                {
                    // The assignment replaces alpha too, so any alpha set on the graph elsewhere
                    // is lost while this runs.
                    m_graph.m_gphRGBA = m_blinkColorColorOn;
                }
                else
                {
                    m_graph.m_gphRGBA = m_blinkColorColorOff;
                }

                // With a duration of 2, the frame whose timer first passes 2 writes the on color,
                // so the graph never stays in the off color after the run. A duration of 0 ends on
                // the first active frame.
                if (m_blinkColorTimerMax > -1f && m_blinkColorTimer > m_blinkColorTimerMax)
                {
                    m_graph.m_gphRGBA = m_blinkColorColorOn;
                    m_effectOn = false;
                }
            }
        }
    }
}
