/*
 * Tester selection values, with NONE as the zero default.
 */
namespace DradaRa
{
    enum TESTER
    {
        NONE = 0,
        DIM,
        ERIC
    }
}
