/*
 * Byte-sized font enums: FNT_ALIGNMENT has horizontal alignments 1 to 3, with HORIZ_MASK (0x0F)
 * keeping only the low four bits, and FNT_SYMBOLE numbers button glyphs from 0 in declaration
 * order.
 */
namespace GameLibrary.LowLevel
{
    public enum FNT_ALIGNMENT : byte
    {
        H_LEFT = 1,
        H_CENTER = 2,
        H_RIGHT = 3,
        HORIZ_MASK = 0x0F,
    }

    public enum FNT_SYMBOLE : byte
    {
        BUTTON_RT = 0,
        BUTTON_LT,
        BUTTON_RS,
        BUTTON_LS,
        BUTTON_BK,
        BUTTON_ST,
        BUTTON_LB,
        BUTTON_RB,
        BUTTON_PAD,
        BUTTON_A,
        BUTTON_B,
        BUTTON_X,
        BUTTON_Y,
        BUTTON_RS1,
        BUTTON_RS2,
        BUTTON_RS3,
        BUTTON_RS4,
        BUTTON_360,
        BUTTON_WAR,
        BUTTON_GRR,
        BUTTON_SNIF,
        BUTTON_NEW,
        BUTTON_LS1,
        BUTTON_LS2,
    }
}
