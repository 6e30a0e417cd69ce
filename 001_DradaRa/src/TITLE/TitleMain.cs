/*
 * Runs the title screen. InternalLoad builds the sprites and two stacked lists of menu entries.
 * Each frame, Update advances the animations and GetInput moves a highlighted index, firing the
 * delegate stored at that index. Update, GetInput and Display all branch on the int state m_state,
 * cast to TITLE_STATE. The component starts in NONE, requests MAIN_MENU once loaded, and swaps to
 * HELP_OPTIONS through GoToHelpOptions. A separate PC display-settings window must be built by
 * InitGraphicsMenuPC before it is updated, drawn or released by CloseGraphicsMenuPC.
 */
using System;
using System.Collections.Generic;
using GameLibrary.LowLevel;
using HELLYEAH_Shared;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using DradaRa.GAME;
using DradaRa.GUI;
using DradaRa.MENUS;
using DradaRa.PCONLY;

namespace DradaRa.TITLE
{
	/// <summary>
	/// Requests state changes by writing m_newState and reads the active state from m_state; both
	/// are ints cast to and from TITLE_STATE. Leaving the title is signalled through m_retour
	/// rather than a state.
	/// </summary>
	internal class TitleMain : CLASS_GAMECOMPONENT
	{
		//-------------------------------------------------------
		private const float POS_X_MAIN_MENU = 320f;
		/// <summary>
		/// Besides its name, this value is used as the Z depth of both scrolling PC window sprites.
		/// </summary>
		private const float POS_Y_START_MAIN_MENU = 400f;
		/// <summary>
		/// One less than this value is the Z depth of the PC glow sprite.
		/// </summary>
		private const float POS_Y_END_MAIN_MENU = 600f;

		private const float SCALE_MAIN_MENU = 1f;
		// Scale of the PC window backgrounds.
		private const float GFX_SCALE_DEF = 1f;

		/// <summary>
		/// Subtracted from an entry's Y when placing the arrow, so the first entry at Y 360 puts
		/// the arrow at 358.
		/// </summary>
		private const float OFFSET_ARROW = 2f;

		//---------------------------------------
		private const float Z_TXT = 10f;

		//---------------------------------------
		private CLASS_SPR m_sprBackground = null;
		/// <summary>
		/// InternalLoad picks the texture for this sprite from save progress, using the same test
		/// that picks the first menu label.
		/// </summary>
		private CLASS_SPR m_sprForeground = null;
		private CLASS_SPR m_sprArrow = null;
		private CLASS_SPR m_sprTitle = null;
		//---------------------------------------

		private List<MenuChoice> m_mainChoices = null;
		/// <summary>
		/// Must stay parallel to HELPOPTION_TEXT and m_helpOptionsValidateFunctions, because one
		/// index selects from all three.
		/// </summary>
		private List<MenuChoice> m_helpOptionsChoices = null;

		//-----------------------------
		private readonly String[] MENU_TEXT = { Poof.TEXTS.TITLE_TXT.TITLE_NEW_GAME, Poof.TEXTS.GENERAL.MENU_HOWTOPLAY, Poof.TEXTS.GENERAL.MENU_LEADERBOARDS,
												Poof.TEXTS.GENERAL.MENU_PROTIPS, Poof.TEXTS.GENERAL.MENU_CREDITS, Poof.TEXTS.GENERAL.MENU_EXITGAME
											  };

		/// <summary>
		/// The order must match GoToSettings, GoToControls, GoToHowToPlay, GoToCredits in
		/// m_helpOptionsValidateFunctions, since selecting entry i calls handler i.
		/// </summary>
		private readonly String[] HELPOPTION_TEXT = { Poof.TEXTS.PCONLY.MENU_SETTINGS, Poof.TEXTS.GENERAL.MENU_CONTROLS, Poof.TEXTS.GENERAL.MENU_HOWTOPLAY,
														Poof.TEXTS.GENERAL.MENU_CREDITS
													};

		/// <summary>
		/// Every handler shown returns 0, and GetInput discards the value.
		/// </summary>
		public delegate short TYPE_CB_MENU_VALIDATE();
		/// <summary>
		/// Highlighted entry in m_mainChoices. Up and down wrap it within 0..Count-1, and
		/// cancelling out of help options resets it to 0.
		/// </summary>
		private int m_mainIndexCur = 0;
		/// <summary>
		/// Highlighted entry in m_helpOptionsChoices. GoToHelpOptions resets it to 0.
		/// </summary>
		private int m_helpOptionsIndexCur = 0;
		/// <summary>
		/// Built in InternalLoad with six handlers, one per MENU_TEXT entry, and indexed by
		/// m_mainIndexCur.
		/// </summary>
		private TYPE_CB_MENU_VALIDATE[] m_menuValidateFunctions = null;
		private TYPE_CB_MENU_VALIDATE[] m_helpOptionsValidateFunctions = null;

		//---------------------------------------
		private CLASS_SPR m_sprBackgroundPC = null;
		private CLASS_SPR m_sprBackgroundPC2 = null;
		private CLASS_SPR m_sprBackgroundGlowPC = null;
		private ARKGUISoftkeys m_guiSoftKeys = null;
		/// <summary>
		/// Vertical offset of the first PC window sprite. UpdateBackgroundPC keeps it above minus
		/// one scaled texture height.
		/// </summary>
		private float m_yBackgroundPCY = 0f;
		/// <summary>
		/// Component index returned by AddCarousel, used to address
		/// m_graphicsMenuPC.m_listComponents.
		/// </summary>
		private int MENU_ITEM_RESOLUTION;
		private int MENU_ITEM_FULLSCREEN;
		private ARKGUIMenu m_graphicsMenuPC = null;

		/// <summary>
		/// These seven stats stay at -1 until InitGraphicsMenuPC fills them through
		/// SteamWrapper.ArkGetStats.
		/// </summary>
		private int m_statsTotalAchievements = -1;
		private int m_statsLastZonePlayed = -1;
		private int m_statsLastDayPlayed = -1;
		private int m_statsLastMonthPlayed = -1;
		private int m_statsLastYearPlayed = -1;
		private int m_statsLastHourPlayed = -1;
		private int m_statsLastMinPlayed = -1;

