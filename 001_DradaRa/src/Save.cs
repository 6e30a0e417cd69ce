/*
 * Defines the persistent world progress record and its binary format. SaveGameWorldData holds
 * counters plus per-mission-set completion flags and per-tier upgrade flags. DoSaveGameWorldData
 * writes it field by field, with each array or list prefixed by its count, and
 * LoadSaveGameWorldData reads the same order back, so the two must change together. Player folder
 * and name strings come from the platform player id.
 */
using System;
using System.Collections.Generic;
using System.IO;

using GameLibrary;

using Microsoft.Xna.Framework;

using HELLYEAH_Shared;

using DradaRa.GAME;
using DradaRa.GAME.WorldObjects;
using DradaRa.GAME.WorldObjects.Actors;
using DradaRa.GAME.WorldObjects.Actors.Actions;


namespace DradaRa
{
	public class Save
	{
		public class	SaveGameWorldData : IDisposable
		{
			// ------------------------------------------------------------------

			// MEMBERS

			public int											m_id;
			public int											m_versionNb;
			public ulong										m_bestScore;
			public int											m_curMissionSet;
			public int											m_nbSkillPoints;
			public int											m_curTier;
			public int											m_curLevel;
			public int											m_curXP;
			public int											m_nbDeaths;
			public int											m_nbTotalPoints;
			public int											m_nbTotalRodeoAttack;

			public int[]										m_nbUseItems;			// [COLLECTIBLE_REWARD_TYPE.COUNT]
			public int[]										m_nbEnemiesKilled;

			public List< List<bool> >							m_missionCompleted;
			public List< List<bool> >							m_upgradesUnlocked;

			// ------------------------------------------------------------------

			// METHODS

			#region Propriety

			public bool DataLoaded
			{
				get
				{
					return (m_missionCompleted.Count > 0);
				}
			}

			#endregion

			#region Constructor/Destructor

			/// <summary>
			/// _id is not stored; m_id starts at 0 like every counter. Both nested lists start
			/// empty, so DataLoaded is false until a load or the progression code adds rows.
			/// </summary>
			public SaveGameWorldData(int _id)
			{
				m_id					= 0;
				m_versionNb				= 0;
				m_bestScore				= 0;
				m_curMissionSet			= 0;
				m_nbSkillPoints			= 0;
				m_curTier				= 0;
				m_curLevel				= 0;
				m_curXP					= 0;
				m_nbTotalRodeoAttack	= 0;
				m_nbDeaths				= 0;
				m_nbTotalPoints			= 0;

				m_nbUseItems			= new int[Enum.GetValues(typeof(COLLECTIBLE_REWARD_TYPE)).Length];
				m_nbEnemiesKilled		= new int[50];
				m_missionCompleted		= new List<List<bool>>();
				m_upgradesUnlocked		= new List<List<bool>>();
			}

			public void Dispose()
			{
				for(int i = 0; i < m_missionCompleted.Count; ++i)
				{
					m_missionCompleted[i] = null;
				}
				m_missionCompleted = null;

				for(int i = 0; i < m_upgradesUnlocked.Count; ++i)
				{
					m_upgradesUnlocked[i] = null;
				}
				m_nbUseItems = null;
				m_nbEnemiesKilled = null;
				m_upgradesUnlocked = null;
			}

			/// <summary>
			/// Copies the scalars, reallocates m_nbEnemiesKilled, and copies into the existing
			/// m_nbUseItems, which must be at least as long as the source. Nested rows are updated
			/// in place and grow when the source row is longer. Target rows are indexed without
			/// being added, so this object needs at least as many rows as _data.
			/// </summary>
			public void CloneSaveGameWorldData(SaveGameWorldData _data)
			{
				m_id					= _data.m_id;
				m_versionNb				= _data.m_versionNb;
				m_bestScore				= _data.m_bestScore;
				m_curMissionSet			= _data.m_curMissionSet;
				m_nbSkillPoints			= _data.m_nbSkillPoints;
				m_curTier				= _data.m_curTier;
				m_curLevel				= _data.m_curLevel;
				m_curXP					= _data.m_curXP;
				m_nbDeaths				= _data.m_nbDeaths;
				m_nbTotalPoints			= _data.m_nbTotalPoints;
				// This allocates a separate array of the same length, which the loop below fills
				// from _data.
				m_nbEnemiesKilled		= new int[_data.m_nbEnemiesKilled.Length];
				m_nbTotalRodeoAttack	= _data.m_nbTotalRodeoAttack;


				for(int i = 0; i < _data.m_nbUseItems.Length; ++i)
				{
					m_nbUseItems[i] = _data.m_nbUseItems[i];
				}

				for(int i = 0; i < _data.m_nbEnemiesKilled.Length; ++i)
				{
					m_nbEnemiesKilled[i] = _data.m_nbEnemiesKilled[i];
				}

				for(int i = 0; i < _data.m_missionCompleted.Count; ++i)
				{
					for(int j = 0; j < _data.m_missionCompleted[i].Count; ++j)
					{
						// A target row of 2 flags and a source row of 4 has its first 2
						// overwritten and the last 2 appended; target entries beyond the source's
						// length are kept.
						if(m_missionCompleted[i].Count <= j)
						{
							m_missionCompleted[i].Add(_data.m_missionCompleted[i][j]);
						}
						else
						{
							m_missionCompleted[i][j] = _data.m_missionCompleted[i][j];
						}
					}
				}

				for(int i = 0; i < _data.m_upgradesUnlocked.Count; ++i)
				{
					for(int j = 0; j < _data.m_upgradesUnlocked[i].Count; ++j)
					{
						if(m_upgradesUnlocked[i].Count <= j)
						{
							m_upgradesUnlocked[i].Add(_data.m_upgradesUnlocked[i][j]);
						}
						else
						{
							m_upgradesUnlocked[i][j] = _data.m_upgradesUnlocked[i][j];
						}
					}
				}
			}

