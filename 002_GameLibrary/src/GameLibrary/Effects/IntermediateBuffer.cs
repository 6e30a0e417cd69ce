namespace GameLibrary.Effects
{
    public enum IntermediateBuffer
    {
        None,               // no intermediate buffer

        PreBloom,           // single buffer containing the original scene

        BlurredHorizontally,// double buffers used while blurring

        BlurredBothWays,    // double buffers used while blurring

        /// <summary>
        /// Single buffer holding the final blurred and/or bloomed image.
        /// </summary>
        FinalResult,        // single buffer containing the final
                            // blurred and/or bloomed image
    }
}
