/*
 * Knockback taken when the player is hit. CheckEvent starts the action when the actor reports
 * WasHit. Once started, the action keeps running while the 0.1 s timer is positive or the actor
 * still moves upward. Start sets the timer, vibrates the gamepad, picks a horizontal sign from
 * HitDirection, sets the velocity and zeroes the no-hit log time. Update applies extra upward and
 * horizontal movement until the timer runs out.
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
    public class ActionPCHit : ActionPlayer
    {
        const float JUMP_CONTROL_POWER = 0.35f;

        System.TimeSpan TIMER_BETWEEN_JUMP = new System.TimeSpan(0, 0, 3);
        System.TimeSpan TIMER_JUMP = new System.TimeSpan(0, 0, 0, 0, 100);

        Vector2 m_hitMovement;
        float m_jumpTime;
        
        public ActionPCHit(ACTION_PRIORITY _priority, int _partDecoIdx, Vector2 _partDecoDec, string _spriteFolder,
            Actor _actor, ContentManager _content, SpriteBatch _spriteBatch)
            : base(_priority, _partDecoIdx, _partDecoDec, _spriteFolder + "Hit", _actor, _content, _spriteBatch)
        {
            Initialize();
        }

        public ActionPCHit(ACTION_PRIORITY _priority, int _partDecoIdx, Vector2 _partDecoDec, Actor _actor)
            : base(_priority, _partDecoIdx, _partDecoDec, _actor)
        {
            Initialize();
        }

        private void Initialize()
        {
            m_hitMovement = Vector2.Zero;
            m_playerActionName = PLAYER_ACTION.HIT;
        }

        public override ACTION_PRIORITY CheckEvent(float _elapsed)
        {
            if (m_actionStarted)
            {
                // The action persists past the timer as long as the actor is still rising
                // (negative Y velocity).
                if (m_jumpTime > 0.0f || m_actor.Velocity.Y < 0.0f) return base.CheckEvent(_elapsed);
            }
            else
            {
                if (m_actor.WasHit) return base.CheckEvent(_elapsed);
            }

            Stop();

            return ACTION_PRIORITY.NONE;
        }

        public override void Start()
        {
            base.Start();
            m_jumpTime = (float)TIMER_JUMP.TotalSeconds;
            CLASS_GAMEPAD.m_gpad.StartVibrate(0.2f, 1, 10);

            // Any direction other than LEFT or RIGHT keeps whatever X value the previous hit left
            // in m_hitMovement.
            switch (m_actor.HitDirection)
            {
                case DIRECTION.LEFT: m_hitMovement.X = -1; break;
                case DIRECTION.RIGHT: m_hitMovement.X = 1; break;
            }

            m_actor.ResetVelocity();
            // The launch velocity is (±700, -900), or (0, -900) when X is zero.
            m_actor.SetVelocity(new Vector2(m_hitMovement.X * 700f, -900f));

            GameMain.MissionManager.Log.TimeNoHit = 0;
        }

        public override void Update(float _elapsed)
        {
            // Y is cleared every frame, so once the timer runs out only horizontal movement is
            // passed on.
            m_hitMovement.Y = 0.0f;

            if (m_jumpTime > 0.0f)
            {
                m_hitMovement.Y = -1.2f;

                // The factor is (t*60 + 1) / 6. On the first frame (t = 0.1) it is 7/6, so X
                // grows. Below about 0.083 s the factor drops under 1. Because it multiplies X
                // each frame, the effect compounds.
                m_hitMovement.X *= ((m_jumpTime * 60) + 1) / ((float)TIMER_JUMP.TotalSeconds * 60);

                m_jumpTime -= _elapsed;
            }

            m_actor.SetMovement(m_hitMovement);
        }
    }
}
