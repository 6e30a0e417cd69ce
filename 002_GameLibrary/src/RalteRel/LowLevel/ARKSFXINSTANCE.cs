/*
 * Is one slot of ARKAUDIO's sound table, holding a playing instance with its handle, category,
 * emitter and spatial flag; a null instance marks the slot as free.
 */
using System;
using Microsoft.Xna.Framework.Audio;
using HELLYEAH_Shared;

namespace RalteRel.LowLevel
{
    public class ARKSFXINSTANCE : IDisposable
    {
        private ID_SOUND_INSTANCE m_id;
        private SoundEffectInstance m_instance;
        private SOUND_CATEGORY m_category;
        private AudioEmitter m_emitter;
        private bool m_spatialized;

        public ID_SOUND_INSTANCE Id
        {
            get { return m_id; }
        }
        public SoundEffectInstance Instance
        {
            get { return m_instance; }
        }
        public SOUND_CATEGORY Category
        {
            get { return m_category; }
        }
        public AudioEmitter Emitter
        {
            get { return m_emitter; }
        }
        public bool Spatialized
        {
            get { return m_spatialized; }
        }

        public void Dispose()
        {
            if (m_instance != null)
                m_instance.Dispose();
            m_instance = null;
        }

        /// <summary>
        /// Drops the references without stopping or disposing the instance, which stays in its
        /// Sound pool for reuse. The handle is kept, so StopSound also relies on the null instance
        /// to skip a cleared slot.
        /// </summary>
        public void Clear()
        {
            m_instance = null;
            m_emitter = null;
        }

        public void SetInstance(SoundEffectInstance _instance, ID_SOUND_INSTANCE _id, SOUND_CATEGORY _category, AudioEmitter _emitter, bool _spatialized)
        {
            m_id = _id;
            m_instance = _instance;
            m_category = _category;
            m_emitter = _emitter;
            m_spatialized = _spatialized;
        }

        /// <summary>
        /// Stop, Pause, Resume and Update dereference the instance directly, so callers check it is
        /// not null first.
        /// </summary>
        public void Stop(bool _immediate)
        {
            m_instance.Stop(_immediate);
        }

        public void Pause()
        {
            m_instance.Pause();
        }
        public void Resume()
        {
            m_instance.Resume();
        }

        /// <summary>
        /// Re-applies 3D positioning with the stored emitter so the sound follows listener and
        /// emitter movement.
        /// </summary>
        public void Update(AudioListener _listener)
        {
            m_instance.Apply3D(_listener, m_emitter);
        }
    }
}
