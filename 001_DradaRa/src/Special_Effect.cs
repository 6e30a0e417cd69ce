namespace DradaRa
{
    /// <summary>
    /// Special effects played on the local particle group (SFMAGame.s_partLocal).
    /// </summary>
    public class Special_Effect
    {
        /// <summary>
        /// Particle generator indices, as in PARTICULES.
        /// </summary>
        public enum EFFECT_IDS
        {
            TIER_COMPLETE = (int)PARTICULES.HUD_PROGRESSION_UNLOCK
        }
    }
}
