namespace RalteRel.LowLevel
{
    /// <summary>
    /// Which bank ARKAUDIO.LoadSoundBank loads: GLOBAL reads Sounds.xml and Music.xml, LEVEL loads
    /// nothing.
    /// </summary>
    public enum SOUND_BANKS
    {
        GLOBAL = 0,
        LEVEL
    }
}
