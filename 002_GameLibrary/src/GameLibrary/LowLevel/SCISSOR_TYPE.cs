/*
 * Byte-sized scissor kinds: NONE (0), four edge-to-edge directions, and CUSTOM (5).
 */
namespace GameLibrary.LowLevel
{
    public enum SCISSOR_TYPE : byte
    {
        NONE = 0,
        LEFT_TO_RIGHT,
        RIGHT_TO_LEFT,
        TOP_TO_BOTTOM,
        BOTTOM_TO_TOP, 
        CUSTOM
    }
}
