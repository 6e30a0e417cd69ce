/*
 * Tracks one progression mission and decides when it is complete. The constructor copies the
 * mission's parameters from MissionData and fills a table of per-type check methods indexed by the
 * mission type. When a parameter of a displayable kind is present, it also builds a counter or
 * timer text for that target. Each frame the caller passes the shared MissionParameterLog to
 * Update, which runs the check for this mission's type. That check reads the log, refreshes the
 * progress text through the ref argument, and sets m_isComplete and returns 1 once the target is
 * met. After completion, or after Unlock(true), Update does nothing and returns 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
namespace DradaRa.GAME.Progression {
    /// <summary>
    /// Each instance owns its parameter objects and its progress text and releases them in Dispose.
    /// The check methods read m_showMissionText, which Update sets before dispatching, so calling
    /// them directly skips that step.
    /// </summary>
    public class Mission : IDisposable {

        // array of function pointers defined at the end of this file
        public delegate short TYPE_CB_MISSION_UPDATE( float _gameTime, MissionParameterLog _log, ref RalteRel.Helper.ArkFontExtended _value);
        /// <summary>
        /// Dispatch table indexed by (int)m_missionType; Update calls the entry for this mission's
        /// type, so every type value in use needs a non-null entry here.
        /// </summary>
        TYPE_CB_MISSION_UPDATE[] m_updateFunctions;

        private MISSION_TYPE m_missionType;
        private List<MissionParameter> m_missionInitialParameters;
        private bool m_isGlobal;
        /// <summary>
        /// Set by a check when its target is reached or by Unlock from save data. While it is true,
        /// Update returns 0 without running any check, so later log values cannot undo completion;
        /// only Unlock(false) clears it.
        /// </summary>
        private bool m_isComplete;
        public bool IsComplete { get { return m_isComplete; } }

        private string m_missionText;
        public string MissionText { get { return m_missionText; } }

        /// <summary>
        /// Whether this mission publishes its progress text. Update overwrites it each frame with
        /// the caller's priority flag, and every check touches m_additionalText only while it is
        /// true.
        /// </summary>
        private bool m_showMissionText;
        public bool ShowMissionText { get { return m_showMissionText; } }

        private int m_showMissionTextPriority;
        public int ShowMissionTextPriority { get { return m_showMissionTextPriority; } }

        /// <summary>
        /// Progress text built in the constructor from the mission type's label and display kind.
        /// It stays null when no parameter has one of the displayable kinds listed in the
        /// constructor's switch.
        /// </summary>
        private RalteRel.Helper.ArkFontExtended m_additionalText;
        /// <summary>
        /// Labels for the progress text, indexed by (int)m_missionType just like
        /// s_additionalTextsType and m_updateFunctions. The 35 entries must stay in the same order
        /// as the mission type values.
        /// </summary>
        private static string[] s_additionalTexts = {   Poof.TEXTS.GENERAL.MISSION_TEXT, Poof.TEXTS.GENERAL.MISSION_TEXT01, Poof.TEXTS.GENERAL.MISSION_TEXT02, Poof.TEXTS.GENERAL.MISSION_TEXT03, Poof.TEXTS.GENERAL.MISSION_TEXT04, 
                                                        Poof.TEXTS.GENERAL.MISSION_TEXT05, Poof.TEXTS.GENERAL.MISSION_TEXT06, Poof.TEXTS.GENERAL.MISSION_TEXT07, Poof.TEXTS.GENERAL.MISSION_TEXT08, Poof.TEXTS.GENERAL.MISSION_TEXT09, 
                                                        Poof.TEXTS.GENERAL.MISSION_TEXT10, Poof.TEXTS.GENERAL.MISSION_TEXT11, Poof.TEXTS.GENERAL.MISSION_TEXT12, Poof.TEXTS.GENERAL.MISSION_TEXT13, Poof.TEXTS.GENERAL.MISSION_TEXT14,
                                                        Poof.TEXTS.GENERAL.MISSION_TEXT15, Poof.TEXTS.GENERAL.MISSION_TEXT16, Poof.TEXTS.GENERAL.MISSION_TEXT17, Poof.TEXTS.GENERAL.MISSION_TEXT18, Poof.TEXTS.GENERAL.MISSION_TEXT19,
                                       Poof.TEXTS.GENERAL.MISSION_TEXT20, Poof.TEXTS.GENERAL.MISSION_TEXT21, Poof.TEXTS.GENERAL.MISSION_TEXT22, Poof.TEXTS.GENERAL.MISSION_TEXT23, Poof.TEXTS.GENERAL.MISSION_TEXT24,
                                       Poof.TEXTS.GENERAL.MISSION_TEXT25, Poof.TEXTS.GENERAL.MISSION_TEXT26, Poof.TEXTS.GENERAL.MISSION_TEXT27, Poof.TEXTS.GENERAL.MISSION_TEXT28, Poof.TEXTS.GENERAL.MISSION_TEXT29,
                                       Poof.TEXTS.GENERAL.MISSION_TEXT30, Poof.TEXTS.GENERAL.MISSION_TEXT31, Poof.TEXTS.GENERAL.MISSION_TEXT32, Poof.TEXTS.GENERAL.MISSION_TEXT33, Poof.TEXTS.GENERAL.MISSION_TEXT34
                                       };

        /// <summary>
        /// Display kind per mission type, in the same index order as s_additionalTexts: COUNTER or
        /// TIMER for the value the check publishes. The types marked NONE are exactly those whose
        /// checks never publish a progress value.
        /// </summary>
        private static RalteRel.Helper.ARK_FNT_EXTENDED_TYPE[] s_additionalTextsType = {
            RalteRel.Helper.ARK_FNT_EXTENDED_TYPE.COUNTER, //POINTS
            RalteRel.Helper.ARK_FNT_EXTENDED_TYPE.TIMER, //TIME
            RalteRel.Helper.ARK_FNT_EXTENDED_TYPE.TIMER, //UNTOUCHABLE
			RalteRel.Helper.ARK_FNT_EXTENDED_TYPE.NONE, //TIMED_SCORE
			RalteRel.Helper.ARK_FNT_EXTENDED_TYPE.NONE, //ITEMS_GLOBAL

			RalteRel.Helper.ARK_FNT_EXTENDED_TYPE.COUNTER, //ITEMS
			RalteRel.Helper.ARK_FNT_EXTENDED_TYPE.COUNTER, //COMBOS
			RalteRel.Helper.ARK_FNT_EXTENDED_TYPE.COUNTER, //QUEUE
			RalteRel.Helper.ARK_FNT_EXTENDED_TYPE.COUNTER, //KILL
            RalteRel.Helper.ARK_FNT_EXTENDED_TYPE.TIMER, //SPEED

			RalteRel.Helper.ARK_FNT_EXTENDED_TYPE.NONE, //SURVIVE_ITEM
			RalteRel.Helper.ARK_FNT_EXTENDED_TYPE.TIMER, //MOVE
			RalteRel.Helper.ARK_FNT_EXTENDED_TYPE.NONE, //SURVIVE_KILL
			RalteRel.Helper.ARK_FNT_EXTENDED_TYPE.TIMER, //TIMED_ENEMIES
            RalteRel.Helper.ARK_FNT_EXTENDED_TYPE.COUNTER, //RODEO

			RalteRel.Helper.ARK_FNT_EXTENDED_TYPE.COUNTER, //NB_HighJumps
			RalteRel.Helper.ARK_FNT_EXTENDED_TYPE.COUNTER, //NB_SWORDS
			RalteRel.Helper.ARK_FNT_EXTENDED_TYPE.COUNTER, //SLUTS
			RalteRel.Helper.ARK_FNT_EXTENDED_TYPE.NONE, //ALL_ITEMS
            RalteRel.Helper.ARK_FNT_EXTENDED_TYPE.NONE, //ALL_ITEMS_QUEUE

			RalteRel.Helper.ARK_FNT_EXTENDED_TYPE.COUNTER, // POW_KILL
            RalteRel.Helper.ARK_FNT_EXTENDED_TYPE.COUNTER, //ITEM_TYPE
            RalteRel.Helper.ARK_FNT_EXTENDED_TYPE.COUNTER, // ENEMY_KILLED_ITEM
			RalteRel.Helper.ARK_FNT_EXTENDED_TYPE.COUNTER, //KILL_FROZEN

            RalteRel.Helper.ARK_FNT_EXTENDED_TYPE.TIMER, //TIME_WARNING
            RalteRel.Helper.ARK_FNT_EXTENDED_TYPE.COUNTER, //HIGH_ROLLING_ATTACK
            RalteRel.Helper.ARK_FNT_EXTENDED_TYPE.COUNTER, //FREEZE_ENEMIES
            RalteRel.Helper.ARK_FNT_EXTENDED_TYPE.COUNTER, //USE_EGGS
            RalteRel.Helper.ARK_FNT_EXTENDED_TYPE.TIMER, //STAY_COMBO

            RalteRel.Helper.ARK_FNT_EXTENDED_TYPE.COUNTER, //KILL_ENEMIES_BYTYPE
             RalteRel.Helper.ARK_FNT_EXTENDED_TYPE.COUNTER, //KILL_ENEMIES_SPEED
             RalteRel.Helper.ARK_FNT_EXTENDED_TYPE.COUNTER, //KILL_ENEMIES_TYPE_JUMP
             RalteRel.Helper.ARK_FNT_EXTENDED_TYPE.COUNTER, //KILL_ENEMIES_TYPE_ROLL
             RalteRel.Helper.ARK_FNT_EXTENDED_TYPE.COUNTER, //KILL_TURRETS
             RalteRel.Helper.ARK_FNT_EXTENDED_TYPE.COUNTER  //QUEUE_TYPE
        };
        /// <summary>
        /// False until a check has pushed the progress text into the caller's ref argument. While
        /// false, the next check republishes the text even if the value did not change; ReInit
        /// clears it again to force that.
        /// </summary>
        private bool m_additionalTextInitialized;

        /// <summary>
        /// Builds one MissionParameter from each entry of _data.Params, in the same order. Order
        /// matters because the lookup loops in the checks keep the last matching parameter when a
        /// type appears twice.
        /// </summary>
        public Mission(MissionData _data) {
            m_missionInitialParameters = new List<MissionParameter>(_data.Params.Count);
            for (int i = 0; i < _data.Params.Count; i++) {
                m_missionInitialParameters.Add(new MissionParameter(_data.Params[i]));
            }

            m_missionType = _data.Type;
            m_isGlobal = _data.IsGlobal;
            m_missionText = _data.MissionText;
            m_showMissionText = _data.ShowMissionText;
            m_showMissionTextPriority = _data.ShowMissionTextPriority;
            // Replaces the flag read from _data two lines above, so the progress text below is
            // built whenever a displayable parameter exists, whatever the data says. Update later
            // overwrites the flag with the caller's priority.
            m_showMissionText = true;

            // Sized 35 to match the two static tables; a mission type value of 35 or more has no
            // slot.
            m_updateFunctions = new TYPE_CB_MISSION_UPDATE[35];
            m_updateFunctions[(int)MISSION_TYPE.SCORE] = ScoreUpdate;
            m_updateFunctions[(int)MISSION_TYPE.TIME] = TimeUpdate;
            m_updateFunctions[(int)MISSION_TYPE.UNTOUCHABLE] = UntouchableUpdate;
            m_updateFunctions[(int)MISSION_TYPE.TIMED_SCORE] = TimedScoreUpdate;
            m_updateFunctions[(int)MISSION_TYPE.ITEMS_GLOBAL] = ItemsGlobalUpdate;
            m_updateFunctions[(int)MISSION_TYPE.ITEMS] = ItemsUpdate;
            m_updateFunctions[(int)MISSION_TYPE.COMBOS] = CombosUpdate;
            m_updateFunctions[(int)MISSION_TYPE.QUEUE] = QueueUpdate;
            m_updateFunctions[(int)MISSION_TYPE.KILL] = KillUpdate;
            m_updateFunctions[(int)MISSION_TYPE.SPEED] = SpeedUpdate;
            m_updateFunctions[(int)MISSION_TYPE.SURVIVE_ITEM] = SurviveItemUpdate;
            m_updateFunctions[(int)MISSION_TYPE.MOVE] = MoveUpdate;
            m_updateFunctions[(int)MISSION_TYPE.SURVIVE_KILL] = SurviveKillUpdate;
            m_updateFunctions[(int)MISSION_TYPE.TIMED_ENEMIES] = TimedEnemiesUpdate;
            m_updateFunctions[(int)MISSION_TYPE.RODEO] = RodeoUpdate;
            m_updateFunctions[(int)MISSION_TYPE.HIGH_JUMPS] = HighJumpsUpdate;
            m_updateFunctions[(int)MISSION_TYPE.SWORD] = SwordUpdate;
            m_updateFunctions[(int)MISSION_TYPE.SLUTS] = SlutsUpdate;
            m_updateFunctions[(int)MISSION_TYPE.ALL_ITEMS] = AllItemsUpdate;
            m_updateFunctions[(int)MISSION_TYPE.ALL_ITEMS_QUEUE] = AllItemsQueueUpdate;
            m_updateFunctions[(int)MISSION_TYPE.POW_KILL] = PowKillUpdate;
            m_updateFunctions[(int)MISSION_TYPE.ITEMS_ONE_TYPE] = ItemTypeUpdate;
            m_updateFunctions[(int)MISSION_TYPE.ENEMY_KILL_ITEM] = EnemyKilledItemUpdate;
            m_updateFunctions[(int)MISSION_TYPE.FROZEN_KILL] = KillFrozenEnemiesUpdate;

            m_updateFunctions[(int)MISSION_TYPE.WARNING_TIME] = TimedWarningUpdate;
            m_updateFunctions[(int)MISSION_TYPE.HIGH_ROLL_ATK] = HighRollingAttackUpdate;
            m_updateFunctions[(int)MISSION_TYPE.FREEZE_ENEMIES] = FreezeEnemiesUpdate;
            m_updateFunctions[(int)MISSION_TYPE.USE_EGGS] = UseEggsUpdate;
            m_updateFunctions[(int)MISSION_TYPE.TIME_COMBO] = StayComboUpdate;

            m_updateFunctions[(int)MISSION_TYPE.KILL_TYPE] = KillEnemiesTypeUpdate;
            m_updateFunctions[(int)MISSION_TYPE.KILL_SPEED] = KillEnemiesSpeedUpdate;
            m_updateFunctions[(int)MISSION_TYPE.KILL_TYPE_JUMP] = KillEnemiesTypeJumpUpdate;
            m_updateFunctions[(int)MISSION_TYPE.KILL_TYPE_ROLL] = KillEnemiesTypeRollUpdate;
            m_updateFunctions[(int)MISSION_TYPE.KILL_TURRET] = KillTurretsUpdate;

            m_updateFunctions[(int)MISSION_TYPE.QUEUE_TYPE] = QueueTypeUpdate;

            // Always true here because of the assignment above, so the loop always runs.
            if (m_showMissionText) {
                for (int i = 0; i < m_missionInitialParameters.Count; i++) {

                    // Only these parameter kinds carry a shown target; ITEM_TYPE, ENEMY_TYPE,
                    // SPEED and NB_SWORDS choose what is counted or limit it and never become the
                    // text. If several listed kinds are present, each match rebuilds the text and
                    // the last one in the list wins.
                    switch (m_missionInitialParameters[i].ParamType) {
                        case PARAM_TYPE.TIME:
                        case PARAM_TYPE.NB_ENEMIES:
                        case PARAM_TYPE.NB_HIGHJUMPS:
                        case PARAM_TYPE.NB_SLOTS:
                        case PARAM_TYPE.NB_RODEO:
                        case PARAM_TYPE.NB_ITEMS:
                        case PARAM_TYPE.POINTS:
                        case PARAM_TYPE.NB_COMBOS:
                        case PARAM_TYPE.HEIGHT:
                            // Arguments are the label and display kind for this mission type, a
                            // starting 0, and the parameter's value, e.g. 5000 for a POINTS
                            // parameter of 5000.
                            m_additionalText = new RalteRel.Helper.ArkFontExtended(s_additionalTexts[(int)m_missionType], s_additionalTextsType[(int)m_missionType], 0, m_missionInitialParameters[i].ParamValue);
                            break;
                    }

                }

            }
            // Cleared so the first check after construction publishes the text even while the
            // counter still equals the starting 0.
            m_additionalTextInitialized = false;
        }

        /// <summary>
        /// Disposes each parameter, then drops the list and the dispatch table; the progress text
        /// is disposed only when the constructor created it. After this call Update cannot run,
        /// since the table and list are null.
        /// </summary>
        public void Dispose()
		{
			for (int i = 0; i < m_missionInitialParameters.Count; i++) {
				m_missionInitialParameters[i].Dispose();
				m_missionInitialParameters[i] = null;
			}
			m_missionInitialParameters.Clear();
			m_missionInitialParameters = null;

			for (int i = 0; i < m_updateFunctions.Length; i++) {
				m_updateFunctions[i] = null;
			}
			m_updateFunctions = null;

            if (m_additionalText != null) {
                m_additionalText.Dispose();
            }
        }

        /// <summary>
        /// Only forces the progress text to be republished on the next check. It does not clear
        /// m_isComplete or any counter; the counters live in MissionParameterLog.
        /// </summary>
        public void ReInit() {
            m_additionalTextInitialized = false;
        }

        /// <summary>
        /// Sets completion directly, as done when restoring saved progress; passing false lets the
        /// checks run again on the next Update.
        /// </summary>
        public void Unlock( bool _unlocked) {
            m_isComplete = _unlocked;
        }

        /// <summary>
        /// Runs the update function of this mission type.
        /// </summary>
        /// <returns>1 if mission is completed</returns>
        public int Update( float _gameTime, MissionParameterLog _log, bool isPriority, ref RalteRel.Helper.ArkFontExtended _value) {
            // Stored before dispatch because every check reads m_showMissionText to decide whether
            // to touch the progress text. A non-priority mission still has its completion checked
            // but leaves _value alone.
            m_showMissionText = isPriority;
            if (!m_isComplete) {
                // Dispatches through the table by mission type; the short result is widened to
                // int.
                int result = m_updateFunctions[(int)m_missionType].Invoke(_gameTime, _log, ref _value);
                // On completion a priority mission clears its progress text; this needs
                // m_additionalText to have been built in the constructor.
                if (result == 1 && m_showMissionText == true) m_additionalText.Clear();
                return result;
            }
            return 0;
        }

        /// <summary>
        /// Completes when the queue count for one item type reaches the NB_ITEMS target. The item
        /// type comes from the ITEM_TYPE parameter and indexes NbItemsInQueue, whose length is the
        /// number of COLLECTIBLE_REWARD_TYPE values. The mission therefore needs an ITEM_TYPE
        /// parameter in that range, because the -1 default is not a valid index. With ITEM_TYPE 2
        /// and NB_ITEMS 5, it returns 1 on the first update where NbItemsInQueue[2] is 5 or more.
        /// </summary>
        public short QueueTypeUpdate(float _gameTime, MissionParameterLog _log, ref RalteRel.Helper.ArkFontExtended _value) {
            int itemtype = -1;
            for (int i = 0; i < m_missionInitialParameters.Count; i++) {
                if (m_missionInitialParameters[i].ParamType == PARAM_TYPE.ITEM_TYPE) itemtype = m_missionInitialParameters[i].ParamValue;
            }

            for (int i = 0; i < m_missionInitialParameters.Count; i++) {
                if (m_missionInitialParameters[i].ParamType == PARAM_TYPE.NB_ITEMS) {
                    if (m_showMissionText) {
                        // Refresh rule used by every counting check: the text is updated and
                        // handed to the caller only when its current value differs from the log,
                        // or when nothing has been published since construction or ReInit. On
                        // frames with no change _value is left as the caller passed it.
                        if (m_additionalText.CurrentValue != _log.NbItemsInQueue[itemtype] || m_additionalTextInitialized == false) {
                            m_additionalText.SetValue(_log.NbItemsInQueue[itemtype]);
                            _value = m_additionalText;
                            m_additionalTextInitialized = true;
                        }
                    }
                    // Uses >= so overshooting the target still completes. m_isComplete is set
                    // before returning so that Update skips this mission from then on.
                    if (_log.NbItemsInQueue[itemtype] >= m_missionInitialParameters[i].ParamValue) {
                        m_isComplete = true;
                        return 1;
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Counts NbTurretsKilled against the NB_ITEMS parameter, not NB_ENEMIES. A turret mission
        /// without an NB_ITEMS parameter never completes and never shows progress; with NB_ITEMS 3,
        /// the third turret kill completes it.
        /// </summary>
        public short KillTurretsUpdate(float _gameTime, MissionParameterLog _log, ref RalteRel.Helper.ArkFontExtended _value) {
            for (int i = 0; i < m_missionInitialParameters.Count; i++) {
                if (m_missionInitialParameters[i].ParamType == PARAM_TYPE.NB_ITEMS) {
                    if (m_showMissionText) {
                        if (m_additionalText.CurrentValue != _log.NbTurretsKilled || m_additionalTextInitialized == false) {
                            m_additionalText.SetValue(_log.NbTurretsKilled);
                            _value = m_additionalText;
                            m_additionalTextInitialized = true;
                        }
                    }
                    if (_log.NbTurretsKilled >= m_missionInitialParameters[i].ParamValue) {
                        m_isComplete = true;
                        return 1;
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Same shape as KillEnemiesTypeUpdate but reads NbEnemiesKilledByTypeRoll. ENEMY_TYPE
        /// indexes a 50-entry log array, so it must be 0 to 49, and the last ENEMY_TYPE parameter
        /// in the list is used.
        /// </summary>
        public short KillEnemiesTypeRollUpdate(float _gameTime, MissionParameterLog _log, ref RalteRel.Helper.ArkFontExtended _value) {
            int enemyType = -1;
            for (int i = 0; i < m_missionInitialParameters.Count; i++) {
                if (m_missionInitialParameters[i].ParamType == PARAM_TYPE.ENEMY_TYPE) enemyType = m_missionInitialParameters[i].ParamValue;
            }

            for (int i = 0; i < m_missionInitialParameters.Count; i++) {
                if (m_missionInitialParameters[i].ParamType == PARAM_TYPE.NB_ENEMIES) {
                    if (m_showMissionText) {
                        if (m_additionalText.CurrentValue != _log.NbEnemiesKilledByTypeRoll[enemyType] || m_additionalTextInitialized == false) {
                            m_additionalText.SetValue(_log.NbEnemiesKilledByTypeRoll[enemyType]);
                            _value = m_additionalText;
                            m_additionalTextInitialized = true;
                        }
                    }
                    if (_log.NbEnemiesKilledByTypeRoll[enemyType] >= m_missionInitialParameters[i].ParamValue) {
                        m_isComplete = true;
                        return 1;
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Same shape as KillEnemiesTypeUpdate but reads NbEnemiesKilledByTypeJump; ENEMY_TYPE must
        /// be 0 to 49 to index the 50-entry log array.
        /// </summary>
        public short KillEnemiesTypeJumpUpdate(float _gameTime, MissionParameterLog _log, ref RalteRel.Helper.ArkFontExtended _value) {
            int enemyType = -1;
            for (int i = 0; i < m_missionInitialParameters.Count; i++) {
                if (m_missionInitialParameters[i].ParamType == PARAM_TYPE.ENEMY_TYPE) enemyType = m_missionInitialParameters[i].ParamValue;
            }

            for (int i = 0; i < m_missionInitialParameters.Count; i++) {
                if (m_missionInitialParameters[i].ParamType == PARAM_TYPE.NB_ENEMIES) {
                    if (m_showMissionText) {
                        if (m_additionalText.CurrentValue != _log.NbEnemiesKilledByTypeJump[enemyType] || m_additionalTextInitialized == false) {
                            m_additionalText.SetValue(_log.NbEnemiesKilledByTypeJump[enemyType]);
                            _value = m_additionalText;
                            m_additionalTextInitialized = true;
                        }
                    }
                    if (_log.NbEnemiesKilledByTypeJump[enemyType] >= m_missionInitialParameters[i].ParamValue) {
                        m_isComplete = true;
                        return 1;
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// The SPEED parameter selects a slot of NbEnemiesKilledBySpeed, which the log allocates
        /// with 4 entries, so valid values are 0 to 3. NB_ENEMIES is the target: SPEED 2 with
        /// NB_ENEMIES 10 completes when slot 2 reaches 10.
        /// </summary>
        public short KillEnemiesSpeedUpdate(float _gameTime, MissionParameterLog _log, ref RalteRel.Helper.ArkFontExtended _value) {
            int enemySpeed = -1;
            for (int i = 0; i < m_missionInitialParameters.Count; i++) {
                if (m_missionInitialParameters[i].ParamType == PARAM_TYPE.SPEED) enemySpeed = m_missionInitialParameters[i].ParamValue;
            }

            for (int i = 0; i < m_missionInitialParameters.Count; i++) {
                if (m_missionInitialParameters[i].ParamType == PARAM_TYPE.NB_ENEMIES) {
                    if (m_showMissionText) {
                        if (m_additionalText.CurrentValue != _log.NbEnemiesKilledBySpeed[enemySpeed] || m_additionalTextInitialized == false) {
                            m_additionalText.SetValue(_log.NbEnemiesKilledBySpeed[enemySpeed]);
                            _value = m_additionalText;
                            m_additionalTextInitialized = true;
                        }
                    }
                    if (_log.NbEnemiesKilledBySpeed[enemySpeed] >= m_missionInitialParameters[i].ParamValue) {
                        m_isComplete = true;
                        return 1;
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Completes when kills of one enemy type reach NB_ENEMIES. The first loop finds the type
        /// and the second compares the count; without an ENEMY_TYPE parameter enemyType stays -1,
        /// which is not a valid index into the 50-entry array.
        /// </summary>
        public short KillEnemiesTypeUpdate(float _gameTime, MissionParameterLog _log, ref RalteRel.Helper.ArkFontExtended _value) {
            int enemyType=-1;
            for (int i = 0; i < m_missionInitialParameters.Count; i++) {
                if (m_missionInitialParameters[i].ParamType == PARAM_TYPE.ENEMY_TYPE) enemyType = m_missionInitialParameters[i].ParamValue;
            }
            
            for (int i = 0; i < m_missionInitialParameters.Count; i++) {
                if (m_missionInitialParameters[i].ParamType == PARAM_TYPE.NB_ENEMIES) {
                   if (m_showMissionText) {
                        if (m_additionalText.CurrentValue != _log.NbEnemiesKilledByType[enemyType] || m_additionalTextInitialized==false) {
                            m_additionalText.SetValue(_log.NbEnemiesKilledByType[enemyType]);
                            _value = m_additionalText;
                            m_additionalTextInitialized = true;
                        }
                    }
                    if (_log.NbEnemiesKilledByType[enemyType] >= m_missionInitialParameters[i].ParamValue) {
                        m_isComplete = true;
                        return 1;
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Compares the float TimeCombo with the integer TIME target, while the text gets the value
        /// truncated to int. At TimeCombo 9.7 with TIME 10 the text is set to 9 and the mission
        /// stays open; it completes once TimeCombo reaches 10.0.
        /// </summary>
        public short StayComboUpdate(float _gameTime, MissionParameterLog _log, ref RalteRel.Helper.ArkFontExtended _value) {
            for (int i = 0; i < m_missionInitialParameters.Count; i++) {
                if (m_missionInitialParameters[i].ParamType == PARAM_TYPE.TIME) {
                   if (m_showMissionText) {
                        if (m_additionalText.CurrentValue != (int)_log.TimeCombo || m_additionalTextInitialized == false) {
                            m_additionalText.SetValue((int)_log.TimeCombo);
                            _value = m_additionalText;
                            m_additionalTextInitialized = true;
                        }
                    }
                    if (_log.TimeCombo >= m_missionInitialParameters[i].ParamValue) {
                        m_isComplete = true;
                        return 1;
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Compares NbEggs with the NB_ITEMS parameter, so an egg mission's data needs an NB_ITEMS
        /// entry as its target.
        /// </summary>
        public short UseEggsUpdate(float _gameTime, MissionParameterLog _log, ref RalteRel.Helper.ArkFontExtended _value) {
            for (int i = 0; i < m_missionInitialParameters.Count; i++) {
                if (m_missionInitialParameters[i].ParamType == PARAM_TYPE.NB_ITEMS) {
                  
                    if (m_showMissionText) {
                        if (m_additionalText.CurrentValue != _log.NbEggs || m_additionalTextInitialized == false) {
                            m_additionalText.SetValue(_log.NbEggs);
                            _value = m_additionalText;
                            m_additionalTextInitialized = true;
                        }
                    }
                    if (_log.NbEggs >= m_missionInitialParameters[i].ParamValue) {
                        m_isComplete = true;
                        return 1;
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Counts NbFrozenEnemies against NB_ENEMIES; this is a separate log field from
        /// NbFrozenEnemiesKilled, which KillFrozenEnemiesUpdate uses.
        /// </summary>
        public short FreezeEnemiesUpdate(float _gameTime, MissionParameterLog _log, ref RalteRel.Helper.ArkFontExtended _value) {
            for (int i = 0; i < m_missionInitialParameters.Count; i++) {
                if (m_missionInitialParameters[i].ParamType == PARAM_TYPE.NB_ENEMIES) {
                  
                    if (m_showMissionText) {
                        if (m_additionalText.CurrentValue != _log.NbFrozenEnemies || m_additionalTextInitialized == false) {
                            m_additionalText.SetValue(_log.NbFrozenEnemies);
                            _value = m_additionalText;
                            m_additionalTextInitialized = true;
                        }
                    }
                    if (_log.NbFrozenEnemies >= m_missionInitialParameters[i].ParamValue) {
                        m_isComplete = true;
                        return 1;
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Completes when the float RollingAttackHeight reaches the HEIGHT parameter. The text gets
        /// the truncated value, so at 149.9 against 150 it is set to 149 and the check still fails.
        /// </summary>
        public short HighRollingAttackUpdate(float _gameTime, MissionParameterLog _log, ref RalteRel.Helper.ArkFontExtended _value) {
            for (int i = 0; i < m_missionInitialParameters.Count; i++) {
                if (m_missionInitialParameters[i].ParamType == PARAM_TYPE.HEIGHT) {
                   if (m_showMissionText) {
                        if (m_additionalText.CurrentValue != (int)_log.RollingAttackHeight || m_additionalTextInitialized == false) {
                            m_additionalText.SetValue((int)_log.RollingAttackHeight);
                            _value = m_additionalText;
                            m_additionalTextInitialized = true;
                        }
                    }
                    if (_log.RollingAttackHeight >= m_missionInitialParameters[i].ParamValue) {
                        m_isComplete = true;
                        return 1;
                    }
                }
            }
            return 0;
        }

       

        /// <summary>
        /// Compares the float TimeWarning with the TIME target and follows the same truncated-text
        /// rule as StayComboUpdate.
        /// </summary>
        public short TimedWarningUpdate(float _gameTime, MissionParameterLog _log, ref RalteRel.Helper.ArkFontExtended _value) {
            for (int i = 0; i < m_missionInitialParameters.Count; i++) {
                if (m_missionInitialParameters[i].ParamType == PARAM_TYPE.TIME) {
                    if (m_showMissionText) {
                        if (m_additionalText.CurrentValue != (int)_log.TimeWarning || m_additionalTextInitialized == false) {
                            m_additionalText.SetValue((int)_log.TimeWarning);
                            _value = m_additionalText;
                            m_additionalTextInitialized = true;
                        }
                    }
                    if (_log.TimeWarning >= m_missionInitialParameters[i].ParamValue) {
                        m_isComplete = true;
                        return 1;
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Compares NbFrozenEnemiesKilled with NB_ENEMIES, using the shared refresh rule for the
        /// text.
        /// </summary>
        public short KillFrozenEnemiesUpdate(float _gameTime, MissionParameterLog _log, ref RalteRel.Helper.ArkFontExtended _value) {
            for (int i = 0; i < m_missionInitialParameters.Count; i++) {
                if (m_missionInitialParameters[i].ParamType == PARAM_TYPE.NB_ENEMIES) {
                    if (m_showMissionText) {
                        if (m_additionalText.CurrentValue != _log.NbFrozenEnemiesKilled || m_additionalTextInitialized == false) {
                            m_additionalText.SetValue(_log.NbFrozenEnemiesKilled);
                            _value = m_additionalText;
                            m_additionalTextInitialized = true;
                        }
                    }
                    if (_log.NbFrozenEnemiesKilled >= m_missionInitialParameters[i].ParamValue) {
                        m_isComplete = true;
                        return 1;
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// ITEM_TYPE indexes NbEnemiesKilledByItem, which is sized to the COLLECTIBLE_REWARD_TYPE
        /// count; NB_ENEMIES is the target.
        /// </summary>
        public short EnemyKilledItemUpdate(float _gameTime, MissionParameterLog _log, ref RalteRel.Helper.ArkFontExtended _value) {
            int itemtype = -1;
            for (int i = 0; i < m_missionInitialParameters.Count; i++) {
                if (m_missionInitialParameters[i].ParamType == PARAM_TYPE.ITEM_TYPE) itemtype = m_missionInitialParameters[i].ParamValue;
            }

            for (int i = 0; i < m_missionInitialParameters.Count; i++) {
                if (m_missionInitialParameters[i].ParamType == PARAM_TYPE.NB_ENEMIES) {
                    if (m_showMissionText) {
                        if (m_additionalText.CurrentValue != _log.NbEnemiesKilledByItem[itemtype] || m_additionalTextInitialized == false) {
                            m_additionalText.SetValue(_log.NbEnemiesKilledByItem[itemtype]);
                            _value = m_additionalText;
                            m_additionalTextInitialized = true;
                        }
                    }
                    if (_log.NbEnemiesKilledByItem[itemtype] >= m_missionInitialParameters[i].ParamValue) {
                        m_isComplete = true;
                        return 1;
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Completes only when each of the first 7 entries of NbItemsUsedLocally has reached the
        /// NB_ITEMS value, so the item enum needs at least 7 values. With NB_ITEMS 1, using each of
        /// items 0 to 6 once completes it. With no NB_ITEMS parameter nothing is tested and the
        /// first call completes the mission. No progress text is published.
        /// </summary>
        public short AllItemsUpdate(float _gameTime, MissionParameterLog _log, ref RalteRel.Helper.ArkFontExtended _value) {
            for (int i = 0; i < m_missionInitialParameters.Count; i++) {
                if (m_missionInitialParameters[i].ParamType == PARAM_TYPE.NB_ITEMS) {
                    for (int j = 0; j < 7; j++) {
                        if (_log.NbItemsUsedLocally[j] < m_missionInitialParameters[i].ParamValue ) {
                            return 0;
                        }
                    }
                }
            }
            m_isComplete = true;
            return 1;
        }

        /// <summary>
        /// Same rule as AllItemsUpdate applied to NbItemsInQueue: every one of the first 7 slots
        /// must reach NB_ITEMS, and a missing NB_ITEMS parameter completes at once.
        /// </summary>
        public short AllItemsQueueUpdate(float _gameTime, MissionParameterLog _log, ref RalteRel.Helper.ArkFontExtended _value) {
            for (int i = 0; i < m_missionInitialParameters.Count; i++) {
                if (m_missionInitialParameters[i].ParamType == PARAM_TYPE.NB_ITEMS) {
                    for (int j = 0; j < 7; j++) {
                        if (_log.NbItemsInQueue[j] < m_missionInitialParameters[i].ParamValue) {
                            return 0;
                        }
                    }
                }
            }
            m_isComplete = true;
            return 1;
        }

        /// <summary>
        /// Compares the log's NbCombosMax with NB_COMBOS; with NB_COMBOS 5 it completes once
        /// NbCombosMax is 5 or more, and the text mirrors NbCombosMax.
        /// </summary>
        public short CombosUpdate(float _gameTime, MissionParameterLog _log, ref RalteRel.Helper.ArkFontExtended _value) {
            for (int i = 0; i < m_missionInitialParameters.Count; i++) {
                if (m_missionInitialParameters[i].ParamType == PARAM_TYPE.NB_COMBOS) {
                    if (m_showMissionText) {
                        if (m_additionalText.CurrentValue != _log.NbCombosMax || m_additionalTextInitialized==false) {
                            m_additionalText.SetValue(_log.NbCombosMax);
                            _value = m_additionalText;
                            m_additionalTextInitialized = true;
                        }
                    }
                    if (_log.NbCombosMax >= m_missionInitialParameters[i].ParamValue) {
                        m_isComplete = true;
                        return 1;
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Compares NbHighJumps with the NB_HIGHJUMPS parameter; the text mirrors NbHighJumps under
        /// the shared refresh rule.
        /// </summary>
        public short HighJumpsUpdate(float _gameTime, MissionParameterLog _log, ref RalteRel.Helper.ArkFontExtended _value) {
            for (int i = 0; i < m_missionInitialParameters.Count; i++) {
                if (m_missionInitialParameters[i].ParamType == PARAM_TYPE.NB_HIGHJUMPS) {
                   if (m_showMissionText) {
                        if (m_additionalText.CurrentValue != _log.NbHighJumps || m_additionalTextInitialized==false) {
                            m_additionalText.SetValue(_log.NbHighJumps);
                            _value = m_additionalText;
                            m_additionalTextInitialized = true;
                        }
                    }
                    if (_log.NbHighJumps >= m_missionInitialParameters[i].ParamValue) {
                        m_isComplete = true;
                        return 1;
                    }

                }
            }
            return 0;
        }

        /// <summary>
        /// Counts local uses of a single item type chosen by ITEM_TYPE. Unlike ItemsUpdate it does
        /// not sum the array, so uses of other types never count.
        /// </summary>
        public short ItemTypeUpdate(float _gameTime, MissionParameterLog _log, ref RalteRel.Helper.ArkFontExtended _value) {
            int itemType = -1;
            for (int i = 0; i < m_missionInitialParameters.Count; i++) {
                if (m_missionInitialParameters[i].ParamType == PARAM_TYPE.ITEM_TYPE) {
                    itemType = m_missionInitialParameters[i].ParamValue;
                }
            }
            for (int i = 0; i < m_missionInitialParameters.Count; i++) {
                if (m_missionInitialParameters[i].ParamType == PARAM_TYPE.NB_ITEMS) {
                    if (m_showMissionText) {
                        if (m_additionalText.CurrentValue != _log.NbItemsUsedLocally[itemType] || m_additionalTextInitialized==false) {
                            m_additionalText.SetValue(_log.NbItemsUsedLocally[itemType]);
                            _value = m_additionalText;
                            m_additionalTextInitialized = true;
                        }
                    }
                    if (_log.NbItemsUsedLocally[itemType] >= m_missionInitialParameters[i].ParamValue) {
                        m_isComplete = true;
                        return 1;
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Sums every entry of NbItemsUsedLocally and compares the total with NB_ITEMS. If two item
        /// types have 2 and 3 uses and the rest 0, the total is 5 and a target of 5 completes. The
        /// sum is recomputed on each call and pushed to the text only when it changed.
        /// </summary>
        public short ItemsUpdate(float _gameTime, MissionParameterLog _log, ref RalteRel.Helper.ArkFontExtended _value) {
            for (int i = 0; i < m_missionInitialParameters.Count; i++) {
                if (m_missionInitialParameters[i].ParamType == PARAM_TYPE.NB_ITEMS) {
                    int count = 0;
                    for (int j = 0; j < _log.NbItemsUsedLocally.Length; j++) {
                        count += _log.NbItemsUsedLocally[j];
                    }
                    if (m_showMissionText) {
                        if (m_additionalText.CurrentValue != count || m_additionalTextInitialized==false) {
                            m_additionalText.SetValue(count);
                            _value = m_additionalText;
                            m_additionalTextInitialized = true;
                        }
                    }
                    if (count >= m_missionInitialParameters[i].ParamValue) {
                        m_isComplete = true;
                        return 1;
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Same sum as ItemsUpdate but over NbItemsUsedGlobally, which MissionParameterLog.ReInit
        /// does not reset, so progress carries across ReInitLog calls. This check never touches the
        /// progress text.
        /// </summary>
        public short ItemsGlobalUpdate(float _gameTime, MissionParameterLog _log, ref RalteRel.Helper.ArkFontExtended _value) {
            for (int i = 0; i < m_missionInitialParameters.Count; i++) {
                if (m_missionInitialParameters[i].ParamType == PARAM_TYPE.NB_ITEMS) {
                    int count = 0;
                    for (int j = 0; j < _log.NbItemsUsedGlobally.Length; j++) {
                        count += _log.NbItemsUsedGlobally[j];
                    }
                    if (count >= m_missionInitialParameters[i].ParamValue) {
                        m_isComplete = true;
                        return 1;
                    }
                }
            }
            return 0;
        }


        /// <summary>
        /// Compares NbEnemiesKilled with NB_ENEMIES; the text mirrors the kill count.
        /// </summary>
        public short KillUpdate(float _gameTime, MissionParameterLog _log, ref RalteRel.Helper.ArkFontExtended _value) {
            for (int i = 0; i < m_missionInitialParameters.Count; i++) {
                if (m_missionInitialParameters[i].ParamType == PARAM_TYPE.NB_ENEMIES) {
                    if (m_showMissionText) {
                        if (m_additionalText.CurrentValue != _log.NbEnemiesKilled || m_additionalTextInitialized==false) {
                            m_additionalText.SetValue(_log.NbEnemiesKilled);
                            _value = m_additionalText;
                            m_additionalTextInitialized = true;
                        }
                    }
                    if (_log.NbEnemiesKilled >= m_missionInitialParameters[i].ParamValue) {
                        m_isComplete = true;
                        return 1;
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Unlike the other checks, the text refresh runs for every parameter before the type test.
        /// Completion needs a TIME parameter that TimeMovingConsecutively has reached; with TIME 8
        /// it completes once the log shows 8.0 or more.
        /// </summary>
        public short MoveUpdate(float _gameTime, MissionParameterLog _log, ref RalteRel.Helper.ArkFontExtended _value) {
            for (int i = 0; i < m_missionInitialParameters.Count; i++) {
               if (m_showMissionText) {
                        if (m_additionalText.CurrentValue != (int)_log.TimeMovingConsecutively || m_additionalTextInitialized==false) {
                            m_additionalText.SetValue((int)_log.TimeMovingConsecutively);
                            _value = m_additionalText;
                            m_additionalTextInitialized = true;
                        }
                    }
                    if (m_missionInitialParameters[i].ParamType == PARAM_TYPE.TIME && _log.TimeMovingConsecutively >= m_missionInitialParameters[i].ParamValue) {
                        m_isComplete = true;
                        return 1;
                    }
            }
            return 0;
        }

        /// <summary>
        /// Compares NbEnemiesKilledWithPow with NB_ENEMIES; the text mirrors that count.
        /// </summary>
        public short PowKillUpdate(float _gameTime, MissionParameterLog _log, ref RalteRel.Helper.ArkFontExtended _value) {
            for (int i = 0; i < m_missionInitialParameters.Count; i++) {
                if (m_missionInitialParameters[i].ParamType == PARAM_TYPE.NB_ENEMIES) {
                    if (m_showMissionText) {
                        if (m_additionalText.CurrentValue != _log.NbEnemiesKilledWithPow || m_additionalTextInitialized==false) {
                            m_additionalText.SetValue(_log.NbEnemiesKilledWithPow);
                            _value = m_additionalText;
                            m_additionalTextInitialized = true;
                        }
                    }
                    if (_log.NbEnemiesKilledWithPow >= m_missionInitialParameters[i].ParamValue) {
                        m_isComplete = true;
                        return 1;
                    }
                }
            }
            return 0;
        }



        /// <summary>
        /// Sums every slot of NbItemsInQueue and compares the total with NB_ITEMS, so items of any
        /// type count toward the target.
        /// </summary>
        public short QueueUpdate(float _gameTime, MissionParameterLog _log, ref RalteRel.Helper.ArkFontExtended _value) {
            for (int i = 0; i < m_missionInitialParameters.Count; i++) {
                if (m_missionInitialParameters[i].ParamType == PARAM_TYPE.NB_ITEMS) {
                    int count = 0;
                    for (int j = 0; j < _log.NbItemsInQueue.Length; j++) {
                        count += _log.NbItemsInQueue[j];
                    }
                    if (m_showMissionText) {
                        if (m_additionalText.CurrentValue != count || m_additionalTextInitialized==false) {
                            m_additionalText.SetValue(count);
                            _value = m_additionalText;
                            m_additionalTextInitialized = true;
                        }
                    }
                    if (count >= m_missionInitialParameters[i].ParamValue) {
                        m_isComplete = true;
                        return 1;
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Compares NbEnemiesRodeoKilled with the NB_RODEO parameter.
        /// </summary>
        public short RodeoUpdate(float _gameTime, MissionParameterLog _log, ref RalteRel.Helper.ArkFontExtended _value) {
            for (int i = 0; i < m_missionInitialParameters.Count; i++) {
                if (m_missionInitialParameters[i].ParamType == PARAM_TYPE.NB_RODEO) {
                    if (m_showMissionText) {
                        if (m_additionalText.CurrentValue != _log.NbEnemiesRodeoKilled || m_additionalTextInitialized==false) {
                            m_additionalText.SetValue(_log.NbEnemiesRodeoKilled);
                            _value = m_additionalText;
                            m_additionalTextInitialized = true;
                        }
                    }
                    if (_log.NbEnemiesRodeoKilled >= m_missionInitialParameters[i].ParamValue) {
                        m_isComplete = true;
                        return 1;
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Check if the score is above what has been set in parameters
        /// </summary>
        /// <returns></returns>
        public short ScoreUpdate(float _gameTime, MissionParameterLog _log, ref RalteRel.Helper.ArkFontExtended _value) {
            // Compares the integer Score with POINTS, and the text shows the raw score. A POINTS
            // parameter of 1000 completes on the first update where Score is 1000 or more.
            for (int i = 0; i < m_missionInitialParameters.Count; i++) {
               if (m_missionInitialParameters[i].ParamType == PARAM_TYPE.POINTS) {
                   if (m_showMissionText) {
                        if (m_additionalText.CurrentValue != _log.Score || m_additionalTextInitialized==false) {
                            m_additionalText.SetValue(_log.Score);
                            _value = m_additionalText;
                            m_additionalTextInitialized = true;
                        }
                    }
                    if (_log.Score >= m_missionInitialParameters[i].ParamValue) {
                        m_isComplete = true;
                        return 1;
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// SLUTS (SLot Under Top S O L I T A I R E)
        /// </summary>
        /// <returns></returns>
        public short SlutsUpdate(float _gameTime, MissionParameterLog _log, ref RalteRel.Helper.ArkFontExtended _value) {
            // Compares NbSlotsTaken with the NB_SLOTS parameter; the text mirrors NbSlotsTaken.
            for (int i = 0; i < m_missionInitialParameters.Count; i++) {
                if (m_missionInitialParameters[i].ParamType == PARAM_TYPE.NB_SLOTS) {
                    if (m_showMissionText) {
                        if (m_additionalText.CurrentValue != _log.NbSlotsTaken || m_additionalTextInitialized==false) {
                            m_additionalText.SetValue(_log.NbSlotsTaken);
                            _value = m_additionalText;
                            m_additionalTextInitialized = true;
                        }
                    }
                    if (_log.NbSlotsTaken >= m_missionInitialParameters[i].ParamValue) {
                        m_isComplete = true;
                        return 1;
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// The SPEED parameter's value selects which float timer counts: 0 uses TimeSpentSlowMo, 2
        /// uses TimeSpentHighSpeed and 3 uses TimeSpentVeryHighSpeed. Any other value, such as 1,
        /// matches no case, so the mission never completes. The target comes from the TIME
        /// parameter.
        /// </summary>
        public short SpeedUpdate(float _gameTime, MissionParameterLog _log, ref RalteRel.Helper.ArkFontExtended _value) {
            for (int i = 0; i < m_missionInitialParameters.Count; i++) {
                if (m_missionInitialParameters[i].ParamType == PARAM_TYPE.SPEED) {
                    int speedNeeded = 0;

                    for (int j = 0; j < m_missionInitialParameters.Count; j++) {
                        // Holds the last TIME parameter's value; with no TIME parameter it stays
                        // 0, and the first call with a valid SPEED value completes.
                        if (m_missionInitialParameters[j].ParamType == PARAM_TYPE.TIME) speedNeeded = m_missionInitialParameters[j].ParamValue;
                    }

                    // Example: SPEED 2 with TIME 15 completes once TimeSpentHighSpeed reaches
                    // 15.0, and the text is set to that timer truncated to int.
                    switch (m_missionInitialParameters[i].ParamValue) {
                        case 0:
                            if (m_showMissionText) {
                                if (m_additionalText.CurrentValue != (int)_log.TimeSpentSlowMo || m_additionalTextInitialized==false) {
                                    m_additionalText.SetValue((int)_log.TimeSpentSlowMo);
                                    _value = m_additionalText;
                                    m_additionalTextInitialized = true;
                                }
                            }
                            if (_log.TimeSpentSlowMo >= speedNeeded) {
                                m_isComplete = true;
                                return 1;
                            }
                            break;
                        case 2:
                            if (m_showMissionText) {
                                if (m_additionalText.CurrentValue != (int)_log.TimeSpentHighSpeed || m_additionalTextInitialized==false) {
                                    m_additionalText.SetValue((int)_log.TimeSpentHighSpeed);
                                    _value = m_additionalText;
                                    m_additionalTextInitialized = true;
                                }
                            }
                            if (_log.TimeSpentHighSpeed >= speedNeeded) {
                                m_isComplete = true;
                                return 1;
                            }
                            break;
                        case 3:
                            if (m_showMissionText) {
                                if (m_additionalText.CurrentValue != (int)_log.TimeSpentVeryHighSpeed || m_additionalTextInitialized==false) {
                                    m_additionalText.SetValue((int)_log.TimeSpentVeryHighSpeed);
                                    _value = m_additionalText;
                                    m_additionalTextInitialized = true;
                                }
                            }
                            if (_log.TimeSpentVeryHighSpeed >= speedNeeded) {
                                m_isComplete = true;
                                return 1;
                            }
                            break;
                    }
                }
            }
            return 0;

        }

        
        /// <summary>
        /// Completes when GameTime has reached the TIME value while the summed local item uses are
        /// still no more than NB_ITEMS; any failing parameter returns 0 at once. With TIME 60 and
        /// NB_ITEMS 0, a single item use before 60 keeps the mission open until the log is reset,
        /// because the sum never drops. A mission with neither parameter completes on its first
        /// call.
        /// </summary>
        public short SurviveItemUpdate(float _gameTime, MissionParameterLog _log, ref RalteRel.Helper.ArkFontExtended _value) {
            for (int i = 0; i < m_missionInitialParameters.Count; i++) {
                if (m_missionInitialParameters[i].ParamType == PARAM_TYPE.TIME) {
                    if (_log.GameTime < m_missionInitialParameters[i].ParamValue) {
                        return 0;
                    }
                } else if (m_missionInitialParameters[i].ParamType == PARAM_TYPE.NB_ITEMS) {
                    int count = 0;
                    for (int j = 0; j < _log.NbItemsUsedLocally.Length; j++) {
                        count += _log.NbItemsUsedLocally[j];
                    }

                    // Strictly greater, so using exactly NB_ITEMS items is still allowed.
                    if (count > m_missionInitialParameters[i].ParamValue) {
                        return 0;
                    }
                }

            }
            m_isComplete = true;
            return 1;

        }

        /// <summary>
        /// Same pattern as SurviveItemUpdate: GameTime must reach TIME while NbEnemiesKilled stays
        /// at or below NB_ENEMIES. With TIME 30 and NB_ENEMIES 0, any kill blocks completion until
        /// the log is reset.
        /// </summary>
        public short SurviveKillUpdate(float _gameTime, MissionParameterLog _log, ref RalteRel.Helper.ArkFontExtended _value) {
            for (int i = 0; i < m_missionInitialParameters.Count; i++) {
                if (m_missionInitialParameters[i].ParamType == PARAM_TYPE.TIME) {
                    if (_log.GameTime < m_missionInitialParameters[i].ParamValue) {
                        return 0;
                    }
                } else if (m_missionInitialParameters[i].ParamType == PARAM_TYPE.NB_ENEMIES) {
                    // Strictly greater, so exactly NB_ENEMIES kills is still within the limit.
                    if (_log.NbEnemiesKilled > m_missionInitialParameters[i].ParamValue) {
                        return 0;
                    }
                }

            }
            m_isComplete = true;
            return 1;
        }

        /// <summary>
        /// Needs NbSwordsThrown to stay at or below NB_SWORDS while NbEnemiesKilledWithSwords
        /// reaches NB_ENEMIES. With NB_SWORDS 3 and NB_ENEMIES 5, five sword kills using three
        /// throws complete it, but a fourth throw blocks completion until the log is reset.
        /// </summary>
        public short SwordUpdate(float _gameTime, MissionParameterLog _log, ref RalteRel.Helper.ArkFontExtended _value) {
            for (int i = 0; i < m_missionInitialParameters.Count; i++) {
                if (m_missionInitialParameters[i].ParamType == PARAM_TYPE.NB_SWORDS) {
                    // Parameters are tested in list order, so when this limit comes first and
                    // fails, the NB_ENEMIES branch, and with it the text refresh, is skipped that
                    // frame.
                    if (_log.NbSwordsThrown > m_missionInitialParameters[i].ParamValue) {
                        return 0;
                    }
                } else if (m_missionInitialParameters[i].ParamType == PARAM_TYPE.NB_ENEMIES) {
                    if (m_showMissionText) {
                        if (m_additionalText.CurrentValue != _log.NbEnemiesKilledWithSwords || m_additionalTextInitialized==false) {
                            m_additionalText.SetValue(_log.NbEnemiesKilledWithSwords);
                            _value = m_additionalText;
                            m_additionalTextInitialized = true;
                        }
                    }
                    // The kill target is a lower bound here, opposite to the sword limit above;
                    // both must hold at the same time for completion.
                    if (_log.NbEnemiesKilledWithSwords < m_missionInitialParameters[i].ParamValue) {
                        return 0;
                    }
                }

            }
            m_isComplete = true;
            return 1;
        }

        /// <summary>
        /// Check if the time has been passed which has been set in parameter
        /// </summary>
        /// <returns></returns>
        public short TimeUpdate(float _gameTime, MissionParameterLog _log, ref RalteRel.Helper.ArkFontExtended _value) {
            // Compares GameTime with TIME; the text gets GameTime truncated to int.
            for (int i = 0; i < m_missionInitialParameters.Count; i++) {
                if (m_missionInitialParameters[i].ParamType == PARAM_TYPE.TIME) {
                    if (m_showMissionText) {
                        if (m_additionalText.CurrentValue != (int)_log.GameTime || m_additionalTextInitialized == false) {
                            m_additionalText.SetValue((int)_log.GameTime);
                            _value = m_additionalText;
                            m_additionalTextInitialized = true;
                        }
                    }
                    if (_log.GameTime >= m_missionInitialParameters[i].ParamValue) {
                        m_isComplete = true;
                        return 1;
                    }
                }
            }
            return 0;
        }


        /// <summary>
        /// Update for time and number of enemies
        /// </summary>
        /// <returns></returns>
        public short TimedEnemiesUpdate(float _gameTime, MissionParameterLog _log, ref RalteRel.Helper.ArkFontExtended _value) {
            // Adds up TimeSpentWithXEnemies from index NB_ENEMIES - 1 upward and completes when
            // that sum reaches TIME. With NB_ENEMIES 3 and TIME 10, slots 2, 3, 4 and onward are
            // added until the total is 10 or more. NB_ENEMIES must be at least 1, because 0 would
            // start the loop at index -1; the loop stops at the log array's last index, 99.
            for (int i = 0; i < m_missionInitialParameters.Count; i++) {
                if (m_missionInitialParameters[i].ParamType == PARAM_TYPE.TIME) {
                    float time = 0;
                    int nbEnemies = 0;
                    for (int k = 0; k < m_missionInitialParameters.Count; k++) {
                        if (m_missionInitialParameters[k].ParamType == PARAM_TYPE.NB_ENEMIES) nbEnemies = m_missionInitialParameters[k].ParamValue;
                    }

                    //computing the total time where there were min x enemies
                    for (int j = nbEnemies - 1; j < 100; j++) {
                        // The sum is rebuilt from the log on each call, so time is never double
                        // counted across frames.
                        time += _log.TimeSpentWithXEnemies[j];

                        // The early break caps the shown value near the target instead of the full
                        // sum.
                        if (time >= m_missionInitialParameters[i].ParamValue) break;
                    }


                    if (m_showMissionText) {
                        if (m_additionalText.CurrentValue != (int)time || m_additionalTextInitialized == false) {
                            m_additionalText.SetValue((int)time);
                            _value = m_additionalText;
                            m_additionalTextInitialized = true;
                        }
                    }
                    if (time >= m_missionInitialParameters[i].ParamValue) {
                        m_isComplete = true;
                        return 1;
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Check if you have enough point in the time received have passed
        /// </summary>
        /// <returns></returns>
        public short TimedScoreUpdate(float _gameTime, MissionParameterLog _log, ref RalteRel.Helper.ArkFontExtended _value) {
            //get the values
            for (int i = 0; i < m_missionInitialParameters.Count; i++) {
                // Returns 0 once GameTime is past TIME, and otherwise completes as soon as Score
                // reaches POINTS. With TIME 60 and POINTS 1000, reaching 1000 at 45 completes,
                // while reaching it at 61 does not. A GameTime equal to TIME still counts, since
                // the test is strictly greater. No progress text is published.
                if (m_missionInitialParameters[i].ParamType == PARAM_TYPE.TIME) {
                    if (_log.GameTime > m_missionInitialParameters[i].ParamValue) {
                        return 0;
                    }
                } else if (m_missionInitialParameters[i].ParamType == PARAM_TYPE.POINTS) {
                    if (_log.Score < m_missionInitialParameters[i].ParamValue) {
                        return 0;
                    }
                }

            }
            m_isComplete = true;
            return 1;
        }


        /// <summary>
        /// Check if you haven't been hit in the time received
        /// </summary>
        /// <returns></returns>
        public short UntouchableUpdate(float _gameTime, MissionParameterLog _log, ref RalteRel.Helper.ArkFontExtended _value) {
            // Compares the float TimeNoHit with TIME and gives the text the truncated value under
            // the shared refresh rule.
            for (int i = 0; i < m_missionInitialParameters.Count; i++) {
                if (m_missionInitialParameters[i].ParamType == PARAM_TYPE.TIME) {
                    if (m_showMissionText) {
                        if (m_additionalText.CurrentValue != (int)_log.TimeNoHit || m_additionalTextInitialized==false) {
                            m_additionalText.SetValue((int)_log.TimeNoHit);
                            _value = m_additionalText;
                            m_additionalTextInitialized = true;
                        }
                    }
                    if (_log.TimeNoHit >= m_missionInitialParameters[i].ParamValue) {
                        m_isComplete = true;
                        return 1;
                    }
                }
            }
            return 0;
        }
    }
}
