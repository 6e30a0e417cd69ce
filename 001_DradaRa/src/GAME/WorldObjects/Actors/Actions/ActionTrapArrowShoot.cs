/*
 * A trap action that fires once the trap actor's current action has been TRAP_SHOOT_PLAYER for
 * more than TIMER_BEFORE_SHOOT seconds of polling. CheckEvent counts the timer down only while
 * that holds, and it reports the action's priority once the timer goes below zero or the action is
 * running. Start starts particle generator 104 at the trap's position and rewinds the animation.
 * Update stops the action at the sprite's stop frame and sets the delta position each frame. Stop
 * refills the timer after a shot that had started. Clone makes a copy of the action for another
 * actor.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using GameLibrary.LowLevel;
using HELLYEAH_Shared;
using RalteRel.LowLevel;
using DradaRa.GAME.WorldObjects.Actors;
using DradaRa.GAME.WorldObjects.Actors.Enemies;

namespace DradaRa.GAME.WorldObjects.Actors.Actions
{
    public class ActionTrapArrowShoot : GameAction
    {
        /// <summary>
        /// Seconds left before the trap may fire. It is filled to TIMER_BEFORE_SHOOT by Initialize,
        /// by Clone and by Stop after a started shot, and it is lowered only in CheckEvent.
        /// </summary>
        private float m_timerBeforeShoot;
        private const float TIMER_BEFORE_SHOOT = 2.0f;
        //--------------------------------------------------------------------
        //--------------------------------------------------------------------
        //--------------------------------------------------------------------
        protected ActionTrapArrowShoot()
            : base()
        { }

        //--------------------------------------------------------------------
        //--------------------------------------------------------------------
        //--------------------------------------------------------------------
        public ActionTrapArrowShoot(ACTION_PRIORITY _priority, int _partDecoIdx, Vector2 _partDecoDec,
            string _spriteFolder, Actor _actor,  ContentManager _content, SpriteBatch _spriteBatch)
            : base(_priority, _partDecoIdx, _partDecoDec, _spriteFolder + "Shoot", _actor, _content, _spriteBatch)
        {
            Initialize();
        }

        //--------------------------------------------------------------------
        //--------------------------------------------------------------------
        //--------------------------------------------------------------------
        public ActionTrapArrowShoot(ACTION_PRIORITY _priority, int _partDecoIdx, Vector2 _partDecoDec, Actor _actor)
            : base(_priority, _partDecoIdx, _partDecoDec, _actor)
        {
            Initialize();
        }

        //--------------------------------------------------------------------
        //--------------------------------------------------------------------
        //--------------------------------------------------------------------
        private void Initialize()
        {
            // Names the action as the trap's SHOOT and fills the countdown.
            m_trapActionName = TRAP_ACTION.SHOOT;
            m_timerBeforeShoot = TIMER_BEFORE_SHOOT;
        }

        //--------------------------------------------------------------------
        //--------------------------------------------------------------------
        //--------------------------------------------------------------------
        public override object Clone(Actor _actor)
        {
            // Built through the protected constructor, so Initialize does not run and Clone copies
            // each field below by hand.
            ActionTrapArrowShoot cloned = new ActionTrapArrowShoot();

            // The clone gets its own CLASS_SPR instance built from this one instead of sharing the
            // same reference. A spriteless source leaves the clone's sprite null.
            if (m_sprite != null)
                cloned.m_sprite = new CLASS_SPR(m_sprite);

            cloned.m_priority = m_priority;
            cloned.m_actionStarted = m_actionStarted;
            // The clone drives the actor passed in, not the source's actor.
            cloned.m_actor = _actor;

            cloned.m_isNotFallingOnEdges = m_isNotFallingOnEdges;
            cloned.m_partDecoIdx = m_partDecoIdx;
            cloned.m_partDecoDec = m_partDecoDec;
            cloned.m_nbRequiredConseqTrig = m_nbRequiredConseqTrig;
            cloned.m_nbConsecutiveTriggers = m_nbConsecutiveTriggers;
            cloned.m_playerActionName = m_playerActionName;
            cloned.m_isUnderControl = m_isUnderControl;
            cloned.m_actionComplete = m_actionComplete;

            // The timer is refilled instead of copied, so a clone starts with the full 2 seconds
            // even if the source was mid-countdown. m_actionStarted, by contrast, is copied as is.
            cloned.m_timerBeforeShoot = TIMER_BEFORE_SHOOT;
       

            cloned.m_trapActionName = m_trapActionName;

            return cloned;
        }

        #region Update and Draw

        //--------------------------------------------------------------------
        //--------------------------------------------------------------------
        //--------------------------------------------------------------------
        public override ACTION_PRIORITY CheckEvent(float _elapsed)
        {   
            // Once the shot has started, every poll keeps reporting the priority, whatever the
            // timer says.
            if (m_actionStarted)
                return base.CheckEvent(_elapsed);

            // The null check covers an actor with no current action. Any other current action
            // pauses the countdown without refilling it.
            if (m_actor.ActionCur != null && m_actor.ActionCur.TrapActionName == TRAP_ACTION.TRAP_SHOOT_PLAYER)
            {
                // Example: at 0.5 s per poll, four polls bring the timer to exactly 0.0, which is
                // not below zero. The fifth poll reaches -0.5 and fires.
                m_timerBeforeShoot -= _elapsed;
                if (m_timerBeforeShoot < 0.0f)
                    return base.CheckEvent(_elapsed);
            }

            // Unlike the player actions, a poll that does not fire returns NONE without calling
            // Stop, so the timer keeps its remaining value.
            return ACTION_PRIORITY.NONE;
        }

        //--------------------------------------------------------------------
        //--------------------------------------------------------------------
        //--------------------------------------------------------------------
        public override void Start()
        {
            // Reads arrow upgrade levels 2 and then 1. Each branch starts particle generator 104
            // at the trap's position. The array needs at least three entries.
            if (GameMain.ProgressionUpgradesData.m_upgradeArrow[2])
                SFMAGame.s_partLocal.Ark_PartStartGenerator(104, m_actor.Position.X, m_actor.Position.Y);
            else if (GameMain.ProgressionUpgradesData.m_upgradeArrow[1])
                SFMAGame.s_partLocal.Ark_PartStartGenerator(104, m_actor.Position.X, m_actor.Position.Y);
            else
                SFMAGame.s_partLocal.Ark_PartStartGenerator(104, m_actor.Position.X, m_actor.Position.Y);

            // The animation is switched on and rewound before base.Start installs this sprite on
            // the actor.
            m_sprite.m_sprAnmOn = true;
            m_sprite.m_sprFrmCur = 0;

            base.Start();
        }

        //--------------------------------------------------------------------
        //--------------------------------------------------------------------
        //--------------------------------------------------------------------
        public override void Stop()
        {
            // Only a shot that had started refills the timer for the next countdown.
            if (m_actionStarted)
                m_timerBeforeShoot = TIMER_BEFORE_SHOOT;
            
            base.Stop();
        }

        //--------------------------------------------------------------------
        //--------------------------------------------------------------------
        //--------------------------------------------------------------------
        public override void Update(float _elapsed)
        {
            // Stop if all frames played
            if (m_sprite.m_sprFrmCur == m_sprite.m_sprFrmStop)
                Stop();

            // Set delta pos default
            m_actor.SetDeltaPosition(m_actor.Position);

            // Stop runs before the delta position is set, so the final frame still sets it.
            // GameAction.Update has an empty body.
            base.Update(_elapsed);
        }

        #endregion

    }
}
