/*
 * Base for effects that act on one SFX. It holds the effect type, the target sound, and an on/off
 * flag that Start and Stop set and that Process implementations can check. GetClone builds a copy
 * bound to another SFX, with Clone copying the type and the flag. Dispose clears the sound.
 */
using System;

using Microsoft.Xna.Framework;

namespace GameLibrary.LowLevel
{
    public abstract class CLASS_SOUND_EFFECT : IDisposable
    {
        protected SFX_EFT_TYPE  m_type;
        protected SFX           m_sound;
        protected bool          m_effectOn;

        public SFX_EFT_TYPE Type { get { return m_type; } }
        public SFX Sound { get { return m_sound; } set { m_sound = value; } }
        public bool EffectOn { get { return m_effectOn; } }

        public CLASS_SOUND_EFFECT(SFX _sfx)
        {
            m_sound = _sfx;
            m_effectOn = false;
        }

        public virtual void Dispose()
        {
            m_sound.Clear();
        }

        public abstract CLASS_SOUND_EFFECT GetClone(SFX _sfx);
        protected virtual void Clone(CLASS_SOUND_EFFECT _effect, SFX _sfx)
        {
            m_type = _effect.m_type;
            m_sound = _sfx;
            m_effectOn = _effect.m_effectOn;
        }

        public void Start() { m_effectOn = true; }
        public void Stop() { m_effectOn = false; }

        public abstract void Process(float _nbFrames);
    }
}
