using Microsoft.Xna.Framework.Audio;

namespace GameLibrary.LowLevel
{
    /// <summary>
    /// Listeners of the cue-based sound layer: one for sound effects, one for music (whose fades
    /// CLASS_SFX_EFT_FADE applies through Apply3D).
    /// </summary>
    public static class CLASS_SOUND
    {
        public static AudioListener m_listener = new AudioListener();
        public static AudioListener m_musicListener = new AudioListener();
    }
}
