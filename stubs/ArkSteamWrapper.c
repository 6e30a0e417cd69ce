/*
 * Stand-in for ArkSteamWrapper.dll, the native Steam wrapper that
 * 002_GameLibrary/src/DradaRa/PCONLY/SteamWrapper.cs imports. Built by stubs/Stubs.csproj
 * with gcc as libArkSteamWrapper.dll.so, the name .NET loads for "ArkSteamWrapper.dll" on Linux.
 *
 * Steam is the store, and this stand-in answers that the game is not paid for: ArkSteamInit
 * refuses (ARK_INIT_NOT_OWNED) unless a test has called ArkStandInGrantLicence just before.
 * Nothing else opens that gate.
 *
 * Everything else works locally, in <data>/ArkSteamWrapper/ where <data> is $XDG_DATA_HOME,
 * else ~/.local/share:
 *   cloud/<file>       cloud files (ArkCloudFile*)
 *   scores.txt         "<player id> <best score> <name>" per player (ArkSendScore, leaderboards)
 *   achievements.txt   one achievement id a line (ArkSetAchievement)
 *   stats.txt          "<zone> <year> <month> <day> <hour> <min>" (ArkSendStats, ArkGetStats)
 * The player is the machine user: id = uid, name = login name.
 * Default .NET marshalling: bool is a 4-byte int, returned strings are malloc'd (freed by .NET
 * with CoTaskMemFree, which is free on Linux), string arguments are UTF-8.
 */
#include <limits.h>
#include <pthread.h>
#include <pwd.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <time.h>
#include <unistd.h>

#define EXPORT __attribute__((visibility("default")))
#define ARK_INIT_NOT_OWNED -2   /* neither 0 (run) nor -3 (offline) */
#define PAGE_ROWS 6             /* rows the leaderboard menu shows a page */
#define MAX_ROWS 1024

typedef struct { unsigned id; unsigned long long score; char name[64]; } Row;

static pthread_mutex_t s_lock = PTHREAD_MUTEX_INITIALIZER;
static int s_licenceGranted = 0;
static int s_uploading = 0;
static int s_newRank = 0;
static Row s_page[PAGE_ROWS];
static int s_pageRank[PAGE_ROWS];
static int s_pageCount = 0;
static int s_total = 0;

/* <data>/ArkSteamWrapper/<sub><name>, <data> being $XDG_DATA_HOME or ~/.local/share. */
static void DataPath(char *out, const char *sub, const char *name)
{
    const char *xdg = getenv("XDG_DATA_HOME"), *home = getenv("HOME");
    struct passwd *pw;
    if (xdg && *xdg)
        snprintf(out, PATH_MAX, "%s/ArkSteamWrapper/%s%s", xdg, sub, name);
    else
    {
        if (!home || !*home)
            home = (pw = getpwuid(getuid())) ? pw->pw_dir : "/tmp";
        snprintf(out, PATH_MAX, "%s/.local/share/ArkSteamWrapper/%s%s", home, sub, name);
    }
}

/* Creates every folder above the file named by path. */
static void MakeParents(const char *path)
{
    char tmp[PATH_MAX];
    snprintf(tmp, sizeof tmp, "%s", path);
    for (char *p = tmp + 1; *p; p++)
        if (*p == '/')
        {
            *p = 0;
            mkdir(tmp, 0755);
            *p = '/';
        }
}

static char *Dup(const char *s)
{
    char *r = malloc(strlen(s) + 1);
    strcpy(r, s);
    return r;
}

static const char *UserName(void)
{
    struct passwd *pw = getpwuid(getuid());
    return pw && pw->pw_name ? pw->pw_name : "Player";
}

/* Reads scores.txt, ranked best first (ties keep file order). */
static int ReadScores(Row *rows)
{
    char path[PATH_MAX];
    int n = 0;
    DataPath(path, "", "scores.txt");
    FILE *f = fopen(path, "r");
    if (!f)
        return 0;
    while (n < MAX_ROWS && fscanf(f, "%u %llu %63[^\n]", &rows[n].id, &rows[n].score, rows[n].name) == 3)
        n++;
    fclose(f);
    for (int i = 1; i < n; i++)
        for (int j = i; j > 0 && rows[j].score > rows[j - 1].score; j--)
        {
            Row t = rows[j];
            rows[j] = rows[j - 1];
            rows[j - 1] = t;
        }
    return n;
}

static int RankOf(const Row *rows, int n, unsigned id)
{
    for (int i = 0; i < n; i++)
        if (rows[i].id == id)
            return i;
    return -1;
}

/* The one way through the gate, for tests only (through their own DllImport): the next
   ArkSteamInit, and only that one, answers 0. Nothing in the program or the stand-ins calls it. */
EXPORT void ArkStandInGrantLicence(void)
{
    s_licenceGranted = 1;
}

