using System;
using Microsoft.Xna.Framework;

namespace DradaRa.PCONLY
{
    /// <summary>
    /// Frame timer of the PC code, updated once a frame by the game.
    /// </summary>
    public static class ARKTimerPC
    {
        public static int m_deltaTime = 0;          // Milliseconds of the last frame
        public static long m_lastTicks = 0;         // Ticks (100 ns) of the last frame

        public static void UpdateDeltaTimePC(GameTime gameTime)
        {
            m_lastTicks = gameTime.ElapsedGameTime.Ticks;
            m_deltaTime = (int)(m_lastTicks / TimeSpan.TicksPerMillisecond);
        }
    }
}
