namespace GameLibrary.LowLevel
{
    /// <summary>
    /// Index of a virtual button in CLASS_GAMEPAD.m_gpadButtons, m_gpadButtonsPressedTimer and
    /// m_gpadButtonsAnalogValue (64 slots). Some game code reads slots by number (19, 20, 26, 27,
    /// 34, 39, 55, 59), so those values are fixed.
    /// </summary>
    public enum GAMEPAD_BUTTONS
    {
        GPAD_CONNECT = 0,           // any input this frame

        // Mirrors of the left stick directions
        GPAD_UP = 1,
        GPAD_DOWN = 2,
        GPAD_LEFT = 3,
        GPAD_RIGHT = 4,

        GPAD_LEFT_STICK_UP = 5,
        GPAD_LEFT_STICK_DOWN = 6,
        GPAD_LEFT_STICK_LEFT = 7,   // also MOVE_LEFT
        GPAD_LEFT_STICK_RIGHT = 8,  // also MOVE_RIGHT
        GPAD_RIGHT_STICK_UP = 9,    // also AIM_UP
        GPAD_RIGHT_STICK_DOWN = 10, // also AIM_DOWN
        GPAD_RIGHT_STICK_LEFT = 11, // also AIM_LEFT
        GPAD_RIGHT_STICK_RIGHT = 12,// also AIM_RIGHT

        // Buttons driven by the remappable actions (ARKControlActions)
        GPAD_PC_B = 13,             // CANCEL
        GPAD_PC_B_1 = 14,           // ACTION
        GPAD_PC_B_2 = 15,           // ACTIONV2
        GPAD_PC_X_1 = 16,           // ACTION2
        GPAD_PC_X_2 = 17,           // ACTION2V2
        GPAD_PC_BACK = 18,          // MENU
        GPAD_PC_LT = 19,            // RODEO
        GPAD_PC_RT = 20,            // RODEO2
        GPAD_PC_LB = 21,            // SPEED_DOWN
        GPAD_PC_RB_1 = 22,          // SPEED_UP
        GPAD_PC_RB_2 = 23,          // SPEED_UP2
        GPAD_PC_RB_3 = 24,          // VALIDATE_TUTO
        GPAD_PC_RS = 25,            // SLOWMO
        GPAD_PC_A = 26,             // JUMP
        GPAD_PC_LS = 27,            // JUMPV2

        // Menu buttons, fed by fixed keys and pad buttons
        GPAD_MENU_UP = 28,
        GPAD_MENU_DOWN = 29,
        GPAD_MENU_LEFT = 30,
        GPAD_MENU_RIGHT = 31,
        GPAD_MENU_VALIDATE = 32,
        GPAD_MENU_CANCEL = 33,
        GPAD_MENU_BACK = 34,
        GPAD_MENU_START = 35,
        GPAD_MENU_PAUSE = 36,
        GPAD_MENU_SKIP = 37,
        GPAD_MENU_OPTION = 38,

        // Analog values only (-1..1)
        GPAD_LEFT_ANALOG_X = 39,
        GPAD_LEFT_ANALOG_Y = 40,
        GPAD_RIGHT_ANALOG_X = 41,
        GPAD_RIGHT_ANALOG_Y = 42,

        GPAD_MENU_PREV_PAGE = 43,
        GPAD_MENU_NEXT_PAGE = 44,
        GPAD_MENU_CONFIRM = 45,

        // Input sequences, one per m_gpadCombinations entry, in that order
        TWIST_ANY_TIME = 46,
        TWIST_MINI = 47,
        TWIST_ON_GROUND = 48,
        TWIST_HANDSTAND = 49,
        TWIST_CROUCH = 50,

        // Mirrors of GPAD_PC_A, GPAD_PC_X_1, GPAD_PC_B_1 and GPAD_PC_B
        GPAD_A = 55,
        GPAD_X = 56,
        GPAD_Y = 57,
        GPAD_B = 59,
    }
}
