using Microsoft.Xna.Framework.Audio;

namespace GameLibrary.LowLevel
{
    /// <summary>
    /// Sound bank of the cue-based (XACT) sound layer: plays the cues taken from it.
    /// </summary>
    public class ARKSOUNDBANK
    {
        public void Ark_SndPlaySound(Cue _cue)
        {
            _cue.Play();
        }
    }
}