			public void SetHighScore(ulong _highScore)
			{
				m_bestScore = _highScore;
			}

			#endregion
		}	// end of "Save.SaveGameWorldData"


		static private bool m_canSave;
		static public bool CanSave
		{
			get { return m_canSave; }
			set { m_canSave = value; }
		}

		public static string NameFromPlayer(PlayerIndex player)
		{
			string retVal					= "Player";
			System.Text.StringBuilder buf	= new System.Text.StringBuilder();

			// The id is formatted as an unsigned decimal, and the fallback is returned only when
			// that text is empty.
			buf.ConcatFormat("{0}", (uint)DradaRa.PCONLY.SteamWrapper.ArkGetPlayerId());
			string idString			= buf.ToString();
			if(idString.Length > 0)
				return idString;

			return retVal;
		}
		public static string		GetFolderName(PlayerIndex player)
		{
			string retVal					= "Guest";
			System.Text.StringBuilder buf	= new System.Text.StringBuilder();
			buf.ConcatFormat("{0}", (uint)DradaRa.PCONLY.SteamWrapper.ArkGetPlayerId());
			string idString			= buf.ToString();
			if(idString.Length > 0)
				return idString;

			return retVal;
		}


		// ------------------------------------------------------------------

		// METHODS

		public static void DoSaveGameWorldData(BinaryWriter _writer, SaveGameWorldData _data)
		{
			// Id
			_writer.Write(_data.m_id);
			// Version
			_writer.Write(_data.m_versionNb);
			// Score
			_writer.Write(_data.m_bestScore);
			// Header fields are written in the exact order LoadSaveGameWorldData reads them;
			// BinaryWriter stores each int as 4 bytes and the ulong best score as 8.
			_writer.Write(_data.m_curMissionSet);
			_writer.Write(_data.m_nbSkillPoints);
			_writer.Write(_data.m_curTier);
			_writer.Write(_data.m_curLevel);
			_writer.Write(_data.m_curXP);
			_writer.Write(_data.m_nbDeaths);
			_writer.Write(_data.m_nbTotalPoints);
			_writer.Write(_data.m_nbTotalRodeoAttack);

			// Count first, then values; the loader checks this count against the destination
			// array's length.
			_writer.Write(_data.m_nbUseItems.Length);
			for(int i = 0; i < _data.m_nbUseItems.Length; ++i)
			{
				_writer.Write(_data.m_nbUseItems[i]);
			}

			_writer.Write(_data.m_nbEnemiesKilled.Length);
			for(int i = 0; i < _data.m_nbEnemiesKilled.Length; ++i)
			{
				_writer.Write(_data.m_nbEnemiesKilled[i]);
			}

			_writer.Write(_data.m_missionCompleted.Count);
			for(int i = 0; i < _data.m_missionCompleted.Count; ++i)
			{
				_writer.Write(_data.m_missionCompleted[i].Count);
				for(int j = 0; j < _data.m_missionCompleted[i].Count; ++j)
				{
					// BinaryWriter stores each bool as one byte, which is how the loader reads
					// each flag back.
					_writer.Write(_data.m_missionCompleted[i][j]);
				}
			}

			_writer.Write(_data.m_upgradesUnlocked.Count);
			for(int i = 0; i < _data.m_upgradesUnlocked.Count; ++i)
			{
				_writer.Write(_data.m_upgradesUnlocked[i].Count);
				for(int j = 0; j < _data.m_upgradesUnlocked[i].Count; ++j)
				{
					_writer.Write(_data.m_upgradesUnlocked[i][j]);
				}
			}
		}

