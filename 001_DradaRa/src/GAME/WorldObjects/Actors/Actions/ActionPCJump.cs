/*
 * Runs the player's jump from the gamepad state in CLASS_GAMEPAD. CheckEvent lets the action run
 * when jump status is 0 and a press is held or buffered, and keeps a press that could not start a
 * jump for a short time. Start plays the sound, resets counters and launches the actor. Update
 * keeps the jump going while an input is held or the minimum time remains, and otherwise calls
 * Stop, which cuts vertical speed to a third so an early release gives a lower jump.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using HELLYEAH_Shared;
using DradaRa.GAME.WorldObjects.Actors;
using GameLibrary.LowLevel;
using GameLibrary;

namespace DradaRa.GAME.WorldObjects.Actors.Actions
{
    public class ActionPCJump : ActionPlayer
    {
        #region CONST
        private TimeSpan MaxJumpTime = TimeSpan.FromMilliseconds(250);
        private TimeSpan MinJumpTime = TimeSpan.FromMilliseconds(33);
        /// <summary>
        /// 15 * 25 ms gives a 375 ms window, stored in seconds when a press arrives that cannot
        /// start a jump.
        /// </summary>
        private TimeSpan JumpMemory = TimeSpan.FromMilliseconds(15 * 25);
        private const float JumpControlPower = 0.75f;
        #endregion

        private bool m_wasJumping;

        private float m_jumpTime;
        private float m_minimalJumpTime;
        private float m_iJpTime;

        private float m_timeKeepingJumpInput;

        public ActionPCJump(ACTION_PRIORITY _priority, int _partDecoIdx, Vector2 _partDecoDec, string _spriteFolder, Actor _actor,
                            ContentManager _content, SpriteBatch _spriteBatch)
            : base(_priority, _partDecoIdx, _partDecoDec, _spriteFolder + "Jump", _actor, _content, _spriteBatch)
        {
            Initialize();
        }

        public ActionPCJump(ACTION_PRIORITY _priority, int _partDecoIdx, Vector2 _partDecoDec, Actor _actor)
            : base(_priority, _partDecoIdx, _partDecoDec, _actor)
        {
            Initialize();
        }

        private void Initialize()
        {
            m_playerActionName = Player.PLAYER_ACTION.JUMP;
        }

        public override void Start()
        {
            m_idxSound = SFMAGame.AudioBank.PlaySound("JUMP", m_actor.AudioEmitter);

            m_sprite.m_sprFrmCur = 0;

            m_wasJumping = false;
            m_jumpTime = 0;
            m_minimalJumpTime = (float)MinJumpTime.TotalSeconds;

            m_actor.ResetVelocity();
            m_actor.UpdateJumpCounter();

            m_actor.StartJump();
            // Horizontal speed scales with the analog value at index 39 while vertical speed is
            // fixed, so an analog value of 0.5 gives a velocity of (1000, -1700).
            m_actor.SetVelocity(new Vector2(CLASS_GAMEPAD.m_gpad.m_gpadButtonsAnalogValue[39] * 2000.0f, -1700.0f));

            base.Start();
        }

        public override void Stop()
        {
            // Damping applies only if the action started and the actor is still jumping; a Y
            // velocity of -1200 becomes -400.
            if (m_actionStarted && m_actor.JumpStarted())
            {
                m_actor.SetVelocity(new Vector2(m_actor.Velocity.X, m_actor.Velocity.Y / 3.0f));
            }

            base.Stop();
        }

        public override ACTION_PRIORITY CheckEvent(float _elapsed)
        {
            // The buffer counts down in elapsed time divided by SpeedFactor, whereas Update counts
            // m_minimalJumpTime down with raw elapsed.
            m_timeKeepingJumpInput -= _elapsed / SFMAGame.SpeedFactor;

            bool jumpInput_keyOrButtonPressed = ((int)CLASS_GAMEPAD.m_gpad.m_gpadButtons[26] & 1) != 0;

            // && binds tighter than ||, so a started action always continues, and a new one needs
            // a press or live buffer together with jump status 0.
            if (m_actionStarted || (jumpInput_keyOrButtonPressed || m_timeKeepingJumpInput > 0) && m_actor.GetJumpStatus() == 0)
            {
                return base.CheckEvent(_elapsed);
            }

            if (jumpInput_keyOrButtonPressed)
            {
                m_timeKeepingJumpInput = (float)JumpMemory.TotalSeconds;
            }

            Stop();
            return ACTION_PRIORITY.NONE;
        }

        bool HandleInput()
        {
            // Either button not UP keeps the jump going, as does remaining minimum time, so even a
            // tap lasts at least 33 ms.
            if(CLASS_GAMEPAD.m_gpad.m_gpadButtons[26] != GAMEPAD_STATE.UP
              || CLASS_GAMEPAD.m_gpad.m_gpadButtons[27] != GAMEPAD_STATE.UP
              || m_minimalJumpTime > 0)
            {
                return true;
            }

            return false;
        }

        public override void Update(float _elapsed)
        {
            Vector2 directionalMovement = Vector2.Zero;

            directionalMovement.X = CLASS_GAMEPAD.m_gpad.m_gpadButtonsAnalogValue[39];

            if (m_actor.JumpStarted() && HandleInput())
            {
                m_minimalJumpTime -= _elapsed;
            }
            else
            {
                m_jumpTime = 0;
                Stop();
            }

            m_actor.SetMovement(directionalMovement);
        }
    }
}
