/*
 * Mission recap states; values count up from REWARD at zero.
 */
namespace DradaRa.GAME.Progression
{
    public enum PROGRESSION_MISSION_RECAP
    {
        REWARD,
        END_TIER_COMPLETED,
        END_TIER_NOT_COMPLETED,
        END,
        CHANGE_MISSION_TEXT,
        SCALE_TOKEN
    }
}
