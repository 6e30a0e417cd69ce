/*
 * Decides, once per frame, whether and how each HUD graphic is drawn, based on a snapshot of
 * gameplay state. HudParameters carries that state, and a copy of it is passed to
 * GraphGroupHudElement.Draw. Each element wraps one graphic, a display condition and an integer
 * whose meaning depends on the condition. Draw may change the graphic's position, frame, scale or
 * effects before queuing it with Ark_GphDisplayToZSort, while Update advances the graphic by the
 * elapsed time. The static s_curBonus is shared by every element, and Dispose clears the graphic,
 * so it must follow the last Update or Draw.
 */
using System;
using GameLibrary.LowLevel;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework;

using HELLYEAH_Shared;
using System.Text;

namespace DradaRa.GAME.WORLD
{
    /// <summary>
    /// Because this is a struct, Draw gets its own copy of the flags and timers, but MissionText is
    /// a reference, so the same StringBuilder is shared with the caller.
    /// </summary>
    public struct HudParameters
    {
        private int m_life;
        private int m_curBonus;
        private float m_curTimerSlowmo;
        private float m_curTimerCombo;
		private int m_curCombo;
		private float m_curTimerPrompt;
        
		private bool m_curMission1Complete;
		private bool m_curMission2Complete;
		private bool m_curMission3Complete;
        private bool m_missionsAvailable;

		private bool m_isMissionRecapShawn;
		private bool m_canPoo;
		private bool m_canUseItem;
		private bool m_canSlowmo;

		private bool m_missionsComplete;

		private bool m_choiceAfterMissionsComplete;

		private bool m_missionsCompleteReadyToShow;

		/// <summary>
		/// Draw pushes this into a font graphic only while HasToChangeMissionText is set, so
		/// editing it alone does not change the display.
		/// </summary>
		private StringBuilder m_currentMissionText;		
		private bool m_hasToChangeMissionText;

        public int Life
        {
            get { return m_life; }
            set { m_life = value;}
        }

        public int Bonus
        {
            get { return m_curBonus; }
            set { m_curBonus = value;}
        }

        public float TimerSlowmo
        {
            get { return m_curTimerSlowmo; }
            set { m_curTimerSlowmo = value; }
        }

		public float TimerCombo
		{
			get { return m_curTimerCombo; }
			set { m_curTimerCombo = value; }
		}
		
		public float TimerPrompt
		{
			get { return m_curTimerPrompt; }
			set { m_curTimerPrompt = value; }
		}

		public int Combo
		{
			get { return m_curCombo; }
			set { m_curCombo = value; }
		}

		public bool MissionsAvailable
		{
			get { return m_missionsAvailable; }
			set { m_missionsAvailable = value; }
		}

		public bool Mission1Complete
		{
			get { return m_curMission1Complete; }
			set { m_curMission1Complete = value; }
		}

		public bool Mission2Complete
		{
			get { return m_curMission2Complete; }
			set { m_curMission2Complete = value; }
		}

		public bool Mission3Complete
		{
			get { return m_curMission3Complete; }
			set { m_curMission3Complete = value; }
		}

		public bool MissionRecapVisible
		{
			get { return m_isMissionRecapShawn; }
			set { m_isMissionRecapShawn = value; }
		}

		public bool CanPoo
		{
			get { return m_canPoo; }
			set { m_canPoo = value; }
		}
		
		public bool CanUseItem
		{
			get { return m_canUseItem; }
			set { m_canUseItem = value; }
		}

		public bool CanSlowmo
		{
			get { return m_canSlowmo; }
			set { m_canSlowmo = value; }
		}

		public bool MissionsComplete
		{
			get { return m_missionsComplete; }
			set { m_missionsComplete = value; }
		}

		public bool EndGameChoice
		{
			get { return m_choiceAfterMissionsComplete; }
			set { m_choiceAfterMissionsComplete = value; }
		}

		public bool MissionsCompleteReadyToShow
		{
			get { return m_missionsCompleteReadyToShow; }
			set { m_missionsCompleteReadyToShow = value; }
		}

