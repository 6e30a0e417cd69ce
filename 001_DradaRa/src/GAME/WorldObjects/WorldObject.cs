#region Using Statements
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;

using GameLibrary.LowLevel;

using DradaRa.GAME.WORLD;
using DradaRa.GAME.WorldObjects.Actors;
using DradaRa.GAME.WorldObjects.Actors.Player;
using DradaRa.GAME.ZONE;
using HELLYEAH_Shared;
#endregion
namespace DradaRa.GAME.WorldObjects
{
	/// <summary>
	/// Low Level Class that compute the World Object
	/// Such as Sprite + collision box + Particules infos
	/// </summary>
	public class WorldObject : Collider, IDisposable
	{
		#region Declarations
		protected float m_gravityAcceleration;
		protected float m_moveAcceleration;
		protected float m_groundDragFactor;
		protected float m_airDragFactor;
		protected float m_moveSpeed;
		protected Vector2 m_gravityVector;
		protected GravityDirection m_gravityDirection;
		protected Vector2 m_movement;
		protected Vector2 m_velocity;
		protected bool m_hasPhysics;
		protected COL_RESPONSE_STRUCT m_colResponse;
		protected bool m_isNotFallingOnEdges;

		protected int m_force;
		public static ushort s_listIdx = 0;

		/// <summary>
		/// Gravity Management
		/// </summary>
		protected const float GRAVITY_ACCELERATION_BASE = 3400;	// pixel/s
		protected const float MOVE_ACCELERATION_BASE = 6000;
		protected const float MAX_FALL_SPEED_BASE = 600;		// pixel/s
		protected const float MAX_FLY_SPEED_BASE = 600;		// pixel/s
		protected const float GROUND_DRAG_FACTOR_BASE = 0.58f;
		protected const float AIR_DRAG_FACTOR_BASE = 0.62f;
		protected const float MAX_MOVE_SPEED_BASE = 2000;		// pixel/s
		public delegate short TYPE_CB_COLL_ACTOR (WorldObject _actor, int _partResponseIdx, Vector2 _partResponsePos, int _type, int _force, WorldObject _origin, int _idxGen);

		protected CLASS_SPR m_sprite;
		protected CLASS_SPR m_baseSprite;
		protected float m_Z;
		protected float m_rotation;
		protected bool m_isRandomFrame;
		protected float m_scale;

		protected ushort m_listId;					//Id in the world list
		protected bool m_isAlive;						//Is valid / passivated
		protected Vector2 m_previousPosition;	//Value of the compulated position in the previous frame
		protected Vector2 m_position;					//Current Position
		protected Vector2 m_originalPosition;	//Original Position
		protected AudioEmitter m_audioEmitter;

		// Health
		protected Int32 m_life;					//Life of the Worldbject
		protected Int32 m_maxLife;				//Maximum life for the worldobject
		protected bool m_isCollisionSet;
		protected CLASS_GEN.TYPE_GEN_CALLBACK m_collPartToWOCb;
		protected TYPE_CB_COLL_ACTOR m_collisionRespOnFootCb;
		public static int[,] s_dicCollection = {
																							{1,		62},
																										{5,		64},
																										{10,	65},
																									};
		
		#region Structures
		protected List<COLL_PART_WORLDOBJ> m_collisionPartList;
		protected CLASS_PARTICULE m_partGroup;
		protected CLASS_PARTICULE m_partGroupHit;
		protected List<CLASS_GEN> m_partShots;
		protected List<int> m_partShotsIdx;
		protected List<Vector2> m_partShotsDec;
		protected CLASS_GEN m_partResponseHit;
		protected int m_partDecoIdx;
		protected Vector2 m_partDecoDec;
		protected CLASS_GEN m_partDeco;
		protected int m_partDeathIdx;
		protected int m_partDeathDecX;
		protected int m_partDeathDecY;
		protected bool m_updateSprite;
		protected int m_partCollisionRespOnFootIdx;
		protected Vector2 m_partCollisionRespOnFootDec;
		protected World m_world;
		protected float m_moveYSum;
		#endregion //Strucures
		#endregion //Declaration
		#region Accessors
		public CLASS_SPR Sprite { get { return m_sprite; } }
		public CLASS_SPR BaseSprite { get { return m_baseSprite; } }
		public float Scale { get { return m_scale; } }
		public int ListId { get { return m_listId; } }
		public bool IsAlive { get { return m_isAlive; } }
		public Vector2 Position { get { return m_position; } }
		public Vector2 OriginalPosition { get { return m_originalPosition; } }
		public AudioEmitter AudioEmitter { get { return m_audioEmitter; } }
		public Int32 Life { get { return m_life; } }
		public Int32 MaxLife { get { return m_maxLife; } }
		public bool IsCollSet { get { return m_isCollisionSet; } }

