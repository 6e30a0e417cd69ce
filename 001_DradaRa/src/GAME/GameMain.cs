/*
 * Runs the gameplay screen: it loads HUD content, the world, the pause menu, missions and the
 * progression tree, then drives them each frame. While loaded with no return value set and no menu
 * active, Update advances missions and difficulty, reads speed and pause input, moves the camera,
 * and updates the world unless a zoom tween is running. SetCameraScreen builds the rectangle the
 * camera centre is clamped to, trimmed by locked room upgrades and by half the view size. ZoomTo
 * and UpdateCameraPosition share the tween fields. Static members expose one live instance, which
 * ReInit and PostReInit dereference.
 */
using GameLibrary.LowLevel;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using RalteRel.Helper;
using DradaRa.GAME.Loading;
using DradaRa.GAME.Progression;
using DradaRa.GAME.WORLD;
using DradaRa.MENUS;

namespace DradaRa.GAME
{
    internal class GameMain : CLASS_GAMECOMPONENT
    {
        public World World { get; private set; }

        public const int MAX_VARIATIONS_DECO = 9;
        /// <summary>
        /// Owns the HUD content loaded in InternalLoad; Dispose unloads and disposes it.
        /// </summary>
        public CLASS_CONTENTMANAGER HudContent { get; private set; }

        /// <summary>
        /// Static, so it outlives the instance that built it; created in InternalLoad and cleared
        /// in Dispose.
        /// </summary>
        private static ProgressionTree s_progressionTree;
        private static ProgressionUpgradesData s_progressionUpgradesData;

        public static ProgressionTree ProgressionTree { get { return s_progressionTree; } }
        public static ProgressionUpgradesData ProgressionUpgradesData { get { return s_progressionUpgradesData; } }
        public static MissionManager MissionManager { get { return s_missionManager; } }

        private static bool s_updateSpritesOnly;

        /// <summary>
        /// Difficulty level 0, 1 or 2, raised only by UpdateDifficulty and set back to 0 by ReInit.
        /// </summary>
        private static int s_difficulty;
        public static int Difficulty { get { return s_difficulty; } }

        private static bool s_bigTurretsUnlocked;

        /// <summary>
        /// Set by the constructor and cleared in Dispose; the static ReInit and PostReInit use it
        /// without a null check.
        /// </summary>
        private static GameMain s_singleton;
        public static GameMain Singleton { get { return s_singleton; } }

        /// <summary>
        /// Range of camera-centre positions, in world pixels, that keeps the view inside the
        /// unlocked area; built by SetCameraScreen.
        /// </summary>
        private Rectangle m_smallCameraScreen;
        /// <summary>
        /// Visible world area, recomputed on every camera update from the current scale and the
        /// camera centre.
        /// </summary>
        private Rectangle m_gameplayCameraScreen;
        public Rectangle GameplayCameraScreen { get { return m_gameplayCameraScreen; } }
        /// <summary>
        /// Read by HandleInput to choose one of the three normal-speed tracks.
        /// </summary>
        public static float s_rndmusic;

        private const float CAMERA_LEFT_BOUND = 0.3f;
        private const float CAMERA_UPPER_BOUND = 0.3f;

        private Vector2 m_cameraPos;

        /// <summary>
        /// Seconds since the last difficulty step; reset to 0 on each step and by ReInit.
        /// </summary>
        private float m_elapsedTimeToDiffUp;
        /// <summary>
        /// Total in-game seconds; drives the enemy life coefficient.
        /// </summary>
        private float m_elapsedTotalSessionTime;
        const int HISCORE_NORMAL = 10000;
        /// <summary>
        /// Minimum seconds before leaving difficulty 0, even when the progression tier already
        /// allows it.
        /// </summary>
        const float TIMER_SWTICH_TO_NORMAL_WITH_HISCORE = 20f;
        const float TIMER_DIFFUP_WITHOUT_HISCORE = 120f;
        /// <summary>
        /// Enemy life coefficient is 1 + minutes × 1.5, so after 2 minutes it is 1 + 2 × 1.5 = 4.
        /// </summary>
        const float ENEMY_LIFE_UP_PER_MINUTE = 1.5f;
        private static float s_coefLifeEnemies;
        public static float EnemiesLifeCoef { get { return s_coefLifeEnemies; } }

