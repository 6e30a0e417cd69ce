/*
 * Platformer player that tracks jumps. StartJump records the start position and resets peak
 * tracking. Each Update keeps the smallest Y reached, and the jump height is measured from it.
 * Touching ground or a diagonal ends the jump. UpdateJumpCounter counts jumps, and the counter is
 * reset on landing unless the current action is still JUMP. All of this runs before base.Update.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using DradaRa.GAME.WORLD;
using GameLibrary.LowLevel;
using DradaRa.GAME.WorldObjects.Actors.Actions;

namespace DradaRa.GAME.WorldObjects.Actors.Player
{
    //==========================================================================
    public class ActorPlayerPlatformer : ActorPlayer
    {
        public const int MAX_LIFE_PLAYER = 5;
        public const int RESPAWN_LIFE_PLAYER = 3;
        int m_jumpCounter;
        float m_posStartJumpX;
        float m_posEndJumpX;
        float m_posStartJumpY;
        float m_posEndJumpY;
        bool m_jumpStarted;
        float m_heightJump;

        //==========================================================================
        public ActorPlayerPlatformer(PLAYER_LOAD _loadParam, World _world, CLASS_CONTENTMANAGER _content)
            : base(_loadParam, _world, _content)
        {
           
        }
        //==========================================================================
	public ActorPlayerPlatformer(PLAYER_LOAD _loadParam, World _world)
	    : base(_loadParam, _world)
	{
        }

        //==========================================================================
        public override void UpdateJumpCounter()
        {
            // Incremented only by callers; this class only reads it and resets it on landing.
            m_jumpCounter++;    
        }
        //==========================================================================
        public override int GetJumpStatus()
        {
            return m_jumpCounter;    
        }
        //==========================================================================
        public override float GetHeightJump()
        {
            return m_heightJump;    
        }
        //==========================================================================
        public override bool JumpStarted()
        {
            return m_jumpStarted;    
        }

        //==========================================================================
        public override void StartJump()
        {
            // Must be called at take-off, since UpdateJump only tracks the peak while
            // m_jumpStarted is true.
            m_jumpStarted = true;   
            m_posStartJumpX = m_position.X;
            m_posStartJumpY = m_position.Y;
            // A very large sentinel, so the first tracked Y is always lower and becomes the first
            // peak.
            m_posEndJumpY = 1000000;
            m_heightJump = 0;
        }

        //==========================================================================
        public override void StopJump()
        {
            // Clearing the flag here makes the following UpdateJump skip tracking, so the height
            // stays frozen at its last peak.
            m_posEndJumpX = m_position.X;
            m_jumpStarted = false;   
        }
        //==========================================================================
        private void UpdateJump()
        {
            if (m_jumpStarted)
            {
                // A smaller Y counts as higher, so the peak is the minimum Y. Example: a start Y
                // of 500 and a lowest Y of 380 give a height of 500 - 380 = 120.
                if (m_position.Y < m_posEndJumpY)
                {
                    m_posEndJumpY = m_position.Y;
                    m_heightJump = -m_posEndJumpY + m_posStartJumpY;
                }          
            }
        }

        //==========================================================================
        public override void Update(float _elapsed)
        {
            if (m_jumpStarted)
            {
                // Landing is checked before UpdateJump, so the landing frame's position is not
                // compared against the peak.
                if (IsOnGround ||
                    IsOnDiag)
                {
                    StopJump();  
                }
            }

            UpdateJump();

            if (IsOnGround || IsOnDiag)
	    {
                // The counter is kept while the JUMP action is current, so a jump that starts
                // while still touching the ground is not reset. It clears once grounded under any
                // other action.
                if (m_actionCur.PlayerActionName != PLAYER_ACTION.JUMP &&
                    m_jumpCounter > 0)
                {
                    m_jumpCounter = 0;
                } 
	    }

            // The jump bookkeeping above runs before the base update each frame.
            base.Update(_elapsed);
        }

        //==========================================================================
        public override void Draw(float _elapsed)
        {
            base.Draw(_elapsed);
        }
    }
}