		/// <summary>
		/// Index of the current buffer size among the width/height pairs of
		/// SFMAGame.m_allAvailableResolutions. It defaults to 0 when no pair matches.
		/// </summary>
		private int m_backupResolutionIndex = -1;
		/// <summary>
		/// 0 for windowed and 1 for fullscreen, matching the order of the off/on labels given to
		/// the carousel.
		/// </summary>
		private int m_backupFullscreenIndex = -1;

		//---------------------------------------
		//_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/_/

		TITLE_STATE m_lastState = TITLE_STATE.NONE;
		//---------------------------------------

		public TitleMain(Microsoft.Xna.Framework.Game _game, SpriteBatch _spriteBatch)
			: base(_game, _spriteBatch)
		{
			// Both start at NONE. Update's NONE case then requests MAIN_MENU once loading is done.
			m_state = (int)TITLE_STATE.NONE;
			m_newState = (int)TITLE_STATE.NONE;
		}

		/// <summary>
		/// Hides the cursor and clears the fake button layout, then releases the sprites, entries
		/// and delegates. All these fields are dereferenced without checks, so InternalLoad must
		/// have run. The PC window sprites are released by CloseGraphicsMenuPC, not here.
		/// </summary>
		public override void Dispose()
		{
			CLASS_GAMEPAD.ShowCursorPC(false);

			SFMAGame.s_singleton.m_fakeButtonsLayout.Reset();
			SFMAGame.s_singleton.m_fakeButtonsLayout.EnableLayout(false);

			//-----------------------------------
			m_sprTitle.Dispose();
			m_sprTitle = null;

			m_sprBackground.Dispose();
			m_sprBackground = null;

			m_sprForeground.Dispose();
			m_sprForeground = null;

			m_sprArrow.Dispose();
			m_sprArrow = null;

			//-----------------------------------
			int i;
			for (i = 0; i < m_mainChoices.Count; i++)
			{
				// Each entry is disposed before its slot is nulled, and the list is dropped
				// afterwards.
				m_mainChoices[i].Dispose();
				m_mainChoices[i] = null;
			}
			m_mainChoices = null;
			//----------------------
			for (i = 0; i < m_helpOptionsChoices.Count; i++)
			{
				m_helpOptionsChoices[i].Dispose();
				m_helpOptionsChoices[i] = null;
			}
			m_helpOptionsChoices = null;
			//-----------------------------------
			for (i = 0; i < m_menuValidateFunctions.Length; i++)
			{
				// Clearing the slots drops the delegates' references to this instance.
				m_menuValidateFunctions[i] = null;
			}
			m_menuValidateFunctions = null;
			//-------------------
			for (i = 0; i < m_helpOptionsValidateFunctions.Length; i++)
			{
				m_helpOptionsValidateFunctions[i] = null;
			}
			m_helpOptionsValidateFunctions = null;
		}

		//---------------------------------------
		public short GoToControls()
		{
			// Plays the confirm sound and changes nothing else.
			SFMAGame.AudioBank.PlaySound("INTERVAL");
			return 0;
		}

		public short GoToHowToPlay()
		{
			SFMAGame.AudioBank.PlaySound("INTERVAL");
			// While MenuManager.IsActive is true, Update and Display skip all of this component's
			// own work, so the pushed menu takes over the screen.
			SFMAGame.s_singleton.MenuManager.GoToMenu(DradaRa.MENUS.MENU_NAME.HOW_TO_PLAY);
			return 0;
		}

		public short GoToProtips()
		{
			SFMAGame.AudioBank.PlaySound("INTERVAL");
			SFMAGame.s_singleton.MenuManager.GoToMenu(DradaRa.MENUS.MENU_NAME.PROTIPS);
			return 0;
		}

		public short GoToCredits()
		{
			// Opens the credits menu and then plays the sound. The other handlers play the sound
			// first.
			SFMAGame.s_singleton.MenuManager.GoToMenu(DradaRa.MENUS.MENU_NAME.CREDITS);
			SFMAGame.AudioBank.PlaySound("INTERVAL");
			return 0;
		}

		/// <summary>
		/// Plays the confirm sound and changes nothing else.
		/// </summary>
		public short GoToSettings()
		{
			SFMAGame.AudioBank.PlaySound("INTERVAL");
			return 0;
		}

		/// <summary>
		/// Plays the confirm sound and changes nothing else.
		/// </summary>
		public short UnlockFullGame()
		{
			SFMAGame.AudioBank.PlaySound("INTERVAL");
			return 0;
		}

		/// <summary>
		/// Plays the confirm sound and changes nothing else.
		/// </summary>
		public short GoToMainMenu()
		{
			SFMAGame.AudioBank.PlaySound("INTERVAL");
			return 0;
		}

		public short ExitGame()
		{
			SteamWrapper.ArkSteamClose(); //ferme la lib Steam
			// Asks the game to exit after the Steam library has been closed.
			SFMAGame.s_singleton.Exit();
			return 0;
		}

		public short GoToLeaderboards()
		{
			// Opens the leaderboards menu, which suspends this component's Update and Display
			// while active.
			SFMAGame.s_singleton.MenuManager.GoToMenu(DradaRa.MENUS.MENU_NAME.LEADERBOARDS);
			SFMAGame.AudioBank.PlaySound("INTERVAL");
			return 0;
		}

		public short GoToHelpOptions()
		{
			SFMAGame.AudioBank.PlaySound("INTERVAL");
			// Only requests the change; m_state keeps its old value for the rest of this frame.
			m_newState = (int)TITLE_STATE.HELP_OPTIONS;
			m_helpOptionsIndexCur = 0;
			// Moves the arrow to the first help entry at Y 360. No OFFSET_ARROW is subtracted
			// here, unlike in GetInput.
			m_sprArrow.m_sprY = m_helpOptionsChoices[m_helpOptionsIndexCur].Position.Y;
			return 0;
		}

