/*
 * Progression tree states; NONE is zero, the default value.
 */
namespace DradaRa.GAME.Progression
{
    public enum PROGRESSION_TREE_STATE
    {
        NONE,
        INTRO,
        MISSION_RECAP,
        TOKEN_REWARD,
        SELECT_SKILLS,
        OUTRO,
        COMPLETE_GAME,
        SHOW_SCREEN
    }
}
