/*
 * Drives the player actor. It builds its actions, gravity, bonus pools and position trail from a
 * PLAYER_LOAD. Each Update then reads pad input, tracks landing, searches for a turret slot, moves
 * the trailing bonuses, runs the combo timer and its effects, counts down invincibility, handles a
 * delayed zone freeze and the low-life alert, and then defers to the base actor. Collected bonuses
 * are pooled Bonus objects pushed on a stack of at most ten, and selection and UseItem act on the
 * top one. Enemy stomps and gem pickups refill a two-stage combo timer, and the world's combo
 * value picks a particle tier and bounce sound. ReInit returns carried bonuses to their pools and
 * calls PostInit last, so the life count reflects heart upgrades.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using DradaRa;
using DradaRa.GAME.WorldObjects;
using DradaRa.GAME.WorldObjects.Actors;
using DradaRa.GAME.WorldObjects.Actors.Actions;
using DradaRa.GAME.WorldObjects.Actors.Enemies;
using DradaRa.GAME.WorldObjects.Actors.Traps;
using DradaRa.GAME.WorldObjects.Collectibles;
using DradaRa.GAME.WorldObjects.Items;
using DradaRa.GAME.WORLD;
using Poof.GAME;
using GameLibrary.LowLevel;
using GameLibrary;
using RalteRel.LowLevel;
using HELLYEAH_Shared;

namespace DradaRa.GAME.WorldObjects.Actors.Player
{
    public class ActorPlayer : Actor
    {
        /// <summary>
        /// Seconds of invincibility granted after a hit; UpdateHit counts m_invincibleTimer down
        /// from this value.
        /// </summary>
        private const float TIMER_INVINCIBLE = 2.0f;
        private const float TIMER_ENQUEUE_POSITION = 0.026666667f;
        /// <summary>
        /// Seconds used for both combo timers: first a grace period on m_timerComboLeaving, then a
        /// drain of the same length on m_timerCombo.
        /// </summary>
        private const float TIMER_COMBO_REMAIN = 1;
        protected CLASS_CONTENTMANAGER m_playerContent;
        /// <summary>
        /// Remaining invincibility time; while it is above zero, m_isInvincible stays set and Hit
        /// ignores damage.
        /// </summary>
        private float m_invincibleTimer;
        private bool m_killedWithStatue;
        /// <summary>
        /// Cached name of the current action, refreshed after the base actor's event checks in
        /// CheckAllEvents.
        /// </summary>
        protected PLAYER_ACTION m_playerActionCur;
        /// <summary>
        /// The FALL action built in Initialize; ResetActionCur falls back to it.
        /// </summary>
        protected GameAction m_basePlayerAction;
        private float m_transitionInc;
        private bool m_transitionStarted;
        private float m_transitionDestination;
        private float m_speedFactorCur;
        private int m_timerTransitionChangeVel;
        private float m_timerEnqueuePosition;
        /// <summary>
        /// Ring of recent player positions, one sample per Update; carried bonuses read older
        /// samples from it to trail behind.
        /// </summary>
        private ArkQueue<Vector2> m_positionsQueue;
        /// <summary>
        /// One pool of Bonus objects per reward type, indexed by the type cast to int.
        /// </summary>
        private ArkPool<Bonus>[] m_bonuses;
        /// <summary>
        /// Carried bonuses. The top is the most recent pickup, and CurrentBonus, selection and
        /// UseItem act on it.
        /// </summary>
        private Stack<Bonus> m_bonusStack;
        /// <summary>
        /// Reward chosen for use. It is NOTHING until input selects the top bonus or poo, and
        /// ResetReward clears it.
        /// </summary>
        private COLLECTIBLE_REWARD_TYPE m_curRewardType;
        /// <summary>
        /// Turret slot in range, written by reference in UpdateCurrentSlot; CanDropTurret and
        /// DropTurret depend on it.
        /// </summary>
        private TurretSlot m_curSlot;
        /// <summary>
        /// Callback set on gem particle generators in Collect so that StartComboCb can score each
        /// new particle.
        /// </summary>
        protected CLASS_GEN.TYPE_GEN_CALLBACK m_startComboPartCb;
        private float m_timerCombo;
        private bool m_hasTouchedGound;
        /// <summary>
        /// Particle generator for the current combo tier, with its index in m_genComboIdx (-1 when
        /// no tier is active).
        /// </summary>
        private CLASS_GEN m_genCombo;
        private int m_genComboIdx;
        private float m_timerComboLeaving;
        private bool m_wasOnGround;
        /// <summary>
        /// Vertical velocity from the last frame spent off the ground; UpdateCollisionWithGround
        /// compares it on landing.
        /// </summary>
        private float m_veloBeforeGround;
        private float m_timeBeforeFreeze;
        private bool m_waitForFreeze;
        /// <summary>
        /// Bounce sound code queued by enemy collisions and consumed, then cleared, by UpdateCombo:
        /// 1 enemy killed, 2 rodeo bounce, 3 plain bounce, 4 to 15 combo sounds.
        /// </summary>
        public int m_SoundRebond;
        /// <summary>
        /// Toggles between 0 and 1 so that combos above 14 alternate between two sounds.
        /// </summary>
        private int m_SoundSwitchCombo;
        /// <summary>
        /// True while the low-life heart alert loops; the handle for stopping it is
        /// m_HeartIdxSound.
        /// </summary>
        private bool m_soundHeartOn;
        private ID_SOUND_INSTANCE m_HeartIdxSound;
        public CLASS_CONTENTMANAGER PlayerContent
        {
            get
            {
                return m_playerContent;
            }
        }

        public bool KilledWithStatue
        {
            get { return m_killedWithStatue; }
        }

        public PLAYER_ACTION PlayerActionCur
        {
            get { return m_playerActionCur; }
        }

        public GameAction BaseAction
        {
            get { return m_basePlayerAction; }
        }
        
        public COLLECTIBLE_REWARD_TYPE CurrentBonus
        {
            // The top of the stack is the most recent pickup; with nothing carried this reports
            // NOTHING.
            get 
            {
                if (m_bonusStack.Count > 0)
                    return m_bonusStack.Peek().RewardType;
                return COLLECTIBLE_REWARD_TYPE.NOTHING;
            }
        }

        /// <summary>
        /// Builds the player on a content manager supplied by the caller, in the same order as the
        /// other constructor.
        /// </summary>
        public ActorPlayer(PLAYER_LOAD _loadParam, World _world, CLASS_CONTENTMANAGER _content)
            : base(_world)
        {
            m_playerContent = _content;
            m_position.X = _loadParam.m_X;
            m_position.Y = _loadParam.m_Y;

            // A 32 by 32 moving collision box at the load position is set up before Initialize
            // runs.
            m_collision = new CLASS_COL(m_position, 32, 32, Displacement.MOVING);

            Initialize(_loadParam);
            // Initialize sets m_actionCur only for a FALL entry, so the load data needs one before
            // Start is called here.
            m_actionCur.Start(false, false, false);
            m_startComboPartCb = new CLASS_GEN.TYPE_GEN_CALLBACK(StartComboCb);
        }

        /// <summary>
        /// Builds the player with its own content manager, loading the player archive before the
        /// actions that use it are created.
        /// </summary>
        public ActorPlayer(PLAYER_LOAD _loadParam, World _world)
            : base(_world)
        {
            m_playerContent = new CLASS_CONTENTMANAGER(_world.Services, "Content");
            m_playerContent.Load<BIG_FILE>("GAME/WORLD/PlayerBig");
            m_position.X = _loadParam.m_X;
            m_position.Y = _loadParam.m_Y;

            m_collision = new CLASS_COL(m_position, 32, 32, Displacement.MOVING);

            Initialize(_loadParam);
            m_actionCur.Start(false, false, false);
            m_startComboPartCb = new CLASS_GEN.TYPE_GEN_CALLBACK(StartComboCb);
        }

        /// <summary>
        /// Stops the heart alert first, so no looping sound outlives the player, then releases
        /// content, the base action, every bonus pool, the position ring, the bonus stack and the
        /// combo generator before base cleanup.
        /// </summary>
        public override void Dispose()
        {
            if (m_soundHeartOn)
            {
                SFMAGame.AudioBank.StopSound(m_HeartIdxSound);
                m_soundHeartOn = false;
            }
            m_playerContent.Unload();
            m_playerContent.Dispose();
            m_playerContent = null;

            if (m_basePlayerAction != null)
            {
                m_basePlayerAction.Dispose();
                m_basePlayerAction = null;
            }

            // Each pool is disposed and its slot nulled before the array itself is dropped.
            for (int i = 0; i < m_bonuses.Length; i++) 
            {
                m_bonuses[i].Dispose();
                m_bonuses[i] = null;
            }
            m_bonuses = null;

            m_positionsQueue.Clear();
            m_positionsQueue = null;
            m_startComboPartCb = null;

            m_bonusStack.Clear();
            m_bonusStack = null;
            m_curSlot = null;

            if (m_genCombo != null)
            {
                m_genCombo.Dispose();
                m_genCombo = null;
            }

            base.Dispose();
        }

        private void Initialize(PLAYER_LOAD _loadParam)
        {
            m_position.X = _loadParam.m_X;
            m_position.Y = _loadParam.m_Y;

            // Starting with the previous position equal to the spawn point gives zero displacement
            // on the first frame, and CollideWithEnemies relies on that displacement.
            m_previousPosition = m_position;
            m_originalPosition.X = _loadParam.m_X;
            m_originalPosition.Y = _loadParam.m_Y;
            m_Z = _loadParam.m_Z;
            // Sprite rotation is the gravity angle plus 90; with gravity at 270, for example, the
            // rotation is 360.
            m_rotation = _loadParam.m_gravityAngle + 90;
            m_life = _loadParam.m_life;
            m_maxLife = 5;
            m_moveSpeed = _loadParam.m_moveSpeed;
            m_force = _loadParam.m_force;

            // The angle is in degrees and converted to radians. Y is negated so that angles run
            // counter-clockwise on a Y-down screen: at 270, cos is 0 and -sin is 1, so the vector
            // is (0, force × acceleration), pointing down the screen.
            m_gravityVector.X = (float)Math.Cos(MathHelper.ToRadians((float)_loadParam.m_gravityAngle)) * _loadParam.m_gravityForce * m_gravityAcceleration;
            m_gravityVector.Y = (float)(-Math.Sin(MathHelper.ToRadians((float)_loadParam.m_gravityAngle))) * _loadParam.m_gravityForce * m_gravityAcceleration;
            // Only exact axis angles map to a direction; any other angle leaves it NONE.
            switch (_loadParam.m_gravityAngle)
            {
                case 0: m_gravityDirection = GravityDirection.RIGHT; break;
                case 90: m_gravityDirection = GravityDirection.UP; break;
                case 180: m_gravityDirection = GravityDirection.LEFT; break;
                case 270: m_gravityDirection = GravityDirection.DOWN; break;
                default: m_gravityDirection = GravityDirection.NONE; break;
            }
            // Zero gravity force overrides the angle, so the direction is NONE.
            if (_loadParam.m_gravityForce==0)
                m_gravityDirection = GravityDirection.NONE;
            m_isFlipping = true;
            m_partShotsIdx = _loadParam.m_partShots;


            // The load parameters are parallel lists: entry i of m_actions uses the priority,
            // particle decoration and X/Y offsets at the same index i in the other lists.
            for (int i = 0; i < _loadParam.m_actions.Count; i++)
            {

                switch (_loadParam.m_actions[i])
                {
                    case PLAYER_ACTION.FALL: 
                        // FALL becomes the current, base and previous action at once; if several
                        // FALL entries exist, the last one wins.
                        m_actionList.Add(new ActionPCFall(_loadParam.m_actionsPriority[i], _loadParam.m_actionsPartDeco[i], new Vector2(_loadParam.m_actionsPartDecoDecX[i], _loadParam.m_actionsPartDecoDecY[i]), _loadParam.m_spritePath, this, m_playerContent, TheWorld.SpriteBatch));
                        m_actionCur = m_actionList[m_actionList.Count - 1];
                        m_basePlayerAction = m_actionCur;
                        m_actionPrev = m_actionCur;
                        break;
                    case PLAYER_ACTION.HIT: m_actionList.Add(new ActionPCHit(_loadParam.m_actionsPriority[i], _loadParam.m_actionsPartDeco[i], new Vector2(_loadParam.m_actionsPartDecoDecX[i], _loadParam.m_actionsPartDecoDecY[i]), _loadParam.m_spritePath, this, m_playerContent, TheWorld.SpriteBatch));
                        break;
                    case PLAYER_ACTION.IDLE: 
                        m_actionList.Add(new ActionPCIdle(_loadParam.m_actionsPriority[i], _loadParam.m_actionsPartDeco[i], new Vector2(_loadParam.m_actionsPartDecoDecX[i], _loadParam.m_actionsPartDecoDecY[i]), _loadParam.m_spritePath, this, m_playerContent, TheWorld.SpriteBatch));
                        // The IDLE sprite sets the player's collision shape.
                        SetNewCollision(m_actionList[m_actionList.Count - 1].Sprite);
                        break;
                    case PLAYER_ACTION.JUMP: m_actionList.Add(new ActionPCJump(_loadParam.m_actionsPriority[i], _loadParam.m_actionsPartDeco[i], new Vector2(_loadParam.m_actionsPartDecoDecX[i], _loadParam.m_actionsPartDecoDecY[i]), _loadParam.m_spritePath, this, m_playerContent, TheWorld.SpriteBatch));

                        break;
                    case PLAYER_ACTION.WALK: m_actionList.Add(new ActionPCWalk(_loadParam.m_actionsPriority[i], _loadParam.m_actionsPartDeco[i], new Vector2(_loadParam.m_actionsPartDecoDecX[i], _loadParam.m_actionsPartDecoDecY[i]), _loadParam.m_spritePath, this, m_playerContent, TheWorld.SpriteBatch));
                        break;
                    case PLAYER_ACTION.DIE: m_actionList.Add(new ActionPCDie(_loadParam.m_actionsPriority[i], _loadParam.m_actionsPartDeco[i], new Vector2(_loadParam.m_actionsPartDecoDecX[i], _loadParam.m_actionsPartDecoDecY[i]), _loadParam.m_spritePath, this, m_playerContent, TheWorld.SpriteBatch));
                        break;
                    case PLAYER_ACTION.SPAWN: m_actionList.Add(new ActionPCSpawn(_loadParam.m_actionsPriority[i], _loadParam.m_actionsPartDeco[i], new Vector2(_loadParam.m_actionsPartDecoDecX[i], _loadParam.m_actionsPartDecoDecY[i]), _loadParam.m_spritePath, this, m_playerContent, TheWorld.SpriteBatch));
                        break;
                    case PLAYER_ACTION.BUMP: m_actionList.Add(new ActionPCBump(_loadParam.m_actionsPriority[i], _loadParam.m_actionsPartDeco[i], new Vector2(_loadParam.m_actionsPartDecoDecX[i], _loadParam.m_actionsPartDecoDecY[i]), _loadParam.m_spritePath, this, m_playerContent, TheWorld.SpriteBatch));
                        break;
                    case PLAYER_ACTION.HEAL: m_actionList.Add(new ActionPCHeal(_loadParam.m_actionsPriority[i], _loadParam.m_actionsPartDeco[i], new Vector2(_loadParam.m_actionsPartDecoDecX[i], _loadParam.m_actionsPartDecoDecY[i]), _loadParam.m_spritePath, this, m_playerContent, TheWorld.SpriteBatch));
                        break;
                    case PLAYER_ACTION.FIRE: m_actionList.Add(new ActionPCFire(_loadParam.m_actionsPriority[i], _loadParam.m_actionsPartDeco[i], new Vector2(_loadParam.m_actionsPartDecoDecX[i], _loadParam.m_actionsPartDecoDecY[i]), _loadParam.m_spritePath, this, m_playerContent, TheWorld.SpriteBatch));
                        break;
                    case PLAYER_ACTION.FREEZE: m_actionList.Add(new ActionPCFreeze(_loadParam.m_actionsPriority[i], _loadParam.m_actionsPartDeco[i], new Vector2(_loadParam.m_actionsPartDecoDecX[i], _loadParam.m_actionsPartDecoDecY[i]), _loadParam.m_spritePath, this, m_playerContent, TheWorld.SpriteBatch));
                        break;
                    case PLAYER_ACTION.SHIT: m_actionList.Add(new ActionPCShit(_loadParam.m_actionsPriority[i], _loadParam.m_actionsPartDeco[i], new Vector2(_loadParam.m_actionsPartDecoDecX[i], _loadParam.m_actionsPartDecoDecY[i]), _loadParam.m_spritePath, this, m_playerContent, TheWorld.SpriteBatch));
                        break;
                    case PLAYER_ACTION.DROP_TURRET: m_actionList.Add(new ActionPCDropTurret(_loadParam.m_actionsPriority[i], _loadParam.m_actionsPartDeco[i], new Vector2(_loadParam.m_actionsPartDecoDecX[i], _loadParam.m_actionsPartDecoDecY[i]), _loadParam.m_spritePath, this, m_playerContent, TheWorld.SpriteBatch));
                        break;
                    case PLAYER_ACTION.RODEO: m_actionList.Add(new ActionPCRodeo(_loadParam.m_actionsPriority[i], _loadParam.m_actionsPartDeco[i], new Vector2(_loadParam.m_actionsPartDecoDecX[i], _loadParam.m_actionsPartDecoDecY[i]), _loadParam.m_spritePath, this, m_playerContent, TheWorld.SpriteBatch));
                        break;
                    case PLAYER_ACTION.TNT: m_actionList.Add(new ActionPCTNT(_loadParam.m_actionsPriority[i], _loadParam.m_actionsPartDeco[i], new Vector2(_loadParam.m_actionsPartDecoDecX[i], _loadParam.m_actionsPartDecoDecY[i]), _loadParam.m_spritePath, this, m_playerContent, TheWorld.SpriteBatch));
                        break;
                    default: break;
                }
            }

            // Builds one collision particle response per entry in the parallel collision lists. A
            // BOUNCE entry hits the player, KILL_ENEMIES kills it, and any other entry has no
            // callback.
            m_collisionPartList = new List<COLL_PART_WORLDOBJ>(_loadParam.m_collConsequenceParticules.Count);

            // Value type: it is refilled on each loop pass and then copied into the list by Add.
            COLL_PART_WORLDOBJ collPart;

            for (int i = 0; i < _loadParam.m_collConsequenceParticules.Count; i++)
            {
                switch (_loadParam.m_collConsequenceParticules[i])
                {
                    case COLLISION_RESPONSE.BOUNCE: collPart.m_consequenceCb = new TYPE_CB_COLL_ACTOR(CollActorRespHitMePartCb); break;
                    case COLLISION_RESPONSE.KILL_ENEMIES: collPart.m_consequenceCb = new TYPE_CB_COLL_ACTOR(CollActorRespKillMeCb); break;
                    default: collPart.m_consequenceCb = null; break;
                }

                collPart.m_partsType = _loadParam.m_collTypesParticules[i];
                collPart.m_partResponseIdx = _loadParam.m_partCollResponseParticules[i];
                collPart.m_partResponseDec = new Vector2(_loadParam.m_partCollResponseParticulesDecX[i], _loadParam.m_partCollResponseParticulesDecY[i]);
                m_collisionPartList.Add(collPart);
            }
            
            m_partGroup = SFMAGame.s_partLocal;

            // One pool for each reward enum value except one; each pool is built from a prototype
            // Bonus of that type with a size of 10, matching the ten-bonus carry limit in
            // CollideWithCollectibles.
            m_bonuses = new ArkPool<Bonus>[Enum.GetValues(typeof(COLLECTIBLE_REWARD_TYPE)).Length -1];
            for (int i = 0; i < m_bonuses.Length; i++)
            {
                m_bonuses[i] = new ArkPool<Bonus>(new Bonus((COLLECTIBLE_REWARD_TYPE)i, TheWorld.WorldContent, TheWorld.SpriteBatch), 10);
            }

            // Holds 600 (30 × 20) samples and is pre-filled with the spawn position, so the
            // backward lookups in UpdateQueue always find a value even on the first frame.
            m_positionsQueue = new ArkQueue<Vector2>(30 * 20, Vector2.Zero);
            for (int i = 0; i < (30 * 20); i++)
            {
                m_positionsQueue.Enqueue(m_position);
            }
            m_timerEnqueuePosition = 0;
            
            m_bonusStack = new Stack<Bonus>(10);

            m_speedFactorCur = 1;
            m_curRewardType = COLLECTIBLE_REWARD_TYPE.NOTHING;
            m_hasTouchedGound = false;

            m_partDeathIdx = -1;
            
        }

        /// <summary>
        /// Sets life from the heart upgrades: 5 with the second upgrade, else 4 with the first,
        /// else 3. It runs at the end of ReInit, so it overrides the 3 set there.
        /// </summary>
        public void PostInit()
        {
            if (GameMain.ProgressionUpgradesData.m_upgradeHeart[1])
            {
                m_life = 5;
                
            }
            else if (GameMain.ProgressionUpgradesData.m_upgradeHeart[0])
            {
                m_life = 4;
            }
            else
            {
                m_life = 3;
            }
        }
        
        /// <summary>
        /// Resets the player for another attempt. A statue death ends the statue focus instead of
        /// calling GameMain.PostReInit, then the flag, reward, action, combo generator, carried
        /// bonuses, timers and velocity are reset.
        /// </summary>
        public override void ReInit()
        {
            SFMAGame.AudioBank.StopSound(m_HeartIdxSound);
            if (m_killedWithStatue)
            {
                m_world.CurrentZone.EndFocusStatue();
            }
            else
            {
                GameMain.PostReInit();
            }
            m_killedWithStatue = false;
            m_curRewardType = COLLECTIBLE_REWARD_TYPE.NOTHING;
            m_actionCur.Stop();

            
            if (m_genCombo != null)
            {
                // The generator is killed only if its m_genHandler still equals the stored index,
                // which leaves a generator object now running another index alone.
                if (m_genCombo.m_genHandler == m_genComboIdx)
                {
                    m_genCombo.Ark_GenKill();
                }

                m_genCombo = null;
            }

            base.ReInit();
            m_life = 3;
            ReInitQueue();
            m_timerCombo = 0;
            m_timerComboLeaving = 0;
            m_velocity = Vector2.Zero;
            m_waitForFreeze = false;
            m_soundHeartOn = false;
            m_previousPosition = m_position;
            PostInit();
        }
        /// <summary>
        /// Count is read once into i because each Pop shrinks the stack; each popped Bonus goes
        /// back to the pool for its reward type.
        /// </summary>
        private void ReInitQueue()
        {
            for (int i = m_bonusStack.Count, j = 0; j < i; j++)
            {
                Bonus tmpItem = m_bonusStack.Pop();
                m_bonuses[(int)tmpItem.RewardType].Free(tmpItem);
            }
        }

        /// <summary>
        /// Always spawns the heal particle at the player. Healing and the heart-bar particle happen
        /// only below 3 lives, at 3 with the first heart upgrade, or at 4 with the second.
        /// </summary>
        public override void Heal(int _healValue)
        {
            
            SFMAGame.s_partLocal.Ark_PartStartGenerator(92, m_position.X, m_position.Y);
            if (m_life < 3 || (m_life == 3 && GameMain.ProgressionUpgradesData.m_upgradeHeart[0] || (m_life == 4 && GameMain.ProgressionUpgradesData.m_upgradeHeart[1])))
            {
                float posX = 970;
                // The heart particle X grows by 38.4 for each life above 1. For example, life 2
                // heals to 3 and the particle goes to 970 + 76.8 = 1046.8.
                switch (m_life+1)
                {
                    case 2: posX += 38.4f; break;
                    case 3: posX += 76.8f; break;
                    case 4: posX += 115.2f; break;
                    case 5: posX += 153.6f; break;
                }
            
                SFMAGame.s_partLocal.Ark_PartStartGenerator(98, posX, 32);
                base.Heal(_healValue);
            }
        }
        /// <summary>
        /// Refills both combo stages to one second, so the combo survives about two seconds without
        /// another stomp or gem.
        /// </summary>
        public void ReInitTimerCombo()
        {
            m_timerComboLeaving = TIMER_COMBO_REMAIN;
            m_timerCombo = TIMER_COMBO_REMAIN;
        }
        /// <summary>
        /// Stays at 1 during the grace second, then falls toward 0 as m_timerCombo drains.
        /// </summary>
        public float GetPercentageTimerCombo()
        {
            return m_timerCombo / TIMER_COMBO_REMAIN;
        }
        public override COLLECTIBLE_REWARD_TYPE GetCurrentReward()
        {
            return m_curRewardType;
        }

        public override void SetMovement(Vector2 _movement)
        {
            base.SetMovement(_movement);
        }
        public override bool CanDropTurret()
        {
            return (m_curSlot != null);
        }
        /// <summary>
        /// A value of 0 refreshes the combo timer, wipes the zone area and awards egg XP. Every
        /// value is then looked up in s_dicCollection, whose rows pair a collected value with a
        /// particle generator index; the first match wins.
        /// </summary>
        public override void Collect(int _value, float _posX, float _posY)
        {
            int genIdx = 0;
            bool find = false;
            if (_value == 0)
            {
                ReInitTimerCombo();
                m_world.CurrentZone.WipeArea();
                World.AchievementsManager.AwardXP(Poof.GAME.Progression.XP_SOURCE.EGG, 1);
            }

            for (int i = 0; i < (s_dicCollection.GetLength(0)) && !find; i++)
            {
                if (s_dicCollection[i, 0] == _value)
                {
                    genIdx = s_dicCollection[i, 1];
                    find = true;
                }
            }

            // On a match, a particle generator starts at the pickup point with StartComboCb
            // attached, so its particles add score at the combo multiplier.
            if (find)
            {
                SFMAGame.AudioBank.PlaySound("PLAYERDIAM", AudioEmitter);
                CLASS_GEN partGen = m_partGroup.Ark_PartStartGenerator(genIdx);
                partGen.m_genCallback = m_startComboPartCb;
                partGen.Ark_GenSetCoordXY(_posX, _posY);
                World.AchievementsManager.AwardXP(Poof.GAME.Progression.XP_SOURCE.GEMS, 1);
            }

            // While a combo is running, any pickup also refreshes the combo timer.
            if (TheWorld.ComboStarted)
            {
                ReInitTimerCombo();
            }

            base.Collect(_value, _posX, _posY);
        }
        /// <summary>
        /// Generator callback. When a particle is created with parameter 1 and a 100-frame graphic,
        /// it scores the generator's force at the current combo and shows the combo as the frame.
        /// Combo 0 shows frame 1, combo 100 shows frame 0, and combo 7 shows frame 7. It returns 1
        /// in every case.
        /// </summary>
        public short StartComboCb(CLASS_GEN _gen, CLASS_BOUL _boul, int _idxGen, int _idxBoul, EVENT_CB_GEN _event, int _param)
        {
            if (_event == EVENT_CB_GEN.GENCREATE_BOUL && _param == 1 && _boul.m_boulGph.m_gphFrmNb == 100)
            {
                TheWorld.IncrementScoreWithCurCombo(_gen.m_genForce);
                short frame = (short)TheWorld.Combo;
                if (TheWorld.Combo == 0)
                {
                    frame = 1;
                }
                else if (TheWorld.Combo == 100)
                {
                    frame = 0;
                }
                _boul.m_boulGph.m_gphFrmCur = frame;
            }
            return 1;
        }
        /// <summary>
        /// Arms a one-second delay; UpdateFreeze then freezes the current zone.
        /// </summary>
        public override void PrepareFreeze()
        {
            m_timeBeforeFreeze = 1;
            m_waitForFreeze = true;
        }
        public override void ResetReward()
        {
            m_curRewardType = COLLECTIBLE_REWARD_TYPE.NOTHING;
        }
        /// <summary>
        /// Restores the FALL action as current without stopping the action being replaced.
        /// </summary>
        public void ResetActionCur()
        {
            m_actionCur = m_basePlayerAction;
        }

        public override void SetLife(int _life)
        {
            m_life = _life;
        }
        /// <summary>
        /// Damage applies only while alive and not invincible. Each accepted hit counts toward the
        /// world total, clears the combo, vibrates the pad and starts invincibility. The hurt sound
        /// and damage shader play only if the player survives the hit.
        /// </summary>
        public override void Hit(int _damage)
        {
            if (m_life > 0 && m_isInvincible == false)
            {
                TheWorld.IncTotalHits();
                m_timerCombo = 0;
                TheWorld.ResetCombo();
                m_wasHit = true;
                CLASS_GAMEPAD.m_gpad.StartVibrate(0.5f, 0.5f, 10);
                if (m_life > _damage)
                {
                    SFMAGame.AudioBank.PlaySound("PLAYERHIT", AudioEmitter);
                    SFMAGame.StartShaderTransition(TriggeredEffects.DAMAGE_1);
                }
                Invincible();
                base.Hit(_damage);
            }
        }
        public void Invincible()
        {
            m_isInvincible = true;
            m_invincibleTimer = TIMER_INVINCIBLE;
        }
        /// <summary>
        /// The flag set here makes ReInit end the statue focus instead of the normal post-reinit.
        /// </summary>
        public void KillStatue()
        {
            m_killedWithStatue = true;
            Kill();
        }
        /// <summary>
        /// Counts the death in the save. The chain awards only the highest tier passed (over 200,
        /// over 75, over 15 deaths); for example, death 80 awards the second tier. Life is then set
        /// to zero.
        /// </summary>
        public override void Kill()
        {
            SFMAGame.WorldSave.m_nbDeaths++;
            if (SFMAGame.WorldSave.m_nbDeaths > 200)
            {
                POOFGamerServices.AwardAchievement(Poof.TEXTS.ACHIEVEMENTS.ACH_DEATH_3);
            }
            else if (SFMAGame.WorldSave.m_nbDeaths > 75)
            {
                POOFGamerServices.AwardAchievement(Poof.TEXTS.ACHIEVEMENTS.ACH_DEATH_2);
            }
            else if (SFMAGame.WorldSave.m_nbDeaths > 15)
            {
                POOFGamerServices.AwardAchievement(Poof.TEXTS.ACHIEVEMENTS.ACH_DEATH_1);
            }

            m_life = 0;
        }
        /// <summary>
        /// Takes a Bonus from the pool for this type and pushes it on top. Its first trail target
        /// is the player's current position. The item is counted in the mission log, and any
        /// selected turret slots are unselected.
        /// </summary>
        public override void AddToQueue(COLLECTIBLE_REWARD_TYPE _collectibleType)
        {
            m_bonusStack.Push(m_bonuses[(int)(_collectibleType)].Get());
            m_bonusStack.Peek().UpdateNextPos(Position);
            GameMain.MissionManager.Log.NbItemsInQueue[(int)_collectibleType]++;
            m_world.CurrentZone.UnselectAllSlots();
            base.AddToQueue(_collectibleType);
        }

        /// <summary>
        /// Enemy contact is skipped while the HIT action plays. Collectibles, traps and triggers
        /// are still checked every time.
        /// </summary>
        protected override void CollideWithWorldObjects()
        {
            //Ennemies Only
            if (ActionCur.PlayerActionName != PLAYER_ACTION.HIT)
            {
                CollideWithEnemies();
            }
            CollideWithCollectibles();
            CollideWithTraps();
            CollideWithTriggers();
            
            base.CollideWithWorldObjects();
        }
        
        private void CollideWithTriggers()
        {

        }

        /// <summary>
        /// Only constructed LAVA turrets hurt the player, and the scan stops at the first overlap.
        /// m_hitDir is LEFT when the trap's left edge lies to the right of the player's.
        /// </summary>
        private void CollideWithTraps()
        {
            Rectangle hitRectPlayer = HitRectangle;
            Rectangle hitRectEnemy;
            List<ActorTrap> updatedTraps = TheWorld.CurrentZone.UpdatedTraps;

            bool dead = false;
            for (int i = 0; i < updatedTraps.Count && !dead; i++)
            {
                if (updatedTraps[i].IsConstructed() && updatedTraps[i].TypeTurret == TURRET_TYPE.LAVA)
                {
                    hitRectEnemy = updatedTraps[i].HitRectangle;

                    if (hitRectEnemy.Intersects(hitRectPlayer))
                    {
                        dead = true;
                        float dirX = hitRectEnemy.X - hitRectPlayer.X;
                        m_hitDir = dirX > 0 ? DIRECTION.LEFT : DIRECTION.RIGHT;
                    }
                }
            }

            if (dead)
            {
                // The trap hit counts toward the statistics only when not invincible, because Hit
                // ignores damage during invincibility.
                if (!m_isInvincible)
                    TheWorld.IncHitTrap();
                Hit(1);
            }
        }


        /// <summary>
        /// Pickups are allowed only while fewer than ten bonuses are carried. The first alive,
        /// collectible, unlocked item within 100 units is collected, and the method returns without
        /// checking the others.
        /// </summary>
        private void CollideWithCollectibles()
        {
            if (m_bonusStack.Count < 10)
            {
                float distanceCollision = 100;
                List<Collectible> updatedCollectibles = TheWorld.CurrentZone.ZoneCollectibles;
                for (int i = 0; i < updatedCollectibles.Count; i++)
                {
                    // Squared distances are compared to avoid a square root: the limit of 100
                    // becomes 10000.
                    if (updatedCollectibles[i].IsAlive && updatedCollectibles[i].IsCollectible() && updatedCollectibles[i].IsAlive && updatedCollectibles[i].IsUnlocked() &&
                        Vector2.DistanceSquared(updatedCollectibles[i].Position, m_position) <= distanceCollision * distanceCollision)
                    {
                        SFMAGame.AudioBank.PlaySound("PLAYERCOLLECTIBLE", AudioEmitter);
                        updatedCollectibles[i].CollRespOnFootCb(this, updatedCollectibles[i].PartCollisionRespOnFootIdx, updatedCollectibles[i].Position, -1, -1, this, -1);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Stomps or takes damage from enemies. A cheap distance test comes first, then rectangle
        /// overlap. The player stomps if its bottom is above the enemy's center, on the current
        /// frame or the previous one, or if the enemy is frozen; otherwise, contact is damage,
        /// except with a frozen enemy or during DROP_TURRET.
        /// </summary>
        private void CollideWithEnemies()
        {
            List<ActorEnemy> updatedEnemies = TheWorld.CurrentZone.UpdatedEnemies;
            // This frame's displacement moves the hit box back to where it was last frame, so a
            // fast fall whose current box has already sunk past the enemy's center can still count
            // as a stomp.
            Vector2 dir = m_position - m_previousPosition;
            Rectangle hitRectPrevPlayer = HitRectangle;
            hitRectPrevPlayer.X -= (int)(dir.X);
            hitRectPrevPlayer.Y -= (int)(dir.Y);
            Rectangle hitRectPlayer = HitRectangle;
            Rectangle hitRectEnemy;
            // The broad-phase radius is the larger side of each box, squared. For example, a 32 by
            // 32 player gives 1024 and a 64 by 48 enemy gives 4096, so contact is tested within
            // √5120 ≈ 71.6 units between centers.
            float widthEnemy, widthPlayer = hitRectPlayer.Height > hitRectPlayer.Width ? hitRectPlayer.Height : hitRectPlayer.Width;
            widthPlayer *= widthPlayer;
            float heightEnemy;
            Vector2 playerPosition = new Vector2(hitRectPlayer.Center.X, hitRectPlayer.Center.Y);
            Vector2 enemyPosition;
            bool dead = false;
            bool bounce = false;
            for (int i = 0; i < updatedEnemies.Count && !dead; i++)
            {
                hitRectEnemy = updatedEnemies[i].HitRectangle;
                heightEnemy = hitRectEnemy.Height > hitRectEnemy.Width ? hitRectEnemy.Height : hitRectEnemy.Width;
                heightEnemy *= heightEnemy;
                enemyPosition = new Vector2(hitRectEnemy.Center.X, hitRectEnemy.Center.Y);

                if (Vector2.DistanceSquared(playerPosition, enemyPosition) <= widthPlayer + heightEnemy)
                {
                    if (hitRectEnemy.Intersects(hitRectPlayer))
                    {
                        Vector2 enemyCollWorldPosition = Position;
                        if (CLASS_TOOLS.Ark_ToolsIntersectSegments((float)hitRectPlayer.Left, (float)hitRectPlayer.Right, (float)hitRectEnemy.Left, (float)hitRectEnemy.Right) || updatedEnemies[i].Frozen)
                        {
                            if (hitRectPlayer.Bottom < hitRectEnemy.Center.Y || updatedEnemies[i].Frozen || (hitRectPrevPlayer.Bottom < hitRectEnemy.Center.Y))
                            {
                                enemyCollWorldPosition += updatedEnemies[i].PartCollisionRespOnFootDec;
                                // An enemy hit recently is not stomped again unless it is frozen.
                                // Stomp force doubles during RODEO.
                                if (!updatedEnemies[i].HasBeenHitRecently() || updatedEnemies[i].Frozen)
                                {
                                    m_SoundRebond = 1;
                                    updatedEnemies[i].CollRespOnFootCb(this, updatedEnemies[i].PartCollisionRespOnFootIdx, enemyCollWorldPosition, -1, m_actionCur.PlayerActionName != PLAYER_ACTION.RODEO ? m_force : m_force * 2, updatedEnemies[i], -1);
                                    // Frozen enemies are landed on without a bounce.
                                    bounce = !updatedEnemies[i].Frozen;
                                    ReInitTimerCombo();
                                    if (updatedEnemies[i].IsBoss)
                                    {
                                        m_world.IncrementComboBoss();
                                    }
                                    // A kill queues sound 1 and is logged as a jump kill unless in
                                    // RODEO. A survivor queues sound 2 in RODEO or sound 3
                                    // otherwise.
                                    if (!updatedEnemies[i].IsAlive)
                                    {
                                        if (m_actionCur.PlayerActionName != PLAYER_ACTION.RODEO)
                                        {
                                            GameMain.MissionManager.Log.NbEnemiesKilledByTypeJump[updatedEnemies[i].EnemyIndex]++;
                                        }
                                        m_hasTouchedGound = false;
                                    }
                                    else
                                    {
                                        if (m_actionCur.PlayerActionName == PLAYER_ACTION.RODEO)
                                        {
                                            m_SoundRebond = 2;
                                        }
                                        else
                                            m_SoundRebond = 3;
                                    }
                                }
                            }
                            else if (!updatedEnemies[i].Frozen && m_actionCur.PlayerActionName != PLAYER_ACTION.DROP_TURRET)
                            {
                                dead = true;
                                float dirX = hitRectEnemy.X - hitRectPlayer.X;
                                m_hitDir = dirX > 0 ? DIRECTION.LEFT : DIRECTION.RIGHT;
                            }
                        } else if (!updatedEnemies[i].Frozen && m_actionCur.PlayerActionName != PLAYER_ACTION.DROP_TURRET)
                        {
                            dead = true;
                            float dirX = hitRectEnemy.X - hitRectPlayer.X;
                            m_hitDir = dirX > 0 ? DIRECTION.LEFT : DIRECTION.RIGHT;
                        }
                    }
                }

                // Once damage is taken, the loop stops, and the bounce is cancelled for that
                // enemy.
                if (dead)
                {
                    bounce = false;
                    if (!m_isInvincible)
                        TheWorld.IncHitEnemy();
                    Hit(1);
                }
                if (bounce)
                {
                    m_wasBumped = true;
                }

            }
        }


        protected override void CheckAllEvents(float _elapsed)
        {
            base.CheckAllEvents(_elapsed);
            // Read after the base checks so the cached name matches any action switch they made.
            m_playerActionCur = m_actionCur.GetPlayerActionName();
        }

        /// <summary>
        /// Per-frame order: input (unless GameMain.IgnoreNextInput is set), landing, turret slot,
        /// bonus trail and speed blend, combo, invincibility, delayed freeze and heart alert, then
        /// the base actor update.
        /// </summary>
        public override void Update(float _elapsed)
        {
            if (!GameMain.IgnoreNextInput)
            {
                GetInput();
            }

            UpdateCollisionWithGround();
            UpdateCurrentSlot(_elapsed);
            UpdateQueue(_elapsed);
            UpdateCombo(_elapsed);
            UpdateHit(_elapsed);
            UpdateFreeze(_elapsed);
            UpdateHurtSound();

            base.Update(_elapsed);
        }

        /// <summary>
        /// Starts the looping heart alert on reaching exactly one life and stops it as soon as life
        /// is anything else.
        /// </summary>
        private void UpdateHurtSound()
        {
            if (m_life == 1 && !m_soundHeartOn)
            {
                m_HeartIdxSound = SFMAGame.AudioBank.PlaySound("HEARTALERT", (AudioEmitter)null);
                m_soundHeartOn = true;
            }
            else if (m_life != 1 && m_soundHeartOn)
            {
                SFMAGame.AudioBank.StopSound(m_HeartIdxSound);
                m_soundHeartOn = false;
            }
            
        }

        private void UpdateFreeze(float _elapsed)
        {
            if (m_waitForFreeze)
            {
                m_timeBeforeFreeze -= _elapsed;
                if (m_timeBeforeFreeze <= 0)
                {
                    m_waitForFreeze = false;
                    m_world.CurrentZone.Freeze();
                }
            }
            
        }

        /// <summary>
        /// Acts on the frame the player lands. A landing sound plays if the last airborne Y
        /// velocity exceeded 1000, and a dust particle spawns 45 units below the position. Airborne
        /// frames keep recording the Y velocity.
        /// </summary>
        private void UpdateCollisionWithGround()
        {
            if (!m_wasOnGround && IsOnGround)
            {
                if (m_veloBeforeGround > 1000)
                {
                    SFMAGame.AudioBank.PlaySound("PLAYERGROUND", AudioEmitter);
                }
                m_veloBeforeGround = 0;
                SFMAGame.s_partLocal.Ark_PartStartGenerator(88, m_position.X, m_position.Y + 45);
            }
            else
            {
                m_veloBeforeGround = Velocity.Y;
            }
            m_wasOnGround = IsOnGround;
        }

        /// <summary>
        /// ACTION2 (X) selects the top carried bonus. ACTION (B), only with the poo upgrade, selects poo.
        /// Either works only while carrying something and nothing is selected yet. The early return
        /// keeps both from applying on one frame.
        /// </summary>
        private void GetInput()
        {
            // Each button entry is tested on bit 0; either of the two X entries or either of the
            // two B entries counts.
            bool oldActionRewardRequested = (((int)CLASS_GAMEPAD.m_gpad.m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_PC_X_1] & 1) != 0 || ((int)CLASS_GAMEPAD.m_gpad.m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_PC_X_2] & 1) != 0);
            bool actionRewardRequested = (((int)CLASS_GAMEPAD.m_gpad.m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_PC_B_1] & 1) != 0 || ((int)CLASS_GAMEPAD.m_gpad.m_gpadButtons[(int)GAMEPAD_BUTTONS.GPAD_PC_B_2] & 1) != 0);

            actionRewardRequested = actionRewardRequested && GameMain.ProgressionUpgradesData.m_upgradePoo;
            //Change Reward
            if (m_bonusStack.Count > 0)
            {
                if (oldActionRewardRequested && m_curRewardType == COLLECTIBLE_REWARD_TYPE.NOTHING)
                {
                    Bonus tmpBonus = m_bonusStack.Peek();
                    m_curRewardType = tmpBonus.RewardType;
                    return;
                }
            }

            //Drop Reward Locally or remove it
            if (m_bonusStack.Count > 0)
            {
                if (actionRewardRequested && m_curRewardType == COLLECTIBLE_REWARD_TYPE.NOTHING)
                {
                    m_curRewardType = COLLECTIBLE_REWARD_TYPE.SHIT;
                }
            }
        }

        private void UpdateCurrentSlot(float _elapsed)
        {
            // Slot search runs only when the top bonus lies in the enum range STOP_TIME through
            // ROLL. It looks within 300 units of a point at the player's X and hit-box top.
            if (CurrentBonus >= COLLECTIBLE_REWARD_TYPE.STOP_TIME && CurrentBonus <= COLLECTIBLE_REWARD_TYPE.ROLL)
            {
                Zone.FindAvailableSlotInRange(new Vector2(m_position.X, HitRectangle.Top), 300, this, ref m_curSlot); 
            }
        }

        public override void DropTurret(COLLECTIBLE_REWARD_TYPE _reward)
        {
            // The turret spawns 128 units above the slot position; CanDropTurret reports whether a
            // slot is set.
            TheWorld.CurrentZone.SpawnTurret(_reward, new Vector2(m_curSlot.Position.X, m_curSlot.Position.Y - 128), m_curSlot);
        }

        public void StopActionCur()
        {
            m_actionCur.Stop();
        }

        /// <summary>
        /// Does nothing with an empty stack. Statistics and achievements use the selected reward
        /// type. Each type uses over 200, over 75 and over 15 uses to pick one tier, except that
        /// over 200 ROLL uses awards all three tiers. Afterwards, the top Bonus is popped and
        /// returned to its pool.
        /// </summary>
        public override void UseItem()
        {
            if (m_bonusStack.Count > 0)
            {
                GameMain.MissionManager.Log.NbItemsUsedLocally[(int)m_curRewardType]++;
                GameMain.MissionManager.Log.NbItemsUsedGlobally[(int)m_curRewardType]++;
                GameMain.MissionManager.Log.NbItemsInQueue[(int)m_curRewardType]--;
                SFMAGame.WorldSave.m_nbUseItems[(int)m_curRewardType]++;
                switch (m_curRewardType)
                {
                    case COLLECTIBLE_REWARD_TYPE.BOMB:
                        if (SFMAGame.WorldSave.m_nbUseItems[(int)m_curRewardType] > 200)
                        {
                            POOFGamerServices.AwardAchievement(Poof.TEXTS.ACHIEVEMENTS.ACH_USE_TNT_3);
                        }
                        else if (SFMAGame.WorldSave.m_nbUseItems[(int)m_curRewardType] > 75)
                        {
                            POOFGamerServices.AwardAchievement(Poof.TEXTS.ACHIEVEMENTS.ACH_USE_TNT_2);
                        }
                        else if (SFMAGame.WorldSave.m_nbUseItems[(int)m_curRewardType] > 15)
                        {
                            POOFGamerServices.AwardAchievement(Poof.TEXTS.ACHIEVEMENTS.ACH_USE_TNT_1);
                        }
                        break;
                    case COLLECTIBLE_REWARD_TYPE.FIRE:
                        if (SFMAGame.WorldSave.m_nbUseItems[(int)m_curRewardType] > 200)
                        {
                            POOFGamerServices.AwardAchievement(Poof.TEXTS.ACHIEVEMENTS.ACH_USE_KNIFE_3);
                        }
                        else if (SFMAGame.WorldSave.m_nbUseItems[(int)m_curRewardType] > 75)
                        {
                            POOFGamerServices.AwardAchievement(Poof.TEXTS.ACHIEVEMENTS.ACH_USE_KNIFE_2);
                        }
                        else if (SFMAGame.WorldSave.m_nbUseItems[(int)m_curRewardType] > 15)
                        {
                            POOFGamerServices.AwardAchievement(Poof.TEXTS.ACHIEVEMENTS.ACH_USE_KNIFE_1);
                        }
                        break;
                    case COLLECTIBLE_REWARD_TYPE.ICE:
                        if (SFMAGame.WorldSave.m_nbUseItems[(int)m_curRewardType] > 200)
                        {
                            POOFGamerServices.AwardAchievement(Poof.TEXTS.ACHIEVEMENTS.ACH_USE_FREEZE_3);
                        }
                        else if (SFMAGame.WorldSave.m_nbUseItems[(int)m_curRewardType] > 75)
                        {
                            POOFGamerServices.AwardAchievement(Poof.TEXTS.ACHIEVEMENTS.ACH_USE_FREEZE_2);
                        }
                        else if (SFMAGame.WorldSave.m_nbUseItems[(int)m_curRewardType] > 15)
                        {
                            POOFGamerServices.AwardAchievement(Poof.TEXTS.ACHIEVEMENTS.ACH_USE_FREEZE_1);
                        }
                        break;
                    case COLLECTIBLE_REWARD_TYPE.STOP_TIME:
                        if (SFMAGame.WorldSave.m_nbUseItems[(int)m_curRewardType] > 200)
                        {
                            POOFGamerServices.AwardAchievement(Poof.TEXTS.ACHIEVEMENTS.ACH_USE_LIGHNING_3);
                        }
                        else if (SFMAGame.WorldSave.m_nbUseItems[(int)m_curRewardType] > 75)
                        {
                            POOFGamerServices.AwardAchievement(Poof.TEXTS.ACHIEVEMENTS.ACH_USE_LIGHNING_2);
                        }
                        else if (SFMAGame.WorldSave.m_nbUseItems[(int)m_curRewardType] > 15)
                        {
                            POOFGamerServices.AwardAchievement(Poof.TEXTS.ACHIEVEMENTS.ACH_USE_LIGHNING_1);
                        }
                        break;
                    case COLLECTIBLE_REWARD_TYPE.TELEPORTATION:
                        if (SFMAGame.WorldSave.m_nbUseItems[(int)m_curRewardType] > 200)
                        {
                            POOFGamerServices.AwardAchievement(Poof.TEXTS.ACHIEVEMENTS.ACH_USE_ARROW_3);
                        }
                        else if (SFMAGame.WorldSave.m_nbUseItems[(int)m_curRewardType] > 75)
                        {
                            POOFGamerServices.AwardAchievement(Poof.TEXTS.ACHIEVEMENTS.ACH_USE_ARROW_2);
                        }
                        else if (SFMAGame.WorldSave.m_nbUseItems[(int)m_curRewardType] > 15)
                        {
                            POOFGamerServices.AwardAchievement(Poof.TEXTS.ACHIEVEMENTS.ACH_USE_ARROW_1);
                        }
                        break; 
                    case COLLECTIBLE_REWARD_TYPE.ROLL:
                        if (SFMAGame.WorldSave.m_nbUseItems[(int)m_curRewardType] > 200)
                        {
                            POOFGamerServices.AwardAchievement(Poof.TEXTS.ACHIEVEMENTS.ACH_USE_SAW_3);
                            POOFGamerServices.AwardAchievement(Poof.TEXTS.ACHIEVEMENTS.ACH_USE_SAW_2);
                            POOFGamerServices.AwardAchievement(Poof.TEXTS.ACHIEVEMENTS.ACH_USE_SAW_1);
                        }
                        else if (SFMAGame.WorldSave.m_nbUseItems[(int)m_curRewardType] > 75)
                        {
                            POOFGamerServices.AwardAchievement(Poof.TEXTS.ACHIEVEMENTS.ACH_USE_SAW_2);
                        }
                        else if (SFMAGame.WorldSave.m_nbUseItems[(int)m_curRewardType] > 15)
                        {
                            POOFGamerServices.AwardAchievement(Poof.TEXTS.ACHIEVEMENTS.ACH_USE_SAW_1);
                        }
                        break;
                    
                    case COLLECTIBLE_REWARD_TYPE.LIFE:
                        if (SFMAGame.WorldSave.m_nbUseItems[(int)m_curRewardType] > 200)
                        {
                            POOFGamerServices.AwardAchievement(Poof.TEXTS.ACHIEVEMENTS.ACH_USE_LIFE_3);
                        }
                        else if (SFMAGame.WorldSave.m_nbUseItems[(int)m_curRewardType] > 75)
                        {
                            POOFGamerServices.AwardAchievement(Poof.TEXTS.ACHIEVEMENTS.ACH_USE_LIFE_2);
                        }
                        else if (SFMAGame.WorldSave.m_nbUseItems[(int)m_curRewardType] > 15)
                        {
                            POOFGamerServices.AwardAchievement(Poof.TEXTS.ACHIEVEMENTS.ACH_USE_LIFE_1);
                        }
                        SFMAGame.AudioBank.PlaySound("PLAYERENERGY", AudioEmitter);
                        break;
                    case COLLECTIBLE_REWARD_TYPE.SHIT:
                        if (SFMAGame.WorldSave.m_nbUseItems[(int)m_curRewardType] > 200)
                        {
                            POOFGamerServices.AwardAchievement(Poof.TEXTS.ACHIEVEMENTS.ACH_USE_POO_3);
                        }
                        else if (SFMAGame.WorldSave.m_nbUseItems[(int)m_curRewardType] > 75)
                        {
                            POOFGamerServices.AwardAchievement(Poof.TEXTS.ACHIEVEMENTS.ACH_USE_POO_2);
                        }
                        else if (SFMAGame.WorldSave.m_nbUseItems[(int)m_curRewardType] > 15)
                        {
                            POOFGamerServices.AwardAchievement(Poof.TEXTS.ACHIEVEMENTS.ACH_USE_POO_1);
                        }
                        // Using poo also unselects every turret slot in the zone.
                        Zone.UnselectAllSlots();
                        break;
                }

                if (m_curRewardType == COLLECTIBLE_REWARD_TYPE.SHIT)
                {
                    World.AchievementsManager.AwardXP(Poof.GAME.Progression.XP_SOURCE.POO, 1);
                }
                else
                {
                    World.AchievementsManager.AwardXP(Poof.GAME.Progression.XP_SOURCE.ITEM, 1);
                }

                Bonus tmpItem = m_bonusStack.Pop();
                m_curRewardType = tmpItem.RewardType;
                m_bonuses[(int)(tmpItem.RewardType)].Free(tmpItem);
            }
        }

        /// <summary>
        /// Each frame, the newest position is pushed and the oldest removed, keeping the ring
        /// length fixed. The speed factor is blended toward the global one, and each carried bonus
        /// is aimed at an older sample.
        /// </summary>
        private void UpdateQueue(float _elapsed)
        {
            m_timerEnqueuePosition -= _elapsed;
            m_positionsQueue.Enqueue(m_position);
            m_positionsQueue.Dequeue();

            //Slow System
            if (m_speedFactorCur != SFMAGame.SpeedFactor)
            {
                // A new or changed target restarts a 600-step blend from the current value. For
                // example, going from 1 to 0.5 adds -0.5 / 600 ≈ -0.00083 per frame, then snaps to
                // 0.5 when the count runs out.
                if (!m_transitionStarted || m_transitionDestination != SFMAGame.SpeedFactor)
                {
                    m_transitionDestination = SFMAGame.SpeedFactor;
                    m_timerTransitionChangeVel = 10 * 60;
                    m_transitionStarted = true;
                    m_transitionInc = (SFMAGame.SpeedFactor - m_speedFactorCur) / m_timerTransitionChangeVel;
                }
                else if (m_transitionStarted)
                {
                    m_timerTransitionChangeVel--;
                    if (m_timerTransitionChangeVel <= 0)
                    {
                        m_transitionStarted = false;
                        m_speedFactorCur = m_transitionDestination;
                    }
                    else
                    {
                        m_speedFactorCur += m_transitionInc;
                    }
                }
            }

            int i = 1;
            float speedFactor = 1/ m_speedFactorCur;
            // Stack enumeration runs from the top, so the newest bonus follows closest. At speed
            // 1, bonus i follows the sample 7 × i frames back; at a speed factor of 0.5, the gap
            // doubles to 14 × i frames.
            foreach (Bonus item in m_bonusStack)
            {
                int index = m_positionsQueue.Count - 1 - (int)(i * 7 * speedFactor);
                Vector2 position = m_positionsQueue[index];

                item.UpdateNextPos(position);
                item.Update(_elapsed); 
                i++;   
            }
        }

        /// <summary>
        /// Any ground or slope contact marks the ground as touched. Combo time uses the global
        /// frame time, not _elapsed. Once both timers run out, the combo and its logged duration
        /// reset on every frame until it is refilled.
        /// </summary>
        private void UpdateCombo(float _elapsed)
        {
            if (IsOnGround || IsOnDiag)
            {
                m_hasTouchedGound = true;
            }

            m_timerComboLeaving -= SFMAGame.FrameElapsedTime;
            if (m_timerComboLeaving < 0)
            {
                m_timerCombo -= SFMAGame.FrameElapsedTime;
            }
            if (m_timerCombo <= 0)
            {
                GameMain.MissionManager.Log.TimeCombo = 0;
                TheWorld.ResetCombo();
                m_hasTouchedGound = false;
            }
            else
            {
                GameMain.MissionManager.Log.TimeCombo += SFMAGame.FrameElapsedTime;
            }
            
            // Tiers: combo over 10, 7 to 10, and 4 to 6 each get their own particle generator. The
            // != checks mean a generator starts, with a camera shake, only when the tier changes.
            // At 3 or less, the generator is killed and the index becomes -1.
            if (TheWorld.Combo > 10 &&  m_genComboIdx != 71)
            {

                if (m_genCombo != null)
                {
                    if (m_genCombo.m_genHandler == m_genComboIdx)
                    {
                        m_genCombo.Ark_GenKill();
                    }

                    m_genCombo = null;
                }
                SFMAGame.Camera.SetEftShake(3f, 20, 20, 2f);
                m_genComboIdx = 71;
                m_genCombo = SFMAGame.s_partLocal.Ark_PartStartGenerator(m_genComboIdx, m_position.X, m_position.Y);
            }
            else if (TheWorld.Combo > 6 && TheWorld.Combo <= 10 && m_genComboIdx != 70)
            {
                if (m_genCombo != null)
                {
                    if (m_genCombo.m_genHandler == m_genComboIdx)
                    {
                        m_genCombo.Ark_GenKill();
                    }

                    m_genCombo = null;
                }
                SFMAGame.Camera.SetEftShake(3f, 20, 20, 2f);

                m_genComboIdx = 70;
                m_genCombo = SFMAGame.s_partLocal.Ark_PartStartGenerator(m_genComboIdx, m_position.X, m_position.Y);
            }
            else if (TheWorld.Combo > 3 && TheWorld.Combo <= 6 && m_genComboIdx != 69)
            {
                if (m_genCombo != null)
                {
                    if (m_genCombo.m_genHandler == m_genComboIdx)
                    {
                        m_genCombo.Ark_GenKill();
                    }

                    m_genCombo = null;
                }
                SFMAGame.Camera.SetEftShake(3f, 20, 20, 2f);

                m_genComboIdx = 69;
                m_genCombo = SFMAGame.s_partLocal.Ark_PartStartGenerator(m_genComboIdx, m_position.X, m_position.Y);
            }
            else if (TheWorld.Combo <= 3)
            {
                if (m_genCombo != null)
                {
                    if (m_genCombo.m_genHandler == m_genComboIdx)
                    {
                        m_genCombo.Ark_GenKill();
                    }

                    m_genCombo = null;
                }
                m_genComboIdx = -1;
            }

            // The live combo generator follows the player every frame.
            if (m_genCombo != null)
            { 
                m_genCombo.Ark_GenSetCoordXY(m_position.X, m_position.Y);
            }

            // Above combo 2, a pending bounce sound is replaced by a combo sound. Combos 3 to 14
            // use combo + 1; for example, combo 5 gives code 6, which plays PLAYERCOMBO2. Above
            // 14, codes 9 and 10 alternate.
            if (TheWorld.Combo > 2)
            {
                if (m_SoundRebond > 0)
                {
                    if (TheWorld.Combo > 14)
                    {
                        m_SoundSwitchCombo = 1 - m_SoundSwitchCombo;
                        m_SoundRebond = 9 + m_SoundSwitchCombo;
                    }
                    else
                    {
                        m_SoundRebond = TheWorld.Combo + 1;
                        m_SoundSwitchCombo = 0;
                    }
                }
            }

            switch (m_SoundRebond)
            { 
                case 1:  SFMAGame.AudioBank.PlaySound("ENEMYDIE", AudioEmitter); break;
                case 2:  SFMAGame.AudioBank.PlaySound("PLAYERHITRODEO", AudioEmitter); break;
                case 3:  SFMAGame.AudioBank.PlaySound("PET", AudioEmitter); break;
                case 4:  SFMAGame.AudioBank.PlaySound("PLAYERCOMBO1", AudioEmitter); break;
                case 5:  SFMAGame.AudioBank.PlaySound("PLAYERCOMBO1", AudioEmitter); break;
                case 6:  SFMAGame.AudioBank.PlaySound("PLAYERCOMBO2", AudioEmitter); break;
                case 7:  SFMAGame.AudioBank.PlaySound("PLAYERCOMBO2", AudioEmitter); break;
                case 8:  SFMAGame.AudioBank.PlaySound("PLAYERCOMBO3", AudioEmitter); break;
                case 9:  SFMAGame.AudioBank.PlaySound("PLAYERCOMBO3", AudioEmitter); break;
                case 10: SFMAGame.AudioBank.PlaySound("PLAYERCOMBO4", AudioEmitter); break;
                case 11: SFMAGame.AudioBank.PlaySound("PLAYERCOMBO4", AudioEmitter); break;
                case 12: SFMAGame.AudioBank.PlaySound("PLAYERCOMBO5", AudioEmitter); break;
                case 13: SFMAGame.AudioBank.PlaySound("PLAYERCOMBO5", AudioEmitter); break;
                case 14: SFMAGame.AudioBank.PlaySound("PLAYERCOMBO6", AudioEmitter); break;
                case 15: SFMAGame.AudioBank.PlaySound("PLAYERCOMBO6", AudioEmitter); break;
                default: break;
            }
            // Cleared after playing, so each queued bounce sounds once.
            m_SoundRebond = 0;
        }

        /// <summary>
        /// The flag is cleared on the first update after the timer has run down to zero or below.
        /// </summary>
        private void UpdateHit(float _elapsed)
        {
            if (m_invincibleTimer > 0.0f)
            {
                m_invincibleTimer -= _elapsed;
            }
            else
            {
                m_isInvincible = false;
            }
        }

        public override void Draw(float _elapsed)
        {
            // Carried bonuses are drawn before the base drawing.
            foreach (Bonus item in m_bonusStack)
            {
                item.Draw(_elapsed);
            }
            base.Draw(_elapsed);
        }
	}
}