		public short NewGame()
		{
			// The achievement award runs every time this entry is chosen.
			SFMAGame.AudioBank.PlaySound("INTERSTART");

			POOFGamerServices.AwardAchievement(Poof.TEXTS.ACHIEVEMENTS.ACH_GAMES_ON);

			// Exit from the title is signalled through m_retour; the owning loop reads it to start
			// the game.
			m_retour = GAME_RETOUR.GAME_NEW;
			// Control returns to GetInput, which makes no further change this frame.
			return 0;
		}

		//---------------------------------------

		public override void LoadContent()
		{
			// Adds nothing to the base loading.
			base.LoadContent();
		}

		/// <summary>
		/// The world save is loaded first because both the first main label and the foreground
		/// texture read WorldSave.m_upgradesUnlocked.
		/// </summary>
		protected override void InternalLoad()
		{
			//Charge les stats persos
			SFMAGame.LoadWorldSave();

			//---------------------------------------
			m_helpOptionsValidateFunctions = new TYPE_CB_MENU_VALIDATE[]
											 {
												 GoToSettings, GoToControls, GoToHowToPlay, GoToCredits
											 };
			//
			m_menuValidateFunctions = new TYPE_CB_MENU_VALIDATE[]
									  {
										 NewGame , GoToHowToPlay, GoToLeaderboards, GoToProtips, GoToCredits, ExitGame
									  };

			//---------------------------------
			CLASS_SPR mSpr = new CLASS_SPR("TITLE/Frame", m_content, m_spriteBatch);
			// One frame sprite and one font are created here and passed to every MenuChoice in
			// both lists.
			mSpr.m_sprZ = GAME.WORLD.Z.Z_INTERFACE + 2f;
			mSpr.m_sprShaderGlobalOn = false;
			mSpr.m_sprCameraOn = false;
			mSpr.Ark_SprRecalcOneFrameAnim();

			CLASS_FNT fnt = new CLASS_FNT("FONTS/UI/UI_(Shark_Random_Funnyness_2)", m_content, m_spriteBatch);
			fnt.m_fntZ = GAME.WORLD.Z.Z_INTERFACE;
			// The text is drawn at three quarters of its base size on both axes.
			fnt.m_fntScaleX = fnt.m_fntScaleY = 0.75f; //exception pour le PC
			fnt.m_fntShaderGlobalOn = false;
			fnt.m_fntCameraOn = false;
			// This dark colour is the unselected text colour; GetInput uses (255, 203, 1) for the
			// highlighted entry.
			fnt.m_fntRGBA = new Color(40, 23, 39, 255);
			fnt.Ark_FntSetCharSpace(1f);

			//---------------------------------------
			m_mainChoices = new List<MenuChoice>();
			MenuChoice menuChoice;
			int i;

			// Builds one entry per MENU_TEXT string, so the list length matches the six handlers
			// in m_menuValidateFunctions.
			for (i = 0; i < MENU_TEXT.Length; i++)
			{
				menuChoice = new MenuChoice(mSpr, fnt, Vector2.Zero);

				if (i == 0) //main menu
				{
					// If there are no unlocked upgrades, or the first flag of the last upgrade
					// entry is false, the label is "MISSION MODE". Otherwise it is "KING OF THE
					// SCORE". Either way this overrides MENU_TEXT[0].
					if (SFMAGame.WorldSave.m_upgradesUnlocked.Count == 0 || SFMAGame.WorldSave.m_upgradesUnlocked[SFMAGame.WorldSave.m_upgradesUnlocked.Count - 1][0] == false)
						menuChoice.SetText("MISSION MODE");
					else
						menuChoice.SetText("KING OF THE SCORE");
				}
				else
				{
					menuChoice.SetText(MENU_TEXT[i]);
				}


				menuChoice.SetFrameScale(0.46f);
				// Entries sit at X 880 and Y = 360 + 30 * i, so the sixth entry (i = 5) is at Y
				// 510.
				menuChoice.SetPosition(new Vector2(880f, 360f + 30f * i));
				m_mainChoices.Add(menuChoice);
			}
			// Entry 0 starts gold, matching the initial m_mainIndexCur of 0.
			m_mainChoices[0].SetTextColor(new Color(255, 203, 1, 255));

			//---------------------------------------
			m_helpOptionsChoices = new List<MenuChoice>();

			for (i = 0; i < HELPOPTION_TEXT.Length; i++)
			{
				menuChoice = new MenuChoice(mSpr, fnt, Vector2.Zero);
				menuChoice.SetText(HELPOPTION_TEXT[i]);
				menuChoice.SetFrameScale(0.46f);
				// Uses the same positions as the main list, so the two lists occupy the same
				// screen area and only the active one is drawn.
				menuChoice.SetPosition(new Vector2(880f, 360f + 30f * i));
				m_helpOptionsChoices.Add(menuChoice);
			}

			// The first help entry starts highlighted, matching m_helpOptionsIndexCur = 0.
			m_helpOptionsChoices[0].SetTextColor(new Color(255, 203, 1, 255));

			//---------------------------------------
			m_sprTitle = new CLASS_SPR("TITLE/logo_poof", m_content, m_spriteBatch);
			m_sprTitle.m_sprX = 880f;
			m_sprTitle.m_sprY = 160f;
			// Scale is the physical width divided by 1920, so a 1280-wide game gives about 0.667.
			// The same width ratio is used on both axes to keep the aspect ratio.
			m_sprTitle.m_sprScaleX = PC_GFX_PARAMS.m_physGameWidth / 1920f;
			m_sprTitle.m_sprScaleY = PC_GFX_PARAMS.m_physGameWidth / 1920f;
			m_sprTitle.m_sprShaderGlobalOn = false;
			m_sprTitle.m_sprCameraOn = false;
			m_sprTitle.AddEffect(new CLASS_EFT_MOVESIN(m_sprTitle));
			((CLASS_EFT_MOVESIN)m_sprTitle.GetEffect(EFFECT_TYPE.MOVESIN)).SetMoveSin(200, 0f, 5f);
			// The sine movement advances only through Ark_SprProcess, which Update calls each
			// frame.
			m_sprTitle.StartEffect(EFFECT_TYPE.MOVESIN);
			m_sprTitle.m_sprZ = GAME.WORLD.Z.Z_INTERFACE;

			//---------------------------------------
			m_sprBackground = new CLASS_SPR("TITLE/Background", m_content, m_spriteBatch);
			// Centred on the physical game area.
			m_sprBackground.m_sprX = PC_GFX_PARAMS.m_physGameWidth / 2f;
			m_sprBackground.m_sprY = PC_GFX_PARAMS.m_physGameHeight / 2f;
			m_sprBackground.m_sprScaleX = PC_GFX_PARAMS.m_physGameWidth / 1920f;
			m_sprBackground.m_sprScaleY = PC_GFX_PARAMS.m_physGameWidth / 1920f;
			m_sprBackground.m_sprShaderGlobalOn = false;
			m_sprBackground.m_sprCameraOn = false;
			// The scroll is started and the texture set to repeat, so the scrolling image tiles.
			m_sprBackground.AddEffect(new CLASS_EFT_SCROLL(m_sprBackground));
			((CLASS_EFT_SCROLL)m_sprBackground.GetEffect(EFFECT_TYPE.SCROLL)).SetScroll(75f, 0f);
			m_sprBackground.StartEffect(EFFECT_TYPE.SCROLL);
			m_sprBackground.m_sprTexRepeat = true;
			// Z offsets from Z_INTERFACE are: background +6, foreground +3, entry frame +2, arrow
			// +1, title and font +0.
			m_sprBackground.m_sprZ = GAME.WORLD.Z.Z_INTERFACE + 6f;

			//---------------------------------------
			if (SFMAGame.WorldSave.m_upgradesUnlocked.Count != 0 && SFMAGame.WorldSave.m_upgradesUnlocked[SFMAGame.WorldSave.m_upgradesUnlocked.Count - 1][0] == true)
				m_sprForeground = new CLASS_SPR("TITLE/Foreground_variante", m_content, m_spriteBatch);
			else
				m_sprForeground = new CLASS_SPR("TITLE/Foreground", m_content, m_spriteBatch);

			// Centred and scaled like the background, but not processed in Update, so it stays
			// still.
			m_sprForeground.m_sprX = PC_GFX_PARAMS.m_physGameWidth / 2f;
			m_sprForeground.m_sprY = PC_GFX_PARAMS.m_physGameHeight / 2f;
			m_sprForeground.m_sprScaleX = PC_GFX_PARAMS.m_physGameWidth / 1920f;
			m_sprForeground.m_sprScaleY = PC_GFX_PARAMS.m_physGameWidth / 1920f;
			m_sprForeground.m_sprShaderGlobalOn = false;
			m_sprForeground.m_sprCameraOn = false;
			m_sprForeground.m_sprZ = GAME.WORLD.Z.Z_INTERFACE + 3f;

			//---------------------------------------
			m_sprArrow = new CLASS_SPR("TITLE/Arrow", m_content, m_spriteBatch);
			m_sprArrow.m_sprShaderGlobalOn = false;
			m_sprArrow.m_sprCameraOn = false;
			m_sprArrow.m_sprScaleX = m_sprArrow.m_sprScaleY = PC_GFX_PARAMS.m_physGameWidth / 1920f;
			m_sprArrow.m_sprZ = GAME.WORLD.Z.Z_INTERFACE + 1f;
			m_sprArrow.m_sprX = 880f;
			// Starts level with the first entry: 360 - OFFSET_ARROW = 358.
			m_sprArrow.m_sprY = 360f - OFFSET_ARROW;
			m_sprArrow.m_gphHoldCategory = HOLD_CATEGORY.HOLD_FIX;
			// Base loading runs only after every field above exists.
			base.InternalLoad();
		}

