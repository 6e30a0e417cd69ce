using System;
using GameLibrary.LowLevel;
using DradaRa.GAME.WorldObjects.Actors.Player;
using Microsoft.Xna.Framework;
using HELLYEAH_Shared;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using DradaRa.GAME.WorldObjects.Actors.Traps;




namespace DradaRa.GAME.WorldObjects.Actors.Actions
{
    public class ActionPCFall : ActionPlayer
    {
        //==========================================================================
        public ActionPCFall(ACTION_PRIORITY _priority,
                            int _partDecoIdx,
                            Vector2 _partDecoDec,
                            string _spriteFolder,
                            Actor _actor,
                            ContentManager _content,
                            SpriteBatch _spriteBatch)
            : base(_priority, _partDecoIdx, _partDecoDec, _spriteFolder + "Fall", _actor, _content, _spriteBatch)
        {
            Initialize();
        }

        public ActionPCFall(ACTION_PRIORITY _priority,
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
            // Frames from 10 on loop while falling; the fall needs 15 straight triggering frames
            // before it starts.
            m_sprite.m_sprFrmLoop = 10;
            m_nbRequiredConseqTrig = 15;
            m_playerActionName = PLAYER_ACTION.FALL;
        }

        //==========================================================================
        public override void Stop()
        {
            base.Stop();
        }

        public override void ReInit()
        {
            base.ReInit();
        }
        //==========================================================================
        public override void Start()
        {
            // Coming out of a bump, the frame carries over from the actor sprite so the animation
            // does not jump.
            if (m_actor.ActionCur.PlayerActionName == PLAYER_ACTION.BUMP)
            {
                m_sprite.m_sprFrmCur = m_actor.Sprite.m_sprFrmCur;
            }

            base.Start();
        }

        //==========================================================================
        public override ACTION_PRIORITY CheckEvent(float _elapsed)
        {
            // Get vertical velocity
            float playerSpeed;
            // Get the player velocity
            //PLATFORMER X
            if(Math.Abs(m_actor.GravityVector.X) > 1f)
            {
                if(m_actor.GravityVector.X > 0)
                    playerSpeed = m_actor.Velocity.X;
                else
                    playerSpeed = -m_actor.Velocity.X; 
            }
            //HORIZONTAL Y
            else
            {
                if(m_actor.GravityVector.Y > 0)
                    playerSpeed = m_actor.Velocity.Y;
                else
                    playerSpeed = -m_actor.Velocity.Y;
            }

            // Falls only in the air while moving with gravity or still; rising or landing stops
            // the action.
            if (!m_actor.IsOnGround && !m_actor.IsOnDiag && playerSpeed >= 0)
            {
                return base.CheckEvent(_elapsed);
            }
            else
            {
                Stop();
                return ACTION_PRIORITY.NULL;
            }
        }

        //==========================================================================
        public override void Update(float _elapsed)
        {
            Vector2 mov = Vector2.Zero;

            // Horizontal steering while falling comes straight from the analog RIGHT value;
            // vertical motion is left to gravity, and the base update is not called.
            mov.X = CLASS_GAMEPAD.m_gpad.m_gpadButtonsAnalogValue[(int)GAMEPAD_BUTTONS.GPAD_LEFT_STICK_RIGHT];
            mov.Y = 0;

            m_actor.SetMovement(mov);
            
        }
    }
}
