namespace GameLibrary.LowLevel
{
    // Types des objets de collision d'une tuile (STRUCT_MAPCOLOBJ.m_mooType, fichier .akmap)
    public enum OBJECT_WALL_TYPE
    {
        /// <summary>
        /// TOP to BALL are the edges particles collide with (BALL is a round obstacle tested as a
        /// circle); the four triangles are the sloped walls CLASS_COL tests actors against.
        /// </summary>
        TOP = 1,
        DOWN = 2,
        LEFT = 3,
        RIGHT = 4,
        BALL = 5,
        TRIANGLE_UP_LEFT = 6,
        TRIANGLE_UP_RIGHT = 7,
        TRIANGLE_DOWN_LEFT = 8,
        TRIANGLE_DOWN_RIGHT = 9,
    }
}
