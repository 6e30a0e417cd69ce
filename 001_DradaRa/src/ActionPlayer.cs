/*
 * ActionPlayer is a GameAction for player actions that counts its own updates. Start sets a
 * per-action counter to zero and each Update adds one after the base update, so
 * CheatedCurrentFrame reports how many updates have run since the last start. It also returns its
 * stored player action name from GetPlayerActionName instead of the base class's NONE.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using GameLibrary.LowLevel;
using HELLYEAH_Shared;
using DradaRa.GAME.WorldObjects.Actors;
using DradaRa.GAME.WorldObjects.Actors.Actions;
using DradaRa.GAME.WorldObjects.Actors.Player;

namespace DradaRa
{
    public class ActionPlayer : GameAction
    {
        protected int m_cheatedCurrentFrame;               // Cheat the current sprite frame to move player slower or faster (i.e. Play sprite Updates of a different ratio than player Updates )

        public int CheatedCurrentFrame { get { return m_cheatedCurrentFrame; } }

        public ActionPlayer(ACTION_PRIORITY _priority, int _partDecoIdx,
            Vector2 _partDecoDec,
            string _sprite, Actor _actor,
            ContentManager _content, SpriteBatch _spriteBatch)
            : base(_priority, _partDecoIdx, _partDecoDec, _sprite, _actor, _content, _spriteBatch)
        {           
        }


        public ActionPlayer(ACTION_PRIORITY _priority, int _partDecoIdx,
          Vector2 _partDecoDec, Actor _actor)
            : base(_priority, _partDecoIdx, _partDecoDec, _actor)
        {
        }

        public override void Dispose()
        {

            base.Dispose();
        }

        /// <summary>
        /// Returns whatever the subclass put in m_playerActionName, e.g. HEAL for ActionPCHeal or
        /// TNT for ActionPCTNT.
        /// </summary>
        public override PLAYER_ACTION GetPlayerActionName()
        {
            return m_playerActionName;
        }

        public override void Start()
        {
            // Cleared before base.Start, so every start or restart counts from zero again.
            m_cheatedCurrentFrame = 0;
            base.Start();
        }

        override public void Update(float _elapsed)
        {
            base.Update(_elapsed);
            // Counted after base.Update, so after the first Update following Start the counter
            // reads 1.
            m_cheatedCurrentFrame++;
        }

    }

}
