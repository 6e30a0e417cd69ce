namespace DradaRa.GAME.WorldObjects.Actors.Actions
{
  using HELLYEAH_Shared;
  using Microsoft.Xna.Framework;
  using Microsoft.Xna.Framework.Audio;
  using Microsoft.Xna.Framework.Content;
  using Microsoft.Xna.Framework.Graphics;
  using DradaRa;
  using DradaRa.GAME.WORLD;

  /// -------------------------------------------------------------------------------------------------
  ///
  /// <summary>   An action of a constructed trap targeting an enemy in its range. </summary>
  ///
  /// <seealso cref="T:GAME.WorldObjects.Actors.Actions.GameAction"/>
  ///
  /// -------------------------------------------------------------------------------------------------
  public class ActionTrapTargetEnemy : GameAction
  {
    /// <summary>
    /// Not read by any code in this class; the trap does not use a direction-change timer here.
    /// </summary>
    private const int TIMER_CHANGE_DIRECTION = 60;

    /// -------------------------------------------------------------------------------------------------
    ///
    /// <summary>   Initializes a new instance of the <see cref="ActionTrapTargetEnemy"/> class.
    ///             Default Trap constructor </summary>
    ///
    /// -------------------------------------------------------------------------------------------------
    protected ActionTrapTargetEnemy()
    {
    }

    /// -------------------------------------------------------------------------------------------------
    ///
    /// <summary>   Initializes a new instance of the <see cref="ActionTrapTargetEnemy"/> class. Normal
    ///             Constructor. </summary>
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
    public ActionTrapTargetEnemy(ACTION_PRIORITY _priority, int _partDecoIdx, Vector2 _partDecoDec, string _spriteFolder, Actor _actor, ContentManager _content, SpriteBatch _spriteBatch) :
      base(_priority, _partDecoIdx, _partDecoDec, _spriteFolder + "Shoot", _actor, _content, _spriteBatch)
    {
      // Runs after the base constructor so the trap action name is set on every instance built
      // with a sprite folder.
      Initialize();
    }

    /// -------------------------------------------------------------------------------------------------
    ///
    /// <summary>   Initializes a new instance of the <see cref="ActionTrapTargetEnemy"/> class. Normal
    ///             constructor, sprite and content will be defined in derivates action. </summary>
    ///
    /// <param name="_priority">                  The priority. </param>
    /// <param name="_partDecoIdx">               Zero-based index of the part position deco. </param>
    /// <param name="_partDecoDec">               The part position deco offset. </param>
    /// <param name="_actor">                     The actor. </param>
    ///
    /// -------------------------------------------------------------------------------------------------
    public ActionTrapTargetEnemy(ACTION_PRIORITY _priority, int _partDecoIdx, Vector2 _partDecoDec, Actor _actor) :
      base(_priority, _partDecoIdx, _partDecoDec, _actor)
    {
      // Same tagging as the sprite constructor; derived actions that load their own sprite still
      // report ACTION_TARGET_ENEMY.
      Initialize();
    }

    /// -------------------------------------------------------------------------------------------------
    ///
    /// <summary>   Initializes this object. </summary>
    ///
    /// -------------------------------------------------------------------------------------------------
    private void Initialize()
    {
      // The trap action name is what identifies this action among the trap's actions; Clone copies
      // it rather than calling Initialize.
      m_trapActionName = TRAP_ACTION.TARGET_ENEMY;
    }

    /// -------------------------------------------------------------------------------------------------
    ///
    /// <summary>   Deep copy of an Action object. </summary>
    ///
    /// <param name="_actor">   The actor owning the Action. </param>
    ///
    /// <returns>   A copy of this Action. </returns>
    ///
    /// -------------------------------------------------------------------------------------------------
    public override object Clone(Actor _actor)
    {
      // The protected parameterless constructor skips Initialize, so every field that matters is
      // copied by hand below.
      ActionTrapTargetEnemy action = new ActionTrapTargetEnemy();

      // A clone of a sprite-less action keeps a null sprite instead of sharing this one.
      if (null != m_sprite)
      {
        // Each clone gets its own sprite instance so animation state is not shared between trap
        // copies.
        action.m_sprite = new GameLibrary.LowLevel.CLASS_SPR(m_sprite);
      }

      action.m_priority = m_priority;
      action.m_actionStarted = m_actionStarted;
      // The clone is bound to the new owner, not to this action's actor.
      action.m_actor = _actor;
      action.m_isNotFallingOnEdges = m_isNotFallingOnEdges;
      action.m_partDecoIdx = m_partDecoIdx;
      action.m_partDecoDec = m_partDecoDec;
      action.m_nbRequiredConseqTrig = m_nbRequiredConseqTrig;
      action.m_nbConsecutiveTriggers = m_nbConsecutiveTriggers;
      action.m_playerActionName = m_playerActionName;
      action.m_isUnderControl = m_isUnderControl;
      action.m_actionComplete = m_actionComplete;
      // Without this copy the clone would lose its trap action tag, since Initialize is not
      // called.
      action.m_trapActionName = m_trapActionName;

      return action;
    }

    /// -------------------------------------------------------------------------------------------------
    ///
    /// <summary>   checks if the Action must happen. </summary>
    ///
    /// <param name="_elapsed"> Elapsed time. </param>
    ///
    /// <returns>   The constraint check result. </returns>
    ///
    /// -------------------------------------------------------------------------------------------------
    public override HELLYEAH_Shared.ACTION_PRIORITY CheckEvent(float _elapsed)
    {
      // The trap must be constructed
      if ((false == m_actor.IsConstructed()) || (false == m_actor.FindEnemyInRange()))
      {
        // Stopping here ends a running shot as soon as the trap is unbuilt or no enemy is left in
        // range, not only when it first fails to start.
        Stop();
        return ACTION_PRIORITY.NONE;
      }

      // Only a constructed trap with an enemy in range reaches the base priority check.
      return base.CheckEvent(_elapsed);
    }

    /// -------------------------------------------------------------------------------------------------
    ///
    /// <summary>   Start the trap action. Reimplementation of the base copy. </summary>
    ///
    /// -------------------------------------------------------------------------------------------------
    public override void Start()
    {
      // Kept as an explicit override; behaviour is the base start.
      base.Start();
    }

    /// -------------------------------------------------------------------------------------------------
    ///
    /// <summary>   Main Update function. </summary>
    ///
    /// <param name="_elapsed"> Elapsed time. </param>
    ///
    /// -------------------------------------------------------------------------------------------------
    public override void Update(float _elapsed)
    {
      // Sets the delta position to the current position every frame, before the base update runs.
      m_actor.SetDeltaPosition(m_actor.Position);

      base.Update(_elapsed);
    }
  }
}
