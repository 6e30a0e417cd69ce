 
/*
 * Movement state: NONE is 0 and MOVING is 1.
 */
namespace GameLibrary.LowLevel
{
    public enum Displacement
	{
		NONE,
		MOVING
	}
	
}
