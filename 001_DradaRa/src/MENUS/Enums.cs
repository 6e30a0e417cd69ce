/*
 * Menu enums: leaderboard states, manager state, menu names, return codes and pause states. Only
 * LEADERBOARD_STATE is internal; the rest are public.
 */
namespace DradaRa.MENUS
{
    enum LEADERBOARD_STATE
    {
        LEADERBOARD = 0,
        NOT_CONNECTED,
    }

    public enum MENU_MANAGER_STATE
    {
        NONE,
        LOADING,
        IN_MENU,
    }

    public enum MENU_NAME
    {
        NONE,
        PAUSE,
        HOW_TO_PLAY,
        LEADERBOARDS,
        CREDITS,
        CONTROLS,
        SETTINGS,
        PROTIPS,
    }

    public enum MENU_RETURN
    {
        NONE,
        EXIT
    }

    public enum PAUSE_STATE
    {
        NONE,
        MAIN_MENU,
        HELP_OPTIONS,
    }
}
