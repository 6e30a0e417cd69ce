/*
 * Builds a trap's settings from a byte buffer. The constructor walks _raw from the caller's _idx
 * and reads scalars, one length-prefixed string and several count-prefixed lists through
 * CLASS_TOOLS, passing _idx by ref to every read. The struct only holds the parsed values as
 * public fields, and nothing here checks or uses them. The byte layout is set by the order of the
 * reads, not by the order of the field declarations, so any field that is added or moved must
 * match the data in _raw.
 */
using GameLibrary.LowLevel;
using HELLYEAH_Shared;
using System.Collections.Generic;

namespace DradaRa.GAME.WorldObjects.Actors.Traps {
	public struct TRAP_LOAD {
		public string m_sprite;
		public COLLECTIBLE_REWARD_TYPE m_typeTurret;
		public float m_rotationSpeed;
		public int m_force;
		public int m_life;
		public float m_Z;

		public int m_actionRange;
		public List<TRAP_ACTION> m_actions;
		public List<ACTION_PRIORITY> m_actionsPriority;
		public int m_partShot;
		public int m_partShotDecX;
		public int m_partShotDecY;
		public bool m_partShotIsHoming;
		public List<int> m_actionsPartDeco;
		public List<int> m_actionsPartDecoDecX;
		public List<int> m_actionsPartDecoDecY;
		public int m_partDeco;
		public int m_partDecoDecX;
		public int m_partDecoDecY;
		public int m_partDeath;
		public int m_partDeathDecX;
		public int m_partDeathDecY;
		public COLLISION_RESPONSE m_collConsequenceOnFoot;
		public int m_partCollResponseFoot;
		public int m_partCollResponseFootDecX;
		public int m_partCollResponseFootDecY;
		public COLLISION_RESPONSE m_collConsequenceEnemies;
		public int m_partCollResponseEnemies;
		public int m_partCollResponseEnemiesDecX;
		public int m_partCollResponseEnemiesDecY;

		public List<int> m_collTypesParticules;
		public List<COLLISION_RESPONSE> m_collConsequenceParticules;
		public List<int> m_partCollResponseParticules;
		public List<int> m_partCollResponseParticulesDecX;
		public List<int> m_partCollResponseParticulesDecY;

