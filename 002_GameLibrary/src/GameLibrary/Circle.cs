/*
 * Holds a circle as a center and a radius, and tests whether it overlaps an axis-aligned
 * Rectangle.
 */
#region using

using Microsoft.Xna.Framework;

#endregion

namespace GameLibrary
{
    public struct Circle
    {
        public Vector2 Center;
        public float Radius;

        public Circle(Vector2 position, float radius)
        {
            this.Center = position;
            this.Radius = radius;
        }

        public bool Intersects(Rectangle rectangle)
        {
            // Clamping the center into the rectangle gives the rectangle's closest point. For
            // example, center (0,0), radius 5 and a rectangle from (3,4) to (10,10) give (3,4)
            // with squared distance 25, and 25 < 25 fails, so a circle that only touches the
            // rectangle does not count as a hit.
            Vector2 v = new Vector2(
                MathHelper.Clamp(Center.X, rectangle.Left, rectangle.Right),
                MathHelper.Clamp(Center.Y, rectangle.Top, rectangle.Bottom));
            Vector2 direction = Center - v;
            float distanceSquared = direction.LengthSquared();
            return ((distanceSquared >= 0) && (distanceSquared < (Radius * Radius)));
        }
    }
}
