/*
 * Game completion states, declared as fade out, input, then saving.
 */
namespace DradaRa.GAME.Progression
{
    public enum GAME_COMPLETION_STATE
    {
        FADE_OUT,
        GET_INPUT,
        SAVING
    }
}
