using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using System.Collections.Generic;
using GameLibrary.LowLevel;
using DradaRa.GAME.ZONE;

namespace DradaRa.GAME.WorldObjects.Decorations
{

    /// <summary>
    /// Defines WALL validity ZONE for the PLAYER
    /// </summary>
    /// 
    public struct WALL_LOAD
    {
        /// <summary>
        /// sprite name
        /// </summary>
        public string m_sprite;

        /// <summary>
        /// Unique ID
        /// </summary>
        public int m_id;

        /// <summary>
        /// X
        /// </summary>
        public float m_X;
        /// <summary>
        /// Y
        /// </summary>
        public float m_Y;

        /// <summary>
        /// Z
        /// </summary>
        public float m_Z;

        /// <summary>
        /// Upgrade required
        /// </summary>
        public int m_upgradeValue;

        /// <summary>
        /// is wall horizontal, otherwise vertical
        /// </summary>
        public bool m_isHorizontal;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="_raw">info</param>
        /// <param name="_idx">idx in raw info data</param>
        public WALL_LOAD(byte[] _raw, ref int _idx)
        {
            // Fields are read in a fixed order, each advancing _idx past its bytes; the order here
            // must match the packed level data exactly or every later field is misread.
            m_id = CLASS_TOOLS.Ark_ToolsBytesToInt32(_raw, ref _idx);
            int lengthName = CLASS_TOOLS.Ark_ToolsBytesToInt32(_raw, ref _idx);
            // A length of zero or less means no sprite name is stored, so no string bytes are
            // consumed and m_sprite stays null.
            if (lengthName > 0)
                m_sprite = CLASS_TOOLS.Ark_ToolsBytesToString(_raw, ref _idx, lengthName);
            else
                m_sprite = null;
            // X, Y and Z follow the name directly; when the name is absent they start right after
            // the length field.
            m_X = CLASS_TOOLS.Ark_ToolsBytesToFloat(_raw, ref _idx);
            m_Y = CLASS_TOOLS.Ark_ToolsBytesToFloat(_raw, ref _idx);
            m_Z = CLASS_TOOLS.Ark_ToolsBytesToFloat(_raw, ref _idx);
            m_upgradeValue = CLASS_TOOLS.Ark_ToolsBytesToInt32(_raw, ref _idx);
            m_isHorizontal = CLASS_TOOLS.Ark_ToolsBytesToBool(_raw, ref _idx);
        }
    }


    /// <summary>
    /// A WALL OBJECT
    /// </summary>
    public class Wall : WorldObject
    {
        /// <summary>
        /// wall segment to avoid collision computation,
        /// Player is ZONE limited
        /// </summary>
        static List<Vector2[]> s_wallsSegments;
        /// <summary>
        /// Shared by every wall; the player's movement limits are read from these segments rather
        /// than from per-wall collision.
        /// </summary>
        public static List<Vector2[]> WallsSegments { get { return s_wallsSegments; } }

        /// <summary>
        /// Upgrade required
        /// </summary>
        int m_upgradeToOpen;

        /// <summary>
        /// WALL SEGMENT
        /// </summary>
        Vector2[] m_wallSegment;

        /// <summary>
        /// Constructor
        /// </summary>
        public Wall(WALL_LOAD _loadParam,
                    ContentManager _content,
                    SpriteBatch _spriteBatch,
                    Zone _zone)
            : base(null,
                    _content,
                    _spriteBatch,
                    _zone,
                    0)
        {
            //creates sprite for object
            m_sprite = new CLASS_SPR(_loadParam.m_sprite, _content, _spriteBatch);
            // Two endpoints per wall; the array instance itself is what PostInit later removes
            // from the shared list, so it must stay the same object.
            m_wallSegment = new Vector2[2];
            Initialize(_loadParam);

        }

        /// <summary>
        /// Dispose memory
        /// </summary>
        public override void Dispose()
        {
            // Clearing the shared list on any single wall's Dispose drops the segments of all
            // walls; the next constructed wall recreates it.
            if (s_wallsSegments != null)
            {
                s_wallsSegments.Clear();
                s_wallsSegments = null;
            }
            m_wallSegment = null;

            base.Dispose();
        }

        /// <summary>
        /// Initialize object
        /// Must be called by CONSTRUCTORS
        /// </summary>
        void Initialize(WALL_LOAD _loadParam)
        {
            m_position.X = _loadParam.m_X;
            m_position.Y = _loadParam.m_Y;
            if (s_wallsSegments == null)
                s_wallsSegments = new List<Vector2[]>();

            if (_loadParam.m_isHorizontal)
            {
                // A horizontal wall spans X from -200 to 3500 at its own Y, with endpoint 0 on the
                // right.
                m_wallSegment[1] = new Vector2(-200, m_position.Y);
                m_wallSegment[0] = new Vector2(3500, m_position.Y);
            }
            else
            {
                // Endpoint order of a vertical wall depends on its side of X = 1280: left of it
                // runs top to bottom, otherwise bottom to top, so a segment's direction differs
                // between the two halves.
                if (m_position.X < 1280f)
                {
                    m_wallSegment[0] = new Vector2(m_position.X, -200);
                    m_wallSegment[1] = new Vector2(m_position.X, 3000);
                }
                else
                {
                    m_wallSegment[1] = new Vector2(m_position.X, -200);
                    m_wallSegment[0] = new Vector2(m_position.X, 3000);
                }
            }
            // Every wall starts blocking; PostInit removes the segment once the upgrade is owned.
            s_wallsSegments.Add(m_wallSegment);


            m_Z = _loadParam.m_Z;
            // Sprite parameters are applied only when a sprite exists; a wall loaded without a
            // sprite name still adds its segment.
            if (m_sprite != null)
                SetSpriteParams();

            m_upgradeToOpen = _loadParam.m_upgradeValue;

            m_life = 1;
            m_partGroup = SFMAGame.s_partLocal;

            // Called after position, Z and sprite parameters are set, before the sprite position
            // is copied from m_position.
            Initialize();

            if(m_sprite!=null)
            {
                m_sprite.m_sprX = m_position.X;
                m_sprite.m_sprY = m_position.Y;
            }
        }

        /// <summary>
        /// Reinitialize for a new game
        /// PostInit() will be call to define if state is FIXED
        /// </summary>
        public override void ReInit()
        {
            if (!s_wallsSegments.Contains(m_wallSegment))
                s_wallsSegments.Add(m_wallSegment);
            m_isAlive = true;
            PostInit();
        }

        /// <summary>
        /// Deactivate or not the wall if PLAYER has the upgrade
        /// </summary>
        public void PostInit()
        {
            // Walls open when the progression value is at least the required one, so an upgrade
            // value of 0 or less opens the wall as soon as the value is 0 or more.
            if (GameMain.ProgressionUpgradesData.m_upgradeRoomValue >= m_upgradeToOpen)
            {
                // Removal is by reference; calling this twice is harmless since a second Remove
                // finds nothing.
                s_wallsSegments.Remove(m_wallSegment);
                m_isAlive = false;
            }
        }




        /// <summary>
        /// Update
        /// </summary>
        /// <param name="_elapsed"></param>
        public override void Update(float _elapsed)
        {
            // An opened wall skips its update; it stays in the object list but no longer blocks.
            if (!m_isAlive)
                return;

            base.Update(_elapsed);
        }


        /// <summary>
        /// Draw
        /// </summary>
        public override void Draw(float _elapsed)
        {
            base.Draw(_elapsed);
        }



    }
}