        /// <summary>
        /// True while a menu is active, and cleared only after one gameplay update, so code run
        /// during the first update after a menu closes still sees it true.
        /// </summary>
        private static bool s_ignoreNextInput;
        public static bool IgnoreNextInput { get { return s_ignoreNextInput; } }

        public const int SIZE_ROOM_LEFT_X = 12;
        public const int SIZE_ROOM_TOP_Y = 18;
        public const int SIZE_ROOM_RIGHT_X = 12;
        /// <summary>
        /// Scale taken off per unlocked room by SetCameraScreen(-1), and the zoom offset Zoom uses
        /// when only room 0 is unlocked.
        /// </summary>
        const float ZOOM_DEC_ROOMS = 0.05f;

        /// <summary>
        /// Zoom tween state: per-update scale step, target scale, running flag and per-update
        /// camera step, written by ZoomTo and used by UpdateCameraPosition.
        /// </summary>
        private float m_zoomInc;
        private float m_zoomDest;
        private bool m_zoomOn;
        private Vector2 m_cameraInc;

        #region global functions

        public static bool UpdateSpritesOnly { get { return s_updateSpritesOnly; } }

        #endregion

        public GameMain(Microsoft.Xna.Framework.Game _game, SpriteBatch _spriteBatch) : base(_game, _spriteBatch)
        {
            s_singleton = this;
            HudContent = new CLASS_CONTENTMANAGER(_game.Services, "Content");
            m_gameplayCameraScreen = new Rectangle();
        }

        /// <summary>
        /// World and the progression tree are disposed without a null check, so Dispose expects
        /// InternalLoad to have run.
        /// </summary>
        public override void Dispose()
        {
            s_singleton = null;
            World.Dispose();
            World = null;

            if (HudContent != null)
            {
                HudContent.Unload();
                HudContent.Dispose();
            }
            HudContent = null;

            s_progressionTree.Dispose();
            s_progressionTree = null;

            s_progressionUpgradesData = null;

            CLASS_GAMEPAD.ShowCursorPC(false);

            SFMAGame.s_singleton.m_fakeButtonsLayout.Reset();
            SFMAGame.s_singleton.m_fakeButtonsLayout.EnableLayout(false);

            if (s_missionManager != null)
                s_missionManager.Dispose();
            s_missionManager = null;
        }

        /// <summary>
        /// s_coefLifeEnemies is not reset here; it is recomputed from the zeroed session time on
        /// the next in-game update.
        /// </summary>
        public static void ReInit()
        {
            s_singleton.m_elapsedTimeToDiffUp = 0f;
            s_singleton.m_elapsedTotalSessionTime = 0f;
            s_difficulty = 0;
        }

        /// <summary>
        /// FactScale is reset to 0.5 before SetCameraScreen(-1), because that call lowers the
        /// current scale by 0.05 per unlocked room; without the reset, repeated calls would keep
        /// shrinking it. With all three rooms unlocked the scale ends at 0.35. The camera then
        /// snaps to the clamped player position and any running zoom tween is cancelled.
        /// </summary>
        public static void PostReInit()
        {
            SFMAGame.Camera.FactScale = 0.5f;
            s_singleton.SetCameraScreen(-1f);

            s_singleton.m_zoomOn = false;
            s_singleton.m_cameraInc = Vector2.Zero;
            s_singleton.m_zoomInc = 0f;

            s_singleton.m_cameraPos.X = MathHelper.Clamp(s_singleton.World.ActorPlayer.Position.X, s_singleton.m_smallCameraScreen.Left, s_singleton.m_smallCameraScreen.Right);
            s_singleton.m_cameraPos.Y = MathHelper.Clamp(s_singleton.World.ActorPlayer.Position.Y, s_singleton.m_smallCameraScreen.Top, s_singleton.m_smallCameraScreen.Bottom);
            SFMAGame.Camera.PlayerPos = s_singleton.m_cameraPos;

            SFMAGame.Camera.m_camItemFocussedScalePlayer = SFMAGame.Camera.FactScale;
            SFMAGame.Camera.Scale = 1f;
        }

