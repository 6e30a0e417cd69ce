/*
 * Declares managed entry points into a native library: each static extern method is bound by name
 * to an export of ArkSteamWrapper.dll when it is first called. No logic lives here, so behaviour
 * and any required call order come from the native side. Data crosses by default marshaling: ANSI
 * strings, values returned directly or written back through ref parameters, and cloud file bytes
 * moved through caller-supplied unmanaged buffers.
 */
using System;
using System.Runtime.InteropServices;

namespace DradaRa.PCONLY
{
    public static class SteamWrapper
    {
        /// <summary>
        /// Starts false and is never updated in this class, so its value reflects only what callers
        /// assign.
        /// </summary>
        public static bool Initialized = false;

        /// <summary>
        /// A missing DLL throws DllNotFoundException and a missing export throws
        /// EntryPointNotFoundException, both at the first call rather than when the class loads.
        /// </summary>
        [DllImport("ArkSteamWrapper.dll")]
        public static extern void ArkDebugClearAllAchievements();

        [DllImport("ArkSteamWrapper.dll")]
        public static extern int ArkSteamInit(Int32 iAppId, Int32 iFullAppId);

        [DllImport("ArkSteamWrapper.dll")]
        public static extern void ArkSteamClose();

        /// <summary>
        /// A bool return uses the default four-byte Win32 BOOL marshaling, so the export must
        /// return a 32-bit value; the same holds for every bool below.
        /// </summary>
        [DllImport("ArkSteamWrapper.dll")]
        public static extern bool ArkSteamUpdate();

        [DllImport("ArkSteamWrapper.dll")]
        public static extern string ArkGetPlayerName();
        [DllImport("ArkSteamWrapper.dll")]
        public static extern UInt32 ArkGetPlayerId();
        
        [DllImport("ArkSteamWrapper.dll")]
        public static extern bool ArkIsOverlayActive();

        [DllImport("ArkSteamWrapper.dll")]
        public static extern void ArkSetAchievement(int iAchievementID);
        /// <summary>
        /// newRank is passed by reference, so the native side receives its address and can
        /// overwrite the caller's variable.
        /// </summary>
        [DllImport("ArkSteamWrapper.dll")]
        public static extern void ArkSendScore(UInt64 iScore, ref int newRank);
        [DllImport("ArkSteamWrapper.dll")]
        public static extern void ArkSendStats(Int32 iLastZonePlayed);
        /// <summary>
        /// Because these are ref rather than out, all seven arguments must be assigned before the
        /// call; the export receives their addresses, and the int result comes back separately.
        /// </summary>
        [DllImport("ArkSteamWrapper.dll")]
        public static extern int ArkGetStats(ref int iOutTotalAchievements, ref Int32 iOutLastZonePlayed,
            ref Int32 iOutLastDayPlayed, ref Int32 iOutLastMonthPlayed, ref Int32 iOutLastYearPlayed,
            ref Int32 iOutLastHourPlayed, ref Int32 iOutLastMinPlayed);

        [DllImport("ArkSteamWrapper.dll")]
        public static extern bool ArkIsLeaderboardReady();
        [DllImport("ArkSteamWrapper.dll")]
        public static extern bool ArkIsLeaderboardLoading();
        [DllImport("ArkSteamWrapper.dll")]
        public static extern bool ArkIsLeaderboardItemsDownloading();
        [DllImport("ArkSteamWrapper.dll")]
        public static extern bool ArkDownloadLeaderboard(int iLeaderboardView, int offset);
        [DllImport("ArkSteamWrapper.dll")]
        public static extern int ArkGetLeaderboardTotalCount();
        [DllImport("ArkSteamWrapper.dll")]
        public static extern int ArkGetLeaderboardItemsCount();
        [DllImport("ArkSteamWrapper.dll")]
        public static extern string ArkGetLeaderboardItemName(int iIndex);
        [DllImport("ArkSteamWrapper.dll")]
        public static extern int ArkGetLeaderboardItemRank(int iIndex);
        [DllImport("ArkSteamWrapper.dll")]
        public static extern int ArkGetLeaderboardItemScore(int iIndex);
        [DllImport("ArkSteamWrapper.dll")]
        public static extern bool ArkIsPlayerAtLeaderboardIndex(int iIndex);
        [DllImport("ArkSteamWrapper.dll")]
        public static extern int ArkGetPlayerNewRanking();
        [DllImport("ArkSteamWrapper.dll")]
        public static extern bool ArkIsUploadingScore();

        [DllImport("ArkSteamWrapper.dll")]
        public static extern string ArkGetCurrentLanguage();

        [DllImport("ArkSteamWrapper.dll")]
        public static extern void ArkOpenStore();

        [DllImport("ArkSteamWrapper.dll")]
        public static extern void ArkSetRichPresence(string szStatus);

        [DllImport("ArkSteamWrapper.dll")]
        public static extern bool ArkCloudFileExists(string szFilename);
        /// <summary>
        /// pBuffer must point to unmanaged memory of at least iBytesToRead bytes, for example from
        /// Marshal.AllocHGlobal, and the caller frees it afterwards.
        /// </summary>
        [DllImport("ArkSteamWrapper.dll")]
        public static extern bool ArkCloudFileRead(string szFilename, IntPtr pBuffer, Int32 iBytesToRead);
        [DllImport("ArkSteamWrapper.dll")]
        public static extern bool ArkCloudFileWrite(string szFilename, IntPtr pBuffer, Int32 iBytesToWrite);
        [DllImport("ArkSteamWrapper.dll")]
        public static extern bool ArkCloudFileDelete(string szFilename);
        [DllImport("ArkSteamWrapper.dll")]
        public static extern int ArkCloudGetFileSize(string szFilename);
    };
}
