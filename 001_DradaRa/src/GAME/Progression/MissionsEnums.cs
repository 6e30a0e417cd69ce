/*
 * Two mission enums: MISSION_TYPE names what a mission watches, and PARAM_TYPE names the kind of
 * value the mission text needs. No member has an explicit value except by counting from zero, so
 * inserting one in the middle shifts every later value.
 */
namespace DradaRa.GAME.Progression
{
    // Decide what are we watching
    public enum MISSION_TYPE
    {
        SCORE,
        TIME,
        UNTOUCHABLE,
        TIMED_SCORE,
        ITEMS_GLOBAL,
        ITEMS,
        COMBOS,
        QUEUE,
        KILL,
        SPEED,
        SURVIVE_ITEM,
        MOVE,
        SURVIVE_KILL,
        TIMED_ENEMIES,
        RODEO,
        HIGH_JUMPS,
        SWORD,
        SLUTS,
        ALL_ITEMS,
        ALL_ITEMS_QUEUE,
        POW_KILL,
        ITEMS_ONE_TYPE,
        ENEMY_KILL_ITEM,
        FROZEN_KILL,
        WARNING_TIME,
        HIGH_ROLL_ATK,
        FREEZE_ENEMIES,
        USE_EGGS,
        TIME_COMBO,
        KILL_TYPE,
        KILL_SPEED,
        KILL_TYPE_JUMP,
        KILL_TYPE_ROLL,
        KILL_TURRET,
        QUEUE_TYPE
    }

    // Represent what we are looking for
    // They are used in tex per mission
    public enum PARAM_TYPE
    {
        /// <summary>
        /// NONE is zero, so a default PARAM_TYPE means no parameter.
        /// </summary>
        NONE,
        TIME,
        NB_ENEMIES,
        NB_HIGHJUMPS,
        NB_SLOTS,
        NB_SWORDS,
        NB_RODEO,
        NB_ITEMS,
        POINTS,
        ITEM_TYPE,
        NB_COMBOS,
        SPEED,
        HEIGHT,
        ENEMY_TYPE
    }
}
