/*
 * Fades an SFX by moving its 3D emitter along the Z axis, starting from the cue's "Distance"
 * variable. A SetFadeIn or SetFadeOut call reads that starting value, picks a signed per-frame
 * step and a start delay, and places the emitter. Start from the base class must then be called,
 * because no constructor turns the effect on. Each Process call waits out the delay, advances the
 * value by step times frames, clamps it at the target, then re-applies 3D positioning against the
 * shared music listener.
 */
using Microsoft.Xna.Framework;

namespace GameLibrary.LowLevel
{
    public class CLASS_SFX_EFT_FADE : CLASS_SOUND_EFFECT
    {
        const string CONST_FADE = "Distance";

        /// <summary>
        /// Default target for the shorter fade-in overload, and the range used for the default
        /// fade-in and fade-out step sizes.
        /// </summary>
        const float DISTANCE_MAX = 1000;
        private float m_fadeInc;
        private float m_volumeCur;
        private float m_volumeMax;
        private float m_volumeMin;
        private float m_timerStart;

        public CLASS_SFX_EFT_FADE(SFX _sfx)
            : base(_sfx)
        {
            m_type = SFX_EFT_TYPE.FADE;
            m_fadeInc = 0;
            m_volumeCur = 0;
            m_volumeMax = 0;
            m_timerStart = 0;
        }

        /// <summary>
        /// _fadeIn chooses which setter runs; the duration and the delay are in the same frame
        /// units that Process adds and subtracts.
        /// </summary>
        public CLASS_SFX_EFT_FADE(SFX _sfx, int _duree, float _startTimer, bool _fadeIn)
            : this(_sfx)
        {
            if (_fadeIn)
                SetFadeIn(_duree, _startTimer);
            else
                SetFadeOut(_duree, _startTimer);
        }

        public CLASS_SFX_EFT_FADE(SFX _sfx, int _duree, float _startTimer, int _alphaMax)
            : this(_sfx)
        {
            SetFadeIn(_duree, _startTimer, _alphaMax);
        }

        public override CLASS_SOUND_EFFECT GetClone(SFX _sfx)
        {
            CLASS_SFX_EFT_FADE effect = new CLASS_SFX_EFT_FADE(_sfx);
            effect.Clone(this, _sfx);
            return effect;
        }

        /// <summary>
        /// Copies the step, the current value, the target maximum and the delay from another fade;
        /// the cast throws if _effect is a different effect type.
        /// </summary>
        protected override void Clone(CLASS_SOUND_EFFECT _effect, SFX _sfx)
        {
            CLASS_SFX_EFT_FADE effect = (CLASS_SFX_EFT_FADE)_effect;

            m_fadeInc = effect.m_fadeInc;
            m_volumeCur = effect.m_volumeCur;
            m_volumeMax = effect.m_volumeMax;
            m_timerStart = effect.m_timerStart;

            base.Clone(_effect, _sfx);
        }

        public void SetFadeIn(int _duree, float _startTimer)
        {
            if (m_sound.Cue == null)
                return;

            // The step spreads the full range over the duration, so 50 frames gives 1000 / 50 = 20
            // per frame; a duration of zero or less covers the whole range in a single frame.
            if (_duree > 0)
                m_fadeInc = DISTANCE_MAX / _duree;
            else
                m_fadeInc = DISTANCE_MAX;

            m_volumeMax = DISTANCE_MAX;
            // The fade starts from the cue's current value rather than from zero, and the emitter
            // is moved there at once.
            m_volumeCur = m_sound.Cue.GetVariable(CONST_FADE);
            m_sound.SetEmitterPos(new Vector3(Vector2.Zero, m_volumeCur));

            m_timerStart = _startTimer;
        }

        public void SetFadeIn(int _duree, float _startTimer, int _volumeMax)
        {
            if (m_sound.Cue == null)
                return;

            if (_duree > 0)
                m_fadeInc = (float)_volumeMax / _duree;
            else
                m_fadeInc = _volumeMax;

            m_volumeMax = _volumeMax;
            m_volumeCur = m_sound.Cue.GetVariable(CONST_FADE);
            m_sound.SetEmitterPos(new Vector3(Vector2.Zero, m_volumeCur));

            m_timerStart = _startTimer;
        }

        public void SetFadeOut(int _duree, float _startTimer)
        {
            if (m_sound.Cue == null)
                return;

            // A negative step makes Process count down toward m_volumeMin, which is 0 here.
            if (_duree > 0)
                m_fadeInc = -DISTANCE_MAX / _duree;
            else
                m_fadeInc = -DISTANCE_MAX;

            m_volumeMin = 0;
            m_volumeCur = m_sound.Cue.GetVariable(CONST_FADE);
            m_sound.SetEmitterPos(new Vector3(Vector2.Zero, m_volumeCur));

            m_timerStart = _startTimer;
        }

        public void SetFadeOut(int _duree, float _startTimer, int _volumeMin)
        {
            if (m_sound.Cue == null)
                return;

            if (_duree > 0)
                m_fadeInc = -(float)_volumeMin / _duree;
            else
                m_fadeInc = -_volumeMin;

            m_volumeMin = _volumeMin;
            m_volumeCur = m_sound.Cue.GetVariable(CONST_FADE);
            m_sound.SetEmitterPos(new Vector3(Vector2.Zero, m_volumeCur));

            m_timerStart = _startTimer;
        }

        public override void Process(float _nbFrames)
        {
            if (m_sound.Cue == null)
                return;

            if (m_effectOn)
            {
                // While the delay is positive, only the timer counts down; the value holds, but
                // the emitter is still re-applied below.
                if (m_timerStart <= 0)
                {
                    m_volumeCur += m_fadeInc * _nbFrames;

                    // The end test fires only once the value is strictly past the target. With
                    // _nbFrames of 1 and a step of 20 from 0, the value reaches 1000 after 50
                    // frames. It is clamped and switched off on the 51st.
                    if ((m_fadeInc > 0) && (m_volumeCur > m_volumeMax))
                    {
                        m_volumeCur = m_volumeMax;
                        m_fadeInc = 0;
                        m_effectOn = false;
                    }
                    else if ((m_fadeInc < 0) && (m_volumeCur < m_volumeMin))
                    {
                        m_volumeCur = m_volumeMin;
                        m_fadeInc = 0;
                        m_effectOn = false;
                    }
                }
                else
                    m_timerStart -= _nbFrames;

                // Runs on every active frame, including frames spent in the delay, so the cue
                // keeps tracking m_volumeCur.
                m_sound.SetEmitterPos(new Vector3(Vector2.Zero, m_volumeCur));
                m_sound.Cue.Apply3D(CLASS_SOUND.m_musicListener, m_sound.Emitter);
            }
        }
    }
}
