/*
 * Maps each game action to keyboard, mouse and gamepad bindings, checks whether an action is
 * currently held, captures a new binding for a rebinding prompt, and turns bindings into display
 * labels and icon paths. ARKControlActions owns an array of ARKActionInput structs indexed by the
 * action-id constants; ResetDefault fills it, WaitForInput produces a candidate struct that
 * IsActionInputUsed can test for clashes, and the Set*Code methods store the chosen input.
 * Keyboard codes pass through LocalizedKeyboardState.FRFrenchToLocal both when polled and when
 * shown as letters. All polling goes through CLASS_GAMEPAD, and a matched input records the device
 * through SetLastUsedPad, which ResetDefault later reads back through GetLastUsedPad to pick the
 * pad for default gamepad bindings.
 */
using System;
using System.Text;
using Microsoft.Xna.Framework.Input;
using GameLibrary;

namespace DradaRa.PCONLY
{
    /// <summary>
    /// Represents an action input type
    /// </summary>
    public struct ARKActionInput
    {
        /// <summary>
        /// Returned for a slot with nothing bound; GetGamepadInputString also returns it when the
        /// pad index is negative.
        /// </summary>
        public const String STR_NONE = "";                          // No input
        /// <summary>
        /// Fallback label when a code is absent from the lookup tables; the keyboard, mouse and
        /// gamepad label methods all use it.
        /// </summary>
        public const String STR_UNKNOWN_CODE = "???";               // Unknown input 

        // Input type
        public const int TYPE_CODE_NONE = 0x00;                     // No input
        /// <summary>
        /// Value of m_type when m_code holds a keyboard key code; IsActionPressed then polls
        /// m_code, m_altCode and m_altCode2.
        /// </summary>
        public const int TYPE_CODE_KEYBOARD = 0x01;                 // Keyboard input
        /// <summary>
        /// Value of m_type when m_code holds one of the CODE_MOUSE_* values defined on
        /// ARKControlActions.
        /// </summary>
        public const int TYPE_CODE_MOUSE = 0x02;                    // Mouse input

        
        /// <summary>
        /// Selects how m_code is read; a struct default of zero equals TYPE_CODE_NONE, so a fresh
        /// ARKActionInput has no keyboard or mouse binding.
        /// </summary>
        public int m_type;                                          // input type (no input, keyboard input, mouse input)
        /// <summary>
        /// Main key or mouse code; IsActionInputUsed compares only this field and SwapAzertyQwerty
        /// rewrites only this field, never the alternative codes.
        /// </summary>
        public int m_code;                                          // input keyboard code or mouse input code // normal key 
        /// <summary>
        /// Extra key polled alongside m_code for keyboard bindings; ResetDefault writes -1 here
        /// before it sets any defaults.
        /// </summary>
        public int m_altCode;                                       // Input alternative keyboard code // alternative key
        /// <summary>
        /// Second extra key under the same -1 rule as m_altCode; ResetDefault gives only JUMP a
        /// value here.
        /// </summary>
        public int m_altCode2;                                      // Input alternative keyboard code // alternative key #2
        /// <summary>
        /// Gamepad side of the binding, independent of m_type; negative means no pad binding, but a
        /// new struct holds 0, which counts as bound, so WaitForInput and ResetDefault set -1
        /// explicitly.
        /// </summary>
        public int m_gamepadIndex;                                  // pad index
		/// <summary>
		/// Buttons value of the gamepad binding, looked up in CODE_GPAD for labels and icon paths
		/// and cast back to Buttons when polling.
		/// </summary>
		public int m_gamepadCode;
		
