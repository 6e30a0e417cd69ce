/*
 * A player action that spends a LIFE reward to heal the actor by one. CheckEvent keeps reporting
 * the action's priority only while the actor's current reward is LIFE or the action is already
 * running. On its first Start the action plays a sound, records the item use with the world,
 * consumes the item, heals and restarts the animation. Update lets the left stick steer sideways
 * and stops the action once the sprite reaches its stop frame. Stop clears the actor's reward only
 * when the action had started.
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
    public class ActionPCHeal : ActionPlayer
    {
        //--------------------------------------------------------------------
        //--------------------------------------------------------------------
        //--------------------------------------------------------------------
        public ActionPCHeal(ACTION_PRIORITY _priority, int _partDecoIdx, Vector2 _partDecoDec,
            string _spriteFolder, Actor _actor, ContentManager _content, SpriteBatch _spriteBatch)
            : base(_priority, _partDecoIdx, _partDecoDec,
            _spriteFolder + "Heal",
            _actor, _content, _spriteBatch)
        {
            // Sets the action name before anything can read GetPlayerActionName.
            Initialize();

            // Puts the loop point on the stop frame. Update ends the action when m_sprFrmCur
            // equals m_sprFrmStop. Only this sprite constructor does it.
            m_sprite.m_sprFrmLoop =  m_sprite.m_sprFrmStop;
        }

        //--------------------------------------------------------------------
        //--------------------------------------------------------------------
        //--------------------------------------------------------------------
        public ActionPCHeal(ACTION_PRIORITY _priority, int _partDecoIdx, Vector2 _partDecoDec, Actor _actor)
            : base(_priority, _partDecoIdx, _partDecoDec, _actor)
        {
            Initialize();
        }

        //--------------------------------------------------------------------
        //--------------------------------------------------------------------
        //--------------------------------------------------------------------
        private void Initialize()
        {
            m_playerActionName = PLAYER_ACTION.HEAL;
        }

        //--------------------------------------------------------------------
        //--------------------------------------------------------------------
        //--------------------------------------------------------------------
        public override void Stop()
        {
            // CheckEvent also calls Stop on an idle heal when the reward is not LIFE. This guard
            // keeps that path from clearing a reward the heal never used.
            if (m_actionStarted)
                m_actor.ResetReward();

            base.Stop();
        }

        //--------------------------------------------------------------------
        //--------------------------------------------------------------------
        //--------------------------------------------------------------------
        public override void Start()
        {
            // A Start while the heal is already running skips the sound, the item and the heal.
            // Only the base start runs again: the counter resets, the frame returns to 0 and the
            // actor's sprite is set.
            if (!m_actionStarted)
            {
                SFMAGame.AudioBank.PlaySound("PLAYERENERGY", m_actor.AudioEmitter);
                // The reward's integer value is read before UseItem and Heal run.
                m_actor.TheWorld.IncItemUsed((int)m_actor.GetCurrentReward());
                
                m_actor.UseItem();
                m_actor.Heal(1);

                // Rewinds the animation and switches it on. GameAction.Start then sets frame 0
                // again and hands this sprite to the actor.
                m_sprite.m_sprFrmCur = 0;
                m_sprite.m_sprAnmOn = true;

            }

            base.Start();
        }

        //--------------------------------------------------------------------
        //--------------------------------------------------------------------
        //--------------------------------------------------------------------
        public override ACTION_PRIORITY CheckEvent(float _elapsed)
        {
            // Polled each frame, and it runs before the action has started.
            COLLECTIBLE_REWARD_TYPE reward = m_actor.GetCurrentReward();

            // Either case goes to base.CheckEvent, which adds one to the consecutive-trigger count
            // and returns this action's priority.
            if ((reward == COLLECTIBLE_REWARD_TYPE.LIFE)
                || m_actionStarted)
                return base.CheckEvent(_elapsed);

            // Here the action is not started, so Stop only zeroes the trigger count and does not
            // touch the reward.
            Stop();
            return ACTION_PRIORITY.NONE;
        }

        //--------------------------------------------------------------------
        //--------------------------------------------------------------------
        //--------------------------------------------------------------------
        public override void Update(float _elapsed)
        {
            Vector2 v2Dir = Vector2.Zero;
            // Only the left stick's analog X value feeds horizontal movement during the heal.
            // Vertical movement stays at zero.
            v2Dir.X = CLASS_GAMEPAD.m_gpad.m_gpadButtonsAnalogValue[(int)GAMEPAD_BUTTONS.GPAD_LEFT_ANALOG_X];
            m_actor.SetMovement(v2Dir);

            // Reaching the stop frame ends the heal and resets the reward. base.Update still runs
            // on that frame.
            if (m_sprite.m_sprFrmCur == m_sprite.m_sprFrmStop)
                Stop();

            // The ActionPlayer counter also advances on the frame the action stopped.
            base.Update(_elapsed);
        }
    }
}
