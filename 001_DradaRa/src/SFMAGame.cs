/*
 * Drives the whole game on top of MonoGame. It checks Steam, builds the device, camera,
 * post-process, particles and save device, then runs a state machine that swaps one
 * CLASS_GAMECOMPONENT at a time (logo, title, game) according to the value each component returns.
 * Every update scales real frame time by a speed factor that slow-motion and speed-up controls
 * change, under a gauge and a one-second lockout, and hands the unscaled time to a background
 * thread that updates audio. Resolution changes are queued and applied at the start of the next
 * update, which rebuilds a 16:9 render target letterboxed into the real screen. PC settings and
 * key bindings are read from and written to Config.ini, and the class also runs the PC settings
 * and controls-redefinition menus, whose Init method must run before their Update and Display and
 * whose Close releases them. The small static class ARKLocalization sets the font culture.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Threading;
using System.Globalization;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Media;

using GameLibrary.Camera;
using GameLibrary.Effects;
using GameLibrary.LowLevel;
using DradaRa.LOGO;
using DradaRa.TITLE;
using DradaRa.GAME;
using EasyStorage;

using Poof.TEXTS;
using DradaRa.GUI;

using HELLYEAH_Shared;

using RalteRel.Effects;
using RalteRel.LowLevel;
using DradaRa.PCONLY;
using DradaRa.MENUS;

namespace DradaRa
{
	/// <summary>
	/// One instance per process, reachable through s_singleton. Most state is static, so other
	/// classes read the speed factor, camera, audio bank and frame times without holding a
	/// reference to the game.
	/// </summary>
	public class SFMAGame : Game, IDisposable
	{		
		#region Constructor

        /// <summary>
        /// Logical drawing size: everything is laid out in 1280x720, and PrivateRecomputeScreenSize
        /// scales it to the real game buffer through PC_GFX_PARAMS matrices.
        /// </summary>
        public const int BackBufferWidth = 1280;
        public const int BackBufferHeight = 720;
		/// <summary>
		/// Height over width of the logical buffer, 720 / 1280; PrivateRecomputeScreenSize
		/// multiplies the screen width by it to get the game area height.
		/// </summary>
		public const float BackBufferRatio = 0.5625f;
		public const bool DEFAULT_FULLSCREEN = true;

		private const int STEAM_APP_ID = 0;

		private static Color s_bgColor = new Color(0, 12, 56);
		
        public static bool s_SuppressDrawMode = true;
        public static int s_CountSuppress = 0;

		/// <summary>
		/// First state entered by GameComponentInit once initialisation is done.
		/// </summary>
		private const GAME_STATE c_initialGameState = GAME_STATE.LOGO;

		private const float SLOWMO_COOLDOWN = 10;
		/// <summary>
		/// Slow-motion gauge capacity in seconds. A full gauge lasts 5 s at speed level 0 and
		/// refills in 4 s at other levels (see UpdateSlowmoTimer).
		/// </summary>
		private const float SLOWMO_TIMER = 5;
		
		/// <summary>
		/// Seconds a ForceTemporarySpeedFactorOffset lasts before the speed returns to the level it
		/// was taken from.
		/// </summary>
		private const float TEMPORARY_SPEED_TIME = 0.3f;
		
		/// <summary>
		/// Sets the singleton before anything else so CreatePlayerSaveDevice and the static helpers
		/// can reach the instance. When Steam initialisation fails nothing else is created, and
		/// Initialize and Update return at once on isSteamOk.
		/// </summary>
		public SFMAGame()
		{
			s_singleton = this;

			s_speedFactor = 1;
			
			isSteamOk = InitializeSteam();
			
			if (isSteamOk)
			{
				m_graphics = new GraphicsDeviceManager(this);
				// Before the device exists: MonoGame makes a new device when the profile changes
				// (InitializePC), which leaves what was made on the first one without a device.
				m_graphics.GraphicsProfile = GraphicsProfile.HiDef;

				// Content is replaced by the project's own content manager before any load goes
				// through it.
				Content = new CLASS_CONTENTMANAGER(Services, "Content");			
				Content.RootDirectory = "Content";
					
				Window.Title = "Pøöf!";
				
				CLASS_GAMEPAD.Ark_GpadInit(this);
				
				// When more than one process carries the looked-up name, any listed process whose
				// main window title equals this window's title makes this instance clear isSteamOk
				// and call Exit, so Initialize and Update then do nothing.
				Process[] process = Process.GetProcessesByName("POOF");

				if (process.Length > 1)
				{
					for (int i = 0; i < process.Length; i++)
					{
						if (process[i] != Process.GetCurrentProcess() && process[i].MainWindowTitle.CompareTo(Window.Title) == 0)
						{
							isSteamOk = false;
							Exit();
						}
					}
				}
			}
		}
		
		#endregion
		
		#region Fields
		
		public static SFMAGame              s_singleton;
		public static CLASS_CONTENTMANAGER  s_contentGlobal;
		public static GraphicsDevice        s_graphicsDevice;
		public static RenderTarget2D        s_resolveTarget;
		public static Thread                s_threadLoading;
		public static bool                  s_isFiftyHertz;
		
		private SpriteBatch                 m_spriteBatch;
		private GraphicsDeviceManager       m_graphics;
		
		public ARKGUIPopup                  m_popupTrg;
		
		private static Camera2D             s_camera;
		
		private static ARKAUDIO             s_audioBank;
		public  static ArkPostProcess       s_postProcessShader;
		
		/// <summary>
		/// Multiplier applied to real frame time each update to give m_elapsedTimeMagneto. It is
		/// normally one of s_differentSpeeds, but ForceSpeedFactor(float) and
		/// ForceTemporarySpeedFactorOffset can set any value.
		/// </summary>
		private static float                s_speedFactor;
		/// <summary>
		/// Speed levels by index: 0 is slow motion at 0.3, 1 is normal, and 2 and 3 are faster
		/// levels that IncSpeedFactor gates behind upgrades.
		/// </summary>
		private static float[]				s_differentSpeeds = new float[] { 0.3f, 1f, 1.25f, 1.5f };
		private static float				s_playerSlowMoSpeed = 0.65f;
		
		/// <summary>
		/// While true, SetSlowmo (except its return from level 0), IncSpeedFactor and
		/// DecSpeedFactor refuse to change the level. InitState sets it for every state and only
		/// the GAME state clears it.
		/// </summary>
		private static bool 				s_forcedSpeedFactor;
		private static int 					s_currentSpeedIdx;
		
		/// <summary>
		/// Remaining slow-motion gauge in seconds, kept between 0 and SLOWMO_TIMER.
		/// </summary>
		private static float				s_slowmoTimer;
		
		/// <summary>
		/// Level restored when a temporary speed offset expires.
		/// </summary>
		private static int					s_prevSpeedFactorIdx;
		/// <summary>
		/// Seconds left on a temporary offset; while it is above zero the gauge neither drains nor
		/// refills.
		/// </summary>
		private static float				s_timerTemporarySpeed;
		/// <summary>
		/// Counts down in real seconds in UpdateTimer; every level change sets it to 1, so two
		/// changes are at least one real second apart whatever the speed.
		/// </summary>
		private static float				s_timerSinceLastSpeedChange; //to avoid too much quick changes		
		
		/// <summary>
		/// Particle generator started on entering slow motion; it is killed on leaving, and its
		/// presence stops a second one from being started.
		/// </summary>
		CLASS_GEN							m_genSlowmo;
		
		/// <summary>
		/// Real, unscaled duration of the current frame, set by UpdateTimer at the start of each
		/// update.
		/// </summary>
		private static TimeSpan             s_frameElapsedTimeSpan;
		private static float                s_frameElapsedTime;

		public 	static CLASS_PARTICULE      s_partGlobal;
		public  static CLASS_PARTICULE      s_partLocal;
        public  static bool                 s_updateParticules;
        public  static bool                 s_displayParticules;

		private CLASS_GAMECOMPONENT         m_curGameComponent;
		private GAME_STATE                  m_curGameState;
		private SFMAMenuManager             m_menuManager;
		
		/// <summary>
		/// Scaled frame time (real time times s_speedFactor) used by components, particles and the
		/// z-sort; exposed as ElapsedTime.
		/// </summary>
		private static float                m_elapsedTimeMagneto;
		
		private static Save.SaveGameWorldData s_worldSave;
		/// <summary>
		/// Set once World.txt was found on load or written by a save.
		/// </summary>
		private bool                        m_worldSaveExists;
		
		private CLASS_SPR                   m_sprDummyPath;
		private CLASS_PATH                  m_pathTest;
		
		public ARKGUIFakeButtonsLayout      m_fakeButtonsLayout = new ARKGUIFakeButtonsLayout();
		
		/// <summary>
		/// Countdown set to 5 when a popup, menu or button layout reports a user event;
		/// ManageAllInputs lowers it, and it is only rearmed once it is no longer positive.
		/// </summary>
		public static int                   m_timerBlipSound = 0;

		#endregion

		#region Properties

		public static Camera2D				Camera 
		{
			get { return s_camera; }
		}

		public static ARKAUDIO				AudioBank 
		{
			get { return s_audioBank; }
		}
		
		public static PlayerSaveDevice		SaveDevice
      	{ 
			get { return s_saveDevice; }
		}		

		public static float					SpeedFactor 
		{
			get { return s_speedFactor; }
		}
		
		public static float					PlayerSlowmoSpeed
		{
			get { return s_playerSlowMoSpeed; }
		}
		
		public static int					SpeedFactorIndex 
		{
			get { return s_currentSpeedIdx; }
		}
		
		public static float					SlowMoTimer
		{
			get { return s_slowmoTimer; }
		}
		
		/// <summary>
		/// Gauge fill as a fraction: 2.5 s left gives 0.5. Entering slow motion from level 1 needs
		/// at least 0.2, which is one second of gauge.
		/// </summary>
		public static float					SlowMoPercentage
		{
			get { return s_slowmoTimer / SLOWMO_TIMER; }
		}
		
        public static TimeSpan              FrameElapsedTimeSpan 
		{
            get { return s_frameElapsedTimeSpan; }
        }

        public static float                 FrameElapsedTime 
		{
            get { return s_frameElapsedTime; }
        }
		
		public SpriteBatch                  SpriteBatch 
		{
            get { return m_spriteBatch; }
        }

        public CLASS_GAMECOMPONENT          CurrentGameComponent 
		{
            get { return m_curGameComponent; }
        }
		
        public SFMAMenuManager              MenuManager 
		{
            get { return m_menuManager; }
        }
		
		public static float                 ElapsedTime
		{
			get { return m_elapsedTimeMagneto; }
		}
		
		public static Save.SaveGameWorldData WorldSave
		{
			get { return s_worldSave; }
		}

		#endregion

		#region Methods		
		
		protected override void Initialize()
		{
			if (!isSteamOk)
				return;

			// Runs first because it loads Config.ini, chooses the requested resolution and builds
			// BlackTexture2D, which later steps and the first update rely on.
			InitializePC();

			// Create spritebatch
			m_spriteBatch = new SpriteBatch(GraphicsDevice);
			
			// Needs s_singleton from the constructor, because the save device is added to this
			// game's Components.
			CreatePlayerSaveDevice(PlayerIndex.One);
			
			s_camera = new Camera2D(this, false);
			s_camera.SetViewport(BackBufferWidth, BackBufferHeight);
			s_camera.Scale = 1;
			Components.Add(s_camera);
			
            // Created at the logical 1280x720 size. PrivateRecomputeScreenSize replaces it with
            // one sized to the game buffer when a mode change is applied, and the first update
            // always goes through PrivateUpdateResolution because m_newResolution starts true.
            s_resolveTarget = new RenderTarget2D(GraphicsDevice, BackBufferWidth, BackBufferHeight, false, SurfaceFormat.Color, DepthFormat.Depth24Stencil8);
			
			// The post-process keeps this target; ChangeResolveTarget swaps it when the resolution
			// changes.
			s_postProcessShader = new ArkPostProcess(this, s_resolveTarget);
			
			CLASS_SPR.Ark_SprInitCustomRenderStates(BackBufferWidth, BackBufferHeight, GraphicsDevice);
			
			CLASS_MOD_TRANSITION.Mod_FadeInit(this, Content, m_spriteBatch, BackBufferWidth, BackBufferHeight);		
			CLASS_MOD_TRANSITION.Mod_TransInit(this, Content, m_spriteBatch, 6);			
			
			CLASS_TOOLS.Ark_ToolsRandomInit();
			
			CLASS_ZSORT.Ark_ZSortInit(s_postProcessShader);
			
			CLASS_FNT.m_fntCulture = CultureInfo.CurrentCulture;
			
			BigFileContentReader.Initialize();

			Components.Add(CLASS_GAMEPAD.m_gpad);
						
			ARKGUIComponent.Init(Content, m_spriteBatch);
			m_popupTrg = new ARKGUIPopup();
			// This one popup is shared by the controls and settings menus and by anything that
			// uses ARKGUIPopup.DefaultPopup.
			ARKGUIPopup.DefaultPopup = m_popupTrg;
			
			InitSpritesPC();
			
			CLASS_PARTICULE.Ark_PartInit(2000);
			s_updateParticules = true;
			s_displayParticules = true;
			
			s_isFiftyHertz = false;
			// True only when the display mode height is 576.
			s_isFiftyHertz = (GraphicsDevice.DisplayMode.Height == 576);

			base.Initialize();
						
			// Runs after base.Initialize, so the components added above are initialised before the
			// first state is built.
			GameInit();
		}
		
		/// <summary>
		/// m_tester chooses between a path playback test, which moves one sprite along a loaded
		/// path, and the normal start with the logo state and PC mouse setup. GameUpdate and
		/// GameDisplay check the same value to run the matching branch.
		/// </summary>
		protected void GameInit()
		{
			if (m_tester == TESTER.ERIC)
			{				
				m_sprDummyPath = new CLASS_SPR("GAME/dum2", Content, m_spriteBatch);
				m_sprDummyPath.m_gphX = 200;
				m_sprDummyPath.m_gphY = 100;
				m_sprDummyPath.m_gphZ = 10;

				m_pathTest = new CLASS_PATH();
				m_pathTest.Ark_PthInit(200);
				m_pathTest.Ark_PthLoad("Path/tstpath1.wiipath", Content);	
				// Handle of the running path, passed to every path call in GameUpdate and
				// GameDisplay.
				m_tstPath = m_pathTest.Ark_PthStartSim (0, 64);
			}
			else
			{
				GameComponentInit();
    			PCMouseInit();
			}
		}
		
		private void PCMouseInit()
		{
			CLASS_GAMEPAD.ShowCursorPC (true);
			CLASS_GAMEPAD.ForceRelativeMouseMode (false);
		}
		
		private void GameComponentInit()
		{
            // The gauge starts full.
            s_slowmoTimer = SLOWMO_TIMER;

            m_curGameComponent = null;
            m_curGameState = GAME_STATE.NONE;

            // m_curGameState is NONE first, so EndState, called inside InitState, finds a defined
            // state and a null component with nothing to dispose.
            InitState(c_initialGameState);

            // InitState only loads content; this first component's Initialize is called here.
            m_curGameComponent.Initialize();
		}
		
        /// <summary>
        /// Only switches draw suppression: true draws every update, false lets SuppressingDraw skip
        /// four draws out of five. The device's vertical sync is not touched here.
        /// </summary>
        public void SetVSync(bool _on)
        {
            s_SuppressDrawMode = _on;
        }

		protected override void LoadContent()
		{
			// AutoReset: each Set lets the audio loop make one more pass, then the handle closes
			// again by itself.
			m_ThreadWaitHandle = new EventWaitHandle(false, EventResetMode.AutoReset);
			mThread = new Thread(MyThreadProc);
			m_ThreadAlive = true;
			mThread.Start();
			
			// Second content manager, used for the button pictograms in LoadXboxPicto instead of
			// Content.
			s_contentGlobal = new CLASS_CONTENTMANAGER(Services, "Content");
			s_audioBank = new ARKAUDIO(Content);
			
			s_audioBank.LoadSoundBank(SOUND_BANKS.GLOBAL, "Content/GAME/ZONES/0");
			
			// Static copy of the device for code that has no reference to the game.
			s_graphicsDevice = GraphicsDevice;			
			
			CLASS_SPR.Ark_LoadOnSpriteShaders(Content, m_spriteBatch);
			s_postProcessShader.LoadContent();
			
			// Needs s_contentGlobal, created above.
			LoadXboxPicto();
			
			m_menuManager = new SFMAMenuManager();
			m_menuManager.Initialization(this, m_spriteBatch);
		}
		
		/// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// all content.
        /// </summary>
        protected override void UnloadContent()
        {

        }
		
		/// <summary>
		/// Blocking full collection without waiting for finalizers; EndState calls it between two
		/// states.
		/// </summary>
		public static void ForceGarbageCollection()
        {
            GC.Collect();
        }
		
        /// <summary>
        /// Maps each gamepad button code of FNT_SYMBOLE to a pictogram sprite so fonts can draw it
        /// inline. The symbol table is cleared first, so a second call replaces every entry.
        /// </summary>
        private void LoadXboxPicto()
        {
            CLASS_FNT.Ark_FntClearSymbols();
            CLASS_FNT.Ark_FntSetSymbol(new CLASS_SPR("FONTS/PICTO/picto_A", s_contentGlobal, m_spriteBatch), (byte)FNT_SYMBOLE.BUTTON_A);
            CLASS_FNT.Ark_FntSetSymbol(new CLASS_SPR("FONTS/PICTO/picto_B", s_contentGlobal, m_spriteBatch), (byte)FNT_SYMBOLE.BUTTON_B);
            CLASS_FNT.Ark_FntSetSymbol(new CLASS_SPR("FONTS/PICTO/picto_BK", s_contentGlobal, m_spriteBatch), (byte)FNT_SYMBOLE.BUTTON_BK);
            CLASS_FNT.Ark_FntSetSymbol(new CLASS_SPR("FONTS/PICTO/picto_LB", s_contentGlobal, m_spriteBatch), (byte)FNT_SYMBOLE.BUTTON_LB);
            CLASS_FNT.Ark_FntSetSymbol(new CLASS_SPR("FONTS/PICTO/picto_LS", s_contentGlobal, m_spriteBatch), (byte)FNT_SYMBOLE.BUTTON_LS);
            CLASS_FNT.Ark_FntSetSymbol(new CLASS_SPR("FONTS/PICTO/picto_LT", s_contentGlobal, m_spriteBatch), (byte)FNT_SYMBOLE.BUTTON_LT);
            CLASS_FNT.Ark_FntSetSymbol(new CLASS_SPR("FONTS/PICTO/picto_PAD", s_contentGlobal, m_spriteBatch), (byte)FNT_SYMBOLE.BUTTON_PAD);
            CLASS_FNT.Ark_FntSetSymbol(new CLASS_SPR("FONTS/PICTO/picto_RB", s_contentGlobal, m_spriteBatch), (byte)FNT_SYMBOLE.BUTTON_RB);
            CLASS_FNT.Ark_FntSetSymbol(new CLASS_SPR("FONTS/PICTO/picto_RS", s_contentGlobal, m_spriteBatch), (byte)FNT_SYMBOLE.BUTTON_RS);
            CLASS_FNT.Ark_FntSetSymbol(new CLASS_SPR("FONTS/PICTO/picto_RT", s_contentGlobal, m_spriteBatch), (byte)FNT_SYMBOLE.BUTTON_RT);
            CLASS_FNT.Ark_FntSetSymbol(new CLASS_SPR("FONTS/PICTO/picto_ST", s_contentGlobal, m_spriteBatch), (byte)FNT_SYMBOLE.BUTTON_ST);

            CLASS_FNT.Ark_FntSetSymbol(new CLASS_SPR("FONTS/PICTO/picto_X", s_contentGlobal, m_spriteBatch), (byte)FNT_SYMBOLE.BUTTON_X);
            CLASS_FNT.Ark_FntSetSymbol(new CLASS_SPR("FONTS/PICTO/picto_Y", s_contentGlobal, m_spriteBatch), (byte)FNT_SYMBOLE.BUTTON_Y);
			
			CLASS_FNT.Ark_FntSetSymbol(new CLASS_SPR("FONTS/PICTO/picto_RS1", s_contentGlobal, m_spriteBatch), (byte)FNT_SYMBOLE.BUTTON_RS1);
			CLASS_FNT.Ark_FntSetSymbol(new CLASS_SPR("FONTS/PICTO/picto_RS2", s_contentGlobal, m_spriteBatch), (byte)FNT_SYMBOLE.BUTTON_RS2);
			CLASS_FNT.Ark_FntSetSymbol(new CLASS_SPR("FONTS/PICTO/picto_RS3", s_contentGlobal, m_spriteBatch), (byte)FNT_SYMBOLE.BUTTON_RS3);
			CLASS_FNT.Ark_FntSetSymbol(new CLASS_SPR("FONTS/PICTO/picto_RS4", s_contentGlobal, m_spriteBatch), (byte)FNT_SYMBOLE.BUTTON_RS4);
			
			CLASS_FNT.Ark_FntSetSymbol(new CLASS_SPR("FONTS/PICTO/picto_360", s_contentGlobal, m_spriteBatch), (byte)FNT_SYMBOLE.BUTTON_360);
        }

		/// <summary>
		/// Releases the sprite batch, popup, world save, post-process and current component before
		/// MonoGame's own exit handling. The null checks cover a game whose setup stopped early,
		/// such as after a failed Steam check.
		/// </summary>
		protected override void OnExiting(object sender, ExitingEventArgs args)
		{

			if (m_spriteBatch != null)
                m_spriteBatch.Dispose();
            m_spriteBatch = null;

            m_graphics = null;
			
			if (m_popupTrg != null)
				m_popupTrg.Dispose();
			m_popupTrg = null;

			if (s_worldSave != null)
				s_worldSave.Dispose ();
			s_worldSave = null;
			
			if (s_postProcessShader != null)
				s_postProcessShader.Dispose();
			s_postProcessShader = null;
			
			if (m_curGameComponent != null)
				m_curGameComponent.Dispose();
			
			base.OnExiting(sender, args);
		}
		
		public static void PromptForDevice()
		{
			s_saveDevice.PromptForDevice();
		}
		
        private static PlayerSaveDevice s_saveDevice = null;
        private static void saveDevice_SaveCompleted(object sender, FileActionCompletedEventArgs args)
        {

        }

        private static void saveDevice_LoadCompleted(object sender, FileActionCompletedEventArgs args)
        {
			
        }
		
        /// <summary>
        /// Turns saving off and answers Force to the disconnection event; within this class nothing
        /// sets Save.CanSave back.
        /// </summary>
        private static void saveDevice_DeviceDeconnected(object sender, SaveDeviceEventArgs args)
        {
            Save.CanSave = false;
            args.Response = SaveDeviceEventResponse.Force;
        }
		
		#pragma warning disable 219
		
		private int m_tstPath = -1;
		private TESTER m_tester = TESTER.DIM;
		
		/// <summary>
		/// Builds a Steam-backed save device under Saves plus the folder name, adds it to the
		/// game's components so it is updated each frame, and prompts for a device at once. A
		/// cancelled selection prompts again. The folder name always uses PlayerIndex.One; pindx
		/// goes only to the device.
		/// </summary>
		public static void CreatePlayerSaveDevice(PlayerIndex pindx)
        {
            var friendlyName = Path.Combine("Saves", Save.GetFolderName(PlayerIndex.One));
            PlayerSaveDevice sdeviceCREA = new SteamSaveDevice(pindx, 2048 * 1024, friendlyName);
            s_singleton.Components.Add(sdeviceCREA);
            s_saveDevice = sdeviceCREA;

            sdeviceCREA.DeviceSelectorCanceled += delegate(object s, SaveDeviceEventArgs e)
            {
                e.Response = SaveDeviceEventResponse.Prompt;
            };
            sdeviceCREA.DeviceDisconnected += new System.EventHandler<SaveDeviceEventArgs>(saveDevice_DeviceDeconnected);

            s_saveDevice.SaveCompleted += new SaveCompletedEventHandler(saveDevice_SaveCompleted);
            s_saveDevice.LoadCompleted += new LoadCompletedEventHandler(saveDevice_LoadCompleted);
            //Ask to change it
            PromptForDevice();
        }
		
		/// <summary>
		/// Static entry point for other classes; starts an asynchronous world save through the
		/// singleton without quitting.
		/// </summary>
		public static void DoSave()
		{
			s_singleton.DoWorldSave();
		}

		/// <summary>
		/// Always replaces s_worldSave with fresh data first, so a missing device or file leaves
		/// fresh data. When loading throws, World.txt is deleted and s_worldSave keeps whatever it
		/// held at the moment of the exception.
		/// </summary>
		public static void LoadWorldSave()
		{
			s_worldSave = new Save.SaveGameWorldData(0);
			
			if (SaveDevice.IsReady)
			{
				s_singleton.m_worldSaveExists = SaveDevice.FileExists(Save.GetFolderName(CLASS_GAMEPAD.m_gpad.m_gpadPlayerIndex), "World.txt");
				if (s_singleton.m_worldSaveExists) 
				{
				    try
				    {
						SaveDevice.Load(Save.GetFolderName(CLASS_GAMEPAD.m_gpad.m_gpadPlayerIndex), "World.txt", stream =>
						{	
							using (BinaryReader br = new BinaryReader(stream))
							{
								s_worldSave = Save.LoadSaveGameWorldData (br, s_worldSave);
							}							
						});
				    }
				    catch (Exception)
				    {
				        SaveDevice.Delete(Save.NameFromPlayer(CLASS_GAMEPAD.m_gpad.m_gpadPlayerIndex), "World.txt");								
				    }
				}
			}

            // A best score above zero is sent through SteamWrapper.ArkSendScore; lastScoresNumber
            // is passed by reference and not read afterwards.
            int lastScoresNumber = 1;
            if (s_worldSave.m_bestScore > 0) SteamWrapper.ArkSendScore(s_worldSave.m_bestScore, ref lastScoresNumber);
		}

	    #region CheckSaveDevice

	    /// <summary>
	    /// Writes s_worldSave to World.txt asynchronously. When the device is not ready or is busy,
	    /// nothing is written, and with _quit Exit is not called here either.
	    /// </summary>
	    private void DoWorldSave(bool _quit)
	    {
	        FileAction action = null;

	        // Save it out as a binaryWriter for maximum performance
	        if (SaveDevice.IsReady && !SaveDevice.IsBusy)
	        {
	            if (action == null)
	                action = delegate(Stream stream)
	                {
	                    using (BinaryWriter bw = new BinaryWriter(stream))
	                    {
	                        Save.DoSaveGameWorldData(bw, s_worldSave);
	                        m_worldSaveExists = true;
	                        // Stream position after writing: the number of bytes the save took,
	                        // counted from the start of the stream.
	                        s_singleton.lastCloudSaveSize = (int) stream.Position;
	                        if (_quit)
	                        {
	                            // Exit runs from inside the save action, only after the data has
	                            // been written.
	                            Exit();
	                        }
	                    }
	                };

	            SaveDevice.SaveAsync(Save.GetFolderName(CLASS_GAMEPAD.m_gpad.m_gpadPlayerIndex), "World.txt", action);
	        }
	    }

	    private void DoWorldSave()
	    {
	        DoWorldSave(false);
	    }

	    #endregion
		
		#pragma warning restore 219
		
		/// <summary>
		/// Tears down the current state and builds the one for _newState. The speed goes back to
		/// level 1 and is forced there, so slow motion and speed changes stay locked outside GAME,
		/// the only state that unforces it.
		/// </summary>
		private void InitState(GAME_STATE _newState)
		{
			bool killGen = true;
			bool killBoul = true;
			
			s_currentSpeedIdx = 1;
			s_speedFactor = s_differentSpeeds[s_currentSpeedIdx];
			
			
			// The post-process black screen area and the bloom preset 0 are reset so that no
			// effect carries over into the new state.
			ArkPostProcess.m_blackScreenCoord = Vector4.Zero;
			
			s_postProcessShader.ResetSettings(BloomSettings.PresetSettings[0]);
            s_camera.ReInit();

			// killGen and killBoul are both true here, so every particle generator and every
			// particle go away with the old state.
			EndState(killGen, killBoul);
			
			ForceSpeedFactor(1);
			
			
			switch (_newState)
			{
				case GAME_STATE.LOGO:
					m_curGameComponent = new LogoMain(this, m_spriteBatch);
					m_curGameComponent.LoadContent();
					break;

				case GAME_STATE.MAIN_MENU:
					m_curGameComponent = new TitleMain(this, m_spriteBatch);
					m_curGameComponent.LoadContent();
					break;

				case GAME_STATE.GAME:
					UnForceSpeedFactor();
					m_curGameComponent = new GameMain(this, m_spriteBatch);
					m_curGameComponent.LoadContent();
					break;
					
				default:
					break;
			}
			
			// Added as a game component so MonoGame updates and draws it along with the other
			// components.
			Components.Add(m_curGameComponent);
			m_curGameState = _newState;

			CLASS_SPR.m_sprEftStopAll = false;
			
			// GAME starts without the black fade and transition-in that the logo and title states
			// get.
			if (m_curGameState != GAME_STATE.GAME)
			{
				CLASS_MOD_TRANSITION.Mod_FadeStartFadeInBlack(20);
				CLASS_MOD_TRANSITION.Mod_TransStartTransIn(60);
			}
			
		}
		
		/// <summary>
		/// Stops vibration, particles and camera shake from the old state. It then disposes the
		/// component and forces a full collection, so the old state's resources are freed before
		/// the next state loads.
		/// </summary>
		private void EndState(bool _killGen, bool _killBoul)
		{
            if (CLASS_GAMEPAD.m_gpad != null)
                CLASS_GAMEPAD.m_gpad.StopVibrate();

			if (_killGen)
				CLASS_PARTICULE.Ark_PartKillAllGeneratorAllGoups();
			
			if (_killBoul)
				CLASS_PARTICULE.Ark_PartKillAllBouletteAllGroups();
			
			s_camera.m_camEftShakeOn = false;
			
			GAME_STATE prevGameState = m_curGameState;	
			
			CLASS_GAMEPAD.m_gpad.ResetPadAnalogLimit();
			
			// Removed from Components before Dispose, so MonoGame no longer updates or draws the
			// component being torn down.
			Components.Remove(m_curGameComponent);
			if (m_curGameComponent != null)
				m_curGameComponent.Dispose();
			
			m_curGameComponent = null;
			
			// No wait for finalizers: on MonoGame a graphics resource's finalizer waits for this thread.
			ForceGarbageCollection();
			
			// Stays NONE until InitState stores the new state.
			m_curGameState = GAME_STATE.NONE;
		}
		
		/// <summary>
		/// Lets menus set the current component's return value; CurrentComponentUpdate reads it on
		/// the next update to switch states.
		/// </summary>
		public void SetCurrentComponentReturn(GAME_RETOUR _returnValue)
		{
			m_curGameComponent.SetReturn(_returnValue);
		}
		
		#region Game Update & Draw
		
        /// <summary>
        /// Background audio thread running MyThreadProc.
        /// </summary>
        private Thread mThread;

        private bool m_ThreadAlive;
        /// <summary>
        /// Raised on the main thread in UpdateMusicPlayer and cleared by the audio thread after
        /// each audio update.
        /// </summary>
        private bool m_ThreadUpdateMusicPlayer;
        static EventWaitHandle m_ThreadWaitHandle;

        /// <summary>
        /// Real frame time handed to the audio thread by UpdateMusicPlayer.
        /// </summary>
        float m_LastDT;
		
        static Stopwatch m_stopWatch = new Stopwatch();

        /// <summary>
        /// Result 0 is a normal start and -3 is accepted as offline mode. Any other result exits
        /// the game and returns false, which the constructor stores in isSteamOk.
        /// </summary>
        public bool InitializeSteam()
        {
            int resCode = SteamWrapper.ArkSteamInit(STEAM_APP_ID, STEAM_APP_ID);

            if (resCode == -3)
            {
                IS_STEAM_OFFLINE = true;
            }
            if (resCode != 0 && resCode != -3)
            {
                Exit();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Audio loop. Each time UpdateMusicPlayer signals, it runs one audio update with the last
        /// real frame time and the player position (zero when no game world or player exists), then
        /// blocks on the wait handle. Dispose clears m_ThreadAlive and signals once, so the loop
        /// ends; the handle is then nulled, which stops UpdateMusicPlayer from signalling.
        /// </summary>
        void MyThreadProc()
        {
            while (m_ThreadAlive)
            {
                if (m_ThreadUpdateMusicPlayer)
                {
                    if (s_audioBank != null)
                    {
                        Vector2 playerPos = Vector2.Zero; 
                        // The game, its world or the player can all be missing outside the GAME
                        // state, hence the chain of null checks.
                        if (GameMain.Singleton != null && GameMain.Singleton.World != null && GameMain.Singleton.World.ActorBasePlayer != null && GameMain.Singleton.World.ActorPlayer != null)
                            playerPos = GameMain.Singleton.World.ActorPlayer.Position;
                        
                        s_audioBank.Update(m_LastDT, playerPos);
                    }
                    m_ThreadUpdateMusicPlayer = false;
                }
                m_ThreadWaitHandle.WaitOne();
            }
            m_ThreadWaitHandle = null;
        }



        /// <summary>
        /// _effect is cast to an index into ArkPostProcess.PresetTrans, so the enum order must
        /// match that array.
        /// </summary>
        public static void StartShaderTransition(TriggeredEffects _effect)
        {
            s_postProcessShader.SetTransition(ArkPostProcess.PresetTrans[(int) _effect]);
        }
		
		/// <summary>
		/// Lets the level controls work again; the current speed is left as it is.
		/// </summary>
		public static void UnForceSpeedFactor()
		{
			s_forcedSpeedFactor = false;
		}

        /// <summary>
        /// Forces a level by index into s_differentSpeeds, cancels any temporary offset, and blocks
        /// level changes until UnForceSpeedFactor.
        /// </summary>
        public static void ForceSpeedFactor(int _speedFactorIdx)
        {
			s_timerTemporarySpeed = 0;
            s_forcedSpeedFactor = true;
			
			s_currentSpeedIdx = _speedFactorIdx;
			s_speedFactor = s_differentSpeeds[s_currentSpeedIdx];
        }

        /// <summary>
        /// Forces an arbitrary speed without changing s_currentSpeedIdx, so the index and the speed
        /// can disagree until the next level change.
        /// </summary>
        public static void ForceSpeedFactor(float _speedFactor)
        {
			s_timerTemporarySpeed = 0;
            s_forcedSpeedFactor = true;
			
			s_speedFactor = _speedFactor;
        }
		
		/// <summary>
		/// Lowers the speed by the offset for TEMPORARY_SPEED_TIME seconds; UpdateSlowmoTimer then
		/// restores s_differentSpeeds at the saved index and unforces. At level 1, an offset of 0.5
		/// gives speed 0.5 for 0.3 s, then 1 again; a negative offset raises the speed.
		/// </summary>
		public static void ForceTemporarySpeedFactorOffset (float _speedFactorOffset)
		{
			s_prevSpeedFactorIdx = s_currentSpeedIdx;
			s_forcedSpeedFactor = true;
			s_speedFactor -= _speedFactorOffset;
			s_timerTemporarySpeed = TEMPORARY_SPEED_TIME;
		}

        /// <summary>
        /// Back to level 1 without touching the forced flag or the slow-motion generator.
        /// </summary>
        public static void ResetSpeedFactor()
        {
			s_currentSpeedIdx = 1;
			s_speedFactor = s_differentSpeeds[s_currentSpeedIdx];
        }
       
        /// <summary>
        /// Toggles slow motion. Nothing happens without the slow-motion upgrade or within one real
        /// second of the last change. From a faster level it drops straight to level 0 when
        /// allowed; from level 0 it returns to level 1. Returns whether the level changed.
        /// </summary>
        public static bool SetSlowmo()
        {
            if (!GameMain.ProgressionUpgradesData.m_upgradeSlowmo)
                return false;

			if (s_timerSinceLastSpeedChange > 0)
				return false;
			
			if (s_currentSpeedIdx > 0 && !s_forcedSpeedFactor)
			{
				// At level 1 the gauge must hold one second (0.2 of 5 s); from levels 2 and 3,
				// slow motion is entered whatever the gauge holds.
				if (SlowMoPercentage >= 0.2f || s_currentSpeedIdx > 1)
				{
					s_currentSpeedIdx = 0;			
					s_speedFactor = s_differentSpeeds[s_currentSpeedIdx];
					
					// The generator starts at 640, 360, the centre of the logical 1280x720 screen,
					// and only if none is running.
					if (s_currentSpeedIdx == 0 && s_singleton.m_genSlowmo == null) 
						s_singleton.m_genSlowmo = s_partLocal.Ark_PartStartGenerator(23, 640f, 360f);
					
					s_timerSinceLastSpeedChange = 1.0f;
					
					return true;
				}
			}
			
			if (s_currentSpeedIdx == 0)//case we failed to go to slowmo because no gauge left
			{
				s_currentSpeedIdx = 1;
				s_speedFactor = s_differentSpeeds[s_currentSpeedIdx];
				s_timerSinceLastSpeedChange = 1.0f;
				return true;
			}
			
			return false;
        }
        /// <summary>
        /// Raises the level by one. Going from 0 to 1 is always allowed, 1 to 2 needs the speed2
        /// upgrade and 2 to 3 the speed3 upgrade. It refuses while the speed is forced, within the
        /// one-second lockout or at the top level. Leaving slow motion fades out and kills the
        /// slow-motion generator.
        /// </summary>
        public static bool IncSpeedFactor()
        {
			if (s_currentSpeedIdx < s_differentSpeeds.Length - 1 
				&& !s_forcedSpeedFactor 
				&& s_timerSinceLastSpeedChange <= 0
				&& (s_currentSpeedIdx == 0 || (s_currentSpeedIdx == 1 && GameMain.ProgressionUpgradesData.m_upgradeSpeed2) || (s_currentSpeedIdx == 2 && GameMain.ProgressionUpgradesData.m_upgradeSpeed3)))
			{
				s_currentSpeedIdx++;

				s_speedFactor = s_differentSpeeds[s_currentSpeedIdx];
				if (s_singleton.m_genSlowmo != null)
				{
					// The generator is faded and killed only if its handler is still 23, the kind
					// started for slow motion; the reference is dropped either way.
					if (s_singleton.m_genSlowmo.m_genHandler == 23)
					{
						s_singleton.m_genSlowmo.Ark_GenFadeOutAllBouletteRef(SLOWMO_COOLDOWN, SLOWMO_COOLDOWN, 0.1f);
						s_singleton.m_genSlowmo.Ark_GenKill();
					}
					
					s_singleton.m_genSlowmo = null;
				}
				
				s_timerSinceLastSpeedChange = 1.0f;
				
				return true;
			}
			return false;
        }
        /// <summary>
        /// Lowers the level by one under the same lockout and forced rules. Going from 1 to 0 needs
        /// the slow-motion upgrade and at least 20% gauge; from 2 or 3 the gauge is not checked, so
        /// level 3 steps to 2 even with an empty gauge.
        /// </summary>
        public static bool DecSpeedFactor()
        {
			if (s_timerSinceLastSpeedChange <= 0 && s_currentSpeedIdx > 0 && !s_forcedSpeedFactor)
			{
				if (SlowMoPercentage >= 0.2f || s_currentSpeedIdx > 1)
				{
					if(s_currentSpeedIdx > 1 || (s_currentSpeedIdx == 1 && GameMain.ProgressionUpgradesData.m_upgradeSlowmo))
					{
					    s_currentSpeedIdx--;
						s_speedFactor = s_differentSpeeds[s_currentSpeedIdx];
						
						if (s_currentSpeedIdx == 0 && s_singleton.m_genSlowmo == null)
							s_singleton.m_genSlowmo = s_partLocal.Ark_PartStartGenerator(23, 640f, 360f);

						//prevent from doubleclics
						s_timerSinceLastSpeedChange = 1.0f;
						
						return true;
					}
				}
			}
			
			return false;
        }
		
		/// <summary>
		/// Refills the gauge and removes the slow-motion generator without changing the speed
		/// level.
		/// </summary>
		public static void ReInitSlowmo()
		{
			s_slowmoTimer = SLOWMO_TIMER;
			
			if (s_singleton.m_genSlowmo != null)
			{
				if (s_singleton.m_genSlowmo.m_genHandler == 23)
					s_singleton.m_genSlowmo.Ark_GenKill();
					
				s_singleton.m_genSlowmo = null;
			}
		}
		
		/// <summary>
		/// Called once per update with real frame time. A running temporary offset counts down
		/// first and, when it ends, restores the saved level. Otherwise, with the menu closed, the
		/// gauge drains at one second per second at level 0 and refills at 1.25 per second at other
		/// levels, capped at SLOWMO_TIMER. This method does not change the level when the gauge
		/// reaches zero.
		/// </summary>
		private static void UpdateSlowmoTimer(float _elapsed)
		{
			if (s_timerTemporarySpeed > 0)
			{
				s_timerTemporarySpeed -= _elapsed;
				if (s_timerTemporarySpeed <= 0)
				{
					s_speedFactor = s_differentSpeeds[s_prevSpeedFactorIdx];
					s_forcedSpeedFactor = false;
					s_timerTemporarySpeed = 0;
				}
			}
			else if (!s_singleton.MenuManager.IsActive)
			{
				if (s_currentSpeedIdx == 0 && s_slowmoTimer > 0)
				{
					s_slowmoTimer -= _elapsed;
				}
				else if (s_currentSpeedIdx > 0 && s_slowmoTimer < SLOWMO_TIMER)
				{
					s_slowmoTimer += _elapsed / 0.8f;
					if (s_slowmoTimer > SLOWMO_TIMER)
						s_slowmoTimer = SLOWMO_TIMER;
				}
			}
		}

		// This function is called by the 'Update' overriden-function, when it is called by 'Run()'
		protected override void Update(GameTime gameTime)
		{
			// The order matters: the timer runs first so every later step sees this frame's times;
			// the audio thread is woken with the same frame; path and particle code get the real
			// frame time.
			if (!isSteamOk)
                return;

            SteamWrapper.ArkSteamUpdate();

			//Update game timer
			UpdateTimer(gameTime);
		
            // ElapsedTime is the scaled time; UpdateMusicPlayer divides the speed back out.
            UpdateMusicPlayer(ElapsedTime);
			
			CLASS_PATH.m_pthFrameTimeRef = s_frameElapsedTime;
			CLASS_PARTICULE.m_partFrameTimeRef = s_frameElapsedTime;

			s_postProcessShader.Update(s_frameElapsedTime);


            // GameUpdate returns -1 on a frame that applied a mode change and 0 otherwise. On -1,
            // particles and components still update, but SuppressingDraw is skipped.
            int gameUpdateReturn = GameUpdate(m_elapsedTimeMagneto, gameTime);
            if (gameUpdateReturn < -1) return;

            // Particles freeze while the menu manager is active.
            if (!m_menuManager.IsActive && s_updateParticules)
            {
                UpdateParticules(m_elapsedTimeMagneto);
            }
					
		    base.Update(gameTime);

            if (gameUpdateReturn < 0) return;

            SuppressingDraw();
		}
		
        private void UpdateParticules(float _elapsed)
        {
            CLASS_PARTICULE.Ark_PartProcessGeneratorAllGroups(_elapsed);
            CLASS_PARTICULE.Ark_PartProcessBouletteAllGroups(_elapsed);
        }
		
		#pragma warning disable 219
		
		/// <summary>
		/// A queued mode change is applied alone on its frame: the rest of the update is skipped
		/// and -1 is returned. In the normal branch the gauge, PC input and popups, the current
		/// component's state switch and the menu manager run in that order.
		/// </summary>
		protected int GameUpdate(float _elapsed, GameTime _gameTime)
        {
			int returnValue = 0;
			
            if (m_tester == TESTER.ERIC)
            {
                if (NewResolutionHandling()) return -1;

				PCSpecificUpdate (_elapsed, _gameTime);
				
				// Holding the back button plays the test path at a quarter of its speed.
				if (CLASS_GAMEPAD.m_gpad.m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_MENU_BACK] != GAMEPAD_STATE.UP)
					m_pathTest.Ark_PthSetSpeedFactor(m_tstPath, 0.25f);
				else
					m_pathTest.Ark_PthSetSpeedFactor(m_tstPath, 1);

                m_pathTest.Ark_PthProcess(m_tstPath, _elapsed);
            }
            else
            { 
				if (NewResolutionHandling()) return -1;
				
				UpdateSlowmoTimer(s_frameElapsedTime);
				PCSpecificUpdate (_elapsed, _gameTime);
				
				CurrentComponentUpdate(_elapsed);

                m_menuManager.Update(s_frameElapsedTime);
            }
			
			return returnValue;
        }
		
        #pragma warning restore 219
		
		/// <summary>
		/// State table driven by the component's Retour. LOGO with VALIDER goes to MAIN_MENU,
		/// MAIN_MENU with GAME_NEW goes to GAME, GAME with EXIT closes Steam and quits, and GAME
		/// with MAIN_MENU goes back to the title. Any other value that is not AUCUN stays set and
		/// nothing changes. The EXIT state quits only when no return is pending.
		/// </summary>
		private void CurrentComponentUpdate(float _elapsed)
		{
			if (m_curGameComponent != null && m_curGameComponent.Retour != GAME_RETOUR.AUCUN)
			{				
				switch (m_curGameState)
				{
					case GAME_STATE.LOGO:
						if (m_curGameComponent.Retour == GAME_RETOUR.VALIDER)
							InitState(GAME_STATE.MAIN_MENU);
						break;
						
					case GAME_STATE.MAIN_MENU:
						if (m_curGameComponent.Retour == GAME_RETOUR.GAME_NEW)
							InitState(GAME_STATE.GAME);
						break;
						
					case GAME_STATE.GAME:
						if (m_curGameComponent.Retour == GAME_RETOUR.EXIT)
                        {
							SteamWrapper.ArkSteamClose ();
							base.Exit ();
						}
						else if (m_curGameComponent.Retour == GAME_RETOUR.MAIN_MENU)
						{
							InitState(GAME_STATE.MAIN_MENU);
						}
						break;
						
					default: break;
				}

				// After a switch, the new component first runs on the next update.
				return;
			}
			
			switch (m_curGameState)
			{
				case GAME_STATE.EXIT:
					SteamWrapper.ArkSteamClose();
					base.Exit();
					break;
			}
		}
		
		/// <summary>
		/// A visible popup whose Update returns false keeps the fake buttons layout from updating
		/// this frame.
		/// </summary>
		private void PCSpecificUpdate(float _elapsed, GameTime _gameTime)
		{
			ManageAllInputs();
			ARKTimerPC.UpdateDeltaTimePC(_gameTime);
			
			if (m_popupTrg.IsVisible)
			{
				int popupEvent = m_popupTrg.GetLastUserEvent();
				if (popupEvent != 0)
				{
					// A reported user event arms the blip countdown at 5 unless it is still
					// running, then the event is cleared so it is reported only once.
					if (m_timerBlipSound <= 0)
						m_timerBlipSound = 5;
					m_popupTrg.ResetLastUserEvent();
				}
				
				if (!m_popupTrg.Update(_gameTime))
					return;
			}
			
			if (m_fakeButtonsLayout.IsEnabled())
			{
				m_fakeButtonsLayout.Update(_gameTime);
				
				int layoutEvent = m_fakeButtonsLayout.GetLastUserEvent();
				if (layoutEvent != 0)
				{
					if (m_timerBlipSound <= 0)
						m_timerBlipSound = 5;
					m_fakeButtonsLayout.ResetLastUserEvent();
				}
			}
		}
		
		/// <summary>
		/// Returns true only on the update that applies a change, so GameUpdate skips everything
		/// else on that frame.
		/// </summary>
		private bool NewResolutionHandling()
		{
			if (m_newResolution)
			{
				PrivateUpdateResolution();
				m_newResolution = false;
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// With s_SuppressDrawMode off, draws are suppressed on four updates out of five: the
		/// counter goes from 1 to 4 with SuppressDraw, and the fifth pass resets it to 0 and lets
		/// Draw run.
		/// </summary>
		private void SuppressingDraw()
		{
			if (!s_SuppressDrawMode)
			{
				s_CountSuppress++;
				if (s_CountSuppress > 4)
				{
					s_CountSuppress = 0;
					return;
				}
				SuppressDraw();
			}
		}
		
		/// <summary>
		/// At 60 updates a second a frame is about 0.0167 s; at slow-motion speed 0.3 the scaled
		/// time is about 0.005 s. The change lockout counts down in real time, so it always lasts
		/// one real second.
		/// </summary>
		private void UpdateTimer(GameTime _gameTime)
		{
			s_frameElapsedTimeSpan = _gameTime.ElapsedGameTime;
			s_frameElapsedTime = (float)_gameTime.ElapsedGameTime.TotalSeconds;
			
			m_elapsedTimeMagneto = s_frameElapsedTime * s_speedFactor;
			
			s_timerSinceLastSpeedChange -= s_frameElapsedTime;
		}
		
		/// <summary>
		/// Divides the scaled time by the current speed to hand the audio thread real time: 0.005 /
		/// 0.3 gives back about 0.0167 s.
		/// </summary>
		private void UpdateMusicPlayer(float _elapsed)
		{
			m_LastDT = _elapsed / SpeedFactor;
			
			if (m_ThreadWaitHandle != null)
			{
				// The flag is raised before Set so the woken thread finds an update pending; once
				// the thread has exited and nulled the handle, no signal is sent.
				m_ThreadUpdateMusicPlayer = true;
				m_ThreadWaitHandle.Set();
			}
		}
		
		#pragma warning disable 168
		
        /// <summary>
        /// The test branch copies the current path key onto the dummy sprite. Otherwise the popup,
        /// the current component and the menu manager queue their drawing, in that order.
        /// </summary>
        protected void GameDisplay(float _elapsed, GameTime _gameTime)
        {
			
            if (m_tester == TESTER.ERIC)  
            {
                m_sprDummyPath.m_gphX = m_pathTest.Ark_PthGetCurKeyCoordX(m_tstPath);                
        		m_sprDummyPath.m_gphY = m_pathTest.Ark_PthGetCurKeyCoordY(m_tstPath);
		        // Rotation accumulates each frame from the key value instead of being set.
		        m_sprDummyPath.m_gphRotation += m_pathTest.Ark_PthGetCurKeyRotZ(m_tstPath);
        		// Alpha lives in the lowest byte of the RGBA value: that byte is cleared, then the
        		// key alpha times 255 is written, so 0.5 gives 127 (0x7F) after truncation.
        		m_sprDummyPath.m_gphRGBAHexa &= 0xffffff00;
		        m_sprDummyPath.m_gphRGBAHexa |= ((uint)(m_pathTest.Ark_PthGetCurKeyAlpha(m_tstPath) * 255) & 255);
        		m_sprDummyPath.m_gphScaleX = m_sprDummyPath.m_gphScaleY = m_pathTest.Ark_PthGetCurKeyScale(m_tstPath);

				if (m_pathTest.Ak_PthGetCurFlipHKey(m_tstPath))
					m_sprDummyPath.m_sprFlg |= FLG_GPH.FLIPH;
				else
					m_sprDummyPath.Ark_SprResetFlg(FLG_GPH.FLIPH);
				
				if (m_pathTest.Ak_PthGetCurFlipVKey(m_tstPath))
					m_sprDummyPath.m_sprFlg |= FLG_GPH.FLIPV;
				else
					m_sprDummyPath.Ark_SprResetFlg(FLG_GPH.FLIPV);
				
				m_sprDummyPath.Ark_SprDisplayToZSort();
            } 
            else
            {
				DrawPopup();

				DrawCurrentGamecomponent(_elapsed, _gameTime);
                m_menuManager.Draw(s_frameElapsedTime);
            }

        }
		#pragma warning restore 168
		
		/// <summary>
		/// The fade and transition modules are updated here, in the draw pass, and only while a
		/// component exists.
		/// </summary>
		private void DrawCurrentGamecomponent(float _elapsed, GameTime _gameTime)
		{
			if (m_curGameComponent != null)
			{
				CLASS_MOD_TRANSITION.m_fadeCurrent.Update(_gameTime);
				CLASS_MOD_TRANSITION.Update();
				
				m_curGameComponent.Display(_elapsed);				
			}
		}

        private void DrawPopup()
        {
            if (m_popupTrg.IsVisible) m_popupTrg.Draw();
        }
		
		/// <summary>
		/// Draws black bands over the letterbox rows above and below the 16:9 game area. On a
		/// 1280x1024 screen the game area is 720 high and m_screenBufferY is 152. The top band
		/// covers rows 0 to 151, and the bottom band starts at 871 with height 153, one row more
		/// than the top one.
		/// </summary>
		private void PCDrawSpecific(GameTime gameTime)
		{
			DrawCursorPC(gameTime);
			
			if (PC_GFX_PARAMS.m_screenBufferY > 0)
			{
				m_spriteBatch.Begin();
				
				Rectangle blackBand = new Rectangle(0, 0, PC_GFX_PARAMS.m_screenBufferWidth, PC_GFX_PARAMS.m_screenBufferY);
				m_spriteBatch.Draw(BlackTexture2D, blackBand, Color.Black);
				
				blackBand.Y = PC_GFX_PARAMS.m_screenBufferHeight - PC_GFX_PARAMS.m_screenBufferY - 1;
				blackBand.Height = PC_GFX_PARAMS.m_screenBufferY + 1;
				m_spriteBatch.Draw(BlackTexture2D, blackBand, Color.Black);
				
				m_spriteBatch.End();
			}
		}
			
		/// <summary>
		/// Components, popup and menus queue sprites into the z-sort during GameDisplay, and
		/// particles and the fade draw next. Ark_ZSortDisplay then receives the scaled time, the
		/// device and the resolve target. The PC cursor and letterbox bands come last.
		/// </summary>
		protected override void Draw(GameTime gameTime)
		{
            GameDisplay(m_elapsedTimeMagneto, gameTime);
			
			if (s_displayParticules)
				CLASS_PARTICULE.ArkPartDisplayAllGroups();
			
			CLASS_MOD_TRANSITION.m_fadeCurrent.Draw(gameTime);			
			
			//Display Sprites
			CLASS_ZSORT.Ark_ZSortDisplay(m_elapsedTimeMagneto, GraphicsDevice, s_resolveTarget);

			PCDrawSpecific (gameTime);

			base.Draw(gameTime);
		}
		
		#endregion
		
		#region Languages
		
		/// <summary>
		/// Indices 0 to 5 select the English, French, German, Spanish, Italian and Japanese
		/// cultures.
		/// </summary>
		private static readonly string[] m_cultureLanguages = { "en-US", "fr-FR", "de-DE", "es-ES", "it-IT", "ja-JP" };
		private static readonly string[] m_steamLanguages = { "english", "french", "german", "spanish", "italian", "japanese" };

		/// <summary>
		/// cultureIndex must be 0 to 5; any other value throws IndexOutOfRangeException. The action
		/// names are rebuilt because the array holds the strings read when it was built, which
		/// would stay in the old language after the culture changes.
		/// </summary>
		private void SetGameLanguage(int cultureIndex)
        {
            CultureInfo newCulture = new CultureInfo(m_cultureLanguages[cultureIndex]);

            GENERAL.Culture = newCulture;
			Poof.TEXTS.PCONLY.Culture = newCulture;
			
			CLASS_GAMEPAD.m_allControlsPC.ACTION_NAME = new string[]
			{
				Poof.TEXTS.PCONLY.ACTION_JUMP,
				Poof.TEXTS.PCONLY.ACTION_CANCEL,
				Poof.TEXTS.PCONLY.ACTION_MOVEUP,
				Poof.TEXTS.PCONLY.ACTION_MOVEDOWN,
				Poof.TEXTS.PCONLY.ACTION_MOVELEFT,
				Poof.TEXTS.PCONLY.ACTION_MOVERIGHT,
				Poof.TEXTS.PCONLY.ACTION_SHOOT,
				Poof.TEXTS.PCONLY.ACTION_AIMUP,
				Poof.TEXTS.PCONLY.ACTION_AIMDOWN,
				Poof.TEXTS.PCONLY.ACTION_AIMLEFT,
				Poof.TEXTS.PCONLY.ACTION_AIMRIGHT,
				Poof.TEXTS.PCONLY.ACTION_WEAPONUP,
                Poof.TEXTS.PCONLY.ACTION_WEAPONDOWN,
                Poof.TEXTS.PCONLY.ACTION_WEAPONLEFT,
                Poof.TEXTS.PCONLY.ACTION_WEAPONRIGHT,
                Poof.TEXTS.PCONLY.ACTION_DRILL,
                Poof.TEXTS.PCONLY.ACTION_DASH,
                Poof.TEXTS.PCONLY.ACTION_PREVIOUSWEAPON,
                Poof.TEXTS.PCONLY.ACTION_NEXTWEAPON,
                Poof.TEXTS.PCONLY.ACTION_ZOOM,
                Poof.TEXTS.PCONLY.ACTION_OBJECTIVE,
                Poof.TEXTS.PCONLY.ACTION_ACTION,
                Poof.TEXTS.PCONLY.ACTION_MENU,
                Poof.TEXTS.PCONLY.ACTION_WEAPON1,
                Poof.TEXTS.PCONLY.ACTION_WEAPON2,
                Poof.TEXTS.PCONLY.ACTION_WEAPON3
			};
			
            ARKLocalization.SetLibraryLanguage(newCulture);
        }

        #endregion
		
		/// <summary>
		/// Set by InitializeSteam when Steam answered -3.
		/// </summary>
		public static bool IS_STEAM_OFFLINE = false;
		
		/// <summary>
		/// Byte count of the last completed world save; -1 until one completes.
		/// </summary>
		public int lastCloudSaveSize = -1;
	
		/// <summary>
		/// Cleared when Steam initialisation fails or a matching instance is found; Initialize and
		/// Update then do nothing.
		/// </summary>
		public bool isSteamOk = true;
		
		#region PCONLY
		
		/// <summary>
		/// Flat list of width and height pairs filled by GetAvailableDisplayModes.
		/// </summary>
		public  static int[]                m_allAvailableResolutions;
		
		/// <summary>
		/// 1x1 black texture stretched over the letterbox bands.
		/// </summary>
		public 			Texture2D 			BlackTexture2D;

		/// <summary>
		/// Desktop size at start-up, used as the default resolution.
		/// </summary>
		public static 	int 				m_desktopBufferWidth;
		public static 	int					m_desktopBufferHeight;

		/// <summary>
		/// Requested mode, applied by PrivateUpdateResolution on the update after m_newResolution
		/// is set.
		/// </summary>
		public 			int					m_newScreenWidth;
		public 			int					m_newScreenHeight;
		public 			bool				m_newFullscreen;
		/// <summary>
		/// Starts true, so the first update applies the mode chosen from Config.ini or the
		/// defaults.
		/// </summary>
		public static 	bool				m_newResolution = true;
		
		private CLASS_SPR					m_sprMouseCursor;
		private CLASS_SPR					m_sprMouseCrosshair;
		private CLASS_SPR					m_sprBackgroundPC;
		private CLASS_SPR					m_sprBackgroundPC2;
		private CLASS_SPR					m_sprBackgroundGlowPC;
		
		private float						m_yBackgroundPCY;
		
		private int							MENU_ITEM_VIBRA;
		private int							MENU_ITEM_MOUSE_SENSITIVITY;
		
		ARKGUISoftkeys						m_guiSoftKeys;
		
		ARKGUIMenu							m_menuSettings;
		
		private bool						m_withBackgroundBigPC;
		private CLASS_SPR					m_sprBackgroundBigPC;
		
		public 	bool 						m_disposed;
		public 	Thread 						m_threadToAbortIfDisposed;
		
		/// <summary>
		/// Skips the next controls-menu update after an input is captured, so the same press is not
		/// read again as menu input.
		/// </summary>
		private bool						m_skipOneFrameForInputPC;
		/// <summary>
		/// Each of these three flags marks a popup whose answer UpdateControlsMenuPC handles once
		/// it closes: reset to defaults, an input already in use, or a reserved gamepad input.
		/// </summary>
		private bool 						m_resetDefaultPC;
		private bool 						m_alreadyDefinedPC;
		private bool 						m_reservedInputPC;
		private ARKActionInput				m_newInputPC;
		
		private	CLASS_SPR					m_sprKeyboardPC;
		private CLASS_SPR					m_sprMousePC;
		private CLASS_SPR					m_sprPadPC;
		
		private ARKGUIMenu					m_controlsMenuPC;
		
		/// <summary>
		/// True while waiting for the new input for m_redefineKeySelection; m_startRedefineKey
		/// holds listening back until the validate button's timer allows it.
		/// </summary>
		private bool						m_inRedefineKey;
		private bool						m_startRedefineKey;
		private int							m_redefineKeySelection;

		private CLASS_SPR					m_sprBackground; //for input PCONLY
		
		
		#endregion
		
        #region PCONLY Functions
        #pragma warning disable 219
		
		public GraphicsDeviceManager GetGraphicsPC()
		{
			return m_graphics;
		}
		
		/// <summary>
		/// Runs in Initialize before anything else uses the device. It builds the input table and
		/// its localised action names, takes the desktop size as the default, loads Config.ini over
		/// it and sets the device preferences; the new mode itself is applied on the first update.
		/// </summary>
		public void InitializePC()
		{
			InitStorageDevicePC();
			
			CLASS_GAMEPAD.InitControlsPC();
			CLASS_GAMEPAD.m_allControlsPC.ACTION_NAME = new string[]
			{
				Poof.TEXTS.PCONLY.ACTION_JUMP,
				Poof.TEXTS.PCONLY.ACTION_CANCEL,
				Poof.TEXTS.PCONLY.ACTION_MOVEUP,
				Poof.TEXTS.PCONLY.ACTION_MOVEDOWN,
				Poof.TEXTS.PCONLY.ACTION_MOVELEFT,
				Poof.TEXTS.PCONLY.ACTION_MOVERIGHT,
				Poof.TEXTS.PCONLY.ACTION_SHOOT,
				Poof.TEXTS.PCONLY.ACTION_AIMUP,
				Poof.TEXTS.PCONLY.ACTION_AIMDOWN,
				Poof.TEXTS.PCONLY.ACTION_AIMLEFT,
				Poof.TEXTS.PCONLY.ACTION_AIMRIGHT,
				Poof.TEXTS.PCONLY.ACTION_WEAPONUP,
				Poof.TEXTS.PCONLY.ACTION_WEAPONDOWN,
				Poof.TEXTS.PCONLY.ACTION_WEAPONLEFT,
				Poof.TEXTS.PCONLY.ACTION_WEAPONRIGHT,
				Poof.TEXTS.PCONLY.ACTION_DRILL,
				Poof.TEXTS.PCONLY.ACTION_DASH,
				Poof.TEXTS.PCONLY.ACTION_PREVIOUSWEAPON,
				Poof.TEXTS.PCONLY.ACTION_NEXTWEAPON,
				Poof.TEXTS.PCONLY.ACTION_ZOOM,
				Poof.TEXTS.PCONLY.ACTION_OBJECTIVE,
				Poof.TEXTS.PCONLY.ACTION_ACTION,
				Poof.TEXTS.PCONLY.ACTION_MENU,
				Poof.TEXTS.PCONLY.ACTION_WEAPON1,
				Poof.TEXTS.PCONLY.ACTION_WEAPON2,
				Poof.TEXTS.PCONLY.ACTION_WEAPON3
			};
			
			BlackTexture2D = new Texture2D(GraphicsDevice, 1, 1);
			BlackTexture2D.SetData<Color>(new Color[] { Color.Black });
			
			m_desktopBufferWidth = GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Width;
			m_desktopBufferHeight = GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Height;
			
			PC_GFX_PARAMS.m_screenBufferWidth = m_desktopBufferWidth;
			PC_GFX_PARAMS.m_screenBufferHeight = m_desktopBufferHeight;
			
			m_newScreenWidth = m_desktopBufferWidth;
			m_newScreenHeight = m_desktopBufferHeight;
			// Overwritten right away by LoadConfigPC, whose defaults ask for fullscreen.
			m_newFullscreen = m_graphics.IsFullScreen;
			
			LoadConfigPC();
			
			m_graphics.GraphicsProfile = GraphicsProfile.HiDef;
			m_graphics.PreferredDepthStencilFormat = DepthFormat.Depth24Stencil8;
			m_graphics.PreferMultiSampling = true;
			
			Window.AllowUserResizing = false;
			IsMouseVisible = false;
			
			// Draw on every update; see SuppressingDraw.
			SetVSync(true);
		}
		
		public void InitSpritesPC()
		{
			m_sprMouseCursor = ARKGUIComponent.NewSpritePC("PCONLY/CURSORS/CURSOR");
			m_sprMouseCursor.m_sprZ = 1;
			
			m_sprMouseCrosshair = ARKGUIComponent.NewSpritePC("PCONLY/CURSORS/VISEUR");
			
			CLASS_GAMEPAD.InitializeInputGraphics();
		}
		
		/// <summary>
		/// Queues nothing when the cursor is hidden or a pad was the last input. Otherwise it
		/// queues the arrow or the crosshair at the logical mouse position, moved up and left by 8,
		/// 3 for the arrow and by 32, 32 for the crosshair.
		/// </summary>
		public void DrawCursorPC(GameTime gameTime)
		{
			if (!CLASS_GAMEPAD.m_showCursorPC)
				return;
			
			if (CLASS_GAMEPAD.GetLastUsedPad() != -1)
				return;
			
			if (CLASS_GAMEPAD.m_cursorArrow)
			{
				m_sprMouseCursor.m_sprX = CLASS_GAMEPAD.GetLogicalMouseX() - 8;
				m_sprMouseCursor.m_sprY = CLASS_GAMEPAD.GetLogicalMouseY() - 3;
				m_sprMouseCursor.Ark_SprDisplayToZSort();
				return;
			}
			
			m_sprMouseCrosshair.m_sprX = CLASS_GAMEPAD.GetLogicalMouseX() - 32;
			m_sprMouseCrosshair.m_sprY = CLASS_GAMEPAD.GetLogicalMouseY() - 32;
			m_sprMouseCrosshair.Ark_SprDisplayToZSort();
		}

		/// <summary>
		/// Makes two passes over the adapter modes: one counts the valid sizes, the other fills the
		/// array. Valid 1280x720 and 1920x1080 modes give { 1280, 720, 1920, 1080 }, and a size the
		/// adapter lists more than once appears more than once.
		/// </summary>
		public static void GetAvailableDisplayModes()
		{
			int nb = 0;
			foreach (DisplayMode mode in GraphicsAdapter.DefaultAdapter.SupportedDisplayModes)
			{
				if (IsValidResolution(mode.Width, mode.Height))
					++ nb;
			}
			
			m_allAvailableResolutions = new int[nb*2];
			
			nb = 0;
			foreach (DisplayMode mode in GraphicsAdapter.DefaultAdapter.SupportedDisplayModes)
			{
				if (IsValidResolution(mode.Width, mode.Height))
				{
					m_allAvailableResolutions[nb++] = mode.Width;
					m_allAvailableResolutions[nb++] = mode.Height;
				}
			}
		}

		/// <summary>
		/// Exact width and height match against any adapter mode; the refresh rate and format are
		/// not compared.
		/// </summary>
		public static bool IsDisplayModeSupported(int width, int height)
		{
			foreach (DisplayMode mode in GraphicsAdapter.DefaultAdapter.SupportedDisplayModes)
			{
				if (width == mode.Width && height == mode.Height)
				{
					return true;
				}
			}
			return false;
		}
		
		/// <summary>
		/// Only queues the request; it takes effect at the start of the next update.
		/// </summary>
		public void ChangeResolution(int width, int height, bool fullscreen)
		{
			m_newScreenWidth = width;
			m_newScreenHeight = height;
			m_newFullscreen = fullscreen;
			
			m_newResolution = true;
		}
		
		/// <summary>
		/// Applies the queued mode only when it differs from the device's preferred size or
		/// fullscreen flag. It then recomputes the letterbox and saves the config, so the size
		/// obtained is what gets stored.
		/// </summary>
		private void PrivateUpdateResolution()
		{
			bool needChange = false;
			if (m_newScreenWidth != m_graphics.PreferredBackBufferWidth || m_newScreenHeight != m_graphics.PreferredBackBufferHeight || m_newFullscreen != m_graphics.IsFullScreen)
			{
				m_graphics.PreferredBackBufferWidth = m_newScreenWidth;
				m_graphics.PreferredBackBufferHeight = m_newScreenHeight;
				m_graphics.IsFullScreen = m_newFullscreen;
				needChange = true;
			}
			
			if (needChange)
			{
				CLASS_GAMEPAD.m_skipMouseChangePC = true;				
				m_graphics.SynchronizeWithVerticalRetrace = true;
				// MonoGame sizes only a window that is not fullscreen (fullscreen is a request to the
				// window manager, unanswered without one), so the window is sized first.
				Window.EndScreenDeviceChange(Window.ScreenDeviceName, m_newScreenWidth, m_newScreenHeight);
				Window.BeginScreenDeviceChange(m_newFullscreen);
				Window.EndScreenDeviceChange(Window.ScreenDeviceName, m_newScreenWidth, m_newScreenHeight);
				m_graphics.ApplyChanges();
				
				PrivateRecomputeScreenSize();

				SaveConfigPC();
			}
		}
		
		/// <summary>
		/// Reads the real screen size (the back buffer in fullscreen, the window client area
		/// otherwise) and fits a 16:9 game area to its full width. On 1920x1200 the game area is
		/// 1920x1080, m_screenBufferY is 60, the scale is 1.5 on both axes, and the translation
		/// moves everything down 60. m_newScreenWidth and m_newScreenHeight are overwritten with
		/// the real size.
		/// </summary>
		public void PrivateRecomputeScreenSize()
		{
			if (m_graphics.IsFullScreen)
			{
                m_newScreenWidth = PC_GFX_PARAMS.m_screenBufferWidth = GraphicsDevice.PresentationParameters.BackBufferWidth;
                m_newScreenHeight = PC_GFX_PARAMS.m_screenBufferHeight = GraphicsDevice.PresentationParameters.BackBufferHeight;
			}
			else
			{            
                m_newScreenWidth = PC_GFX_PARAMS.m_screenBufferWidth = Window.ClientBounds.Width;
                m_newScreenHeight = PC_GFX_PARAMS.m_screenBufferHeight = Window.ClientBounds.Height;
			}
			
			PC_GFX_PARAMS.m_gameBufferWidth = PC_GFX_PARAMS.m_screenBufferWidth;
			
			//We always keep 16/9 ratio exact (good for consoles)
			PC_GFX_PARAMS.m_gameBufferHeight = (int)(BackBufferRatio * PC_GFX_PARAMS.m_screenBufferWidth);				
			
			// Half the leftover height; on a screen wider than 16:9 it goes negative and
			// PCDrawSpecific draws no bands.
			PC_GFX_PARAMS.m_screenBufferY = (PC_GFX_PARAMS.m_screenBufferHeight - PC_GFX_PARAMS.m_gameBufferHeight) / 2;
			
			PC_GFX_PARAMS.m_matrixScale = Matrix.CreateScale(PC_GFX_PARAMS.m_gameBufferWidth / (float)BackBufferWidth, PC_GFX_PARAMS.m_gameBufferHeight / (float)BackBufferHeight, 1f);
			PC_GFX_PARAMS.m_matrixTranslation = Matrix.CreateTranslation(0, PC_GFX_PARAMS.m_screenBufferY, 0f);
			PC_GFX_PARAMS.m_matrixFull = PC_GFX_PARAMS.m_matrixScale * PC_GFX_PARAMS.m_matrixTranslation;

			
			
			// The old target is disposed only after the post-process holds the new one.
			RenderTarget2D trgOld = s_resolveTarget;
			s_resolveTarget = new RenderTarget2D(GraphicsDevice, PC_GFX_PARAMS.m_gameBufferWidth, PC_GFX_PARAMS.m_gameBufferHeight, false, SurfaceFormat.Color, DepthFormat.Depth24Stencil8, 0, RenderTargetUsage.DiscardContents);
			s_postProcessShader.ChangeResolveTarget(s_resolveTarget);

			if (trgOld != null)
				trgOld.Dispose();
			
			// The distortion map follows the game buffer size.
			CLASS_SPR.CreateDistortMap(PC_GFX_PARAMS.m_gameBufferWidth, PC_GFX_PARAMS.m_gameBufferHeight, GraphicsDevice);
		}

		/// <summary>
		/// The fullscreen key flips the current device state and is ignored while a change is
		/// already queued.
		/// </summary>
		private void ManageAllInputs()
		{
			if (m_timerBlipSound > 0)
				m_timerBlipSound -= ARKTimerPC.m_deltaTime;

			CLASS_GAMEPAD.UpdateControlsPC(IsActive);
			
			if (!m_newResolution && CLASS_GAMEPAD.IsFullscreenKeysPressed())
			{
				m_newFullscreen = !m_graphics.IsFullScreen;
				m_newResolution = true;
			}
		}

		/// <summary>
		/// Runs the selector synchronously for player one: End is called right after Begin.
		/// </summary>
		public static void InitStorageDevicePC()
		{
			IAsyncResult result = StorageDevice.BeginShowSelector(PlayerIndex.One, null, null);
			m_storageDevicePC = StorageDevice.EndShowSelector(result);
		}
		
		/// <summary>
		/// Blocks until the container opens. Callers own the returned container and dispose it, as
		/// LoadConfigPC and SaveConfigPC do.
		/// </summary>
		public static StorageContainer GetStorageContainerPC()
		{
			IAsyncResult result = m_storageDevicePC.BeginOpenContainer(Save.GetFolderName(PlayerIndex.One), null, null);
			result.AsyncWaitHandle.WaitOne();
			StorageContainer container = m_storageDevicePC.EndOpenContainer(result);
			result.AsyncWaitHandle.Close();
			return container;
		}
		
		#pragma warning disable 414
		public static StorageDevice m_storageDevicePC;	
		#pragma warning restore 414
		
		/// <summary>
		/// Accepts widths from 1024 to 1920 inclusive, except widths 1152, 1440 and 1776 and the
		/// exact size 1600x1200; the height matters only in that last case. 1366x768 passes;
		/// 1440x900 and 800x600 do not.
		/// </summary>
		public static bool IsValidResolution(int width, int height)
		{
			if (width < 1024)
				return false;
			
			if (width > 1920)
				return false;
			
			if (width == 1600 && height == 1200)
				return false;
			
			if (width == 1152)
				return false;
			
			if (width == 1776)
				return false;
			
			if (width == 1440)
				return false;
			
			return true;
		}
		
		/// <summary>
		/// The default is the desktop size in fullscreen. If that size is invalid, it takes the
		/// widest listed mode whose aspect ratio, rounded to three decimals, equals the desktop's;
		/// then 1280x720 if the adapter supports it; then the first listed mode. With no valid mode
		/// at all the game exits. A 2560x1440 desktop (1.778) is too wide, so a listed 1920x1080
		/// (1.778) is chosen.
		/// </summary>
		public void ResetDefaultParameters()
		{
			m_newScreenWidth = m_desktopBufferWidth;
			m_newScreenHeight = m_desktopBufferHeight;
			m_newFullscreen = true;

			if (!IsValidResolution(m_newScreenWidth, m_newScreenHeight))
			{
				GetAvailableDisplayModes();
				
				if (m_allAvailableResolutions.Length < 2)
				{
					Exit();
					return;
				}
				
				int scoreWidth = 0;
				int scoreIdx = -1;
				
				float ratioScreen = (float)System.Math.Round((double)((float)m_desktopBufferWidth / (float)m_desktopBufferHeight), 3);
				
				for (int i = 0; i+1 < m_allAvailableResolutions.Length; i += 2)
				{
					// Only strictly wider candidates are tested, so among equal widths the first
					// listed wins.
					if (m_allAvailableResolutions[i] > scoreWidth)
					{
						float ratioWidth = (float)((float)m_allAvailableResolutions[i] / (float)m_allAvailableResolutions[i+1]);
						ratioWidth = (float)System.Math.Round(ratioWidth, 3);
						
						if (ratioScreen == ratioWidth)
						{
							scoreWidth = m_allAvailableResolutions[i];
							scoreIdx = i;
						}
					}
				}

				if (scoreIdx > -1)
				{
					m_newScreenWidth = m_allAvailableResolutions[scoreIdx];
					m_newScreenHeight = m_allAvailableResolutions[scoreIdx+1];
					return;
				}
				
				if (IsDisplayModeSupported(BackBufferWidth, BackBufferHeight))
				{
					m_newScreenWidth = BackBufferWidth;
					m_newScreenHeight = BackBufferHeight;
					return;
				}
				
				m_newScreenWidth = m_allAvailableResolutions[0];
				m_newScreenHeight = m_allAvailableResolutions[1];
			}
		}
		
		#pragma warning restore 219
        #endregion
        #region PCONLY Configuration Methods (i.e. Load/Save Files, Get Storage, etc)
        #pragma warning disable 219
        #pragma warning disable 780
        #pragma warning disable 66
        #pragma warning disable 168
		
		/// <summary>
		/// Defaults are set first and each key is read in its own try, so a missing group, a
		/// missing key or a bad value leaves only that value at its default. The groups are read in
		/// the order SETTINGS, GRAPHICS, CONTROLS; the requested resolution is applied later by the
		/// update loop.
		/// </summary>
		public void LoadConfigPC()
		{
			EasyConfig.ConfigFile ini;
			StorageContainer fileStorage = GetStorageContainerPC();
			string filename = "Config.ini";
			
			ResetDefaultParameters();
			
			CLASS_GAMEPAD.EnableGlobalPadVibra(true);
			ARKControlActions.m_regionalKeyboard = -1;
			CLASS_GAMEPAD.m_mouseSensitity = 5;
			
			//exists ?
			if (fileStorage.FileExists(filename))
			{
				Stream stream = fileStorage.OpenFile(filename, FileMode.Open);
				try
				{
					ini = new EasyConfig.ConfigFile(stream);
					try
					{
						EasyConfig.SettingsGroup settingsGroup = ini.SettingGroups["SETTINGS"];
						if (settingsGroup != null)
						{
							try { CLASS_GAMEPAD.EnableGlobalPadVibra(settingsGroup.Settings["VIBRA"].GetValueAsBool ()); } catch (Exception) { }
							try { ARKControlActions.m_regionalKeyboard = settingsGroup.Settings["KEYBOARD"].GetValueAsInt(); } catch (Exception) { }
							// The default bindings depend on KEYBOARD: made again before [CONTROLS] is read.
							CLASS_GAMEPAD.m_allControlsPC.ResetDefault();
							try { CLASS_GAMEPAD.m_mouseSensitity = settingsGroup.Settings["MOUSE_SENSITIVITY"].GetValueAsInt(); } catch (Exception) { }
						}
					} catch (Exception) { }

					try
                    {
						EasyConfig.SettingsGroup settingsGroup = ini.SettingGroups["GRAPHICS"];
						if (settingsGroup != null)
						{
							try { m_newScreenWidth = settingsGroup.Settings["SCREEN_WIDTH"].GetValueAsInt(); } catch (Exception) { }
							try { m_newScreenHeight = settingsGroup.Settings["SCREEN_HEIGHT"].GetValueAsInt(); } catch (Exception) { }
							
							//case window is too big for our resolution
							if (!(IsDisplayModeSupported(m_newScreenWidth, m_newScreenHeight) && IsValidResolution(m_newScreenWidth, m_newScreenHeight)))
								ResetDefaultParameters();
							
							// An unsupported or invalid stored size has just fallen back to
							// ResetDefaultParameters, which also asks for fullscreen; the
							// FULLSCREEN value read here can still override that.
							try { m_newFullscreen = settingsGroup.Settings["FULLSCREEN"].GetValueAsBool(); } catch (Exception) { }
						}
					} catch (Exception) { }
					
					try
					{
						EasyConfig.SettingsGroup settingsGroup = ini.SettingGroups["CONTROLS"];
						if (settingsGroup != null)
						{
							int code;
							bool done;
							// For each action, a _KEY entry binds a keyboard key (type 1),
							// otherwise a _MOUSE entry binds a mouse button (type 2); with
							// neither, the action keeps its previous binding. The gamepad index
							// and code are read independently of these.
							for (int i=0; i < CLASS_GAMEPAD.m_allControlsPC.m_actionInputs.Length; ++i)
							{
								done = false;
								try
								{
									code = settingsGroup.Settings[CLASS_GAMEPAD.m_allControlsPC.INI_ACTION_NAME[i] + "_KEY"].GetValueAsInt();
									CLASS_GAMEPAD.m_allControlsPC.m_actionInputs[i].m_type = 1;
									CLASS_GAMEPAD.m_allControlsPC.m_actionInputs[i].m_code = code;
									done = true;
								} catch (Exception) { }
								
								if (!done)
								{
									try
									{
										code = settingsGroup.Settings[CLASS_GAMEPAD.m_allControlsPC.INI_ACTION_NAME[i] + "_MOUSE"].GetValueAsInt();
										CLASS_GAMEPAD.m_allControlsPC.m_actionInputs[i].m_type = 2;
										CLASS_GAMEPAD.m_allControlsPC.m_actionInputs[i].m_code = code;
										done = true;
									} catch (Exception) { }
								}
								
								try
								{
									CLASS_GAMEPAD.m_allControlsPC.m_actionInputs[i].m_gamepadIndex = settingsGroup.Settings[CLASS_GAMEPAD.m_allControlsPC.INI_ACTION_NAME[i] + "_GPAD"].GetValueAsInt();
								} catch (Exception) { }
								
								try
								{
									CLASS_GAMEPAD.m_allControlsPC.m_actionInputs[i].m_gamepadCode = settingsGroup.Settings[CLASS_GAMEPAD.m_allControlsPC.INI_ACTION_NAME[i] + "_GPAD_CODE"].GetValueAsInt();
								} catch (Exception) { }
							}
						}
					} catch (Exception) { }
				}
				catch (Exception)
				{
					
				}
				// Closed whether or not parsing succeeded.
				stream.Close();
			}

			fileStorage.Dispose();
		}
		
		/// <summary>
		/// Rewrites Config.ini from scratch in the layout LoadConfigPC reads. The stored size is
		/// the real screen buffer size from PrivateRecomputeScreenSize, not the last request.
		/// </summary>
		public void SaveConfigPC()
		{
			EasyConfig.ConfigFile ini;
			StorageContainer fileStorage = GetStorageContainerPC();
			string filename = "Config.ini";
			
			if (fileStorage.FileExists(filename))
			{
				//Suppress it
				fileStorage.DeleteFile(filename);
			}
			
			Stream stream = fileStorage.CreateFile(filename);
			ini = new EasyConfig.ConfigFile();
			
			EasyConfig.SettingsGroup settingsGroup = ini.AddSettingsGroup("SETTINGS");
			settingsGroup.AddSetting("VIBRA", CLASS_GAMEPAD.IsGlobalPadVibraEnabled ());
			settingsGroup.AddSetting("KEYBOARD", ARKControlActions.m_regionalKeyboard);
			settingsGroup.AddSetting ("MOUSE_SENSITIVITY", CLASS_GAMEPAD.m_mouseSensitity);
			EasyConfig.SettingsGroup graphicsGroup = ini.AddSettingsGroup("GRAPHICS");
			graphicsGroup.AddSetting("SCREEN_WIDTH", PC_GFX_PARAMS.m_screenBufferWidth);
			graphicsGroup.AddSetting("SCREEN_HEIGHT", PC_GFX_PARAMS.m_screenBufferHeight);
			graphicsGroup.AddSetting("FULLSCREEN", m_graphics.IsFullScreen);
			
			EasyConfig.SettingsGroup controlsGroup = ini.AddSettingsGroup("CONTROLS");
			for (int i=0; i < CLASS_GAMEPAD.m_allControlsPC.m_actionInputs.Length; ++i)
			{
				// Only types 1 and 2 write a key or mouse entry; the two gamepad entries are
				// written for every action.
				if (CLASS_GAMEPAD.m_allControlsPC.m_actionInputs[i].m_type == 1)
					controlsGroup.AddSetting(CLASS_GAMEPAD.m_allControlsPC.INI_ACTION_NAME[i] + "_KEY", CLASS_GAMEPAD.m_allControlsPC.m_actionInputs[i].m_code);
				else if (CLASS_GAMEPAD.m_allControlsPC.m_actionInputs[i].m_type == 2)
					controlsGroup.AddSetting(CLASS_GAMEPAD.m_allControlsPC.INI_ACTION_NAME[i] + "_MOUSE", CLASS_GAMEPAD.m_allControlsPC.m_actionInputs[i].m_code);
				
				controlsGroup.AddSetting(CLASS_GAMEPAD.m_allControlsPC.INI_ACTION_NAME[i] + "_GPAD", CLASS_GAMEPAD.m_allControlsPC.m_actionInputs[i].m_gamepadIndex);
				controlsGroup.AddSetting(CLASS_GAMEPAD.m_allControlsPC.INI_ACTION_NAME[i] + "_GPAD_CODE", CLASS_GAMEPAD.m_allControlsPC.m_actionInputs[i].m_gamepadCode);
			}
			
			ini.Save(stream);
			stream.Close();
			
			fileStorage.Dispose();
		}

		public void DisplayBackgroundPC()
		{
			m_sprBackgroundPC.Ark_SprDisplayToZSort();
			
			m_sprBackgroundPC2.Ark_SprDisplayToZSort();
			
			m_sprBackgroundGlowPC.Ark_SprDisplayToZSort();
		}

		/// <summary>
		/// Scrolls two stacked copies of the window texture upward by a quarter of
		/// ARKTimerPC.m_deltaTime per update and wraps after one tile height. With a 720-high tile,
		/// y runs from 0 down to -720, then jumps back by 720, and the second tile always sits 720
		/// below the first.
		/// </summary>
		public void UpdateBackgroundPC(GameTime gameTime)
		{
			float txtHeightScale = m_sprBackgroundPC.m_sprScaleY * m_sprBackgroundPC.m_texHeight;
			
			m_yBackgroundPCY -= ARKTimerPC.m_deltaTime/4.0f;
			if (m_yBackgroundPCY <= -txtHeightScale)
				m_yBackgroundPCY += txtHeightScale;
			
			m_sprBackgroundPC.m_sprY = m_yBackgroundPCY;
			
			m_sprBackgroundPC2.m_sprY = m_sprBackgroundPC.m_sprY + txtHeightScale;
		}
		
		/// <summary>
		/// Builds the settings screen's sprites, soft keys and menu. UpdateMenuSettingsPC and
		/// DisplayMenuSettingsPC do nothing until this has run, and CloseMenuSettingsPC releases
		/// what it made.
		/// </summary>
		public void InitMenuSettingsPC (bool withBackgroundBigPC)
		{
			m_withBackgroundBigPC = withBackgroundBigPC;
			
			if (m_withBackgroundBigPC)
			{
				m_sprBackgroundBigPC = new CLASS_SPR("TITLE/TITLE_Background", Content, m_spriteBatch);
				m_sprBackgroundBigPC.m_sprCameraOn = false;
				m_sprBackgroundBigPC.m_sprShaderGlobalOn = false;
			}
			
			m_yBackgroundPCY = 0;
			
			m_sprBackgroundPC = ARKGUIComponent.NewSpritePC("PCONLY/MENUS/FENETRE");
			m_sprBackgroundPC.m_sprScaleX = 1;
			m_sprBackgroundPC.m_sprScaleY = 1;
			m_sprBackgroundPC.m_sprOriginX = 0;
			m_sprBackgroundPC.m_sprOriginY = 0;
			// Centred on the 1280-wide logical screen: an 800-wide texture at scale 1 gets x =
			// 240.
			m_sprBackgroundPC.m_sprX = (BackBufferWidth - m_sprBackgroundPC.m_sprScaleX * m_sprBackgroundPC.m_texWidth) / 2;
			m_sprBackgroundPC.m_sprY = m_yBackgroundPCY;
			m_sprBackgroundPC.m_sprZ = 400;
			
			m_sprBackgroundPC2 = ARKGUIComponent.NewSpritePC("PCONLY/MENUS/FENETRE");
			m_sprBackgroundPC2.m_sprScaleX = 1;
			m_sprBackgroundPC2.m_sprScaleY = 1;
			m_sprBackgroundPC2.m_sprOriginX = 0;
			m_sprBackgroundPC2.m_sprOriginY = 0;
			m_sprBackgroundPC2.m_sprX = (BackBufferWidth - m_sprBackgroundPC2.m_sprScaleX * m_sprBackgroundPC2.m_texWidth) / 2;
			// Placed right under the first tile so that UpdateBackgroundPC can scroll the two as a
			// pair.
			m_sprBackgroundPC2.m_sprY = m_sprBackgroundPC.m_sprY + m_sprBackgroundPC.m_sprScaleY * m_sprBackgroundPC.m_texHeight;
			m_sprBackgroundPC2.m_sprZ = 400;
			
			m_sprBackgroundGlowPC = ARKGUIComponent.NewSpritePC("PCONLY/MENUS/FENETREGLOW");
			m_sprBackgroundGlowPC.m_sprScaleX = 1;
			m_sprBackgroundGlowPC.m_sprScaleY = 1;
			m_sprBackgroundGlowPC.m_sprOriginX = 0;
			m_sprBackgroundGlowPC.m_sprOriginY = 0;
			m_sprBackgroundGlowPC.m_sprX = (BackBufferWidth - m_sprBackgroundGlowPC.m_sprScaleX * m_sprBackgroundGlowPC.m_texWidth) / 2;
			m_sprBackgroundGlowPC.m_sprY = 0;
			m_sprBackgroundGlowPC.m_sprZ = 399;

			int margin = 0;
			// The soft key bar starts at the glow sprite's left edge and spans its width.
			m_guiSoftKeys = new ARKGUISoftkeys((int)(m_sprBackgroundGlowPC.m_sprX + margin), (int)(m_sprBackgroundGlowPC.m_texWidth * m_sprBackgroundGlowPC.m_sprScaleX) - margin * 2);
			m_guiSoftKeys.SetScale(0.85f);
			m_guiSoftKeys.InitCancel("[B] " + GENERAL.MENU_BACK, null, ARKGUIComponent.s_resFont, -8);
            m_guiSoftKeys.SetCenterY(BackBufferHeight - m_guiSoftKeys.GetHeight()/2 - 12);

			// The menu area stops above the soft key bar.
			m_menuSettings = new ARKGUIMenu(new Rectangle(0, 0, BackBufferWidth, BackBufferHeight - m_guiSoftKeys.GetHeight()), true, 0);
			
            string[] vibraTxt = new string[] { Poof.TEXTS.GENERAL.MENU_OFF, Poof.TEXTS.GENERAL.MENU_ON };
			// Choice 0 is Off and 1 is On, which is how UpdateMenuSettingsPC converts it back.
			MENU_ITEM_VIBRA = m_menuSettings.AddCarousel(Poof.TEXTS.PCONLY.MENU_VIBRA, vibraTxt, ARKGUIComponent.s_resFont, -8, 1, 1);
			MENU_ITEM_MOUSE_SENSITIVITY = m_menuSettings.AddGauge(Poof.TEXTS.PCONLY.MENU_SENSITIVE, ARKGUIComponent.s_resFont, -8, 1, 1, 300, 20, 10);
			m_menuSettings.CenterMenuY();

			// The starting choices mirror the current settings.
			m_menuSettings.m_listComponents[MENU_ITEM_VIBRA].SetMenuChoice(CLASS_GAMEPAD.IsGlobalPadVibraEnabled () ? 1 : 0);
			m_menuSettings.m_listComponents[MENU_ITEM_MOUSE_SENSITIVITY].SetMenuChoice(CLASS_GAMEPAD.m_mouseSensitity);
			
			
			if (m_withBackgroundBigPC)
			{
				m_sprBackgroundBigPC.m_sprX = BackBufferWidth/2;
				m_sprBackgroundBigPC.m_sprY = BackBufferHeight/2;
	
				m_sprBackgroundBigPC.m_sprZ = 500;	
				
				m_sprBackgroundBigPC.m_sprTexRepeat = true;
				
				m_sprBackgroundBigPC.AddEffect(new CLASS_EFT_SCROLL(m_sprBackgroundBigPC));
				
				((CLASS_EFT_SCROLL)m_sprBackgroundBigPC.GetEffect(EFFECT_TYPE.SCROLL)).SetScroll(1f, 0f);
				m_sprBackgroundBigPC.StartEffect(EFFECT_TYPE.SCROLL);
				
				m_sprBackgroundBigPC.Ark_SprRecalcOneFrameAnim();
				
				
			}
			
			m_menuSettings.SetZ(SLOWMO_COOLDOWN);
            m_guiSoftKeys.SetZ(SLOWMO_COOLDOWN);
		}

		/// <summary>
		/// Saves Config.ini and disposes what InitMenuSettingsPC built; the big background exists
		/// only when it was asked for.
		/// </summary>
		public void CloseMenuSettingsPC()
		{
			m_menuSettings.Dispose();
			m_menuSettings = null;

            SaveConfigPC(); 

            m_sprBackgroundPC.Dispose();
            m_sprBackgroundPC = null;

            m_sprBackgroundPC2.Dispose();
            m_sprBackgroundPC2 = null;

            m_sprBackgroundGlowPC.Dispose();
            m_sprBackgroundGlowPC = null;

            m_guiSoftKeys.Dispose();
            m_guiSoftKeys = null;
			
			if (m_sprBackgroundBigPC != null)
			{
				m_sprBackgroundBigPC.Dispose();
				m_sprBackgroundBigPC = null;
			}
		}

		/// <summary>
		/// The soft keys are hidden while the shared popup is visible.
		/// </summary>
		public void DisplayMenuSettingsPC()
		{
			if (m_menuSettings == null)
				return;
			if (m_withBackgroundBigPC)
			{
				m_sprBackgroundBigPC.Ark_SprDisplayToZSort();
			}
			DisplayBackgroundPC();
			m_menuSettings.Draw();
            if (!m_popupTrg.IsVisible) m_guiSoftKeys.Draw();
		}

		/// <summary>
		/// Returns true once the OK soft key is used, after applying vibration and sensitivity and
		/// saving; the caller then closes the menu. Otherwise it updates the menu and background
		/// and returns false, which it also returns when the menu is not built.
		/// </summary>
		public bool UpdateMenuSettingsPC(GameTime gameTime)
		{
			if (m_menuSettings == null)
				return false;
			
            int input = m_guiSoftKeys.ManageInputs();
            switch (input)
            {
                case 1: //OK
                    // Choice 0 means Off and any other choice On.
                    CLASS_GAMEPAD.EnableGlobalPadVibra(!(m_menuSettings.m_listComponents[MENU_ITEM_VIBRA].GetMenuChoice() == 0));
                    CLASS_GAMEPAD.m_mouseSensitity = m_menuSettings.m_listComponents[MENU_ITEM_MOUSE_SENSITIVITY].GetMenuChoice();
                    SaveConfigPC();
                    return true;
            }

			m_menuSettings.ManageInputs();

            m_guiSoftKeys.Update(gameTime);
			m_menuSettings.Update(gameTime);
			
			int resultButton = m_menuSettings.GetLastUserEvent();
			if (resultButton != 0)
			{
				if (m_timerBlipSound <= 0)
					m_timerBlipSound = 5;
				m_menuSettings.ResetLastUserEvent();
			}

			UpdateBackgroundPC(gameTime);
			return false;
		}

		/// <summary>
		/// Lets any registered worker thread end with the process, releases the audio bank, then wakes the audio
		/// thread so it can exit.
		/// </summary>
		public new void Dispose()
		{
			m_disposed = true;
			if (m_threadToAbortIfDisposed != null)
			{
				if (m_threadToAbortIfDisposed.IsAlive) // .NET has no Thread.Abort: the thread ends with the process
					m_threadToAbortIfDisposed.IsBackground = true;
				m_threadToAbortIfDisposed = null;
			}
			
			if (s_audioBank != null) // none when the store check refused the game
				s_audioBank.Dispose();
			s_audioBank = null;
			
			// Stop the thread
            m_ThreadAlive = false;
            // m_ThreadAlive was cleared just before this Set, so the woken audio loop sees false
            // and ends.
            if (m_ThreadWaitHandle != null)
                m_ThreadWaitHandle.Set();
			
			base.Dispose();
		}
		
		/// <summary>
		/// Builds the controls screen: background tiles, soft keys with Back and Default, one row
		/// for each of the first 22 actions showing its keyboard or mouse binding and gamepad icon,
		/// and keyboard, mouse and pad header icons above the columns.
		/// </summary>
		public void InitControlsMenuPC()
		{
			m_skipOneFrameForInputPC = false;
			m_resetDefaultPC = false;
			m_alreadyDefinedPC = false;
			m_reservedInputPC = false;

			m_sprBackground = new CLASS_SPR("TITLE/TITLE_Background", Content, m_spriteBatch);
			m_sprBackground.m_sprCameraOn = false;
			m_sprBackground.m_sprShaderGlobalOn = false;


			
			m_yBackgroundPCY = 0;
			
			m_sprBackgroundPC = ARKGUIComponent.NewSpritePC("PCONLY/MENUS/FENETRE");
			m_sprBackgroundPC.m_sprScaleX = 1;
			m_sprBackgroundPC.m_sprScaleY = 1;
			m_sprBackgroundPC.m_sprOriginX = 0;
			m_sprBackgroundPC.m_sprOriginY = 0;
			m_sprBackgroundPC.m_sprX = (BackBufferWidth - m_sprBackgroundPC.m_sprScaleX * m_sprBackgroundPC.m_texWidth) / 2;
			m_sprBackgroundPC.m_sprY = m_yBackgroundPCY;
			m_sprBackgroundPC.m_sprZ = 400;
			
			m_sprBackgroundPC2 = ARKGUIComponent.NewSpritePC("PCONLY/MENUS/FENETRE");
			m_sprBackgroundPC2.m_sprScaleX = 1;
			m_sprBackgroundPC2.m_sprScaleY = 1;
			m_sprBackgroundPC2.m_sprOriginX = 0;
			m_sprBackgroundPC2.m_sprOriginY = 0;
			m_sprBackgroundPC2.m_sprX = (BackBufferWidth - m_sprBackgroundPC2.m_sprScaleX * m_sprBackgroundPC2.m_texWidth) / 2;
			m_sprBackgroundPC2.m_sprY = m_sprBackgroundPC.m_sprY + m_sprBackgroundPC.m_sprScaleY * m_sprBackgroundPC.m_texHeight;
			m_sprBackgroundPC2.m_sprZ = 400;
			
			m_sprBackgroundGlowPC = ARKGUIComponent.NewSpritePC("PCONLY/MENUS/FENETREGLOW");
			m_sprBackgroundGlowPC.m_sprScaleX = 1;
			m_sprBackgroundGlowPC.m_sprScaleY = 1;
			m_sprBackgroundGlowPC.m_sprOriginX = 0;
			m_sprBackgroundGlowPC.m_sprOriginY = 0;
			m_sprBackgroundGlowPC.m_sprX = (BackBufferWidth - m_sprBackgroundGlowPC.m_sprScaleX * m_sprBackgroundGlowPC.m_texWidth) / 2;
			m_sprBackgroundGlowPC.m_sprY = 0;
			m_sprBackgroundGlowPC.m_sprZ = 399;
			
			int margin = 0;
			m_guiSoftKeys = new ARKGUISoftkeys((int)(m_sprBackgroundGlowPC.m_sprX + margin), (int)(m_sprBackgroundGlowPC.m_texWidth * m_sprBackgroundGlowPC.m_sprScaleX) - margin * 2);
			m_guiSoftKeys.SetScale(0.85f);
			m_guiSoftKeys.InitApplyCancel("[B] " + GENERAL.MENU_BACK, null, "[X] " + Poof.TEXTS.PCONLY.MENU_DEFAULT, null, ARKGUIComponent.s_resFont, -8);
			m_guiSoftKeys.SetCenterY(BackBufferHeight - m_guiSoftKeys.GetHeight()/2 - 12);
			
			CLASS_SPR sprTemp = null;
			CLASS_SPR sprGamepadTemp = null;
			
			int setting;
			
			int marginTop = 50;
			
			int menuWidth = 800;
			
			int keyboardX = -1;
			int padX = -1;
			m_controlsMenuPC = new ARKGUIMenu(new Rectangle(0, marginTop, BackBufferWidth, BackBufferHeight  - m_guiSoftKeys.GetHeight() - marginTop), true, 7);

			// Rows are added in action order, so m_listComponents[i] is the row of action i;
			// UpdateControlsGUIPC, SetNewInput and UpdateControlsMenuPC index rows by action id.
			for (int i = 0; i < 22; ++i)
			{
				bool controlLocked = ARKControlActions.IsLockedKeyboardActionId(i);
				
				// Locked keyboard actions show "-" and get no frame sprite; UpdateControlsMenuPC
				// never opens them for redefinition.
				if (!controlLocked)
				{
					sprTemp = ARKGUIComponent.NewSpritePC ("PCONLY/MENUS/CARTOUCHE");
					sprTemp.m_sprScaleX = 2.5f;
					sprTemp.m_sprScaleY = 2.5f;
				}
				else
					sprTemp = null;
				
				
				string gamepadThing = CLASS_GAMEPAD.m_allControlsPC.m_actionInputs[i].GetGamepadInputPath (i);
				if (gamepadThing != null)
				{
					sprGamepadTemp = ARKGUIComponent.NewSpritePC (gamepadThing);
					sprGamepadTemp.m_sprScaleX = 75/sprGamepadTemp.m_texWidth;
					sprGamepadTemp.m_sprScaleY = 75/sprGamepadTemp.m_texHeight;
				}
				else
					sprGamepadTemp = null;
				
				setting = m_controlsMenuPC.AddInput(
					CLASS_GAMEPAD.m_allControlsPC.ACTION_NAME[i],
					null,
                    controlLocked ? "-" : CLASS_GAMEPAD.m_allControlsPC.m_actionInputs[i].GetKeyboardMouseInputString(),
					sprTemp, gamepadThing == null ? "-" : "", sprGamepadTemp, menuWidth, ARKGUIComponent.s_resFont, -8, 0.7f, 0.7f);
				
				// The column positions come from the first row's texts; the header icons below are
				// placed against them.
				if (keyboardX < 0)
					keyboardX = (int)(((ARKGUIInput)m_controlsMenuPC.m_listComponents[setting]).m_fnt.m_fntX);
				
				if (padX < 0)
					padX = (int)(((ARKGUIInput)m_controlsMenuPC.m_listComponents[setting]).m_fnt2.m_fntX);
			}
			
			m_sprKeyboardPC = ARKGUIComponent.NewSpritePC("PCONLY/MENUS/KEYBOARD");
			m_sprKeyboardPC.m_sprScaleX = 0.5f;
			m_sprKeyboardPC.m_sprScaleY = 0.5f;
			// The keyboard icon sits left of the keyboard column, the mouse icon 55 units further
			// right, and the pad icon is centred on the gamepad column.
			m_sprKeyboardPC.m_sprX = keyboardX - m_sprKeyboardPC.m_sprScaleX * (m_sprKeyboardPC.m_texWidth) / 2 - 20;
			m_sprKeyboardPC.m_sprY = 50;
			
			m_sprMousePC = ARKGUIComponent.NewSpritePC("PCONLY/MENUS/MOUSE");
			m_sprMousePC.m_sprScaleX = m_sprKeyboardPC.m_sprScaleX;
			m_sprMousePC.m_sprScaleY = m_sprKeyboardPC.m_sprScaleY;
			m_sprMousePC.m_sprX = keyboardX - m_sprMousePC.m_sprScaleX * (m_sprMousePC.m_texWidth) / 2 + 55;
			m_sprMousePC.m_sprY = 45;
			
			m_sprPadPC = ARKGUIComponent.NewSpritePC("PCONLY/MENUS/PAD");
			m_sprPadPC.m_sprScaleX = m_sprKeyboardPC.m_sprScaleX;
			m_sprPadPC.m_sprScaleY = m_sprKeyboardPC.m_sprScaleY;
			m_sprPadPC.m_sprX = padX - m_sprPadPC.m_sprScaleX * (m_sprPadPC.m_texWidth) / 2;
			m_sprPadPC.m_sprY = 35;
			
			m_controlsMenuPC.CenterMenuY();
			
			m_inRedefineKey = false;
			
			
			m_sprBackground.m_sprX = BackBufferWidth/2;
			m_sprBackground.m_sprY = BackBufferHeight/2;
			
			m_sprBackground.m_sprZ = 500;	
			
			m_sprBackground.m_sprTexRepeat = true;
			
			m_sprBackground.AddEffect(new CLASS_EFT_SCROLL(m_sprBackground));
			
			((CLASS_EFT_SCROLL)m_sprBackground.GetEffect(EFFECT_TYPE.SCROLL)).SetScroll(1f, 0f);
			m_sprBackground.StartEffect(EFFECT_TYPE.SCROLL);
			
			m_sprBackground.Ark_SprRecalcOneFrameAnim();
			
			m_controlsMenuPC.SetZ(SLOWMO_COOLDOWN);
            m_guiSoftKeys.SetZ(SLOWMO_COOLDOWN);

            m_sprKeyboardPC.m_sprZ = SLOWMO_COOLDOWN;
			m_sprMousePC.m_sprZ = SLOWMO_COOLDOWN;
			m_sprPadPC.m_sprZ = SLOWMO_COOLDOWN;
		}
		
		/// <summary>
		/// Refreshes the keyboard and mouse text of every unlocked row after the bindings change,
		/// such as after a reset to defaults.
		/// </summary>
		public void UpdateControlsGUIPC()
		{
			for (int i = 0; i < 22; ++i)
			{
                if (!ARKControlActions.IsLockedKeyboardActionId(i))
                {
                    ((ARKGUIInput) m_controlsMenuPC.m_listComponents[i]).UpdateValues(CLASS_GAMEPAD.m_allControlsPC.m_actionInputs[i].GetKeyboardMouseInputString());
                }
			}
			
			m_controlsMenuPC.ResetMenuY();
		}

		/// <summary>
		/// Saves the bindings and disposes everything InitControlsMenuPC built.
		/// </summary>
		public void CloseControlsMenuPC()
		{
			m_controlsMenuPC.Dispose();
			m_controlsMenuPC = null;

            s_singleton.SaveConfigPC();

            m_sprBackgroundPC.Dispose();
            m_sprBackgroundPC = null;

            m_sprBackgroundPC2.Dispose();
            m_sprBackgroundPC2 = null;

            m_sprBackgroundGlowPC.Dispose();
            m_sprBackgroundGlowPC = null;

            m_guiSoftKeys.Dispose();
            m_guiSoftKeys = null;
			
			m_sprBackground.Dispose();
			m_sprBackground = null;
		}
		
		/// <summary>
		/// The soft keys are hidden while waiting for a new input or while the popup is visible.
		/// </summary>
		public void DisplayControlsMenuPC()
		{
			if (m_controlsMenuPC == null)
				return;
            
			m_sprBackground.Ark_SprDisplayToZSort();
            
            DisplayBackgroundPC();
			
			m_sprMousePC.Ark_SprDisplayToZSort();
			m_sprKeyboardPC.Ark_SprDisplayToZSort();
			m_sprPadPC.Ark_SprDisplayToZSort();

            m_controlsMenuPC.Draw();

            if (!m_inRedefineKey && !s_singleton.m_popupTrg.IsVisible) m_guiSoftKeys.Draw();
		}
		
		/// <summary>
		/// Applies a captured input to the action in m_redefineKeySelection. A key is bound unless
		/// it is Escape, which only closes the popup; a mouse button is bound; a gamepad input only
		/// ends the redefinition. Each of these closes the popup and skips the next update, while
		/// any other input leaves the redefinition open.
		/// </summary>
		public void SetNewInput(ARKActionInput newInput)
		{
			if (newInput.m_type == 1)
			{
				if (newInput.m_code != (int)Keys.Escape)
				{
					CLASS_GAMEPAD.m_allControlsPC.SetKeyCode(m_redefineKeySelection, newInput.m_code);
					
					// When the binding has no displayable name, the row shows ???.
					try
					{
						((ARKGUIInput)m_controlsMenuPC.m_listComponents[m_redefineKeySelection]).m_fnt.Ark_FntSetText(CLASS_GAMEPAD.m_allControlsPC.m_actionInputs[m_redefineKeySelection].GetKeyboardMouseInputString());
					} catch (Exception)
					{
						((ARKGUIInput)m_controlsMenuPC.m_listComponents[m_redefineKeySelection]).m_fnt.Ark_FntSetText("???");
					}
					
					m_controlsMenuPC.ResetMenuY();
				}
				m_inRedefineKey = false;
				s_singleton.m_popupTrg.Close(-1);
				
				m_skipOneFrameForInputPC = true;
			}
			else if (newInput.m_type == 2)
			{
				CLASS_GAMEPAD.m_allControlsPC.SetMouseCode(m_redefineKeySelection, newInput.m_code);
				
				((ARKGUIInput)m_controlsMenuPC.m_listComponents[m_redefineKeySelection]).m_fnt.Ark_FntSetText(CLASS_GAMEPAD.m_allControlsPC.m_actionInputs[m_redefineKeySelection].GetKeyboardMouseInputString());
				
				m_controlsMenuPC.ResetMenuY();
				
				m_inRedefineKey = false;
				s_singleton.m_popupTrg.Close(-1);
				
				m_skipOneFrameForInputPC = true;
			}
			else if (newInput.m_gamepadIndex >= 0) //gamepad input : automatically legit
			{
				m_inRedefineKey = false;
				s_singleton.m_popupTrg.Close(-1);
				
				m_skipOneFrameForInputPC = true;
			}
		}
		
		/// <summary>
		/// Returns 2 when Back is chosen so the caller leaves the screen, 0 while a confirmation
		/// popup is open or has just been answered, and 1 otherwise. The three pending flags are
		/// handled first; a Result of 0 means the popup's first option, Yes or OK.
		/// </summary>
		public int UpdateControlsMenuPC(GameTime gameTime)
		{	
			if (m_skipOneFrameForInputPC)
			{
				m_skipOneFrameForInputPC = false;
				return 1;
			}
			
			if (s_singleton.m_resetDefaultPC ||
			    s_singleton.m_alreadyDefinedPC ||
			    s_singleton.m_reservedInputPC)
			{
				if (s_singleton.m_popupTrg.IsVisible)
				{
					return 0;
				}
				if (s_singleton.m_resetDefaultPC)
				{
					s_singleton.m_resetDefaultPC = false;
					// Result 0 confirms the reset: the bindings go back to their defaults and
					// every row is refreshed.
					if (s_singleton.m_popupTrg.Result == 0)
					{
						CLASS_GAMEPAD.m_allControlsPC.ResetDefault();
						s_singleton.UpdateControlsGUIPC();
					}
				}
				else if (s_singleton.m_alreadyDefinedPC)
				{
					s_singleton.m_alreadyDefinedPC = false;
					if (s_singleton.m_popupTrg.Result == 0)
					{
						s_singleton.SetNewInput(m_newInputPC);
					}
				}
				else if (s_singleton.m_reservedInputPC)
				{
					s_singleton.m_reservedInputPC = false;
					// OK on the reserved notice reopens the redefine popup for the same action;
					// Back ends the redefinition.
					if (s_singleton.m_popupTrg.Result == 0)
					{
						s_singleton.m_popupTrg.SetParameters(1, 1, 40, 70);
						s_singleton.m_popupTrg.Open(new string[] { Poof.TEXTS.PCONLY.MENU_REDEFINE_KEY, ((ARKGUIInput)m_controlsMenuPC.m_listComponents[m_redefineKeySelection]).m_label.m_fnt.m_fntText.ToString() }, null, null, null, 0);
						s_singleton.m_popupTrg.SetCenterText(1, true);
						s_singleton.m_inRedefineKey = true;
						s_singleton.m_startRedefineKey = false;
					}
					else
					{
						s_singleton.m_inRedefineKey = false;
						s_singleton.m_startRedefineKey = false;
					}
				}
				
				return 0;
			}
            bool directBackCall = false;

			// The soft keys are read only outside redefinition, so keys pressed for a new binding
			// do not trigger Back or Default.
			if (!s_singleton.m_inRedefineKey)//to update down menu
			{
			    int input = s_singleton.m_guiSoftKeys.ManageInputs();
			    switch (input)
			    {
                    case 1: //OK
                        directBackCall = true;
			            break;
                    case 2: //Reset
                        s_singleton.m_popupTrg.SetTitle(Poof.TEXTS.PCONLY.MENU_DEFAULT);
                        s_singleton.m_popupTrg.SetParameters(1, 1, 40, 70);
				        s_singleton.m_popupTrg.Open(new string[] { Poof.TEXTS.PCONLY.MENU_CONFIRM_RESET}, Poof.TEXTS.GENERAL.TRC_OPTION_YES, Poof.TEXTS.GENERAL.TRC_OPTION_NO, null, 0);
                        s_singleton.m_resetDefaultPC = true;
						return 1; //pour update popup
			    }
			}
            if (directBackCall) return 2;
			
			if (m_controlsMenuPC == null)
				return 1;
			
			UpdateBackgroundPC (gameTime);
			
			if (m_inRedefineKey)
			{
				if (!m_startRedefineKey)
				{
					// Listening for the new input begins only once the validate button's pressed
					// timer is negative.
					if (CLASS_GAMEPAD.m_gpad.m_gpadButtonsPressedTimer [(int)GAMEPAD_BUTTONS.GPAD_MENU_VALIDATE] < 0)
					m_startRedefineKey = true;
				}
				
				if (m_startRedefineKey)
				{				
					ARKActionInput newInput = CLASS_GAMEPAD.m_allControlsPC.WaitForInput();
					// Escape cancels without changing the binding.
					if (newInput.m_type == 1 && newInput.m_code == (int)Keys.Escape)
					{
						m_inRedefineKey = false;
						s_singleton.m_popupTrg.Close(-1);
						
						m_skipOneFrameForInputPC = true;
					}
					else if (newInput.m_gamepadIndex >= 0 && ARKControlActions.IsLockedGamepadActionId (m_redefineKeySelection)) //cannot change locked inputs
                	{
						// A gamepad input for an action whose gamepad binding is locked opens the
						// reserved notice instead of binding.
						s_singleton.m_popupTrg.Close(-1);
						
						s_singleton.m_popupTrg.SetParameters(1, 1, 40, 70);
						s_singleton.m_popupTrg.Open(Poof.TEXTS.PCONLY.MENU_INPUT_RESERVED, 800, GENERAL.TRC_OPTION_OK, GENERAL.MENU_BACK, null, 0);
						
						m_reservedInputPC = true;
						m_skipOneFrameForInputPC = true;
					}
					else if (CLASS_GAMEPAD.m_allControlsPC.IsActionInputUsed(m_redefineKeySelection, newInput))
					{
						// An input IsActionInputUsed reports as used asks for confirmation first;
						// it is kept in m_newInputPC and passed to SetNewInput if the answer is
						// Yes.
						m_inRedefineKey = false;
						s_singleton.m_popupTrg.Close(-1);
						
						s_singleton.m_popupTrg.SetParameters(1, 1, 40, 70);
						s_singleton.m_popupTrg.Open(new string[] { Poof.TEXTS.PCONLY.MENU_INPUT_ALREADY_DEFINED, Poof.TEXTS.PCONLY.MENU_INPUT_ALREADY_DEFINED2 }, GENERAL.TRC_OPTION_YES, GENERAL.TRC_OPTION_NO, null, 0);
						
						m_alreadyDefinedPC = true;
						m_newInputPC = newInput;

						m_skipOneFrameForInputPC = true;
					}
					else
					{
                        SetNewInput(newInput);
					}
				}
			}
			else	
			{ 
				// ManageInputs returns the picked row, or -1 when none is picked; picking an
				// unlocked row opens the redefine popup.
				m_redefineKeySelection = m_controlsMenuPC.ManageInputs();
				if (m_redefineKeySelection != -1 && !ARKControlActions.IsLockedKeyboardActionId (m_redefineKeySelection))
				{
					s_singleton.m_popupTrg.SetParameters(1, 1, 40, 70);
					s_singleton.m_popupTrg.Open(new string[] { Poof.TEXTS.PCONLY.MENU_REDEFINE_KEY, ((ARKGUIInput)m_controlsMenuPC.m_listComponents[m_redefineKeySelection]).m_label.m_fnt.m_fntText.ToString() }, null, null, null, 0);
					s_singleton.m_popupTrg.SetCenterText(1, true);
					m_inRedefineKey = true;
					m_startRedefineKey = false;
				}
			    m_guiSoftKeys.Update(gameTime);
			}
			
            m_controlsMenuPC.Update(gameTime);
					
			int resultButton = m_controlsMenuPC.GetLastUserEvent();
			if (resultButton != 0)
			{
				if (m_timerBlipSound <= 0)
					m_timerBlipSound = 5;
				m_controlsMenuPC.ResetLastUserEvent();
			}
			
			return 1;
		}	
		
		#endregion

        #pragma warning restore 219
        #pragma warning restore 780
        #pragma warning restore 66
        #pragma warning restore 168
        #endregion
    }

    /// <summary>
    /// Language of the library's texts (the fonts' culture).
    /// </summary>
    public static class ARKLocalization
    {
        /// <summary>
        /// Initialize also sets this culture to the current culture at start; SetGameLanguage calls
        /// this method with the chosen culture.
        /// </summary>
        public static void SetLibraryLanguage(CultureInfo _culture)
        {
            CLASS_FNT.m_fntCulture = _culture;
        }
    }
}
