/*
 * Map collision object: size and type ints plus two float points, Coord1 and Coord2.
 */
namespace GameLibrary.LowLevel
{
    public struct STRUCT_MAPCOLOBJ
    {
        public int m_mooSize;
        public int m_mooType;
        public float m_mooCoord1X;
        public float m_mooCoord1Y;
        public float m_mooCoord2X;
        public float m_mooCoord2Y;
    }
}