    #region GET INPUT TEXT
        /// <summary>
        /// Keyboard key codes
        /// </summary>
        private static int[] CODE_KEYBOARD = // (http://msdn.microsoft.com/en-us/library/hh944789.aspx / http://msdn.microsoft.com/en-us/library/system.windows.forms.keys(v=vs.110).aspx) 
        {
              (int) Keys.LeftShift,                 (int) Keys.RightShift,              (int) Keys.LeftAlt,                 (int) Keys.RightAlt,
              (int) Keys.LeftControl,               (int) Keys.RightControl,            (int) Keys.LeftWindows,             (int) Keys.RightWindows,
              (int) Keys.Enter,                     (int) Keys.NumPad0,                 (int) Keys.NumPad1,                 (int) Keys.NumPad2,
              (int) Keys.NumPad3,                   (int) Keys.NumPad4,                 (int) Keys.NumPad5,                 (int) Keys.NumPad6,
              (int) Keys.NumPad7,                   (int) Keys.NumPad8,                 (int) Keys.NumPad9,                 (int) Keys.Escape,
              (int) Keys.Space,                     (int) Keys.PageUp,                  (int) Keys.PageDown,                (int) Keys.Insert,
              (int) Keys.Delete,                    (int) Keys.End,                     (int) Keys.Tab,                     (int) Keys.CapsLock,
              (int) Keys.Left,                      (int) Keys.Right,                   (int) Keys.Up,                      (int) Keys.Down,
              (int) Keys.Back,                      (int) Keys.F1,                      (int) Keys.F2,                      (int) Keys.F3,
              (int) Keys.F4,                        (int) Keys.F5,                      (int) Keys.F6,                      (int) Keys.F7,
              (int) Keys.F8,                        (int) Keys.F9,                      (int) Keys.F10,                     (int) Keys.F11,
              (int) Keys.F12,                       (int) Keys.Pause,                   (int) Keys.Home,                    (int) Keys.PrintScreen,
              (int) Keys.Multiply,                  (int) Keys.Add,                     (int) Keys.Separator,               (int) Keys.Subtract,
              (int) Keys.Decimal,                   (int) Keys.Divide,                  (int) Keys.F13,                     (int) Keys.F14,
              (int) Keys.F15,                       (int) Keys.F16,                     (int) Keys.F17,                     (int) Keys.F18,
              (int) Keys.F19,                       (int) Keys.F20,                     (int) Keys.F21,                     (int) Keys.F22,
              (int) Keys.F23,                       (int) Keys.F24,                     (int) Keys.NumLock,                 (int) Keys.Scroll, 
        
              (int) Keys.OemSemicolon,              (int) Keys.OemPlus,                 (int) Keys.OemComma,                (int) Keys.OemMinus,                
              (int) Keys.OemPeriod,                 (int) Keys.OemQuestion,             (int) Keys.OemTilde,                (int) Keys.OemOpenBrackets,
              (int) Keys.OemPipe,                   (int) Keys.OemCloseBrackets,        (int) Keys.OemQuotes,               (int) Keys.OemBackslash,
              (int) Keys.OemCopy,                   (int) Keys.OemAuto,                 (int) Keys.OemEnlW,                 (int) Keys.OemClear,
              (int) Keys.Oem8,
        };
        /// <summary>
        /// Labels matched to CODE_KEYBOARD by position: the key at index i of CODE_KEYBOARD is
        /// shown as STR_KEYBOARD[i], so adding or removing a key means editing both arrays at the
        /// same index. Several codes share a visible symbol such as "+" or ".".
        /// </summary>
        private static String[] STR_KEYBOARD =  
        {
            "LSHFT",                            "RSHFT",                                "LALT",                                 "RALT", 
            "LCTRL",                            "RCTRL",                                "LWIN",                                 "RWIN", 
            "ENTER",                            "NPAD0",                                "NPAD1",                                "NPAD2",
            "NPAD3",                            "NPAD4",                                "NPAD5",                                "NPAD6",
            "NPAD7",                            "NPAD8",                                "NPAD9",                                "ESC",
            "SPACE",                            "PG.UP",                                "PG.DN",                                "INS",
            "DEL",                              "END",                                  "TAB",                                  "CAPS",
            "LEFT",                             "RIGHT",                                "UP",                                   "DOWN", 
            "BACK", 
            "F1",                               "F2",                                   "F3",                                   "F4",
            "F5",                               "F6",                                   "F7",                                   "F8",
            "F9",                               "F10",                                  "F11",                                  "F12",
            "PAUSE",                            "HOME",                                 "PSCR",                                 "*",
            "+",                                ".",                                    "-",                                    ".",
            "/",                                "F13",                                  "F14",                                  "F15",
            "F16",                              "F17",                                  "F18",                                  "F19",
            "F20",                              "F21",                                  "F22",                                  "F23",
            "F24",                              "NLOCK",                                "SCROLL",                               ";", 
            "+",                                ",",                                    "-",                                    ".",
            "?",                                "~",                                "???", 
            "|",                                "???",
            "'",
            "???",

            "COPY",                             "AUTO",                                 "ENLW",                                 "CLEAR",
            "OEM8",
        };
        /// <summary>
        /// Compact labels for GetKeyboardMouseInputShortString and
        /// GetKeyboardInputShortStringFromCode, kept in the same order as STR_KEYBOARD and indexed
        /// by the same position in CODE_KEYBOARD.
        /// </summary>
        private static String[] STR_SHORT_KEYBOARD = 
        {
            "LSHF",                             "RSHF",                                 "LALT",                                 "RALT", 
            "LCTL",                             "RCTL",                                 "LWIN",                                 "RWIN", 
            "ENTR",                             "NUM0",                                 "NUM1",                                 "NUM2",
            "NUM3",                             "NUM4",                                 "NUM5",                                 "NUM6",
            "NUM7",                             "NUM8",                                 "NUM9",                                 "ESC",
            "SPC",                              "PGUP",                                 "PGDN",                                 "INS",
            "DEL",                              "END",                                  "TAB",                                  "CAPS",
            "LEFT",                             "RGHT",                                 "UP",                                   "DOWN", 
            "BACK", 
            "F1",                               "F2",                                   "F3",                                   "F4",
            "F5",                               "F6",                                   "F7",                                   "F8",
            "F9",                               "F10",                                  "F11",                                  "F12",
            "PAUS",                             "HOME",                                 "PSCR",                                 "*",
            "+",                                ".",                                    "-",                                    ".",
            "/",                                "F13",                                  "F14",                                  "F15",
            "F16",                              "F17",                                  "F18",                                  "F19",
            "F20",                              "F21",                                  "F22",                                  "F23",
            "F24",                              "LOCK",                                 "SCRL",                                 ";", 
            "+",                                ",",                                    "-",                                    ".",
            "?",                                "~",                                "???", 
            "|",                                "???",
            "'",
            "???",

            "COPY",                             "AUTO",                                 "ENLW",                                 "CLR",
            "OEM8",

        };
        /// <summary>
        /// Mouse input codes
        /// </summary>
        private static int[] CODE_MOUSE = 
        {
              (int) 0x01,           // LBUTTON
              (int) 0x02,           // MBUTTON
              (int) 0x03,           // RBUTTON
              
              (int) 0x04,           // WHEEL_UP
              (int) 0x06,           // WHEEL_DOWN
              
              (int) 0x07,           // XBUTTON1
              (int) 0x08,           // XBUTTON2           
        };
        /// <summary>
        /// Labels for CODE_MOUSE by position; CODE_MOUSE uses the same numbers as the CODE_MOUSE_*
        /// constants on ARKControlActions, so both must change together.
        /// </summary>
        private static String [] STR_MOUSE =
        {
            "LMB",          "MB3",           "RMB", 
            "MW.UP",        "MW.DN",
            "MB4",          "MB5",
        };
        /// <summary>
        /// Every Buttons value that has a label; this is wider than validGamepadButtons, so
        /// thumbstick directions set by ResetDefault still get text and an icon.
        /// </summary>
        private static int[] CODE_GPAD = 
        {
                (int)Buttons.A,                         (int)Buttons.B,                         (int)Buttons.Back,                      (int)Buttons.BigButton,
                (int)Buttons.DPadDown,                  (int)Buttons.DPadLeft,                  (int)Buttons.DPadRight,                 (int)Buttons.DPadUp,
                (int)Buttons.LeftShoulder,              (int)Buttons.LeftStick,                 (int)Buttons.LeftThumbstickDown,        (int)Buttons.LeftThumbstickLeft,
                (int)Buttons.LeftThumbstickRight,       (int)Buttons.LeftThumbstickUp,          (int)Buttons.LeftTrigger,               (int)Buttons.RightShoulder,
                (int)Buttons.RightStick,                (int)Buttons.RightThumbstickDown,       (int)Buttons.RightThumbstickLeft,       (int)Buttons.RightThumbstickRight,
                (int)Buttons.RightThumbstickUp,         (int)Buttons.RightTrigger,              (int)Buttons.Start,                     (int)Buttons.X,
                (int)Buttons.Y,
        };
        /// <summary>
        /// Short text for the CODE_GPAD entry at the same index.
        /// </summary>
        private static String[] STR_GPAD =
        {
                "A",                                    "B",                                    "BACK",                                 "BIG",
                "D.DN",                                 "D.LT",                                 "D.RT",                                 "D.UP",
                "LB",                                   "LS",                                   "LS.DN",                                "LS.LT",
                "LS.RT",                                "LS.UP",                                "LT",                                   "RB",
                "RS",                                   "RS.DN",                                "RS.LT",                                "RS.RT",
                "RS.UP",                                "RT",                                   "START",                                "X",
                "Y",
        };
        /// <summary>
        /// Icon asset path for the CODE_GPAD entry at the same index, returned by
        /// GetGamepadInputPath.
        /// </summary>
        private static String[] STR_GPAD_PATH =
        {
                "GAME/FONTS/PICTO/PICTO_A",             "GAME/FONTS/PICTO/PICTO_B",             "GAME/FONTS/PICTO/PICTO_BK",            "GAME/FONTS/PICTO/PICTO_GRR",
                "PCONLY/MENUS/PICTOPADDOWN",            "PCONLY/MENUS/PICTOPADLEFT",            "PCONLY/MENUS/PICTOPADRIGHT",           "PCONLY/MENUS/PICTOPADUP",
                "GAME/FONTS/PICTO/PICTO_LB",            "GAME/FONTS/PICTO/PICTO_LS",            "PCONLY/MENUS/PICTOLSDOWN",             "PCONLY/MENUS/PICTOLSLEFT",
                "PCONLY/MENUS/PICTOLSRIGHT",            "PCONLY/MENUS/PICTOLSUP",               "GAME/FONTS/PICTO/PICTO_LT",            "GAME/FONTS/PICTO/PICTO_RB",
                "GAME/FONTS/PICTO/PICTO_RS",            "PCONLY/MENUS/PICTORSDOWN",             "PCONLY/MENUS/PICTORSLEFT",             "PCONLY/MENUS/PICTORSRIGHT",
                "PCONLY/MENUS/PICTORSUP",               "GAME/FONTS/PICTO/PICTO_RT",            "GAME/FONTS/PICTO/PICTO_ST",            "GAME/FONTS/PICTO/PICTO_X",
                "GAME/FONTS/PICTO/PICTO_Y",
        };
       
        
        /// <summary>
        /// Static lookup for when only a raw key code is at hand: it scans CODE_KEYBOARD and
        /// returns the short label at the matching index. Letters and digits are not in the table,
        /// so Keys.A gives "???" here, whereas the instance method falls back to GetPrintableChar.
        /// </summary>
        public static String GetKeyboardInputShortStringFromCode(int keyCode)
        {
            for (int i = 0; i < CODE_KEYBOARD.Length; i++)
            {
                if (keyCode == CODE_KEYBOARD[i])
                {
                    return STR_SHORT_KEYBOARD[i];
                }
            }

            return STR_UNKNOWN_CODE;
        }

