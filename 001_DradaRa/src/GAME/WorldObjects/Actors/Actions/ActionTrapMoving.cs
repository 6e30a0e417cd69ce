/*
 * Moves a trap actor sideways, starting in its facing direction and reversing whenever its
 * velocity is zero. The constructors set the trap flags through Initialize. Clone copies the
 * fields into a new instance bound to another actor. Update adjusts the movement before passing
 * control to the base action.
 */
using GameLibrary.LowLevel;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using DradaRa.GAME.WorldObjects.Actors;
using HELLYEAH_Shared;

namespace DradaRa.GAME.WorldObjects.Actors.Actions
{
    public class ActionTrapMoving : GameAction
    {
        /// <summary>
        /// Used by Clone, which then sets every field itself.
        /// </summary>
        protected ActionTrapMoving() : base()
        {
        }
        
         public ActionTrapMoving(ACTION_PRIORITY _priority, int _partDecoIdx, Vector2 _partDecoDec, string _spriteFolder, Actor _actor, ContentManager _content, SpriteBatch _spriteBatch)
            : base(_priority, _partDecoIdx, _partDecoDec, _spriteFolder + "Moving", _actor, _content, _spriteBatch)
        {
            Initialize();
        }

        public ActionTrapMoving(ACTION_PRIORITY _priority, int _partDecoIdx, Vector2 _partDecoDec, Actor _actor)
            : base(_priority, _partDecoIdx, _partDecoDec, _actor)
        {
            Initialize();
        }

        private void Initialize()
        {
            m_isNotFallingOnEdges = true;
            m_trapActionName = TRAP_ACTION.MOVING;
        }

       public override object Clone(Actor _actor)
        {
            ActionTrapMoving actionTrapMove = new ActionTrapMoving();  
            
            // The clone gets its own CLASS_SPR built from the source sprite; a null sprite stays
            // null.
            if (this.m_sprite != null) actionTrapMove.m_sprite = new CLASS_SPR(this.m_sprite);
            actionTrapMove.m_priority = this.m_priority;
			actionTrapMove.m_actionStarted = this.m_actionStarted;
            // The clone is bound to the given actor, not the source's actor.
            actionTrapMove.m_actor = _actor;
			actionTrapMove.m_isNotFallingOnEdges = this.m_isNotFallingOnEdges;
            actionTrapMove.m_partDecoIdx = this.m_partDecoIdx;
            actionTrapMove.m_partDecoDec = this.m_partDecoDec;
            actionTrapMove.m_nbRequiredConseqTrig = this.m_nbRequiredConseqTrig;
            actionTrapMove.m_nbConsecutiveTriggers = this.m_nbConsecutiveTriggers;
            actionTrapMove.m_playerActionName = this.m_playerActionName;
            actionTrapMove.m_isUnderControl = this.m_isUnderControl;
            actionTrapMove.m_actionComplete = this.m_actionComplete;
            actionTrapMove.m_trapActionName = this.m_trapActionName;
            

            return actionTrapMove;
        }

        public override ACTION_PRIORITY CheckEvent(float _elapsed)
        {
            return base.CheckEvent(_elapsed);
        }

        public override void Start()
        {
            base.Start();
            // X is the facing direction cast to int, so a facing value of -1 starts leftward at
            // unit speed; Y is 0.
            m_actor.SetMovement(new Vector2((float)(1 * (int)m_actor.FacingDirection),0f));
        }

        public override void Update(float _elapsed)
        {
            // A dead actor's movement is left unchanged, but base Update still runs.
            if (m_actor.Life > 0)
            {
                // Zero velocity flips X: (1,0) becomes (-1,0), and an X of 0 is first set to 1 so
                // it becomes -1.
                if (m_actor.Velocity == Vector2.Zero)
                {
                    Vector2 movement = m_actor.GetMovement();

                    if (movement.X == 0.0f)
                        movement.X = (float)(1.0f);
                 
                    movement.X = movement.X * -1;
                    this.m_actor.SetMovement(movement);
                }
                else
                {
                    // Otherwise the current movement is applied again, unchanged.
                    this.m_actor.SetMovement(this.m_actor.GetMovement());
                }
            }
            base.Update(_elapsed);
        }
    }
}