		public StringBuilder MissionText
		{
			get { return m_currentMissionText; }
			set { m_currentMissionText = value; }
		}

		public bool HasToChangeMissionText
		{
			get { return m_hasToChangeMissionText; }
			set { m_hasToChangeMissionText = value; }
		}
		
    }

    public class GraphGroupHudElement : IDisposable
    {
        private CLASS_GPH m_graph;
        private GRAPH_GROUP_HUD_CONDITION m_condition;
        private int m_conditionValue;
        
		/// <summary>
		/// Last bonus value that started the pop animation. It is shared by all elements, so a
		/// change in Bonus animates once and not once per element.
		/// </summary>
		private static int s_curBonus = 9;

        public GraphGroupHudElement(CLASS_GPH _graph, GRAPH_GROUP_HUD_CONDITION _condition, int _conditionValue)
        {
            m_graph = _graph;
            m_condition = _condition;
            m_conditionValue = _conditionValue;
        }

        /// <summary>
        /// With the NONE condition the graphic is queued on every Draw.
        /// </summary>
        public GraphGroupHudElement(CLASS_GPH _graph) : this(_graph, GRAPH_GROUP_HUD_CONDITION.NONE, 0)
        {}
        
        /// <summary>
        /// Releases the wrapped graphic and drops the reference, so any later Update or Draw would
        /// dereference null.
        /// </summary>
        public void Dispose()
        {
            m_graph.Dispose();
            m_graph = null;
        }			
		
        public void Update(float _elapsed)
        {
            m_graph.Ark_GphProcess(_elapsed);
        }
		
