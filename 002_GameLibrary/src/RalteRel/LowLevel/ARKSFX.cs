/*
 * Represents one sound definition. Each path in the data is loaded into a Sound pool of
 * NbInstances instances. PlaySound picks one of these variants at random and takes a stopped
 * instance from it. It then sets looping and 3D position and starts the instance. Finally it sets
 * pitch and volume, each optionally spread at random around its base value.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using GameLibrary.LowLevel;
using HELLYEAH_Shared;

namespace RalteRel.LowLevel
{
    public class ARKSFX : IDisposable
    {
        private List<Sound> m_sfx;
        private string m_alias;
        private bool m_loop;
        private float m_volume;
        private float m_randomVolume;
        private float m_pitch;
        private float m_randomPitch;
        private SOUND_CATEGORY m_category;
        private bool m_spatialized;
        private int m_nbInstances;

        public string Alias
        {
            get { return m_alias; }
        }
        public SOUND_CATEGORY Category
        {
            get { return m_category; }
        }
        public bool Spatialized
        {
            get { return m_spatialized; }
        }
        public int NbInstances
        {
            get { return m_nbInstances; }
        }
        

        /// <summary>
        /// Leaves m_sfx null, so PlaySound and Dispose cannot be used on an object built this way.
        /// </summary>
        public ARKSFX()
        {
            m_sfx = null;
            m_alias = null;
        }

        public ARKSFX(SfxData _data, ContentManager _content)
        {
            m_nbInstances = _data.NbInstances;
            // A count of zero in the data is raised to one so each variant has at least one
            // instance.
            if (m_nbInstances == 0)
                m_nbInstances = 1;

            m_sfx = new List<Sound>();
            for (int i = 0; i < _data.Path.Count; ++i)
            {
                m_sfx.Add(new Sound(_content.Load<SoundEffect>(_data.Path[i]), m_nbInstances));
            }
            m_alias = _data.Alias;
            m_loop = _data.Loop;
            m_spatialized = _data.Spatialized;
            m_category = _data.Category;
            m_volume = _data.Volume;
            m_randomVolume = _data.RandomVolume;
            m_pitch = _data.Pitch;
            m_randomPitch = _data.RandomPitch;
        }

        public void Dispose()
        {
            m_alias = null;

            for (int i = 0; i < m_sfx.Count; ++i)
            {
                m_sfx[i].Dispose();
                m_sfx[i] = null;
            }
            m_sfx.Clear();
            m_sfx = null;
        }

        public SoundEffectInstance PlaySound(AudioListener _listener, AudioEmitter _emitter)
        {
            // Variants are picked uniformly; if the picked one has no stopped instance the method
            // returns null even when another variant has one free.
            int rnd = CLASS_TOOLS.m_random.Next(m_sfx.Count);
            SoundEffectInstance inst = m_sfx[rnd].GetInstance();

            if (inst == null)
                return null;

            if (m_loop && inst.IsLooped == false)
                inst.IsLooped = true;
            if (m_spatialized == true)
                inst.Apply3D(_listener, _emitter);
            inst.Play();

            if (m_randomPitch == 0)
            {
                inst.Pitch = m_pitch;
            }
            else
            {
                // The spread is centred on the base value. With pitch 0 and random pitch 0.4,
                // NextDouble in [0, 1) gives a pitch in [-0.2, 0.2), which is then clamped to the
                // XNA range of -1 to 1.
                inst.Pitch = Microsoft.Xna.Framework.MathHelper.Clamp(m_pitch + (float)CLASS_TOOLS.m_random.NextDouble() * (m_randomPitch) - m_randomPitch / 2.0f, -1.0f, 1.0f);
            }

            if (m_randomVolume == 0)
            {
                inst.Volume = m_volume;
            }
            else
            {
                // Volume is centred the same way and clamped to 0 to 1. Volume 0.8 with random
                // volume 0.6 gives values from 0.5 up to 1.1, and the upper part is cut back to 1.
                inst.Volume = Microsoft.Xna.Framework.MathHelper.Clamp(m_volume + (float)CLASS_TOOLS.m_random.NextDouble() * (m_randomVolume) - m_randomVolume / 2.0f, 0, 1);
            }
            return inst;
        }
    }
}
