/*
 * Unpacks a 32-bit value into a Color, reading blue from the lowest byte, then green, red, and
 * alpha from the highest byte.
 */
using Microsoft.Xna.Framework;

namespace GameLibrary.Helper
{
    class ExtendedMath
    {
        public static Color UnpackColor(uint packedValue)
        {
            return new Color
            {
                B = (byte)(packedValue),
                G = (byte)(packedValue >> 8),
                R = (byte)(packedValue >> 16),
                A = (byte)(packedValue >> 24)
            };
        }
    }
}