		public override void Initialize()
		{
			base.Initialize();
			//---------------------------------------
			SFMAGame.Camera.CameraOn = true;
			SFMAGame.Camera.ReInit();
			// Centres the camera on the game area, after it has been re-initialised.
			SFMAGame.Camera.PlayerPos = new Vector2(PC_GFX_PARAMS.m_physGameWidth / 2f, PC_GFX_PARAMS.m_physGameHeight / 2f);

			SFMAGame.s_postProcessShader.SetVisible(true);

			// Shows the mouse cursor; Dispose hides it again.
			CLASS_GAMEPAD.ShowCursorPC(true);
			SFMAGame.AudioBank.PlaySong("MUSIC_MENU");
		}


		//---------------------------------------
		protected override void InitState()
		{
			// No state needs setup on entry; both cases are empty.
			switch ((TITLE_STATE)m_state)
			{
				case TITLE_STATE.NONE:
				{
					break;
				}
				case TITLE_STATE.MAIN_MENU:
				{
					break;
				}
			}
		}

		/// <summary>
		/// No state needs cleanup on exit.
		/// </summary>
		protected override void EndState()
		{
			switch ((TITLE_STATE)m_state)
			{
				case TITLE_STATE.NONE:
				{
					break;
				}
				case TITLE_STATE.MAIN_MENU:
				{
					break;
				}
			}
		}

		//---------------------------------------
		public override void Update(GameTime gameTime)
		{
			// Skips all of this component's own work until loading completes and while another
			// menu is open; base.Update still runs every frame.
			if (loaded && !SFMAGame.s_singleton.MenuManager.IsActive)
			{
				// Frame time in seconds drives the sprite effects.
				float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

				m_sprArrow.Ark_SprProcess(elapsed);
				m_sprBackground.Ark_SprProcess(elapsed);
				m_sprTitle.Ark_SprProcess(elapsed);

				switch ((TITLE_STATE)m_state)
				{
					case TITLE_STATE.NONE:
					{
						// Always true at this point because of the outer test, so NONE moves on
						// after one loaded frame.
						if (loaded)
							m_newState = (int)TITLE_STATE.MAIN_MENU;

						break;
					}

					case TITLE_STATE.MAIN_MENU:
					{
						// Main menu and help options share the same input routine; GetInput
						// branches on m_state.
						GetInput();
						break;
					}

					case TITLE_STATE.HELP_OPTIONS:
					{
						GetInput();
						break;
					}
				}
			}

			base.Update(gameTime);
		}

