/*
 * Provides a virtual UpdateTileMap hook whose base version does nothing.
 */
namespace GameLibrary.LowLevel
{
    public class ARKPOINTER
    {
        public virtual void UpdateTileMap(int _x, int _y, TriangleFacing _facing)
        {

        }
    }
}
