/*
 * Warning action for a trap actor whose current action is the TELEPORT trap action. While that
 * holds, a 15.0 countdown runs down, faster with higher arrow upgrades, and once it drops below
 * zero the base class is asked for this action's priority; before that each check calls Stop and
 * returns MINIMUM. Once started, the base class alone decides, and Stop then restores the full
 * countdown. While running, the actor is held at its current position.
 */
using GameLibrary.LowLevel;
using HELLYEAH_Shared;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using RalteRel.LowLevel;
using DradaRa.GAME.WorldObjects.Actors.Player;

namespace DradaRa.GAME.WorldObjects.Actors.Actions
{
    public class ActionTrapWarning : GameAction
    {
        const float TIMER_BEFORE_WARNING = 15.0f;

        private float   m_timerBeforeWarning;

        /// <summary>
        /// Used by Clone, which fills every field itself; Initialize is not run here.
        /// </summary>
        protected ActionTrapWarning()
        {

        }

        public ActionTrapWarning(ACTION_PRIORITY _priority, int _partDecoIdx, Vector2 _partDecoDec, string _spriteFolder, Actor _actor, ContentManager _content, SpriteBatch _spriteBatch)
            : base(_priority, _partDecoIdx, _partDecoDec, _spriteFolder + "Warning", _actor, _content, _spriteBatch)
        {
            Initialize();
        }

        public ActionTrapWarning(ACTION_PRIORITY _priority, int _partDecoIdx, Vector2 _partDecoDec, Actor _actor)
            : base(_priority, _partDecoIdx, _partDecoDec, _actor)
        {
            Initialize();
        }

        private void Initialize()
        {
            m_trapActionName = TRAP_ACTION.WARNING;
            m_timerBeforeWarning = TIMER_BEFORE_WARNING;
        }

        /// <summary>
        /// Copies the base action state and the trap name onto a new instance bound to _actor,
        /// duplicating the sprite through CLASS_SPR's copy constructor when one exists. The
        /// countdown is restarted at 15.0 rather than copied, so a clone of a half-elapsed warning
        /// waits the full time.
        /// </summary>
        public override object Clone(Actor _actor)
        {
            ActionTrapWarning tmGameAction = new ActionTrapWarning();

            if (m_sprite != null)
            {
                tmGameAction.m_sprite = new CLASS_SPR(m_sprite);
            }

            tmGameAction.m_priority = m_priority;
            tmGameAction.m_actionStarted = m_actionStarted;
            tmGameAction.m_actor = _actor;
            tmGameAction.m_isNotFallingOnEdges = m_isNotFallingOnEdges;
            tmGameAction.m_partDecoIdx = m_partDecoIdx;
            tmGameAction.m_partDecoDec = m_partDecoDec;
            tmGameAction.m_nbRequiredConseqTrig = m_nbRequiredConseqTrig;
            tmGameAction.m_nbConsecutiveTriggers = m_nbConsecutiveTriggers;
            tmGameAction.m_playerActionName = m_playerActionName;
            tmGameAction.m_isUnderControl = m_isUnderControl;
            tmGameAction.m_actionComplete = m_actionComplete;
            tmGameAction.m_timerBeforeWarning = TIMER_BEFORE_WARNING;
            tmGameAction.m_trapActionName = m_trapActionName;
            return (tmGameAction);
        }

        public override ACTION_PRIORITY CheckEvent(float _elapsed)
        {
            if (m_actionStarted == true)
            {
                return (base.CheckEvent(_elapsed));
            }
            else
            {
                if (m_actor.ActionCur != null && m_actor.ActionCur.TrapActionName == TRAP_ACTION.TELEPORT)
                {
                    // Rate scales with the arrow upgrade: value 0 counts at 1.0×, value 2 at 1.6×.
                    // Example: with value 1 and 0.1 elapsed per check, the timer loses 0.13 each
                    // time and drops below zero after 116 checks.
                    m_timerBeforeWarning -= _elapsed * (1.0f + GameMain.ProgressionUpgradesData.m_upgradeArrowValue * 0.3f);
                    if (m_timerBeforeWarning < 0.0f)
                    {
                        return (base.CheckEvent(_elapsed));
                    }
                }

                // Stop does not reset the timer here because the action has not started, so a
                // partial countdown is kept, even across checks where the current action is not
                // TELEPORT.
                Stop();
                return (ACTION_PRIORITY.MINIMUM);
            }
        }

        public override void Stop()
        {
            if (m_actionStarted == true)
            {
                // Only a warning that actually started gets its full countdown back.
                m_timerBeforeWarning = TIMER_BEFORE_WARNING;
            }
            base.Stop();
        }

        public override void Start()
        {
            base.Start();
        }

        public override void Update(float _elapsed)
        {
            /* Stay on earth so don't apply the speed */
            m_actor.SetDeltaPosition(m_actor.Position);

            base.Update(_elapsed);
        }
    }
}
