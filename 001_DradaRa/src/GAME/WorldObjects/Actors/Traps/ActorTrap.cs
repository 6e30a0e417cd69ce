/*
 * Builds a pooled trap actor from TRAP_LOAD data: life, particle indices, one action object per
 * listed TRAP_ACTION, and foot and particle collision callbacks. Pooled copies get their state
 * from a prototype through Duplicate, which clones the actions with the copy as owner. ReInit then
 * resets the per-spawn state without rebuilding anything. While a target is held, Update damages
 * it in fixed steps whose strength depends on lightning upgrade flags. Hit shows a life gauge that
 * lasts ten seconds after the last hit, and Kill queues the trap on the zone's kill list under the
 * index last given to UpdateIdx.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using GameLibrary.LowLevel;

using POOF_BASE = RalteRel.LowLevel;
using POOF_WORLD = DradaRa.GAME;
using POOF_ACTORS = DradaRa.GAME.WorldObjects.Actors;
using POOF_TRAP = DradaRa.GAME.WorldObjects.Actors.Traps;
using DradaRa.GAME.WorldObjects.Items;
using HELLYEAH_Shared;
using DradaRa.GAME.WorldObjects.Actors.Actions;

namespace DradaRa.GAME.WorldObjects.Actors.Traps
{
	//------------------------------------------------------------------------------------------
	//ACTORTRAP CLASS
	public class ActorTrap : POOF_ACTORS.Actor , POOF_BASE.IArkPoolObject
	{
		//PROPERTIES
		public int TrapIndex	{ get { return m_idxReference; } }  
		/// <summary>
		/// Offset from the first turret reward type, so STOP_TIME maps to 0 and later turret
		/// types count up from there in enum order.
		/// </summary>
		public int TypeTurret { get { return (int)m_typeTurret - (int)COLLECTIBLE_REWARD_TYPE.STOP_TIME; } }
		
		//MEMBERS
		private const float				TIMER_FRAME_HIT				= 0.01667f;
		/// <summary>
		/// Seconds the life gauge stays visible after the most recent Hit; every hit restarts this
		/// count.
		/// </summary>
		private const float				TIMER_BEFORE_FADEOUT		= 10.0f;
		/// <summary>
		/// Once the remaining gauge time drops below this, UpdateLifeBar starts fading the gauge
		/// out.
		/// </summary>
		private const float				TIMER_START_FADEOUT			= 0.2f;

		//AI
		private POOF_ACTORS.Enemies.ActorEnemy		m_currentTarget;
		/// <summary>
		/// Set by Constructed, cleared by ReInit, and reported by IsConstructed.
		/// </summary>
		private bool						m_constructed;
		/// <summary>
		/// Accumulates frame time and is drained in TIMER_FRAME_HIT steps, so the number of hits
		/// depends on elapsed time rather than frame count.
		/// </summary>
		private float						m_timerHitEnemy;

		//LIFE BAR
		private CLASS_SPR					m_sprLifeGaugeEmpty;
		/// <summary>
		/// Drawn with the empty gauge; its left-to-right scissor is set from the life fraction, so
		/// it shrinks as life drops.
		/// </summary>
		private CLASS_SPR					m_sprLifeGaugeFull;
		/// <summary>
		/// Remaining seconds of gauge display; above zero, Update processes the gauge and Draw
		/// queues it.
		/// </summary>
		private float						m_timerLifeBar;

		//CONSTRUCTION
		protected CLASS_EFT_SHD_FLASH	m_effectShader;

		// Csv index reference
		private TurretSlot m_turretSlot;
		/// <summary>
		/// Index passed to AddTrapToKillList in Kill; kept separate from m_idxReference and changed
		/// only through UpdateIdx.
		/// </summary>
		private int m_updatedIdx;
		/// <summary>
		/// Index given at construction, copied by Duplicate and exposed as TrapIndex.
		/// </summary>
		private int m_idxReference;
		/// <summary>
		/// Besides feeding TypeTurret, this decides m_isFlipping, which is true only for ROLL.
		/// </summary>
		private COLLECTIBLE_REWARD_TYPE m_typeTurret;

        //------------------------------------------------------------------------------------------
        //CONSTRUCTOR
        public ActorTrap()
		{
		}

        //------------------------------------------------------------------------------------------
        //CONSTRUCTOR
        public ActorTrap(TRAP_LOAD _loadParam, POOF_WORLD.ZONE.Zone _zone, int _idxRef) : base(_zone)
		{
			// Initialize runs before LoadAdditionalSprites because the latter reads m_life and
			// m_maxLife for the gauge's initial scissor.
			m_idxReference = _idxRef;
			Initialize(_loadParam);
			LoadAdditionalSprites(GameMain.Singleton.HudContent, m_world.SpriteBatch);

			// Collision box of 32 by 32 at the current position.
			m_collision = new CLASS_COL(m_position, 32.0f, 32.0f, Displacement.NONE);
		}

        //------------------------------------------------------------------------------------------
        //DISPOSE METHOD
        public override void Dispose()
		{
			// Releases the two gauge sprites and the flash shader this instance created, then
			// drops the slot and target references.
			m_turretSlot = null;
			m_sprLifeGaugeEmpty.Dispose();		m_sprLifeGaugeEmpty = null;
			m_sprLifeGaugeFull.Dispose();		m_sprLifeGaugeFull = null;
			m_effectShader.Dispose();			m_effectShader = null;
			m_currentTarget = null;
			base.Dispose();
		}

        //------------------------------------------------------------------------------------------
        //LOAD METHOD PART ONE - Load Content.
        private void LoadAdditionalSprites(ContentManager _content, SpriteBatch _spriteBatch)
		{
			m_sprLifeGaugeEmpty = new CLASS_SPR("GAME/HUD/IngameHud/TrapsHud/EmptyLifeGauge", _content, _spriteBatch);
			m_sprLifeGaugeFull = new CLASS_SPR("GAME/HUD/IngameHud/TrapsHud/FullLifeGauge", _content, _spriteBatch);

			m_sprLifeGaugeFull.m_sprZ = TIMER_BEFORE_FADEOUT;
			m_sprLifeGaugeFull.m_sprShaderGlobalOn = false;
			m_sprLifeGaugeFull.AddEffect(new CLASS_EFT_FADE(m_sprLifeGaugeFull));
			// Alpha starts at 0, so the gauge stays invisible until ShowLifeBar fades it in.
			m_sprLifeGaugeFull.m_sprRGBA = new Color(m_sprLifeGaugeFull.m_sprRGBA.R, m_sprLifeGaugeFull.m_sprRGBA.G, m_sprLifeGaugeFull.m_sprRGBA.B, 0.0f);
			// The left-to-right scissor spans the full texture height; its width is set from the
			// life ratio below and again on every gauge update.
			m_sprLifeGaugeFull.Ark_SprSetEffectScissor(SCISSOR_TYPE.LEFT_TO_RIGHT, 35, 153, 0, (int)m_sprLifeGaugeFull.m_texHeight );
			
			m_sprLifeGaugeEmpty.m_sprZ = 11.0f;
			m_sprLifeGaugeEmpty.m_sprShaderGlobalOn = false;
			m_sprLifeGaugeEmpty.m_sprEftScissorOn = true;
			m_sprLifeGaugeEmpty.AddEffect(new CLASS_EFT_FADE(m_sprLifeGaugeEmpty));
			m_sprLifeGaugeEmpty.m_sprRGBA = new Color(m_sprLifeGaugeEmpty.m_sprRGBA.R, m_sprLifeGaugeEmpty.m_sprRGBA.G, m_sprLifeGaugeEmpty.m_sprRGBA.B, 0.0f);
			m_sprLifeGaugeFull.Ark_SprAdjustEffectScissor(m_life / m_maxLife);
		}

		
        //------------------------------------------------------------------------------------------
        //LOAD METHOD PART TWO - Initialize.
        private void Initialize(TRAP_LOAD _loadParam)
		{
			//VARIOUS SPECIFICITIES
			m_moveSpeed = 1.5f;
			// This single shader instance is added to every action sprite created below, so one
			// flash shows on all of them at once.
			m_effectShader = new CLASS_EFT_SHD_FLASH(null);
			m_effectShader.SetShdFlash(20.0f, 0.5f);

			//GENERAL VALUES
			m_Z = _loadParam.m_Z;

			//LOADING MECHANICS VARUABLES (FORCE, LIFE, AS WELL AS THE ACTION RANGE - THE SIDE ON WHICH THE UNIT CAN SPAWN, PLACE THE DECOY, ETC).
			m_force					= _loadParam.m_force;
			m_maxLife				= _loadParam.m_life;
			// A trap starts at full life.
			m_life					= m_maxLife;
		
			m_actionRange			= _loadParam.m_actionRange;
			
			//Particle effects settings (shots, deco, death) - Contains both the type and the offset to be applied to the initial emitting point.
			//At the moment, only one type of arrow per trap (except for much overriding). This point can change.
			m_typeTurret = _loadParam.m_typeTurret;
			m_isFlipping = (m_typeTurret == COLLECTIBLE_REWARD_TYPE.ROLL);
			// Exactly one shot particle entry and offset per trap from load data.
			m_partShotsIdx.Add(_loadParam.m_partShot);
			m_partShotsDec.Add(new Vector2(_loadParam.m_partShotDecX, _loadParam.m_partShotDecY));
		
			m_partDecoIdx				= _loadParam.m_partDeco;
			m_partDecoDec				= new Vector2(_loadParam.m_partDecoDecX, _loadParam.m_partDecoDecY);

			m_partDeathIdx				= _loadParam.m_partDeath;
			m_partDeathDecX				= _loadParam.m_partDeathDecX;
			m_partDeathDecY				= _loadParam.m_partDeathDecY;

			//ACTIONS
			
			for(int l_idx = 0; l_idx < _loadParam.m_actions.Count; l_idx++)
			{
				// m_actionsPriority, m_actionsPartDeco and both offset lists are read at l_idx, so
				// each must have at least as many entries as m_actions.
				switch(_loadParam.m_actions[l_idx])
				{
					//Construction.
					case(TRAP_ACTION.CONSTRUCTION):
						m_actionList.Add(new ActionTrapConstruction(_loadParam.m_actionsPriority[l_idx], _loadParam.m_actionsPartDeco[l_idx], new Vector2(_loadParam.m_actionsPartDecoDecX[l_idx], _loadParam.m_actionsPartDecoDecY[l_idx]), _loadParam.m_sprite, this, Zone.Content, TheWorld.SpriteBatch));
						break;
					//Inactive
					case(TRAP_ACTION.INACTIVE):
						m_actionList.Add(new ActionTrapInactive(_loadParam.m_actionsPriority[l_idx], _loadParam.m_actionsPartDeco[l_idx], new Vector2(_loadParam.m_actionsPartDecoDecX[l_idx], _loadParam.m_actionsPartDecoDecY[l_idx]), _loadParam.m_sprite, this, Zone.Content, TheWorld.SpriteBatch));
						break;
					//MOVING
					case(TRAP_ACTION.MOVING):
						m_actionList.Add(new ActionTrapMoving(_loadParam.m_actionsPriority[l_idx], _loadParam.m_actionsPartDeco[l_idx], new Vector2(_loadParam.m_actionsPartDecoDecX[l_idx], _loadParam.m_actionsPartDecoDecY[l_idx]), _loadParam.m_sprite, this, Zone.Content, TheWorld.SpriteBatch));
						break;
					//SHOOT
					case(TRAP_ACTION.SHOOT):
						m_actionList.Add(new ActionTrapArrowShoot(_loadParam.m_actionsPriority[l_idx], _loadParam.m_actionsPartDeco[l_idx], new Vector2(_loadParam.m_actionsPartDecoDecX[l_idx], _loadParam.m_actionsPartDecoDecY[l_idx]), _loadParam.m_sprite, this, Zone.Content, TheWorld.SpriteBatch));
						break;

					//TARGET_ENEMY.
					case (TRAP_ACTION.TARGET_ENEMY):
						m_actionList.Add(new ActionTrapTargetEnemy(_loadParam.m_actionsPriority[l_idx], _loadParam.m_actionsPartDeco[l_idx], new Vector2(_loadParam.m_actionsPartDecoDecX[l_idx], _loadParam.m_actionsPartDecoDecY[l_idx]), _loadParam.m_sprite, this, Zone.Content, TheWorld.SpriteBatch));	
						break;

					// Warning indicator
					case (TRAP_ACTION.WARNING):
						m_actionList.Add(new ActionTrapWarning(_loadParam.m_actionsPriority[l_idx], _loadParam.m_actionsPartDeco[l_idx], new Vector2(_loadParam.m_actionsPartDecoDecX[l_idx], _loadParam.m_actionsPartDecoDecY[l_idx]), _loadParam.m_sprite, this, Zone.Content, TheWorld.SpriteBatch));
						break;

					// Unknown action types skip the rest of the loop body; otherwise the rotation
					// and flash steps, which use the last list entry, would apply to the previous
					// action a second time.
					default:
						continue;
				}

				//Rotation
				if( (_loadParam.m_rotationSpeed != 0.0f) && (m_actionList[m_actionList.Count - 1].Sprite != null))
				{
					// A non-zero rotation speed adds and starts a rotation effect, but only on a
					// newly added action that has a sprite.
					m_actionList[m_actionList.Count - 1].Sprite.AddEffect(new CLASS_EFT_ROTATION(m_actionList[m_actionList.Count - 1].Sprite, _loadParam.m_rotationSpeed));
					m_actionList[m_actionList.Count - 1].Sprite.StartEffect(EFFECT_TYPE.ROTATION);
				}

				//Hit flash.
				if(m_actionList[m_actionList.Count - 1].Sprite != null) m_actionList[m_actionList.Count - 1].Sprite.AddEffect(m_effectShader);
			}
		
			//FOOT COLLISION - This collision is used by the player. This is not the same as the polygon collision of the actor that is evaluate for hit by weapons.
			switch(_loadParam.m_collConsequenceOnFoot)
			{
			// Foot collision callbacks: NOTHING and any unlisted response both leave no callback.
			case(COLLISION_RESPONSE.NOTHING):
				{
					m_collisionRespOnFootCb = null;
				}
				break;
			case(COLLISION_RESPONSE.PUSH):
				{
					m_collisionRespOnFootCb = CollActorRespHitOtherCb;
				}
				break;
			case(COLLISION_RESPONSE.KILL_ME):
				{
					m_collisionRespOnFootCb = CollActorRespKillMeCb;
				}
				break;
			case (COLLISION_RESPONSE.KILL_OTHER):
				m_collisionRespOnFootCb = CollActorRespKillOtherCb;
				break;
			default:
				m_collisionRespOnFootCb = null;
				break;
			}
			m_partCollisionRespOnFootIdx			= _loadParam.m_partCollResponseFoot;
			m_partCollisionRespOnFootDec			= new Vector2(_loadParam.m_partCollResponseFootDecX, _loadParam.m_partCollResponseFootDecY);

			//---
			//PARTICULES COLLISION
			m_collisionPartList = new List<COLL_PART_WORLDOBJ>(_loadParam.m_collConsequenceParticules.Count);
		
			// The struct is reused, but every field is assigned before each Add, and Add stores a
			// copy, so entries never share values.
			COLL_PART_WORLDOBJ l_structToAdd;
			for (int l_idx = 0; l_idx < _loadParam.m_collConsequenceParticules.Count; l_idx++)
			{
				//This part has to be modified if we ever need another particle consequence. This is the callback choice.
				switch(_loadParam.m_collConsequenceParticules[l_idx])
				{
				// A particle response of NOTHING still installs the hit-me callback; only unlisted
				// responses get null.
				case(COLLISION_RESPONSE.NOTHING):
					{
						l_structToAdd.m_consequenceCb = CollWORespHitMePartCb;
					}
					break;
				case(COLLISION_RESPONSE.KILL_ME):
					{
						l_structToAdd.m_consequenceCb = CollActorRespKillMeCb;
					}
					break;
				default:
					l_structToAdd.m_consequenceCb = null;
					break;
				}
			
				// m_collTypesParticules and the response index and offset lists are read at l_idx,
				// so each must be at least as long as m_collConsequenceParticules.
				l_structToAdd.m_partsType = _loadParam.m_collTypesParticules[l_idx];
				l_structToAdd.m_partResponseIdx = _loadParam.m_partCollResponseParticules[l_idx];
				l_structToAdd.m_partResponseDec = new Vector2(_loadParam.m_partCollResponseParticulesDecX[l_idx], _loadParam.m_partCollResponseParticulesDecY[l_idx]);

				m_collisionPartList.Add(l_structToAdd);
			}
		
			//PARTICLE GROUP BASIS
			m_partGroup = SFMAGame.s_partLocal;
		}

		public void Spawn(Vector2 _position)
		{
			// Passes the point raised by 60 on Y to SetDeltaPosition; for example, (100, 500)
			// becomes (100, 440).
			this.SetDeltaPosition(new Vector2(_position.X, _position.Y - 60f));
		}

        //------------------------------------------------------------------------------------------
        //DUPLICATION METHOD
		public void Duplicate(POOF_BASE.IArkPoolObject _source)
		{
			// Fills a pooled instance from a prototype; the cast throws InvalidCastException if
			// the source is not an ActorTrap.
			ActorTrap l_source = (ActorTrap)_source;

			this.m_updateSprite = true;
			m_idxReference = l_source.m_idxReference;
		
			//Main attributes.
			m_collision				= new CLASS_COL(l_source.m_collision);

			m_world					= l_source.m_world;
			m_typeTurret			= l_source.m_typeTurret;
			m_Z						= l_source.m_Z;

			m_baseSprite			= m_sprite;

			// New sprite objects are built from the source's, so each trap fades and scissors its
			// own gauge.
			m_sprLifeGaugeEmpty		= new CLASS_SPR(l_source.m_sprLifeGaugeEmpty);
			m_sprLifeGaugeFull		= new CLASS_SPR(l_source.m_sprLifeGaugeFull);

			m_rotation				= l_source.m_rotation;
			m_moveSpeed				= l_source.m_moveSpeed;
			m_force					= l_source.m_force;
			m_life					= l_source.m_life;
			m_maxLife				= l_source.m_maxLife;

			//Gravity.
			m_gravityVector			= l_source.m_gravityVector;

 			m_partDecoIdx				= l_source.m_partDecoIdx;
			m_partDecoDec				= l_source.m_partDecoDec;

			//Particule death
			m_partDeathIdx			= l_source.m_partDeathIdx;
			m_partDeathDecX			= l_source.m_partDeathDecX;
			m_partDeathDecY			= l_source.m_partDeathDecY;
			m_partDeathIdx			= l_source.m_partDeathIdx;
			m_partDeathDecX			= l_source.m_partDeathDecX;
			m_partDeathDecY			= l_source.m_partDeathDecY;

			m_gravityDirection		= l_source.m_gravityDirection;
        
			//Action parameters.
			m_actionRange = l_source.m_actionRange;

			// This copy gets its own flash shader rather than sharing the source's.
			m_effectShader = new CLASS_EFT_SHD_FLASH(null);
			m_effectShader.SetShdFlash(20.0f, 0.5f);

			m_isFlipping = l_source.m_isFlipping;
			// Shot indices and offsets are appended to whatever the lists already hold.
			for (int l_idx = 0; l_idx < l_source.m_partShotsIdx.Count; l_idx++)
			{			
				m_partShotsIdx.Add(l_source.m_partShotsIdx[l_idx]);
			}
			for (int l_idx = 0; l_idx < l_source.m_partShotsDec.Count; l_idx++)
			{
				m_partShotsDec.Add(l_source.m_partShotsDec[l_idx]);
			}

			//ACTIONS
			for (int l_idx = 0; l_idx < l_source.m_actionList.Count; l_idx++)
			{
				// Each action is cloned with this trap as owner; unlisted action types are not
				// copied.
				switch (l_source.m_actionList[l_idx].TrapActionName)
				{
					//Construction.
					case (TRAP_ACTION.CONSTRUCTION):
						m_actionList.Add((ActionTrapConstruction)l_source.m_actionList[l_idx].Clone(this));
						break;
					//Inactive
					case (TRAP_ACTION.INACTIVE):
						m_actionList.Add((ActionTrapInactive)l_source.m_actionList[l_idx].Clone(this));
						break;
					//MOVING
					case (TRAP_ACTION.MOVING):
						m_actionList.Add((ActionTrapMoving)l_source.m_actionList[l_idx].Clone(this));
						break;
					//SHOOT
					case (TRAP_ACTION.SHOOT):
						m_actionList.Add((ActionTrapArrowShoot)l_source.m_actionList[l_idx].Clone(this));
						break;

					//TARGET_ENEMY.
					case (TRAP_ACTION.TARGET_ENEMY):
						m_actionList.Add((ActionTrapTargetEnemy)l_source.m_actionList[l_idx].Clone(this));
						break;

					case (TRAP_ACTION.WARNING):
						m_actionList.Add((ActionTrapWarning)l_source.m_actionList[l_idx].Clone(this));
						break;
					default:
						break;
				}
			}

			//FOOT COLLISION.
			m_collisionRespOnFootCb						= l_source.m_collisionRespOnFootCb;
			m_partCollisionRespOnFootIdx				= l_source.m_partCollisionRespOnFootIdx;
			m_partCollisionRespOnFootDec				= l_source.m_partCollisionRespOnFootDec;

			//PARTICLES.
			m_collisionPartList = new List<COLL_PART_WORLDOBJ>(l_source.m_collisionPartList.Count);
			// The same reused-struct pattern as Initialize: all four fields are set before each
			// Add.
			COLL_PART_WORLDOBJ l_structToAdd;
			for (int l_idx = 0; l_idx < l_source.m_collisionPartList.Count; l_idx++)
			{			
				l_structToAdd.m_consequenceCb		= l_source.m_collisionPartList[l_idx].m_consequenceCb;
				l_structToAdd.m_partsType			= l_source.m_collisionPartList[l_idx].m_partsType;
				l_structToAdd.m_partResponseIdx		= l_source.m_collisionPartList[l_idx].m_partResponseIdx;
				l_structToAdd.m_partResponseDec		= l_source.m_collisionPartList[l_idx].m_partResponseDec;

				m_collisionPartList.Add(l_structToAdd);
			}

			m_partGroup = l_source.m_partGroup;
			// A null placeholder is added only for non-negative shot indices, so m_partShots can
			// be shorter than m_partShotsIdx.
			m_partShots = new List<CLASS_GEN>(l_source.m_partShotsIdx.Count);
			for (int l_idx = 0; l_idx < l_source.m_partShotsIdx.Count; l_idx++)
				{
				
				if(l_source.m_partShotsIdx[l_idx]>-1) m_partShots.Add(null);
				}
		}

        //------------------------------------------------------------------------------------------
        //REINIT METHOD.
        public void ReInit(POOF_BASE.IArkPoolObject _source)
		{
			// Resets per-spawn state from the prototype: life, rotation, flipping, alive, target,
			// the construction flag, each action's state and velocity. The action list itself is
			// left as Duplicate built it.
			ActorTrap l_source = (ActorTrap)_source;

			m_rotation = l_source.m_rotation;
			m_life = l_source.m_life;
			m_isAlive = true;
			m_currentTarget = null;
			m_isFlipping = l_source.m_isFlipping;

			for (int l_idx = 0; l_idx < m_actionList.Count; l_idx++)
			{
				m_actionList[l_idx].ReInit();
			}

			m_constructed = false;
			ResetVelocity();
		}

        //------------------------------------------------------------------------------------------
        //
        public override bool IsConstructed()
		{
			return m_constructed;
		}

        //------------------------------------------------------------------------------------------
        //
        public override void Constructed()
		{
			m_constructed = true;
		}

        //------------------------------------------------------------------------------------------
        //
        public void SetSlot(TurretSlot _slot)
		{
			m_turretSlot = _slot;
		}

		public void FreeSlot()
		{
			// SetSlot must be called first; m_turretSlot is null before that and after Dispose.
			m_turretSlot.FreeSpot();
		}

        //------------------------------------------------------------------------------------------
        //
        public void Untarget()
		{
			// With no target, Update stops delivering hits until FindEnemyInRange sets one again.
			m_currentTarget = null;
		}

        //------------------------------------------------------------------------------------------
        //
        public override bool FindEnemyInRange()
		{
			//ACTION TRIGGERING CHECK
			return Zone.FindEnemyInRange(new Vector2(this.Position.X, this.BoundingRectangle.Bottom), m_actionRange, this, ref m_currentTarget);
		}

        //------------------------------------------------------------------------------------------
        //
        private void ShowLifeBar()
		{
			((CLASS_EFT_FADE)m_sprLifeGaugeEmpty.GetEffect(EFFECT_TYPE.FADE)).SetFadeIn(0.016f, 0.0f);
			// Fades in both gauges together so they appear as one bar.
			m_sprLifeGaugeEmpty.StartEffect(EFFECT_TYPE.FADE);

			((CLASS_EFT_FADE)m_sprLifeGaugeFull.GetEffect(EFFECT_TYPE.FADE)).SetFadeIn(0.016f, 0.0f);
			m_sprLifeGaugeFull.StartEffect(EFFECT_TYPE.FADE);
		}
		private void HideLifeBar(float _timeRemaining)
		{
			((CLASS_EFT_FADE)m_sprLifeGaugeEmpty.GetEffect(EFFECT_TYPE.FADE)).SetFadeOut(_timeRemaining, 0.0f);
			// Fades out both gauges over the given remaining time.
			m_sprLifeGaugeEmpty.StartEffect(EFFECT_TYPE.FADE);

			((CLASS_EFT_FADE)m_sprLifeGaugeFull.GetEffect(EFFECT_TYPE.FADE)).SetFadeOut(_timeRemaining, 0.0f);
			m_sprLifeGaugeFull.StartEffect(EFFECT_TYPE.FADE);
		}

        //------------------------------------------------------------------------------------------
        //
        public override void Hit(int _damage)
		{
			// The fade-in starts only when the gauge is hidden; hits while it is visible just
			// restart the ten-second timer.
			if (m_timerLifeBar <= 0)
				this.ShowLifeBar();

			m_timerLifeBar = TIMER_BEFORE_FADEOUT;

			base.Hit(_damage);
		}

        //------------------------------------------------------------------------------------------
        //
        public override void Kill(bool _isDying)
		{
			// Queues the index from UpdateIdx, so that index must be current when Kill runs.
			m_world.CurrentZone.AddTrapToKillList(m_updatedIdx);
			GameMain.MissionManager.Log.NbTurretsKilled++;

			//Death particles at the end of the death action. (pouf particles)
			m_partGroup.Ark_PartStartGenerator(m_partDeathIdx, m_position.X + m_partDeathDecX, m_position.Y + m_partDeathDecY);
			
			base.Kill(_isDying);
		}

		public void UpdateIdx(int _newIdx)
		{
			m_updatedIdx = _newIdx;
		}

        //------------------------------------------------------------------------------------------
        //UPDATE DATA METHOD.
        public override void Update(float _elapsed)
		{
			//Attacks the enemy in range, if any is close.
			if (m_currentTarget != null)
			{
				// Example: with _elapsed 0.05 from zero, the loop runs twice (0.05, then 0.03333)
				// and carries 0.01666 into the next frame.
				m_timerHitEnemy += _elapsed;
				while (m_timerHitEnemy > TIMER_FRAME_HIT)
				{
					// The null check repeats on each step; if the target becomes null mid-loop,
					// the remaining steps drain the timer without hitting.
					if (m_currentTarget != null)
					{
						// The highest set upgrade flag wins: index 2 is checked before 1, and with
						// neither set the weakest hit applies.
						if (GameMain.ProgressionUpgradesData.m_upgradeLightning[2])
						{
							m_currentTarget.Hit(3, 132);
						}
						else if (GameMain.ProgressionUpgradesData.m_upgradeLightning[1])
						{
							m_currentTarget.Hit(2, 131);
						}
						else
						{
							m_currentTarget.Hit(1, 54);
						}
					}
					m_timerHitEnemy -= TIMER_FRAME_HIT;
				}
			}

			//Update generic ActorBase.
			base.Update(_elapsed);
			// The gauge update follows base.Update, so it uses the position that call leaves.
			this.UpdateLifeBar(_elapsed);
		}

        //------------------------------------------------------------------------------------------
        //
        private void UpdateLifeBar(float _elapsed)
		{
			if(m_timerLifeBar > 0)
			{
				// Both gauges sit at the actor's X, 30 units past the bottom of its bounding
				// rectangle.
				m_sprLifeGaugeEmpty.m_sprX = m_position.X;
				m_sprLifeGaugeEmpty.m_sprY = this.BoundingRectangle.Bottom + 30;


				m_sprLifeGaugeFull.m_sprX = m_position.X;
				m_sprLifeGaugeFull.m_sprY = this.BoundingRectangle.Bottom + 30;

				m_sprLifeGaugeEmpty.Ark_SprProcess(_elapsed);
				m_sprLifeGaugeFull.Ark_SprProcess(_elapsed);
				// The float casts give a fractional ratio; for example, life 30 of 120 gives 0.25.
				m_sprLifeGaugeFull.Ark_SprAdjustEffectScissor((float)m_life / (float)m_maxLife);
			
			
				m_timerLifeBar -= _elapsed;
				// Below 0.2 s, HideLifeBar is called every frame with the remaining time as the
				// fade length. For example, at 0.15 s left the fade is reset to 0.15 s.
				if(m_timerLifeBar < TIMER_START_FADEOUT)
				{
					this.HideLifeBar(m_timerLifeBar);
				}
			}
		}

        //------------------------------------------------------------------------------------------
        //
        public override void Draw(float _elapsed)
		{
			// Gauges are queued for z-sorted drawing only while the timer is positive.
			if(m_timerLifeBar > 0)
			{
				m_sprLifeGaugeEmpty.Ark_SprDisplayToZSort();
				m_sprLifeGaugeFull.Ark_SprDisplayToZSort();
			}

			base.Draw(_elapsed);
		}

	//END OF ACTOR CLASS
	}
}
