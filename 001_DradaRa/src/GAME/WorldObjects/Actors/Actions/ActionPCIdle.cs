/*
 * Keeps the player standing still. The action stays eligible while the actor is on the ground or
 * on a diagonal, or while no current action has a priority above NONE, and it stops itself
 * otherwise. Start and every Update zero the movement, and Update accumulates idle time to clear
 * the mission log's consecutive-moving timer.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using GameLibrary.LowLevel;
using DradaRa.GAME.WorldObjects.Actors.Player;
using Microsoft.Xna.Framework.Graphics;
using HELLYEAH_Shared;

namespace DradaRa.GAME.WorldObjects.Actors.Actions
{
    public class ActionPCIdle
        : ActionPlayer
    {
        #region ATTRIBUTES
        private float m_timeSpentIdle;
        #endregion

        #region METHODS
        #region CONNSTRUCTORS

        /// <summary>
        /// Sprites are loaded from the "Idle" subfolder of the given folder.
        /// </summary>
        public ActionPCIdle(ACTION_PRIORITY _priority, int _partDecoIdx, Vector2 _partDecoDec, 
            string _spriteFolder, Actor _actor, ContentManager _content, SpriteBatch _spriteBatch)
            : base(_priority, _partDecoIdx, _partDecoDec, _spriteFolder + "Idle", _actor, _content, _spriteBatch)
        {
            Initialize();
        }

        public ActionPCIdle(ACTION_PRIORITY _priority, int _partDecoIdx, Vector2 _partDecoDec, Actor _actor)
            : base(_priority, _partDecoIdx, _partDecoDec, _actor)
        {
            Initialize();
        }

        void Initialize()
        {
            m_playerActionName = PLAYER_ACTION.IDLE;
        }

        #endregion

        public override ACTION_PRIORITY CheckEvent(float _elapsed)
        {
            // An airborne actor whose current action has a real priority gets NONE from idle, so
            // idle cannot win against that action.
            if (m_actor.IsOnGround || m_actor.IsOnDiag || m_actor.ActionCur == null || m_actor.ActionCur.Priority == ACTION_PRIORITY.NONE)
            {
                return base.CheckEvent(_elapsed);
            }

            this.Stop();
            return ACTION_PRIORITY.NONE;
        }

        public override void Start()
        {           
            base.Start();

            // The timer restarts at each Start, so only the length of the current idle spell
            // counts.
            m_timeSpentIdle = 0;
            m_actor.SetMovement(Vector2.Zero);
        }

        public override void Update(float _elapsed)
        {
            // Movement is zeroed on every frame as well as at Start.
            m_actor.SetMovement(Vector2.Zero);

            m_timeSpentIdle += _elapsed;

            // The reset repeats on every frame past one second, e.g. at 1.2 s and again at 1.3 s.
            if (m_timeSpentIdle > 1.0f) //player is standing for 1 second (could be doing an action), then we reset the counter
                GameMain.MissionManager.Log.TimeMovingConsecutively = 0;
        }
        #endregion
    }
}
