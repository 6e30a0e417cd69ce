/*
 * Runs one pass of the player's SHIT action: it plays a sound, calls UseItem, restarts the sprite
 * animation, and holds a grounded actor still while letting an airborne one steer horizontally.
 * Near the end of the animation it emits particle generator 29, offset 30 units per unit of the
 * facing direction's integer value. m_didShitForReal records whether that emission has happened.
 * Stop emits it if the action is cut short, and CheckEvent uses it with the actor's current reward
 * to decide when the action ends.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using GameLibrary.LowLevel;
using HELLYEAH_Shared;


namespace DradaRa.GAME.WorldObjects.Actors.Actions
{
    //------------------------------------------------------------------------------------------
    //
    public class ActionPCShit : ActionPlayer
    {
        /// <summary>
        /// Set once the animation reaches five frames before its stop frame and the particles are
        /// out; Stop, CheckEvent and Update read it so the emission happens exactly once per Start.
        /// </summary>
        private bool m_didShitForReal;
        /// <summary>
        /// Highest sprite frame seen since Start; a current frame below it means the animation
        /// wrapped, which Update treats as the end.
        /// </summary>
        private int m_frmCur;

        //------------------------------------------------------------------------------------------
        //
        public ActionPCShit(HELLYEAH_Shared.ACTION_PRIORITY _priority, int _partDecoIdx, Vector2 _partDecoDec, string _spriteFolder, Actor _actor, ContentManager _content, SpriteBatch _spriteBatch) : base(_priority, _partDecoIdx, _partDecoDec, _spriteFolder + "Shit", _actor, _content, _spriteBatch)
		{
			this.Initialize();
            m_sprite.m_sprFrmLoop = m_sprite.m_sprFrmStop;
        }

        //------------------------------------------------------------------------------------------
        //
        public ActionPCShit(HELLYEAH_Shared.ACTION_PRIORITY _priority, int _partDecoIdx, Vector2 _partDecoDec, Actor _actor) : base(_priority, _partDecoIdx, _partDecoDec, _actor)
		{
			this.Initialize();
        }

        //------------------------------------------------------------------------------------------
        //
        private void Initialize()
		{
			m_playerActionName = Player.PLAYER_ACTION.SHIT;
		}

        //------------------------------------------------------------------------------------------
        //
        public override void Stop()
        {
			// A started action that was interrupted before the emission point still emits its
			// particles here, and the reward is cleared either way.
			if( m_actionStarted )
			{
				if( !m_didShitForReal )
				{
                    SFMAGame.s_partLocal.Ark_PartStartGenerator(29, m_actor.Position.X - (int)m_actor.FacingDirection * 30.0f, m_actor.Position.Y);
				}

				m_actor.ResetReward();

            }
            else if (m_actor.GetCurrentReward() == COLLECTIBLE_REWARD_TYPE.SHIT && m_didShitForReal)
            {
                // Not started, but a previous run already emitted: a leftover SHIT reward is
                // cleared.
                m_actor.ResetReward();
            }

            base.Stop();
        }

        //------------------------------------------------------------------------------------------
        //
        public override void Start()
        {
			if( !m_actionStarted )
			{
				// Everything here runs only on the first Start, so a repeated Start neither
				// replays the sound nor calls UseItem again.
				SFMAGame.AudioBank.PlaySound("PLAYERPOPO", m_actor.AudioEmitter);
				m_didShitForReal = false;
				m_actor.UseItem();

                // Both counters reset together; otherwise a stale m_frmCur above 0 would trip the
                // wrap check in Update on the first frame.
                m_sprite.m_sprFrmCur = 0;
                m_frmCur = 0;
                m_sprite.m_sprAnmOn = true;
            }

			base.Start();
        }

		//------------------------------------------
		//
		public override ACTION_PRIORITY CheckEvent(float _elapsed)
		{
			COLLECTIBLE_REWARD_TYPE l_TypeOnActor = m_actor.GetCurrentReward();
			// A started action whose emission is still pending keeps running even after the reward
			// changes.
			if( l_TypeOnActor != COLLECTIBLE_REWARD_TYPE.SHIT && (!m_actionStarted || m_didShitForReal))
			{
				Stop();
				return ACTION_PRIORITY.NONE;
			}

			return base.CheckEvent(_elapsed);
		}

        //------------------------------------------
        //
        public override void Update(float _elapsed)
        {
			float l_Direction = GameLibrary.LowLevel.CLASS_GAMEPAD.m_gpad.m_gpadButtonsAnalogValue[(int)GAMEPAD_BUTTONS.GPAD_LEFT_ANALOG_X];
			Vector2 l_inputXY;
			l_inputXY.X = l_Direction;
			l_inputXY.Y = 0;

			if (m_frmCur < m_sprite.m_sprFrmCur)
			{
				m_frmCur = m_sprite.m_sprFrmCur;
			}

			// On the ground the actor is held still; in the air only the left stick's X drives
			// movement.
			if (m_actor.IsOnGround)
			{
				m_actor.SetMovement(Vector2.Zero);
			}
            else
            {
				m_actor.SetMovement(l_inputXY);
            }

			// Example: with a stop frame of 20, this fires on the first Update where the frame is
			// 15 or more, and only then.
			if (m_sprite.m_sprFrmCur >= m_sprite.m_sprFrmStop - 5 && !m_didShitForReal)
			{
				m_didShitForReal = true;
                SFMAGame.s_partLocal.Ark_PartStartGenerator(29, m_actor.Position.X - (int)m_actor.FacingDirection * 30.0f, m_actor.Position.Y);
            }

            //Loop stopping condition.
            if ((m_sprite.m_sprFrmCur == m_sprite.m_sprFrmStop) || (m_frmCur > m_sprite.m_sprFrmCur))
            {
               // Ends on the stop frame, or when the frame fell below m_frmCur because the
               // animation wrapped between updates.
               Stop();
            }

            base.Update(_elapsed);
        }
    }
}
