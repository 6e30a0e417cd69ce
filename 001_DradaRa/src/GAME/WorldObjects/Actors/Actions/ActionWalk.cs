/*
 * Walking action that moves the actor along its facing direction and reverses it whenever its
 * velocity is zero while alive. Clone builds a copy bound to another actor through the
 * parameterless constructor.
 */
using HELLYEAH_Shared;

using GameLibrary;
using GameLibrary.LowLevel;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Audio;


namespace DradaRa.GAME.WorldObjects.Actors.Actions
{
	public class ActionWalk : GameAction
	{
		// ------------------------------------------------------------------

		// METHODS

		#region Constructor/Destructor

		protected ActionWalk()
		{}

		public ActionWalk(	ACTION_PRIORITY _priority,
							int _partDecoIdx,
							Vector2 _partDecoDec,
                            string _spriteFolder,
                            Actor _actor,
                            ContentManager _content,
                            SpriteBatch _spriteBatch)
            :base(_priority, _partDecoIdx, _partDecoDec, (_spriteFolder + "Walk"), _actor, _content, _spriteBatch)
		{
			Initialize();
		}

        public ActionWalk(	ACTION_PRIORITY _priority,
							int _partDecoIdx,
							Vector2 _partDecoDec,
                            Actor _actor)
            :base(_priority, _partDecoIdx, _partDecoDec, _actor)
		{
			Initialize();
		}

		private void		Initialize()
		{
			m_enemyActionName = default(ENEMY_ACTION);
		}

		#endregion

		public override ACTION_PRIORITY CheckEvent(float _elapsed)
		{
			return base.CheckEvent(_elapsed);
		}

		public override object	Clone(Actor _actor)
		{
			// Uses the protected constructor, so Initialize does not run and the copy's state
			// comes only from the assignments below.
			ActionWalk	retVal				= new ActionWalk();

			// The sprite is rebuilt from this one only when present; an action without a sprite
			// yields a copy with a null sprite.
			if(m_sprite != null)
				retVal.m_sprite				= new CLASS_SPR(m_sprite);

			retVal.m_priority				= m_priority;
			retVal.m_actionStarted			= m_actionStarted;
			retVal.m_actor					= _actor;
			retVal.m_isNotFallingOnEdges	= m_isNotFallingOnEdges;
			retVal.m_partDecoIdx			= m_partDecoIdx;
			retVal.m_partDecoDec			= m_partDecoDec;
			retVal.m_nbRequiredConseqTrig	= m_nbRequiredConseqTrig;
			retVal.m_nbConsecutiveTriggers	= m_nbConsecutiveTriggers;
			retVal.m_playerActionName		= m_playerActionName;
			retVal.m_isUnderControl			= m_isUnderControl;
			retVal.m_actionComplete			= m_actionComplete;

			return retVal;
		}

		public override void	Start()
		{
			base.Start();
			// FacingDirection is cast to int and used as the X sign, e.g. a value of -1 gives
			// movement (-1, 0).
			m_actor.SetMovement(new Vector2(1.0f * (int)m_actor.FacingDirection, 0.0f));
		}

		public override void	Update(float _elapsed)
		{
			if(m_actor.Life > 0)
			{
				// Zero velocity while alive flips the X movement, e.g. (1, 0) becomes (-1, 0);
				// otherwise the current movement is reapplied unchanged.
				if(m_actor.Velocity == Vector2.Zero)
				{
					Vector2 dirForce	= m_actor.GetMovement();
					dirForce.X			= dirForce.X * -1.0f;
					m_actor.SetMovement(dirForce);
				}
				else
				{
					m_actor.SetMovement(m_actor.GetMovement());
				}
			}
			base.Update(_elapsed);
		}
	}
}
