namespace RalteRel.LowLevel
{
    /// <summary>
    /// Category of a sound, read by name from the Category element of Sounds.xml; ARKAUDIO pauses,
    /// resumes and stops sounds by category. SFX (the default when the element is absent) is never
    /// paused; the pause menu pauses MENU sounds; AMBIANCE is paused when the missions are complete.
    /// </summary>
    public enum SOUND_CATEGORY
    {
        SFX = 0,
        MENU,
        AMBIANCE
    }
}
