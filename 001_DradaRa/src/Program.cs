using System;

namespace DradaRa
{
#if WINDOWS || LINUX
    /// <summary>
    /// The main class.
    /// </summary>
    public static class Program
    {
        #region Private Fields
        //==========================================================================
        private static SFMAGame game;
        #endregion

        #region Private Methods
        //==========================================================================
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            using (SFMAGame game = new SFMAGame())
            {
                // MonoGame's Run needs the graphics device that a refused store check never makes.
                if (game.isSteamOk)
                    game.Run();
            }
        }
        #endregion
    }
#endif
}
