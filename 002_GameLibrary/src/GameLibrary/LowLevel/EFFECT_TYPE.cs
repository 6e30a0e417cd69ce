/*
 * Graph effect kinds, numbered in order from BLINK (0) to MOVE (12).
 */
namespace GameLibrary.LowLevel
{
    public enum EFFECT_TYPE
	{
		BLINK,
		BLINK_COLOR,
		ALPHA,
		FADE,
		BOUNCE,
		SCALE,
		FLIP,
		ROTATION,
		SWING,
		MOVESIN,
		SCROLL,
		SHD_FLASH,
		MOVE,
	}
}
