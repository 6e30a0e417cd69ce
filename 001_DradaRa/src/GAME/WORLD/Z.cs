namespace DradaRa.GAME.WORLD
{
    /// <summary>
    /// Z SHORTCUTS
    /// </summary>
    public class Z
    {


        /// <summary>
        /// PLAYER
        /// </summary>
        public static float Z_PLAYER = 700;

        /// <summary>
        /// INTERFACE FRONT the game
        /// </summary>
        public static float Z_INTERFACE = 100;


        /// <summary>
        /// Constructor
        /// </summary>
        public Z()
        {
        }





    }
}
