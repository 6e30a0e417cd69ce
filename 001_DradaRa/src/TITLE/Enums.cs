/*
 * Title screen states plus main menu and options menu entries, each starting at zero.
 */
namespace DradaRa.TITLE
{
    enum TITLE_STATE
    {
        NONE = 0,
        MAIN_MENU,
        HELP_OPTIONS,
    }

    enum TXT_MAIN_MENU
    {
        NEW_GAME = 0,
        OPTIONS,
        EXIT
    }

    enum TXT_OPTION_MENU
    {
        GRAPHICS = 0,
        INPUT,
    }
}
