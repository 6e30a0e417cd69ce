/*
 * Tutorial states; PRE_INTRO is declared last, so it has the highest value, 5.
 */
namespace DradaRa.GAME.WORLD
{
    public enum TUTORIAL_STATE
    {
        NONE = 0,
        INTRO,
        TUTORIAL,
        TRANSITION,
        TRANSITION_2,
        PRE_INTRO
    }
}
