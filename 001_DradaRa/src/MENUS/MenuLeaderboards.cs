/*
 * Shows a leaderboard screen that fetches up to six rows per page through SteamWrapper, lets the
 * player page through the top view, and cycles among three views. The fetch progress lives in
 * static CLASS_GAMERSERVICES fields. Update turns NotCreated into a download request and Creating,
 * then polls until items stop downloading, fills the row fonts, and sets Ready with
 * LBS_LOCALCHECK. GetInput acts on paging or view changes only in LBS_LOCALCHECK, and each change
 * resets those fields so the next Update fetches again. Initialize positions objects that
 * InternalLoad creates, so InternalLoad must run first.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using GameLibrary.LowLevel;

using RalteRel;
using DradaRa.PCONLY;
using DradaRa.GUI;

namespace DradaRa.MENUS
{
    /// <summary>
    /// A Menu whose one handled state, LEADERBOARD, is also its start state; it owns every sprite
    /// and font it loads and releases them in Dispose.
    /// </summary>
    public class MenuLeaderboards : Menu
    {
        /// <summary>
        /// Only LEADERBOARD has a case in InitState, Update and GetInput; the other values fall to
        /// the default branches and do nothing.
        /// </summary>
        enum LEADERBOARD_STATE
        {
            LEADERBOARD,
            NOTCONNECTED,
            NONE,
            MAX_STATES
        }

        #region Members
        /// <summary>
        /// Current screen state; Initialize and ChangeState set it, and each then runs InitState to
        /// reset the page fields.
        /// </summary>
        LEADERBOARD_STATE m_state;

        CLASS_SPR m_sprBackground;
        /// <summary>
        /// Three title texts, one per view, chosen in Draw by the integer value of
        /// m_leaderboardView.
        /// </summary>
        CLASS_FNT[] m_fntViews;
        CLASS_SPR m_sprBack;
        /// <summary>
        /// Back and view-switch labels; Initialize registers them as on-screen buttons 0 and 1.
        /// </summary>
        CLASS_FNT m_fntBack;
        CLASS_FNT m_fntSwitch;
        /// <summary>
        /// Page labels that replace m_sprPrevious and m_sprNext when GetLastUsedPad returns
        /// something other than -1.
        /// </summary>
        CLASS_FNT m_fntPrevious2;
        CLASS_FNT m_fntNext2;
        CLASS_SPR m_sprPrevious, m_sprNext;

        /// <summary>
        /// Accumulates truncated frame time for the arrow bobbing; m_shiftValue copies it before it
        /// wraps back to 0 at 20.
        /// </summary>
        int m_animTimer;
        int m_shiftValue;
        CLASS_SPR m_sprUpArrow;
        CLASS_SPR m_sprDownArrow;

        /// <summary>
        /// Shared highlight cartouche, drawn in place of the row cartouche on whichever row holds
        /// the player; Update moves it onto that row.
        /// </summary>
        CLASS_SPR m_sprCartouchePlayer;
        /// <summary>
        /// Each row array below gets seven slots, but Update fills at most six and Draw shows at
        /// most six, matching the page step of six used in paging.
        /// </summary>
        CLASS_SPR[] m_sprCartouche;
        CLASS_FNT[] m_fntRank;
        CLASS_FNT[] m_fntGamertag;
        CLASS_FNT[] m_fntScore;
        /// <summary>
        /// Reused character buffers for rank and score text; Ark_ToolsToCharArray returns the
        /// buffer it wrote, and that result is stored back here.
        /// </summary>
        char[] m_strScore;
        char[] m_strRank;

        /// <summary>
        /// Number of rows Draw walks. It is set from the clamped item count after a download and
        /// reset to 0 by InitState.
        /// </summary>
        int m_pageCount;
        int m_selection;

        CLASS_SPR m_sprScrollBar, m_sprScrollCursor;

        /// <summary>
        /// True once the current page's rows are filled. Paging and view changes clear it, which
        /// hides the row text and arrows until the next download completes.
        /// </summary>
        bool m_initLeaderboard;
        bool m_readLeaderboard;

        bool m_popupNotConnected;

        string m_strRankingFormat = "{0}";
        /// <summary>
        /// Current view; its integer value indexes m_fntViews and is passed to
        /// ArkDownloadLeaderboard as the view argument.
        /// </summary>
        LEADERBOARD_VIEW m_leaderboardView;

        /// <summary>
        /// Even rows use the colors ending in 0, odd rows those ending in 1, and the player's row
        /// the Player colors; IDColor0 and IDColorPlayer reuse ScoreColor.
        /// </summary>
        static private Color ScoreColor = new Color(92, 51, 31);
        static private Color RankColor0 = new Color(255, 203, 153);
        static private Color RankColor1 = new Color(253, 205, 1);
        static private Color RankColorPlayer = Color.White;
        static private Color IDColor0 = ScoreColor;
        static private Color IDColor1 = Color.Black;
        static private Color IDColorPlayer = ScoreColor;

        /// <summary>
        /// Button label list; InternalLoad creates it and Initialize adds one "OK" entry.
        /// </summary>
        System.Collections.Generic.List<string> m_msgBoxButtonListOK;
        #endregion

        #region Constructors/Destructors
        /// <summary>
        /// Only sets m_showCursorPC; sprites and fonts are created later in InternalLoad.
        /// </summary>
        public MenuLeaderboards(MenuManager _manager, Game _game, SpriteBatch _spriteBatch) : base(_manager, _game, _spriteBatch)
        {
            m_showCursorPC = true;
        }

        /// <summary>
        /// Releases each sprite and font and nulls its field. The null checks let this run when
        /// InternalLoad never ran or a field is already released, and base.Dispose runs last.
        /// </summary>
        public override void Dispose()
        {
            m_strScore = null;
            m_strRank = null;

            if (m_sprBackground != null)
            {
                m_sprBackground.Dispose();
                m_sprBackground = null;
            }

            // Per-element checks skip slots that were never filled before the array itself is
            // dropped.
            if (m_fntViews != null)
            {
                for (int i = 0; i < m_fntViews.Length; ++i)
                {
                    if (m_fntViews[i] != null)
                    {
                        m_fntViews[i].Dispose();
                        m_fntViews[i] = null;
                    }
                }
                m_fntViews = null;
            }

            if (m_sprCartouchePlayer != null)
                m_sprCartouchePlayer.Dispose();
            m_sprCartouchePlayer = null;

            if (m_sprBack != null)
            {
                m_sprBack.Dispose();
                m_sprBack = null;
            }

            if (m_fntBack != null)
            {
                m_fntBack.Dispose();
                m_fntBack = null;
            }

            if (m_fntSwitch != null)
            {
                m_fntSwitch.Dispose();
                m_fntSwitch = null;
            }

            if (m_sprPrevious != null)
            {
                m_sprPrevious.Dispose();
                m_sprPrevious = null;
            }

            if (m_sprNext != null)
            {
                m_sprNext.Dispose();
                m_sprNext = null;
            }

            if (m_fntPrevious2 != null)
            {
                m_fntPrevious2.Dispose();
                m_fntPrevious2 = null;
            }

            if (m_fntNext2 != null)
            {
                m_fntNext2.Dispose();
                m_fntNext2 = null;
            }

            if (m_sprCartouche != null)
            {
                for (int i = 0; i < m_sprCartouche.Length; ++i)
                {
                    if (m_sprCartouche[i] != null)
                    {
                        m_sprCartouche[i].Dispose();
                        m_sprCartouche[i] = null;
                    }
                }
                m_sprCartouche = null;
            }

            if (m_fntRank != null)
            {
                for (int i = 0; i < m_fntRank.Length; ++i)
                {
                    if (m_fntRank[i] != null)
                    {
                        m_fntRank[i].Dispose();
                        m_fntRank[i] = null;
                    }
                }
                m_fntRank = null;
            }

            if (m_fntGamertag != null)
            {
                for (int i = 0; i < m_fntGamertag.Length; ++i)
                {
                    if (m_fntGamertag[i] != null)
                    {
                        m_fntGamertag[i].Dispose();
                        m_fntGamertag[i] = null;
                    }
                }
                m_fntGamertag = null;
            }

            if (m_fntScore != null)
            {
                for (int i = 0; i < m_fntScore.Length; ++i)
                {
                    if (m_fntScore[i] != null)
                    {
                        m_fntScore[i].Dispose();
                        m_fntScore[i] = null;
                    }
                }
                m_fntScore = null;
            }

            if (m_sprScrollBar != null)
            {
                m_sprScrollBar.Dispose();
                m_sprScrollBar = null;
            }

            if (m_sprScrollCursor != null)
            {
                m_sprScrollCursor.Dispose();
                m_sprScrollCursor = null;
            }

            // The strings hold no resources, so entries are only nulled before the list is
            // cleared.
            if (m_msgBoxButtonListOK != null)
            {
                for (int i = 0; i < m_msgBoxButtonListOK.Count; ++i)
                    m_msgBoxButtonListOK[i] = null;

                m_msgBoxButtonListOK.Clear();
                m_msgBoxButtonListOK = null;
            }

            if (m_sprUpArrow != null)
            {
                m_sprUpArrow.Dispose();
                m_sprUpArrow = null;
            }
            if (m_sprDownArrow != null)
            {
                m_sprDownArrow.Dispose();
                m_sprDownArrow = null;
            }


            base.Dispose();
        }

        public override void LoadContent()
        {
            base.LoadContent();
        }

        /// <summary>
        /// Creates every sprite and font from its content path with the base Menu's
        /// m_contentManager and m_spriteBatch; Initialize dereferences all of them afterwards.
        /// </summary>
        protected override void InternalLoad()
        {
            m_fntViews = new CLASS_FNT[3];
            m_sprCartouche = new CLASS_SPR[7];

            m_fntRank = new CLASS_FNT[7];
            m_fntGamertag = new CLASS_FNT[7];
            m_fntScore = new CLASS_FNT[7];

            m_msgBoxButtonListOK = new System.Collections.Generic.List<string>();

            m_strScore = new char[15];
            m_strRank = new char[15];
            
            
            // 400/600 scales the background to two thirds, about 0.667; the row cartouches and the
            // player cartouche use the same factor.
            m_sprBackground = new CLASS_SPR("GAME/MENUS/Leaderboards/LBOARD_Background-EN", m_contentManager, m_spriteBatch); m_sprBackground.m_sprScaleX = m_sprBackground.m_sprScaleY = 400.0f / 600.0f;
            for (int i = 0; i < m_fntViews.Length; ++i)
            {
                m_fntViews[i] = new CLASS_FNT("FONTS/UI/UI_(Shark_Random_Funnyness_2)", m_contentManager, m_spriteBatch);
            }
            m_sprCartouchePlayer = new CLASS_SPR("GAME/MENUS/Leaderboards/LBOARD_Cartouche_Player", m_contentManager, m_spriteBatch); m_sprCartouchePlayer.m_sprScaleX = m_sprCartouchePlayer.m_sprScaleY = 400.0f / 600.0f; m_sprCartouchePlayer.m_sprZ = 40.0f;
            for (int i = 0; i < m_sprCartouche.Length; ++i)
            {
                // i%2 alternates two textures: rows 0, 2, 4 and 6 load _0 and rows 1, 3 and 5 load
                // _1, matching the even/odd text colors set in Initialize.
                m_sprCartouche[i] = new CLASS_SPR("GAME/MENUS/Leaderboards/LBOARD_Cartouche_" + (i%2), m_contentManager, m_spriteBatch);

                m_fntRank[i] = new CLASS_FNT("FONTS/LEADERBOARD/Leaderboards_(paper_johnny_eins)", m_contentManager, m_spriteBatch);
                // m_canContainInput is turned off only for the gamertag fonts, which receive
                // downloaded names rather than fixed labels.
                m_fntGamertag[i] = new CLASS_FNT("FONTS/UI/UI_(Shark_Random_Funnyness_2)", m_contentManager, m_spriteBatch); m_fntGamertag[i].m_canContainInput = false;
                m_fntScore[i] = new CLASS_FNT("FONTS/UI/UI_(Shark_Random_Funnyness_2)", m_contentManager, m_spriteBatch);

                m_sprCartouche[i].m_sprScaleX = m_sprCartouche[i].m_sprScaleY = 400.0f / 600.0f;
            }

            m_sprBack = new CLASS_SPR("GAME/MENUS/Leaderboards/LBOARD_BoutonEsc", m_contentManager, m_spriteBatch);
            m_fntBack = new CLASS_FNT("FONTS/LEADERBOARD/DLG_Text_(paper_johnny_eins)", m_contentManager, m_spriteBatch);
            m_fntSwitch = new CLASS_FNT("FONTS/LEADERBOARD/DLG_Text_(paper_johnny_eins)", m_contentManager, m_spriteBatch);

            m_sprPrevious = new CLASS_SPR("GAME/MENUS/Leaderboards/mouseWheelUp", m_contentManager, m_spriteBatch);
            m_sprNext = new CLASS_SPR("GAME/MENUS/Leaderboards/mouseWheelDown", m_contentManager, m_spriteBatch);
            m_fntPrevious2 = new CLASS_FNT("FONTS/UI/UI_(Shark_Random_Funnyness_2)", m_contentManager, m_spriteBatch);
            m_fntNext2 = new CLASS_FNT("FONTS/UI/UI_(Shark_Random_Funnyness_2)", m_contentManager, m_spriteBatch);
            // This 0.6 scale is replaced by the 0.7 that Initialize sets on both fonts.
            m_fntPrevious2.m_fntScaleX = m_fntPrevious2.m_fntScaleY = 360.0f / 600.0f;
            m_fntNext2.m_fntScaleX = m_fntNext2.m_fntScaleY = 360.0f / 600.0f;

            m_sprScrollBar = new CLASS_SPR("GAME/MENUS/Leaderboards/LBOARD_ScrollBar", m_contentManager, m_spriteBatch);
            m_sprScrollCursor = new CLASS_SPR("GAME/MENUS/Leaderboards/LBOARD_ScrollCursor", m_contentManager, m_spriteBatch);

            // Both arrows come from the same centered texture and differ only by rotation, 270
            // degrees for up and 90 for down.
            m_sprUpArrow = ARKGUIComponent.NewCenteredSpritePC("PCONLY/MENUS/FLECHEDEFAULT");
            m_sprUpArrow.m_gphRotation = 270.0f;
            m_sprDownArrow = ARKGUIComponent.NewCenteredSpritePC("PCONLY/MENUS/FLECHEDEFAULT");
            m_sprDownArrow.m_gphRotation = 90.0f;

            // m_showCursorPC, set true by the constructor, is turned off before base.InternalLoad
            // runs.
            m_showCursorPC = false;
            base.InternalLoad();
        }

        /// <summary>
        /// Lays out every object and resets the fetch state so the first Update requests the top
        /// view from offset 0. It also registers four clickable on-screen buttons, and it must
        /// follow InternalLoad.
        /// </summary>
        public override void Initialize()
        {
            // Shows the PC cursor and turns relative mouse mode off, so the on-screen buttons
            // registered below can be clicked.
            CLASS_GAMEPAD.ShowCursorPC(true);
            CLASS_GAMEPAD.ForceRelativeMouseMode(false);

            // Positions are in 1280x720 screen units, with the background centered at 640, 360;
            // camera and global shader are turned off on every element laid out here.
            m_sprBackground.m_sprX = 1280.0f / 2; m_sprBackground.m_sprY = 720.0f / 2; m_sprBackground.m_sprZ = 50.0f; m_sprBackground.m_sprCameraOn = false;
            m_sprBackground.m_sprShaderGlobalOn = false;
            m_sprCartouchePlayer.m_sprCameraOn = false; m_sprCartouchePlayer.m_sprShaderGlobalOn = false;
            for (int i = 0; i < m_fntViews.Length; ++i)
            {
                m_fntViews[i].m_fntX = 580; m_fntViews[i].m_fntY = 147; m_fntViews[i].m_fntZ = 40.0f; m_fntViews[i].m_fntScaleX = m_fntViews[i].m_fntScaleY = 0.70f; m_fntViews[i].m_fntCameraOn = false;
                m_fntViews[i].m_fntShaderGlobalOn = false;
            }
            // Index order must follow the integer values of LEADERBOARD_VIEW, because Draw picks
            // the title with (int)m_leaderboardView.
            m_fntViews[0].Ark_FntSetText("OVERALL VIEW");
            m_fntViews[1].Ark_FntSetText("MY VIEW");
            m_fntViews[2].Ark_FntSetText("FRIENDS VIEW");
            for (int i = 0; i < m_sprCartouche.Length; ++i)
            {
                // Rows are 70 apart from 287, so row 0 is at 287, row 5 at 637 and row 6 at 707.
                // Rank, gamertag and score sit 5 above their cartouche, at a z 5 lower than it.
                m_sprCartouche[i].m_sprX = 660; m_sprCartouche[i].m_sprY = 287 + i*70; m_sprCartouche[i].m_sprZ = 40.0f; m_sprCartouche[i].Ark_SprResetFlg(FLG_GPH.CENTERED); m_sprCartouche[i].m_sprCameraOn = false;
                m_sprCartouche[i].m_sprShaderGlobalOn = false;

                // Update reapplies these alternating colors to every row not held by the player.
                m_fntRank[i].m_fntX = 640; m_fntRank[i].m_fntY = m_sprCartouche[i].m_sprY - 5; m_fntRank[i].m_fntZ = m_sprCartouche[i].m_sprZ - 5.0f; m_fntRank[i].m_fntRGBA = (i%2 == 0 ? RankColor0 : RankColor1);
                m_fntRank[i].Ark_FntSetEffectOmbre(3, 3, Color.Black); m_fntRank[i].m_fntEftOmbreOn = true; m_fntRank[i].Ark_FntSetAlignmentHoriz(FNT_ALIGNMENT.H_CENTER); m_fntRank[i].m_fntCameraOn = false;
                m_fntRank[i].m_fntShaderGlobalOn = false;

                m_fntGamertag[i].m_fntX = 320; m_fntGamertag[i].m_fntY = m_sprCartouche[i].m_sprY - 5; m_fntGamertag[i].m_fntZ = m_sprCartouche[i].m_sprZ - 5.0f; m_fntGamertag[i].m_fntRGBA = (i%2 == 0 ? IDColor0 : IDColor1);
                m_fntGamertag[i].Ark_FntSetEffectOmbre(3, 3, Color.Black); m_fntGamertag[i].Ark_FntSetAlignmentHoriz(FNT_ALIGNMENT.H_LEFT); m_fntGamertag[i].m_fntCameraOn = false;
                m_fntGamertag[i].m_fntShaderGlobalOn = false;
                
                // Scores are right-aligned at x 980, gamertags left-aligned at 320 and ranks
                // centered at 640, giving three columns.
                m_fntScore[i].m_fntX = 980; m_fntScore[i].m_fntY = m_sprCartouche[i].m_sprY - 5; m_fntScore[i].m_fntZ = m_sprCartouche[i].m_sprZ - 5.0f; m_fntScore[i].m_fntScaleX = m_fntScore[i].m_fntScaleY = 0.75f; m_fntScore[i].m_fntRGBA = ScoreColor;
                m_fntScore[i].Ark_FntSetEffectOmbre(3, 3, Color.Black); m_fntScore[i].Ark_FntSetAlignmentHoriz(FNT_ALIGNMENT.H_RIGHT); m_fntScore[i].m_fntCameraOn = false;
                m_fntScore[i].m_fntShaderGlobalOn = false;
            }

            m_sprBack.m_sprX = 80;
            m_sprBack.m_sprY = 640;
            m_sprBack.m_sprZ = 40.0f;
            m_sprBack.m_sprScaleX = m_sprBack.m_sprScaleY = 0.5f; m_sprBack.m_sprCameraOn = false;
            m_sprBack.m_sprShaderGlobalOn = false;

            m_fntBack.m_fntX = 55;
            m_fntBack.m_fntY = 666;
            m_fntBack.m_fntZ = 40.0f;
            m_fntBack.m_fntRGBA = new Color(255, 51, 152, 255);
            m_fntBack.Ark_FntSetAlignmentHoriz(FNT_ALIGNMENT.H_LEFT);
            m_fntBack.m_fntSymbolScaleFactor = 0.75f;
            m_fntBack.Ark_FntSetText("[B]");
            m_fntBack.m_fntCameraOn = false;
            m_fntBack.m_fntShaderGlobalOn = false;

            m_fntSwitch.m_fntX = 1210;
            m_fntSwitch.m_fntY = 666;
            m_fntSwitch.m_fntZ = 40.0f;
            m_fntSwitch.m_fntScaleX = m_fntSwitch.m_fntScaleY = 0.9f;
            m_fntSwitch.m_fntRGBA = new Color(255, 51, 152, 255);
            m_fntSwitch.Ark_FntSetAlignmentHoriz(FNT_ALIGNMENT.H_RIGHT);
            m_fntSwitch.m_fntSymbolScaleFactor = 0.75f;
            m_fntSwitch.Ark_FntSetText("[BK]");
            m_fntSwitch.m_fntCameraOn = false;
            m_fntSwitch.m_fntShaderGlobalOn = false;

            // 1280 / 15 is integer division and gives 85; the next-page sprite sits at 1180 and
            // its font label at 1215.
            m_sprPrevious.m_sprX = 1280 / 15;
            m_sprPrevious.m_sprY = 95.0f;
            m_sprPrevious.m_sprZ = 38.0f;
            m_sprPrevious.m_sprScaleX = m_sprPrevious.m_sprScaleY = 0.5f;
            m_sprPrevious.m_sprCameraOn = false;
            m_sprPrevious.m_sprShaderGlobalOn = false;
            m_sprNext.m_sprX = 1280 - 100.0f;
            m_sprNext.m_sprY = 95.0f;
            m_sprNext.m_sprZ = 38.0f;
            m_sprNext.m_sprScaleX = m_sprNext.m_sprScaleY = 0.5f;
            m_sprNext.m_sprCameraOn = false;
            m_sprNext.m_sprShaderGlobalOn = false;

            m_fntPrevious2.m_fntX = 50;
            m_fntPrevious2.m_fntY = 112;
            m_fntPrevious2.m_fntZ = 38.0f;
            m_fntPrevious2.m_fntScaleX = m_fntPrevious2.m_fntScaleY = 0.7f;
            m_fntPrevious2.Ark_FntSetAlignmentHoriz(FNT_ALIGNMENT.H_LEFT);
            m_fntPrevious2.m_fntSymbolScaleFactor = 1.0f;
            m_fntPrevious2.Ark_FntSetText("[LB]");
            m_fntPrevious2.m_fntCameraOn = false;
            m_fntPrevious2.m_fntShaderGlobalOn = false;
            m_fntNext2.m_fntX = 1280 - 100 + 35;
            m_fntNext2.m_fntY = 112;
            m_fntNext2.m_fntZ = 38.0f;
            m_fntNext2.m_fntScaleX = m_fntNext2.m_fntScaleY = 0.7f;
            m_fntNext2.Ark_FntSetAlignmentHoriz(FNT_ALIGNMENT.H_RIGHT);
            m_fntNext2.m_fntSymbolScaleFactor = 1.0f;
            m_fntNext2.Ark_FntSetText("[RB]");
            m_fntNext2.m_fntCameraOn = false;
            m_fntNext2.m_fntShaderGlobalOn = false;
            
            // The coordinates are written as multiples of 16: 69.3125 * 16 = 1109, 24.1875 * 16 =
            // 387 and 8.0625 * 16 = 129.
            m_sprScrollBar.m_sprX = 69.3125f * 16;
            m_sprScrollBar.m_sprY = 24.1875f * 16;
            m_sprScrollBar.m_sprZ = 40.0f;
            m_sprScrollBar.m_sprCameraOn = false;
            m_sprScrollBar.m_sprShaderGlobalOn = false;
            m_sprScrollCursor.m_sprX = 69.3125f * 16;
            m_sprScrollCursor.m_sprY = 8.0625f * 16;
            m_sprScrollCursor.m_sprZ = 35.0f;
            m_sprScrollCursor.m_sprCameraOn = false;
            m_sprScrollCursor.m_sprShaderGlobalOn = false;

            m_animTimer = 0;
            m_shiftValue = 0;

            // Only x and z are fixed here; Draw sets each arrow's y every frame from m_shiftValue.
            m_sprUpArrow.m_gphX = 1130; m_sprUpArrow.m_gphZ = 35f;
            m_sprDownArrow.m_gphX = m_sprUpArrow.m_gphX; m_sprDownArrow.m_gphZ = 35f;

            m_msgBoxButtonListOK.Add("OK");

            // Setting the offset to 0, the network state to NotCreated and the write state to
            // LBS_READDATA makes the next Update start a download of the first page.
            CLASS_GAMERSERVICES.m_currentPageOffset = 0;
            CLASS_GAMERSERVICES.NerworkState = CLASS_GAMERSERVICES.NETWORK_STATE.NotCreated;
            CLASS_GAMERSERVICES.LeaderboardWriteState = CLASS_GAMERSERVICES.LEADERBOARD_STATE.LBS_READDATA;

            // InitState clears m_initLeaderboard, m_pageCount and m_selection for the LEADERBOARD
            // state.
            m_state = LEADERBOARD_STATE.LEADERBOARD;
            InitState();
            m_initLeaderboard = false;
            m_readLeaderboard = false;
            m_pageCount = 0;
            
            m_popupNotConnected = false;

            // Starts in the top view, the only view where paging and the arrows are active.
            m_leaderboardView = LEADERBOARD_VIEW.TOP;

            // GetInput turns button codes 0 to 3 registered here into simulated back, next-view,
            // up and down presses.
            SFMAGame.s_singleton.m_fakeButtonsLayout.Reset();
            SFMAGame.s_singleton.m_fakeButtonsLayout.AddFont(0, m_fntBack);
            SFMAGame.s_singleton.m_fakeButtonsLayout.AddFont(1, m_fntSwitch);
            SFMAGame.s_singleton.m_fakeButtonsLayout.AddSprite(2, m_sprUpArrow);
            SFMAGame.s_singleton.m_fakeButtonsLayout.AddSprite(3, m_sprDownArrow);
            SFMAGame.s_singleton.m_fakeButtonsLayout.EnableLayout(true);

            base.Initialize();
        }

        /// <summary>
        /// Resets per-state fields on entry; only LEADERBOARD has fields to reset, and every other
        /// state leaves them unchanged.
        /// </summary>
        private void InitState()
        {
            switch (m_state)
            {
                case LEADERBOARD_STATE.LEADERBOARD:
                    {
                        m_initLeaderboard = false;
                        m_pageCount = 0;
                        m_selection = 0;
                    } break;
                default: break;
            }
        }

        /// <summary>
        /// Always runs InitState after the switch, so a state's fields are reset whenever it is
        /// entered.
        /// </summary>
        private void ChangeState(LEADERBOARD_STATE _newState)
        {
            m_state = _newState;
            InitState();
        }
        #endregion

        #region Update/Draw
        /// <summary>
        /// Each frame advances the arrow animation, moves the download state machine one step,
        /// reads input, then returns base.Update's result.
        /// </summary>
        public override MENU_RETURN Update(float _timeElapsed)
        {
            // Elapsed time is truncated to an int before it is added. Because m_shiftValue takes
            // the sum before the reset, steps of 4 give 4, 8, 12, 16, 20 and then 4 again.
            m_animTimer += (int)(_timeElapsed);
            m_shiftValue = m_animTimer;
            if (m_shiftValue >= 60.0f / 3)
            {
                m_animTimer = 0;
            }

            switch (m_state)
            {
                case LEADERBOARD_STATE.LEADERBOARD:
                    {
                        // if leaderboard has been received
                        switch (CLASS_GAMERSERVICES.NerworkState)
                        {
                            case CLASS_GAMERSERVICES.NETWORK_STATE.NotCreated:
                                {
                                    // A request is made only when the leaderboard is ready and no
                                    // load or item download is running; otherwise the state stays
                                    // NotCreated and is retried next frame.
                                    if (SteamWrapper.ArkIsLeaderboardReady() == false) break;

                                    {
                                        if (SteamWrapper.ArkIsLeaderboardLoading() == false && SteamWrapper.ArkIsLeaderboardItemsDownloading() == false)
                                        {
                                            // The zero-based page offset is passed plus one, so
                                            // offset 0 passes 1 and offset 6 passes 7. If the call
                                            // returns false the states stay unchanged and the
                                            // request repeats later.
                                            if (SteamWrapper.ArkDownloadLeaderboard((int)m_leaderboardView, CLASS_GAMERSERVICES.m_currentPageOffset + 1))
                                            {
                                                // Creating makes the next frames poll for
                                                // download completion; LBS_INITDATA keeps GetInput
                                                // from accepting paging or view changes until the
                                                // rows are filled.
                                                CLASS_GAMERSERVICES.NerworkState = CLASS_GAMERSERVICES.NETWORK_STATE.Creating;
                                                CLASS_GAMERSERVICES.LeaderboardWriteState = CLASS_GAMERSERVICES.LEADERBOARD_STATE.LBS_INITDATA;
                                            }
                                        }
                                    }
                                } break;
                            case CLASS_GAMERSERVICES.NETWORK_STATE.Creating:
                                {
                                    {
                                        // Polled once per frame. When item download stops, the
                                        // state becomes Ready with LBS_LOCALCHECK, the write state
                                        // GetInput waits for before it accepts paging again.
                                        if (SteamWrapper.ArkIsLeaderboardItemsDownloading() == false)
                                        {
                                            CLASS_GAMERSERVICES.NerworkState = CLASS_GAMERSERVICES.NETWORK_STATE.Ready;
                                            CLASS_GAMERSERVICES.LeaderboardWriteState = CLASS_GAMERSERVICES.LEADERBOARD_STATE.LBS_LOCALCHECK;

                                            m_initLeaderboard = true;
                                            string tempName;
                                            // Clamped to six because one page holds six rows and
                                            // paging moves by six; a count of 0 fills no rows and
                                            // leaves m_pageCount at 0.
                                            CLASS_GAMERSERVICES.m_leaderboardSize = SteamWrapper.ArkGetLeaderboardItemsCount();
                                            if (CLASS_GAMERSERVICES.m_leaderboardSize > 6)
                                                CLASS_GAMERSERVICES.m_leaderboardSize = 6;
                                            for (int i = 0; i < CLASS_GAMERSERVICES.m_leaderboardSize; ++i)
                                            {
                                                tempName = SteamWrapper.ArkGetLeaderboardItemName(i);

                                                // Rank and score are converted into the reused
                                                // buffers and then set as the row fonts' text.
                                                m_strRank = CLASS_TOOLS.Ark_ToolsToCharArray(SteamWrapper.ArkGetLeaderboardItemRank(i),
                                                    m_strRank, 0, 0, IntToCharType.DEFAULT);
                                                m_fntRank[i].Ark_FntSetText(m_strRank);
                                                m_fntGamertag[i].Ark_FntSetText(tempName);
                                                m_strScore = CLASS_TOOLS.Ark_ToolsToCharArray(SteamWrapper.ArkGetLeaderboardItemScore(i),
                                                    m_strScore, 15, 0, IntToCharType.DEFAULT);
                                                m_fntScore[i].Ark_FntSetText(m_strScore);

                                                // The player's row gets a white rank at scale 1.2
                                                // and a score at 0.9, and the shared player
                                                // cartouche moves to that row's cartouche position.
                                                if (SteamWrapper.ArkIsPlayerAtLeaderboardIndex(i))
                                                {
                                                    m_fntRank[i].m_fntRGBA = RankColorPlayer;
                                                    m_fntRank[i].m_fntScaleX = m_fntRank[i].m_fntScaleY = 1.2f;
                                                    m_fntGamertag[i].m_fntRGBA = IDColorPlayer;
                                                    m_fntScore[i].m_fntScaleX = m_fntScore[i].m_fntScaleY = 0.9f;

                                                    m_sprCartouchePlayer.m_sprX = m_sprCartouche[i].m_sprX;
                                                    m_sprCartouchePlayer.m_sprY = m_sprCartouche[i].m_sprY;
                                                }
                                                else
                                                {
                                                    // Restores the default look because the row fonts
                                                    // are reused across pages; otherwise a row
                                                    // highlighted on one page would keep the highlight
                                                    // on the next.
                                                    m_fntRank[i].m_fntRGBA = (i % 2 == 0 ? RankColor0 : RankColor1);
                                                    m_fntRank[i].m_fntScaleX = m_fntRank[i].m_fntScaleY = 1.0f;
                                                    m_fntGamertag[i].m_fntRGBA = (i % 2 == 0 ? IDColor0 : IDColor1);
                                                    m_fntScore[i].m_fntScaleX = m_fntScore[i].m_fntScaleY = 0.75f;
                                                }
                                            }
                                            m_pageCount = CLASS_GAMERSERVICES.m_leaderboardSize;

                                            if (m_pageCount > 0)
                                            {
                                                if (CLASS_GAMERSERVICES.m_leaderboardSize > 6)
                                                    m_sprScrollCursor.m_sprY = (453.0f / (CLASS_GAMERSERVICES.m_leaderboardSize - 6)) * (SteamWrapper.ArkGetLeaderboardItemRank(0) - 1) + 159 + 11;
                                            }
                                        }
                                    }
                                } break;
                            default: break;
                        }
                    } break;
                default: break;
            }


            // Input is read after the fetch step, so a download that completes this frame already
            // allows paging in the same frame.
            GetInput();

            return base.Update(_timeElapsed);
        }

        /// <summary>
        /// Turns clicked on-screen buttons into simulated pad presses, handles paging and view
        /// cycling once the page is filled, and handles back in every case.
        /// </summary>
        protected override void GetInput()
        {
            #region Fake buttons
            // -1 means no click. The code is cleared after handling so one click yields one
            // simulated press.
            if (SFMAGame.s_singleton.m_fakeButtonsLayout.GetClickedButtonCode() != -1)
            {
                switch (SFMAGame.s_singleton.m_fakeButtonsLayout.GetClickedButtonCode())
                {
                    case 0: CLASS_GAMEPAD.m_gpad.SimulateButtonPress((int)GAMEPAD_BUTTONS.GPAD_MENU_CANCEL); break;
                    case 1: CLASS_GAMEPAD.m_gpad.SimulateButtonPress((int)GAMEPAD_BUTTONS.GPAD_MENU_NEXT_PAGE); break;
                    case 2: CLASS_GAMEPAD.m_gpad.SimulateButtonPress((int)GAMEPAD_BUTTONS.GPAD_MENU_UP); break;
                    case 3: CLASS_GAMEPAD.m_gpad.SimulateButtonPress((int)GAMEPAD_BUTTONS.GPAD_MENU_DOWN); break;
                    default: break;
                }
                SFMAGame.s_singleton.m_fakeButtonsLayout.ClearClickedButtonCode();
            }
            #endregion

            switch (m_state)
            {
                case LEADERBOARD_STATE.LEADERBOARD:
                    {
                        // Paging and view changes are ignored while the write state is
                        // LBS_READDATA or LBS_INITDATA, that is, until a download has filled the
                        // rows.
                        if (CLASS_GAMERSERVICES.LeaderboardWriteState == CLASS_GAMERSERVICES.LEADERBOARD_STATE.LBS_LOCALCHECK)
                        {
                            // if DPadUp
                            if (m_leaderboardView == LEADERBOARD_VIEW.TOP && (CLASS_GAMEPAD.m_gpad.m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_MENU_UP] & GAMEPAD_STATE.PRESSED) != 0)
                            {
                                // realistically, should always enter
                                if (CLASS_GAMERSERVICES.m_currentPageOffset - 6 >= 0)
                                {
                                    // From offset 6 this goes back to 0; at offset 0 the bound
                                    // check fails and up does nothing.
                                    SFMAGame.AudioBank.PlaySound("INTERBACK");
                                    m_initLeaderboard = false;
                                    m_selection = 0;
                                    // Going back a page clears the rows and sends the fetch state
                                    // machine back to NotCreated, so Update requests the new
                                    // page.
                                    CLASS_GAMERSERVICES.m_currentPageOffset -= 6;
                                    CLASS_GAMERSERVICES.NerworkState = CLASS_GAMERSERVICES.NETWORK_STATE.NotCreated;
                                    CLASS_GAMERSERVICES.LeaderboardWriteState = CLASS_GAMERSERVICES.LEADERBOARD_STATE.LBS_READDATA;
                                }
                            }
                            // if DPadDown
                            else if (m_leaderboardView == LEADERBOARD_VIEW.TOP && (CLASS_GAMEPAD.m_gpad.m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_MENU_DOWN] & GAMEPAD_STATE.PRESSED) != 0)
                            {
                                // realistically, should always enter
                                if (CLASS_GAMERSERVICES.m_currentPageOffset + 6 < SteamWrapper.ArkGetLeaderboardTotalCount())
                                {
                                    SFMAGame.AudioBank.PlaySound("INTERBACK");
                                    m_initLeaderboard = false;
                                    m_selection = 0;
                                    // With 13 entries in total, pages start at 0, 6 and 12; from
                                    // 12 the check 18 < 13 fails, so down does nothing.
                                    CLASS_GAMERSERVICES.m_currentPageOffset += 6;
                                    CLASS_GAMERSERVICES.NerworkState = CLASS_GAMERSERVICES.NETWORK_STATE.NotCreated;
                                    CLASS_GAMERSERVICES.LeaderboardWriteState = CLASS_GAMERSERVICES.LEADERBOARD_STATE.LBS_READDATA;
                                }
                            }
                            else if ((CLASS_GAMEPAD.m_gpad.m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_MENU_NEXT_PAGE] & GAMEPAD_STATE.PRESSED) != 0)
                            {
                                // Because of the else-if chain, at most one of up, down and view
                                // switch is handled per frame, in that order.
                                SFMAGame.AudioBank.PlaySound("INTERBACK");
                                // The view wraps after the third value back to TOP; the
                                // offset resets to 0 because paging only exists in that view.
                                m_leaderboardView = (LEADERBOARD_VIEW)((int)m_leaderboardView + 1);
                                if ((int)m_leaderboardView >= 3)
                                    m_leaderboardView = LEADERBOARD_VIEW.TOP;
                                m_initLeaderboard = false;
                                m_selection = 0;
                                CLASS_GAMERSERVICES.m_currentPageOffset = 0;
                                CLASS_GAMERSERVICES.NerworkState = CLASS_GAMERSERVICES.NETWORK_STATE.NotCreated;
                                CLASS_GAMERSERVICES.LeaderboardWriteState = CLASS_GAMERSERVICES.LEADERBOARD_STATE.LBS_READDATA;
                            }
                        }
                    } break;
                default: break;
            }

            // B
            if ((CLASS_GAMEPAD.m_gpad.m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_MENU_CANCEL] & GAMEPAD_STATE.PRESSED) != 0)
            {
                // Back is handled in every state, even during a download, and returns to the
                // previous menu through the manager.
                SFMAGame.AudioBank.PlaySound("INTERBACK");
                SFMAGame.s_singleton.MenuManager.GoToPreviousMenu();
            }
            base.GetInput();
        }
        
        /// <summary>
        /// Submits the visible elements through the ZSort display calls each frame, then calls
        /// base.Draw.
        /// </summary>
        public override void Draw(float _timeElapsed)
        {
            m_sprBackground.Ark_SprDisplayToZSort();

            m_fntViews[(int)m_leaderboardView].Ark_FntDisplayToZSort();

            // Arrows appear under the same bounds GetInput uses for paging, so an arrow shows only
            // when its direction would move the page.
            if (m_initLeaderboard && m_leaderboardView == LEADERBOARD_VIEW.TOP)
            {
                if (CLASS_GAMERSERVICES.m_currentPageOffset - 6 >= 0)
                {
                    // The up arrow rises and the down arrow sinks by m_shiftValue; at a shift of
                    // 20 the up arrow is at 165 and the down arrow at 630.
                    m_sprUpArrow.m_gphY = 185 - m_shiftValue;
                    m_sprUpArrow.Ark_SprDisplayToZSort();
                }
                if (CLASS_GAMERSERVICES.m_currentPageOffset + 6 < SteamWrapper.ArkGetLeaderboardTotalCount())
                {
                    m_sprDownArrow.m_gphY = 610 + m_shiftValue;
                    m_sprDownArrow.Ark_SprDisplayToZSort();
                }
            }

            // Paging clears m_initLeaderboard but keeps m_pageCount, so while a fetch runs the
            // previous page's cartouches stay visible without their text.
            for (int i = 0; i < m_pageCount; ++i)
            {
                // The player's row draws the shared player cartouche in place of its own.
                if (SteamWrapper.ArkIsPlayerAtLeaderboardIndex(i) == true)
                    m_sprCartouchePlayer.Ark_SprDisplayToZSort();
                else
                    m_sprCartouche[i].Ark_SprDisplayToZSort();

                if (m_initLeaderboard == true)
                {
                    m_fntRank[i].Ark_FntDisplayToZSort();
                    m_fntGamertag[i].Ark_FntDisplayToZSort();
                    m_fntScore[i].Ark_FntDisplayToZSort();
                }
            }

            m_fntSwitch.Ark_FntDisplayToZSort();
            // When GetLastUsedPad returns -1 the sprite versions of previous, next and back are
            // shown, otherwise their font labels; the switch label is always shown.
            if (CLASS_GAMEPAD.GetLastUsedPad() == -1)
            {
                m_sprPrevious.Ark_SprDisplayToZSort();
                m_sprNext.Ark_SprDisplayToZSort();
                m_sprBack.Ark_SprDisplayToZSort();
            }
            else
            {
                m_fntPrevious2.Ark_FntDisplayToZSort();
                m_fntNext2.Ark_FntDisplayToZSort();
                m_fntBack.Ark_FntDisplayToZSort();
            }

            base.Draw(_timeElapsed);
        }
        #endregion
    }
}
