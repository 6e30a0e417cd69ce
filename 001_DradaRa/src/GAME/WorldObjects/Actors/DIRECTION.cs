/*
 * Directions as signed values: left and up negative, right and down positive, NONE zero.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

using HELLYEAH_Shared;
using DradaRa.GAME.WORLD;

namespace DradaRa.GAME.WorldObjects.Actors
{
    public enum DIRECTION
    {
        NONE = 0,
        LEFT = -1,
        RIGHT = 1,
        UP = -2,
        DOWN = 2
    }
}
