/*
 * Lists every upgrade by level, with NONE placed last rather than first.
 */
namespace DradaRa.GAME.Progression
{
    // "2" are from lvl 2 -> lvl 3
    public enum UPGRADE_TYPE
    {
        /// <summary>
        /// UPGRADE_25_PERCENT is zero, so a default UPGRADE_TYPE is this upgrade, not NONE.
        /// </summary>
        UPGRADE_25_PERCENT,
        UPGRADE_ARROW_1,
        UPGRADE_ARROW_2,
        UPGRADE_ARROW_3,
        UPGRADE_CLEAN_1,
        UPGRADE_CLEAN_2,
        UPGRADE_FREEZE_1,
        UPGRADE_FREEZE_2,
        UPGRADE_FREEZE_3,
        UPGRADE_HEART_1,
        UPGRADE_HEART_2,
        UPGRADE_LIGHTNING_1,
        UPGRADE_LIGHTNING_2,
        UPGRADE_LIGHTNING_3,
        UPGRADE_POO,
        UPGRADE_ROLLING,
        UPGRADE_ROOM_1,                 
        UPGRADE_ROOM_2,         
        UPGRADE_ROOM_3,
        UPGRADE_SAW_1,
        UPGRADE_SAW_2,
        UPGRADE_SAW_3,
        UPGRADE_SLOWMO,
        UPGRADE_SPEED_X2,
        UPGRADE_SPEED_X3,
        UPGRADE_SWORD_1,
        UPGRADE_SWORD_2,
        UPGRADE_SWORD_3,
        UPGRADE_3_PERCENT,
        UPGRADE_TNT,
        /// <summary>
        /// NONE sits last, so its value, 30, equals the number of upgrades above it.
        /// </summary>
        NONE
    }
}