		//---------------------------------------
		protected void GetInput()
		{
			// index stays -1 unless the mouse hovers an entry this frame; a click only validates
			// when it is not -1.
			int index = -1;
			bool mouseClick = false;

			// The mouse is read only when GetLastUsedPad returns -1; otherwise the pad or keyboard
			// path below is used alone.
			if (CLASS_GAMEPAD.GetLastUsedPad() == -1)
			{
				float mouseX = CLASS_GAMEPAD.GetLogicalMouseX();
				float mouseY = CLASS_GAMEPAD.GetLogicalMouseY();

				switch ((TITLE_STATE)m_state)
				{
					case TITLE_STATE.MAIN_MENU:
					{
						// The first entry's rectangle is the horizontal bound for every entry,
						// because all entries share X 880 and frame scale 0.46.
						if (mouseX > m_mainChoices[0].RectangleSpr.Left)
						{
							if (mouseX < m_mainChoices[0].RectangleSpr.Right)
							{
								for (int i = 0; i < m_mainChoices.Count; i++)
								{
									// Entries other than the current one are dimmed, then the
									// hovered entry becomes current, turns gold and receives the
									// arrow.
									if (i != m_mainIndexCur)
									{
										m_mainChoices[i].SetTextColor(new Color(40, 23, 39, 255));
									}

									if (CLASS_TOOLS.Ark_ToolsValueInRange(mouseY, m_mainChoices[i].RectangleSpr.Top, m_mainChoices[i].RectangleSpr.Bottom))
									{
										// The navigation sound plays only when the hover moves to
										// a different entry.
										if (m_mainIndexCur != i)
											SFMAGame.AudioBank.PlaySound("INTERNAV");

										index = i;
										m_mainIndexCur = i;
										m_mainChoices[m_mainIndexCur].SetTextColor(new Color(255, 203, 1, 255));
										m_sprArrow.m_sprY = m_mainChoices[m_mainIndexCur].Position.Y - OFFSET_ARROW;
									}
								}
							}
						}
						break;
					}
					case TITLE_STATE.HELP_OPTIONS:
					{
						if (mouseX > m_helpOptionsChoices[0].RectangleSpr.Left)
						{
							if (mouseX < m_helpOptionsChoices[0].RectangleSpr.Right)
							{
								for (int i = 0; i < m_helpOptionsChoices.Count; i++)
								{
									if (i != m_helpOptionsIndexCur)
									{
										m_helpOptionsChoices[i].SetTextColor(new Color(40, 23, 39, 255));
									}

									if (CLASS_TOOLS.Ark_ToolsValueInRange(mouseY, m_helpOptionsChoices[i].RectangleSpr.Top, m_helpOptionsChoices[i].RectangleSpr.Bottom))
									{
										if (m_helpOptionsIndexCur != i)
											SFMAGame.AudioBank.PlaySound("INTERNAV");

										index = i;
										m_helpOptionsIndexCur = i;
										m_helpOptionsChoices[m_helpOptionsIndexCur].SetTextColor(new Color(255, 203, 1, 255));
										m_sprArrow.m_sprY = m_helpOptionsChoices[m_helpOptionsIndexCur].Position.Y - OFFSET_ARROW;
									}
								}
							}
						}
						break;
					}
				}
				// A click is only captured on the mouse path.
				mouseClick = CLASS_GAMEPAD.IsMouseLeftButtonPressed();
			}

			//---------------------------------------
			if (((int)CLASS_GAMEPAD.m_gpad.m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_MENU_CANCEL] & 1) != 0)
			{
				SFMAGame.AudioBank.PlaySound("INTERBACK");

				switch ((TITLE_STATE)m_state)
				{
					case TITLE_STATE.HELP_OPTIONS:
					{
						// Returning to the main list resets its highlight and arrow to entry 0.
						m_newState = (int)TITLE_STATE.MAIN_MENU;

						for (int i = 0; i < m_mainChoices.Count; i++)
						{
							m_mainChoices[i].SetTextColor(new Color(40, 23, 39, 255));
						}
						m_mainIndexCur = 0;
						m_mainChoices[m_mainIndexCur].SetTextColor(new Color(255, 203, 1, 255));
						m_sprArrow.m_sprY = m_mainChoices[m_mainIndexCur].Position.Y - OFFSET_ARROW;
						break;
					}
				}
			}
			else if (	(((int)CLASS_GAMEPAD.m_gpad.m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_MENU_VALIDATE] & 1) != 0
					&&	(CLASS_GAMEPAD.GetLastUsedPad() != -1 || CLASS_GAMEPAD.m_gpad.m_gpadKeyPressedIdx[(int)GAMEPAD_BUTTONS.GPAD_MENU_VALIDATE] == Microsoft.Xna.Framework.Input.Keys.Enter))
				||  (mouseClick && index!=-1)
				)
			{
				switch ((TITLE_STATE)m_state)
				{
					case TITLE_STATE.MAIN_MENU:
					{
						// Calls the handler at the highlighted index; for example, index 0 calls
						// NewGame and index 5 calls ExitGame.
						m_menuValidateFunctions[m_mainIndexCur]();
						break;
					}
					case TITLE_STATE.HELP_OPTIONS:
					{
						m_helpOptionsValidateFunctions[m_helpOptionsIndexCur]();
						break;
					}
				}
			}

