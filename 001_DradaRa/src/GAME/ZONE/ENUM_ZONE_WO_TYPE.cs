/*
 * Kinds of zone world objects with explicit values from 1 to 10; no member is zero.
 */
namespace DradaRa.GAME.ZONE
{
    public enum ENUM_ZONE_WO_TYPE
    {
        ACTOR_BUG = 1,
        ACTOR_ENEMY = 2,

        ITEM_COLLECTIBLE = 3,
        ITEM_TRAP = 4,
        ITEM_TRIGGER = 5,

        INTERACTIVE_FIXED = 6,
        INTERACTIVE_MOVING = 7,
        INTERACTIVE_PLATFORM = 8,
        DECORATION = 9,
        INTERACTIVE_ROCK = 10
    }
}
