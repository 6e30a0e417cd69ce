/*
 * Progression intro states, declared as fall, rebound, then leave.
 */
namespace DradaRa.GAME.Progression
{
    public enum PROGRESSION_INTRO_STATE
    {
        FALL,
        REBOUND,
        LEAVE
    }
}
