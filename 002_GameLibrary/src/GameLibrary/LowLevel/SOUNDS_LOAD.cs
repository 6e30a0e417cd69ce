/*
 * Sound names and matching spatialization flags, held as two separate lists.
 */
using System.Collections.Generic;

namespace GameLibrary.LowLevel
{
    public struct SOUNDS_LOAD
    {
        public List<string> m_strings;
        public List<bool> m_soundsSpacialized;
    }
}