		public void Draw(HudParameters _params)
		{
			switch (m_condition)
			{
				// The graphic must actually be a CLASS_FNT, or the cast throws when the text
				// changes.
				case GRAPH_GROUP_HUD_CONDITION.MISSION_TEXT:
					if (_params.HasToChangeMissionText)
					{
						((CLASS_FNT)m_graph).Ark_FntSetText(_params.MissionText);
					}

					m_graph.Ark_GphDisplayToZSort();

					break;

				case GRAPH_GROUP_HUD_CONDITION.MISSION_COMPLETE:
					if (_params.MissionsCompleteReadyToShow) // only during gameplay/level)
					{
						if (_params.MissionsComplete && !_params.EndGameChoice && m_graph.m_gphScaleX == 0) // we trigger the animation here
						{
							m_graph.m_gphScaleX = m_graph.m_gphScaleY = 0.0f;

							if (m_conditionValue == 0)
							{
								((CLASS_EFT_SCALE)m_graph.GetEffect(EFFECT_TYPE.SCALE)).SetScale(0.25f, 0.6666667f);
							}
							else if (m_conditionValue == 1)
							{
								((CLASS_EFT_SCALE)m_graph.GetEffect(EFFECT_TYPE.SCALE)).SetScale(0.25f, 0.65f);
							}
							else if (m_conditionValue == 2)
							{
								((CLASS_EFT_SCALE)m_graph.GetEffect(EFFECT_TYPE.SCALE)).SetScale(0.25f, 3.0f);
							}

							m_graph.StartEffect(EFFECT_TYPE.SCALE);
						}
						else if (_params.EndGameChoice && !m_graph.GetEffect(EFFECT_TYPE.SCALE).EffectOn)// just the end animation (played only once)
						{
							((CLASS_EFT_SCALE)m_graph.GetEffect(EFFECT_TYPE.SCALE)).SetScale(0.25f, 0.0f);
							m_graph.StartEffect(EFFECT_TYPE.SCALE);
						}

						// The element with value 0 stays visible while the scale effect runs, and
						// elements 1 and 2 show only once it has finished, and then only if
						// missions are complete.
						if ((_params.MissionsComplete || m_graph.GetEffect(EFFECT_TYPE.SCALE).EffectOn) && (m_conditionValue == 0 || !m_graph.GetEffect(EFFECT_TYPE.SCALE).EffectOn))
						{
							m_graph.Ark_GphDisplayToZSort();
						}
					}
					else
					{
						m_graph.m_gphScaleX = m_graph.m_gphScaleY = 0.0f;
					}

					break;

				case GRAPH_GROUP_HUD_CONDITION.SPEED:
					if (_params.CanSlowmo)
					{
						m_graph.Ark_GphDisplayToZSort();
					}

					break;

				case GRAPH_GROUP_HUD_CONDITION.POO_BUTTON:
					if (_params.CanPoo)
					{
						m_graph.Ark_GphDisplayToZSort();
					}

					break;

				case GRAPH_GROUP_HUD_CONDITION.USE_BUTTON:
					if (_params.CanUseItem)
					{
						m_graph.Ark_GphDisplayToZSort();
					}

					break;

				// The condition value picks which mission flag this tick follows: 0, 1 or 2, and
				// any other value is never drawn.
				case GRAPH_GROUP_HUD_CONDITION.MISSION_TICK:
					if (_params.MissionRecapVisible)
					{
						switch (m_conditionValue)
						{
							case 0:
								if (_params.Mission1Complete)
								{
									m_graph.Ark_GphDisplayToZSort();
								}
								break;

							case 1:
								if (_params.Mission2Complete)
								{
									m_graph.Ark_GphDisplayToZSort();
								}
								break;

							case 2:
								if (_params.Mission3Complete)
								{
									m_graph.Ark_GphDisplayToZSort();
								}
								break;
						}
					}

					break;

				case GRAPH_GROUP_HUD_CONDITION.MISSION_BG:
					if (_params.MissionRecapVisible && _params.MissionsAvailable)
					{
						m_graph.Ark_GphDisplayToZSort();
					}

					break;

				case GRAPH_GROUP_HUD_CONDITION.PROMPT:
					// enter screen and stay, then go away
					if (_params.TimerPrompt < 2.0f)
					{
						// This slides up from y 900 to 680 over the first two seconds; for example
						// TimerPrompt 1 gives 900 - 110 = 790.
						m_graph.m_gphY = 900 + (-220) * (_params.TimerPrompt / 2.0f); // 900 instead of 1080 to avoid bottom clamp effect

						m_graph.Ark_GphDisplayToZSort();
					}
					else if (_params.TimerPrompt < 5.0f) // sweet spot between 2 and 5 secs
					{
						m_graph.m_gphY = 680;

						m_graph.Ark_GphDisplayToZSort();
					}
					else if (_params.TimerPrompt < 7.0f) // exit screen for 2 seconds
					{
						// This mirrors the entry, for example TimerPrompt 6 gives 680 + 110 = 790;
						// from 7 seconds on nothing is drawn.
						m_graph.m_gphY = 680 + (220) * ((_params.TimerPrompt - 5.0f) / 2.0f); // 900 instead of 1080 to avoid bottom clamp effect

						m_graph.Ark_GphDisplayToZSort();
					}

					break;

				case GRAPH_GROUP_HUD_CONDITION.LIFE:
					// The second heart upgrade raises the cap to 5 and is checked first, so owning
					// both upgrades gives 5 and not 4.
					int maxLife = 3;

					if (GameMain.ProgressionUpgradesData.m_upgradeHeart[1])
					{
						maxLife = 5;
					}
					else if (GameMain.ProgressionUpgradesData.m_upgradeHeart[0])
					{
						maxLife = 4;
					}
					
					// The condition value is this icon's heart slot. With maxLife 3 and Life 2,
					// slot 3 is drawn with frame 1, the empty icon, and slot 4 fails both tests
					// and is hidden.
					if (_params.Life >= m_conditionValue || m_conditionValue <= maxLife)
					{
						m_graph.m_gphFrmCur = (short)(_params.Life < m_conditionValue ? 1 : 0); // always the full life icon first
						m_graph.Ark_GphDisplayToZSort();
					}

					// And then here is the blink effect
					if (_params.Life == 1)
					{
						m_graph.StartEffect(EFFECT_TYPE.ALPHA);
					}
					else
					{
						m_graph.m_gphRGBA = Color.White;
						m_graph.StopEffect(EFFECT_TYPE.ALPHA);
						m_graph.ResetEffect(EFFECT_TYPE.ALPHA);
					}

					break;

				case GRAPH_GROUP_HUD_CONDITION.BONUS:
					// Value -1 marks an indicator that is always drawn; it shows frame 0 only when
					// the upgrade is owned and a bonus has changed s_curBonus from its initial 9.
					if (m_conditionValue == -1)
					{
						if (GameMain.ProgressionUpgradesData.m_upgradePoo && s_curBonus != 9)
						{
							m_graph.m_gphFrmCur = 0;	
						}
						else
						{
							m_graph.m_gphFrmCur = 1;
						}

						m_graph.Ark_GphDisplayToZSort();
					}

					if (m_conditionValue == _params.Bonus)
					{
						// The pop starts only for the element whose value matches the new Bonus,
						// and s_curBonus is updated right away so later frames do not restart it.
						if (_params.Bonus != s_curBonus)
						{
							m_graph.m_gphScaleX = m_graph.m_gphScaleY = 0.0f;

							((CLASS_EFT_SCALE)m_graph.GetEffect(EFFECT_TYPE.SCALE)).SetScale(0.25f, 0.6666667f);
							m_graph.StartEffect(EFFECT_TYPE.SCALE);

							s_curBonus = _params.Bonus;
						}

						m_graph.Ark_GphDisplayToZSort();
					}
				
					break;

				case GRAPH_GROUP_HUD_CONDITION.NONE:
					m_graph.Ark_GphDisplayToZSort();
				
					break;


				case GRAPH_GROUP_HUD_CONDITION.SLOWMO:
					// Slowmo graphics show only while the timer is strictly between 0 and 1, so a
					// timer of exactly 0 or 1 hides them.
					if (_params.TimerSlowmo < 1.0f && _params.TimerSlowmo > 0.0f)
					{
						// this is not the pipe, only the red background
						if (m_conditionValue > 0)
						{
							((CLASS_SPR)m_graph).Ark_SprAdjustEffectScissor(_params.TimerSlowmo);
						}

						m_graph.Ark_GphDisplayToZSort();
					}
					
					break;

				case GRAPH_GROUP_HUD_CONDITION.COMBO:
					if (_params.TimerCombo > 0.0f) // display & Combo stuff
					{
						// Near the end of the combo window it fades out over the time that
						// remains; a fully transparent graphic with no running fade fades back in
						// over 0.2 s.
						if (_params.TimerCombo < 0.2f && !m_graph.GetEffect(EFFECT_TYPE.FADE).EffectOn)
						{
							((CLASS_EFT_FADE)m_graph.GetEffect(EFFECT_TYPE.FADE)).SetFadeOut(_params.TimerCombo, 0.0f);
							m_graph.StartEffect(EFFECT_TYPE.FADE);
						}
						else if (m_graph.m_gphRGBA.A == 0.0f && !m_graph.GetEffect(EFFECT_TYPE.FADE).EffectOn)
						{
							((CLASS_EFT_FADE)m_graph.GetEffect(EFFECT_TYPE.FADE)).SetFadeIn(0.2f, 0.0f);
							m_graph.StartEffect(EFFECT_TYPE.FADE);
						}

						// Combo Background
						if (m_conditionValue > 0)
						{
							((CLASS_SPR)m_graph).Ark_SprAdjustEffectScissor(_params.TimerCombo);
						}
							// Combo Icon
						else if (m_conditionValue == 0)
						{
							// The combo count becomes the icon frame: a combo of 0 uses frame 1,
							// 100 uses frame 0, and any other value is used as the frame number
							// directly.
							short combo = (short)_params.Combo;

							if (combo == 0)
							{
								combo = 1;
							}
							else if (combo == 100)
							{
								combo = 0;
							}

							m_graph.m_gphFrmCur = combo;
						}

						m_graph.Ark_GphDisplayToZSort();
					}

					break;
			}
		}
	}
}
