/*
 * One segment point: X and Y position plus a rotation, all floats.
 */
namespace GameLibrary.LowLevel
{
    public struct STRUCT_TRAINE_SGMT
    {
        public float TrnSgmX;
        public float TrnSgmY;
        public float TrnSgmRot;
    }
}
