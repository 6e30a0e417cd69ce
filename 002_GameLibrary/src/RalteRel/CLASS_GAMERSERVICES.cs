/*
 * Shared static state for the network session and the leaderboard: enums that name their stages,
 * plus fields for the current stage and for paging. No transitions are coded here, so other code
 * moves the states forward through the properties.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace RalteRel
{
    public static class CLASS_GAMERSERVICES
    {
        public enum NETWORK_STATE
        {
            NotCreated = 0,
            Creating,
            Ready,
        }

        public enum LEADERBOARD_STATE
        {
            NONE = 0,
            START_CONNECT,
            WAIT_CONNECT,
            START_WRITING,
            WAIT_DISCONNECT,
            NONE_CLOSING,
            // Read side, used by the leaderboard menu: page requested, download running, rows ready.
            LBS_READDATA,
            LBS_INITDATA,
            LBS_LOCALCHECK
        }

        /// <summary>
        /// The write stage starts at NONE.
        /// </summary>
        static LEADERBOARD_STATE m_leaderboardWriteState = LEADERBOARD_STATE.NONE;

        public static LEADERBOARD_STATE LeaderboardWriteState
        {
            get { return CLASS_GAMERSERVICES.m_leaderboardWriteState; }
            set { CLASS_GAMERSERVICES.m_leaderboardWriteState = value; }
        }

        /// <summary>
        /// Starts as NotCreated, the default of an enum field.
        /// </summary>
        static NETWORK_STATE m_nerworkState;

        /// <summary>
        /// Paging values read together with PAGE_SIZE.
        /// </summary>
        public static int m_leaderboardSize = 0;
        public static int m_currentPageOffset = 0;

        public static NETWORK_STATE NerworkState
        {
            get { return CLASS_GAMERSERVICES.m_nerworkState; }
            set { CLASS_GAMERSERVICES.m_nerworkState = value; }
        }

        /// <summary>
        /// Number of leaderboard rows per page.
        /// </summary>
        public const int PAGE_SIZE = 6;
    }
}
