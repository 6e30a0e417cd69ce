/*
 * Keeps the upgrade tiers loaded from XML, the current tier index and the skill point count, and
 * syncs them with the world save. It forwards drawing, input and mission set changes to its HUD.
 * Spending a point through UnlockItem can open the next tier and writes points, tier and unlock
 * flags back to the save.
 */
using System;
using System.Collections.Generic;
using GameLibrary;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using GameLibrary.LowLevel;

using System.Xml.Serialization;
using System.IO;


namespace DradaRa.GAME.Progression
{
	public class ProgressionTree : IDisposable
	{

		// ------------------------------------------------------------------

		//	MEMBERS
		private		ProgressionTreeHUD						m_hud;

		private		int										m_curTierIndex;
		private		List<Tier>								m_upgradeTiers;
		private		MissionSet								m_curMissionSet;
		private		int										m_nbSkillPoints;

		// ------------------------------------------------------------------

		// METHODS

		#region Propriety

		public int CurrentTier
		{
			get	{ return m_curTierIndex; }
		}

		public List<Tier> UpgradeTiers
		{
			get	{ return m_upgradeTiers; }
		}


		public MissionSet CurrentMissionSet
		{
			get	{ return m_curMissionSet; }
		}

		public int NbSkillPoints
		{
			get	{ return m_nbSkillPoints; }
		}

		public bool IsReady
		{
			get { return m_hud.IsReady; }
		}

		#endregion

		#region Constructor/Destructor

		public ProgressionTree()
		{
			m_upgradeTiers	= new List<Tier>();
			m_hud			= new ProgressionTreeHUD(this);
		}

		public void Dispose()
		{
			for(int i = 0; i < m_upgradeTiers.Count; ++i)
			{
				m_upgradeTiers[i].Dispose();
				m_upgradeTiers[i] = null;
			}
			m_upgradeTiers = null;
			if(m_curMissionSet != null)
			{
				m_curMissionSet.Dispose();
				m_curMissionSet = null;
			}

			m_hud.Dispose();
			m_hud = null;
		}

		#endregion

		#region Load Data

		public void PostInitHUD()
		{
			m_hud.PostInit();
		}

		public void LoadProgressionData(string _path, ContentManager _content, SpriteBatch _spriteBatch)
		{
			LoadProgressionDataXml(_path + "/Progression.xml");

			m_hud.LoadContent(_content, _spriteBatch, m_upgradeTiers);
		}

		/// <summary>
		/// With save data, restores tier, points and per-tier unlocks, matching save rows to tiers
		/// by position; otherwise builds an all-false unlock table with one row per tier.
		/// </summary>
		public void LoadProgressionDataSave()
		{
			if(SFMAGame.WorldSave.DataLoaded)
			{
				m_curTierIndex		= SFMAGame.WorldSave.m_curTier;
				m_nbSkillPoints		= SFMAGame.WorldSave.m_nbSkillPoints;
				m_hud.SetNbTokens(m_nbSkillPoints);

				for(int i = 0; i < SFMAGame.WorldSave.m_upgradesUnlocked.Count; ++i)
				{
					m_upgradeTiers[i].Unlock(SFMAGame.WorldSave.m_upgradesUnlocked[i]);
				}
			}
			else
			{
				for(int i = 0; i < m_upgradeTiers.Count; ++i)
				{
					SFMAGame.WorldSave.m_upgradesUnlocked.Add(new List<bool>());

					for(int j = 0; j < m_upgradeTiers[i].TierUpgrades.Count; ++j)
					{
						SFMAGame.WorldSave.m_upgradesUnlocked[i].Add(false);
					}
				}
			}
		}

		private void LoadProgressionDataXml(string _path)
		{
			XmlSerializer xmlSerializer		= new XmlSerializer(typeof(ProgressionTreeData));

			FileStream xmlStream			= new FileStream(_path, FileMode.OpenOrCreate);
			TextReader textReader			= new StreamReader(xmlStream);
			ProgressionTreeData deserialize	= (ProgressionTreeData)xmlSerializer.Deserialize(textReader);

			for(int i = 0; i < deserialize.Tiers.Count; ++i)
			{
				m_upgradeTiers.Add(new Tier(deserialize.Tiers[i]));
			}

			xmlStream.Close();
		}

		#endregion

		public void Init()
		{
			m_hud.Init();
		}

		public void SetCurrentMissions(MissionSet _missionSet)
		{
			m_curMissionSet = _missionSet;
			m_hud.SetMissionSet(_missionSet);
		}

		/// <summary>
		/// Only informs the HUD; unlike SetCurrentMissions, it does not store the set in
		/// m_curMissionSet.
		/// </summary>
		public void SetCurrentMissionsProgression(MissionSet _missionSet)
		{
			m_hud.SetCurrentMissionsProgression(_missionSet);
		}

		/// <summary>
		/// The new count is written to the save at once, so it persists without a separate save of
		/// the tree.
		/// </summary>
		public void RewardToken()
		{
			++m_nbSkillPoints;
			SFMAGame.WorldSave.m_nbSkillPoints = m_nbSkillPoints;
		}

		/// <summary>
		/// Spends one skill point without checking the balance, unlocks the item and returns the
		/// upgrade type the tier reports. Completing the unlocked tier advances m_curTierIndex by
		/// one unless it is already the last. With 3 tiers, finishing tier 0 moves to 1, while
		/// finishing tier 2 leaves it at 2.
		/// </summary>
		public UPGRADE_TYPE UnlockItem(int _tierValue, int _itemValue)
		{
			UPGRADE_TYPE retVal	= UPGRADE_TYPE.UPGRADE_25_PERCENT;

			--m_nbSkillPoints;
			retVal = m_upgradeTiers[_tierValue].Unlock(_itemValue);

			// If we completed a tier, open the next one
			if(m_upgradeTiers[_tierValue].TierComplete() && m_curTierIndex < m_upgradeTiers.Count - 1)
			{
				++m_curTierIndex;
				m_hud.NextTierUnlocked();
			}

			// Save
			SFMAGame.WorldSave.m_nbSkillPoints		= m_nbSkillPoints;
			SFMAGame.WorldSave.m_curTier			= m_curTierIndex;
			// The save row for _tierValue must already have an entry for _itemValue, as built by
			// LoadProgressionDataSave.
			SFMAGame.WorldSave.m_upgradesUnlocked[_tierValue][_itemValue]	= true;

			return retVal;
		}

		public GAME_RETOUR	Update(float _elapsed)
		{
			return m_hud.Update(_elapsed);
		}

		public void Draw(float _elapsed)
		{
			m_hud.Draw(_elapsed);
		}
	}
}
