namespace DradaRa.GAME.WorldObjects
{
    /// <summary>
    /// Rules of a world object slot; a turret slot is a sensor.
    /// </summary>
    public enum SLOT_RULES
    {
        SENSOR = 0
    }
}
