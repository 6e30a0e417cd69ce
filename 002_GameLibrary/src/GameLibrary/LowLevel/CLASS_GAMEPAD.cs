/*
 * Merges keyboard, mouse, PC action bindings and four XNA gamepad slots into one table of virtual
 * buttons indexed by GAMEPAD_BUTTONS; each button has a state, a held-frame timer and an analog
 * value. The same class also drives pad vibration and a logical 1280x720 mouse cursor.
 * UpdateControlsPC stores keyboard, mouse and pad snapshots in static fields. The instance Update
 * then lets each source claim buttons in a fixed order, releases unclaimed ones, fills alias slots
 * and feeds a per-frame flag mask into a small circular buffer matched against fixed button
 * sequences. The single instance lives in m_gpad, created by Ark_GpadInit, and InitControlsPC must
 * have allocated the pad arrays and bindings before either update runs.
 */
namespace GameLibrary.LowLevel
{
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

public class CLASS_GAMEPAD : Microsoft.Xna.Framework.GameComponent
{
    #pragma warning disable IDE0044
    #pragma warning disable IDE0051
    #pragma warning disable IDE0052

    /// <summary>
    /// When set and the keyboard or mouse was the last source, Update turns the logical cursor's
    /// offset from the centre point (640, 360) into right-stick directions and analog values.
    /// </summary>
    public static bool m_aimWithMouse = false;
    /// <summary>
    /// Master switch read by StartVibrate, StopVibrate and Update; while false, Update sends zero
    /// vibration to all four pads every frame and drops any pending request.
    /// </summary>
    private static bool m_globalPadVibra = true;
    /// <summary>
    /// Sensitivity where 5 is neutral: InternalUpdateMousePos multiplies cursor deltas by 1 +
    /// (value - 5) / 10, so 5 gives 1.0, 10 gives 1.5 and 0 gives 0.5.
    /// </summary>
    public static int m_mouseSensitity = 5;

    public static bool m_showCursorPC = false;
    public static bool m_cursorArrow = true;
    /// <summary>
    /// When true and the window is active, InternalUpdateMousePos reads mouse motion as offsets
    /// from the window centre and re-centres the hardware pointer, instead of mapping its absolute
    /// position.
    /// </summary>
    private static bool m_forceRelativeMouse = false;
    /// <summary>
    /// Copied from the argument of UpdateControlsPC each frame; relative mouse mode applies only
    /// while this is true.
    /// </summary>
    private static bool m_windowIsActive = false;

    public static bool m_inputMouseTimerFlag = false;
    /// <summary>
    /// Countdown restarted at 15 by every left click in UpdateControlsPC and reduced by
    /// ARKTimerPC.m_deltaTime per call; a click while it is above zero counts toward a double
    /// click.
    /// </summary>
    private static long m_inputMouseLastClickTimer = 0;
    /// <summary>
    /// Number of clicks made while the countdown was still running; zeroed when the countdown
    /// expires, and IsMouseLeftButtonDoublePressed needs it above zero.
    /// </summary>
    private static int m_inputMouseClickTimes = 0;

    private const int NB_GAMEPAD = 4;            //4 is the max      
    /// <summary>
    /// Start and end indices wrap modulo this value, and start equal to end means the buffer is
    /// empty.
    /// </summary>
    private const int NB_INPUT_STORED = 16;          //size of the input sequence buffer
    /// <summary>
    /// Counted in Update calls: UpdateInputSequence increments the counter on frames with no input
    /// or with a repeat of the newest stored input, and empties the buffer when the counter reaches
    /// this value.
    /// </summary>
    private const int TIMER_BEFORE_CLEAR_INPUT = 60; //time without new input before the sequence buffer is emptied
    /// <summary>
    /// One row per recognised sequence; each element is a FLG_PAD mask that the stored input at the
    /// same position must fully contain, and row i drives the virtual button TWIST_ANY_TIME + i.
    /// </summary>
    private static int[][] m_gpadCombinations;         //Double array storing all virtual inputs

    //Basic Gamepad res constants
    public const int LARGEST_KEY_SPR_WIDTH = 70;
    public const int LARGEST_MOUSE_SPR_WIDTH = 40;
    public const int LARGEST_WASD_SPR_WIDTH = 60;

    //Singleton class
    public static CLASS_GAMEPAD m_gpad;
    /// <summary>
    /// Indexed by GAMEPAD_BUTTONS values within 64 slots; a held button goes from UP to
    /// PRESSED|DOWN on its first frame, then to DOWN on later frames, and back to UP when
    /// EndCheckGPadButton finds no source for it.
    /// </summary>
    public GAMEPAD_STATE[] m_gpadButtons;                   //State of each gamepad button
    /// <summary>
    /// Records which keyboard key claimed a slot this frame through CheckKeyDown or
    /// CheckKeyPressed; each such check first resets the slot to Keys.None, so slots claimed by a
    /// pad or binding read None.
    /// </summary>
    public Keys[] m_gpadKeyPressedIdx;                       //Key that triggered each button
    /// <summary>
    /// -1 while released, 0 on the first held frame and one more for each further frame, so 30
    /// means the button has been held for 31 Update calls.
    /// </summary>
    public int[] m_gpadButtonsPressedTimer;                 //Timer of each button
    /// <summary>
    /// For stick directions, the deflection magnitude beyond the limit, up to 1; for the
    /// LEFT/RIGHT_ANALOG_X/Y slots, the signed axis value with Y positive upward; 1.0 for slots
    /// claimed through PC action bindings.
    /// </summary>
    public float[] m_gpadButtonsAnalogValue;                 //analog value of each button

    /// <summary>
    /// -1 means keyboard or mouse was the latest source; 0 to 3 is the index into
    /// m_allPlayerIndexes of the pad that last held a mapped button.
    /// </summary>
    private static int m_lastUsedPad = -1;
    /// <summary>
    /// Holds what m_lastUsedPad was before the latest SetLastUsedPad call, which can equal the
    /// current value because held keys call it every frame.
    /// </summary>
    private static int m_lastPreviousUsedPad = -1;

    /// <summary>
    /// A stick axis must pass this value to count as a digital direction, and the stick length must
    /// pass it for raw analog X/Y to be stored; ResetPadAnalogLimit sets 0.5.
    /// </summary>
    private float m_gpadButtonsAnalogLimit;
    /// <summary>
    /// Index 0 is the left stick and 1 the right; one of eight compass directions or NONE, derived
    /// every frame from the stick angle.
    /// </summary>
    public GAMEPAD_STICK_DIRECTION[] m_gpadStickDirection;  //useful views of analog sticks
    /// <summary>
    /// Degrees in the range 0 to below 360, counter-clockwise from the positive X axis, computed
    /// with Atan2 of the stored analog Y and X.
    /// </summary>
    public float[] m_gpadStickAngle;                        //useful views of analog sticks
    private TimeSpan m_gpadInactivityTime = new TimeSpan();  //Controller is Inactive ?

    //Status of the gamepad configuration
    public bool m_gpadConnected;
    /// <summary>
    /// Becomes true on the first SelectPlayer call that sees a Start press or left click, and stays
    /// true until Initialize clears it.
    /// </summary>
    public bool m_gpadPlayerIndexSelected;
    /// <summary>
    /// Set to PlayerIndex.One by SelectPlayer, then overwritten by Update on every frame a pad is
    /// the last source, so vibration goes to that pad.
    /// </summary>
    public PlayerIndex m_gpadPlayerIndex;

    //Array of last buttons pressed - used for Action Sequence
    //Size is hardcoded because Array.Resize is slow and memory-eating
    private int[] m_gpadInputArray;
    /// <summary>
    /// Read position of the circular buffer; assigned only in InitGpadCombinations, so sequences
    /// are matched from this slot and emptying means moving the end back to it.
    /// </summary>
    private int m_gpadIdxStartArray;
    /// <summary>
    /// One past the newest stored input, wrapping at NB_INPUT_STORED.
    /// </summary>
    private int m_gpadIdxEndArray;
    /// <summary>
    /// Frames counted toward TIMER_BEFORE_CLEAR_INPUT; zeroed only when it reaches that limit, not
    /// when a new input is stored.
    /// </summary>
    private int m_gpadTimerBeforeClearInput;


    /// <summary>
    /// The comparison is strict, so an inactivity span of exactly three minutes still counts as
    /// active.
    /// </summary>
    public bool IsInactive { get { return m_gpadInactivityTime > new TimeSpan(0, 3, 0); } }

    /// <summary>
    /// Filled by InitControlsPC with PlayerIndex.One to Four in order, so an array index equals
    /// (int)PlayerIndex, which Update relies on when skipping the vibration target.
    /// </summary>
    public static PlayerIndex[] m_allPlayerIndexes;

    /// <summary>
    /// Created in InitControlsPC; CheckCustomControl asks it each frame whether a bound action id
    /// is pressed.
    /// </summary>
    public static DradaRa.PCONLY.ARKControlActions m_allControlsPC;

    /// <summary>
    /// Logical cursor in a fixed 1280x720 space, independent of window size; relative mode clamps
    /// it to 0..1279 and 0..719.
    /// </summary>
    private static int m_cursorPCX = 0;
    private static int m_cursorPCY = 0;
    /// <summary>
    /// Cursor position before this frame's update; HasMouseMoved compares it with the current one.
    /// </summary>
    private static int m_previousCursorPCX = 0;
    private static int m_previousCursorPCY = 0;
    /// <summary>
    /// Per-frame cursor motion scaled by the sensitivity multiplier; zeroed at the start of each
    /// mouse update and by ForceMouseLogicalPosition.
    /// </summary>
    private static int m_cursorPCDeltaX = 0;
    private static int m_cursorPCDeltaY = 0;

    #pragma warning restore IDE0044

    // Vibration pc only :

    // Vibration data
    //  0.0f -> No/min vibration
    //  1.0f -> Full/max vibration
    private float m_vibraLeftData = 0f;
    /// <summary>
    /// StartVibrate clamps both strengths to 0..0.8, so a request of 1.0 is sent as 0.8.
    /// </summary>
    private float m_vibraRightData = 0f;

    // Vibration timer (frames)
    // -1 -> Infinite vibration
    //  0 -> Timer is done and no vibration requested
    private int m_vibraTimer = 0;

    // Vibration requested
    private bool m_vibraRequested = false;

    // The vibration is only sent every other frame.
    private bool m_vibraAllowedFrame = false;


    #region Constructor

    /// <summary>
    /// Private so instances come only from Ark_GpadInit; the new object registers itself in m_gpad,
    /// then sizes every per-button array to 64 slots and builds the sequence table.
    /// </summary>
    private CLASS_GAMEPAD(Game game)
        : base(game)
    {
        m_gpad = this;

        //Buttons setup
        m_gpadButtons = new GAMEPAD_STATE[64];
        m_gpadKeyPressedIdx = new Keys[64];
        m_gpadButtonsPressedTimer = new int[64];
        m_gpadButtonsAnalogValue = new float[64];

        //View of sticks
        m_gpadStickDirection = new GAMEPAD_STICK_DIRECTION[2];
        m_gpadStickAngle = new float[2];

        // Builds the empty circular buffer and the five sequence rows that IsSequenceLegal scans.
        InitGpadCombinations(); //Virtuals inputs 
        // Without this the limit field starts at 0, and any non-zero stick deflection would claim
        // a direction.
        ResetPadAnalogLimit();
    }

    /// <summary>
    /// Replaces any existing singleton; until Initialize runs, the new instance's timers hold 0
    /// rather than -1.
    /// </summary>
    public static void Ark_GpadInit(Game _game)
    {
        m_gpad = new CLASS_GAMEPAD(_game);
    }

    #endregion

    #region Custom Methods

    //Init Gamepad Input combinations 
    private void InitGpadCombinations()
    {
        //Initialize the sequence buffer
        m_gpadInputArray = new int[NB_INPUT_STORED];
        // Start and end at the same slot mark the buffer empty, and the clear counter starts from
        // zero.
        m_gpadIdxStartArray = 0;
        m_gpadIdxEndArray = 0;
        m_gpadTimerBeforeClearInput = 0;

        //Initial 2d array size
        m_gpadCombinations = new int[5][];

        //First combination
        m_gpadCombinations[0] = new int[4];
        // Entries are FLG_PAD masks; a stored input matches an entry when it contains every bit of
        // it, so extra bits held at the same moment do not break a match.
        m_gpadCombinations[0][0] = 262272;
        m_gpadCombinations[0][1] = 262304;
        m_gpadCombinations[0][2] = 262176;
        m_gpadCombinations[0][3] = 262176;

        //Mini twist
        m_gpadCombinations[1] = new int[2];
        // Row order matters: row 1 drives virtual button TWIST_ANY_TIME + 1, so inserting or
        // reordering rows shifts which trick slot each sequence sets.
        m_gpadCombinations[1][0] = 16;
        m_gpadCombinations[1][1] = 262160;

        //Twist
        m_gpadCombinations[2] = new int[5];
        m_gpadCombinations[2][0] = 16;
        m_gpadCombinations[2][1] = 144;
        m_gpadCombinations[2][2] = 128;
        m_gpadCombinations[2][3] = 160;
        m_gpadCombinations[2][4] = 32;

        //Handstand twist
        m_gpadCombinations[3] = new int[4];
        m_gpadCombinations[3][0] = 32;
        m_gpadCombinations[3][1] = 16;
        m_gpadCombinations[3][2] = 144;
        m_gpadCombinations[3][3] = 128;

        //Space
        m_gpadCombinations[4] = new int[3];
        m_gpadCombinations[4][0] = 262144;
        m_gpadCombinations[4][1] = 32768;
        m_gpadCombinations[4][2] = 16384;
    }

