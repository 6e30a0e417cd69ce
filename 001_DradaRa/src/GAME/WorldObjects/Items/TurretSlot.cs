/*
 * Level object marking a spot where a trap can be placed. TURRET_SLOT_LOAD reads an id, a
 * length-prefixed sprite name and X, Y, Z in that fixed order, advancing the shared index.
 * TurretSlot builds "_Selected" and "_Taken" sprite variants at the base sprite's coordinates,
 * plus an "[X]" prompt. Two flags, taken and selected, decide which sprite Update shows and
 * whether Draw queues the prompt. TakeSlot, FreeSpot, SelectSlot and UnselectSlot are the only
 * methods that change them, and ReInit frees the slot.
 */
using GameLibrary.LowLevel;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using DradaRa.GAME.ZONE;
using DradaRa;
using HELLYEAH_Shared;
using DradaRa.GAME.WorldObjects.Actors.Traps;

namespace DradaRa.GAME.WorldObjects.Items
{
    /// <summary>
    /// Structure de chargement d'un TurretSlot.
    /// </summary>
    public struct TURRET_SLOT_LOAD
    {
        public string m_sprite;
        public int m_id;

        public float m_X;
        public float m_Y;
        public float m_Z;

        //==========================================================================
        public TURRET_SLOT_LOAD(byte[] _raw, ref int _idx)
        {
            // Fields are read in stream order, and each call advances _idx, so the order must
            // match the writer of the buffer.
            m_id = CLASS_TOOLS.Ark_ToolsBytesToInt32(_raw, ref _idx);

            // The name comes as an Int32 length followed by that many bytes, which is passed to
            // the string reader.
            int sizeFolder = CLASS_TOOLS.Ark_ToolsBytesToInt32(_raw, ref _idx);
            m_sprite = CLASS_TOOLS.Ark_ToolsBytesToString(_raw, ref _idx, sizeFolder);

            m_X = CLASS_TOOLS.Ark_ToolsBytesToFloat(_raw, ref _idx);
            m_Y = CLASS_TOOLS.Ark_ToolsBytesToFloat(_raw, ref _idx);
            m_Z = CLASS_TOOLS.Ark_ToolsBytesToFloat(_raw, ref _idx);
        }
    }

    /// <summary>
    /// Classe TurretSlot.
    /// </summary>
    public class TurretSlot : WorldObject
    {
        const int RANGE_SLOT = 300;

        CLASS_SPR m_sprSelected;
        CLASS_SPR m_sprTaken;

        CLASS_FNT m_fntButton;

        bool m_isSlotTaken;
        public bool Taken { get { return m_isSlotTaken; } }
        ActorTrap m_trapOnSlot;

        bool m_isSpotSelected;

        /// <summary>
        /// Constructeur de la classe TurretSlot.
        /// </summary>
        public TurretSlot(TURRET_SLOT_LOAD _loadParam, ContentManager _content, SpriteBatch _spriteBatch, Zone _zone)
            : base(_loadParam.m_sprite, _content, _spriteBatch, _zone, (ushort)SLOT_RULES.SENSOR)
        {
            // Initialize runs first, so the variants below copy the base sprite's X, Y and Z after
            // SetSpriteParams has run on it.
            Initialize(_loadParam);

            m_sprSelected = new CLASS_SPR(_loadParam.m_sprite + "_Selected", _content, _spriteBatch);
            m_sprSelected.m_sprX = m_sprite.m_sprX;
            m_sprSelected.m_sprY = m_sprite.m_sprY;
            m_sprSelected.m_sprZ = m_sprite.m_sprZ;

            m_sprTaken = new CLASS_SPR(_loadParam.m_sprite + "_Taken", _content, _spriteBatch);
            m_sprTaken.m_sprX = m_sprite.m_sprX;
            m_sprTaken.m_sprY = m_sprite.m_sprY;
            m_sprTaken.m_sprZ = m_sprite.m_sprZ;

            m_fntButton = new CLASS_FNT("FONTS/TITLE/Menu_(arial)", _content, _spriteBatch);
            // The "[X]" prompt sits 80 units left of the sprite and 50 units lower in Y, at the
            // sprite's depth.
            m_fntButton.m_fntX = m_sprite.m_sprX - 80;
            m_fntButton.m_fntY = m_sprite.m_sprY - 50;
            m_fntButton.m_fntZ = m_sprite.m_sprZ;
            m_fntButton.m_fntCameraOn = true;
            m_fntButton.Ark_FntSetText("[X]");
        }

