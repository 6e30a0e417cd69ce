/*
 * Return codes for doors: NONE, which is zero, or SPAWN_ENEMY.
 */
namespace DradaRa.GAME.Patterns
{
    public enum RETURN_DOOR
    {
        NONE = 0,
        SPAWN_ENEMY
    }
}
