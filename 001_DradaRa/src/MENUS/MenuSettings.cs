/*
 * A menu that adds nothing to Menu; it only forwards manager, game and sprite batch to the base.
 */
using GameLibrary.LowLevel;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DradaRa.GAME;
using DradaRa.GAME.WORLD;

namespace DradaRa.MENUS
{
    public class MenuSettings : Menu
    {
        public MenuSettings(MenuManager _manager, Game _game, SpriteBatch _spriteBatch) : base(_manager, _game, _spriteBatch)
        {
        }
    }
}
