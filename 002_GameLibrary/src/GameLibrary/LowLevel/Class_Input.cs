/*
 * Gamepad enums: two sticks with NB as their count, a three-state press value, and NONE plus eight
 * stick directions, four straight and four diagonal.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using GameLibrary.Helper;

namespace GameLibrary.LowLevel
{
    public enum GAMEPAD_STICK
    {
        LEFT = 0,
        RIGHT,
        NB
    }

    public enum GAMEPAD_STATE
    {
        UP = 0,
        PRESSED,
        DOWN
    }

    public enum GAMEPAD_STICK_DIRECTION
    {
        NONE = 0,
        LEFT,
        RIGHT,
        UP,
        DOWN,
        UP_LEFT,
        UP_RIGHT,
        DOWN_LEFT,
        DOWN_RIGHT
    }
}
