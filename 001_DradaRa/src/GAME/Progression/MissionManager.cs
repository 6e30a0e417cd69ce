/*
 * Holds the per-run counters that missions read, and the manager that loads mission sets from XML
 * and restores their completion from the world save. The manager also picks the active set by tier
 * and, while in game, updates it with the shared log and copies each mission's completion back
 * into the save table. LoadMissionData has to run before LoadMissionSaveData, because the latter
 * indexes the loaded sets.
 */
using System;
using System.Collections.Generic;

using GameLibrary.LowLevel;


namespace DradaRa.GAME.Progression
{
	/// <summary>
	/// Counter record filled by gameplay code and read by the Mission checks. Item arrays have one
	/// slot per COLLECTIBLE_REWARD_TYPE value, enemy-type arrays 50 slots, the speed array 4 and
	/// TimeSpentWithXEnemies 100. These sizes bound the parameter values a mission may use as
	/// indexes.
	/// </summary>
	public class MissionParameterLog : IDisposable
	{
		// ------------------------------------------------------------------
		
		// MEMBERS
		
		public	int[]								NbItemsUsedGlobally;
		public	float								GameTime;
		
		public	int									Score;
		public	float								TimeNoHit;

		public	int[]								NbItemsUsedLocally;
		public	int[]								NbEnemiesKilledByItem;
		
		public	int[]								NbEnemiesKilledByType;
		public	int[]								NbEnemiesKilledByTypeJump;
		public	int[]								NbEnemiesKilledByTypeRoll;
		public	int[]								NbEnemiesKilledBySpeed;

		public	int									NbCombosMax;
		public	int									NbEnemiesKilled;
		public	float								TimeSpentSlowMo;
		public	float								TimeSpentHighSpeed;
		public	float								TimeSpentVeryHighSpeed;
		public	float								TimeMovingConsecutively;
		public	int									NbEnemiesAlive;
		public	int									NbEnemiesRodeoKilled;
		public	int									NbHighJumps;
		public	int									NbSwordsThrown;
		public	int									NbEnemiesKilledWithSwords;
		public	int									NbSlotsTaken;
		public	int[]								NbItemsInQueue;
		public	int									NbEnemiesKilledWithPow;
		public	float[]							 	TimeSpentWithXEnemies;
		public	int									NbFrozenEnemiesKilled;
		public	float								TimeWarning;
		public	float								RollingAttackHeight;
		public	int									NbFrozenEnemies;
		public	int									NbEggs;
		public	float								TimeCombo;
		public	int									NbTurretsKilled;
						
		// ------------------------------------------------------------------
		
		// METHODS

		#region Constructors/Destructor

		public	MissionParameterLog()
		{
			NbEnemiesKilledByItem		= new int[	Enum.GetValues(typeof(HELLYEAH_Shared.COLLECTIBLE_REWARD_TYPE)).Length];
			NbItemsUsedGlobally			= new int[	Enum.GetValues(typeof(HELLYEAH_Shared.COLLECTIBLE_REWARD_TYPE)).Length];
			NbItemsUsedLocally			= new int[	Enum.GetValues(typeof(HELLYEAH_Shared.COLLECTIBLE_REWARD_TYPE)).Length];
			NbItemsInQueue				= new int[	Enum.GetValues(typeof(HELLYEAH_Shared.COLLECTIBLE_REWARD_TYPE)).Length];
			NbEnemiesKilledBySpeed		= new int[	4];
			TimeSpentWithXEnemies		= new float[100];
			NbEnemiesKilledByType		= new int[50];
			NbEnemiesKilledByTypeJump	= new int[50];
			NbEnemiesKilledByTypeRoll	= new int[50];
		}

		public void	Dispose()
		{
			NbEnemiesKilledByItem		= null;
			NbItemsUsedLocally			= null;
			NbItemsInQueue				= null;
			NbItemsUsedGlobally			= null;
			TimeSpentWithXEnemies		= null;
			NbEnemiesKilledBySpeed		= null;
			NbEnemiesKilledByType		= null;
			NbEnemiesKilledByTypeJump	= null;
			NbEnemiesKilledByTypeRoll	= null;
		}

		#endregion

