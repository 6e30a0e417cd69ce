/*
 * A player action that spends a BOMB reward. CheckEvent reports the action's priority while the
 * reward is BOMB or the action is running. On its first Start the action records the item use,
 * consumes the item, starts particle generator 115 and a sound at the actor's position, and plays
 * the animation once up to its stop frame. While running, Update holds the actor at its current
 * position and stops the action at the stop frame. Stop then clears the reward and zeroes the
 * actor's movement, but only if the action had started.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using GameLibrary.LowLevel;
using HELLYEAH_Shared;
using RalteRel.LowLevel;
using DradaRa.GAME.WorldObjects.Actors;
using DradaRa.GAME.WorldObjects.Actors.Player;

namespace DradaRa.GAME.WorldObjects.Actors.Actions
{
    public class ActionPCTNT : ActionPlayer
    {
        //--------------------------------------------------------------------
        //--------------------------------------------------------------------
        //--------------------------------------------------------------------
        public ActionPCTNT(ACTION_PRIORITY _priority, int _partDecoIdx, Vector2 _partDecoDec,
            string _spriteFolder, Actor _actor, ContentManager _content, SpriteBatch _spriteBatch)
            : base(_priority, _partDecoIdx, _partDecoDec,
            _spriteFolder + "Fire",
            _actor, _content, _spriteBatch)
        {
            Initialize();
        }

        //--------------------------------------------------------------------
        //--------------------------------------------------------------------
        //--------------------------------------------------------------------
        public ActionPCTNT(ACTION_PRIORITY _priority, int _partDecoIdx, Vector2 _partDecoDec, Actor _actor)
            : base(_priority, _partDecoIdx, _partDecoDec, _actor)
        {
            Initialize();
        }

        //--------------------------------------------------------------------
        //--------------------------------------------------------------------
        //--------------------------------------------------------------------
        private void Initialize()
        {
            // Sets the action name before anything can read GetPlayerActionName.
            m_playerActionName = PLAYER_ACTION.TNT;
        }

        //--------------------------------------------------------------------
        //--------------------------------------------------------------------
        //--------------------------------------------------------------------
        public override void Stop()
        {
            // Both resets happen only when a started action ends. The Stop that CheckEvent calls
            // on an idle action leaves the reward and movement alone.
            if (m_actionStarted)
            {
                m_actor.ResetReward();
                m_actor.SetMovement(Vector2.Zero);
            }

            base.Stop();
        }

        //--------------------------------------------------------------------
        //--------------------------------------------------------------------
        //--------------------------------------------------------------------
        public override void Start()
        {
            // A repeated Start while running skips the item use, the particles and the sound, and
            // only redoes the base start.
            if (!m_actionStarted)
            {
                // The reward's integer value is read before UseItem runs.
                m_actor.TheWorld.IncItemUsed((int)m_actor.GetCurrentReward());
                m_actor.UseItem();
                // Starts particle generator 115 at the actor's position.
                SFMAGame.s_partLocal.Ark_PartStartGenerator(115, m_actor.Position.X, m_actor.Position.Y);
                SFMAGame.AudioBank.PlaySound("ENEMYDROPBOMB", m_actor.AudioEmitter);

                m_sprite.m_sprFrmCur = 0;
                // Sets the loop point on every first start, unlike ActionPCHeal, which sets it
                // once in its constructor. Update ends the action when this stop frame is reached.
                m_sprite.m_sprFrmLoop = m_sprite.m_sprFrmStop;
                m_sprite.m_sprAnmOn = true;
            }

            base.Start();
        }

        //--------------------------------------------------------------------
        //--------------------------------------------------------------------
        //--------------------------------------------------------------------
        public override ACTION_PRIORITY CheckEvent(float _elapsed)
        {
            COLLECTIBLE_REWARD_TYPE reward = m_actor.GetCurrentReward();

            // Either a running action or a BOMB reward keeps reporting the priority. Any other
            // reward stops the action and reports NONE.
            if (((reward == COLLECTIBLE_REWARD_TYPE.BOMB) || m_actionStarted))
                return base.CheckEvent(_elapsed);

            Stop();
            return ACTION_PRIORITY.NONE;
        }

        //--------------------------------------------------------------------
        //--------------------------------------------------------------------
        //--------------------------------------------------------------------
        public override void Update(float _elapsed)
        {
            // Only while running, the actor's own position goes in as its delta position each
            // frame. ActionTrapArrowShoot makes the same call unconditionally.
            if (m_actionStarted)
                m_actor.SetDeltaPosition(m_actor.Position);

            // The stop frame ends the action, and Stop then clears the reward and zeroes the
            // movement.
            if (m_sprite.m_sprFrmCur == m_sprite.m_sprFrmStop)
                Stop();

            // The counter in ActionPlayer advances even on the frame the action stopped.
            base.Update(_elapsed);
        }
    }
}
