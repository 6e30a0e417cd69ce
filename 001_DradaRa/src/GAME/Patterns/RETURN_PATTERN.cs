/*
 * Return codes for patterns: NONE (zero), SPAWN_ENEMY or END_PATTERN.
 */
namespace DradaRa.GAME.Patterns
{
    public enum RETURN_PATTERN
    {
        NONE = 0,
        SPAWN_ENEMY,
        END_PATTERN
    }
}
