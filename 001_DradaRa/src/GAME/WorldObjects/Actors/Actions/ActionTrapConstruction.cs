/*
 * Runs a trap's timed build phase. Start resets a four-second countdown and plays the build sound;
 * Update subtracts elapsed time and holds the actor still; CheckEvent stops the action once the
 * countdown reaches zero. When Stop ends a build that had started, it tells the actor it is
 * constructed, plays a sound chosen by the trap's turret type and starts a particle effect at the
 * actor's position. Clone makes a copy bound to another actor, with a fresh countdown.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using GameLibrary.LowLevel;
using DradaRa.GAME.WorldObjects.Actors.Traps;
using Microsoft.Xna.Framework.Graphics;
using HELLYEAH_Shared;

namespace DradaRa.GAME.WorldObjects.Actors.Actions
{
    public class ActionTrapConstruction
        : GameAction
    {
        #region ATTRIBUTES

        /// <summary>
        /// Full build time, in the same units as the elapsed values passed to Update.
        /// </summary>
        const float DURATION_CONSTRUCTION = 4.0f;

        float m_durationConstruction;

        #endregion

        #region METHODS
        #region METHODS ACTION CONSTRUCTION
        /// <summary>
        /// Parameterless constructor used by Clone, which then fills in each field itself.
        /// </summary>
        protected ActionTrapConstruction() : base() 
        {
        }

        public ActionTrapConstruction(ACTION_PRIORITY _priority, int _partDecoIdx, Vector2 _partDecoDec, 
            string _spriteFolder, Actor _actor, ContentManager _content, SpriteBatch _spriteBatch)
            : base(_priority, _partDecoIdx, _partDecoDec, _spriteFolder + "Under_construction", _actor, _content, _spriteBatch)
        {
            Initialize();
        }

        public ActionTrapConstruction(ACTION_PRIORITY _priority, int _partDecoIdx, Vector2 _partDecoDec,
           Actor _actor)
           : base(_priority, _partDecoIdx, _partDecoDec, _actor)
        {
            Initialize();
        }

        void Initialize()
        {
            m_trapActionName = TRAP_ACTION.CONSTRUCTION;
            m_durationConstruction = DURATION_CONSTRUCTION;
        }

        public override void ReInit()
        {
            // The full duration is restored before the base reset runs.
            m_durationConstruction = DURATION_CONSTRUCTION;
            base.ReInit();
        }

        #endregion


        public override object Clone(Actor _actor)
        {
            // The sprite, when present, is rebuilt through CLASS_SPR's constructor that takes a
            // sprite. The countdown is set to the full duration rather than copied from this
            // action.
            ActionTrapConstruction vActionClone = new ActionTrapConstruction();
            if (m_sprite != null)
                vActionClone.m_sprite = new CLASS_SPR(m_sprite);

            vActionClone.m_priority = this.m_priority;
            vActionClone.m_actionStarted = this.m_actionStarted;
            // The clone belongs to the actor passed in, not to this action's actor.
            vActionClone.m_actor = _actor;
            vActionClone.m_isNotFallingOnEdges = this.m_isNotFallingOnEdges;
            vActionClone.m_partDecoIdx = this.m_partDecoIdx;
            vActionClone.m_partDecoDec = this.m_partDecoDec;
            vActionClone.m_nbRequiredConseqTrig = this.m_nbRequiredConseqTrig;
            vActionClone.m_nbConsecutiveTriggers = this.m_nbConsecutiveTriggers;
            vActionClone.m_playerActionName = this.m_playerActionName;
            vActionClone.m_isUnderControl = this.m_isUnderControl;
            vActionClone.m_actionComplete = this.m_actionComplete;
            vActionClone.m_durationConstruction = DURATION_CONSTRUCTION;
            vActionClone.m_trapActionName = this.m_trapActionName;

            return vActionClone;
        }

        public override ACTION_PRIORITY CheckEvent(float _elapsed)
        {
            // The countdown is tested before base.CheckEvent runs. With 4 s and frames of 0.016,
            // it reaches zero after 250 updates.
            if(m_durationConstruction <= 0)
            {
                this.Stop();
                return ACTION_PRIORITY.NONE;
            }

            return base.CheckEvent(_elapsed);
        }

        public override void Start()
        {
            m_durationConstruction = DURATION_CONSTRUCTION;
           SFMAGame.AudioBank.PlaySound("PLAYERBUILD", m_actor.AudioEmitter);

            base.Start();
        }

        public override void Stop()
        {
            // Only a build that actually started completes; stopping before Start skips the
            // constructed call, the sound and the effect.
            if(m_actionStarted)
            {
                m_actor.Constructed();
                if (m_actor is ActorTrap)
                {
                    // Turret types 0, 1 and 2 each play their own sound and any other value plays
                    // none; an actor that is not an ActorTrap gets no sound but still gets the
                    // effect.
                    switch (((ActorTrap)m_actor).TypeTurret)
                    {
                        case 0:
                            SFMAGame.AudioBank.PlaySound("ENEMYTOWER", m_actor.AudioEmitter);
                            break;
                        case 1:
                            SFMAGame.AudioBank.PlaySound("TOWERARROW", m_actor.AudioEmitter);
                            break;
                    case 2:
                            SFMAGame.AudioBank.PlaySound("ENEMYSAW", m_actor.AudioEmitter);
                            break;
                    }
                }
                m_actor.PartGroup.Ark_PartStartGenerator(60, m_actor.Position.X, m_actor.Position.Y); // Enemy turret constructed
            }


            base.Stop();
        }

        public override void Update(float _elapsed)
        {
            // The value may go below zero, and CheckEvent treats any value at or below zero as
            // finished.
            m_durationConstruction -= _elapsed;
            m_actor.SetMovement(Vector2.Zero);

            

            base.Update(_elapsed);
        }
        #endregion

    }
}
