/*
 * World states, from loading and play to pause, game over and retry prompts; NONE is zero.
 */
namespace DradaRa.GAME.WORLD
{
    public enum WORLD_STATE
    {
        NONE = 0,
        LOADING,
        INGAME,
        PAUSE,
        GAMEOVER,
        GAMEOVER_STATUE,
        PROGRESSION,
        TUTORIAL,
        MISSIONS_COMPLETE,
        FADE,
        ACHIEVEMENTS,
        END_SCORE,
        ASK_RETRY
    }
}
