/*
 * Bit flags for paths. FLGPTH_KEY, internal to the library, gives each path key single-bit options
 * for selection, flips, actions, animation, orientation, speed, rotation, alpha and scale, several
 * paired with a WAIT_ bit. FLGPTH_PLAY holds single-bit playback modes. Every member is a distinct
 * power of two, so options combine with | and are tested with &.
 */
using System;

namespace GameLibrary.LowLevel
{
    // Flags des clefs d'un chemin
    internal enum FLGPTH_KEY
    {
        KEY_SEL =         0x000001,
        KEY_FLIPH =       0x000002,
        KEY_FLIPV =       0x000004,
        KEY_WAIT_FLIP =   0x000008,
        KEY_WAIT_ACT1 =   0x000010,
        KEY_WAIT_ACT2 =   0x000020,
        KEY_WAIT_ACT3 =   0x000040,
        KEY_WAIT_ACT4 =   0x000080,
        KEY_ANIM_CONT =   0x000100,
        KEY_ANIM_START =  0x000200,
        KEY_ANIM_STOP =   0x000400,
        KEY_ANIM_PAUSE =  0x000800,
        KEY_WAIT_ANIM =   0x001000,
        KEY_ORIENT =      0x002000,
        KEY_ORIENT_PAR =  0x004000,
        KEY_WAIT_ORIENT = 0x008000,
        KEY_SPEED_PAR =   0x010000,
        KEY_ROT_PAR =     0x020000,
        KEY_WAIT_ROT =    0x040000,
        KEY_ALPHA_PAR =   0x080000,
        KEY_WAIT_ALPHA =  0x100000,
        KEY_SCALE_PAR =   0x200000,
        KEY_WAIT_SCALE =  0x400000,
    }

    // Flags de lecture d'un chemin
    public enum FLGPTH_PLAY
    {
        AK_PTH_PLAY =       0x0001,
        AK_PTH_PLAYONCE =   0x0002,
        AK_PTH_PLAYPONG =   0x0004,
        AK_PTH_PLAYCYCLE =  0x0008,
        AK_PTH_SENSINV =    0x0010,
        AK_PTH_PLAYREPEAT = 0x0020,
        AK_PTH_PLAYSMOOTH = 0x0040,
    }
}
