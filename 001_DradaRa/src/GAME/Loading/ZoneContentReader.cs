/*
 * Turns one compiled zone asset into a ZONE_CONTENT by reading fixed sections from the stream in
 * this order: patterns, enemy types, turret trap types, collectibles, decorations, doors, turret
 * slots, walls, then pipes. Each section is an Int32 count followed by records, and each record is
 * an Int32 byte length followed by that many bytes, decoded from offset 0 with l_flatSize as the
 * running cursor. Game objects are built against the static m_world, which must be assigned before
 * the content manager loads a zone. Collectibles and decorations use two passes: keyed templates
 * into m_allDics, then instances that look up and fill a template.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Input;
using DradaRa.GAME.Patterns;
using DradaRa.GAME.WORLD;
using DradaRa.GAME.WorldObjects;
using DradaRa.GAME.WorldObjects.Actors.Enemies;
using DradaRa.GAME.WorldObjects.Actors.Traps;
using DradaRa.GAME.WorldObjects.Decorations;
using GameLibrary.LowLevel;
using DradaRa.GAME.WorldObjects.Items;
using RalteRel.LowLevel;
using System.Xml.Serialization;

namespace DradaRa.GAME.Loading
{
    /// <summary>
    /// The XNA content manager calls Read when it loads an asset of type ZONE_CONTENT, so the
    /// section order here must match the order the asset was written in.
    /// </summary>
    public class ZoneContentReader : ContentTypeReader<ZONE_CONTENT>
    {
        /// <summary>
        /// Read dereferences this for Content, WorldContent, SpriteBatch and CurrentZone, so it has
        /// to be set before any zone is loaded.
        /// </summary>
        public static World m_world = null;

        /// <summary>
        /// Maps template keys to template load objects; it is reused for collectibles and then
        /// decorations, and cleared before each of those and again at the end.
        /// </summary>
        private Dictionary <string, object> m_allDics = new Dictionary <string, object>();

        #region LOAD BIN
        protected override ZONE_CONTENT Read(ContentReader _input, ZONE_CONTENT existingInstance)
        {
            ZONE_CONTENT l_result = new ZONE_CONTENT();
            // Scratch buffer for the patterns, enemies, traps and collectibles sections, which
            // read into it in place; from decorations on, each record gets a fresh array sized to
            // its length from ReadBytes.
            byte[] l_storage = new byte[2048];

            //ZONE ID MAX
            l_result.m_zoneIdMax = _input.ReadInt32();
            // One slot per id, so ids 0 through m_zoneIdMax index it directly; for example, a max
            // of 10 gives 11 slots. In this method only decorations are stored here.
            l_result.m_zoneObjects = new WorldObject[l_result.m_zoneIdMax + 1];

            //PATTERNS
            List<Pattern> l_patterns = new List<Pattern>();
            int l_count = _input.ReadInt32();
            int l_saveSize;
            int l_flatSize;
            string l_key;
            for (int i = 0; i < l_count; ++i)
            {
                l_saveSize   = _input.ReadInt32();
                // Only the first l_saveSize bytes are meaningful, and PATTERN_LOAD parses from
                // offset 0, advancing l_flatSize.
                _input.Read( l_storage, 0, l_saveSize );

                l_flatSize = 0;
                PATTERN_LOAD l_load    = new PATTERN_LOAD(l_storage, ref l_flatSize);
                Pattern      l_pattern = new Pattern(l_load);
                l_patterns.Add(l_pattern);
            }

            //ENEMIES
            l_result.m_poolEnemies = new List<ArkPool<ActorEnemy>>();
            // The static WorldObject.s_listIdx is set back to 0 here and again before traps and
            // decorations, but not before the other sections.
            WorldObject.s_listIdx = 0;
            l_count = _input.ReadInt32();
            for (int i = 0; i < l_count; ++i)
            {
                l_saveSize   = _input.ReadInt32();
                _input.Read( l_storage, 0, l_saveSize );

                l_flatSize = 0;
                // Enemy, trap, collectible and decoration records start with an Int32 string
                // length and then the key string; reading them moves l_flatSize past the key to
                // where the load body begins.
                l_saveSize = CLASS_TOOLS.Ark_ToolsBytesToInt32(l_storage, ref l_flatSize);
                l_key      = CLASS_TOOLS.Ark_ToolsBytesToString(l_storage, ref l_flatSize, l_saveSize);
                ENEMY_LOAD   l_load  = new ENEMY_LOAD(l_storage, ref l_flatSize);
                ActorEnemy  l_enemy = new ActorEnemy(l_load, m_world.Content, m_world.SpriteBatch, m_world.CurrentZone, i);
                // Each enemy type gets its own pool, so an enemy's position in m_poolEnemies
                // equals i, which is also passed to its constructor.
                l_result.m_poolEnemies.Add(new ArkPool<ActorEnemy>(l_enemy, 40));

                for (int j = 0; j < l_patterns.Count; ++j)
                {
                    // Links every pattern whose sprite path matches this enemy's sprite to the
                    // enemy's pool index, which is why patterns must be read before enemies.
                    if (l_patterns[j].PathSprite == l_load.m_sprite)
                    {
                        l_patterns[j].SetEnemyIdx(i);
                    }
                }
            }

            //TURRET TRAPS
            l_result.m_poolTraps = new List<ArkPool<ActorTrap>>();
            // Fills indices 0 to 2 with null so the indexed assignment below can target any of the
            // three; a type with no record stays null.
            for (int i = 0; i <= 2; ++i)
                l_result.m_poolTraps.Add(null);
            WorldObject.s_listIdx = 0;
            l_count = _input.ReadInt32();
            for (int i = 0; i < l_count; ++i)
            {
                l_saveSize   = _input.ReadInt32();
                _input.Read( l_storage, 0, l_saveSize );

                l_flatSize = 0;
                l_saveSize = CLASS_TOOLS.Ark_ToolsBytesToInt32(l_storage, ref l_flatSize);
                l_key      = CLASS_TOOLS.Ark_ToolsBytesToString(l_storage, ref l_flatSize, l_saveSize);
                TRAP_LOAD    l_load  = new TRAP_LOAD(l_storage, ref l_flatSize);
                ActorTrap    l_TRAPS = new ActorTrap(l_load, m_world.CurrentZone, i);

                // Turret type values 4, 5 and 6 map to indices 0, 1 and 2. For example, type 5
                // gives 5 - 4 = 1. Any other value makes the list indexer throw, and a repeated
                // type replaces the earlier pool.
                l_result.m_poolTraps[(int)(l_load.m_typeTurret) - 4] = new ArkPool<ActorTrap>(l_TRAPS);
            }

            //COLLECTIBLES
            l_count = _input.ReadInt32();
            // First pass: one template per key. Dictionary.Add throws on a duplicate key.
            m_allDics.Clear();
            for (int i = 0; i < l_count; ++i)
            {
                l_saveSize   = _input.ReadInt32();
                _input.Read( l_storage, 0, l_saveSize );

                l_flatSize = 0;
                l_saveSize = CLASS_TOOLS.Ark_ToolsBytesToInt32(l_storage, ref l_flatSize);
                l_key      = CLASS_TOOLS.Ark_ToolsBytesToString(l_storage, ref l_flatSize, l_saveSize);
                m_allDics.Add(l_key, new COLLECTIBLE_LOAD(l_storage, ref l_flatSize));
            }
            l_count = _input.ReadInt32();
            l_result.m_zoneCollectibles = new List<Collectible>(l_count);
            {
                COLLECTIBLE_LOAD l_load;
                Collectible      l_collectible;
                for (int i = 0; i < l_count; ++i)
                {
                    l_saveSize   = _input.ReadInt32();
                    _input.Read( l_storage, 0, l_saveSize );

                    l_flatSize = 0;
                    l_saveSize = CLASS_TOOLS.Ark_ToolsBytesToInt32(l_storage, ref l_flatSize);
                    l_key      = CLASS_TOOLS.Ark_ToolsBytesToString(l_storage, ref l_flatSize, l_saveSize);
                    // Second pass: each instance names its template by key, and a key without a
                    // template throws KeyNotFoundException.
                    l_load     = (COLLECTIBLE_LOAD)(m_allDics[l_key]);
                    // LoadInstance writes this record's fields into the shared template object, so
                    // several instances with the same key reuse one object. Each Collectible is
                    // therefore built right after this call, before the next record overwrites it.
                    l_load.LoadInstance(l_storage, ref l_flatSize);
                    l_collectible = new Collectible(l_load, m_world.WorldContent, m_world.SpriteBatch, m_world.CurrentZone);

                    l_result.m_zoneCollectibles.Add(l_collectible);
                }
            }

            //DECORATIONS
            WorldObject.s_listIdx = 0;
            l_count = _input.ReadInt32();
            m_allDics.Clear();
            for (int i = 0; i < l_count; ++i)
            {
                l_saveSize   = _input.ReadInt32();
                // ReadBytes replaces l_storage with a new array of exactly l_saveSize bytes, so
                // records here are not limited to the 2048-byte buffer.
                l_storage     = _input.ReadBytes( l_saveSize );

                l_flatSize = 0;
                l_saveSize = CLASS_TOOLS.Ark_ToolsBytesToInt32(l_storage, ref l_flatSize);
                l_key      = CLASS_TOOLS.Ark_ToolsBytesToString(l_storage, ref l_flatSize, l_saveSize);
                m_allDics.Add(l_key, new DECORATION_LOAD(l_storage, ref l_flatSize));
            }
            l_count = _input.ReadInt32();
            // The loop runs over l_count instance records, and this second count is used only as
            // the list's initial capacity.
            Int32 l_countAllDecorations = _input.ReadInt32();//Contains all instances of all types.
            l_result.m_zoneDecorations = new List<Decoration>(l_countAllDecorations);
            {
                DECORATION_LOAD  l_load;
                Decoration       l_decoration;
                for (int i = 0; i < l_count; ++i)
                {
                    l_saveSize   = _input.ReadInt32();
                    l_storage     = _input.ReadBytes( l_saveSize );

                    l_flatSize = 0;
                    l_saveSize = CLASS_TOOLS.Ark_ToolsBytesToInt32(l_storage, ref l_flatSize);
                    l_key      = CLASS_TOOLS.Ark_ToolsBytesToString(l_storage, ref l_flatSize, l_saveSize);
                    
                    l_load     = (DECORATION_LOAD)(m_allDics[l_key]);

                    // Per-instance fields are read in a fixed order: id, background flag, X, Y and
                    // Z, three part values, scale, orientation, rotation, difference factor and
                    // flip flag. They overwrite the shared template just as LoadInstance does for
                    // collectibles, and the writer must use the same order.
                    l_load.m_id            = CLASS_TOOLS.Ark_ToolsBytesToInt32(l_storage, ref l_flatSize);
                    l_load.m_isBackground  = CLASS_TOOLS.Ark_ToolsBytesToBool(l_storage, ref l_flatSize);
                    l_load.m_X             = CLASS_TOOLS.Ark_ToolsBytesToFloat(l_storage, ref l_flatSize);
                    l_load.m_Y             = CLASS_TOOLS.Ark_ToolsBytesToFloat(l_storage, ref l_flatSize);
                    l_load.m_Z             = CLASS_TOOLS.Ark_ToolsBytesToFloat(l_storage, ref l_flatSize);
                    l_load.m_partDeco      = CLASS_TOOLS.Ark_ToolsBytesToInt32(l_storage, ref l_flatSize);
                    l_load.m_partDecoDecX  = CLASS_TOOLS.Ark_ToolsBytesToInt32(l_storage, ref l_flatSize);
                    l_load.m_partDecoDecY  = CLASS_TOOLS.Ark_ToolsBytesToInt32(l_storage, ref l_flatSize);
                    l_load.m_scale         = CLASS_TOOLS.Ark_ToolsBytesToFloat(l_storage, ref l_flatSize);
                    l_load.m_orientationAngle = CLASS_TOOLS.Ark_ToolsBytesToInt32(l_storage, ref l_flatSize);
                    l_load.m_rotation      = CLASS_TOOLS.Ark_ToolsBytesToFloat(l_storage, ref l_flatSize);
                    l_load.m_diffFactor    = CLASS_TOOLS.Ark_ToolsBytesToFloat(l_storage, ref l_flatSize);
                    l_load.m_isFlipped     = CLASS_TOOLS.Ark_ToolsBytesToBool(l_storage, ref l_flatSize);

                    l_decoration = new Decoration(l_load, m_world.Content, m_world.SpriteBatch, m_world.CurrentZone);

                    l_result.m_zoneDecorations.Add(l_decoration);

                    // Decorations are placed in m_zoneObjects by their id; an id above m_zoneIdMax
                    // throws IndexOutOfRangeException.
                    l_result.m_zoneObjects[l_load.m_id] = l_decoration;
                }
            }

            //DOORS
            l_count = _input.ReadInt32();
            l_result.m_zoneDoors = new System.Collections.Generic.List<Door>( l_count );
            {
                DOOR_LOAD l_load;
                Door      l_door;
                for (int i = 0; i < l_count; ++i)
                {
                    l_saveSize = _input.ReadInt32();
                    l_storage  = _input.ReadBytes(l_saveSize);

                    l_flatSize = 0;
                    // Doors get the pattern list built at the start, so DOOR_LOAD can tie a door
                    // to those patterns.
                    l_load = new DOOR_LOAD(l_storage, l_patterns, ref l_flatSize);
                    l_door = new Door(l_load);
                    l_result.m_zoneDoors.Add(l_door);
                }
            }

            //TURRETS SLOTS
            l_count = _input.ReadInt32();
            l_result.m_zoneSlots = new List<TurretSlot>(l_count);
            {
                TURRET_SLOT_LOAD l_load;
                TurretSlot       l_slot;
                for (int i = 0; i < l_count; ++i)
                {
                    l_saveSize = _input.ReadInt32();
                    l_storage  = _input.ReadBytes(l_saveSize);

                    l_flatSize  = 0;
                    // Turret slot, wall and pipe records have no key prefix, so their load structs
                    // parse straight from offset 0.
                    l_load      = new TURRET_SLOT_LOAD(l_storage, ref l_flatSize);
                    l_slot      = new TurretSlot(l_load, m_world.Content, m_world.SpriteBatch, m_world.CurrentZone);
                    l_result.m_zoneSlots.Add(l_slot);
                }
            }

            //WALLS
            l_count = _input.ReadInt32();
            l_result.m_zoneWalls = new List<Wall>(l_count);
            {
                Wall      l_wall;
                for (int i = 0; i < l_count; ++i)
                {
                    l_saveSize = _input.ReadInt32();
                    l_storage  = _input.ReadBytes(l_saveSize);

                    l_flatSize  = 0;
                    l_wall      = new Wall(new WALL_LOAD(l_storage, ref l_flatSize), m_world.Content, m_world.SpriteBatch, m_world.CurrentZone);
                    l_result.m_zoneWalls.Add(l_wall);
                }
            }

            //PIPES
            l_count = _input.ReadInt32();
            l_result.m_zonePipes = new List<Pipe>(l_count);
            {
                Pipe      l_pipe;
                for (int i = 0; i < l_count; ++i)
                {
                    l_saveSize = _input.ReadInt32();
                    l_storage  = _input.ReadBytes(l_saveSize);

                    l_flatSize  = 0;
                    l_pipe      = new Pipe(new PIPE_LOAD(l_storage, ref l_flatSize), m_world.Content, m_world.SpriteBatch, m_world.CurrentZone);
                    l_result.m_zonePipes.Add(l_pipe);
                }
            }
            // Drops the decoration templates so this reader holds no references to them after the
            // load.
            m_allDics.Clear();

            return l_result;
        }
        #endregion
        
    }
}