		/// <summary>
		/// Zeroes every counter for a new run except NbItemsUsedGlobally, which keeps accumulating
		/// and feeds ItemsGlobalUpdate. Arrays are cleared in place, so any reference to them sees
		/// the zeroed values. This must not run after Dispose, which nulls the arrays.
		/// </summary>
		public void		ReInit()
		{
			GameTime					= 0.0f;
			Score						= 0;
			TimeNoHit					= 0.0f;

			for(int i = 0; i < NbItemsUsedLocally.Length; ++ i)
			{
				NbItemsUsedLocally[i]		= 0;
			}
			for(int i = 0; i < NbEnemiesKilledByItem.Length; ++ i)
			{
				NbEnemiesKilledByItem[i]	= 0;
			}
			for(int i = 0; i < NbItemsInQueue.Length; ++ i)
			{
				NbItemsInQueue[i]			= 0;
			}
			for(int i = 0; i < TimeSpentWithXEnemies.Length; ++ i)
			{
				TimeSpentWithXEnemies[i]	= 0.0f;
			}
			for(int i = 0; i < NbEnemiesKilledByType.Length; ++ i)
			{
				NbEnemiesKilledByType[i]	= 0;
			}
			for(int i = 0; i < NbEnemiesKilledByTypeJump.Length; ++ i)
			{
				NbEnemiesKilledByTypeJump[i]	= 0;
			}
			for(int i = 0; i < NbEnemiesKilledByTypeRoll.Length; ++ i)
			{
				NbEnemiesKilledByTypeRoll[i]	= 0;
			}
			for(int i = 0; i < NbEnemiesKilledBySpeed.Length; ++ i)
			{
				NbEnemiesKilledBySpeed[i]	= 0;
			}

			NbTurretsKilled				= 0;
			TimeCombo					= 0.0f;
			NbEggs						= 0;
			NbFrozenEnemies				= 0;
			RollingAttackHeight			= 0.0f;
			NbCombosMax					= 0;
			NbEnemiesKilled				= 0;
			TimeSpentSlowMo				= 0.0f;
			TimeSpentHighSpeed			= 0.0f;
			TimeSpentVeryHighSpeed		= 0.0f;
			TimeMovingConsecutively		= 0.0f;
			NbEnemiesAlive				= 0;
			NbEnemiesRodeoKilled		= 0;
			NbHighJumps					= 0;
			NbSwordsThrown				= 0;
			NbEnemiesKilledWithSwords	= 0;
			NbSlotsTaken				= 0;
			NbEnemiesKilledWithPow		= 0;
			NbFrozenEnemiesKilled		= 0;
			TimeWarning					= 0.0f;
		}
	}

	/// <summary>
	/// Owns the mission sets and the single log shared by all their missions. The active set is
	/// kept as an index into the list, with -1 meaning none.
	/// </summary>
	public class MissionManager : IDisposable
	{
		// ------------------------------------------------------------------
		
		// MEMBERS

		private		int											m_curMissionSet;
		private		List<MissionSet>							m_missionSets;
		private		MissionParameterLog							m_log;
		
		// ------------------------------------------------------------------
		
		// METHODS

		#region Propriety

		public MissionParameterLog Log
		{
			get { return m_log; }
		}

		public	int CurMissionSetIdx
		{
			get { return m_curMissionSet; }
		}
		
		public	MissionSet CurrentMissionSet
		{
			get
			{
				// -1 maps to null; any other value is used directly as a list index.
				return (m_curMissionSet != -1 ? m_missionSets[m_curMissionSet] : null);
			}
		}
		
		#endregion
		
		#region Constructor/Destructor
		
		public	MissionManager()
		{
			m_missionSets		= new List<MissionSet>();
			m_log				= new MissionParameterLog();
		}

		public	void Dispose()
		{
			for(int i = 0; i < m_missionSets.Count; ++ i)
			{
				m_missionSets[i].Dispose();
				m_missionSets[i] = null;
			}

			m_log.Dispose();
			m_log				= null;
			m_missionSets		= null;
		}
		
		#endregion

		#region Load Data

		public	void LoadMissionData(string _path)
		{
			LoadMissionDataXml(_path + "/Missions.xml");
		}

