namespace DradaRa
{
    /// <summary>
    /// Index into ArkPostProcess.PresetTrans of a transition started by SFMAGame.StartShaderTransition.
    /// </summary>
    public enum TriggeredEffects
    {
        /// <summary>
        /// Player hit: the red filter bounce.
        /// </summary>
        DAMAGE_1 = 5
    }
}
