namespace DradaRa.GAME.WorldObjects
{
    /// <summary>
    /// Obstacle and character generator types, one bit each, in the numbering of PARTICULE_TYPE
    /// (they go into the same collision masks): the obstacles take the bits after
    /// PARTICULE_TYPE_DEADLY; the player character's own type is the one it collects (LIFE: egg, gems).
    /// </summary>
    public enum ETypesObstaclesFlags
    {
        TYPE_OBSTACLE =              0x2000,
        TYPE_OBSTACLE_DESTRUCTIBLE = 0x4000,
        TYPE_OBSTACLE_ONEWAY_TOP =   0x8000,
        TYPE_OBSTACLE3 =             0x10000,
        TYPE_CHARACTER_PLAYER =      0x0080
    }
}