        /// <summary>
        /// Get a printable char
        /// </summary>
        public String GetPrintableChar(int code, bool shortStr)
        {
            System.Text.StringBuilder value = new System.Text.StringBuilder();
            
            // Codes 65 to 90 are the Keys values for A to Z, which equal their ASCII letters, so
            // the code itself is cast to char: 65 gives "A".
            if(code >= 65 && code <= 90)
            {
                value.Append((char)(code + 65 - 65));
            }
            else if(code >= 48 && code <= 57)
            {
                // Codes 48 to 57 are Keys.D0 to Keys.D9, whose values are the ASCII digits, so 48
                // gives "0".
                value.Append((char)(code + 48 - 48));
            }
            else
            {
                // Any other code has no printable form and is shown as hex: code 5 becomes "0x05"
                // in the long form or "05" in the short form.
                if (!shortStr)
                {
                    value.Append("0x");
                }
                
                // X2 pads to at least two uppercase hex digits; larger values simply grow, so
                // 0x1FF gives "1FF".
                value.ConcatFormat<int>("{0:X2}", code);
            }

            return value.ToString();
        }

        /// <summary>
        /// Get string representation of the keyboard or mouse input
        /// </summary>
        public String GetKeyboardMouseInputShortString()
        {
            // Unbound slots yield an empty label rather than "???".
            if (m_type == ARKActionInput.TYPE_CODE_NONE)
            {
                return ARKActionInput.STR_NONE;    
            }
            else
            {
                // The table lookup below compares the raw m_code; only the GetPrintableChar
                // fallback receives this localized value.
                int value = (int)RalteRel.Helper.LocalizedKeyboardState.FRFrenchToLocal((Keys)m_code);
                // Named keys such as modifiers, arrows and function keys come from
                // STR_SHORT_KEYBOARD; letters, digits and unlisted codes fall through to the short
                // GetPrintableChar form, so an unlisted code 5 shows as "05".
                if (m_type == ARKActionInput.TYPE_CODE_KEYBOARD)
                {
                    for (int i = 0; i < CODE_KEYBOARD.Length; i++)
                    {
                        if (m_code == CODE_KEYBOARD[i])
                        {
                            return STR_SHORT_KEYBOARD[i];
                        }
                    }

                    return GetPrintableChar(value, true);  
                }
                else
                {
                    // Any m_type other than none or keyboard is treated as mouse and matched
                    // against CODE_MOUSE.
                    for (int i = 0; i < CODE_MOUSE.Length; i++)
                    {
                        if (m_code == CODE_MOUSE[i])
                        {
                            return STR_MOUSE[i];
                        }
                    }

                    return ARKActionInput.STR_UNKNOWN_CODE;
                }
            }
        }