			// Up and down are tested separately from validate, so a move can happen in the same
			// frame as a validation. Down is checked first and wins if both are set.
			if (((int)CLASS_GAMEPAD.m_gpad.m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_MENU_DOWN] & 1) != 0)
			{
				SFMAGame.AudioBank.PlaySound("INTERNAV");

				switch ((TITLE_STATE)m_state)
				{
					case TITLE_STATE.MAIN_MENU:
					{
						m_mainIndexCur++;
						// Wraps at the end: with six main entries, index 5 plus one becomes 0.
						if (m_mainIndexCur >= m_mainChoices.Count)
							m_mainIndexCur = 0;

						for (int i = 0; i < m_mainChoices.Count; i++)
						{
							m_mainChoices[i].SetTextColor(new Color(40, 23, 39, 255));
						}
						m_mainChoices[m_mainIndexCur].SetTextColor(new Color(255, 203, 1, 255));
						m_sprArrow.m_sprY = m_mainChoices[m_mainIndexCur].Position.Y - OFFSET_ARROW;
						break;
					}
					case TITLE_STATE.HELP_OPTIONS:
					{
						m_helpOptionsIndexCur++;
						if (m_helpOptionsIndexCur >= m_helpOptionsChoices.Count)
							m_helpOptionsIndexCur = 0;

						for (int i = 0; i < m_helpOptionsChoices.Count; i++)
						{
							m_helpOptionsChoices[i].SetTextColor(new Color(40, 23, 39, 255));
						}
						m_helpOptionsChoices[m_helpOptionsIndexCur].SetTextColor(new Color(255, 203, 1, 255));
						m_sprArrow.m_sprY = m_helpOptionsChoices[m_helpOptionsIndexCur].Position.Y - OFFSET_ARROW;
						break;
					}
				}

			}
			else if (((int)CLASS_GAMEPAD.m_gpad.m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_MENU_UP] & 1) != 0)
			{
				SFMAGame.AudioBank.PlaySound("INTERNAV");

				switch ((TITLE_STATE)m_state)
				{
					case TITLE_STATE.MAIN_MENU:
					{
						m_mainIndexCur--;
						// Wraps at the start: from 0, up moves to Count - 1, which is 5 for the
						// main list.
						if (m_mainIndexCur < 0)
							m_mainIndexCur = m_mainChoices.Count - 1;

						for (int i = 0; i < m_mainChoices.Count; i++)
						{
							m_mainChoices[i].SetTextColor(new Color(40, 23, 39, 255));
						}
						m_mainChoices[m_mainIndexCur].SetTextColor(new Color(255, 203, 1, 255));
						m_sprArrow.m_sprY = m_mainChoices[m_mainIndexCur].Position.Y - OFFSET_ARROW;
						break;
					}
					case TITLE_STATE.HELP_OPTIONS:
					{
						m_helpOptionsIndexCur--;
						if (m_helpOptionsIndexCur < 0)
							m_helpOptionsIndexCur = m_helpOptionsChoices.Count - 1;

						for (int i = 0; i < m_helpOptionsChoices.Count; i++)
						{
							m_helpOptionsChoices[i].SetTextColor(new Color(40, 23, 39, 255));
						}
						m_helpOptionsChoices[m_helpOptionsIndexCur].SetTextColor(new Color(255, 203, 1, 255));
						m_sprArrow.m_sprY = m_helpOptionsChoices[m_helpOptionsIndexCur].Position.Y - OFFSET_ARROW;
						break;
					}
				}
			}
		}

		public override void Display(float _elapsed)
		{
			// Nothing is drawn while m_state is 0 or another menu is active; base.Display always
			// runs.
			if (m_state != 0 && !SFMAGame.s_singleton.MenuManager.IsActive)
			{
				// The sprites are queued for Z-sorted drawing, so their depths decide layering
				// rather than this call order.
				m_sprBackground.Ark_SprDisplayToZSort();
				m_sprForeground.Ark_SprDisplayToZSort();
				m_sprArrow.Ark_SprDisplayToZSort();
				m_sprTitle.Ark_SprDisplayToZSort();

				switch ((TITLE_STATE)m_state)
				{
					case TITLE_STATE.MAIN_MENU:
					{
						// Only the list for the current state is drawn.
						for (int i = 0; i < m_mainChoices.Count; i++)
						{
							m_mainChoices[i].Draw();
						}
						break;
					}
					case TITLE_STATE.HELP_OPTIONS:
					{
						for (int i = 0; i < m_helpOptionsChoices.Count; i++)
						{
							m_helpOptionsChoices[i].Draw();
						}
						break;
					}
				}
			}

			base.Display(_elapsed);
		}

