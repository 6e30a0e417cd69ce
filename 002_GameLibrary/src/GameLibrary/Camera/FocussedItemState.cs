/*
 * Focused-item phases numbered 0 to 2: NONE, INTRO and OUTRO.
 */
namespace GameLibrary.Camera
{
    public enum FocussedItemState
    {
        NONE,
        INTRO,
        OUTRO
    }
}
