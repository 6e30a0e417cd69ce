/*
 * Player death action. On start it halts shots, music and speed effects, slows the game to a fixed
 * factor and shakes the camera. Each update then pins the player in place and starts game over
 * once the death animation reaches its loop frame; the action stops itself if the actor's life is
 * above zero.
 */
using HELLYEAH_Shared;

using GameLibrary;
using GameLibrary.LowLevel;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;



namespace DradaRa.GAME.WorldObjects.Actors.Actions
{
	public class ActionPCDie : ActionPlayer
	{
		// ------------------------------------------------------------------

		// MEMBERS
		private		bool					m_hasRespawned;

		// ------------------------------------------------------------------

		// METHODS
		#region Constructor/Destructor

		public ActionPCDie( ACTION_PRIORITY _priority,
							int _partDecoIdx,
							Vector2 _partDecoDec,
							string _spriteFolder,
							Actor _actor,
							ContentManager _content,
							SpriteBatch _spriteBatch)
			: base( _priority, _partDecoIdx,_partDecoDec, (_spriteFolder + "Die"), _actor, _content, _spriteBatch )
		{
			Initialize();
		}

		public ActionPCDie( ACTION_PRIORITY _priority,
							int _partDecoIdx,
							Vector2 _partDecoDec,
							Actor _actor)
			: base( _priority, _partDecoIdx, _partDecoDec, _actor )
		{
			Initialize();
		}

		private void	Initialize()
		{
			// The loop frame is the last frame index, e.g. 7 for 8 frames, which is the frame
			// Update waits for.
			m_sprite.m_sprFrmLoop		= (short)(m_sprite.m_sprFrmNb - 1);
			m_playerActionName			= Player.PLAYER_ACTION.DIE;
		}

		#endregion

		/// <summary>
		/// Only a dead actor lets the base class decide priority; an actor whose life is above zero
		/// stops this action and reports NONE.
		/// </summary>
		public override ACTION_PRIORITY CheckEvent(float _elapsed)
		{
			if(m_actor.Life <= 0)
				return base.CheckEvent(_elapsed);
			else
			{
				Stop();
				return ACTION_PRIORITY.NONE;
			}
		}

		public override void	Stop()
		{
			// Flip is restored only when Start ran, since Start is where it was set to false.
			if(m_actionStarted)
			{
				m_actor.SetFlip(true);
			}

			base.Stop();
		}

		public override void	Start()
		{
			SFMAGame.AudioBank.PlaySound("PLAYERDEAD", m_actor.AudioEmitter);

			SFMAGame.AudioBank.PlaySong("MUSIC_ZERO");
            SFMAGame.ReInitSlowmo();
			// Speed is reset before being forced to 0.45, so the forced value is the one that
			// stays.
			SFMAGame.ResetSpeedFactor();
			//	Stop all shots
			m_actor.TheWorld.StopShots();

			GameMain.SetUpdateSpritesOnly(true);
			SFMAGame.ForceSpeedFactor(0.45f);

			m_actor.ResetVelocity();
			m_actor.SetFlip(false);
			//	Camera shaking
			if(SFMAGame.Camera.m_camEftShakeOn == false)
				SFMAGame.Camera.SetEftShake(5.0f, 10.0f, 10.0f, 2.0f);

			// Override
			base.Start();
		}

		public override void	Update(float _elapsed)
		{
			m_actor.SetMovement(Vector2.Zero);
			if(m_sprite.m_sprFrmCur == m_sprite.m_sprFrmLoop)
			{
				// Called on every update while the current frame equals the loop frame.
				m_actor.TheWorld.StartGameOver();
			}
		}
	}
}
