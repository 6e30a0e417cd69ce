/*
 * An enemy action tagged FLY, with its sprite loaded from the given folder plus "Fly". On each
 * update it passes the actor's current position to SetDeltaPosition and then runs the base
 * GameAction update. Event checks and start go straight to the base class. Clone builds a bare
 * instance and copies the base-state fields into it one by one, attaching the copy to a
 * caller-supplied actor.
 */
using DradaRa.GAME;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using GameLibrary.LowLevel;
using HELLYEAH_Shared;

namespace DradaRa.GAME.WorldObjects.Actors.Actions
{
    public class ActionFly : GameAction
    {
        const int TIMER_CHANGE_DIRECTION = 60;
        int m_timerChangeDir;
        Vector2 m_direction;

        Vector2 m_originalPosition = Vector2.Zero;

        /// <summary>
        /// Used by Clone to get an empty instance; it loads no sprite and skips Initialize, so
        /// every field Clone needs must be assigned there.
        /// </summary>
        protected ActionFly() { }

        public ActionFly(ACTION_PRIORITY _priority, int _partDecoIdx, Vector2 _partDecoDec, string _spriteFolder,
            Actor _actor, ContentManager _content, SpriteBatch _spriteBatch)
            : base(_priority, _partDecoIdx, _partDecoDec, _spriteFolder + "Fly", _actor, _content, _spriteBatch)
        {
            Initialize();
        }

        public ActionFly(ACTION_PRIORITY _priority, int _partDecoIdx, Vector2 _partDecoDec, Actor _actor)
            : base(_priority, _partDecoIdx, _partDecoDec, _actor)
        {
            Initialize();
        }

        private void Initialize()
        {
            m_enemyActionName = ENEMY_ACTION.FLY;
        }

        public override object Clone(Actor _actor)
        {
            ActionFly clone = new ActionFly();

            if (m_sprite != null)
            {
                // The clone gets a new CLASS_SPR built from this one, not a reference to the same
                // sprite object.
                clone.m_sprite = new CLASS_SPR(m_sprite);
            }

            clone.m_priority = m_priority;
            clone.m_actionStarted = m_actionStarted;

            // The copy is bound to the actor passed in, not to this action's actor, so one
            // configured action can be replicated onto another actor.
            clone.m_actor = _actor;

            clone.m_isNotFallingOnEdges = m_isNotFallingOnEdges;

            clone.m_partDecoIdx = m_partDecoIdx;
            clone.m_partDecoDec = m_partDecoDec;

            clone.m_nbRequiredConseqTrig = m_nbRequiredConseqTrig;
            clone.m_nbConsecutiveTriggers = m_nbConsecutiveTriggers;

            // The action names must be copied explicitly because the parameterless constructor
            // never runs Initialize.
            clone.m_enemyActionName = m_enemyActionName;
            clone.m_playerActionName = m_playerActionName;

            clone.m_isUnderControl = m_isUnderControl;
            clone.m_actionComplete = m_actionComplete;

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
            // The actor's current position is handed to SetDeltaPosition before the base update
            // runs.
            m_actor.SetDeltaPosition(m_actor.Position);
            base.Update(_elapsed);
        }
    }
}
