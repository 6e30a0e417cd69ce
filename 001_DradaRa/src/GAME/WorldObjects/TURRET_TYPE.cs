namespace DradaRa.GAME.WorldObjects
{
    /// <summary>
    /// Values of ActorTrap.TypeTurret (0 to 2); the lava one hurts by contact.
    /// </summary>
    public static class TURRET_TYPE
    {
        public const int LAVA = 2;
    }
}
