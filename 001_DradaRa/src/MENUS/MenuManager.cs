/*
 * Keeps a table of menus keyed by MENU_NAME and runs at most one at a time in two states. In
 * LOADING it updates and draws the menu's loading step until the menu reports loaded and no fade
 * is running, then sets up the cursor, initializes the menu and fades in. In IN_MENU it updates
 * and draws the menu until the menu returns EXIT. GoToMenu and GoToPreviousMenu leave the running
 * menu and enter another, remembering one previous menu; NONE means the manager is inactive.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using GameLibrary.LowLevel;


namespace DradaRa.MENUS
{
    public class MenuManager
        : IDisposable
    {
        #region ATTRIBUTES

        /// <summary>
        /// Keyed by MENU_NAME cast to int; every name given to GoToMenu must already be a key, or
        /// the dictionary lookup throws.
        /// </summary>
        protected Dictionary<int, Menu> m_menus;
        protected MENU_MANAGER_STATE m_state;
        /// <summary>
        /// NONE means no menu is running, and Update and Draw then do nothing.
        /// </summary>
        protected MENU_NAME m_currentMenu;
        /// <summary>
        /// Holds one step of history: GoToMenu overwrites it and GoToPreviousMenu leaves it as it
        /// is. After going from A to B, a first return lands on A and a second one lands on A
        /// again.
        /// </summary>
        protected MENU_NAME m_previousMenu;

        #endregion

        #region PROPERTIES
        public bool IsActive
        {
            get { 
                return (m_state != MENU_MANAGER_STATE.NONE);

            }
        }

        public bool IsGameDisplayed
        {
            get
            {
                return m_menus[(int)m_currentMenu].IsGameDisplayed;
            }
        }

        public MENU_NAME PreviousMenu
        {
            get { return m_previousMenu; }
        }

        #endregion

        #region CONSTRUCTORS
        public MenuManager()
        {
            m_state = MENU_MANAGER_STATE.NONE;
            m_menus = new Dictionary<int, Menu>();
            m_previousMenu = m_currentMenu = MENU_NAME.NONE;
        }
        #endregion

        #region METHODS
        public virtual void Dispose()
        {
            for(int it=0; it < m_menus.Count; ++it)
            {
                m_menus[it].Dispose();
                m_menus[it] = null;
            }

            m_menus.Clear();
            m_menus = null;
        }

        public virtual void Initialization(Game _game, SpriteBatch _spriteBatch)
        {

        }

        public virtual void LoadMenu(MENU_NAME _menu)
        {
              
        }

        public virtual void UnloadMenu(MENU_NAME _menu)
        {
             
        }

        public void GoToPreviousMenu()
        {
            // NONE (the title or the game) is not held by this manager, so it is neither unloaded nor exited.
            if (m_currentMenu != MENU_NAME.NONE)
            {
                UnloadMenu(m_currentMenu);
                ExitMenu();
            }

            m_currentMenu = m_previousMenu;

            if (m_currentMenu == MENU_NAME.NONE)
            {
                SFMAGame.s_displayParticules = true;
            }
            else
            {
                SFMAGame.s_displayParticules = m_menus[(int)m_currentMenu].IsDisplayingParts;
            }

            // Returning to a menu that was unloaded reloads it. Like GoToMenu, it always passes
            // through LOADING, so Initialize and the fade-in run again.
            if (m_currentMenu != MENU_NAME.NONE && m_menus[(int)m_currentMenu].Loaded == false)
            {
                LoadMenu(m_currentMenu);
            }
            if (m_currentMenu != MENU_NAME.NONE)
            {
                m_state = MENU_MANAGER_STATE.LOADING;
            }
            // Going back to NONE (the title or the game) hands control out of the manager.
            if (m_currentMenu == MENU_NAME.NONE)
            {
                LeaveManager();
            }            
        }

        /// <summary>
        /// Unloads and exits the running menu first, loads the target if needed, and always enters
        /// LOADING, so Initialize and the fade-in run again even for a menu that stayed loaded.
        /// </summary>
        public void GoToMenu(MENU_NAME _menuName, bool _customLoadingGraphs = false)
        {
            
            if (m_currentMenu != MENU_NAME.NONE)
            {
                UnloadMenu(m_currentMenu);
                ExitMenu();
            }

            m_previousMenu = m_currentMenu;
            m_currentMenu = _menuName;

            // Particle display follows the setting of the menu being entered.
            SFMAGame.s_displayParticules = m_menus[(int)m_currentMenu].IsDisplayingParts;


            if (m_menus[(int)m_currentMenu].Loaded == false)
            {
                LoadMenu(m_currentMenu);
            }

            m_state = MENU_MANAGER_STATE.LOADING;
        }

        /// <summary>
        /// Sets the cursor and mouse mode the opposite way to how entering the menu set them, then
        /// calls the menu's Exit.
        /// </summary>
        private void ExitMenu()
        {
            CLASS_GAMEPAD.ShowCursorPC(!m_menus[(int)m_currentMenu].ShowCursorPC);
            CLASS_GAMEPAD.ForceRelativeMouseMode(m_menus[(int)m_currentMenu].ShowCursorPC);

            m_menus[(int)m_currentMenu].Exit();
        }

        /// <summary>
        /// Exits the running menu, if there is one, turns particles back on and goes inactive;
        /// unlike the two navigation methods, it does not unload the menu.
        /// </summary>
        public void LeaveManager()
        {      
            if (m_currentMenu != MENU_NAME.NONE)
            {
                ExitMenu();
            }

            SFMAGame.s_displayParticules = true;
            m_currentMenu = MENU_NAME.NONE;
            m_state = MENU_MANAGER_STATE.NONE;
        }

        public virtual void Update(float _timeElapsed)
        {
            if (m_currentMenu != MENU_NAME.NONE)
            {
                switch (m_state)
                {
                    case MENU_MANAGER_STATE.LOADING:
                        m_menus[(int)m_currentMenu].UpdateLoading(_timeElapsed);
                        // Initialize waits until the menu has loaded and the transition module
                        // reports that no fade is running.
                        if ((m_menus[(int)m_currentMenu].Loaded) && (!CLASS_MOD_TRANSITION.m_fadeIsFading))
                        {
                            CLASS_GAMEPAD.ShowCursorPC(m_menus[(int)m_currentMenu].ShowCursorPC);
                            CLASS_GAMEPAD.ForceRelativeMouseMode(!m_menus[(int)m_currentMenu].ShowCursorPC);
                            m_menus[(int)m_currentMenu].Initialize();
                            m_state = MENU_MANAGER_STATE.IN_MENU;
                            CLASS_MOD_TRANSITION.Mod_FadeStartFadeInBlack(30);
                        }
                        break;
                    case MENU_MANAGER_STATE.IN_MENU:
                        MENU_RETURN status = m_menus[(int)m_currentMenu].Update(_timeElapsed);                      
                        // Any other status keeps the menu running.
                        if (status == MENU_RETURN.EXIT)
                        {
                            LeaveManager();
                        }
                        break;
                }
            }
        }

        public virtual void Draw(float _timeElapsed)
        {
            // Draw follows the same state as Update, showing the loading view until Update has
            // switched to IN_MENU.
            if (m_currentMenu != MENU_NAME.NONE)
            {
                switch (m_state)
                {
                    case MENU_MANAGER_STATE.LOADING:
                        m_menus[(int)m_currentMenu].DrawLoading(_timeElapsed);
                        break;
                    case MENU_MANAGER_STATE.IN_MENU:
                        m_menus[(int)m_currentMenu].Draw(_timeElapsed);
                        break;
                }
            }
        }        
        #endregion
    }
}
