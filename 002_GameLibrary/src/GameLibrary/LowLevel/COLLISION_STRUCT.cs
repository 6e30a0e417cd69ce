/*
 * Collision shapes held in 16-bit fields: a box by X, Y, width and height, and a circle by X, Y
 * and radius.
 */
namespace GameLibrary.LowLevel
{
    //Structure d'un rectangle

   
        public struct STRUCT_COL_BOX
    {
        public short m_colBBoxX;
        public short m_colBBoxY;
        public short m_colBBoxW;
        public short m_colBBoxH;
    }

        //Structure d'un cercle
        public struct STRUCT_COL_CIRCLE
    {
        public short m_colBCircleX;
        public short m_colBCircleY;
        public short m_colBCircleR;
    }
}
