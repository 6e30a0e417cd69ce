/*
 * Internal masks: MSK_CYC, MSK_RANDOM and MSK_RECURS give one bit per property, such as speed,
 * angle, coordinates or scale, so choices combine into one int; TYPE_GEN only defines FONT as 13.
 */
namespace GameLibrary.LowLevel
{
    internal enum MSK_CYC
    {
        SPEED = 0x0001,
        ANGLE = 0x0002,
    }

    internal enum MSK_RANDOM
    {
        LIFE =   0x0001,
        COORDX = 0x0002,
        COORDY = 0x0004,
        ANGLE =  0x0008,
        SPEED =  0x0010,
        SCALE =  0x0020,
        ALPHA =  0x0040,
        FRAME =  0x0080,
        ROTATE = 0x0100,
    }

    internal enum MSK_RECURS
    {
        GEN =   0x0001,
        COORD = 0x0002,
        ANGLE = 0x0004,
        SCALE = 0x0008,
        ALPHA = 0x0010,
        FLAG =  0x0020,
        SPEED = 0x0040,
        FRAME = 0x0080,
    }

    internal enum TYPE_GEN
    {
        FONT = 13,
    }
}
