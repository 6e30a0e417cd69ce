/*
 * Gravity directions; unlike DIRECTION, UP is -1 and DOWN is 1 here.
 */
namespace DradaRa.GAME.WorldObjects
{
    public enum GravityDirection
    {
        NONE = 0,
        DOWN = 1,
        UP = -1,
        LEFT = 2,
        RIGHT = 3
    }
}
