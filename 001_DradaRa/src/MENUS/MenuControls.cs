
/*
 * Defines a menu type that adds nothing to Menu; its constructor passes all arguments unchanged to
 * the base constructor.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DradaRa.MENUS
{
    public class MenuControls : Menu
    {
        public MenuControls(MenuManager _manager, Game _game, SpriteBatch _spriteBatch)
            : base(_manager, _game, _spriteBatch)
        {

        }

    }

}
