/*
 * Formatting kinds for integer-to-character conversion, MONEY = 0 to ADD_ITEM = 4.
 */
namespace GameLibrary.LowLevel
{
    public enum IntToCharType
    {
        MONEY = 0,
        PERCENTAGE,
        RANK,
        DEFAULT,
        ADD_ITEM
    }
}