		/// <summary>
		/// Guards every count before it sizes a buffer read or a loop, throwing
		/// InvalidDataException for negative counts or counts above _maxCount.
		/// </summary>
		private static int ReadElementCount(BinaryReader _reader, int _maxCount)
		{
			int count = _reader.ReadInt32();
			if(count < 0 || count > _maxCount)
				throw new InvalidDataException("Invalid element count in save data.");
			return count;
		}

		/// <summary>
		/// Fills _data in place and returns it. Nested lists are appended to and then addressed by
		/// row index, so _data must arrive with empty lists. Arrays are overwritten only for the
		/// saved number of entries; the rest keep their values.
		/// </summary>
		public static SaveGameWorldData LoadSaveGameWorldData(BinaryReader _reader, SaveGameWorldData _data)
		{
			// Vars
			int nbElem				= 0;
			int iter				= 0;
			int iter2				= 0;
			// Scratch buffer shared by all array and flag rows; 256 bytes hold 64 Int32 values or
			// 256 flags.
			byte[] oConvertedByte	= new byte[256];

			// Id
			_data.m_id = _reader.ReadInt32();

			// Version
			_data.m_versionNb = _reader.ReadInt32();

			// Score
			_data.m_bestScore = _reader.ReadUInt64();

			_data.m_curMissionSet = _reader.ReadInt32();

			_data.m_nbSkillPoints = _reader.ReadInt32();

			_data.m_curTier = _reader.ReadInt32();

			_data.m_curLevel = _reader.ReadInt32();

			_data.m_curXP = _reader.ReadInt32();

			_data.m_nbDeaths = _reader.ReadInt32();

			_data.m_nbTotalPoints = _reader.ReadInt32();

			_data.m_nbTotalRodeoAttack = _reader.ReadInt32();

			iter = 0;
			// The limit is the smaller of the array length and 64, so both the buffer and the
			// array can hold nbElem values. With 10 item slots, a saved count of 10 reads 40
			// bytes, while a count of 12 throws.
			nbElem = ReadElementCount(_reader, Math.Min(_data.m_nbUseItems.Length, oConvertedByte.Length / 4));
			_reader.Read(oConvertedByte, 0, (nbElem * 4));
			for(int i = 0; i < nbElem; ++i)
			{
				// iter is reset to 0 before each block and passed by ref, so the decoder tracks
				// the read position within the buffer.
				_data.m_nbUseItems[i] = GameLibrary.LowLevel.CLASS_TOOLS.Ark_ToolsBytesToInt32(
					oConvertedByte, ref iter);
			}

			iter = 0;
			nbElem = ReadElementCount(_reader, Math.Min(_data.m_nbEnemiesKilled.Length, oConvertedByte.Length / 4));
			_reader.Read(oConvertedByte, 0, (nbElem * 4));
			for(int i = 0; i < nbElem; ++i)
			{
				_data.m_nbEnemiesKilled[i] = GameLibrary.LowLevel.CLASS_TOOLS.Ark_ToolsBytesToInt32(
					oConvertedByte, ref iter);
			}

			iter = 0;
			// Row count for the mission completion table; each row then carries its own count
			// followed by one byte per flag.
			iter2 = _reader.ReadInt32();
			for(int i = 0; i < iter2; ++i)
			{
				_data.m_missionCompleted.Add(new List<bool>());

				iter = 0;
				nbElem = ReadElementCount(_reader, oConvertedByte.Length);
				_reader.Read(oConvertedByte, 0, nbElem);
				for(int j = 0; j < nbElem; ++j)
				{
					_data.m_missionCompleted[i].Add(GameLibrary.LowLevel.CLASS_TOOLS.Ark_ToolsBytesToBool(
						oConvertedByte, ref iter));
				}
			}

			iter = 0;
			iter2 = _reader.ReadInt32();
			for(int i = 0; i < iter2; ++i)
			{
				_data.m_upgradesUnlocked.Add(new List<bool>());

				iter = 0;
				nbElem = ReadElementCount(_reader, oConvertedByte.Length);
				_reader.Read(oConvertedByte, 0, nbElem);
				for(int j = 0; j < nbElem; ++j)
				{
					_data.m_upgradesUnlocked[i].Add(GameLibrary.LowLevel.CLASS_TOOLS.Ark_ToolsBytesToBool(
					oConvertedByte, ref iter));
				}
			}

			return _data;
		}

	}	// end of "Save"
}		// end of namespace "DradaRa"
