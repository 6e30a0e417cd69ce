namespace DradaRa.GAME.WorldObjects.Actors
{
    /// <summary>
    /// Trap actions, read from the zone data as an Int16.
    /// </summary>
    public enum TRAP_ACTION
    {
        CONSTRUCTION = 0,
        INACTIVE,
        MOVING,
        SHOOT,
        TARGET_ENEMY,
        WARNING,
        TRAP_SHOOT_PLAYER,
        TELEPORT
    }
}
