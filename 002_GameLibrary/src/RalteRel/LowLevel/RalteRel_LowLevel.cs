using System;
using System.Collections.Generic;
using HELLYEAH_Shared;

namespace RalteRel.LowLevel
{
    /// <summary>
    /// Interface for Ark Pool
    /// </summary>
    public interface IArkPoolObject
    {
        /// <summary>
        /// Duplicate the _source in the pool
        /// </summary>
        void Duplicate(IArkPoolObject _source);

        /// <summary>
        /// Reinit the object of the pool
        /// </summary>
        void ReInit(IArkPoolObject _source);
    }
    
    /// <summary>
    /// SoundData structure for XML
    /// </summary>
    [Serializable]
    public struct SfxData
    {
        public string Alias;
        /// <summary>
        /// A list of paths allows several files under one alias.
        /// </summary>
        public List<string> Path;
        public bool Loop;
        public SOUND_CATEGORY Category;
        public bool Spatialized;
        public float Volume;
        /// <summary>
        /// Random spread applied on top of Volume.
        /// </summary>
        public float RandomVolume;
        public float Pitch;
        /// <summary>
        /// Random spread applied on top of Pitch.
        /// </summary>
        public float RandomPitch;
        /// <summary>
        /// Number of sound instances to create for this alias.
        /// </summary>
        public int NbInstances;
    }

    /// <summary>
    /// MusicData structure for XML
    /// </summary>
    [Serializable]
    public struct MusicData
    {
        /// <summary>
        /// Name used to look up this music track.
        /// </summary>
        public string Alias;
        public string Path;
        public float Volume;
    }
}
