/*
 * Top-level game states; NONE, the zero value, is the default.
 */
namespace DradaRa
{
    enum GAME_STATE
    {
        NONE = 0,
        LOGO,
        MAIN_MENU,
        GAME,
        PAUSE_MENU,
        LEADERBOARD,
        EXIT
    }
}