        /// <summary>
        /// Destructeur de la classe TurretSlot.
        /// </summary>
        public override void Dispose()
        {
            // The trap reference is only dropped, never disposed here. The slot's own sprites and
            // font are disposed.
            m_trapOnSlot = null;
            m_fntButton.Dispose();
            m_fntButton = null;
            m_sprSelected.Dispose();
            m_sprSelected = null;
            m_sprTaken.Dispose();
            m_sprTaken = null;

            base.Dispose();
        }

        /// <summary>
        /// Methode privée d'initialisation.
        /// </summary>
        void Initialize(TURRET_SLOT_LOAD _loadParam)
        {
            m_position.X = _loadParam.m_X;
            m_position.Y = _loadParam.m_Y;

            m_updateSprite = true;
            // The slot collides as a 32 by 32 box at its load position, with no displacement.
            m_collision = new CLASS_COL(m_position, 32, 32, Displacement.NONE);

            m_Z = _loadParam.m_Z;
            
            if (m_sprite != null) SetSpriteParams();
            // Life
            m_life = 1;

            // Initialize
            Initialize();
            // SetDeltaPosition is given the load position, once the base Initialize() has run.
            SetDeltaPosition(m_position);
        }


        /// <summary>
        /// Reinitialise le turret slot.
        /// </summary>
        public override void ReInit()
        {

            // The slot is emptied and deselected before the base reinit.
            FreeSpot();

            base.ReInit();

            // This is set after base.ReInit, so the slot is alive after a reinit whatever the base
            // leaves.
            m_isAlive = true;
        }


        /// <summary>
        /// Deselectionne un spot 
        /// </summary>
        public void UnselectSlot()
        {
            m_isSpotSelected = false;
        }

        /// <summary>
        /// Selectionner un turret slot.
        /// </summary>
        public void SelectSlot()
        {
            m_isSpotSelected = true;
        }

        /// <summary>
        /// Prend un spot pour un trap
        /// </summary>
        /// <param name="_trap"></param>
        public void TakeSlot(ActorTrap _trap)
        {
            m_isSlotTaken = true;
            m_trapOnSlot = _trap;

            // Taking a slot also deselects it, so the prompt disappears.
            m_isSpotSelected = false;
        }

        /// <summary>
        /// Libère le spot.
        /// </summary>
        public void FreeSpot()
        {
            m_isSlotTaken = false;
            m_trapOnSlot = null;
            m_isSpotSelected = false;
        }

        /// <summary>
        /// Update les actions jouées par l'objet
        /// </summary>
        /// <param name="_elapsed">temps écoulé depuis la dernière boucle de jeu</param>
        public override void Update(float _elapsed)
        {

            // A dead slot keeps its last sprite and skips the base update.
            if (!m_isAlive) return;

            // Taken wins over selected: taken shows _Taken, free and selected shows _Selected, and
            // free and unselected returns to m_baseSprite.
            if (!m_isSlotTaken)
            {
                if (m_isSpotSelected)
                {
                    m_sprite = m_sprSelected;
                }
                else
                {
                    m_sprite = m_baseSprite;
                }
            }
            else
            {
                m_sprite = m_sprTaken;
            }

            // The prompt scale follows the camera: a FactScale of 0.5 gives 0.5 × 3 = 1.5 on both
            // axes.
            m_fntButton.m_fntScaleX = m_fntButton.m_fntScaleY = SFMAGame.Camera.FactScale * 3f;
            m_fntButton.m_fntSymbolScaleFactor = 0.3f;

            base.Update(_elapsed);
        }

        /// <summary>
        /// Draw les actions de l'objet
        /// </summary>
        /// <param name="_elapsed">temps écoulé depuis la dernière boucle de jeu</param>
        public override void Draw(float _elapsed)
        {
            // Same condition that shows the _Selected sprite, so the prompt only appears on a
            // free, selected slot.
            if (!m_isSlotTaken && m_isSpotSelected)
            {
                m_fntButton.Ark_FntDisplayToZSort();
            }

            base.Draw(_elapsed);
        }

       

    }
}
