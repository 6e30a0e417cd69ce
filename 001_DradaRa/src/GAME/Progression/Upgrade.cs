/*
 * Holds one purchasable upgrade from the progression tree and, once it is unlocked, writes its
 * effect into the shared GameMain.ProgressionUpgradesData flags that other game code reads. The
 * constructor copies price, type and texts from an UpgradeData and resets the static multiplier.
 * Unlock then sets the matching flag, stores level values for arrows and rooms, awards
 * achievements for some types and raises the multiplier for the two percent types. All Upgrade
 * instances share one m_percentUpgrade, so every instance must be constructed before any Unlock
 * call, or a later constructor erases bonuses already added.
 */
using System;
using HELLYEAH_Shared;
using Poof.TEXTS;
namespace DradaRa.GAME.Progression
{
    public class Upgrade
    {
        //== //== PUBLIC
        public static float PercentUpgrade
        {
            get
            {
                return m_percentUpgrade;
            }
        }
        /// <summary>
        /// Mirrors the last value passed to Unlock; it stays false until Unlock(true) is called on
        /// this instance.
        /// </summary>
        public bool Unlocked
        {
            get 
            {
                return m_isUnlocked;
            }
        }
        public UPGRADE_TYPE UpgradeType
        {
            get 
            {
                return m_upgradeType; 
            }
        }
        public string Description
        {
            get
            {
                return m_description;
            }
        }
        public string Title
        {
            get
            {
                return m_title;
            }
        }
        //== //== PROTECTED
        
        //== //== PRIVATE
        static float        m_percentUpgrade = 1.0f;
        
        bool                m_isUnlocked;
        int                 m_skillPointsCost;
        UPGRADE_TYPE        m_upgradeType;

        string              m_description;
        string              m_title;
        public Upgrade(UpgradeData _data)
        {
            m_skillPointsCost = _data.Price;
            // The tree builds every upgrade again at each entry into the game, before the save is
            // applied, so the shared multiplier starts from 1 each time.
            m_percentUpgrade = 1.0f;
            m_upgradeType = _data.Type;

            m_description = _data.DescriptionText;
            m_title = _data.DescriptionTitle;

            // Only null falls back to the fixed title or text; an empty string from the data is
            // kept as it is.
            if (_data.DescriptionTitle == null)
            {
                m_title = "UPGRADE";
            }


            if (_data.DescriptionText == null)
            {
                m_description = "No description available.";
            }
        }

