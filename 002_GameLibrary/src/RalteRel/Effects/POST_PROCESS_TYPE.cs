/*
 * Post-process kinds numbered 0 (BASIC) to 6 (GRID), with no gaps.
 */
namespace RalteRel.Effects
{
    public enum POST_PROCESS_TYPE
    {
        BASIC,
        DEATH,
        RED_FILTER,
        RADIAL,
        VAGUE,
        MOTION,
        GRID
    }
}
