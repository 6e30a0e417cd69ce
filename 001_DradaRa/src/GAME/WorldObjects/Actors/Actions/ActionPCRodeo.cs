namespace DradaRa.GAME.WorldObjects.Actors.Actions
{
  using Microsoft.Xna.Framework;
  using Microsoft.Xna.Framework.Audio;
  using Microsoft.Xna.Framework.Content;
  using Microsoft.Xna.Framework.Graphics;

  using HELLYEAH_Shared;

  using GameLibrary.LowLevel;
  using DradaRa;
  using DradaRa.GAME.WorldObjects.Actors;

  /// -------------------------------------------------------------------------------------------------
  ///
  /// <summary>   Pc rodeo action. </summary>
  ///
  /// <seealso cref="T:GAME.WorldObjects.Actors.Actions.ActionPlayer"/>
  ///
  /// -------------------------------------------------------------------------------------------------
  public class ActionPCRodeo : ActionPlayer
  {
    /// <summary>
    /// Y position when the plunge began; compared with the landing Y on stop to log the fall
    /// height.
    /// </summary>
    private float m_startingHeight;

    /// -------------------------------------------------------------------------------------------------
    ///
    /// <summary>   Normal Constructor. </summary>
    ///
    /// <param name="_priority">                  The priority. </param>
    /// <param name="_partDecoIdx">               Zero-based index of the part position deco. </param>
    /// <param name="_partDecoDec">               The part position deco offset. </param>
    /// <param name="_spriteFolder">              The sprite folder. </param>
    /// <param name="_actor">                     The actor. </param>
    /// <param name="_content">                   The content. </param>
    /// <param name="_spriteBatch">               The sprite batch. </param>
    ///
    /// -------------------------------------------------------------------------------------------------
    public ActionPCRodeo(ACTION_PRIORITY _priority, int _partDecoIdx, Vector2 _partDecoDec, string _spriteFolder, Actor _actor, ContentManager _content, SpriteBatch _spriteBatch) :
      base(_priority, _partDecoIdx, _partDecoDec, _spriteFolder + "Rodeo", _actor, _content, _spriteBatch)
    {
      Initialize();
    }

    /// -------------------------------------------------------------------------------------------------
    ///
    /// <summary>   Initializes a new instance of the <see cref="ActionPCRodeo"/> class. </summary>
    ///
    /// <param name="_priority">                  The priority. </param>
    /// <param name="_partDecoIdx">               Zero-based index of the part position deco. </param>
    /// <param name="_partDecoDec">               The part position deco offset. </param>
    /// <param name="_actor">                     The actor. </param>
    ///
    /// -------------------------------------------------------------------------------------------------
    public ActionPCRodeo(ACTION_PRIORITY _priority, int _partDecoIdx, Vector2 _partDecoDec, Actor _actor) :
      base(_priority, _partDecoIdx, _partDecoDec, _actor)
    {
        Initialize();
    }

    /// -------------------------------------------------------------------------------------------------
    ///
    /// <summary>   Initializes this object. </summary>
    ///
    /// -------------------------------------------------------------------------------------------------
    private void Initialize()
    {
      m_playerActionName = Player.PLAYER_ACTION.RODEO;
    }

    /// -------------------------------------------------------------------------------------------------
    ///
    /// <summary>   Stop action. </summary>
    ///
    /// -------------------------------------------------------------------------------------------------
    public override void Stop()
    {
      if (true == m_actionStarted)
      {
        // Screen Y grows downward in XNA, so landing Y minus starting Y is positive for a fall;
        // e.g. starting at 300 and landing at 820 logs 520.
        GameMain.MissionManager.Log.RollingAttackHeight = m_actor.Position.Y - m_startingHeight;
      }

      // The height is logged before the base stop, while the started flag still shows the plunge
      // really ran.
      base.Stop();
    }

    /// -------------------------------------------------------------------------------------------------
    ///
    /// <summary>   ReInit the ActionPCRodeo. </summary>
    ///
    /// -------------------------------------------------------------------------------------------------
    public override void ReInit()
    {
      base.ReInit();
    }

    /// -------------------------------------------------------------------------------------------------
    ///
    /// <summary>   Start pc rodeo action. </summary>
    ///
    /// -------------------------------------------------------------------------------------------------
    public override void Start()
    {
      // Captured before anything moves the actor so the logged height covers the whole plunge.
      m_startingHeight = m_actor.Position.Y;
      // Cleared so a plunge that never stops does not leave the previous height in the log.
      GameMain.MissionManager.Log.RollingAttackHeight = 0;

      m_idxSound = SFMAGame.AudioBank.PlaySound("PLAYERRODEO", m_actor.AudioEmitter);

      // Horizontal and previous vertical motion are wiped so the plunge falls straight down.
      m_actor.ResetVelocity();
      m_actor.SetMovement(Vector2.Zero);

      // Awards 1 XP for each rolling attack
      DradaRa.GAME.WORLD.World.AchievementsManager.AwardXP(Poof.GAME.Progression.XP_SOURCE.ROLLING_ATTACK, 1);

      //Update save file for achievements
      SFMAGame.WorldSave.m_nbTotalRodeoAttack++;
      // Thresholds are checked highest first, so each start awards at most one achievement: more
      // than 15 gives the first, more than 75 the second, more than 200 the third. The counter is
      // saved data and is raised before the check, so the 16th plunge is the first to award.
      if (SFMAGame.WorldSave.m_nbTotalRodeoAttack > 200)
      {
        POOFGamerServices.AwardAchievement(Poof.TEXTS.ACHIEVEMENTS.ACH_USE_RODEO_3);
      }
      else if (SFMAGame.WorldSave.m_nbTotalRodeoAttack > 75)
      {
        POOFGamerServices.AwardAchievement(Poof.TEXTS.ACHIEVEMENTS.ACH_USE_RODEO_2);
      }
      else if (SFMAGame.WorldSave.m_nbTotalRodeoAttack > 15)
      {
        POOFGamerServices.AwardAchievement(Poof.TEXTS.ACHIEVEMENTS.ACH_USE_RODEO_1);
      }

      // Called last so all the setup above is in place when the base start runs.
      base.Start();
    }

    /// -------------------------------------------------------------------------------------------------
    ///
    /// <summary>   Check event. </summary>
    ///
    /// <param name="_elapsed"> Elapsed time. </param>
    ///
    /// <returns>   if the Action is started or not. </returns>
    ///
    /// -------------------------------------------------------------------------------------------------
    public override HELLYEAH_Shared.ACTION_PRIORITY CheckEvent(float _elapsed)
    {
      // Either of the two gamepad buttons at indices 19 and 20 triggers the plunge; bit 1 is the
      // held state.
      bool buttonIsDown = (((int)CLASS_GAMEPAD.m_gpad.m_gpadButtons[19]) & 1) != 0 || (((int)CLASS_GAMEPAD.m_gpad.m_gpadButtons[20]) & 1) != 0;
      // The button counts only once the rolling upgrade has been bought.
      buttonIsDown &= GameMain.ProgressionUpgradesData.m_upgradeRolling;

      // A new plunge starts only in the air; once started it carries on through this check until
      // Update stops it on landing.
      if (((false == m_actor.IsOnGround) && buttonIsDown) ||
        (true == m_actionStarted))
      {
        return base.CheckEvent(_elapsed);
      }

      // Calling Stop when idle is harmless because Stop logs the height only for a started action.
      Stop();
      return ACTION_PRIORITY.NONE;
    }

    /// -------------------------------------------------------------------------------------------------
    ///
    /// <summary>   Checks if a new action begins or not. </summary>
    ///
    /// <param name="_elapsed"> Elapsed time. </param>
    ///
    /// -------------------------------------------------------------------------------------------------
    public override void Update(float _elapsed)
    {
      // The downward speed is forced to 1700 every frame, so gravity and input cannot change the
      // plunge speed.
      m_actor.SetVelocity(new Vector2(0, 1700));

      if (true == m_actor.IsOnGround)
      {
        // Touching the ground ends the plunge, which logs the height through Stop.
        Stop();
      }
    }  
  }
}
