/*
 * Enums for cosmetic achievements and XP: update steps, reward kinds, XP sources and result codes.
 */
namespace Poof.GAME.Progression
{
    public enum ACH_UPDATE_STATE
    {
        INIT,
        INTRO_TEXT,
        OUTRO_TEXT,
        FIND_NEXT_TEXT,
        SCROLL_BAR,
        REWARD,
        END,
        SKIP_SCROLL,
        WAIT_AFTER_SKIP
    }

    public enum COSMETIC_REWARD_TYPE
    {
        BACKGROUND,
        MUSIC,
        PLAYER,
        KITTEN
    }

    public enum XP_SOURCE
    {
        POO,
        ENEMY,
        ROLLING_ATTACK,
        ITEM,
        COMBO,
        EGG,
        GEMS
    }

    /// <summary>
    /// What CosmeticAchievementsManager.Update returns: 0 while running, 1 once done.
    /// </summary>
    public enum ACH_RES_CODE
    {
        CONTINUE = 0,
        END = 1,
        /// <summary>
        /// SKIP has no explicit value, so it follows END and equals 2.
        /// </summary>
        SKIP
    }
}