        /// <summary>
        /// Long-form counterpart of GetKeyboardMouseInputShortString with the same branching, but
        /// labels come from STR_KEYBOARD and the hex fallback keeps its "0x" prefix.
        /// </summary>
        public String GetKeyboardMouseInputString()
        {
            if (m_type == ARKActionInput.TYPE_CODE_NONE)
            {
                return ARKActionInput.STR_NONE;
            }
            else
            {
                if (m_type == ARKActionInput.TYPE_CODE_KEYBOARD)
                {
                    for (int i = 0; i < CODE_KEYBOARD.Length; i++)
                    {
                        if (m_code == CODE_KEYBOARD[i])
                        {
                            return STR_KEYBOARD[i];
                        }
                    }

                     // Like the short form, the printable-char fallback uses the localized
                     // mapping.
                     return GetPrintableChar((int)RalteRel.Helper.LocalizedKeyboardState.FRFrenchToLocal((Keys)m_code), false);  
                }
                else
                {
                    for (int i = 0; i < CODE_MOUSE.Length; i++)
                    {
                        if (m_code == CODE_MOUSE[i])
                        {
                            return STR_MOUSE[i];
                        }
                    }

                    return ARKActionInput.STR_UNKNOWN_CODE;
                }
            }
        }

        /// <summary>
        /// Returns the icon path for m_gamepadCode, or null when the code is not in CODE_GPAD, so
        /// callers need a null check. It does not look at m_gamepadIndex; to tell an unbound slot
        /// apart, callers must check the index themselves.
        /// </summary>
        public String GetGamepadInputPath(int index)
        {
            for (int i = 0; i < CODE_GPAD.Length; i++)
            {
                if (m_gamepadCode == CODE_GPAD[i])
                {
                    return STR_GPAD_PATH[i];
                }
            }
            return null;
        }
        
        /// <summary>
        /// Returns "" when no pad is bound (negative m_gamepadIndex), the STR_GPAD label for a
        /// known button, and "???" otherwise.
        /// </summary>
        public String GetGamepadInputString(int index)
        {
            if (m_gamepadIndex < 0)
            {
                return ARKActionInput.STR_NONE;
            }
            else
            {
                for (int i = 0; i < CODE_GPAD.Length; i++)
                {
                    if (m_gamepadCode == CODE_GPAD[i])
                    {
                        return STR_GPAD[i];
                    }
                }

                return ARKActionInput.STR_UNKNOWN_CODE;
            }
        }        
    #endregion
    }

    /// <summary>
    /// Holds one ARKActionInput per action id, answers whether an action is currently held, and
    /// captures and stores new bindings.
    /// </summary>
    public class ARKControlActions
    {    
        /// <summary>
        /// Buttons that WaitForInput can capture, tried in this order; thumbstick directions, Start
        /// and BigButton are absent, so those bindings come only from ResetDefault or direct
        /// SetGamepadCode calls.
        /// </summary>
        private static int[] validGamepadButtons =
        {
            (int)Buttons.A,                                 (int)Buttons.B,                                 (int)Buttons.Back,                              (int)Buttons.DPadDown, 
            (int)Buttons.DPadLeft,                          (int)Buttons.DPadRight,                         (int)Buttons.DPadUp,                            (int)Buttons.LeftShoulder,
            (int)Buttons.LeftStick,                         (int)Buttons.LeftTrigger,                       (int)Buttons.RightShoulder,                     (int)Buttons.RightStick,
            (int)Buttons.RightTrigger,                      (int)Buttons.X,                                 (int)Buttons.Y
        };

        /// <summary>
        /// Mouse codes stored in m_code when m_type is TYPE_CODE_MOUSE; they must match CODE_MOUSE
        /// in ARKActionInput for labels to resolve, and 0x05 is not assigned.
        /// </summary>
        public const int CODE_MOUSE_LBUTTON = 0x01;
        public const int CODE_MOUSE_MBUTTON = 0x02;
        public const int CODE_MOUSE_RBUTTON = 0x03;
        public const int CODE_MOUSE_WHEEL_UP = 0x04;
        public const int CODE_MOUSE_WHEEL_DOWN = 0x06;
        public const int CODE_MOUSE_XBUTTON1 = 0x07;
        public const int CODE_MOUSE_XBUTTON2 = 0x08;

        /// <summary>
        /// Action ids are indices into m_actionInputs and run without gaps from 0 up to MAX_ACTIONS
        /// - 1.
        /// </summary>
        public const int JUMP = 0x00;
        public const int JUMPV2 = 0x01;
        public const int CANCEL = 0x02;
        public const int RODEO = 0x03;
        public const int RODEO2 = 0x04;
        public const int SLOWMO = 0x05;
        public const int SPEED_UP = 0x06;
        public const int SPEED_DOWN = 0x07;
        public const int SPEED_UP2 = 0x08;
        public const int SPEED_DOWN2 = 0x09;
        public const int MOVE_LEFT = 0x0A;
        public const int MOVE_RIGHT = 0x0B;
        public const int AIM_UP = 0x0C;
        public const int AIM_DOWN = 0x0D;
        public const int AIM_LEFT = 0x0E;
        public const int AIM_RIGHT = 0x0F;
        public const int ACTION = 0x10;
        public const int ACTIONV2 = 0x11;
        public const int ACTION2 = 0x12;
        public const int ACTION2V2 = 0x13;
        public const int MENU = 0x14;
        public const int VALIDATE_TUTO = 0x15;
        /// <summary>
        /// Length of m_actionInputs and the loop bound in ResetDefault and SwapAzertyQwerty; 0x16
        /// is 22 slots, so a new action needs the next free id and this constant raised by one.
        /// </summary>
        public const int MAX_ACTIONS = 0x16;
       
