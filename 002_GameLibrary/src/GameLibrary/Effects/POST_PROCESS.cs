/*
 * Post-process kinds run 0 to 5, then RIPPLE jumps to 7, leaving 6 unnamed.
 */
namespace GameLibrary.Effects
{
    public enum POST_PROCESS
    {
        GAUSSIAN,
        RADIAL,
        SOBEL,
        VAGUE,
        COLOR,
        DEATH,
        RIPPLE = 7,
        REDFILTER,
        MOTION,
        GRID
    }
}