    //For each sequence, when keyboard or mouse was used last, right stick flags stand for left stick flags
    private int GetVirtualPadCombination(int i, int j)
    {
        // IsSequenceLegal calls this twice per element; the table itself is not changed, and any
        // remapping applies to this local copy of the mask.
        int gpadFlag = m_gpadCombinations[i][j];

        // With keyboard or mouse last used, each right-stick direction bit is swapped for the
        // matching J1 direction bit, so movement keys can complete a sequence written with
        // right-stick directions. Example: a mask holding J1_RIGHT_STICK_NEGATIVE_X comes back
        // with J1_LEFT in its place.
        if (GetLastUsedPad() == -1)
        {
            if ((gpadFlag & (int)FLG_PAD.J1_RIGHT_STICK_POSITIVE_Y) != 0)
            {
                gpadFlag &= ~(int)FLG_PAD.J1_RIGHT_STICK_POSITIVE_Y;
                gpadFlag |= (int)FLG_PAD.J1_UP;
            }

            if ((gpadFlag & (int)FLG_PAD.J1_RIGHT_STICK_NEGATIVE_Y) != 0)
            {
                gpadFlag &= ~(int)FLG_PAD.J1_RIGHT_STICK_NEGATIVE_Y;
                gpadFlag |= (int)FLG_PAD.J1_DOWN;
            }

            if ((gpadFlag & (int)FLG_PAD.J1_RIGHT_STICK_NEGATIVE_X) != 0)
            {
                gpadFlag &= ~(int)FLG_PAD.J1_RIGHT_STICK_NEGATIVE_X;
                gpadFlag |= (int)FLG_PAD.J1_LEFT;
            }

            if ((gpadFlag & (int)FLG_PAD.J1_RIGHT_STICK_POSITIVE_X) != 0)
            {
                gpadFlag &= ~(int)FLG_PAD.J1_RIGHT_STICK_POSITIVE_X;
                gpadFlag |= (int)FLG_PAD.J1_RIGHT;
            }
        }

        return gpadFlag;
    }

    #endregion

    #region Core

    /// <summary>
    /// Must run before the first Update so released buttons carry timer -1; it also clears any
    /// player selection made by SelectPlayer.
    /// </summary>
    public override void Initialize()
    {
        //Initializes each gamepad buttons
        for (short i = 0; i < 64; i++)
        {
            m_gpadButtons[i] = GAMEPAD_STATE.UP;
            // -1 marks released, so the first held frame's increment lands on 0.
            m_gpadButtonsPressedTimer[i] = -1;
            m_gpadButtonsAnalogValue[i] = 0.0f;
        }

        //Reset Timer for Controller
        m_gpadPlayerIndexSelected = false;

        for (int i = 0; i < 2; i++)
        {
            m_gpadStickDirection[i] = GAMEPAD_STICK_DIRECTION.NONE;
            m_gpadStickAngle[i] = 0.0f;
        }

        base.Initialize();
    }

    /// <summary>
    /// The new limit applies from the next Update to both stick thresholds and to the analog-store
    /// test, and stays until ResetPadAnalogLimit restores 0.5.
    /// </summary>
    public void SetPadAnalogLimit(float _value)
    {
        m_gpadButtonsAnalogLimit = _value;
    }

    public void ResetPadAnalogLimit()
    {
        m_gpadButtonsAnalogLimit = 0.5f;
    }

    /// <summary>
    /// Reads the states left by the last Update, so it belongs after Update in a frame; once a
    /// selection exists, later calls return true without checking input.
    /// </summary>
    public bool SelectPlayer()
    {
        if (m_gpadPlayerIndexSelected)
            return m_gpadPlayerIndexSelected;
        
        // PRESSED is set only on the first frame of a hold, so a held Start selects on its press
        // frame; a fresh left click also selects.
        if ((m_gpad.m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_MENU_START] & GAMEPAD_STATE.PRESSED) != 0 || IsMouseLeftButtonPressed())
        {
            m_gpadPlayerIndexSelected = true;
            // Always player one, whichever pad pressed Start.
            m_gpadPlayerIndex = PlayerIndex.One;
        }

        return m_gpadPlayerIndexSelected;
    }

    public void UnselectPlayer()
    {
        //Nothing to do
    }

    public void StartVibrate(float _left, float _right)
    {
        StartVibrate(_left, _right, -1);
    }

    /// <summary>
    /// _timer counts Update calls: -1 vibrates until StopVibrate, 0 stops after at most one send,
    /// and a positive n stops on the n-th Update. The whole call is ignored while vibration is off
    /// globally or the keyboard or mouse was last used.
    /// </summary>
    public void StartVibrate(float _left, float _right, int _timer)
    {

        if (!IsGlobalPadVibraEnabled() || GetLastUsedPad() == -1)
            return;

        // A new request made before the previous one finished keeps the stronger strength for each
        // motor, while the newer timer replaces the older one. Example: pending (0.5, 0.2), then
        // StartVibrate(0.3, 0.9, 10) gives (0.5, 0.9) before clamping, with timer 10.
        if (m_vibraRequested)
        {
            m_vibraLeftData = MathHelper.Max(m_vibraLeftData, _left);
            m_vibraRightData = MathHelper.Max(m_vibraRightData, _right);
        }
        else
        {
            m_vibraLeftData = _left;
            m_vibraRightData = _right;
            m_vibraRequested = true;
        }

        // Clamping after the merge caps the result, so in the example above the right motor ends
        // at 0.8.
        m_vibraLeftData = MathHelper.Clamp(m_vibraLeftData, 0, 0.8f);
        m_vibraRightData = MathHelper.Clamp(m_vibraRightData, 0, 0.8f);

        m_vibraTimer = _timer;
    }

    /// <summary>
    /// Does nothing while vibration is off globally; in that state Update already clears the
    /// request and zeroes every pad.
    /// </summary>
    public void StopVibrate()
    {
        if (!IsGlobalPadVibraEnabled())
            return;

        m_vibraLeftData = m_vibraRightData = 0f;
        m_vibraTimer = 0;
        m_vibraRequested = false;
    }

    /// <summary>
    /// True for infinite requests (-1) and for timed ones still counting down; false once Update
    /// has brought the timer to 0.
    /// </summary>
    public bool IsVibrating()
    {
        return m_vibraTimer != 0;
    }

    public bool IsVibratingInfinite()
    {
        return m_vibraTimer == -1;
    }

