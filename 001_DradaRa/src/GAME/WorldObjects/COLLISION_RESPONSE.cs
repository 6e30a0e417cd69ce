namespace DradaRa.GAME.WorldObjects
{
    /// <summary>
    /// What a collision does, on foot or per particle type. Read from the zone data as an Int16
    /// (ENEMY_LOAD, TRAP_LOAD), so the numbers are the data's.
    /// </summary>
    public enum COLLISION_RESPONSE
    {
        NOTHING = 0,
        PUSH,
        BOUNCE,
        HIT,
        TAKE_COLLISION,
        KILL_ME,
        KILL_OTHER,
        KILL_ENEMIES,
        BLOW_ENEMIES,
        INSTAKILL,
        INSTAKILL_FOE
    }
}
