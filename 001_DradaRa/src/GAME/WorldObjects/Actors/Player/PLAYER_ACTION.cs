using DradaRa.GAME.WORLD;

using HELLYEAH_Shared;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace DradaRa.GAME.WorldObjects.Actors.Player
{
    /// <summary>
    /// Player actions; SPAWN is set by the spawn action.
    /// </summary>
    public enum PLAYER_ACTION
    {
        NONE = 0,

        // Acion for player
        IDLE,
        WALK,
        JUMP,
        FALL,
        HIT,
        APPEAR,
        DIE,
        SPAWN,

        // Roulement pour le feedback
        SCRIPT,

        // Fait pour l'anim Qui ne dure pas
        BUMP,
        HEAL,
        FIRE,
        SHIT,
        DROP_TURRET,
        RODEO,
        FREEZE,
        TNT
    }
}
