using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

namespace GameLibrary.LowLevel
{
    /// <summary>
    /// Handle of one cue-based (XACT) sound: the cue, the bank that plays it and its optional 3D
    /// emitter. A struct, so a default SFX (null Cue) marks a free slot in CLASS_SOUND_PLAYER_MANAGER.
    /// </summary>
    public struct SFX
    {
        public Cue Cue;
        public AudioEmitter Emitter;
        public ARKSOUNDBANK SoundBank;
        public string Name;
        public Dictionary<string, SFX> SFXDictionary;

        /// <summary>
        /// Creates the emitter on first use.
        /// </summary>
        public void SetEmitterPos(Vector3 _pos)
        {
            if (Emitter == null)
                Emitter = new AudioEmitter();
            Emitter.Position = _pos;
        }

        /// <summary>
        /// Disposes the cue and forgets every reference.
        /// </summary>
        public void Clear()
        {
            if (Cue != null)
                Cue.Dispose();
            Cue = null;
            Emitter = null;
            SoundBank = null;
            Name = null;
            SFXDictionary = null;
        }
    }
}
