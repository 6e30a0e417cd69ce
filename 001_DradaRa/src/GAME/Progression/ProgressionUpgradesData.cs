/*
 * Records which upgrades are owned. One-step upgrades are single bools; tiered upgrades are bool
 * arrays with one flag per level, and two ints hold extra values. The constructor sizes the
 * arrays: three levels for arrow, freeze, lightning, room, saw and sword, two for clean and heart,
 * and seven for the 3Percent set. ActionTrapArrowShoot reads levels 1 and 2 of m_upgradeArrow
 * through GameMain.ProgressionUpgradesData.
 */
namespace DradaRa.GAME.Progression
{
    public class ProgressionUpgradesData
    {
        public bool m_upgrade25Percent;
        public bool[] m_upgradeArrow;
        public bool[] m_upgradeClean;
        public bool[] m_upgradeFreeze;
        public bool[] m_upgradeHeart;
        public bool[] m_upgradeLightning;
        public bool m_upgradePoo;
        public bool m_upgradeRolling;
        public bool[] m_upgradeRoom;
        public bool[] m_upgradeSaw;
        public bool m_upgradeSlowmo;
        public bool m_upgradeSpeed2;
        public bool m_upgradeSpeed3;
        public bool[] m_upgradeSword;
        public bool[] m_upgrade3Percent;
        public bool m_upgradeTnt;

        public int m_upgradeRoomValue;
        public int m_upgradeArrowValue;

        /// <summary>
        /// Every array flag starts false. Reading an index past an array's size, e.g.
        /// m_upgradeHeart[2], throws IndexOutOfRangeException.
        /// </summary>
        public ProgressionUpgradesData ()
        {
            m_upgradeArrow = new bool[3];
            m_upgradeClean = new bool[2];
            m_upgradeFreeze = new bool[3];
            m_upgradeHeart = new bool[2];
            m_upgradeLightning = new bool[3];
            m_upgradeRoom = new bool[3];
            m_upgradeSaw = new bool[3];
            m_upgradeSword = new bool[3];
            m_upgrade3Percent = new bool[7];
            m_upgradeRoomValue = 0;
            m_upgradeArrowValue = 0;
        }
    }
}
