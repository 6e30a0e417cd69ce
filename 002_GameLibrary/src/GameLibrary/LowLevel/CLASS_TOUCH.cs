/*
 * CLASS_TOUCH is a GameComponent whose private constructor stores each new instance in the static
 * m_touch, and Ark_TouchInit is the way to create one. SetPortraitUp and SetPortraitDown only set
 * the static m_touchPortraitNormal flag. The touch zones are horizontal bands stored in
 * m_touchZones and listed from top to bottom.
 */
#region DOT NET import

#endregion

#region MICROSOFT import
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using GameLibrary;
#endregion

namespace GameLibrary.LowLevel
{
    public class CLASS_TOUCH : GameComponent
    {
        public const int NB_TOUCHZONES = 3;

        public static CLASS_TOUCH m_touch;

        public static Vector2[] m_touchOffsets;
        static public int[] m_touchInitialZone;
        static public bool m_touchPortraitNormal;
        public Rectangle[] m_touchZones;

        private CLASS_TOUCH(Game game): base(game)
        {
            m_touch = this;

        }

        public static void Ark_TouchInit(Game _game)
        {
            m_touch = new CLASS_TOUCH(_game);
        }

        public static void SetPortraitUp()
        {
            m_touchPortraitNormal = true;
        }

        public static void SetPortraitDown()
        {
            m_touchPortraitNormal = false;
        }

        public override void Initialize()
        {
            base.Initialize();
        }

        /// <summary>
        /// Returns the first zone whose Bottom is not above _Y, so zones must be sorted by Bottom
        /// and must cover every Y passed in. Example: bottoms 100, 200 and 300 with Y 150 give 1,
        /// and Y 100 stays in zone 0.
        /// </summary>
        private int GetCurrentZone( float _Y )
        {
            int z = 0;
            while (_Y > m_touchZones[z].Bottom) z++;
            return z;
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
        }
    }
}
