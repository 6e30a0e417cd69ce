/*
 * Gathers gamer-service entry points as static methods for leaderboards, achievements, trial
 * unlocking and per-frame update and drawing. Achievement awarding is the path with working logic:
 * a caller passes an achievement key string, AwardAchievement scans STEAM_ACHIEVEMENTS for it and
 * hands the matching array position to SteamWrapper.ArkSetAchievement. Because the wrapper
 * receives only that position, the order of the array is the link between the key names and the
 * numbered achievements on the platform side.
 */
using System;
using Microsoft.Xna.Framework;
using Poof.TEXTS;
using DradaRa.PCONLY;

namespace DradaRa
{
  public static class POOFGamerServices
  {
    //Static Data
    public static string[] LEADERBOARDS_NAMES = { "Ranking_Leaderboard" };
    /// <summary>
    /// Position in this array is the numeric achievement id passed to the wrapper, for example
    /// ACH_GAMES_ON is 0 and ACH_DEATH_1 is 1, so inserting or reordering entries shifts every
    /// later id.
    /// </summary>
    public static string[]
      STEAM_ACHIEVEMENTS = {    ACHIEVEMENTS.ACH_GAMES_ON
                              , ACHIEVEMENTS.ACH_DEATH_1
                              , ACHIEVEMENTS.ACH_DEATH_2
                              , ACHIEVEMENTS.ACH_DEATH_3
                              , ACHIEVEMENTS.ACH_END_GAME
                              , ACHIEVEMENTS.ACH_GET_ROOM_1
                              , ACHIEVEMENTS.ACH_GET_ROOM_2
                              , ACHIEVEMENTS.ACH_GET_ROOM_3
                              , ACHIEVEMENTS.ACH_POINTS_1
                              , ACHIEVEMENTS.ACH_POINTS_2
                              , ACHIEVEMENTS.ACH_POINTS_3
                              , ACHIEVEMENTS.ACH_USE_ARROW_1
                              , ACHIEVEMENTS.ACH_USE_ARROW_2
                              , ACHIEVEMENTS.ACH_USE_ARROW_3
                              , ACHIEVEMENTS.ACH_USE_FREEZE_1
                              , ACHIEVEMENTS.ACH_USE_FREEZE_2
                              , ACHIEVEMENTS.ACH_USE_FREEZE_3
                              , ACHIEVEMENTS.ACH_USE_KNIFE_1
                              , ACHIEVEMENTS.ACH_USE_KNIFE_2
                              , ACHIEVEMENTS.ACH_USE_KNIFE_3
                              , ACHIEVEMENTS.ACH_USE_LIFE_1
                              , ACHIEVEMENTS.ACH_USE_LIFE_2
                              , ACHIEVEMENTS.ACH_USE_LIFE_3
                              , ACHIEVEMENTS.ACH_USE_LIGHNING_1
                              , ACHIEVEMENTS.ACH_USE_LIGHNING_2
                              , ACHIEVEMENTS.ACH_USE_LIGHNING_3
                              , ACHIEVEMENTS.ACH_USE_POO_1
                              , ACHIEVEMENTS.ACH_USE_POO_2
                              , ACHIEVEMENTS.ACH_USE_POO_3
                              , ACHIEVEMENTS.ACH_USE_RODEO_1
                              , ACHIEVEMENTS.ACH_USE_RODEO_2
                              , ACHIEVEMENTS.ACH_USE_RODEO_3
                              , ACHIEVEMENTS.ACH_USE_SAW_1
                              , ACHIEVEMENTS.ACH_USE_SAW_2
                              , ACHIEVEMENTS.ACH_USE_SAW_3
                              , ACHIEVEMENTS.ACH_USE_TNT_1
                              , ACHIEVEMENTS.ACH_USE_TNT_2
                              , ACHIEVEMENTS.ACH_USE_TNT_3 };

    // -----------------------------------------------

    public static void Initialize( Game _game )
    {
    }

    // -----------------------------------------------

    #region Leaderboards

    public static void WriteToLeaderboard(int _Id, int _score)
    {
    }

    // -----------------------------------------------
    public static void PageDownLeaderboard( int _idx )
    {
    }

    public static void PageUpLeaderboard( int _idx )
    {
    }

    public static void ReadLeaderboard(int _Id, bool _Lifetime)
    {
    }

    /// <summary>
    /// Overload that always asks for the lifetime ranking by forwarding true as _Lifetime.
    /// </summary>
    public static void ReadLeaderboard(int _Id)
    {
      ReadLeaderboard(_Id, true);
    }

    #endregion

    #region Achievements

    public static void GetAchievements()
    {
    }

    // -----------------------------------------------

    public static void AwardAchievement(string achievementKey)
    {
      // PC CASE'S ------------------
      for ( int i = 0; i < STEAM_ACHIEVEMENTS.Length; i++ )
      {
        // String CompareTo uses a culture-sensitive comparison, and a result of 0 means the key
        // matches this entry; a null achievementKey would throw here because the method is called
        // on it.
        if ( achievementKey.CompareTo( STEAM_ACHIEVEMENTS[ i ] ) == 0 )
        {
          // Only the index is sent, so a key whose first match is ACH_USE_KNIFE_1 at position 17
          // makes the wrapper receive 17.
          SteamWrapper.ArkSetAchievement( i );
          // Stopping at the first match means duplicate entries resolve to the lowest index; a key
          // matching no entry leaves the loop without any call, so unknown keys are silently
          // ignored.
          break;
        }
      }
    }

    // -----------------------------------------------

    #endregion

    #region Pass_And_Play_Game


    // -----------------------------------------------

    public static void RefreshTrialMode()
    {
    }

    // -----------------------------------------------

    public static void UnlockFullGame()
    {
    }

    #endregion

    #region Gestion de l'écran

    public static void Update( GameTime _gameTime )
    {
    }

    // -----------------------------------------------

    public static void SetScrollValue(float _val)
    {
    }

    // -----------------------------------------------

    public static void Draw()
    {
    }

    #endregion
  }
}
