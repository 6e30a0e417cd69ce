/*
 * GameAction is the base class of every actor action. It holds the action's sprite, priority and
 * owning actor, the particle-deco settings, a trigger counter and one action name per kind of
 * actor. The game polls CheckEvent, which counts a trigger and returns the priority. Start marks
 * the action started, rewinds the sprite, applies the edge-falling flag, the deco and the shoot to
 * the actor, and gives the actor this sprite or returns it to its base sprite. Stop clears the
 * started flag and the trigger count, and Dispose releases the sprite and drops the actor.
 * Subclasses override these and call base; Update, Draw, ReInit, Clone and the face-offset hooks
 * are empty defaults here.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using GameLibrary.LowLevel;
using HELLYEAH_Shared;
using DradaRa.GAME.WorldObjects.Actors.Player;
using RalteRel.LowLevel;

namespace DradaRa.GAME.WorldObjects.Actors.Actions
{
    public class GameAction
    {
        #region Variables

        //--------------------------------------------------------------------
        protected bool m_isUnderControl = true;
        /// <summary>
        /// Null when the action is built with the actor-only constructor. Start then puts the actor
        /// back on its BaseSprite instead.
        /// </summary>
        protected CLASS_SPR m_sprite;

        /// <summary>
        /// The value CheckEvent returns when the action wants to run.
        /// </summary>
        protected ACTION_PRIORITY m_priority;
        /// <summary>
        /// Start sets it and Stop clears it. Subclasses test it so one-time effects happen only on
        /// the first Start and cleanup only on a real Stop.
        /// </summary>
        protected bool m_actionStarted;

        /// <summary>
        /// The actor this action drives. Dispose sets it to null.
        /// </summary>
        protected Actor m_actor;
            
        /// <summary>
        /// Copied to the actor on every Start. No constructor here sets it, so it stays false
        /// unless a subclass or Clone assigns it.
        /// </summary>
        protected bool m_isNotFallingOnEdges;

        //--------------------------------------------------------------------
        protected int m_partDecoIdx;
        /// <summary>
        /// Particle deco index and offset, handed to the actor by Start through SetPartDeco and by
        /// StartDeco.
        /// </summary>
        protected Vector2 m_partDecoDec;

        //--------------------------------------------------------------------
        protected int m_nbRequiredConseqTrig;
        /// <summary>
        /// Each base CheckEvent call adds one and Stop zeroes it, so it counts the polls that
        /// reported since the last stop.
        /// </summary>
        protected int m_nbConsecutiveTriggers;

        //--------------------------------------------------------------------
        protected PLAYER_ACTION m_playerActionName;
        /// <summary>
        /// ActionPCHeal and ActionPCTNT set the player name and ActionTrapArrowShoot sets the trap
        /// name. Names an action does not set keep their enum default.
        /// </summary>
        protected ENEMY_ACTION m_enemyActionName;

        protected TRAP_ACTION m_trapActionName;

        //--------------------------------------------------------------------
        protected bool m_actionComplete;

        protected ID_SOUND_INSTANCE m_idxSound;
        #endregion

        #region Accessors/Mutators
        //--------------------------------------------------------------------
        public CLASS_SPR Sprite { get { return m_sprite; } }
        public ACTION_PRIORITY Priority { get { return m_priority; } }
        /// <summary>
        /// Read by ActionTrapArrowShoot and others through the actor's current action.
        /// </summary>
        public bool ActionStarted { get { return m_actionStarted; } }
        public int NbRequiredConseqTrig { get { return m_nbRequiredConseqTrig; } }
        public int NbConsecutiveTriggers { get { return m_nbConsecutiveTriggers; } }
        public PLAYER_ACTION PlayerActionName { get { return m_playerActionName; } }
        public ENEMY_ACTION EnemyActionName { get { return m_enemyActionName; } }
        public TRAP_ACTION TrapActionName { get { return m_trapActionName; } }
        public bool IsUnderControl { get { return m_isUnderControl; } }
        public bool ActionComplete { get { return m_actionComplete; } }

        #endregion

        #region Constructors
        //--------------------------------------------------------------------
        //--------------------------------------------------------------------
        //--------------------------------------------------------------------
        protected GameAction() { }

        //--------------------------------------------------------------------
        //--------------------------------------------------------------------
        //--------------------------------------------------------------------
        public GameAction(ACTION_PRIORITY _priority,
            int _partDecoIdx, Vector2 _partDecoDec,
            string _sprite,
            Actor _actor,
            ContentManager _content, SpriteBatch _spriteBatch)
        {
            // The actor is stored first, because Start, StartDeco and StopDeco all use it.
            m_actor = _actor;

            m_priority = _priority;
                        
            m_partDecoIdx = _partDecoIdx;
            m_partDecoDec = _partDecoDec;

            // The action builds its own CLASS_SPR from the sprite name with the given content
            // manager and batch, and Dispose later disposes it.
            m_sprite = new CLASS_SPR(_sprite, _content, _spriteBatch);
            
            m_actionStarted = false;

            // The required count is set to 0 by every constructor here.
            m_nbRequiredConseqTrig = 0;            
        }

        //--------------------------------------------------------------------
        //--------------------------------------------------------------------
        //--------------------------------------------------------------------
        public GameAction(ACTION_PRIORITY _priority,
            int _partDecoIdx, Vector2 _partDecoDec,
            Actor _actor)
        {
            m_actor = _actor;

            m_priority = _priority;
            
            m_partDecoIdx = _partDecoIdx;
            m_partDecoDec = _partDecoDec;

            // Without a sprite, Start returns the actor to its BaseSprite instead of swapping
            // sprites.
            m_sprite = null;

            m_actionStarted = false;

            m_nbRequiredConseqTrig = 0;
        }

        //--------------------------------------------------------------------
        //--------------------------------------------------------------------
        //--------------------------------------------------------------------
        public GameAction(ACTION_PRIORITY _priority, 
            int _partDecoIdx, Vector2 _partDecoDec,
            Actor _actor, string _sprExtension, ContentManager _content, SpriteBatch _spriteBatch)
            : this(_priority, _partDecoIdx, _partDecoDec, _sprExtension, _actor, _content, _spriteBatch)
        {            
        }

        #endregion

        #region Functions
        //--------------------------------------------------------------------
        //--------------------------------------------------------------------
        //--------------------------------------------------------------------
        public virtual void Dispose()
        {
            // After Dispose the action cannot be started or decorated again, because Start,
            // StartDeco and StopDeco use m_actor.
            if (m_sprite != null)
                m_sprite.Dispose();
            m_sprite = null;
            
            m_actor = null;
        }

        //--------------------------------------------------------------------
        //--------------------------------------------------------------------
        //--------------------------------------------------------------------
        public virtual PLAYER_ACTION GetPlayerActionName()
        {
            // Base actions report NONE. ActionPlayer overrides this to return m_playerActionName,
            // whereas the PlayerActionName property always returns the field.
            return PLAYER_ACTION.NONE;   
        }

        //--------------------------------------------------------------------
        //--------------------------------------------------------------------
        //--------------------------------------------------------------------
        public virtual ACTION_PRIORITY CheckEvent(float _elapsed)
        {
            // Example: three reporting polls give a count of 3, and a Stop brings it back to 0.
            // Subclasses reach this only when they decide to report.
            m_nbConsecutiveTriggers++;
            return m_priority;
        }

        //--------------------------------------------------------------------
        //--------------------------------------------------------------------
        //--------------------------------------------------------------------
        public virtual void ReInit()
        {
        }

        //--------------------------------------------------------------------
        //--------------------------------------------------------------------
        //--------------------------------------------------------------------
        public virtual void StartDeco()
        {
            // Hands this action's particle deco to the actor on demand, apart from Start.
            m_actor.StartDeco(m_partDecoIdx, m_partDecoDec);
        }

        //--------------------------------------------------------------------
        //--------------------------------------------------------------------
        //--------------------------------------------------------------------
        public virtual void StopDeco()
        {
            m_actor.StopDeco();
        }

        //--------------------------------------------------------------------
        //--------------------------------------------------------------------
        //--------------------------------------------------------------------
        public virtual void Start()
        {
            // Start() calls Start(true), which calls Start(true, true, true), so the default start
            // includes the shoot and the deco.
            Start(true);
        }

        //--------------------------------------------------------------------
        //--------------------------------------------------------------------
        //--------------------------------------------------------------------
        public virtual void Start(bool _startShoot, bool _startDeco, bool _startSFX)
        {   
            // Clears the completion flag so a restarted action is not already seen as complete.
            m_actionComplete = false;

            if (m_sprite != null)
                m_sprite.m_sprFrmCur = 0;
            m_actionStarted = true;

            // Applied on every start, so the actor's edge behaviour follows whichever action
            // started last.
            m_actor.IsNotFallingOnEdges = m_isNotFallingOnEdges;

            if (_startDeco)
                m_actor.SetPartDeco(m_partDecoIdx, m_partDecoDec);

            // The shoot is started before the sprite swap below.
            if (_startShoot)
                m_actor.StartShoot();

            // The action's sprite replaces the actor's current one. A collision is created only if
            // the actor has none yet, so an existing collision is kept.
            if (m_sprite != null)
            {
                m_actor.SetSprite(m_sprite);                
                if (!m_actor.IsCollSet)
                    m_actor.SetNewCollision();
            }
            else if (m_actor.Sprite != m_actor.BaseSprite)
                m_actor.SetSprite(m_actor.BaseSprite);

        }

        //--------------------------------------------------------------------
        //--------------------------------------------------------------------
        //--------------------------------------------------------------------
        public virtual void Start(bool _startShoot)
        {
            // The deco and SFX flags are always true on this path.
            Start(_startShoot, true, true);
        }

        //--------------------------------------------------------------------
        //--------------------------------------------------------------------
        //--------------------------------------------------------------------
        public virtual void Stop()
        {
            // Resets the trigger count, so a later CheckEvent counts again from one.
            m_nbConsecutiveTriggers = 0;
            
            m_actionStarted = false;
        }

        //--------------------------------------------------------------------
        //--------------------------------------------------------------------
        //--------------------------------------------------------------------
        public virtual object Clone(Actor _actor)
        {
            // Returns null here. Only subclasses that override it, such as ActionTrapArrowShoot,
            // produce copies.
            return null;
        }

        #region Face Management

        //--------------------------------------------------------------------
        //--------------------------------------------------------------------
        //--------------------------------------------------------------------
        public virtual void SetCustoFaceOffsets(Vector3[] _custoFaceOffsets)
        {
        }

        //--------------------------------------------------------------------
        //--------------------------------------------------------------------
        //--------------------------------------------------------------------
        
        public virtual void SetCustoFaceOffsets(Vector3[] _custoFaceOffsets, bool _oneFrameSprite)
        {

        }

        //--------------------------------------------------------------------
        //--------------------------------------------------------------------
        //--------------------------------------------------------------------

        public virtual void CopyCustoFaceOffsets(Vector3[] _custoFaceOffsets)
        {
        }
        #endregion

        #region Update and Draw

        //--------------------------------------------------------------------
        //--------------------------------------------------------------------
        //--------------------------------------------------------------------
        public virtual void Update(float _elapsed)
        { 
        }

        //--------------------------------------------------------------------
        //--------------------------------------------------------------------
        //--------------------------------------------------------------------
        public virtual void Draw(GameTime _gameTime)
        {
        }

        #endregion

        #endregion
    }
}
