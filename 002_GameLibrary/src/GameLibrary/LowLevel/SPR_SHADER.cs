namespace GameLibrary.LowLevel
{
    /// <summary>
    /// Sprite shader chosen with CLASS_SPR.Ark_SprSetShader. ZONE_PIZZA has no shader loaded, so
    /// setting it keeps the current one.
    /// </summary>
    public enum SPR_SHADER
    {
        SHADER_NONE = 0,
        SHADER_FLASH,
        SHADER_DESATURATE,
        SHADER_BLACK,
        SHADER_WHITE,
        ZONE_PIZZA
    }
}