#region PC ONLY DATA

		//--------------------------------------
		public void DisplayBackgroundPC()
		{
			// All three sprites are created by InitGraphicsMenuPC, which must have run first.
			m_sprBackgroundPC.Ark_SprDisplayToZSort();
			m_sprBackgroundPC2.Ark_SprDisplayToZSort();
			m_sprBackgroundGlowPC.Ark_SprDisplayToZSort();
		}

		//--------------------------------------
		public void UpdateBackgroundPC(GameTime gameTime)
		{
			// Height is the scaled texture height and sets the wrap distance for the two stacked
			// copies.
			float height = m_sprBackgroundPC.m_sprScaleY * m_sprBackgroundPC.m_texHeight;

			// Scrolls upward by a quarter of ARKTimerPC.m_deltaTime each call.
			m_yBackgroundPCY -= ARKTimerPC.m_deltaTime / 4;

			// After one full height of travel the offset jumps back by that height. With height
			// 720, reaching -720 returns it to 0, so the pair tiles without a gap.
			if (m_yBackgroundPCY <= -height)
				m_yBackgroundPCY += height;

			m_sprBackgroundPC.m_sprY = m_yBackgroundPCY;
			// The second copy always sits directly below the first.
			m_sprBackgroundPC2.m_sprY = m_sprBackgroundPC.m_sprY + height;
		}

		//--------------------------------------
		/// <summary>
		/// MENU PRIMITIF GRAPHIQUE SUR PC
		/// </summary>
		public void InitGraphicsMenuPC()
		{
			// A shared depth for the settings menu and its soft keys.
			const float Z=10f;
			
			// Fills the stats fields, replacing their -1 defaults.
			SteamWrapper.ArkGetStats(ref m_statsTotalAchievements,
									 ref m_statsLastZonePlayed,
									 ref m_statsLastDayPlayed,
									 ref m_statsLastMonthPlayed, 
									 ref m_statsLastYearPlayed, 
									 ref m_statsLastHourPlayed,
									 ref m_statsLastMinPlayed);


			m_yBackgroundPCY = 0f;

			//==========================================================
			//très fenêtre
			{
				// Top-left origin. X = (buffer width - scaled texture width) / 2, so a 1280-wide
				// texture in a 1920 buffer lands at 320.
				m_sprBackgroundPC = ARKGUIComponent.NewSpritePC("PCONLY/MENUS/FENETRE");
				m_sprBackgroundPC.m_sprScaleX = GFX_SCALE_DEF;
				m_sprBackgroundPC.m_sprScaleY = GFX_SCALE_DEF;
				m_sprBackgroundPC.m_sprOriginX = 0f;
				m_sprBackgroundPC.m_sprOriginY = 0f;
				m_sprBackgroundPC.m_sprX = ((float)GameLibrary.LowLevel.PC_GFX_PARAMS.m_screenBufferWidth - (m_sprBackgroundPC.m_sprScaleX * m_sprBackgroundPC.m_texWidth)) / 2f;
				m_sprBackgroundPC.m_sprY = m_yBackgroundPCY;
				m_sprBackgroundPC.m_sprZ = POS_Y_START_MAIN_MENU;

				m_sprBackgroundPC2 = ARKGUIComponent.NewSpritePC("PCONLY/MENUS/FENETRE");
				m_sprBackgroundPC2.m_sprScaleX = GFX_SCALE_DEF;
				m_sprBackgroundPC2.m_sprScaleY = GFX_SCALE_DEF;
				m_sprBackgroundPC2.m_sprOriginX = 0f;
				m_sprBackgroundPC2.m_sprOriginY = 0f;
				m_sprBackgroundPC2.m_sprX = ((float)GameLibrary.LowLevel.PC_GFX_PARAMS.m_screenBufferWidth - (m_sprBackgroundPC2.m_sprScaleX * m_sprBackgroundPC2.m_texWidth)) / 2f;
				// Placed one scaled height below the first copy, as UpdateBackgroundPC keeps it.
				m_sprBackgroundPC2.m_sprY = m_sprBackgroundPC.m_sprY + (m_sprBackgroundPC.m_sprScaleY * m_sprBackgroundPC.m_texHeight);
				m_sprBackgroundPC2.m_sprZ = POS_Y_START_MAIN_MENU;

				m_sprBackgroundGlowPC = ARKGUIComponent.NewSpritePC("PCONLY/MENUS/FENETREGLOW");
				m_sprBackgroundGlowPC.m_sprScaleX = GFX_SCALE_DEF;
				m_sprBackgroundGlowPC.m_sprScaleY = GFX_SCALE_DEF;
				m_sprBackgroundGlowPC.m_sprOriginX = 0f;
				m_sprBackgroundGlowPC.m_sprOriginY = 0f;
				m_sprBackgroundGlowPC.m_sprX = ((float)GameLibrary.LowLevel.PC_GFX_PARAMS.m_screenBufferWidth - (m_sprBackgroundGlowPC.m_sprScaleX * m_sprBackgroundGlowPC.m_texWidth)) / 2f;
				// The glow stays at Y 0; only the two window copies scroll.
				m_sprBackgroundGlowPC.m_sprY = 0f;
				m_sprBackgroundGlowPC.m_sprZ = POS_Y_END_MAIN_MENU - 1;
			}

			int guiSoftKeysXMargin = 0; //marge horizontale fenêtre

			//==========================================================
			m_guiSoftKeys = new ARKGUISoftkeys(guiSoftKeysXMargin + (int)m_sprBackgroundGlowPC.m_sprX, (int)((float)m_sprBackgroundGlowPC.m_texWidth * m_sprBackgroundGlowPC.m_sprScaleX) - (guiSoftKeysXMargin * 2));
			m_guiSoftKeys.SetScale(ARKGUIComponent.SCALE_SMALLFONT);
			// Runs before m_allAvailableResolutions is read below.
			SFMAGame.GetAvailableDisplayModes(); //exclut certaines résolutions
			m_guiSoftKeys.InitOkCancelApply("[A] " + Poof.TEXTS.GENERAL.TRC_OPTION_OK, null,
											"[B] " + Poof.TEXTS.GENERAL.MENU_BACK, null,
											 "[X] " + Poof.TEXTS.PCONLY.MENU_APPLY, null, ARKGUIComponent.s_resFont, ARKGUIComponent.SOFTKEYS_THICKNESS + 4);

			// Centres the bar 12 pixels above the bottom: center Y = buffer height - bar height /
			// 2 - 12.
			m_guiSoftKeys.SetCenterY(GameLibrary.LowLevel.PC_GFX_PARAMS.m_screenBufferHeight - (m_guiSoftKeys.GetHeight() / 2) - 12);


			//==========================================================
			//menu carre sur la fenetre
			m_graphicsMenuPC = new ARKGUIMenu(new Rectangle(0, 0, GameLibrary.LowLevel.PC_GFX_PARAMS.m_screenBufferWidth, GameLibrary.LowLevel.PC_GFX_PARAMS.m_screenBufferHeight - m_guiSoftKeys.GetHeight()), true);

			//-----------
			m_backupResolutionIndex = 0; //important de ne pas toucher à cet index si changement effectué en background avant init menu

			string[] tabFullscreenOnOff = { Poof.TEXTS.GENERAL.MENU_OFF, Poof.TEXTS.GENERAL.MENU_ON };

			// The resolution table holds flat width/height pairs, so {1280, 720, 1920, 1080} gives
			// labels "1280x720" and "1920x1080". A trailing odd value is ignored.
			string[] tabNiceDisplay = new string[SFMAGame.m_allAvailableResolutions.Length / 2];
			for (int i = 0; i < SFMAGame.m_allAvailableResolutions.Length / 2; i++)
			{
				tabNiceDisplay[i] = SFMAGame.m_allAvailableResolutions[i * 2] + "x" + SFMAGame.m_allAvailableResolutions[(i * 2) + 1];

				// The pair matching the current buffer size becomes the backup index; if none
				// matches, it stays 0.
				if (GameLibrary.LowLevel.PC_GFX_PARAMS.m_screenBufferWidth == SFMAGame.m_allAvailableResolutions[i * 2] && GameLibrary.LowLevel.PC_GFX_PARAMS.m_screenBufferHeight == SFMAGame.m_allAvailableResolutions[(i * 2) + 1] )
				{
					m_backupResolutionIndex = i;
				}
			}

			// Keeps the returned component index to address this carousel later.
			MENU_ITEM_RESOLUTION = m_graphicsMenuPC.AddCarousel(Poof.TEXTS.PCONLY.MENU_RESOLUTION, tabNiceDisplay, ARKGUIComponent.s_resFont, ARKGUIComponent.SOFTKEYS_THICKNESS + 4,
												ARKGUIComponent.SCALE_PC_RESOLUTION_FONT_W, ARKGUIComponent.SCALE_PC_RESOLUTION_FONT_H);

			MENU_ITEM_FULLSCREEN = m_graphicsMenuPC.AddCarousel(Poof.TEXTS.PCONLY.MENU_FULLSCREEN, tabFullscreenOnOff, ARKGUIComponent.s_resFont, ARKGUIComponent.SOFTKEYS_THICKNESS + 4,
												ARKGUIComponent.SCALE_PC_RESOLUTION_FONT_W, ARKGUIComponent.SCALE_PC_RESOLUTION_FONT_H);

			//indices de backup pour réinitialiser l'affichage en cas d'annulation
			m_backupFullscreenIndex = (SFMAGame.s_singleton.GetGraphicsPC().IsFullScreen) ? 1 : 0;
			//---------

			m_graphicsMenuPC.CenterMenuY();
			// The carousels start on the backed-up choices, so they show the current resolution
			// and fullscreen mode.
			m_graphicsMenuPC.m_listComponents[MENU_ITEM_RESOLUTION].SetMenuChoice(m_backupResolutionIndex);
			m_graphicsMenuPC.m_listComponents[MENU_ITEM_FULLSCREEN].SetMenuChoice(m_backupFullscreenIndex);
			//---
			m_graphicsMenuPC.SetZ(Z);
			m_guiSoftKeys.SetZ(Z);
		}

		public void CloseGraphicsMenuPC()
		{
			// Releases what InitGraphicsMenuPC created. Every field is dereferenced without
			// checks, so it must not run before that.
			m_graphicsMenuPC.Dispose();
			m_graphicsMenuPC = null;

			m_sprBackgroundPC.Dispose();
			m_sprBackgroundPC = null;

			m_sprBackgroundPC2.Dispose();
			m_sprBackgroundPC2 = null;

			m_sprBackgroundGlowPC.Dispose();
			m_sprBackgroundGlowPC = null;

			m_guiSoftKeys.Dispose();
			m_guiSoftKeys = null;
		}

		//--------------------------------------
		public void DisplayGraphicsMenuPC()
		{
			// Returns early before InitGraphicsMenuPC and after CloseGraphicsMenuPC, since both
			// leave this field null.
			if (m_graphicsMenuPC == null)
				return;

			DisplayBackgroundPC();
			m_graphicsMenuPC.Draw();
			
			// The soft-key bar is hidden while the popup is visible.
			if (!SFMAGame.s_singleton.m_popupTrg.IsVisible)
				m_guiSoftKeys.Draw();
		}

		//--------------------------------------
		public void UpdateGraphicsMenuPC(GameTime gameTime)
		{
			// Does nothing unless the menu exists.
			if (m_graphicsMenuPC == null)
				return;

			UpdateBackgroundPC(gameTime);

			//-------
			m_graphicsMenuPC.ManageInputs();
			m_graphicsMenuPC.Update(gameTime);
			m_guiSoftKeys.Update(gameTime);

			//-------
			int evt = m_graphicsMenuPC.GetLastUserEvent();

			// Any user event starts the blip timer at 5 unless it is already running. The event is
			// then cleared so it is handled once.
			if (evt != ARKGUIComponent.LOCAL_EVT_NONE)
			{
				//joue son 
				if (SFMAGame.m_timerBlipSound <= 0)
					SFMAGame.m_timerBlipSound = 5;

				m_graphicsMenuPC.ResetLastUserEvent();
			}
		}

		/// <summary>
		/// The widest entry rectangle sets the horizontal band. The result is the first entry whose
		/// vertical span, bottom included, contains the mouse, or -1. An empty list gives -1
		/// because the band has width 0.
		/// </summary>
		internal int GetMouseSelection(List<CLASS_FNT> _fnt)
		{
			int i;

			int mouseX = CLASS_GAMEPAD.GetLogicalMouseX();
			int mouseY = CLASS_GAMEPAD.GetLogicalMouseY();
			int left = 0, width = 0;

			for (i = 0; i < _fnt.Count; i++)
			{
				// Only a strictly wider rectangle replaces the band, so on ties the earliest
				// entry's left edge is kept.
				if (width < _fnt[i].GetRectangle().Width)
				{
					left = _fnt[i].GetRectangle().X;
					width = _fnt[i].GetRectangle().Width;
				}
			}

			if (mouseX >= left && mouseX < (left + width))
			{
				for (i = 0; i < _fnt.Count; i++)
				{
					Rectangle r = _fnt[i].GetRectangle();

					if (mouseY >= r.Top && mouseY <= r.Bottom)
						return i;
				}
			}

			return -1;
		}

		public void ManageMouseInput()
		{
			// Reacts only when the mouse moved or its left button is pressed.
			if (CLASS_GAMEPAD.HasMouseMoved() || CLASS_GAMEPAD.IsMouseLeftButtonPressed())
			{
				switch ((TITLE_STATE)m_state)
				{
				}
			}
		}
		//--------------------------------------
	}
	#endregion PC ONLY DATA
}