        public override void LoadContent()
        {
            base.LoadContent();
        }

        /// <summary>
        /// Backing field for MissionManager; created in InternalLoad after the world, disposed and
        /// cleared in Dispose.
        /// </summary>
        static MissionManager s_missionManager;
        protected override void InternalLoad()
        {
            HudContent.Load<BIG_FILE>("GAME/HUD/MenuHUDBig");

            // The progression data must exist before the world: building a collectible reads it.
            s_progressionUpgradesData = new ProgressionUpgradesData();

            // Missions and the progression tree are created only after the world; the tree uses
            // the HUD content and sprite batch.
            LoadWorld();

            SFMAGame.s_singleton.MenuManager.LoadMenu(MENU_NAME.PAUSE);
            s_missionManager = new MissionManager();
            s_missionManager.LoadMissionData("Content/GAME");
            s_progressionTree = new ProgressionTree();
            s_progressionTree.LoadProgressionData("Content/GAME", HudContent, SpriteBatch);
            base.InternalLoad();
        }

        private void LoadWorld()
        {
            World = new World(Game.Services, ((SFMAGame)Game).SpriteBatch, SFMAGame.Camera, Game);
            // The new world is published on ZoneContentReader before zone 0 is loaded.
            ZoneContentReader.m_world = World;
            World.LoadContent(0);
        }

        public override void Initialize()
        {
            CLASS_GAMEPAD.ShowCursorPC(false);
            CLASS_GAMEPAD.ForceRelativeMouseMode(true);
            SFMAGame.Camera.FactScale = 0.5f;
            base.Initialize();
        }

        /// <summary>
        /// -1 means to use the camera's current scale and lower it for each unlocked room.
        /// </summary>
        public void SetCameraScreen()
        {
            SetCameraScreen(-1f);
        }
        /// <summary>
        /// A locked room trims the zone: room 2 takes 768 px off the width only, room 1 takes 1152
        /// px off the height and moves the top down, and room 0 takes 768 px off the width and
        /// moves the left edge right. Only with _scale == -1 does an unlocked room lower FactScale
        /// by 0.05. An explicit scale of 0 or more leaves FactScale untouched, as ZoomTo needs.
        /// </summary>
        public void SetCameraScreen(float _scale)
        {
            float realZoneWidth = World.CurrentZone.ZoneWidthPx;
            float realZoneHeight = World.CurrentZone.ZoneHeightPx;
            float left = 0;
            float top = 0;

            if (!ProgressionUpgradesData.m_upgradeRoom[2])
            {
                realZoneWidth -= 768f;
            }
            else if (_scale == -1f)
            {
                SFMAGame.Camera.FactScale -= ZOOM_DEC_ROOMS;
            }

            if (!ProgressionUpgradesData.m_upgradeRoom[1])
            {
                realZoneHeight -= 1152f;
                top += 1152f;
            }
            else if (_scale == -1f)
            {
                SFMAGame.Camera.FactScale -= ZOOM_DEC_ROOMS;
            }

            if (!ProgressionUpgradesData.m_upgradeRoom[0])
            {
                realZoneWidth -= 768f;
                left += 768f;
            }
            else if (_scale == -1f)
            {
                SFMAGame.Camera.FactScale -= ZOOM_DEC_ROOMS;
            }

            float factScale;
            if (_scale < 0f)
                factScale = SFMAGame.Camera.FactScale;
            else
                factScale = _scale;
            float scalePosX = 20f / factScale;
            float scalePosY = 11.25f / factScale;
            // The half sizes come to 640 / scale and 360 / scale, half of the 1280×720 view at
            // that scale. At 0.5 they are 1280 and 720.
            int half_tex_w = (int)(64f * scalePosX / 2);
            int half_tex_h = (int)(64f * scalePosY / 2);
            // Example at scale 0.5 with every room locked and a 6000×4000 zone: the trimmed size
            // is 4464×2848 with origin (768, 1152), so the rectangle is X 2048, Y 1872, width
            // 1904, height 1408.
            m_smallCameraScreen = new Rectangle(half_tex_w + (int)left, half_tex_h + (int)top, (int)(realZoneWidth - half_tex_w * 2), (int)(realZoneHeight - half_tex_h * 2));
        }