		public TRAP_LOAD( byte[] _raw, ref int _idx ) {
			// This is the string length prefix: sz is read first and then passed to the string
			// read, so m_sprite takes the next chunk of that length. sz is reused below as the
			// count for each list.
			int sz = CLASS_TOOLS.Ark_ToolsBytesToInt32( _raw, ref _idx );
			m_sprite = CLASS_TOOLS.Ark_ToolsBytesToString( _raw, ref _idx, sz );
			// Enum fields are stored as Int16 and cast directly, so a value that matches no name
			// in the enum still loads without error.
			m_typeTurret = (COLLECTIBLE_REWARD_TYPE)CLASS_TOOLS.Ark_ToolsBytesToInt16( _raw, ref _idx );
			m_rotationSpeed = CLASS_TOOLS.Ark_ToolsBytesToFloat( _raw, ref _idx );
			m_force = CLASS_TOOLS.Ark_ToolsBytesToInt32( _raw, ref _idx );
			m_life = CLASS_TOOLS.Ark_ToolsBytesToInt32( _raw, ref _idx );
			m_Z = CLASS_TOOLS.Ark_ToolsBytesToFloat( _raw, ref _idx );
			// The read order differs from the declaration order here: m_actionRange and the
			// m_partShot group come before m_actions, so the declarations are no guide to the
			// layout.
			m_actionRange = CLASS_TOOLS.Ark_ToolsBytesToInt32( _raw, ref _idx );
			m_partShot = CLASS_TOOLS.Ark_ToolsBytesToInt32( _raw, ref _idx );
			m_partShotDecX = CLASS_TOOLS.Ark_ToolsBytesToInt32( _raw, ref _idx );
			m_partShotDecY = CLASS_TOOLS.Ark_ToolsBytesToInt32( _raw, ref _idx );
			m_partShotIsHoming = CLASS_TOOLS.Ark_ToolsBytesToBool( _raw, ref _idx );
			m_partDeco = CLASS_TOOLS.Ark_ToolsBytesToInt32( _raw, ref _idx );
			m_partDecoDecX = CLASS_TOOLS.Ark_ToolsBytesToInt32( _raw, ref _idx );
			m_partDecoDecY = CLASS_TOOLS.Ark_ToolsBytesToInt32( _raw, ref _idx );
			m_partDeath = CLASS_TOOLS.Ark_ToolsBytesToInt32( _raw, ref _idx );
			m_partDeathDecX = CLASS_TOOLS.Ark_ToolsBytesToInt32( _raw, ref _idx );
			m_partDeathDecY = CLASS_TOOLS.Ark_ToolsBytesToInt32( _raw, ref _idx );
			// Each list is preceded by its own Int32 count. A count of 0 gives an empty list
			// rather than null, and a negative count makes the List constructor throw
			// ArgumentOutOfRangeException.
			sz = CLASS_TOOLS.Ark_ToolsBytesToInt32( _raw, ref _idx );
			m_actions = new List<TRAP_ACTION>( sz );
			for ( int i = 0; i < sz; ++i ) {
				m_actions.Add( (TRAP_ACTION)(CLASS_TOOLS.Ark_ToolsBytesToInt16( _raw, ref _idx )) );
			}
			sz = CLASS_TOOLS.Ark_ToolsBytesToInt32( _raw, ref _idx );
			m_actionsPriority = new List<ACTION_PRIORITY>( sz );
			for ( int i = 0; i < sz; ++i ) {
				m_actionsPriority.Add( (ACTION_PRIORITY)(CLASS_TOOLS.Ark_ToolsBytesToInt16( _raw, ref _idx )) );
			}
			// The three deco lists carry separate counts, so nothing here gives them the same
			// length, and code that indexes them in parallel must not assume it; counts of 2, 2
			// and 1 load without error.
			sz = CLASS_TOOLS.Ark_ToolsBytesToInt32( _raw, ref _idx );
			m_actionsPartDeco = new List<int>( sz );
			for ( int i = 0; i < sz; ++i ) {
				m_actionsPartDeco.Add( CLASS_TOOLS.Ark_ToolsBytesToInt32( _raw, ref _idx ) );
			}
			sz = CLASS_TOOLS.Ark_ToolsBytesToInt32( _raw, ref _idx );
			m_actionsPartDecoDecX = new List<int>( sz );
			for ( int i = 0; i < sz; ++i ) {
				m_actionsPartDecoDecX.Add( CLASS_TOOLS.Ark_ToolsBytesToInt32( _raw, ref _idx ) );
			}
			sz = CLASS_TOOLS.Ark_ToolsBytesToInt32( _raw, ref _idx );
			m_actionsPartDecoDecY = new List<int>( sz );
			for ( int i = 0; i < sz; ++i ) {
				m_actionsPartDecoDecY.Add( CLASS_TOOLS.Ark_ToolsBytesToInt32( _raw, ref _idx ) );
			}

			// The foot and enemy collision blocks have the same shape: an Int16 response, then an
			// Int32 index and its X and Y offsets.
			m_collConsequenceOnFoot = (COLLISION_RESPONSE)CLASS_TOOLS.Ark_ToolsBytesToInt16( _raw, ref _idx );
			m_partCollResponseFoot = CLASS_TOOLS.Ark_ToolsBytesToInt32( _raw, ref _idx );
			m_partCollResponseFootDecX = CLASS_TOOLS.Ark_ToolsBytesToInt32( _raw, ref _idx );
			m_partCollResponseFootDecY = CLASS_TOOLS.Ark_ToolsBytesToInt32( _raw, ref _idx );
			m_collConsequenceEnemies = (COLLISION_RESPONSE)CLASS_TOOLS.Ark_ToolsBytesToInt16( _raw, ref _idx );
			m_partCollResponseEnemies = CLASS_TOOLS.Ark_ToolsBytesToInt32( _raw, ref _idx );
			m_partCollResponseEnemiesDecX = CLASS_TOOLS.Ark_ToolsBytesToInt32( _raw, ref _idx );
			m_partCollResponseEnemiesDecY = CLASS_TOOLS.Ark_ToolsBytesToInt32( _raw, ref _idx );

			// Five more count-prefixed lists follow. m_collConsequenceParticules holds Int16 enum
			// values, and the other four hold Int32 values.
			sz = CLASS_TOOLS.Ark_ToolsBytesToInt32( _raw, ref _idx );
			m_collTypesParticules = new List<int>( sz );
			for ( int i = 0; i < sz; ++i ) {
				m_collTypesParticules.Add( CLASS_TOOLS.Ark_ToolsBytesToInt32( _raw, ref _idx ) );
			}

			sz = CLASS_TOOLS.Ark_ToolsBytesToInt32( _raw, ref _idx );
			m_collConsequenceParticules = new List<COLLISION_RESPONSE>( sz );
			for ( int i = 0; i < sz; ++i ) {
				m_collConsequenceParticules.Add( (COLLISION_RESPONSE)CLASS_TOOLS.Ark_ToolsBytesToInt16( _raw, ref _idx ) );
			}

			sz = CLASS_TOOLS.Ark_ToolsBytesToInt32( _raw, ref _idx );
			m_partCollResponseParticules = new List<int>( sz );
			for ( int i = 0; i < sz; ++i ) {
				m_partCollResponseParticules.Add( CLASS_TOOLS.Ark_ToolsBytesToInt32( _raw, ref _idx ) );
			}

			sz = CLASS_TOOLS.Ark_ToolsBytesToInt32( _raw, ref _idx );
			m_partCollResponseParticulesDecX = new List<int>( sz );
			for ( int i = 0; i < sz; ++i ) {
				m_partCollResponseParticulesDecX.Add( CLASS_TOOLS.Ark_ToolsBytesToInt32( _raw, ref _idx ) );
			}

			sz = CLASS_TOOLS.Ark_ToolsBytesToInt32( _raw, ref _idx );
			m_partCollResponseParticulesDecY = new List<int>( sz );
			for ( int i = 0; i < sz; ++i ) {
				m_partCollResponseParticulesDecY.Add( CLASS_TOOLS.Ark_ToolsBytesToInt32( _raw, ref _idx ) );
			}
		}

	}
}
