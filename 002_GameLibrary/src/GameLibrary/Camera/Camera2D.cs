/*
 * Camera2D turns a followed point into one translate-then-scale matrix each frame and copies it
 * into CLASS_SPR.m_sprCamera, CLASS_FNT.m_fntCamera, CLASS_TILES.m_mapCamera and
 * ArkPostProcess.m_viewMatrix. Update does that work only when CameraOn was set to true before the
 * call, and it sets CameraOn back to false at the end. A state machine in m_state picks the
 * behaviour: NORMAL centres on GetCameraPosition, SHAKE adds a sine offset, ZOOM grows or shrinks
 * m_camEftZoomFact step by step, and FOCUS animates zoom and position toward an item or back to
 * the player. SHAKE and ZOOM record the state they interrupted in m_lastState and m_lastlastState,
 * and they restore it when they end. The zoom is the product m_scale * m_factScale *
 * m_camEftZoomFact, and FOCUS writes its animated value back into m_scale so that it carries over
 * to the next frame.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using GameLibrary.LowLevel;
#endregion

namespace GameLibrary.Camera
{
    // A basic 2D camera class
    public class Camera2D : GameComponent
    {

        /// <summary>
        /// SCALE_REF is the value that Reset puts back into m_factScale.
        /// </summary>
        public const float  SCALE_REF       = 1.0f;
        public float scaleRef = 1.2f;
        public float scaleKillMax = 1.7f;
        public const float  SCALE_MIN       = 0.4f;
        public const float  SCALE_REF_MIN   = 1.0f;
        public const float  SCALE_MAX       = 1.2f;
        public const float  SCALE_TRANSFO   = 1.5f;
        public const float  SCALE_FACT      = 1.15f;
        public const float SCALE_FACT_INTRO = 1.02f;
        public const float SCALE_FACT_KILL = 1.08f;
        public const float SCALE_FACT_END = 1.01f;

        /// <summary>
        /// Viewport size in pixels, set through SetViewport; Update divides it by twice the zoom to
        /// get the world distance from the view centre to its top-left corner.
        /// </summary>
        public int m_viewportWidth;
        public int m_viewportHeight;
        //
        public CAMERA_STATE m_state;
        /// <summary>
        /// m_lastState holds the state that SHAKE or ZOOM interrupted; m_lastlastState keeps the
        /// last interrupted state that was neither SHAKE nor ZOOM, and it is used when an effect
        /// ends while m_lastState names that same effect.
        /// </summary>
        public CAMERA_STATE m_lastState;
        public CAMERA_STATE m_lastlastState;
        /// <summary>
        /// Only mirrors m_state at the start of each active Update.
        /// </summary>
        public CAMERA_STATE m_lastStateDebug;

        /// <summary>
        /// Base zoom, 1.2 by default; during FOCUS, Update overwrites it with the animated zoom
        /// divided by m_factScale and m_camEftZoomFact.
        /// </summary>
        public float Scale
        {
            get { return m_scale; }
            set { m_scale = value; }
        }

        public float FactScale
        {
            get { return m_factScale; }
            set { m_factScale = value; }
        }

        /// <summary>
        /// While IsFactScaleFixed is true, Update copies FactScaleFixed into m_factScale at the
        /// start of every call, even when CameraOn is false, so any value set through FactScale is
        /// replaced; StopFactScaleFixed ends this.
        /// </summary>
        public float FactScaleFixed
        {
            get { return m_factScaleFixed; }
        }

        public bool IsFactScaleFixed
        {
            get { return m_isFactScaleFixed; }
        }

        bool m_isFactScaleFixed;

        /// <summary>
        /// Example: m_scale 1.2, m_factScale 1.0 and m_camEftZoomFact 1.5 give a zoom of 1.8.
        /// </summary>
        public float Zoom
        {
            get { return m_scale*m_factScale*m_camEftZoomFact; }
        }

        /// <summary>
        /// Inverts Zoom for the effect factor: with m_scale 1.2 and m_factScale 1.0, a target zoom
        /// of 1.8 gives 1.8 / 1.2 / 1.0 = 1.5; the ZOOM state uses this to land exactly on
        /// m_camEftZoomTo.
        /// </summary>
        public float GetCamEftZoomFactFromZoom(float _zoom)
        {
            return _zoom / m_scale / m_factScale;
        }

        public float GetZoomFromCamEftZoomFact(float _camEftZoomFact)
        {
            return m_scale * m_factScale * _camEftZoomFact;
        }

        public void SetViewport(int width, int height)
        {
            m_viewportWidth = width;
            m_viewportHeight = height;
        }
        /// <summary>
        /// Puts every shared camera matrix back to identity, clears the shake offsets and the focus
        /// flag, sets all three zoom factors to 1 and the state to NORMAL; m_lastState,
        /// m_lastlastState and m_camItemFocussedState keep their values.
        /// </summary>
        public void ReInit()
        {
            CLASS_SPR.m_sprCamera = Matrix.Identity;
            CLASS_FNT.m_fntCamera = Matrix.Identity;
            CLASS_TILES.m_mapCamera = Matrix.Identity;
            RalteRel.Effects.ArkPostProcess.m_viewMatrix = Matrix.Identity;

            m_camItemFocussed = false;

            m_camEftShakeDecX = m_camEftShakeDecY = 0;

            m_scale = m_factScale = m_camEftZoomFact = 1.0f;

            m_state = CAMERA_STATE.NORMAL;
            m_camItemFocussed = false;
        }

        public void Reset()
        {
            m_factScale = SCALE_REF;
        }

        public void StartFactScaleFixed(float _factScaleFixed)
        {
            m_factScaleFixed = _factScaleFixed;
            m_isFactScaleFixed = true;
        }

        public void StopFactScaleFixed()
        {
            m_factScaleFixed = 1.0f;
            m_isFactScaleFixed = false;
        }


        /// <summary>
        /// Before any ReInit, the zoom therefore starts at 1.2 rather than 1.
        /// </summary>
        private float m_scale = 1.2f;
        private float m_factScale = 1.0f;
        private float m_factScaleFixed = 1.0f;

        /// <summary>
        /// Must be set to true before each Update that should move the camera, because Update
        /// returns early otherwise and clears the flag after working.
        /// </summary>
        public bool CameraOn;

        // position est utilisé pour stocker les calculs intermediaires : je factorise pour ne pas devoir le recreer a chaque frame
        private Vector2 position;
        // rotation
        private float rotation;
        //zoom in ou out?
        private short zoomMode;
        //speed a laquelle la camera bouge
        private float speed;
        // final matrix
        private Matrix transform;
        private GraphicsDevice graphicsDevice;
        //levelsize d'abord en X
        private float levelSizeX;
        //minposX caméra
        private float camMinPosX;
        //maxposX caméra
        private float camMaxPosX;
        //centre entre joueur et bombe
        public Vector2 relativePos;
        //puis en Y
        private float levelSizeY;
        //minposY caméra
        private float camMinPosY;
        //maxposY caméra
        private float camMaxPosY;
        private bool manualcamera;
        //bool qui regarde si la bombe a bougée
        public bool bombExpl;
        //Position du joueur
        private Vector2 playerPos;
        //Position de la bombe
        private Vector2 bombPos;
        //Dezoom de la camera
        private float scaleMin = 1.0f;
        private float scaleMax = 2.0f;
        //Décalage à partir du border, en % (X sur 1, Y sur 1)
        private float marginX = 0.1f;
        private float marginY = 0.2f;

        /// <summary>
        /// Three offsets recomputed at the end of each active Update from the camera position, with
        /// factors 0.9, 0.5 and 0.2.
        /// </summary>
        private Vector2[] camDir;

        /// <summary>
        /// Multiplier driven by the ZOOM state; 1 means that no zoom effect is applied.
        /// </summary>
        private float m_camEftZoomFact = 1.0f;

        public Vector2[] CamDir
        {
            get { return camDir; }
        }

        // -------- SHAKE --------
        // m_camEftShakeOn
        public bool m_camEftShakeOn
        {
            get { return m_state == CAMERA_STATE.SHAKE; }
            set
            {
                // Setting the current value does nothing. Setting true saves m_state into
                // m_lastState and enters SHAKE, and m_lastState is first moved into
                // m_lastlastState when it was neither SHAKE nor ZOOM, so stacked effects still
                // remember the last plain state. Setting false restores m_lastState.
                if (m_camEftShakeOn != value)
                {
                    if (value)
                    {
                        if (m_lastState != CAMERA_STATE.SHAKE&&m_lastState!=CAMERA_STATE.ZOOM)
                            m_lastlastState = m_lastState;

                        m_lastState = m_state;
                        m_state = CAMERA_STATE.SHAKE;
                    }
                    else
                    {
                        m_state = m_lastState;
                    }
                }
            }
        }
        /// <summary>
        /// Same bookkeeping as m_camEftShakeOn, for ZOOM; this setter is what starts a zoom
        /// prepared by SetEftZoom or SetEftZoomBack.
        /// </summary>
        public bool m_camEftZoomOn
        {
            get { return m_state == CAMERA_STATE.ZOOM; }
            set
            {
                if (m_camEftZoomOn != value)
                {
                    if (value)
                    {
                        if (m_lastState != CAMERA_STATE.SHAKE && m_lastState != CAMERA_STATE.ZOOM)
                            m_lastlastState = m_lastState;

                        m_lastState = m_state;
                        m_state = CAMERA_STATE.ZOOM;
                    }
                    else
                    {
                        m_state = m_lastState;
                    }
                }
            }
        }


        /// <summary>
        /// The shake timer, its step and its limit are in degrees, because Update passes the timer
        /// through MathHelper.ToRadians before taking the sine.
        /// </summary>
        float m_camEftShakeTimer;
        float m_camEftShakeTimerInc;
        float m_camEftShakeTimerLimit;
        float m_camEftShakeAmpX;
        float m_camEftShakeAmpY;
        float m_camEftShakeDecX;
        float m_camEftShakeDecY;
        float m_camEftZoomTo;
        float m_camEftZoomInc;

        /// <summary>
        /// The zoom at the moment a focus chain left the player; ReturnToPlayer animates back to
        /// it.
        /// </summary>
        public float m_camItemFocussedScalePlayer;

        /// <summary>
        /// PosStart and Pos are the two ends of the current focus move, TempPos is this frame's
        /// interpolated position, InitScale and ScaleDest are the zooms at those ends, and Fact is
        /// the zoom ratio applied per frame.
        /// </summary>
        Vector2 m_camItemFocussedPosStart;
        Vector2 m_camItemFocussedPos;
        Vector2 m_camItemFocussedTempPos;
        float m_camItemFocussedScale;
        float m_camItemFocussedScaleDest;
        float m_camItemFocussedScaleInc;
        public bool m_camItemFocussed;
        float m_camItemFocussedA;
        float m_camItemFocussedB;
        Vector2 m_camItemFocussedDirection;
        public FocussedItemState m_camItemFocussedState;

        float m_camItemFocussedInitScale;
        float m_camItemFocussedFact;

        /// <summary>
        /// Optional settings for the next FocusItem or return call: a speed in world units per
        /// frame at 60 frames per second, a duration in seconds, and a target zoom given either as
        /// an absolute value (ScaleTo) or as an offset from the current zoom (ScaleDiff); FocusItem
        /// clears them after reading them.
        /// </summary>
        public float m_camItemFocussedSpeed;
        public float m_camItemFocussedDuration;
        /// <summary>
        /// DurationCur keeps the duration that FocusItem used; without speed or duration, the
        /// return calls take half of it.
        /// </summary>
        public float m_camItemFocussedDurationCur;

        public float m_camItemFocussedScaleDiff;
        public float m_camItemFocussedScaleTo;

        /// <summary>
        /// LastPlayer is true when FocusItem was called from NORMAL; PosLast and ScaleLast hold the
        /// position and zoom where the latest focus started, for ReturnToLastFocus.
        /// </summary>
        bool m_camItemFocussedLastPlayer;
        Vector2 m_camItemFocussedPosLast;
        float m_camItemFocussedScaleLast;

        public float LevelSizeY
        {
            get { return levelSizeY; }
            set { levelSizeY = value; }
        }
        public float LevelSizeX
        {
            get { return levelSizeX; }
            set { levelSizeX = value; }
        }
        public Vector2 PlayerPos
        {
            get { return playerPos; }
            set { playerPos = value; }
        }
        public Vector2 BombPos
        {
            get { return bombPos; }
            set { bombPos = value; }
        }
        // Camera Projection Matrix
        public Matrix Transform
        {
            get { return transform; }
            set { transform = value; }
        }
        // Camera View Position
        public Vector2 Position
        {
            get { return position; }
            set { position = value; }
        }
        // Camera Rotation
        public float Rotation
        {
            get { return rotation; }
            set { rotation = value; }
        }

        public short ZoomMode
        {
            get { return zoomMode; }
        }
        // Speed
        public float Speed
        {
            get { return speed; }
            set { speed = value; }
        }
        //manual camera
        public bool ManualCamera
        {
            get { return manualcamera; }
            set { manualcamera = value; }
        }
        //bomb explosed
        public bool BombExpl
        {
            get { return bombExpl; }
            set { bombExpl = value; }
        }
        /// <summary>
        /// Stores game.GraphicsDevice for SetBackBuffer; the flag is only exposed through
        /// ManualCamera.
        /// </summary>
        public Camera2D(Game game, bool manualcamera)
            : base(game)
        {
            graphicsDevice = game.GraphicsDevice;
            this.manualcamera = manualcamera;
        }
        public void SetBackBuffer(int _gDBBW, int _gDBBH)
        {
            graphicsDevice.PresentationParameters.BackBufferWidth = _gDBBW;
            graphicsDevice.PresentationParameters.BackBufferHeight = _gDBBH;
        }
        /// <summary>
        /// camDir is allocated here and Update writes into it, so Initialize must run before the
        /// first Update with CameraOn set.
        /// </summary>
        public override void Initialize()
        {
            // Set camera defaults
            position = Vector2.Zero;
            rotation = 0f;
            speed = 5f;
            bombExpl = false;
            relativePos = Vector2.Zero;
            bombPos = Vector2.Zero;
            camDir = new Vector2[3];
            base.Initialize();
        }
        /// <summary>
        /// These methods only store a code in zoomMode, which is read back through ZoomMode: ZoomIn
        /// 1, ZoomOut -1, ZoomInIntro 2, ZoomInKill 3, ZoomOutKill -3, ZoomOutEnd -4, ZoomInTransfo
        /// 5, ZoomOutTransfo -5.
        /// </summary>
        public void ZoomOutEnd()
        {
            zoomMode = -4;
        }
        public void ZoomInKill()
        {
            zoomMode = 3;
        }
        public void ZoomOutKill()
        {
            zoomMode = -3;
        }
        public void ZoomIn()
        {
            zoomMode = 1;
        }
        public void ZoomOut()
        {
            zoomMode = -1;
        }
        public void ZoomInTransfo()
        {
            zoomMode = 5;
        }
        public void ZoomOutTransfo()
        {
            zoomMode = -5;
        }
        public void ZoomInIntro()
        {
            zoomMode = 2;
        }


        /// <summary>
        /// While a focus is active, the camera follows the interpolated focus position; otherwise
        /// it follows the player.
        /// </summary>
        public Vector2 GetCameraPosition()
        {
            if (m_camItemFocussed)
                return m_camItemFocussedTempPos;
            else
                return playerPos;
        }


        /// <summary>
        /// Moves the focus target: once the focus animation has stopped, the next FOCUS update
        /// centres on the new position; during an animation, it moves the end point of the path.
        /// </summary>
        public void SetFocussedPosition(Vector2 _position)
        {
            m_camItemFocussedPos = _position;
        }

        /// <summary>
        /// Example: _freq 10 and _nbCycles 2 give a step of 36 degrees and a limit of 720, so the
        /// shake lasts 20 active updates, with offsets equal to sin(timer) times each amplitude.
        /// </summary>
        public void SetEftShake(float _freq, float _ampX, float _ampY, float _nbCycles)
        {
            m_camEftShakeTimer = 0;
            m_camEftShakeTimerInc = ((360) / _freq);
            m_camEftShakeTimerLimit = (360) * _nbCycles;
            m_camEftShakeAmpX = _ampX;
            m_camEftShakeAmpY = _ampY;
            m_camEftShakeDecX = 0;
            m_camEftShakeDecY = 0;

            m_camEftShakeOn = true;
        }

        /// <summary>
        /// Clears the offsets and leaves SHAKE through the property setter, which restores
        /// m_lastState.
        /// </summary>
        public void ResetEftShake()
        {
            m_camEftShakeDecX = 0;
            m_camEftShakeDecY = 0;

            m_camEftShakeOn = false;
        }

        /// <summary>
        /// Starts an INTRO move from the current camera position, which is the mid-focus position
        /// when a focus is already active. The target zoom is ScaleTo when it is non-zero,
        /// otherwise the current Zoom plus ScaleDiff, otherwise the current Zoom.
        /// </summary>
        public void FocusItem(Vector2 _itemPos)
        {
            m_camItemFocussedPosStart = GetCameraPosition();

            if (m_camItemFocussedScaleTo != 0.0f)
                m_camItemFocussedScale = m_camItemFocussedScaleTo;
            else
                if (m_camItemFocussedScaleDiff != 0.0f)
                    m_camItemFocussedScale = Zoom+m_camItemFocussedScaleDiff;
                else
                    m_camItemFocussedScale = Zoom;

            m_camItemFocussedInitScale = Zoom;
            m_camItemFocussedScaleDest = m_camItemFocussedScale;

            // Duration in seconds: with a speed set, it is distance / speed / 60; otherwise a
            // preset duration is kept, and when there is none the speed defaults to 25 units per
            // frame. Example: 1500 units at 25 units per frame gives 1500 / 25 / 60 = 1 second.
            if (m_camItemFocussedSpeed != 0.0f)
                m_camItemFocussedDuration = (Vector2.Distance(_itemPos, m_camItemFocussedPosStart) / m_camItemFocussedSpeed / 60.0f);
            else
                if (m_camItemFocussedDuration == 0.0f)
                    m_camItemFocussedDuration = (Vector2.Distance(_itemPos, m_camItemFocussedPosStart) / 25.0f / 60.0f);

            // The ratio per frame for geometric easing: after duration * 60 frames the zoom has
            // been multiplied by ScaleDest / InitScale. Example: going from 1.2 to 2.4 in 1 second
            // gives 2^(1/60), about 1.0116 per frame.
            m_camItemFocussedFact = (float)Math.Pow(m_camItemFocussedScaleDest / m_camItemFocussedInitScale, 1.0f / (m_camItemFocussedDuration * 60.0f));

            m_camItemFocussedTempPos = m_camItemFocussedPosStart;

            m_camItemFocussedScaleInc = (m_camItemFocussedScale - m_camItemFocussedInitScale) / Vector2.Distance(_itemPos, m_camItemFocussedPosStart);

            // Direction is a unit vector along the axis with the larger move, pointing toward the
            // item; A and B are the slope and intercept of the line from the start to the item.
            if (Math.Abs(_itemPos.X - m_camItemFocussedPosStart.X) > Math.Abs(_itemPos.Y - m_camItemFocussedPosStart.Y))
                m_camItemFocussedDirection = new Vector2(_itemPos.X > m_camItemFocussedPosStart.X ? 1.0f : -1.0f, 0.0f);
            else
                m_camItemFocussedDirection = new Vector2(0, _itemPos.Y > m_camItemFocussedPosStart.Y ? 1.0f : -1.0f);

            m_camItemFocussedA = (_itemPos.Y - m_camItemFocussedPosStart.Y) / (_itemPos.X - m_camItemFocussedPosStart.X);
            m_camItemFocussedB = _itemPos.Y - m_camItemFocussedA * _itemPos.X;

            // Only the first focus of a chain records the player's zoom, so ReturnToPlayer returns
            // to it even after several FocusItem calls.
            if (!m_camItemFocussed)
                m_camItemFocussedScalePlayer = Zoom;

            m_camItemFocussedPos = _itemPos;

            m_camItemFocussedState = FocussedItemState.INTRO;
            m_camItemFocussed = true;

            // Records whether the chain began from NORMAL; m_state then becomes FOCUS directly,
            // without going through m_lastState.
            if (m_state == CAMERA_STATE.NORMAL)
                m_camItemFocussedLastPlayer = true;
            else
                m_camItemFocussedLastPlayer = false;

            m_state = CAMERA_STATE.FOCUS;

            // The one-shot settings are cleared so that later calls fall back to the defaults
            // unless they are set again; DurationCur keeps the duration used here.
            m_camItemFocussedSpeed = 0.0f;
            m_camItemFocussedDurationCur = m_camItemFocussedDuration;
            m_camItemFocussedDuration = 0.0f;
            m_camItemFocussedScaleInc = 0.0f;
            m_camItemFocussedScaleTo = 0.0f;
            m_camItemFocussedScaleDiff = 0.0f;

            // The start of this focus, where ReturnToLastFocus will later go back to.
            m_camItemFocussedPosLast = m_camItemFocussedPosStart;
            m_camItemFocussedScaleLast = m_camItemFocussedInitScale;
        }

        /// <summary>
        /// True once the current INTRO or OUTRO has stopped, whether the camera is held on the item
        /// or back on the player.
        /// </summary>
        public bool FocusFinished()
        {
            if (m_camItemFocussedState == FocussedItemState.NONE)
                return true;

            return false;
        }

        /// <summary>
        /// Sends the focus target back to the player at the initial zoom, starts from the current
        /// camera position, and clears the one-shot speed, duration and target-zoom settings.
        /// </summary>
        void UnfocusItem()
        {
            m_camItemFocussedTempPos = GetCameraPosition();
            m_camItemFocussedScaleInc = -m_camItemFocussedScaleInc;
            m_camItemFocussedDirection = -m_camItemFocussedDirection;

            m_camItemFocussedPos = playerPos;
            m_camItemFocussedScale = m_camItemFocussedInitScale;

            m_camItemFocussedSpeed = 0.0f;
            m_camItemFocussedDuration = 0.0f;
            m_camItemFocussedScaleInc = 0.0f;
            m_camItemFocussedScaleTo = 0.0f;
        }

        /// <summary>
        /// Acts only when no focus animation is running. Without speed or duration, the move takes
        /// half the time of the last FocusItem, for example 0.5 s after a 1 s focus.
        /// </summary>
        public void ReturnToLastFocus()
        {
            if (m_camItemFocussedState == FocussedItemState.NONE)
            {
                if (m_camItemFocussedLastPlayer)
                {
                    ReturnToPlayer();
                    return;
                }

                if (m_camItemFocussedSpeed != 0.0f)
                    m_camItemFocussedDuration = (Vector2.Distance(m_camItemFocussedPos, m_camItemFocussedPosLast) / m_camItemFocussedSpeed / 60.0f);
                else
                    if (m_camItemFocussedDuration == 0.0f)
                        m_camItemFocussedDuration = m_camItemFocussedDurationCur/2;

                // Runs a new INTRO from the current item back to where the last FocusItem started,
                // ending at the zoom that focus started with.
                m_camItemFocussedInitScale = Zoom;
                m_camItemFocussedScaleDest = m_camItemFocussedScaleLast;

                m_camItemFocussedPosStart = m_camItemFocussedPos;
                m_camItemFocussedPos = m_camItemFocussedPosLast;

                m_camItemFocussedFact = (float)Math.Pow(m_camItemFocussedScaleDest / m_camItemFocussedInitScale, 1.0f / (m_camItemFocussedDuration * 60.0f));

                m_state = CAMERA_STATE.FOCUS;
                m_camItemFocussedState = FocussedItemState.INTRO;
            }
        }

        /// <summary>
        /// Acts only when no focus animation is running. Runs an OUTRO: InitScale becomes the
        /// player's saved zoom, PosStart becomes the player, and ScaleDest keeps the current focus
        /// zoom. Update then divides the zoom by Fact each frame, going from ScaleDest down to
        /// InitScale, while the position moves from the item to the player.
        /// </summary>
        public void ReturnToPlayer()
        {
            if (m_camItemFocussedState == FocussedItemState.NONE)
            {
                if (m_camItemFocussedSpeed != 0.0f)
                    m_camItemFocussedDuration = (Vector2.Distance(m_camItemFocussedPos, playerPos) / m_camItemFocussedSpeed / 60.0f);
                else
                    if (m_camItemFocussedDuration == 0.0f)
                        m_camItemFocussedDuration = m_camItemFocussedDurationCur / 2;

                m_camItemFocussedInitScale = m_camItemFocussedScalePlayer;

                m_camItemFocussedPosStart = playerPos;

                m_camItemFocussedFact = (float)Math.Pow(m_camItemFocussedScaleDest / m_camItemFocussedInitScale, 1.0f / (m_camItemFocussedDuration * 60.0f));

                m_state = CAMERA_STATE.FOCUS;
                m_camItemFocussedState = FocussedItemState.OUTRO;
            }
        }

        /// <summary>
        /// Only stores the step and the target; the effect starts when m_camEftZoomOn is set to
        /// true. Each active ZOOM update multiplies m_camEftZoomFact by _zoomInc, so a step below 1
        /// zooms out and a step above 1 zooms in, until Zoom reaches _zoomTo.
        /// </summary>
        public void SetEftZoom(float _zoomInc, float _zoomTo)
        {
            m_camEftZoomInc = _zoomInc;
            m_camEftZoomTo = _zoomTo;
        }

        /// <summary>
        /// A target of -1 makes the ZOOM state stop when m_camEftZoomFact gets back to 1 instead of
        /// at a given zoom.
        /// </summary>
        public void SetEftZoomBack(float _zoomInc)
        {
            m_camEftZoomInc = _zoomInc;
            m_camEftZoomTo = -1;
        }

#region update-camera
        // Update is called once per frame
        public override void Update(GameTime gameTime)
        {
            // Runs before the CameraOn check, so a fixed factor is applied even on frames where
            // the camera does not move.
            if (m_isFactScaleFixed)
                m_factScale = FactScaleFixed;

            // Local zoom for this frame; each state may multiply it by the effect or focus factors
            // before it goes into the matrix.
            float scale = m_scale * m_factScale;

            if (!CameraOn) return;

            if (m_lastStateDebug != m_state)
            {
                m_lastStateDebug = m_state;
            }

            switch (m_state)
            {
                case CAMERA_STATE.NORMAL:
                    {
                        scale *= m_camEftZoomFact;

                        // Example: player at (500,300), viewport 800x480 and zoom 2 give (500 -
                        // 200, 300 - 120) = (300,180), negated to (-300,-180); the world point
                        // (500,300) then lands at ((500-300)*2, (300-180)*2) = (400,240), the
                        // centre of the viewport.
                        position.X = GetCameraPosition().X - (m_viewportWidth / (2 * scale));
                        position.Y = GetCameraPosition().Y - (m_viewportHeight / (2 * scale));

                        position.X += m_camEftShakeDecX;
                        position.Y += m_camEftShakeDecY;

                        // Negated because the matrix translates the world, not the camera.
                        position.X = -position.X;
                        position.Y = -position.Y;
                    }
                    break;

                case CAMERA_STATE.SHAKE:
                    {
                        // When the timer reaches its limit, the shake ends: the interrupted state
                        // comes back, and m_lastlastState is used when m_lastState is SHAKE
                        // itself. The offsets are zeroed and this frame is drawn as NORMAL.
                        m_camEftShakeTimer += m_camEftShakeTimerInc;
                        if (m_camEftShakeTimer >= m_camEftShakeTimerLimit)
                        {
                            if (m_state == m_lastState)
                                m_state = m_lastlastState;
                            else
                                m_state = m_lastState;

                            m_camEftShakeDecX = 0;
                            m_camEftShakeDecY = 0;
                            goto case CAMERA_STATE.NORMAL;
                        }

                        // The same sine drives both axes, so the shake moves along one line whose
                        // slope is set by the two amplitudes.
                        m_camEftShakeDecX = (float)(Math.Sin(MathHelper.ToRadians(m_camEftShakeTimer))) * m_camEftShakeAmpX;
                        m_camEftShakeDecY = (float)(Math.Sin(MathHelper.ToRadians(m_camEftShakeTimer))) * m_camEftShakeAmpY;

                        goto case CAMERA_STATE.NORMAL;
                    }

                case CAMERA_STATE.FOCUS:
                    {
                        scale *= m_camEftZoomFact;

                        if (m_camItemFocussedState != FocussedItemState.NONE)
                        {
                            if (m_camItemFocussedState == FocussedItemState.INTRO)
                            {
                                // INTRO multiplies the zoom each frame and stops once it reaches
                                // or passes ScaleDest in the direction of travel, whether zooming
                                // in or out, snapping to ScaleDest exactly.
                                scale *= m_camItemFocussedFact;

                                if ((scale >= m_camItemFocussedScaleDest && m_camItemFocussedScaleDest >= m_camItemFocussedInitScale) || (scale <= m_camItemFocussedScaleDest && m_camItemFocussedScaleDest <= m_camItemFocussedInitScale))
                                {
                                    scale = m_camItemFocussedScaleDest;
                                    m_camItemFocussedState = FocussedItemState.NONE;
                                }
                            }
                            else if (m_camItemFocussedState == FocussedItemState.OUTRO)
                            {
                                // OUTRO divides the zoom each frame and stops at InitScale; it
                                // then clears the focus and sets NORMAL, which applies from the
                                // next Update.
                                scale /= m_camItemFocussedFact;

                                if ((scale <= m_camItemFocussedInitScale && m_camItemFocussedScaleDest >= m_camItemFocussedInitScale) ||
                                    (scale >= m_camItemFocussedInitScale && m_camItemFocussedScaleDest <= m_camItemFocussedInitScale))
                                {
                                    scale = m_camItemFocussedInitScale;
                                    m_camItemFocussedState = FocussedItemState.NONE;
                                    m_camItemFocussed = false;

                                    m_state = CAMERA_STATE.NORMAL;
                                }
                            }

                            // Exact end points pick the position directly, and the camera sits on
                            // the player whenever the zoom equals InitScale exactly.
                            if (scale == m_camItemFocussedInitScale)
                            {
                                m_camItemFocussedTempPos.X = playerPos.X;
                                m_camItemFocussedTempPos.Y = playerPos.Y;
                            }
                            else if (scale == m_camItemFocussedScaleDest)
                            {
                                m_camItemFocussedTempPos.X = m_camItemFocussedPos.X;
                                m_camItemFocussedTempPos.Y = m_camItemFocussedPos.Y;
                            }
                            else
                            {
                                m_camItemFocussedTempPos.X = (m_camItemFocussedPos.X - m_camItemFocussedPosStart.X) * m_camItemFocussedInitScale * m_camItemFocussedScaleDest / (m_camItemFocussedInitScale - m_camItemFocussedScaleDest) / scale + m_camItemFocussedPosStart.X -
                                                             (m_camItemFocussedPos.X - m_camItemFocussedPosStart.X) * m_camItemFocussedInitScale * m_camItemFocussedScaleDest / ((m_camItemFocussedInitScale - m_camItemFocussedScaleDest) * m_camItemFocussedInitScale);
                                m_camItemFocussedTempPos.Y = (m_camItemFocussedPos.Y - m_camItemFocussedPosStart.Y) * m_camItemFocussedInitScale * m_camItemFocussedScaleDest / (m_camItemFocussedInitScale - m_camItemFocussedScaleDest) / scale + m_camItemFocussedPosStart.Y -
                                                             (m_camItemFocussedPos.Y - m_camItemFocussedPosStart.Y) * m_camItemFocussedInitScale * m_camItemFocussedScaleDest / ((m_camItemFocussedInitScale - m_camItemFocussedScaleDest) * m_camItemFocussedInitScale);
                            }

                            position.X = m_camItemFocussedTempPos.X - (m_viewportWidth / (2 * scale));
                            position.Y = m_camItemFocussedTempPos.Y - (m_viewportHeight / (2 * scale));

                            position.X = -position.X;
                            position.Y = -position.Y;
                        }
                        else
                        {
                            // Held on the item: the camera follows m_camItemFocussedPos every
                            // frame at the zoom reached.
                            m_camItemFocussedTempPos = m_camItemFocussedPos;

                            position.X = m_camItemFocussedPos.X - (m_viewportWidth / (2 * scale));
                            position.Y = m_camItemFocussedPos.Y - (m_viewportHeight / (2 * scale));

                            position.X = -position.X;
                            position.Y = -position.Y;
                        }

                        // Writes the animated zoom back into m_scale without the other two
                        // factors, so the next frame continues from it and Zoom reports it.
                        m_scale = scale / m_factScale / m_camEftZoomFact;
                    }
                    break;

                case CAMERA_STATE.ZOOM:
                    {
                        // ZOOM changes only the effect factor; the state is restored when the
                        // target is reached, and the frame is then drawn as NORMAL.
                        m_camEftZoomFact *= m_camEftZoomInc;

                        // ZOOM INDIQUE
                        if (m_camEftZoomInc < 1)
                        {
                            if (m_camEftZoomTo > 0)
                            {
                                // Zooming out toward a target: once Zoom is at or below it, the
                                // factor is set so that Zoom equals the target exactly, the step
                                // becomes 1 and the interrupted state comes back.
                                if (Zoom <= m_camEftZoomTo)
                                {
                                    m_camEftZoomFact = GetCamEftZoomFactFromZoom(m_camEftZoomTo);
                                    m_camEftZoomInc = 1;
                                    if (m_state == m_lastState)
                                        m_state = m_lastlastState;
                                    else
                                        m_state = m_lastState;
                                }
                            }
                            else
                            {
                                // With no target (SetEftZoomBack), the zoom stops when the factor
                                // is back to 1.
                                if (m_camEftZoomFact <= 1.0f)
                                {
                                    m_camEftZoomFact = 1;
                                    m_camEftZoomInc = 1;
                                    if (m_state == m_lastState)
                                        m_state = m_lastlastState;
                                    else
                                        m_state = m_lastState;
                                }
                            }
                        }
                        // ZOOM INDIQUE
                        else
                        {
                            if (m_camEftZoomTo > 0)
                            {
                                // Zooming in toward a target: it stops once Zoom is at or above
                                // the target, and the factor snaps the same way.
                                if (Zoom >= m_camEftZoomTo)
                                {
                                    m_camEftZoomFact = GetCamEftZoomFactFromZoom(m_camEftZoomTo);
                                    m_camEftZoomInc = 1;
                                    if (m_state == m_lastState)
                                        m_state = m_lastlastState;
                                    else
                                        m_state = m_lastState;
                                }
                            }
                            else
                            {
                                if (m_camEftZoomFact >= 1.0f)
                                {
                                    m_camEftZoomFact = 1;
                                    m_camEftZoomInc = 1;
                                    if (m_state == m_lastState)
                                        m_state = m_lastlastState;
                                    else
                                        m_state = m_lastState;
                                }
                            }
                        }

                        goto case CAMERA_STATE.NORMAL;
                    }
            }
            // Example: camera X 1000 and viewport width 800 give (1000 - 800) / 2 = 100, so the
            // three X values are 90, 50 and 20.
            camDir[0].X = (GetCameraPosition().X - m_viewportWidth) / 2 * 0.9f;
            camDir[0].Y = (GetCameraPosition().Y - m_viewportHeight) / 2 * 0.9f;
            camDir[1].X = (GetCameraPosition().X - m_viewportWidth) / 2 * 0.5f;
            camDir[1].Y = (GetCameraPosition().Y - m_viewportHeight) / 2 * 0.5f;
            camDir[2].X = (GetCameraPosition().X - m_viewportWidth) / 2 * 0.2f;
            camDir[2].Y = (GetCameraPosition().Y - m_viewportHeight) / 2 * 0.2f;

            // With XNA row vectors, the translation is applied first and the scale second, so a
            // world point p maps to (p + position) * scale.
            transform = Matrix.CreateTranslation(position.X,
                                                position.Y,
                                                0) *
                        Matrix.CreateScale(scale);

            // Every renderer that reads these shared fields draws with this frame's matrix.
            CLASS_SPR.m_sprCamera = transform;
            CLASS_FNT.m_fntCamera = transform;
            CLASS_TILES.m_mapCamera = transform;
            RalteRel.Effects.ArkPostProcess.m_viewMatrix = transform;
            base.Update(gameTime);
            //set back the camera to false for the next frame request
            CameraOn = false;
        }
#endregion
    }
}
