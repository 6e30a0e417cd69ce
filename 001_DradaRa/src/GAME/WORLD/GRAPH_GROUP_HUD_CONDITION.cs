/*
 * HUD conditions for graph groups, such as life, combo or mission text; NONE is zero.
 */
namespace DradaRa.GAME.WORLD
{
    public enum GRAPH_GROUP_HUD_CONDITION
    {
        NONE = 0,
        LIFE,
        BONUS,
        SLOWMO,
        COMBO,
        PROMPT,
        MISSION_BG,
        MISSION_TICK,
        POO_BUTTON,
        SPEED,
        MISSION_COMPLETE,
        USE_BUTTON,
        MISSION_TEXT
    }
}
