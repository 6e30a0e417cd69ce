/*
 * Geometry helpers for XNA Rectangles that build rectangles from grid cells, positions or centred
 * text, find centres, measure how far two rectangles overlap, and find where a segment leaving a
 * rectangle crosses its edge. Every method is static and keeps no state. The four GetBounds
 * overloads funnel into two, with 64 as the default size.
 */
using System;
using Microsoft.Xna.Framework;
using RalteRel.LowLevel;

namespace GameLibrary.Helper
{
    public static class RectangleExtensions
    {
        /// <summary>
        /// Treats (_x, _y) as a grid cell and returns its pixel rectangle: cell (3, 2) with 64x64
        /// cells gives (192, 128, 64, 64).
        /// </summary>
        public static Rectangle GetBounds(int _x, int _y, int _Width, int _Height)
        {
            return new Rectangle(_x * _Width, _y * _Height, _Width, _Height);
        }

        public static Rectangle GetBounds(Vector2 _v, int _Width, int _Height)
        {
            // The position is truncated toward zero, so (10.9, -0.5) starts at (10, 0).
            return new Rectangle((int)_v.X, (int)_v.Y, _Width, _Height);
        }

        public static Rectangle GetBounds(int _x, int _y)
        {
            return GetBounds(_x, _y, 64, 64);
        }

        public static Rectangle GetBounds(Vector2 _v)
        {
            return GetBounds(_v, 64, 64);
        }

        /// <summary>
        /// Returns how far A must move on each axis to stop overlapping B, signed away from B's
        /// centre, or (0, 0) when the rectangles are apart. For A (0,0,10,10) and B (6,0,10,10) the
        /// centres are (5,5) and (11,5). distanceX -6 gives depthX -10 + 6 = -4. distanceY 0 takes
        /// the negative branch and gives -10.
        /// </summary>
        public static Vector2 GetIntersectionDepth(this Rectangle rectA, Rectangle rectB)
        {
            // Calculate half sizes.
            float halfWidthA = (float)rectA.Width / 2.0f;
            float halfHeightA = (float)rectA.Height / 2.0f;
            float halfWidthB = (float)rectB.Width / 2.0f;
            float halfHeightB = (float)rectB.Height / 2.0f;

            // Calculate centers.
            Vector2 centerA = new Vector2(rectA.Left + halfWidthA, rectA.Top + halfHeightA);
            Vector2 centerB = new Vector2(rectB.Left + halfWidthB, rectB.Top + halfHeightB);

            // Calculate current and minimum-non-intersecting distances between centers.
            float distanceX = centerA.X - centerB.X;
            float distanceY = centerA.Y - centerB.Y;
            float minDistanceX = halfWidthA + halfWidthB;
            float minDistanceY = halfHeightA + halfHeightB;

            // If we are not intersecting at all, return (0, 0).
            if (Math.Abs(distanceX) >= minDistanceX || Math.Abs(distanceY) >= minDistanceY)
                return Vector2.Zero;

            // Calculate and return intersection depths.
            float depthX = distanceX > 0 ? minDistanceX - distanceX : -minDistanceX - distanceX;
            float depthY = distanceY > 0 ? minDistanceY - distanceY : -minDistanceY - distanceY;

            return new Vector2(depthX, depthY);
        }

        public static Vector2 GetBottomCenter(this Rectangle rect)
        {
            return new Vector2(rect.X + rect.Width / 2f, rect.Bottom);
        }


        /// <summary>
        /// Builds the rectangle of the font's measured text centred on (m_fntX, m_fntY): text
        /// measuring 100x20 at (400, 300) gives (350, 290, 100, 20).
        /// </summary>
        public static Rectangle GetRectangleFromCenter(GameLibrary.LowLevel.CLASS_FNT _fnt)
        {
            Vector2 textSizeDiv = _fnt.m_fntFont.MeasureString(_fnt.m_fntText) / 2;
            Rectangle rect = new Rectangle((int)(_fnt.m_fntX - textSizeDiv.X), (int)(_fnt.m_fntY - textSizeDiv.Y), (int)(textSizeDiv.X * 2), (int)(textSizeDiv.Y * 2));

            return rect;
        }