        public String[] ACTION_NAME;                    
        /// <summary>
        /// Indexed by the action-id constants; each element is a struct, so the methods below write
        /// fields through m_actionInputs[i] directly, and editing a copy taken out of the array
        /// would not change the binding.
        /// </summary>
        public ARKActionInput[] m_actionInputs = null;                // Array of action that correspond to an input type

        /// <summary>
        /// Shared by every instance; when it is 1, ResetDefault ends by calling SwapAzertyQwerty. A
        /// change takes effect only at the next ResetDefault.
        /// </summary>
        public static int m_regionalKeyboard = -1;
       
        public String[] INI_ACTION_NAME =           // The name of the action
        {
            "JUMP",
            "CANCEL",
            "MOVEUP",
            "MOVEDOWN",
            "MOVELEFT",
            "MOVERIGHT",
            "SHOOT",
            "AIMUP",
            "AIMDOWN",
            "AIMLEFT",
            "AIMRIGHT",
            "WEAPONUP",
            "WEAPONDOWN",
            "WEAPONLEFT",
            "WEAPONRIGHT",
            "DRILL",
            "DASH",
            "PREVIOUSWEAPON",
            "NEXTWEAPON",
            "ZOOM",
            "OBJECTIVE",
            "ACTION",
            "ACTION2",
			"MENU",
            "WEAPON1",
            "WEAPON2",
            "WEAPON3",
        };

        /// <summary>
        /// ResetDefault writes into m_actionInputs, so the array must exist first; its struct
        /// elements start zeroed until the reset overwrites them.
        /// </summary>
        public ARKControlActions()
        {
            m_actionInputs = new ARKActionInput[MAX_ACTIONS];
            ResetDefault();
        }

