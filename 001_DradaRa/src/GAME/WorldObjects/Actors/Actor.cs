/*
 * Base class for world objects that act. Each actor owns a list of candidate actions and at most
 * one current action. Update first runs CheckAllEvents, which asks the actions for priorities and
 * switches to the strongest one that has triggered enough consecutive times, stopping the old
 * action before starting the new one. Then the current action updates, a living actor collides
 * with world objects, the base object updates, and the screen position and sprite flip are
 * refreshed. Most reward, jump and construction members are empty virtual hooks with neutral
 * defaults.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using GameLibrary.LowLevel;
using DradaRa.GAME.ZONE;
using DradaRa.GAME.WorldObjects.Actors.Actions;
using DradaRa.GAME.WORLD;
using DradaRa.GAME;
using HELLYEAH_Shared;


namespace DradaRa.GAME.WorldObjects.Actors
{
    public class Actor : WorldObject
    {
        #region ATTRIBUTES
        /// <summary>
        /// Every constructor assigns this value to m_actionRange.
        /// </summary>
        protected const int ACTION_RANGE_DEFAULT = 600;

        /// <summary>
        /// CheckAllEvents scans these candidates in list order; the capacity of 3 only presizes the
        /// list.
        /// </summary>
        protected List<GameAction> m_actionList;
        /// <summary>
        /// May be null; Update and CheckAllEvents both check for that before using it.
        /// </summary>
        protected GameAction m_actionCur;
        /// <summary>
        /// At each switch this receives the outgoing action, which may be null.
        /// </summary>
        protected GameAction m_actionPrev;
        /// <summary>
        /// When false, SetMovement leaves the facing direction alone and UpdateFlip does not touch
        /// the sprite flag.
        /// </summary>
        protected bool m_isFlipping;
        protected bool m_isInvincible;
        protected bool m_canMove;
        protected int m_actionRange;
        protected DIRECTION m_facingDir;
        /// <summary>
        /// Update clears both flags just after CheckAllEvents, so a flag raised between updates is
        /// still set when the next round of action checks runs.
        /// </summary>
        protected bool m_wasHit;
        protected DIRECTION m_hitDir;
        protected bool m_wasBumped;
        int       m_debugCounter;
        /// <summary>
        /// Position after the sprite camera transform, refreshed near the end of each Update.
        /// </summary>
        protected Vector2 m_onScreenPosition;

        #endregion

        #region PROPERTIES
        public List<GameAction> ActionList
        {
            get { return m_actionList; }
        }

        public GameAction ActionCur
        {
            get { return m_actionCur; }
        }

        public GameAction ActionPrev
        {
            get { return m_actionPrev; }
        }

        public bool IsFlipping
        {
            get { return m_isFlipping; }
        }

        public bool IsInvincible
        {
            get { return m_isInvincible; }
            set { m_isInvincible = value; }
        }
        public virtual bool CanMove
        {
            get { return m_canMove; }
            set { m_canMove = value; }
        }      
        
        public int ActionRange
        {
            get { return m_actionRange; }
        }

        public DIRECTION FacingDirection
        {
            get { return m_facingDir; }
        }

        public bool WasHit
        {
            get { return m_wasHit; }
        }

        public DIRECTION HitDirection
        {
            get { return m_hitDir; }
        }

        public bool WasBumped
        {
            get { return m_wasBumped; }
        }
        public Vector2 OnScreenPosition
        {
            get { return m_onScreenPosition; }
        }

        #endregion

        #region METHODS
        #region ACTOR METHODS

        protected Actor()
        {
            Init();
        }

        /// <summary>
        /// Constructeur pour les potins custom
        /// </summary>
        /// <param name="_zone"></param>
        public Actor(Zone _zone) : base(_zone)
        {
            // This constructor and the World constructor set the same defaults as Init, written
            // out in place.
            m_actionList = new List<GameAction>(3);
            m_isInvincible = false;
            m_canMove = true;
            m_actionRange = ACTION_RANGE_DEFAULT;
            m_facingDir = DIRECTION.RIGHT;
        }

        public Actor(WORLD.World _world) : base(_world)
        {
            m_actionList = new List<GameAction>(3);
            m_isInvincible = false;
            m_canMove = true;
            m_actionRange = ACTION_RANGE_DEFAULT;
            m_facingDir = DIRECTION.RIGHT;
        }

        public Actor(string _file, ContentManager _content, SpriteBatch _spriteBatch, Zone _zone)
            : base(_file, _content, _spriteBatch, _zone, 0)
        {
            Init();
        }

        public override void Dispose()
        {
            base.Dispose();
        }

        void Init()
        {
            m_actionList = new List<GameAction>(3);
            m_isInvincible = false;
            m_canMove = true;
            m_actionRange = ACTION_RANGE_DEFAULT;
            m_facingDir = DIRECTION.RIGHT;
        }

        public override void ReInit()
        {
            base.ReInit();
        }

        /// <summary>
        /// Neutral default: an actor that keeps it never passes ActionPCFire's FIRE test.
        /// </summary>
        public virtual COLLECTIBLE_REWARD_TYPE GetCurrentReward()
        {
            return COLLECTIBLE_REWARD_TYPE.NOTHING;
        }

        /// <summary>
        /// Rotates the stored movement into the gravity frame. A movement of (3, 5) becomes (5, -3)
        /// under LEFT gravity, (-5, 3) under RIGHT and (3, -5) under UP; any other gravity returns
        /// it unchanged.
        /// </summary>
        public virtual Vector2 GetMovement()
        {
            Vector2 movement = m_movement;
            switch (m_gravityDirection)
            {
                case GravityDirection.LEFT:
                    movement.X = m_movement.Y;
                    movement.Y = -m_movement.X;
                    break;
                case GravityDirection.RIGHT:
                    movement.X = -m_movement.Y;
                    movement.Y = m_movement.X;
                    break;
                case GravityDirection.UP:
                    movement.Y = -m_movement.Y;
                    movement.X = m_movement.X;
                    break;
            }
            return movement;
        }

        public virtual int GetJumpStatus()
        {           
            // Returns -1 unless a subclass overrides it.
            return -1;
        }

        public virtual float GetHeightJump()
        {
            return 0f;

        }
        public virtual bool JumpStarted()
        {
            return false;
        }

        public virtual bool IsConstructed()
        {
            return false;
        }

        public virtual bool CanDropTurret()
        {
            return false;
        }

        public virtual void Constructed()
        {
        }

        public override void SetHitDirection(DIRECTION _dir)
        {
            m_hitDir = _dir;
        }

        public virtual void UseItem()
        {           

        }
        public virtual void DropTurret(COLLECTIBLE_REWARD_TYPE _reward)
        {            

        }

        public virtual void ResetReward()
        {
             
        }       

        public virtual void UpdateJumpCounter()
        {
        }

        /// <summary>
        /// Clamps only from above: 12 with a maximum of 10 gives 10, while negative values are
        /// stored as given.
        /// </summary>
        public virtual void SetLife(int _life)
        {
            m_life = _life;
            if (m_life > m_maxLife)
            {
                m_life = m_maxLife;
            }                 
        }       
        /// <summary>
        /// Facing changes only when flipping is enabled and X is nonzero, so a zero X keeps the
        /// last direction.
        /// </summary>
        public override void SetMovement(Vector2 _movement)
        {
            if (m_isFlipping)
            {
                if (_movement.X > 0)
                {
                    m_facingDir = DIRECTION.RIGHT;
                }
                else if (_movement.X < 0)
                {
                    m_facingDir = DIRECTION.LEFT;
                }
            }

            base.SetMovement(_movement);
        }

        public virtual void SetVelocity(Vector2 _vel)
        {
            m_velocity = _vel;
        }

        public void ResetVelocity()
        {
            m_velocity = Vector2.Zero;
        }

        public virtual void StartJump()
        {
        }

        public virtual void StopJump()
        {
        }

        public virtual void PrepareFreeze()
        {
        }

        protected virtual void CollideWithWorldObjects()
        {

        }

        /// <summary>
        /// Events choose the action before the hit and bump flags are cleared, so the checks still
        /// see them. The current action updates before collision and base.Update, and the camera
        /// transform and flip come last so they use the final position and facing.
        /// </summary>
        public override void Update(float _elapsed)
        {
            CheckAllEvents(_elapsed);

            m_wasHit = false;
            m_wasBumped = false;

            if (m_actionCur != null)
            {
                m_actionCur.Update(_elapsed);
            }

            // Actors at zero life or below skip collision.
            if (Life > 0)
            {
                CollideWithWorldObjects();
            }                            

            base.Update(_elapsed);
            // Uses the static camera matrix held by CLASS_SPR.
            m_onScreenPosition = Vector2.Transform(m_position, CLASS_SPR.m_sprCamera);

            UpdateFlip();
        }
        public virtual void SetFlip(bool _flip)
        {
            m_isFlipping = _flip;
        }

        /// <summary>
        /// Sets or clears the horizontal flip flag to match the facing direction; with flipping
        /// off, the flag is left as it is.
        /// </summary>
        protected virtual void UpdateFlip()
        {
            if (m_isFlipping)
            {
                if (m_facingDir == DIRECTION.LEFT)
                {
                    m_sprite.m_sprFlg |= FLG_GPH.FLIPH;
                }
                else
                {
                    m_sprite.Ark_SprResetFlg(FLG_GPH.FLIPH);
                }
            }           
        }

        protected virtual void CheckAllEvents(float _elapsed)
        {
            // The action that is current on entry is never taken as a challenger against itself,
            // and its own result is the bar the others must beat.
            GameAction currentAction = m_actionCur;
            GameAction newAction = m_actionCur;
            ACTION_PRIORITY priority = ACTION_PRIORITY.NONE;
            if (m_actionCur != null)
            {
                priority = m_actionCur.CheckEvent(_elapsed);
            }

            // CheckEvent is called on every listed action each frame. A candidate is picked only
            // with a strictly higher priority, and only if it has more consecutive triggers than
            // it needs or nothing is chosen yet. Example: the current action is at 2, A gives 3
            // with 1 trigger and needs 0, so A wins; B then gives 3 and loses, since the bar is
            // now 3.
            for (int i = 0; i < m_actionList.Count; i++)
            {
                ACTION_PRIORITY result = m_actionList[i].CheckEvent(_elapsed);
                if ((currentAction != m_actionList[i]) && (result > priority))
                {
                    if ((m_actionList[i].NbConsecutiveTriggers > m_actionList[i].NbRequiredConseqTrig) || newAction == null)
                    {
                        newAction = m_actionList[i];
                        priority = result;
                    }
                }
            }

            // The switch stops the old action, records it as previous and then starts the new one;
            // a null choice leaves the actor with no current action.
            if (newAction != m_actionCur)
            {
                if (m_actionCur != null)
                    m_actionCur.Stop();

                m_actionPrev = m_actionCur;
                m_actionCur = newAction;

                if (m_actionCur != null)
                    m_actionCur.Start();
            }
        }               

        public virtual bool FindEnemyInRange()
        {
            return false;
        }
        #endregion
        #endregion
    }
}
