/*
 * Player spawn action built on ActionPlayer: Start revives the actor if the action was not already
 * started, Update keeps the sprite on frame 0 and the actor still, and CheckEvent ends the action
 * once the actor is alive or has negative life.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using DradaRa.GAME.WorldObjects.Actors.Player;
using DradaRa.GUI;
using Poof.GAME.Progression;
using HELLYEAH_Shared;

namespace DradaRa.GAME.WorldObjects.Actors.Actions
{
    public class ActionPCSpawn : ActionPlayer
    {
        /// <summary>
        /// Appends "Spawn" to the sprite folder path to find this action's sprites.
        /// </summary>
        public ActionPCSpawn(ACTION_PRIORITY _priority, int _partDecoIdx, Vector2 _partDecoDec, string _spriteFolder,
                        Actor _actor, ContentManager _content, SpriteBatch _spriteBatch) :
            base(_priority, _partDecoIdx, _partDecoDec, _spriteFolder + "Spawn", _actor, _content, _spriteBatch)
        {
            Initialize();
        }

        public ActionPCSpawn(ACTION_PRIORITY _priority, int _partDecoIdx, Vector2 _partDecoDec, Actor _actor) :
            base(_priority, _partDecoIdx, _partDecoDec, _actor)
        {
            Initialize();
        }

        void Initialize()
        {
            // Loop and stop frames both become the last index; with 6 frames, both are 5.
            m_sprite.m_sprFrmLoop = (short)(m_sprite.m_sprFrmNb - 1);
            m_sprite.m_sprFrmStop = (short)(m_sprite.m_sprFrmNb - 1);
            m_playerActionName = Player.PLAYER_ACTION.SPAWN;
        }

        public override ACTION_PRIORITY CheckEvent(float _elapsed)
        {
            // Stops and returns NONE when the actor is alive or its life is negative; otherwise
            // the base class decides.
            if (m_actor.Life < 0 || m_actor.IsAlive)
            {
                Stop();
                return ACTION_PRIORITY.NONE;
            }

            return base.CheckEvent(_elapsed);
        }

        public override void Start()
        {
            // The guard keeps a repeated Start from reviving the actor again or rewinding the
            // sprite.
            if (!m_actionStarted)
            {
                m_sprite.m_sprFrmCur = 0;
                m_actor.Revive();
            }
            base.Start();
        }

        public override void Update(float _elapsed)
        {
            m_sprite.m_sprFrmCur = 0;
            m_actor.SetMovement(Vector2.Zero);
        }
    }
}
