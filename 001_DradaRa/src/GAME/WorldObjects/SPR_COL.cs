namespace DradaRa.GAME.WorldObjects
{
    /// <summary>
    /// Index of a box in CLASS_SPR.m_sprColBox: the main box first, then the hit box.
    /// </summary>
    public enum SPR_COL
    {
        MAIN = 0,
        HIT = 1
    }
}
