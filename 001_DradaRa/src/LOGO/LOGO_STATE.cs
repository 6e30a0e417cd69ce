/*
 * Logo sequence states: two logos, each followed by its fade, then FADE_IN.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace DradaRa.LOGO
{
    enum LOGO_STATE
    {
        NONE = 0,
        DORBETOR,
        DORBETOR_FADE,
        FENDEVIA,
        FENDEVIA_FADE,
        FADE_IN
    }
}
