/*
 * Extended text kinds: NONE (0), TIMER, COUNTER and ADD_ITEM (3).
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace RalteRel.Helper
{
    public enum ARK_FNT_EXTENDED_TYPE
    {
        NONE = 0,
        TIMER,
        COUNTER,
        ADD_ITEM
    } 
}