        /// <summary>
        /// Reports whether another action already uses the candidate's keyboard or mouse input or
        /// its gamepad input. It skips actionId itself, so picking an action's current input again
        /// is no conflict. Keyboard and mouse clash only on equal m_type and m_code, with
        /// alternative codes not compared; a gamepad clash needs the same pad index and button.
        /// </summary>
        public Boolean IsActionInputUsed(int actionId, ARKActionInput actionInput)
        {
            for (int i = 0; i < m_actionInputs.Length; i++)
            {
                if (i != actionId)
                {
                    // The stored slot must not be none and the types must match, so a candidate of
                    // TYPE_CODE_NONE never matches here.
                    if (m_actionInputs[i].m_type != ARKActionInput.TYPE_CODE_NONE && actionInput.m_type == m_actionInputs[i].m_type && 
                        actionInput.m_code == m_actionInputs[i].m_code)
                    {
                        return true;
                    }
                    // A keyboard or mouse candidate from WaitForInput carries pad index -1, which
                    // cannot equal a stored index that passed the >= 0 test.
                    if (m_actionInputs[i].m_gamepadIndex >= 0 && actionInput.m_gamepadIndex == m_actionInputs[i].m_gamepadIndex && 
                        actionInput.m_gamepadCode == m_actionInputs[i].m_gamepadCode)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Sets the main key and switches the slot to keyboard; alternative codes and the gamepad
        /// binding are left as they are.
        /// </summary>
        public void SetKeyCode(int actionId, int keyCode)
        {
            m_actionInputs[actionId].m_type = ARKActionInput.TYPE_CODE_KEYBOARD;
            m_actionInputs[actionId].m_code = keyCode;
        }

        /// <summary>
        /// Also forces the type to keyboard, so calling it on a mouse slot makes its m_code be read
        /// as a key code.
        /// </summary>
        public void SetAlternativeKeyCode(int actionId, int keyCode)
        {
            m_actionInputs[actionId].m_type = ARKActionInput.TYPE_CODE_KEYBOARD;
            m_actionInputs[actionId].m_altCode = keyCode;
        }

        public void SetAlternativeKeyCode2(int actionId, int keyCode)
        {
            m_actionInputs[actionId].m_type = ARKActionInput.TYPE_CODE_KEYBOARD;
            m_actionInputs[actionId].m_altCode2 = keyCode;
        }
        
        /// <summary>
        /// Switches the slot to mouse; stored alternative key codes remain, but IsActionPressed
        /// reads them only for keyboard slots.
        /// </summary>
        public void SetMouseCode(int actionId, int mouseCode)
        {
            m_actionInputs[actionId].m_type = ARKActionInput.TYPE_CODE_MOUSE;
            m_actionInputs[actionId].m_code = mouseCode;
        }

        /// <summary>
        /// Leaves m_type alone, so a slot can hold a gamepad binding and a keyboard or mouse
        /// binding at once; a negative index unbinds the pad.
        /// </summary>
        public void SetGamepadCode(int actionId, int gamepadCode, int gamepadIndex)
        {
            m_actionInputs[actionId].m_gamepadIndex = gamepadIndex;
            m_actionInputs[actionId].m_gamepadCode = gamepadCode;
        }

        /// <summary>
        /// Returns true for every action id.
        /// </summary>
        public static bool IsLockedGamepadActionId(int actionId)
        {
            return true;
        }

        /// <summary>
        /// Only the four aim actions return true; ResetDefault gives these no keyboard binding,
        /// only thumbstick directions.
        /// </summary>
        public static bool IsLockedKeyboardActionId(int actionId)
        {
          if( actionId == AIM_LEFT || actionId == AIM_RIGHT || 
              actionId == AIM_UP || actionId == AIM_DOWN)
          { 
            return true;
          } 
          else
          {
            return false;
          }
        }

        /// <summary>
        /// Tests the gamepad binding first, then the keyboard or mouse one. The device that matched
        /// is recorded through SetLastUsedPad: the pad's loop index for a button, -1 for keyboard
        /// or mouse. Returns false when nothing bound is down.
        /// </summary>
        public Boolean IsActionPressed(int actionId)
        {
            if(m_actionInputs[actionId].m_gamepadIndex >= 0)
            {
                // The stored pad index only enables this check; the button is tested on every
                // entry of m_allPlayerIndexes, so a press on any pad triggers the action.
                for (int i = 0; i < GameLibrary.LowLevel.CLASS_GAMEPAD.m_allPlayerIndexes.Length; i++)
                {
                    if (GameLibrary.LowLevel.CLASS_GAMEPAD.IsPadButtonDown(
                            (int)GameLibrary.LowLevel.CLASS_GAMEPAD.m_allPlayerIndexes[i], (Buttons)m_actionInputs[actionId].m_gamepadCode))
                    {
                        // Records the position i in m_allPlayerIndexes, not the value stored at
                        // that position.
                        GameLibrary.LowLevel.CLASS_GAMEPAD.SetLastUsedPad(i);
                        return true;
                    }
                }
            }
            // Reached only when no pad button matched; a slot bound to both devices reports the
            // pad first.
            if(m_actionInputs[actionId].m_type == ARKActionInput.TYPE_CODE_KEYBOARD)
            {
                   // Key codes go through the French-to-local mapping before polling. An alt code
                   // of -1 means unused; ResetDefault sets unset alt codes to -1.
                   if( GameLibrary.LowLevel.CLASS_GAMEPAD.IsKeyDown(
                        RalteRel.Helper.LocalizedKeyboardState.FRFrenchToLocal(
                          (Microsoft.Xna.Framework.Input.Keys)m_actionInputs[actionId].m_code)) || 
                     (m_actionInputs[actionId].m_altCode != -1 && GameLibrary.LowLevel.CLASS_GAMEPAD.IsKeyDown(
                        RalteRel.Helper.LocalizedKeyboardState.FRFrenchToLocal(
                         (Microsoft.Xna.Framework.Input.Keys)m_actionInputs[actionId].m_altCode))) || 
                     (m_actionInputs[actionId].m_altCode2 != -1 && GameLibrary.LowLevel.CLASS_GAMEPAD.IsKeyDown(
                        RalteRel.Helper.LocalizedKeyboardState.FRFrenchToLocal(
                         (Microsoft.Xna.Framework.Input.Keys)m_actionInputs[actionId].m_altCode2))))
                {
                    GameLibrary.LowLevel.CLASS_GAMEPAD.SetLastUsedPad(-1);
                    return true;
                }
            }
            else if (m_actionInputs[actionId].m_type == ARKActionInput.TYPE_CODE_MOUSE)
            {
                // The wheel delta is read once before the switch: positive matches wheel up,
                // negative matches wheel down, and zero matches neither.
                int wheelDiff = GameLibrary.LowLevel.CLASS_GAMEPAD.GetMouseWheelDiff();
           
                // A mouse code outside the cases below matches nothing, and the method returns
                // false.
                switch (m_actionInputs[actionId].m_code)
                {
                    case CODE_MOUSE_LBUTTON:
                    {
                        if (GameLibrary.LowLevel.CLASS_GAMEPAD.IsMouseLeftButtonDown())
                        {
                            GameLibrary.LowLevel.CLASS_GAMEPAD.SetLastUsedPad(-1);
                            return true;
                        }
                        break;
                    }
                    case CODE_MOUSE_MBUTTON:
                    {
                        if (GameLibrary.LowLevel.CLASS_GAMEPAD.IsMouseMiddleButtonDown())
                        {
                            GameLibrary.LowLevel.CLASS_GAMEPAD.SetLastUsedPad(-1);
                            return true;
                        }
                        break;
                    }
                    case CODE_MOUSE_RBUTTON:
                    {
                        if (GameLibrary.LowLevel.CLASS_GAMEPAD.IsMouseRightButtonDown())
                        {
                            GameLibrary.LowLevel.CLASS_GAMEPAD.SetLastUsedPad(-1);
                            return true;
                        }
                        break;
                    }
                    case CODE_MOUSE_WHEEL_UP:
                    {
                        if (wheelDiff > 0)
                        {
                            GameLibrary.LowLevel.CLASS_GAMEPAD.SetLastUsedPad(-1);
                            return true;
                        }
                        break;
                    }
                    case CODE_MOUSE_WHEEL_DOWN:
                    {
                        if (wheelDiff < 0)
                        {
                            GameLibrary.LowLevel.CLASS_GAMEPAD.SetLastUsedPad(-1);
                            return true;
                        }
                        break;
                    }
                    case CODE_MOUSE_XBUTTON1:
                    {
                        if (GameLibrary.LowLevel.CLASS_GAMEPAD.IsMouseXButton1Down())
                        {
                            GameLibrary.LowLevel.CLASS_GAMEPAD.SetLastUsedPad(-1);
                            return true;
                        }
                        break;
                    }
                    case CODE_MOUSE_XBUTTON2:
                    {
                        if (GameLibrary.LowLevel.CLASS_GAMEPAD.IsMouseXButton2Down())
                        {
                            GameLibrary.LowLevel.CLASS_GAMEPAD.SetLastUsedPad(-1);
                            return true;
                        }
                        break;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Single poll for a rebinding prompt that returns the first input found in this order:
        /// Escape, any key by ascending code, left, middle and right mouse buttons, wheel up then
        /// down, X buttons 1 and 2, then the validGamepadButtons on each connected pad. When
        /// nothing is pressed the result has type none and pad index -1, so both fields tell a
        /// caller that nothing was pressed yet.
        /// </summary>
        public ARKActionInput WaitForInput()
        {
            ARKActionInput actionInput = new ARKActionInput();

            actionInput.m_type = ARKActionInput.TYPE_CODE_NONE;
            // A new struct would read as pad 0; -1 is what IsActionPressed, IsActionInputUsed and
            // GetGamepadInputString treat as no pad binding.
            actionInput.m_gamepadIndex = -1;

            // Checked before the scan so Escape wins over lower key codes pressed at the same
            // moment; the scan alone would return Tab (9) or Enter (13) ahead of Escape (27).
            if (GameLibrary.LowLevel.CLASS_GAMEPAD.IsKeyPressed((Microsoft.Xna.Framework.Input.Keys)Keys.Escape))
            {
                actionInput.m_type = ARKActionInput.TYPE_CODE_KEYBOARD;
                actionInput.m_code = (int)Keys.Escape;

                return actionInput;
            }

            // Tries every value from 0 to 0xFFFF cast to Keys, so any key can be captured,
            // including keys missing from CODE_KEYBOARD; the lowest pressed code wins, so A (65)
            // comes before S (83).
            for (int i = 0; i <= 0xFFFF; i++)
            {
                if (GameLibrary.LowLevel.CLASS_GAMEPAD.IsKeyPressed((Microsoft.Xna.Framework.Input.Keys)i))
                {
                    actionInput.m_type = ARKActionInput.TYPE_CODE_KEYBOARD;
                    actionInput.m_code = i;

                    return actionInput;
                }
            }

            if (GameLibrary.LowLevel.CLASS_GAMEPAD.IsMouseLeftButtonPressed())
            {
                actionInput.m_type = ARKActionInput.TYPE_CODE_MOUSE;
                actionInput.m_code = CODE_MOUSE_LBUTTON;

                return actionInput;
            }

            if (GameLibrary.LowLevel.CLASS_GAMEPAD.IsMouseMiddleButtonPressed())
            {
                actionInput.m_type = ARKActionInput.TYPE_CODE_MOUSE;
                actionInput.m_code = CODE_MOUSE_MBUTTON;

                return actionInput;
            }

            if (GameLibrary.LowLevel.CLASS_GAMEPAD.IsMouseRightButtonPressed())
            {
                actionInput.m_type = ARKActionInput.TYPE_CODE_MOUSE;
                actionInput.m_code = CODE_MOUSE_RBUTTON;

                return actionInput;
            }

            // One wheel reading decides both wheel cases; zero falls through to the X buttons.
            int wheelDiff = GameLibrary.LowLevel.CLASS_GAMEPAD.GetMouseWheelDiff();
            if (wheelDiff > 0)
            {
                actionInput.m_type = ARKActionInput.TYPE_CODE_MOUSE;
                actionInput.m_code = CODE_MOUSE_WHEEL_UP;

                return actionInput;
            }

            if (wheelDiff < 0)
            {
                actionInput.m_type = ARKActionInput.TYPE_CODE_MOUSE;
                actionInput.m_code = CODE_MOUSE_WHEEL_DOWN;

                return actionInput;
            }

            if (GameLibrary.LowLevel.CLASS_GAMEPAD.IsMouseXButton1Pressed())
            {
                actionInput.m_type = ARKActionInput.TYPE_CODE_MOUSE;
                actionInput.m_code = CODE_MOUSE_XBUTTON1;

                return actionInput;
            }

            if (GameLibrary.LowLevel.CLASS_GAMEPAD.IsMouseXButton2Pressed())
            {
                actionInput.m_type = ARKActionInput.TYPE_CODE_MOUSE;
                actionInput.m_code = CODE_MOUSE_XBUTTON2;

                return actionInput;
            }

            // Pads are scanned by loop index from 0 upward and buttons in validGamepadButtons
            // order, so the lowest pad and the earliest listed button win; the result stores i as
            // the pad index and leaves m_type none.
            for (int i = 0; i < GameLibrary.LowLevel.CLASS_GAMEPAD.m_allPlayerIndexes.Length; i++)
            {
                if (GameLibrary.LowLevel.CLASS_GAMEPAD.IsPadConnected(i)==true)
                {
                    for (int j = 0; j < validGamepadButtons.Length; j++)
                    {
                        if (GameLibrary.LowLevel.CLASS_GAMEPAD.IsPadButtonPressed(i, (Buttons)validGamepadButtons[j]))
                        {
                            actionInput.m_gamepadIndex = i;
                            actionInput.m_gamepadCode = validGamepadButtons[j];

                            return actionInput;
                        }
                    }
                }
            }

            // Reached when nothing was pressed: type none and pad index -1.
            return actionInput;
        }

        /// <summary>
        /// Swap input definitively for France
        /// </summary>
        public void SwapAzertyQwerty()
        {
            // Exchanges A with Q and Z with W in the main code of keyboard slots, so the default
            // MOVE_LEFT key Q becomes A and JUMP's Z becomes W. Alternative codes and mouse or
            // gamepad bindings stay as they are. Each slot is visited once, so a second call
            // restores the original codes.
            for (int i = 0; i < MAX_ACTIONS; i++)
            {
                if (m_actionInputs[i].m_type == ARKActionInput.TYPE_CODE_KEYBOARD)
                {
                    switch (m_actionInputs[i].m_code)
                    {
                        case (int)Microsoft.Xna.Framework.Input.Keys.A:
                            {
                                SetKeyCode(i, (int)Microsoft.Xna.Framework.Input.Keys.Q);
                                break;
                            }
                        case (int)Microsoft.Xna.Framework.Input.Keys.Q:
                            {
                                SetKeyCode(i, (int)Microsoft.Xna.Framework.Input.Keys.A);
                                break;
                            }
                        case (int)Microsoft.Xna.Framework.Input.Keys.Z:
                            {
                                SetKeyCode(i, (int)Microsoft.Xna.Framework.Input.Keys.W);
                                break;
                            }
                        case (int)Microsoft.Xna.Framework.Input.Keys.W:
                            {
                                SetKeyCode(i, (int)Microsoft.Xna.Framework.Input.Keys.Z);
                                break;
                            }
                        default:
                            {
                                break;
                            }
                    }
                }
            }
        }

        /// <summary>
        /// First marks every slot unbound, with -1 alternatives and no pad, then assigns the
        /// keyboard, mouse and gamepad defaults. JUMPV2, SPEED_UP2, SPEED_DOWN2, ACTIONV2 and
        /// ACTION2V2 get no default here and stay unbound on every device.
        /// </summary>
        public void ResetDefault()
        {
            // Reset all inputs
            for (int i = 0; i < MAX_ACTIONS; i++)
            {
                // Clears type, pad index and alternative codes; m_code keeps its old value until
                // set below.
                m_actionInputs[i].m_type = ARKActionInput.TYPE_CODE_NONE;
                m_actionInputs[i].m_gamepadIndex = -1;
                m_actionInputs[i].m_altCode = -1;
                m_actionInputs[i].m_altCode2 = -1;
            }

            //Default keyboard inputs
            SetKeyCode(RODEO, (int)Keys.S);
            // The main keys Z, Q, S and D set here are the ones SwapAzertyQwerty changes at the
            // end (Z to W, Q to A) when m_regionalKeyboard is 1.
            SetKeyCode(MOVE_LEFT, (int)Keys.Q);
            SetKeyCode(MOVE_RIGHT, (int)Keys.D);
          
            SetKeyCode(JUMP, (int)Keys.Z);        
                              
            // Arrow keys are the alternatives polled next to the main keys; JUMP gets both Space
            // and Up.
            SetAlternativeKeyCode(RODEO, (int)Keys.Down);
            SetAlternativeKeyCode(MOVE_LEFT, (int)Keys.Left);
            SetAlternativeKeyCode(MOVE_RIGHT, (int)Keys.Right);

            SetAlternativeKeyCode(JUMP, (int)Keys.Space);
            SetAlternativeKeyCode2(JUMP, (int)Keys.Up);

		    // VALIDATE_TUTO and MENU share Enter, CANCEL and ACTION share pad B, and RODEO2 and
		    // SLOWMO share the middle mouse button; IsActionInputUsed reports each of these
		    // defaults as used by the other.
		    SetKeyCode(VALIDATE_TUTO,(int)Keys.Enter);
		    SetKeyCode(CANCEL,(int)Keys.X);
		    SetKeyCode(MENU,(int)Keys.Enter);
		    
			// Default mouse inputs
            SetMouseCode(RODEO2, CODE_MOUSE_MBUTTON);
            SetMouseCode(SLOWMO, CODE_MOUSE_MBUTTON);
            SetMouseCode(ACTION, CODE_MOUSE_RBUTTON);
            SetMouseCode(ACTION2, CODE_MOUSE_LBUTTON);
            SetMouseCode(SPEED_UP, CODE_MOUSE_WHEEL_UP);
            SetMouseCode(SPEED_DOWN, CODE_MOUSE_WHEEL_DOWN);
            
            // Setup default inputs for a gamepad
            int lastUsedPad = GameLibrary.LowLevel.CLASS_GAMEPAD.GetLastUsedPad();
            // When no pad has been recorded (-1), pad 0 receives the defaults; every gamepad
            // default below uses this one index.
            if (lastUsedPad == -1)
            {
                lastUsedPad = 0;
            }

		    SetGamepadCode(VALIDATE_TUTO,(int)Buttons.Start,lastUsedPad);
            SetGamepadCode(RODEO2,(int)Buttons.RightTrigger,lastUsedPad);            
            SetGamepadCode(RODEO,(int)Buttons.LeftTrigger,lastUsedPad);        
            SetGamepadCode(JUMP,(int)Buttons.A,lastUsedPad); 
            SetGamepadCode(CANCEL,(int)Buttons.B,lastUsedPad);
		    SetGamepadCode(SPEED_UP,(int)Buttons.RightShoulder,lastUsedPad);
		    SetGamepadCode(SPEED_DOWN,(int)Buttons.LeftShoulder,lastUsedPad); 
		    SetGamepadCode(MOVE_LEFT,(int)Buttons.LeftThumbstickLeft,lastUsedPad);    
		    SetGamepadCode(MOVE_RIGHT,(int)Buttons.LeftThumbstickRight,lastUsedPad);
		    SetGamepadCode(AIM_UP,(int)Buttons.RightThumbstickUp,lastUsedPad);    
            SetGamepadCode(AIM_DOWN,(int)Buttons.RightThumbstickDown,lastUsedPad); 
		    SetGamepadCode(AIM_LEFT,(int)Buttons.RightThumbstickLeft,lastUsedPad);    
		    SetGamepadCode(AIM_RIGHT,(int)Buttons.RightThumbstickRight,lastUsedPad);
            SetGamepadCode(ACTION,(int)Buttons.B,lastUsedPad);     
            SetGamepadCode(ACTION2,(int)Buttons.X,lastUsedPad); 
            SetGamepadCode(MENU,(int)Buttons.Back,lastUsedPad); 
		    SetGamepadCode(SLOWMO,(int)Buttons.RightStick,lastUsedPad);
            
            // Runs last so the swap sees the final main key codes; only the value 1 triggers it.
            if(m_regionalKeyboard == 1)
            {
                SwapAzertyQwerty();
            }
        }
    }
}
