/*
 * Runs the in-game pause menu as two pages: the main list and the help-options list. Each page has
 * a list of choices and a matching array of callbacks, and the selected row index picks from both.
 * LoadContent builds the sprites, fonts, choices and callbacks. Initialize fills the mission
 * recap, lowers the audio and selects the first row. Each Update reads input first; input and
 * callbacks only record a pending page in m_newState, and Update then switches pages through
 * EndState and InitState before calling base.Update. Draw shows the recap, the frames, the arrow
 * and the rows of the active page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using GameLibrary.LowLevel;
using HELLYEAH_Shared;
using RalteRel.LowLevel;
using FNT_ALIGNMENT = GameLibrary.LowLevel.FNT_ALIGNMENT;
using DradaRa.GAME;
using DradaRa.PCONLY;

namespace DradaRa.MENUS
{
    public class MenuPause : Menu
    {
        #region fields

        /// <summary>
        /// Signature shared by every menu action; GetInput ignores the short these callbacks
        /// return.
        /// </summary>
        public delegate short TYPE_CB_MENU_VALIDATE();
        #region sprites

        private CLASS_SPR m_sprBackground;
        private CLASS_SPR m_sprArrow;
        private CLASS_SPR m_sprFrameBackground;
        /// <summary>
        /// Three check marks, one per mission recap line; Draw shows a mark only when its mission
        /// is complete.
        /// </summary>
        private CLASS_SPR[] m_sprMissionRecapCheck;
        #endregion

        #region texts

        /// <summary>
        /// The order of these labels must match m_menuValidateFunctions in LoadContent, because the
        /// same index selects both the label and its action.
        /// </summary>
        readonly string[] MENU_TEXT = { Poof.TEXTS.GENERAL.PAUSE_RESUME, Poof.TEXTS.GENERAL.MENU_HELPOPTIONS, Poof.TEXTS.GENERAL.MENU_LEADERBOARDS, Poof.TEXTS.PCONLY.MENU_EXIT_TO_MAINMENU, Poof.TEXTS.GENERAL.MENU_EXITGAME };
        /// <summary>
        /// Pairs by index with m_helpOptionsValidateFunctions: how-to-play, protips, credits.
        /// </summary>
        readonly string[] HELPOPTION_TEXT = { Poof.TEXTS.GENERAL.MENU_HOWTOPLAY, Poof.TEXTS.GENERAL.MENU_PROTIPS, Poof.TEXTS.GENERAL.MENU_CREDITS };
        private CLASS_FNT[] m_fntMissionRecap;
        #endregion

        /// <summary>
        /// m_state is the page being shown; m_newState is a pending page that Update applies right
        /// after GetInput returns.
        /// </summary>
        private PAUSE_STATE m_state;
        private PAUSE_STATE m_newState;

        /// <summary>
        /// Each page keeps its own selected row, and InitState resets it to 0 when the page is
        /// entered.
        /// </summary>
        private int m_mainIndexCur;
        private int m_helpOptionsIndexCur;

        private TYPE_CB_MENU_VALIDATE[] m_menuValidateFunctions;
        private TYPE_CB_MENU_VALIDATE[] m_helpOptionsValidateFunctions;

        private List<MenuChoice> m_mainChoices;
        private List<MenuChoice> m_helpOptionsChoices;

        /// <summary>
        /// Seconds left before the arrow is drawn again; a page switch sets it to 0.2, and every
        /// Update subtracts the elapsed time.
        /// </summary>
        private float m_timerDisplayArrow;
        #endregion
        /// <summary>
        /// Starts on the main page, with no page change pending.
        /// </summary>
        public MenuPause(MenuManager _manager, Microsoft.Xna.Framework.Game _game, SpriteBatch _spriteBatch)
            : base(_manager, _game, _spriteBatch)
        {
            m_isGameDisplayed = true;
            m_state = PAUSE_STATE.MAIN_MENU;
            m_newState = PAUSE_STATE.MAIN_MENU;
            m_hasToBeUnloaded = false;

            m_showCursorPC = true;

            m_isFading = false;
            m_isDisplayingParts = true;
        }
        #region methods
        /// <summary>
        /// Disposes the loaded sprites, fonts and choices and clears the callback arrays;
        /// LoadContent must have run first, since every field is used without a null check.
        /// </summary>
        public override void Dispose()
        {
            for (int i = 0; i < m_sprMissionRecapCheck.Length; i++)
            {
                m_sprMissionRecapCheck[i].Dispose();
                m_sprMissionRecapCheck[i] = null;
            }
            m_sprMissionRecapCheck = null;

            for (int i = 0; i < m_fntMissionRecap.Length; i++)
            {
                m_fntMissionRecap[i].Dispose();
                m_fntMissionRecap[i] = null;
            }
            m_fntMissionRecap = null;

            m_sprFrameBackground.Dispose();
            m_sprFrameBackground = null;

            m_sprBackground.Dispose();
            m_sprBackground = null;

            m_sprArrow.Dispose();
            m_sprArrow = null;

            for (int i = 0; i < m_menuValidateFunctions.Length; ++i)
            {
                m_menuValidateFunctions[i] = null;
            }
            m_menuValidateFunctions = null;

            for (int i = 0; i < m_helpOptionsValidateFunctions.Length; ++i)
            {
                m_helpOptionsValidateFunctions[i] = null;
            }
            m_helpOptionsValidateFunctions = null;

            for (int i = 0; i < m_mainChoices.Count; ++i)
            {
                m_mainChoices[i].Dispose();
                m_mainChoices[i] = null;
            }
            m_mainChoices.Clear();
            m_mainChoices = null;

            for (int i = 0; i < m_helpOptionsChoices.Count; ++i)
            {
                m_helpOptionsChoices[i].Dispose();
                m_helpOptionsChoices[i] = null;
            }
            m_helpOptionsChoices.Clear();
            m_helpOptionsChoices = null;

            base.Dispose();
        }
        public override void LoadContent()
        {
            base.LoadContent();
            
            //-- validate functions.

            m_helpOptionsValidateFunctions = new TYPE_CB_MENU_VALIDATE[]
            {
                GoToHowToPlay,
                GoToProtips,
                GoToCredits
            };

            // Index order matches MENU_TEXT: 0 resumes, 1 opens help options, 2 leaderboards, 3
            // main menu, 4 exits the game.
            m_menuValidateFunctions = new TYPE_CB_MENU_VALIDATE[]
            {
                ResumeGame,
                GoToHelpOptions,
                GoToLeaderboards,
                GoToMainMenu,
                ExitGame
            };
            
            // sprites
            
            m_sprBackground = new CLASS_SPR("GAME/MENUS/Pause/Background", m_contentManager, m_spriteBatch);
            // Every pause sprite and font turns off m_sprCameraOn and m_sprShaderGlobalOn. Their Z
            // offsets above Z_INTERFACE are: background +6, parchment and choice frames +4, arrow
            // +2, checks and text +0.
            m_sprBackground.m_sprX = 640f;
            m_sprBackground.m_sprY = 360f;
            m_sprBackground.m_sprScaleX = 80;
            m_sprBackground.m_sprScaleY = 45;
            m_sprBackground.m_sprShaderGlobalOn = false;
            m_sprBackground.m_sprCameraOn = false;
            m_sprBackground.m_sprZ = GAME.WORLD.Z.Z_INTERFACE + 6f;

            m_sprFrameBackground = new CLASS_SPR("GAME/MENUS/Pause/parchemin_bg_pause", m_contentManager, m_spriteBatch);
            m_sprFrameBackground.m_sprX = 640f;
            m_sprFrameBackground.m_sprY = 360f;
            // 4.0 / 6.0 is worked out in double and then cast, which gives about 0.667 on both
            // axes; every element below uses the same factor.
            m_sprFrameBackground.m_sprScaleX = m_sprFrameBackground.m_sprScaleY = (float)(4.0 / 6.0);
            m_sprFrameBackground.m_sprShaderGlobalOn = false;
            m_sprFrameBackground.m_sprCameraOn = false;
            m_sprFrameBackground.m_sprZ = GAME.WORLD.Z.Z_INTERFACE + 4f;

            m_sprArrow = new CLASS_SPR("GAME/MENUS/Pause/Arrow", m_contentManager, m_spriteBatch);
            m_sprArrow.m_sprShaderGlobalOn = false;
            m_sprArrow.m_sprCameraOn = false;
            m_sprArrow.m_sprZ = GAME.WORLD.Z.Z_INTERFACE + 2f;
            m_sprArrow.m_sprScaleX = m_sprArrow.m_sprScaleY = (float)(4.0 / 6.0);
            m_sprArrow.m_sprX = 640f;
            m_sprArrow.m_sprY = 410f;
            m_sprArrow.m_gphHoldCategory = HOLD_CATEGORY.MENU;

            // Template only: each check mark is copied from it with the copy constructor, and only
            // its Y changes.
            CLASS_SPR sprCheckSource = new CLASS_SPR("GAME/MENUS/Pause/Check", m_contentManager, m_spriteBatch);
            sprCheckSource.m_sprZ = GAME.WORLD.Z.Z_INTERFACE;
            sprCheckSource.m_sprScaleX = sprCheckSource.m_sprScaleY = (float)(4.0 / 6.0);
            sprCheckSource.m_sprShaderGlobalOn = false;
            sprCheckSource.m_sprCameraOn = false;
            sprCheckSource.m_sprX = 455;
            sprCheckSource.Ark_SprRecalcOneFrameAnim();

            m_sprMissionRecapCheck = new CLASS_SPR[3];
            for (int i = 0; i < m_sprMissionRecapCheck.Length; i++)
            {
                m_sprMissionRecapCheck[i] = new CLASS_SPR(sprCheckSource);
                // Rows are 40 apart starting at 260, so the checks sit at Y 260, 300 and 340; the
                // matching recap lines below are 10 lower, at 270, 310 and 350.
                m_sprMissionRecapCheck[i].m_sprY = 260 + 40 * i;
            }

            //texts

            m_fntMissionRecap = new CLASS_FNT[3];
            CLASS_FNT fntMissionRecapSource = new CLASS_FNT("FONTS/UI/UI_(Shark_Random_Funnyness_2)", m_contentManager, m_spriteBatch);
            fntMissionRecapSource.m_fntZ = GAME.WORLD.Z.Z_INTERFACE;
            fntMissionRecapSource.m_fntScaleX = fntMissionRecapSource.m_fntScaleY = (float)(4.0 / 6.0);
            fntMissionRecapSource.m_fntShaderGlobalOn = false;
            fntMissionRecapSource.m_fntCameraOn = false;
            fntMissionRecapSource.m_fntX = 480;
            // Recap text is left-aligned at X 480, just right of the checks at X 455.
            fntMissionRecapSource.Ark_FntSetAlignmentHoriz(FNT_ALIGNMENT.H_LEFT);

            for (int i = 0; i < m_fntMissionRecap.Length; i++)
            {
                m_fntMissionRecap[i] = new CLASS_FNT(fntMissionRecapSource);
                m_fntMissionRecap[i].m_fntY = 270 + 40 * i;
            }
            // menu generation
            
            CLASS_SPR sprFrameSource = new CLASS_SPR("GAME/MENUS/Pause/Frame", m_contentManager, m_spriteBatch);
            sprFrameSource.m_sprZ = GAME.WORLD.Z.Z_INTERFACE + 4f;
            sprFrameSource.m_sprScaleX = sprFrameSource.m_sprScaleY = (float)(4.0 / 6.0);
            sprFrameSource.m_sprShaderGlobalOn = false;
            sprFrameSource.m_sprCameraOn = false;
            sprFrameSource.Ark_SprRecalcOneFrameAnim();

            CLASS_FNT fntMenuSource = new CLASS_FNT("FONTS/UI/UI_(Shark_Random_Funnyness_2)", m_contentManager, m_spriteBatch);
            fntMenuSource.m_fntZ = GAME.WORLD.Z.Z_INTERFACE;
            fntMenuSource.m_fntScaleX = fntMenuSource.m_fntScaleY = (float)(4.0 / 6.0);
            fntMenuSource.m_fntShaderGlobalOn = false;
            fntMenuSource.m_fntCameraOn = false;
            fntMenuSource.m_fntRGBA = new Color(51, 51, 49);

            m_mainChoices = new List<MenuChoice>();
            MenuChoice menuChoice;
            // Each choice is built from the frame and font templates. Rows are 20 apart starting
            // at 410, so the five main rows sit at Y 410, 430, 450, 470 and 490, and the arrow's
            // starting Y of 410 lines up with row 0.
            for (int i = 0; i < MENU_TEXT.Length; i++)
            {
                menuChoice = new MenuChoice(sprFrameSource, fntMenuSource, new Vector2());
                menuChoice.SetText(MENU_TEXT[i]);
                menuChoice.SetPosition(new Vector2(640f, 410 + 20 * i));
                m_mainChoices.Add(menuChoice);
            }

            m_helpOptionsChoices = new List<MenuChoice>();
            // Help rows take the same Y values as the first three main rows, 410 to 450; Draw
            // shows only the active page, so they never appear together.
            for (int i = 0; i < HELPOPTION_TEXT.Length; i++)
            {
                menuChoice = new MenuChoice(sprFrameSource, fntMenuSource, new Vector2());
                menuChoice.SetText(HELPOPTION_TEXT[i]);
                menuChoice.SetPosition(new Vector2(640f, 410 + 20 * i));
                m_helpOptionsChoices.Add(menuChoice);
            }
        }
        protected override void InternalLoad()
        {
            base.InternalLoad();
        }

        /// <summary>
        /// Prepares the menu for display: cursor shown, relative mouse mode off, recap text filled,
        /// audio lowered and first row selected.
        /// </summary>
        public override void Initialize()
        {
            CLASS_GAMEPAD.ShowCursorPC(true);
            CLASS_GAMEPAD.ForceRelativeMouseMode(false);
            // With a mission set, line i takes the text of mission i, so the set may hold at most
            // three missions, one for each recap line.
            if (GameMain.MissionManager.CurrentMissionSet != null)
            {
                for (int i = 0; i < GameMain.MissionManager.CurrentMissionSet.Missions.Count; i++)
                {
                    m_fntMissionRecap[i].Ark_FntSetText(GameMain.MissionManager.CurrentMissionSet.Missions[i].MissionText);
                }
            }
            else
            {
                // Without a mission set, the message goes on the middle line and the lines above
                // and below it get the empty-string text.
                m_fntMissionRecap[0].Ark_FntSetText(Poof.TEXTS.GENERAL.EMPTY_STRING);
                m_fntMissionRecap[1].Ark_FntSetText(Poof.TEXTS.GENERAL.NO_MISSIONS_AVAILABLE);
                m_fntMissionRecap[2].Ark_FntSetText(Poof.TEXTS.GENERAL.EMPTY_STRING);
            }

            // Menu-category sounds are paused and the current song drops to volume 0.1; Exit
            // restores the volume, and ResumeGame resumes the category.
            SFMAGame.AudioBank.PauseCategory(SOUND_CATEGORY.MENU);
            SFMAGame.AudioBank.SetCurrentSongVolume(0.1f);
            SFMAGame.AudioBank.PauseCategory(SOUND_CATEGORY.MENU);

            // Every opening starts on row 0, and the arrow moves to that row's Y.
            m_mainIndexCur = 0;
            m_sprArrow.m_sprY = m_mainChoices[m_mainIndexCur].Position.Y;
            base.Initialize();
        }
        #region validate functions
        public short GoToControls()
        {
            return 0;
        }
        public short GoToHowToPlay()
        {
            SFMAGame.s_singleton.MenuManager.GoToMenu(MENU_NAME.HOW_TO_PLAY, false);
            return 0;
        }
        public short GoToProtips()
        {
            SFMAGame.s_singleton.MenuManager.GoToMenu(MENU_NAME.PROTIPS, false);
            return 0;
        }
        public short GoToCredits()
        {
            SFMAGame.s_singleton.MenuManager.GoToMenu(MENU_NAME.CREDITS, false);
            return 0;
        }
        public short GoToSettings()
        {
            return 0;
        }
        public short UnlockFullGame()
        {
            return 0;
        }
        /// <summary>
        /// Stops menu sounds and then all sounds, leaves the menu manager and sets the game's
        /// return target to the main menu.
        /// </summary>
        public short GoToMainMenu()
        {
            SFMAGame.AudioBank.StopCategory(SOUND_CATEGORY.MENU);
            SFMAGame.AudioBank.StopAllSounds();

            m_manager.LeaveManager();
            SFMAGame.s_singleton.SetCurrentComponentReturn(GAME_RETOUR.MAIN_MENU);
            return 0;
        }
        /// <summary>
        /// The Steam wrapper is closed before the game is asked to exit.
        /// </summary>
        public short ExitGame()
        {
            SteamWrapper.ArkSteamClose();
            SFMAGame.s_singleton.Exit();
            return 0;
        }
        public short GoToLeaderboards()
        {
            SFMAGame.s_singleton.MenuManager.GoToMenu(MENU_NAME.LEADERBOARDS, false);
            return 0;
        }
        /// <summary>
        /// Only records the pending page. Update applies it after GetInput, which resets the help
        /// selection to 0 and hides the arrow for 0.2 s.
        /// </summary>
        public short GoToHelpOptions()
        {
            m_newState = PAUSE_STATE.HELP_OPTIONS;
            return 0;
        }
        /// <summary>
        /// Resumes the menu sound category and sets m_return to EXIT, the same value that cancel
        /// sets on the main page.
        /// </summary>
        public short ResumeGame()
        {
            SFMAGame.AudioBank.ResumeCategory(SOUND_CATEGORY.MENU);
            m_return = MENU_RETURN.EXIT;
            return 0;
        }
        #endregion

        /// <summary>
        /// Restores the song volume that Initialize lowered to 0.1 before the base exit runs.
        /// </summary>
        public override void Exit()
        {
            SFMAGame.AudioBank.ResetCurrentSongVolume();
            base.Exit();
        }
        /// <summary>
        /// Input is read first, so a page change made this frame is applied before base.Update. The
        /// timer is set to 0.2 and then reduced in the same frame, so the arrow stays hidden for
        /// about 0.2 s of elapsed time.
        /// </summary>
        public override MENU_RETURN Update(float _timeElapsed)
        {
            GetInput();
            if (m_newState != m_state)
            {
                m_timerDisplayArrow = 0.2f;

                EndState();
                m_state = m_newState;
                InitState();
            }
            m_timerDisplayArrow -= _timeElapsed;
            return base.Update(_timeElapsed);
        }
        /// <summary>
        /// Mouse hover is checked only when GetLastUsedPad returns -1. A hovered row becomes the
        /// selected row and sets previousIdx, and a left click validates only when previousIdx is
        /// set.
        /// </summary>
        protected override void GetInput()
        {
            int previousIdx = -1;
            bool mouseLeftButtonPressed = false;
            if (CLASS_GAMEPAD.GetLastUsedPad() == -1)
            {
                // we have to check hovers.
                float logicalMouseX = CLASS_GAMEPAD.GetLogicalMouseX();
                // The mouse Y is shifted up by 15 before it is tested against the choice
                // rectangles.
                float logicalMouseY = CLASS_GAMEPAD.GetLogicalMouseY() - 15;
                switch (m_state)
                {
                    case PAUSE_STATE.MAIN_MENU:
                        // The horizontal bounds come from the first choice only; every row is
                        // placed at X 640 from the same frame template.
                        if (logicalMouseX > m_mainChoices[0].RectangleSpr.Left
                        && logicalMouseX < m_mainChoices[0].RectangleSpr.Right)
                        {
                            // The loop does not stop at the first hit, so if rectangles overlap,
                            // the last matching row wins.
                            for (int i = 0; i < m_mainChoices.Count; ++i)
                            {
                                if (logicalMouseY.Ark_ToolsValueInRange((float)m_mainChoices[i].RectangleSpr.Top, (float)m_mainChoices[i].RectangleSpr.Bottom))
                                {
                                    previousIdx = i;
                                    m_mainIndexCur = i;
                                    m_sprArrow.m_sprY = m_mainChoices[m_mainIndexCur].Position.Y;
                                }
                            }
                        }
                        break;
                    case PAUSE_STATE.HELP_OPTIONS:
                        if (logicalMouseX > m_helpOptionsChoices[0].RectangleSpr.Left
                        && logicalMouseX < m_helpOptionsChoices[0].RectangleSpr.Right)
                        {
                            for (int i = 0; i < m_helpOptionsChoices.Count; ++i)
                            {
                                if (logicalMouseY.Ark_ToolsValueInRange((float)m_helpOptionsChoices[i].RectangleSpr.Top, (float)m_helpOptionsChoices[i].RectangleSpr.Bottom))
                                {
                                    previousIdx = i;
                                    m_helpOptionsIndexCur = i;
                                    m_sprArrow.m_sprY = m_helpOptionsChoices[m_helpOptionsIndexCur].Position.Y;
                                }
                            }
                        }
                        break;
                }

                
                mouseLeftButtonPressed = CLASS_GAMEPAD.IsMouseLeftButtonPressed();
            }
            #region cancel
            // Cancel is checked first, and the else below skips validation in any frame where
            // cancel is pressed. On the main page, cancel closes the menu; on the help page, it
            // queues a return to the main page.
            if ((CLASS_GAMEPAD.m_gpad.m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_MENU_CANCEL] & GAMEPAD_STATE.PRESSED) != 0)
            {
                SFMAGame.AudioBank.PlaySound("INTERBACK");

                switch (m_state)
                {
                    case PAUSE_STATE.MAIN_MENU:
                        m_return = MENU_RETURN.EXIT;
                        break;
                    case PAUSE_STATE.HELP_OPTIONS:
                        m_newState = PAUSE_STATE.MAIN_MENU;
                        break;
                }
            }
            #endregion
            #region validate
            else if (((CLASS_GAMEPAD.m_gpad.m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_MENU_VALIDATE] & GAMEPAD_STATE.PRESSED) != 0
            && (CLASS_GAMEPAD.GetLastUsedPad() != -1
                || CLASS_GAMEPAD.m_gpad.m_gpadKeyPressedIdx[(int)GAMEPAD_BUTTONS.GPAD_MENU_VALIDATE] == Microsoft.Xna.Framework.Input.Keys.Enter))
            || (mouseLeftButtonPressed && previousIdx != -1))
            {
                // Validation fires on a pressed validate button from a pad, from the keyboard only
                // when the key behind it is Enter, or on a left click while a row is hovered. It
                // then runs the callback at the active page's current index.
                SFMAGame.AudioBank.PlaySound("INTERVAL");

                switch (m_state)
                {
                    case PAUSE_STATE.MAIN_MENU:
                        // The same index picks the label and the callback, so MENU_TEXT and
                        // m_menuValidateFunctions must keep the same length and order.
                        m_menuValidateFunctions[m_mainIndexCur]();
                        break;
                    case PAUSE_STATE.HELP_OPTIONS:
                        m_helpOptionsValidateFunctions[m_helpOptionsIndexCur]();
                        break;
                }
            }
            #endregion
            #region down
            // Down and up wrap around the rows, and down wins when both are pressed in the same
            // frame because up sits in the else branch.
            if ((CLASS_GAMEPAD.m_gpad.m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_MENU_DOWN] & GAMEPAD_STATE.PRESSED) != 0)
            {
                SFMAGame.AudioBank.PlaySound("INTERNAV");

                switch (m_state)
                {
                    case PAUSE_STATE.MAIN_MENU:
                        // For example, down from the last main row (index 4 of 5) goes to 4 + 1 =
                        // 5, which is at least Count, so it wraps back to 0.
                        if (++m_mainIndexCur >= m_mainChoices.Count)
                        {
                            m_mainIndexCur = 0;
                        }
                        m_sprArrow.m_sprY = m_mainChoices[m_mainIndexCur].Position.Y;
                        break;
                    case PAUSE_STATE.HELP_OPTIONS:
                        if (++m_helpOptionsIndexCur >= m_helpOptionsChoices.Count)
                        {
                            m_helpOptionsIndexCur = 0;
                        }
                        m_sprArrow.m_sprY = m_helpOptionsChoices[m_helpOptionsIndexCur].Position.Y;
                        break;
                }
            }
            #endregion
            #region up
            else if ((CLASS_GAMEPAD.m_gpad.m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_MENU_UP] & GAMEPAD_STATE.PRESSED) != 0)
            {
                SFMAGame.AudioBank.PlaySound("INTERNAV");

                switch (m_state)
                {
                    case PAUSE_STATE.MAIN_MENU:
                        // Up from row 0 gives -1, which wraps to Count - 1: index 4 on the main
                        // page, 2 on the help page.
                        if (--m_mainIndexCur < 0)
                        {
                            m_mainIndexCur = m_mainChoices.Count - 1;
                        }
                        m_sprArrow.m_sprY = m_mainChoices[m_mainIndexCur].Position.Y;

                        break;
                    case PAUSE_STATE.HELP_OPTIONS:
                        if (--m_helpOptionsIndexCur < 0)
                        {
                            m_helpOptionsIndexCur = m_helpOptionsChoices.Count - 1;
                        }
                        m_sprArrow.m_sprY = m_helpOptionsChoices[m_helpOptionsIndexCur].Position.Y;
                        break;
                }
            }
            #endregion
        }
        /// <summary>
        /// Records a pending page the same way GoToHelpOptions does; nothing changes until Update.
        /// </summary>
        private void ChangeState(PAUSE_STATE _newState)
        {
            m_newState = _newState;
        }
        /// <summary>
        /// Called before m_state takes the new value; neither page has any teardown here.
        /// </summary>
        private void EndState()
        {
            switch (m_state)
            {
                case PAUSE_STATE.MAIN_MENU:
                    break;
                case PAUSE_STATE.HELP_OPTIONS:
                    break;
            }
        }
        /// <summary>
        /// Runs after m_state has changed, so each page is entered on row 0 with the arrow moved
        /// there. Returning from help options therefore selects Resume, not Help &amp; Options.
        /// </summary>
        private void InitState()
        {
            switch (m_state)
            {
                case PAUSE_STATE.MAIN_MENU:
                    m_mainIndexCur = 0;
                    m_sprArrow.m_sprY = m_mainChoices[m_mainIndexCur].Position.Y;
                    break;
                case PAUSE_STATE.HELP_OPTIONS:
                    m_helpOptionsIndexCur = 0;
                    m_sprArrow.m_sprY = m_helpOptionsChoices[m_helpOptionsIndexCur].Position.Y;
                    break;
            }
        }
        public override void Draw(float _timeElapsed)
        {
            for (int i = 0; i < m_fntMissionRecap.Length; i++)
            {
                m_fntMissionRecap[i].Ark_FntDisplayToZSort();
                // A check is drawn only when a mission set exists and mission i is complete;
                // Missions is indexed by recap line, so a mission set, when present, needs at
                // least three missions.
                if (GameMain.MissionManager.CurrentMissionSet != null
                    && GameMain.MissionManager.CurrentMissionSet.Missions[i].IsComplete)
                {
                    m_sprMissionRecapCheck[i].Ark_SprDisplayToZSort();
                }
            }
            m_sprFrameBackground.Ark_SprDisplayToZSort();
            m_sprBackground.Ark_SprDisplayToZSort();

            // The arrow stays hidden while the page-switch timer is still at or above zero.
            if(m_timerDisplayArrow < 0f)
                m_sprArrow.Ark_SprDisplayToZSort();
            // Only the active page's rows are drawn, which lets both pages share the same row
            // positions.
            switch (m_state)
            {
                case PAUSE_STATE.MAIN_MENU:
                    for (int i = 0; i < m_mainChoices.Count; ++i)
                    {
                        m_mainChoices[i].Draw();
                    }
                    break;
                case PAUSE_STATE.HELP_OPTIONS:
                    for (int i = 0; i < m_helpOptionsChoices.Count; ++i)
                    {
                        m_helpOptionsChoices[i].Draw();
                    }
                    break;
            }

            base.Draw(_timeElapsed);
        }
        #endregion
    }
}