        protected override void InitState()
        {
        }

        protected override void EndState()
        {
        }

        public static void SetUpdateSpritesOnly(bool _updateSpritesOnly)
        {
            s_updateSpritesOnly = _updateSpritesOnly;
        }

        public override void Update(GameTime gameTime)
        {
            float elapsedTime = SFMAGame.ElapsedTime;
            // Once World.Update returns something other than AUCUN, gameplay stops updating.
            if (loaded && m_retour == GAME_RETOUR.AUCUN)
            {
                if (!SFMAGame.s_singleton.MenuManager.IsActive)
                {
                    if (World.WorldState != WORLD_STATE.PROGRESSION
                        && World.WorldState != WORLD_STATE.TUTORIAL
                        && World.WorldState != WORLD_STATE.LOADING)
                        UpdateMissionManager(elapsedTime);
                    if (World.WorldState == WORLD_STATE.INGAME)
                        UpdateDifficulty(elapsedTime);
                    HandleInput();
                    UpdateCameraPosition(elapsedTime);
                    // The world is frozen for the length of a zoom tween.
                    if (!m_zoomOn)
                    {
                        m_retour = World.Update(elapsedTime);
                    }
                    s_ignoreNextInput = false;
                }
                else
                {
                    s_ignoreNextInput = true;
                }
            }
            base.Update(gameTime);
        }

        private void UpdateMissionManager(float _elapsed)
        {
            // Passed by ref starting at null; whatever the manager leaves, null included, is
            // handed to the world on each call.
            ArkFontExtended newText = null;
            s_missionManager.Update(_elapsed, World.WorldState, ref newText);
            World.ChangeCurrentAdditionalText(newText);
        }

        /// <summary>
        /// Runs only in INGAME. Level 0 goes to 1 when the tier is above 4 or 120 s have passed,
        /// but never before 20 s; a tier of 5 reached at 12 s waits until 20 s. Level 1 goes to 2
        /// when the tier is above 8 and 120 s have passed. At level 2 the same kind of check only
        /// resets the timer.
        /// </summary>
        private void UpdateDifficulty(float _elapsed)
        {
            m_elapsedTotalSessionTime += _elapsed;
            s_coefLifeEnemies = 1f + ((m_elapsedTotalSessionTime / 60f) * ENEMY_LIFE_UP_PER_MINUTE);
            m_elapsedTimeToDiffUp += _elapsed;
            switch (s_difficulty)
            {
                case 0:
                    if (ProgressionTree.CurrentTier > 4 || m_elapsedTimeToDiffUp >= TIMER_DIFFUP_WITHOUT_HISCORE)
                    {
                        if (m_elapsedTimeToDiffUp >= TIMER_SWTICH_TO_NORMAL_WITH_HISCORE) // this allow to evoid the - false positive - player effect of too much difficulty on tutorial
                        {
                            s_difficulty = 1;
                            m_elapsedTimeToDiffUp = 0f;
                        }
                    }
                    break;
                case 1:
                    if (ProgressionTree.CurrentTier > 8 && m_elapsedTimeToDiffUp >= TIMER_DIFFUP_WITHOUT_HISCORE)
                    {
                        s_difficulty = 2;
                        m_elapsedTimeToDiffUp = 0f;
                        break;
                    }
                    break;
                case 2:
                    if (ProgressionTree.CurrentTier > 13 && m_elapsedTimeToDiffUp >= TIMER_DIFFUP_WITHOUT_HISCORE)
                    {
                        m_elapsedTimeToDiffUp = 0f;
                    }
                    break;
            }

        }