EXPORT int ArkSteamInit(int32_t iAppId, int32_t iFullAppId)
{
    if (s_licenceGranted)
    {
        s_licenceGranted = 0;
        return 0;
    }
    fprintf(stderr, "ArkSteamWrapper stand-in: the store answers that this user has not paid for the game (ArkSteamInit = %d).\n", ARK_INIT_NOT_OWNED);
    return ARK_INIT_NOT_OWNED;
}

EXPORT void ArkSteamClose(void) {}
EXPORT int ArkSteamUpdate(void) { return 1; }
EXPORT unsigned ArkGetPlayerId(void) { return (unsigned)getuid(); }
EXPORT char *ArkGetPlayerName(void) { return Dup(UserName()); }
EXPORT int ArkIsOverlayActive(void) { return 0; }
EXPORT char *ArkGetCurrentLanguage(void) { return Dup("english"); }
EXPORT void ArkOpenStore(void) {}
EXPORT void ArkSetRichPresence(const char *szStatus) {}

/* Achievements: each id once in achievements.txt. */
static int CountAchievements(int find)
{
    char path[PATH_MAX];
    int id, n = 0, found = 0;
    DataPath(path, "", "achievements.txt");
    FILE *f = fopen(path, "r");
    if (!f)
        return 0;
    while (fscanf(f, "%d", &id) == 1)
    {
        n++;
        if (id == find)
            found = 1;
    }
    fclose(f);
    return find >= 0 ? found : n;
}

EXPORT void ArkSetAchievement(int iAchievementID)
{
    char path[PATH_MAX];
    pthread_mutex_lock(&s_lock);
    if (!CountAchievements(iAchievementID))
    {
        DataPath(path, "", "achievements.txt");
        MakeParents(path);
        FILE *f = fopen(path, "a");
        if (f)
        {
            fprintf(f, "%d\n", iAchievementID);
            fclose(f);
        }
    }
    pthread_mutex_unlock(&s_lock);
}

EXPORT void ArkDebugClearAllAchievements(void)
{
    char path[PATH_MAX];
    DataPath(path, "", "achievements.txt");
    remove(path);
}

EXPORT void ArkSendStats(int32_t iLastZonePlayed)
{
    char path[PATH_MAX];
    time_t now = time(NULL);
    struct tm t;
    localtime_r(&now, &t);
    DataPath(path, "", "stats.txt");
    MakeParents(path);
    FILE *f = fopen(path, "w");
    if (f)
    {
        fprintf(f, "%d %d %d %d %d %d\n", iLastZonePlayed, t.tm_year + 1900, t.tm_mon + 1, t.tm_mday, t.tm_hour, t.tm_min);
        fclose(f);
    }
}

/* Returns 1 when stats were sent before (all values filled), else 0 with only the
   achievement count filled. */
EXPORT int ArkGetStats(int *iOutTotalAchievements, int32_t *iOutLastZonePlayed, int32_t *iOutLastDayPlayed,
    int32_t *iOutLastMonthPlayed, int32_t *iOutLastYearPlayed, int32_t *iOutLastHourPlayed, int32_t *iOutLastMinPlayed)
{
    char path[PATH_MAX];
    int ok = 0;
    *iOutTotalAchievements = CountAchievements(-1);
    DataPath(path, "", "stats.txt");
    FILE *f = fopen(path, "r");
    if (f)
    {
        ok = fscanf(f, "%d %d %d %d %d %d", iOutLastZonePlayed, iOutLastYearPlayed, iOutLastMonthPlayed,
            iOutLastDayPlayed, iOutLastHourPlayed, iOutLastMinPlayed) == 6;
        fclose(f);
    }
    return ok;
}

/* Keeps the player's best score and gives the player's 0-based rank after it. */
EXPORT void ArkSendScore(uint64_t iScore, int *newRank)
{
    static Row rows[MAX_ROWS + 1];
    char path[PATH_MAX], tmp[PATH_MAX + 4];
    unsigned me = ArkGetPlayerId();
    pthread_mutex_lock(&s_lock);
    s_uploading = 1;
    int n = ReadScores(rows);
    int r = RankOf(rows, n, me);
    if (r < 0)
    {
        r = n++;
        rows[r].id = me;
        rows[r].score = iScore;
        snprintf(rows[r].name, sizeof rows[r].name, "%s", UserName());
    }
    else if (iScore > rows[r].score)
        rows[r].score = iScore;
    DataPath(path, "", "scores.txt");
    MakeParents(path);
    snprintf(tmp, sizeof tmp, "%s.tmp", path);
    FILE *f = fopen(tmp, "w");
    if (f)
    {
        for (int i = 0; i < n; i++)
            fprintf(f, "%u %llu %s\n", rows[i].id, rows[i].score, rows[i].name);
        fclose(f);
        rename(tmp, path);
    }
    n = ReadScores(rows);
    s_newRank = RankOf(rows, n, me);
    if (newRank)
        *newRank = s_newRank;
    pthread_mutex_unlock(&s_lock);
}

