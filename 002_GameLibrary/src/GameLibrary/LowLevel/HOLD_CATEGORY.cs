namespace GameLibrary.LowLevel
{
    /// <summary>
    /// Hold level of a graphic or generator: the index into the six per-category hold switches
    /// (m_gphHoldAnmAutoplayCategory, m_partHoldGen, ...). 0, the default, is gameplay.
    /// </summary>
    public enum HOLD_CATEGORY
    {
        MENU = 1,
        POPUP,
        HOLD_FIX
    }
}