        private void UpdateCameraPosition(float _elapsed)
        {
            SFMAGame.Camera.CameraOn = true;
            // Outside a tween the camera follows the player, clamped to m_smallCameraScreen.
            if (!m_zoomOn)
            {
                m_cameraPos.X = MathHelper.Clamp(World.ActorPlayer.Position.X, m_smallCameraScreen.Left, m_smallCameraScreen.Right);
                m_cameraPos.Y = MathHelper.Clamp(World.ActorPlayer.Position.Y, m_smallCameraScreen.Top, m_smallCameraScreen.Bottom);
            }
            else
            {
                // During a tween, one fixed step per update; the tween ends when the scale passes
                // the target, and only the scale is snapped, while the position is clamped again
                // on the next normal update.
                m_cameraPos += m_cameraInc;
                SFMAGame.Camera.FactScale += m_zoomInc;
                if ((m_zoomInc < 0f && SFMAGame.Camera.FactScale < m_zoomDest)
                    || (m_zoomInc > 0f && SFMAGame.Camera.FactScale > m_zoomDest))
                {
                    SFMAGame.Camera.FactScale = m_zoomDest;
                    m_zoomOn = false;
                }
            }
            SFMAGame.Camera.PlayerPos = m_cameraPos;
            // At scale 0.5 the visible area is 2560×1440, centred on the camera position.
            m_gameplayCameraScreen.Width = (int)(1280 / SFMAGame.Camera.FactScale);
            m_gameplayCameraScreen.Height = (int)(720 / SFMAGame.Camera.FactScale);
            m_gameplayCameraScreen.X = (int)SFMAGame.Camera.GetCameraPosition().X - m_gameplayCameraScreen.Width / 2;
            m_gameplayCameraScreen.Y = (int)SFMAGame.Camera.GetCameraPosition().Y - m_gameplayCameraScreen.Height / 2;
        }


        /// <summary>
        /// The change is spread over _time × 60 updates. A 0.2 s zoom from 0.6 to 0.45 takes 12
        /// steps of -0.0125. The bound rectangle is rebuilt for the target scale, with FactScale
        /// unchanged, so the target position is clamped for the final view.
        /// </summary>
        private void ZoomTo(float _scale, float _time)
        {
            m_zoomInc = (_scale - SFMAGame.Camera.FactScale) / (_time * 60f);
            m_zoomDest = _scale;
            m_zoomOn = true;
            SetCameraScreen(m_zoomDest);
            Vector2 newTarget;
            Vector2 pos = m_cameraPos;
            newTarget.X = MathHelper.Clamp(World.ActorPlayer.Position.X, m_smallCameraScreen.Left, m_smallCameraScreen.Right);
            newTarget.Y = MathHelper.Clamp(World.ActorPlayer.Position.Y, m_smallCameraScreen.Top, m_smallCameraScreen.Bottom);
            m_cameraInc = new Vector2((newTarget.X - pos.X) / (_time * 60f), (newTarget.Y - pos.Y) / (_time * 60f));
        }

        /// <summary>
        /// The target is _orig minus 0.15, 0.1 or 0.05, chosen by the first unlocked room in order
        /// 2, 1, 0. Zoom(0.5) with room 2 unlocked aims at 0.35.
        /// </summary>
        public void Zoom(float _orig)
        {
            float incScale = 0f;
            if (ProgressionUpgradesData.m_upgradeRoom[2])
            {
                incScale = 0.15f;
            }
            else if (ProgressionUpgradesData.m_upgradeRoom[1])
            {
                incScale = 0.1f;
            }
            else if (ProgressionUpgradesData.m_upgradeRoom[0])
            {
                incScale = ZOOM_DEC_ROOMS;
            }
            ZoomTo(_orig - incScale, 0.2f);
        }