		/// <summary>
		/// Function used to get an Object's bounding rectangle.
		/// </summary>
		public virtual Rectangle BoundingRectangle
		{
			get
			{
				return m_collision.GetBoundingRectangle();
			}
		}
		/// <summary>
		/// Function used to get an Object's bounding rectangle.
		/// </summary>
		public Rectangle GraphicalRectangle
		{
			get
			{
				return new Rectangle(
					(int)(m_sprite.m_sprColBox[0].m_colBBoxX + m_position.X - m_sprite.m_sprOriginX - m_sprite.m_sprColBox[0].m_colBBoxW * m_sprite.m_sprScaleX),
					(int)(m_sprite.m_sprColBox[0].m_colBBoxY + m_position.Y - m_sprite.m_sprOriginY - m_sprite.m_sprColBox[0].m_colBBoxH * m_sprite.m_sprScaleY),
					(int)(m_sprite.m_sprColBox[0].m_colBBoxW * m_sprite.m_sprScaleX),
					(int)(m_sprite.m_sprColBox[0].m_colBBoxH * m_sprite.m_sprScaleY));
			}
		}
		/// <summary>
		/// Function used to get an Object's bounding rectangle.
		/// </summary>
		public virtual Rectangle HitRectangle {
			get {
				return new Rectangle((int)(m_position.X + GetHitPosX()),
			    (int)(m_sprite.m_sprColBox[(int)SPR_COL.HIT].m_colBBoxY + m_position.Y - m_sprite.m_sprOriginY),
			    (int)m_sprite.m_sprColBox[(int)SPR_COL.HIT].m_colBBoxW,
			    (int)m_sprite.m_sprColBox[(int)SPR_COL.HIT].m_colBBoxH);
			}
		}
		/// <summary>
		/// Function used to get an Object's bounding rectangle.
		/// </summary>
		public Rectangle OtherRectangle {
			get {
				return new Rectangle((int)m_position.X - 5, (int)m_position.Y - 5, 10, 10);
			}
		}
		public TYPE_CB_COLL_ACTOR CollRespOnFootCb { get { return m_collisionRespOnFootCb; } }
		public int PartCollisionRespOnFootIdx { get { return m_partCollisionRespOnFootIdx; } }
		public Vector2 PartCollisionRespOnFootDec { get { return m_partCollisionRespOnFootDec; } }
		public World TheWorld { get { return m_world; } }
		public Zone Zone { get { return TheWorld.CurrentZone; } }
		public float MoveSpeed { get { return m_moveSpeed; } }
		public Vector2 GravityVector { get { return m_gravityVector; } }
		public GravityDirection GravityDirection { get { return m_gravityDirection; } }
		public Vector2 Velocity { get { return m_velocity; } }
		public bool HasPhysics { get { return m_hasPhysics; } }
		public COL_RESPONSE_STRUCT ColResponse { get { return m_colResponse; } }
		public bool IsOnPlatform { get { return m_colResponse.m_isOnPlatform; } }
		public bool IsOnGround { get { return m_colResponse.m_isOnGround; } }
		public bool IsOnWall { get { return m_colResponse.m_isOnWall; } }
		public bool IsOnDiag { get { return m_colResponse.m_isOnDiag; } }
		public bool IsNotFallingOnEdges { get { return m_isNotFallingOnEdges; } set { m_isNotFallingOnEdges = value; } }
		public Int32 Force { get { return m_force; } }
		public CLASS_PARTICULE PartGroup { get { return m_partGroup; } }
		public CLASS_PARTICULE PartGroupHit { get { return m_partGroupHit; } }
		public List <int> PartShotsIdx { get { return m_partShotsIdx; } }
		public CLASS_GEN PartResponseHit { get { return m_partResponseHit; } }
		#endregion
		#region Constructor
		public WorldObject ()	{
			// Each object takes the next static id; the ushort wraps to 0 after 65535 objects.
			m_listId = s_listIdx++;
			m_partShotsIdx =			new List<int>();
			m_partShotsDec =			new List<Vector2>();
			m_partShots =					new List<CLASS_GEN>();
			m_isAlive=true;
			m_gravityAcceleration = GRAVITY_ACCELERATION_BASE;
			m_moveAcceleration = MOVE_ACCELERATION_BASE;
			m_groundDragFactor = GROUND_DRAG_FACTOR_BASE;
			m_airDragFactor = AIR_DRAG_FACTOR_BASE;
			m_isRandomFrame = false;
			m_partDecoIdx = -1;
			m_partDeco =	null;
			m_partCollisionRespOnFootIdx =	-1;

			m_colResponse.m_isOnBooster = false;
			m_colResponse.m_isOnWall = false;
			m_colResponse.m_isOnDiag = false;
			m_colResponse.m_isOnGround = false;

			m_isCollisionSet =						false;
			m_collPartToWOCb =										new CLASS_GEN.TYPE_GEN_CALLBACK(CollPartToWOCb);
			// m_partGroup is still null at this point, so the hit group starts as null.
			m_partGroupHit =											m_partGroup;
			m_scale =															1;
			m_updateSprite =											true;
			m_audioEmitter =											new AudioEmitter();
		}
		protected WorldObject (Zone _zone)
			:
			this () {
			m_world =											_zone.World;
		}
		/// <summary>
		/// Constructor
		/// </summary>
		protected WorldObject(World _world)
			:
			this() {
			m_world =											_world;
		}
		/// <summary>
		/// Constructor
		/// </summary>
		public WorldObject(String _file, ContentManager _content, SpriteBatch _spriteBatch, Zone _zone, UInt16 _listId)
			:
			this()
		{
			if (_file != null)
			{
				m_sprite =										new CLASS_SPR(_file, _content, _spriteBatch);
			}
			// With a null file no sprite is loaded and both sprite fields stay null.
			m_baseSprite =					m_sprite;
			m_world =								_zone.World;
		}
		#endregion //Constructor
		#region Destructors
		/// <summary>
		/// Function to release all the elements of the structure
		/// </summary>
		public override void Dispose()
		{
			// Only the base sprite is disposed; m_sprite may point to the same object or to one
			// owned elsewhere.
			if (m_baseSprite != null) {
				m_baseSprite.Dispose();
			}
			m_baseSprite = null;
			m_sprite = null;
			if (m_collisionPartList != null) {
				for (int i=0;i<m_collisionPartList.Count;i++) {
					m_collisionPartList[i].Dispose();
				}
				m_collisionPartList.Clear();
				m_collisionPartList = null;
			}
			m_collPartToWOCb = null;
			m_collisionRespOnFootCb = null;
			m_world = null;
			m_partGroup = null;
			m_partGroupHit = null;
			m_partShots.Clear();
			m_partShots =						null;
			m_partShotsIdx.Clear();
			m_partShotsIdx =				null;
			m_partShotsDec.Clear();
			m_partShotsDec =				null;
			m_partResponseHit =			null;
			if (m_partDeco != null) {
				m_partDeco =						null;
			}
			m_audioEmitter =						null;
			base.Dispose();
		}
		#endregion //Destructors
		#region Initialize
		protected virtual void Initialize () {
			if (m_partDecoIdx !=	-1) {
				m_partDeco =	m_partGroup.Ark_PartStartGenerator(m_partDecoIdx);
				m_partDeco.Ark_GenSetCoordXY(Position.X + m_partDecoDec.X, Position.Y + m_partDecoDec.Y);
			}
		}
		protected void SetSpriteParams () {
			//Sprite
			m_sprite.m_sprX =												m_position.X;
			m_sprite.m_sprY =												m_position.Y;
			m_sprite.m_sprZ = m_Z;
			m_sprite.m_sprRotation = m_rotation;

			//By default :
			m_sprite.m_sprScaleX =										m_scale;
			m_sprite.m_sprScaleY =										m_scale;
			if (m_isRandomFrame) {
				m_sprite.Ark_SprResetFlg (FLG_GPH.GPH_FLG_ONESHOT);
				// Picks a random start frame; the modulo needs m_sprFrmNb to be non-zero.
				m_sprite.m_sprFrmCur =									(Int16)(CLASS_TOOLS.m_random.Next() % m_sprite.m_sprFrmNb);
			}

			// The flash effect is pointed at the current sprite so it follows sprite swaps.
			CLASS_EFT_SHD_FLASH flash = (CLASS_EFT_SHD_FLASH)(m_sprite.GetEffect(EFFECT_TYPE.EFT_SHD_FLASH));
			if (flash != null) {
				flash.Graph = m_sprite;
			}
		}
		#endregion //Initialize
		#region Functionnal
		#region Public
		public virtual void ReInit () {
			// Sets the object to not alive while refilling life; Revive sets it alive again.
			m_isAlive =														false;
			m_life =															m_maxLife;
		}
		#region Call Back
		/// <summary>
		/// This function is executed on a particule collides with the WO
		/// </summary>
		public virtual Int16 CollPartToWOCb (CLASS_GEN _gen, CLASS_BOUL _boul, Int32 _idxGen, Int32 _idxBoul, EVENT_CB_GEN _event, Int32 _param) {
			// The response runs only for a live particle hitting a live object.
			if (_boul.m_boulLife > 0 && IsAlive) {
				Vector2 partResponsePos =													Position;
				int part = 0;
				// Uses the first collision part whose type matches the generator; if none matches,
				// part 0 is used, so the list must hold at least one entry.
				for (int i= 0; i < m_collisionPartList.Count; i++) {
					if (m_collisionPartList [i].m_partsType == _gen.m_genType) {
						part =															i;
						break;
					}
				}
				partResponsePos.X +=														m_collisionPartList[part].m_partResponseDec.X;
				partResponsePos.Y +=														m_collisionPartList[part].m_partResponseDec.Y;
				// The hit comes from the right when the particle sprite is right of the object
				// position, otherwise from the left.
				SetHitDirection(								(DIRECTION)(_boul.m_boulGph.m_gphX - m_position.X > 0 ? (int)DIRECTION.RIGHT : (int)DIRECTION.LEFT));
				if (m_collisionPartList[part].m_consequenceCb != null) {
					return m_collisionPartList[part].m_consequenceCb (this, m_collisionPartList[part].m_partResponseIdx, partResponsePos, m_collisionPartList[part].m_partsType, _gen.m_genForce, this, _gen.m_genHandler);
				}
			}

			// When no consequence callback returns first, these two particle types return -1 and
			// all others 1.
			if (_gen.m_genType == (UInt32)PARTICULE_TYPE.PARTICULE_TYPE_SHOT_HOST_GND || _gen.m_genType == (UInt32)PARTICULE_TYPE.PARTICULE_TYPE_WO_TO_WO) {
				return -1;
			}

			return 1;
		}
		/// <summary>
		/// Called when It collides with a actor, that does not take control 
		/// on the object when hitting (CollActorRespKillMeCb is the opposite function)
		/// </summary>
		virtual public short CollActorRespHitMeCb (WorldObject _actor, Int32 _partResponseIdx, Vector2 _partResponsePos, int _type, Int32 _force, WorldObject _origin, int _idxGen) {
			_origin.Hit(_force);
			if (_partResponseIdx > -1) {
				CLASS_GEN partResponseGenerator =							_origin.PartGroup.Ark_PartStartGenerator(_partResponseIdx);
				partResponseGenerator.Ark_GenSetCoordXY(_partResponsePos.X, _partResponsePos.Y);
			}
			return 1;
		}
		public short CollWORespHitMePartCb(WorldObject _worldObject, Int32 _partResponseIdx, Vector2 _partResponsePos, int _type, Int32 _force, WorldObject _origin, int _idxGen) {
			if (_partResponseIdx > -1) {
				CLASS_GEN partResponseGenerator =							m_partGroupHit.Ark_PartStartGenerator(_partResponseIdx);
				partResponseGenerator.Ark_GenSetCoordXY(_partResponsePos.X, _partResponsePos.Y);
			}

			switch ((PARTICULE_TYPE)_type) {
				case PARTICULE_TYPE.PARTICULE_TYPE_SHOT_HOST_GND:
					_worldObject.Hit(_force);
					break;
				case PARTICULE_TYPE.PARTICULE_TYPE_AI_BOMB:
					_worldObject.Hit(_force);
					break;
				case PARTICULE_TYPE.PARTICULE_TYPE_GROUND_MONSTER:
					_worldObject.Hit(_force);
					break;
				case PARTICULE_TYPE.PARTICULE_TYPE_BULLET_BLEND:
					_worldObject.Hit(_force);
					break;
				case PARTICULE_TYPE.PARTICULE_TYPE_LIFE:
					_worldObject.Hit(_force);
					break;
				case PARTICULE_TYPE.PARTICULE_TYPE_FLOOR_ATTACK:
					_worldObject.Hit(_force);
					break;
				case PARTICULE_TYPE.PARTICULE_TYPE_LASER_RED:
					_worldObject.Hit(_force);
					break;
				default:
					break;
			}
			return 1;
		}

