namespace DradaRa.GAME.WorldObjects.Actors
{
    /// <summary>
    /// Enemy actions, read from the zone data as an Int16. WALK is the default value, which
    /// ActionWalk leaves as its name.
    /// </summary>
    public enum ENEMY_ACTION
    {
        WALK = 0,
        FLY
    }
}
