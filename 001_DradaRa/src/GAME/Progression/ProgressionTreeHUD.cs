/*
 * Runs the skill-tree screen shown between runs. LoadContent builds every sprite and font and one
 * TierUpgradeHud row per tier. Each frame, Update moves a top-level state machine through a
 * falling-curtain intro, a mission recap, skill selection, an optional full-screen unlock card,
 * and then either an outro fade or the end-of-game flow. Draw queues only the pieces the current
 * state needs into the Z-sorted display list. The tier rows share static state (TierBeingUnlocked,
 * ItemSelected, TierSelected, IsMoving) that this class reads to gate input and drawing. Unlocks
 * go through ProgressionTree.UnlockItem and are saved at once. Init, PostInit, Update, Draw and
 * Dispose all index the lists and sprites that LoadContent fills, so LoadContent must run first.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using GameLibrary.LowLevel;
using System.Collections.Generic;
using EasyStorage;

namespace DradaRa.GAME.Progression
{
	public class ProgressionTreeHUD : IDisposable
	{
		/// <summary>
		/// Width subtracted from the full strip of tier rows in LoadContent; the remainder is
		/// spread over the tiers to give the scroll step m_distPerMove.
		/// </summary>
		private const float		 AVAILABLE_DISTANCE = 830f;
		/// <summary>
		/// Seconds the transition grid must stay down, counted from the end of the fall, before it
		/// may rise again.
		/// </summary>
		private const float		 TIMER_WAIT_GRID = 2f;
		private const float		 TIMER_REBOUND = 180f;
		private const float		 DURATION_REBOUND = 1f;
		/// <summary>
		/// Peak upward displacement in pixels of the grid during the rebound, scaled by a sine of
		/// the rebound angle.
		/// </summary>
		private const float		 REBOUND_OFFSET = 150f;
		/// <summary>
		/// Reset value for m_timerRewardMission after a row is checked, and for
		/// m_timerBeforeLeaving after a gamepad unlock.
		/// </summary>
		private const float		 TIMER_WAIT_REWARD_MISSION = 1f;

		#region var

		private ProgressionTree 					m_progressionTree;	

		/// <summary>
		/// Sub-state of the CHANGE_MISSION_TEXT recap step: slide the texts out, swap the missions,
		/// then slide them back in.
		/// </summary>
		private CHANGING_TEXT_MISSION_STATE 		m_changeTxtState;
		/// <summary>
		/// Sub-state of the curtain intro: FALL, REBOUND, then LEAVE.
		/// </summary>
		private PROGRESSION_INTRO_STATE 			m_introState;
		/// <summary>
		/// Counts down from TIMER_WAIT_GRID during REBOUND; LEAVE needs it below zero.
		/// </summary>
		private float 								m_timerWaitGrid;
		/// <summary>
		/// Rebound angle in degrees; it falls from 180 to 0 while the grid bounces.
		/// </summary>
		private float		 						m_timerRebound;
		/// <summary>
		/// Degrees taken off m_timerRebound each frame, fixed from the frame time when the fall
		/// ends.
		/// </summary>
		private float 								m_reboundInc;
		/// <summary>
		/// Sub-state of the end-of-game flow: FADE_OUT, GET_INPUT, SAVING.
		/// </summary>
		private GAME_COMPLETION_STATE 				m_gameCompleteState;
		/// <summary>
		/// Sub-state of the mission recap that runs after the intro or after a tier unlock.
		/// </summary>
		private PROGRESSION_MISSION_RECAP 			m_missionRecapState;
        /// <summary>
        /// Countdown read by the END recap step, which leaves for skill selection once it reaches
        /// zero.
        /// </summary>
        private float                               m_timerRewardMission;
        /// <summary>
        /// Index of the next mission row the REWARD step examines; once it passes 2, the step waits
        /// for the last row and then ends.
        /// </summary>
        private int                                 m_ctMission;
        /// <summary>
        /// One full-screen unlock card per upgrade type, indexed by the enum cast to int; a null
        /// slot means that type has no card, and that is how Update tells whether to enter
        /// SHOW_SCREEN.
        /// </summary>
        private CLASS_SPR[]                         m_sprUnlockScreens;
        /// <summary>
        /// Upgrade whose card is showing; it indexes m_sprUnlockScreens every frame, and NONE has
        /// no card, so its slot stays null.
        /// </summary>
        private UPGRADE_TYPE                        m_currentScreenToShow;
        /// <summary>
        /// Seconds left before the validate prompt of an unlock card is drawn and accepted.
        /// </summary>
        private float                               m_timerShowScreens;
        /// <summary>
        /// "[A]" prompt on an unlock card; its rectangle is also the mouse hit area for dismissing
        /// the card.
        /// </summary>
        private CLASS_FNT                           m_fntButtonValidate;

        /// <summary>
        /// Top-level screen state; Update and Draw both switch on it.
        /// </summary>
        private PROGRESSION_TREE_STATE				m_state;
		/// <summary>
		/// Mission set whose three texts are displayed; null hides the check marks, and in the
		/// REWARD step it makes the code fetch a new set instead of checking rows.
		/// </summary>
		private MissionSet							m_curMissionSet;
		/// <summary>
		/// Horizontal scroll per tier; the scroll range is 0 down to -m_distPerMove * (tier count -
		/// 1).
		/// </summary>
		private float 								m_distPerMove;
		/// <summary>
		/// Current scroll offset passed to every tier row through SetAllVirtualPosition; it is
		/// always zero or negative.
		/// </summary>
		private float								m_curPosition;
		/// <summary>
		/// Tier holding the selection ring, set by gamepad paging or by mouse hover in
		/// UpdateUpgrades.
		/// </summary>
		private int									m_selectionTierPosition;
		/// <summary>
		/// Choice within m_selectionTierPosition that holds the ring; it wraps around when cycled
		/// with the triggers.
		/// </summary>
		private int									m_selectionItemPosition;
		/// <summary>
		/// Per mission row: true draws the check sprite, false draws the blinking exclamation
		/// sprite.
		/// </summary>
		private bool[]								m_showCheckMission;
		/// <summary>
		/// Reused char buffer for the token count, so updating the number does not build a new
		/// string.
		/// </summary>
		private char[]								m_charNbToken;
		/// <summary>
		/// One row widget per tier, in tier order; index 0 is the first tier.
		/// </summary>
		private List<TierUpgradeHud> 				m_tierUpgradesHud;

		//WaitForMissionRecap if needed
		private bool 								m_waitForMissionRecap;
		/// <summary>
		/// Delay after a gamepad unlock before the leaving input is read again, because unlocking
		/// and leaving both use the X button.
		/// </summary>
		private float 								m_timerBeforeLeaving;
		/// <summary>
		/// Becomes true once the outro fade-out has finished.
		/// </summary>
		private bool								m_isReady;

		//Mission text
		private List<CLASS_FNT> 					m_curMissionTexts;

		//Fonts
        private CLASS_FNT							m_fntButtonPlay;
		private CLASS_FNT							m_fntItemDescription;
		private CLASS_FNT							m_fntItemTitle;
		private CLASS_FNT							m_fntNbToken;

		//Sprites
		private CLASS_SPR							m_sprTransitionGrid;
		private CLASS_SPR							m_sprBackground;
		private CLASS_SPR							m_sprSousBackground;
		private CLASS_SPR							m_sprArrowLeft;
		private CLASS_SPR							m_sprArrowRight;
		private	CLASS_SPR							m_sprLegend;
		private CLASS_SPR							m_sprGradientUp;
		private CLASS_SPR							m_sprGradientDown;
		private CLASS_SPR							m_sprOverlayCompleteQuests;
		private CLASS_SPR							m_sprOverlayGetSkills;
		private CLASS_SPR							m_sprCartouchePlay;
		private CLASS_SPR							m_sprCartoucheSpend;
		private CLASS_SPR							m_sprNoToken;
		private CLASS_SPR							m_sprToken;
		private CLASS_SPR							m_sprSelection;	
		private CLASS_SPR[]							m_sprNotCheckedMission;
		private CLASS_SPR[]							m_sprCheckMission;
		private CLASS_SPR							m_sprCurrentTier;
		private CLASS_SPR							m_sprEndGame;
        #endregion var

        public	bool			IsReady					{ get { return m_isReady; } }

		/// <summary>
		/// Last item hovered by the mouse, so the navigation sound plays once per change of hover
		/// and not every frame.
		/// </summary>
		private int				m_OldItemSel			= -1;

        /// <summary>
        /// Allocates the fixed three-slot arrays for the mission rows and sizes the unlock-card
        /// array to the number of UPGRADE_TYPE values; no content is loaded until LoadContent.
        /// </summary>
        public ProgressionTreeHUD (ProgressionTree _progression)
		{
			m_progressionTree = _progression;
			m_tierUpgradesHud = new List<TierUpgradeHud>();
			m_curMissionTexts = new List<CLASS_FNT>();
			m_sprCheckMission = new CLASS_SPR[3];
			m_sprNotCheckedMission = new CLASS_SPR[3];
			m_showCheckMission = new bool[3];
			m_charNbToken = new char[3];
            m_sprUnlockScreens = new CLASS_SPR[Enum.GetValues(typeof(UPGRADE_TYPE)).Length];
        }

		/// <summary>
		/// Releases the sprites and fonts created by LoadContent and clears the lists. Apart from
		/// the unlock cards, each field is used without a null check, so this must follow
		/// LoadContent.
		/// </summary>
		public void Dispose()
		{
			m_progressionTree = null;

			m_fntButtonValidate.Dispose();
			m_fntButtonValidate = null;

			m_sprCartoucheSpend.Dispose();
			m_sprCartoucheSpend = null;
			m_sprOverlayGetSkills.Dispose();
			m_sprOverlayGetSkills = null;

			m_sprCurrentTier.Dispose();
			m_sprCurrentTier = null;

			m_fntItemTitle.Dispose();
			m_fntItemTitle = null;
			m_fntItemDescription.Dispose();
			m_fntItemDescription = null;
			m_sprGradientUp.Dispose();
			m_sprGradientUp = null;
			m_sprGradientDown.Dispose();
			m_sprGradientDown = null;

			m_progressionTree = null;
			m_showCheckMission = null;

            // Only upgrade types listed in LoadContent's switch get a card, so other slots are
            // null and are skipped here.
            for (int i = 0; i < m_sprUnlockScreens.Length; ++i)
            {
                if (m_sprUnlockScreens[i] != null)
                {
                    m_sprUnlockScreens[i].Dispose();
                    m_sprUnlockScreens[i] = null; 
                }
            }

            for(int i = 0; i < m_sprCheckMission.Length; ++i)
			{
				m_sprCheckMission[i].Dispose();
				m_sprCheckMission[i] = null;
			}
			for(int i = 0; i < m_sprNotCheckedMission.Length; ++i)
			{
				m_sprNotCheckedMission[i].Dispose();
				m_sprNotCheckedMission[i] = null;
			}
			m_sprNotCheckedMission = null;
			m_sprCheckMission = null;

			m_curMissionSet = null;

			m_fntButtonPlay.Dispose();
			m_fntButtonPlay = null;

			m_sprCartouchePlay.Dispose();
			m_sprCartouchePlay = null;

			m_sprOverlayCompleteQuests.Dispose();
			m_sprOverlayCompleteQuests = null;
			m_sprLegend.Dispose();
			m_sprLegend = null;
			
			m_sprNoToken.Dispose();
			m_sprNoToken = null;
			m_sprToken.Dispose();
			m_sprToken = null;
			m_sprTransitionGrid.Dispose();
			m_sprTransitionGrid = null;

			m_sprBackground.Dispose();
			m_sprBackground = null;
			m_sprSousBackground.Dispose();
			m_sprSousBackground = null;

			m_fntNbToken.Dispose();
			m_fntNbToken = null;

			m_sprArrowLeft.Dispose();
			m_sprArrowLeft = null;
			m_sprArrowRight.Dispose();
			m_sprArrowRight = null;
			m_sprSelection.Dispose();
			m_sprSelection = null;
			m_sprEndGame.Dispose();
			m_sprEndGame = null;

			for(int i = 0; i < m_tierUpgradesHud.Count; ++i)
			{
				m_tierUpgradesHud[i].Dispose();
				m_tierUpgradesHud[i] = null;
			}

			m_tierUpgradesHud.Clear();
			m_tierUpgradesHud = null;
			for(int i = 0; i < m_curMissionTexts.Count; ++i)
			{
				m_curMissionTexts[i].Dispose();
				m_curMissionTexts[i] = null;
			}
			m_curMissionTexts.Clear();
			m_curMissionTexts = null;
		}

		/// <summary>
		/// Shows the given set's mission texts. Each row's exclamation mark is placed just past the
		/// scaled width of its text, x + width * scaleX; for example, a row at x 485 with width 200
		/// at scale 0.8 puts the mark at 645. With a null set, only the middle row shows a message
		/// and the other two are blanked.
		/// </summary>
		public void SetMissionSet(MissionSet _missionSet)
		{
			m_curMissionSet = _missionSet;
			int i;

			if (m_curMissionSet != null)
			{
				for (i = 0; i < _missionSet.Missions.Count; ++i)
				{
					// Writes one row per mission, so the set must not hold more missions than the
					// three rows.
					m_curMissionTexts[i].Ark_FntSetText(_missionSet.Missions[i].MissionText);
					m_sprNotCheckedMission[i].m_sprX = m_curMissionTexts[i].m_fntX + (m_curMissionTexts[i].m_fntTailleX * m_curMissionTexts[i].m_fntScaleX);
				}
			}
			else
			{
				m_curMissionTexts[0].Ark_FntSetText(Poof.TEXTS.GENERAL.EMPTY_STRING);
				m_curMissionTexts[1].Ark_FntSetText(Poof.TEXTS.GENERAL.NO_MISSIONS_AVAILABLE);
				m_curMissionTexts[2].Ark_FntSetText(Poof.TEXTS.GENERAL.EMPTY_STRING);
			}
		}

		/// <summary>
		/// Raises the check flag for every completed mission but never lowers it for the others, so
		/// a row already checked stays checked; a null set clears all three flags.
		/// </summary>
		public void SetCurrentMissionsProgression(MissionSet _missionSet)
		{
			if (_missionSet != null)
			{
				for (int i = 0; i < _missionSet.Missions.Count; ++i)
				{
					if (_missionSet.Missions[i].IsComplete)
						m_showCheckMission[i] = true;
				}
			}
			else
			{
				for (int i = 0; i < m_showCheckMission.Length; ++i)
					m_showCheckMission[i] = false;
			}
		}

		public void SetNbTokens(int _nbTokens)
		{
			// Converts the count into the reused buffer, then hands that buffer to the token font.
			m_charNbToken = CLASS_TOOLS.Ark_ToolsToCharArray(_nbTokens, m_charNbToken, 1, 0, IntToCharType.DEFAULT);
			m_fntNbToken.Ark_FntSetText(m_charNbToken);
		}

		/// <summary>
		/// Builds everything the screen draws. The tier rows come first, because the scroll step
		/// and the selection ring's start position both read m_tierUpgradesHud[0], so _tierData
		/// needs at least one tier.
		/// </summary>
		public void LoadContent(ContentManager _content, SpriteBatch _spriteBatch, List<Tier> _tierData)
		{
			// Starts with every mission row unchecked until SetCurrentMissionsProgression or the
			// recap says otherwise.
			for (int m = 0; m < 3; ++m)
				m_showCheckMission[m] = false;
			int i;
			for (i = 0; i < _tierData.Count; ++i)
				m_tierUpgradesHud.Add(new TierUpgradeHud(_tierData[i].TierUpgrades, i, _content, _spriteBatch));

			// Full strip width is item widths plus the arrows between them. With ItemWidth 300,
			// ArrowWidth 50 and 4 tiers: dist = 1200 + 150 = 1350, m_distPerMove = (1350 - 830) /
			// 4 = 130, and the scroll can reach -130 * 3 = -390.
			float dist = m_tierUpgradesHud[0].ItemWidth * _tierData.Count + m_tierUpgradesHud[0].ArrowWidth * (_tierData.Count - 1);
			m_distPerMove = (dist - AVAILABLE_DISTANCE) / _tierData.Count;

			CLASS_SPR sprCheck;

			// Template for the three check marks. It starts at scale 2 with a scale effect set to
			// (0.5, 2/3). The recap starts that effect when it checks a row, while PostInit puts
			// rows that were already complete straight to 2/3.
			sprCheck = new CLASS_SPR("GAME/HUD/ProgressionTree/Check",_content, _spriteBatch);
			
			sprCheck.m_sprZ			= WORLD.Z.Z_INTERFACE - 12f;
			sprCheck.m_sprShaderGlobalOn = false;
			sprCheck.m_sprCameraOn	= false;
			sprCheck.m_sprX			= 455f;
			sprCheck.m_sprY			= 110f;
			sprCheck.m_sprScaleY	= sprCheck.m_sprScaleX = 2f;
			sprCheck.AddEffect(new CLASS_EFT_SCALE(sprCheck));
			(sprCheck.GetEffect(EFFECT_TYPE.SCALE) as CLASS_EFT_SCALE).SetScale(0.5f, 2f/3f);

			// Three copies 50 px apart (y 110, 160, 210), level with the mission text rows at 120,
			// 170 and 220.
			m_sprCheckMission[0] = new CLASS_SPR(sprCheck);
			sprCheck.m_sprY += 50f;
			m_sprCheckMission[1] = new CLASS_SPR(sprCheck);
			sprCheck.m_sprY += 50f;
			m_sprCheckMission[2] = new CLASS_SPR(sprCheck);

			// Template for the unchecked marks: a smaller sprite with an alpha effect from 0 to
			// 255, copied to rows at y 115, 165 and 215.
			sprCheck = new CLASS_SPR("GAME/HUD/ProgressionTree/exclamation",_content, _spriteBatch);
			
			sprCheck.m_sprZ					= WORLD.Z.Z_INTERFACE - 12f;
			sprCheck.m_sprShaderGlobalOn		= false;
			sprCheck.m_sprCameraOn			= false;
			sprCheck.m_sprX					= 455f;
			sprCheck.m_sprY					= 115f;
			sprCheck.m_sprScaleY = sprCheck.m_sprScaleX = 2f/3f;

			sprCheck.AddEffect(new CLASS_EFT_ALPHA(sprCheck));
			(sprCheck.GetEffect(EFFECT_TYPE.ALPHA)as CLASS_EFT_ALPHA).Ark_EftSet(0, 255, 2f);
			sprCheck.StartEffect(EFFECT_TYPE.ALPHA);
			m_sprNotCheckedMission[0] = new CLASS_SPR(sprCheck);
			sprCheck.m_sprY += 50f;	
			m_sprNotCheckedMission[1] = new CLASS_SPR(sprCheck);
			sprCheck.m_sprY += 50f;	
			m_sprNotCheckedMission[2] = new CLASS_SPR(sprCheck);
			

			// Curtain grid scaled to exactly 1280x720 and parked one screen above the view (centre
			// y -360); UpdateIntro drops it to 360 and raises it back.
			m_sprTransitionGrid = new CLASS_SPR("GAME/HUD/ProgressionTree/TransitionGrid",_content, _spriteBatch);
			m_sprTransitionGrid.m_sprX = 640f;
			m_sprTransitionGrid.m_sprY = -360f;
			m_sprTransitionGrid.m_sprScaleX = 1280f / m_sprTransitionGrid.m_texWidth;
			m_sprTransitionGrid.m_sprScaleY = 720f / m_sprTransitionGrid.m_texHeight;
			m_sprTransitionGrid.m_sprShaderGlobalOn = false;
			m_sprTransitionGrid.m_sprCameraOn = false;
			m_sprTransitionGrid.m_sprZ = WORLD.Z.Z_INTERFACE - 18f;
			m_sprTransitionGrid.Ark_SprRecalcOneFrameAnim();

			// Marker under the current tier; UpdateSprites sets its X each frame from that tier's
			// first choice, so it follows the scrolling rows.
			m_sprCurrentTier = new CLASS_SPR("GAME/HUD/ProgressionTree/progression_tree_promo_2etapes",_content, _spriteBatch);
			m_sprCurrentTier.m_sprY = 510f;
			m_sprCurrentTier.m_sprScaleX = 2f / 3f;
			m_sprCurrentTier.m_sprScaleY = 2f / 3f;
			m_sprCurrentTier.m_sprShaderGlobalOn = false;
			m_sprCurrentTier.m_sprCameraOn = false;
			m_sprCurrentTier.m_sprZ = WORLD.Z.Z_INTERFACE + 4f;

			// Overlay for selecting skills, with a bounce effect that the END recap step starts on
			// the way into SELECT_SKILLS.
			m_sprOverlayGetSkills = new CLASS_SPR("GAME/HUD/ProgressionTree/surcouche_get_new_skills_on",_content, _spriteBatch);
			m_sprOverlayGetSkills.m_sprX = 701f;
			m_sprOverlayGetSkills.m_sprY = 311f;
			m_sprOverlayGetSkills.m_sprScaleX = 2f / 3f;
			m_sprOverlayGetSkills.m_sprScaleY = 2f / 3f;
			m_sprOverlayGetSkills.m_sprShaderGlobalOn = false;
			m_sprOverlayGetSkills.m_sprCameraOn = false;
			m_sprOverlayGetSkills.m_sprZ = WORLD.Z.Z_INTERFACE - 12f;
			m_sprOverlayGetSkills.AddEffect(new CLASS_EFT_BOUNCE(m_sprOverlayGetSkills));
			(m_sprOverlayGetSkills.GetEffect(EFFECT_TYPE.BOUNCE) as CLASS_EFT_BOUNCE).SetBounce(2f, 0.01f, 0.01f, -1f);

			m_sprOverlayGetSkills.Ark_SprRecalcOneFrameAnim();

			// Overlay drawn in selection mode when no points are left and no tier is being
			// unlocked.
			m_sprOverlayCompleteQuests = new CLASS_SPR("GAME/HUD/ProgressionTree/surcouche_complete_quests",_content, _spriteBatch);
			m_sprOverlayCompleteQuests.m_sprX =640f;
			m_sprOverlayCompleteQuests.m_sprY = 510f;
			m_sprOverlayCompleteQuests.m_sprScaleX = 2f / 3f;
			m_sprOverlayCompleteQuests.m_sprScaleY = 2f / 3f;
			m_sprOverlayCompleteQuests.m_sprShaderGlobalOn = false;
			m_sprOverlayCompleteQuests.m_sprCameraOn = false;
			m_sprOverlayCompleteQuests.m_sprZ = WORLD.Z.Z_INTERFACE - 16f;
			m_sprOverlayCompleteQuests.Ark_SprRecalcOneFrameAnim();


			
			// Play button parked off the right edge at x 1515 with a move effect set to (0.5,
			// -315, 0). Update starts the move while m_gphDecX is still 0, and Draw shows the
			// sprite only once m_gphDecX is negative.
			m_sprCartouchePlay = new CLASS_SPR("GAME/HUD/ProgressionTree/cartouche_play",_content, _spriteBatch);
			m_sprCartouchePlay.m_sprX = 1515f;
			m_sprCartouchePlay.m_sprY = 640f;
			m_sprCartouchePlay.m_sprScaleX = 2f / 3f;
			m_sprCartouchePlay.m_sprScaleY = 2f / 3f;
			m_sprCartouchePlay.m_sprShaderGlobalOn = false;
			m_sprCartouchePlay.m_sprCameraOn = false;
			m_sprCartouchePlay.m_sprZ = 20f;
			m_sprCartouchePlay.AddEffect(new CLASS_EFT_MOVE(m_sprCartouchePlay));
			(m_sprCartouchePlay.GetEffect(EFFECT_TYPE.MOVE) as CLASS_EFT_MOVE).SetMovement(0.5f, -315f, 0f);
			(m_sprCartouchePlay.GetEffect(EFFECT_TYPE.MOVE) as CLASS_EFT_MOVE).MoveIn();
			m_sprCartouchePlay.Ark_SprRecalcOneFrameAnim();



            // Spend-points panel, set up the same way as the play button; it slides in while skill
            // points remain.
            m_sprCartoucheSpend = new CLASS_SPR("GAME/HUD/ProgressionTree/cartouche_spend", _content, _spriteBatch);
			m_sprCartoucheSpend.m_sprX = 1515f;
			m_sprCartoucheSpend.m_sprY = 640f;
			m_sprCartoucheSpend.m_sprScaleX = 2f/3f;
			m_sprCartoucheSpend.m_sprScaleY = 2f/3f;
			m_sprCartoucheSpend.m_sprShaderGlobalOn = false;
			m_sprCartoucheSpend.m_sprCameraOn = false;
			m_sprCartoucheSpend.m_sprZ = WORLD.Z.Z_INTERFACE - 16f;
			m_sprCartoucheSpend.AddEffect(new CLASS_EFT_MOVE(m_sprCartoucheSpend));
			(m_sprCartoucheSpend.GetEffect(EFFECT_TYPE.MOVE) as CLASS_EFT_MOVE).SetMovement(0.5f, -315f, 0f);  
			(m_sprCartoucheSpend.GetEffect(EFFECT_TYPE.MOVE) as CLASS_EFT_MOVE).MoveIn();
			m_sprCartoucheSpend.Ark_SprRecalcOneFrameAnim();


			// Background stretched to fill 1280x720 by dividing the screen size by the texture
			// size.
			m_sprBackground = new CLASS_SPR("GAME/HUD/ProgressionTree/Background",_content, _spriteBatch);
			m_sprBackground.m_sprX = 640f;
			m_sprBackground.m_sprY = 360f;
			m_sprBackground.m_sprScaleX = 1280f / m_sprBackground.m_texWidth;
			m_sprBackground.m_sprScaleY = 720f / m_sprBackground.m_texHeight;
			m_sprBackground.m_sprShaderGlobalOn = false;
			m_sprBackground.m_sprCameraOn = false;
			m_sprBackground.m_sprZ = WORLD.Z.Z_INTERFACE - 8f;
			m_sprBackground.Ark_SprRecalcOneFrameAnim();

			// Strip under the tiers that scrolls sideways at 75 with texture repeat on, so it
			// loops without a seam.
			m_sprSousBackground = new CLASS_SPR("GAME/HUD/ProgressionTree/SousBackground",_content, _spriteBatch);
			m_sprSousBackground.m_sprX = 640f;
			m_sprSousBackground.m_sprY = 540f;
			m_sprSousBackground.m_sprScaleX = m_sprSousBackground.m_sprScaleY = 2f/3f;
			m_sprSousBackground.m_sprShaderGlobalOn = false;
			m_sprSousBackground.m_sprCameraOn = false;
			m_sprSousBackground.m_sprZ = WORLD.Z.Z_INTERFACE + 6f;
			m_sprSousBackground.AddEffect(new CLASS_EFT_SCROLL(m_sprSousBackground));
			(m_sprSousBackground.GetEffect(EFFECT_TYPE.SCROLL) as CLASS_EFT_SCROLL).SetScroll(75, 0);
			m_sprSousBackground.StartEffect(EFFECT_TYPE.SCROLL);
			m_sprSousBackground.m_sprTexRepeat = true;
			m_sprSousBackground.Ark_SprRecalcOneFrameAnim();

			// Scroll arrows, drawn and hit-tested only when the mouse is the last input; frame 1
			// is the hovered look, set in GetInput.
			m_sprArrowLeft = new CLASS_SPR("GAME/HUD/ProgressionTree/ArrowLeft",_content, _spriteBatch);
			m_sprArrowLeft.m_sprShaderGlobalOn = false;
			m_sprArrowLeft.m_sprCameraOn = false;
			m_sprArrowLeft.m_sprZ = WORLD.Z.Z_INTERFACE - 10f;
			m_sprArrowLeft.m_sprX = 82f;
			m_sprArrowLeft.m_sprY = 487f;
			m_sprArrowLeft.m_sprScaleX = m_sprArrowLeft.m_sprScaleY = 2f/3f;

			m_sprArrowRight = new CLASS_SPR("GAME/HUD/ProgressionTree/ArrowRight",_content, _spriteBatch);
			m_sprArrowRight.m_sprShaderGlobalOn = false;
			m_sprArrowRight.m_sprCameraOn = false;
			m_sprArrowRight.m_sprZ = WORLD.Z.Z_INTERFACE - 10f;
			m_sprArrowRight.m_sprX = 1198f;
			m_sprArrowRight.m_sprY = 487f;
			m_sprArrowRight.m_sprScaleX = m_sprArrowRight.m_sprScaleY = 2f/3f;

			// Frame behind the title and description texts.
			m_sprLegend = new CLASS_SPR("GAME/HUD/ProgressionTree/cadre_legende",_content, _spriteBatch);
			m_sprLegend.m_sprShaderGlobalOn = false;
			m_sprLegend.m_sprCameraOn = false;
			m_sprLegend.m_sprZ = WORLD.Z.Z_INTERFACE - 10f;
			m_sprLegend.m_sprX = 150;
			m_sprLegend.m_sprY = 645;
			m_sprLegend.m_sprScaleX = m_sprLegend.m_sprScaleY = 2f/3f;

			// Gradients stretched across one half of the screen each: the upper one shows while
			// skills can be picked, the lower one in the other states.
			m_sprGradientUp = new CLASS_SPR("GAME/HUD/ProgressionTree/gradient_up_to_stretch",_content, _spriteBatch);
			m_sprGradientUp.m_sprShaderGlobalOn = false;
			m_sprGradientUp.m_sprCameraOn = false;
			m_sprGradientUp.m_sprZ = WORLD.Z.Z_INTERFACE - 14f;
			m_sprGradientUp.m_sprX = 640f;
			m_sprGradientUp.m_sprY = 180f;
			m_sprGradientUp.m_sprScaleX = 1280f / m_sprGradientUp.m_texWidth;
			m_sprGradientUp.m_sprScaleY = 360f / m_sprGradientUp.m_texHeight;

			m_sprGradientDown = new CLASS_SPR("GAME/HUD/ProgressionTree/gradient_down_to_stretch",_content, _spriteBatch);
			m_sprGradientDown.m_sprShaderGlobalOn = false;
			m_sprGradientDown.m_sprCameraOn = false;
			m_sprGradientDown.m_sprZ = WORLD.Z.Z_INTERFACE - 14f;
			m_sprGradientDown.m_sprX = 640f;
			m_sprGradientDown.m_sprY = 540f;
			m_sprGradientDown.m_sprScaleX = 1280f / m_sprGradientDown.m_texWidth;
			m_sprGradientDown.m_sprScaleY = 360f / m_sprGradientDown.m_texHeight;


			// Token icon. When the save has no skill points it starts at scale 3; Draw shows the
			// no-token icon while the scale is 3 or more, and the recap's SCALE_TOKEN step waits
			// for the scale effect, set to (0.2, 2/3), to finish.
			m_sprToken = new CLASS_SPR("GAME/HUD/ProgressionTree/yes_token",_content, _spriteBatch);
			m_sprToken.m_sprShaderGlobalOn = false;
			m_sprToken.m_sprCameraOn = false;
			m_sprToken.m_sprZ = WORLD.Z.Z_INTERFACE - 12f;
			m_sprToken.m_sprX = 200;
			m_sprToken.m_sprY = 122;
			m_sprToken.m_sprScaleX = m_sprToken.m_sprScaleY = 2f/3f;
			if (SFMAGame.WorldSave.m_nbSkillPoints == 0)
			{
				m_sprToken.m_sprScaleX = m_sprToken.m_sprScaleY = 3f;
			}

			m_sprToken.AddEffect(new CLASS_EFT_SCALE(m_sprToken));
			(m_sprToken.GetEffect(EFFECT_TYPE.SCALE) as CLASS_EFT_SCALE).SetScale(0.2f, 2f / 3f);

			m_sprNoToken = new CLASS_SPR("GAME/HUD/ProgressionTree/no_token",_content, _spriteBatch);
			m_sprNoToken.m_sprShaderGlobalOn = false;
			m_sprNoToken.m_sprCameraOn = false;
			m_sprNoToken.m_sprZ = WORLD.Z.Z_INTERFACE - 12f;
			m_sprNoToken.m_sprX = 200;
			m_sprNoToken.m_sprY = 122;
			m_sprNoToken.m_sprScaleX = m_sprNoToken.m_sprScaleY = 2f/3f;

			// Rotating selection ring, placed first on the first choice of the first tier.
			m_sprSelection = new CLASS_SPR("GAME/HUD/ProgressionTree/Selection",_content, _spriteBatch);
			m_sprSelection.m_sprShaderGlobalOn = false;
			m_sprSelection.m_sprCameraOn = false;
			m_sprSelection.m_sprZ = WORLD.Z.Z_INTERFACE;
			m_sprSelection.m_sprX = m_tierUpgradesHud[0].Choices[0].m_sprX;
			m_sprSelection.m_sprY = m_tierUpgradesHud[0].Choices[0].m_sprY;
			m_sprSelection.m_sprScaleX = 2f/3f;
			m_sprSelection.m_sprScaleY = 2f/3f;
			m_sprSelection.AddEffect(new CLASS_EFT_ROTATION(m_sprSelection));
			(m_sprSelection.GetEffect(EFFECT_TYPE.ROTATION) as CLASS_EFT_ROTATION).SetRotation(25);
			m_sprSelection.StartEffect(EFFECT_TYPE.ROTATION);

			// End-of-game screen, drawn in COMPLETE_GAME once the first fade-out is over.
			m_sprEndGame = new CLASS_SPR("GAME/HUD/ProgressionTree/screen_de_fin",_content, _spriteBatch);
			m_sprEndGame.m_sprShaderGlobalOn = false;
			m_sprEndGame.m_sprCameraOn = false;
			m_sprEndGame.m_sprZ = 6f;
			m_sprEndGame.m_sprX = 640f;
			m_sprEndGame.m_sprY = 360f;
			m_sprEndGame.m_sprScaleX = 2f/3f;
			m_sprEndGame.m_sprScaleY = 2f/3f;

            // Builds one unlock card per upgrade type that has an image. The three room upgrades
            // share one image, and types with no case keep a null slot, so they never open
            // SHOW_SCREEN.
            for (int j = 0; j < m_sprUnlockScreens.Length; ++j)
            {
                switch ((UPGRADE_TYPE)j)
                {
                    case UPGRADE_TYPE.UPGRADE_SLOWMO:
                        m_sprUnlockScreens[j] = new CLASS_SPR("GAME/HUD/IngameHud/screens_unlock/unlocks_slowmo", _content, _spriteBatch);
                        break;
                    case UPGRADE_TYPE.UPGRADE_SWORD_1:
                        m_sprUnlockScreens[j] = new CLASS_SPR("GAME/HUD/IngameHud/screens_unlock/unlocks_couteaux", _content, _spriteBatch);
                        break;
                    case UPGRADE_TYPE.UPGRADE_POO:
                        m_sprUnlockScreens[j] = new CLASS_SPR("GAME/HUD/IngameHud/screens_unlock/unlock_poo", _content, _spriteBatch);
                        break;
                    case UPGRADE_TYPE.UPGRADE_LIGHTNING_1:
                        m_sprUnlockScreens[j] = new CLASS_SPR("GAME/HUD/IngameHud/screens_unlock/unlocks_thunder", _content, _spriteBatch);
                        break;
					case UPGRADE_TYPE.UPGRADE_ROLLING:
						m_sprUnlockScreens[j] = new CLASS_SPR("GAME/HUD/IngameHud/screens_unlock/unlock_rollingattack", _content, _spriteBatch);
						break;
                    case UPGRADE_TYPE.UPGRADE_FREEZE_1:
                        m_sprUnlockScreens[j] = new CLASS_SPR("GAME/HUD/IngameHud/screens_unlock/unlocks_icestorm", _content, _spriteBatch);
                        break;
                    case UPGRADE_TYPE.UPGRADE_ARROW_1:
                        m_sprUnlockScreens[j] = new CLASS_SPR("GAME/HUD/IngameHud/screens_unlock/unlocks_arrows", _content, _spriteBatch);
                        break;
					case UPGRADE_TYPE.UPGRADE_ROOM_1:
					case UPGRADE_TYPE.UPGRADE_ROOM_2:
					case UPGRADE_TYPE.UPGRADE_ROOM_3:
						m_sprUnlockScreens[j] = new CLASS_SPR("GAME/HUD/IngameHud/screens_unlock/unlock_rooms", _content, _spriteBatch);
						break;
					case UPGRADE_TYPE.UPGRADE_SPEED_X2:
                        m_sprUnlockScreens[j] = new CLASS_SPR("GAME/HUD/IngameHud/screens_unlock/unlocks_speedx2", _content, _spriteBatch);
                        break;
                    case UPGRADE_TYPE.UPGRADE_SAW_1:
                        m_sprUnlockScreens[j] = new CLASS_SPR("GAME/HUD/IngameHud/screens_unlock/unlocks_saw", _content, _spriteBatch);
                        break;
                    case UPGRADE_TYPE.UPGRADE_TNT:
                        m_sprUnlockScreens[j] = new CLASS_SPR("GAME/HUD/IngameHud/screens_unlock/unlocks_bomb", _content, _spriteBatch);
                        break;
                    case UPGRADE_TYPE.UPGRADE_SPEED_X3:
                        m_sprUnlockScreens[j] = new CLASS_SPR("GAME/HUD/IngameHud/screens_unlock/unlocks_speedx3", _content, _spriteBatch);
                        break;


                }
                // Each card is centred at scale 0, so it stays invisible until Update starts its
                // scale effect, set to (0.2, 2/3), when the upgrade is unlocked.
                if (m_sprUnlockScreens[j] != null)
                {
                    m_sprUnlockScreens[j].m_sprX = 640f;
                    m_sprUnlockScreens[j].m_sprY = 360f;
                    m_sprUnlockScreens[j].m_sprShaderGlobalOn = false;
                    m_sprUnlockScreens[j].m_sprCameraOn = false;
                    m_sprUnlockScreens[j].m_sprZ = 2f;

                    m_sprUnlockScreens[j].m_sprX = 640f;
                    m_sprUnlockScreens[j].m_sprY = 360f;
                    m_sprUnlockScreens[j].m_sprScaleX = m_sprUnlockScreens[j].m_sprScaleY = 0f;

                    m_sprUnlockScreens[j].AddEffect(new CLASS_EFT_SCALE(m_sprUnlockScreens[j]));
			        (m_sprUnlockScreens[j].GetEffect(EFFECT_TYPE.SCALE) as CLASS_EFT_SCALE).SetScale(0.2f, 2f / 3f);
                }
            }

            // Validate prompt in the bottom-right corner of the unlock card; GetRectangle of this
            // font is the mouse target in SHOW_SCREEN.
            m_fntButtonValidate = new CLASS_FNT("FONTS/UI/UI_(Shark_Random_Funnyness_2)", _content, _spriteBatch);
			m_fntButtonValidate.m_fntX = 1240f;
			m_fntButtonValidate.m_fntY = 705f;
			m_fntButtonValidate.m_fntScaleX = m_fntButtonValidate.m_fntScaleY = 2f/3f;
			m_fntButtonValidate.m_fntZ = 2f;
			m_fntButtonValidate.m_fntSymbolScaleFactor = 1.1f;
			m_fntButtonValidate.m_fntCameraOn = false;
			m_fntButtonValidate.m_fntShaderGlobalOn = false;
			m_fntButtonValidate.Ark_FntSetText("[A]");

			// Description and title show a tip text until a hovered or selected upgrade replaces
			// them.
			m_fntItemDescription = new CLASS_FNT("FONTS/UI/UI_(Shark_Random_Funnyness_2)", _content, _spriteBatch);
			m_fntItemDescription.m_fntShaderGlobalOn = false;
			m_fntItemDescription.m_fntCameraOn = false;
			m_fntItemDescription.m_fntZ = WORLD.Z.Z_INTERFACE - 12f;
			m_fntItemDescription.m_fntX = 150f;
			m_fntItemDescription.m_fntY = 658f;
			m_fntItemDescription.Ark_FntSetLineSpace(-10);
			m_fntItemDescription.m_fntRGBA = new Color(170, 106, 94);
			m_fntItemDescription.m_fntScaleX = m_fntItemDescription.m_fntScaleY = 0.5f;
			m_fntItemDescription.Ark_FntSetText(Poof.TEXTS.GENERAL.PROTIP_01_DESC);

			m_fntItemTitle = new CLASS_FNT("FONTS/UI/UI_(Shark_Random_Funnyness_2)", _content, _spriteBatch);
			m_fntItemTitle.m_fntShaderGlobalOn = false;
			m_fntItemTitle.m_fntCameraOn = false;
			m_fntItemTitle.m_fntZ = WORLD.Z.Z_INTERFACE - 12f;
			m_fntItemTitle.m_fntX = 150f;
			m_fntItemTitle.m_fntY = 620f;
			m_fntItemTitle.m_fntRGBA = new Color(248, 208, 159);
			m_fntItemTitle.m_fntScaleX = m_fntItemTitle.m_fntScaleY = 0.8f;
			m_fntItemTitle.Ark_FntSetText(Poof.TEXTS.GENERAL.PROTIP_01_TITLE);


			// Large token count, set to "0" until SetNbTokens runs.
			m_fntNbToken = new CLASS_FNT("FONTS/UI/UI_(Shark_Random_Funnyness_2)", _content, _spriteBatch);
			m_fntNbToken.m_fntShaderGlobalOn = false;
			m_fntNbToken.m_fntCameraOn = false;
			m_fntNbToken.m_fntZ = WORLD.Z.Z_INTERFACE - 12f;
			m_fntNbToken.m_fntX = 100f;
			m_fntNbToken.m_fntY =  266f;
			m_fntNbToken.m_fntScaleX = m_fntNbToken.m_fntScaleY = 2f;
			m_fntNbToken.Ark_FntSetText("0");


			// "[A]" prompt shown over the play button or the spend panel once its slide has
			// stopped.
			m_fntButtonPlay = new CLASS_FNT("FONTS/UI/UI_(arial)", _content, _spriteBatch);
			m_fntButtonPlay.m_fntShaderGlobalOn = false;
			m_fntButtonPlay.m_fntCameraOn = false;
			m_fntButtonPlay.m_fntZ = 18f;
			m_fntButtonPlay.m_fntSymbolScaleFactor = 1f;
			m_fntButtonPlay.m_fntX = 1085f;
			m_fntButtonPlay.m_fntY = 655f;
			m_fntButtonPlay.Ark_FntSetText("[A]");

			// Template for the mission rows, centred horizontally at x 485. TEXT_IN snaps each row
			// back to that same x after the slide-in.
			CLASS_FNT fnt = new CLASS_FNT("FONTS/UI/UI_(Shark_Random_Funnyness_2)", _content, _spriteBatch);
			fnt.m_fntShaderGlobalOn = false;
			fnt.m_fntCameraOn = false;
			fnt.m_fntZ = WORLD.Z.Z_INTERFACE - 12f;
			fnt.m_fntRGBA = new Color(61, 54, 46);
			fnt.m_fntScaleX = fnt.m_fntScaleY = 0.8f;
			fnt.Ark_FntSetAlignmentHoriz(FNT_ALIGNMENT.H_CENTER);
			fnt.m_fntX = 485f;
			fnt.m_fntY = 120f;
			m_curMissionTexts.Add(new CLASS_FNT(fnt));
			fnt.m_fntY += 50f;
			m_curMissionTexts.Add(new CLASS_FNT(fnt));
			fnt.m_fntY += 50f;
			m_curMissionTexts.Add(new CLASS_FNT(fnt));
		}

		/// <summary>
		/// Only raises the flag; Update turns it into the END_TIER_COMPLETED recap once the tier
		/// unlock animation and any card are finished.
		/// </summary>
		public void NextTierUnlocked()
		{
			m_waitForMissionRecap = true;
		}

		/// <summary>
		/// Resets the screen for a new visit: mouse cursor shown, curtain sound, INTRO state with
		/// the grid above the screen, both side panels back at x 1515 with their movement re-armed,
		/// a 2 s card timer, and the token enlarged to 3 so the recap can shrink it again. Scroll
		/// position, selection and m_waitForMissionRecap are left as they were.
		/// </summary>
		public void Init()
		{
			CLASS_GAMEPAD.ShowCursorPC(true);
			CLASS_GAMEPAD.ForceRelativeMouseMode(false);
			SFMAGame.AudioBank.PlaySound("INTERRIDEAU", null);

			m_state = PROGRESSION_TREE_STATE.INTRO;
			
			//sprites			
			m_sprTransitionGrid.m_sprY = -360;
			m_introState = PROGRESSION_INTRO_STATE.FALL;
			
			m_isReady = false;

			// reset arrows
			m_sprCartouchePlay.m_sprX = 1515f;
			m_sprCartoucheSpend.m_sprX = 1515f;
			(m_sprCartouchePlay.GetEffect(EFFECT_TYPE.MOVE) as CLASS_EFT_MOVE).SetMovement(0.5f, -315f, 0f);  
			(m_sprCartoucheSpend.GetEffect(EFFECT_TYPE.MOVE) as CLASS_EFT_MOVE).SetMovement(0.5f, -315f, 0f);  

            m_timerShowScreens = 2f;
            m_sprCurrentTier.m_sprX = m_tierUpgradesHud[m_progressionTree.CurrentTier].Choices[0].m_sprX;
            // reset scale
            if (m_sprToken.m_sprScaleY != 3)
            {
                m_sprToken.m_sprScaleX = m_sprToken.m_sprScaleY = 3;
                m_sprToken.ResetEffect(EFFECT_TYPE.SCALE);
                (m_sprToken.GetEffect(EFFECT_TYPE.SCALE) as CLASS_EFT_SCALE).SetScale(0.2f, (2f / 3f));
            }
		}

		/// <summary>
		/// Puts the check marks of missions already complete straight to their resting 2/3 scale,
		/// then hands each tier row its upgrade data. It reads one row per entry of UpgradeTiers,
		/// so there must be at least as many rows as tiers.
		/// </summary>
		public void PostInit()
		{
			int i;
			if (GameMain.MissionManager.CurrentMissionSet != null)
			{
				for (i = 0; i < GameMain.MissionManager.CurrentMissionSet.Missions.Count; ++i)
				{
					if (GameMain.MissionManager.CurrentMissionSet.Missions[i].IsComplete)
						m_sprCheckMission[i].m_sprScaleX = m_sprCheckMission[i].m_sprScaleY = (2f/3f);
				}
			}
			for (i = 0; i < m_progressionTree.UpgradeTiers.Count; ++i)
			{
				m_tierUpgradesHud[i].PostInit(m_progressionTree.UpgradeTiers[i].TierUpgrades);
			}
		}

		/// <summary>
		/// Each frame it starts a pending recap, updates the tier rows unless a card covers them,
		/// advances the sprite animations, and then runs the current state. It returns AUCUN except
		/// when the end-of-game flow returns EXIT after its save.
		/// </summary>
		public GAME_RETOUR Update(float _elapsed)
		{
			GAME_RETOUR ret = GAME_RETOUR.AUCUN;

            // The recap starts only when all three hold: it was requested, no tier is being
            // unlocked (-1 means none), and no card is showing.
            if (m_waitForMissionRecap && TierUpgradeHud.TierBeingUnlocked == -1 && m_sprUnlockScreens[(int)m_currentScreenToShow] == null)
            {
                m_state = PROGRESSION_TREE_STATE.MISSION_RECAP;
                m_missionRecapState = PROGRESSION_MISSION_RECAP.END_TIER_COMPLETED;
                m_waitForMissionRecap = false;
            }

            // While a card is showing, the tier rows are frozen so they neither move nor react to
            // hover.
            if (m_sprUnlockScreens[(int)m_currentScreenToShow] == null)
            {
                UpdateUpgrades(_elapsed);
            }

            UpdateSprites(_elapsed);

            switch (m_state)
			{
				case PROGRESSION_TREE_STATE.INTRO :
					UpdateIntro(_elapsed);
					break;
				case PROGRESSION_TREE_STATE.MISSION_RECAP :
					UpdateMissionRecap(_elapsed);
					break;
				case PROGRESSION_TREE_STATE.SELECT_SKILLS :

                    // Reset every frame, so a card slot is only non-null on the frame GetInput
                    // returns an upgrade that has a card.
                    m_currentScreenToShow = UPGRADE_TYPE.NONE;
		            // Input is read only while points remain and no tier unlock animation runs.
		            if (m_progressionTree.NbSkillPoints > 0 || TierUpgradeHud.TierBeingUnlocked != -1)
					{
						if (TierUpgradeHud.TierBeingUnlocked == -1)
						{
                            m_currentScreenToShow = GetInput();

                            // An unlock that has a card switches to SHOW_SCREEN and starts the
                            // card's scale-up; the card then stays for at least 2 s.
                            if (m_sprUnlockScreens[(int)m_currentScreenToShow] != null)
                            {
                                SFMAGame.AudioBank.PlaySound("UNLOCK_FULLSCREEN", null);
                                m_state = PROGRESSION_TREE_STATE.SHOW_SCREEN;
                                m_sprUnlockScreens[(int)m_currentScreenToShow].StartEffect(EFFECT_TYPE.SCALE);
                                m_timerShowScreens = 2f;
                            }
						}
					}
                    // A panel's slide starts only while its offset is still 0, so the move runs
                    // once per visit: the play button when nothing is left to spend, the spend
                    // panel while points remain.
                    if (m_sprCartouchePlay.m_gphDecX == 0 &&
						m_progressionTree.NbSkillPoints == 0 && TierUpgradeHud.TierBeingUnlocked == -1)
					{
						(m_sprCartouchePlay.GetEffect(EFFECT_TYPE.MOVE) as CLASS_EFT_MOVE).MoveIn();
						m_sprCartouchePlay.StartEffect(EFFECT_TYPE.MOVE);
					}
					if (m_sprCartoucheSpend.m_gphDecX == 0 &&
						m_progressionTree.NbSkillPoints > 0)
					{
						(m_sprCartoucheSpend.GetEffect(EFFECT_TYPE.MOVE) as CLASS_EFT_MOVE).MoveIn();
						m_sprCartoucheSpend.StartEffect(EFFECT_TYPE.MOVE);
					}

					// Leaving is considered only when nothing is animating, no recap is pending
					// and no card is up. If the last tier is complete, the game-completion flow
					// starts instead of the normal exit.
					if (TierUpgradeHud.TierBeingUnlocked == -1 && !m_waitForMissionRecap && m_sprUnlockScreens[(int)m_currentScreenToShow] == null)
					{
						if (m_progressionTree.UpgradeTiers[m_progressionTree.UpgradeTiers.Count - 1].TierComplete())
						{
							CLASS_MOD_TRANSITION.Mod_FadeStartFadeOutBlack(30);
							m_state = PROGRESSION_TREE_STATE.COMPLETE_GAME;
							m_gameCompleteState = GAME_COMPLETION_STATE.FADE_OUT;
						}
						else
						{
							// After a gamepad unlock, this delays the leaving check by
							// TIMER_WAIT_REWARD_MISSION seconds, because the same X press both
							// unlocks and leaves.
							m_timerBeforeLeaving -= _elapsed;
							if (m_timerBeforeLeaving <= 0f)
							GetLeavingInput();
						}
					}
					break;

                // The card waits for m_timerShowScreens to run out. After that, hovering "[A]"
                // with the mouse enlarges it by 12.5% and a click dismisses the card, as does bit
                // 0 of the gamepad validate button.
                case PROGRESSION_TREE_STATE.SHOW_SCREEN:
                    m_timerShowScreens -= _elapsed;
                    if (m_timerShowScreens <= 0)
                    {
                        bool goNext = false;
                        if (CLASS_GAMEPAD.GetLastUsedPad() == -1)
                        {
                            float x = CLASS_GAMEPAD.GetLogicalMouseX(),
                                  y = CLASS_GAMEPAD.GetLogicalMouseY();

                            if (CLASS_TOOLS.Ark_ToolsValueInRange(y, m_fntButtonValidate.GetRectangle().Top, m_fntButtonValidate.GetRectangle().Bottom))
                            {
                                if (CLASS_TOOLS.Ark_ToolsValueInRange(x, m_fntButtonValidate.GetRectangle().Left, m_fntButtonValidate.GetRectangle().Right))
                                {
                                    m_fntButtonValidate.m_fntScaleX = m_fntButtonValidate.m_fntScaleY = 2f / 3f * 1.125f;
                                    goNext = CLASS_GAMEPAD.IsMouseLeftButtonPressed();
                                }
                                else
                                    m_fntButtonValidate.m_fntScaleX = m_fntButtonValidate.m_fntScaleY = 2f / 3f;
                            }
                            else
                                m_fntButtonValidate.m_fntScaleX = m_fntButtonValidate.m_fntScaleY = 2f / 3f;
                        }

                        if (goNext || ((int)CLASS_GAMEPAD.m_gpad.m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_MENU_VALIDATE]&1)!=0)
                        {
				            m_state = PROGRESSION_TREE_STATE.SELECT_SKILLS;
                        }
                    }
                    break;

				// Once the fade-out has finished, the screen reports IsReady and starts fading
				// back in.
				case PROGRESSION_TREE_STATE.OUTRO :
					if (CLASS_MOD_TRANSITION.m_fadeHasFadedOut)
					{
						m_isReady = true;
                        CLASS_MOD_TRANSITION.Mod_FadeStartFadeInBlack(30);
					}
					break;
				case PROGRESSION_TREE_STATE.COMPLETE_GAME :
					ret = UpdateGameCompletion(_elapsed);
					break;
			}
			return ret;
		}

		/// <summary>
		/// Advances every animated sprite by one frame. The tier marker is moved first, so it
		/// tracks its row's current scroll position.
		/// </summary>
		private void UpdateSprites(float _elapsed)
		{
			m_sprCurrentTier.m_sprX = m_tierUpgradesHud[m_progressionTree.CurrentTier].Choices[0].m_sprX;
			for (int i = 0; i < m_sprNotCheckedMission.Length; ++i)
			{
				m_sprCheckMission[i].Ark_SprProcess(_elapsed);
				m_sprNotCheckedMission[i].Ark_SprProcess(_elapsed);
			}
			m_sprToken.Ark_SprProcess(_elapsed);
			m_sprSelection.Ark_SprProcess(_elapsed);
			m_sprCartoucheSpend.Ark_SprProcess(_elapsed);
			m_sprSousBackground.Ark_SprProcess(_elapsed);
			m_sprCartouchePlay.Ark_SprProcess(_elapsed);
			m_sprOverlayGetSkills.Ark_SprProcess(_elapsed);
			m_sprCurrentTier.Ark_SprProcess(_elapsed);
            // Only the card being shown is animated; m_currentScreenToShow is NONE otherwise, and
            // that slot is null.
            if (m_sprUnlockScreens[(int)m_currentScreenToShow] != null)
                m_sprUnlockScreens[(int)m_currentScreenToShow].Ark_SprProcess(_elapsed);
		}

		/// <summary>
		/// Waits for the fade-out to end, then fades in the end screen. Once the fade is done and
		/// Start is pressed, it saves and fades out again, and returns EXIT only when the save
		/// device is ready and not busy.
		/// </summary>
		private GAME_RETOUR UpdateGameCompletion(float _elapsed)
		{
			switch (m_gameCompleteState)
			{
				case GAME_COMPLETION_STATE.FADE_OUT :
					if (!CLASS_MOD_TRANSITION.m_fadeIsFading)
					{
						m_gameCompleteState = GAME_COMPLETION_STATE.GET_INPUT;
                        CLASS_MOD_TRANSITION.Mod_FadeStartFadeInBlack(30);
					}
					break;
				case GAME_COMPLETION_STATE.GET_INPUT :
					if (!CLASS_MOD_TRANSITION.m_fadeIsFading && (((int)CLASS_GAMEPAD.m_gpad.m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_MENU_START]&1)!=0))
					{
						SFMAGame.DoSave();

                        CLASS_MOD_TRANSITION.Mod_FadeStartFadeOutBlack(30);
                        m_gameCompleteState = GAME_COMPLETION_STATE.SAVING;
					}
					break;
				case GAME_COMPLETION_STATE.SAVING :
					if (SFMAGame.SaveDevice.IsReady && !SFMAGame.SaveDevice.IsBusy)
					{
						return GAME_RETOUR.EXIT;
					}
					break;
			}
			return GAME_RETOUR.AUCUN;
		}

		/// <summary>
		/// Steps through the recap. REWARD checks the three mission rows one at a time, each
		/// waiting for the previous row's scale effect. Completing a tier shows the new token count
		/// and then swaps the mission texts. END hands over to skill selection.
		/// </summary>
		private void UpdateMissionRecap(float _elapsed)
		{
			switch(m_missionRecapState)
			{
				case PROGRESSION_MISSION_RECAP.REWARD :
					if (m_curMissionSet != null)
					{
						m_timerRewardMission -= _elapsed;
						// With m_ctMission = 0, row 0 is examined at once. Row 1 is examined only
						// once row 0's scale effect has stopped, and that frame also sends
						// particles and a sound for row 0 if its flag is set. After row 2,
						// m_ctMission is 3 and the else branch below finishes.
						if (m_ctMission <= 2)
						{
							if (m_ctMission == 0 || 
							    !m_sprCheckMission[m_ctMission -1].GetEffect(EFFECT_TYPE.SCALE).EffectOn)
							{
								if (m_ctMission > 0 && m_showCheckMission[m_ctMission -1])
								{
									SFMAGame.s_partLocal.Ark_PartStartGenerator(100, 
									                                             m_sprCheckMission[m_ctMission -1].m_sprX, 
									                                             m_sprCheckMission[m_ctMission -1].m_sprY);
									SFMAGame.AudioBank.PlaySound("INTERCHECK", null);
								}
								// Only missions completed since the last display animate;
								// m_curMissionSet must hold at least three missions here, because
								// rows 0 to 2 are read by index.
								if (m_curMissionSet.Missions[m_ctMission].IsComplete && !m_showCheckMission[m_ctMission])
								{
									m_sprCheckMission[m_ctMission].m_sprScaleX = m_sprCheckMission[m_ctMission].m_sprScaleY = 2f;
									(m_sprCheckMission[m_ctMission].GetEffect(EFFECT_TYPE.SCALE) as CLASS_EFT_SCALE).SetScale(0.5f, 2f / 3f);
									m_sprCheckMission[m_ctMission].StartEffect(EFFECT_TYPE.SCALE);
									
									m_showCheckMission[m_ctMission] = true;

                                    m_timerRewardMission = TIMER_WAIT_REWARD_MISSION;
								}

								m_ctMission++;
							}
						}
						else if (!m_sprCheckMission[2].GetEffect(EFFECT_TYPE.SCALE).EffectOn)
						{
							if (m_showCheckMission[2])
							{
								SFMAGame.s_partLocal.Ark_PartStartGenerator(100, 
									                                         m_sprCheckMission[m_ctMission -1].m_sprX, 
									                                         m_sprCheckMission[m_ctMission -1].m_sprY);
								SFMAGame.AudioBank.PlaySound("INTERCHECK", null);
							}
							m_missionRecapState = m_curMissionSet.IsComplete() ? 
													PROGRESSION_MISSION_RECAP.END_TIER_COMPLETED : 
													PROGRESSION_MISSION_RECAP.END_TIER_NOT_COMPLETED;
						}
					}
					else
					{
						// With no set to show, it asks the mission manager for one for the current
						// tier; if none comes, there is nothing to slide, so the recap ends
						// without a tier reward.
						GameMain.MissionManager.GetNewMissionSet(m_progressionTree.CurrentTier);
						if (GameMain.MissionManager.CurrentMissionSet != null)
						{
							m_missionRecapState = PROGRESSION_MISSION_RECAP.CHANGE_MISSION_TEXT;
							m_changeTxtState = CHANGING_TEXT_MISSION_STATE.TEXT_OUT;
						}
						else
							m_missionRecapState = PROGRESSION_MISSION_RECAP.END_TIER_NOT_COMPLETED;
					}
					break;

				// Runs for one frame: it shows the new token count, starts the token's scale
				// effect and fetches new missions. If the token is still enlarged (for example 3
				// after Init), it waits in SCALE_TOKEN first. The texts then show tier 0's first
				// upgrade.
				case PROGRESSION_MISSION_RECAP.END_TIER_COMPLETED :
					// update token number
					SetNbTokens(m_progressionTree.NbSkillPoints);
					m_sprToken.StartEffect(EFFECT_TYPE.SCALE);
					GameMain.MissionManager.GetNewMissionSet(m_progressionTree.CurrentTier);
                    m_timerRewardMission = 0.5f;
                    if (m_sprToken.m_sprScaleX > 2)
						m_missionRecapState = PROGRESSION_MISSION_RECAP.SCALE_TOKEN;
					else
						m_missionRecapState = PROGRESSION_MISSION_RECAP.CHANGE_MISSION_TEXT;
					m_changeTxtState = CHANGING_TEXT_MISSION_STATE.TEXT_OUT;
					m_fntItemDescription.Ark_FntSetText(m_progressionTree.UpgradeTiers[0].TierUpgrades[0].Description);
					m_fntItemTitle.Ark_FntSetText(m_progressionTree.UpgradeTiers[0].TierUpgrades[0].Title);
					break;

				// Once the token has shrunk, particles and a sound mark the reward, then the
				// mission texts change.
				case PROGRESSION_MISSION_RECAP.SCALE_TOKEN :
					if (!m_sprToken.GetEffect(EFFECT_TYPE.SCALE).EffectOn)
					{
						SFMAGame.s_partLocal.Ark_PartStartGenerator(101, m_sprToken.m_sprX, m_sprToken.m_sprY);
						SFMAGame.AudioBank.PlaySound("INTERTOKKEN", null);
						m_missionRecapState = PROGRESSION_MISSION_RECAP.CHANGE_MISSION_TEXT;
						
					}
					break;
				case PROGRESSION_MISSION_RECAP.CHANGE_MISSION_TEXT :
					switch(m_changeTxtState)
					{
						// Rows move right 45 px per frame. From x 485 the first frame above 1400
						// is the 21st (x 1430), and then the texts are swapped; with no new set,
						// the recap simply ends.
						case CHANGING_TEXT_MISSION_STATE.TEXT_OUT :
							if (GameMain.MissionManager.CurrentMissionSet != null)
							{
								for (int i = 0; i < m_curMissionTexts.Count; ++i)
								{
									m_curMissionTexts[i].m_fntX += 45f;
									if (m_curMissionTexts[i].m_fntX > 1400)
									{
										m_changeTxtState = CHANGING_TEXT_MISSION_STATE.CHANGE_TEXT;
									}
								}
							}
							else
							{
								m_missionRecapState = PROGRESSION_MISSION_RECAP.END;
							}
							break;
						// The new missions go to the progression tree; the displayed texts
						// themselves are set through SetMissionSet.
						case CHANGING_TEXT_MISSION_STATE.CHANGE_TEXT :
							m_progressionTree.SetCurrentMissions(GameMain.MissionManager.CurrentMissionSet);
							
							m_changeTxtState = CHANGING_TEXT_MISSION_STATE.TEXT_IN;
							break;
						// Rows move back 45 px per frame. From 1430, the 22nd frame reaches 440,
						// which is below 485, so the rows snap to 485, the check flags clear, each
						// check mark is re-armed at scale 2, and the recap ends.
						case CHANGING_TEXT_MISSION_STATE.TEXT_IN :
							for (int i = 0; i < m_curMissionTexts.Count; ++i)
							{
								m_curMissionTexts[i].m_fntX -= 45f;
								if (m_curMissionTexts[i].m_fntX < 485f)
								{
									m_curMissionTexts[i].m_fntX = 485f;
									m_showCheckMission[i] = false;
									m_sprCheckMission[i].m_sprScaleX = m_sprCheckMission[i].m_sprScaleY = 2f;
									(m_sprCheckMission[i].GetEffect(EFFECT_TYPE.SCALE) as CLASS_EFT_SCALE).SetScale(0.5f, 2f / 3f);
									m_missionRecapState = PROGRESSION_MISSION_RECAP.END;
								}
							}
							break;
					}

					break;

				// Waits half a second in END before selection, with no token reward.
				case PROGRESSION_MISSION_RECAP.END_TIER_NOT_COMPLETED :
					m_timerRewardMission = 0.5f;
					m_missionRecapState = PROGRESSION_MISSION_RECAP.END;
					break;
				
				// When the countdown ends, it switches to selecting skills and starts the bounce
				// of the get-skills overlay.
				case PROGRESSION_MISSION_RECAP.END :
					m_timerRewardMission -= _elapsed;
					if (m_timerRewardMission <= 0)
					{
						m_state = PROGRESSION_TREE_STATE.SELECT_SKILLS;
						m_sprOverlayGetSkills.StartEffect(EFFECT_TYPE.BOUNCE);
					}
					break;
			}
		}

		/// <summary>
		/// Curtain animation. The grid falls 25 px per frame from -360 until it passes 360 (29
		/// frames), bounces up and back along a sine curve, then rises 15 px per frame until it
		/// passes -360 (49 frames), and hands over to the REWARD recap.
		/// </summary>
		private void UpdateIntro(float _elapsed)
		{
			switch (m_introState)
			{
				case PROGRESSION_INTRO_STATE.FALL :
					m_sprTransitionGrid.m_sprY += 25f;
					if (m_sprTransitionGrid.m_sprY > 360f)
					{
						m_sprTransitionGrid.m_sprY = 360f;
						m_introState = PROGRESSION_INTRO_STATE.REBOUND;
						m_timerWaitGrid = TIMER_WAIT_GRID;
						m_timerRebound = 180f;
						// Degrees per frame = 180 * frame time, so the 180-degree sweep takes
						// about one second at a steady frame rate; at 1/60 s this is 3 degrees
						// over 60 frames.
						m_reboundInc = m_timerRebound / (1f / _elapsed);
					}
					break;

				case PROGRESSION_INTRO_STATE.REBOUND :
					m_timerWaitGrid -= _elapsed;
					if (m_timerRebound > 0f)
					{
						m_timerRebound -= m_reboundInc;
						// y = 360 - sin(angle) * 150, so the grid rises to 210 at 90 degrees and
						// settles back to 360 as the angle reaches 0.
						m_sprTransitionGrid.m_sprY = 360f - (float)Math.Sin(MathHelper.ToRadians(m_timerRebound)) * REBOUND_OFFSET;
					} 
					else if (m_timerRebound < 0f)
					{
						m_sprTransitionGrid.m_sprY = 360f;
					}

					// LEAVE needs both the bounce finished and the 2 s wait over; a collection is
					// forced here, while the grid still covers the screen.
					if (m_timerRebound <= 0f && m_timerWaitGrid < 0)
					{
						SFMAGame.ForceGarbageCollection();
						m_introState = PROGRESSION_INTRO_STATE.LEAVE;
						SFMAGame.AudioBank.PlaySound("INTERRIDEAUUP", null);
					}
					break;

				case PROGRESSION_INTRO_STATE.LEAVE :
					m_sprTransitionGrid.m_sprY -= 15f;
					if (m_sprTransitionGrid.m_sprY < -360f)
					{
						m_sprTransitionGrid.m_sprY = -360f;
						m_state = PROGRESSION_TREE_STATE.MISSION_RECAP;
						// The recap begins at row 0 with the reward timer rearmed.
						m_missionRecapState = PROGRESSION_MISSION_RECAP.REWARD;
						m_ctMission = 0;
						m_timerRewardMission = TIMER_WAIT_REWARD_MISSION;
					}
					break;
			}
		}

		/// <summary>
		/// Clears the shared hover state, updates every tier row, and moves the selection ring to
		/// whichever row reports the mouse over one of its choices. areMovesDone holds the value
		/// returned by the last row's Update, because each iteration overwrites it.
		/// </summary>
		private void UpdateUpgrades(float _elapsed)
		{
			bool areMovesDone = true;
            TierUpgradeHud.ReInitItemSelected();


			for (int i = 0; i < m_tierUpgradesHud.Count; ++i)
			{
				areMovesDone = m_tierUpgradesHud[i].Update(_elapsed);
                int item = m_tierUpgradesHud[i].IsMouseOnUpgrade();

                if (item != -1)
				{
                    m_selectionTierPosition = i;
                    m_selectionItemPosition = item;
                    m_sprSelection.m_sprX = m_tierUpgradesHud[m_selectionTierPosition].Choices[m_selectionItemPosition].m_sprX;
                    m_sprSelection.m_sprY = m_tierUpgradesHud[m_selectionTierPosition].Choices[m_selectionItemPosition].m_sprY;
				}
			}

            // When that value is false, the rows are told to stop, and the ring and texts go to
            // the first choice of the selected tier.
            if (!areMovesDone)
			{
				TierUpgradeHud.StopMoving();
				m_sprSelection.m_sprX = m_tierUpgradesHud[m_selectionTierPosition].Choices[0].m_sprX;
				m_sprSelection.m_sprY = m_tierUpgradesHud[m_selectionTierPosition].Choices[0].m_sprY;
				m_fntItemDescription.Ark_FntSetText(m_progressionTree.UpgradeTiers[m_selectionTierPosition].TierUpgrades[0].Description);
				m_fntItemTitle.Ark_FntSetText(m_progressionTree.UpgradeTiers[m_selectionTierPosition].TierUpgrades[0].Title);
			}
		}

		/// <summary>
		/// Leaves the screen through the gamepad X button or a click on the play button, and only
		/// when no skill points remain. Either way it forces a collection, enters OUTRO, starts the
		/// fade-out and plays the start sound.
		/// </summary>
		private void GetLeavingInput()
		{
			if (((int)CLASS_GAMEPAD.m_gpad.m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_X]&1)!=0 && GameMain.ProgressionTree.NbSkillPoints == 0)
			{
				SFMAGame.ForceGarbageCollection();
				m_state = PROGRESSION_TREE_STATE.OUTRO;
				CLASS_MOD_TRANSITION.Mod_FadeStartFadeOutBlack(30);
				SFMAGame.AudioBank.PlaySound("INTERSTART", null);
			}

			if (CLASS_GAMEPAD.GetLastUsedPad() == -1)
			{
				float x = CLASS_GAMEPAD.GetLogicalMouseX(),
					  y = CLASS_GAMEPAD.GetLogicalMouseY();
				// The hit box is the play button's frame size around its position, shifted by its
				// slide offset m_gphDecX, so it follows the button as it moves; hovering enlarges
				// it by 5%.
				if (CLASS_TOOLS.Ark_ToolsValueInRange(x, 
				                                      m_sprCartouchePlay.m_sprX - (m_sprCartouchePlay.m_sprFrmWidth / 2f) + m_sprCartouchePlay.m_gphDecX, 
				                                      m_sprCartouchePlay.m_sprX + (m_sprCartouchePlay.m_sprFrmWidth / 2f) + m_sprCartouchePlay.m_gphDecX) && 
				    CLASS_TOOLS.Ark_ToolsValueInRange(y, 
				                                      m_sprCartouchePlay.m_sprY - (m_sprCartouchePlay.m_sprFrmHeight / 2f), 
				                                      m_sprCartouchePlay.m_sprY + (m_sprCartouchePlay.m_sprFrmHeight / 2f)))
				{
					m_sprCartouchePlay.m_sprScaleX = 2f/3f * 1.05f;
					m_sprCartouchePlay.m_sprScaleY = 2f/3f * 1.05f;

					if (CLASS_GAMEPAD.IsMouseLeftButtonPressed())
					{
						if (GameMain.ProgressionTree.NbSkillPoints == 0)
						{
							SFMAGame.ForceGarbageCollection();
							m_state = PROGRESSION_TREE_STATE.OUTRO;
                            CLASS_MOD_TRANSITION.Mod_FadeStartFadeOutBlack(30);
							SFMAGame.AudioBank.PlaySound("INTERSTART", null);
						}
					}
				}
				else
				{
					m_sprCartouchePlay.m_sprScaleX = 2f/3f;
					m_sprCartouchePlay.m_sprScaleY = 2f/3f;
				}
			}
		}

        /// <summary>
        /// Handles selection input and returns the upgrade type UnlockItem gives back, or NONE when
        /// nothing was unlocked. A last-used pad of -1 means the mouse branch; any other value
        /// means the gamepad branch.
        /// </summary>
        private UPGRADE_TYPE GetInput()
		{
            UPGRADE_TYPE ret = UPGRADE_TYPE.NONE;
            if (CLASS_GAMEPAD.GetLastUsedPad() != -1)
			{
				// A gamepad unlock needs X pressed, a point left and the selected choice still
				// locked; the tier must be the first or the one before it complete. It saves at
				// once and delays the leaving check.
				if (((int)CLASS_GAMEPAD.m_gpad.m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_X]&1)!=0 && 
                    m_progressionTree.NbSkillPoints > 0 &&
					!m_progressionTree.UpgradeTiers[m_selectionTierPosition].TierUpgrades[m_selectionItemPosition].Unlocked)
				{
					if (m_selectionTierPosition == 0 || m_progressionTree.UpgradeTiers[m_selectionTierPosition -1].TierComplete())
					{
						SFMAGame.AudioBank.PlaySound("INTERSEL", null);
                        ret = m_progressionTree.UnlockItem(m_selectionTierPosition, m_selectionItemPosition);
						SetNbTokens(m_progressionTree.NbSkillPoints);
						m_timerBeforeLeaving = TIMER_WAIT_REWARD_MISSION;
                        SFMAGame.DoSave();
					}
				}
				
				// Page buttons move one tier and set the scroll to -m_distPerMove * tier; with a
				// step of 130, tier 2 gives -260. Only one of the page or trigger buttons is
				// handled per frame, while the X check above runs independently.
				if (((int)CLASS_GAMEPAD.m_gpad.m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_MENU_PREV_PAGE]&1)!=0)
				{
					if (m_selectionTierPosition > 0)
					{
						SFMAGame.AudioBank.PlaySound("INTERSCROLL", null);
						m_selectionTierPosition--;
						m_selectionItemPosition = 0;
						m_curPosition = -m_distPerMove * m_selectionTierPosition;
						SetAllVirtualPosition();
					}

				}
				else if (((int)CLASS_GAMEPAD.m_gpad.m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_MENU_NEXT_PAGE]&1)!=0)
				{
					if (m_selectionTierPosition < m_tierUpgradesHud.Count -1)
					{
						SFMAGame.AudioBank.PlaySound("INTERSCROLL", null);
						m_selectionTierPosition++;
						m_selectionItemPosition = 0;
						m_curPosition = -m_distPerMove * m_selectionTierPosition;
						SetAllVirtualPosition();
					}
				}
				else if (((int)CLASS_GAMEPAD.m_gpad.m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_PC_RT]&1)!=0)
				{
					// Triggers cycle the choices within the tier, wrapping at both ends, but only
					// while the rows are not sliding, so the ring is never placed on a moving
					// item.
					if (!TierUpgradeHud.IsMoving)
					{
						m_selectionItemPosition++;
						if (m_selectionItemPosition > m_tierUpgradesHud[m_selectionTierPosition].Choices.Count -1)
						{
							m_selectionItemPosition = 0;
						}
						m_sprSelection.m_sprX = m_tierUpgradesHud[m_selectionTierPosition].Choices[m_selectionItemPosition].m_sprX;
						m_sprSelection.m_sprY = m_tierUpgradesHud[m_selectionTierPosition].Choices[m_selectionItemPosition].m_sprY;
						m_fntItemDescription.Ark_FntSetText(m_progressionTree.UpgradeTiers[m_selectionTierPosition].TierUpgrades[m_selectionItemPosition].Description);
						m_fntItemTitle.Ark_FntSetText(m_progressionTree.UpgradeTiers[m_selectionTierPosition].TierUpgrades[m_selectionItemPosition].Title);
						
						SFMAGame.AudioBank.PlaySound("INTERNAV", null);
					}
				}
				else if (((int)CLASS_GAMEPAD.m_gpad.m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_PC_LT]&1)!=0)
				{
					if (!TierUpgradeHud.IsMoving)
					{
						m_selectionItemPosition--;
						if (m_selectionItemPosition < 0)
						{
							m_selectionItemPosition = m_tierUpgradesHud[m_selectionTierPosition].Choices.Count -1;
						}
						m_sprSelection.m_sprX = m_tierUpgradesHud[m_selectionTierPosition].Choices[m_selectionItemPosition].m_sprX;
						m_sprSelection.m_sprY = m_tierUpgradesHud[m_selectionTierPosition].Choices[m_selectionItemPosition].m_sprY;
						m_fntItemDescription.Ark_FntSetText(m_progressionTree.UpgradeTiers[m_selectionTierPosition].TierUpgrades[m_selectionItemPosition].Description);
						m_fntItemTitle.Ark_FntSetText(m_progressionTree.UpgradeTiers[m_selectionTierPosition].TierUpgrades[m_selectionItemPosition].Title);
						
						SFMAGame.AudioBank.PlaySound("INTERNAV", null);
					}
				}
			}
			else
			{
                float x = CLASS_GAMEPAD.GetLogicalMouseX(),
                      y = CLASS_GAMEPAD.GetLogicalMouseY();
                // A mouse unlock uses the hovered tier and item from TierUpgradeHud. The
                // prerequisite check reads m_selectionTierPosition, which UpdateUpgrades set to
                // the hovered tier this frame.
                if (TierUpgradeHud.ItemSelected > -1 &&
					m_progressionTree.NbSkillPoints > 0 &&
					!m_progressionTree.UpgradeTiers[TierUpgradeHud.TierSelected].TierUpgrades[TierUpgradeHud.ItemSelected].Unlocked &&
					CLASS_GAMEPAD.IsMouseLeftButtonPressed())
				{
					if (m_selectionTierPosition == 0 || m_progressionTree.UpgradeTiers[m_selectionTierPosition -1].TierComplete())
					{
                        ret = m_progressionTree.UnlockItem(TierUpgradeHud.TierSelected, TierUpgradeHud.ItemSelected);
						SetNbTokens(m_progressionTree.NbSkillPoints);
						SFMAGame.AudioBank.PlaySound("INTERNAV", null);
                        SFMAGame.DoSave();
					}
				}

				// The hover sound plays only when the hovered item changes; leaving every item
				// resets the memory to -1.
				if (TierUpgradeHud.ItemSelected > -1)
				{
					m_fntItemDescription.Ark_FntSetText(m_progressionTree.UpgradeTiers[TierUpgradeHud.TierSelected].TierUpgrades[TierUpgradeHud.ItemSelected].Description);
					m_fntItemTitle.Ark_FntSetText(m_progressionTree.UpgradeTiers[TierUpgradeHud.TierSelected].TierUpgrades[TierUpgradeHud.ItemSelected].Title);

					if (m_OldItemSel != TierUpgradeHud.ItemSelected)
					{
						m_OldItemSel = TierUpgradeHud.ItemSelected;
						SFMAGame.AudioBank.PlaySound("INTERNAV", null);
					}
				}
				else
					m_OldItemSel = -1;

				// Holding the button on an arrow scrolls 30 px per frame, clamped to the range
				// [-m_distPerMove * (count - 1), 0]. Frame 1 highlights the hovered arrow.
				if (CLASS_TOOLS.Ark_ToolsValueInRange(x, m_sprArrowLeft.m_sprX - m_sprArrowLeft.m_sprFrmWidth / 2f, m_sprArrowLeft.m_sprX + m_sprArrowLeft.m_sprFrmWidth / 2f) &&
				    CLASS_TOOLS.Ark_ToolsValueInRange(y, m_sprArrowLeft.m_sprY - m_sprArrowLeft.m_sprFrmHeight / 2f, m_sprArrowLeft.m_sprY + m_sprArrowLeft.m_sprFrmHeight / 2f))
				{
					m_sprArrowLeft.m_sprFrmCur = 1;
					m_sprArrowRight.m_sprFrmCur = 0;

					if (CLASS_GAMEPAD.IsMouseLeftButtonDown() && m_curPosition < 0)
					{
                        if (!TierUpgradeHud.IsMoving)
                            SFMAGame.AudioBank.PlaySound("INTERSCROLL", null);
                        m_curPosition += 30;
						if (m_curPosition > 0)
							m_curPosition = 0;
						
						SetAllVirtualPosition();
					}
				}
				else if (CLASS_TOOLS.Ark_ToolsValueInRange(x, m_sprArrowRight.m_sprX - m_sprArrowRight.m_sprFrmWidth / 2f, m_sprArrowRight.m_sprX + m_sprArrowRight.m_sprFrmWidth / 2f) &&
				    CLASS_TOOLS.Ark_ToolsValueInRange(y, m_sprArrowRight.m_sprY - m_sprArrowRight.m_sprFrmHeight / 2f, m_sprArrowRight.m_sprY + m_sprArrowRight.m_sprFrmHeight / 2f))
				{
					m_sprArrowLeft.m_sprFrmCur = 0;
					m_sprArrowRight.m_sprFrmCur = 1;

					if (CLASS_GAMEPAD.IsMouseLeftButtonDown() && m_curPosition > -m_distPerMove * (m_tierUpgradesHud.Count -1))
					{
                        if (!TierUpgradeHud.IsMoving)
                            SFMAGame.AudioBank.PlaySound("INTERSCROLL", null);
                        m_curPosition -= 30;
						if (m_curPosition < -m_distPerMove * (m_tierUpgradesHud.Count -1))
							m_curPosition = -m_distPerMove * (m_tierUpgradesHud.Count -1);
						
						SetAllVirtualPosition();
					}
				}
				else
				{
					m_sprArrowLeft.m_sprFrmCur = 0;
					m_sprArrowRight.m_sprFrmCur = 0;
				}
			}
            return ret;
        }

		/// <summary>
		/// Gives every tier row the same target offset; the rows then slide toward it in their own
		/// Update.
		/// </summary>
		public void SetAllVirtualPosition()
		{
			for (int i = 0; i < m_tierUpgradesHud.Count; ++i)
			{
				m_tierUpgradesHud[i].SetNextVirtualPosition(m_curPosition);	
			}
		}

		/// <summary>
		/// Queues sprites into the Z-sorted list, so layering comes from each sprite's Z and not
		/// from call order. State-specific pieces come first, then the mission marks, token, texts,
		/// backgrounds, arrows and tier rows that every state shares, except the early intro.
		/// </summary>
		public void Draw(float _elapsed)
		{
			switch (m_state)
			{
                case PROGRESSION_TREE_STATE.SHOW_SCREEN:
                    if (m_timerShowScreens <= 0)
                        m_fntButtonValidate.Ark_FntDisplayToZSort();
                    m_sprUnlockScreens[(int)m_currentScreenToShow].Ark_SprDisplayToZSort();
                    break;
                case PROGRESSION_TREE_STATE.COMPLETE_GAME:
					if (m_gameCompleteState != GAME_COMPLETION_STATE.FADE_OUT)
						m_sprEndGame.Ark_SprDisplayToZSort();
					break;
				case PROGRESSION_TREE_STATE.INTRO :
                    m_sprTransitionGrid.Ark_SprDisplayToZSort();

                    // Until the grid starts rising, only the grid is queued; the return skips
                    // everything below.
                    if (m_introState != PROGRESSION_INTRO_STATE.LEAVE)
						return;
					m_sprGradientDown.Ark_SprDisplayToZSort();
					break;
				case PROGRESSION_TREE_STATE.MISSION_RECAP :
					m_sprGradientDown.Ark_SprDisplayToZSort();
					break;
				case PROGRESSION_TREE_STATE.TOKEN_REWARD :
					m_sprGradientDown.Ark_SprDisplayToZSort();
					break;
				// SELECT_SKILLS falls through to OUTRO, so both draw the same selection layout.
				case PROGRESSION_TREE_STATE.SELECT_SKILLS :
					
				case PROGRESSION_TREE_STATE.OUTRO :
					// With nothing left to spend, the play button shows once it has slid in, and
					// its prompt once the slide stops. Otherwise the tier marker shows, and with a
					// gamepad also the spend panel and its prompt.
					if (m_progressionTree.NbSkillPoints == 0  && TierUpgradeHud.TierBeingUnlocked == -1)
					{
						if (!(m_sprCartouchePlay.GetEffect(EFFECT_TYPE.MOVE) as CLASS_EFT_MOVE).EffectOn)
							m_fntButtonPlay.Ark_FntDisplayToZSort();
						if (m_sprCartouchePlay.m_gphDecX < 0)
							m_sprCartouchePlay.Ark_SprDisplayToZSort();
					}
					else
					{
						m_sprCurrentTier.Ark_SprDisplayToZSort();
						if (CLASS_GAMEPAD.GetLastUsedPad() != -1)
						{
							if (!(m_sprCartoucheSpend.GetEffect(EFFECT_TYPE.MOVE) as CLASS_EFT_MOVE).EffectOn)
								m_fntButtonPlay.Ark_FntDisplayToZSort();
							if (m_sprCartoucheSpend.m_gphDecX < 0)
								m_sprCartoucheSpend.Ark_SprDisplayToZSort();
						}
					}
					if (m_progressionTree.NbSkillPoints > 0 ||
						TierUpgradeHud.TierBeingUnlocked != -1)
					{
						m_sprOverlayGetSkills.Ark_SprDisplayToZSort();
						m_sprGradientUp.Ark_SprDisplayToZSort();
						// The ring is hidden while the rows slide, and with the mouse it is also
						// hidden unless an item is hovered.
						if (!TierUpgradeHud.IsMoving && (TierUpgradeHud.ItemSelected > -1 || CLASS_GAMEPAD.GetLastUsedPad() != -1))
							m_sprSelection.Ark_SprDisplayToZSort();
					}
					else
					{
						m_sprOverlayCompleteQuests.Ark_SprDisplayToZSort();
						m_sprGradientDown.Ark_SprDisplayToZSort();
					}
					break;
			}
			
			//affichage
			if (m_curMissionSet != null)
			{
				for (int i = 0; i < m_sprCheckMission.Length; ++i)
				{
					if (m_showCheckMission[i])
					{
						m_sprCheckMission[i].Ark_SprDisplayToZSort();
					}
					else
					{
						m_sprNotCheckedMission[i].Ark_SprDisplayToZSort();
					}
				}
			}

			// The token icon appears only with points left and after its scale effect has taken it
			// below 3; otherwise the no-token icon is drawn.
			if (m_progressionTree.NbSkillPoints > 0 && m_sprToken.m_sprScaleX < 3)
				m_sprToken.Ark_SprDisplayToZSort();
			else
				m_sprNoToken.Ark_SprDisplayToZSort();

			m_fntItemTitle.Ark_FntDisplayToZSort();
			m_fntItemDescription.Ark_FntDisplayToZSort();

			m_sprLegend.Ark_SprDisplayToZSort();
			m_fntNbToken.Ark_FntDisplayToZSort();

			m_sprBackground.Ark_SprDisplayToZSort();
			m_sprSousBackground.Ark_SprDisplayToZSort();
			// Scroll arrows are drawn only for the mouse, matching where GetInput hit-tests them.
			if (CLASS_GAMEPAD.GetLastUsedPad() == -1)
			{
				m_sprArrowLeft.Ark_SprDisplayToZSort();
				m_sprArrowRight.Ark_SprDisplayToZSort();
			}

			for (int i = 0; i < m_tierUpgradesHud.Count; ++i)
			{
				m_tierUpgradesHud[i].Draw(_elapsed);
			}
			for (int i = 0; i < m_curMissionTexts.Count; ++i)
			{
				m_curMissionTexts[i].Ark_FntDisplayToZSort();
			}
		}
	}
}
