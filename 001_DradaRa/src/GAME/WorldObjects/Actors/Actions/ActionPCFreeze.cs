/*
 * Player action that spends an ice reward. It may start only while the actor holds the ICE reward.
 * On its first Start it consumes the item, plays sound and particles, prepares the freeze and
 * plays its animation once. While it runs, Update writes the actor's position as its delta each
 * frame and ends the action on the stop frame. Stop then clears the reward and the movement.
 * m_actionStarted gates both the one-time start work and the cleanup.
 */
using GameLibrary.LowLevel;
using DradaRa.GAME.WorldObjects.Actors.Player;
using HELLYEAH_Shared;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;


namespace DradaRa.GAME.WorldObjects.Actors.Actions
{
    public class ActionPCFreeze : ActionPlayer
    {
        //==========================================================================
        public ActionPCFreeze(ACTION_PRIORITY _priority,
                             int _partDecoIdx,
                             Vector2 _partDecoDec,
                             string _spriteFolder,
                             Actor _actor, 
                             ContentManager _content, 
                             SpriteBatch _spriteBatch)
            : base(_priority, _partDecoIdx, _partDecoDec, _spriteFolder + "Freeze", _actor, _content, _spriteBatch)
        {
            Initialize();
        }

        public ActionPCFreeze(ACTION_PRIORITY _priority,
                             int _partDecoIdx,
                             Vector2 _partDecoDec, 
                             Actor _actor)
            : base(_priority, _partDecoIdx, _partDecoDec, _actor)
        {
            Initialize();
        }
      
        //==========================================================================
        private void Initialize()
        {
            m_playerActionName = PLAYER_ACTION.FREEZE;
        }
     
        //==========================================================================
        public override void Stop()
        {
            // Cleanup runs only if the action really started, so the Stop called from CheckEvent
            // without an ICE reward does not reset the reward or the movement.
            if (m_actionStarted)
            {
                m_actor.ResetReward();            
                m_actor.SetMovement(Vector2.Zero);
            }
            base.Stop();
        }

        //==========================================================================
        public override void Start()
        {
            // Repeated Start calls while running skip this block, so the item is used and counted
            // only once.
            if (!m_actionStarted)
            {
                GameMain.MissionManager.Log.NbFrozenEnemies = 0;   
                m_idxSound = SFMAGame.AudioBank.PlaySound("ENEMYICE", m_actor.AudioEmitter);
                // The reward type is read for the usage count before UseItem is called.
                m_actor.TheWorld.IncItemUsed((int)m_actor.GetCurrentReward()); 
                m_actor.UseItem();
                SFMAGame.s_partLocal.Ark_PartStartGenerator(107, 0, 360);
                SFMAGame.s_partLocal.Ark_PartStartGenerator(108, 640, 360);
                m_actor.PrepareFreeze();

                m_sprite.m_sprFrmCur = 0;
                // With the current frame at 0 and the loop frame equal to the stop frame, the
                // animation runs from 0 to m_sprFrmStop, which Update watches to end the action.
                m_sprite.m_sprFrmLoop = m_sprite.m_sprFrmStop;
                m_sprite.m_sprAnmOn = true;
            }

            base.Start();
        }

        //==========================================================================
        public override ACTION_PRIORITY CheckEvent(float _elapsed)
        {
            COLLECTIBLE_REWARD_TYPE type = m_actor.GetCurrentReward();

            // The ICE check applies only before the action starts; once running, using the item
            // does not cancel it here.
            if (type != COLLECTIBLE_REWARD_TYPE.ICE && !m_actionStarted)
            {
                Stop();
                return ACTION_PRIORITY.NONE;
            }

            return base.CheckEvent(_elapsed);
        }

        //==========================================================================
        public override void Update(float _elapsed)
        {      
            if (m_actionStarted)
            {
                // While running, the actor's current position is passed to SetDeltaPosition each
                // frame.
                m_actor.SetDeltaPosition(m_actor.Position);
            }

            // This is tested before base.Update, so the stop frame reached on the previous update
            // ends the action now.
            if (m_sprite.m_sprFrmCur == m_sprite.m_sprFrmStop)
            {   
                Stop();
            }

            base.Update(_elapsed);
        }
    }
}
