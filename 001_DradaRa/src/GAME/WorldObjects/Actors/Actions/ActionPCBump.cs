/*
 * A player bounce action. Init launches the actor upward at -1700 when A is held (and logs a high
 * jump), or at -1270 otherwise. Start runs Init, and CheckEvent runs it again whenever the actor
 * is bumped while this action is active. Update adds an upward movement term that decays to zero
 * over 0.25 s and then stops the action. The previous or next page buttons can end the bounce
 * early. CheckEvent stops the action when it has not started and no bump happened.
 */
using DradaRa.GAME;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using GameLibrary.LowLevel;
using HELLYEAH_Shared;
using DradaRa.GAME.WorldObjects.Actors;
using DradaRa.GAME.WorldObjects.Actors.Player;

namespace DradaRa.GAME.WorldObjects.Actors.Actions
{
    public class ActionPCBump : ActionPlayer
    {
        /// <summary>
        /// Both spans are 250 ms. MaxJumpTime bounds the upward-movement window; MinJumpTime is how
        /// long the early-cancel buttons are ignored.
        /// </summary>
        System.TimeSpan MaxJumpTime = new System.TimeSpan(0, 0, 0, 0, 250);
        System.TimeSpan MinJumpTime = new System.TimeSpan(0, 0, 0, 0, 250);

        /// <summary>
        /// Exponent of the decay curve used in Update.
        /// </summary>
        const float JumpControlPower = 0.75f;

        bool m_wasJumping;
        float m_jumpTime;
        float m_minimalJumpTime;

        public ActionPCBump(ACTION_PRIORITY _priority, int _partDecoIdx, Vector2 _partDecoDec, string _spriteFolder,
            Actor _actor, ContentManager _content, SpriteBatch _spriteBatch)
            : base(_priority, _partDecoIdx, _partDecoDec, _spriteFolder + "Bump", _actor, _content, _spriteBatch)
        {
            Initialize();
        }

        public ActionPCBump(ACTION_PRIORITY _priority, int _partDecoIdx, Vector2 _partDecoDec, Actor _actor)
            : base(_priority, _partDecoIdx, _partDecoDec, _actor)
        {
            Initialize();
        }

        private void Initialize()
        {
            m_playerActionName = PLAYER_ACTION.BUMP;
        }

        /// <summary>
        /// Resets the timers and applies the launch velocity. It runs on Start and again on each
        /// repeated bump, so every bump restarts the full window.
        /// </summary>
        void Init()
        {
            m_wasJumping = false;
            m_jumpTime = 0;

            m_minimalJumpTime = (float)MinJumpTime.TotalSeconds;

            // Any A-button state other than UP counts as held and selects the stronger launch.
            if (CLASS_GAMEPAD.m_gpad.m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_A] != GAMEPAD_STATE.UP)
            {
                GameMain.MissionManager.Log.NbHighJumps++;

                m_actor.SetVelocity(new Vector2(0, -1700f));
            }
            else
            {
                m_actor.SetVelocity(new Vector2(0, -1270f));
            }
        }

        public override void Start()
        {
            m_sprite.m_sprFrmCur = 0;

            // When the bounce follows a fall, the frame index is copied from the actor's current
            // sprite instead of restarting at 0.
            if (m_actor.ActionCur.PlayerActionName == PLAYER_ACTION.FALL)
            {
                m_sprite.m_sprFrmCur = m_actor.Sprite.m_sprFrmCur;
            }

            Init();

            base.Start();
        }

        public override ACTION_PRIORITY CheckEvent(float _elapsed)
        {
            if (m_actor.WasBumped)
            {
                // Velocity is cleared and the jump counter updated before Init sets the fresh
                // launch velocity.
                m_actor.ResetVelocity();
                m_actor.UpdateJumpCounter();
                Init();
            }

            if (m_actionStarted || m_actor.WasBumped) return base.CheckEvent(_elapsed);
            else
            {
                Stop();

                return ACTION_PRIORITY.NONE;
            }
        }

        public override void Update(float _elapsed)
        {
            Vector2 v = Vector2.Zero;
            v.X = CLASS_GAMEPAD.m_gpad.m_gpadButtonsAnalogValue[(int)GAMEPAD_BUTTONS.GPAD_LEFT_ANALOG_X];

            // The last clause holds only on the first Update after Init, before m_minimalJumpTime
            // is first decremented. This makes the timer start even if the actor is not on the
            // ground.
            if (((!m_wasJumping && m_actor.IsOnGround) || m_jumpTime > 0.0f) ||
                m_minimalJumpTime == (float)MinJumpTime.TotalSeconds)
            {
                m_jumpTime += _elapsed;
            }

            if (0.0f < m_jumpTime && m_jumpTime <= (float)MaxJumpTime.TotalSeconds)
            {
                // Example: at m_jumpTime = 0.125 the ratio is 0.5, and 0.5^0.75 ≈ 0.595, so Y ≈ (1
                // - 0.595) * -3.15 ≈ -1.28. Y reaches 0 at 0.25 s.
                v.Y = (1.0f - (float)System.Math.Pow((m_jumpTime / MaxJumpTime.TotalSeconds), JumpControlPower)) * -3.15f;
            }
            else
            {
                // A timer at zero or past 0.25 s resets to 0 and ends the action.
                m_jumpTime = 0.0f;
                Stop();
            }

            // This countdown drives both the first-frame test above and the early-cancel lockout
            // below.
            m_minimalJumpTime -= _elapsed;

            m_actor.SetMovement(v);

            if (((int)CLASS_GAMEPAD.m_gpad.m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_MENU_PREV_PAGE] & 1) != 0 ||
                ((int)CLASS_GAMEPAD.m_gpad.m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_MENU_NEXT_PAGE] & 1) != 0)
            {
                // Pressing previous or next page ends the bounce early, but only after the 0.25 s
                // minimum has run out.
                if (m_minimalJumpTime <= 0.0f)
                {
                    m_jumpTime = 0.0f;
                    Stop();
                }
            }
        }
    }
}
