/*
 * A player action that drops the currently held reward as a turret. CheckEvent lets it run while a
 * turret-type reward is held and the actor can drop it, or once the action has started. Start, on
 * its first call only, reads the reward, uses the item, drops the turret, counts the use in the
 * world and restarts the animation. Update stops the action when the animation reaches its stop
 * frame. Stop clears the reward and movement only if the drop actually began.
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
    public class ActionPCDropTurret : ActionPlayer
    {
        public ActionPCDropTurret(ACTION_PRIORITY _priority, int _partDecoIdx, Vector2 _partDecoDec, string _spriteFolder,
            Actor _actor, ContentManager _content, SpriteBatch _spriteBatch)
            : base(_priority, _partDecoIdx, _partDecoDec, _spriteFolder + "DropTurret", _actor, _content, _spriteBatch)
        {
            Initialize();
        }

        public ActionPCDropTurret(ACTION_PRIORITY _priority, int _partDecoIdx, Vector2 _partDecoDec, Actor _actor)
            : base(_priority, _partDecoIdx, _partDecoDec, _actor)
        {
            Initialize();
        }

        private void Initialize()
        {
            m_playerActionName = PLAYER_ACTION.DROP_TURRET;
        }

        public override void Stop()
        {
            // This guard means a Stop issued from CheckEvent before any drop leaves the reward
            // alone.
            if (m_actionStarted)
            {
                m_actor.ResetReward();
                m_actor.SetMovement(Vector2.Zero);
            }

            base.Stop();
        }

        public override void Start()
        {
            if (!m_actionStarted)
            {
                // The reward is read before UseItem, so the same value feeds DropTurret and the
                // world's usage count.
                COLLECTIBLE_REWARD_TYPE reward = m_actor.GetCurrentReward();
                m_actor.UseItem();
                m_actor.DropTurret(reward);
                // The reward enum is cast to int to select the counter in the world.
                m_actor.TheWorld.IncItemUsed((int)reward);
                m_sprite.m_sprFrmCur = 0;
                m_sprite.m_sprAnmOn = true;
            }

            base.Start();
        }

        public override ACTION_PRIORITY CheckEvent(float _elapsed)
        {
            COLLECTIBLE_REWARD_TYPE cur_reward = m_actor.GetCurrentReward();
            // Only the turret rewards, STOP_TIME to ROLL, can be dropped.
            bool dropable = (cur_reward >= COLLECTIBLE_REWARD_TYPE.STOP_TIME &&
                             cur_reward <= COLLECTIBLE_REWARD_TYPE.ROLL);

            if ((dropable && m_actor.CanDropTurret()) || m_actionStarted) return base.CheckEvent(_elapsed);
            else
            {
                // A turret reward that cannot be dropped right now is discarded rather than kept.
                // A non-turret reward is left untouched.
                if (dropable)
                {
                    m_actor.ResetReward();
                }

                Stop();

                return ACTION_PRIORITY.NONE;
            }
        }

        public override void Update(float _elapsed)
        {
            if (m_actionStarted)
            {
                // The actor's position is passed to SetDeltaPosition only while the drop is
                // active.
                m_actor.SetDeltaPosition(m_actor.Position);
            }

            // Reaching the stop frame ends the action, which clears the reward and movement
            // through Stop.
            if (m_sprite.m_sprFrmCur == m_sprite.m_sprFrmStop)
            {
                Stop();
            }

            base.Update(_elapsed);
        }
    }
}