        public static Vector2 GetCenterFromRectangle(Rectangle _rect)
        {
            return new Vector2(_rect.X + _rect.Width / 2f, _rect.Y + _rect.Height / 2f);
        }


        //<summary>
        //Returns intersection point between _rect rectangle and segment from _insidePoint to _outsidePoint
        //</summary>/
        public static Vector2 GetIntersectionPoint(Rectangle _rect, Vector2 _insidePoint, Vector2 _outsidePoint, out float _angle)
        {
            // For each edge in turn (bottom, left, right, top), solves insidePoint + u *
            // directionOutside = edge start + t * edge direction. A hit needs both t and u in [0,
            // 1], and the first hit wins. Take rect (0,0,100,100), inside (50,50) and outside
            // (150,50). The bottom edge is parallel, the left edge gives u = -0.5, and the right
            // edge gives t = u = 0.5, so the result is (100, 50) at angle 0.
            Vector2 intersection = Vector2.Zero;
            _angle = 0;
            // Both points are truncated to int before Contains, which includes the left and top
            // edges but not the right and bottom. A misplaced point yields (0, 0) and angle 0.
            if (!_rect.Contains((int)_insidePoint.X, (int)_insidePoint.Y))
            {
                return Vector2.Zero;
            }
            if (_rect.Contains((int)_outsidePoint.X, (int)_outsidePoint.Y))
            {
                return Vector2.Zero;
            }

            Vector2 ptStartSeg, ptEndSeg;
            float t, u;
            Vector2 directionOutside = new Vector2(_outsidePoint.X - _insidePoint.X, _outsidePoint.Y - _insidePoint.Y);

            Vector2 directionSeg;

            for (int i = 0; i < 4; ++i)
            {
                ptStartSeg = Vector2.Zero;
                ptEndSeg = Vector2.Zero;
                switch (i)
                {
                    case 0:
                        ptStartSeg = new Vector2(_rect.Left, _rect.Bottom);
                        ptEndSeg = new Vector2(_rect.Right, _rect.Bottom);
                        break;
                    case 1:
                        ptStartSeg = new Vector2(_rect.Left, _rect.Top);
                        ptEndSeg = new Vector2(_rect.Left, _rect.Bottom);
                        break;
                    case 2:
                        ptStartSeg = new Vector2(_rect.Right, _rect.Top);
                        ptEndSeg = new Vector2(_rect.Right, _rect.Bottom);
                        break;
                    case 3:
                        ptStartSeg = new Vector2(_rect.Left, _rect.Top);
                        ptEndSeg = new Vector2(_rect.Right, _rect.Top);
                        break;
                }
                directionSeg = new Vector2(ptEndSeg.X - ptStartSeg.X, ptEndSeg.Y - ptStartSeg.Y);

                // A zero cross product means the path is parallel to this edge, so the edge is
                // skipped instead of dividing by zero.
                if (((directionOutside.X * directionSeg.Y) - (directionOutside.Y * directionSeg.X)) != 0)
                {
                    t = ((directionOutside.X * _insidePoint.Y) -
                         (directionOutside.X * ptStartSeg.Y) -
                         (directionOutside.Y * _insidePoint.X) +
                         (directionOutside.Y * ptStartSeg.X)) /
                        ((directionOutside.X * directionSeg.Y) - (directionOutside.Y * directionSeg.X));
                    u = ((directionSeg.X * _insidePoint.Y) -
                         (directionSeg.X * ptStartSeg.Y) -
                         (directionSeg.Y * _insidePoint.X) +
                         (directionSeg.Y * ptStartSeg.X)) /
                        ((directionOutside.X * directionSeg.Y) - (directionOutside.Y * directionSeg.X));
                }
                else
                {
                    continue;
                }

                if (t >= 0 && t <= 1 && u >= 0 && u <= 1)
                {
                    intersection.X = _insidePoint.X + (u * directionOutside.X);
                    intersection.Y = _insidePoint.Y + (u * directionOutside.Y);
                    // Y is negated because screen Y grows downward, so the angle is in degrees
                    // counter-clockwise from +X: a path straight up the screen gives 90.
                    _angle = MathHelper.ToDegrees((float)Math.Atan2(-directionOutside.Y, directionOutside.X));
                    break;
                }
            }

            return intersection;
        }
    }
}
