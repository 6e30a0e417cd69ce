/*
 * Reads a collectible's description from a byte buffer in two steps that share one caller-held
 * read index. The constructor reads the template part: a length-prefixed sprite name, two particle
 * entries each with X and Y offsets, and a reward type. LoadInstance then reads the placement
 * part: id, position, two timers and an upgrade value. Both advance _idx by ref, so the order of
 * reads here is the layout of the buffer.
 */
using Microsoft.Xna.Framework;
using GameLibrary.LowLevel;
using HELLYEAH_Shared;
namespace DradaRa.GAME.WorldObjects
{
    public struct COLLECTIBLE_LOAD
    {
        #region constructors

        public COLLECTIBLE_LOAD(byte[] _raw, ref int _idx)
        {
            // The sprite name is length-prefixed: an Int32 count is read first and passed as the
            // length of the string read next.
            int tmpLength = CLASS_TOOLS.Ark_ToolsBytesToInt32(_raw, ref _idx);
            m_sprite = CLASS_TOOLS.Ark_ToolsBytesToString(_raw, ref _idx, tmpLength);

            m_partDeco = CLASS_TOOLS.Ark_ToolsBytesToInt32(_raw, ref _idx);
            m_partDecoDecX = CLASS_TOOLS.Ark_ToolsBytesToInt32(_raw, ref _idx);
            m_partDecoDecY = CLASS_TOOLS.Ark_ToolsBytesToInt32(_raw, ref _idx);

            m_partDeath = CLASS_TOOLS.Ark_ToolsBytesToInt32(_raw, ref _idx);
            m_partDeathDecX = CLASS_TOOLS.Ark_ToolsBytesToInt32(_raw, ref _idx);
            m_partDeathDecY = CLASS_TOOLS.Ark_ToolsBytesToInt32(_raw, ref _idx);

            // The reward type is stored as a 16-bit value and cast straight to the enum.
            m_rewardType = (COLLECTIBLE_REWARD_TYPE)CLASS_TOOLS.Ark_ToolsBytesToInt16(_raw, ref _idx);
            // uninit..
            m_id = 0;
            // A struct constructor has to assign every field before it returns, so the placement
            // fields are zeroed here until LoadInstance fills them.
            m_X = m_Y = m_Z = 0;
            m_respawnTime = 0;
            m_initialDelay = 0;
            m_upgradeValue = 0;
        }
        #endregion
        #region methods

        /// <summary>
        /// Continues reading at _idx, right where the caller left it, and overwrites only the
        /// placement fields; the template fields from the constructor are left as they are.
        /// </summary>
        public void LoadInstance(byte[] _raw, ref int _idx)
        {
            m_id = CLASS_TOOLS.Ark_ToolsBytesToInt32(_raw, ref _idx);
            m_X = CLASS_TOOLS.Ark_ToolsBytesToFloat(_raw, ref _idx);
            m_Y = CLASS_TOOLS.Ark_ToolsBytesToFloat(_raw, ref _idx);
            m_Z = CLASS_TOOLS.Ark_ToolsBytesToFloat(_raw, ref _idx);
            m_respawnTime = CLASS_TOOLS.Ark_ToolsBytesToFloat(_raw, ref _idx);
            m_initialDelay = CLASS_TOOLS.Ark_ToolsBytesToFloat(_raw, ref _idx);
            m_upgradeValue = CLASS_TOOLS.Ark_ToolsBytesToInt32(_raw, ref _idx);
        }
        #endregion
        #region fields

        public string m_sprite;
        public int m_partDeco;
        public int m_partDecoDecX;
        public int m_partDecoDecY;
        public int m_partDeath;
        public int m_partDeathDecX;
        public int m_partDeathDecY;
        public COLLECTIBLE_REWARD_TYPE m_rewardType;

        /// <summary>
        /// The fields from here down stay zero until LoadInstance runs.
        /// </summary>
        public int m_id;
        public float m_X;
        public float m_Y;
        public float m_Z;
        public float m_respawnTime;
        public float m_initialDelay;

        public int m_upgradeValue;
        #endregion
    }
}
