/*
 * A trap action tagged INACTIVE, with its sprite loaded from the given folder plus "Inactive".
 * Each update passes the actor's position to SetDeltaPosition before running the base update.
 * Event checks and start defer to the base. Clone copies the base-state fields and the trap name
 * into an empty instance bound to another actor.
 */
using DradaRa.GAME;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using GameLibrary.LowLevel;
using HELLYEAH_Shared;

namespace DradaRa.GAME.WorldObjects.Actors.Actions
{
    public class ActionTrapInactive : GameAction
    {
        const int TIMER_CHANGE_DIRECTION = 60;

        /// <summary>
        /// Used by Clone to get an instance with no sprite loaded and no Initialize call. Clone
        /// must therefore set the trap name itself.
        /// </summary>
        protected ActionTrapInactive() { }

        public ActionTrapInactive(ACTION_PRIORITY _priority, int _partDecoIdx, Vector2 _partDecoDec, string _spriteFolder,
            Actor _actor, ContentManager _content, SpriteBatch _spriteBatch)
            : base(_priority, _partDecoIdx, _partDecoDec, _spriteFolder + "Inactive", _actor, _content, _spriteBatch)
        {
            Initialize();
        }

        public ActionTrapInactive(ACTION_PRIORITY _priority, int _partDecoIdx, Vector2 _partDecoDec, Actor _actor)
            : base(_priority, _partDecoIdx, _partDecoDec, _actor)
        {
            Initialize();
        }

        private void Initialize()
        {
            m_trapActionName = TRAP_ACTION.INACTIVE;
        }

        public override object Clone(Actor _actor)
        {
            ActionTrapInactive clone = new ActionTrapInactive();

            if (m_sprite != null)
            {
                // The clone gets its own CLASS_SPR constructed from this one, not the same sprite
                // object.
                clone.m_sprite = new CLASS_SPR(m_sprite);
            }

            clone.m_priority = m_priority;
            clone.m_actionStarted = m_actionStarted;

            // The copy is attached to the actor passed in, not this action's actor.
            clone.m_actor = _actor;

            clone.m_isNotFallingOnEdges = m_isNotFallingOnEdges;

            clone.m_partDecoIdx = m_partDecoIdx;
            clone.m_partDecoDec = m_partDecoDec;

            clone.m_nbRequiredConseqTrig = m_nbRequiredConseqTrig;
            clone.m_nbConsecutiveTriggers = m_nbConsecutiveTriggers;

            clone.m_playerActionName = m_playerActionName;

            clone.m_isUnderControl = m_isUnderControl;
            clone.m_actionComplete = m_actionComplete;

            // Needed because the parameterless constructor skips Initialize.
            clone.m_trapActionName = m_trapActionName;

            return clone;

        }

        public override ACTION_PRIORITY CheckEvent(float _elapsed)
        {
            return base.CheckEvent(_elapsed);
        }

        public override void Start()
        {
            base.Start();
        }

        public override void Update(float _elapsed)
        {
            // The actor's current position goes to SetDeltaPosition before the base update runs.
            m_actor.SetDeltaPosition(m_actor.Position);
            base.Update(_elapsed);
        }
    }
}
