/*
 * Registers the game's seven menus in m_menus under their MENU_NAME keys before the base
 * initialization runs. LoadMenu loads the menu's content before calling the base. UnloadMenu
 * unloads and disposes only menus whose HasToBeUnloaded is true; any other menu is left fully
 * alone, and the base is not called.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace DradaRa.MENUS
{
    public class SFMAMenuManager : MenuManager
    {
        //==========================================================================
        public SFMAMenuManager()
        {
        }

         //==========================================================================
        public override void Dispose()
        {
            base.Dispose();
        }

        public override void Initialization(Game _game, SpriteBatch _spriteBatch)
        {
            // All seven menus are added before base.Initialization, so they are all in m_menus
            // when it runs.
            m_menus.Add((int)MENU_NAME.PAUSE, new MenuPause(this, _game, _spriteBatch));
            m_menus.Add((int)MENU_NAME.HOW_TO_PLAY, new MenuHowToPlay(this, _game, _spriteBatch));
            m_menus.Add((int)MENU_NAME.PROTIPS, new MenuProtips(this, _game, _spriteBatch));
            m_menus.Add((int)MENU_NAME.LEADERBOARDS, new MenuLeaderboards(this, _game, _spriteBatch));
            m_menus.Add((int)MENU_NAME.CREDITS, new MenuCredits(this, _game, _spriteBatch));
            m_menus.Add((int)MENU_NAME.CONTROLS, new MenuControls(this, _game, _spriteBatch));
            m_menus.Add((int)MENU_NAME.SETTINGS, new MenuSettings(this, _game, _spriteBatch));
            base.Initialization(_game, _spriteBatch);
        }

        public override void LoadMenu(MENU_NAME _menu)
        {
            // The menu's content is loaded before base.LoadMenu.
            m_menus[(int)_menu].LoadContent();
            base.LoadMenu(_menu);
        }

        public override void UnloadMenu(MENU_NAME _menu)
        {
            // When this flag is false, nothing is unloaded or disposed and base.UnloadMenu is not
            // called.
            if (m_menus[(int)_menu].HasToBeUnloaded)
            {
                m_menus[(int)_menu].UnloadContent();
                m_menus[(int)_menu].Dispose();
                base.UnloadMenu(_menu);
            }
        }

    }
}
