/*
 * Runs one play session: it loads shared world content, the tutorial screens, the HUD and
 * end-of-run managers, one zone and a three-part player, then drives everything through a
 * WORLD_STATE machine once per frame. Callers ask for a state by writing m_newWorldState; at the
 * start of the next Update, UpdateCurrentWorldState runs EndState for the old state, records it as
 * previous, tells the HUD and runs StartState for the new one. Update then dispatches to the zone,
 * the player, the tutorial input or an end-of-run screen for the current state, and Draw mirrors
 * that choice. Score and combo live here and are pushed to the HUD, the save and the mission log
 * as they change. LoadContent must run before Initialize, Update, Draw or Dispose, because those
 * use the HUD, zone and player it creates without null checks. The achievement and end-score
 * managers and the three random cosmetic indices are static, so every World instance shares them.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using EasyStorage;
using HELLYEAH_Shared;
using GameLibrary.LowLevel;
using RalteRel;
using RalteRel.Helper;
using RalteRel.LowLevel;
using DradaRa.GAME.ZONE;
using DradaRa.GAME.WorldObjects;
using DradaRa.PCONLY;
using DradaRa.GAME.WorldObjects.Actors.Player;
using DradaRa.GAME.WorldObjects.Actors;
using DradaRa.GAME.Progression;

using Poof.GAME.Progression;
using Poof.GAME.World;
using Poof.TEXTS;
#endregion

namespace DradaRa.GAME.WORLD
{
    /// <summary>
    /// One instance per loaded session. Dispose releases everything LoadContent created, so it
    /// assumes LoadContent ran first. The only null-checked member in Dispose is m_worldContent.
    /// </summary>
    public class World : ARKPOINTER, IDisposable
    {
        #region Fields

        //Monogame gfx
        SpriteBatch m_worldSpriteBatch;
        /// <summary>
        /// Kept for the Services property; the same provider is handed to the world content manager
        /// in the constructor.
        /// </summary>
        System.IServiceProvider m_worldServices;

        /// <summary>
        /// Held only until Dispose, which clears it.
        /// </summary>
        Game m_game;

        /// <summary>
        /// Screen rectangle inset by 10 pixels on each side of 1280x720: x runs 10 to 1270 and y
        /// runs 10 to 710, so the size is 1260x700. It is static, so every World shares it.
        /// </summary>
        static Rectangle m_worldCameraScreenRectangle = new Rectangle(10, 10, 1280-20, 720-20);
        /// <summary>
        /// Screen rectangle grown by 30 pixels past each edge: x runs -30 to 1310 and y runs -30 to
        /// 750, so the size is 1340x780.
        /// </summary>
        static Rectangle m_worldCameraBigScreenRectangle = new Rectangle(-30, -30, 1280 + 60, 720 + 60);

        //Content world, used for content common to all zones (player's)
        ContentManager m_worldContent;

        //Camera world
        GameLibrary.Camera.Camera2D m_worldCamera;

        //Zone de jeu
        Zone m_curZone;
        /// <summary>
        /// Index handed to the Zone constructor in LoadZone.
        /// </summary>
        int m_curZoneIdx;

        //Actor
        ActorBasePlayer m_ActorBasePlayer;

        //INFO GAMEPLAY
        WORLD_STATE m_currentWorldState;
        /// <summary>
        /// Requested state. It is applied only at the start of the next Update, so if it is written
        /// several times within one frame, only the last value counts.
        /// </summary>
        WORLD_STATE m_newWorldState;
        /// <summary>
        /// Read by StartState in its INGAME and GAMEOVER branches, which behave differently when
        /// the run comes back from MISSIONS_COMPLETE.
        /// </summary>
        WORLD_STATE m_previousWorldState;
        /// <summary>
        /// Run score. It is set to zero by Initialize and ReInit, and only
        /// IncrementScoreWithCurCombo caps it, at 99,999,999,999.
        /// </summary>
        ulong m_score;
        /// <summary>
        /// Combo multiplier. ResetCombo sets it to 1, the first combo enemy sets it to 0, and later
        /// enemies raise it up to a cap of 100.
        /// </summary>
        int m_curCombo;
        /// <summary>
        /// Digit buffer handed to the HUD together with the numeric score; each conversion call
        /// replaces it with the array that call returns.
        /// </summary>
        char[] m_charScore;

        /// <summary>
        /// First enemy of the combo
        /// </summary>
        bool m_firstComboEnemy;

        /// <summary>
        /// Seeded from the saved best score when LOADING ends, then raised live whenever the run
        /// score passes it.
        /// </summary>
        ulong m_highScore;
        char[] m_charHighScore;

        /// <summary>
        /// Filled by reference from SteamWrapper.ArkSendScore in PrepareSaveParams.
        /// </summary>
        int m_endGameRank;

        /// <summary>
        /// Receives state changes, score updates and the per-frame HudParameters.
        /// </summary>
        WorldHud m_hud;

        /// <summary>
        /// Per-frame values for m_hud.Draw. DrawHud refreshes most of them, and ReInit replaces the
        /// whole object at the start of each run.
        /// </summary>
        HudParameters m_hudParams;

        /// <summary>
        /// Time before displaying MissionsComplete box
        /// </summary>
        float m_timerMissionComplete;

        //HUD REWNARD/PUNISHMENTS
        ArkFontExtended m_additionalMissionText;

        /// <summary>
        /// Which texture this sprite gets depends on the save data checked in LoadTutorial.
        /// </summary>
        CLASS_SPR m_sprTutorialScreen;
        /// <summary>
        /// Sub-state inside WORLD_STATE.TUTORIAL. LoadTutorial sets it to PRE_INTRO; after that
        /// only GetTutorialInput changes it.
        /// </summary>
        TUTORIAL_STATE m_tutoState;
        CLASS_SPR m_sprIntroduction;

        /// <summary>
        /// Updated and drawn behind the achievement, retry and end-score screens, and
        /// re-initialised when the game-over countdown ends.
        /// </summary>
        Protips m_protips;
        /// <summary>
        /// Static so that the static SetRandom methods can query unlocked and forced cosmetics;
        /// Dispose nulls it for every instance.
        /// </summary>
        static CosmeticAchievementsManager m_achManager;
        static EndgameScoreManager m_endScoreManager;
        AskForRetry m_askForRetry;

        /// <summary>
        /// Set by StartGameOver and cleared by StopGameOver.
        /// </summary>
        bool m_isGameOver;
        /// <summary>
        /// Seconds left in the GAMEOVER state. StartState sets it to 2 after normal play and to 0
        /// after MISSIONS_COMPLETE.
        /// </summary>
        float m_timeGameOver;
        /// <summary>
        /// While false, UpdateGameOver plays the lose jingle once and then sets it true.
        /// </summary>
        bool s_switchJingle;

        /// <summary>
        /// Seconds the mission set must stay complete during INGAME before the run switches to
        /// MISSIONS_COMPLETE. DrawHud also treats a value of zero or less as the HUD's
        /// ready-to-show flag.
        /// </summary>
        float m_completeMissionsDelay;
        /// <summary>
        /// Latch so the switch to MISSIONS_COMPLETE happens at most once per run; ReInit and
        /// Initialize clear it.
        /// </summary>
        bool m_hasCompletedMissions;
        /// <summary>
        /// Set when the player answers the missions-complete prompt; it keeps
        /// HudParameters.MissionsComplete false for the rest of the run.
        /// </summary>
        bool m_hasValidatedAfterMissions;

        /// <summary>
        /// Cosmetic picks made in ReInit. Each is below the number of unlocked items of its kind
        /// plus one, unless a forced reward overrides it.
        /// </summary>
        static int s_randomDeco;
        static int s_randomCat;
        static int s_randomPlayer;

        /// <summary>
        /// Speed-scaled time since the last reset; ReInit and Log zero it.
        /// </summary>
        TimeSpan m_timeNoHit;
        TimeSpan m_gamePlayTime;
        /// <summary>
        /// Raw unscaled frame time, split by SFMAGame.SpeedFactorIndex 0 to 3 in the INGAME branch
        /// of Update.
        /// </summary>
        TimeSpan m_timeSpentSlowmo;
        TimeSpan m_timeSpentNormalSpeed;
        TimeSpan m_timeSpentHiSpeed;
        TimeSpan m_timeSpentFuriousSpeed;

        /// <summary>
        /// Particle generator started when GAMEOVER is entered from play. UpdateGameOver kills it
        /// only if its handler still matches the id it was started with.
        /// </summary>
        CLASS_GEN m_genGameOver;
        /// <summary>
        /// Dimming layer drawn under the achievement, retry and end-score screens.
        /// </summary>
        CLASS_SPR m_sprBlackBackground;

        public SpriteBatch SpriteBatch
        {
            get { return m_worldSpriteBatch; }
        }

        public System.IServiceProvider Services
        {
            get { return m_worldServices; }
        }
        /// <summary>
        /// Comes from the current zone, so it is usable only after LoadZone has run.
        /// </summary>
        public ContentManager Content
        {
            get { return m_curZone.Content; }
        }
        public ContentManager WorldContent
        {
            get { return m_worldContent; }
        }

        /// <summary>
        /// private camera screen rectangle
        /// </summary>
        public static Rectangle CameraScreenRect
        {
            get { return m_worldCameraScreenRectangle; }
        }

        public static Rectangle CameraBigScreenRect
        {
            get { return m_worldCameraBigScreenRectangle; }
        }

        public Zone CurrentZone
        {
            get { return m_curZone; }
        }
        public ActorBasePlayer ActorBasePlayer
        {
            get { return m_ActorBasePlayer; }
        }

        public ActorPlayer ActorPlayer
        {
            get { return m_ActorBasePlayer.ActorPlayer; }
        }

        public WORLD_STATE WorldState
        {
            get { return m_currentWorldState; }
        }

        public int Combo
        {
            get { return m_curCombo; }
        }
        /// <summary>
        /// False from a ResetCombo until the first combo enemy is counted, true after that.
        /// </summary>
        public bool ComboStarted
        {
            get { return !m_firstComboEnemy; }
        }

        public ulong HiScore
        {
            get { return m_highScore; }
        }

        /// <summary>
        /// Static, so callers reach it without a World reference; IncrementScore uses it for combo
        /// XP.
        /// </summary>
        public static CosmeticAchievementsManager AchievementsManager
        {
            get { return m_achManager; }
        }

        public static EndgameScoreManager EndScoreManager
        {
            get { return m_endScoreManager; }
        }

        public static int RandomDeco
        {
            get { return s_randomDeco; }
        }

        public static int RandomCat
        {
            get { return s_randomCat; }
        }

        public static int RandomPlayer
        {
            get { return s_randomPlayer; }
        }

        /// <param name="serviceProvider">The game services</param>
        /// <param name="_spriteBatch">The sprite batch of the level</param>
        /// <param name="_camera">The camera of the level</param>
        /// <param name="_game">The underlying game</param>
        public World(System.IServiceProvider serviceProvider, SpriteBatch _spriteBatch,
             GameLibrary.Camera.Camera2D _camera, Game _game)
        {
            // Only stores references and creates the world content manager; zone, player and HUD
            // are not built until LoadContent.
            m_game = _game;
            m_worldServices= serviceProvider;
            m_worldContent = new CLASS_CONTENTMANAGER(serviceProvider, "Content");

            m_worldSpriteBatch = _spriteBatch;

            m_worldCamera = _camera;
        }

        /// <summary>
        /// Tears down in a fixed order. The two static managers are disposed and nulled here, which
        /// affects every World instance.
        /// </summary>
        public void Dispose()
        {
            m_game = null;

            m_protips.Dispose();
            m_protips = null;

            ((CLASS_GPH)m_sprBlackBackground).Dispose();
            m_sprBlackBackground = null;

            m_askForRetry.Dispose();
            m_askForRetry = null;

            m_curZone.Dispose();
            m_curZone = null;

            m_ActorBasePlayer.Dispose();
            m_ActorBasePlayer = null;

            ((CLASS_GPH)m_sprTutorialScreen).Dispose();
            m_sprTutorialScreen = null;

            ((CLASS_GPH)m_sprIntroduction).Dispose();
            m_sprIntroduction = null;

            m_worldServices = null;
            // Unload runs before Dispose so that the assets this manager loaded are released
            // first.
            if (m_worldContent != null)
            {
                m_worldContent.Unload();
                m_worldContent.Dispose();
                m_worldContent = null;
            }
            m_worldSpriteBatch = null;

            m_worldCamera = null;

            m_endScoreManager.Dispose();
            m_endScoreManager = null;

            m_achManager.Dispose();
            m_achManager = null;

            m_hud.Dispose();
            m_charHighScore = null;
            m_charScore = null;

            m_additionalMissionText.Dispose();
            m_additionalMissionText = null;
        }

        /// <summary>Loads the level component</summary>
        public void LoadContent(int _zoneIdx)
        {
            // Loaded first so that the world big file is present before the sprites below load
            // their textures through m_worldContent.
            m_worldContent.Load<BIG_FILE>("GAME/WORLD/WorldBig");

            LoadTutorial();

            LoadAchievements();

            LoadEndScoreManager();

            LoadProtips();

            LoadAskForRetryManager();

            LoadHud();

            // The zone and the players come after the HUD and the managers. Initialize runs last
            // because it calls m_hud.SetScore and m_ActorBasePlayer.Initialize.
            LoadZone(_zoneIdx);

            // Builds the player after the zone; the player constructors receive this World.
            LoadActorPlayers();

            Initialize();

         }

        private void LoadProtips()
        {
            m_protips = new Protips();
            m_protips.LoadContent(GameMain.Singleton.HudContent, m_worldSpriteBatch);
        }

        private void LoadAskForRetryManager()
        {
            m_askForRetry = new AskForRetry();
            m_askForRetry.LoadContent(GameMain.Singleton.HudContent, m_worldSpriteBatch);
        }

        private void LoadEndScoreManager()
        {
            m_endScoreManager = new EndgameScoreManager();
            m_endScoreManager.LoadContent(GameMain.Singleton.HudContent, m_worldSpriteBatch);
        }

        private void LoadAchievements()
        {
            m_achManager = new CosmeticAchievementsManager();
            m_achManager.LoadContent(GameMain.Singleton.HudContent, m_worldSpriteBatch);
        }

        private void LoadTutorial()
        {
            // Picks the explanation screen when no upgrade entry exists or when the first flag of
            // the last entry is false, and the protips screen otherwise. For example, with three
            // entries whose last entry has [0] true, the protips screen loads.
            if (SFMAGame.WorldSave.m_upgradesUnlocked.Count == 0 || !SFMAGame.WorldSave.m_upgradesUnlocked[SFMAGame.WorldSave.m_upgradesUnlocked.Count - 1][0])
            {
                m_sprTutorialScreen = new CLASS_SPR("GAME/MENUS/HowToPlay/screen_explications", m_worldContent, m_worldSpriteBatch);
            }
            else 
            {
                m_sprTutorialScreen = new CLASS_SPR("GAME/MENUS/HowToPlay/screen_protips", m_worldContent, m_worldSpriteBatch);
            }
            m_sprTutorialScreen.m_sprX = 640f;
            m_sprTutorialScreen.m_sprY = 360f;
            // 1280/1920 is about 0.667, which fits 1920-wide art to the 1280-wide screen, centred
            // at (640, 360).
            m_sprTutorialScreen.m_sprScaleX = 1280 / 1920f;
            m_sprTutorialScreen.m_sprScaleY = 1280 / 1920f;
            m_sprTutorialScreen.m_sprShaderGlobalOn = false;
            // Camera and global shader are off, so the sprite stays fixed on screen at Z 6.
            m_sprTutorialScreen.m_sprCameraOn = false;
            m_sprTutorialScreen.m_sprZ = 6;
            // Called after all the position and scale fields are set.
            m_sprTutorialScreen.Ark_SprRecalcOneFrameAnim();

            m_sprIntroduction = new CLASS_SPR("GAME/WORLD/Introduction", m_worldContent, m_worldSpriteBatch);
            m_sprIntroduction.m_sprX = 640f;
            m_sprIntroduction.m_sprY = 360f;
            m_sprIntroduction.m_sprScaleX = 1280 / 1920f;
            m_sprIntroduction.m_sprScaleY = 1280 / 1920f;
            m_sprIntroduction.m_sprShaderGlobalOn = false;
            m_sprIntroduction.m_sprCameraOn = false;
            m_sprIntroduction.m_sprZ = 6;
            m_sprIntroduction.Ark_SprRecalcOneFrameAnim();

            // Every load starts the tutorial sequence from the beginning; GetTutorialInput
            // advances it.
            m_tutoState = TUTORIAL_STATE.PRE_INTRO;

            m_sprBlackBackground = new CLASS_SPR("QuadNoir", m_worldContent, m_worldSpriteBatch);
            m_sprBlackBackground.m_sprX = 640f;
            m_sprBlackBackground.m_sprY = 360f;
            m_sprBlackBackground.m_sprZ = 6;
            // The red, green and blue values come from white, and the alpha argument is 0.75, so
            // the quad draws partly transparent over the scene.
            m_sprBlackBackground.m_sprRGBA = new Color(Color.White.R, Color.White.G, Color.White.B, (0.75f * 1));
            // Scales the texture to full screen size whatever its pixel size: a 64x64 texture
            // would get 20 by 11.25.
            m_sprBlackBackground.m_sprScaleX = 1280f / m_sprBlackBackground.m_texWidth;
            m_sprBlackBackground.m_sprScaleY = 720f / m_sprBlackBackground.m_texHeight;
            m_sprBlackBackground.m_sprCameraOn = false;
            m_sprBlackBackground.m_sprShaderGlobalOn = false;
        }

        /// <summary>
        /// Load zone
        /// </summary>
        private void LoadZone(int _zoneIdx)
        {
            m_curZoneIdx = _zoneIdx;
            // The zone receives this World, so it must be created after the world content manager
            // and before the players.
            m_curZone = new Zone(this, m_curZoneIdx);
            m_curZone.LoadContent();
        }

        private void LoadActorPlayers()
        {
            // The base player uses the world content, not the zone content, so it outlives zone
            // reloads.
            m_ActorBasePlayer = new ActorBasePlayer(WorldContent, SpriteBatch, this);

            LoadActorBasePlayer( Vector2.Zero);
        }

        private void LoadActorBasePlayer(Vector2 _startPos)
        {
            // A single PLAYER_LOAD is reused for all three actors. Only m_spritePath changes
            // between constructions, so all three share the same action tables, physics and start
            // position.
            PLAYER_LOAD playerLoad = new PLAYER_LOAD();

            // Always three parts: index 0 owns the content and indexes 1 and 2 borrow it.
            ActorPlayerPlatformer[] actors = new ActorPlayerPlatformer[3];

            #region ACTIONS
            // Every action list below is filled to 16 entries in the same order as m_actions.
            playerLoad.m_actions = new List<PLAYER_ACTION>();
            playerLoad.m_actionsPartDeco = new List<int>();
            playerLoad.m_actionsPartDecoDecX = new List<int>();
            playerLoad.m_actionsPartDecoDecY = new List<int>();
            playerLoad.m_actionsPriority = new List<ACTION_PRIORITY>();
            playerLoad.m_collConsequenceParticules = new List<COLLISION_RESPONSE>();
            playerLoad.m_collTypesParticules = new List<int>();
            playerLoad.m_partCollResponseParticules = new List<int>();
            playerLoad.m_partCollResponseParticulesDecX = new List<int>();
            playerLoad.m_partCollResponseParticulesDecY = new List<int>();
            playerLoad.m_partShots = new List<int>();
            #endregion

            //load special big file for every thumbs
            BigFileContentReader.ResetSelectList();
            // Selects the three sprite folders that are later assigned to m_spritePath, one per
            // actor.
            BigFileContentReader.AddFileToLoad("GAME/WORLD/Players/Foot/");
            BigFileContentReader.AddFileToLoad("GAME/WORLD/Players/Foot_1/");
            BigFileContentReader.AddFileToLoad("GAME/WORLD/Players/Foot_2/");



            //Load ACTION
            playerLoad.m_actions.Add(PLAYER_ACTION.IDLE);
            playerLoad.m_actions.Add(PLAYER_ACTION.WALK);
            playerLoad.m_actions.Add(PLAYER_ACTION.JUMP);
            playerLoad.m_actions.Add(PLAYER_ACTION.FALL);
            playerLoad.m_actions.Add(PLAYER_ACTION.HIT);
            playerLoad.m_actions.Add(PLAYER_ACTION.DIE);
            playerLoad.m_actions.Add(PLAYER_ACTION.SPAWN);
            playerLoad.m_actions.Add(PLAYER_ACTION.SCRIPT);
            playerLoad.m_actions.Add(PLAYER_ACTION.BUMP);
            playerLoad.m_actions.Add(PLAYER_ACTION.HEAL);
            playerLoad.m_actions.Add(PLAYER_ACTION.FIRE);
            playerLoad.m_actions.Add(PLAYER_ACTION.FREEZE);
            playerLoad.m_actions.Add(PLAYER_ACTION.TNT);
            playerLoad.m_actions.Add(PLAYER_ACTION.SHIT);
            playerLoad.m_actions.Add(PLAYER_ACTION.DROP_TURRET);
            playerLoad.m_actions.Add(PLAYER_ACTION.RODEO);

            // Every entry is -1 except the second and third, marked saut and fall, which line up
            // with JUMP and FALL in m_actions.
            playerLoad.m_actionsPartDeco.Add(-1);
            playerLoad.m_actionsPartDeco.Add(89);//saut
            playerLoad.m_actionsPartDeco.Add(87);//fall
            playerLoad.m_actionsPartDeco.Add(-1);
            playerLoad.m_actionsPartDeco.Add(-1);
            playerLoad.m_actionsPartDeco.Add(-1);
            playerLoad.m_actionsPartDeco.Add(-1);
            playerLoad.m_actionsPartDeco.Add(-1);
            playerLoad.m_actionsPartDeco.Add(-1);
            playerLoad.m_actionsPartDeco.Add(-1);
            playerLoad.m_actionsPartDeco.Add(-1);
            playerLoad.m_actionsPartDeco.Add(-1);
            playerLoad.m_actionsPartDeco.Add(-1);
            playerLoad.m_actionsPartDeco.Add(-1);
            playerLoad.m_actionsPartDeco.Add(-1);
            playerLoad.m_actionsPartDeco.Add(-1);

            playerLoad.m_actionsPartDecoDecX.Add(0);
            playerLoad.m_actionsPartDecoDecX.Add(0);
            playerLoad.m_actionsPartDecoDecX.Add(0);
            playerLoad.m_actionsPartDecoDecX.Add(0);
            playerLoad.m_actionsPartDecoDecX.Add(0);
            playerLoad.m_actionsPartDecoDecX.Add(0);
            playerLoad.m_actionsPartDecoDecX.Add(0);
            playerLoad.m_actionsPartDecoDecX.Add(0);
            playerLoad.m_actionsPartDecoDecX.Add(0);
            playerLoad.m_actionsPartDecoDecX.Add(0);
            playerLoad.m_actionsPartDecoDecX.Add(0);
            playerLoad.m_actionsPartDecoDecX.Add(0);
            playerLoad.m_actionsPartDecoDecX.Add(0);
            playerLoad.m_actionsPartDecoDecX.Add(0);
            playerLoad.m_actionsPartDecoDecX.Add(0);
            playerLoad.m_actionsPartDecoDecX.Add(0);

            // Only the second and third entries get a Y offset of 45, matching the two non -1
            // entries of m_actionsPartDeco.
            playerLoad.m_actionsPartDecoDecY.Add(0);
            playerLoad.m_actionsPartDecoDecY.Add(45);
            playerLoad.m_actionsPartDecoDecY.Add(45);
            playerLoad.m_actionsPartDecoDecY.Add(0);
            playerLoad.m_actionsPartDecoDecY.Add(0);
            playerLoad.m_actionsPartDecoDecY.Add(0);
            playerLoad.m_actionsPartDecoDecY.Add(0);
            playerLoad.m_actionsPartDecoDecY.Add(0);
            playerLoad.m_actionsPartDecoDecY.Add(0);
            playerLoad.m_actionsPartDecoDecY.Add(0);
            playerLoad.m_actionsPartDecoDecY.Add(0);
            playerLoad.m_actionsPartDecoDecY.Add(0);
            playerLoad.m_actionsPartDecoDecY.Add(0);
            playerLoad.m_actionsPartDecoDecY.Add(0);
            playerLoad.m_actionsPartDecoDecY.Add(0);
            playerLoad.m_actionsPartDecoDecY.Add(0);

            // Priorities are listed in the same 16 slots as the actions.
            playerLoad.m_actionsPriority.Add(ACTION_PRIORITY.IDLE);
            playerLoad.m_actionsPriority.Add(ACTION_PRIORITY.WALK);
            playerLoad.m_actionsPriority.Add(ACTION_PRIORITY.JUMP);
            playerLoad.m_actionsPriority.Add(ACTION_PRIORITY.FALL);
            playerLoad.m_actionsPriority.Add(ACTION_PRIORITY.SPAWN);
            playerLoad.m_actionsPriority.Add(ACTION_PRIORITY.DIE);
            playerLoad.m_actionsPriority.Add(ACTION_PRIORITY.HIT);
            playerLoad.m_actionsPriority.Add(ACTION_PRIORITY.DIE);
            playerLoad.m_actionsPriority.Add(ACTION_PRIORITY.HIT);
            playerLoad.m_actionsPriority.Add(ACTION_PRIORITY.SCRIPT);
            playerLoad.m_actionsPriority.Add(ACTION_PRIORITY.SCRIPT);
            playerLoad.m_actionsPriority.Add(ACTION_PRIORITY.SCRIPT);
            playerLoad.m_actionsPriority.Add(ACTION_PRIORITY.SCRIPT);
            playerLoad.m_actionsPriority.Add(ACTION_PRIORITY.SCRIPT);
            playerLoad.m_actionsPriority.Add(ACTION_PRIORITY.SCRIPT);
            playerLoad.m_actionsPriority.Add(ACTION_PRIORITY.SHOOT);

            //Particules collision consequences
            playerLoad.m_collConsequenceParticules.Add(COLLISION_RESPONSE.BOUNCE);
            // Five collision groups, each adding one entry to all five particle lists. Every group
            // uses BOUNCE with -1 and zero offsets; only the obstacle type differs.
            playerLoad.m_collTypesParticules.Add((int)ETypesObstaclesFlags.TYPE_OBSTACLE_DESTRUCTIBLE);
            playerLoad.m_partCollResponseParticules.Add(-1);
            playerLoad.m_partCollResponseParticulesDecX.Add(0);
            playerLoad.m_partCollResponseParticulesDecY.Add(0);
            playerLoad.m_collConsequenceParticules.Add(COLLISION_RESPONSE.BOUNCE);
            playerLoad.m_collTypesParticules.Add((int)ETypesObstaclesFlags.TYPE_OBSTACLE_ONEWAY_TOP);
            playerLoad.m_partCollResponseParticules.Add(-1);
            playerLoad.m_partCollResponseParticulesDecX.Add(0);
            playerLoad.m_partCollResponseParticulesDecY.Add(0);
            playerLoad.m_collConsequenceParticules.Add(COLLISION_RESPONSE.BOUNCE);
            playerLoad.m_collTypesParticules.Add((int)ETypesObstaclesFlags.TYPE_OBSTACLE);
            playerLoad.m_partCollResponseParticules.Add(-1);
            playerLoad.m_partCollResponseParticulesDecX.Add(0);
            playerLoad.m_partCollResponseParticulesDecY.Add(0);
            playerLoad.m_collConsequenceParticules.Add(COLLISION_RESPONSE.BOUNCE);
            playerLoad.m_collTypesParticules.Add((int)ETypesObstaclesFlags.TYPE_CHARACTER_PLAYER);
            playerLoad.m_partCollResponseParticules.Add(-1);
            playerLoad.m_partCollResponseParticulesDecX.Add(0);
            playerLoad.m_partCollResponseParticulesDecY.Add(0);
            playerLoad.m_collConsequenceParticules.Add(COLLISION_RESPONSE.BOUNCE);
            playerLoad.m_collTypesParticules.Add((int)ETypesObstaclesFlags.TYPE_OBSTACLE3);
            playerLoad.m_partCollResponseParticules.Add(-1);
            playerLoad.m_partCollResponseParticulesDecX.Add(0);
            playerLoad.m_partCollResponseParticulesDecY.Add(0);

            //Param physique
            playerLoad.m_force = 40;
            // Physics values and 3 lives, shared by all three actor parts.
            playerLoad.m_gravityAngle = 270;
            playerLoad.m_gravityForce = 1;
            playerLoad.m_life = 3;
            playerLoad.m_moveSpeed = 4.5F;


            // With the zero start position passed in by LoadActorPlayers, X = 1596 + 768 = 2364
            // and Y = 1356 + 1152 = 2508.
            playerLoad.m_X = (_startPos.X + 1596) + 768f;
            playerLoad.m_Y = (_startPos.Y + 1356) + 1152f;
            playerLoad.m_Z = Z.Z_PLAYER;

            //Foot (Body)
            playerLoad.m_spritePath = "GAME/WORLD/Players/Foot/";
            // Built first because actors 1 and 2 take its PlayerContent in their constructors.
            actors[0] = new ActorPlayerPlatformer(playerLoad, this);

            //Hand left
            playerLoad.m_spritePath = "GAME/WORLD/Players/Foot_1/";
            // Shares actors[0].PlayerContent instead of loading its own.
            actors[1] = new ActorPlayerPlatformer(playerLoad, this, actors[0].PlayerContent);
            playerLoad.m_spritePath = "GAME/WORLD/Players/Foot_2/";
            actors[2] = new ActorPlayerPlatformer(playerLoad, this, actors[0].PlayerContent);

            // The base player receives all three parts as one array.
            m_ActorBasePlayer.LoadPlayer(actors);
        }

        private void LoadHud()
        {
            m_hud = new WorldHud();

            m_hud.LoadContent(GameMain.Singleton.HudContent, m_worldSpriteBatch);

            m_hudParams = new HudParameters();

            // Starts with empty text; StartState for INGAME passes it to
            // ChangeCurrentAdditionalText.
            m_additionalMissionText = new ArkFontExtended("", ARK_FNT_EXTENDED_TYPE.NONE, 0,25);
        }

        #endregion

        #region Initialisation

        public void Initialize()
        {
            // Both states are set to LOADING, so the first Update sees no transition:
            // StartState(LOADING) is skipped and the LOADING branch of Update runs directly.
            m_newWorldState = (WORLD_STATE.LOADING);
            m_currentWorldState = (WORLD_STATE.LOADING);

            // In a fresh instance m_curCombo is 0, so the logging branch of ResetCombo is skipped
            // and the combo simply becomes 1 with the first-enemy flag set.
            ResetCombo();
            //POINTS
            m_score = 0;
            // Two 15-character buffers are allocated here; later conversions reuse them through
            // the returned arrays.
            m_charScore = new char[15];
            m_charHighScore = new char[15];
            // The array returned by the conversion replaces m_charScore and goes to the HUD
            // together with the numeric zero.
            m_charScore = (char[])CLASS_TOOLS.Ark_ToolsToCharArray((ulong)m_score, m_charScore, 10, (int)0, IntToCharType.DEFAULT);
            m_hud.SetScore(m_charScore, m_score);

            // Initialises the base player with index 0.
            m_ActorBasePlayer.Initialize((int)0);

            // Seeds the two mission-complete timers that ReInit later restores to the same values.
            m_completeMissionsDelay = 1.5f;
            m_timerMissionComplete = 2f;
            m_hasCompletedMissions = false;
        }
        public void ReInit()
        {
            // Background, kitten, then player. Each pick may consume a forced reward through
            // UnforceReward, so this order decides which forced reward is used first.
            SetRandomBackground();
            SetRandomKitty();
            SetRandomPlayer();
            // Applies the freshly chosen player index to the base player.
            m_ActorBasePlayer.SetCurrentPlayer(s_randomPlayer);
            

            m_hasCompletedMissions = false;
            // Resets the mission manager's log and GameMain before the zone.
            GameMain.MissionManager.ReInitLog();
            GameMain.ReInit();

            // Resets the zone for a new run; its content stays loaded.
            m_curZone.ReInit();

            m_score = 0;
            m_charScore = (char[])CLASS_TOOLS.Ark_ToolsToCharArray((ulong)m_score, m_charScore, 10, 0, IntToCharType.DEFAULT);
            m_hud.SetScore(m_charScore, m_score);
            m_hudParams.TimerPrompt = 0;

            ResetCombo();

            //BASE params
            m_hudParams = new HudParameters();

            // Lets the missions-complete prompt show again in the new run.
            m_hasValidatedAfterMissions = false;
            
            m_completeMissionsDelay = 1.5f;
            m_timerMissionComplete = 2f;

            // Each mission of the current set is re-initialised; without a set this is skipped.
            if (GameMain.MissionManager.CurrentMissionSet != null)
            {
                for(int i = 0; i < GameMain.MissionManager.CurrentMissionSet.Missions.Count; i++) 
                {
                    GameMain.MissionManager.CurrentMissionSet.Missions[i].ReInit();
                }
            }

            // All run timers restart from zero.
            m_gamePlayTime = TimeSpan.Zero;
            m_timeNoHit = TimeSpan.Zero;
            m_timeSpentSlowmo = TimeSpan.Zero;
            m_timeSpentNormalSpeed = TimeSpan.Zero;
            m_timeSpentHiSpeed = TimeSpan.Zero;
            m_timeSpentFuriousSpeed = TimeSpan.Zero;
        }

        #endregion

        #region State Management



        private void UpdateCurrentWorldState(float _elapsed)
        {
            // Only acts when a new state was requested, so states that never change
            // m_newWorldState skip this work. For example, going from INGAME to GAMEOVER runs
            // EndState(INGAME), which does nothing, stores INGAME as previous, tells the HUD and
            // runs StartState(GAMEOVER).
            if (m_currentWorldState != m_newWorldState)
            {
                // Runs while m_currentWorldState still holds the old state, which is what EndState
                // switches on.
                EndState(_elapsed);

                m_previousWorldState = m_currentWorldState;
                m_currentWorldState = m_newWorldState;

                // The HUD learns of the new state before StartState runs.
                m_hud.ChangeState(m_currentWorldState);
                StartState();
            }
        }

        private void EndState(float _elapsed)
        {
            // Cleanup per state being left; PAUSE, INGAME, GAMEOVER_STATUE and TUTORIAL need none.
            switch (m_currentWorldState)
            {
                case WORLD_STATE.GAMEOVER:
                    GameMain.SetUpdateSpritesOnly(false);
                    break;
                case WORLD_STATE.LOADING:
                    // Leaving LOADING is where the saved best score becomes the live high score
                    // that the score methods compare against.
                    m_highScore = SFMAGame.WorldSave.m_bestScore;
                    m_charHighScore = (char[])CLASS_TOOLS.Ark_ToolsToCharArray((ulong)m_highScore, m_charHighScore, 11, 0, IntToCharType.DEFAULT);
                    m_hud.SetHighScore(m_charHighScore, m_highScore);
                    break;
                case WORLD_STATE.ACHIEVEMENTS:
                    SFMAGame.s_updateParticules = true;
                    break;
                case WORLD_STATE.PROGRESSION:
                    // Leaving PROGRESSION starts a new run.
                    ReInit();
                    break;
                case WORLD_STATE.MISSIONS_COMPLETE:
                    // Resumes the particles that StartState paused on entry, and sets
                    // EndGameChoice in the HUD parameters.
                    m_hudParams.EndGameChoice = true;
                    SFMAGame.s_updateParticules = true;
                    break;
                case WORLD_STATE.FADE:
                    ReInit();
                    // Leaving FADE restarts the run and then fades back in from black over 60.
                    GameLibrary.LowLevel.CLASS_MOD_TRANSITION.Mod_FadeStartFadeInBlack(60);
                    break;
                case WORLD_STATE.END_SCORE:
                    // Undoes StartState(END_SCORE): hides the cursor and turns relative mouse mode
                    // back on.
                    GameLibrary.LowLevel.CLASS_GAMEPAD.ShowCursorPC(false);
                    GameLibrary.LowLevel.CLASS_GAMEPAD.ForceRelativeMouseMode(true);
                    break;
                case WORLD_STATE.INGAME:
                        break;
                case WORLD_STATE.PAUSE:
                    break;
                case WORLD_STATE.GAMEOVER_STATUE:
                    break;
                case WORLD_STATE.TUTORIAL:
                    break;
            }
        }

        private void StartState()
        {
            switch (m_currentWorldState)
            {
                // Entering play turns particles on and queues the mission text for the HUD.
                case WORLD_STATE.INGAME:
                    SFMAGame.s_updateParticules = true;
                    ChangeCurrentAdditionalText(m_additionalMissionText);
                    // When play resumes after the missions-complete prompt, the generator, the new
                    // music pick and the sprites-only reset are skipped, so the current song keeps
                    // playing.
                    if (m_previousWorldState != WORLD_STATE.MISSIONS_COMPLETE)
                    {
                        SFMAGame.s_partLocal.Ark_PartStartGenerator(95, 640f, 360f);
                        //choose music 
                        GameMain.s_rndmusic = (float)CLASS_TOOLS.m_random.NextDouble();
                        GameMain.s_rndmusic = GameMain.s_rndmusic * (m_achManager.GetNbItemsUnlocked(COSMETIC_REWARD_TYPE.MUSIC) + 1);
                        // A forced music reward overrides the roll: forced 0 becomes 1 and plays
                        // the first song, forced 1 becomes 2 and plays the second. The reward is
                        // then consumed.
                        int forcedMusic = m_achManager.HasToForceUpgrade(COSMETIC_REWARD_TYPE.MUSIC);
                        if (forcedMusic != -1)
                        {
                            GameMain.s_rndmusic = forcedMusic + 1;
                            m_achManager.UnforceReward();
                        }
                        // Values above 2 all pick the third song, however many items are unlocked.
                        if (GameMain.s_rndmusic <= 1)
                        {
                            SFMAGame.AudioBank.PlaySong("MUSIC_NORMAL1");
                        }
                        else if (GameMain.s_rndmusic <= 2)
                        {
                            SFMAGame.AudioBank.PlaySong("MUSIC_NORMAL2");
                        }
                        else
                        {
                            SFMAGame.AudioBank.PlaySong("MUSIC_NORMAL3");
                        }
                        GameMain.SetUpdateSpritesOnly(false);
                    }
                    break;
                case WORLD_STATE.MISSIONS_COMPLETE:
                    SFMAGame.s_updateParticules = false;
                    break;
                case WORLD_STATE.LOADING:
                    // Reached only when LOADING is requested after some other state, because
                    // Initialize sets both states to LOADING.
                    SFMAGame.s_singleton.ResetElapsedTime();
                    break;
                case WORLD_STATE.END_SCORE:
                    // The end-score screen needs a visible cursor in absolute mouse mode, is
                    // initialised with the run score, stops all shots and switches to the
                    // progression music.
                    GameLibrary.LowLevel.CLASS_GAMEPAD.ShowCursorPC(true);
                    GameLibrary.LowLevel.CLASS_GAMEPAD.ForceRelativeMouseMode(false);
                    m_endScoreManager.Init(m_score);
                    StopShots();
                    SFMAGame.AudioBank.PlaySong("MUSIC_PROG_TREE");
                    break;
                case WORLD_STATE.ACHIEVEMENTS:
                    StopShots();
                    SFMAGame.AudioBank.PlaySong("MUSIC_PROG_TREE");
                    break;
                case WORLD_STATE.ASK_RETRY:
                    SFMAGame.s_updateParticules = false;
                    break;
                case WORLD_STATE.PROGRESSION:
                    SFMAGame.AudioBank.PlaySong("MUSIC_PROG_TREE");
                    GameMain.ProgressionTree.PostInitHUD();
                    break;
                case WORLD_STATE.FADE:
                    GameLibrary.LowLevel.CLASS_MOD_TRANSITION.Mod_FadeStartFadeOutBlack(60);
                    break;
                case WORLD_STATE.GAMEOVER:
                    // Two seconds of game over with the jingle flag set.
                    m_timeGameOver = 2.0f;
                    s_switchJingle = true;
                    // After normal play, the generator starts, and the flag is cleared unless the
                    // statue is in its death state, so UpdateGameOver plays the lose jingle.
                    if (m_previousWorldState != WORLD_STATE.MISSIONS_COMPLETE)
                    {
                        m_genGameOver = SFMAGame.s_partLocal.Ark_PartStartGenerator(94, 640f, 360f);
                        if (!m_curZone.ZoneStatue.StatueStateDeath())
                            s_switchJingle = false;
                    }
                    else
                    {
                        // Coming from the missions-complete prompt, the countdown is zero, so
                        // UpdateGameOver routes onward on its first frame and no lose jingle
                        // plays.
                        m_timeGameOver = 0.0f;
                    }
                    SFMAGame.ForceSpeedFactor(1);
                    SFMAGame.UnForceSpeedFactor();
                    // Save fields are filled in before DoSave writes them.
                    PrepareSaveParams();
                    SFMAGame.DoSave();
                    break;
                case WORLD_STATE.TUTORIAL:
                    GameLibrary.LowLevel.CLASS_MOD_TRANSITION.Mod_FadeStartFadeOutBlack(60);
                    break;
                case WORLD_STATE.PAUSE:
                    break;
                case WORLD_STATE.GAMEOVER_STATUE:
                    break;
               
            }
        }
        public void StartGameOverStatue()
        {
            // Takes effect at the next Update, when UpdateCurrentWorldState applies it.
            m_newWorldState = WORLD_STATE.GAMEOVER_STATUE;
        }

        public void StartGameOver()
        {
            // Also entered from UpdateMissionsCompleteInput when the player ends the run at the
            // prompt.
            m_newWorldState = WORLD_STATE.GAMEOVER;
            m_isGameOver = true;
        }

        public void StopGameOver()
        {
            // Used after FADE and PROGRESSION finish; the EndState for those states then calls
            // ReInit on the next frame.
            m_newWorldState = WORLD_STATE.INGAME;
            m_isGameOver = false;
        }
        #endregion
        #region Mission logs
        public void IncPoopValue()
        {

        }

        public void IncItemCollected(int _idx)
        {

        }

        public void IncItemUsed(int _idx)
        {

        }

        public void IncTotalComboValue(int _value)
        {

        }

        public void IncTotalCombo()
        {

        }

        public void SetMaxCombo(int _value)
        {

        }

        public void IncSpeedChanges()
        {

        }

        public void IncHitEnemy()
        {

        }

        public void IncHitTrap()
        {

        }

        public void IncTotalHits()
        {

        }
        private void Log()
        {
            // Zeroes the same two timers that ReInit zeroes.
            m_gamePlayTime = TimeSpan.Zero;
            m_timeNoHit = TimeSpan.Zero;
        }
        #endregion

        #region Steam wrapper
        private void PrepareSaveParams()
        {
            // Sends the run score and receives the rank by reference.
            SteamWrapper.ArkSendScore(m_score, ref m_endGameRank);
            m_endScoreManager.SetNewHiScore(false);
            // The new-best flag is cleared first, then set only when this run's score beats the
            // saved best. In that case the save gets m_highScore, which the score methods raise
            // whenever the score passes it.
            if (m_score > SFMAGame.WorldSave.m_bestScore)
            {
                SFMAGame.WorldSave.SetHighScore(m_highScore);

                m_endScoreManager.SetNewHiScore(true);
            }
            
            // The mission set index is always saved; a completed set also gives the progression
            // tree a token.
            SFMAGame.WorldSave.m_curMissionSet = GameMain.MissionManager.CurMissionSetIdx;
            if (GameMain.MissionManager.CurrentMissionSet != null && GameMain.MissionManager.CurrentMissionSet.IsComplete())
            {
                GameMain.ProgressionTree.RewardToken();
            }
        }
        #endregion
        #region Additional displays
        static void SetRandomPlayer()
        {
            // The value is kept below 1.0 so that the scaled index stays below the unlocked count
            // plus one.
            double rand = CLASS_TOOLS.m_random.NextDouble();

            if (rand >= 1.0)
            {
                rand -= 0.0001;
            }

            // Truncation spreads the pick evenly. With 2 unlocked players the factor is 3, so a
            // roll of 0.7 gives 2.1 and index 2.
            s_randomPlayer = (int)(rand * (m_achManager.GetNbItemsUnlocked(COSMETIC_REWARD_TYPE.PLAYER) + 1));
            // A forced reward replaces the random pick and is consumed straight away.
            int forcedRand = m_achManager.HasToForceUpgrade(COSMETIC_REWARD_TYPE.PLAYER);
            if (forcedRand != -1)
            {
                s_randomPlayer = forcedRand;
                m_achManager.UnforceReward();
            }
        }

        static void SetRandomKitty()
        {
            double rand = CLASS_TOOLS.m_random.NextDouble();

            if (rand >= 1.0)
            {
                rand -= 0.0001;
            }

            // Same scheme as the player pick: with 0 unlocked kittens the factor is 1 and the
            // index is always 0.
            s_randomCat = (int)(rand * (m_achManager.GetNbItemsUnlocked(COSMETIC_REWARD_TYPE.KITTEN) + 1));
            int forcedRand = m_achManager.HasToForceUpgrade(COSMETIC_REWARD_TYPE.KITTEN);
            if (forcedRand != -1)
            {
                s_randomCat = forcedRand;
                m_achManager.UnforceReward();
            }
        }

        static void SetRandomBackground()
        {
            // Random.Next(n) returns 0 to n-1, with n the unlocked count plus one, so with no
            // unlocked backgrounds the index is 0.
            s_randomDeco = CLASS_TOOLS.m_random.Next(1 + m_achManager.GetNbItemsUnlocked(COSMETIC_REWARD_TYPE.BACKGROUND));
            int forcedRand = m_achManager.HasToForceUpgrade(COSMETIC_REWARD_TYPE.BACKGROUND);
            if (forcedRand != -1)
            {
                s_randomDeco = forcedRand;
                m_achManager.UnforceReward();
            }
        }

        public void ChangeCurrentAdditionalText(ArkFontExtended _additionalText)
        {
            // A null text is ignored. The change flag is cleared at the end of DrawHud, so the HUD
            // sees it for one drawn frame.
            if (_additionalText != null)
            {
                m_hudParams.MissionText = _additionalText.Text;
                m_hudParams.HasToChangeMissionText = true;
            }
        }

        public void StopShots()
        {
            // Delegates to the zone; used before the end-of-run screens and at the
            // missions-complete prompt.
            m_curZone.StopShots();
        }
        #endregion

        #region Points
        public void IncrementScoreWithCurCombo(int _rewardValue)
        {
            // The reward is multiplied by the current combo with no first-enemy handling: a reward
            // of 50 at combo 4 adds 200.
            int curValue = _rewardValue * m_curCombo;

            m_score += (uint)curValue;
            // Caps the displayed score at eleven nines.
            if(m_score>99999999999)
                m_score = 99999999999;
            SFMAGame.WorldSave.m_nbTotalPoints += curValue;
            // Lifetime points from the save. The thresholds are tested highest first, so one call
            // awards at most one achievement: a total of 80,000 awards ACH_POINTS_2.
            if (SFMAGame.WorldSave.m_nbTotalPoints > 200000)
            {
                POOFGamerServices.AwardAchievement(ACHIEVEMENTS.ACH_POINTS_3);
            }
            else if (SFMAGame.WorldSave.m_nbTotalPoints > 75000)
            {
                POOFGamerServices.AwardAchievement(ACHIEVEMENTS.ACH_POINTS_2);
            }
            else if (SFMAGame.WorldSave.m_nbTotalPoints > 15000)
            {
                POOFGamerServices.AwardAchievement(ACHIEVEMENTS.ACH_POINTS_1);
            }
            // The score is converted and sent to the HUD.
            m_charScore = (char[])CLASS_TOOLS.Ark_ToolsToCharArray((ulong)m_score, m_charScore, 11, 0, IntToCharType.DEFAULT);
            m_hud.SetScore(m_charScore, m_score);
            

            // Keeps the live high score at or above the score and refreshes its HUD digits only
            // when it changes.
            if (m_score > m_highScore)
            {
                m_highScore = m_score;
                
                m_charHighScore = (char[])CLASS_TOOLS.Ark_ToolsToCharArray((ulong)m_highScore, m_charHighScore, 11, 0, IntToCharType.DEFAULT);
                m_hud.SetHighScore(m_charHighScore, m_highScore);
            }
            // The mission log score only ever goes up; it is stored as an int.
            if (m_score > (ulong)GameMain.MissionManager.Log.Score)
            {
                GameMain.MissionManager.Log.Score = (int)m_score;
            }
        }

        public void IncrementScore(int _rewardValue)
        {
            // Before the first combo enemy the combo is not raised. After it, the combo grows by
            // the speed index plus one: combo 3 at index 2 becomes 6, and any result of 100 or
            // more is set to 100.
            if (!m_firstComboEnemy)
            {
                AchievementsManager.AwardXP(XP_SOURCE.COMBO, SFMAGame.SpeedFactorIndex + 1);
                m_curCombo += SFMAGame.SpeedFactorIndex + 1;
                //Cap the combo multiplier at 100x
                if (m_curCombo >= 100 )
                {
                    m_curCombo = 100;
                }
                //If game was triggered with special speed ignore combo1
                else if ( m_curCombo == 1 && SFMAGame.SpeedFactorIndex == 0)
                {
                        // Reached when the combo goes from 0 to 1 at speed index 0, so the second
                        // enemy scores 2x instead of 1x.
                        m_curCombo++;
                }
                if (m_curCombo > GameMain.MissionManager.Log.NbCombosMax)
                {
                    GameMain.MissionManager.Log.NbCombosMax = m_curCombo;
                }
            }

            // The reward times the combo times the upgrade percentage, truncated to int. The first
            // enemy uses combo 1 from ResetCombo; for example, 100 * 1 * PercentUpgrade.
            int curValue = (int)(_rewardValue * m_curCombo * DradaRa.GAME.Progression.Upgrade.PercentUpgrade);

            m_score += (ulong)curValue;
            SFMAGame.WorldSave.m_nbTotalPoints += curValue;
            m_charScore = (char[])CLASS_TOOLS.Ark_ToolsToCharArray((ulong)m_score, m_charScore, 11, 0, IntToCharType.DEFAULT);
            // After the first enemy is scored at 1x, the combo drops to 0 and the flag clears. The
            // next enemy then adds the speed index plus one: at index 1 it gets 2; at index 0 it
            // gets 1, which is raised to 2.
            if (m_firstComboEnemy == true)
            {
                //We shouldn't start at 1x
                m_curCombo = 0;

                m_firstComboEnemy = false;
            }

            // The HUD score is refreshed after the combo bookkeeping, and the high score is
            // checked after that.
            m_hud.SetScore(m_charScore, m_score);

            if (m_score > m_highScore)
            {
                m_highScore = m_score;

                m_charHighScore = (char[])CLASS_TOOLS.Ark_ToolsToCharArray((ulong)m_highScore, m_charHighScore, 11, 0, IntToCharType.DEFAULT);
                m_hud.SetHighScore(m_charHighScore, m_highScore);
            }

            if (m_score > (ulong)GameMain.MissionManager.Log.Score)
            {
                GameMain.MissionManager.Log.Score = (int)m_score;
            }
        }

        public void IncrementComboBoss()
        {
            // The same combo step as IncrementScore but without scoring. On the first combo enemy
            // it only sets the combo to 0 and clears the flag, so no enemy is scored at 1x.
            if (!m_firstComboEnemy)
            {
                AchievementsManager.AwardXP(XP_SOURCE.COMBO, SFMAGame.SpeedFactorIndex + 1); 
                m_curCombo += SFMAGame.SpeedFactorIndex + 1;
                // Cap the combo multiplier at 100x
                if (m_curCombo >= 100)
                {
                    m_curCombo = 100;
                }
                //If game was triggered with special speed ignore combo1
                else if (m_curCombo == 1 && SFMAGame.SpeedFactorIndex == 0)
                {
                    m_curCombo++;
                }
                if (m_curCombo > GameMain.MissionManager.Log.NbCombosMax)
                {
                    GameMain.MissionManager.Log.NbCombosMax = m_curCombo;
                }
            }
            else
            {
                //We shouldn't start at 1x
                m_curCombo = 0;

                m_firstComboEnemy = false;
            }
        }

        public void ResetCombo()
        {
            // Only a combo above 1 that actually started is passed to the mission log calls before
            // the reset.
            if (m_curCombo > 1 
            && !m_firstComboEnemy)
            {
                SetMaxCombo(m_curCombo);
                IncTotalCombo();
                IncTotalComboValue(m_curCombo);
            }
            // Back to 1x with the first-enemy flag set, ready for the next combo.
            m_curCombo = 1;
            m_firstComboEnemy = true;
        }

        #endregion
        #region Update and Draw

        //Update StateGizmo_GameWorld2D
        public GAME_RETOUR Update(float _elapsed)
        {
            // Only the PROGRESSION branch can change this return value.
            GAME_RETOUR retour = GAME_RETOUR.AUCUN;

            // Pending transitions run first, so a state requested last frame has its StartState
            // run before its first update.
            UpdateCurrentWorldState(_elapsed);

            // The HUD updates every frame with unscaled frame time, whatever the state.
            UpdateHud(SFMAGame.FrameElapsedTime);

            switch (m_currentWorldState)
            {
                // Waits for the fade out before returning to play.
                case WORLD_STATE.FADE:
                    UpdateFade(_elapsed);
                    break;
                case WORLD_STATE.GAMEOVER_STATUE:
                    // The player and zone keep running during the statue game over.
                    UpdatePlayer(_elapsed);
                    if (GameMain.UpdateSpritesOnly)
                    {
                        UpdateZoneSpritesOnly(_elapsed);
                    }
                    else
                    {
                        UpdateZone(_elapsed);
                    }
                    break;
                case WORLD_STATE.TUTORIAL:
                    // Only tutorial input runs; the zone and player are frozen.
                    GetTutorialInput();
                    break;
                case WORLD_STATE.INGAME:
                    long ticks, ticksCorrectedBySpeed;
                    // Two clocks are used. Raw ticks count real frame time; scaled ticks multiply
                    // it by SpeedFactor, so a 16.7 ms frame at factor 2 counts as 33.3 ms.
                    ticks = SFMAGame.FrameElapsedTimeSpan.Ticks;
                    ticksCorrectedBySpeed = (long)(SFMAGame.FrameElapsedTimeSpan.Ticks * SFMAGame.SpeedFactor);

                    // The enemy count is clamped to 0..99 so it can index TimeSpentWithXEnemies;
                    // 120 enemies would count in slot 99.
                    int nbEnemies = (int)MathHelper.Clamp((float)m_curZone.UpdatedEnemies.Count, 0, 99);
                    GameMain.MissionManager.Log.TimeSpentWithXEnemies[nbEnemies] += (float)TimeSpan.FromTicks(ticksCorrectedBySpeed).TotalSeconds;

                    // No-hit, consecutive-moving and play time all use the scaled clock.
                    m_timeNoHit += TimeSpan.FromTicks(ticksCorrectedBySpeed);
                    GameMain.MissionManager.Log.TimeNoHit += (float)TimeSpan.FromTicks(ticksCorrectedBySpeed).TotalSeconds;
                    GameMain.MissionManager.Log.TimeMovingConsecutively += (float)TimeSpan.FromTicks(ticksCorrectedBySpeed).TotalSeconds;
                    
                    m_gamePlayTime += TimeSpan.FromTicks(ticksCorrectedBySpeed);
                    GameMain.MissionManager.Log.GameTime = (float)m_gamePlayTime.TotalSeconds;
                        
                    // Warning time uses raw ticks while the statue panics.
                    if (m_curZone.ZoneStatue.StatueState == Statue.STATUE_STATE.PANIC)
                        GameMain.MissionManager.Log.TimeWarning += (float)TimeSpan.FromTicks(ticks).TotalSeconds;

                    // Raw time per speed index. Index 1 is accumulated but not copied to the
                    // mission log.
                    switch (SFMAGame.SpeedFactorIndex)
                    {
                        case 0:
                            m_timeSpentSlowmo += TimeSpan.FromTicks(ticks);
                            GameMain.MissionManager.Log.TimeSpentSlowMo = (float)m_timeSpentSlowmo.TotalSeconds;
                            break;
                        case 1:
                            m_timeSpentNormalSpeed += TimeSpan.FromTicks(ticks);
                            break;
                        case 2:
                            m_timeSpentHiSpeed += TimeSpan.FromTicks(ticks);
                            GameMain.MissionManager.Log.TimeSpentHighSpeed = (float)m_timeSpentHiSpeed.TotalSeconds;
                            break;
                        case 3:
                            m_timeSpentFuriousSpeed += TimeSpan.FromTicks(ticks);
                            GameMain.MissionManager.Log.TimeSpentVeryHighSpeed = (float)m_timeSpentFuriousSpeed.TotalSeconds;
                            break;
                    }

                    // Player is not affected by the speed factor
                    UpdatePlayer(SFMAGame.SpeedFactorIndex == 0 ? SFMAGame.FrameElapsedTime*SFMAGame.PlayerSlowmoSpeed : _elapsed);

                    // EndState(GAMEOVER) resets the sprites-only flag, and StartState(INGAME)
                    // resets it when play starts outside the missions-complete return.
                    if (GameMain.UpdateSpritesOnly)
                    {
                        UpdateZoneSpritesOnly(_elapsed);
                    }
                    else
                    {
                        UpdateZone(_elapsed);
                    }

                    // While the set is complete and not yet latched, the delay counts down with
                    // scaled _elapsed, about 90 frames of 1/60 s for 1.5 s. At zero, the win sound
                    // plays, the song drops to 0.1 volume, ambiance pauses and MISSIONS_COMPLETE
                    // is requested once.
                    if (GameMain.MissionManager.CurrentMissionSet != null)
                    {
                        if (GameMain.MissionManager.CurrentMissionSet.IsComplete() && !m_hasCompletedMissions)
                        {
                            // Not restored when the set stops being complete before the delay runs
                            // out.
                            m_completeMissionsDelay -= _elapsed;
                            if (m_completeMissionsDelay <= 0)
                            {
                                SFMAGame.AudioBank.PlaySound("INTERWIN", null);
                                SFMAGame.AudioBank.SetCurrentSongVolume(0.1f);
                                SFMAGame.AudioBank.PauseCategory(SOUND_CATEGORY.AMBIANCE);
                                m_newWorldState = WORLD_STATE.MISSIONS_COMPLETE;
                                m_hasCompletedMissions = true;
                            }
                        }
                    }
                    break;
                case WORLD_STATE.ACHIEVEMENTS:
                    // Protips keep animating behind each end-of-run screen.
                    m_protips.Update(_elapsed);
                    UpdateAchievements(_elapsed);
                    break;
                case WORLD_STATE.ASK_RETRY:
                    m_protips.Update(_elapsed);
                    UpdateAskRetry(_elapsed);
                    break;
                case WORLD_STATE.END_SCORE:
                    m_protips.Update(_elapsed);
                    UpdateEndScore(_elapsed);
                    break;
                case WORLD_STATE.GAMEOVER:
                    // The zone keeps animating during the game-over countdown.
                    UpdateGameOver(_elapsed);
                    if (GameMain.UpdateSpritesOnly)
                    {
                        UpdateZoneSpritesOnly(_elapsed);
                    }
                    else
                    {
                        UpdateZone(_elapsed);
                    }
                    break;
                case WORLD_STATE.PROGRESSION:
                    retour = UpdateProgression(_elapsed);
                    break;
                case WORLD_STATE.MISSIONS_COMPLETE:
                    // Input is ignored until the 2 s timer runs out, so a button held from play
                    // cannot skip the prompt. ReInit is what restores the timer.
                    m_timerMissionComplete -= _elapsed;
                    if (m_timerMissionComplete <= 0)
                    {
                        UpdateMissionsCompleteInput(_elapsed);
                    }
                    break;
                case WORLD_STATE.LOADING:
                    // INGAME is requested first, then overridden by TUTORIAL at tier 0 or at the
                    // last tier; the last write wins. With 5 tiers, tiers 0 and 4 show the
                    // tutorial.
                    m_newWorldState = WORLD_STATE.INGAME;
                    GameMain.ProgressionTree.LoadProgressionDataSave();
                    GameMain.MissionManager.LoadMissionSaveData();
                    GameMain.ProgressionTree.PostInitHUD();

                    m_ActorBasePlayer.ActorPlayer.PostInit();
                    m_curZone.PostInit();
                    GameMain.Singleton.SetCameraScreen();

                    // The save data loaded just above decides CurrentTier.
                    if (GameMain.ProgressionTree.CurrentTier == 0 || GameMain.ProgressionTree.CurrentTier == GameMain.ProgressionTree.UpgradeTiers.Count - 1)
                    {
                        m_newWorldState = WORLD_STATE.TUTORIAL;
                    }
                    break;
            }

            return retour;
        }

        private void GetTutorialInput()
        {
            // Each step waits for the fade it started. StartState(TUTORIAL) begins the first fade
            // out.
            switch (m_tutoState)
            {
                case TUTORIAL_STATE.PRE_INTRO:
                    // The last tier skips the intro picture and goes straight to the tutorial
                    // screen.
                    if (!GameLibrary.LowLevel.CLASS_MOD_TRANSITION.m_fadeIsFadingOut)
                    {
                        GameLibrary.LowLevel.CLASS_MOD_TRANSITION.Mod_FadeStartFadeInBlack(60); ;
                        // Any other tier shows the intro picture first.
                        if (GameMain.ProgressionTree.CurrentTier == GameMain.ProgressionTree.UpgradeTiers.Count-1)
                        {
                            m_tutoState = TUTORIAL_STATE.TUTORIAL;
                        }
                        else
                        {
                            m_tutoState = TUTORIAL_STATE.INTRO;
                        }
                    }
                        break;
                case TUTORIAL_STATE.INTRO:
                    // Input counts only once the fade in is over, so a press during the fade is
                    // not taken.
                    if (!GameLibrary.LowLevel.CLASS_MOD_TRANSITION.m_fadeIsFadingIn &&
                          ((int)GameLibrary.LowLevel.CLASS_GAMEPAD.m_gpad.m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_CONNECT] & (int)GAMEPAD_STATE.PRESSED) != 0)
                    {
                        m_tutoState = TUTORIAL_STATE.TRANSITION;
                        GameLibrary.LowLevel.CLASS_MOD_TRANSITION.Mod_FadeStartFadeOutBlack(60);
                    }

                    break;
                case TUTORIAL_STATE.TRANSITION:
                    // After the fade out, the screen behind the fade switches to the tutorial
                    // picture and fades in.
                    if (!GameLibrary.LowLevel.CLASS_MOD_TRANSITION.m_fadeIsFadingOut)
                    {
                        GameLibrary.LowLevel.CLASS_MOD_TRANSITION.Mod_FadeStartFadeInBlack(60);
                        m_tutoState = TUTORIAL_STATE.TUTORIAL;
                    }
                    break;
                case TUTORIAL_STATE.TUTORIAL:
                    // The second confirm starts the fade out toward play.
                    if (!GameLibrary.LowLevel.CLASS_MOD_TRANSITION.m_fadeIsFadingIn &&
                        ((int)GameLibrary.LowLevel.CLASS_GAMEPAD.m_gpad.m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_CONNECT] & (int)GAMEPAD_STATE.PRESSED) != 0)
                    {
                        GameLibrary.LowLevel.CLASS_MOD_TRANSITION.Mod_FadeStartFadeOutBlack(60);
                        m_tutoState = TUTORIAL_STATE.TRANSITION_2;
                    }
                    break;
                case TUTORIAL_STATE.TRANSITION_2:
                    // INGAME starts while the fade in runs; m_tutoState stays at TRANSITION_2.
                    if (!GameLibrary.LowLevel.CLASS_MOD_TRANSITION.m_fadeIsFadingOut)
                    {
                        GameLibrary.LowLevel.CLASS_MOD_TRANSITION.Mod_FadeStartFadeInBlack(60);
                        m_newWorldState = WORLD_STATE.INGAME;
                    }
                    break;
            }
        }

        private void UpdateFade(float _elapsed)
        {
            // When no fade is running, the player is reset and INGAME is requested; EndState(FADE)
            // then calls ReInit and fades back in.
            if (!GameLibrary.LowLevel.CLASS_MOD_TRANSITION.m_fadeIsFading)
            {
                m_ActorBasePlayer.ActorPlayer.ReInit();
                StopGameOver();
            }
        }
        private void UpdatePlayer(float _elapsed)
        {
            m_ActorBasePlayer.Update(_elapsed);
        }
        private void UpdateHud(float _elapsed)
        {
            m_hud.Update(_elapsed);
        }
        private void UpdateZone(float _elapsed)
        {
            m_curZone.Update(_elapsed, m_worldCamera);
        }
        
        private void UpdateZoneSpritesOnly(float _elapsed)
        {
            m_curZone.UpdateSpritesOnly(_elapsed, m_worldCamera);
        }

        private void UpdateMissionsCompleteInput(float _elapsed)
        {
            // START is tested first, so if both buttons are down START wins: it ends the run
            // through game over, which sees MISSIONS_COMPLETE as previous and skips the countdown.
            if (((int)GameLibrary.LowLevel.CLASS_GAMEPAD.m_gpad.m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_MENU_START] & (int)GAMEPAD_STATE.PRESSED) != 0)
            {
                SFMAGame.AudioBank.PlaySound("INTERVAL", null);
                m_ActorBasePlayer.ActorPlayer.StopActionCur();
                m_ActorBasePlayer.ActorPlayer.StopDeco();
                StopShots();
                StartGameOver();
                m_hasValidatedAfterMissions = true;
            }
            else if (((int)GameLibrary.LowLevel.CLASS_GAMEPAD.m_gpad.m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_PC_A] & (int)GAMEPAD_STATE.PRESSED) != 0)
            {
                // Continue playing: song volume and ambiance are restored. StartState(INGAME) sees
                // the previous state and keeps the current song.
                SFMAGame.AudioBank.PlaySound("INTERVAL", null);
                SFMAGame.AudioBank.ResetCurrentSongVolume();
                SFMAGame.AudioBank.ResumeCategory(SOUND_CATEGORY.AMBIANCE);
                m_newWorldState = WORLD_STATE.INGAME;
                m_hasValidatedAfterMissions = true;
            }
        }

        private void UpdateEndScore(float _elapsed)
        {
            // A true result from the end-score manager leads to FADE and a new run.
            if (m_endScoreManager.Update(_elapsed))
            {
                m_newWorldState = WORLD_STATE.FADE;
            }
        }

        private void UpdateGameOver(float _elapsed)
        {
            // Counts down with unscaled frame time, so game speed does not change its length.
            m_timeGameOver -= SFMAGame.FrameElapsedTime;
            // The countdown starts at 2.0, so a cleared jingle flag plays the lose sound on the
            // first game-over frame.
            if (m_timeGameOver <= 2.0f && s_switchJingle == false)
            {
                s_switchJingle = true;
                SFMAGame.AudioBank.PlaySound("INTERLOSE", null);
            }
            // At zero the run is routed on. Achievements not completed go to ACHIEVEMENTS;
            // otherwise the 25% upgrade goes to END_SCORE, a completed set to PROGRESSION, and
            // anything else to ASK_RETRY.
            if (m_timeGameOver <= 0.0f)
            {
                m_protips.Init();
                // The generator is killed only while its handler still matches, then the reference
                // is always dropped.
                if (m_genGameOver != null)
                {
                    if (m_genGameOver.m_genHandler == 94)
                    {
                        m_genGameOver.Ark_GenKill();
                    }
                    m_genGameOver = null;
                }
                // Completed reports whether the achievement screen can be skipped; when false,
                // ACHIEVEMENTS opens.
                if (m_achManager.Completed)
                {
                    if (GameMain.ProgressionUpgradesData.m_upgrade25Percent)
                    {
                        m_newWorldState = WORLD_STATE.END_SCORE;
                    }
                    else if (GameMain.MissionManager.CurrentMissionSet != null && GameMain.MissionManager.CurrentMissionSet.IsComplete())
                    {
                       
                        m_newWorldState = WORLD_STATE.PROGRESSION;
                        GameMain.ProgressionTree.Init();
                        GameMain.ProgressionTree.SetCurrentMissions(GameMain.MissionManager.CurrentMissionSet);
                    }
                    else
                    {
                        m_askForRetry.Init();
                        m_newWorldState = WORLD_STATE.ASK_RETRY;
                    }                   
                }
                else
                {
                    m_achManager.Init();
                    m_newWorldState = WORLD_STATE.ACHIEVEMENTS;
                }
            }
        }
        private void UpdateAchievements(float _elapsed)
        {
            // A result of 1 means the screen is finished. Unlike UpdateGameOver, spare skill
            // points alone also open PROGRESSION here.
            if (m_achManager.Update(_elapsed) == 1)
            {
                
                // The 25% upgrade flag takes priority and goes to END_SCORE.
                if (GameMain.ProgressionUpgradesData.m_upgrade25Percent)
                {
                    m_newWorldState = WORLD_STATE.END_SCORE;
                }
                else if (GameMain.ProgressionTree.NbSkillPoints > 0 || (GameMain.MissionManager.CurrentMissionSet != null && GameMain.MissionManager.CurrentMissionSet.IsComplete()))
                {
                    SFMAGame.AudioBank.PlaySong("MUSIC_PROG_TREE");
                    m_newWorldState = WORLD_STATE.PROGRESSION;
                    GameMain.ProgressionTree.Init();
                    GameMain.ProgressionTree.SetCurrentMissions(GameMain.MissionManager.CurrentMissionSet);
                }
                else
                {
                    m_askForRetry.Init();
                    m_newWorldState = WORLD_STATE.ASK_RETRY;
                }
            }
        }
        private void UpdateAskRetry(float _elapsed)
        {
            // 1 retries through FADE; 2 opens PROGRESSION; any other value keeps the screen.
            int t = m_askForRetry.Update(_elapsed);
            if (t == 1)
            {
                m_newWorldState = WORLD_STATE.FADE;
            }
            else if (t == 2)
            {
                SFMAGame.AudioBank.PlaySong("MUSIC_PROG_TREE");
                m_newWorldState = WORLD_STATE.PROGRESSION;
                GameMain.ProgressionTree.Init();
                GameMain.ProgressionTree.SetCurrentMissions(GameMain.MissionManager.CurrentMissionSet);
            }
        }
        private GAME_RETOUR UpdateProgression(float _elapsed)
        {
            GAME_RETOUR retour = GameMain.ProgressionTree.Update(_elapsed);

            // Once the tree is ready, the player is reset and INGAME is requested;
            // EndState(PROGRESSION) then calls ReInit.
            if(GameMain.ProgressionTree.IsReady)
            {
                m_ActorBasePlayer.ActorPlayer.ReInit();
                StopGameOver();
            }
            return retour;
        }

        public void Draw(float _elapsed)
        {
            // Overlay states queue their own sprites and then still fall through to the scene
            // drawing below; Z sorting sets the final order.
            switch (m_currentWorldState)
            {
                case WORLD_STATE.END_SCORE:
                    m_protips.Draw(_elapsed);
                    m_sprBlackBackground.Ark_SprDisplayToZSort();
                    m_endScoreManager.Draw(_elapsed);
                    break;
                case WORLD_STATE.ACHIEVEMENTS:
                    m_protips.Draw(_elapsed); 
                    m_sprBlackBackground.Ark_SprDisplayToZSort();
                    m_achManager.Draw(_elapsed);
                    break;
                case WORLD_STATE.ASK_RETRY:
                    m_protips.Draw(_elapsed); 
                    m_sprBlackBackground.Ark_SprDisplayToZSort();
                    m_askForRetry.Draw(_elapsed);
                    break;
                case WORLD_STATE.PROGRESSION:
                    GameMain.ProgressionTree.Draw(_elapsed);
                    break;
                case WORLD_STATE.TUTORIAL:
                    // PRE_INTRO draws nothing from the world, leaving only the fade.
                    switch (m_tutoState)
                    {
                        case TUTORIAL_STATE.INTRO:
                        case TUTORIAL_STATE.TRANSITION:
                            m_sprIntroduction.Ark_SprDisplayToZSort();
                            break;
                        case TUTORIAL_STATE.TUTORIAL:
                        case TUTORIAL_STATE.TRANSITION_2:
                            m_sprTutorialScreen.Ark_SprDisplayToZSort();
                            break;
                    }
                    // Returns early so the scene and HUD are not drawn under the tutorial
                    // pictures.
                    return;
            }

            // Nothing from the world is drawn while loading.
            if (m_currentWorldState != WORLD_STATE.LOADING)
            {
                DrawPlayer(_elapsed);
                DrawZone(_elapsed);
                // PROGRESSION draws the scene without the HUD; TUTORIAL never gets here because of
                // its early return.
                if (m_currentWorldState != WORLD_STATE.PROGRESSION && m_currentWorldState != WORLD_STATE.TUTORIAL)
                {
                    DrawHud(_elapsed);
                }
            }
        }
        private void DrawPlayer(float _elapsed)
        {
            m_ActorBasePlayer.Draw(_elapsed);
        }

        private void DrawZone(float _elapsed)
        {
            m_curZone.Draw(_elapsed);
        }

        private void DrawHud(float _elapsed)
        {
            // We want to avoid messages flooding, hence checking mission logs prior to hud params update
            bool checkMission1Complete = m_hudParams.Mission1Complete;
            bool checkMission2Complete = m_hudParams.Mission2Complete;
            bool checkMission3Complete = m_hudParams.Mission3Complete;
  
            // Live player, slow-motion and combo values are copied each drawn frame.
            m_hudParams.Life = m_ActorBasePlayer.ActorPlayer.Life;
            m_hudParams.Bonus = (int)m_ActorBasePlayer.ActorPlayer.CurrentBonus;
            m_hudParams.TimerSlowmo = SFMAGame.SlowMoPercentage;
            m_hudParams.TimerCombo = m_ActorBasePlayer.ActorPlayer.GetPercentageTimerCombo();
            m_hudParams.TimerPrompt += _elapsed;
            m_hudParams.Combo = m_curCombo;
            // The mission recap shows only while the combo timer is at or below zero.
            m_hudParams.MissionRecapVisible = m_hudParams.TimerCombo <= 0.0f;                             
            m_hudParams.CanUseItem = !(m_ActorBasePlayer.ActorPlayer.CurrentBonus == COLLECTIBLE_REWARD_TYPE.NOTHING);
            // Poo needs both the upgrade and a held bonus.
            m_hudParams.CanPoo = GameMain.ProgressionUpgradesData.m_upgradePoo && m_hudParams.CanUseItem;
            m_hudParams.CanSlowmo = GameMain.ProgressionUpgradesData.m_upgradeSlowmo;

            // Assumes a set has at least three missions. The flag stays false once the player has
            // answered the prompt.
            m_hudParams.MissionsComplete = !(GameMain.MissionManager.CurrentMissionSet == null)
                                              && GameMain.MissionManager.CurrentMissionSet.Missions[0].IsComplete
                                              && GameMain.MissionManager.CurrentMissionSet.Missions[1].IsComplete
                                              && GameMain.MissionManager.CurrentMissionSet.Missions[2].IsComplete
                                              && !m_hasValidatedAfterMissions;

            // True once the mission-complete delay has run out in Update.
            m_hudParams.MissionsCompleteReadyToShow = m_completeMissionsDelay <= 0;



            // The mission flags refresh only while the recap shows, so a mission finished
            // mid-combo gets its sound and particles when the combo timer ends.
            if (m_hudParams.MissionRecapVisible)
            {
                m_hudParams.MissionsAvailable = !( GameMain.MissionManager.CurrentMissionSet == null);
                m_hudParams.Mission1Complete = GameMain.MissionManager.CurrentMissionSet != null ? GameMain.MissionManager.CurrentMissionSet.Missions[0].IsComplete : false;
                m_hudParams.Mission2Complete = GameMain.MissionManager.CurrentMissionSet != null ? GameMain.MissionManager.CurrentMissionSet.Missions[1].IsComplete : false;
                m_hudParams.Mission3Complete = GameMain.MissionManager.CurrentMissionSet != null ? GameMain.MissionManager.CurrentMissionSet.Missions[2].IsComplete : false;

                // Fires once, on the frame the flag turns true. The three particle bursts sit at x
                // 70, 103 and 136 with y 665, 33 pixels apart.
                if(checkMission1Complete != m_hudParams.Mission1Complete
                    && m_hudParams.Mission1Complete)
                {
                   SFMAGame.AudioBank.PlaySound("ONEMISSIONWIN", null);
                   SFMAGame.s_partLocal.Ark_PartStartGenerator(110, 70, 665);
                }
                if(checkMission2Complete != m_hudParams.Mission2Complete
                    && m_hudParams.Mission2Complete)
                {
                    SFMAGame.AudioBank.PlaySound("ONEMISSIONWIN", null);
                    SFMAGame.s_partLocal.Ark_PartStartGenerator(110, 103, 665);
                }
                if(checkMission3Complete != m_hudParams.Mission3Complete
                    && m_hudParams.Mission3Complete)
                {
                    SFMAGame.AudioBank.PlaySound("ONEMISSIONWIN", null);
                    SFMAGame.s_partLocal.Ark_PartStartGenerator(110, 136, 665);
                }
            }
            // Drawn with the fully updated parameters.
            m_hud.Draw(_elapsed, m_hudParams);
            // Cleared after the draw, so a queued text change reaches the HUD for a single frame.
            m_hudParams.HasToChangeMissionText = false;
        }

        #endregion
    }
}
