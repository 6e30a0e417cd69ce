/*
 * Camera modes numbered from 0: NORMAL, SHAKE, FOCUS and ZOOM.
 */
namespace GameLibrary.Camera
{
    public enum CAMERA_STATE
    {
        NORMAL,
        SHAKE,
        FOCUS,
        ZOOM
    }
}
