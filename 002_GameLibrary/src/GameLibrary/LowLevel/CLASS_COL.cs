/*
 * Represents one collision shape (none, circle, axis-aligned rectangle or triangle) by its centre
 * position, unscaled size in m_metadata, a scale, an origin offset and an integer bounding
 * rectangle that UpdateRectangle rebuilds after moves, resizes, rescales and origin changes.
 * ComputeCollision is the main path: it sweeps the centre along a requested movement as a circle
 * of radius half the scaled height, tests it against wall segments read from the tile map cell
 * under the start point and from an optional segment list, and slides the end point along the
 * earliest wall hit for at most two passes. The segment sweeps and ComputeCollision share per-move
 * state in m_collTime, m_collTimeStart and m_collNormal, which ComputeCollision resets at the
 * start of each call, so the sweeps are meant to run inside it. The final position is written back
 * through UpdatePosition, and normal, ground and wall results go into the caller's response
 * struct.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using HELLYEAH_Shared;

/// <summary>
/// All needed low-level abstractions for collision detection
/// </summary>
namespace GameLibrary.LowLevel
{
    /// <summary>
    /// Class for defining a collision in the game
    /// </summary>
    public class CLASS_COL : IDisposable
    {
        #region Variables

        /// <summary>
        /// The collision's type (none, circle, rectangle, or triangle)
        /// </summary>
        private CollisionType m_type;

        /// <summary>
        /// The displacement for pushing a gameobject away in case a collision occurs
        /// </summary>
        private Displacement m_displacement;

        /// <summary>
        /// The collision's position
        /// </summary>
        private Vector2 m_position;

        /// <summary>
        /// The position's origin
        /// </summary>
        private Vector2 m_origin;
        /// <summary>
        /// Origin as given to SetOrigin, before scaling; ScaleBoundingRectangle rebuilds m_origin
        /// as this value times the new scale, so repeated rescales don't compound.
        /// </summary>
        private Vector2 m_baseOrigin;

        /// <summary>
        /// The collision's scale
        /// </summary>
        private float m_scale;

        /// <summary>
        /// Bounding rectangle for rectangular collision or base rectangle for circular or triangular collision
        /// </summary>
        private Rectangle m_rect;

        /// <summary>
        /// Metadata relative to the collision: for a circle, metadata.X represents the radius; for a rectangle, metadata.X is the width and metadata.Y is the height; for a triangle, metadata.X is the width, metadata.Y is the height, and metadata.Z is the facing (use enum TriangleFacing)
        /// </summary>
        private Vector3 m_metadata;

        /// <summary>
        /// Fraction of the current movement, 0 at the path start and 1 at its end, at which the
        /// earliest accepted contact occurs; ComputeCollision sets it to 10 so the first contact
        /// found by a sweep replaces it.
        /// </summary>
        private float m_collTime;
        /// <summary>
        /// Lower bound on accepted contact times; ComputeCollision sets it to 0 per call and only
        /// ever raises it after a wall hit, so the next pass over the rebuilt path can't re-accept
        /// a contact lying before the one already resolved.
        /// </summary>
        private double m_collTimeStart;
        /// <summary>
        /// Contact point of the earliest hit: the foot point on the wall segment, or the segment's
        /// start point for a point contact.
        /// </summary>
        private Vector2 m_collPos;
        /// <summary>
        /// Unit normal of the earliest hit; ComputeCollision slides the path with it and copies it
        /// into the response. It stays Vector2.Zero when nothing is hit.
        /// </summary>
        private Vector2 m_collNormal;
        private Vector2 m_collMovement;
        private Vector2 m_collSegment;

        private Vector2 m_previousNormal = Vector2.Zero;
        #endregion

        /// <summary>
        /// Position of the collision
        /// </summary>
        public Vector2 Position
        {
            get { return m_position; }
        }
        /// <summary>
        /// Scratch edge list filled by GetSegments(Vector2, Vector3, TriangleFacing): row i is edge
        /// i, column 0 its start and column 1 its end. Four rows fit the rectangle case and
        /// triangles use three. Dispose sets it to null, after which the copy constructor and the
        /// tile-shape sweep throw NullReferenceException.
        /// </summary>
        private Vector2[,] m_segments = new Vector2[4, 2];
        #region Constructors / Destructor

        /// <summary>
        /// Class constructor
        /// Creates a new copy of an existing collision
        /// </summary>
        /// <param name="_source">Existing collision</param>
        public CLASS_COL(CLASS_COL _source)
        {
            // Copies the shape description only; the per-move fields such as m_collTime and
            // m_collNormal start at their defaults in the copy.
            m_type = _source.m_type;
            m_displacement = _source.m_displacement;
            m_position = _source.m_position;
            m_origin = _source.m_origin;
            m_baseOrigin = _source.m_baseOrigin;
            m_scale = _source.m_scale;
            m_rect = _source.m_rect;
            m_metadata = _source.m_metadata;
            // A fresh array keeps the copy's scratch edges independent of the source, so a sweep
            // on one shape can't overwrite the other's segments.
            m_segments = new Vector2[4, 2];
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 2; j++)
                {
                    m_segments[i, j] = _source.m_segments[i, j];
                }
            }
        }

        /// <summary>
        /// Class constructor
        /// Creates a circle collision at the specified point with the specified radius and displacement
        /// </summary>
        /// <param name="_position">Collision's initial position</param>
        /// <param name="_radius">Collision's radius</param>
        /// <param name="_displacement">Displacement of the collision</param>
        public CLASS_COL(Vector2 _position, float _radius, Displacement _displacement)
        {
            // Y also receives the radius, so code that reads m_metadata.Y as the height, such as
            // the sweep radius in ComputeCollision, sees the same value as X.
            m_metadata.X = _radius;
            m_metadata.Y = _radius;
            m_position = _position;
            m_displacement = _displacement;
            m_scale = 1f;
            m_type = CollisionType.CIRCLE;

            // The radius is truncated before doubling: radius 7.6 at X 100 gives X (int)92.4 = 92
            // and width 7 * 2 = 14.
            m_rect = new Rectangle((int)(_position.X - _radius), (int)(_position.Y - _radius), (int)(_radius) * 2, (int)(_radius) * 2);
        }

        /// <summary>
        /// Class constructor
        /// Creates a triangle collision with the specified width and height, facing, and displacement
        /// </summary>
        /// <param name="_position">Position of the center of the collision</param>
        /// <param name="_width">Collision's width</param>
        /// <param name="_height">Collision's height</param>
        /// <param name="_facing">Triangle's facing</param>
        /// <param name="_displacement">Collision's displacement</param>
        public CLASS_COL(Vector2 _position, float _width, float _height, TriangleFacing _facing, Displacement _displacement)
        {
            m_metadata.X = _width;
            m_metadata.Y = _height;
            // The facing is stored as its integer value in Z; GetTriFacing casts it back.
            m_metadata.Z = (int)_facing;
            m_position = _position;
            m_displacement = _displacement;
            m_scale = 1f;
            m_type = CollisionType.TRIANGLE;

            // Same centre-based layout as UpdateRectangle at scale 1: width 30 and height 20
            // centred at (100, 50) give the rectangle (85, 40, 30, 20).
            m_rect = new Rectangle((int)(_position.X - _width / 2f), (int)(_position.Y - _height / 2f), (int)(_width), (int)(_height));
        }

        /// <summary>
        /// Class constructor
        /// Creates a rectangular collision with the specified width and height, and displacement
        /// </summary>
        /// <param name="_position">Position of the center of the collision</param>
        /// <param name="_width">Collision's width</param>
        /// <param name="_height">Collision's height</param>
        /// <param name="_displacement">Collision's displacement</param>
        public CLASS_COL(Vector2 _position, float _width, float _height, Displacement _displacement)
        {
            m_metadata.X = _width;
            m_metadata.Y = _height;
            m_position = _position;
            m_displacement = _displacement;
            m_scale = 1f;
            m_type = CollisionType.RECTANGLE;

            m_rect = new Rectangle((int)(_position.X - _width / 2f), (int)(_position.Y - _height / 2f), (int)(_width), (int)(_height));
        }

        /// <summary>
        /// Class constructor
        /// Creates a rectangular collision with the specified width and height, origin and displacement
        /// </summary>
        /// <param name="_position">Position of the center of the collision</param>
        /// <param name="_width">Collision's width</param>
        /// <param name="_height">Collision's height</param>
        /// <param name="_origin">Position's origin</param>
        /// <param name="_displacement">Collision's displacement</param>
        public CLASS_COL(Vector2 _position, float _width, float _height, Vector2 _origin, Displacement _displacement) : this (_position, _width, _height, _displacement)
        {
            // Chains to the rectangle constructor and then stores the origin; unlike SetOrigin it
            // neither shifts m_position nor sets m_baseOrigin, so a later ScaleBoundingRectangle
            // rebuilds m_origin from a zero base.
            m_origin = _origin;
        }

        /// <summary>
        /// Class constructor
        /// Creates no collision at all with the desired position
        /// </summary>
        /// <param name="_position">Collision's position</param>
        public CLASS_COL(Vector2 _position)
        {
            // Scale and metadata stay at zero, so any size this shape reports through GetMetadata
            // or UpdateRectangle is zero.
            m_position = _position;
            m_displacement = Displacement.NONE;
            m_type = CollisionType.NONE;
            m_rect = new Rectangle();
        }

        /// <summary>
        /// Converts the collision triangle to a collision rectangle
        /// </summary>
        public void ConvertToRect()
        {
            // Only the type changes; the size and the facing in m_metadata.Z stay, so GetTriFacing
            // still returns the old facing.
            m_type = CollisionType.RECTANGLE;
        }

        public void Dispose()
        {
            // Only the scratch edge array is dropped; the other fields keep their values.
            m_segments = null;
        }

        #endregion
        public Vector3 GetMetadata()
        {
            // Width and height come back scaled while Z is the facing code and is never scaled:
            // metadata (40, 20, 2) at scale 1.5 returns (60, 30, 2).
            return new Vector3(m_metadata.X * m_scale, m_metadata.Y * m_scale, m_metadata.Z);
        }

        #region Collision Functions

        /// <summary>
        /// Gets the collision's bounding rectangle
        /// </summary> 
        /// <returns>Collision's bounding rectangle</returns>
        public Rectangle GetBoundingRectangle()
        {
            // Returns the cached rectangle; Rectangle is a struct, so the caller gets a copy and
            // can't change m_rect through it.
            return m_rect;
        }

        /// <summary>
        /// Gets the collision's bounding rectangle with an offset
        /// </summary> 
        /// <param name="_offsetForBiggerRectangle">Offset for both directions</param>
        /// <returns>Collision's (newly created) bounding rectangle</returns>
        public Rectangle GetBoundingRectangle(int _offsetForBiggerRectangle)
        {
            return GetBoundingRectangle(_offsetForBiggerRectangle, _offsetForBiggerRectangle);
        }

        /// <summary>
        /// Gets the collision's bounding rectangle with a different offset for the x and the y directions
        /// </summary>
        /// <param name="_offsetForBiggerRectangleX">Offset for x direction</param>
        /// <param name="_offsetForBiggerRectangleY">Offset for y direction</param>
        /// <returns>Collision's (newly created) bounding rectangle</returns>
        public Rectangle GetBoundingRectangle(int _offsetForBiggerRectangleX, int _offsetForBiggerRectangleY)
        {
            // Grows each side by its offset, so width and height grow by twice the offset: (10,
            // 20, 30, 40) with offsets 5 and 2 becomes (5, 18, 40, 44). Negative offsets shrink
            // it.
            Rectangle toReturn = m_rect;

            toReturn.X -= _offsetForBiggerRectangleX;
            toReturn.Y -= _offsetForBiggerRectangleY;
            toReturn.Width += 2 * _offsetForBiggerRectangleX;
            toReturn.Height += 2 * _offsetForBiggerRectangleY;

            return toReturn;
        }

        /// <summary>
        /// Scales the bounding rectangle to the specified scale, taking the new scale as absolute value (and not as relative to the current scale)
        /// </summary>
        /// <param name="_scale">New scale</param>
        public void ScaleBoundingRectangle(float _scale)
        {
            // delta is the change from the current scale, which makes the argument an absolute
            // scale; deltaY is how much the scaled height changes.
            float delta = _scale - m_scale;
            float deltaY = m_metadata.Y * delta;
            m_scale = _scale;

            // The origin follows the new scale from the unscaled base, so calling twice with the
            // same scale leaves it unchanged.
            m_origin = m_baseOrigin * _scale;

            // Moving the centre up by half the height change keeps the bottom edge fixed: height
            // 40 at centre Y 100 scaled from 1 to 1.5 gives deltaY 20 and centre 90, and the
            // bottom stays at 90 + 30 = 120 = 100 + 20, so the shape grows upward only while still
            // growing around the centre horizontally.
            m_position.Y -= deltaY /2;

            UpdateRectangle();
        }

        /// <summary>
        /// Rebuilds the cached rectangle from the centre, the metadata and the scale; the int casts
        /// truncate toward zero, so at negative coordinates an edge rounds toward zero rather than
        /// down. The move, resize, rescale and origin methods call it to keep m_rect in step.
        /// </summary>
        private void UpdateRectangle()
        {
            m_rect.X = (int)(m_position.X - m_metadata.X * m_scale / 2f);
            m_rect.Y = (int)(m_position.Y - m_metadata.Y * m_scale / 2f);
            m_rect.Width = (int)(m_metadata.X * m_scale);
            m_rect.Height = (int)(m_metadata.Y * m_scale);
        }

        /// <summary>
        /// Returns the position of the collision without its origin
        /// </summary>
        /// <returns>Position minus origin</returns>
        public Vector2 GetPosWithNoOrigin()
        {
            // SetOrigin adds the origin to m_position, so this undoes that shift: position (100,
            // 50) after SetOrigin((16, 32)) is (116, 82), and this returns (100, 50) again.
            return m_position - m_origin;
        }

        /// <summary>
        /// Returns the position's origin
        /// </summary>
        public Vector2 GetOrigin()
        {
            return m_origin;
        }
        /// <summary>
        /// Sets the position's origin
        /// </summary>
        public void SetOrigin(Vector2 _origin)
        {
            // Each call adds the new origin to the position, so calling it twice shifts the
            // position by both origins while m_origin keeps only the last one.
            m_baseOrigin = _origin;
            m_origin = _origin;
            m_position += _origin;
            UpdateRectangle();
        }

        /// <summary>
        /// Sets a new collision rect
        /// </summary>
        /// <param name="_newPos">New position</param>
        /// <param name="_newWidth">New width</param>
        /// <param name="_newHeight">New height</param>
        public void SetNewRectCollision(Vector2 _newPos, int _newWidth, int _newHeight)
        {
            // Sets the unscaled size; the current scale still applies, so width 32 at scale 2
            // yields a 64-wide rectangle. The type is left as it was.
            m_position = _newPos;
            m_metadata.X = _newWidth;
            m_metadata.Y = _newHeight;
            UpdateRectangle();
        }
        /// <summary>
        /// Gets the collision's type (NONE CIRCLE RECTANGLE TRIANGLE)
        /// </summary>
        /// <returns>Collision's type</returns>
        public CollisionType GetCollType()
        {
            return m_type;
        }

        /// <summary>
        /// Sets the collision's type
        /// </summary>
        /// <param name="_type">New collision type</param>
        public void SetCollType(CollisionType _type)
        {
            m_type = _type;
        }

        /// <summary>
        /// Sets the collision's type, as well as the triangle's facing if necessary
        /// </summary>
        /// <param name="_type">New collision's type</param>
        /// <param name="_facing">Triangle's new facing</param>
        public void SetCollType(CollisionType _type, TriangleFacing _facing)
        {
            SetCollType(_type);
            // Z is overwritten whatever the type, so passing a non-triangle type still changes
            // what GetTriFacing reports.
            m_metadata.Z = (int)_facing;
        }

        /// <summary>
        /// Gets the triangle's facing
        /// </summary>
        /// <returns>Triangle's facing</returns>
        public TriangleFacing GetTriFacing()
        {
            // Casts through int because Z is a float; values stored by the constructors or
            // SetCollType round-trip exactly.
            return (TriangleFacing)((int)m_metadata.Z);
        }

        /// <summary>
        /// Updates the collision's position
        /// </summary>
        /// <param name="_X">New X coordinate</param>
        /// <param name="_Y">New Y coordinate</param>

        public void UpdatePosition(float _X, float _Y)
        {
            // Absolute move of the centre, followed by a rectangle rebuild.
            m_position.X = _X;
            m_position.Y = _Y;
            UpdateRectangle();

        }
        /// <summary>
        /// Sets the absolute centre; ComputeCollision commits its result through this overload.
        /// </summary>
        public void UpdatePosition(Vector2 _position, short _old)
        {
            m_position = _position;

            UpdateRectangle();
        }

        public void UpdatePosition(Vector2 _delta)
        {
            // Relative move: the delta is added to the current centre.
            m_position += _delta;

            UpdateRectangle();
        }

        /// <summary>
        /// Separating-axis style test of this rectangle against the line through _p1 and _p2: it
        /// measures the rectangle's corner distances and _p3 across that line, taking _p1 as zero,
        /// and returns the length of overlap between the corners' range and the range from 0 to
        /// _p3, or -1 when they don't overlap. Only the RECTANGLE type is measured; other types
        /// return -1.
        /// </summary>
        public float isCollidingOnThisTriangleAxe(Vector2 _p1, Vector2 _p2, Vector2 _p3)
        {
            float minOfProj = 0;
            float maxOfProj = 0;

            float minOfOther = 0;
            float maxOfOther = 0;

            // A vertical line has no finite slope, so this branch uses the horizontal distance
            // from _p1 as the measure across the line instead of the slope formula below.
            if (_p2.X - _p1.X == 0)
            {
                switch (m_type)
                {
                    case CollisionType.TRIANGLE:
                        break;
                    case CollisionType.RECTANGLE:
                        // Rebuilds the scaled rectangle from the current centre rather than
                        // reading m_rect.
                        Rectangle rect = new Rectangle((int)(m_position.X - m_metadata.X * m_scale / 2f), (int)(m_position.Y - m_metadata.Y * m_scale / 2f), (int)(m_metadata.X * m_scale), (int)(m_metadata.Y * m_scale));

                        float distp3 = _p3.X - _p1.X;
                        // The triangle's range on this axis runs between _p1, at 0, and _p3, in
                        // whichever order puts the smaller value first.
                        minOfProj = Math.Min(distp3, 0);
                        maxOfProj = Math.Max(distp3, 0);

                        Vector2 rectTopLeft = new Vector2(rect.Left, rect.Top);
                        float distTopLeft = rectTopLeft.X - _p1.X;

                        Vector2 rectTopRight = new Vector2(rect.Right, rect.Top);
                        float distTopRight = rectTopRight.X - _p1.X;

                        Vector2 rectBottomLeft = new Vector2(rect.Left, rect.Bottom);
                        float distBottomLeft = rectBottomLeft.X - _p1.X;

                        Vector2 rectBottomRight = new Vector2(rect.Right, rect.Bottom);
                        float distBottomRight = rectTopLeft.X - _p1.X;

                        minOfOther = Math.Min(distTopLeft, Math.Min(distTopRight, Math.Min(distBottomLeft, distBottomRight)));
                        maxOfOther = Math.Max(distTopLeft, Math.Max(distTopRight, Math.Max(distBottomLeft, distBottomRight)));


                        // Disjoint ranges mean this line separates the shapes, reported as -1.
                        if (minOfOther > maxOfProj || maxOfOther < minOfProj)
                        {
                            return -1;
                        }

                        // Clamping the rectangle's range into the triangle's range leaves just the
                        // overlap, whose length is returned: triangle range [0, 30] and rectangle
                        // range [20, 50] give 10.
                        minOfOther = MathHelper.Clamp(minOfOther, minOfProj, maxOfProj);
                        maxOfOther = MathHelper.Clamp(maxOfOther, minOfProj, maxOfProj);

                        return Math.Abs(maxOfOther - minOfOther);
                    default:
                        break;
                }

                return -1;
            }

            // lA is the line's slope; the unit normal of y = lA * x + b is (-lA, 1) / lD with lD =
            // sqrt(lA^2 + 1), written here through lB and lC.
            float lA = (_p2.Y - _p1.Y) / (_p2.X - _p1.X);
            float lB = -lA;
            float lC = 1;
            float lD = (float)Math.Sqrt(lB * lB + lC * lC);

            // Normale à l'axe
            switch (m_type)
            {
                case CollisionType.RECTANGLE:
                    Rectangle rect = new Rectangle((int)(m_position.X - m_metadata.X * m_scale / 2f), (int)(m_position.Y - m_metadata.Y * m_scale / 2f), (int)(m_metadata.X * m_scale), (int)(m_metadata.Y * m_scale));

                    // Signed perpendicular distance of _p3 from the line through _p1: for _p1 (0,
                    // 0), _p2 (10, 10) and _p3 (0, 10), lA is 1, lD is about 1.414 and the result
                    // is 10 / 1.414, about 7.07.
                    float dotp3 = (-lA * (_p3.X - _p1.X) + (_p3.Y - _p1.Y)) / lD;
                    minOfProj = Math.Min(dotp3, 0);
                    maxOfProj = Math.Max(dotp3, 0);

                    Vector2 rectTopLeft = new Vector2(rect.Left, rect.Top);
                    float dotTopLeft = (-lA * (rectTopLeft.X - _p1.X) + (rectTopLeft.Y - _p1.Y)) / lD;

                    Vector2 rectTopRight = new Vector2(rect.Right, rect.Top);
                    float dotTopRight = (-lA * (rectTopRight.X - _p1.X) + (rectTopRight.Y - _p1.Y)) / lD;

                    Vector2 rectBottomLeft = new Vector2(rect.Left, rect.Bottom);
                    float dotBottomLeft = (-lA * (rectBottomLeft.X - _p1.X) + (rectBottomLeft.Y - _p1.Y)) / lD;

                    Vector2 rectBottomRight = new Vector2(rect.Right, rect.Bottom);
                    float dotBottomRight = (-lA * (rectBottomRight.X - _p1.X) + (rectBottomRight.Y - _p1.Y)) / lD;

                    minOfOther = Math.Min(dotTopLeft, Math.Min(dotTopRight, Math.Min(dotBottomLeft, dotBottomRight)));
                    maxOfOther = Math.Max(dotTopLeft, Math.Max(dotTopRight, Math.Max(dotBottomLeft, dotBottomRight)));

                    // Same overlap rule as the vertical branch: disjoint ranges give -1, otherwise
                    // the clamped overlap length is returned.
                    if (minOfOther > maxOfProj || maxOfOther < minOfProj)
                    {
                        return -1;
                    }

                    minOfOther = MathHelper.Clamp(minOfOther, minOfProj, maxOfProj);
                    maxOfOther = MathHelper.Clamp(maxOfOther, minOfProj, maxOfProj);

                    return Math.Abs(maxOfOther - minOfOther);
                // Triangle shapes are not measured and fall through to -1.
                case CollisionType.TRIANGLE:

                    break;
            }

            return -1;
        }

        private float CollidingWithAxe(Vector2 _p1, Vector2 _p2, Vector2 _p3)
        {
            float toReturn = 0f;

            // Line Y = A * X + B
            float A = (_p2.Y - _p1.Y) / (_p2.X - _p1.X);
            float B = -A;
            float C = 1f;
            float D = (float)Math.Sqrt(B * B + C * C);

            float yIntersect = _p1.Y + A * _p1.X;


            Vector2 posOfAxe = Vector2.Zero;
            float _r = 0;

            posOfAxe.X = 100;
            posOfAxe.Y = -A * posOfAxe.X + yIntersect;


            Vector2 projectedPos = ProjectedOnAxePosition(_p3, _p1, posOfAxe, ref _r);

            float distMax = (float)Math.Sqrt((projectedPos.X - _p1.X) * (projectedPos.X - _p1.X) + (projectedPos.Y - _p1.Y) * (projectedPos.Y - _p1.Y));

            switch (m_type)
            {
                case CollisionType.RECTANGLE:
                    Rectangle rect = new Rectangle((int)(m_position.X - m_metadata.X * m_scale / 2f), (int)(m_position.Y - m_metadata.Y * m_scale / 2f), (int)(m_metadata.X * m_scale), (int)(m_metadata.Y * m_scale));

                    float[] tabOfr = new float[4];

                    ProjectedOnAxePosition(new Vector2(rect.Left, rect.Top), _p1, _p3, ref tabOfr[0]);
                    ProjectedOnAxePosition(new Vector2(rect.Left, rect.Bottom), _p1, _p3, ref tabOfr[1]);
                    ProjectedOnAxePosition(new Vector2(rect.Right, rect.Top), _p1, _p3, ref tabOfr[2]);
                    ProjectedOnAxePosition(new Vector2(rect.Right, rect.Bottom), _p1, _p3, ref tabOfr[3]);

                    float _rMax = Math.Min(tabOfr[0], Math.Min(tabOfr[1], Math.Min(tabOfr[2], tabOfr[3])));
                    float _rMin = Math.Min(tabOfr[0], Math.Min(tabOfr[1], Math.Min(tabOfr[2], tabOfr[3])));

                    if (_rMax > 1 || _rMin < 0)
                    {
                        return -1;
                    }

                    _rMax = MathHelper.Clamp(_rMax, 0, 1);
                    _rMin = MathHelper.Clamp(_rMin, 0, 1);

                    return (_rMin - _rMax) * distMax;

                case CollisionType.TRIANGLE:
                    break;
            }

            return toReturn;
        }

        /// <summary>
        /// Projects a point on the axe defined by two points
        /// </summary>
        /// <param name="_projected">Point projected on the axe</param>
        /// <param name="_axeP1">Point 1 on the axe</param>
        /// <param name="_axeP2">Point 2 on the axe</param>
        /// <param name="_r">Index, 0 >= r <= 1</param>
        /// <returns>Position of the point on the axe</returns>
        private Vector2 ProjectedOnAxePosition(Vector2 _projected, Vector2 _axeP1, Vector2 _axeP2, ref float _r)
        {
            Vector2 toReturn = Vector2.Zero;

            // dist is the length of the axis; r below is the dot product of (_projected - _axeP1)
            // with the axis vector divided by dist squared.
            float dist = (float)Math.Sqrt((_axeP2.X - _axeP1.X) * (_axeP2.X - _axeP1.X) + (_axeP2.Y - _axeP1.Y) * (_axeP2.Y - _axeP1.Y));

            // r is 0 at _axeP1 and 1 at _axeP2; values outside [0, 1] lie beyond the ends and
            // nothing clamps them. For axis (0, 0) to (10, 0) and point (3, 5), r is 0.3 and the
            // returned point is (3, 0). Coinciding axis points make dist zero, and float division
            // then gives a non-finite r instead of throwing.
            _r = ((_axeP1.Y - _projected.Y) * (_axeP1.Y - _axeP2.Y) - (_axeP1.X - _projected.X) * (_axeP2.X - _axeP1.X)) / (dist * dist);

            toReturn.X = _axeP1.X + _r * (_axeP2.X - _axeP1.X);
            toReturn.Y = _axeP1.Y + _r * (_axeP2.Y - _axeP1.Y);

            return toReturn;
        }

        /// <summary>
        /// Projects triangle points B and C onto the normal of line AB, measured from the circle
        /// centre M, and returns -1 when both projections lie beyond the radius R on the same side;
        /// otherwise it returns the absolute projection of B, which is the distance from M to line
        /// AB.
        /// </summary>
        private float isCollidingOnThisAxe(float Ax, float Ay, float Bx, float By, float Cx, float Cy, float Mx, float My, float R)
        {
            float min, max;
            float a, b, c, d;

            // Dégénérécence au cas où l'axe est vertical
            if (Ax == Bx)
            {
                // Vertical AB: the horizontal distances of B and C from M serve as their
                // projections on the normal.
                c = Bx - Mx;
                d = Cx - Mx;
            }
            else
            {
                float A = (By - Ay) / (Bx - Ax);	// Pente de la droite

                float B = -A;
                float C = 1;
                float D = (float)Math.Sqrt(B * B + C * C);

                c = (-A * (Bx - Mx) + (By - My)) / D;	// Projection sur l'axe AB, du triangle
                d = (-A * (Cx - Mx) + (Cy - My)) / D;	// Projection sur l'axe AB, du triangle
            }
            // min and max order the two projections so the range test below works whichever point
            // is nearer.
            min = Math.Min(c, d);
            max = Math.Max(c, d);

            float RADIAL = R;

            // The projected triangle range [min, max] must reach into [-R, R], the circle's range
            // around M; otherwise this axis separates them.
            if (max < (-RADIAL)) return -1;
            if (min > RADIAL) return -1;

            return Math.Abs(c);
        }

        /// <summary>
        /// Collision with the line defined by the 2 points
        /// </summary>
        /// <param name="_p1">First point defining the line</param>
        /// <param name="_p2">Second point defining the line</param>
        /// <returns>Normal of the line if colliding, zero otherwise</returns>
        private Vector2 CollidesWithLine(Vector2 _p1, Vector2 _p2)
        {
            //Verify collision with the line
            float minY = Math.Min(_p1.Y, _p2.Y);
            // minY and maxY bound the segment vertically; the sloped branch cuts the line's range
            // to them.
            float maxY = Math.Max(_p1.Y, _p2.Y);


            // Non-vertical line: it is written as y = A * x + B and evaluated at the rectangle's
            // left and right edges to get the y range the line covers across the rectangle.
            if (Math.Abs(_p1.X - _p2.X) > 0)
            {
                float A = (_p1.Y - _p2.Y) / (_p1.X - _p2.X);
                float B = _p1.Y - A * _p1.X;

                float minY2 = Math.Min(A * (m_position.X - m_metadata.X * m_scale / 2) + B,
                                       A * (m_position.X + m_metadata.X * m_scale / 2) + B);
                float maxY2 = Math.Max(A * (m_position.X - m_metadata.X * m_scale / 2) + B,
                                       A * (m_position.X + m_metadata.X * m_scale / 2) + B);
                // That range is cut to the segment's own y range and then tested against the
                // rectangle's top and bottom, using the scaled size around m_position rather than
                // m_rect.
                if (minY2 <= maxY && maxY2 >= minY)
                {
                    float newMinY = Math.Max(minY2, minY);
                    float newMaxY = Math.Min(maxY2, maxY);
                    if (newMinY <= m_position.Y + m_metadata.Y * m_scale / 2 && newMaxY >= m_position.Y - m_metadata.Y * m_scale / 2)
                    {
                        // The normal (-dy, dx) of the segment direction at unit length; its sign
                        // follows the order of _p1 and _p2, so (0, 0) to (10, 0) gives (0, 1).
                        Vector2 NewNormal = new Vector2(-(_p2.Y - _p1.Y), (_p2.X - _p1.X));
                        return Vector2.Normalize(NewNormal);
                    }
                }
            }
            else //if Line is vertical
            {
                float minX = m_position.X - m_metadata.X * m_scale / 2f;
                float maxX = m_position.X + m_metadata.X * m_scale / 2f;

                float minYPhysics = m_position.Y - m_metadata.Y * m_scale / 2;
                float maxYPhysics = m_position.Y + m_metadata.Y * m_scale / 2;

                float minYObject = Math.Min(_p1.Y, _p2.Y);
                float maxYObject = Math.Max(_p1.Y, _p2.Y);

                // Vertical line: it must lie strictly between the rectangle's left and right
                // edges, and its y span must touch or enclose the rectangle's vertical extent.
                if (_p1.X > minX && _p1.X < maxX)
                {
                    if (_p1.Y <= maxYPhysics && _p1.Y >= minYPhysics || _p2.Y <= maxYPhysics && _p2.Y >= minYPhysics
                        || (_p1.Y < minYPhysics && _p2.Y > maxYPhysics) || (minYObject < minYPhysics && maxYObject > maxYPhysics))
                    {
                        Vector2 NewNormal = new Vector2(-(_p2.Y - _p1.Y), (_p2.X - _p1.X));
                        return Vector2.Normalize(NewNormal);
                    }
                }
            }


            // The zero vector means no contact, which callers can tell apart from any unit normal.
            return Vector2.Zero;
        }

        /// <summary>
        /// Knowing the hypotenuse of the object, computes if the object is going in front of this hypotenuse (then colliding) or behind it
        /// </summary>
        /// <param name="_position">Position of the "rectangle" part of the collision</param>
        /// <param name="_triProperties">Size and facing of the collision</param>
        /// <returns>True if colliding with the hypotenuse</returns>
        private bool CollidesWithHypotenuse(Vector2 _position, Vector3 _triProperties)
        {
            // minY and maxY are the triangle's vertical extent around _position; Min and Max keep
            // them ordered even for a negative height.
            float minY = Math.Min(_position.Y - _triProperties.Y / 2, _position.Y + _triProperties.Y / 2);
            float maxY = Math.Max(_position.Y - _triProperties.Y / 2, _position.Y + _triProperties.Y / 2);

            // Delta puts the hypotenuse on the 45-degree line y = x + Delta through _position: for
            // _position (100, 50) the line is y = x - 50.
            float Delta = _position.Y - _position.X;
            // The line's y values at the rectangle's left and right edges give the range it covers
            // across the rectangle.
            float minCross = Math.Min(m_position.X - m_metadata.X * m_scale / 2 + Delta,
                                   m_position.X + m_metadata.X * m_scale / 2 + Delta);
            float maxCross = Math.Max(m_position.X - m_metadata.X * m_scale / 2 + Delta,
                                   m_position.X + m_metadata.X * m_scale / 2 + Delta);
            // Strict comparisons here and below: touching edges alone don't count as a hit.
            if (minCross < maxY && maxCross > minY)
            {
                float newMinY = Math.Max(minCross, minY);
                float newMaxY = Math.Min(maxCross, maxY);
                if (newMinY < m_position.Y + m_metadata.Y * m_scale / 2 && newMaxY > m_position.Y - m_metadata.Y * m_scale / 2)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Resolves one move: sweeps the centre from m_position by _movement against the wall
        /// segments of the map cell containing the start and of _wallSegments, slides along the
        /// earliest hit, commits the end point through UpdatePosition and returns it. The
        /// response's m_isOnPlatform is cleared and its normal overwritten, but m_collDetectedVert,
        /// m_collDetectedHoriz and m_isOnWall are only ever set to true here, so the caller must
        /// clear them between moves.
        /// </summary>
        public Vector2 ComputeCollision(CLASS_TILES _objects, Vector2 _movement, Vector2 _gravityVector, List<Vector2[]> _wallSegments, ref COL_RESPONSE_STRUCT _colResponse)
        {
            // dest1 and dest2 are the requested start and end and never change; destObject1 and
            // destObject2 are the working path, rebuilt after each wall hit.
            Vector2 dest1 = m_position;
            Vector2 dest2 = m_position + _movement;
            Vector2 destObject1 = m_position;
            Vector2 destObject2 = dest2;

            m_collNormal = Vector2.Zero;
            m_collPos = Vector2.Zero;
            // 10 is above any contact time the sweeps accept, so the first hit always replaces it.
            m_collTime = 10;
            _colResponse.m_isOnPlatform = false;

            int nbOfIterations = 0;
            bool wasCollideTriangle = false;
            bool wasCollide = false;
            Vector2 newOrigin = Vector2.Zero;

            // Contact times before this bound are ignored; it starts at 0, the beginning of the
            // path.
            m_collTimeStart = 0;

            do
            {
                // dest1 and dest2 never change, so this only asks whether the movement is
                // non-zero; a zero move skips every test and leaves m_isOnGround false.
                if (dest1 != dest2)
                {
                    float _minX = _movement.X > 0 ? destObject1.X - m_metadata.X * m_scale / 2f : destObject2.X - m_metadata.X * m_scale / 2f;
                    float _maxX = _movement.X > 0 ? destObject2.X + m_metadata.X * m_scale / 2f : destObject1.X + m_metadata.X * m_scale / 2f;
                    float _minY = _movement.Y > 0 ? destObject1.Y - m_metadata.Y * m_scale / 2f : destObject2.Y - m_metadata.Y * m_scale / 2f;
                    float _maxY = _movement.Y > 0 ? destObject2.Y + m_metadata.Y * m_scale / 2f : destObject1.Y + m_metadata.Y * m_scale / 2f;

                    int _minMapX = (int)Math.Floor(_minX / 64);
                    int _maxMapX = (int)Math.Ceiling(_maxX / 64) - 1;
                    int _minMapY = (int)Math.Floor(_minY / 64);
                    int _maxMapY = (int)Math.Ceiling(_maxY / 64) - 1;

                    _minMapX = (int)MathHelper.Clamp(_minMapX - 1, 0, _objects.m_mapWidth - 1);
                    _maxMapX = (int)MathHelper.Clamp(_maxMapX + 1, 0, _objects.m_mapWidth - 1);
                    _minMapY = (int)MathHelper.Clamp(_minMapY - 1, 0, _objects.m_mapHeight - 1);
                    _maxMapY = (int)MathHelper.Clamp(_maxMapY + 1, 0, _objects.m_mapHeight - 1);
                    Rectangle _boundaries = new Rectangle((int)_minX, (int)_minY, (int)(_maxX - _minX), (int)(_maxY - _minY));

                    wasCollideTriangle = false;
                    m_collTime = 10;

                    // Map cell index of the working start point in row-major order: with
                    // m_mapWidth 10, start (130, 70) is column 2, row 1, index 1 * 10 + 2 = 12.
                    // Only this one cell's wall list is read on each pass.
                    int _mapX = (int)(destObject1.X / 64);
                    int _mapY = (int)(destObject1.Y / 64);
                    int _width = _objects.m_mapWidth;
                    int mapValue = _mapY * _width + _mapX;

                    if (mapValue < _objects.m_mapPtrColList.Length && _objects.m_mapPtrColList[mapValue].m_mcoNbColObject != 100)
                    {
                        for (int k = 0; k < _objects.m_mapPtrColList[mapValue].m_mcoNbColObject; k++)
                        {
                            switch (_objects.m_mapPtrColList[mapValue].m_mcoList[k].m_mooType)
                            {
                                // Right-type walls run from coordinate 1 to coordinate 2 and left
                                // types the other way; reversing the endpoints flips the normal
                                // the sweep derives, so the side the object is pushed out to
                                // follows the wall type.
                                case ((int)OBJECT_WALL_TYPE.TRIANGLE_UP_RIGHT):
                                case ((int)OBJECT_WALL_TYPE.TRIANGLE_DOWN_RIGHT):
                                    // Wall from (A.X, A.Y) to (B.X, B.Y)
                                    {
                                        Vector2 wallA = new Vector2((float)_objects.m_mapPtrColList[mapValue].m_mcoList[k].m_mooCoord1X, (float)_objects.m_mapPtrColList[mapValue].m_mcoList[k].m_mooCoord1Y);
                                        Vector2 wallB = new Vector2((float)_objects.m_mapPtrColList[mapValue].m_mcoList[k].m_mooCoord2X, (float)_objects.m_mapPtrColList[mapValue].m_mcoList[k].m_mooCoord2Y);

                                        if (ComputeCollision(wallA, wallB, ref destObject1, ref destObject2))
                                            wasCollideTriangle = true;
                                    }
                                    break;
                                case ((int)OBJECT_WALL_TYPE.TRIANGLE_UP_LEFT):
                                case ((int)OBJECT_WALL_TYPE.TRIANGLE_DOWN_LEFT):
                                    // Wall from (A.X, A.Y) to (B.X, B.Y)
                                    {
                                        Vector2 wallB = new Vector2((float)_objects.m_mapPtrColList[mapValue].m_mcoList[k].m_mooCoord1X, (float)_objects.m_mapPtrColList[mapValue].m_mcoList[k].m_mooCoord1Y);
                                        Vector2 wallA = new Vector2((float)_objects.m_mapPtrColList[mapValue].m_mcoList[k].m_mooCoord2X, (float)_objects.m_mapPtrColList[mapValue].m_mcoList[k].m_mooCoord2Y);

                                        if (ComputeCollision(wallA, wallB, ref destObject1, ref destObject2))
                                            wasCollideTriangle = true;
                                    }
                                    break;
                            }
                        }
                    }

                    // Each extra segment is an array whose elements 0 and 1 are its endpoints; a
                    // null list skips this step.
                    if (_wallSegments != null)
                    {
                        for (int i = 0; i < _wallSegments.Count; i++)
                        {
                            Vector2 _wallA = _wallSegments[i][0];
                            Vector2 _wallB = _wallSegments[i][1];

                            if (ComputeCollision(_wallA, _wallB, ref destObject1, ref destObject2))
                                wasCollideTriangle = true;
                        }
                    }


                    // A hit was found this pass: the path is cut just before contact and the rest
                    // of the motion is redirected.
                    if (wasCollideTriangle)
                    {
                        wasCollide = true;
                        // recalculate movement
                        float _s = 0.1f;   // Safe distance to avoid the object of being in a collision zone with a wall
                        Vector2 newDest;


                        Vector2 movement = m_collMovement * (1 - m_collTime);
                        // coll_dist turns the 0.1 safe distance into a fraction of the path: for a
                        // 20-unit path, newCollTime is the contact time minus 0.1 / 20 = 0.005.
                        float coll_dist = (destObject2 - destObject1).Length();
                        coll_dist += movement.Length();
                        float newCollTime = m_collTime - _s / coll_dist;


                        Vector2 wallNormal = m_collNormal;
                        // The cut point never moves before the previous one, and it becomes the
                        // new lower bound for accepted contact times.
                        if (newCollTime < m_collTimeStart) newCollTime = (float)m_collTimeStart;
                        m_collTimeStart = newCollTime;

                        newOrigin = destObject1 + newCollTime * (destObject2 - destObject1);
                        Vector2 D = destObject2 - newOrigin;

                        // x is the component of D - movement along the wall normal; its sign tells
                        // whether the remaining motion heads into the wall or away from it.
                        float x = Vector2.Dot(D - movement, wallNormal);

                        Vector2 moveDistToProj = x * wallNormal;

                        Vector2 ND;

                        // Non-negative x means the rest of the motion doesn't go into the wall:
                        // the path keeps its direction, restarts slightly after the contact time,
                        // and the start is pushed one unit along the normal.
                        if (x >= 0)
                        {
                            newCollTime = m_collTime + _s / coll_dist;
                            newOrigin = destObject1 + newCollTime * (destObject2 - destObject1);
                            ND = D;
                            newOrigin += wallNormal;
                        }
                        else
                        {
                            // Otherwise the into-wall part is removed and 0.1 along the normal is
                            // added, which slides along the wall: D (10, 5) with x -5 and normal
                            // (0, -1) gives (10, 5) - (0, 5) = (10, 0), then (10, -0.1).
                            ND = D - moveDistToProj;
                            ND += 0.1f*wallNormal;
                        }

                        newDest = newOrigin + ND;

                        destObject2 = newDest;
                        // destObject1 is rebuilt so the new straight path passes through newOrigin
                        // at the same fraction newCollTime, which keeps m_collTimeStart meaningful
                        // as a time on the next pass.
                        destObject1 = newDest - (newDest - newOrigin) / (1 - newCollTime);

                        nbOfIterations++;
                    }
                    else
                    {
                        break;
                    }
                }
                else // dest1 == dest2
                    break;

            } while (++nbOfIterations <= 3);

            // Only a hit on the second pass gets here; the end point falls back to newOrigin, the
            // last cut point before contact, instead of the slide target.
            if (nbOfIterations > 3)
                destObject2 = newOrigin;

            #region Reponse }collision
            // The dominant normal axis chooses the flag: a mostly horizontal normal sets
            // m_collDetectedVert, a mostly vertical one m_collDetectedHoriz, and equal components,
            // including the zero normal of a move with no hit, set neither.
            if (Math.Abs(m_collNormal.X) > Math.Abs(m_collNormal.Y))
            {
                _colResponse.m_collDetectedVert = true;
            }
            else if (Math.Abs(m_collNormal.X) < Math.Abs(m_collNormal.Y))
            {
                _colResponse.m_collDetectedHoriz = true;
            }
            _colResponse.m_collNormal = m_collNormal;

            
            if (wasCollide)
            {
                // Gravity's dominant axis decides which coordinate measures standing on something.
                if (Math.Abs(_gravityVector.Y) > Math.Abs(_gravityVector.X))
                {
                    // The slide left that coordinate within 0.01 of the start while the move went
                    // in gravity's direction: the object rests on a surface, and the tiny
                    // remaining drift is snapped back to the start value.
                    if (Math.Abs(destObject2.Y - dest1.Y) < 0.01f)
                    {
                        if ((_gravityVector.Y < 0 && _movement.Y < 0) || (_gravityVector.Y > 0 && _movement.Y > 0))
                        {
                            _colResponse.m_isOnGround = true;

                            destObject2.Y = dest1.Y;
                        }
                    }
                    else
                    {
                        if (_colResponse.m_isOnPlatform)
                        {
                            _colResponse.m_isOnGround = true;
                        }
                        else
                        {
                            _colResponse.m_isOnGround = false;
                        }
                    }
                }
                else
                {
                    // Same ground test along X for sideways gravity.
                    if (Math.Abs(destObject2.X - dest1.X) < 0.01f)
                    {
                        if ((_gravityVector.X < 0 && _movement.X < 0) || (_gravityVector.X > 0 && _movement.X > 0))
                        {
                            _colResponse.m_isOnGround = true;

                            destObject2.X = dest1.X;
                        }
                    }
                    else
                    {
                        if (_colResponse.m_isOnPlatform)
                        {
                            _colResponse.m_isOnGround = true;
                        }
                        else
                        {
                            _colResponse.m_isOnGround = false;
                        }
                    }
                }
            }
            else
            {
                _colResponse.m_isOnGround = false;
            }


            // Commits the result so m_position and m_rect match the returned point.
            UpdatePosition(destObject2, 0);
            #endregion

            // A normal with non-zero X and a Y magnitude below 0.1 counts as a near-vertical wall.
            if (m_collNormal.X != 0 && Math.Abs(m_collNormal.Y) < 0.1f)
                _colResponse.m_isOnWall = true;            

            return destObject2;
        }

        /// <summary>
        /// Sweeps this shape, as a circle of radius half its scaled height, from _curPos to
        /// _destPos against the wall from _pointA to _pointB. A hit is kept only if it is earlier
        /// than m_collTime and not before m_collTimeStart; it then replaces m_collTime, m_collPos
        /// and m_collNormal and the method returns true. _curPos and _destPos are passed by ref but
        /// not written here.
        /// </summary>
        bool ComputeCollision(Vector2 _pointA, Vector2 _pointB, ref Vector2 _curPos, ref Vector2 _destPos)
        {
            bool toReturn = false;

            Vector2 E, P, newOrigin;
            float a, b, c, x, y, t, t2, t3;

            // Destination point minus current point
            E = _destPos - _curPos; // Movement, moove the first point of the movement vector to the destination

            // a, b and c are the coefficients of the squared distance from the moving centre to
            // _pointA, |D + s E|^2 = a s^2 + 2 c s + b, used by the end-point test below.
            a = Vector2.Dot(E, E);

            P = _pointA;

            Vector2 pointB = _pointB; 
            Vector2 segment = pointB - P;

            // Current point minus point of the wall
            Vector2 D = _curPos - P;

            b = Vector2.Dot(D, D);
            c = Vector2.Dot(D, E);

            float radius = m_metadata.Y * m_scale / 2;
            float radiusSquared = radius * radius;

            // Normal (segment.Y, -segment.X): for a wall from (0, 0) to (10, 0) it is (0, -1), so
            // reversing the endpoints flips which side counts as outside.
            Vector2 segmentNormal = new Vector2(segment.Y, -segment.X);
            segmentNormal.Normalize();

            // The wall's line shifted by the radius to each side; the centre crosses one shifted
            // line when the circle's rim first touches the wall's line and the other when it
            // leaves.
            Vector2 adjustAjust = radius * segmentNormal;

            //Calculate if the normal of the vector collides with the ball
            Vector2 segmentPoint1Adjust = P + adjustAjust;

            float s1 = -1, l1 = -1;


            Vector2 segmentPoint2Adjust = P - adjustAjust;

            float s2 = -1, l2 = -1;


            // s is the fraction along the movement and l the fraction along the wall where the
            // path crosses each shifted line. When the first call succeeds but the second fails,
            // s1 and l1 from the first are still tested below; when the first fails, l1 stays -1
            // and that test rejects it.
            if (segmentLineIntersection(_curPos, E, segmentPoint1Adjust, segment, ref s1, ref l1) &&
            segmentLineIntersection(_curPos, E, segmentPoint2Adjust, segment, ref s2, ref l2))
            {
                // On trie les temps de collisions
                if (s2 < s1)
                {
                    x = s1;
                    y = l1;
                    s1 = s2;
                    s2 = x;
                    l1 = l2;
                    l2 = y;
                }

                // If beginning of collision is already passed, approximize more from the wall (set beginning of collision to 0)
                // This is necessary to not end up pulled away from the wall
                if (s1 < m_collTimeStart && s2 >= m_collTimeStart)
                {
                    s1 = (float)m_collTimeStart;
                }
            }


            // Vérifier si la collision est sur le segment
            if (s1 >= m_collTimeStart && l1 >= 0 && l1 <= 1 && s1 < m_collTime)
            {
                toReturn = true;
                m_collTime = s1;
                m_collPos = P + l1 * (segment);
                m_collNormal = segmentNormal;
                m_collSegment = segment;
            }

            // collision avec le point
            t = a;
            t2 = 2 * c;
            t3 = b - radiusSquared;

            s1 = -1;
            s2 = -1;

            // With no real root s1 stays -1, which the check below rejects because m_collTimeStart
            // starts at 0 and is only raised.
            solveSecondDegreeEquation(t, t2, t3, ref s1, ref s2);

            if (s1 >= m_collTimeStart && s1 <= 1 && s1 < m_collTime)
            {
                toReturn = true;
                m_collTime = s1;
                m_collPos = P;
                newOrigin = _curPos + s1 * E;
                // At contact the centre is exactly radius from _pointA, so dividing by the radius
                // yields a unit normal pointing from the wall point toward the centre.
                m_collNormal = (newOrigin - P) / radius;
                m_collSegment = segment;
            }

            return toReturn;
        }

        /// <summary>
        /// Same sweep as the segment overload, repeated over each edge of the tile shape that
        /// GetSegments writes into m_segments: four edges for a full tile and three for a triangle.
        /// Edges are tested in order, and because m_collTime is shared a later edge replaces the
        /// recorded hit only when it is earlier.
        /// </summary>
        bool ComputeCollision(Vector2 _tilePos, Vector3 _tileSize, TriangleFacing _facing, ref Vector2 _curPos, ref Vector2 _destPos)
        {
            bool toReturn = false;

            Vector2 start = _curPos;
            Vector2 end = _destPos;
            Vector2 E, P, newOrigin;
            float a, b, c, x, y, t, t2, t3;

            // Destination point minus current point
            E = end - start; // Movement, moove the first point of the movement vector to the destination

            a = Vector2.Dot(E, E);

            // The radius is half the scaled height, as in the segment overload, so the sweep
            // treats this shape as a circle whatever its type.
            float radius = m_metadata.Y * m_scale / 2;
            float radiusSquared = radius * radius;

            int segments = GetSegments(_tilePos, _tileSize, _facing);
            for (int j = 0; j < segments; j++)
            {
                P = m_segments[j, 0];

                Vector2 pointB = m_segments[j, 1];
                Vector2 segment = pointB - P;

                // Current point minus point of the wall
                Vector2 D = start - P;

                b = Vector2.Dot(D, D);
                c = Vector2.Dot(D, E);

                Vector2 segmentNormal = new Vector2(segment.Y, -segment.X);
                segmentNormal.Normalize();

                Vector2 adjustAjust = radius * segmentNormal;

                //Calculate if the normal of the vector collides with the ball
                Vector2 segmentPoint1Adjust = P + adjustAjust;

                float s1 = -1, l1 = -1;


                Vector2 segmentPoint2Adjust = P - adjustAjust;

                float s2 = -1, l2 = -1;

                if (segmentLineIntersection(start, E, segmentPoint1Adjust, segment, ref s1, ref l1) &&
                segmentLineIntersection(start, E, segmentPoint2Adjust, segment, ref s2, ref l2))
                {
                    // On trie les temps de collisions
                    if (s2 < s1)
                    {
                        x = s1;
                        y = l1;
                        s1 = s2;
                        s2 = x;
                        l1 = l2;
                        l2 = y;
                    }

                    // If beginning of collision is already passed, approximize more from the wall (set beginning of collision to 0)
                    // This is necessary to not end up pulled away from the wall
                    if (s1 < m_collTimeStart && s2 >= m_collTimeStart)
                    {
                        s1 = (float)m_collTimeStart;
                    }
                }


                // Vérifier si la collision est sur le segment
                if (s1 >= m_collTimeStart && l1 >= 0 && l1 <= 1 && s1 < m_collTime)
                {
                    toReturn = true;
                    m_collTime = s1;
                    m_collPos = P + l1 * (segment);
                    m_collNormal = segmentNormal;
                    m_collSegment = segment;
                }

                // collision avec le point
                t = a;
                t2 = 2 * c;
                t3 = b - radiusSquared;

                s1 = -1;
                s2 = -1;

                int solutions = solveSecondDegreeEquation(t, t2, t3, ref s1, ref s2);

                // Unlike the segment overload, the root count is checked: 0 means no contact and 3
                // means every time solves the equation, and both are skipped.
                if (solutions != 0 && solutions <= 2 && s1 >= m_collTimeStart && s1 <= 1 && s1 < m_collTime)
                {
                    toReturn = true;
                    m_collTime = s1;
                    m_collPos = P;
                    newOrigin = start + s1 * E;
                    m_collNormal = (newOrigin - P) / radius;
                    m_collSegment = segment;
                }
            }

            return toReturn;
        }

        /// <summary>
        /// Writes the outline of _rect, or of the triangle cut from it, into _segments as
        /// consecutive edges, each ending where the next starts, and returns the edge count. A
        /// facing outside the five listed leaves the array untouched and returns 0.
        /// </summary>
        int GetSegments(Rectangle _rect, TriangleFacing _facing, ref Vector2[,] _segments)
        {
            int toReturn = 0;
            
            switch(_facing)
            {
                // Full rectangle: top, right, bottom and left edges, going clockwise on screen
                // where Y grows downward. Every case below keeps this winding, so the normal
                // (segment.Y, -segment.X) used by the sweeps points away from the solid area, for
                // example (0, -1) on the top edge.
                case TriangleFacing.NONE:
                    _segments[0, 0] = new Vector2(_rect.Left, _rect.Top);
                    _segments[0, 1] = new Vector2(_rect.Right, _rect.Top);

                    _segments[1, 0] = new Vector2(_rect.Right, _rect.Top);
                    _segments[1, 1] = new Vector2(_rect.Right, _rect.Bottom);

                    _segments[2, 0] = new Vector2(_rect.Right, _rect.Bottom);
                    _segments[2, 1] = new Vector2(_rect.Left, _rect.Bottom);

                    _segments[3, 0] = new Vector2(_rect.Left, _rect.Bottom);
                    _segments[3, 1] = new Vector2(_rect.Left, _rect.Top);

                    toReturn = 4;
                    break;
                // Diagonal from bottom-left to top-right plus the right and bottom edges: the
                // solid half is the lower-right corner.
                case TriangleFacing.UP_LEFT:
                    _segments[0, 0] = new Vector2(_rect.Left, _rect.Bottom);
                    _segments[0, 1] = new Vector2(_rect.Right, _rect.Top);

                    _segments[1, 0] = new Vector2(_rect.Right, _rect.Top);
                    _segments[1, 1] = new Vector2(_rect.Right, _rect.Bottom);

                    _segments[2, 0] = new Vector2(_rect.Right, _rect.Bottom);
                    _segments[2, 1] = new Vector2(_rect.Left, _rect.Bottom);

                    toReturn = 3;
                    break;
                // Diagonal from top-left to bottom-right plus the bottom and left edges: the
                // lower-left half.
                case TriangleFacing.UP_RIGHT:
                    _segments[0, 0] = new Vector2(_rect.Left, _rect.Top);
                    _segments[0, 1] = new Vector2(_rect.Right, _rect.Bottom);

                    _segments[1, 0] = new Vector2(_rect.Right, _rect.Bottom);
                    _segments[1, 1] = new Vector2(_rect.Left, _rect.Bottom);

                    _segments[2, 0] = new Vector2(_rect.Left, _rect.Bottom);
                    _segments[2, 1] = new Vector2(_rect.Left, _rect.Top);

                    toReturn = 3;
                    break;
                // Top and right edges plus the diagonal back from bottom-right to top-left: the
                // upper-right half.
                case TriangleFacing.DOWN_LEFT:
                    _segments[0, 0] = new Vector2(_rect.Left, _rect.Top);
                    _segments[0, 1] = new Vector2(_rect.Right, _rect.Top);

                    _segments[1, 0] = new Vector2(_rect.Right, _rect.Top);
                    _segments[1, 1] = new Vector2(_rect.Right, _rect.Bottom);

                    _segments[2, 0] = new Vector2(_rect.Right, _rect.Bottom);
                    _segments[2, 1] = new Vector2(_rect.Left, _rect.Top);

                    toReturn = 3;
                    break;
                // Top edge, diagonal from top-right to bottom-left, then left edge: the upper-left
                // half.
                case TriangleFacing.DOWN_RIGHT:
                    _segments[0, 0] = new Vector2(_rect.Left, _rect.Top);
                    _segments[0, 1] = new Vector2(_rect.Right, _rect.Top);

                    _segments[1, 0] = new Vector2(_rect.Right, _rect.Top);
                    _segments[1, 1] = new Vector2(_rect.Left, _rect.Bottom);

                    _segments[2, 0] = new Vector2(_rect.Left, _rect.Bottom);
                    _segments[2, 1] = new Vector2(_rect.Left, _rect.Top);

                    toReturn = 3;
                    break;
            }
            return toReturn;
        }

        /// <summary>
        /// Same outlines and winding as the Rectangle overload, but built in float from a centre
        /// and a size and written into m_segments; the Z of _size is not read.
        /// </summary>
        int GetSegments(Vector2 _pos, Vector3 _size, TriangleFacing _facing)
        {
            int toReturn = 0;

            switch (_facing)
            {
                case TriangleFacing.NONE:
                    m_segments[0, 0] = new Vector2(_pos.X - _size.X / 2f, _pos.Y - _size.Y / 2f);
                    m_segments[0, 1] = new Vector2(_pos.X + _size.X / 2f, _pos.Y - _size.Y / 2f);

                    m_segments[1, 0] = new Vector2(_pos.X + _size.X/2f, _pos.Y - _size.Y/2f);
                    m_segments[1, 1] = new Vector2(_pos.X + _size.X/2f, _pos.Y + _size.Y/2f);

                    m_segments[2, 0] = new Vector2(_pos.X + _size.X/2f, _pos.Y + _size.Y/2f);
                    m_segments[2, 1] = new Vector2(_pos.X - _size.X/2f, _pos.Y + _size.Y/2f);

                    m_segments[3, 0] = new Vector2(_pos.X - _size.X/2f, _pos.Y + _size.Y/2f);
                    m_segments[3, 1] = new Vector2(_pos.X - _size.X / 2f, _pos.Y - _size.Y / 2f);

                    toReturn = 4;
                    break;
                case TriangleFacing.UP_LEFT:
                    m_segments[0, 0] = new Vector2(_pos.X - _size.X / 2f, _pos.Y + _size.Y / 2f);
                    m_segments[0, 1] = new Vector2(_pos.X + _size.X / 2f, _pos.Y - _size.Y / 2f);

                    m_segments[1, 0] = new Vector2(_pos.X + _size.X/2f, _pos.Y - _size.Y/2f);
                    m_segments[1, 1] = new Vector2(_pos.X + _size.X/2f, _pos.Y + _size.Y/2f);

                    m_segments[2, 0] = new Vector2(_pos.X + _size.X / 2f, _pos.Y + _size.Y / 2f);
                    m_segments[2, 1] = new Vector2(_pos.X - _size.X / 2f, _pos.Y + _size.Y / 2f);

                    toReturn = 3;
                    break;
                case TriangleFacing.UP_RIGHT:
                    m_segments[0, 0] = new Vector2(_pos.X - _size.X / 2f, _pos.Y - _size.Y / 2f);
                    m_segments[0, 1] = new Vector2(_pos.X + _size.X / 2f, _pos.Y + _size.Y / 2f);

                    m_segments[1, 0] = new Vector2(_pos.X + _size.X / 2f, _pos.Y + _size.Y / 2f);
                    m_segments[1, 1] = new Vector2(_pos.X - _size.X / 2f, _pos.Y + _size.Y / 2f);

                    m_segments[2, 0] = new Vector2(_pos.X - _size.X/2f, _pos.Y + _size.Y/2f);
                    m_segments[2, 1] = new Vector2(_pos.X - _size.X/2f, _pos.Y - _size.Y/2f);

                    toReturn = 3;
                    break;
                case TriangleFacing.DOWN_LEFT:
                    m_segments[0, 0] = new Vector2(_pos.X - _size.X / 2f, _pos.Y - _size.Y / 2f);
                    m_segments[0, 1] = new Vector2(_pos.X + _size.X / 2f, _pos.Y - _size.Y / 2f);

                    m_segments[1, 0] = new Vector2(_pos.X + _size.X / 2f, _pos.Y - _size.Y / 2f);
                    m_segments[1, 1] = new Vector2(_pos.X + _size.X / 2f, _pos.Y + _size.Y / 2f);

                    m_segments[2, 0] = new Vector2(_pos.X + _size.X / 2f, _pos.Y + _size.Y / 2f);
                    m_segments[2, 1] = new Vector2(_pos.X - _size.X / 2f, _pos.Y - _size.Y / 2f);

                    toReturn = 3;
                    break;
                case TriangleFacing.DOWN_RIGHT:
                    m_segments[0, 0] = new Vector2(_pos.X - _size.X / 2f, _pos.Y - _size.Y / 2f);
                    m_segments[0, 1] = new Vector2(_pos.X + _size.X / 2f, _pos.Y - _size.Y / 2f);

                    m_segments[1, 0] = new Vector2(_pos.X + _size.X / 2f, _pos.Y - _size.Y / 2f);
                    m_segments[1, 1] = new Vector2(_pos.X - _size.X / 2f, _pos.Y + _size.Y / 2f);

                    m_segments[2, 0] = new Vector2(_pos.X - _size.X / 2f, _pos.Y + _size.Y / 2f);
                    m_segments[2, 1] = new Vector2(_pos.X - _size.X / 2f, _pos.Y - _size.Y / 2f);

                    toReturn = 3;
                    break;
            }
            return toReturn;
        }

        /// <summary>
        /// SolveSecondDegreeEquation
        /// </summary>
        int solveSecondDegreeEquation(float a, float b, float c, ref float t1, ref float t2)
        {
            // a == 0 reduces this to the linear b t + c = 0; if b is also 0, c == 0 returns 3,
            // meaning every t solves it, and any other c returns 0.
            if (a == 0)
            {
                if (b == 0)
                {
                    if (c == 0)
                        return 3;
                    else
                        return 0;
                }
                t1 = -c / b;
                return 1;
            }
            float b2 = b * b;
            // Discriminant; a negative value means no real root, and the outputs are left as they
            // were.
            float sqrt = b2 - 4 * a * c;

            if (sqrt < 0)
                return 0;

            float bprime = -b;
            float atimes2 = 2 * a;

            if (sqrt == 0)
            {
                t1 = bprime / atimes2;
                return 1;
            }
            else
            {
                float sq = (float)Math.Sqrt(sqrt);
                // With a > 0, as for the squared movement length the sweeps pass, t1 is the
                // smaller root: a 1, b -4, c 3 give discriminant 4, t1 1 and t2 3.
                t1 = (bprime - sq) / atimes2;
                t2 = (bprime + sq) / atimes2;
                return 2;
            }
        }

        /// <summary>
        /// Solves S1 + s * S1S2 = L1 + l * L1L2 with 2D cross products, where s is the fraction
        /// along the movement and l the fraction along the line. Returns false for parallel
        /// directions or when s falls outside [0, 1]; l is not limited, so callers check it.
        /// Example: S1 (0, 0), S1S2 (10, 0), L1 (5, -5) and L1L2 (0, 10) give denom -100, s 0.5 and
        /// l 0.5, the point (5, 0).
        /// </summary>
        bool segmentLineIntersection(Vector2 S1, Vector2 S1S2, Vector2 L1, Vector2 L1L2, ref float s, ref float l)
        {
            double denom = L1L2.X * S1S2.Y - L1L2.Y * S1S2.X;
            // If denom is equal to zero, we consider that collisions will be uneffective (i.e. will not be tested)
            double num = -L1.X * L1L2.Y + L1.Y * L1L2.X + S1.X * L1L2.Y - S1.Y * L1L2.X;
            // s is written before the checks, so it changes even when false is returned; a zero
            // denom makes it infinite or NaN without throwing, since the division is in double.
            s = (float)(num / denom);

            if (denom == 0) return false;

            if (s < 0 || s > 1) return false;

            num = S1.X * S1S2.Y - S1.Y * S1S2.X - L1.X * S1S2.Y + L1.Y * S1S2.X;
            l = (float)(num / denom);
            return true;
        }
        #endregion
    }
}
