 
/*
 * Sound effect kinds; FADE is the only member, with value 0.
 */
namespace GameLibrary.LowLevel
{
    public enum SFX_EFT_TYPE
	{
		FADE
	}
}
