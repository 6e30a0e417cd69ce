/*
 * Describes one wave of enemies and spaces out its spawns. PATTERN_LOAD reads one wave record from
 * a byte buffer, and Pattern copies those values. Update is then polled with elapsed time and
 * counts down the delay between spawns. It reports when the next enemy appears and when the wave
 * is over. Start must run before the first Update, since only Start fills the enemies-left counter
 * and resets the timer; until then Update reports END_PATTERN. The enemy index is not part of the
 * record and is set through SetEnemyIdx.
 */
using System;
using System.Linq;

namespace DradaRa
{
	namespace GAME
	{
		namespace Patterns
		{
			//******************************************************************
			public struct PATTERN_LOAD
			//******************************************************************
			{
				//------------------------------------------------------------------
				public string	m_sprite;				// Name of the sprite to load
				public int		m_nbEnemies;			// Number of enemies of this pattern
				public int		m_frequency;			// Delay between two enemy spawns
				public int		m_pathIdx;				// Which path this pattern will use.
				// It's indexed from the begining of the whole game (system independant)
				public int		m_difficultyIdx;		// In which global difficulty will this pattern be spawned
				//------------------------------------------------------------------
				public PATTERN_LOAD(byte[] _raw, ref int _idx)
				//------------------------------------------------------------------
				{
					// The record is read in this fixed order: a 32-bit length, a string read with
					// that length, then four 32-bit ints. Each read moves _idx past what it
					// consumed, so reordering these lines shifts every later field. It also leaves
					// the caller's _idx in the wrong place for the next record.
					int _strLen = GameLibrary.LowLevel.CLASS_TOOLS.Ark_ToolsBytesToInt32(_raw, ref _idx);
					m_sprite = GameLibrary.LowLevel.CLASS_TOOLS.Ark_ToolsBytesToString(_raw, ref _idx, _strLen);
					m_nbEnemies = GameLibrary.LowLevel.CLASS_TOOLS.Ark_ToolsBytesToInt32(_raw, ref _idx);
					m_frequency = GameLibrary.LowLevel.CLASS_TOOLS.Ark_ToolsBytesToInt32(_raw, ref _idx);
					m_pathIdx = GameLibrary.LowLevel.CLASS_TOOLS.Ark_ToolsBytesToInt32(_raw, ref _idx);
					m_difficultyIdx = GameLibrary.LowLevel.CLASS_TOOLS.Ark_ToolsBytesToInt32(_raw, ref _idx);
				}
			}
			//******************************************************************
			public class Pattern : IDisposable
			//******************************************************************
			{
				//------------------------------------------------------------------
				private string m_sprite;
				public string PathSprite
				{
					get
					{
						return m_sprite;
					}
				}
				private int m_enemyIdx;
				//------------------------------------------------------------------
				private int m_nbEnemies;
				private int m_frequency;
				private int m_pathIdx;
				public int EnemyIndex
				{
					get
					{
						return m_enemyIdx;
					}
				}
				public int PathIndex
				{
					get
					{
						return m_pathIdx;
					}
				}
				private int m_difficulty;
				public int Difficulty
				{
					get
					{
						return m_difficulty;
					}
				}

				//------------------------------------------------------------------
				private int m_enemiesLeft;
				private float m_curTime;
				//------------------------------------------------------------------
				//------------------------------------------------------------------
				public Pattern(PATTERN_LOAD _loadParam)
				//------------------------------------------------------------------
				{
					Initialize(_loadParam);
				}
				//------------------------------------------------------------------
				public Pattern(Pattern _source)
				//------------------------------------------------------------------
				{
					// Only the configuration is copied. m_enemiesLeft and m_curTime keep their
					// defaults, so the copy reports END_PATTERN until its own Start is called.
					m_sprite = _source.m_sprite;
					m_enemyIdx = _source.m_enemyIdx;
					m_nbEnemies = _source.m_nbEnemies;
					m_frequency = _source.m_frequency;
					m_pathIdx = _source.m_pathIdx;
					m_difficulty = _source.m_difficulty;
				}
				//------------------------------------------------------------------
				public void Dispose()
				//------------------------------------------------------------------
				{
					m_sprite = null;
				}
				//------------------------------------------------------------------
				private void Initialize(PATTERN_LOAD _loadParam)
				//------------------------------------------------------------------
				{
					m_sprite = _loadParam.m_sprite;
					m_nbEnemies = _loadParam.m_nbEnemies;
					m_frequency = _loadParam.m_frequency;
					m_pathIdx = _loadParam.m_pathIdx;
					m_difficulty = _loadParam.m_difficultyIdx;
				}
				//------------------------------------------------------------------
				public void Start()
				//------------------------------------------------------------------
				{
					// With m_curTime at 0, the first Update that receives any positive elapsed
					// time spawns an enemy at once.
					m_enemiesLeft = m_nbEnemies;
					m_curTime = 0;
				}
				//------------------------------------------------------------------
				public void SetEnemyIdx(int _enemyIdx)
				//------------------------------------------------------------------
				{
					m_enemyIdx = _enemyIdx;
				}
				//------------------------------------------------------------------
				public RETURN_PATTERN Update(float _elapsed)
				//------------------------------------------------------------------
				{
					// This covers both a finished wave and a count of zero or less read from the
					// data. It is checked before the timer, so no further spawn happens.
					if (m_enemiesLeft <= 0)
					{
						return RETURN_PATTERN.END_PATTERN;
					}
					// _elapsed must be in the same unit as m_frequency. Example with m_frequency
					// 100 and _elapsed 30 per call: after a spawn the timer goes 70, 40, 10, -20,
					// so the next spawn comes on the fourth call. The overshoot is lost because
					// the timer is reset to the full m_frequency.
					m_curTime -= _elapsed;
					if (m_curTime < 0)
					{
						// With m_nbEnemies 3, three calls return SPAWN_ENEMY, and the first call
						// after the third spawn returns END_PATTERN.
						m_enemiesLeft--;
						m_curTime = m_frequency;
						return RETURN_PATTERN.SPAWN_ENEMY;
					}
					return RETURN_PATTERN.NONE;
				}
			}
		}
	}
}
