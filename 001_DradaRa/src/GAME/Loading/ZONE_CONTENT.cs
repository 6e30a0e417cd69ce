using System;
using System.Collections.Generic;
using DradaRa.GAME.WorldObjects.Actors.Enemies;
using DradaRa.GAME.WorldObjects.Actors.Traps;
using DradaRa.GAME.WorldObjects.Decorations;
using DradaRa.GAME.WorldObjects;
using DradaRa.GAME.Patterns;
using DradaRa.GAME.WorldObjects.Items;
using RalteRel.LowLevel;

namespace DradaRa.GAME.Loading
{
    /// <summary>
    /// Everything loaded for one zone, kept in separate pools per object kind.
    /// </summary>
    public struct ZONE_CONTENT
    {
        /// <summary>
        /// Highest object index in the zone.
        /// </summary>
        public int m_zoneIdMax;                                           // Index max for object in zone
        /// <summary>
        /// Enemies and traps are kept in pools so instances can be reused.
        /// </summary>
        public List<ArkPool<ActorEnemy>> m_poolEnemies;          // Pool des enemies
        public List<ArkPool<ActorTrap>> m_poolTraps;             // Pool des Traps
        public List<Decoration> m_zoneDecorations;                        // Pool des Layers
        public List<Door> m_zoneDoors;                                    // Pool Des portes
        public List<TurretSlot> m_zoneSlots;                              // Pool des slots
        public List<Collectible> m_zoneCollectibles;                      // Pool des collectibles
        public List<Wall> m_zoneWalls;                                    // Pool des Plein murs
        public List<Pipe> m_zonePipes;                                    // Pool des Pipes
        /// <summary>
        /// Flat array covering all objects in the zone, alongside the typed lists.
        /// </summary>
        public WorldObject [] m_zoneObjects;                              // All zone objects
    }
}