/* True once after a score was sent, then false: the upload is over. */
EXPORT int ArkIsUploadingScore(void)
{
    int r = s_uploading;
    s_uploading = 0;
    return r;
}

EXPORT int ArkGetPlayerNewRanking(void) { return s_newRank; }
EXPORT int ArkIsLeaderboardReady(void) { return 1; }
EXPORT int ArkIsLeaderboardLoading(void) { return 0; }
EXPORT int ArkIsLeaderboardItemsDownloading(void) { return 0; }

/* Fills one page at once. View 0: from the 1-based rank offset; 1: the page around the player;
   2: friends, of which the stand-in has none, so only the player's own row. */
EXPORT int ArkDownloadLeaderboard(int iLeaderboardView, int offset)
{
    static Row rows[MAX_ROWS];
    pthread_mutex_lock(&s_lock);
    int n = ReadScores(rows), me = RankOf(rows, n, ArkGetPlayerId()), start = offset - 1, end;
    if (iLeaderboardView == 1 && me >= 0)
    {
        start = me - PAGE_ROWS / 2;
        if (start > n - PAGE_ROWS)
            start = n - PAGE_ROWS;
    }
    if (start < 0)
        start = 0;
    end = start + PAGE_ROWS < n ? start + PAGE_ROWS : n;
    if (end < start)
        end = start;
    if (iLeaderboardView == 2)
    {
        start = me < 0 ? 0 : me;
        end = me < 0 ? 0 : me + 1;
    }
    for (s_pageCount = 0; start < end; start++, s_pageCount++)
    {
        s_page[s_pageCount] = rows[start];
        s_pageRank[s_pageCount] = start + 1;
    }
    s_total = n;
    pthread_mutex_unlock(&s_lock);
    return 1;
}

EXPORT int ArkGetLeaderboardTotalCount(void) { return s_total; }
EXPORT int ArkGetLeaderboardItemsCount(void) { return s_pageCount; }

static int OnPage(int i) { return i >= 0 && i < s_pageCount; }
EXPORT char *ArkGetLeaderboardItemName(int iIndex) { return Dup(OnPage(iIndex) ? s_page[iIndex].name : ""); }
EXPORT int ArkGetLeaderboardItemRank(int iIndex) { return OnPage(iIndex) ? s_pageRank[iIndex] : 0; }
/* Steam scores are 32-bit: larger ones are capped. */
EXPORT int ArkGetLeaderboardItemScore(int iIndex)
{
    return !OnPage(iIndex) ? 0 : s_page[iIndex].score > INT32_MAX ? INT32_MAX : (int)s_page[iIndex].score;
}
EXPORT int ArkIsPlayerAtLeaderboardIndex(int iIndex) { return OnPage(iIndex) && s_page[iIndex].id == ArkGetPlayerId(); }

/* Cloud files: real files under cloud/, named as given (folders created as needed). */
EXPORT int ArkCloudFileWrite(const char *szFilename, const void *pBuffer, int32_t iBytesToWrite)
{
    char path[PATH_MAX], tmp[PATH_MAX + 4];
    int ok;
    DataPath(path, "cloud/", szFilename);
    MakeParents(path);
    snprintf(tmp, sizeof tmp, "%s.tmp", path);
    FILE *f = fopen(tmp, "wb");
    if (!f)
        return 0;
    ok = (iBytesToWrite <= 0 || fwrite(pBuffer, 1, iBytesToWrite, f) == (size_t)iBytesToWrite);
    ok = (fclose(f) == 0) && ok && rename(tmp, path) == 0;
    return ok;
}

EXPORT int ArkCloudFileRead(const char *szFilename, void *pBuffer, int32_t iBytesToRead)
{
    char path[PATH_MAX];
    int ok;
    DataPath(path, "cloud/", szFilename);
    FILE *f = fopen(path, "rb");
    if (!f)
        return 0;
    ok = iBytesToRead <= 0 || fread(pBuffer, 1, iBytesToRead, f) == (size_t)iBytesToRead;
    fclose(f);
    return ok;
}

EXPORT int ArkCloudGetFileSize(const char *szFilename)
{
    char path[PATH_MAX];
    struct stat st;
    DataPath(path, "cloud/", szFilename);
    return stat(path, &st) == 0 ? (int)st.st_size : 0;
}

EXPORT int ArkCloudFileExists(const char *szFilename)
{
    char path[PATH_MAX];
    DataPath(path, "cloud/", szFilename);
    return access(path, F_OK) == 0;
}

EXPORT int ArkCloudFileDelete(const char *szFilename)
{
    char path[PATH_MAX];
    DataPath(path, "cloud/", szFilename);
    return remove(path) == 0;
}
