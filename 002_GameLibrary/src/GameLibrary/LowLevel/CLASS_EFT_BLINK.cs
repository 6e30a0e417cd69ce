/*
 * Toggles a graph's m_gphEftGphOn flag on a repeating on/off timetable. SetBlink sets the on and
 * off spans and a total duration, where -1 repeats until Stop. While the base active flag is set,
 * Process adds the elapsed time, finds the position inside the current on+off cycle and sets the
 * flag from it. A finite run ends by forcing the flag true and clearing the active flag, so the
 * graph is left shown.
 */
using HELLYEAH_Shared;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GameLibrary.LowLevel
{
    /// <summary>
    /// Effect to blink a graph on and off
    /// </summary>
    public class CLASS_EFT_BLINK : CLASS_EFFECT
    {
        // Cumulated time
        private float m_blinkTimer;
        // On time
        private float m_blinkTimerOn;
        // Off time
        private float m_blinkTimerOff;
        // Total effect duration (-1 : until stopped)
        private float m_blinkTimerMax;

        public CLASS_EFT_BLINK(CLASS_GPH _graph)
            : base(_graph)
        {
            m_type = EFFECT_TYPE.BLINK;
            m_blinkTimer = 0f;
            m_blinkTimerOn = 0f;
            m_blinkTimerOff = 0f;
            m_blinkTimerMax = 0f;
        }
        public CLASS_EFT_BLINK(CLASS_GPH _graph, float _timerBlink, float _duree)
            : this(_graph)
        {
            this.SetBlink(_timerBlink, _duree);
        }
        public CLASS_EFT_BLINK(CLASS_GPH _graph, float _timerOn, float _timerOff, float _duree)
            : this(_graph)
        {
            this.SetBlink(_timerOn, _timerOff, _duree);
        }
        public override CLASS_EFFECT GetClone(CLASS_GPH _graph)
        {
            CLASS_EFT_BLINK retour = new CLASS_EFT_BLINK(_graph);
            retour.Clone(this, _graph);
            return retour;
        }
        protected override void Clone(CLASS_EFFECT _effect, CLASS_GPH _graph)
        {
            CLASS_EFT_BLINK model = (CLASS_EFT_BLINK)_effect;

            m_blinkTimer = model.m_blinkTimer;
            m_blinkTimerOn = model.m_blinkTimerOn;
            m_blinkTimerOff = model.m_blinkTimerOff;
            m_blinkTimerMax = model.m_blinkTimerMax;

            base.Clone(_effect, _graph);
        }
        public void SetBlink(float _timerBlink, float _duree)
        {
            m_blinkTimer = 0f;
            m_blinkTimerOn = _timerBlink;
            m_blinkTimerOff = _timerBlink;
            m_blinkTimerMax = _duree;
        }
        public void SetBlink(float _timerOn, float _timerOff, float _duree)
        {
            m_blinkTimer = 0f;
            m_blinkTimerOn = _timerOn;
            m_blinkTimerOff = _timerOff;
            m_blinkTimerMax = _duree;
        }
        public override void Reset()
        {
            // Restores the shown state and the timer but keeps the active flag, so a running blink
            // starts its cycle over.
            m_graph.m_gphEftGphOn = true;
            m_blinkTimer = 0f;
        }
        public override void Process(float _elapsed)
        {
            if (m_effectOn)
            {
                float timerTemp;
                float timerPerCycles = m_blinkTimerOn + m_blinkTimerOff;

                m_blinkTimer += _elapsed;

                // Only endless runs wrap the timer; a finite run keeps the total time so it can be
                // compared with m_blinkTimerMax below.
                if (m_blinkTimerMax == -1f && m_blinkTimer >= timerPerCycles)
                {
                    m_blinkTimer -= timerPerCycles;
                }

                // Flooring for m_blinkTimer is needed so there is no hicup when m_blinkTimerMax != -1f
                // (without flooring I saw the visual effect back at 0f when m_blinkTimerMax was over)
                timerTemp = m_blinkTimer - (int)(m_blinkTimer / timerPerCycles) * timerPerCycles;

                // With on 0.2 and off 0.3 the cycle is 0.5. A timer of 0.65 leaves 0.15 in the
                // cycle and shows the graph; 0.9 leaves 0.4 and hides it.
                if (timerTemp < m_blinkTimerOn)
                {
                    m_graph.m_gphEftGphOn = true;
                }
                else
                {
                    m_graph.m_gphEftGphOn = false;
                }

                // Checked after the toggle so the last frame ends shown. A duration of 0, the
                // value the one-argument constructor leaves, stops on the first active Process.
                if (m_blinkTimerMax > -1f && m_blinkTimer > m_blinkTimerMax)
                {
                    m_graph.m_gphEftGphOn = true;
                    m_effectOn = false;
                }
            }
        }
    }
}
