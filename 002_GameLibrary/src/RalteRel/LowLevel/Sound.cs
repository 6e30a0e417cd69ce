/*
 * Holds a fixed pool of instances of one SoundEffect, created up front, and hands out the first
 * instance that is stopped.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Audio;

namespace RalteRel.LowLevel
{
    public class Sound : IDisposable
    {
        private int m_nbInstances;
        private SoundEffect m_soundEffect;
        private List<SoundEffectInstance> m_soundEffectInstances;

        public Sound(int _nbInstances)
        {
            m_soundEffectInstances = new List<SoundEffectInstance>();
            m_nbInstances = _nbInstances;
        }

        public Sound(SoundEffect _soundEffect, int _nbInstances) : this(_nbInstances)
        {
            m_soundEffect = _soundEffect;

            for (int i = 0; i < m_nbInstances; ++i)
                m_soundEffectInstances.Add(m_soundEffect.CreateInstance());
        }

        /// <summary>
        /// Disposes the effect and every pooled instance, then nulls the list.
        /// </summary>
        public void Dispose()
        {
            m_soundEffect.Dispose();
            m_soundEffect = null;

            for (int i = 0; i < m_nbInstances; ++i )
            {
                m_soundEffectInstances[i].Dispose();
                m_soundEffectInstances[i] = null;
            }

            m_soundEffectInstances.Clear();
            m_soundEffectInstances = null;
        }

        /// <summary>
        /// Paused and playing instances both count as busy, so null comes back when none is
        /// stopped. An instance stays Stopped until played, so two calls without Play in between
        /// return the same one.
        /// </summary>
        public SoundEffectInstance GetInstance()
        {
            for (int i = 0; i < m_nbInstances; ++i)
            {
                if (m_soundEffectInstances[i].State == SoundState.Stopped)
                    return m_soundEffectInstances[i];
            }
            return null;
        }
    }
}
