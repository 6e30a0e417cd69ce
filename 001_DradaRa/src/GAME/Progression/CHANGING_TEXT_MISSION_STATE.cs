/*
 * Steps, in declared order, of swapping mission text: out, change, in.
 */
namespace DradaRa.GAME.Progression
{
    public enum CHANGING_TEXT_MISSION_STATE
    {
        TEXT_OUT,
        CHANGE_TEXT,
        TEXT_IN
    }
}
