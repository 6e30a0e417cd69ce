/*
 * Holds low-level game types: a fixed-size ring buffer, a map tile packed into one description
 * byte plus a 16-bit attached-object word, a map collision holder, and an abstract base for
 * drawable objects. STRUCT_TILE keeps all its state in bits: the low nibble is the tile type, bits
 * 0x70 the triangle facing and bit 0x80 the impassable flag. Its constructor and Reload decode one
 * byte of a map buffer, and its properties read and rewrite those same bits. CLASS_GPH keeps
 * per-object offsets and a dictionary of effects keyed by effect type, plus static draw state in
 * one FLG_GPH field shared by every instance. Effects must be added with AddEffect before they are
 * started, reset or stopped by type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Graphics.PackedVector;
using GameLibrary;
using HELLYEAH_Shared;

namespace GameLibrary.LowLevel
{
    /// <summary>
    /// Ring buffer of fixed size: slots are created once and then only overwritten, and a head
    /// index marks the oldest slot.
    /// </summary>
    public class ArkQueue<T> : IDisposable
    {
        /// <summary>
        /// Filled to m_capacity entries at construction; Enqueue and Dequeue overwrite slots and
        /// never add or remove any.
        /// </summary>
        private List<T> m_fifoList;
        /// <summary>
        /// Slot read by Dequeue and by this[0].
        /// </summary>
        private int m_idxHead;
        private int m_capacity;

        /// <summary>
        /// Reads relative to the head and wraps by the capacity: with capacity 3 and head 2,
        /// this[1] reads slot (2+1)%3 = 0.
        /// </summary>
        public T this[int i]
        {
            get
            {
                return m_fifoList[(m_idxHead + i) % m_capacity];
            }
        }
        /// <summary>
        /// Reports the list size, which stays equal to the capacity from construction on and drops
        /// to 0 only after Clear.
        /// </summary>
        public int Count
        {
            get
            {
                return m_fifoList.Count;
            }
        }
        /// <summary>
        /// Every slot starts as _initialValue, so the indexer and Dequeue return that value until
        /// it is overwritten; a capacity of 0 makes the indexer's modulo throw
        /// DivideByZeroException.
        /// </summary>
        public ArkQueue(int _capacity, T _initialValue)
        {
            m_capacity = _capacity;
            m_fifoList = new List<T>(m_capacity);
            for (int i = 0; i < m_capacity; i++)
            {
                m_fifoList.Add(_initialValue);
            }
            m_idxHead = 0;
        }
        /// <summary>
        /// Clears and drops the list, so any later call on this queue throws
        /// NullReferenceException.
        /// </summary>
        public void Dispose()
        {
            m_fifoList.Clear();
            m_fifoList = null;

        }
        /// <summary>
        /// Writes into the slot just before the head, wrapping to the last slot, and leaves the
        /// head where it is. After a Dequeue that is the slot just returned: capacity 3, head 0,
        /// Dequeue returns slot 0 and moves the head to 1, then Enqueue writes slot 0, which
        /// this[2] now reads as the newest item.
        /// </summary>
        public void Enqueue(T _item)
        {
            int idx = m_idxHead;
            idx--;
            if (idx < 0)
            {
                idx = m_fifoList.Count - 1;
            }
            m_fifoList[idx] = _item;
        }
        /// <summary>
        /// Returns the head slot without clearing it and advances the head, wrapping from the last
        /// slot back to 0.
        /// </summary>
        public T Dequeue()
        {
            int idx = m_idxHead;
            m_idxHead++;
            if (m_idxHead > m_fifoList.Count - 1)
            {
                m_idxHead = 0;
            }
            return m_fifoList[idx];
        }
        /// <summary>
        /// Empties the list itself, not just the items; afterwards the indexer, Enqueue and Dequeue
        /// throw ArgumentOutOfRangeException because no slots remain.
        /// </summary>
        public void Clear()
        {
            m_fifoList.Clear();
        }
    }

    #region Map

    /// <summary>
    /// One map cell. Equality looks only at the description byte and the attached word; life is a
    /// separate counter.
    /// </summary>
    public struct STRUCT_TILE
    {
        /// <summary>
        /// Bits 0-3 type code, bits 4-6 triangle facing, bit 7 set when the tile is impassable.
        /// </summary>
        public byte m_description;
        /// <summary>
        /// Set from the tile type on load: 24 for SAND, 120 for CLAYA, 180 for HARDA, 0 for
        /// anything else.
        /// </summary>
        public byte m_life;
        /// <summary>
        /// attached_wo: 5 bits (0 à 31) de type d'entité + 11 bits d'index (0 à 2047)
        /// </summary>
        public UInt16 m_attachedWO;


        /// <summary>
        /// Type nibbles 1 to 7 force the impassable bit, so a stored 0x12 becomes 0x92, while 0x00
        /// or 0x08 keep bit 0x80 exactly as read. The life switch uses the raw byte's low nibble,
        /// and the attached word starts empty.
        /// </summary>
        public STRUCT_TILE(byte[] _buffer, int _idx)
        {
            m_description = _buffer[_idx];
            if ((byte)(m_description & 0x0F) != 0 && (byte)(m_description & 0x0F) < 0x08)
            {
                m_description |= 0x80;
            }
            switch (_buffer[_idx] & 0x0F)
            {
                case (byte)TileType.SAND:
                    m_life = 24;
                    break;
                case (byte)TileType.CLAYA:
                    m_life = 120;
                    break;
                case (byte)TileType.HARDA:
                    m_life = 180;
                    break;
                default:
                    m_life = 0;
                    break;
            }
            m_attachedWO = 0x0;
        }

        /// <summary>
        /// The unboxing cast throws for null or for any object that is not a STRUCT_TILE, and the
        /// catch turns that into false.
        /// </summary>
        public override bool Equals(object o)
        {
            try
            {
                return this == (STRUCT_TILE)o;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Compares a pair of tiles for value equality.
        /// </summary>
        public static bool operator ==(STRUCT_TILE x, STRUCT_TILE y)
        {
            // Life is not compared, so a damaged tile still equals a fresh tile with the same
            // bits.
            if (x.m_description == y.m_description && x.m_attachedWO == y.m_attachedWO)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Compares a pair of tiles for value inequality.
        /// </summary>
        public static bool operator !=(STRUCT_TILE x, STRUCT_TILE y)
        {
            if (x.m_description != y.m_description || x.m_attachedWO != y.m_attachedWO)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Normalises the new byte the same way as the constructor and rewrites the tile only if
        /// the result differs from the current description. Reloading an unchanged cell therefore
        /// keeps its current life and attached object; a type 1 to 7 tile whose bit 0x80 was
        /// cleared through Hardness counts as changed and is reset.
        /// </summary>
        public void Reload(byte[] _buffer, int _idx)
        {
            byte desc = _buffer[_idx];
            if ((byte)(desc & 0x0F) != 0 && (byte)(desc & 0x0F) < 0x08)
            {
                desc |= 0x80;
            }
            if (m_description != desc)
            {
                m_description = _buffer[_idx];
                if ((byte)(m_description & 0x0F) != 0 && (byte)(m_description & 0x0F) < 0x08)
                {
                    m_description |= 0x80;
                }
                switch (_buffer[_idx] & 0x0F)
                {
                    case (byte)TileType.SAND:
                        m_life = 24;
                        break;
                    case (byte)TileType.CLAYA:
                        m_life = 120;
                        break;
                    case (byte)TileType.HARDA:
                        m_life = 180;
                        break;
                    default:
                        m_life = 0;
                        break;
                }
                m_attachedWO = 0x0;
            }
        }
        /// <summary>
        /// Nothing to release; the struct holds only value fields.
        /// </summary>
        public void Dispose()
        {

        }
        /// <summary>
        /// Only bit 0x80 decides: set gives Impassable, clear gives Passable, whatever the type
        /// nibble is.
        /// </summary>
        public TileCollision GetHardness()
        {
            if ((m_description & 0x80) == 0)
            {
                return TileCollision.Passable;
            }
            else
            {
                return TileCollision.Impassable;
            }

        }
        public TileCollision Hardness
        {
            get { return GetHardness(); }
            // Sets or clears bit 0x80 alone; type, facing and life are left as they are.
            set
            {
                if (value == TileCollision.Impassable)
                {
                    m_description = (byte)(m_description | 0x80);
                }
                else
                {
                    m_description &= 0x7F;
                }
            }
        }
        public CLASS_COL Collision
        {
            set
            {
            }
        }
        public TileType Type
        {

            // Clears the type nibble and ORs in the code for each listed type (SAND 0x1 through
            // BOOST_UPLEFT 0xF). Neither the hardness bit nor life is updated here. Any other
            // value leaves the nibble at 0 and also clears the facing bits, keeping only 0x80.
            set
            {
                m_description &= 0xF0;
                switch (value)
                {

                    case TileType.SAND:
                        m_description |= 0x01;
                        break;
                    case TileType.CLAYA:
                        m_description |= 0x02;
                        break;
                    case TileType.HARDA:
                        m_description |= 0x03;
                        break;
                    case TileType.UNBRK:
                        m_description |= 0x04;
                        break;
                    case TileType.NPC:
                        m_description |= 0x06;
                        break;
                    case TileType.BOOST_RIGHT:
                        m_description |= 0x8;
                        break;
                    case TileType.BOOST_DOWN:
                        m_description |= 0x9;
                        break;
                    case TileType.BOOST_UP:
                        m_description |= 0xA;
                        break;
                    case TileType.BOOST_LEFT:
                        m_description |= 0xB;
                        break;
                    case TileType.BOOST_UPRIGHT:
                        m_description |= 0xC;
                        break;
                    case TileType.BOOST_DOWNRIGHT:
                        m_description |= 0xD;
                        break;
                    case TileType.BOOST_DOWNLEFT:
                        m_description |= 0xE;
                        break;
                    case TileType.BOOST_UPLEFT:
                        m_description |= 0xF;
                        break;

                    default:
                        m_description &= 0x8F;
                        break;
                }
            }
        }
        /// <summary>
        /// Raw low nibble as stored; other members compare it with TileType values cast to byte.
        /// </summary>
        public byte TypeNew
        {
            get
            {
                return (byte)(m_description & 0xF);
            }
        }
        /// <summary>
        /// The five listed types map to fixed ranks. Any other type falls back on the hardness bit:
        /// RANK_4 when impassable, RANK_0 otherwise.
        /// </summary>
        public TileDrillPrerequisite Prerequisite
        {
            get
            {
                switch (TypeNew)
                {
                    case (byte)TileType.SAND:
                        return TileDrillPrerequisite.RANK_0;
                    case (byte)TileType.CLAYA:
                        return TileDrillPrerequisite.RANK_1;
                    case (byte)TileType.HARDA:
                        return TileDrillPrerequisite.RANK_2;
                    case (byte)TileType.UNBRK:
                        return TileDrillPrerequisite.RANK_4;
                    case (byte)TileType.NPC:
                        return TileDrillPrerequisite.RANK_4;
                    default:
                        if (Hardness == TileCollision.Impassable)
                        {
                            return TileDrillPrerequisite.RANK_4;
                        }
                        else
                        {
                            return TileDrillPrerequisite.RANK_0;
                        }

                }
            }

        }
        public byte Life
        {
            get { return m_life; }
            set { m_life = value; }
        }

        /// <summary>
        /// Decodes bits 0x70: 0x10 UP_RIGHT, 0x20 DOWN_RIGHT, 0x30 DOWN_LEFT, 0x40 UP_LEFT. 0x00
        /// and codes 0x50 to 0x70 give NONE.
        /// </summary>
        public TriangleFacing TriFacing
        {
            get
            {
                switch (m_description & 0x70)
                {
                    case 0x10:
                        return TriangleFacing.UP_RIGHT;

                    case 0x20:
                        return TriangleFacing.DOWN_RIGHT;

                    case 0x30:
                        return TriangleFacing.DOWN_LEFT;

                    case 0x40:
                        return TriangleFacing.UP_LEFT;
                }
                return TriangleFacing.NONE;
            }
        }
        /// <summary>
        /// Masked bits left in place (0x10 to 0x70), not shifted down.
        /// </summary>
        public byte TriFacingNew
        {
            get
            {
                return (byte)(m_description & 0x70);
            }
        }
        /// <summary>
        /// Replaces only the facing bits and keeps the type and hardness. NONE or an unlisted
        /// facing leaves the bits at 0, which TriFacing reads as NONE. Returns true in every case.
        /// </summary>
        public bool UpdateTileToTriangular(TriangleFacing _facing, int _x, int _y)
        {
            //Preserve 0x80 for hardness
            m_description &= 0x8F;
            switch (_facing)
            {
                case TriangleFacing.UP_RIGHT:
                    m_description |= 0x10;
                    break;
                case TriangleFacing.DOWN_RIGHT:
                    m_description |= 0x20;
                    break;
                case TriangleFacing.DOWN_LEFT:
                    m_description |= 0x30;
                    break;
                case TriangleFacing.UP_LEFT:
                    m_description |= 0x40;
                    break;
                default:
                    break;
            }
            return true;
        }
        //WOT = WO Type (5 bits)
        public int GetWOType()
        {
            // Top 5 bits of the attached word: 0x1805 gives type 3, and GetWOIdx gives index 5.
            return (m_attachedWO & 0xF800) >> 11;
        }

        //WOi = WO index (11 bits)
        public int GetWOIdx()
        {
            return m_attachedWO & 0x7FF;
        }

        /// <summary>
        /// Only the low 5 bits of _woType survive the shift and mask, so 33 is stored as 1; the 11
        /// index bits are kept.
        /// </summary>
        public void SetWOType(byte _woType)
        {
            //Mask pour s'assurer de ne pas toucher aux 11 bits restant
            m_attachedWO &= 0x07FF;
            m_attachedWO |= (ushort)((_woType << 11) & 0xF800);
        }
        /// <summary>
        /// The index is cut to 11 bits, so 2050 is stored as 2; the 5 type bits are kept.
        /// </summary>
        public void SetWOIdx(ushort _idx)
        {
            //Mask pour s'assurer de ne pas toucher aux 5 bits restant
            m_attachedWO &= 0xF800;
            m_attachedWO |= (ushort)(_idx & 0x7FF);
        }
        public void ResetWOAttached()
        {
            m_attachedWO = 0;
        }
    }
    /// <summary>
    /// The list array always has 30 slots, allocated with each instance.
    /// </summary>
    public class STRUCT_MAPCOL
    {
        public int m_mcoNbColObject;
        public int m_mcoNbColObject64;
        public int m_mcoNbColObject128;
        public int m_mcoNbColObject192;
        public int m_mcoNbColObject256;
        public int m_mcoNbColObject320;
        public STRUCT_MAPCOLOBJ[] m_mcoList = new STRUCT_MAPCOLOBJ[30];
    }

    #endregion
    #region Graphics



    /// <summary>
    /// Base for drawable objects. Subclasses supply position, scale, colour, cloning and drawing
    /// through the abstract members; this class manages the effect dictionary and the static draw
    /// state.
    /// </summary>
    public abstract class CLASS_GPH : IDisposable
    {

        public HOLD_CATEGORY m_gphHoldCategory;
        public float m_gphOldX;
        public float m_gphOldY;
        /// <summary>
        /// At most one effect per EFFECT_TYPE, keyed by the enum cast to int. Null until the first
        /// AddEffect or a copy from a graph that has effects.
        /// </summary>
        protected Dictionary<int, CLASS_EFFECT> m_gphEffectsList;
        /// <summary>
        /// The five Dec values start at 0 and are copied by the copy constructor, but not by
        /// Ark_GphCopyFrom.
        /// </summary>
        public float m_gphDecX;
        public float m_gphDecY;
        public float m_gphDecScaleX;
        public float m_gphDecScaleY;
        public float m_gphDecRotation;
        public bool m_gphEftGphOn;
        public bool m_gphEftBlinkOn;
        public static bool m_gphDspMaskOn = false;
        public static Effect m_gphDspLastShader = null;
        /// <summary>
        /// Shared bit set behind the static m_gphDsp* properties below; every instance and subclass
        /// reads and writes this one value.
        /// </summary>
        public static FLG_GPH m_gphDspFlag;
        /// <summary>
        /// Six slots each, shared by all instances and not indexed anywhere in this class.
        /// </summary>
        public static bool[] m_gphHoldAnmAutoplayCategory = new bool[6];
        public static bool[] m_gphHoldEftAutoplayCategory = new bool[6];

        /// <summary>
        /// Each of these static properties sets or clears one FLG_GPH bit in m_gphDspFlag and reads
        /// that bit back.
        /// </summary>
        public static bool m_gphDspFirst
        {
            get { return ((m_gphDspFlag & FLG_GPH.DSP_FIRST) != 0); }
            set
            {
                if (value == true)
                {
                    m_gphDspFlag |= FLG_GPH.DSP_FIRST;
                }
                else
                {
                    m_gphDspFlag &= ~FLG_GPH.DSP_FIRST;
                }
            }
        }
        public static bool m_gphDspLastAdditive
        {
            get { return (m_gphDspFlag & FLG_GPH.ADDITIVE) != 0; }
            set
            {
                if (value == true)
                {
                    m_gphDspFlag |= FLG_GPH.ADDITIVE;
                }
                else
                {
                    m_gphDspFlag &= ~FLG_GPH.ADDITIVE;
                }
            }
        }
        public static bool m_gphDspLastNpAlpha
        {
            get { return (m_gphDspFlag & FLG_GPH.NP_ALPHA) != 0; }
            set
            {
                if (value == true)
                {
                    m_gphDspFlag |= FLG_GPH.NP_ALPHA;
                }
                else
                {
                    m_gphDspFlag &= ~FLG_GPH.NP_ALPHA;
                }
            }
        }


        public static bool m_gphDspLastWrap
        {
            get { return ((m_gphDspFlag & FLG_GPH.TEX_REPEAT) != 0); }
            set
            {
                if (value == true)
                {
                    m_gphDspFlag |= FLG_GPH.TEX_REPEAT;
                }
                else
                {
                    m_gphDspFlag &= ~FLG_GPH.TEX_REPEAT;
                }
            }
        }
        public static bool m_gphDspLastMirror
        {
            get { return ((m_gphDspFlag & FLG_GPH.TEX_MIRROR) != 0); }
            set
            {
                if (value == true)
                {
                    m_gphDspFlag |= FLG_GPH.TEX_MIRROR;
                }
                else
                {
                    m_gphDspFlag &= ~FLG_GPH.TEX_MIRROR;
                }
            }
        }
        /// <summary>
        /// Always reads false and ignores writes; it has no bit in m_gphDspFlag.
        /// </summary>
        public static bool m_gphDspLastClamp
        {
            get {

                return false;
            }
            set
            {
            }
        }
        /// <summary>
        /// One SpriteBatch shared by every instance; never assigned in this class.
        /// </summary>
        public static SpriteBatch m_gphSpriteBatch;
        #region Properties
        public abstract bool m_gphCameraOn
        { get; set; }
        public abstract SHADER_TYPE m_gphShaderType
        { get; set; }
        public abstract float m_gphX
        { get; set; }
        public abstract float m_gphY
        { get; set; }
        public abstract float m_gphZ
        { get; set; }
        public abstract float m_gphScaleX
        { get; set; }
        public abstract float m_gphScaleY
        { get; set; }
        public abstract float m_gphRotation
        { get; set; }

        public abstract FLG_GPH m_gphFlg
        { get; set; }

        public abstract Color m_gphRGBA
        { get; set; }

        public abstract UInt32 m_gphRGBAHexa
        { get; set; }

        public abstract float m_gphVectX
        { get; set; }

        public abstract float m_gphVectY
        { get; set; }

        public abstract float m_gphSpeed
        { get; set; }

        public virtual short m_gphFrmCur
        {
            get;
            set;
        }
        public virtual short m_gphFrmNb
        {
            get;
            set;
        }
        public virtual Rectangle m_gphRect
        {
            set;
            get;
        }
        public virtual Rectangle m_gphRectWithTexRepeat
        {
            set;
            get;
        }

        #endregion
        /// <summary>
        /// The effect dictionary stays null here; effects are on and blink is off.
        /// </summary>
        public CLASS_GPH()
        {
            m_gphHoldCategory = 0;
            m_gphDecX = 0;
            m_gphDecY = 0;
            m_gphDecScaleX = 0;
            m_gphDecScaleY = 0;
            m_gphDecRotation = 0;
            m_gphEftGphOn = true;
            m_gphEftBlinkOn = false;
        }
        /// <summary>
        /// Does not chain to the parameterless constructor, so with a null _graph every field keeps
        /// its language default, m_gphEftGphOn included (false). Otherwise each effect is rebuilt
        /// through GetClone(this), which receives the new object. Abstract members such as position
        /// are not copied here.
        /// </summary>
        public CLASS_GPH(CLASS_GPH _graph)
        {
            if (_graph == null) return;
            if (_graph.m_gphEffectsList != null)
            {
                m_gphEffectsList = new Dictionary<int, CLASS_EFFECT>(_graph.m_gphEffectsList.Count);
                foreach (KeyValuePair<int, CLASS_EFFECT> entry in _graph.m_gphEffectsList)
                {
                    m_gphEffectsList.Add(entry.Key, (CLASS_EFFECT)entry.Value.GetClone(this));
                }
            }
            m_gphDecX = _graph.m_gphDecX;
            m_gphDecY = _graph.m_gphDecY;
            m_gphDecScaleX = _graph.m_gphDecScaleX;
            m_gphDecScaleY = _graph.m_gphDecScaleY;
            m_gphDecRotation = _graph.m_gphDecRotation;
            m_gphEftGphOn = _graph.m_gphEftGphOn;
            m_gphHoldCategory = _graph.m_gphHoldCategory;
            m_gphEftBlinkOn = _graph.m_gphEftBlinkOn;
        }
        /// <summary>
        /// Disposes every effect and then drops the dictionary, so GetEffect returns null and the
        /// next AddEffect creates a new one.
        /// </summary>
        public virtual void Dispose()
        {
            if (m_gphEffectsList != null)
            {
                foreach (KeyValuePair<int, CLASS_EFFECT> entry in m_gphEffectsList)
                {
                    entry.Value.Dispose();
                }
                m_gphEffectsList.Clear();
            }
            m_gphEffectsList = null;
        }
        public abstract CLASS_GPH Ark_GphClone();
        public abstract void Ark_GphSetAdditive(bool _additive);
        public abstract void Ark_GphDisplayToZSort();
        public abstract void Ark_GphDisplay(float _elapsed);
        /// <summary>
        /// Copies the hold category and the blink flag. Effects are replaced only when the source
        /// has some: the current ones are disposed first through the virtual Dispose, so a subclass
        /// override runs too. If the source has none, this object's effects stay. Dec offsets and
        /// m_gphEftGphOn are not copied.
        /// </summary>
        public virtual void Ark_GphCopyFrom(CLASS_GPH _graphSrc)
        {
            m_gphHoldCategory = _graphSrc.m_gphHoldCategory;
            if (_graphSrc.m_gphEffectsList != null)
            {
                if (m_gphEffectsList != null)
                {
                    Dispose();
                }
                m_gphEffectsList = new Dictionary<int, CLASS_EFFECT>(_graphSrc.m_gphEffectsList.Count);
                foreach (KeyValuePair<int, CLASS_EFFECT> entry in _graphSrc.m_gphEffectsList)
                {
                    m_gphEffectsList.Add(entry.Key, (CLASS_EFFECT)entry.Value.GetClone(this));
                }

            }
            //Copie propriété graphe
            m_gphEftBlinkOn = _graphSrc.m_gphEftBlinkOn;
        }
        /// <summary>
        /// After switching the target, SetMatrix gets true for a render target and false when null
        /// restores the back buffer.
        /// </summary>
        public static void SetRenderTarget(GraphicsDevice _graphicsDevice, RenderTarget2D _renderTarget)
        {
            _graphicsDevice.SetRenderTarget(_renderTarget);
            if (_renderTarget == null)
            {
                PC_GFX_PARAMS.SetMatrix(false);
            }
            else
            {
                PC_GFX_PARAMS.SetMatrix(true);
            }
        }
        /// <summary>
        /// Creates the dictionary on first use and binds the effect to this graph. Dictionary.Add
        /// throws ArgumentException if an effect of the same type is already present, so call
        /// RemoveEffect first to replace one.
        /// </summary>
        public void AddEffect(CLASS_EFFECT _effect)
        {
            if (m_gphEffectsList == null)
            {
                m_gphEffectsList = new Dictionary<int, CLASS_EFFECT>();
            }
            _effect.Graph = this;
            m_gphEffectsList.Add((int)_effect.Type, _effect);
        }
        /// <summary>
        /// Does nothing when there is no dictionary or no such type; the removed effect is not
        /// disposed.
        /// </summary>
        public void RemoveEffect(EFFECT_TYPE _type)
        {
            if (m_gphEffectsList != null)
                m_gphEffectsList.Remove((int)_type);
        }
        /// <summary>
        /// Start, Reset and Stop index directly: they throw KeyNotFoundException for a type never
        /// added and NullReferenceException if no effect was ever added. GetEffect does the checked
        /// lookup.
        /// </summary>
        public void StartEffect(EFFECT_TYPE _effect)
        {
            m_gphEffectsList[(int)_effect].Start();
        }
        public void ResetEffect(EFFECT_TYPE _effect)
        {
            m_gphEffectsList[(int)_effect].Reset();
        }
        public void StopEffect(EFFECT_TYPE _effect)
        {
            m_gphEffectsList[(int)_effect].Stop();
        }
        public void StopAllEffect()
        {
            if (m_gphEffectsList != null)
            {
                foreach (KeyValuePair<int, CLASS_EFFECT> entry in m_gphEffectsList)
                {
                    entry.Value.Stop();
                }
            }
        }
        /// <summary>
        /// Returns null both when no dictionary exists and when the type is absent.
        /// </summary>
        public CLASS_EFFECT GetEffect(EFFECT_TYPE _effect)
        {
            if (m_gphEffectsList == null)
                return null;
            int eftType = (int)_effect;
            if (m_gphEffectsList.ContainsKey(eftType))
            {
                return m_gphEffectsList[eftType];
            }
            return null;
        }

        public void Ark_GphSetEffectBlink(int _timerBlink, int _duree)
        {
        }

        public void Ark_GphSetEffectBlink(int _timerOn, int _timerOff, int _duree)
        {
        }

        public void Ark_GphResetEffectBlink()
        {
        }

        /// <summary>
        /// Passes the same elapsed value to every effect's Process; does nothing when there are no
        /// effects.
        /// </summary>
        public void Ark_GphProcessEffect(float _elapsed)
        {
            if (m_gphEffectsList != null)
            {
                foreach (KeyValuePair<int, CLASS_EFFECT> entry in m_gphEffectsList)
                {
                    entry.Value.Process(_elapsed);
                }
            }
        }
        /// <summary>
        /// Empty by default; subclasses override it to add their own processing.
        /// </summary>
        public virtual void Ark_GphProcess(float _elapsed)
        {
        }

    }
    #endregion
}
