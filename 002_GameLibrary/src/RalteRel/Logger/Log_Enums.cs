/*
 * Declares the log severity levels and a set of identifiers for gameplay statistics such as games
 * played, scores, playtime, combos, speed changes and deaths.
 */
namespace RalteRel.Logger
{
    public enum Log_Type
    {
        ERROR,
        WARNING,
        INFO
    }
    public enum DATA_TYPES
    {
        /// <summary>
        /// NONE is value 0, so an unassigned DATA_TYPES field holds it; members number implicitly
        /// in declaration order, so inserting one renumbers every member after it.
        /// </summary>
        NONE,

        NB_GAMES_PLAYED,
        TOTAL_SCORE,
        HI_SCORE,
        TOTAL_PLAYTIME,
        LONGEST_PLAYTIME,
        TIMESPENT_PERZONE,

        TOTAL_POOPS,

        TOTAL_ITEMS_COLLECTED,
        TOTAL_ITEMS_USED,
        TOTAL_COMBOS,
        TOTAL_COMBO_VALUE,
        MAX_COMBO,

        TOTAL_SPEED_CHANGES,
        TIME_SPENT_SLOWMO,
        TIME_SPENT_NORMALSPEED,
        TIME_SPENT_HISPEED,
        TIME_SPENT_FURIOUSSPEED,

        TOTAL_DEATHS_LIFE,
        TOTAL_DEATHS_FLOOD,
        TOTAL_HIT_ENEMIES,
        TOTAL_HIT_TRAPS,
        TOTAL_HIT_PARTICULES
    }
}
