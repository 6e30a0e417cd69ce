using HELLYEAH_Shared;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace DradaRa.GAME.WorldObjects
{
}