    /// <summary>
    /// Runs once per frame after UpdateControlsPC. Vibration is handled first, then the Alt+Enter
    /// check, then keys, pad buttons, wheel, sticks, PC bindings and mouse aim claim buttons in
    /// that order, and a button already claimed by an earlier source is skipped by later ones.
    /// Stick angles and directions come next, unclaimed buttons are released, alias slots are
    /// filled and the frame's flag mask goes to the sequence matcher.
    /// </summary>
    public override void Update(GameTime gameTime)
    {
        bool anyButton = false;         //Anything on the controller ?
        // Bitwise OR of the FLG_PAD bits gathered this frame from the left stick, the PC bindings
        // and the right-stick direction; it is the value stored in the sequence buffer.
        int currentInput = 0;            //For the action queue
        // Each local flag records whether its virtual button was claimed this frame; later sources
        // skip a claimed button, and EndCheckGPadButton releases any button whose flag is still
        // false.
        bool menuLeft = false;
        bool menuRight = false;
        bool menuUp = false;
        bool menuDown = false;
        bool menuStart = false;
        bool menuPause = false;
        bool menuValidate = false;
        bool menuCancel = false;
        bool menuBack = false;
        bool menuOption = false;
        bool menuPrevPage = false;
        bool menuNextPage = false;
        bool menuSkip = false;
        bool menuConfirm = false;

        bool customA = false;
        bool customB = false;

        // Set once one pad's left stick passes the limit in any direction, so later pads in the
        // loop no longer drive the left stick.
        bool leftStickDigital = false;
        bool leftStickLeft = false;
        bool leftStickRight = false;
        bool leftStickUp = false;
        bool leftStickDown = false;

        bool customRT = false;
        bool customLT = false;
        bool customBack = false;
        bool customRB1 = false;
        bool customLB = false;
        bool customRB2 = false;
        bool customRB3 = false;

        bool rightStickDigital = false;
        bool rightStickLeft = false;
        bool rightStickRight = false;
        bool rightStickUp = false;
        bool rightStickDown = false;

        bool customB1 = false;
        bool customB2 = false;
        bool customX1 = false;
        bool customX2 = false;
        bool customRS = false;
        bool customLS = false;

        int i;

        // While vibration is disabled or the keyboard or mouse is in use, every pad is silenced
        // each frame and any pending request is dropped, so switching back to a pad does not
        // resume an old rumble.
        if ((!IsGlobalPadVibraEnabled()) || GetLastUsedPad() == -1)
        {
            for (i = 0; i < m_allPlayerIndexes.Length; i++)
            {
                GamePad.SetVibration(m_allPlayerIndexes[i], 0f, 0f);
            }

            m_vibraLeftData = m_vibraRightData = 0f;
            m_vibraTimer = 0;
            m_vibraRequested = false;
        }
        else
        {
            // The pad that last held a button becomes the vibration target and every other pad is
            // set to zero, so only one pad rumbles; the comparison relies on m_allPlayerIndexes[i]
            // casting to i.
            m_gpad.m_gpadPlayerIndex = m_allPlayerIndexes[GetLastUsedPad()];
            for (i = 0; i < m_allPlayerIndexes.Length; i++)
            {
                if (i != (int)m_gpad.m_gpadPlayerIndex)
                    GamePad.SetVibration(m_allPlayerIndexes[i], 0f, 0f);
            }

            if (m_vibraRequested)
            {
                // Sends only on frames where the toggle is false, that is every second Update,
                // while the timer below still counts down on every Update.
                if (!m_vibraAllowedFrame)
                {
                    // A false return from SetVibration cancels the request, so a pad that refuses
                    // vibration is not retried every other frame.
                    if (!GamePad.SetVibration(m_gpad.m_gpadPlayerIndex, m_vibraLeftData, m_vibraRightData))
                    {
                        m_vibraRequested = false;
                        m_vibraTimer = 0;
                    }
                }

                // -1 is not decremented, so infinite requests last until StopVibrate or a switch
                // to keyboard. Example with the toggle starting false: StartVibrate(l, r, 3) sends
                // on the first Update (timer 2), skips the second (timer 1), sends on the third
                // (timer 0) and stops the motors in that same call.
                if (m_vibraTimer > 0)
                    m_vibraTimer--;

                if (m_vibraTimer == 0)
                {
                    GamePad.SetVibration(m_gpad.m_gpadPlayerIndex, 0f, 0f);
                    m_vibraRequested = false;
                    m_vibraTimer = 0;
                }

                // The toggle flips only while a request is pending, so its parity carries over
                // from one request to the next.
                m_vibraAllowedFrame = !m_vibraAllowedFrame;
            }
            else
            {
                // With no request pending, the target pad is set to zero every frame.
                GamePad.SetVibration(m_gpad.m_gpadPlayerIndex, 0f, 0f);
                m_vibraTimer = 0;
            }
        }
        
        // Alt+Enter ends this Update early: every button keeps last frame's state and timer, the
        // sequence buffer is untouched, and IsFullscreenKeysPressed reports true for this frame if
        // the key is enabled.
        if (IsKeyDown(Keys.LeftAlt) && IsKeyPressed(Keys.Enter))
        {
            m_fullscreenKeyPressed = true;
            // Copying the current keyboard snapshot into the previous one makes
            // IsKeyPressed(Keys.Enter) false for the rest of the frame, so other readers do not
            // also take the Enter of Alt+Enter as a fresh press.
            m_keyboardPreviousState = m_keyboardState;
            return;
        }
        else
        {
            // Cleared on every Update that gets past the check, so the fullscreen request lasts
            // one frame.
            m_fullscreenKeyPressed = false;
        }
        
        // Keyboard runs first so keys claim menu buttons before the pads. Directions, cancel,
        // back, page, skip and confirm count while held; Start, Pause and Validate use
        // IsKeyPressed and count only on the frame the key goes down.
        CheckKeyDown((int)GAMEPAD_BUTTONS.GPAD_MENU_LEFT, Keys.Left, ref menuLeft, ref anyButton);
        CheckKeyDown((int)GAMEPAD_BUTTONS.GPAD_MENU_RIGHT, Keys.Right, ref menuRight, ref anyButton);
        CheckKeyDown((int)GAMEPAD_BUTTONS.GPAD_MENU_UP, Keys.Up, ref menuUp, ref anyButton);
        CheckKeyDown((int)GAMEPAD_BUTTONS.GPAD_MENU_DOWN, Keys.Down, ref menuDown, ref anyButton);
        CheckKeyPressed((int)GAMEPAD_BUTTONS.GPAD_MENU_START, Keys.Enter, ref menuStart, ref anyButton);
        CheckKeyPressed((int)GAMEPAD_BUTTONS.GPAD_MENU_PAUSE, Keys.Escape, ref menuPause, ref anyButton);
        // Enter feeds START, VALIDATE, BACK and CONFIRM at once and Escape feeds PAUSE, CANCEL and
        // SKIP, because each virtual button has its own claim flag.
        CheckKeyPressed((int)GAMEPAD_BUTTONS.GPAD_MENU_VALIDATE, Keys.Enter, ref menuValidate, ref anyButton);
        CheckKeyDown((int)GAMEPAD_BUTTONS.GPAD_MENU_CANCEL, Keys.Escape, ref menuCancel, ref anyButton);
        CheckKeyDown((int)GAMEPAD_BUTTONS.GPAD_MENU_BACK, Keys.Enter, ref menuBack, ref anyButton);
        CheckKeyDown((int)GAMEPAD_BUTTONS.GPAD_MENU_PREV_PAGE, Keys.PageUp, ref menuPrevPage, ref anyButton);
        CheckKeyDown((int)GAMEPAD_BUTTONS.GPAD_MENU_NEXT_PAGE, Keys.PageDown, ref menuNextPage, ref anyButton);
        CheckKeyDown((int)GAMEPAD_BUTTONS.GPAD_MENU_SKIP, Keys.Escape, ref menuSkip, ref anyButton);
        CheckKeyDown((int)GAMEPAD_BUTTONS.GPAD_MENU_CONFIRM, Keys.Enter, ref menuConfirm, ref anyButton);
        
        // Each menu direction accepts the left stick and the D-pad of any of the four pads; the
        // second call for a button is skipped when the first already claimed it, and the claiming
        // pad becomes the last used source.
        CheckGpadButton((int)GAMEPAD_BUTTONS.GPAD_MENU_LEFT, Buttons.LeftThumbstickLeft, ref menuLeft, ref anyButton);
        CheckGpadButton((int)GAMEPAD_BUTTONS.GPAD_MENU_LEFT, Buttons.DPadLeft, ref menuLeft, ref anyButton);
        CheckGpadButton((int)GAMEPAD_BUTTONS.GPAD_MENU_RIGHT, Buttons.LeftThumbstickRight, ref menuRight, ref anyButton);
        CheckGpadButton((int)GAMEPAD_BUTTONS.GPAD_MENU_RIGHT, Buttons.DPadRight, ref menuRight, ref anyButton);
        CheckGpadButton((int)GAMEPAD_BUTTONS.GPAD_MENU_UP, Buttons.LeftThumbstickUp, ref menuUp, ref anyButton);
        CheckGpadButton((int)GAMEPAD_BUTTONS.GPAD_MENU_UP, Buttons.DPadUp, ref menuUp, ref anyButton);
        CheckGpadButton((int)GAMEPAD_BUTTONS.GPAD_MENU_DOWN, Buttons.LeftThumbstickDown, ref menuDown, ref anyButton);
        CheckGpadButton((int)GAMEPAD_BUTTONS.GPAD_MENU_DOWN, Buttons.DPadDown, ref menuDown, ref anyButton);
        // A pad's Start claims START, PAUSE and SKIP for as long as it is held, whereas the
        // keyboard's Enter and Escape claim START and PAUSE only on a fresh press.
        CheckGpadButton((int)GAMEPAD_BUTTONS.GPAD_MENU_START, Buttons.Start, ref menuStart, ref anyButton);
        CheckGpadButton((int)GAMEPAD_BUTTONS.GPAD_MENU_PAUSE, Buttons.Start, ref menuPause, ref anyButton);
        CheckGpadButton((int)GAMEPAD_BUTTONS.GPAD_MENU_VALIDATE, Buttons.A, ref menuValidate, ref anyButton);
        CheckGpadButton((int)GAMEPAD_BUTTONS.GPAD_MENU_CANCEL, Buttons.B, ref menuCancel, ref anyButton);
        CheckGpadButton((int)GAMEPAD_BUTTONS.GPAD_MENU_BACK, Buttons.Back, ref menuBack, ref anyButton);
        CheckGpadButton((int)GAMEPAD_BUTTONS.GPAD_MENU_PREV_PAGE, Buttons.LeftShoulder, ref menuPrevPage, ref anyButton);
        CheckGpadButton((int)GAMEPAD_BUTTONS.GPAD_MENU_NEXT_PAGE, Buttons.RightShoulder, ref menuNextPage, ref anyButton);
        CheckGpadButton((int)GAMEPAD_BUTTONS.GPAD_MENU_SKIP, Buttons.Start, ref menuSkip, ref anyButton);
        CheckGpadButton((int)GAMEPAD_BUTTONS.GPAD_MENU_CONFIRM, Buttons.A, ref menuConfirm, ref anyButton);


        // Wheel movement away from zero acts as holding PREV_PAGE (positive) or NEXT_PAGE
        // (negative) for that one frame; the next frame without wheel movement releases the button
        // through EndCheckGPadButton, so one wheel step gives PRESSED|DOWN with timer 0 for a
        // single frame.
        int mouseWheelDiff = GetMouseWheelDiff();

        // Skipped when PageUp or a shoulder button already claimed the button, so the wheel cannot
        // advance the timer a second time in the same frame.
        if (!menuPrevPage && mouseWheelDiff > 0)
        {
            if (m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_MENU_PREV_PAGE] == GAMEPAD_STATE.UP) 
                m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_MENU_PREV_PAGE] = GAMEPAD_STATE.PRESSED | GAMEPAD_STATE.DOWN;
            else
                m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_MENU_PREV_PAGE] = GAMEPAD_STATE.DOWN;
            m_gpadButtonsPressedTimer[(int)GAMEPAD_BUTTONS.GPAD_MENU_PREV_PAGE]++;
            anyButton = true;
            menuPrevPage = true;
            // Wheel use counts as mouse input and makes -1 the last used source.
            SetLastUsedPad(-1);
        }

        if (!menuNextPage && mouseWheelDiff < 0)
        {
            if (m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_MENU_NEXT_PAGE] == GAMEPAD_STATE.UP)
                m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_MENU_NEXT_PAGE] = GAMEPAD_STATE.PRESSED | GAMEPAD_STATE.DOWN;
            else
                m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_MENU_NEXT_PAGE] = GAMEPAD_STATE.DOWN;
            m_gpadButtonsPressedTimer[(int)GAMEPAD_BUTTONS.GPAD_MENU_NEXT_PAGE]++;
            anyButton = true;
            menuNextPage = true;
            SetLastUsedPad(-1);
        }

        GamePadState gpadState;
        float analogTest;

        // Pads are scanned in PlayerIndex order; the first pad whose stick passes the limit claims
        // that stick, and the loop stops once both sticks are claimed.
        for (i = 0; i < m_gamepadState.Length; i++)
        {
            if (leftStickDigital && rightStickDigital) break;

            // For one pad all four directions of a stick are tested, so a diagonal claims two
            // directions at once, for example left and up.
            gpadState = m_gamepadState[i];

            if (!leftStickDigital)
            {
                //LeftStick
                analogTest = gpadState.ThumbSticks.Left.Length();

                if (!leftStickLeft)
                {
                    // Example with the default limit 0.5: X = -0.6 claims LEFT_STICK_LEFT, stores
                    // 0.6 as its analog value and adds J1_LEFT to the input mask, while X = -0.4
                    // claims nothing.
                    if (gpadState.ThumbSticks.Left.X < -m_gpadButtonsAnalogLimit)
                    {
                        if (m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_LEFT_STICK_LEFT] == GAMEPAD_STATE.UP)
                            m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_LEFT_STICK_LEFT] = GAMEPAD_STATE.PRESSED | GAMEPAD_STATE.DOWN;
                        else
                            m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_LEFT_STICK_LEFT] = GAMEPAD_STATE.DOWN;
                        m_gpadButtonsPressedTimer[(int)GAMEPAD_BUTTONS.GPAD_LEFT_STICK_LEFT]++;

                        currentInput |= (int)FLG_PAD.J1_LEFT;

                        if (gpadState.ThumbSticks.Left.X < -m_gpadButtonsAnalogLimit)
                            m_gpadButtonsAnalogValue[(int)GAMEPAD_BUTTONS.GPAD_LEFT_STICK_LEFT] = -gpadState.ThumbSticks.Left.X;
                        else
                            m_gpadButtonsAnalogValue[(int)GAMEPAD_BUTTONS.GPAD_LEFT_STICK_LEFT] = 1.0f;

                        anyButton = true;
                        leftStickLeft = true;
                        leftStickDigital = true;
                    }
                }

                if (!leftStickRight)
                {
                    if (gpadState.ThumbSticks.Left.X > m_gpadButtonsAnalogLimit)
                    {
                        if (m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_LEFT_STICK_RIGHT] == GAMEPAD_STATE.UP)
                            m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_LEFT_STICK_RIGHT] = GAMEPAD_STATE.PRESSED | GAMEPAD_STATE.DOWN;
                        else
                            m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_LEFT_STICK_RIGHT] = GAMEPAD_STATE.DOWN;
                        currentInput |= (int)FLG_PAD.J1_RIGHT;
                        m_gpadButtonsPressedTimer[(int)GAMEPAD_BUTTONS.GPAD_LEFT_STICK_RIGHT]++;

                        if (gpadState.ThumbSticks.Left.X > m_gpadButtonsAnalogLimit)
                            m_gpadButtonsAnalogValue[(int)GAMEPAD_BUTTONS.GPAD_LEFT_STICK_RIGHT] = gpadState.ThumbSticks.Left.X;
                        else
                            m_gpadButtonsAnalogValue[(int)GAMEPAD_BUTTONS.GPAD_LEFT_STICK_RIGHT] = 1.0f;

                        anyButton = true;
                        leftStickRight = true;
                        leftStickDigital = true;
                    }
                }

                if (!leftStickUp)
                {
                    if (gpadState.ThumbSticks.Left.Y > m_gpadButtonsAnalogLimit)
                    {
                        if (m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_LEFT_STICK_UP] == GAMEPAD_STATE.UP)
                            m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_LEFT_STICK_UP] = GAMEPAD_STATE.PRESSED | GAMEPAD_STATE.DOWN;
                        else
                            m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_LEFT_STICK_UP] = GAMEPAD_STATE.DOWN;
                        currentInput |= (int)FLG_PAD.J1_UP;
                        m_gpadButtonsPressedTimer[(int)GAMEPAD_BUTTONS.GPAD_LEFT_STICK_UP]++;

                        if (gpadState.ThumbSticks.Left.Y > m_gpadButtonsAnalogLimit)
                            m_gpadButtonsAnalogValue[(int)GAMEPAD_BUTTONS.GPAD_LEFT_STICK_UP] = gpadState.ThumbSticks.Left.Y;
                        else
                            m_gpadButtonsAnalogValue[(int)GAMEPAD_BUTTONS.GPAD_LEFT_STICK_UP] = 1.0f;

                        anyButton = true;
                        leftStickUp = true;
                        leftStickDigital = true;
                    }
                }

                if (!leftStickDown)
                {
                    if (gpadState.ThumbSticks.Left.Y < -m_gpadButtonsAnalogLimit)
                    {
                        if (m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_LEFT_STICK_DOWN] == GAMEPAD_STATE.UP)
                            m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_LEFT_STICK_DOWN] = GAMEPAD_STATE.PRESSED | GAMEPAD_STATE.DOWN;
                        else
                            m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_LEFT_STICK_DOWN] = GAMEPAD_STATE.DOWN;
                        currentInput |= (int)FLG_PAD.J1_DOWN;
                        m_gpadButtonsPressedTimer[(int)GAMEPAD_BUTTONS.GPAD_LEFT_STICK_DOWN]++;

                        if (gpadState.ThumbSticks.Left.Y < -m_gpadButtonsAnalogLimit)
                            m_gpadButtonsAnalogValue[(int)GAMEPAD_BUTTONS.GPAD_LEFT_STICK_DOWN] = -gpadState.ThumbSticks.Left.Y;
                        else
                            m_gpadButtonsAnalogValue[(int)GAMEPAD_BUTTONS.GPAD_LEFT_STICK_DOWN] = 1.0f;

                        anyButton = true;
                        leftStickDown = true;
                        leftStickDigital = true;
                    }
                }

                //Store Left Joystick analog values when the stick is used

                if (leftStickDigital)
                {
                    // Passing any direction test means the stick length already passes the limit,
                    // so the signed raw X and Y are stored here; with leftStickDigital now true,
                    // the digital fallback after the loop is skipped for this stick.
                    if (analogTest > m_gpadButtonsAnalogLimit)
                    {
                        m_gpadButtonsAnalogValue[(int)GAMEPAD_BUTTONS.GPAD_LEFT_ANALOG_X] = gpadState.ThumbSticks.Left.X;
                    }
                    else
                        m_gpadButtonsAnalogValue[(int)GAMEPAD_BUTTONS.GPAD_LEFT_ANALOG_X] = 0.0f;

                    if (analogTest > m_gpadButtonsAnalogLimit)
                    {
                        m_gpadButtonsAnalogValue[(int)GAMEPAD_BUTTONS.GPAD_LEFT_ANALOG_Y] = gpadState.ThumbSticks.Left.Y;
                    }
                    else
                        m_gpadButtonsAnalogValue[(int)GAMEPAD_BUTTONS.GPAD_LEFT_ANALOG_Y] = 0.0f;

                }
            }

            if (!rightStickDigital)
            {
                //RightStick
                analogTest = gpadState.ThumbSticks.Right.Length();

                // Unlike the left stick, right-stick directions add no FLG_PAD bits here; those
                // bits come later from the right-stick angle.
                if (!rightStickLeft)
                {
                    if (gpadState.ThumbSticks.Right.X < -m_gpadButtonsAnalogLimit)
                    {
                        if (m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_RIGHT_STICK_LEFT] == GAMEPAD_STATE.UP)
                            m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_RIGHT_STICK_LEFT] = GAMEPAD_STATE.PRESSED | GAMEPAD_STATE.DOWN;
                        else
                            m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_RIGHT_STICK_LEFT] = GAMEPAD_STATE.DOWN;
                        m_gpadButtonsPressedTimer[(int)GAMEPAD_BUTTONS.GPAD_RIGHT_STICK_LEFT]++;

                        if (gpadState.ThumbSticks.Right.X < -m_gpadButtonsAnalogLimit)
                            m_gpadButtonsAnalogValue[(int)GAMEPAD_BUTTONS.GPAD_RIGHT_STICK_LEFT] = -gpadState.ThumbSticks.Right.X;
                        else
                            m_gpadButtonsAnalogValue[(int)GAMEPAD_BUTTONS.GPAD_RIGHT_STICK_LEFT] = 1.0f;

                        anyButton = true;
                        rightStickLeft = true;
                        rightStickDigital = true;
                    }
                }

                if (!rightStickRight)
                {
                    if (gpadState.ThumbSticks.Right.X > m_gpadButtonsAnalogLimit)
                    {
                        if (m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_RIGHT_STICK_RIGHT] == GAMEPAD_STATE.UP)
                            m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_RIGHT_STICK_RIGHT] = GAMEPAD_STATE.PRESSED | GAMEPAD_STATE.DOWN;
                        else
                            m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_RIGHT_STICK_RIGHT] = GAMEPAD_STATE.DOWN;
                        m_gpadButtonsPressedTimer[(int)GAMEPAD_BUTTONS.GPAD_RIGHT_STICK_RIGHT]++;

                        if (gpadState.ThumbSticks.Right.X > m_gpadButtonsAnalogLimit)
                            m_gpadButtonsAnalogValue[(int)GAMEPAD_BUTTONS.GPAD_RIGHT_STICK_RIGHT] = gpadState.ThumbSticks.Right.X;
                        else
                            m_gpadButtonsAnalogValue[(int)GAMEPAD_BUTTONS.GPAD_RIGHT_STICK_RIGHT] = 1.0f;

                        anyButton = true;
                        rightStickRight = true;
                        rightStickDigital = true;
                    }
                }

                if (!rightStickUp)
                {
                    if (gpadState.ThumbSticks.Right.Y > m_gpadButtonsAnalogLimit)
                    {
                        if (m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_RIGHT_STICK_UP] == GAMEPAD_STATE.UP)
                            m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_RIGHT_STICK_UP] = GAMEPAD_STATE.PRESSED | GAMEPAD_STATE.DOWN;
                        else
                            m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_RIGHT_STICK_UP] = GAMEPAD_STATE.DOWN;
                        m_gpadButtonsPressedTimer[(int)GAMEPAD_BUTTONS.GPAD_RIGHT_STICK_UP]++;

                        if (gpadState.ThumbSticks.Right.Y > m_gpadButtonsAnalogLimit)
                            m_gpadButtonsAnalogValue[(int)GAMEPAD_BUTTONS.GPAD_RIGHT_STICK_UP] = gpadState.ThumbSticks.Right.Y;
                        else
                            m_gpadButtonsAnalogValue[(int)GAMEPAD_BUTTONS.GPAD_RIGHT_STICK_UP] = 1.0f;

                        anyButton = true;
                        rightStickUp = true;
                        rightStickDigital = true;
                    }
                }

                if (!rightStickDown)
                {
                    if (gpadState.ThumbSticks.Right.Y < -m_gpadButtonsAnalogLimit)
                    {
                        if (m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_RIGHT_STICK_DOWN] == GAMEPAD_STATE.UP)
                            m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_RIGHT_STICK_DOWN] = GAMEPAD_STATE.PRESSED | GAMEPAD_STATE.DOWN;
                        else
                            m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_RIGHT_STICK_DOWN] = GAMEPAD_STATE.DOWN;
                        m_gpadButtonsPressedTimer[(int)GAMEPAD_BUTTONS.GPAD_RIGHT_STICK_DOWN]++;

                        if (gpadState.ThumbSticks.Right.Y < -m_gpadButtonsAnalogLimit)
                            m_gpadButtonsAnalogValue[(int)GAMEPAD_BUTTONS.GPAD_RIGHT_STICK_DOWN] = -gpadState.ThumbSticks.Right.Y;
                        else
                            m_gpadButtonsAnalogValue[(int)GAMEPAD_BUTTONS.GPAD_RIGHT_STICK_DOWN] = 1.0f;

                        anyButton = true;
                        rightStickDown = true;
                        rightStickDigital = true;
                    }
                }

                //Store Right Joystick analog values when the stick is used
                if (rightStickDigital)
                {
                    // Same storage rule as the left stick, feeding GPAD_RIGHT_ANALOG_X/Y and
                    // through them the right-stick angle.
                    if (analogTest > m_gpadButtonsAnalogLimit)
                        m_gpadButtonsAnalogValue[(int)GAMEPAD_BUTTONS.GPAD_RIGHT_ANALOG_X] = gpadState.ThumbSticks.Right.X;
                    else
                        m_gpadButtonsAnalogValue[(int)GAMEPAD_BUTTONS.GPAD_RIGHT_ANALOG_X] = 0.0f;

                    if (analogTest > m_gpadButtonsAnalogLimit)
                        m_gpadButtonsAnalogValue[(int)GAMEPAD_BUTTONS.GPAD_RIGHT_ANALOG_Y] = gpadState.ThumbSticks.Right.Y;
                    else
                        m_gpadButtonsAnalogValue[(int)GAMEPAD_BUTTONS.GPAD_RIGHT_ANALOG_Y] = 0.0f;
                }
            }
        }

        // PC action bindings run after the pads; each claims its slot only if nothing earlier did,
        // ORs its FLG_PAD bit into the input mask and sets an analog value of 1.0. Unlike keys and
        // pad buttons, they leave the last used source unchanged.
        CheckCustomControl((int)GAMEPAD_BUTTONS.GPAD_PC_A, DradaRa.PCONLY.ARKControlActions.JUMP, (int)FLG_PAD.J1_A, ref customA, ref anyButton, ref currentInput);
        CheckCustomControl((int)GAMEPAD_BUTTONS.GPAD_PC_B, DradaRa.PCONLY.ARKControlActions.CANCEL, (int)FLG_PAD.J1_B, ref customB, ref anyButton, ref currentInput);
        // Movement and aim actions share the stick direction flags, so a bound action drives the
        // same virtual stick buttons as the pad while leftStickDigital and rightStickDigital stay
        // false.
        CheckCustomControl((int)GAMEPAD_BUTTONS.GPAD_LEFT_STICK_LEFT, DradaRa.PCONLY.ARKControlActions.MOVE_LEFT, (int)FLG_PAD.J1_LEFT, ref leftStickLeft, ref anyButton, ref currentInput);
        CheckCustomControl((int)GAMEPAD_BUTTONS.GPAD_LEFT_STICK_RIGHT, DradaRa.PCONLY.ARKControlActions.MOVE_RIGHT, (int)FLG_PAD.J1_RIGHT, ref leftStickRight, ref anyButton, ref currentInput);
        CheckCustomControl((int)GAMEPAD_BUTTONS.GPAD_PC_RT, DradaRa.PCONLY.ARKControlActions.RODEO2, (int)FLG_PAD.J1_RT, ref customRT, ref anyButton, ref currentInput);
        CheckCustomControl((int)GAMEPAD_BUTTONS.GPAD_PC_LT, DradaRa.PCONLY.ARKControlActions.RODEO, (int)FLG_PAD.J1_LT, ref customLT, ref anyButton, ref currentInput);
        CheckCustomControl((int)GAMEPAD_BUTTONS.GPAD_PC_BACK, DradaRa.PCONLY.ARKControlActions.MENU, (int)FLG_PAD.J1_BACK, ref customBack, ref anyButton, ref currentInput);
        // Several actions feed one FLG_PAD bit: SPEED_UP, SPEED_UP2 and VALIDATE_TUTO all add
        // J1_RB, each through its own virtual button slot.
        CheckCustomControl((int)GAMEPAD_BUTTONS.GPAD_PC_RB_1, DradaRa.PCONLY.ARKControlActions.SPEED_UP, (int)FLG_PAD.J1_RB, ref customRB1, ref anyButton, ref currentInput);
        CheckCustomControl((int)GAMEPAD_BUTTONS.GPAD_PC_RB_2, DradaRa.PCONLY.ARKControlActions.SPEED_UP2, (int)FLG_PAD.J1_RB, ref customRB2, ref anyButton, ref currentInput);
        CheckCustomControl((int)GAMEPAD_BUTTONS.GPAD_PC_LB, DradaRa.PCONLY.ARKControlActions.SPEED_DOWN, (int)FLG_PAD.J1_LB, ref customLB, ref anyButton, ref currentInput);
        CheckCustomControl((int)GAMEPAD_BUTTONS.GPAD_PC_RB_3, DradaRa.PCONLY.ARKControlActions.VALIDATE_TUTO, (int)FLG_PAD.J1_RB, ref customRB3, ref anyButton, ref currentInput);
        CheckCustomControl((int)GAMEPAD_BUTTONS.GPAD_RIGHT_STICK_LEFT, DradaRa.PCONLY.ARKControlActions.AIM_LEFT, (int)FLG_PAD.J1_RIGHT_STICK_NEGATIVE_X, ref rightStickLeft, ref anyButton, ref currentInput);
        CheckCustomControl((int)GAMEPAD_BUTTONS.GPAD_RIGHT_STICK_RIGHT, DradaRa.PCONLY.ARKControlActions.AIM_RIGHT, (int)FLG_PAD.J1_RIGHT_STICK_POSITIVE_X, ref rightStickRight, ref anyButton, ref currentInput);
        CheckCustomControl((int)GAMEPAD_BUTTONS.GPAD_RIGHT_STICK_UP, DradaRa.PCONLY.ARKControlActions.AIM_UP, (int)FLG_PAD.J1_RIGHT_STICK_POSITIVE_Y, ref rightStickUp, ref anyButton, ref currentInput);
        CheckCustomControl((int)GAMEPAD_BUTTONS.GPAD_RIGHT_STICK_DOWN, DradaRa.PCONLY.ARKControlActions.AIM_DOWN, (int)FLG_PAD.J1_RIGHT_STICK_NEGATIVE_Y, ref rightStickDown, ref anyButton, ref currentInput);
        CheckCustomControl((int)GAMEPAD_BUTTONS.GPAD_PC_X_1, DradaRa.PCONLY.ARKControlActions.ACTION2, (int)FLG_PAD.J1_X, ref customX1, ref anyButton, ref currentInput);
        CheckCustomControl((int)GAMEPAD_BUTTONS.GPAD_PC_X_2, DradaRa.PCONLY.ARKControlActions.ACTION2V2, (int)FLG_PAD.J1_X, ref customX2, ref anyButton, ref currentInput);
        CheckCustomControl((int)GAMEPAD_BUTTONS.GPAD_PC_LS, DradaRa.PCONLY.ARKControlActions.JUMPV2, (int)FLG_PAD.J1_LS, ref customLS, ref anyButton, ref currentInput);
        CheckCustomControl((int)GAMEPAD_BUTTONS.GPAD_PC_B_1, DradaRa.PCONLY.ARKControlActions.ACTION, (int)FLG_PAD.J1_B, ref customB1, ref anyButton, ref currentInput);
        CheckCustomControl((int)GAMEPAD_BUTTONS.GPAD_PC_B_2, DradaRa.PCONLY.ARKControlActions.ACTIONV2, (int)FLG_PAD.J1_B, ref customB2, ref anyButton, ref currentInput);
        CheckCustomControl((int)GAMEPAD_BUTTONS.GPAD_PC_RS, DradaRa.PCONLY.ARKControlActions.SLOWMO, (int)FLG_PAD.J1_RS, ref customRS, ref anyButton, ref currentInput);

        // Simulate moving the right analog stick with the mouse (when requested and the mouse is actually used)
        if (m_aimWithMouse && GetLastUsedPad() == -1)
        {
            // (640, 360) is the centre of the 1280x720 logical cursor space; the cursor's offset
            // from it gives the aim direction.
            var oldLeftStick = new Vector2(640.0f, 360.0f);
            var newLeftStick = new Vector2(GetLogicalMouseX(), GetLogicalMouseY());
            var direction = newLeftStick - oldLeftStick;
            // A cursor exactly at the centre produces no aim and leaves the right stick to the
            // other sources this frame.
            if (direction.LengthSquared() != 0)
            {
                // After normalising, only the sign of each component picks directions, and each
                // picked direction gets full analog value 1; a cursor at (740, 360) gives
                // direction (1, 0), claims RIGHT_STICK_RIGHT and stores analog X = 1.
                direction.Normalize();

                // Marking the stick digital keeps the fallback below from overwriting the analog
                // X/Y written at the end of this block.
                rightStickDigital = true;
                if (direction.X < 0)
                {
                    m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_RIGHT_STICK_LEFT] = m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_RIGHT_STICK_LEFT] == GAMEPAD_STATE.UP ? GAMEPAD_STATE.PRESSED | GAMEPAD_STATE.DOWN : GAMEPAD_STATE.DOWN;
                    m_gpadButtonsPressedTimer[(int)GAMEPAD_BUTTONS.GPAD_RIGHT_STICK_LEFT]++;
                    m_gpadButtonsAnalogValue[(int)GAMEPAD_BUTTONS.GPAD_RIGHT_STICK_LEFT] = 1.0f;
                    rightStickLeft = true;
                }
                else if (direction.X > 0)
                {
                    m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_RIGHT_STICK_RIGHT] = m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_RIGHT_STICK_RIGHT] == GAMEPAD_STATE.UP ? GAMEPAD_STATE.PRESSED | GAMEPAD_STATE.DOWN : GAMEPAD_STATE.DOWN;
                    m_gpadButtonsPressedTimer[(int)GAMEPAD_BUTTONS.GPAD_RIGHT_STICK_RIGHT]++;
                    m_gpadButtonsAnalogValue[(int)GAMEPAD_BUTTONS.GPAD_RIGHT_STICK_RIGHT] = 1.0f;
                    rightStickRight = true;
                }

                // Screen Y grows downward, so a negative Y offset means up, and the analog Y
                // stored below is negated for the same reason.
                if (direction.Y < 0)
                {
                    m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_RIGHT_STICK_UP] = m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_RIGHT_STICK_UP] == GAMEPAD_STATE.UP ? GAMEPAD_STATE.PRESSED | GAMEPAD_STATE.DOWN : GAMEPAD_STATE.DOWN;
                    m_gpadButtonsPressedTimer[(int)GAMEPAD_BUTTONS.GPAD_RIGHT_STICK_UP]++;
                    m_gpadButtonsAnalogValue[(int)GAMEPAD_BUTTONS.GPAD_RIGHT_STICK_UP] = 1.0f;
                    rightStickUp = true;
                }
                else if (direction.Y > 0)
                {
                    m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_RIGHT_STICK_DOWN] = m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_RIGHT_STICK_DOWN] == GAMEPAD_STATE.UP ? GAMEPAD_STATE.PRESSED | GAMEPAD_STATE.DOWN : GAMEPAD_STATE.DOWN;
                    m_gpadButtonsPressedTimer[(int)GAMEPAD_BUTTONS.GPAD_RIGHT_STICK_DOWN]++;
                    m_gpadButtonsAnalogValue[(int)GAMEPAD_BUTTONS.GPAD_RIGHT_STICK_DOWN] = 1.0f;
                    rightStickDown = true;
                }

                m_gpadButtonsAnalogValue[(int)GAMEPAD_BUTTONS.GPAD_RIGHT_ANALOG_X] = direction.X;
                m_gpadButtonsAnalogValue[(int)GAMEPAD_BUTTONS.GPAD_RIGHT_ANALOG_Y] = -direction.Y;
            }
        }

        // With no pad stick past the limit, the left analog axes are rebuilt from the directions
        // claimed by bindings, giving -1, 0 or 1; left wins over right and up over down. Example:
        // MOVE_LEFT alone gives X = -1, Y = 0.
        if (!leftStickDigital)
        {
            if (leftStickLeft)
                m_gpadButtonsAnalogValue[(int)GAMEPAD_BUTTONS.GPAD_LEFT_ANALOG_X] = -1.0f;
            else if (leftStickRight)
                m_gpadButtonsAnalogValue[(int)GAMEPAD_BUTTONS.GPAD_LEFT_ANALOG_X] = 1.0f;
            else
                m_gpadButtonsAnalogValue[(int)GAMEPAD_BUTTONS.GPAD_LEFT_ANALOG_X] = 0.0f;

            if (leftStickUp)
                m_gpadButtonsAnalogValue[(int)GAMEPAD_BUTTONS.GPAD_LEFT_ANALOG_Y] = 1.0f;
            else if (leftStickDown)
                m_gpadButtonsAnalogValue[(int)GAMEPAD_BUTTONS.GPAD_LEFT_ANALOG_Y] = -1.0f;
            else
                m_gpadButtonsAnalogValue[(int)GAMEPAD_BUTTONS.GPAD_LEFT_ANALOG_Y] = 0.0f;
        }

        if (!rightStickDigital)
        {
            if (rightStickLeft)
                m_gpadButtonsAnalogValue[(int)GAMEPAD_BUTTONS.GPAD_RIGHT_ANALOG_X] = -1.0f;
            else if (rightStickRight)
                m_gpadButtonsAnalogValue[(int)GAMEPAD_BUTTONS.GPAD_RIGHT_ANALOG_X] = 1.0f;
            else
                m_gpadButtonsAnalogValue[(int)GAMEPAD_BUTTONS.GPAD_RIGHT_ANALOG_X] = 0.0f;

            if (rightStickUp)
                m_gpadButtonsAnalogValue[(int)GAMEPAD_BUTTONS.GPAD_RIGHT_ANALOG_Y] = 1.0f;
            else if (rightStickDown)
                m_gpadButtonsAnalogValue[(int)GAMEPAD_BUTTONS.GPAD_RIGHT_ANALOG_Y] = -1.0f;
            else
                m_gpadButtonsAnalogValue[(int)GAMEPAD_BUTTONS.GPAD_RIGHT_ANALOG_Y] = 0.0f;
        }

        // Atan2 takes (y, x) and returns an angle between -180 and 180 degrees; adding 360 to
        // negatives puts every angle into 0..360. Example: X = -1, Y = 0 gives 180, inside the
        // LEFT band from 157.5 to 202.5.
        m_gpadStickAngle[0] = MathHelper.ToDegrees((float)Math.Atan2(
                    m_gpadButtonsAnalogValue[(int)GAMEPAD_BUTTONS.GPAD_LEFT_ANALOG_Y],
                    m_gpadButtonsAnalogValue[(int)GAMEPAD_BUTTONS.GPAD_LEFT_ANALOG_X]));
        if (m_gpadStickAngle[0] < 0.0f)
            m_gpadStickAngle[0] += 360;

        // A zero vector would give angle 0 and read as RIGHT, so it is tested first and mapped to
        // NONE; each direction covers a 45-degree band centred on its compass angle, and both ends
        // of the circle map to RIGHT.
        if (m_gpadButtonsAnalogValue[(int)GAMEPAD_BUTTONS.GPAD_LEFT_ANALOG_X] == 0.0f && m_gpadButtonsAnalogValue[(int)GAMEPAD_BUTTONS.GPAD_LEFT_ANALOG_Y] == 0.0f)
            m_gpadStickDirection[0] = GAMEPAD_STICK_DIRECTION.NONE;
        else if (m_gpadStickAngle[0] < 22.5f) //right
            m_gpadStickDirection[0] = GAMEPAD_STICK_DIRECTION.RIGHT;
        else if (m_gpadStickAngle[0] < 67.5f) //up right
            m_gpadStickDirection[0] = GAMEPAD_STICK_DIRECTION.UP_RIGHT;
        else if (m_gpadStickAngle[0] < 112.5f) //up
            m_gpadStickDirection[0] = GAMEPAD_STICK_DIRECTION.UP;
        else if (m_gpadStickAngle[0] < 157.5f) //up left
            m_gpadStickDirection[0] = GAMEPAD_STICK_DIRECTION.UP_LEFT;
        else if (m_gpadStickAngle[0] < 202.5f) //left
            m_gpadStickDirection[0] = GAMEPAD_STICK_DIRECTION.LEFT;
        else if (m_gpadStickAngle[0] < 247.5f) //down left
            m_gpadStickDirection[0] = GAMEPAD_STICK_DIRECTION.DOWN_LEFT;
        else if (m_gpadStickAngle[0] < 292.5f) //down
            m_gpadStickDirection[0] = GAMEPAD_STICK_DIRECTION.DOWN;
        else if (m_gpadStickAngle[0] < 337.5f) //down right
            m_gpadStickDirection[0] = GAMEPAD_STICK_DIRECTION.DOWN_RIGHT;
        else //right
            m_gpadStickDirection[0] = GAMEPAD_STICK_DIRECTION.RIGHT;

        // The right stick uses the same bands, and each band also ORs the matching right-stick
        // FLG_PAD bits into the input mask, two bits for diagonals; this covers pad sticks, bound
        // aim actions and mouse aim alike.
        m_gpadStickAngle[1] = MathHelper.ToDegrees((float)Math.Atan2(
                    m_gpadButtonsAnalogValue[(int)GAMEPAD_BUTTONS.GPAD_RIGHT_ANALOG_Y],
                    m_gpadButtonsAnalogValue[(int)GAMEPAD_BUTTONS.GPAD_RIGHT_ANALOG_X]));
        if (m_gpadStickAngle[1] < 0.0f)
            m_gpadStickAngle[1] += 360;

        if (m_gpadButtonsAnalogValue[(int)GAMEPAD_BUTTONS.GPAD_RIGHT_ANALOG_X] == 0.0f && m_gpadButtonsAnalogValue[(int)GAMEPAD_BUTTONS.GPAD_RIGHT_ANALOG_Y] == 0.0f)
            m_gpadStickDirection[1] = GAMEPAD_STICK_DIRECTION.NONE;
        else
        if (m_gpadStickAngle[1] < 22.5f) //right
        {
            m_gpadStickDirection[1] = GAMEPAD_STICK_DIRECTION.RIGHT;
            currentInput |= (int)FLG_PAD.J1_RIGHT_STICK_POSITIVE_X;
        }
        else
        if (m_gpadStickAngle[1] < 67.5f) //up right
        {
            // Example: an angle of 45 degrees falls in the 22.5 to 67.5 band and adds both
            // POSITIVE_X and POSITIVE_Y.
            m_gpadStickDirection[1] = GAMEPAD_STICK_DIRECTION.UP_RIGHT;
            currentInput |= (int)FLG_PAD.J1_RIGHT_STICK_POSITIVE_X;
            currentInput |= (int)FLG_PAD.J1_RIGHT_STICK_POSITIVE_Y;
        }
        else
        if (m_gpadStickAngle[1] < 112.5f) //up
        {
            m_gpadStickDirection[1] = GAMEPAD_STICK_DIRECTION.UP;
            currentInput |= (int)FLG_PAD.J1_RIGHT_STICK_POSITIVE_Y;
        }
        else
        if (m_gpadStickAngle[1] < 157.5f) //up left
        {
            m_gpadStickDirection[1] = GAMEPAD_STICK_DIRECTION.UP_LEFT;
            currentInput |= (int)FLG_PAD.J1_RIGHT_STICK_NEGATIVE_X;
            currentInput |= (int)FLG_PAD.J1_RIGHT_STICK_POSITIVE_Y;
        }
        else
        if (m_gpadStickAngle[1] < 202.5f) //left
        {
            m_gpadStickDirection[1] = GAMEPAD_STICK_DIRECTION.LEFT;
            currentInput |= (int)FLG_PAD.J1_RIGHT_STICK_NEGATIVE_X;
        }
        else
        if (m_gpadStickAngle[1] < 247.5f) //down left
        {
            m_gpadStickDirection[1] = GAMEPAD_STICK_DIRECTION.DOWN_LEFT;
            currentInput |= (int)FLG_PAD.J1_RIGHT_STICK_NEGATIVE_X;
            currentInput |= (int)FLG_PAD.J1_RIGHT_STICK_NEGATIVE_Y;
        }
        else
        if (m_gpadStickAngle[1] < 292.5f) //down
        {
            m_gpadStickDirection[1] = GAMEPAD_STICK_DIRECTION.DOWN;
            currentInput |= (int)FLG_PAD.J1_RIGHT_STICK_NEGATIVE_Y;
        }
        else
        if (m_gpadStickAngle[1] < 337.5f) //down right
        {
            m_gpadStickDirection[1] = GAMEPAD_STICK_DIRECTION.DOWN_RIGHT;
            currentInput |= (int)FLG_PAD.J1_RIGHT_STICK_POSITIVE_X;
            currentInput |= (int)FLG_PAD.J1_RIGHT_STICK_NEGATIVE_Y;
        }
        else //right
        {
            m_gpadStickDirection[1] = GAMEPAD_STICK_DIRECTION.RIGHT;
            currentInput |= (int)FLG_PAD.J1_RIGHT_STICK_POSITIVE_X;
        }

        // Any button not claimed by some source this frame is released here, and its timer goes
        // back to -1. GPAD_MENU_CONFIRM and GPAD_PC_X_2 are in this list too.
        EndCheckGPadButton((int)GAMEPAD_BUTTONS.GPAD_MENU_LEFT, menuLeft);
        EndCheckGPadButton((int)GAMEPAD_BUTTONS.GPAD_MENU_RIGHT, menuRight);
        EndCheckGPadButton((int)GAMEPAD_BUTTONS.GPAD_MENU_UP, menuUp);
        EndCheckGPadButton((int)GAMEPAD_BUTTONS.GPAD_MENU_DOWN, menuDown);
        EndCheckGPadButton((int)GAMEPAD_BUTTONS.GPAD_MENU_START, menuStart);
        EndCheckGPadButton((int)GAMEPAD_BUTTONS.GPAD_MENU_PAUSE, menuPause);
        EndCheckGPadButton((int)GAMEPAD_BUTTONS.GPAD_MENU_VALIDATE, menuValidate);
        EndCheckGPadButton((int)GAMEPAD_BUTTONS.GPAD_MENU_CANCEL, menuCancel);
        EndCheckGPadButton((int)GAMEPAD_BUTTONS.GPAD_MENU_BACK, menuBack);
        EndCheckGPadButton((int)GAMEPAD_BUTTONS.GPAD_MENU_PREV_PAGE, menuPrevPage);
        EndCheckGPadButton((int)GAMEPAD_BUTTONS.GPAD_MENU_NEXT_PAGE, menuNextPage);
        EndCheckGPadButton((int)GAMEPAD_BUTTONS.GPAD_MENU_SKIP, menuSkip);
        EndCheckGPadButton((int)GAMEPAD_BUTTONS.GPAD_MENU_CONFIRM, menuConfirm);
        // Release runs after every source has had its turn, so a button held by any source stays
        // DOWN; menu slots released here can still be refilled by the fallback copies below.
        EndCheckGPadButton((int)GAMEPAD_BUTTONS.GPAD_PC_A, customA);
        EndCheckGPadButton((int)GAMEPAD_BUTTONS.GPAD_PC_B, customB);
        EndCheckGPadButton((int)GAMEPAD_BUTTONS.GPAD_PC_RT, customRT);
        EndCheckGPadButton((int)GAMEPAD_BUTTONS.GPAD_PC_LT, customLT);
        EndCheckGPadButton((int)GAMEPAD_BUTTONS.GPAD_PC_LS, customLS);
        EndCheckGPadButton((int)GAMEPAD_BUTTONS.GPAD_PC_BACK, customBack);
        EndCheckGPadButton((int)GAMEPAD_BUTTONS.GPAD_PC_RB_1, customRB1);
        EndCheckGPadButton((int)GAMEPAD_BUTTONS.GPAD_PC_LB, customLB);
        EndCheckGPadButton((int)GAMEPAD_BUTTONS.GPAD_PC_RB_2, customRB2);
        EndCheckGPadButton((int)GAMEPAD_BUTTONS.GPAD_PC_RB_3, customRB3);
        EndCheckGPadButton((int)GAMEPAD_BUTTONS.GPAD_LEFT_STICK_LEFT, leftStickLeft);
        EndCheckGPadButton((int)GAMEPAD_BUTTONS.GPAD_LEFT_STICK_RIGHT, leftStickRight);
        EndCheckGPadButton((int)GAMEPAD_BUTTONS.GPAD_LEFT_STICK_UP, leftStickUp);
        EndCheckGPadButton((int)GAMEPAD_BUTTONS.GPAD_LEFT_STICK_DOWN, leftStickDown);
        EndCheckGPadButton((int)GAMEPAD_BUTTONS.GPAD_RIGHT_STICK_LEFT, rightStickLeft);
        EndCheckGPadButton((int)GAMEPAD_BUTTONS.GPAD_RIGHT_STICK_RIGHT, rightStickRight);
        EndCheckGPadButton((int)GAMEPAD_BUTTONS.GPAD_RIGHT_STICK_UP, rightStickUp);
        EndCheckGPadButton((int)GAMEPAD_BUTTONS.GPAD_RIGHT_STICK_DOWN, rightStickDown);
        EndCheckGPadButton((int)GAMEPAD_BUTTONS.GPAD_PC_B_2, customB2);
        EndCheckGPadButton((int)GAMEPAD_BUTTONS.GPAD_PC_B_1, customB1);
        EndCheckGPadButton((int)GAMEPAD_BUTTONS.GPAD_PC_X_1, customX1);
        EndCheckGPadButton((int)GAMEPAD_BUTTONS.GPAD_PC_X_2, customX2);
        EndCheckGPadButton((int)GAMEPAD_BUTTONS.GPAD_PC_RS, customRS);

        // Alias slots copy state, timer and analog value after the release step, so they go UP
        // with timer -1 together with their source; GPAD_UP/DOWN/LEFT/RIGHT follow the left-stick
        // directions.
        m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_UP] = m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_LEFT_STICK_UP];
        m_gpadButtonsPressedTimer[(int)GAMEPAD_BUTTONS.GPAD_UP] = m_gpadButtonsPressedTimer[(int)GAMEPAD_BUTTONS.GPAD_LEFT_STICK_UP];
        m_gpadButtonsAnalogValue[(int)GAMEPAD_BUTTONS.GPAD_UP] = m_gpadButtonsAnalogValue[(int)GAMEPAD_BUTTONS.GPAD_LEFT_STICK_UP];

        m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_DOWN] = m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_LEFT_STICK_DOWN];
        m_gpadButtonsPressedTimer[(int)GAMEPAD_BUTTONS.GPAD_DOWN] = m_gpadButtonsPressedTimer[(int)GAMEPAD_BUTTONS.GPAD_LEFT_STICK_DOWN];
        m_gpadButtonsAnalogValue[(int)GAMEPAD_BUTTONS.GPAD_DOWN] = m_gpadButtonsAnalogValue[(int)GAMEPAD_BUTTONS.GPAD_LEFT_STICK_DOWN];

        m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_LEFT] = m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_LEFT_STICK_LEFT];
        m_gpadButtonsPressedTimer[(int)GAMEPAD_BUTTONS.GPAD_LEFT] = m_gpadButtonsPressedTimer[(int)GAMEPAD_BUTTONS.GPAD_LEFT_STICK_LEFT];
        m_gpadButtonsAnalogValue[(int)GAMEPAD_BUTTONS.GPAD_LEFT] = m_gpadButtonsAnalogValue[(int)GAMEPAD_BUTTONS.GPAD_LEFT_STICK_LEFT];

        m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_RIGHT] = m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_LEFT_STICK_RIGHT];
        m_gpadButtonsPressedTimer[(int)GAMEPAD_BUTTONS.GPAD_RIGHT] = m_gpadButtonsPressedTimer[(int)GAMEPAD_BUTTONS.GPAD_LEFT_STICK_RIGHT];
        m_gpadButtonsAnalogValue[(int)GAMEPAD_BUTTONS.GPAD_RIGHT] = m_gpadButtonsAnalogValue[(int)GAMEPAD_BUTTONS.GPAD_LEFT_STICK_RIGHT];

        // GPAD_A, B and X follow PC_A, PC_B and PC_X_1, which only PC bindings claim in Update.
        m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_A] = m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_PC_A];
        m_gpadButtonsPressedTimer[(int)GAMEPAD_BUTTONS.GPAD_A] = m_gpadButtonsPressedTimer[(int)GAMEPAD_BUTTONS.GPAD_PC_A];
        m_gpadButtonsAnalogValue[(int)GAMEPAD_BUTTONS.GPAD_A] = m_gpadButtonsAnalogValue[(int)GAMEPAD_BUTTONS.GPAD_PC_A];

        m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_B] = m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_PC_B];
        m_gpadButtonsPressedTimer[(int)GAMEPAD_BUTTONS.GPAD_B] = m_gpadButtonsPressedTimer[(int)GAMEPAD_BUTTONS.GPAD_PC_B];
        m_gpadButtonsAnalogValue[(int)GAMEPAD_BUTTONS.GPAD_B] = m_gpadButtonsAnalogValue[(int)GAMEPAD_BUTTONS.GPAD_PC_B];

        m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_X] = m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_PC_X_1];
        m_gpadButtonsPressedTimer[(int)GAMEPAD_BUTTONS.GPAD_X] = m_gpadButtonsPressedTimer[(int)GAMEPAD_BUTTONS.GPAD_PC_X_1];
        m_gpadButtonsAnalogValue[(int)GAMEPAD_BUTTONS.GPAD_X] = m_gpadButtonsAnalogValue[(int)GAMEPAD_BUTTONS.GPAD_PC_X_1];

        // GPAD_Y takes its state from GPAD_PC_B_1, the slot claimed by the ACTION binding.
        m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_Y] = m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_PC_B_1];
        m_gpadButtonsPressedTimer[(int)GAMEPAD_BUTTONS.GPAD_Y] = m_gpadButtonsPressedTimer[(int)GAMEPAD_BUTTONS.GPAD_PC_B_1];
        m_gpadButtonsAnalogValue[(int)GAMEPAD_BUTTONS.GPAD_Y] = m_gpadButtonsAnalogValue[(int)GAMEPAD_BUTTONS.GPAD_PC_B_1];

        // A menu slot that no key or pad claimed this frame copies the game-side slot instead, so
        // stick directions or bound actions can navigate menus; a slot claimed by a key or pad
        // keeps its own state.
        if (!menuLeft)
        {
            m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_MENU_LEFT] = m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_LEFT_STICK_LEFT];
            m_gpadButtonsPressedTimer[(int)GAMEPAD_BUTTONS.GPAD_MENU_LEFT] = m_gpadButtonsPressedTimer[(int)GAMEPAD_BUTTONS.GPAD_LEFT_STICK_LEFT];
            m_gpadButtonsAnalogValue[(int)GAMEPAD_BUTTONS.GPAD_MENU_LEFT] = m_gpadButtonsAnalogValue[(int)GAMEPAD_BUTTONS.GPAD_LEFT_STICK_LEFT];
            menuLeft = true;
        }

        if (!menuRight)
        {
            m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_MENU_RIGHT] = m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_LEFT_STICK_RIGHT];
            m_gpadButtonsPressedTimer[(int)GAMEPAD_BUTTONS.GPAD_MENU_RIGHT] = m_gpadButtonsPressedTimer[(int)GAMEPAD_BUTTONS.GPAD_LEFT_STICK_RIGHT];
            m_gpadButtonsAnalogValue[(int)GAMEPAD_BUTTONS.GPAD_MENU_RIGHT] = m_gpadButtonsAnalogValue[(int)GAMEPAD_BUTTONS.GPAD_LEFT_STICK_RIGHT];
            menuRight = true;
        }

        if (!menuUp)
        {
            m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_MENU_UP] = m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_LEFT_STICK_UP];
            m_gpadButtonsPressedTimer[(int)GAMEPAD_BUTTONS.GPAD_MENU_UP] = m_gpadButtonsPressedTimer[(int)GAMEPAD_BUTTONS.GPAD_LEFT_STICK_UP];
            m_gpadButtonsAnalogValue[(int)GAMEPAD_BUTTONS.GPAD_MENU_UP] = m_gpadButtonsAnalogValue[(int)GAMEPAD_BUTTONS.GPAD_LEFT_STICK_UP];
            menuUp = true;
        }

        if (!menuDown)
        {
            m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_MENU_DOWN] = m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_LEFT_STICK_DOWN];
            m_gpadButtonsPressedTimer[(int)GAMEPAD_BUTTONS.GPAD_MENU_DOWN] = m_gpadButtonsPressedTimer[(int)GAMEPAD_BUTTONS.GPAD_LEFT_STICK_DOWN];
            m_gpadButtonsAnalogValue[(int)GAMEPAD_BUTTONS.GPAD_MENU_DOWN] = m_gpadButtonsAnalogValue[(int)GAMEPAD_BUTTONS.GPAD_LEFT_STICK_DOWN];
            menuDown = true;
        }

        if (!menuValidate)
        {
            m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_MENU_VALIDATE] = m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_PC_A];
            m_gpadButtonsPressedTimer[(int)GAMEPAD_BUTTONS.GPAD_MENU_VALIDATE] = m_gpadButtonsPressedTimer[(int)GAMEPAD_BUTTONS.GPAD_PC_A];
            m_gpadButtonsAnalogValue[(int)GAMEPAD_BUTTONS.GPAD_MENU_VALIDATE] = m_gpadButtonsAnalogValue[(int)GAMEPAD_BUTTONS.GPAD_PC_A];
            menuValidate = true;
        }

        if (!menuCancel)
        {
            m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_MENU_CANCEL] = m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_PC_B];
            m_gpadButtonsPressedTimer[(int)GAMEPAD_BUTTONS.GPAD_MENU_CANCEL] = m_gpadButtonsPressedTimer[(int)GAMEPAD_BUTTONS.GPAD_PC_B];
            m_gpadButtonsAnalogValue[(int)GAMEPAD_BUTTONS.GPAD_MENU_CANCEL] = m_gpadButtonsAnalogValue[(int)GAMEPAD_BUTTONS.GPAD_PC_B];
            menuCancel = true;
        }

        // menuOption is not set earlier in Update, so MENU_OPTION mirrors GPAD_PC_X_1 on every
        // frame.
        if (!menuOption)
        {
            m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_MENU_OPTION] = m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_PC_X_1];
            m_gpadButtonsPressedTimer[(int)GAMEPAD_BUTTONS.GPAD_MENU_OPTION] = m_gpadButtonsPressedTimer[(int)GAMEPAD_BUTTONS.GPAD_PC_X_1];
            m_gpadButtonsAnalogValue[(int)GAMEPAD_BUTTONS.GPAD_MENU_OPTION] = m_gpadButtonsAnalogValue[(int)GAMEPAD_BUTTONS.GPAD_PC_X_1];
            menuOption = true;
        }

        //Store Gamepad connection
        if (anyButton)
        {
            // GPAD_CONNECT acts as an any-input button with the usual press and timer steps; keys,
            // pad buttons, wheel, sticks and bindings set it, while mouse motion and mouse aim
            // alone do not.
            if (m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_CONNECT] == GAMEPAD_STATE.UP)
                m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_CONNECT] = GAMEPAD_STATE.PRESSED | GAMEPAD_STATE.DOWN;
            else
                m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_CONNECT] = GAMEPAD_STATE.DOWN;
            m_gpadButtonsPressedTimer[(int)GAMEPAD_BUTTONS.GPAD_CONNECT]++;
        }
        else
        {
            m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_CONNECT] = GAMEPAD_STATE.UP;
            m_gpadButtonsPressedTimer[(int)GAMEPAD_BUTTONS.GPAD_CONNECT] = -1;
        }

        //Set GPAD Buttons to UP for trick states (TWIST, CROUCH, SPACE).
        ResetTricksStates();

        //Store last inputs for action sequence
        UpdateInputSequence(currentInput);

        base.Update(gameTime);
    }

    /// <summary>
    /// Runs every frame before the matcher, so a completed sequence shows as DOWN from the frame
    /// its last input is stored until the next Update, unless the matcher completes it again then.
    /// </summary>
    private void ResetTricksStates()
    {
        m_gpadButtons[(int)GAMEPAD_BUTTONS.TWIST_ANY_TIME] = GAMEPAD_STATE.UP;
        m_gpadButtons[(int)GAMEPAD_BUTTONS.TWIST_ON_GROUND] = GAMEPAD_STATE.UP;
        m_gpadButtons[(int)GAMEPAD_BUTTONS.TWIST_MINI] = GAMEPAD_STATE.UP;
        m_gpadButtons[(int)GAMEPAD_BUTTONS.TWIST_HANDSTAND] = GAMEPAD_STATE.UP;
        m_gpadButtons[(int)GAMEPAD_BUTTONS.TWIST_CROUCH] = GAMEPAD_STATE.UP;
    }

    /// <summary>
    /// Stores an input only when it differs from the newest stored one, so holding a combination
    /// adds one entry. Zero masks are not stored, so pressing the same button twice with a release
    /// between records it once. Example: inputs A, A, 0, A store a single A.
    /// </summary>
    private void UpdateInputSequence(int _currentInput)
    {
        //Check if the button is pressed (any button)
        if (_currentInput != 0)
        {
            //Check if the new input is not equal to the previous input
            if (m_gpadIdxStartArray != m_gpadIdxEndArray)
            {
                // Wraps the newest index back to the last slot when the end index is 0.
                int lastInput = m_gpadIdxEndArray - 1;
                if (lastInput < 0)
                    lastInput = NB_INPUT_STORED - 1;

                if (m_gpadInputArray[lastInput] != _currentInput)
                {
                    //Store the input
                    m_gpadInputArray[m_gpadIdxEndArray] = _currentInput;
                    // Appends after the first are checked at once; if the buffer no longer starts
                    // any known sequence it is emptied, dropping the rejected input with it.
                    m_gpadIdxEndArray = (m_gpadIdxEndArray + 1) % NB_INPUT_STORED;

                    //Check if the new sequence is a special sequence
                    if (!IsSequenceLegal())
                    {
                        m_gpadIdxEndArray = m_gpadIdxStartArray;
                    }
                }
                else //Not a new input
                {
                    // A held input counts toward the clear limit like an idle frame, together with
                    // frames already counted since the last clear.
                    m_gpadTimerBeforeClearInput++;

                    //No actions after a certain amount of time without new inputs
                    if (m_gpadTimerBeforeClearInput >= TIMER_BEFORE_CLEAR_INPUT)
                    {
                        m_gpadIdxEndArray = m_gpadIdxStartArray;
                        m_gpadTimerBeforeClearInput = 0;
                    }

                }
            }
            else
            {
                //Store the input
                m_gpadInputArray[m_gpadIdxEndArray] = _currentInput;
                // The first input into an empty buffer is stored without a check, so any mask can
                // start a buffer; the check runs when the next different input arrives.
                m_gpadIdxEndArray = (m_gpadIdxEndArray + 1) % NB_INPUT_STORED;
            }
        }
        else //currentInput == 0. There is no input currently
        {
            // Because the counter keeps frames counted before the latest stored input, the pause
            // needed to empty the buffer can be shorter than 60 frames.
            m_gpadTimerBeforeClearInput++;

            //No actions after a certain amount of time without new inputs
            if (m_gpadTimerBeforeClearInput >= TIMER_BEFORE_CLEAR_INPUT)
            {
                //Empty the buffer
                m_gpadIdxEndArray = m_gpadIdxStartArray;

                m_gpadTimerBeforeClearInput = 0;
            }
        }
    }

    //Scan all inputs in the array to check if there is a special combination
    private bool IsSequenceLegal()
    {
        //Check for all special sequences ( combination arrays )
        bool b_useBuffer = false;
        // Compares the buffer, anchored at the start slot, with each row. It returns true as soon
        // as a row is fully matched, after setting that row's slot to DOWN, or after all rows if
        // at least one row has the stored inputs as a prefix; false makes the caller empty the
        // buffer.
        int currentInputIdx;
        int i, j;

        for (i = 0; i < m_gpadCombinations.Length; i++)
        {
            //Check all sequences in _combinationList[i]
            for (j = 0; j < m_gpadCombinations[i].Length; j++)
            {
                // Element j of a row is compared with the j-th stored input counted from the start
                // slot, wrapping at NB_INPUT_STORED.
                currentInputIdx = (m_gpadIdxStartArray + j) % NB_INPUT_STORED;

                //Check if the sequence is in the action queue
                if ((m_gpadInputArray[currentInputIdx] & GetVirtualPadCombination(i, j))
                    != GetVirtualPadCombination(i, j))
                {
                    // A mismatch rules this row out for the current buffer; its slot goes UP and
                    // the next row is tried.
                    m_gpadButtons[(int)GAMEPAD_BUTTONS.TWIST_ANY_TIME + i] = GAMEPAD_STATE.UP;
                    break;
                }

                //Check if the sequence is full
                else if (j == m_gpadCombinations[i].Length - 1)
                {
                    //We have the sequence in the action queue
                    if (m_gpadButtons[(int)GAMEPAD_BUTTONS.TWIST_ANY_TIME + i] == GAMEPAD_STATE.UP)
                    {
                        // ResetTricksStates has set the slot to UP earlier in this Update, so a
                        // match turns it DOWN, without a PRESSED flag. Example: a two-element row
                        // matches once the first two stored inputs contain its two masks in order.
                        m_gpadButtons[(int)GAMEPAD_BUTTONS.TWIST_ANY_TIME + i] = GAMEPAD_STATE.DOWN;
                    }

                    return true;
                }
                //Sequence not finish and action queue doesn't contain all combination
                else if (currentInputIdx == m_gpadIdxEndArray - 1)
                {
                    //Empty the state
                    m_gpadButtons[(int)GAMEPAD_BUTTONS.TWIST_ANY_TIME + i] = GAMEPAD_STATE.UP;
                    // Reached when the stored inputs ran out before the row did, so they form a
                    // prefix of this row and the buffer is worth keeping.
                    b_useBuffer = true;
                    break;
                }
            }
        }

        // False only when every row hit a mismatch.
        return b_useBuffer;
    }

    public static void InitializeInputGraphics()
    {
        //Nothing to do
    }

    public static bool IsGlobalPadVibraEnabled()
    {
        return m_globalPadVibra;
    }

    /// <summary>
    /// Disabling calls StopAllVibrations on the singleton, so m_gpad must exist by then; Update
    /// zeroes all pads on its next run in either case.
    /// </summary>
    public static void EnableGlobalPadVibra(bool enabled)
    {
        m_globalPadVibra = enabled;

        if (!enabled)
            m_gpad.StopAllVibrations();
    }

    #region Fullscreen

    /// <summary>
    /// Set by Update when Alt is held and Enter goes down, and cleared by every other Update.
    /// </summary>
    private static bool m_fullscreenKeyPressed = false;
    private static bool m_fullscreenKeyEnabled = true;

    /// <summary>
    /// Turns off only what IsFullscreenKeysPressed reports; Update still detects Alt+Enter and
    /// exits early.
    /// </summary>
    public static void EnableFullscreenKey(bool enabled)
    {
        m_fullscreenKeyEnabled = enabled;
    }

    #endregion

    public void StopAllVibrations()
    {
    }

    #endregion

    #region PlaystationControls

    /// <summary>
    /// Reads the snapshot taken by UpdateControlsPC rather than the live keyboard, so all calls
    /// within a frame agree.
    /// </summary>
    public static bool IsKeyDown(Keys key)
    {
        return m_keyboardState.IsKeyDown(key);
    }

    /// <summary>
    /// True only on the frame a key goes down: up in the previous snapshot and down in the current
    /// one.
    /// </summary>
    public static bool IsKeyPressed(Keys key)
    {
        return (!m_keyboardPreviousState.IsKeyDown(key)) && (m_keyboardState.IsKeyDown(key));
    }

    #endregion

    #region PC only

    /// <summary>
    /// UpdateControlsPC adds ARKTimerPC.m_lastTicks to this each call and wraps it to 0 once it
    /// reaches 5000000.
    /// </summary>
    private static long m_inputMouseTimer = 0;
    /// <summary>
    /// Logical cursor positions of the previous and latest left clicks; a double click requires
    /// them to be equal.
    /// </summary>
    private static int m_previousPressedCursorPCX = 0;
    private static int m_previousPressedCursorPCY = 0;
    private static int m_pressedCursorPCX = 0;
    private static int m_pressedCursorPCY = 0;

    /// <summary>
    /// One-shot flag: when set, the next UpdateControlsPC ignores mouse motion for the switch to
    /// keyboard and mouse, then clears it.
    /// </summary>
    public static bool m_skipMouseChangePC = false;

    /// <summary>
    /// Snapshots refreshed by UpdateControlsPC; the previous copies back the edge checks in the
    /// *Pressed methods.
    /// </summary>
    private static KeyboardState m_keyboardState;
    private static KeyboardState m_keyboardPreviousState;
    private static MouseState m_mouseState;
    private static MouseState m_mousePreviousState;
    /// <summary>
    /// Allocated by InitControlsPC with one entry per PlayerIndex and read with a circular dead
    /// zone.
    /// </summary>
    private static GamePadState[] m_gamepadState;
    private static GamePadState[] m_gamepadPreviousState;

    public static bool IsMouseLeftButtonDown()
    {
        return m_mouseState.LeftButton == ButtonState.Pressed;
    }

    public static bool IsMouseLeftButtonPressed()
    {
        // Edge check on the mouse snapshots, true only on the frame the left button goes down;
        // SelectPlayer and the click tracking in UpdateControlsPC rely on it.
        return (m_mousePreviousState.LeftButton != ButtonState.Pressed) && (m_mouseState.LeftButton == ButtonState.Pressed);
    }

    public static bool IsMouseLeftButtonDoublePressed()
    {
        // Needs a fresh press at the same logical position as the previous click, a running
        // countdown and at least one counted click. Read after UpdateControlsPC, the countdown is
        // 15 on any press frame, so the click count decides: a second click inside the countdown
        // raises it to 1 and qualifies, while a click after expiry finds it reset to 0.
        return IsMouseLeftButtonPressed() && (m_previousPressedCursorPCX == m_pressedCursorPCX) && (m_previousPressedCursorPCY == m_pressedCursorPCY)
            && m_inputMouseLastClickTimer > 0 && m_inputMouseClickTimes > 0;
    }

    public static bool IsMouseRightButtonDown()
    {
        return m_mouseState.RightButton == ButtonState.Pressed;
    }

    public static bool IsMouseRightButtonPressed()
    {
        return (m_mousePreviousState.RightButton != ButtonState.Pressed) && (m_mouseState.RightButton == ButtonState.Pressed);
    }

    public static bool IsMouseMiddleButtonDown()
    {
        return m_mouseState.MiddleButton == ButtonState.Pressed;
    }

    public static bool IsMouseMiddleButtonPressed()
    {
        return (m_mousePreviousState.MiddleButton != ButtonState.Pressed) && (m_mouseState.MiddleButton == ButtonState.Pressed);
    }

    public static bool IsMouseXButton1Down()
    {
        return m_mouseState.XButton1 == ButtonState.Pressed;
    }

    public static bool IsMouseXButton1Pressed()
    {
        return (m_mousePreviousState.XButton1 != ButtonState.Pressed) && (m_mouseState.XButton1 == ButtonState.Pressed);
    }

    public static bool IsMouseXButton2Down()
    {
        return m_mouseState.XButton2 == ButtonState.Pressed;
    }

    public static bool IsMouseXButton2Pressed()
    {
        return (m_mousePreviousState.XButton2 != ButtonState.Pressed) && (m_mouseState.XButton2 == ButtonState.Pressed);
    }

    public static int GetMouseWheelDiff()
    {
        // Difference of the cumulative wheel value between the last two snapshots; 0 when the
        // wheel did not move.
        return m_mouseState.ScrollWheelValue - m_mousePreviousState.ScrollWheelValue;
    }

    public static bool IsPadConnected(int padIndex)
    {
        // padIndex 0 to 3 indexes the cached snapshot arrays; other values throw.
        return m_gamepadState[padIndex].IsConnected;
    }

    public static bool IsPadButtonDown(int padIndex, Buttons button)
    {
        return m_gamepadState[padIndex].IsButtonDown(button);
    }

    public static bool IsPadButtonPressed(int padIndex, Buttons button)
    {
        // Edge check on the cached pad snapshots, true only on the frame the button goes down on
        // that pad.
        return (!m_gamepadPreviousState[padIndex].IsButtonDown(button)) && (m_gamepadState[padIndex].IsButtonDown(button));
    }

    //Useful to replace button of a custom item
    public static void DisplayReplacedButtonPC(CLASS_SPRITE_BUTTON_PC newButton, CLASS_SPR oldButton)
    {
        // With keyboard or mouse as the latest source, the gamepad sprite's VISIBLE flag is
        // cleared and the PC button sprite is asked to display in its place; otherwise the gamepad
        // sprite is made visible again.
        if (GetLastUsedPad() == -1)
        {
            oldButton.m_sprFlg &= ~FLG_GPH.VISIBLE;
            newButton.DisplayScriptCustomControl(oldButton);
        }
        else
        {
            oldButton.m_sprFlg |= FLG_GPH.VISIBLE;
        }

    }

    public static void SetLastUsedPad(int iPad)
    {
        // Called for every key and pad-button claim and for wheel and mouse movement, so the
        // previous value shifts even when the source stays the same.
        m_lastPreviousUsedPad = m_lastUsedPad;
        m_lastUsedPad = iPad;
    }

    public static int GetLastUsedPad()
    {
        return m_lastUsedPad;
    }

    public static int GetLastPreviousUsedPad()
    {
        return m_lastPreviousUsedPad;
    }

    public static void ShowCursorPC(bool show)
    {
        m_showCursorPC = show;
    }

    public static void SetCursorArrowPC(bool arrow)
    {
        m_cursorArrow = arrow;
    }

    public static bool IsMouseInWindow()
    {
        // Tests the raw pointer position against the screen buffer size in window pixels, not the
        // logical 1280x720 space.
        return m_mouseState.X >= 0 && m_mouseState.X < PC_GFX_PARAMS.m_screenBufferWidth && m_mouseState.Y >= 0 && m_mouseState.Y < PC_GFX_PARAMS.m_screenBufferHeight;
    }

    public static void ForceMouseLogicalPosition(int x, int y)
    {
        // Sets logical and previous cursor to (x, y) with zero delta, so HasMouseMoved is false
        // until the next mouse update.
        m_cursorPCX = m_previousCursorPCX = x;
        m_cursorPCY = m_previousCursorPCY = y;
        m_cursorPCDeltaX = 0;
        m_cursorPCDeltaY = 0;
        // Inverse of the absolute mapping in InternalUpdateMousePos: with a screen buffer width of
        // 1920, x = 640 maps to pixel 960; y is scaled by the game buffer height and shifted by
        // the buffer's top offset.
        x = PC_GFX_PARAMS.m_screenBufferWidth * x / 1280;
        y = PC_GFX_PARAMS.m_screenBufferY + PC_GFX_PARAMS.m_gameBufferHeight * y / 720;
        Mouse.SetPosition(x, y);
    }

    public static void ForceRelativeMouseMode(bool enabled)
    {
        // Leaving relative mode puts the pointer where the logical cursor is, so absolute tracking
        // resumes from that spot instead of from the re-centred pointer.
        if (!enabled && m_forceRelativeMouse != enabled)
            ForceMouseLogicalPosition(m_cursorPCX, m_cursorPCY);

        m_forceRelativeMouse = enabled;
    }

    private static void InternalUpdateMousePos()
    {
        // Current values move into the previous fields before the new state is read, so deltas and
        // edge checks always cover one call.
        m_mousePreviousState = m_mouseState;
        m_mouseState = Mouse.GetState();
        m_previousCursorPCX = m_cursorPCX;
        m_previousCursorPCY = m_cursorPCY;
        m_cursorPCDeltaX = 0;
        m_cursorPCDeltaY = 0;

        // Integer subtraction, then float division: sensitivity 7 gives 1 + 2 / 10 = 1.2.
        float mouseSpeed = 1 + ((m_mouseSensitity - 5) / 10.0f);

        // Absolute mode, used when relative mode is off or the window is inactive: the pointer is
        // scaled into 1280x720, and only the delta is scaled by sensitivity. Example: with a
        // screen buffer width of 1920, pointer X 960 maps to logical X 640.
        if (!m_forceRelativeMouse || !m_windowIsActive)
        {
            m_cursorPCX = 1280 * m_mouseState.X / PC_GFX_PARAMS.m_screenBufferWidth;
            m_cursorPCY = 720 * (m_mouseState.Y - PC_GFX_PARAMS.m_screenBufferY) / PC_GFX_PARAMS.m_gameBufferHeight;
            m_cursorPCDeltaX = (int)((m_cursorPCX - m_previousCursorPCX) * mouseSpeed);
            m_cursorPCDeltaY = (int)((m_cursorPCY - m_previousCursorPCY) * mouseSpeed);
            return;
        }

        // Relative mode: the pointer is re-centred at the end of each call, so its distance from
        // the centre in logical units is the motion since the previous call.
        int screenBufferWidth = PC_GFX_PARAMS.m_gameBufferWidth;
        int screenBufferHeight = PC_GFX_PARAMS.m_gameBufferHeight;

        // Integer division happens first: with game and screen buffer widths of 1920, the centre X
        // is 1280 * 960 / 1920 = 640.
        int centerScreenX = 1280 * (screenBufferWidth / 2) / PC_GFX_PARAMS.m_screenBufferWidth;
        int centerScreenY = 720 * (screenBufferHeight / 2) / PC_GFX_PARAMS.m_gameBufferHeight;

        int mouseX = 1280 * m_mouseState.X / PC_GFX_PARAMS.m_screenBufferWidth;
        int mouseY = 720 * (m_mouseState.Y - PC_GFX_PARAMS.m_screenBufferY) / PC_GFX_PARAMS.m_gameBufferHeight;

        // Example at sensitivity 5: a pointer 30 logical units right of centre moves the cursor 30
        // units, after which the cursor is clamped to the logical bounds.
        m_cursorPCDeltaX = (int)((mouseX - centerScreenX) * mouseSpeed);
        m_cursorPCDeltaY = (int)((mouseY - centerScreenY) * mouseSpeed);
        m_cursorPCX += m_cursorPCDeltaX;
        m_cursorPCY += m_cursorPCDeltaY;
        if (m_cursorPCX < 0)
            m_cursorPCX = 0;
        if (m_cursorPCX >= 1280)
            m_cursorPCX = 1279;
        if (m_cursorPCY < 0)
            m_cursorPCY = 0;
        if (m_cursorPCY >= 720)
            m_cursorPCY = 719;

        // Re-centring lets the next call measure fresh motion; the vertical centre adds the
        // buffer's top offset.
        Mouse.SetPosition(screenBufferWidth / 2, PC_GFX_PARAMS.m_screenBufferY + screenBufferHeight / 2);
    }

    public static int GetLogicalMouseX()
    {
        return m_cursorPCX;
    }

    public static int GetLogicalMouseY()
    {
        return m_cursorPCY;
    }

    public static int GetLogicalPreviousMouseX()
    {
        return m_previousCursorPCX;
    }

    public static int GetLogicalPreviousMouseY()
    {
        return m_previousCursorPCY;
    }

    public static int GetLogicalDeltaMoveX()
    {
        return m_cursorPCDeltaX;
    }

    public static int GetLogicalDeltaMoveY()
    {
        return m_cursorPCDeltaY;
    }

    public static bool HasMouseMoved()
    {
        // Compares logical positions, so pointer motion too small to change a logical coordinate
        // does not count.
        return GetLogicalMouseX() != GetLogicalPreviousMouseX() || GetLogicalMouseY() != GetLogicalPreviousMouseY();
    }

    public static void InitControlsPC()
    {
        // Must run before UpdateControlsPC or Update, since both index m_allPlayerIndexes and the
        // pad arrays created here.
        m_allControlsPC = new DradaRa.PCONLY.ARKControlActions();
        m_allPlayerIndexes = new PlayerIndex[4] { PlayerIndex.One, PlayerIndex.Two, PlayerIndex.Three, PlayerIndex.Four };
        m_gamepadState = new GamePadState[m_allPlayerIndexes.Length];
        m_gamepadPreviousState = new GamePadState[m_allPlayerIndexes.Length];
    }

    public static bool IsFullscreenKeysPressed()
    {
        return m_fullscreenKeyEnabled && m_fullscreenKeyPressed;
    }

    public static void UpdateControlsPC(bool isWindowActive)
    {
        // Belongs once per frame before Update: it shifts keyboard, mouse and pad snapshots so the
        // query methods and Update see this frame's input against the last. Mouse motion, unless
        // m_skipMouseChangePC is set, makes keyboard and mouse the last source.
        m_windowIsActive = isWindowActive;
        m_keyboardPreviousState = m_keyboardState;
        m_keyboardState = Keyboard.GetState();
        InternalUpdateMousePos();
        if (HasMouseMoved() && !m_skipMouseChangePC)
            SetLastUsedPad(-1);
        m_skipMouseChangePC = false;

        // Countdown in ARKTimerPC.m_deltaTime steps; when the remainder is no larger than one step
        // it becomes 0 and the click count resets. Example with a step of 4: 15, 11, 7, 3, then 0.
        if (m_inputMouseLastClickTimer > 0)
        {
            if (m_inputMouseLastClickTimer > DradaRa.PCONLY.ARKTimerPC.m_deltaTime)
                m_inputMouseLastClickTimer -= DradaRa.PCONLY.ARKTimerPC.m_deltaTime;
            else
            {
                m_inputMouseLastClickTimer = 0;
                m_inputMouseClickTimes = 0;
            }
        }

        // The countdown is reduced before the click is handled, so a click in the frame the
        // countdown expires does not count toward a double click.
        if (IsMouseLeftButtonPressed())
        {
            m_previousPressedCursorPCX = m_pressedCursorPCX;
            m_previousPressedCursorPCY = m_pressedCursorPCY;
            m_pressedCursorPCX = m_cursorPCX;
            m_pressedCursorPCY = m_cursorPCY;
            // Only clicks landing while the countdown runs raise the count; every click restarts
            // the countdown at 15.
            if (m_inputMouseLastClickTimer > 0)
                m_inputMouseClickTimes++;
            m_inputMouseLastClickTimer = 15;
        }

        for (int i = 0; i < m_allPlayerIndexes.Length; i++)
        {
            m_gamepadPreviousState[i] = m_gamepadState[i];
            // All four pads are polled with a circular dead zone on every call, whether or not
            // they are connected.
            m_gamepadState[i] = GamePad.GetState(m_allPlayerIndexes[i], GamePadDeadZone.Circular);
        }

        {
            m_inputMouseTimer += DradaRa.PCONLY.ARKTimerPC.m_lastTicks;
            if (m_inputMouseTimer >= 5000000)
            {
                m_inputMouseTimer = 0;
                m_inputMouseTimerFlag = !m_inputMouseTimerFlag;
            }
            m_inputMouseTimerFlag = true;
        }
    }

    /// <summary>
    /// Claims the slot while the key is held and nothing earlier claimed it this frame, records the
    /// key as the claimant and makes keyboard the last used source.
    /// </summary>
    private void CheckKeyDown(int gpadButtonsIndex, Keys keyCode, ref bool keyFlag, ref bool anyButton)
    {
        // Cleared on every call, so a slot claimed by a pad or binding reports Keys.None.
        m_gpadKeyPressedIdx[gpadButtonsIndex] = Keys.None;
        if (!keyFlag && IsKeyDown(keyCode))
        {
            if (m_gpadButtons[gpadButtonsIndex] == GAMEPAD_STATE.UP)
                m_gpadButtons[gpadButtonsIndex] = GAMEPAD_STATE.PRESSED | GAMEPAD_STATE.DOWN;
            else
                m_gpadButtons[gpadButtonsIndex] = GAMEPAD_STATE.DOWN;
            m_gpadKeyPressedIdx[gpadButtonsIndex] = keyCode;
            m_gpadButtonsPressedTimer[gpadButtonsIndex]++;
            anyButton = true;
            keyFlag = true;
            SetLastUsedPad(-1);
        }
    }

    /// <summary>
    /// Like CheckKeyDown but fires only on the frame the key goes down; on the next frame, with the
    /// key still held, EndCheckGPadButton releases the slot unless another source claims it.
    /// </summary>
    private void CheckKeyPressed(int gpadButtonsIndex, Keys keyCode, ref bool keyFlag, ref bool anyButton)
    {
        m_gpadKeyPressedIdx[gpadButtonsIndex] = Keys.None;
        if (!keyFlag && IsKeyPressed(keyCode))
        {
            if (m_gpadButtons[gpadButtonsIndex] == GAMEPAD_STATE.UP)
                m_gpadButtons[gpadButtonsIndex] = GAMEPAD_STATE.PRESSED | GAMEPAD_STATE.DOWN;
            else
                m_gpadButtons[gpadButtonsIndex] = GAMEPAD_STATE.DOWN;
            m_gpadKeyPressedIdx[gpadButtonsIndex] = keyCode;
            m_gpadButtonsPressedTimer[gpadButtonsIndex]++;
            anyButton = true;
            keyFlag = true;
            SetLastUsedPad(-1);
        }
    }

    /// <summary>
    /// Checks one virtual button across all four pads; SetLastUsedPad runs for each pad holding it,
    /// so the highest such index ends up as the last used pad.
    /// </summary>
    private void CheckGpadButton(int gpadButtonsIndex, Buttons gpadCode, ref bool gpadFlag, ref bool anyButton)
    {
        if (!gpadFlag)
        {
            for (int i = 0; i < m_gamepadState.Length; i++)
            {
                if (m_gamepadState[i].IsButtonDown(gpadCode))
                {
                    if (m_gpadButtons[gpadButtonsIndex] == GAMEPAD_STATE.UP)
                        m_gpadButtons[gpadButtonsIndex] = GAMEPAD_STATE.PRESSED | GAMEPAD_STATE.DOWN;
                    else
                        m_gpadButtons[gpadButtonsIndex] = GAMEPAD_STATE.DOWN;
                    m_gpadButtonsPressedTimer[gpadButtonsIndex]++;
                    anyButton = true;
                    gpadFlag = true;
                    SetLastUsedPad(i);
                }
            }
        }
    }

    /// <summary>
    /// Nothing here touches m_lastUsedPad, so bound actions alone do not switch the source to
    /// keyboard.
    /// </summary>
    private void CheckCustomControl(int gpadButtonsIndex, int actionId, int gpadFlgValue, ref bool customFlag, ref bool anyButton, ref int currentInput)
    {
        if (!customFlag && m_allControlsPC.IsActionPressed(actionId))
        {
            currentInput |= gpadFlgValue;
            if (m_gpadButtons[gpadButtonsIndex] == GAMEPAD_STATE.UP)
                m_gpadButtons[gpadButtonsIndex] = GAMEPAD_STATE.PRESSED | GAMEPAD_STATE.DOWN;
            else
                m_gpadButtons[gpadButtonsIndex] = GAMEPAD_STATE.DOWN;
            m_gpadButtonsPressedTimer[gpadButtonsIndex]++;
            m_gpadButtonsAnalogValue[gpadButtonsIndex] = 1.0f;
            anyButton = true;
            customFlag = true;
        }
    }

    /// <summary>
    /// Called after all sources, so an unclaimed slot returns to UP, timer -1 and analog 0, and its
    /// next claim starts again at PRESSED|DOWN with timer 0.
    /// </summary>
    private void EndCheckGPadButton(int gpadButtonsIndex, bool keyFlag)
    {
        if (!keyFlag)
        {
            m_gpadButtons[gpadButtonsIndex] = GAMEPAD_STATE.UP;
            m_gpadButtonsPressedTimer[gpadButtonsIndex] = -1;
            m_gpadButtonsAnalogValue[gpadButtonsIndex] = 0.0f;
        }
    }

        /// <summary>
        /// Advances a slot outside Update's claim flags; a slot on Update's release list goes back
        /// to UP at the next Update unless a source claims it there.
        /// </summary>
        public void SimulateButtonPress(int gpadButtonsIndex)
        {
            if (m_gpadButtons[gpadButtonsIndex] == GAMEPAD_STATE.UP) m_gpadButtons[gpadButtonsIndex] = GAMEPAD_STATE.PRESSED | GAMEPAD_STATE.DOWN;
            else m_gpadButtons[gpadButtonsIndex] = GAMEPAD_STATE.DOWN;
            m_gpadButtonsPressedTimer[gpadButtonsIndex]++;
        }
        #endregion

        /// <summary>
        /// Polls the pads live instead of reading the cached snapshots, so it needs only
        /// InitControlsPC to have run, at the cost of up to four GetState calls.
        /// </summary>
        public static bool HasPadConnected()
        {
            for (int i = 0; i < m_allPlayerIndexes.Length; i++)
            {
                if (GamePad.GetState(m_allPlayerIndexes[i]).IsConnected)
                    return true;
            }
            return false;
        }
    }
}
