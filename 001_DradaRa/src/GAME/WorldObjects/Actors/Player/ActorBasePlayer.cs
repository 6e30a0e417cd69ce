/*
 * Owns the set of on-foot player actors and forwards update and draw to the one currently
 * selected. The array is handed in through LoadPlayer and must be loaded before Initialize,
 * SetCurrentPlayer, the ActorPlayerPlatformer property, Update or Draw are used, and a current
 * player must be selected before Update or Draw. A static graphic created by the constructor is
 * moved to the current player's position on each update and exposed through GphBaseTarget.
 */
using GameLibrary.LowLevel;
using HELLYEAH_Shared;
using Microsoft.Xna.Framework;
using System;
using DradaRa.GAME.WorldObjects.Actors;

namespace DradaRa.GAME.WorldObjects.Actors.Player
{
    public class ActorBasePlayer : IDisposable
    {
        //== //== PUBLIC
        public ActorPlayer ActorPlayer
        {
            get
            {
                return m_curActorPlayer;
            }
        }

        /// <summary>
        /// Indexes the array with World.RandomPlayer, not with the current selection, so after
        /// SetCurrentPlayer with another index this can return a different actor than ActorPlayer.
        /// </summary>
        public ActorPlayerPlatformer ActorPlayerPlatformer
        {
            get
            {
                return m_OnFootPlayers[GAME.WORLD.World.RandomPlayer];
            }
        }

        public static CLASS_GPH GphBaseTarget
        {
            get
            {
                return m_gphBaseTarget;
            }
        }

        //== //== PROTECTED
        public const string PATH_PLATFORMER = "GAME/WORLD/Players/Foot/";
        public const string PATH_PLATFORMER_2 = "GAME/WORLD/Players/Foot_1/";
        public const string PATH_PLATFORMER_3 = "GAME/WORLD/Players/Foot_2/";

        //== //== PRIVATE
        private DradaRa.GAME.WORLD.World m_world;

        private ActorPlayer m_curActorPlayer;
        private ActorPlayerPlatformer[] m_OnFootPlayers;
        /// <summary>
        /// Static, so shared by every ActorBasePlayer: each constructor replaces it and any Dispose
        /// disposes it for all of them.
        /// </summary>
        private static CLASS_GPH m_gphBaseTarget;

        public ActorBasePlayer(Microsoft.Xna.Framework.Content.ContentManager _content, Microsoft.Xna.Framework.Graphics.SpriteBatch _spriteBatch, DradaRa.GAME.WORLD.World _world)
        {
            m_world = _world;
            m_gphBaseTarget = new CLASS_SPR("carre_noir", _content, _spriteBatch);
        }

        /// <summary>
        /// Disposes every loaded on-foot player. m_curActorPlayer is only cleared, since the shown
        /// code only ever assigns it an element of that same array.
        /// </summary>
        public void Dispose()
        {
            m_world = null;

            m_curActorPlayer = null;
            if (m_OnFootPlayers != null)
            {
                for (int i = 0; i < m_OnFootPlayers.Length; i++)
                {
                    if (m_OnFootPlayers[i] != null)
                    {
                        m_OnFootPlayers[i].Dispose();
                        m_OnFootPlayers[i] = null;
                    }
                }
            }
            m_OnFootPlayers = null;
            if (m_gphBaseTarget != null)
            {
                m_gphBaseTarget.Dispose();
                m_gphBaseTarget = null;
            }
        }

        /* Platformer */
        public void LoadPlayer(ActorPlayerPlatformer[] _players)
        {
            m_OnFootPlayers = _players;
        }

        /// <summary>
        /// Selects the current player from World.RandomPlayer.
        /// </summary>
        public void Initialize(int _i)
        {
            m_curActorPlayer = m_OnFootPlayers[GAME.WORLD.World.RandomPlayer];
        }

        public void SetCurrentPlayer(int _randomPlayer)
        {
            m_curActorPlayer = m_OnFootPlayers[_randomPlayer];
        }

        private int GetInput()
        {
            
            return 0;
        }

        /// <summary>
        /// Mouse aiming is switched off and the PC cursor hidden on every frame. A nonzero GetInput
        /// result skips both the player update and the target follow for that frame.
        /// </summary>
        public void Update(float _elapsed)
        {
            CLASS_GAMEPAD.m_aimWithMouse = false;
            CLASS_GAMEPAD.ShowCursorPC(false);
            
            int tmFocusState = GetInput();
            if (tmFocusState != 0)
            {
                return;
            }

            /* Update the current player */
            m_curActorPlayer.Update(_elapsed);
            // The target graphic copies the position after the player's update, so it matches this
            // frame's final position.
            m_gphBaseTarget.m_gphX = m_curActorPlayer.Position.X;
            m_gphBaseTarget.m_gphY = m_curActorPlayer.Position.Y;
        }

        public void Draw(float _elapsed) 
        {
            m_curActorPlayer.Draw(_elapsed); 
        }
       
    }
}