		public	void LoadMissionSaveData()
		{
			// DataLoaded is true when the save's mission completion table has at least one row.
			if(SFMAGame.WorldSave.DataLoaded)
			{
				m_curMissionSet = SFMAGame.WorldSave.m_curMissionSet;

				// Saved rows are matched to mission sets by position, so the XML must list at
				// least as many sets as the save has rows.
				for(int i = 0; i < SFMAGame.WorldSave.m_missionCompleted.Count; ++i)
				{
					m_missionSets[i].Unlock(SFMAGame.WorldSave.m_missionCompleted[i]);
				}

				// Picks a new set when none is active or the restored one is already done; the
				// index can still end at -1 when no set fits the current tier.
				if(m_curMissionSet == -1 || m_missionSets[m_curMissionSet].IsComplete())
				{
					GetNewMissionSet(GameMain.ProgressionTree.CurrentTier);
				}

				if(m_curMissionSet != -1)
					GameMain.ProgressionTree.SetCurrentMissionsProgression(m_missionSets[m_curMissionSet]);
				else
					GameMain.ProgressionTree.SetCurrentMissionsProgression(null);
			}
			else
			{
				// Without save data this builds an all-false table shaped like the loaded sets;
				// once at least one row exists, DataLoaded reports true.
				for(int i = 0; i < m_missionSets.Count; ++i)
				{
					SFMAGame.WorldSave.m_missionCompleted.Add(new List<bool>());

					for(int j = 0; j < m_missionSets[i].Missions.Count; ++j)
					{
						SFMAGame.WorldSave.m_missionCompleted[i].Add(false);
					}
				}
			}
		}

		private void LoadMissionDataXml(string _path)
		{
			System.Xml.Serialization.XmlSerializer xmlSerializer	= new System.Xml.Serialization.XmlSerializer(typeof(MissionManagerData));

			// OpenOrCreate creates an empty file when none exists at the path.
			System.IO.FileStream xmlStream							= new System.IO.FileStream(_path, System.IO.FileMode.OpenOrCreate);
			System.IO.TextReader textReader							= new System.IO.StreamReader(xmlStream);
			MissionManagerData deserialize							= (MissionManagerData)xmlSerializer.Deserialize(textReader);

			for(int i = 0; i < deserialize.MissionSets.Count; ++i)
			{
				m_missionSets.Add(new MissionSet(deserialize.MissionSets[i]));
			}
			
			xmlStream.Close();
		}
		
		#endregion

		/// <summary>
		/// Only the INGAME state does anything. The active set is updated while incomplete, but
		/// completion is copied into the save every frame, which needs the save row for this set to
		/// have one entry per mission.
		/// </summary>
		public void Update(float _gameTime, WORLD.WORLD_STATE _state, ref RalteRel.Helper.ArkFontExtended _value)
		{
			switch(_state)
			{
			case WORLD.WORLD_STATE.INGAME:
				if(m_curMissionSet != -1)
				{
					if(m_missionSets[m_curMissionSet].IsComplete() == false)
						m_missionSets[m_curMissionSet].Update(_gameTime, m_log, ref _value);

					for(int i = 0; i < m_missionSets[m_curMissionSet].Missions.Count; ++i)
					{
						SFMAGame.WorldSave.m_missionCompleted[m_curMissionSet][i] = m_missionSets[m_curMissionSet].Missions[i].IsComplete;
					}
				}
				break;
			}
		}
		
		public void ReInitLog()
		{
			m_log.ReInit();
		}

		/// <summary>
		/// Searches only when there is no active set or it is complete, taking the first set in
		/// list order that is incomplete and whose MinimumTier is at most _currentTier. For tier 2
		/// with sets of MinimumTier 0 (complete), 1 and 3, index 1 is chosen. If the active set is
		/// still incomplete, no search runs and the index becomes -1.
		/// </summary>
		public void GetNewMissionSet(int _currentTier)
		{
			int newMissionSetCandidate	= -1;

			// Get next mission set
			if(m_curMissionSet == -1 || m_missionSets[m_curMissionSet].IsComplete())
			{
				for(int i = 0; i < m_missionSets.Count; ++i)
				{
					if(_currentTier >= m_missionSets[i].MinimumTier && m_missionSets[i].IsComplete() == false)
					{
						newMissionSetCandidate = i;
						break;
					}
				}
			}

			m_curMissionSet = newMissionSetCandidate;
		}
	}
}
