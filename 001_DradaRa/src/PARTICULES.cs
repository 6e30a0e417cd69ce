/*
 * Maps particle effects for the player, HUD, enemies, powers, turrets and collectibles to explicit
 * integer ids, so the declared order says nothing about the values. Several members share a value,
 * and converting such a value back to a name cannot tell them apart.
 */
using DradaRa.GAME.WORLD;
using Microsoft.Xna.Framework.Graphics;

namespace DradaRa
{
    enum PARTICULES
    {
        //=========> PLAYER <=========//
        PLAYER_FIREBALL_LEFT = 20,
        /// <summary>
        /// RIGHT is 19 and LEFT is 20, the reverse of their declared order.
        /// </summary>
        PLAYER_FIREBALL_RIGHT = 19,

        /// <summary>
        /// Both directions share 126, so the two names compare equal.
        /// </summary>
        PLAYER_FIREBALL2_LEFT = 126,
        PLAYER_FIREBALL2_RIGHT = 126,

        PLAYER_FIREBALL3_LEFT = 127,
        PLAYER_FIREBALL3_RIGHT = 128,

        PLAYER_SHIT = 29,
        
        // Tnt
        PLAYER_TNT = 115,
        PLAYER_TNT_EXPLOSION = 117,

        // HUD
        HUD_SLOWMO = 23,
        HUD_HEAL = 98,
        HUD_PROGRESSION_CHECK = 100,
        HUD_PROGRESSION_GOLDEN_TOKEN = 101,
        HUD_PROGRESSION_UNLOCK = 102,
        HUD_INGAME_PROGRESSION_CHECK = 110,
        HUD_MISSIONS_COMPLETE = 133,

        // ENEMY
        ENEMY_HIT_TURRET = 54,
        ENEMY_HIT_TURRET2 = 131,
        ENEMY_HIT_TURRET3 = 132,

        /// <summary>
        /// All three saw hit levels share 55.
        /// </summary>
        ENEMY_HIT_SAW = 55,
        ENEMY_HIT_SAW2 = 55,
        ENEMY_HIT_SAW3 = 55,

        ENEMY_KILLED_FROZEN = 106,
        ENEMY_SLOWED = 91,
        ENEMY_FROZEN = 113,
        ENEMY_UNFROZEN = 114,
        
        // POWERS
        POWER_FREEZE_LEFT = 107,
        POWER_FREEZE_CENTER = 108,

        // Turret
        TURRET_ARROW_SHOT = 104,
        /// <summary>
        /// All three arrow shot levels share 104.
        /// </summary>
        TURRET_ARROW_SHOT2 = 104,
        TURRET_ARROW_SHOT3 = 104,
        TURRET_CONSTRUCTED = 60,

        // Collectible
        COLLECTIBLE_SPAWN = 67,

        // PLAYER
        PLAYER_COMBO_1 = 69,
        PLAYER_COMBO_2 = 70,
        PLAYER_COMBO_3 = 71,

        PLAYER_HEAL = 92,

        PART_PLAYER_TOUCHGROND = 88,
        START_GAME = 95,
        GAMEOVER = 94
    }
}