		public short CollActorRespHitMePartCb(WorldObject _actor, Int32 _partResponseIdx, Vector2 _partResponsePos, int _type, Int32 _force, WorldObject _origin, int _idxGen) {
			if (_partResponseIdx > -1) {
				CLASS_GEN partResponseGenerator =							_origin.PartGroup.Ark_PartStartGenerator(_partResponseIdx);
				partResponseGenerator.Ark_GenSetCoordXY(_partResponsePos.X, _partResponsePos.Y);
			}

			switch ((PARTICULE_TYPE)_type) {
				case PARTICULE_TYPE.PARTICULE_TYPE_SHOT_HOST_GND:
					_actor.Hit(_force);
					break;
				case PARTICULE_TYPE.PARTICULE_TYPE_GROUND_MONSTER:
					// The player always takes 1 damage from ground monsters, whatever the
					// generator force.
					if (_actor is ActorPlayer) {
						_actor.Hit(1);
					}
					else {
						_actor.Hit(_force, _idxGen);
					}
					break;
				case PARTICULE_TYPE.PARTICULE_TYPE_AI_BOMB:
					_actor.Slow();
					// The callback returns 1 when EatsShit is true and -1 otherwise.
					if (_actor.EatsShit ())  {
						return 1;
					}
					return -1;
				case PARTICULE_TYPE.PARTICULE_TYPE_BULLET_BLEND:
					SFMAGame.AudioBank.PlaySound("PLAYERHIT", _actor.AudioEmitter);
					_actor.Hit(_force);
					break;
				case PARTICULE_TYPE.PARTICULE_TYPE_LIFE:
					_actor.Collect(_force, 						_partResponsePos.X, _partResponsePos.Y);
					break;
				case PARTICULE_TYPE.PARTICULE_TYPE_FLOOR_ATTACK:
					_actor.Hit(_force);
					break;
				case PARTICULE_TYPE.PARTICULE_TYPE_LASER_BLUE:
					_actor.Hit(_force);
					break;
				case PARTICULE_TYPE.PARTICULE_TYPE_LASER_RED:
					_actor.Hit(_force, _idxGen);
					break;
				case PARTICULE_TYPE.PARTICULE_TYPE_DEADLY:
					// A deadly particle deals damage equal to this object's own life, not the
					// actor's.
					_actor.Hit(m_life);
					break;
				case PARTICULE_TYPE.PARTICULE_TYPE_SHOT_HOST_AIR:
					_actor.Hit(_force);
					return -1;
				case PARTICULE_TYPE.PARTICULE_TYPE_LASER_SLOW:
					_actor.Slow();
					break;
				default:
					break;
			}
			return 1;
		}
		virtual public short CollActorRespKillMeCb (WorldObject _actor, Int32 _partResponseIdx, Vector2 _partResponsePos, int _type, Int32 _force, WorldObject _origin, int _idxGen) {
			GameLibrary.LowLevel.CLASS_GAMEPAD.m_gpad.StartVibrate(0.2f, 1, 10);
			_origin.Kill();
			if (_partResponseIdx > -1) {
				CLASS_GEN partResponseGenerator =							_origin.PartGroup.Ark_PartStartGenerator(_partResponseIdx);
				partResponseGenerator.Ark_GenSetCoordXY(_partResponsePos.X, _partResponsePos.Y);
			}
			// Ground host shots and object-to-object particles return -1; other types return 1.
			if (_type == (UInt32)PARTICULE_TYPE.PARTICULE_TYPE_SHOT_HOST_GND || _type == (UInt32)PARTICULE_TYPE.PARTICULE_TYPE_WO_TO_WO) {
				return -1;
			}
			return 1;
		}
		public short CollActorRespHitOtherCb(WorldObject _actor, Int32 _partResponseIdx, Vector2 _partResponsePos, int _type, Int32 _force, WorldObject _origin, int _idxGen) {
			_actor.Hit(m_force);
			if (_partResponseIdx > -1) {
				CLASS_GEN partResponseGenerator =							_origin.PartGroup.Ark_PartStartGenerator(_partResponseIdx);
				partResponseGenerator.Ark_GenSetCoordXY(_partResponsePos.X, _partResponsePos.Y);
			}
			     
			return -1;
		}