        /// <summary>
        /// Stores _unlocked in this instance and, only when it is true, applies the type's effect
        /// to the shared progression data. Passing false clears this object's flag alone:
        /// progression flags and the multiplier are not rolled back. Each call with true applies
        /// the effect again, so a second Unlock(true) on UPGRADE_25_PERCENT adds another 0.25. A
        /// type with no case still gets its flag set. The type is returned so the caller can react
        /// to what was unlocked.
        /// </summary>
        public UPGRADE_TYPE Unlock(bool _unlocked)
        {
            m_isUnlocked = _unlocked;

            if (m_isUnlocked == true)
            {
                switch (m_upgradeType)
                {
                    case UPGRADE_TYPE.UPGRADE_25_PERCENT:
                        {

                            // The end-game achievement is awarded before the flag and the
                            // multiplier change.
                            POOFGamerServices.AwardAchievement(ACHIEVEMENTS.ACH_END_GAME);
                            GameMain.ProgressionUpgradesData.m_upgrade25Percent = true;
                            m_percentUpgrade += 0.25f;
                        } break;
                    case UPGRADE_TYPE.UPGRADE_3_PERCENT:
                        {
                            // Fills the first free slot of m_upgrade3Percent and adds 0.03 for it,
                            // so the array records how many 3% upgrades are owned. Example: slots
                            // [true, false, false] become [true, true, false] and the multiplier
                            // rises by 0.03. When every slot is already true, nothing is set and
                            // the multiplier is unchanged.
                            for (int i = 0; i < GameMain.ProgressionUpgradesData.m_upgrade3Percent.Length; i++)
                            {
                                if (GameMain.ProgressionUpgradesData.m_upgrade3Percent[i] == false)
                                {
                                    GameMain.ProgressionUpgradesData.m_upgrade3Percent[i] = true;
                                    m_percentUpgrade += 0.03f;
                                    break;
                                }
                            }
                        } break;
                    // Arrow levels store a zero-based value: level 1 writes 0, level 3 writes 2.
                    // ActionTrapWarning runs its countdown at 1 + value × 0.3, so level 1 leaves
                    // the 15.0 timer as is and level 3 shortens it to 15 / 1.6 = 9.375. The value
                    // is whatever the last unlocked arrow upgrade wrote, so unlock order decides
                    // it.
                    case UPGRADE_TYPE.UPGRADE_ARROW_1:
                        {
                            GameMain.ProgressionUpgradesData.m_upgradeArrow[0] = true;
                            GameMain.ProgressionUpgradesData.m_upgradeArrowValue = 0;
                        } break;
                    case UPGRADE_TYPE.UPGRADE_ARROW_2:
                        {
                            GameMain.ProgressionUpgradesData.m_upgradeArrow[1] = true;
                            GameMain.ProgressionUpgradesData.m_upgradeArrowValue = 1;
                        } break;
                    case UPGRADE_TYPE.UPGRADE_ARROW_3:
                        {
                            GameMain.ProgressionUpgradesData.m_upgradeArrow[2] = true;
                            GameMain.ProgressionUpgradesData.m_upgradeArrowValue = 2;
                        } break;
                    // From here on, most types only set one flag or one tier slot in the
                    // progression data, with the slot index being the tier minus one.
                    case UPGRADE_TYPE.UPGRADE_CLEAN_1:
                        {
                            GameMain.ProgressionUpgradesData.m_upgradeClean[0] = true;
                        } break;
                    case UPGRADE_TYPE.UPGRADE_CLEAN_2:
                        {
                            GameMain.ProgressionUpgradesData.m_upgradeClean[1] = true;
                        } break;
                    case UPGRADE_TYPE.UPGRADE_FREEZE_1:
                        {
                            GameMain.ProgressionUpgradesData.m_upgradeFreeze[0] = true;
                        } break;
                    case UPGRADE_TYPE.UPGRADE_FREEZE_2:
                        {
                            GameMain.ProgressionUpgradesData.m_upgradeFreeze[1] = true;
                        } break;
                    case UPGRADE_TYPE.UPGRADE_FREEZE_3:
                        {
                            GameMain.ProgressionUpgradesData.m_upgradeFreeze[2] = true;
                        } break;
                    case UPGRADE_TYPE.UPGRADE_HEART_1:
                        {
                            GameMain.ProgressionUpgradesData.m_upgradeHeart[0] = true;
                        } break;
                    case UPGRADE_TYPE.UPGRADE_HEART_2:
                        {
                            GameMain.ProgressionUpgradesData.m_upgradeHeart[1] = true;
                        } break;
                    case UPGRADE_TYPE.UPGRADE_LIGHTNING_1:
                        {
                            GameMain.ProgressionUpgradesData.m_upgradeLightning[0] = true;
                        } break;
                    case UPGRADE_TYPE.UPGRADE_LIGHTNING_2:
                        {
                            GameMain.ProgressionUpgradesData.m_upgradeLightning[1] = true;
                        } break;
                    case UPGRADE_TYPE.UPGRADE_LIGHTNING_3:
                        {
                            GameMain.ProgressionUpgradesData.m_upgradeLightning[2] = true;
                        } break;
                    case UPGRADE_TYPE.UPGRADE_POO:
                        {
                            GameMain.ProgressionUpgradesData.m_upgradePoo = true;
                        } break;
                    case UPGRADE_TYPE.UPGRADE_ROLLING:
                        {
                            GameMain.ProgressionUpgradesData.m_upgradeRolling = true;
                        } break;
                    // Room levels store a one-based value, unlike arrows: room 1 writes 1.
                    // Collectible compares it with >= against its own required value, so an item
                    // needing 2 shows up once room 2 or room 3 was the last room unlocked. Each
                    // room tier also awards its own achievement.
                    case UPGRADE_TYPE.UPGRADE_ROOM_1:
                        {
                            POOFGamerServices.AwardAchievement(ACHIEVEMENTS.ACH_GET_ROOM_1);
                            GameMain.ProgressionUpgradesData.m_upgradeRoom[0] = true;
                            GameMain.ProgressionUpgradesData.m_upgradeRoomValue = 1;
                        } break;
                    case UPGRADE_TYPE.UPGRADE_ROOM_2:
                        {
                            POOFGamerServices.AwardAchievement(ACHIEVEMENTS.ACH_GET_ROOM_2);
                            GameMain.ProgressionUpgradesData.m_upgradeRoom[1] = true;
                            GameMain.ProgressionUpgradesData.m_upgradeRoomValue = 2;
                        } break;
                    case UPGRADE_TYPE.UPGRADE_ROOM_3:
                        {
                            POOFGamerServices.AwardAchievement(ACHIEVEMENTS.ACH_GET_ROOM_3);
                            GameMain.ProgressionUpgradesData.m_upgradeRoom[2] = true;
                            GameMain.ProgressionUpgradesData.m_upgradeRoomValue = 3;
                        } break;
                    case UPGRADE_TYPE.UPGRADE_SAW_1:
                        {
                            GameMain.ProgressionUpgradesData.m_upgradeSaw[0] = true;
                        } break;
                    case UPGRADE_TYPE.UPGRADE_SAW_2:
                        {
                            GameMain.ProgressionUpgradesData.m_upgradeSaw[1] = true;
                        } break;
                    case UPGRADE_TYPE.UPGRADE_SAW_3:
                        {
                            GameMain.ProgressionUpgradesData.m_upgradeSaw[2] = true;
                        } break;
                    case UPGRADE_TYPE.UPGRADE_SLOWMO:
                        {
                            GameMain.ProgressionUpgradesData.m_upgradeSlowmo = true;
                        } break;
                    case UPGRADE_TYPE.UPGRADE_SPEED_X2:
                        {
                            GameMain.ProgressionUpgradesData.m_upgradeSpeed2 = true;
                        } break;
                    case UPGRADE_TYPE.UPGRADE_SPEED_X3:
                        {
                            GameMain.ProgressionUpgradesData.m_upgradeSpeed3 = true;
                        } break;
                    case UPGRADE_TYPE.UPGRADE_SWORD_1:
                        {
                            GameMain.ProgressionUpgradesData.m_upgradeSword[0] = true;
                        } break;
                    case UPGRADE_TYPE.UPGRADE_SWORD_2:
                        {
                            GameMain.ProgressionUpgradesData.m_upgradeSword[1] = true;
                        } break;
                    case UPGRADE_TYPE.UPGRADE_SWORD_3:
                        {
                            GameMain.ProgressionUpgradesData.m_upgradeSword[2] = true;
                        } break;
                    case UPGRADE_TYPE.UPGRADE_TNT:
                        {
                            GameMain.ProgressionUpgradesData.m_upgradeTnt = true;
                        } break;
                }
            }

            return (m_upgradeType);
        }
    }
}
