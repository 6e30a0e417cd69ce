//--------------------------------------
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
//--------------------------------------
using GameLibrary;
using GameLibrary.LowLevel;
using Microsoft.Xna.Framework.Storage;

using Poof;
using DradaRa.GAME;
using DradaRa.GAME.WORLD;

namespace DradaRa
{
	namespace MENUS
	{
		//******************************************************************
		public class MenuHowToPlay : Menu
		//******************************************************************
		{
			//------------------------------------------------------------------
			private CLASS_SPR m_sprHowToPlay;
			//------------------------------------------------------------------
			/// <summary>
			/// Constructor of the class
			/// </summary>
			/// <param name="manager">The manager of the game and menu</param>
			/// <param name="game">The current game</param>
			/// <param name="spriteBatch">The sprite batch to print 2D</param>
			//------------------------------------------------------------------
			public MenuHowToPlay(MenuManager _manager, Game _game, SpriteBatch _spriteBatch)
				: base(_manager, _game, _spriteBatch)
			//------------------------------------------------------------------
			{
			}
			//------------------------------------------------------------------
			/// <summary>
			/// Release the resources of the menu
			/// </summary>
			//------------------------------------------------------------------
			public override void Dispose()
			//------------------------------------------------------------------
			{
				// There is no null check here, so InternalLoad must have finished before Dispose.
				// The sprite is released before base Dispose unloads the ContentManager that
				// created it.
				m_sprHowToPlay.Dispose();
				m_sprHowToPlay = null;

				base.Dispose();

			}
			//------------------------------------------------------------------
			/// <summary>
			/// Create the content of the menu
			/// </summary>
			//------------------------------------------------------------------
			public override void LoadContent()
			//------------------------------------------------------------------
			{
				// All loading for this menu happens in InternalLoad, on the base class's
				// background thread.
				base.LoadContent();
			}
			//------------------------------------------------------------------
			protected override void InternalLoad()
			//------------------------------------------------------------------
			{
				// This runs on the loading thread. The sprite is configured in a local and only
				// stored in m_sprHowToPlay once fully set up.
				CLASS_SPR _sprHowToPlay = new CLASS_SPR("GAME/MENUS/HowToPlay/screen_explications", m_contentManager, m_spriteBatch);
				{
					// The sprite is centred on the 1280x720 screen at (640, 360).
					_sprHowToPlay.m_sprX = 1280 >> 1;
					_sprHowToPlay.m_sprY = 720 >> 1;
					// These scales draw a 1920x1080 layout at 1280x720. Both come to 2/3, for
					// example 1920 x 0.6667 = 1280.
					_sprHowToPlay.m_sprScaleX = 1280f / 1920;
					_sprHowToPlay.m_sprScaleY = 720f / 1080;
					_sprHowToPlay.m_sprShaderGlobalOn = false;
					_sprHowToPlay.m_sprCameraOn = false;
					_sprHowToPlay.m_sprZ = Z.Z_INTERFACE + 3;
					_sprHowToPlay.Ark_SprRecalcOneFrameAnim();
				}
				m_sprHowToPlay = _sprHowToPlay;

				// This hides the PC cursor for this screen; other code reads the setting through
				// ShowCursorPC.
				m_showCursorPC = false;

				base.InternalLoad();
			}
			//------------------------------------------------------------------
			/// <summary>
			/// Initialize the menu
			/// </summary>
			//------------------------------------------------------------------
			public override void Initialize()
			//------------------------------------------------------------------
			{
				base.Initialize();
			}
			//------------------------------------------------------------------
			public override MENU_RETURN Update(float _timeElapsed)
			//------------------------------------------------------------------
			{
				// Input is polled before the base result is returned. Leaving the screen goes
				// straight through the MenuManager, so Update keeps returning the m_return that
				// Initialize reset.
				GetInput();
				return base.Update(_timeElapsed);
			}
			//------------------------------------------------------------------
			/// <summary>
			/// Get the user input each frame
			/// </summary>
			//------------------------------------------------------------------
			protected override void GetInput()
			//------------------------------------------------------------------
			{
				// When bit 0 of gamepad button entry 34 is set, a sound plays and the menu manager
				// goes back to the previous menu.
				if (((int)CLASS_GAMEPAD.m_gpad.m_gpadButtons[34] & 1) != 0)
				{
					SFMAGame.AudioBank.PlaySound("INTERBACK");
					SFMAGame.s_singleton.MenuManager.GoToPreviousMenu();
				}
			}
			//------------------------------------------------------------------
			/// <summary>
			/// Draw the menu
			/// </summary>
			//------------------------------------------------------------------
			public override void Draw(float _timeElapsed)
			//------------------------------------------------------------------
			{
				// This assumes loading has finished; before that, m_sprHowToPlay is still null.
				m_sprHowToPlay.Ark_SprDisplayToZSort();

				base.Draw(_timeElapsed);
			}
		}
	}
}