		public short CollActorRespKillOtherCb(WorldObject _actor, Int32 _partResponseIdx, Vector2 _partResponsePos, int _type, Int32 _force, WorldObject _origin, int _idxGen) {
			// Objects already at zero life or below are skipped, so no kill response or particle
			// is started twice.
			if (_actor.Life > 0) {
				// Kill(false) sets life to 0 and leaves m_isAlive untouched.
				_actor.Kill(false);
				if (_partResponseIdx > -1) {
					CLASS_GEN partResponseGenerator =							_origin.PartGroup.Ark_PartStartGenerator(_partResponseIdx);
					partResponseGenerator.Ark_GenSetCoordXY(_partResponsePos.X, _partResponsePos.Y);
				}
			}
			return -1;
		}
		#endregion //Call Back
		#endregion //Public
		#region Virtual Methods
		virtual public bool EatsShit ()  {
			return false;
		}
		virtual public void Slow () {
			
		}
		virtual public void SetHitDirection (DIRECTION _dir) {

		}
		virtual public void AddToQueue (COLLECTIBLE_REWARD_TYPE _collectibleType) {

		}
		#endregion
		#region Life Management
		public virtual void Heal(Int32 _healValue)
		{
			m_life +=																			_healValue;
			// Healing is capped at m_maxLife; a negative value can lower life below zero without
			// calling Kill.
			if (m_life > m_maxLife)
			{
				m_life =																		m_maxLife;
			}
		}
		public virtual void Revive () {
			m_isAlive = true;
			// The collider is shifted by the same offset before the position changes, so both
			// return to the spawn point together.
			m_collision.UpdatePosition (m_originalPosition - m_position);
			m_position =					m_originalPosition;
		}
		virtual public void Hit(Int32 _damage, Int32 _idxPart) {
			Hit(_damage);
		}
		virtual public void Hit(Int32 _damage) {
			m_life -=						_damage;
			// Death triggers once life reaches zero or below; the death particle starts only when
			// an index is set.
			if (m_life <= 0) {
				if (m_partDeathIdx > -1) {
					CLASS_GEN partDeathGenerator =										m_partGroup.Ark_PartStartGenerator(m_partDeathIdx);
					partDeathGenerator.Ark_GenSetCoordXY(m_position.X + m_partDeathDecX, m_position.Y + m_partDeathDecY);
				}
				Kill();
			}
		}
		/// <summary>
		/// With true the object becomes not alive; with false only life is zeroed. Both stop shots
		/// and deco.
		/// </summary>
		virtual public void Kill (bool _isDying) {
			if (_isDying) {
				m_isAlive =							false;
			}
			else {
				m_life =								0;
			}
			StopShoot();
			StopDeco();
		}
		virtual public void Kill () {
			Kill(true);
		}
		virtual public void Collect (int _value, float _posX, float _posY) {
			
		}
		#endregion
		#region Collisions & Scenery Interaction
		protected virtual Vector2 HandleCollisions(Vector2 _movement)
		{
			Vector2 response =						m_position;
			// Contact flags are reset every step and refilled by ComputeCollision through the ref
			// struct, so they reflect only the current frame.
			m_colResponse.m_isOnGround =		m_colResponse.m_isOnDiag =
			m_colResponse.m_isOnWall =			m_colResponse.m_isOnBooster = 
			m_colResponse.m_isOnPlatform =	m_colResponse.m_collDetectedHoriz =
			m_colResponse.m_collDetectedVert =	false;
			m_colResponse.m_platMovement =		Vector2.Zero;

			//If it has a zone
			if (Zone != null) {
					if (Zone.ZoneTiles != null) {
						// Only the player collides with the wall segments; every other object gets
						// null for them.
						if (this is ActorPlayer) {
							response =
			                  m_collision.ComputeCollision(
			                      Zone.ZoneTiles,
			                      _movement,
			                      m_gravityVector, Decorations.Wall.WallsSegments, ref m_colResponse);
						}
						else {
							response =
										m_collision.ComputeCollision(
												Zone.ZoneTiles,
												_movement,
												m_gravityVector, null, ref m_colResponse);
						}
					}
			}
			return response;
		}
		protected virtual void HandleEdgeCollisions(float _elapsed) {
			int sprLin;
			int tileXOffset;
			int deltaTileX;
			float x;
			float y;
			Rectangle boundingRectangle =										BoundingRectangle;

			// The leading edge depends on direction: right edge when moving right, left edge
			// otherwise, including when movement is zero.
			if (m_movement.X > 0) {
				x =																					boundingRectangle.Right;
			}
			else {
				x =																					boundingRectangle.Left;
			}
				y =																					boundingRectangle.Bottom;
			// Tiles are 64 pixels; sprLin is the tile row under the bounding box bottom, e.g. y =
			// 130 gives row 2.
			sprLin =															(int)(Math.Floor((float)(y / 64f)));
			tileXOffset =													(int)(Math.Floor((float)(x / 64f)));

			// The movement is scaled by elapsed relative to a 60 fps step, then added to the tile
			// column; at 60 fps a movement of 1 looks one tile ahead.
			deltaTileX =															(int)Math.Floor (tileXOffset + m_movement.X * (_elapsed / (1f / 60f)));

			// Stops the object if the next tile ahead is solid or the tile below its leading edge
			// is empty, so it never walks into walls or off ledges.
			if (Zone.GetHardness(deltaTileX, sprLin) == TileCollision.Impassable ||
					Zone.GetHardness(tileXOffset, sprLin + 1) == TileCollision.Passable) {
				m_velocity =											Vector2.Zero;
			}
		}
		/// <summary>
		/// Handle particules
		/// </summary>
		virtual protected void HandleParticuleCollisions ()	{
			if (m_collisionPartList != null) {
				// Dead or zero-life objects skip particle tests, so they are never hit twice.
				if (m_isAlive && m_life > 0) {
					// The collision part types are ORed into a single mask so one query tests
					// every particle type this object reacts to.
					UInt32 flag =																0;
					for (int i = 0; i < m_collisionPartList.Count; i++) {
						flag |=																(UInt32)m_collisionPartList[i].m_partsType;
					}
					// A zero mask means no part types are registered, so the query is skipped.
					if (flag != 0) {
			         Int32 res =
			             CLASS_PARTICULE.Ark_PartColGenRadToRectAllGroups(
			                 m_collPartToWOCb, HitRectangle, flag, -1);
					}
				}
			}
		}
		#endregion //Collisions
		#endregion //Functionnal
		#region Sprite
		virtual protected float GetHitPosX () {
			float posX;
			posX = m_sprite.m_sprColBox[(int)SPR_COL.HIT].m_colBBoxX - m_sprite.m_sprOriginX;
			return posX;
		}
		public void SetNewCollision (CLASS_SPR _sprite) {
			Vector2 center = Vector2.Zero;
			m_collision.SetNewRectCollision (m_position, (int)(_sprite.m_sprColBox[(int)SPR_COL.MAIN].m_colBBoxW), (int)(_sprite.m_sprColBox[(int)SPR_COL.MAIN].m_colBBoxH));
			// The collision origin is the centre of the MAIN box relative to the sprite origin,
			// e.g. box X 10, width 20, origin 16 gives 4.
			center.X =																				_sprite.m_sprColBox[(int)SPR_COL.MAIN].m_colBBoxX + _sprite.m_sprColBox[(int)SPR_COL.MAIN].m_colBBoxW / 2 - _sprite.m_sprOriginX;
			center.Y =																				_sprite.m_sprColBox[(int)SPR_COL.MAIN].m_colBBoxY + _sprite.m_sprColBox[(int)SPR_COL.MAIN].m_colBBoxH / 2 - _sprite.m_sprOriginY;
			m_collision.SetOrigin(center);
			m_isCollisionSet =																true;
		}
		public void SetNewCollision () {
			Vector2 center =																	Vector2.Zero;

			m_collision.SetNewRectCollision (m_position, (int)(m_sprite.m_sprColBox[(int)SPR_COL.MAIN].m_colBBoxW), (int)(m_sprite.m_sprColBox[(int)SPR_COL.MAIN].m_colBBoxH));
			center.X =																				m_sprite.m_sprColBox[(int)SPR_COL.MAIN].m_colBBoxX + m_sprite.m_sprColBox[(int)SPR_COL.MAIN].m_colBBoxW / 2 - m_sprite.m_sprOriginX;
			center.Y =																				m_sprite.m_sprColBox[(int)SPR_COL.MAIN].m_colBBoxY + m_sprite.m_sprColBox[(int)SPR_COL.MAIN].m_colBBoxH / 2 - m_sprite.m_sprOriginY;
			m_collision.SetOrigin(center);
			m_isCollisionSet =																true;
		}
		public void SetSprite(CLASS_SPR _sprite)
		{
			if (m_sprite != null) {
				// The current shader is carried to the new sprite before the swap.
				_sprite.SprCurShader =											m_sprite.SprCurShader;
			}
			m_sprite =																			_sprite;
			SetSpriteParams();
		}
		virtual public void UpdateSprite(float _elapsed) {
			if (m_sprite != null) {
				m_sprite.m_sprX =																m_position.X;
				m_sprite.m_sprY =																m_position.Y;
				m_sprite.Ark_SprProcess(_elapsed);
			}
		}
		#endregion
		#region Physics
		protected virtual void ApplyPhysics(float _elapsed)
		{
			float elapsed =										_elapsed;
			m_previousPosition =									m_position;
			Vector2 previousPosition =						Position; // Used to determine whether the entity has moved
			Vector2 deltaPosition =							Vector2.Zero;
			Vector2 constAccel;

			// Scales the per-frame input to the actual step: at 60 fps the factor is 1, at 30 fps
			// (elapsed 1/30) it halves the movement term.
			Vector2 movement =									m_movement * ((1f / 60f) / elapsed);
			constAccel.X =										m_moveSpeed * movement.X * m_moveAcceleration;
			// Gravity is always applied along local Y; SetMovement rotates input into this frame
			// for the other gravity directions.
			constAccel.Y =										m_gravityAcceleration;


			// Constant-acceleration step, d = v*t + a*t^2/2, taken before the velocity is updated
			// so the old velocity is used for the displacement.
			deltaPosition =										m_velocity * elapsed + constAccel * elapsed * elapsed / 2;

			//apply acceleration
			m_velocity.X +=											constAccel.X * elapsed;
			m_velocity.Y +=											constAccel.Y * elapsed;

			// Drag multiplies horizontal velocity once per call, so its strength depends on frame
			// rate: at 60 fps on ground 0.58 leaves about 58% of X velocity each step.
			if (IsOnGround)	{
				m_velocity.X *=									m_groundDragFactor;
			}
			else {
				m_velocity.X *=									m_airDragFactor;
			}

			// While walking on a diagonal the vertical velocity is cleared so gravity does not
			// build up along the slope.
			if (m_movement.X != 0 && IsOnDiag) {
				
				m_velocity.Y =										0;
			}
			// HandleCollisions returns the collider position; subtracting the collision origin
			// turns it back into the object position.
			m_position =										HandleCollisions(deltaPosition) - m_collision.GetOrigin();
			if (m_isNotFallingOnEdges) {
				HandleEdgeCollisions(elapsed);
			}
			else {
				// Without edge handling, an axis that did not move this step (blocked by a tile)
				// has its velocity zeroed so speed does not build up against walls or floors.
				if (Position.X == previousPosition.X) {
					m_velocity.X =									0;
				}
				if (Position.Y == previousPosition.Y) {
					m_velocity.Y =									0;
				}
			}


		}
		#endregion
		#region Set
		virtual public void SetMovement (Vector2 _movement) {
			m_hasPhysics =											true;
			m_movement =													_movement;
			switch (m_gravityDirection) {
				case GravityDirection.LEFT:
					// For LEFT gravity, input is rotated 90 degrees so local X follows the floor.
					m_movement.X =											-_movement.Y;
					m_movement.Y =											_movement.X;
					break;
				case GravityDirection.RIGHT:
					m_movement.X =											_movement.Y;
					m_movement.Y =											-_movement.X;
					break;
				case GravityDirection.UP:
					m_movement.Y =											-_movement.Y;
					m_movement.X =											_movement.X;
					break;
				default:
					break;
			}
		}
		virtual public void SetDeltaPosition (Vector2 _position) {
			// Direct placement turns physics off until SetMovement is called again.
			m_hasPhysics =											false;
			// The collider is shifted by the offset from the old position, so this must run before
			// m_position is overwritten.
			m_collision.UpdatePosition (_position - m_position);
			m_position =												_position;
		}
		#endregion
		#region Update / Draw
		virtual public void Update(float _elapsed)
		{
			float elapsed =																	_elapsed;

			if (m_hasPhysics)	{
				ApplyPhysics (elapsed);
			}

			HandleParticuleCollisions();

			if (m_updateSprite) {
				UpdateSprite(elapsed);
			}
			UpdatePartPos ();

			// The audio emitter follows the object so sounds play from its position.
			m_audioEmitter.Position =												new Vector3 (m_position, 0);
		}
		virtual public void UpdateSpritesOnly (float _elapsed) {
			UpdateSprite(_elapsed);
		}
		private void UpdatePartPos () {
			for (int i= 0; i < m_partShots.Count; i++) {
				// A generator is moved only while its handler still matches the stored index;
				// otherwise the slot has been reused by another effect.
				if (m_partShots[i] != null && m_partShots[i].m_genHandler == m_partShotsIdx[i]) {
					// When the sprite is mirrored the X offset is subtracted, so shots follow the
					// flipped side.
					m_partShots[i].Ark_GenSetCoordXY((m_sprite.m_sprFlg & FLG_GPH.FLIPH) != 0 ? (Position.X - m_partShotsDec[i].X) :
						(Position.X + m_partShotsDec[i].X), (Position.Y + m_partShotsDec[i].Y));
				}
			}
			if (m_partDeco != null && m_partDeco.m_genHandler == m_partDecoIdx) {
				m_partDeco.Ark_GenSetCoordXY((Position.X + m_partDecoDec.X), (Position.Y + m_partDecoDec.Y));
			}
		}
		virtual public void Draw(float _elapsed) {
			if (m_sprite != null) {
					m_sprite.Ark_SprDisplayToZSort();
			}
		}
		#endregion
		#region Particules
		public void SetPartDeco (Int32 _partDecoIdx, Vector2 _partDecoDec) {
			SetPartDeco(_partDecoIdx,	_partDecoDec, m_partGroup);
		}
		public void SetPartDeco (Int32 _partDecoIdx, Vector2 _partDecoDec, CLASS_PARTICULE _partGroup) {
			m_partDecoDec =					_partDecoDec;
			if (m_partDeco != null) {
				// The generator is killed only if its handler still matches, so an effect that now
				// belongs to another owner is left alone; the reference is cleared either way.
				if (m_partDeco.m_genHandler == m_partDecoIdx) {
					m_partDeco.Ark_GenKill();
				}
				m_partDeco = null;
			}
			m_partDecoIdx =						_partDecoIdx;
			if (_partDecoIdx > -1) {
				m_partDeco =						_partGroup.Ark_PartStartGenerator(m_partDecoIdx);
				m_partDeco.Ark_GenSetCoordXY((Position.X + m_partDecoDec.X), (Position.Y + m_partDecoDec.Y));
			}
		}
		public void StartDeco (Int32 _partDecoIdx, Vector2 _partDecoDec) {
			SetPartDeco(_partDecoIdx,	_partDecoDec);
		}
		virtual public void StopDeco () {
			if (m_partDeco != null) {
				if (m_partDeco.m_genHandler == m_partDecoIdx) {
					m_partDeco.Ark_GenKill();
				}
				m_partDeco = null;
			}
		}
		virtual public void StopShoot () {
			for (int i= 0; i < m_partShots.Count; i++) {
				if (m_partShots[i] != null) {
					// Same handler check as for the deco: only generators still owned by this
					// object are killed.
					if (m_partShots[i].m_genHandler == m_partShotsIdx [i]) {
						m_partShots[i].Ark_GenKill();
					}
					m_partShots[i] =						null;
				}
			}
		}
		virtual public void StartShoot () {
			for (int i= 0; i < m_partShots.Count; i++) {
				// Only empty slots are restarted, so calling this twice does not start a shot
				// twice.
				if (m_partShots[i] == null) {
					m_partShots[i] = m_partGroup.Ark_PartStartGenerator(m_partShotsIdx [i]);
					// New shots are positioned with the deco offset; UpdatePartPos moves them to
					// their own offsets on the next update.
					m_partShots[i].Ark_GenSetCoordXY((Position.X + m_partDecoDec.X), (Position.Y + m_partDecoDec.Y));
				}
			}
		}
		#endregion //Particules
	} //Class
} //NameSpace
