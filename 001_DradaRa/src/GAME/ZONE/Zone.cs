/*
 * Runs one game zone: it loads the zone's tiles, paths, particles, pooled enemies and traps and
 * its static objects from per-zone content, then updates and draws them each frame. Enemies and
 * traps are taken from per-type pools into the active lists when doors spawn them or turrets are
 * placed. Removal is deferred: indices queued in the kill lists are freed at the start of the next
 * Update, before anything else moves. The expected call order is constructor, LoadContent,
 * PostInit, then Update and Draw each frame, with ReInit to reset. The static SFMAGame.s_partLocal
 * particle group and the CLASS_PARTICULE tile fields are shared with the rest of the game.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using GameLibrary.LowLevel;
using Microsoft.Xna.Framework.Input;
using GameLibrary.Camera;
using Microsoft.Xna.Framework.Graphics;
using DradaRa.GAME.WorldObjects;
using DradaRa.GAME.WorldObjects.Actors.Enemies;
using DradaRa.GAME.WorldObjects.Actors.Traps;
using DradaRa.GAME.WorldObjects.Actors.Player;
using DradaRa.GAME.WorldObjects.Decorations;
using DradaRa.GAME.WorldObjects.Items;
using DradaRa.GAME.Patterns;
using DradaRa.GAME.Loading;
using HELLYEAH_Shared;
using RalteRel.LowLevel;

namespace DradaRa.GAME.ZONE
{
    public class Zone : IDisposable
    {
        /// <summary>
        /// Used only as the starting capacity of m_updatedEnemies; nothing in this class caps the
        /// count, so the list simply grows if more enemies spawn.
        /// </summary>
        private const int MAX_ENEMIES_UPDATED = 40;
        /// <summary>
        /// Likewise only the starting capacity of m_updatedTraps, not a limit.
        /// </summary>
        private const int MAX_TRAPS_UPDATED = 20;

        private int m_zoneIdx;
        private WORLD.World m_world;
        protected ContentManager m_zoneContent;

        private CLASS_TILES m_zoneTiles;
        private int m_zoneWidth;
        private int m_zoneHeight;
        private float m_zoneWidthPx;
        private float m_zoneHeightPx;
        private CLASS_PATH m_paths;
        /// <summary>
        /// One pool per enemy type, indexed by ActorEnemy.EnemyIndex when freeing and by a door
        /// pattern's EnemyIndex when spawning; replaced by the loaded pools in LoadContent.
        /// </summary>
        private List<ArkPool<ActorEnemy>> m_listEnemyReferences;
        /// <summary>
        /// Enemies currently alive in play; kill-list entries are positions in this list, so its
        /// order matters between queueing and KillEnemies.
        /// </summary>
        private List<ActorEnemy> m_updatedEnemies;
        /// <summary>
        /// Positions in m_updatedEnemies queued for removal, consumed and cleared by KillEnemies at
        /// the start of Update.
        /// </summary>
        private List<int> m_enemyKillList;
        /// <summary>
        /// One pool per trap type, indexed by TypeTurret when freeing and by reward value minus 4
        /// when spawning.
        /// </summary>
        private List<ArkPool<ActorTrap>> m_listTrapReferences;
        private List<ActorTrap> m_updatedTraps;
        private List<int> m_trapKillList;
        /// <summary>
        /// These initial lists are replaced by the loader's lists in LoadContent, so their
        /// capacities only matter before loading.
        /// </summary>
        private List<Decoration> m_zoneDecorations = new List<Decoration>(50);
        private List<TurretSlot> m_zoneSlots = new List<TurretSlot>(20);
        private List<Pipe> m_zonePipes = new List<Pipe>(4);
        private List<Wall> m_zoneWalls = new List<Wall>(4);
        /// <summary>
        /// Doors and collectibles stay null until LoadContent, so ReInit, Update, PostInit and
        /// Dispose all require loading first.
        /// </summary>
        private List<Door> m_zoneDoors;
        private List<Collectible> m_zoneCollectibles;
        private Statue m_zoneStatue;

        #region ACCESSOR
        public WORLD.World World { get { return m_world; } }
        public ContentManager Content { get { return m_zoneContent; } }
        public CLASS_TILES ZoneTiles { get { return m_zoneTiles; } }
        public int ZoneWidth { get { return m_zoneWidth; } }
        public int ZoneHeight { get { return m_zoneHeight; } }
        public float ZoneWidthPx { get { return m_zoneWidthPx; } }
        public float ZoneHeightPx { get { return m_zoneHeightPx; } }
        public CLASS_PATH Paths { get { return m_paths; } }
        public List<ActorEnemy> UpdatedEnemies { get { return m_updatedEnemies; } }
        public List<ActorTrap> UpdatedTraps { get { return m_updatedTraps; } }
        public List<Decoration> ZoneDecorations { get { return m_zoneDecorations; } }
        public List<TurretSlot> ZoneSlots { get { return m_zoneSlots; } }
        public List<Pipe> ZonePipes { get { return m_zonePipes; } }
        public List<Wall> ZoneWalls { get { return m_zoneWalls; } }
        public List<Collectible> ZoneCollectibles { get { return m_zoneCollectibles; } }
        public Statue ZoneStatue { get { return m_zoneStatue; } }
        #endregion

        /// <summary>
        /// Only allocates the bookkeeping lists and the statue; no content is read until
        /// LoadContent.
        /// </summary>
        public Zone(WORLD.World _world, int _zoneIndex)
        {
            m_world = _world;
            m_zoneIdx = _zoneIndex;

            m_enemyKillList = new List<int>(10);
            m_trapKillList = new List<int>(10);

            m_listEnemyReferences = new List<ArkPool<ActorEnemy>>();
            m_listTrapReferences = new List<ArkPool<ActorTrap>>();

            m_updatedEnemies = new List<ActorEnemy>(MAX_ENEMIES_UPDATED);
            m_updatedTraps = new List<ActorTrap>(MAX_TRAPS_UPDATED);

            m_zoneStatue = new Statue();
        }

        /// <summary>
        /// Requires LoadContent to have run, because it dereferences the content manager, tiles,
        /// paths, doors and collectibles that only loading creates.
        /// </summary>
        public virtual void Dispose()
        {
            m_zoneContent.Unload();
            m_zoneContent.Dispose();
            m_zoneContent = null;
            m_world = null;

            m_zoneTiles.Dispose();
            m_zoneTiles = null;

            for (int i = 0; i < m_zoneDecorations.Count; ++i)
            {
                m_zoneDecorations[i].Dispose();
                m_zoneDecorations[i] = null;
            }
            m_zoneDecorations.Clear();
            m_zoneDecorations = null;

            for (int i = 0; i < m_zoneSlots.Count; ++i)
            {
                m_zoneSlots[i].Dispose();
                m_zoneSlots[i] = null;
            }
            m_zoneSlots.Clear();
            m_zoneSlots = null;

            for (int i = 0; i < m_zonePipes.Count; ++i)
            {
                m_zonePipes[i].Dispose();
                m_zonePipes[i] = null;
            }
            m_zonePipes.Clear();
            m_zonePipes = null;

            for (int i = 0; i < m_zoneWalls.Count; ++i)
            {
                m_zoneWalls[i].Dispose();
                m_zoneWalls[i] = null;
            }
            m_zoneWalls.Clear();
            m_zoneWalls = null;

            for (int i = 0; i < m_zoneDoors.Count; ++i)
            {
                m_zoneDoors[i].Dispose();
                m_zoneDoors[i] = null;
            }
            m_zoneDoors.Clear();
            m_zoneDoors = null;

            for (int i = 0; i < m_zoneCollectibles.Count; ++i)
            {
                m_zoneCollectibles[i].Dispose();
                m_zoneCollectibles[i] = null;
            }
            m_zoneCollectibles.Clear();
            m_zoneCollectibles = null;

            m_paths.Dispose();
            m_paths = null;

            // Active enemies and traps are only cleared, not disposed; they were taken from the
            // pools that are disposed below.
            m_updatedEnemies.Clear();
            m_updatedEnemies = null;

            m_updatedTraps.Clear();
            m_updatedTraps = null;

            for (int i = 0; i < m_listEnemyReferences.Count; ++i)
            {
                m_listEnemyReferences[i].Dispose();
                m_listEnemyReferences[i] = null;
            }
            m_listEnemyReferences.Clear();
            m_listEnemyReferences = null;

            m_enemyKillList.Clear();
            m_enemyKillList = null;

            m_trapKillList.Clear();
            m_trapKillList = null;

            for (int i = 0; i < m_listTrapReferences.Count; ++i)
            {
                m_listTrapReferences[i].Dispose();
                m_listTrapReferences[i] = null;
            }
            m_listTrapReferences.Clear();
            m_listTrapReferences = null;

            m_zoneStatue.Dispose();
            m_zoneStatue = null;

            // The particle group is a static shared with the particle system, so it is taken out
            // of the global group list before disposal and reset to null for the next zone to
            // create its own.
            if (SFMAGame.s_partLocal != null)
            {
                CLASS_PARTICULE.m_partGroups.Remove(SFMAGame.s_partLocal);
                SFMAGame.s_partLocal.Dispose();
                SFMAGame.s_partLocal = null;
            }
        }


        #region CALLBACK_SPECIALES
        /// <summary>
        /// Registered on particle generators 25 and 117 in LoadContent; when a particle from one of
        /// those generators reaches DEAD_TIME it plays the bomb explosion sound. It returns 1 for
        /// every event.
        /// </summary>
        public short PartShotSoundSpecialCb(CLASS_GEN _gen, CLASS_BOUL _boul, int _idxGen, int _idxBoul, EVENT_CB_GEN _event, int _param)
        {
            if (_event == EVENT_CB_GEN.DEAD_TIME)
            {
                // The handler test matches the two generators this callback is attached to, so
                // other generators reaching this method would not play the sound.
                if (_gen.m_genHandler == 25 ||
                    _gen.m_genHandler == 117)
                {
                    SFMAGame.AudioBank.PlaySound("ENEMYBOMBEXPLODE", null);
                }
            }
            return 1;
        }
        #endregion

        #region LOAD
        /// <summary>
        /// The content manager must be created first because every later load goes through it; the
        /// particle group must exist before its generators get callbacks, and the statue needs the
        /// loaded content.
        /// </summary>
        public void LoadContent()
        {
            // Load the level and ensure all of the lookup tables are setup
            m_zoneContent = new CLASS_CONTENTMANAGER(m_world.Services, "Content");

            // Graphique image
            m_zoneContent.Load<BIG_FILE>("GAME/ZONES/" + m_zoneIdx + "/ZoneBig_" + m_zoneIdx);

            // PARTICULE
            SFMAGame.s_partLocal = new CLASS_PARTICULE(@"GAME/ZONES/" + m_zoneIdx + "/Particules/", "Zone.wiipart", m_zoneContent, m_world.SpriteBatch, null);
            SFMAGame.s_partLocal.m_partGenerator[25].m_genCallback = PartShotSoundSpecialCb;
            SFMAGame.s_partLocal.m_partGenerator[117].m_genCallback = PartShotSoundSpecialCb;
            // The zone asset supplies the enemy and trap pools and every static object list,
            // replacing the empty lists set up earlier.
            ZONE_CONTENT loader = m_zoneContent.Load<ZONE_CONTENT>("GAME/ZONES/" + m_zoneIdx + "/zone");
            m_listEnemyReferences = loader.m_poolEnemies;
            m_listTrapReferences = loader.m_poolTraps;
            m_zoneDecorations = loader.m_zoneDecorations;
            m_zoneDoors = loader.m_zoneDoors;
            m_zoneCollectibles = loader.m_zoneCollectibles;
            m_zoneSlots = loader.m_zoneSlots;
            m_zonePipes = loader.m_zonePipes;
            m_zoneWalls = loader.m_zoneWalls;

            // Loading has to precede Initialize so the statue has its content when it sets itself
            // up.
            m_zoneStatue.Loading(m_zoneContent, m_world.SpriteBatch);
            m_zoneStatue.Initialize();

            LoadImageTiles();
            LoadPaths();
        }

        // Charge les map d'images
        private void LoadImageTiles()
        {
            // Built from the zone's unbreakable tile set and its map file, both located by zone
            // index.
            m_zoneTiles = new CLASS_TILES(@"GAME/ZONES/" + m_zoneIdx + "/Tiles/Unbreakable/Unbreakable", "GAME/ZONES/" + m_zoneIdx + "/ZoneMap_" + m_zoneIdx + ".akmap", m_zoneContent, m_world);
            // TileMap
            m_zoneTiles.Ark_TilInit(SFMAGame.s_graphicsDevice, SFMAGame.Camera, false);
            m_zoneTiles.Ark_TilSetZ(800f);
            //GAMELIB
            CLASS_PARTICULE.m_partTiles = m_zoneTiles;
            CLASS_PARTICULE.m_partTilesHeight = m_zoneTiles.m_mapHeight;
            CLASS_PARTICULE.m_partTilesWidth = m_zoneTiles.m_mapWidth;

            // GetCollisionCustomWO returns null for every input, so the custom world-object hook
            // yields no collision data.
            m_zoneTiles.m_customCollisionCb = new CLASS_TILES.TYPE_CB_CUSTOM_WO_COLLISION(GetCollisionCustomWO);
            m_zoneWidth = m_zoneTiles.m_mapWidth;
            m_zoneHeight = m_zoneTiles.m_mapHeight;
            // Tiles are 64 pixels square: a 30 by 20 tile map gives 1920 by 1280 pixels.
            m_zoneWidthPx = m_zoneTiles.m_mapWidth * 64;
            m_zoneHeightPx = m_zoneTiles.m_mapHeight * 64;
        }

        // Charge les path
        private void LoadPaths()
        {
            m_paths = new CLASS_PATH();
            m_paths.Ark_PthInit(200);
            // The path table is initialised before the zone's path file is read into it.
            m_paths.Ark_PthLoad(@"GAME/ZONES/" + m_zoneIdx + "/Paths/Paths.wiipath", m_zoneContent);
        }

        /// <summary>
        /// Runs after loading; only collectibles and walls get this second setup pass.
        /// </summary>
        public void PostInit()
        {
            for (int i = 0; i < m_zoneCollectibles.Count; ++i)
            {
                m_zoneCollectibles[i].PostInit();
            }

            for (int i = 0; i < m_zoneWalls.Count; ++i)
            {
                m_zoneWalls[i].PostInit();
            }
        }

        public void Initialize()
        { }

        /// <summary>
        /// Resets the zone to its starting state: clears all particles in the local group, resets
        /// every static object, then returns every active enemy and trap to its pool. Needs
        /// LoadContent to have set SFMAGame.s_partLocal.
        /// </summary>
        public void ReInit()
        {
            // Efface les particules de fx
            SFMAGame.s_partLocal.Ark_PartKillAllBoulette();

            for (int i = 0; i < m_zoneWalls.Count; ++i)
            {
                m_zoneWalls[i].ReInit();
            }

            for (int i = 0; i < m_zonePipes.Count; ++i)
            {
                m_zonePipes[i].ReInit();
            }

            for (int i = 0; i < m_zoneCollectibles.Count; ++i)
            {
                m_zoneCollectibles[i].ReInit();
            }

            for (int i = 0; i < m_zoneDecorations.Count; ++i)
            {
                m_zoneDecorations[i].ReInit();
            }

            for (int i = 0; i < m_zoneSlots.Count; ++i)
            {
                m_zoneSlots[i].ReInit();
            }

             // Walks backwards so RemoveAt(i) never shifts an entry that has not been visited yet.
             for (int i = m_updatedEnemies.Count - 1; i >= 0; --i)
             {
                 m_updatedEnemies[i].StopDeco();
                 m_updatedEnemies[i].StopShoot();
                 m_updatedEnemies[i].StopPath();

                 // Each enemy goes back to the pool of its own type, chosen by EnemyIndex.
                 m_listEnemyReferences[m_updatedEnemies[i].EnemyIndex].Free(m_updatedEnemies[i]);
                 m_updatedEnemies.RemoveAt(i);
             }

             for (int i = m_updatedTraps.Count - 1; i >= 0; --i)
             {
                 m_updatedTraps[i].StopDeco();
                 m_updatedTraps[i].StopShoot();

                 // Traps go back to the pool chosen by TypeTurret; their slots were already reset
                 // by the slot loop above.
                 m_listTrapReferences[m_updatedTraps[i].TypeTurret].Free(m_updatedTraps[i]);
                 m_updatedTraps.RemoveAt(i);
             }

             // Doors reset after the enemies are gone, so no enemy from the previous run remains
             // when they start spawning again.
             for (int i = 0; i < m_zoneDoors.Count; ++i)
             {
                 m_zoneDoors[i].ReInit();
             }

             m_zoneStatue.ReInit();
        }
        #endregion
        #region COLLISIONS
        #region COLLISION_MAP
        /// <summary>
        /// Coordinates are in tiles; any cell outside the map returns null, for example x equal to
        /// ZoneWidth.
        /// </summary>
        public CLASS_COL GetCollision(int x, int y)
        {
            if (x < 0 || x >= ZoneWidth)
            {
                return null;
            }
            if (y < 0 || y >= ZoneHeight)
            {
                return null;
            }
            return m_zoneTiles.GetCollision(x, y);
        }

        public CLASS_COL GetCollisionCustomWO(int _woType, int _idx)
        { 
            return null; 
        }

        /// <summary>
        /// Treats every cell outside the map as Impassable, so actors cannot walk off the level
        /// edges.
        /// </summary>
        public TileCollision GetHardness(int x, int y)
        {
            // Prevent escaping past the level ends.
            if (x < 0 || x >= ZoneWidth)
                return TileCollision.Impassable;
            if (y < 0 || y >= ZoneHeight)
                return TileCollision.Impassable;

            return m_zoneTiles.GetTile(x, y).Hardness;
        }
        #endregion
        #endregion
        #region TURRETS
        /// <summary>
        /// The pool is picked by the reward's enum value minus 4: a value of 4 uses pool 0 and 5
        /// uses pool 1, so the reward must be at least 4 and below the pool count. The slot and the
        /// trap are linked both ways, and the mission log counts the taken slot.
        /// </summary>
        public void SpawnTurret(COLLECTIBLE_REWARD_TYPE _reward, Vector2 _position, TurretSlot _slot)
        {
            m_updatedTraps.Add(m_listTrapReferences[(int)_reward - 4].Get());
            m_updatedTraps[m_updatedTraps.Count - 1].Spawn(_position);
            _slot.TakeSlot(m_updatedTraps[m_updatedTraps.Count - 1]);
            m_updatedTraps[m_updatedTraps.Count - 1].SetSlot(_slot);

            GameMain.MissionManager.Log.NbSlotsTaken++;
        }

        /// <summary>
        /// Unselects every slot, then picks the nearest untaken slot whose bounding rectangle
        /// bottom lies below the given position (greater Y) and selects only that one. Distances
        /// are compared squared.
        /// </summary>
        public bool FindAvailableSlotInRange(Vector2 _position, float _range, ActorPlayer _targetter, ref TurretSlot _target)
        {
            _target = null;
            // Starting at range squared plus one accepts a slot exactly at the range: with range
            // 100 the bound is 10001, so a squared distance of 10000 still wins.
            float minDistance = (_range * _range) + 1;
            int idx = -1;

            for (int i = 0; i < m_zoneSlots.Count; ++i)
            {
                m_zoneSlots[i].UnselectSlot();
                if (m_zoneSlots[i].Taken == false)
                {
                    if (m_zoneSlots[i].BoundingRectangle.Bottom > _position.Y)
                    {
                        float dist = Vector2.DistanceSquared(m_zoneSlots[i].Position, _position);
                        if (dist < minDistance)
                        {
                            idx = i;
                            minDistance = dist;
                        }
                    }
                }
            }

            if (idx != -1)
            {
                _target = m_zoneSlots[idx];
                _target.SelectSlot();
                return true;
            }

            return false;
        }

        public void UnselectAllSlots()
        {
            for (int i = 0; i < m_zoneSlots.Count; ++i)
            {
                m_zoneSlots[i].UnselectSlot();
            }
        }

        /// <summary>
        /// Keeps the current target while it is still above the position (smaller Y) and strictly
        /// within range. Otherwise it releases it and scans the active enemies, taking the first
        /// live one that qualifies in list order, not the nearest.
        /// </summary>
        public bool FindEnemyInRange(Vector2 _position, float _range, ActorTrap _targetter, ref ActorEnemy _target)
        { 
            if (_target != null)
            {
                if (_target.Position.Y < _position.Y && Vector2.DistanceSquared(_target.Position, _position) < _range * _range)
                {
                    return true;
                }

                _target.Untarget(_targetter);
                _target = null;
            }

            for (int i = 0; i < m_updatedEnemies.Count; ++i)
            {
                if (m_updatedEnemies[i].IsAlive && m_updatedEnemies[i].Position.Y < _position.Y && Vector2.DistanceSquared(m_updatedEnemies[i].Position, _position) < _range * _range)
                {
                    _target = m_updatedEnemies[i];
                    _target.Target(_targetter);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The log value is overwritten with the current active count, not accumulated.
        /// </summary>
        public void Freeze()
        {
            for(int i = 0; i < m_updatedEnemies.Count; ++i)
            {
                m_updatedEnemies[i].Freeze();
            }
            GameMain.MissionManager.Log.NbFrozenEnemies = m_updatedEnemies.Count;
        }

        public void StopShots()
        {
            for (int i = 0; i < m_updatedEnemies.Count; ++i)
            {
                m_updatedEnemies[i].StopShoot();
            }
        }

        /// <summary>
        /// The index must be the enemy's current position in m_updatedEnemies; it stays valid until
        /// the next Update, because new enemies are only appended at the end.
        /// </summary>
        public void AddEnemyToKillList(int _enemyIdx) 
        {
            m_enemyKillList.Add(_enemyIdx);
        }

        public void AddTrapToKillList(int _trapIdx)
        { 
            m_trapKillList.Add(_trapIdx);
        }

        /// <summary>
        /// Works in two passes: the queued entries are first nulled, so the remaining indices keep
        /// pointing at the right traps, then one null is removed per queued entry. With six traps
        /// and queue {2, 5}, entries 5 and 2 become null and two removals leave four. Out-of-range
        /// or already nulled indices are skipped.
        /// </summary>
        private void KillTraps() 
        {
            for (int i = m_trapKillList.Count - 1; i >= 0; --i)
            {
                if (m_trapKillList[i] < m_updatedTraps.Count && m_updatedTraps[m_trapKillList[i]] != null)
                {
                    // The slot is released before the trap returns to its pool, so the slot can be
                    // taken again.
                    m_updatedTraps[m_trapKillList[i]].FreeSlot();
                    m_listTrapReferences[m_updatedTraps[m_trapKillList[i]].TypeTurret].Free(m_updatedTraps[m_trapKillList[i]]);
                    m_updatedTraps[m_trapKillList[i]] = null;
                }
            }

            for (int i = 0; i < m_trapKillList.Count; ++i)
            {
                // A duplicate queued index produces an extra Remove(null), which returns false
                // once no null is left.
                m_updatedTraps.Remove(null);
            }

            m_trapKillList.Clear();
        }

        /// <summary>
        /// Uses the same two-pass null-then-remove scheme as KillTraps. It also logs every kill,
        /// and additionally per type and as a rodeo kill if the player's current action is RODEO at
        /// the moment the kill is processed.
        /// </summary>
        private void KillEnemies()
        {
            for (int i = m_enemyKillList.Count - 1; i >= 0; --i)
            {
                if (m_enemyKillList[i] < m_updatedEnemies.Count && m_updatedEnemies[m_enemyKillList[i]] != null)
                {
                    if (m_world.ActorPlayer.ActionCur.PlayerActionName == PLAYER_ACTION.RODEO)
                    {
                        GameMain.MissionManager.Log.NbEnemiesKilledByTypeRoll[m_updatedEnemies[m_enemyKillList[i]].EnemyIndex]++;
                        GameMain.MissionManager.Log.NbEnemiesRodeoKilled++;
                    }


                    m_listEnemyReferences[m_updatedEnemies[m_enemyKillList[i]].EnemyIndex].Free(m_updatedEnemies[m_enemyKillList[i]]);
                    m_updatedEnemies[m_enemyKillList[i]] = null;
                    GameMain.MissionManager.Log.NbEnemiesKilled++;
                }
            }
            for (int i = 0; i < m_enemyKillList.Count; ++i)
            {
                m_updatedEnemies.Remove(null);
            }


            m_enemyKillList.Clear();
        }

        /// <summary>
        /// Focuses the camera 185 pixels above the statue for 0.3 time units at scale 0.8, then
        /// starts the world's statue game-over sequence.
        /// </summary>
        private void StartFocusStatue()
        {
            SFMAGame.Camera.m_camItemFocussedDuration = 0.3f;
            SFMAGame.Camera.m_camItemFocussedScaleTo = 0.8f;
            SFMAGame.Camera.FocusItem(new Vector2(m_zoneStatue.Position.X, m_zoneStatue.Position.Y-185));
            m_world.StartGameOverStatue();
        }

        /// <summary>
        /// Counterpart of StartFocusStatue, called from outside when the focus ends: runs the
        /// game's post-reinit and hands the camera back to the player.
        /// </summary>
        public void EndFocusStatue()
        {
            GameMain.PostReInit();
            SFMAGame.Camera.ReturnToPlayer();
        }
#endregion
        /// <summary>
        /// Kill lists are processed first, so indices queued during the previous frame still match
        /// the lists they were taken from. The statue's PreUpdate runs before the enemies, which
        /// test collision against it. Always returns 0.
        /// </summary>
        public int Update(float _elapsed, Camera2D _camera)
        {
            KillEnemies();
            KillTraps();

            m_zoneStatue.PreUpdate();
            UpdateEnemies(_elapsed);
            UpdateSlots(_elapsed);
            UpdatePipes(_elapsed);
            UpdateWalls(_elapsed);
            UpdateTraps(_elapsed);
            UpdateDecorations(_elapsed);
            UpdateCollectibles(_elapsed);
            UpdateDoors(_elapsed);
            m_zoneStatue.Update(_elapsed);

            return 0;
        }

        /// <summary>
        /// Animation-only pass: no kills, doors, traps or collisions are processed, so the zone
        /// state does not advance.
        /// </summary>
        public int UpdateSpritesOnly(float _elapsed, Camera2D _camera)
        {
            UpdateEnemiesSpritesOnly(_elapsed);
            UpdateDecorations(_elapsed); 
            m_zoneStatue.Update(_elapsed);
            return 0;
        }

        private void UpdatePipes(float _elapsed)
        {
            for (int i = 0; i < m_zonePipes.Count; ++i)
            {
                m_zonePipes[i].Update(_elapsed);
            }
        }

        private void UpdateWalls(float _elapsed)
        {
            for (int i = 0; i < m_zoneWalls.Count; ++i)
            {
                m_zoneWalls[i].Update(_elapsed);
            }
        }

        private void UpdateSlots(float _elapsed)
        {
            for (int i = 0; i < m_zoneSlots.Count; ++i)
            {
                m_zoneSlots[i].Update(_elapsed);
            }
        }

        /// <summary>
        /// When a door asks to spawn, an enemy is taken from the pattern's type pool only if that
        /// pool has items left; otherwise the spawn is dropped. New enemies are appended, so
        /// existing kill-list indices stay valid.
        /// </summary>
        private void UpdateDoors(float _elapsed)
        {
            RETURN_DOOR rd;
            for (int i = 0; i < m_zoneDoors.Count; ++i)
            {
                rd = m_zoneDoors[i].Update(_elapsed);

                if (rd == RETURN_DOOR.SPAWN_ENEMY)
                {
                    if (m_listEnemyReferences[m_zoneDoors[i].CurrentPattern.EnemyIndex].HasItems)
                    {
                        m_updatedEnemies.Add(m_listEnemyReferences[m_zoneDoors[i].CurrentPattern.EnemyIndex].Get());
                        // The enemy starts at the door's position on a path simulation started
                        // from the pattern's path index.
                        m_updatedEnemies[m_updatedEnemies.Count - 1].Spawn(m_zoneDoors[i].Position, m_paths.Ark_PthStartSim(m_zoneDoors[i].CurrentPattern.PathIndex, 64));
                    }
                }
            }
        }

        /// <summary>
        /// Sounds and the egg count are logged once per call; the kill count adds every enemy
        /// active when the call starts, before each one gets the player's on-foot collision
        /// response.
        /// </summary>
        public void WipeArea()
        {
            SFMAGame.AudioBank.PlaySound("EGGBOUM", null);
            SFMAGame.AudioBank.PlaySound("EGGPOWER", null);
            GameMain.MissionManager.Log.NbEnemiesKilledWithPow += m_updatedEnemies.Count;
            for (int i = 0; i < m_updatedEnemies.Count; ++i)
            {
                m_updatedEnemies[i].CollRespOnFootCb(World.ActorPlayer, m_updatedEnemies[i].PartCollisionRespOnFootIdx, m_updatedEnemies[i].Position, -1, 100000, m_updatedEnemies[i], -1);
            }
            GameMain.MissionManager.Log.NbEggs++;
        }


        #region UPDATE
        /// <summary>
        /// Each enemy is first told its current position in the list, which removals in KillEnemies
        /// can shift. Every enemy that touches the statue starts the statue focus and kills the
        /// player's statue, so several collisions in one frame trigger it several times.
        /// </summary>
        private void UpdateEnemies(float _elapsed)
        {
            for (int i = 0; i < m_updatedEnemies.Count; ++i)
            {
                m_updatedEnemies[i].UpdateIdx(i);
                m_updatedEnemies[i].Update(_elapsed);
                if (m_zoneStatue.Collide(m_updatedEnemies[i]))
                {
                    StartFocusStatue();
                    m_world.ActorPlayer.KillStatue();
                }
            }
            // Logged after the loop, so it reflects this frame's active enemy count.
            GameMain.MissionManager.Log.NbEnemiesAlive = m_updatedEnemies.Count;
        }

        private void UpdateTraps(float _elapsed)
        {
            for (int i = 0; i < m_updatedTraps.Count; ++i)
            {
                // As with enemies, each trap learns its current list position before updating.
                m_updatedTraps[i].UpdateIdx(i);
                m_updatedTraps[i].Update(_elapsed);
            }
        }

        private void UpdateEnemiesSpritesOnly(float _elapsed)
        {
            for (int i = 0; i < m_updatedEnemies.Count; ++i)
            {
                m_updatedEnemies[i].UpdateSpritesOnly(_elapsed);
            }
        }

        private void UpdateDecorations(float _elapsed)
        {
            for (int i = 0; i < m_zoneDecorations.Count; ++i)
            {
                m_zoneDecorations[i].Update(_elapsed);
            }
        }

        private void UpdateCollectibles(float _elapsed)
        {
            for (int i = 0; i < m_zoneCollectibles.Count; ++i)
            {
                m_zoneCollectibles[i].Update(_elapsed);
            }
        }
        #endregion

        #region DRAW
        /// <summary>
        /// Items are drawn in call order: decorations first, the statue last.
        /// </summary>
        public void Draw(float _elapsed)
        {
            DrawDecorations(_elapsed, SFMAGame.Camera);
            DrawEnemies(_elapsed);
            DrawTraps(_elapsed);
            DrawCollectibles(_elapsed);
            DrawSlots(_elapsed);
            DrawWalls(_elapsed);
            DrawPipes(_elapsed);
            m_zoneStatue.Draw(_elapsed);
        }

        private void DrawSlots(float _elapsed)
        {
            for (int i = 0; i < m_zoneSlots.Count; ++i)
            {
                m_zoneSlots[i].Draw(_elapsed);
            }
        }

        private void DrawPipes(float _elapsed)
        {
            for (int i = 0; i < m_zonePipes.Count; ++i)
            {
                m_zonePipes[i].Draw(_elapsed);
            }
        }

        /// <summary>
        /// Dead walls stay in the list but are skipped while drawing.
        /// </summary>
        private void DrawWalls(float _elapsed)
        {
            for (int i = 0; i < m_zoneWalls.Count; ++i)
            {
                if (m_zoneWalls[i].IsAlive)
                {
                    m_zoneWalls[i].Draw(_elapsed);
                }
            }
        }

        /// <summary>
        /// Collectibles likewise stay listed when dead and are only hidden.
        /// </summary>
        private void DrawCollectibles(float _elapsed)
        {
            for (int i = 0; i < m_zoneCollectibles.Count; ++i)
            {
                if (m_zoneCollectibles[i].IsAlive)
                {
                    m_zoneCollectibles[i].Draw(_elapsed);
                }
            }
         }

        private void DrawEnemies(float _elapsed)
        {
            for (int i = 0; i < m_updatedEnemies.Count; ++i)
            {
                m_updatedEnemies[i].Draw(_elapsed);
            }
        }

        private void DrawTraps(float _elapsed)
        {
            for (int i = 0; i < m_updatedTraps.Count; ++i)
            {
                m_updatedTraps[i].Draw(_elapsed);
            }
        }

        /// <summary>
        /// Decorations without a sprite are skipped. For a non-zero DiffFactor the sprite is offset
        /// from its position by (camera position minus decoration position minus the zoom-scaled
        /// extent) times DiffFactor. With zoom 1, camera X 1000, decoration X 500 and factor 0.5,
        /// camX is (1000 - 500 - 640) * 0.5 = -70, so the sprite is drawn at X 430.
        /// </summary>
        private void DrawDecorations(float _elapsed, Camera2D _camera)
        {
            float camX;
            float camY;
            float z = _camera.Zoom;
            // Dividing by zoom widens the extent as the camera zooms out: zoom 2 gives 320, zoom
            // 0.5 gives 1280.
            float width = 640f / z;
            float height = 360f / z;

            for (int i = 0; i < m_zoneDecorations.Count; ++i)
            {
                if (m_zoneDecorations[i].Sprite != null)
                {
                    // With a factor of zero the sprite keeps whatever position it already holds.
                    if (m_zoneDecorations[i].DiffFactor != 0.0f)
                    {
                        Vector2 v = m_zoneDecorations[i].Position;
                        camX = _camera.Position.X - v.X - width;
                        camX *= m_zoneDecorations[i].DiffFactor;
                        camY = _camera.Position.Y - v.Y - height;
                        camY *= m_zoneDecorations[i].DiffFactor;
                        m_zoneDecorations[i].Sprite.m_gphX = v.X + camX;
                        m_zoneDecorations[i].Sprite.m_gphY = v.Y + camY;
                    }
                    m_zoneDecorations[i].Draw(_elapsed);
                }
            }
        }
        #endregion
    }
}
