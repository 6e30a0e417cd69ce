/*
 * Codes for menu and game navigation outcomes, numbered consecutively from AUCUN = 0 to EXIT = 22,
 * so inserting a member renumbers every later one.
 */
namespace GameLibrary.LowLevel
{
    public enum GAME_RETOUR
    {
        AUCUN = 0,
        RETOUR,
        VALIDER,
        COMPLETE,
        REWARD_CUSTO_HEAD,
        REWARD_CUSTO_WHEEL,
        INGAME,
        QUIT_MISSION,
        MAIN_MENU,
        MENU_CONTROLS,
        MENU_HOWTOPLAY,
        MENU_CREDITS,
        MENU_USERSUPPORT,
        MENU_ACHIEVEMENTS,
        MENU_LEADERBOARDS,
        GAME_NEW,
        GAME_CONTINUE,
        GAME_ZONE,
        GAME_DEBUG,
        ISLAND,
        OUTRO,
        CREDITS,
        EXIT,
    }
}
