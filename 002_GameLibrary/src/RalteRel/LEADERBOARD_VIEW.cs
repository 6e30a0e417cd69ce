/*
 * Leaderboard views TOP, PLAYER and FRIENDS, with NB as their count, 3.
 */
namespace RalteRel
{
    public enum LEADERBOARD_VIEW
    {
        TOP,
        PLAYER,
        FRIENDS,
        NB
    }
}
