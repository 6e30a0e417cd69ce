 
/*
 * Collision shapes numbered 0 to 3, with NONE last at 3.
 */
namespace GameLibrary.LowLevel
{
    public enum CollisionType
    {
		CIRCLE,
		RECTANGLE,
		TRIANGLE,	
		NONE,
	}
}
