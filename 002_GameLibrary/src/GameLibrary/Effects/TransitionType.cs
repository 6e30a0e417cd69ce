/*
 * Transition kinds ON, BOUNCE, OFF and SWITCH, numbered 0 to 3.
 */
namespace GameLibrary.Effects
{
    public enum TransitionType
    {
        ON,
        BOUNCE,
        OFF,
        SWITCH
    }
}
