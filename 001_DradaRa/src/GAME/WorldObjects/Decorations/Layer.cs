using DradaRa.GAME.WORLD;

using HELLYEAH_Shared;
using Microsoft.Xna.Framework;

namespace DradaRa.GAME.WorldObjects.Decorations
{
}
