/*
 * Holds static graphics state shared across the program: a 1280 by 720 physical game size, buffer
 * sizes and three transform matrices. SetMatrix copies either the full or the scale matrix into
 * the current matrix, which GetMatrix then returns, so SetMatrix must run first.
 */
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using RalteRel.LowLevel;
using HELLYEAH_Shared;

namespace GameLibrary.LowLevel
{
    public struct PC_GFX_PARAMS
    {
        public const int m_physGameWidth = 1280;
        public const int m_physGameHeight = 720;

        public static Matrix m_matrixFull = Matrix.Identity;
        public static Matrix m_matrixScale = Matrix.Identity;
        public static Matrix m_matrixTranslation = Matrix.Identity;
        public static Matrix m_curMatrix;

        public static int m_gameBufferWidth;
        public static int m_gameBufferHeight;
        public static int m_screenBufferWidth;
        public static int m_screenBufferHeight;
        public static int m_screenBufferY;


        /// <summary>
        /// The SpriteBatch argument is not read; the result depends only on the last SetMatrix
        /// call.
        /// </summary>
        public static Matrix GetMatrix(SpriteBatch _sprBatch)
        {
            return m_curMatrix;
        }

        public static void SetMatrix(bool _isNewRenderTarget)
        {
            if (_isNewRenderTarget == false)
            {
                PC_GFX_PARAMS.m_curMatrix = PC_GFX_PARAMS.m_matrixFull;
            }
            else
            {
                PC_GFX_PARAMS.m_curMatrix = PC_GFX_PARAMS.m_matrixScale;
            }
        }
    }
}
