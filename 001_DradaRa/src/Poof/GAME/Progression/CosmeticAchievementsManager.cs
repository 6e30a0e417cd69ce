/*
 * Runs the end-of-session XP screen that turns the counts recorded through AwardXP into progress
 * on a twelve-level cosmetic ladder kept in SFMAGame.WorldSave. LoadContent builds the
 * reward-level lists and every font and sprite, Init rearms them for a new screen, and then Update
 * is called once per frame alongside Draw. Update is a state machine: it shows each non-empty
 * source in turn, adds its XP to the save, animates the gauge and may award one level. A skip
 * input jumps straight to the final bar value and finishes after a one-second wait. The per-source
 * XP and counts live across sessions until END clears them.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using GameLibrary;
using GameLibrary.LowLevel;
using HELLYEAH_Shared;
using Poof;
using Poof.GAME;
using RalteRel.Helper;
using DradaRa;

namespace Poof.GAME.Progression
{
    /// <summary>
    /// Owns its fonts and sprites and releases them in Dispose; the public reward lists give the
    /// level numbers at which each cosmetic kind unlocks.
    /// </summary>
    public class CosmeticAchievementsManager : IDisposable
    {
        private CLASS_SPR m_sprAchGaugeFull;
        private CLASS_SPR m_sprAchGaugeEmpty;
        private CLASS_SPR m_sprPopupCongrats;
        private CLASS_FNT m_fntButtonValidate;
        private CLASS_FNT m_fntSkipText;
        /// <summary>
        /// Level reached so far, copied from the save in LoadContent and after each RewardPlayer;
        /// it is 0 before any reward and 12 once every level is earned.
        /// </summary>
        private int m_currentLevel;
        /// <summary>
        /// Gauge fill as a fraction of the current level's XP threshold; SCROLL_BAR moves it toward
        /// m_futureXPPercentage, and the value 1 triggers a reward.
        /// </summary>
        private float m_currentXPPercentage;
        private float m_futureXPPercentage;
        /// <summary>
        /// Set by RewardPlayer and cleared by Init, so after the reward popup is validated Draw
        /// keeps the popup on screen instead of the gauge.
        /// </summary>
        private bool m_wasRewarded;
        /// <summary>
        /// XP waiting to be added to the save, indexed by (int)XP_SOURCE; each entry is the item
        /// count times that source's bonus.
        /// </summary>
        private int[] m_curXPPerSource;
        /// <summary>
        /// Raw item counts per source; a zero entry makes INIT skip that source, and Init pushes
        /// these counts into the on-screen texts.
        /// </summary>
        private int[] m_curNbItemsPerSource;
        /// <summary>
        /// Each entry holds one source's wording together with its count; its Text is copied into
        /// the matching m_fntAchTexts entry.
        /// </summary>
        private ArkFontExtended[] m_fntExtAchTexts;
        private CLASS_FNT[] m_fntAchTexts;
        private CLASS_FNT[] m_fntRewardTexts;
        /// <summary>
        /// Number of sources shown so far this screen; it picks which of the four rising gauge
        /// sounds plays.
        /// </summary>
        private int m_nbTextsDisplayed;
        private List<int> m_musicReward;
        private List<int> m_bgReward;
        private List<int> m_playerReward;
        private List<int> m_kittyReward;
        /// <summary>
        /// Each of the four reward lists holds 1-based level numbers in ascending order, because
        /// LoadContent fills them by walking m_rewardPerLevel from index 0.
        /// </summary>
        public List<int> MusicRewards{ get { return m_musicReward; } }
        public List<int> BgRewards{ get { return m_bgReward; } }
        public List<int> PlayerRewards{ get { return m_playerReward; } }
        public List<int> KittyRewards{ get { return m_kittyReward; } }
        /// <summary>
        /// For example, level index 0 needs 2 * 100 = 200 stored units, and one item of the first
        /// source adds 8 of them.
        /// </summary>
        const int c_xpMultFactor = 100;//XP are stored as integer in the savefile. This is a multiplier to be precise with integers values and not have to manage floats in the file.

        /// <summary>
        /// Indexed by (int)XP_SOURCE and kept parallel with m_xpBonusPerSource, so both arrays need
        /// one entry for each source.
        /// </summary>
        private string[] m_xpBonusTexts = new string[]
        {
            TEXTS.GENERAL.XP_SOURCE_TEXT01,
            TEXTS.GENERAL.XP_SOURCE_TEXT02,
            TEXTS.GENERAL.XP_SOURCE_TEXT03,
            TEXTS.GENERAL.XP_SOURCE_TEXT04,
            TEXTS.GENERAL.XP_SOURCE_TEXT05,
            TEXTS.GENERAL.XP_SOURCE_TEXT06,
            TEXTS.GENERAL.XP_SOURCE_TEXT07
        }; //They are wording the number  of XP per source

        /// <summary>
        /// Worked example: AwardXP(source 5, 2) adds 15 * 2 = 30 stored units, which is 30 / 200 =
        /// 0.15 of the level-index-0 gauge.
        /// </summary>
        private int[] m_xpBonusPerSource = new int[] { 8, 4, 1, 6, 1, 15, 1 }; //how much xp is gain per action

        /// <summary>
        /// Entry j is the cosmetic granted when the save reaches level j + 1, so MUSIC comes at
        /// levels 1 and 8 and PLAYER at 5 and 12.
        /// </summary>
        private COSMETIC_REWARD_TYPE[] m_rewardPerLevel = new COSMETIC_REWARD_TYPE[] {COSMETIC_REWARD_TYPE.MUSIC,       COSMETIC_REWARD_TYPE.BACKGROUND,
                                                                                       COSMETIC_REWARD_TYPE.KITTEN,      COSMETIC_REWARD_TYPE.BACKGROUND,
                                                                                       COSMETIC_REWARD_TYPE.PLAYER,      COSMETIC_REWARD_TYPE.BACKGROUND,
                                                                                       COSMETIC_REWARD_TYPE.KITTEN,      COSMETIC_REWARD_TYPE.MUSIC,
                                                                                       COSMETIC_REWARD_TYPE.BACKGROUND,  COSMETIC_REWARD_TYPE.KITTEN,
                                                                                       COSMETIC_REWARD_TYPE.BACKGROUND,  COSMETIC_REWARD_TYPE.PLAYER};//which cosmetic is gained per level

        /// <summary>
        /// Entry m_curLevel is the threshold for the level in progress, times c_xpMultFactor; index
        /// 3, for example, needs 800 stored units.
        /// </summary>
        private int[] m_xpPerLevel = new int[]                           {                2,    3,    5,    8,   12,   18,   27,   40,   60,   90,  135,  210};//how much xp is needed per level
        
        /// <summary>
        /// WAIT_AFTER_SKIP counts this down with the seconds passed to Update before it calls
        /// m_cbAfterSkip.
        /// </summary>
        private TimeSpan BaseWaitTime = new TimeSpan(0,0,0,1,0);//delay between each textunder the bare we wait
       
        //Fail-Safe variables : 
        private bool m_forceReward = false;
        /// <summary>
        /// Index of the source text currently on screen; INIT moves it past empty sources and
        /// OUTRO_TEXT moves it on by one.
        /// </summary>
        private int m_curTxtDisplayed; //index of the last text displayed
        /// <summary>
        /// First source whose XP has not yet been added to the save; SKIP_SCROLL starts from here
        /// so no source is counted twice.
        /// </summary>
        private int m_curTxtToReward; //index of the last text that will be rewarded
        /// <summary>
        /// Update's switch reads this, and Draw and GetInput read it too; RewardPlayer and
        /// EndProgressionBar also set it.
        /// </summary>
        private ACH_UPDATE_STATE m_achUpdateState; // state used for the Update loop
        /// <summary>
        /// Seconds left in WAIT_AFTER_SKIP; both SKIP_SCROLL and the no-source branch of INIT reset
        /// it to BaseWaitTime.
        /// </summary>
        private float m_waitTime; //time elapsed during the wait state
        TYPE_CB_WAIT_AFTER_SKIP m_cbAfterSkip; // callback to decide how to the achievement manager dislay will go on after the wait(String + Bar count var, cosmetic gain, or end of achievements)
        /// <summary>
        /// Set when a skip is taken and cleared only by Init, so GetInput then ignores input until
        /// the REWARD state.
        /// </summary>
        bool m_playerSkippedAlready; //Blocks a new skip if the player already skipped
        /// <summary>
        /// Both RewardPlayer and EndProgressionBar match this signature; their short result is
        /// ignored where the callback is invoked.
        /// </summary>
        public delegate short TYPE_CB_WAIT_AFTER_SKIP();

        public CosmeticAchievementsManager()
        {
        }
        /// <summary>
        /// True once the save has reached the last level, where m_currentLevel equals the 12
        /// entries of m_xpPerLevel.
        /// </summary>
        public bool Completed
        {
            get
            {
                return m_currentLevel == m_xpPerLevel.Length;
            }
        }

        /// <summary>
        /// Needs LoadContent to have run, since it walks m_fntRewardTexts and m_fntExtAchTexts;
        /// entries that were never created because the level was 12 are skipped by the null checks.
        /// </summary>
        public void Dispose()
        {
            // Dropping the callback releases the delegate's reference back to this instance.
            m_cbAfterSkip = null;

            if(m_fntSkipText!=null)
                m_fntSkipText.Dispose();
            m_fntSkipText = null;

            for (int i = 0; i < m_fntRewardTexts.Length; i++)
            {
                if (m_fntRewardTexts[i] != null)
                    m_fntRewardTexts[i].Dispose();
                m_fntRewardTexts[i] = null;
            }

            // m_fntAchTexts[i] and m_fntExtAchTexts[i] are created together in LoadContent, so a
            // non-null extended text means its font exists as well.
            for (int i = 0; i < m_fntExtAchTexts.Length; i++)
            {
                if (m_fntExtAchTexts[i] != null)
                {
                    m_fntAchTexts[i].Dispose();
                    m_fntExtAchTexts[i].Dispose();
                }
                m_fntAchTexts[i] = null;
                m_fntExtAchTexts[i] = null;
            }

            m_musicReward = null;
            m_bgReward = null;
            m_playerReward = null;

            m_rewardPerLevel = null;
            m_fntAchTexts = null;
            m_fntExtAchTexts = null;
            m_curXPPerSource = null;
            m_xpPerLevel = null;
            m_xpBonusPerSource = null;
            m_curNbItemsPerSource = null;

            if (m_sprAchGaugeFull != null)
                m_sprAchGaugeFull.Dispose();
            m_sprAchGaugeFull = null;

            if (m_sprAchGaugeEmpty != null)
                m_sprAchGaugeEmpty.Dispose();
            m_sprAchGaugeEmpty = null;

            if (m_sprPopupCongrats != null)
                m_sprPopupCongrats.Dispose();
            m_sprPopupCongrats = null;
        }

        /// <summary>
        /// Takes the level from the save, sizes the per-source arrays from XP_SOURCE and builds the
        /// reward lists. Fonts and sprites are created only while the level is below 12, so Init,
        /// Update and Draw depend on that branch having run.
        /// </summary>
        public void LoadContent(CLASS_CONTENTMANAGER _content, SpriteBatch _spriteBatch)
        {
            m_currentLevel = SFMAGame.WorldSave.m_curLevel;

            //Sizes each collections with the number of reward sources
            m_curXPPerSource = new int[Enum.GetValues(typeof(XP_SOURCE)).Length];
            // New arrays start at zero, so a fresh manager has no pending XP until AwardXP is
            // called.
            m_curNbItemsPerSource = new int[Enum.GetValues(typeof(XP_SOURCE)).Length];
            m_fntExtAchTexts = new ArkFontExtended[Enum.GetValues(typeof(XP_SOURCE)).Length];
            m_fntAchTexts = new CLASS_FNT[Enum.GetValues(typeof(XP_SOURCE)).Length];
            // One reward text per level, indexed by level - 1 in RewardPlayer and Draw.
            m_fntRewardTexts = new CLASS_FNT[m_rewardPerLevel.Length];
            m_playerReward = new List<int>();
            m_musicReward = new List<int>();
            m_bgReward = new List<int>();
            m_kittyReward = new List<int>();

            //Gets all the level at which each cosmetic is awarded and add them to the right list
            for (int j = 0; j < m_rewardPerLevel.Length; j++)
            {
                switch (m_rewardPerLevel[j])
                {
                    case COSMETIC_REWARD_TYPE.BACKGROUND:
                        {
                            // Stores j + 1 so that each list holds level numbers rather than
                            // indices: BACKGROUND gets 2, 4, 6, 9 and 11.
                            m_bgReward.Add(j+1);
                            break;
                        }
                    case COSMETIC_REWARD_TYPE.KITTEN:
                        {
                            m_kittyReward.Add(j + 1);
                            break;
                        }
                    case COSMETIC_REWARD_TYPE.MUSIC:
                        {
                            m_musicReward.Add(j + 1);
                            break;
                        }
                    case COSMETIC_REWARD_TYPE.PLAYER:
                        {
                            m_playerReward.Add(j + 1);
                            break;
                        }
                    default:
                        break;
                }
            }

            // The literal 12 matches m_xpPerLevel.Length; at the last level there is no threshold
            // left to index.
            if (m_currentLevel < 12)//If we have not unlock all the achievments we still need to load everything
            {
                //iterates throught each reward level and creates a CLASS_FNT for each of them
                for (int i = 0; i < m_fntRewardTexts.Length; i++)
                {
                    // Each reward text starts at zero scale, so it stays invisible until
                    // RewardPlayer starts its SCALE effect.
                    m_fntRewardTexts[i] = new CLASS_FNT("FONTS/UI/UI_(Shark_Random_Funnyness_2)", _content, _spriteBatch);
                    m_fntRewardTexts[i].m_fntZ = 2f;
                    m_fntRewardTexts[i].m_fntX = 1280 / 2;
                    m_fntRewardTexts[i].m_fntY = 720 / 2 + 5;
                    m_fntRewardTexts[i].m_fntScaleX = m_fntRewardTexts[i].m_fntScaleY = 0;
                    m_fntRewardTexts[i].m_fntShaderGlobalOn = false;
                    m_fntRewardTexts[i].m_fntCameraOn = false;
                    m_fntRewardTexts[i].Ark_FntSetLineSpace(-10);
                    m_fntRewardTexts[i].Ark_FntSetEffectOmbre(0, 2, Color.Black);
                    m_fntRewardTexts[i].m_fntEftOmbreOn = true;
                    m_fntRewardTexts[i].AddEffect(new CLASS_EFT_SCALE(m_fntRewardTexts[i]));
                    switch (m_rewardPerLevel[i])
                    {
                        case COSMETIC_REWARD_TYPE.BACKGROUND:
                            m_fntRewardTexts[i].Ark_FntSetText(TEXTS.GENERAL.XP_REWARD_TEXT_01);
                            break;
                        case COSMETIC_REWARD_TYPE.KITTEN:
                            m_fntRewardTexts[i].Ark_FntSetText(TEXTS.GENERAL.XP_REWARD_TEXT_04);
                            break;
                        case COSMETIC_REWARD_TYPE.MUSIC:
                            m_fntRewardTexts[i].Ark_FntSetText(TEXTS.GENERAL.XP_REWARD_TEXT_02);
                            break;
                        case COSMETIC_REWARD_TYPE.PLAYER:
                            m_fntRewardTexts[i].Ark_FntSetText(TEXTS.GENERAL.XP_REWARD_TEXT_03);
                            break;
                        default:
                            break;
                    }
                }

                //iterates throught each text per source and creates a CLASS_FNT for each of them
                for (int i = 0; i < m_fntExtAchTexts.Length; i++)
                {
                    // The text is created with the wording for source i and later given its item
                    // count through SetValue in Init.
                    m_fntExtAchTexts[i] = new ArkFontExtended(m_xpBonusTexts[i], ARK_FNT_EXTENDED_TYPE.ADD_ITEM, 0, 9999);
                    m_fntAchTexts[i] = new CLASS_FNT("FONTS/UI/UI_(Shark_Random_Funnyness_2)", _content, _spriteBatch);
                    m_fntAchTexts[i].m_fntShaderGlobalOn = false;
                    m_fntAchTexts[i].m_fntCameraOn = false;
                    m_fntAchTexts[i].m_fntZ = 0f;
                    m_fntAchTexts[i].m_fntX = 1280 / 2;
                    m_fntAchTexts[i].m_fntY = 720 / 2 + 60;
                    m_fntAchTexts[i].Ark_FntSetLineSpace(-10);
                    m_fntAchTexts[i].AddEffect(new CLASS_EFT_MOVE(m_fntAchTexts[i]));
                    m_fntAchTexts[i].AddEffect(new CLASS_EFT_FADE(m_fntAchTexts[i]));
                    ((CLASS_EFT_MOVE)m_fntAchTexts[i].GetEffect(EFFECT_TYPE.MOVE)).SetMovement(0.5f, 0, -60);
                    ((CLASS_EFT_FADE)m_fntAchTexts[i].GetEffect(EFFECT_TYPE.FADE)).SetFadeIn(0.2f, 0);
                    // Alpha starts at 0, so a source text is hidden until INIT starts its fade-in.
                    m_fntAchTexts[i].m_fntRGBA = new Color(m_fntAchTexts[i].m_fntRGBA.R, m_fntAchTexts[i].m_fntRGBA.G,
                                                            m_fntAchTexts[i].m_fntRGBA.B, 0f);
                    m_fntAchTexts[i].m_fntScaleX = m_fntAchTexts[i].m_fntScaleY = 0.8f;
                    m_fntAchTexts[i].Ark_FntSetText(m_fntExtAchTexts[i].Text);
                }

                //Setting the graph to display the key that has to be pressed to validate a text
                m_fntButtonValidate = new CLASS_FNT("FONTS/UI/UI_(Shark_Random_Funnyness_2)", _content, _spriteBatch);
                // GetInput uses this font's on-screen rectangle as the click target for validating
                // or skipping.
                m_fntButtonValidate.m_fntX = 830; 
                m_fntButtonValidate.m_fntY = 405; 
                m_fntButtonValidate.m_fntScaleX = m_fntButtonValidate.m_fntScaleY = 0.6666667f;
                m_fntButtonValidate.m_fntZ = 2f;
                m_fntButtonValidate.m_fntSymbolScaleFactor = 0.8f;
                m_fntButtonValidate.m_fntCameraOn = false;
                m_fntButtonValidate.m_fntShaderGlobalOn = false;
                m_fntButtonValidate.Ark_FntSetText("[A]");

                //skip CosmeticAchievement animation text
                m_fntSkipText = new CLASS_FNT("FONTS/UI/UI_(Shark_Random_Funnyness_2)", _content, _spriteBatch);
                m_fntSkipText.m_fntX = 830;
                m_fntSkipText.m_fntY = 360;
                m_fntSkipText.m_fntScaleX = m_fntSkipText.m_fntScaleY = 0.6666667f;
                m_fntSkipText.m_fntZ = 2f;
                m_fntSkipText.m_fntCameraOn = false;
                m_fntSkipText.m_fntShaderGlobalOn = false;
                m_fntSkipText.Ark_FntSetEffectOmbre(3, 3, Color.Black);
                m_fntSkipText.m_fntEftOmbreOn = true;
                m_fntSkipText.Ark_FntSetText(TEXTS.GENERAL.SKIP_COSMETIC_GAUGE);

                //Setting the sprites displayed during the level success
                m_sprAchGaugeFull = new CLASS_SPR("GAME/HUD/IngameHud/jauge_achievements_full", _content, _spriteBatch);
                m_sprAchGaugeFull.m_sprX = 640;
                m_sprAchGaugeFull.m_sprY = 720 / 2 ;
                m_sprAchGaugeFull.m_sprZ = 2f;
                m_sprAchGaugeFull.m_sprScaleX = m_sprAchGaugeFull.m_sprScaleY = 0.7f;
                m_sprAchGaugeFull.m_sprCameraOn = false;
                m_sprAchGaugeFull.m_sprShaderGlobalOn = false;
                // The full gauge is clipped from the left, so the fraction passed to
                // Ark_SprAdjustEffectScissor sets how much of it shows: 0.5 shows the left half.
                m_sprAchGaugeFull.Ark_SprSetEffectScissor(SCISSOR_TYPE.LEFT_TO_RIGHT, 180, 592, 0, (int)m_sprAchGaugeFull.m_texHeight);
                // Fraction of the current level already earned: 150 stored XP at level index 0
                // gives 150 / 200 = 0.75.
                m_currentXPPercentage = (float)SFMAGame.WorldSave.m_curXP / (float)(m_xpPerLevel[SFMAGame.WorldSave.m_curLevel] * c_xpMultFactor);
                m_sprAchGaugeFull.Ark_SprAdjustEffectScissor(m_currentXPPercentage);

                m_sprPopupCongrats = new CLASS_SPR("GAME/HUD/IngameHud/popup_congratulations", _content, _spriteBatch);
                m_sprPopupCongrats.m_sprX = 640;
                m_sprPopupCongrats.m_sprY = 720 / 2;
                m_sprPopupCongrats.m_sprZ = 4f;
                // Zero scale hides the popup until RewardPlayer starts its SCALE effect.
                m_sprPopupCongrats.m_sprScaleX = m_sprPopupCongrats.m_sprScaleY = 0f;
                m_sprPopupCongrats.m_sprCameraOn = false;
                m_sprPopupCongrats.m_sprShaderGlobalOn = false;
                m_sprPopupCongrats.AddEffect(new CLASS_EFT_SCALE(m_sprPopupCongrats));

                m_sprAchGaugeEmpty = new CLASS_SPR("GAME/HUD/IngameHud/jauge_achievements_empty", _content, _spriteBatch);
                m_sprAchGaugeEmpty.m_sprX = 640;
                m_sprAchGaugeEmpty.m_sprY = 720 / 2;
                m_sprAchGaugeEmpty.m_sprZ = 4f;
                m_sprAchGaugeEmpty.m_sprScaleX = m_sprAchGaugeEmpty.m_sprScaleY = 0.7f;
                m_sprAchGaugeEmpty.m_sprCameraOn = false;
                m_sprAchGaugeEmpty.m_sprShaderGlobalOn = false;
            }
            
        }

        /// <summary>
        /// Rearms a screen that LoadContent built. It shows the PC cursor, sets the gauge from the
        /// saved XP, resets the text indices, skip flag and reward animations, and copies the
        /// current item counts into the source texts. Update then starts in the INIT state.
        /// </summary>
        public void Init()
        {
            CLASS_GAMEPAD.ShowCursorPC(true);
            CLASS_GAMEPAD.ForceRelativeMouseMode(false);

            //Initialise bar texts 
            m_currentXPPercentage = (float)SFMAGame.WorldSave.m_curXP / (float)(m_xpPerLevel[SFMAGame.WorldSave.m_curLevel] * c_xpMultFactor);
            // This places the gauge at the saved progress before any new XP is shown.
            m_sprAchGaugeFull.Ark_SprAdjustEffectScissor(m_currentXPPercentage);

            m_curTxtDisplayed = 0;
            m_curTxtToReward = 0;
            m_playerSkippedAlready = false;
            // The texts take the counts as they stand now, while the zero check and the XP added
            // later read the live arrays.
            for (int i = 0; i < m_fntExtAchTexts.Length; i++)
            {
                m_fntExtAchTexts[i].SetValue(m_curNbItemsPerSource[i]);
            }

            m_achUpdateState = ACH_UPDATE_STATE.INIT;
            m_currentXPPercentage = (float)SFMAGame.WorldSave.m_curXP / (float)(m_xpPerLevel[SFMAGame.WorldSave.m_curLevel] * c_xpMultFactor);

            m_wasRewarded = false;

            // Reward texts and the popup go back to zero scale with a fresh SCALE effect, so a
            // second screen replays the grow animation.
            for (int i = 0; i < m_fntRewardTexts.Length; i++)
            {
                m_fntRewardTexts[i].m_fntScaleX = m_fntRewardTexts[i].m_fntScaleY = 0;
                ((CLASS_EFT_SCALE)m_fntRewardTexts[i].GetEffect(EFFECT_TYPE.SCALE)).SetScale(0.25f, 0.7f);
            }

            m_sprPopupCongrats.m_sprScaleX = m_sprPopupCongrats.m_sprScaleY = 0;
            ((CLASS_EFT_SCALE)m_sprPopupCongrats.GetEffect(EFFECT_TYPE.SCALE)).SetScale(0.25f, 0.7f);

            m_nbTextsDisplayed = 0;
        }

        /// <summary>
        /// After RewardPlayer, m_forceReward stays set until UnforceReward is called. While it is
        /// set, this returns how many items of _type are unlocked, but only if _type is the kind
        /// granted for the level just reached, and -1 otherwise. Example: reaching level 4
        /// (BACKGROUND) makes HasToForceUpgrade(BACKGROUND) return 2, for levels 2 and 4, and any
        /// other kind return -1.
        /// </summary>
        public int HasToForceUpgrade(COSMETIC_REWARD_TYPE _type)
        {
            if (m_forceReward)
            {
                // m_currentLevel was just raised, so level - 1 indexes the reward for the level
                // reached.
                COSMETIC_REWARD_TYPE typeToReward = m_rewardPerLevel[m_currentLevel - 1];
                if (typeToReward != _type)
                {
                    return -1;
                }
                return GetNbItemsUnlocked(_type);
            }
            return -1;
        }

        public void UnforceReward()
        {
            m_forceReward = false;
        }

        /// <summary>
        /// Counts the reward levels of _type that are less than or equal to m_currentLevel. Since
        /// the lists are ascending, the first greater entry ends the count; at level 8 MUSIC gives
        /// 2 (levels 1 and 8) and KITTEN gives 2 (levels 3 and 7). Any other type returns 0.
        /// </summary>
        public int GetNbItemsUnlocked(COSMETIC_REWARD_TYPE _type)
        {
            int cosmeticUnlockedValue = 0;
            switch (_type)
            {
                case COSMETIC_REWARD_TYPE.BACKGROUND:
                    for (int i = 0; i < m_bgReward.Count; i++)
                    {
                        if (m_currentLevel < m_bgReward[i]) break;
                        cosmeticUnlockedValue++;
                    }
                    break;

                case COSMETIC_REWARD_TYPE.KITTEN:
                    for (int i = 0; i < m_kittyReward.Count; i++)
                    {
                        if (m_currentLevel < m_kittyReward[i]) break;
                        cosmeticUnlockedValue++;
                    }
                    break;

                case COSMETIC_REWARD_TYPE.MUSIC:
                    for (int i = 0; i < m_musicReward.Count; i++)
                    {
                        // This branch checks every entry instead of stopping early, which gives
                        // the same count because the list is ascending.
                        if (m_currentLevel >= m_musicReward[i]) cosmeticUnlockedValue++;
                    }
                    break;

                case COSMETIC_REWARD_TYPE.PLAYER:
                    for (int i = 0; i < m_playerReward.Count; i++)
                    {
                        if (m_currentLevel < m_playerReward[i]) break;
                        cosmeticUnlockedValue++;
                    }
                    break;
            }

            return cosmeticUnlockedValue;
        }

        /// <summary>
        /// Adds to both the item count and the XP, nothing is checked, and the sums carry over
        /// until END calls ReinitXP. Example: three items of the first source add 3 items and 24 XP
        /// units.
        /// </summary>
        public void AwardXP(XP_SOURCE _source, int _value)
        {
            //Add new xp according to source type
            m_curNbItemsPerSource[(int)_source] += _value;
            m_curXPPerSource[(int)_source] += m_xpBonusPerSource[(int)_source]*_value;
        }

        /// <summary>
        /// Clears all pending source data so the next screen starts empty; END calls this on every
        /// Update that reaches it.
        /// </summary>
        public void ReinitXP()
        {
            for (int i = 0; i < m_curNbItemsPerSource.Length; i++)
            {
                m_curNbItemsPerSource[i] = 0;
                m_curXPPerSource[i] = 0;
            }
        }

        /// <summary>
        /// Raises the saved level by one and zeroes the saved XP, so any XP past the threshold is
        /// not carried into the next level. It then switches to REWARD and starts the popup and the
        /// reward text for the new level. It returns 0 only to fit TYPE_CB_WAIT_AFTER_SKIP.
        /// </summary>
        public short RewardPlayer()
        {
            m_forceReward = true;
            m_achUpdateState = ACH_UPDATE_STATE.REWARD;
            // m_currentLevel is resynced from the save so that HasToForceUpgrade,
            // GetNbItemsUnlocked and Draw see the new level.
            SFMAGame.WorldSave.m_curLevel++;
            m_currentLevel = SFMAGame.WorldSave.m_curLevel;
            SFMAGame.WorldSave.m_curXP = 0;
            m_wasRewarded = true;
            
            SFMAGame.AudioBank.PlaySound("POP_UPS_ARRIVEE", null);
            m_sprPopupCongrats.StartEffect(EFFECT_TYPE.SCALE);
            // m_currentLevel - 1 is the index of the level just reached; Draw and
            // HasToForceUpgrade use the same index.
            m_fntRewardTexts[m_currentLevel-1].StartEffect(EFFECT_TYPE.SCALE);
            
            return 0;
        }
        
        /// <summary>
        /// Used as the wait callback when no reward is due; the next Update then runs END.
        /// </summary>
        public short EndProgressionBar()
        {
            m_achUpdateState = ACH_UPDATE_STATE.END;
            return 0;
        }

        /// <summary>
        /// Returns SKIP when the validate button is clicked or gamepad button entry 26 has bit 0
        /// set, and CONTINUE otherwise. Input is read only before the first skip or while in
        /// REWARD, so the reward popup can always be validated.
        /// </summary>
        public int GetInput()
        {
            //CosmeticAchievement skip state if player pressed the A btn / click left 
            bool clickPlayed = false;
            if (!m_playerSkippedAlready || m_achUpdateState == ACH_UPDATE_STATE.REWARD)
            {
                // The mouse is checked only when GetLastUsedPad returns -1; otherwise only the
                // gamepad bit below can trigger.
                if (CLASS_GAMEPAD.GetLastUsedPad() == -1)
                {
                    float mouseX = CLASS_GAMEPAD.GetLogicalMouseX();
                    float mouseY = CLASS_GAMEPAD.GetLogicalMouseY();
                    // This is a hit test of the logical mouse position against the validate
                    // button's rectangle, on both axes.
                    if (CLASS_TOOLS.Ark_ToolsValueInRange(mouseY,
                                                          m_fntButtonValidate.GetRectangle().Top,
                                                          (float)m_fntButtonValidate.GetRectangle().Bottom) &&
                        CLASS_TOOLS.Ark_ToolsValueInRange(mouseX,
                                                          m_fntButtonValidate.GetRectangle().Left,
                                                          (float)m_fntButtonValidate.GetRectangle().Right))
                    {
                        // The button grows to 0.75 while hovered and returns to 0.6666667
                        // otherwise; a click counts only while hovering.
                        m_fntButtonValidate.m_fntScaleX = m_fntButtonValidate.m_fntScaleY = 0.75f;
                        clickPlayed = CLASS_GAMEPAD.IsMouseLeftButtonPressed();
                    }
                    else
                    {
                        m_fntButtonValidate.m_fntScaleX = m_fntButtonValidate.m_fntScaleY = 0.6666667f;
                    }
                }

                if ((clickPlayed) || ((int)CLASS_GAMEPAD.m_gpad.m_gpadButtons[26] & 1) != 0)
                {
                    return (int)ACH_RES_CODE.SKIP;
                }
            }

            return (int)ACH_RES_CODE.CONTINUE;
        }

        /// <summary>
        /// Advances the move and fade effects of every source text and the popup's scale effect;
        /// Update calls this before reading input, so EffectOn values are current.
        /// </summary>
        public void UpdateGraphs(float _elapsed)
        {
            //Update CLASS_FNT and CLASS_SPR
            for (int i = 0; i < m_fntAchTexts.Length; i++)
            {
                m_fntAchTexts[i].Ark_FntProcess(_elapsed);
            }
            m_sprPopupCongrats.Ark_SprProcess(_elapsed);
        }

        /// <summary>
        /// Runs one step of the progression and returns ACH_RES_CODE.END once it is done, or 0
        /// otherwise. The usual path is INIT, then INTRO_TEXT, SCROLL_BAR and OUTRO_TEXT for each
        /// non-empty source. It then goes to REWARD or back to INIT, and finally to END. A skip
        /// outside REWARD goes to SKIP_SCROLL, then WAIT_AFTER_SKIP, then the chosen callback.
        /// </summary>
        public int Update(float _elapsed)
        {
            UpdateGraphs(_elapsed);

            int playerInput = GetInput();
            // The skip flag set here blocks further skips through GetInput, so SKIP_SCROLL runs
            // only once per Init.
            if (playerInput == (int)ACH_RES_CODE.SKIP && m_achUpdateState != ACH_UPDATE_STATE.REWARD)
            {
                m_achUpdateState = ACH_UPDATE_STATE.SKIP_SCROLL;
                m_playerSkippedAlready = true;
            }

            switch (m_achUpdateState)
            {
                //2 actions : 
                //  -sets up the current text to display on fade and movement
                //  -finds the next text not equals to 0 in displayable in the array
                case ACH_UPDATE_STATE.INIT:
                    {
                        //go get the next text to display (different of 0 and set it to display state) 
                        while (m_curTxtDisplayed < m_curNbItemsPerSource.Length &&
                               m_curNbItemsPerSource[m_curTxtDisplayed] == 0)
                        { 
                             m_curTxtDisplayed++; 
                        }
                        // No XP from this source has been added yet, so a skip during INTRO_TEXT
                        // still adds it in SKIP_SCROLL.
                        m_curTxtToReward = m_curTxtDisplayed;
                        //if we have not any text to display then we will have to wait before ending the progression
                        if (m_curTxtDisplayed == m_curNbItemsPerSource.Length)
                        {
                            // With no remaining source, the screen waits one second and then ends
                            // without a reward.
                            m_waitTime = (float)BaseWaitTime.TotalSeconds;
                            m_achUpdateState = ACH_UPDATE_STATE.WAIT_AFTER_SKIP;
                            m_cbAfterSkip = EndProgressionBar;
                        }
                        else
                        {
                            m_nbTextsDisplayed++;
                            m_achUpdateState = ACH_UPDATE_STATE.INTRO_TEXT;
                            ((CLASS_EFT_FADE)m_fntAchTexts[m_curTxtDisplayed].GetEffect(EFFECT_TYPE.FADE)).SetFadeIn(1f, 0);
                            ((CLASS_EFT_MOVE)m_fntAchTexts[m_curTxtDisplayed].GetEffect(EFFECT_TYPE.MOVE)).MoveIn();
                            // The move and fade effects are started here and advanced by
                            // UpdateGraphs; INTRO_TEXT waits for both to finish.
                            m_fntAchTexts[m_curTxtDisplayed].StartEffect(EFFECT_TYPE.MOVE);
                            m_fntAchTexts[m_curTxtDisplayed].StartEffect(EFFECT_TYPE.FADE);
                            m_fntAchTexts[m_curTxtDisplayed].Ark_FntSetText(m_fntExtAchTexts[m_curTxtDisplayed].Text);
                        }
                        break;
                    }

                //Waits until we have fade in and moved the text onto the screen
                case ACH_UPDATE_STATE.INTRO_TEXT:
                    {
                        if (((CLASS_EFT_MOVE)m_fntAchTexts[m_curTxtDisplayed].GetEffect(EFFECT_TYPE.MOVE)).EffectOn ||
                            ((CLASS_EFT_FADE)m_fntAchTexts[m_curTxtDisplayed].GetEffect(EFFECT_TYPE.FADE)).EffectOn)
                            break;

                        m_achUpdateState = ACH_UPDATE_STATE.SCROLL_BAR;
                        //starts the CLASS_EFTScissor evolution
                        m_currentXPPercentage = (float)SFMAGame.WorldSave.m_curXP / (float)(m_xpPerLevel[SFMAGame.WorldSave.m_curLevel] * c_xpMultFactor);
                        // The target is computed before the XP is added below, so it is (saved +
                        // source) / threshold: 150 + 80 over 200 gives 1.15, which is clamped to
                        // 1.
                        m_futureXPPercentage = (float)(SFMAGame.WorldSave.m_curXP + m_curXPPerSource[m_curTxtDisplayed]) / (float)(m_xpPerLevel[SFMAGame.WorldSave.m_curLevel] * c_xpMultFactor);
                        // The first, second and third sources each get their own rising sound, and
                        // the fourth and later ones share the last sound.
                        if (m_nbTextsDisplayed == 1)
                        {
                            SFMAGame.AudioBank.PlaySound("MONTEE_JAUGE_MONTEE_01", null);
                        }
                        else if (m_nbTextsDisplayed == 2)
                        {
                            SFMAGame.AudioBank.PlaySound("MONTEE_JAUGE_MONTEE_02", null);
                        }
                        else if (m_nbTextsDisplayed == 3)
                        {
                            SFMAGame.AudioBank.PlaySound("MONTEE_JAUGE_MONTEE_03", null);
                        }
                        else
                        {
                            SFMAGame.AudioBank.PlaySound("MONTEE_JAUGE_MONTEE_04", null);
                        }

                        // The save takes the source's full XP even when the bar is clamped, and
                        // RewardPlayer later zeroes it.
                        SFMAGame.WorldSave.m_curXP += m_curXPPerSource[m_curTxtDisplayed];
                        // Moving the index forward marks this source as counted, so a later skip
                        // starts at the next one.
                        m_curTxtToReward++;
                        if (m_futureXPPercentage > 1) m_futureXPPercentage = 1;

                        break;
                    }

                //updates CLASS_EFTScissor
                case ACH_UPDATE_STATE.SCROLL_BAR:
                    {
                        // The clamp below makes current equal future exactly, so this equality
                        // test does end the scroll.
                        if (m_currentXPPercentage == m_futureXPPercentage)
                        {
                            m_achUpdateState = ACH_UPDATE_STATE.OUTRO_TEXT;
                            ((CLASS_EFT_MOVE)m_fntAchTexts[m_curTxtDisplayed].GetEffect(EFFECT_TYPE.MOVE)).MoveOut();
                            ((CLASS_EFT_FADE)m_fntAchTexts[m_curTxtDisplayed].GetEffect(EFFECT_TYPE.FADE)).SetFadeOut(0.5f, 0);
                            m_fntAchTexts[m_curTxtDisplayed].StartEffect(EFFECT_TYPE.MOVE);
                            m_fntAchTexts[m_curTxtDisplayed].StartEffect(EFFECT_TYPE.FADE);
                            break;
                        }

                        // The step is a fixed fraction per Update call, so the speed follows the
                        // frame rate; going from 0.2 to 0.4 takes about 32 calls.
                        m_currentXPPercentage += 0.00625f;
                        if (m_currentXPPercentage > m_futureXPPercentage) m_currentXPPercentage = m_futureXPPercentage;
                        m_sprAchGaugeFull.Ark_SprAdjustEffectScissor(m_currentXPPercentage);
                        break;
                    }

                //Waits until the end of move out and fade out to set up de next text display (reset readys states and adjust current display text var)
                case ACH_UPDATE_STATE.OUTRO_TEXT:
                    {
                        if (((CLASS_EFT_MOVE)m_fntAchTexts[m_curTxtDisplayed].GetEffect(EFFECT_TYPE.MOVE)).EffectOn ||
                            ((CLASS_EFT_FADE)m_fntAchTexts[m_curTxtDisplayed].GetEffect(EFFECT_TYPE.FADE)).EffectOn)
                            break;

                        // The source just shown is done; INIT starts its search for the next
                        // non-empty source from the index after it.
                        m_curTxtDisplayed++;

                        //if the reward is fill then reward the player
                        if (m_currentXPPercentage == 1)
                        {
                            // A full bar awards one level and moves to REWARD, so sources after
                            // this one are never shown, and END then clears their pending XP.
                            RewardPlayer();
                        }
                        else
                        {
                            m_achUpdateState = ACH_UPDATE_STATE.INIT;
                        }

                        break;
                    }

                //waits during the cosmetic gain animation and then ends the Acheivement system
                case ACH_UPDATE_STATE.REWARD:
                    {
                        //if the animation is ended and the player has validate the reward
                        if (!m_sprPopupCongrats.GetEffect(EFFECT_TYPE.SCALE).EffectOn&&playerInput==(int)ACH_RES_CODE.SKIP)
                        {
                            // The level was already granted in RewardPlayer; this only waits until
                            // the popup has finished growing and the player validates.
                            SFMAGame.AudioBank.PlaySound("NEW_COSMETIC_UNLOCKED", null);
                            m_achUpdateState = ACH_UPDATE_STATE.END;
                        }
                        break;
                    }

                //if the player asked a skip then the text aren't scrolled anmore and they are displayed at the same time up to higher value
                case ACH_UPDATE_STATE.SKIP_SCROLL:
                    {
                        //Each text is moved out the screen
                        for (int i = 0; i < m_curNbItemsPerSource.Length; i++)
                        {
                            // Every source text is reset to its start height and made transparent,
                            // then its move-out and fade-out are started so that nothing stays on
                            // screen.
                            m_fntAchTexts[i].m_fntY = 720 / 2 + 60;
                            m_fntAchTexts[i].m_fntRGBA = new Color(m_fntAchTexts[i].m_fntRGBA.R, m_fntAchTexts[i].m_fntRGBA.G,
                                                         m_fntAchTexts[i].m_fntRGBA.B, 0f);
                            ((CLASS_EFT_MOVE)m_fntAchTexts[i].GetEffect(EFFECT_TYPE.MOVE)).MoveOut();
                            ((CLASS_EFT_FADE)m_fntAchTexts[i].GetEffect(EFFECT_TYPE.FADE)).SetFadeOut(0.5f, 0);
                            m_fntAchTexts[i].StartEffect(EFFECT_TYPE.MOVE);
                            m_fntAchTexts[i].StartEffect(EFFECT_TYPE.FADE);
                        }

                        //text and bar value are increasing at the same time 
                        m_currentXPPercentage = Math.Min(1f, (float)SFMAGame.WorldSave.m_curXP / (float)(m_xpPerLevel[SFMAGame.WorldSave.m_curLevel] * c_xpMultFactor));
                        // The bar first shows the XP already saved, clamped to 1 in case it was
                        // reached before the skip.
                        m_sprAchGaugeFull.Ark_SprAdjustEffectScissor(m_currentXPPercentage);
                        // Adds XP for every source not yet counted, including zero ones, and stops
                        // at the first that pushes the bar past 1. Example: 150 saved of 200 plus
                        // 80 gives 1.15, so the bar is clamped to 1 and the reward path is taken.
                        for (int i = m_curTxtToReward; i < m_curNbItemsPerSource.Length; i++)
                        {
                            m_futureXPPercentage = (float)(SFMAGame.WorldSave.m_curXP + m_curXPPerSource[i])/ (float)(m_xpPerLevel[SFMAGame.WorldSave.m_curLevel] * c_xpMultFactor);
                            m_currentXPPercentage = m_futureXPPercentage;
                            SFMAGame.WorldSave.m_curXP += m_curXPPerSource[i];
                           
                            // A value of exactly 1 does not stop the loop, but any later addition
                            // still ends up clamped to 1, so the reward check below holds.
                            if (m_currentXPPercentage > 1)
                            {
                                m_currentXPPercentage = 1;
                                m_sprAchGaugeFull.Ark_SprAdjustEffectScissor(m_currentXPPercentage);
                                break;
                            }
                            m_sprAchGaugeFull.Ark_SprAdjustEffectScissor(m_currentXPPercentage);
                        }

                        if (m_currentXPPercentage == 1)
                        {
                            m_cbAfterSkip = RewardPlayer;
                        }
                        else
                        {
                            m_cbAfterSkip = EndProgressionBar;
                        }
                        // Both results wait one second before the callback, which gives the
                        // skipped bar time to be seen.
                        m_waitTime = (float)BaseWaitTime.TotalSeconds;
                        m_achUpdateState = ACH_UPDATE_STATE.WAIT_AFTER_SKIP;

                        break;
                    }

                //Little wait at the end of the progression so the player can breath a little bit before they can give an input
                case ACH_UPDATE_STATE.WAIT_AFTER_SKIP:
                    {
                        m_waitTime -= _elapsed;
                        if (m_waitTime <= 0)
                        {
                            // The callback moves the state to REWARD or END, so this runs only
                            // once per wait.
                            m_cbAfterSkip();
                        }
                        break;
                    }
                //Display nothing and  tell acheievement sys is done
                case ACH_UPDATE_STATE.END:
                    {
                        // The state stays END, so every later Update clears the per-source data
                        // again and returns END until Init is called.
                        ReinitXP();
                        return (int)ACH_RES_CODE.END;
                    }
            }

            // Reached in every state except END while the progression is still running.
            return 0;
        }
        /// <summary>
        /// Queues sprites and fonts for Z-sorted display, so the order of the calls here does not
        /// decide layering. The choice between the gauge and the popup follows the state and
        /// m_wasRewarded.
        /// </summary>
        public void Draw(float _elapsed)
        {
            switch (m_achUpdateState)
            {
                case ACH_UPDATE_STATE.REWARD:
                   {
                       // m_currentLevel was raised by RewardPlayer, so level - 1 selects the text
                       // for the level just reached.
                       m_fntRewardTexts[m_currentLevel - 1].Ark_FntDisplayToZSort();
                       m_sprPopupCongrats.Ark_SprDisplayToZSort();
                       m_fntButtonValidate.Ark_FntDisplayToZSort();
                       m_fntSkipText.Ark_FntDisplayToZSort();
                       break;
                   }
                default:
                    {
                        m_fntSkipText.Ark_FntDisplayToZSort();
                        m_fntButtonValidate.Ark_FntDisplayToZSort();

                        // After a validated reward the popup stays up through END; without a
                        // reward the gauge is drawn instead.
                        if (m_wasRewarded==true)
                        {
                            m_fntRewardTexts[m_currentLevel - 1].Ark_FntDisplayToZSort();
                            m_sprPopupCongrats.Ark_SprDisplayToZSort();
                        }
                        else
                        {
                            m_sprAchGaugeFull.Ark_SprDisplayToZSort();
                            m_sprAchGaugeEmpty.Ark_SprDisplayToZSort();
                        }
                        break;
                    }
            } 

            // All source texts are queued every frame; hidden ones stay invisible because of their
            // alpha, set by the fade effects and SKIP_SCROLL.
            for (int i = 0; i < m_fntAchTexts.Length; i++)
            {
                m_fntAchTexts[i].Ark_FntDisplayToZSort();
            }
        } 
    }
}
