/*
 * Byte-sized shader kind; CLASS_VID uses it to choose its sort queue.
 */
namespace GameLibrary.LowLevel
{
    public enum SHADER_TYPE : byte
    {
        NONE = 0,
        POSTPROCESS,
        DISTORTION
    }
}
