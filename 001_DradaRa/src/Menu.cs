/*
 * Base class for menu screens that load their assets on a background thread while a spinning wheel
 * is shown over a black quad. LoadContent creates a fresh ContentManager and the loading sprites,
 * then starts a thread that runs the overridable InternalLoad and afterwards sets loaded.
 * UpdateLoading and DrawLoading animate and queue the wheel only while isLoading is set and loaded
 * is not. Subclasses fill InternalLoad, set m_return for Update to report, and release their own
 * assets before calling base Dispose, which unloads the ContentManager.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

using GameLibrary;
using GameLibrary.LowLevel;
using DradaRa.GAME.WORLD;

using System.Threading;
using DradaRa.GAME;


namespace DradaRa
{
	namespace MENUS
	{
		//******************************************************************
		public class Menu : IDisposable
		//******************************************************************
		{
			//------------------------------------------------------------------
			protected MenuManager m_manager;
			//_ Used for render
			protected ContentManager m_contentManager;
			protected SpriteBatch m_spriteBatch;
			//------------------------------------------------------------------
			// Application-Dependant variables
			//------------------------------------------------------------------
			private CLASS_SPR m_sprLoading;
			private CLASS_SPR m_sprBlackBg;
			/// <summary>
			/// While this is false, LoadContent builds the black background and wheel, and
			/// UpdateLoading and DrawLoading use them.
			/// </summary>
			private bool m_isCustomLoadingGraph;


			//------------------------------------------------------------------
			// Management
			//------------------------------------------------------------------
			protected bool m_hasToBeUnloaded;

			public bool HasToBeUnloaded { get { return m_hasToBeUnloaded; } }
			//_ Return of the menu when quitting it, telling to the manager what he should do.
			protected MENU_RETURN m_return;

			//_ Used for rendering
			protected bool m_isGameDisplayed;

			public bool IsGameDisplayed { get { return m_isGameDisplayed; } }

			//_ Threads
			private Object m_locker;
			/// <summary>
			/// The loading thread writes these flags and the game thread reads them. isLoading is
			/// set before the thread starts, and loaded is set only after InternalLoad returns.
			/// </summary>
			protected volatile bool isLoading = false;
			protected volatile bool loaded = false;
			/// <summary>
			/// This field is static, so it holds the loading thread most recently started by any
			/// menu, and any menu's Dispose clears it.
			/// </summary>
			static public Thread s_threadLoading;
			public Thread m_threadToAbortIfDisposed;


			public bool Loaded { get { return loaded; } }

			protected bool m_showCursorPC;
			public bool ShowCursorPC { get { return m_showCursorPC; } }

			// System fading
			protected bool m_isFading;

			// Upgrades display
			protected bool m_isDisplayingParts;
			public bool IsDisplayingParts { get { return m_isDisplayingParts; } }
			//------------------------------------------------------------------
			public Menu(MenuManager _manager, Game _game, SpriteBatch _spriteBatch)
			//------------------------------------------------------------------
			{
				m_manager = _manager;
				m_spriteBatch = _spriteBatch;

				m_isGameDisplayed = false;
				m_hasToBeUnloaded = true;

				m_isCustomLoadingGraph = false;

				// Fading is on by default, so LoadContent starts a fade-out to black unless a
				// subclass clears this flag.
				m_isFading = true;

				m_isDisplayingParts = false;
			}
			//------------------------------------------------------------------
			public virtual void Dispose()
			//------------------------------------------------------------------
			{
				loaded = false;
				isLoading = false;

				m_manager = null;
				m_threadToAbortIfDisposed = null;

				// Dispose requires LoadContent to have run, because m_contentManager is only
				// created there. Unloading it releases everything loaded through it.
				m_contentManager.Unload();
				m_contentManager = null;
				m_threadToAbortIfDisposed = null;
				s_threadLoading = null;

				if (m_sprLoading != null)
				{
					m_sprLoading.Dispose();
				}
				m_sprLoading = null;

				if (m_sprBlackBg != null)
				{
					m_sprBlackBg.Dispose();
				}
				m_sprBlackBg = null;


				m_locker = null;

				SFMAGame.ForceGarbageCollection();
			}
			//------------------------------------------------------------------
			public void UnloadContent()
			//------------------------------------------------------------------
			{
				// Clearing both flags lets a later LoadContent get past its isLoading guard. That
				// call also replaces this ContentManager with a new one.
				loaded = false;
				isLoading = false;
				m_contentManager.Unload();
			}
			//------------------------------------------------------------------
			public virtual void LoadContent()
			//------------------------------------------------------------------
			{
				// isLoading stays true even after loading finishes. So once loading has started,
				// LoadContent does nothing until Dispose or UnloadContent clears the flag.
				if (isLoading)
				{
					return;
				}

				// A new lock object is created for each load. The loading thread holds it around
				// InternalLoad and the setting of loaded.
				m_locker = new object();

				if (m_isFading)
				{
					CLASS_MOD_TRANSITION.Mod_FadeStartFadeOutBlack(30);
				}

				m_contentManager = new ContentManager(SFMAGame.s_singleton.Services, "Content");
				if (!m_isCustomLoadingGraph)
				{
					m_sprBlackBg = new CLASS_SPR("QuadNoir", m_contentManager, m_spriteBatch);
					// The quad is centred on a 1280x720 screen at (640, 360) and stretched to fill
					// it. For a 32x32 texture the scales come out at 40 and 22.5.
					m_sprBlackBg.m_sprX = (1280 >> 1);
					m_sprBlackBg.m_sprY = (720 >> 1);
					m_sprBlackBg.m_sprZ = 2;
					m_sprBlackBg.m_sprScaleX = 1280f / m_sprBlackBg.m_texWidth;
					m_sprBlackBg.m_sprScaleY = 720f / m_sprBlackBg.m_texHeight;
					m_sprBlackBg.m_sprCameraOn = false;
					m_sprBlackBg.m_sprShaderGlobalOn = false;

					m_sprLoading = new CLASS_SPR("GAME/LOADING/LoadingWheel", m_contentManager, m_spriteBatch);
					m_sprLoading.Ark_SprRecalcOneFrameAnim();
					m_sprLoading.m_sprX = 1080;
					m_sprLoading.m_sprY = 634;
					m_sprLoading.m_sprZ = 1;
					m_sprLoading.m_sprCameraOn = false;
					m_sprLoading.m_sprShaderGlobalOn = false;

					// The wheel's rotation effect is started here. UpdateLoading then advances it
					// each frame through Ark_SprProcess.
					m_sprLoading.AddEffect(new CLASS_EFT_ROTATION(m_sprLoading));
					(m_sprLoading.GetEffect(EFFECT_TYPE.ROTATION) as CLASS_EFT_ROTATION).SetRotation(-200);
					m_sprLoading.StartEffect(EFFECT_TYPE.ROTATION);
				}

				// This is set before the thread starts, so a second call returns early and the
				// loading visuals are active from the next frame.
				isLoading = true;

				s_threadLoading = new Thread(loadThread);
				m_threadToAbortIfDisposed = s_threadLoading;
				s_threadLoading.Start();
			}
			//------------------------------------------------------------------
			private void loadThread()
			//------------------------------------------------------------------
			{

				// Overrides of InternalLoad run on this background thread. loaded becomes true
				// only after InternalLoad returns, still inside the lock.
				lock (m_locker)
				{
					InternalLoad();
					loaded = true;
				}
			}
			//------------------------------------------------------------------
			protected virtual void InternalLoad()
			//------------------------------------------------------------------
			{
			}
			//------------------------------------------------------------------
			public virtual void Initialize()
			//------------------------------------------------------------------
			{
				// This resets the result, so Update reports NONE until a subclass sets m_return.
				m_return = MENU_RETURN.NONE;
			}
			//------------------------------------------------------------------
			public virtual void UpdateLoading(float _timeElapsed)
			//------------------------------------------------------------------
			{
				// The wheel animates only between LoadContent and the end of InternalLoad, and
				// only with the default loading graphics.
				if (!m_isCustomLoadingGraph && !loaded && isLoading)
				{
					m_sprLoading.Ark_SprProcess(_timeElapsed);
				}
			}
			//------------------------------------------------------------------
			public virtual MENU_RETURN Update(float _timeElapsed)
			//------------------------------------------------------------------
			{
				return m_return;
			}
			//------------------------------------------------------------------
			public virtual void Exit()
			//------------------------------------------------------------------
			{
			}
			//------------------------------------------------------------------
			protected virtual void GetInput()
			//------------------------------------------------------------------
			{
			}
			//------------------------------------------------------------------
			public virtual void Draw(float _timeElapsed)
			//------------------------------------------------------------------
			{
			}
			//------------------------------------------------------------------
			public virtual void DrawLoading(float _timeElapsed)
			//------------------------------------------------------------------
			{
				if (!m_isCustomLoadingGraph && !loaded && isLoading)
				{
					m_sprLoading.Ark_SprDisplayToZSort();
					m_sprBlackBg.Ark_SprDisplayToZSort();
				}
			}
		}
	}
}
