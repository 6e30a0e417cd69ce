namespace DradaRa.GAME.Progression
{
  using System.Collections.Generic;
  using Microsoft.Xna.Framework;
  using Microsoft.Xna.Framework.Content;
  using Microsoft.Xna.Framework.Graphics;
  using HELLYEAH_Shared;
  using GameLibrary.LowLevel;
  using DradaRa.GAME.WORLD;

  /// <summary>
  /// The class which displays the progression tree tiers
  /// </summary>
  public class TierUpgradeHud : System.IDisposable
  {
    /// <summary>
    /// Moving speed during update
    /// </summary>
    private const float OFFSET = 10;
    /// <summary>
    /// Offset space between tiers upgrades
    /// </summary>
    private const float SPACE_BETWEEN_UPGRADES_X = 20;
    /// <summary>
    /// Position X for the origin upgrade for all tiers
    /// </summary>
    private const float POS_X_ORIGIN = 200;
    /// <summary>
    /// Position Y of the arrow
    /// </summary>
    private const float POS_Y_ARROW = 515;
    /// <summary>
    /// Offset space between the upgrades of a tier on Y
    /// </summary>
    private const float SPACE_BETWEEN_UPGRADES_Y = 0;
    /// <summary>
    /// Size Y for the Plus button and respective interactable zone
    /// </summary>
    private const float SIZE_UPGRADE_Y = 85.333336f;
    /// <summary>
    /// Size X for the Plus button and respective interactable zone
    /// </summary>
    private const float SIZE_UPGRADE_X = 85.333336f;

    /// <summary>
    /// The id of the item selected by the player to unlock
    /// </summary>
    private static int s_itemSelected;
    /// <summary>
    /// The id of the tier selected by the player to unlock
    /// </summary>
    private static int s_tierSelected;

    /// <summary>
    /// The lock sprite on the arrow
    /// </summary>
    private CLASS_SPR m_sprLock;

    /// <summary>
    /// The arrow sprite
    /// </summary>
    private CLASS_SPR m_sprArrow;
    /// <summary>
    /// The Got It sprites for each unlocked upgrades
    /// </summary>
    private List<CLASS_SPR> m_sprGotIt;
    /// <summary>
    /// The Upgrades sprites
    /// </summary>
    private List<CLASS_SPR> m_sprChoices;
    /// <summary>
    /// The tier value to display
    /// </summary>
    private int m_tierValue;
    /// <summary>
    /// The current Upgrade X position
    /// </summary>
    private float m_virtualPositionUpgradeX;
    /// <summary>
    /// The current Arrow sprite X position
    /// </summary>
    private float m_virtualPositionArrowX;
    /// <summary>
    /// The next Upgrade X position
    /// </summary>
    private float m_nextVirtualPositionUpgradeX;
    /// <summary>
    /// The next Arrow sprite X position
    /// </summary>
    private float m_nextVirtualPositionArrowX;
    /// <summary>
    /// Is the tier moving
    /// </summary>
    private static bool s_isMoving = false;
    /// <summary>
    /// The id of the item that was just unlocked
    /// </summary>
    private static int s_itemBeingUnlocked;
    /// <summary>
    /// The id of the tier of the item that was just unlocked
    /// </summary>
    private static int s_tierBeingUnlocked;

    /// <summary>
    /// Gets the id of the tier selected by the player to unlock
    /// </summary>
    public static int TierSelected
    {
      get
      {
        return s_tierSelected;
      }
    }

    /// <summary>
    /// Gets The id of the item selected by the player to unlock
    /// </summary>
    public static int ItemSelected
    {
      get
      {
        return s_itemSelected;
      }
    }

    /// <summary>
    /// Gets the upgrades sprites
    /// </summary>
    public List<CLASS_SPR> Choices
    {
      get
      {
        return m_sprChoices;
      }
    }

    /// <summary>
    /// Gets the item width
    /// </summary>
    public float ItemWidth
    {
      get
      {
        return m_sprChoices[0].m_sprFrmWidth * m_sprChoices[0].m_sprScaleX;
      }
    }

    /// <summary>
    /// Gets the arrow width
    /// </summary>
    public float ArrowWidth
    {
      get
      {
        return m_sprArrow.m_sprFrmWidth * m_sprArrow.m_sprScaleX;
      }
    }

    /// <summary>
    /// Gets the tier value
    /// </summary>
    public int TierValue
    {
      get
      {
        return m_tierValue;
      }
    }

    /// <summary>
    /// Gets a value indicating whether the tier is moving
    /// </summary>
    public static bool IsMoving
    {
      get
      {
        return s_isMoving;
      }
    }

    /// <summary>
    /// Gets the id of the item that was just unlocked
    /// </summary>
    public static int ItemBeingUnlocked
    {
      get
      {
        return s_itemBeingUnlocked;
      }
    }

    /// <summary>
    /// Gets the id of the tier of the item which was just unlocked
    /// </summary>
    public static int TierBeingUnlocked
    {
      get
      {
        return s_tierBeingUnlocked;
      }
    }

    /// <summary>
    /// Initializes a new instance of the TierUpgradeHud class
    /// </summary>
    /// <param name="_choices">the upgrades available to the player</param>
    /// <param name="_tierValue">the tier value of the tier</param>
    /// <param name="_content">The content manager</param>
    /// <param name="_spriteBatch">The sprite batch manager</param>
    public TierUpgradeHud(List<Upgrade> _choices, int _tierValue, ContentManager _content, SpriteBatch _spriteBatch)
    {
      s_itemBeingUnlocked = -1;
      s_tierBeingUnlocked = -1;

      m_sprLock = new CLASS_SPR("GAME/HUD/ProgressionTree/Arrow_lock", _content, _spriteBatch);
      m_sprLock.m_sprShaderGlobalOn = false;
      m_sprLock.m_sprCameraOn = false;
      m_sprLock.m_sprZ = Z.Z_INTERFACE + 2f;
      m_sprLock.m_sprY = POS_Y_ARROW;
      // Every HUD sprite here uses the same 2/3 scale; sizes below always multiply frame width by
      // this scale.
      m_sprLock.m_sprScaleX = m_sprLock.m_sprScaleY = 0.6666667f;

      m_sprArrow = new CLASS_SPR("GAME/HUD/ProgressionTree/Arrow", _content, _spriteBatch);
      m_sprArrow.m_sprShaderGlobalOn = false;
      m_sprArrow.m_sprCameraOn = false;
      m_sprArrow.m_sprZ = Z.Z_INTERFACE + 4f;
      m_sprArrow.m_sprY = POS_Y_ARROW;
      m_sprArrow.m_sprScaleX = m_sprArrow.m_sprScaleY = 0.6666667f;

      m_sprGotIt = new List<CLASS_SPR>();
      m_sprChoices = new List<CLASS_SPR>();
      m_tierValue = _tierValue;

      int nbOfChoices = _choices.Count;
      int nbOfSpacing = nbOfChoices - 1;
      // Column height of a tier's upgrades; the X size is used for both axes because the upgrade
      // icons are square.
      float totalPicturesHeight = nbOfSpacing * SPACE_BETWEEN_UPGRADES_Y + nbOfChoices * SIZE_UPGRADE_X;
      // Centres the column on the arrow's Y. With 3 upgrades: 3 × 85.33 = 256, so the first centre
      // is 515 − 128 + 42.67 = 429.67.
      float posYInitialisation = POS_Y_ARROW - (totalPicturesHeight / 2) + (SIZE_UPGRADE_X / 2);

      for (int i = 0; i < _choices.Count; ++i)
      {
        // The Got It sprite
        CLASS_SPR _sprGotIt = new CLASS_SPR("GAME/HUD/ProgressionTree/gotcha", _content, _spriteBatch);
        _sprGotIt.m_sprShaderGlobalOn = false;
        _sprGotIt.m_sprCameraOn = false;
        _sprGotIt.m_sprZ = Z.Z_INTERFACE + 2f;
        _sprGotIt.m_sprScaleX = _sprGotIt.m_sprScaleY = 0.6666667f;
        // Sits 15 above its upgrade icon; the icon at index i is one scaled frame width lower than
        // the one before.
        _sprGotIt.m_sprY = posYInitialisation + (_sprGotIt.m_sprFrmWidth * _sprGotIt.m_sprScaleX + SPACE_BETWEEN_UPGRADES_Y) * i - 15f;
        // Each tier is offset on X by one scaled arrow plus one scaled icon, so tier n sits n such
        // steps right of POS_X_ORIGIN.
        _sprGotIt.m_sprX = POS_X_ORIGIN + (((m_sprArrow.m_texWidth * m_sprArrow.m_sprScaleX) + (_sprGotIt.m_sprFrmWidth * _sprGotIt.m_sprScaleX)) * _tierValue);
        _sprGotIt.AddEffect(new CLASS_EFT_SCALE(_sprGotIt));
        (_sprGotIt.GetEffect(EFFECT_TYPE.SCALE) as CLASS_EFT_SCALE).SetScale(0.2f, 0.6666667f);
        m_sprGotIt.Add(_sprGotIt);

        // The Upgrade sprite
        CLASS_SPR _sprPlus;
        if (_choices[i].UpgradeType == UPGRADE_TYPE.UPGRADE_3_PERCENT)
        {
          // The three-percent upgrade picks one of three art variants A, B or C at random each
          // time the HUD is built.
          int idx = CLASS_TOOLS.m_random.Next(3);
          string suffix = "";
          switch (idx)
          {
            case 0:
              suffix = "A";
              break;
            case 1:
              suffix = "B";
              break;
            case 2:
              suffix = "C";
              break;
            default: break;
          }

          // FileNamesUpgrades is indexed by the upgrade type value, so the array order must match
          // the UPGRADE_TYPE enum order.
          _sprPlus = new CLASS_SPR("GAME/HUD/ProgressionTree/" + FileNamesUpgrades[(int)_choices[i].UpgradeType] + suffix, _content, _spriteBatch);
        }
        else
        {
          _sprPlus = new CLASS_SPR("GAME/HUD/ProgressionTree/" + FileNamesUpgrades[(int)_choices[i].UpgradeType], _content, _spriteBatch);
        }
        _sprPlus.m_sprShaderGlobalOn = false;
        _sprPlus.m_sprCameraOn = false;
        _sprPlus.m_sprZ = Z.Z_INTERFACE + 2f;
        _sprPlus.m_sprScaleX = _sprPlus.m_sprScaleY = 0.6666667f;
        _sprPlus.m_sprY = posYInitialisation + (_sprPlus.m_sprFrmWidth * _sprPlus.m_sprScaleX + SPACE_BETWEEN_UPGRADES_Y) * i;
        _sprPlus.m_sprX = POS_X_ORIGIN + (((m_sprArrow.m_texWidth * m_sprArrow.m_sprScaleX) + (_sprPlus.m_sprFrmWidth * _sprPlus.m_sprScaleX)) * _tierValue);
        // Overwritten on each pass; all icons share one X, so the arrow ends up right beside the
        // column, between this tier and the next.
        m_sprArrow.m_sprX = _sprPlus.m_sprX + (_sprPlus.m_sprFrmWidth * _sprPlus.m_sprScaleX / 2) + (m_sprArrow.m_texWidth * m_sprArrow.m_sprScaleX / 2);
        m_sprLock.m_sprX = m_sprArrow.m_sprX;
        // Tier's resting X positions; SetNextVirtualPosition adds slide offsets to these.
        m_virtualPositionUpgradeX = _sprPlus.m_sprX;
        m_virtualPositionArrowX = m_sprArrow.m_sprX;

        this.m_sprChoices.Add(_sprPlus);
      }
    }

    /// <summary>
    /// Destroys the objects used (to implemented IDisposable)
    /// </summary>
    public void Dispose()
    {
      for (int i = 0; i < m_sprGotIt.Count; ++i)
      {
        m_sprGotIt[i].Dispose();
        m_sprGotIt[i] = null;
      }
      m_sprGotIt.Clear();
      m_sprGotIt = null;

      m_sprArrow.Dispose();
      m_sprArrow = null;

      m_sprLock.Dispose();
      m_sprLock = null;

      for (int i = 0; i < m_sprChoices.Count; ++i)
      {
        m_sprChoices[i].Dispose();
        m_sprChoices[i] = null;
      }
      m_sprChoices.Clear();
      m_sprChoices = null;
    }

    /// <summary>
    /// Post initialization to display the proper sprite on the screen
    /// </summary>
    public void PostInit(List<Upgrade> _upgrades)
    {
      for (int i = 0; i < _upgrades.Count; ++i)
      {
        if (false == _upgrades[i].Unlocked)
        {
          // Scale 3 marks a still-locked badge; UpdateGotIt detects an unlock by an unlocked
          // upgrade whose badge is still at 3, and Draw hides badges at 3 or more.
          m_sprGotIt[i].m_sprScaleX = m_sprGotIt[i].m_sprScaleY = 3f;
          (m_sprGotIt[i].GetEffect(EFFECT_TYPE.SCALE) as CLASS_EFT_SCALE).SetScale(0.2f, 0.6666667f);
        }

        // Tiers above the player's current tier are greyed out.
        if (GameMain.ProgressionTree.CurrentTier < m_tierValue)
        {
          m_sprChoices[i].Ark_SprSetShader(SPR_SHADER.SHADER_DESATURATE);
        }
        else
        {
          m_sprChoices[i].Ark_SprSetShader(SPR_SHADER.SHADER_NONE);
        }
      }
    }

    /// <summary>
    /// Sets the position for the next virtual position
    /// </summary>
    /// <param name="_posX">the X position</param>
    public void SetNextVirtualPosition(float _posX)
    {
      s_isMoving = true;
      for (int i = 0; i < m_sprChoices.Count; ++i)
      {
        this.m_nextVirtualPositionUpgradeX = this.m_virtualPositionUpgradeX + _posX;
      }
      this.m_nextVirtualPositionArrowX = this.m_virtualPositionArrowX + _posX;
    }

    /// <summary>
    /// Check if the mouse is on one of the unlockable upgrades and return its id (or -1 if none)
    /// </summary>
    /// <returns>the id of the sprite in unlockable upgrades the mouse is on</returns>
    public int IsMouseOnUpgrade()
    {
      // Mouse hover is tested only when the mouse, not a pad, was used last.
      if (CLASS_GAMEPAD.GetLastUsedPad() == -1)
      {
        float mousex = CLASS_GAMEPAD.GetLogicalMouseX();
        float mousey = CLASS_GAMEPAD.GetLogicalMouseY();

        // Pointer X outside 130 to 1150 never selects anything, even over an icon that slid past
        // the edge.
        if (mousex > 130 && mousex < 1150)
        {
          for (int i = 0; i < m_sprChoices.Count; ++i)
          {
            // The hit box uses the scaled frame size, so it matches the icon drawn at 2/3
            // scale.
            if (CLASS_TOOLS.Ark_ToolsValueInRange(mousex, (m_sprChoices[i].m_sprX - m_sprChoices[i].m_sprFrmWidth * m_sprChoices[i].m_sprScaleX / 2), (m_sprChoices[i].m_sprX + m_sprChoices[i].m_sprFrmWidth * m_sprChoices[i].m_sprScaleX / 2)) &&
              CLASS_TOOLS.Ark_ToolsValueInRange(mousey, (m_sprChoices[i].m_sprY - m_sprChoices[i].m_sprFrmHeight * m_sprChoices[i].m_sprScaleY / 2), (m_sprChoices[i].m_sprY + m_sprChoices[i].m_sprFrmHeight * m_sprChoices[i].m_sprScaleY / 2)))
            {
              // Returns the first matching index in list order.
              return i;
            }
          }
        }
      }
      return -1;
    }

    /// <summary>
    /// Stops moving the tier
    /// </summary>
    public static void StopMoving()
    {
      s_isMoving = false;
    }

    /// <summary>
    /// Reinitializes the item selected and the tier selected to non-selected states
    /// </summary>
    public static void ReInitItemSelected()
    {
      s_itemSelected = -1;
      s_tierSelected = -1;
    }

    /// <summary>
    /// Update the got it sprites
    /// </summary>
    /// <param name="_elapsed">the elapsed time</param>
    private void UpdateGotIt(float _elapsed)
    {
      for (int i = 0; i < m_sprGotIt.Count; ++i)
      {
        // Fires once per unlock: setting the scale back to 3 with the effect started lets the
        // effect shrink it below 3, so later frames skip it.
        if (GameMain.ProgressionTree.UpgradeTiers[m_tierValue].TierUpgrades[i].Unlocked && m_sprGotIt[i].m_sprScaleX == 3)
        {
          s_tierBeingUnlocked = m_tierValue;
          s_itemBeingUnlocked = i;

          m_sprGotIt[i].m_sprScaleX = m_sprGotIt[i].m_sprScaleY = 3f;
          (m_sprGotIt[i].GetEffect(EFFECT_TYPE.SCALE) as CLASS_EFT_SCALE).SetScale(0.2f, 0.6666667f);
          m_sprGotIt[i].StartEffect(EFFECT_TYPE.SCALE);
        }

        // Badges follow their icon on X so they slide with the tier.
        m_sprGotIt[i].m_sprX = m_sprChoices[i].m_sprX;
        m_sprGotIt[i].Ark_SprProcess(_elapsed);
      }

      // Only the tier that owns the unlock finishes it, once its badge effect has ended; the
      // indices are then reset to -1 so this runs once.
      if (s_tierBeingUnlocked == m_tierValue && false == m_sprGotIt[s_itemBeingUnlocked].GetEffect(EFFECT_TYPE.SCALE).EffectOn)
      {
        if (GameMain.ProgressionTree.UpgradeTiers[m_tierValue].TierComplete())
        {
          // The tier-complete particles burst at the lock, which Draw hides once the tier is
          // complete.
          SFMAGame.s_partLocal.Ark_PartStartGenerator((int)Special_Effect.EFFECT_IDS.TIER_COMPLETE, m_sprLock.m_sprX, m_sprLock.m_sprY);
        }

        SFMAGame.AudioBank.PlaySound("INTERUNLOCK", null);

        s_tierBeingUnlocked = -1;
        s_itemBeingUnlocked = -1;
      }
    }

    /// <summary>
    /// Update the tier upgrade
    /// </summary>
    /// <param name="_elapsed">the elapsed time</param>
    /// <returns>true if the tier is stationary, false if it is moving</returns>
    public bool Update(float _elapsed)
    {
      UpdateGotIt(_elapsed);

      float speedMultiplier = 1;
      if (IsMoving)
      {
        // Moves left when the first icon is right of the target; all icons share one X, so the
        // first stands for all.
        if (m_sprChoices[0].m_sprX > m_nextVirtualPositionUpgradeX)
          speedMultiplier = -1;

        for (int i = 0; i < m_sprChoices.Count; ++i)
        {
          this.m_sprGotIt[i].m_sprX += OFFSET * speedMultiplier;
          this.m_sprChoices[i].m_sprX += OFFSET * speedMultiplier;
          // Dividing by the direction sign gives a positive result only once the icon has passed
          // the target, so it snaps back rather than overshooting.
          if ((m_sprChoices[i].m_sprX - m_nextVirtualPositionUpgradeX) / speedMultiplier > 0)
          {
            m_sprGotIt[i].m_sprX = m_nextVirtualPositionUpgradeX;
            m_sprChoices[i].m_sprX = m_nextVirtualPositionUpgradeX;
          }
        }

        this.m_sprArrow.m_sprX += OFFSET * speedMultiplier;
        m_sprLock.m_sprX = m_sprArrow.m_sprX;
        // The arrow's arrival returns false; s_isMoving stays set until StopMoving is called.
        if ((m_sprArrow.m_sprX - m_nextVirtualPositionArrowX) / speedMultiplier > 0)
        {
          this.m_sprArrow.m_sprX = m_nextVirtualPositionArrowX;
          m_sprLock.m_sprX = m_sprArrow.m_sprX;
          return false;
        }
      }
      else
      {
        // Hover selection runs only while no tier is moving.
        int i = IsMouseOnUpgrade();
        if (i > -1)
        {
          // Selection is static, so it holds the last tier whose icons were hovered;
          // ReInitItemSelected clears it to -1.
          s_tierSelected = m_tierValue;
          s_itemSelected = i;
        }
      }

      return true;
    }

    /// <summary>
    /// Draws the tier's upgrades
    /// </summary>
    /// <param name="_elapsed">The elapsed time</param>
    public void Draw(float _elapsed)
    {
        m_sprArrow.Ark_SprDisplayToZSort();
        if (false == GameMain.ProgressionTree.UpgradeTiers[m_tierValue].TierComplete())
        {
            m_sprLock.Ark_SprDisplayToZSort();
        }

        for (int i = 0; i < m_sprChoices.Count; ++i)
        {
            // A badge shows only once its upgrade is unlocked and its scale effect has brought it
            // below 3.
            if (GameMain.ProgressionTree.UpgradeTiers[m_tierValue].TierUpgrades[i].Unlocked && m_sprGotIt[i].m_sprScaleX < 3f)
            {
                m_sprGotIt[i].Ark_SprDisplayToZSort();
            }
            m_sprChoices[i].Ark_SprDisplayToZSort();
        }
    }

    /// <summary>
    /// Order must follow the UPGRADE_TYPE values used as indices in the constructor.
    /// </summary>
    private static string[] FileNamesUpgrades = new string[] {
      "Upgrade25Percent",
      "UpgradeArrow1",
      "UpgradeArrow2",
      "UpgradeArrow3",
      "UpgradeClean1",
      "UpgradeClean2",
      "UpgradeFreeze1",
      "UpgradeFreeze2",
      "UpgradeFreeze3",
      "UpgradeHeart1",
      "UpgradeHeart2",
      "UpgradeLightning1",
      "UpgradeLightning2",
      "UpgradeLightning3",
      "UpgradePoo",
      "UpgradeRolling",
      "UpgradeRoom1",
      "UpgradeRoom2",
      "UpgradeRoom3",
      "UpgradeSaw1",
      "UpgradeSaw2",
      "UpgradeSaw3",
      "UpgradeSlowmo",
      "UpgradeSpeed2",
      "UpgradeSpeed3",
      "UpgradeSword1",
      "UpgradeSword2",
      "UpgradeSword3",
      "UpgradeThreePercent",
      "UpgradeTnt",
      "None"};
  }
}
