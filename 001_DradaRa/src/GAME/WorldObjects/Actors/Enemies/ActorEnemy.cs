/*
 * Runs one pooled enemy actor from its load parameters through spawn, movement along a zone path,
 * damage, slow and freeze, and death. The constructor builds a prototype from ENEMY_LOAD;
 * Duplicate copies that prototype into an empty instance, ReInit resets a used one, and Spawn
 * places it on a path and starts its shot generators. Each frame Update advances the path, runs
 * the slow and freeze timer, places the off-screen warning arrow and the life bar, and Draw queues
 * those HUD sprites for z-sorting. Hit, the collision callbacks and Kill share the life bar timer,
 * the target generator and the slow and freeze flags, and record kill statistics. Only Duplicate
 * creates m_targetters, so Target, Kill, Update and Draw need an instance that went through
 * Duplicate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Poof.GAME.Progression;
using DradaRa.GAME.ZONE;
using RalteRel.LowLevel;
using DradaRa.GAME.WorldObjects;
using DradaRa.GAME.WorldObjects.Actors;
using DradaRa.GAME.WorldObjects.Actors.Actions;
using GameLibrary.LowLevel;
using GameLibrary.Helper;
using DradaRa.GAME.WORLD;
using DradaRa.GAME.WorldObjects.Actors.Traps;
using HELLYEAH_Shared;
using Microsoft.Xna.Framework.Input;

namespace DradaRa.GAME.WorldObjects.Actors.Enemies
{
	public class ActorEnemy : Actor, IArkPoolObject
	{

		// - Consts
		private const float TIMER_BEFORE_FADEOUT = 1.0f;
		/// <summary>
		/// The life bar starts fading once its timer drops below this. The kill callback also uses
		/// it as the vibration length and the speed-factor offset.
		/// </summary>
		private const float TIMER_START_FADEOUT = 0.2f;

		/// <summary>
		/// Life from the load params before scaling. Spawn multiplies it by
		/// GameMain.EnemiesLifeCoef and truncates: 10 with a coefficient of 1.25 gives 12.
		/// </summary>
		private int m_baseMaxLife;

		// - Attributes

		public int EnemyIndex
		{
			get
			{
				// Also the index into NbEnemiesKilledByType when the enemy dies.
				return m_idxReference;
			}
		}
		/// <summary>
		/// SetHitTimer sets this to 0.3 and Update lowers it by the frame time; while it is
		/// positive the sprite shakes and HasBeenHitRecently returns true.
		/// </summary>
		private float m_timerLastHit = 0;
		private int m_idxReference;
		/// <summary>
		/// Slot given by UpdateIdx and handed to AddEnemyToKillList on death, so it must be kept
		/// current while the enemy lives.
		/// </summary>
		private int m_updatedIdx;
		protected CLASS_EFT_SHD_FLASH m_effectShader = null;
		/// <summary>
		/// Set when the load params mark the shot as homing, and copied by Duplicate.
		/// </summary>
		private bool m_hasTarget = false;
		protected int m_rewardValue = 0;
		/// <summary>
		/// Index into Zone.Paths; every path call on this enemy goes through it.
		/// </summary>
		private int m_path;
		/// <summary>
		/// Position before this frame's path step, compared with the new X to choose the facing
		/// direction.
		/// </summary>
		private Vector2 m_previousPos = Vector2.Zero;
		/// <summary>
		/// Copied from the load params and returned by EatsShit.
		/// </summary>
		private bool m_eatShit = false;

		// Callback
		protected CLASS_GEN.TYPE_GEN_CALLBACK m_startComboPartCb;

		//Targetting
		protected List<DradaRa.GAME.WorldObjects.Actors.Traps.ActorTrap> m_targetters = null;
		/// <summary>
		/// Drawn and processed only while at least one trap targets this enemy.
		/// </summary>
		private CLASS_SPR m_sprTarget = null;
		/// <summary>
		/// Generator that Hit(int, int) starts once. HideLifeBar, Kill and ReInit kill it and clear
		/// the reference.
		/// </summary>
		private CLASS_GEN m_genTarget = null;

		// Life Bar
		private CLASS_SPR m_sprLifeGaugeEmpty = null;
		/// <summary>
		/// Its scissor shows the fraction life / max life, drawn over or under the empty gauge by z
		/// value.
		/// </summary>
		private CLASS_SPR m_sprLifeGaugeFull = null;
		/// <summary>
		/// Above zero the life bar is updated and drawn; Hit sets it and UpdateLifeBar counts it
		/// down.
		/// </summary>
		private float m_timerLifeBar = 0f;

		// Speed Factor
		private bool m_slowed = false;
		/// <summary>
		/// Shared by slow and freeze. UpdateSlow ends both when it reaches zero and sets the path
		/// speed back to 1.
		/// </summary>
		private float m_timerSlowed = 0f;
		/// <summary>
		/// Generator started by Slow and reused while the slow lasts; it is killed only if its
		/// handler is still 91.
		/// </summary>
		private CLASS_GEN m_genSlowed = null;

		// Freeze
		public bool Frozen { get { return m_frozen; } }
		/// <summary>
		/// While set, the sprite is hidden, the frozen block is drawn instead, and any hit takes
		/// all remaining life.
		/// </summary>
		private bool m_frozen = false;
		private CLASS_SPR m_sprFrozen = null;

		// Vendor
		public int RewardValue { get { return m_rewardValue; } }

		// Particle Sound Callback
		protected CLASS_GEN.TYPE_GEN_CALLBACK m_partShotSoundCallback = null;

		// Warning
		private CLASS_SPR m_sprWarning = null;
		/// <summary>
		/// Set only when the foot collision response is TAKE_COLLISION.
		/// </summary>
		private bool m_isBoss = false;
		public bool IsBoss { get { return m_isBoss; } }
		/// <summary>
		/// Where the warning arrow sits on the screen edge. Vector2.Zero means no arrow; Update
		/// resets it every frame.
		/// </summary>
		private Vector2 m_intersecWarning = Vector2.Zero;

		/// <summary>
		/// Creates an empty instance to be copied over later
		/// </summary>
		public ActorEnemy()
		{
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public ActorEnemy(ENEMY_LOAD _loadParam, ContentManager _content,
							SpriteBatch _spriteBatch, DradaRa.GAME.ZONE.Zone _zone, int _idxRef)
							: base(_loadParam.m_sprite, _content, _spriteBatch, _zone)
		{
			// Initialize params
			m_idxReference = _idxRef;
			// Initialize creates m_effectShader, so it has to run before the shader is added to
			// the base sprite.
			Initialize(_loadParam);
			m_baseSprite.AddEffect(m_effectShader);

			// The HUD sprites load from the game's HUD content manager, not from the content
			// manager passed in.
			LoadAdditionalSprites(GameMain.Singleton.HudContent, _spriteBatch);

			// Setup Collision
			m_collision = new CLASS_COL(m_position, 32, 32, Displacement.MOVING);
			SetNewCollision();

			// Assigned to every combo generator that CollActorRespKillMeCb starts, so StartComboCb
			// handles those particles.
			m_startComboPartCb = new CLASS_GEN.TYPE_GEN_CALLBACK(StartComboCb);
		}

		/// <summary>
		/// Releases the generators, the flash effect, the HUD sprites and the callbacks, then lets
		/// the base class dispose the rest.
		/// </summary>
		public override void Dispose()
		{
			if (m_genSlowed != null)
			{
				m_genSlowed.Dispose();
			}
			m_genSlowed = null;
			m_sprTarget.Dispose();
			m_sprTarget = null;
			if (m_genTarget != null)
			{
				m_genTarget.Dispose();
				m_genTarget = null;
			}
			if (m_effectShader != null)
			{
				m_effectShader.Dispose();
				m_effectShader = null;
			}
			m_sprWarning.Dispose();
			m_sprWarning = null;
			m_sprFrozen.Dispose();
			m_sprFrozen = null;
			m_sprLifeGaugeEmpty.Dispose();
			m_sprLifeGaugeEmpty = null;
			m_sprLifeGaugeFull.Dispose();
			m_sprLifeGaugeFull = null;
			// m_targetters is null on an instance built only by the constructor, since Duplicate
			// creates it.
			if (m_targetters != null)
			{
				m_targetters.Clear();
				m_targetters = null;
			}
			m_startComboPartCb = null;
			m_partShotSoundCallback = null;
			base.Dispose();
		}

		private void LoadAdditionalSprites(ContentManager _content, SpriteBatch _spriteBatch)
		{
			// Target
			m_sprTarget = new CLASS_SPR("GAME/HUD/IngameHud/EnemiesHud/Target", _content, _spriteBatch);
			// Life Bar Sprites
			m_sprLifeGaugeEmpty = new CLASS_SPR("GAME/HUD/IngameHud/EnemiesHud/EmptyLifeGauge", _content, _spriteBatch);
			m_sprLifeGaugeFull = new CLASS_SPR("GAME/HUD/IngameHud/EnemiesHud/FullLifeGauge", _content, _spriteBatch);
			m_sprLifeGaugeFull.m_sprZ = 150;
			m_sprLifeGaugeFull.m_sprShaderGlobalOn = false;
			m_sprLifeGaugeFull.AddEffect(new CLASS_EFT_FADE(m_sprLifeGaugeFull));
			// Alpha 0 hides the gauge at first. Hit shows the bar only when the empty gauge's
			// alpha is still 0.
			m_sprLifeGaugeFull.m_sprRGBA = new Color((float)m_sprLifeGaugeFull.m_sprRGBA.R, (float)m_sprLifeGaugeFull.m_sprRGBA.G,
													(float)m_sprLifeGaugeFull.m_sprRGBA.B, 0);
            // The scissor trims the full gauge from left to right; Ark_SprAdjustEffectScissor
            // later sets how much of it shows.
            m_sprLifeGaugeFull.Ark_SprSetEffectScissor(SCISSOR_TYPE.LEFT_TO_RIGHT, 35, 153, 0, (int)m_sprLifeGaugeFull.m_texHeight);
			m_sprLifeGaugeEmpty.m_sprZ = 151;
			m_sprLifeGaugeEmpty.m_sprShaderGlobalOn = false;
            m_sprLifeGaugeEmpty.m_sprEftScissorOn = true;
			m_sprLifeGaugeEmpty.AddEffect(new CLASS_EFT_FADE(m_sprLifeGaugeEmpty));
			m_sprLifeGaugeEmpty.m_sprRGBA = new Color((float)m_sprLifeGaugeEmpty.m_sprRGBA.R, (float)m_sprLifeGaugeEmpty.m_sprRGBA.G, 
													(float)m_sprLifeGaugeEmpty.m_sprRGBA.B, 0);
																
			// UpdateLifeBar computes this fraction again each frame, with floats, while the bar is
			// up.
			m_sprLifeGaugeFull.Ark_SprAdjustEffectScissor(m_life / m_maxLife);

			// Frozen Sprite
			m_sprFrozen = new CLASS_SPR("GAME/HUD/IngameHud/EnemiesHud/FrozenBlock", _content, _spriteBatch);
			m_sprFrozen.m_sprZ = 5;

			// Warning Sprite
			m_sprWarning = new CLASS_SPR("GAME/HUD/IngameHud/EnemiesHud/ArrowWarning", _content, _spriteBatch);
			m_sprWarning.m_sprZ = 10;
			// The warning arrow is placed in screen coordinates by UpdateWarningIntersection, so
			// the camera is not applied to it.
			m_sprWarning.m_sprCameraOn = false;
			m_sprWarning.m_sprShaderGlobalOn = false;
		}

		/// <summary>
		/// Initialize the enemy with the given load params
		/// </summary>
		/// <param name="_loadParam">The load ENEMY_LOAD that contains the params to initialize this enemy with</param>
		private void Initialize(ENEMY_LOAD _loadParam)
		{
			// Init Common Params from given
			m_updateSprite = false;
			// Sprite rotation follows the gravity angle offset by 90 degrees.
			m_rotation = _loadParam.m_gravityAngle + 90;
			m_Z = _loadParam.m_Z;
			SetSpriteParams();
			m_moveSpeed = _loadParam.m_moveSpeed;
			m_force = _loadParam.m_force;

			m_eatShit = _loadParam.m_eatShit;

			// Life
			m_life = _loadParam.m_life;
			m_maxLife = m_life;
			m_baseMaxLife = m_maxLife;

			// Gravity
			m_gravityVector.X = (float)Math.Cos(MathHelper.ToRadians((float)_loadParam.m_gravityAngle)) *
								_loadParam.m_gravityForce * m_gravityAcceleration;
			m_gravityVector.Y = -(float)Math.Sin(MathHelper.ToRadians((float)_loadParam.m_gravityAngle)) *
								_loadParam.m_gravityForce * m_gravityAcceleration;

			// Particles Death Generation
			m_partDeathIdx = _loadParam.m_partDeath;
			m_partDeathDecX = _loadParam.m_partDeathDecX;
			m_partDeathDecY = _loadParam.m_partDeathDecY;

			// Gravity Direction
			switch (_loadParam.m_gravityAngle)
			{
				// Only exact right angles map to a direction; 45 degrees, for example, falls to
				// NONE.
				case 0:
					m_gravityDirection = GravityDirection.RIGHT;
					break;
				case 90:
					m_gravityDirection = GravityDirection.UP;
					break;
				case 180:
					m_gravityDirection = GravityDirection.LEFT;
					break;
				case 270:
					m_gravityDirection = GravityDirection.DOWN;
					break;
				default:
					m_gravityDirection = GravityDirection.NONE;
					break;
			}
			// Zero gravity force gives NONE whatever the angle.
			if (_loadParam.m_gravityForce == 0)
			{
				m_gravityDirection = GravityDirection.NONE;
			}

			// Action Params
			m_actionRange = _loadParam.m_actionRange;

			// Effects
			m_effectShader = new CLASS_EFT_SHD_FLASH(null);
			m_effectShader.SetShdFlash(20, 0.5f);

			// Flip
			m_isFlipping = _loadParam.m_isFlipping;

			// Particle Shots
			m_partShotsIdx.Add(_loadParam.m_partShot);
			// One shot index and one offset per enemy. Duplicate later turns each index above -1
			// into an empty generator slot.
			m_partShotsDec.Add(new Vector2(_loadParam.m_partShotDecX, _loadParam.m_partShotDecY));
			if (_loadParam.m_partShotIsHoming)
			{
				m_hasTarget = true;
			}

			// Reward
			m_rewardValue = _loadParam.m_rewardValue;

			// Rotation
			if (_loadParam.m_rotationSpeed != 0f)
			{
				// The rotation effect is added only for a nonzero speed, and the same test is used
				// for the action sprites below.
				m_sprite.AddEffect(new GameLibrary.LowLevel.CLASS_EFT_ROTATION(m_sprite, _loadParam.m_rotationSpeed));
				m_sprite.StartEffect(EFFECT_TYPE.ROTATION);
			}

			// Actions
			for (int i = 0; i < _loadParam.m_actions.Count; i++)
			{
				switch (_loadParam.m_actions[i])
				{
					case ENEMY_ACTION.WALK:
						m_actionList.Add(new ActionWalk(_loadParam.m_actionsPriority[i],
														_loadParam.m_actionsPartDeco[i],
														new Vector2(_loadParam.m_actionsPartDecoDecX[i],
																	_loadParam.m_actionsPartDecoDecY[i]), this));
						break;
					case ENEMY_ACTION.FLY:
						m_actionList.Add(new ActionFly(_loadParam.m_actionsPriority[i],
														_loadParam.m_actionsPartDeco[i],
														new Vector2(_loadParam.m_actionsPartDecoDecX[i],
																	_loadParam.m_actionsPartDecoDecY[i]), this));
						break;
						
					default:
						continue;

				}
				// Reads the action just added; any value other than WALK or FLY adds nothing and
				// skips this part.
				if (_loadParam.m_rotationSpeed != 0f && m_actionList[m_actionList.Count - 1].Sprite != null)
				{
					m_actionList[m_actionList.Count - 1].Sprite.AddEffect(new GameLibrary.LowLevel.CLASS_EFT_ROTATION(m_actionList[m_actionList.Count - 1].Sprite, _loadParam.m_rotationSpeed));
					m_actionList[m_actionList.Count - 1].Sprite.StartEffect(EFFECT_TYPE.ROTATION);
				}
				if (m_actionList[m_actionList.Count - 1].Sprite != null)
				{
					m_actionList[m_actionList.Count - 1].Sprite.AddEffect(m_effectShader);
				}
			}

			// Collisions
			m_isBoss = false;
			switch (_loadParam.m_collConsequenceOnFoot)
			{
				case COLLISION_RESPONSE.TAKE_COLLISION:
					m_collisionRespOnFootCb = new TYPE_CB_COLL_ACTOR(CollActorRespHitMeCb);
					m_isBoss = true;
					break;
				case COLLISION_RESPONSE.HIT:
					m_collisionRespOnFootCb = new TYPE_CB_COLL_ACTOR(CollActorRespHitOtherCb);
					break;
				case COLLISION_RESPONSE.INSTAKILL:
					m_collisionRespOnFootCb = new TYPE_CB_COLL_ACTOR(CollActorRespKillMeCb);
					break;
				case COLLISION_RESPONSE.INSTAKILL_FOE:
					m_collisionRespOnFootCb = new TYPE_CB_COLL_ACTOR(CollActorRespKillOtherCb);
					break;
				default:
					m_collisionRespOnFootCb = null;
					break;
			};
			m_partCollisionRespOnFootIdx = _loadParam.m_partCollResponseFoot;
			m_partCollisionRespOnFootDec = new Vector2(_loadParam.m_partCollResponseFootDecX,
														_loadParam.m_partCollResponseFootDecY);

			// Collisions Particles
			COLL_PART_WORLDOBJ collisionPartParam;
			// The particle response lists are read at the same index as
			// m_collConsequenceParticules, so they must match it in length.
			m_collisionPartList = new List<COLL_PART_WORLDOBJ>(_loadParam.m_collConsequenceParticules.Count);
			for (int i = 0; i < _loadParam.m_collConsequenceParticules.Count; i++)
			{
				switch (_loadParam.m_collConsequenceParticules[i])
				{
					case COLLISION_RESPONSE.TAKE_COLLISION:
						// Particles that take a collision use the particle-specific hit callback.
						// Responses other than these two give no callback.
						collisionPartParam.m_consequenceCb = new TYPE_CB_COLL_ACTOR(CollActorRespHitMePartCb);
						break;
					case COLLISION_RESPONSE.INSTAKILL:
						collisionPartParam.m_consequenceCb = new TYPE_CB_COLL_ACTOR(CollActorRespKillMeCb);
						break;
					default:
						collisionPartParam.m_consequenceCb = null;
						break;
				};
				collisionPartParam.m_partsType = _loadParam.m_collTypesParticules[i];
				collisionPartParam.m_partResponseIdx = _loadParam.m_partCollResponseParticules[i];
				collisionPartParam.m_partResponseDec = new Vector2(_loadParam.m_partCollResponseParticulesDecX[i],
																	_loadParam.m_partCollResponseParticulesDecY[i]);

				// COLL_PART_WORLDOBJ is a struct, so Add stores a copy and reusing the local on
				// the next pass does not change earlier entries.
				m_collisionPartList.Add(collisionPartParam);
			}

			// Add enemy to the enemies parts group
			m_partGroup = SFMAGame.s_partLocal;
		}

		/// <summary>
		/// Spawns the enemy at the given position, initialize the path and starts it
		/// </summary>
		/// <param name="_position">The position to spawn at</param>
		/// <param name="_pathIdx">The path to use</param>
		public void Spawn(Vector2 _position, int _pathIdx)
		{
			// Resets and stops the flash left over from an earlier life; this needs a SHD_FLASH
			// effect on m_sprite.
			CLASS_EFFECT effect = m_sprite.GetEffect(EFFECT_TYPE.SHD_FLASH);
			effect.Reset();
			effect.Stop();

			// Clears any slow or freeze from an earlier life and shows the sprite again, which
			// Freeze had hidden.
			m_slowed = false;
			m_frozen = false;
			m_sprite.m_sprFlg |= FLG_GPH.VISIBLE;

			// Max life is recomputed from the base value on each spawn, so a change to the
			// coefficient takes effect at the next spawn.
			m_maxLife = (int)(GameMain.EnemiesLifeCoef * m_baseMaxLife);
			m_life = m_maxLife;
			SetPath(_pathIdx);
			// The start position is the current key of the chosen path.
			m_position.X = Zone.Paths.Ark_PthGetCurKeyCoordX(m_path);
			m_position.Y = Zone.Paths.Ark_PthGetCurKeyCoordY(m_path);
			SetDeltaPosition(m_position);
			SetNewCollision();
			SetSpriteParams();
			// Starts generators only for empty shot slots.
			StartShoot();

			m_timerLifeBar = 0;
		}

		/// <summary>
		/// Called when the shot generator cbs
		/// </summary>
		/// <param name="_gen">The generator of the particle</param>
		/// <param name="_idxGen">Generator index</param>
		/// <param name="_event">Event type</param>
		public short PartShotSoundCb(CLASS_GEN _gen, CLASS_BOUL _boul, int _idxGen, int _idxBoul,
									EVENT_CB_GEN _event, int _param)
		{
			// Acts only when a particle is created; the handlers 21 and 24 pick the sound, and any
			// other handler plays nothing.
			if (_event == EVENT_CB_GEN.GENCREATE_BOUL)
			{
				if (_gen.m_genHandler == 21) // Axe
				{
					SFMAGame.AudioBank.PlaySound("ENEMYDROPAXE", AudioEmitter);
				}
				else if (_gen.m_genHandler == 24) // Bomb
				{
					SFMAGame.AudioBank.PlaySound("ENEMYDROPBOMB", AudioEmitter);
				}
			}

			return 1;
		}

		/// <summary>
		/// Called when enemy explode to trigger combo
		/// </summary>
		/// <param name="_gen">Generator of the call</param>
		/// <param name="_boul">Boul of the call</param>
		/// <param name="_idxGen">Index of the generator that calls</param>
		/// <param name="_idxBoul">Index of the boul that called</param>
		/// <param name="_event">Type of the event that triggered the call</param>
		/// <param name="_param">No use here</param>
		/// <returns>Always 1</returns>
		public short StartComboCb(CLASS_GEN _gen, CLASS_BOUL _boul, int _idxGen, int _idxBoul, EVENT_CB_GEN _event, int _param)
		{
			// Acts only at the creation of a particle whose graphic has exactly 100 frames. The frame
			// shown is the combo count, with 0 and 100 swapped for frames 1 and 0.
			if (_event == EVENT_CB_GEN.GENCREATE_BOUL && _param == 1 && _boul.m_boulGph.m_gphFrmNb == 100)
			{
				// The score grows by m_rewardValue for each combo particle created, before its
				// frame is set.
				TheWorld.IncrementScore(m_rewardValue);
				// A combo of 37 shows frame 37; a combo of 0 shows frame 1 and a combo of 100
				// shows frame 0.
				short newFrame = (short)TheWorld.Combo;
				if (TheWorld.Combo == 0)
				{
					newFrame = 1;
				}
				else if (TheWorld.Combo == 100)
				{
					newFrame = 0;
				}
				_boul.m_boulGph.m_gphFrmCur = newFrame;
			}
			return 1;
		}

		#region Collisions Callbacks

		/// <summary>
		/// Collision Response : (Kill Me) Kills the enemy, and trigger combo start.
		/// </summary>
		/// <param name="_actor">Usually "Me"</param>
		/// <param name="_partResponseIdx">The particle to trigger. If -1, nothing</param>
		/// <param name="_partResponsePos">Position on particle generation</param>
		/// <param name="_force">Can be used to vary reaction</param>
		/// <param name="_origin">The actor at origin of the call</param>
		/// <param name="_idxGen">The idx of the particles (for response specific to a particle)</param>
		/// <returns>-1 for local return AND call return. 1 else.</returns>
		public override short CollActorRespKillMeCb(WorldObject _actor, int _partResponseIdx, Vector2 _partResponsePos,
														int _type, int _force, WorldObject _origin, int _idxGen)
		{
			// The pad vibrates before the alive check, so it also vibrates when the origin is
			// already dead.
			GameLibrary.LowLevel.CLASS_GAMEPAD.m_gpad.StartVibrate(TIMER_START_FADEOUT, 1.0f, 10);
			// An origin that is already dead is not killed again; -1 is returned at once.
			if (!_origin.IsAlive)
				return -1;
			_origin.Kill();
			// Type 2, listed as swords at the return below, adds the sound, the combo timer
			// refresh, the sword kill count, the slowdown and the camera shake.
			if (_type == 2)
			{
				SFMAGame.AudioBank.PlaySound("ENEMYKNIF", AudioEmitter);
				// The player's combo timer is refreshed only when a combo is already running.
				if (TheWorld.ComboStarted)
                {
					TheWorld.ActorPlayer.ReInitTimerCombo();
                }
				GameMain.MissionManager.Log.NbEnemiesKilledWithSwords++;

				// SpeedFactor Slow and shake
				SFMAGame.ForceTemporarySpeedFactorOffset(TIMER_START_FADEOUT);
				SFMAGame.Camera.SetEftShake(5, 30f, 30, 3);
			}
			
			if (_partResponseIdx > -1)
			{
                // Start a combo !
				CLASS_GEN gen = _origin.PartGroup.Ark_PartStartGenerator(_partResponseIdx);
				// The combo generator calls StartComboCb, which adds the score and sets the combo
				// frame.
				gen.m_genCallback = m_startComboPartCb;
				gen.Ark_GenSetCoordXY(_partResponsePos.X, _partResponsePos.Y);
			}

			if (_idxGen == 117) // CONST_ENEMY_EXPLODED
			{
				GameMain.MissionManager.Log.NbEnemiesKilledByItem[0]++;
			}

			if (_type == 2 || _type == 64) // Swords or Bomb
			{
				return -1;
			}
			return 1;
		}

		#endregion
		#region Slow / Freeze

		public override bool EatsShit()
		{
			return m_eatShit;
		}

		/// <summary>
		/// Slows the enemy and starts his decoration, if he is not frozen
		/// </summary>
		public override void Slow()
		{
			// A frozen enemy is not slowed here, though base.Slow still runs.
			if (!m_frozen)
			{
				// Only one slow generator is started; calls during a slow keep using it.
				if (m_genSlowed == null)
				{
					m_genSlowed = SFMAGame.s_partLocal.Ark_PartStartGenerator(91, m_position.X, BoundingRectangle.Center.Y);
				}
				// Path speed drops to 0.2 and the timer is set to only 0.1 s, so the slow lasts
				// only while Slow keeps being called. About 0.1 s after the last call, UpdateSlow
				// sets the speed back to 1.
				Zone.Paths.Ark_PthSetSpeedFactor(m_path, 0.2f);
				m_timerSlowed = 0.1f;
				m_slowed = true;
			}
			base.Slow();
		}

		/// <summary>
		/// Sets the path of the enemy
		/// </summary>
		/// <param name="_pathIdx">Path to use</param>
		private void SetPath(int _pathIdx)
		{
			m_path = _pathIdx;
		}

		/// <summary>
		/// Stops the path of the enemy : Doesn't kill him
		/// </summary>
		public void StopPath()
		{
			// The enemy stays alive; only its path simulation stops.
			Zone.Paths.Ark_PthStopSim(m_path);
		}

        #region Collisions

        protected override void CollideWithWorldObjects()
        {
            // Traps are checked before the base world-object collisions.
            CollideWithTraps();
            base.CollideWithWorldObjects();
        }

        private void CollideWithTraps()
        {
            Rectangle enemyHitRect = HitRectangle;
            Rectangle trapHitRect;

            List<ActorTrap> traps = TheWorld.CurrentZone.UpdatedTraps;

            for (int i = 0; i < traps.Count; i++)
            {
                // Only constructed traps with TypeTurret 2 hurt the enemy.
                if (traps[i].IsConstructed() && traps[i].TypeTurret == 2)
                {
                    trapHitRect = traps[i].HitRectangle;
                    if (trapHitRect.Intersects(enemyHitRect))
                    {
                        // A trap whose left edge is right of the enemy's gives LEFT. Trap X 120
                        // and enemy X 100 give xDif 20, so LEFT.
                        float xDif = trapHitRect.X - enemyHitRect.X;
                        m_hitDir = (xDif > 0) ? DIRECTION.LEFT : DIRECTION.RIGHT;
                        // The upgrade flags are checked from highest to lowest, giving damage 3, 2
                        // or 1, always with particle 55. No cooldown is checked here, so the enemy
                        // is hit again on every call while the rectangles overlap.
                        if (GameMain.ProgressionUpgradesData.m_upgradeSaw[2]) // Move Zizag
                        {
                            Hit(3, 55);
                        }
                        else if (GameMain.ProgressionUpgradesData.m_upgradeSaw[1]) // Move Forward + Damage++
                        {
                            Hit(2, 55);
                        }
                        else // Move Forward
                        {
                            Hit(1, 55);
                        }
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Freeze the enemy : he can't be slowed anymore !
        /// </summary>
        public void Freeze()
        {
            m_partGroup.Ark_PartStartGenerator(113, m_position.X, m_position.Y);
            // Speed factor 0 holds the enemy in place on its path until UpdateSlow sets it back to
            // 1.
            Zone.Paths.Ark_PthSetSpeedFactor(m_path, 0); // Stop Path

            float timerAddon = 0f;
            // The highest freeze upgrade owned wins: with index 1 set and index 2 not set the
            // bonus is 2, so the freeze lasts 7 s.
            timerAddon = GameMain.ProgressionUpgradesData.m_upgradeFreeze[2] ? 3f : GameMain.ProgressionUpgradesData.m_upgradeFreeze[1] ? 2f : GameMain.ProgressionUpgradesData.m_upgradeFreeze[0] ? 1f : 0f;

            // Freeze uses the slow timer and flag, so UpdateSlow also ends the freeze.
            m_timerSlowed = 5f + timerAddon;
            m_slowed = true;
            m_frozen = true;
            // The sprite is hidden while the frozen block sprite is drawn in its place.
            m_sprite.Ark_SprResetFlg(FLG_GPH.VISIBLE);
            // Shots stop here; UpdateSlow starts them again when the freeze ends.
            StopShoot();
        }

		#endregion

		#region STOP FUNCTIONS

		public override void StopDeco()
		{
			if (m_genSlowed != null)
			{
				// The generator is killed only if its handler is still 91, but the reference is
				// dropped either way.
				if (m_genSlowed.m_genHandler == 91) // SlowFactor
				{
					m_genSlowed.Ark_GenKill();
				}
				m_genSlowed = null;
			}
			base.StopDeco();
		}

		#endregion

		#region Shakes

		/// <summary>
		/// Makes the enemy sprite shake (but the actual poisition sprite stays the same), WITHOUT deco
		/// </summary>
		protected void Shake()
		{
			// Only the sprite's draw coordinates move; m_position stays the same, so collisions
			// and the path are unaffected.
			Vector2 pos = GameLibrary.LowLevel.CLASS_TOOLS.Ark_ToolsRandomPosition(m_position, 10,
															(int)m_world.CurrentZone.ZoneWidthPx, (int)m_world.CurrentZone.ZoneHeightPx);
			m_sprite.m_sprX = pos.X;
			m_sprite.m_sprY = pos.Y;
		}

		/// <summary>
		/// Makes the freeze sprite shake (but the actual poisition sprite stays the same), WITHOUT deco
		/// </summary>
		protected void ShakeFreeze()
		{
			// Same as Shake with 5 instead of 10, applied to the frozen block; UpdateSlow calls it
			// near the end of a slow.
			Vector2 pos = GameLibrary.LowLevel.CLASS_TOOLS.Ark_ToolsRandomPosition(m_position, 5,
															(int)m_world.CurrentZone.ZoneWidthPx, (int)m_world.CurrentZone.ZoneHeightPx);
			m_sprFrozen.m_sprX = pos.X;
			m_sprFrozen.m_sprY = pos.Y;
		}

		#endregion

		#region Targeting

		public void Target(ActorTrap _targetter)
		{
			// Needs m_targetters, which Duplicate creates.
			m_targetters.Add(_targetter);
		}

		public void Untarget(ActorTrap _targetter)
		{
			m_targetters.Remove(_targetter);
		}

		#endregion

		#region Death

		/// <summary>
		/// Kills the enemy : Updates his idx for reinit, stops his path from simulating, and call base Kill method
		/// </summary>
		/// <param name="_isDying">Is enemy dying or not ?</param>
		public override void Kill(bool _isDying)
		{
			// Statistics are indexed by the current speed factor index and by the enemy type
			// index; both must be in range for their arrays.
			GameMain.MissionManager.Log.NbEnemiesKilledBySpeed[SFMAGame.SpeedFactorIndex]++;
			GameMain.MissionManager.Log.NbEnemiesKilledByType[m_idxReference]++;
			// Reset Timer
			m_timerLastHit = 0;

			// Reset Effect
			CLASS_EFFECT effect = m_sprite.GetEffect(EFFECT_TYPE.SHD_FLASH);
			// The flash is reset and stopped only when it is not running.
			if (!effect.EffectOn)
			{
				effect.Reset();
				effect.Stop();
			}

			// Frozen Part
			if (m_frozen)
            {
				GameMain.MissionManager.Log.NbFrozenEnemiesKilled++;
				SFMAGame.s_partLocal.Ark_PartStartGenerator(106, m_position.X, BoundingRectangle.Center.Y);
            }

			// Slow Part
			if (m_genSlowed != null)
			{
				if (m_genSlowed.m_genHandler == 91) // SlowFactor
				{
					m_genSlowed.Ark_GenKill();
				}
				m_genSlowed = null;
			}

			// Targeting
			if (m_targetters.Count > 0)
			{
				int num = m_targetters.Count;
				// Walks from the end, so the loop still works if a trap's Untarget removes it from
				// this list; Clear runs afterwards anyway.
				for (int j = num - 1; j >= 0; j--)
				{
					m_targetters[j].Untarget();
				}
				m_targetters.Clear();
			}
			if (m_genTarget != null)
			{
				m_genTarget.Ark_GenKill();
				m_genTarget = null;
			}

			// Stop Path
			StopPath();

			// Update idx
			m_world.CurrentZone.AddEnemyToKillList(m_updatedIdx);

			// Sound
			if (TheWorld.ActorPlayer.m_SoundRebond == 0)
			{
				SFMAGame.AudioBank.PlaySound("ENEMYDIE", AudioEmitter);
			}

			// Each kill awards 1 enemy XP.
			World.AchievementsManager.AwardXP(XP_SOURCE.ENEMY, 1);

			// Call base
			base.Kill(_isDying);
		}

		#endregion

		#region Hit

		public bool HasBeenHitRecently()
		{
			// True for 0.3 s after SetHitTimer.
			return (m_timerLastHit > 0);
		}

		public void SetHitTimer()
		{
			m_timerLastHit = 0.3f;
		}

		/// <summary>
		/// Hit the enemy, and starts particles that stops if he is dead
		/// </summary>
		/// <param name="_damage">Damage amount</param>
		/// <param name="_idxPart">Index of the particule to trigger</param>
		public override void Hit(int _damage, int _idxPart)
		{
			// The target generator starts only on the first hit; later hits keep the running one.
			if (m_genTarget == null)
			{
				m_genTarget = m_partGroup.Ark_PartStartGenerator(_idxPart, m_position.X, m_position.Y);
			}

			Hit(_damage);

			// This clears the 0.3 s timer that Hit(int) has just set, so hits through this
			// overload leave HasBeenHitRecently false and do not shake the sprite.
			m_timerLastHit = 0;
			if (!m_isAlive)
			{
				// If the hit killed the enemy, the particle index picks the item counter: 55,
				// which the saw traps pass, counts in slot 6; 54, 131 and 132 count in slot 4.
				switch (_idxPart)
				{
					case 55:
						GameMain.MissionManager.Log.NbEnemiesKilledByItem[6]++;
						break;
					case 54:
					case 131:
					case 132:
						GameMain.MissionManager.Log.NbEnemiesKilledByItem[4]++;
						break;
					case 104: // Freeze
						GameMain.MissionManager.Log.NbEnemiesKilledByItem[5]++;
						break;
				}
			}
		}

		/// <summary>
		/// Hit the enemy, and life bar is called into play if it is, and if he is not frozen
		/// </summary>
		/// <param name="_damage">Damage amount</param>
		public override void Hit(int _damage)
		{
			if (!m_frozen)
			{
				// Restart my Life Reduction Effect
				// Set time before fadeOut
				SetHitTimer();

				// The flash restarts only when it is not running, so fast repeated hits do not cut
				// it short.
				CLASS_EFFECT effect = m_sprite.GetEffect(EFFECT_TYPE.SHD_FLASH);
				if (!effect.EffectOn)
				{
					effect.Reset();
					effect.Start();
				}

				// Lifebar show
				m_timerLifeBar = TIMER_BEFORE_FADEOUT;
				// The fade-in starts only while the bar is fully transparent.
				if (m_sprLifeGaugeEmpty.m_sprRGBA.A == 0)
				{
					ShowLifeBar();
				}

				base.Hit(_damage);
			}
			else
			{
				base.Hit(m_life); // Use the "Comparison" in Hit(int _damage) to kill him
			}
		}

		/// <summary>
		/// Show life bars
		/// </summary>
		private void ShowLifeBar()
		{
			((CLASS_EFT_FADE)m_sprLifeGaugeEmpty.GetEffect(EFFECT_TYPE.FADE)).SetFadeIn(0.016f, 0); // 60 fps
			m_sprLifeGaugeEmpty.StartEffect(EFFECT_TYPE.FADE);
			((CLASS_EFT_FADE)m_sprLifeGaugeFull.GetEffect(EFFECT_TYPE.FADE)).SetFadeIn(0.016f, 0); // 60 fps
			m_sprLifeGaugeFull.StartEffect(EFFECT_TYPE.FADE);
		}

		/// <summary>
		/// Hide life bars
		/// </summary>
		/// <param name="_timeRemaining">Time remaining before alpha = 0</param>
		private void HideLifeBar(float _timeRemaining)
		{
			// Hiding the bar also ends the target generator, so the next Hit(int, int) starts a
			// new one.
			if (m_genTarget != null)
			{
				m_genTarget.Ark_GenKill();
				m_genTarget = null;
			}
			((CLASS_EFT_FADE)m_sprLifeGaugeEmpty.GetEffect(EFFECT_TYPE.FADE)).SetFadeOut(_timeRemaining, 0);
			m_sprLifeGaugeEmpty.StartEffect(EFFECT_TYPE.FADE);
			((CLASS_EFT_FADE)m_sprLifeGaugeFull.GetEffect(EFFECT_TYPE.FADE)).SetFadeOut(_timeRemaining, 0);
			m_sprLifeGaugeFull.StartEffect(EFFECT_TYPE.FADE);
		}

		#endregion

		#region Shoot

		public override void StartShoot()
		{
			for(int i = 0; i < m_partShots.Count; i++)
			{
				// Only empty slots get a generator, so calling this again does not stack shots.
				if (m_partShots[i] == null)
				{
					m_partShots[i] = m_partGroup.Ark_PartStartGenerator(m_partShotsIdx[i]);
					m_partShots[i].m_genCallback = m_partShotSoundCallback;
					// Shots start at the enemy position plus m_partDecoDec.
					m_partShots[i].Ark_GenSetCoordXY(base.Position.X + m_partDecoDec.X,
													base.Position.Y + m_partDecoDec.Y);
				}
			}
		}

		#endregion

		#region IArkPoolObject Implementation

		/// <summary>
		/// Duplicates the given IArkPoolObject into this instance
		/// </summary>
		/// <param name="_source">The object to copy</param>
		public void Duplicate(IArkPoolObject _source)
		{
			// The cast throws if the source is not an ActorEnemy.
			ActorEnemy source = (ActorEnemy)_source;

			m_targetters = new List<ActorTrap>(5);

			// - Common Params
			m_updateSprite = false;
			m_eatShit = source.m_eatShit;

			m_idxReference = source.EnemyIndex;

			// Collision, sprites and HUD sprites are built with copy constructors, so each pooled
			// instance draws and collides with its own objects.
			m_collision = new CLASS_COL(source.m_collision);

			m_world = source.m_world;

			m_sprite = new CLASS_SPR(source.m_sprite);
			m_sprTarget = new CLASS_SPR(source.m_sprTarget);
			m_sprLifeGaugeEmpty = new CLASS_SPR(source.m_sprLifeGaugeEmpty);
			m_sprLifeGaugeFull = new CLASS_SPR(source.m_sprLifeGaugeFull);
			m_sprFrozen = new CLASS_SPR(source.m_sprFrozen);
			m_sprWarning = new CLASS_SPR(source.m_sprWarning);
			m_Z = source.m_Z;

			// The base sprite is the same object as the copied main sprite.
			m_baseSprite = m_sprite;
			m_rotation = source.m_rotation;
			SetSpriteParams();
			m_moveSpeed = source.m_moveSpeed;
			m_force = source.m_force;

			m_life = source.m_life;
			m_maxLife = source.m_maxLife;
			m_baseMaxLife = source.m_baseMaxLife;

			m_gravityVector = source.m_gravityVector;

			m_partDeathIdx = source.m_partDeathIdx;
			m_partDeathDecX = source.m_partDeathDecX;
			m_partDeathDecY = source.m_partDeathDecY;

			m_gravityDirection = source.m_gravityDirection;
			m_actionRange = source.m_actionRange;

			// Each instance gets its own flash shader instead of sharing the source's.
			m_effectShader = new CLASS_EFT_SHD_FLASH(null);
			m_effectShader.SetShdFlash(20, 0.5f);

			m_isFlipping = source.m_isFlipping;

			// - Particles
			for (int i = 0; i < source.m_partShotsIdx.Count; i++)
			{
				m_partShotsIdx.Add(source.m_partShotsIdx[i]);
			}
			for (int i = 0; i < source.m_partShotsDec.Count; i++)
			{
				m_partShotsDec.Add(source.m_partShotsDec[i]);
			}
			m_hasTarget = source.m_hasTarget;
            m_rewardValue = source.m_rewardValue; // Vendor

			// - Actions
			for (int i = 0; i < source.m_actionList.Count; i++)
			{
				switch (source.m_actionList[i].EnemyActionName)
				{
					case ENEMY_ACTION.WALK:
						// Actions are cloned with this instance as owner; names other than WALK
						// and FLY are skipped.
						m_actionList.Add((ActionWalk)source.m_actionList[i].Clone(this));
						break;
					case ENEMY_ACTION.FLY:
						m_actionList.Add((ActionFly)source.m_actionList[i].Clone(this));
						break;
					default:
						break;
				}
			}

			m_isBoss = source.m_isBoss;

			// Collision
			m_collisionRespOnFootCb = source.m_collisionRespOnFootCb;
			m_partCollisionRespOnFootIdx = source.m_partCollisionRespOnFootIdx;
			m_partCollisionRespOnFootDec = source.m_partCollisionRespOnFootDec;
			// Each struct entry is copied field by field into a new list.
			m_collisionPartList = new List<COLL_PART_WORLDOBJ>(source.m_collisionPartList.Count);
			COLL_PART_WORLDOBJ tmp;
			for (int i = 0; i < source.m_collisionPartList.Count; i++)
			{
				tmp.m_consequenceCb = source.m_collisionPartList[i].m_consequenceCb;
				tmp.m_partsType = source.m_collisionPartList[i].m_partsType;
				tmp.m_partResponseIdx = source.m_collisionPartList[i].m_partResponseIdx;
				tmp.m_partResponseDec = source.m_collisionPartList[i].m_partResponseDec;
				m_collisionPartList.Add(tmp);
			}

			m_partGroup = source.m_partGroup;
			// One empty slot for each shot index above -1, which StartShoot fills. If the only
			// index is -1 there are no slots and StartShoot does nothing.
			m_partShots = new List<CLASS_GEN>(source.m_partShotsIdx.Count);
			for (int i = 0; i < source.m_partShotsIdx.Count; i++)
			{
				if (source.m_partShotsIdx[i] > -1)
				{
					m_partShots.Add(null);
				}
			}
			// The sound callback is bound to this instance, not to the source.
			m_partShotSoundCallback = new CLASS_GEN.TYPE_GEN_CALLBACK(PartShotSoundCb);
		}

		/// <summary>
		/// Reinitialize this instance to the given IArkPoolObject default values (same as Duplicate)
		/// </summary>
		/// <param name="_source">The object to reinitialize to</param>
		public void ReInit(IArkPoolObject _source)
		{
			ActorEnemy source = (ActorEnemy)_source;
			// Rotation and life come back from the source. Max life is left as is, since Spawn
			// recomputes both from the base value.
			m_rotation = source.m_rotation;

			m_life = source.m_life;
			m_isAlive = true;

			// Ends targeting, the life bar, shots and decorations left from the previous life.
			m_targetters.Clear();
			m_timerLifeBar = 0f;
			StopShoot();
			StopDeco();

			// Targeting
			if (m_genTarget != null)
			{
				m_genTarget.Ark_GenKill();
				m_genTarget = null;
			}

			ResetVelocity();
		}

		#endregion
		#region UPDATE

		/// <summary>
		/// GameLoop
		/// </summary>
		public override void Update(float _elapsed)
		{
			// The arrow shows only if this frame's check below finds an intersection.
			m_intersecWarning = Vector2.Zero;
			// Uses the game's frame time, not _elapsed, so this timer does not follow the slow
			// speed factor.
			m_timerLastHit -= SFMAGame.FrameElapsedTime;
			UpdateSlow(_elapsed);
			// Saved before the path advances so UpdatePositionPostPath can compare against it.
			m_previousPos = m_position;
			Zone.Paths.Ark_PthProcess(m_path, _elapsed);

			base.Update(_elapsed);

			// The warning is computed only when the enemy is below the zone statue and outside the
			// large camera rectangle.
			if (m_position.Y > m_world.CurrentZone.ZoneStatue.Position.Y)
			{
				if (!World.CameraBigScreenRect.Contains((int)m_onScreenPosition.X, (int)m_onScreenPosition.Y))
				{
					UpdateWarningIntersection();
				}
			}

			UpdatePositionPostPath(_elapsed);
			UpdateLifeBar(_elapsed);
		}

		private void UpdateWarningIntersection()
		{
			float angle = 0;
			// Intersects the camera rectangle with the line from the player's on-screen position
			// to this enemy's, also giving the arrow angle; Vector2.Zero means no hit.
			m_intersecWarning = RectangleExtensions.GetIntersectionPoint(World.CameraScreenRect, 
															   m_world.ActorPlayer.OnScreenPosition, 
															   m_onScreenPosition,
															   out angle);
			if (m_intersecWarning != Vector2.Zero)
			{
				m_sprWarning.m_sprX = m_intersecWarning.X;
				m_sprWarning.m_sprY = m_intersecWarning.Y;
				m_sprWarning.m_sprRotation = angle + 90;
			}
		}

		private void UpdateSlow(float _elapsed)
		{
			if (m_frozen)
			{
				// The frozen block follows the sprite's draw position, so it copies any shake
				// offset.
				m_sprFrozen.m_sprX = m_sprite.m_sprX;
				m_sprFrozen.m_sprY = m_sprite.m_sprY;
			}

			// Slow Timer
			if (m_slowed)
			{
				if (m_genSlowed != null)
				{
					m_genSlowed.Ark_GenSetCoordXY(m_position.X, m_position.Y);
				}

				m_timerSlowed -= _elapsed;
				// On expiry the slow generator ends. A frozen enemy also gets generator 114 and
				// its shots back; then both flags clear, the sprite shows and the path speed
				// returns to 1.
				if (m_timerSlowed <= 0)
				{
					if (m_genSlowed != null)
					{
						if (m_genSlowed.m_genHandler == 91) // SlowFactor
						{
							m_genSlowed.Ark_GenKill();
						}
						m_genSlowed = null;
					}
                    if (m_frozen)
                    {
                        m_partGroup.Ark_PartStartGenerator(114, m_position.X, m_position.Y);
                        StartShoot();
                    }
					m_frozen = false;
					m_slowed = false;

					m_sprite.m_sprFlg |= FLG_GPH.VISIBLE;
					Zone.Paths.Ark_PthSetSpeedFactor(m_path, 1f);
				}
				else if (m_timerSlowed <= TIMER_BEFORE_FADEOUT + TIMER_BEFORE_FADEOUT)
				{
					ShakeFreeze();
				}
			}
		}

		private void UpdatePositionPostPath(float _elapsed)
		{
			Vector2 newPosition = m_position;
			// X always comes from the path; Y does so only without physics, otherwise the Y left
			// by the base update is kept.
			newPosition.X = Zone.Paths.Ark_PthGetCurKeyCoordX(m_path);

			// - Position
			if (!m_hasPhysics)
			{
				newPosition.Y = Zone.Paths.Ark_PthGetCurKeyCoordY(m_path);
			}

			// Facing changes only when X changes; a purely vertical step keeps the earlier
			// direction.
			if (m_previousPos.X != newPosition.X)
			{
				m_facingDir = (m_previousPos.X > newPosition.X) ? DIRECTION.LEFT : DIRECTION.RIGHT;
			}
			UpdateFlipPath();
			SetDeltaPosition(newPosition);
			UpdateSprite(_elapsed);
			// Runs after UpdateSprite, so the random offset replaces the sprite position for this
			// frame.
			if (m_timerLastHit > 0)
			{
				Shake();
			}

			// Targeting
			if (m_targetters.Count > 0)
			{
				m_sprTarget.Ark_SprProcess(_elapsed);
				m_sprTarget.m_sprX = m_position.X;
				m_sprTarget.m_sprY = m_position.Y;
			}
		}

		private void UpdateFlipPath()
		{
			if (Zone.Paths.Ak_PthGetCurFlipHKey(m_path))
			{
				m_sprite.m_sprFlg |= FLG_GPH.FLIPH;
			}
			else
			{
				m_sprite.Ark_SprResetFlg(FLG_GPH.FLIPH);
			}
		}

		private void UpdateLifeBar(float _elapsed)
		{
			// Life Bar Update
			if (m_timerLifeBar > 0)
			{
				if (m_genTarget != null)
				{
					m_genTarget.Ark_GenSetCoordXY(m_position.X, m_position.Y);
				}
				m_sprLifeGaugeEmpty.m_sprX = m_position.X;
				m_sprLifeGaugeEmpty.m_sprY = BoundingRectangle.Bottom + 30;
				m_sprLifeGaugeFull.m_sprX = m_position.X;
				m_sprLifeGaugeFull.m_sprY = BoundingRectangle.Bottom + 30;

				m_sprLifeGaugeEmpty.Ark_SprProcess(_elapsed);
				m_sprLifeGaugeFull.Ark_SprProcess(_elapsed);
				// Float division: 3 life out of 12 shows a quarter of the full gauge.
				m_sprLifeGaugeFull.Ark_SprAdjustEffectScissor((((float)m_life) / ((float)m_maxLife)));
				m_timerLifeBar -= _elapsed;
				// Once under 0.2 s, every frame restarts the fade-out over the time left.
				if (m_timerLifeBar < TIMER_START_FADEOUT)
				{
					HideLifeBar(m_timerLifeBar);
				}
			}
		}
        #endregion

        #region Update Idx

        /// <summary>
        /// Updates the index in ennemies array to the new given index
        /// </summary>
        /// <param name="_newIdx">The new index of the enemy in ennemies array</param>
        public void UpdateIdx(int _newIdx)
        {
            this.m_updatedIdx = _newIdx;
        }

        #endregion

        #region DRAW

        /// <summary>
        /// Enemy Rendering
        /// </summary>
        public override void Draw(float _elapsed)
        {
			// The HUD sprites are queued only in the INGAME state; the base enemy is drawn in
			// every state.
			if (m_world.WorldState == WORLD.WORLD_STATE.INGAME)
			{
				if (m_intersecWarning != Vector2.Zero)
				{
					m_sprWarning.Ark_SprDisplayToZSort();
				}
				if (m_frozen)
				{
					m_sprFrozen.Ark_SprDisplayToZSort();
				}
				if (m_timerLifeBar > 0)
				{
					m_sprLifeGaugeEmpty.Ark_SprDisplayToZSort();
					m_sprLifeGaugeFull.Ark_SprDisplayToZSort();
				}
				if (m_targetters.Count > 0)
				{
					m_sprTarget.Ark_SprDisplayToZSort();
				}
			}
            base.Draw(_elapsed);
        }
        #endregion
    }
}
