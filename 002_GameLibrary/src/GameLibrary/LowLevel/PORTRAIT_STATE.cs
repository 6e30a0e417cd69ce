/*
 * Two-value state, UP (0) or DOWN (1), visible only within this assembly.
 */
namespace GameLibrary.LowLevel
{
    enum PORTRAIT_STATE
    {
        UP,
        DOWN
    }
}