        /// <summary>
        /// Acts only in INGAME; pause is checked before any speed change.
        /// </summary>
        private void HandleInput()
        {
            if (World.WorldState == WORLD_STATE.INGAME)
            {
                if ((CLASS_GAMEPAD.m_gpad.m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_MENU_PAUSE] & GAMEPAD_STATE.PRESSED) != 0)
                {
                    SFMAGame.s_singleton.MenuManager.GoToMenu(MENU_NAME.PAUSE, false);
                    SFMAGame.AudioBank.PlaySound("INTERPAUSE");
                }
                else if ((CLASS_GAMEPAD.m_gpad.m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_PC_RB_2] & GAMEPAD_STATE.PRESSED) != 0
                    || (CLASS_GAMEPAD.m_gpad.m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_PC_RB_1] & GAMEPAD_STATE.PRESSED) != 0
                    || ((SFMAGame.SlowMoTimer <= 0f && SFMAGame.SpeedFactorIndex == 0))
                    || (((CLASS_GAMEPAD.m_gpad.m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_PC_LB] & GAMEPAD_STATE.PRESSED) != 0
                    || (CLASS_GAMEPAD.m_gpad.m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_PC_RS] & GAMEPAD_STATE.PRESSED) != 0)
                    && SFMAGame.SpeedFactorIndex == 0))
                {
                    // Sounds, music and zoom change only when the index actually changed.
                    bool hasChanged = SFMAGame.IncSpeedFactor();
                    if (hasChanged && SFMAGame.SpeedFactorIndex == 1)
                    {
                        SFMAGame.AudioBank.PlaySound("PLAYERRESTART");
                        if (s_rndmusic <= 1f)
                            SFMAGame.AudioBank.PlaySong("MUSIC_NORMAL1");
                        else if (s_rndmusic <= 2f)
                            SFMAGame.AudioBank.PlaySong("MUSIC_NORMAL2");
                        else
                            SFMAGame.AudioBank.PlaySong("MUSIC_NORMAL3");
                        // Back to normal speed: zoom toward 0.5, minus the room offset.
                        Zoom(0.5f);
                    }
                    else if (hasChanged && SFMAGame.SpeedFactorIndex == 2)
                    {
                        SFMAGame.AudioBank.PlaySong("MUSIC_FAST");
                        SFMAGame.AudioBank.SetSongFadeSpeed(3.0f);
                    }
                    else if (hasChanged && SFMAGame.SpeedFactorIndex == 3)
                    {
                        SFMAGame.AudioBank.PlaySong("MUSIC_VERYFAST");
                        SFMAGame.AudioBank.SetSongFadeSpeed(3.0f);
                    }
                }
                else if ((CLASS_GAMEPAD.m_gpad.m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_PC_LB] & GAMEPAD_STATE.PRESSED) != 0
                    || (CLASS_GAMEPAD.m_gpad.m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_PC_RS] & GAMEPAD_STATE.PRESSED) != 0)
                {
                    bool hasChanged = SFMAGame.DecSpeedFactor();
                    if (hasChanged && SFMAGame.SpeedFactorIndex == 0)
                    {
                        SFMAGame.AudioBank.PlaySound("PLAYERSLOW");
                        SFMAGame.AudioBank.PlaySong("MUSIC_SLOW");
                        // Entering slow speed zooms toward 0.6, minus the room offset.
                        Zoom(0.6f);
                    }
                    else if (hasChanged && SFMAGame.SpeedFactorIndex == 2)
                    {
                        SFMAGame.AudioBank.PlaySong("MUSIC_FAST");
                        SFMAGame.AudioBank.SetSongFadeSpeed(3.0f);
                    }
                    else if (hasChanged && SFMAGame.SpeedFactorIndex == 1)
                    {
                        if (s_rndmusic < 0.33f)
                            SFMAGame.AudioBank.PlaySong("MUSIC_NORMAL1");
                        else if (s_rndmusic < 0.66f)
                            SFMAGame.AudioBank.PlaySong("MUSIC_NORMAL2");
                        else
                            SFMAGame.AudioBank.PlaySong("MUSIC_NORMAL3");
                    }
                }
            }
        }

        public override void Display(float _elapsed)
        {
            if (loaded)
            {
                // The world is still drawn under a menu that reports the game as displayed.
                if ((!SFMAGame.s_singleton.MenuManager.IsActive) || SFMAGame.s_singleton.MenuManager.IsGameDisplayed)
                    World.Draw(_elapsed);
            }
            base.Display(_elapsed);
        }
    }
}
