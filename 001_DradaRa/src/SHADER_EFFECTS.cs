/*
 * Shader effect choices; DEFAULT is zero, the rest count up from one.
 */
namespace DradaRa
{
    enum SHADER_EFFECTS
    {
        DEFAULT = 0,
        SOFT,
        DESATURATED,
        SATURATED,
        BLURRY,
        SUBTLE,
        TEST1,
        TEST2,
        TEST3
    }
}
