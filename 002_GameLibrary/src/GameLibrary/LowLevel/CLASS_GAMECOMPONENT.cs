/*
 * Abstract base for an XNA game component that owns its own content manager, loads its assets on a
 * background thread and runs a small state machine. LoadContent may build a rotating loading-wheel
 * sprite, marks loading as started and launches a thread that runs the subclass's InternalLoad
 * under a lock, then sets loaded. While loading is under way, Update animates the wheel and
 * Display queues it for drawing, unless the subclass supplies its own loading graphics. Each
 * Update also applies any state requested in m_newState.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System.Threading;

namespace GameLibrary.LowLevel
{
    public abstract class CLASS_GAMECOMPONENT : GameComponent
    {
        #region VARIABLES

        #region LOADING
        protected ContentManager m_content;
        protected SpriteBatch m_spriteBatch;

        protected GAME_RETOUR m_retour;
        /// <summary>
        /// Both flags are volatile because the loader thread writes them while the game thread
        /// reads them in Update and Display.
        /// </summary>
        protected volatile bool isLoading;
        protected volatile bool loaded;
        /// <summary>
        /// Static, so it holds the most recently started load thread of any instance, not just this
        /// one.
        /// </summary>
        public static Thread s_threadLoading;
        private Object m_locker = new Object();

        //si le dispose du jeu est appelé on arrête le thread immédiatement
        public Thread m_threadToAbortIfDisposed;

        protected Int32 m_state;
        /// <summary>
        /// Subclasses set this to request a state change, which the next Update applies.
        /// </summary>
        protected Int32 m_newState;

        //GESTION DE L'INTERFACE DE CHARGEMENT
        protected Boolean m_hasCustomLoadingGraphics = false;//mettre true si votre jeu a une interface de chargement différente
        protected CLASS_SPR m_sprLoading;
        #endregion

        public ContentManager Content
        {
            get { return m_content; }
        }
        public SpriteBatch SpriteBatch
        {
            get { return m_spriteBatch; }
        }

        public GAME_RETOUR Retour { get { return m_retour; } }

        #endregion

        #region METHODES

        #region SET
        /* CONSTRUCTEUR */
        public CLASS_GAMECOMPONENT(Game _game, SpriteBatch _spriteBatch) : base(_game)
        {
            //General
            m_content = new CLASS_CONTENTMANAGER(Game.Services, "Content");
            m_spriteBatch = _spriteBatch;

            m_retour = GAME_RETOUR.AUCUN;

            m_hasCustomLoadingGraphics = false;
            isLoading = false;
            loaded = false;
        }

        /* DECONSTRUCTION */
        public virtual void Dispose()
        {
            m_content.Unload();
            m_content = null;
            m_spriteBatch = null;

            base.Dispose();
        }

        /// <summary>
        ///     Charge le jeu si ce n'est pas déja fait
        ///     crée un Thread pour charger en asynchrone
        /// </summary>
        public virtual void LoadContent()
        {
            // isLoading is never cleared, so after the first call every later call returns here
            // without starting another thread.
            if (isLoading) return;

            if (!m_hasCustomLoadingGraphics)
            {
                // The sprite is built on the calling thread before the loader starts, so it exists
                // before isLoading turns true.
                m_sprLoading = new CLASS_SPR("GAME/LOADING/LoadingWheel", m_content, m_spriteBatch);
                m_sprLoading.Ark_SprRecalcOneFrameAnim();
                m_sprLoading.m_sprX = 1180f;
                m_sprLoading.m_sprY = 634f;
                m_sprLoading.m_sprZ = 1.0f;
                m_sprLoading.m_sprCameraOn = false;
                m_sprLoading.m_sprShaderGlobalOn = false;

                //effet rotation
                m_sprLoading.AddEffect(new CLASS_EFT_ROTATION(m_sprLoading));
                (m_sprLoading.GetEffect(EFFECT_TYPE.ROTATION) as CLASS_EFT_ROTATION).SetRotation(-200);
                m_sprLoading.StartEffect(EFFECT_TYPE.ROTATION);
            }

            // Set before the thread starts so that Update and Display show the wheel as soon as
            // this method returns.
            isLoading = true;
            //thread load
            s_threadLoading = new Thread(loadThread);
            m_threadToAbortIfDisposed = s_threadLoading;
            s_threadLoading.Start();
        }

        private void loadThread()
        {
            // The lock is per instance, so two load threads for this component cannot run
            // InternalLoad at the same time.
            lock (m_locker)
            {
                //exécuter le chargement avec lock
                InternalLoad();
                // Set only after InternalLoad returns, which ends the loading display.
                loaded = true;
            }
        }

        /// <summary>
        ///     Méthode Thread Safe
        ///     Surcharger pour le chargement
        /// </summary>
        protected virtual void InternalLoad() { }

        public override void Initialize()
        {
            // ClearColor is set on a static member, so it affects every user of that class.
            CLASS_ZSORT.ClearColor = Color.Black;
 	        base.Initialize();
        }

        protected virtual void InitState() {}
        protected virtual void EndState() {}
        protected virtual void ChangeState(Int32 _newState)
        {
            // Both fields start at 0, so no hooks run until a new value is requested; with m_state
            // 0 and request 2, EndState runs for 0, then InitState for 2, and later updates with 2
            // do nothing.
            if (_newState != m_state)
            {
                EndState();

                m_state = _newState;

                InitState();
            }
        }
        public void SetReturn(GAME_RETOUR _returnValue)
        {
            m_retour = _returnValue;
        }
        #endregion

        #region GET

        #endregion

        #region SERIALISATION

        #endregion

        #region UPDATE

        public override void Update(GameTime gameTime)
        {
            ChangeState(m_newState);

            if (!m_hasCustomLoadingGraphics)//loading
            {
                // The wheel animates only between LoadContent and the end of InternalLoad.
                if (!loaded && isLoading)
                    m_sprLoading.Ark_SprProcess((Single)gameTime.ElapsedGameTime.TotalSeconds);
            }
            base.Update(gameTime);
        }

        #endregion

        #region DISPLAY

        /// <summary>
        /// Draws nothing directly; it only adds the wheel to the z-sort queue while loading.
        /// </summary>
        public virtual void Display(float _elapsed)
        {
            if (!m_hasCustomLoadingGraphics)//loading
            {
                if (!loaded && isLoading)
                    m_sprLoading.Ark_SprDisplayToZSort();
            }
        }
        #endregion
        #endregion
    }
}
