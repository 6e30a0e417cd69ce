using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using HELLYEAH_Shared;

namespace GameLibrary.LowLevel
{

public class CLASS_GEN : IDisposable
{
	// generator type handler
	public	CLASS_PARTICULE		m_genPartParent;					// Handler of the Particule containing the Generator
	public	CLASS_GEN			m_genRef;							// Generator Reference : used only by clone
	public	int					m_genHandler;						// Generator Handler
	public	int					m_genSprHandler=-1;					// Sprite handler (where the Generator is displayed or for easy parts managing
	public	int					m_genIndexTabGen;					// Generator tab index in the particle
	public	int					m_genCloneIdx;						// Generator index of the clone (otherwise 0)
	public	HOLD_CATEGORY		m_genHoldCategory;					// Which Level of Hold belongs to this Generator or Bullet
	public	CLASS_GPH			m_genGphToCopy;						// Graph used for created Bullet
	public	bool				m_genGphChange;						// Change of GraphIdx asked
	public	bool				m_genCameraOn;						// Translate Particles on Camera if activated
	public SHADER_TYPE			m_genShaderType;					// Which shader to Apply on Particles
	
// Generator global part
	public	float				m_genCoordX;						// X coordinate
	public	float				m_genCoordY;						// Y coordinate
	public	float				m_genCoordZ;						// Z coordinate
	public	float				m_genAngStart;						// Start angle
	public	float				m_genAngStop;						// Stop angle
	public	float				m_genAngInc;						// Angle incrementation
	public	float				m_genAngCur;						// Actual angle (+ variation)
	public	float				m_genAngEcart;						// Angle between boulettes
	public	short				m_genBoulItNb;						// Number of boulette created during one iteration
	public	short				m_genFreq;							// Creation frequency
	public	float				m_genFreqCur;						// Actual Creation frequency (if variation)
	public	short				m_genTimeActif;						// Active time in frame
	public	short				m_genTimePause;						// Pause time in frame
	public	float				m_genTimeCur;						// Actual time in frame
	public	short				m_genIterStart;						// Start Iteration
	public	short				m_genBoulCount;						// Bullet counter
	public	short				m_genBoulCountMax;					// Maximum Bullet counter (to estimate)
	public	uint				m_genType;							// Type
	public	short				m_genNbClone;						// Number of clone of this generator
	public	short				m_genBoulNbMax;						// Maximun number of bullets
	public	short				m_genBoulCurMin;					// current bullet min
	public	short				m_genBoulCurMax;					// current bullet max
	public	float				m_genZFar;							// Z far to display
	public	float				m_genZNear;							// Z near to display
	public	float				m_genRadius;						// Radi√π to collide with other generator ;
	public	FLG_GEN				m_genFlg;							// Bitfield to add option for this Generator
	public	FLG_GEN2			m_genFlg2;							// Bitfield to add option for the Particle Effect

	public	CLASS_BOUL[]		m_genBoul;							// Array of Bullet (size Nb_Boulette_Max) in this Generator

	public	uint				m_genGlobalFlag;					// 32 bit flag for 
	public	float				m_genGlobSpeed;						// Speed for all bullets of the generator
	public	float				m_genGlobScaleX;					// GlobalScale for all bullets of the generator
	public	float				m_genGlobScaleY;					// GlobalScale for all bullets of the generator
	public	short				m_genGlobVariFreqV;					// Frequency to change variation in frame of vertical movement (0 for none)
	public	short				m_genGlobVariFreqH;					// Frequency to change variation in frame of horizontal movement (0 for none)
	public	float				m_genGlobVariAmpV;					// Maximun amplitude of variation for vertical movement
	public	float				m_genGlobVariAmpH;					// Maximun amplitude of variation for horizontal movement
	public	float				m_genGlobVariAmpProg;				// Variation progression 
	public	float				m_genScrLimitLeft;					// Left limit of screen (to kill bullets that comes out of screen)
	public	float				m_genScrLimitRight;					// Right limit of screen
	public	float				m_genScrLimitUp;					// Up limit of screen
	public	float				m_genScrLimitDown;					// Down limit of screen
	public	Vector2 m_genGravVect;						// Wind or water vector
	public	float				m_genGravAngle;						// Gravity Angle
	public	float				m_genGravForce;						// Gravity Force
	public	float				m_genRebondFactor;					// Rebond factor ;
	public	float				m_genAngDelta;						// Angle delta if Boulette refer to himself
	public	CLASS_GPH			m_genGphTarget;						// Graph target if Boulette has to point a target
	
// Bullet part
	public	short				m_genBoulLife;						// Bullet life time
	public	float				m_genBoulRotate;					// Bullet rotation (0= nothing) in radian
	public	float				m_genRotAxe;						// Rotate axe (0 = rotation on itself, 1=rotation around) depend of ZeroIsOnBorder
	public	float				m_genVectAxe;						// Rotation vector for axe (see m_RotAxe)
	public	float				m_genSpeedMin;						// Bullet min speed
	public float				m_genSpeedMax;						// Bullet max speed
	public	float				m_genSpeedInc;						// Bullet speed increment (if !=0 , speeda become speedb)
	public	float				m_genScaleXMin;						// Scale X min if not 0
	public	float				m_genScaleYMin;						// Scale Y min if not 0
	public	float				m_genScaleXMax;						// Scale X max if not 0
	public	float				m_genScaleYMax;						// Scale Y max if not 0
	public	float				m_genScaleIn;						// Scale increment (if !=0 , min become max)
	public	float				m_genScaleOut;						// Scale decrement (if !=0 , max become min)
	public	float				m_genAlphaMin;						// Alpha value for the bullet (if 0 bullet is remove)
	public	float				m_genAlphaMax;						// Alpha value for the bullet (must be > m_AlphaMin ,if 0 bullet is remove)
	public	float				m_genFadeIn;						// Alpha fade in timer (alpha from 0 to m_Alpha during m_AlphaTimeInc)
	public	float				m_genFadeOut;						// Alpha fade out timer (alpha from m_Alpha to 0 during m_AlphaTimeDec)
	public	short				m_genFrmStart;						// Frame start number
	public	short				m_genFrmStop;						// Frame stop number
	public	short				m_genFrmLoop;						// Frame loop
	public	short				m_genFrmCur;						// Current frame if dont move
	public	float				m_genAnmSpeed;						// Anim speed between Start & Stop (< 0 : current frame is a scaler index; 0 = none,> 0 is the speed , visual playback) 
	public	float				m_genAnmSpeedCur;					// Current anim speed

	public	short				m_genCycFreq;						// Frequence for cycle change time in frame, zero if no cycle
	public	short				m_genCycNb;							// number of cycle
	public	ushort				m_genCycMask;						// Accumulated bitmask of all Cycles
	public	short				m_genForce;							// Bullet's gravity force
	public	int					m_genVar32;							// 32bit Variable ready use (like for grid columns & rows add/mult CB)
	public	int					m_genVar32Rec;						// 32bit Variable ready use in Recurs Mode
	public	Vector2 m_genVarVector;						// XY Vector Variable ready use

// random part
	public	float				m_genRndDelay;						// Random time for delay the creation of bullets
	public	short				m_genRndFreq;						// Random Delay freq time between bullets (0= nothing)
	public	short				m_genRndBoulLife;					// Random Bullet life time between bullets (0= nothing)
	public	float				m_genRndCoordX;						// Random position 
	public	float				m_genRndCoordY;						// Random position 
	public	float				m_genRndAlpha;						// Random alpha
	public	float				m_genRndScale;						// Random Scale
	public	float				m_genRndAngle;						// Random angle 
	public	float				m_genRndSpeed;						// Random speed
	public	float				m_genRndRotate;						// Random rotate 
	public	float				m_genRndRebondVector;				// Random rebound vector 
	public	float				m_genRndRebondFactor;				// Random rebound factor 
	public	short				m_genRndFrame;						// Random frame shift between FrmStart et FrmEnd * nb frame
	public	short				m_genRndCountPart;					// Random count bullet 
	public	ushort				m_genRndMaskOnce;					// Bit mask for wich cycle to a applied a random once

	
// For recursive generator 	
	public	short				m_genRecInterFreq;					// frequency between 2 intermediate generator
	public	short				m_genRecInterNb;					// Number of intermediate generator 
	public	short				m_genRecInterNbCur;					// Current number of iteration
	public	CLASS_GEN			m_genRecStart;						// Start recursive generator
	public	CLASS_GEN			m_genRecEnd;						// End recursive generator
	public	CLASS_GEN			m_genRecInter;						// Intermediate recursive generator
	public uint				m_genRecMaskBoulOrGen;				// Boulette (0) or Generator (1) track for each step of the bitmask of Cycles
	public	ushort				m_genRecStartMask;					// bitmask for empty or has bits set in m_cycMask for Start generator 
	public	ushort				m_genRecEndMask;					// bitmask for empty or has bits set in m_cycMask for End generator 
	public	ushort				m_genRecInterMask;					// bitmask for empty or has bits set in m_cycMask for Inter generator
	public	short				m_genRecStartIdx;					// Start recursive Index
	public	short				m_genRecEndIdx;						// End recursive Index
	public	short				m_genRecInterIdx;					// Intermediate recursive Index

	public	char[]				m_genText;							// Current Text Display (if any)
	public TYPE_GEN_CALLBACK	m_genCallback;						// Callback User from Boulette (Action like Kill, Release...)
	
// ======================	
// ALL generator functions
// ======================	

	public CLASS_GEN( CLASS_PARTICULE _partParent, CLASS_GPH _graph , short _boulNbMax )
	{
		m_genPartParent				= _partParent;
		// A generator whose m_genRef is itself is a reference that owns its bullet pool. Clones
		// point at the generator they were copied from.
		m_genRef					= this;
		m_genHandler				=-1;
		m_genSprHandler				=-1;
		
		m_genIndexTabGen			=0;
		m_genCloneIdx				=-1;
		m_genHoldCategory			=0;
		
//Generator global part
												
		m_genCoordX					= 1000.0f;
		m_genCoordY					= 200.0f;
		m_genCoordZ					= 0.0f;
		m_genAngStart				= 10;
		m_genAngStop				= 0;
		m_genAngInc					= 0;
		m_genAngCur					= 10;
		m_genAngEcart				= 0;
		m_genBoulItNb				= 1;
		m_genFreq					= 20;
		m_genFreqCur				= 0;
		m_genTimeActif				= -1;
		m_genTimePause				= -1;
		m_genTimeCur				= 0;
		m_genIterStart				= 0;
		m_genBoulCount				= 0;
		m_genType					= 1;
		m_genBoulNbMax				= 2000;
		m_genBoulCurMin				= 0;
		m_genBoulCurMax				= 0;
		m_genZFar					= 0;
		m_genZNear					= 0;
		m_genRadius					= 1;
		m_genFlg					= 0;
		m_genFlg2					= FLG_GEN2.FLG2PART_NOCOLTILE;
		
		m_genGlobalFlag				= 0;
		m_genGlobSpeed				= 1.0f;
		m_genGlobVariFreqV			= 0;
		m_genGlobVariFreqH			= 0;
		m_genGlobVariAmpV			= 0;
		m_genGlobVariAmpH			= 0;
		m_genGlobVariAmpProg		= 0;
		m_genGlobScaleX				= 1;
		m_genGlobScaleY				= 1;

		m_genScrLimitLeft			= 0;
		m_genScrLimitRight			= 1280.0f;
		m_genScrLimitUp				= 0;
		m_genScrLimitDown			= 768.0f;

		m_genGravVect.X				= 0.0f;
		m_genGravVect.Y				= 0.0f;
		m_genGravAngle				= 0.0f;
		m_genGravForce				= 0.0f;
		m_genRebondFactor			= 1.0f;
		m_genAngDelta				= 0;
		m_genGphTarget				= null;

//Bullet part
		m_genBoulLife				= 600;
		m_genBoulRotate				= 0;
		m_genRotAxe					= 0;
		m_genVectAxe				= 0;
		m_genSpeedMin				= 1.0f;
		m_genSpeedMax				= 1.0f;
		m_genSpeedInc				= 0;
		m_genScaleXMin				= 1;
		m_genScaleXMax				= 1;
		m_genScaleYMin				= 1;
		m_genScaleYMax				= 1;
		m_genScaleIn				= 0;
		m_genScaleOut				= 0;
		m_genAlphaMin				= 1.0f;
		m_genAlphaMax				= 1.0f;
		m_genFadeIn					= 0;
		m_genFadeOut				= 0;
		m_genFrmStart				= 0;
		m_genFrmStop				=-1;
		m_genFrmLoop				= 0;
		m_genFrmCur					= 0;
		m_genAnmSpeed				= 5;
		m_genAnmSpeedCur			= 0;
		m_genCycFreq				= 0;
		m_genCycNb					=-1;
		m_genCycMask				= 0;
		m_genVar32					= 0;
		m_genVar32Rec				= 0;
		
// random part
		m_genRndDelay				= 0;
		m_genRndFreq				= 0;
		m_genRndBoulLife			= 0;
		m_genRndCoordX				= 0;
		m_genRndCoordY				= 0;
		m_genRndAlpha				= 0;
		m_genRndScale				= 0;
		m_genRndAngle				= 0;
		m_genRndSpeed				= 0;
		m_genRndRebondVector		= 0;
		m_genRndRebondFactor		= 0;
		m_genRndRotate				= 0;
		m_genRndFrame				= 0;
		m_genRndCountPart			= 0;
		m_genRndMaskOnce			= 0;

//For recursive generator 	
		m_genRecInterFreq			= 0;
		m_genRecInterNb				= 0;
		m_genRecInterNbCur			= 0;
		m_genRecStart				= null;
		m_genRecEnd					= null;
		m_genRecInter				= null;
		m_genRecStartMask			= 0;
		m_genRecEndMask				= 0;
		m_genRecInterMask			= 0;
		m_genRecStartIdx			= 0;
		m_genRecEndIdx				= 0;
		m_genRecInterIdx			= 0;
		
		m_genText					= null;
		m_genCallback				= null;

		m_genGphChange				= false;		// If the Graph index is changing (if Boolean)

		m_genGphToCopy				= _graph;
		m_genCameraOn				= true;
		m_genShaderType				= SHADER_TYPE.POSTPROCESS;
		
		// With UNAVAILABLE_16 no pool is created: m_genBoul stays null and m_genBoulNbMax keeps
		// its default until Ark_GenInitBoul allocates it.
		if(_boulNbMax != HY_CONST.UNAVAILABLE_16)
		{
			m_genBoulNbMax = _boulNbMax;
			
			m_genBoul   = new CLASS_BOUL[m_genBoulNbMax];
			for(int bouln=0; bouln<m_genBoulNbMax; bouln++)
			{
				m_genBoul[bouln] = new CLASS_BOUL( this , _graph, 0 );
			}
		}	
	}
	
	public void Dispose()
	{
		m_genPartParent				= null;
		m_genRef					= null;
		
		m_genGphToCopy				= null;

		if(m_genBoul != null)
		{
			// Every slot of the pool must hold a bullet, since each is disposed without a null
			// test.
			for(int bouln=0; bouln<m_genBoul.Length; bouln++)
			{
				m_genBoul[bouln].Dispose();
			}
		}		
		m_genBoul					= null;
		
		m_genGphTarget				= null;
		
		m_genRecStart				= null;
		m_genRecEnd					= null;
		m_genRecInter				= null;
		
		m_genText					= null;
	}
	
	public static short GenActiveCb(CLASS_GEN _gen, CLASS_BOUL _boul, int _idxGen, int _idxBoul, EVENT_CB_GEN _event, int _param)
	{
		// Returns 1 regardless of its arguments.
		return 1;
	}
	
	public void Clear()
	{
		// If a clone, RESET
		// DO NOT SUPPRESS the struct ELSE it will block
		if(m_genRef != this)
		{
			m_genRef					= null;
		
			m_genRecStart				= null;
			m_genRecEnd					= null;
			m_genRecInter				= null;
		
			m_genPartParent				= null;
		
			m_genBoul					= null;
			m_genGphTarget		= null;
			m_genGphToCopy		= null;
			
			m_genText					= null;
			m_genFlg					= 0;
			m_genFlg2					= FLG_GEN2.FLG2PART_NOCOLTILE;
		}
		else
		{
			m_genBoulCurMax = m_genBoulCurMin = 0;
		}
	}


	public void Ark_GenInitBoul( CLASS_GPH _graph )
	{
		m_genGphToCopy				= _graph;
		// Adds this pool's size to the static bullet total shared by all particles.
		CLASS_PARTICULE.m_MaxBoulette	+= m_genBoulNbMax;

//Bullet part

		m_genBoul   = new CLASS_BOUL[m_genBoulNbMax];
		for(int bouln=0; bouln<m_genBoulNbMax; bouln++)
		{
			m_genBoul[bouln] = new CLASS_BOUL( this , _graph, 0 );
		}
	}
	
	public void Ark_GenClone(CLASS_GEN _genRef, int _cloneIdx)
	{
		m_genPartParent				= _genRef.m_genPartParent;
		// Clones share the reference's bullet pool and are told apart only by m_genCloneIdx stored
		// in each bullet.
		m_genRef					= _genRef;							// The Clone creator ( for delete clone it is always this gen_Ref who manage del of clone )
		m_genHandler				= _genRef.m_genHandler;				// Handler of the generator (equiv of Graphidx)
		m_genCloneIdx				= _cloneIdx;						// The clone Number
		m_genHoldCategory			= _genRef.m_genHoldCategory;		// Which Level to belong to on next Hold												
		m_genGphToCopy				= _genRef.m_genGphToCopy;
		m_genGphChange				= _genRef.m_genGphChange;
		m_genCameraOn				= _genRef.m_genCameraOn;
		m_genShaderType				= _genRef.m_genShaderType;

// Generator global part
		
		m_genCoordX					= _genRef.m_genCoordX;
		m_genCoordY					= _genRef.m_genCoordY;
		m_genCoordZ					= _genRef.m_genCoordZ;
		m_genAngStart				= _genRef.m_genAngStart;
		m_genAngStop				= _genRef.m_genAngStop;
		m_genAngInc					= _genRef.m_genAngInc;
		m_genAngCur					= _genRef.m_genAngCur;
		m_genAngEcart				= _genRef.m_genAngEcart;
		m_genAngDelta				= _genRef.m_genAngDelta;
		m_genRebondFactor			= _genRef.m_genRebondFactor;
		m_genBoulItNb				= _genRef.m_genBoulItNb;
		m_genFreq					= _genRef.m_genFreq;
		m_genFreqCur				= _genRef.m_genFreqCur;
		m_genTimeActif				= _genRef.m_genTimeActif;
		m_genTimePause				= _genRef.m_genTimePause;
		m_genTimeCur				= _genRef.m_genTimeCur;
		m_genIterStart				= _genRef.m_genIterStart;
		m_genBoulCount				= _genRef.m_genBoulCount;
		m_genType					= _genRef.m_genType;
		m_genNbClone				= _genRef.m_genNbClone;
		m_genBoulNbMax				= _genRef.m_genBoulNbMax;
		m_genBoulCurMin				= _genRef.m_genBoulCurMin;
		m_genBoulCurMax				= _genRef.m_genBoulCurMax;								// Bullets are created by COPY: Visual clone ! Only handler is available to see owner ( this->m_Ref.m_gen...ect ) 
																							// IMPORTANT : IS ALLOCATED and equal to m_genBoulNbMax BECAUSE ONLY ONE REFERENCE ALLOCATES MEMORY FOR BULLETS
		m_genZFar					= _genRef.m_genZFar;
		m_genZNear					= _genRef.m_genZNear;
		m_genRadius					= _genRef.m_genRadius;
		m_genFlg					= _genRef.m_genFlg;
		m_genFlg2					= _genRef.m_genFlg2;


		m_genGlobalFlag				= _genRef.m_genGlobalFlag;											// 32 bit flag for 
		m_genGlobSpeed				= _genRef.m_genGlobSpeed;											// Speed for all bullets of the generator
		m_genGlobVariFreqV			= _genRef.m_genGlobVariFreqV;										// Frequency to change variation in frame of vertical movement (0 for none)
		m_genGlobVariFreqH			= _genRef.m_genGlobVariFreqH;										// Frequency to change variation in frame of horizontal movement (0 for none)
		m_genGlobVariAmpV			= _genRef.m_genGlobVariAmpV;										// Maximun amplitude of variation for vertical movement
		m_genGlobVariAmpH			= _genRef.m_genGlobVariAmpH;										// Maximun amplitude of variation for horizontal movement
		m_genGlobVariAmpProg		= _genRef.m_genGlobVariAmpProg;										// Variation progression 
		m_genGlobScaleX				= _genRef.m_genGlobScaleX;
		m_genGlobScaleY				= _genRef.m_genGlobScaleY;
		m_genScrLimitLeft			= _genRef.m_genScrLimitLeft;										// Left limit of screen (to kill bullets that comes out of screen)
		m_genScrLimitRight			= _genRef.m_genScrLimitRight;										// Right limit of screen
		m_genScrLimitUp				= _genRef.m_genScrLimitUp;											// Up limit of screen
		m_genScrLimitDown			= _genRef.m_genScrLimitDown;										// Down limit of screen
		m_genGravVect				= _genRef.m_genGravVect;											// Wind or water vector
		m_genGravAngle				= _genRef.m_genGravAngle;											// Gravity Angle
		m_genGravForce				= _genRef.m_genGravForce;											// Gravity Force
		m_genGphTarget				= _genRef.m_genGphTarget;											// Graph target if Boulette has to point a target
	
// Bullet part
		m_genBoulLife				= _genRef.m_genBoulLife;											// Bullet life time
		m_genBoulRotate				= _genRef.m_genBoulRotate;											// Bullet rotation (0= nothing)
		m_genRotAxe					= _genRef.m_genRotAxe;												// Rotate axe (0 = rotation on itself, 1=rotation around) depend of ZeroIsOnBorder
		m_genVectAxe				= _genRef.m_genVectAxe;												// Rotation vector for axe (see m_RotAxe)
		m_genSpeedMin				= _genRef.m_genSpeedMin;											// Bullet min speed
		m_genSpeedMax				= _genRef.m_genSpeedMax;											// Bullet max speed
		m_genSpeedInc				= _genRef.m_genSpeedInc;											// Bullet speed increment (if !=0 , speeda become speedb)
		m_genScaleXMin				= _genRef.m_genScaleXMin;											// Scale X min if not 0
		m_genScaleXMax				= _genRef.m_genScaleXMax;											// Scale X max if not 0
		m_genScaleYMin				= _genRef.m_genScaleYMin;											// Scale Y min if not 0
		m_genScaleYMax				= _genRef.m_genScaleYMax;											// Scale Y max if not 0
		m_genScaleIn				= _genRef.m_genScaleIn;												// Scale increment (if !=0 , min become max)
		m_genScaleOut				= _genRef.m_genScaleOut;											// Scale decrement (if !=0 , max become min)
		m_genAlphaMin				= _genRef.m_genAlphaMin;											// Alpha value for the bullet (if 0 bullet is remove)
		m_genAlphaMax				= _genRef.m_genAlphaMax;											// Alpha value for the bullet (must be > m_AlphaMin ,if 0 bullet is remove)
		m_genFadeIn					= _genRef.m_genFadeIn;												// Alpha fade in timer (alpha from 0 to m_Alpha during m_AlphaTimeInc)
		m_genFadeOut				= _genRef.m_genFadeOut;												// Alpha fade out timer (alpha from m_Alpha to 0 during m_AlphaTimeDec)
		m_genFrmStart				= _genRef.m_genFrmStart;											// Frame start number
		m_genFrmStop				= _genRef.m_genFrmStop;												// Frame stop number
		m_genFrmLoop				= _genRef.m_genFrmLoop;												// Frame loop
		m_genFrmCur					= _genRef.m_genFrmCur;												// Current frame if dont move
		m_genAnmSpeed				= _genRef.m_genAnmSpeed;											// Anim speed
		m_genAnmSpeedCur			= _genRef.m_genAnmSpeedCur;											// Current anim speed

		m_genCycFreq				= _genRef.m_genCycFreq;												// Frequence for cycle change time in frame
		m_genCycNb					= _genRef.m_genCycNb;												// number of cycle
		m_genCycMask				= _genRef.m_genCycMask;												// Accumulated bitmask of all Cycles
		m_genForce					= _genRef.m_genForce;												// Bullet's gravity force
		m_genVar32					= _genRef.m_genVar32;												// 32bit Variable ready use (like for grid columns & rows add/mult CB)
		m_genVar32Rec				= _genRef.m_genVar32Rec;											// 32bit Variable ready use in Recurs Mode
		
// random part
		m_genRndDelay				= _genRef.m_genRndDelay;											// Random time for delay the creation of bullets
		m_genRndFreq				= _genRef.m_genRndFreq;												// Random Delay freq time between bullets (0= nothing)
		m_genRndBoulLife			= _genRef.m_genRndBoulLife;											// Random Bullet life time between bullets (0= nothing)
		m_genRndCoordX				= _genRef.m_genRndCoordX;											// Random position 
		m_genRndCoordY				= _genRef.m_genRndCoordY;											// Random position 
		m_genRndAlpha				= _genRef.m_genRndAlpha;											// Random alpha
		m_genRndScale				= _genRef.m_genRndScale;											// Random Scale
		m_genRndAngle				= _genRef.m_genRndAngle;											// Random angle 
		m_genRndSpeed				= _genRef.m_genRndSpeed;											// Random speed
		m_genRndRotate				= _genRef.m_genRndRotate;											// Random rotate 
		m_genRndRebondVector		= _genRef.m_genRndRebondVector;										// Random rebound vector 
		m_genRndRebondFactor		= _genRef.m_genRndRebondFactor;										// Random rebound factor 
		m_genRndFrame				= _genRef.m_genRndFrame;											// Random frame shift between FrmStart et FrmEnd * nb frame if animation , else frame number
		m_genRndCountPart			= _genRef.m_genRndCountPart;										// Random count bullet 
		m_genRndMaskOnce			= _genRef.m_genRndMaskOnce;											// Random used once

// Recurs tab index IN CLONE m_recXXXIdx is destroy cause directly link pointer 
		m_genRecStartIdx			= _genRef.m_genRecStartIdx;											// Start recursive Index
		// Recursive links are copied as the same generator objects, not as copies of them.
		m_genRecStart				= _genRef.m_genRecStart;											// Start recursive generator
		m_genRecStartMask			= _genRef.m_genRecStartMask;										// Start recursive mask
		m_genRecEndIdx				= _genRef.m_genRecEndIdx;											// End recursive Index
		m_genRecEnd					= _genRef.m_genRecEnd;												// End recursive generator
		m_genRecEndMask				= _genRef.m_genRecEndMask;											// End recursive mask
		m_genRecInterIdx			= _genRef.m_genRecInterIdx;											// Intermediate recursive Index
		m_genRecInter				= _genRef.m_genRecInter;											// Intermediate recursive generator
		m_genRecInterMask			= _genRef.m_genRecInterMask;										// Intermediate recursive mask
		
		m_genRecInterFreq			= _genRef.m_genRecInterFreq;										// frequency between 2 intermediate generator
		m_genRecInterNb				= _genRef.m_genRecInterNb;											// Number of intermediate generator for m_RecEnd
		m_genRecInterNbCur			= _genRef.m_genRecInterNbCur;										// Number of iteration
	
		// The text array and callback are shared with the reference, not copied.
		m_genText					= _genRef.m_genText;												// Current Text Display (if any)
		m_genCallback				= _genRef.m_genCallback;											// Callback User from Boulette (Action like Kill, Release...)
	}
	
	// Call after full process of all Generator, for initialize Recursive reference (must be done only once)
	// at start, so initial TAB never move ;-)
	public void Ark_GenInitRecursif( CLASS_GEN[] _genTab )
	{
		// Indices outside 0..m_partGeneratorNb-1 leave the link empty. This must run after every
		// generator of the particle exists in _genTab.
		if( (m_genRecStartIdx > -1) && (m_genRecStartIdx < m_genPartParent.m_partGeneratorNb) )
		{
			m_genRecStart = _genTab[m_genRecStartIdx];
		}
		else
		{
			m_genRecStart = null;
		}
		if( (m_genRecEndIdx > -1) && (m_genRecEndIdx < m_genPartParent.m_partGeneratorNb ) )
		{
			m_genRecEnd = _genTab[m_genRecEndIdx];
		}
		else
		{
			m_genRecEnd = null;
		}
		if( (m_genRecInterIdx > -1) && (m_genRecInterIdx < m_genPartParent.m_partGeneratorNb ) )
		{
			m_genRecInter = _genTab[m_genRecInterIdx];
		}
		else
		{
			m_genRecInter = null;
		}
	}
	
	public void Ark_GenPreProcess( int _nbFrm, float _elapsed )
	{
		// Runs the generator and its bullets ahead by _nbFrm steps of _elapsed each, so an effect
		// can start already populated.
		for(int frmn=0;frmn<_nbFrm;frmn++)
		{
			Ark_GenProcessGenerator( _elapsed );
			// Bullets are advanced on m_genRef because the pool belongs to the reference, even
			// when this generator is a clone.
			m_genRef.Ark_GenProcessBoulette( _elapsed );
		}
	}
	
	public short Ark_GenCreateBoul( short _boulCreateNb, float _elapsed )
	{
		return Ark_GenCreateBoul( _boulCreateNb, m_genCoordX, m_genCoordY, _elapsed );
	}
	
	public short Ark_GenCreateBoul( short _boulCreateNb, float _x, float _y, float _elapsed )
	{
		short boulcreatecur = 0;
		// These random draws are made once per call and stored in static CLASS_BOUL fields. Every
		// bullet of one burst therefore shares the same life, alpha, offset, speed, scale, angle,
		// rotate and frame variation.
		CLASS_BOUL.m_boulRndBoulLifeCur		= (short)(m_genRndBoulLife*CLASS_TOOLS.m_random.NextDouble());
		CLASS_BOUL.m_boulRndAlphaCur		= (float)(m_genRndAlpha*CLASS_TOOLS.m_random.NextDouble());
		// Next(-128,128) yields -128..127, so after dividing by 256 the offset spans -0.5 to just
		// under +0.5 of m_genRndCoordX. Example: 100 gives -50 to 49.6.
		CLASS_BOUL.m_boulRndCoordXCur		= (m_genRndCoordX*CLASS_TOOLS.m_random.Next(-128,128))/(float)256;
		CLASS_BOUL.m_boulRndCoordYCur		= (m_genRndCoordY*CLASS_TOOLS.m_random.Next(-128,128))/(float)256;
		CLASS_BOUL.m_boulRndSpeedCur		= (float)(m_genRndSpeed*CLASS_TOOLS.m_random.NextDouble());
		CLASS_BOUL.m_boulRndScaleCur		= (float)(m_genRndScale*CLASS_TOOLS.m_random.NextDouble());
		CLASS_BOUL.m_boulRndAngleCur		= (float)(m_genRndAngle*CLASS_TOOLS.m_random.NextDouble());
		CLASS_BOUL.m_boulRndRotateCur		= (float)(m_genRndRotate*CLASS_TOOLS.m_random.NextDouble());
		// Yields a whole number from 0 to m_genRndFrame inclusive.
		CLASS_BOUL.m_boulRndFrameCur		= (short)((m_genRndFrame+1)*CLASS_TOOLS.m_random.NextDouble());
		
		// A negative range, as with the default m_genFrmStop of -1, stands for the frame count of
		// the bullet graph.
		short framerange = (short)(m_genFrmStop-m_genFrmStart);
		if( framerange < 0 )
		{
			framerange = m_genRef.m_genBoul[0].m_boulGph.m_gphFrmNb;
		}

		if(m_genAnmSpeed > -1.0f)
		{
			// The random step is counted in whole animation ranges, then clamped so the last range
			// still fits. Example: start 0, stop 4, m_genRndFrame 2 and 12 frames give 0, 4 or 8,
			// and 8 is the last allowed.
			CLASS_BOUL.m_boulRndFrameCur		= (short)(CLASS_BOUL.m_boulRndFrameCur*framerange);
			if(CLASS_BOUL.m_boulRndFrameCur > m_genRef.m_genBoul[0].m_boulGph.m_gphFrmNb-framerange)
			{
				CLASS_BOUL.m_boulRndFrameCur = (short)(m_genRef.m_genBoul[0].m_boulGph.m_gphFrmNb-framerange);
			}
		}
		
		float currentangle	= m_genAngCur;

		// Adds 0 to m_genRndCountPart extra bullets to the burst. A total of zero creates nothing
		// and returns UNAVAILABLE_16.
		_boulCreateNb	 += (short)((m_genRndCountPart+1)*CLASS_TOOLS.m_random.NextDouble());
		if(_boulCreateNb == 0)
		{
			return HY_CONST.UNAVAILABLE_16;
		}	

		// The search resumes at m_genBoulCurMin, one past the slot filled last. Free slots below
		// it are not revisited until m_genBoulCurMin goes back to zero. The pool always belongs to
		// m_genRef, so clones draw from their reference's slots.
		for(short boulct=m_genRef.m_genBoulCurMin; boulct<m_genRef.m_genBoulNbMax; boulct++)
		{
			if(m_genRef.m_genBoul[boulct].Ark_BoulIsFree())
			{
				m_genRef.m_genBoul[boulct].Ark_BoulCreate( this, _x, _y, currentangle, boulct, boulcreatecur, null, _elapsed );

				// Create Callback
				if( m_genCallback != null && boulcreatecur == 0 )
				{
					// CreateBullet
					m_genCallback(this, m_genRef.m_genBoul[boulct], m_genCloneIdx, boulct, EVENT_CB_GEN.GENCREATE_BOUL, 1);
				}

				boulcreatecur++;
				if(boulcreatecur == _boulCreateNb)
				{
					// m_genBoulCurMax is the high-water mark of used slots. Every per-bullet loop
					// in this class stops there instead of at m_genBoulNbMax.
					m_genRef.m_genBoulCurMin = (short)(boulct+1);
					if(m_genRef.m_genBoulCurMin > m_genRef.m_genBoulCurMax)
					{
						m_genRef.m_genBoulCurMax = m_genRef.m_genBoulCurMin;
					}
					return boulct;
				}

				// The spread angle advances only after a bullet is actually placed, so bullets
				// keep even spacing even when slots are skipped.
				currentangle	+= m_genAngEcart;
			}
		}

		// The pool ran out before the burst was complete. Fewer bullets than asked were created,
		// and both marks are pinned at the pool size, which is also returned.
		m_genRef.m_genBoulCurMin = m_genRef.m_genBoulNbMax;
		m_genRef.m_genBoulCurMax = m_genRef.m_genBoulCurMin;
		
		return m_genRef.m_genBoulNbMax;
	}
	
	public void Ark_GenKill()
	{
		// Only marks the generator. The actual stop happens in Ark_GenProcessGenerator once no
		// bullet is left alive.
		m_genFlg |= FLG_GEN.TOKILL;
	}
	
	public void Ark_GenStop()
	{
		// GENSTOP fires only on the transition out of ACTIVE, never on repeated calls.
		if( (m_genFlg & FLG_GEN.ACTIVE) != 0 )
		{
			m_genFlg &= ~FLG_GEN.ACTIVE;
			// Stop generator Callback
			if( m_genCallback != null )
			{
				m_genCallback(this, null, m_genCloneIdx, HY_CONST.UNAVAILABLE_32, EVENT_CB_GEN.GENSTOP, 0);
			}
		}
	}
	
	public void Ark_GenKillBoulette()
	{
		CLASS_GEN gen_ref; 
		
		// A clone index of UNAVAILABLE_16 stands for the owner of the whole pool. Any other index
		// ends only the bullets that generator created in its reference's shared pool.
		if( m_genCloneIdx == HY_CONST.UNAVAILABLE_16 )
		{
			gen_ref = this;
		}
		else
		{
			gen_ref = m_genRef;
		}
		if(gen_ref.m_genBoulNbMax > 0)
		{
			for(int boulct=0; boulct<gen_ref.m_genBoulCurMax; boulct++)
			{
				if( gen_ref.m_genBoul[boulct] != null && (m_genCloneIdx == HY_CONST.UNAVAILABLE_16 || gen_ref.m_genBoul[boulct].m_boulGen.m_genCloneIdx==m_genCloneIdx) )
				{
					gen_ref.m_genBoul[boulct].Ark_BoulEnd();
				}
			}
		}
	}
	
	public void Ark_GenKillAllBouletteRef()
	{
		if(m_genRef.m_genBoulNbMax > 0)
		{
			for(int boulct=0; boulct<m_genRef.m_genBoulCurMax; boulct++)
			{
				if(m_genRef.m_genBoul[boulct] != null)
				{
					m_genRef.m_genBoul[boulct].Ark_BoulEnd();
				}
			}
		}
	}
	public void Ark_GenFadeOutAllBouletteRef(float _BoulTimer, float _BoulFade)
	{
		if(m_genRef.m_genBoulNbMax > 0)
		{
			for(int boulct=0; boulct<m_genRef.m_genBoulCurMax; boulct++)
			{
				if(m_genRef.m_genBoul[boulct] != null)
				{
					m_genRef.m_genBoul[boulct].Ark_BoulFadeOut(_BoulTimer,_BoulFade);
				}
			}
		}
	}
	public void  Ark_GenFadeOutAllBouletteRef(float _BoulTimer, float _BoulTimerMin, float _BoulFade)
	{
		if(m_genRef.m_genBoulNbMax > 0)
		{
			for(int boulct=0; boulct<m_genRef.m_genBoulCurMax; boulct++)
			{
				if(m_genRef.m_genBoul[boulct] != null)
				{
					// Only bullets with more life than _BoulTimerMin have it cut to _BoulTimer.
					// The fade time is written into every slot up to the high-water mark.
					if(m_genRef.m_genBoul[boulct].m_boulLife > _BoulTimerMin)
					{
						m_genRef.m_genBoul[boulct].m_boulLife = _BoulTimer;
					}
					m_genRef.m_genBoul[boulct].m_boulFadeOut = _BoulFade;
				}
			}
		}
	}
	
	public void Ark_GenSetCoordXY( float _coordX, float _coordY )
	{
		m_genCoordX = _coordX;
		m_genCoordY = _coordY;
	}

	public void Ark_GenSetAngStart( float _ang )
	{
		// The current angle is reset as well, so the sweep restarts from the new start.
		m_genAngStart = _ang;
		m_genAngCur = _ang;
	}

	public void Ark_GenSetFlg( FLG_GEN _flg, bool _toRecurs )
	{
		m_genFlg |= _flg;
		
		if(_toRecurs)
		{
			// Flags spread through the start, intermediate and end generators in turn. The
			// recursive chain must hold no loop, or this recursion never ends.
			if( m_genRecStart != null )
			{
				m_genRecStart.Ark_GenSetFlg( _flg, true );
			}
			if( m_genRecInter != null )
			{
				m_genRecInter.Ark_GenSetFlg( _flg, true );
			}
			if( m_genRecEnd != null )
			{
				m_genRecEnd.Ark_GenSetFlg( _flg, true );
			}
		}
	}

	public void Ark_GenSetFlg2( FLG_GEN2 _flg, bool _toRecurs )
	{
		m_genFlg2 |= _flg;
		
		if(_toRecurs)
		{
			if( m_genRecStart != null )
			{
				m_genRecStart.Ark_GenSetFlg2( _flg, true );
			}
			if( m_genRecInter != null )
			{
				m_genRecInter.Ark_GenSetFlg2( _flg, true );
			}
			if( m_genRecEnd != null )
			{
				m_genRecEnd.Ark_GenSetFlg2( _flg, true );
			}
		}
	}

	public void Ark_GenResetFlg( FLG_GEN _flg, bool _toRecurs )
	{
		if( (m_genFlg & _flg) != 0)
		{
			m_genFlg &= ~_flg;
		}
		
		if(_toRecurs)
		{
			if( m_genRecStart != null )
			{
				m_genRecStart.Ark_GenResetFlg( _flg, true );
			}
			if( m_genRecInter != null )
			{
				m_genRecInter.Ark_GenResetFlg( _flg, true );
			}
			if( m_genRecEnd != null )
			{
				m_genRecEnd.Ark_GenResetFlg( _flg, true );
			}
		}
	}
	
	public void Ark_GenResetFlgBoulettes( FLG_GEN _flg )
	{
		CLASS_GEN gen_ref; 
		
		if( m_genCloneIdx == HY_CONST.UNAVAILABLE_16 )
		{
			gen_ref = this;
		}
		else
		{
			gen_ref = m_genRef;
		}
		
		if(gen_ref.m_genBoulNbMax > 0)
		{
			for(int boulct=0; boulct<gen_ref.m_genBoulCurMax; boulct++)
			{
				if( gen_ref.m_genBoul[boulct] != null && (m_genCloneIdx == HY_CONST.UNAVAILABLE_16 || gen_ref.m_genBoul[boulct].m_boulGen.m_genCloneIdx==m_genCloneIdx) )
				{
					// Subtraction clears _flg only when all of its bits are set, so _flg is
					// expected to be a single bit.
					if((gen_ref.m_genBoul[boulct].m_boulFlg & (uint)_flg) != 0)
					{
						gen_ref.m_genBoul[boulct].m_boulFlg -= (uint)_flg;
					}
				}
			}
		}
	}
			
	//////////////////////////////////////////////////////////////////////////////
	// Generator Handler
	//////////////////////////////////////////////////////////////////////////////
		
	private void Ak_GenProcessGeneratorRotation()
	{
		// A negative stop angle means an endless turn: the angle keeps adding m_genAngInc and
		// never wraps.
		if( m_genAngStop < 0 )
		{
			m_genAngCur += m_genAngInc;
		}
		else
		{
			m_genAngCur += m_genAngInc;
			// With SEQPONG, the angle is clamped at the reached end and the increment reverses.
			// Example: start 0, stop 90, step 10 goes up to 90, then back down to 0.
			if((m_genFlg & FLG_GEN.SEQPONG)!=0)
			{
				if(m_genAngInc > HY_CONST.DZERO)
				{
					if(m_genAngCur > m_genAngStop)
					{
						m_genAngCur = m_genAngStop;
						m_genAngInc = -m_genAngInc;
					}
				} 
				else if(m_genAngInc < HY_CONST.DZERO)
				{
					if(m_genAngCur < m_genAngStart)
					{
						m_genAngCur = m_genAngStart;
						m_genAngInc = -m_genAngInc;
					}
				}
			}
			else
			{
				// Without SEQPONG, the angle jumps back to the opposite end once it passes the
				// limit. Example: start 0, stop 90, step 10, and 100 becomes 0. Start above stop
				// is handled with the ends swapped.
				if(m_genAngInc > HY_CONST.DZERO)
				{
					if(m_genAngStart < m_genAngStop)
					{
						if(m_genAngCur > m_genAngStop)
						{
							m_genAngCur = m_genAngStart;
						}
					}
					else
					{
						if(m_genAngCur > m_genAngStart)
						{
							m_genAngCur = m_genAngStop;
						}
					}
				} 
				else if(m_genAngInc < HY_CONST.DZERO)
				{
					if(m_genAngStart < m_genAngStop)
					{
						if(m_genAngCur < m_genAngStart)
						{
							m_genAngCur = m_genAngStop;
						}
					}
					else
					{
						if(m_genAngCur < m_genAngStop)
						{
							m_genAngCur = m_genAngStart;
						}
					}
				}
			}
		}
	}
	
	public void Ark_GenProcessGenerator( float _elapsed )
	{
		// Converts elapsed time into frames scaled by the generator speed, so the timers and
		// frequencies below are all in frames. Example: 33.3 elapsed, frame time 16.67,
		// m_genGlobSpeed 0.5 gives 1 frame.
		float elapsed = _elapsed * m_genGlobSpeed / CLASS_PARTICULE.m_partFrameTimeRef;
		float backtimer;
		
		if( (m_genFlg & FLG_GEN.ACTIVE) == 0 )
		{
			return;
		}
		
		if( (m_genFlg & FLG_GEN.NOCOUNT) == 0 )
		{
			CLASS_PARTICULE.m_partGeneratorCount++;
		}
		
		m_genNbClone++;
		
		// GENSTART fires once, on the first active update after FIRSTUSE was set.
		if( (m_genFlg & FLG_GEN.FIRSTUSE) != 0 )
		{
			m_genFlg &= ~FLG_GEN.FIRSTUSE;
			// Start generator Callback
			if( m_genCallback != null )
			{
				m_genCallback(this, null, m_genCloneIdx, HY_CONST.UNAVAILABLE_32, EVENT_CB_GEN.GENSTART, 0);
			}
		}
		
		// IF Hold Generator by Particle Level, enable flag and cancel update ( for PAUSE PURPOSES FOR EXAMPLE )
		if( m_genPartParent.m_partHoldGen[(int)m_genRef.m_genHoldCategory] )
		{
			if( (m_genFlg & FLG_GEN.HOLD) == 0 )
			{
				m_genFlg |= FLG_GEN.HOLD;
				// Hold generator Callback
				if( m_genCallback != null )
				{
					m_genCallback(this, null, m_genCloneIdx, HY_CONST.UNAVAILABLE_32, EVENT_CB_GEN.GENHOLD, 0);
				}
			}
			return;
		}
		
		// IF Hold Generator
		// For PERF PATCH particle out of screen (coord Gen X&Y + Limit Screen) don t process the particle anymore
		// IT serve also for camera scrolling
		uint provisoire=0;
		// Screen limits are in unscaled units, so they are multiplied by the particle scale and,
		// when scrolling, shifted by the scroll, before the generator position is compared.
		if( (m_genFlg2 & FLG_GEN2.FLG2PART_KILLGEN ) != 0 )
		{
			float bottomecran	= m_genScrLimitDown*CLASS_PARTICULE.m_partScaleY;
			float hauteurecran	= m_genScrLimitUp*CLASS_PARTICULE.m_partScaleY;
			float leftecran		= m_genScrLimitLeft*CLASS_PARTICULE.m_partScaleX;
			float rightecran	= m_genScrLimitRight*CLASS_PARTICULE.m_partScaleX;
			
			if( ( m_genFlg2 & FLG_GEN2.FLG2PART_SCROLLSCREEN ) != 0 )
			{
				bottomecran	+= CLASS_PARTICULE.m_partScrollY;
				hauteurecran+= CLASS_PARTICULE.m_partScrollY;
				leftecran	+= CLASS_PARTICULE.m_partScrollX;
				rightecran	+= CLASS_PARTICULE.m_partScrollX;
			}
			
			if((m_genCoordY > bottomecran) || (m_genCoordY < hauteurecran) 
			|| (m_genCoordX < leftecran) || (m_genCoordX > rightecran))
			{
				if((m_genFlg & FLG_GEN.HOLD) == 0)		// Func CREATE has been called !!!
				{
					m_genFlg |= FLG_GEN.HOLD;
					// Hold generator Callback
					if( m_genCallback != null )
					{
						m_genCallback(this, null, m_genCloneIdx, HY_CONST.UNAVAILABLE_32, EVENT_CB_GEN.GENHOLD, 0);
					}
				}
				provisoire=1;
			}
			else if((m_genFlg & FLG_GEN.HOLD) != 0)
			{
				m_genFlg &= ~FLG_GEN.HOLD;
				// ReStart generator Callback
				if( m_genCallback != null )
				{
					m_genCallback(this, null, m_genCloneIdx, HY_CONST.UNAVAILABLE_32, EVENT_CB_GEN.GENRESTART, 0);
				}
			}
		}
		
		// A clone stops whenever its reference generator is held.
		if( (m_genRef.m_genFlg & FLG_GEN.HOLD) != 0 )
		{
			return;
		}

		if((m_genFlg & FLG_GEN.HOLD_GEN)!=0)
		{
			return;
		}
		
		if((m_genFlg & FLG_GEN.TOKILL) != 0)
		{
			// Restart detection with oldest bullet available
			if(m_genBoulCount == 0)
			{
				// Before deleted 
				if((m_genFlg & FLG_GEN.ACTIVE) != 0)
				{
					m_genFlg -= FLG_GEN.ACTIVE;
				}
				
				// Stop (for PauseTime==-1) or Pause generator (for PauseTime!=-1)
				if((m_genFlg & FLG_GEN.TOKILL) != 0)
				{
					m_genFlg -= FLG_GEN.TOKILL;
				}
				
				// Stop (for PauseTime==-1) or Pause generator (for PauseTime!=-1)
				// Stop generator Callback
				if( m_genCallback != null )
				{
					m_genCallback(this, null, m_genCloneIdx, HY_CONST.UNAVAILABLE_32, EVENT_CB_GEN.GENDEAD_TIME, 0);
				}
			}
			
			
			return;
		}
		
		// With m_genTimeActif set, the generator alternates between an active phase (SEQSENS set)
		// that emits and a pause phase that only counts down.
		if(m_genTimeActif != HY_CONST.UNAVAILABLE_16)
		{
			if((m_genFlg & FLG_GEN.SEQSENS)!=0)
			{
				// For pause generator CALLBACK
				if(m_genTimeCur == m_genTimeActif)
				{
					if( m_genCallback != null )
					{
						m_genCallback(this, null, m_genCloneIdx, HY_CONST.UNAVAILABLE_32, EVENT_CB_GEN.GENACTIVE, 0);
					}
				}
	
				m_genTimeCur -= elapsed;
				if(m_genTimeCur <= HY_CONST.DZERO)
				{
					m_genFreqCur -= elapsed;
					// In the last active frame, bursts are emitted only while their due point
					// falls before the end of the active window. m_genTimeCur is that end, not
					// zero. Example: m_genTimeCur -0.5 and m_genFreqCur -2.0 emit once, then stop
					// as soon as m_genFreqCur rises above -0.5.
					while(m_genFreqCur <= m_genTimeCur)
					{
						// backtimer is how far this burst's emission instant lies in the past, in
						// the caller's time units. The remaining frame debt is divided by the
						// speed and multiplied by the reference frame time. Example: m_genFreqCur
						// -1.5, speed 1, frame time 16.67 gives 25. Bursts that fell earlier in a
						// long frame get a larger value.
						backtimer = -(m_genFreqCur / m_genGlobSpeed) * CLASS_PARTICULE.m_partFrameTimeRef;
						Ak_GenProcessGeneratorRotation();
						// Each pass adds one period of m_genFreq plus up to m_genRndFreq of random
						// delay. The loop only ends when that period is above zero, so m_genFreq
						// must be positive.
						m_genFreqCur += (float)(m_genFreq + m_genRndFreq*CLASS_TOOLS.m_random.NextDouble());
						// Off screen (provisoire set), the timers and sweep angle still advance
						// but nothing is created. Emission resumes in phase when the generator
						// comes back.
						if( provisoire == 0 )
						{
							Ark_GenCreateBoul( m_genBoulItNb, backtimer );
						}
					}
					
					// A negative pause time means a single active phase, after which the generator
					// is killed instead of paused.
					if( m_genTimePause < -HY_CONST.DZERO )
					{
						if( m_genCallback != null )
						{
							m_genCallback(this, null, m_genCloneIdx, HY_CONST.UNAVAILABLE_32, EVENT_CB_GEN.GENDEAD_TIME, 0);
						}
						Ark_GenKill();
						return;
					}
					else
					{
						m_genFlg &= ~FLG_GEN.SEQSENS;
						m_genTimeCur = m_genTimePause;
					}
				}
				else
				{
					m_genFreqCur -= elapsed;
					while(m_genFreqCur < HY_CONST.DZERO)
					{
						backtimer = -(m_genFreqCur / m_genGlobSpeed) * CLASS_PARTICULE.m_partFrameTimeRef;
						Ak_GenProcessGeneratorRotation();
						m_genFreqCur += (float)(m_genFreq + m_genRndFreq*CLASS_TOOLS.m_random.NextDouble());
						if( provisoire == 0 )
						{
							Ark_GenCreateBoul( m_genBoulItNb, backtimer );
						}
					}
				}
			}
			else
			{
				m_genTimeCur -= elapsed;
				if(m_genTimeCur <= HY_CONST.DZERO)
				{
					// Restart detection with oldest bullet available
					if( m_genCallback != null )
					{
						m_genCallback(this, null, m_genCloneIdx, HY_CONST.UNAVAILABLE_32, EVENT_CB_GEN.GENREACTIVE, 0);
					}
					m_genFlg |= FLG_GEN.SEQSENS;
					m_genTimeCur = m_genTimeActif;
				}
			}
		}
		else
		{
			m_genFreqCur -= elapsed;
			while(m_genFreqCur < HY_CONST.DZERO)
			{
				backtimer = -(m_genFreqCur / m_genGlobSpeed) * CLASS_PARTICULE.m_partFrameTimeRef;
				Ak_GenProcessGeneratorRotation();
				m_genFreqCur += (float)(m_genFreq + m_genRndFreq*CLASS_TOOLS.m_random.NextDouble());
				if( provisoire == 0 )
				{
					Ark_GenCreateBoul( m_genBoulItNb, backtimer );
				}
			}
		}
	}
	
	//////////////////////////////////////////////////////////////////////////////
	// Bullet Handler
	//////////////////////////////////////////////////////////////////////////////
	private void Ark_GenProcessRecursifStack( float _elapsed )
	{
		while(CLASS_PARTICULE.g_partNbRecStack>0)
		{
			int part,gen;
			int trtstack=CLASS_PARTICULE.g_partNbRecStack;
			
			CLASS_PARTICULE.g_partNbRecStack = 0;
			int trtstackidx=CLASS_PARTICULE.g_partRecStackIdxFlip;
			// The recursion stack is used as two halves at offsets 0 and 500. Entries pushed while
			// one half is being started go to the other half. The loop repeats until a pass pushes
			// nothing new.
			CLASS_PARTICULE.g_partRecStackIdxFlip=500-CLASS_PARTICULE.g_partRecStackIdxFlip;
			for(part=0;part<trtstack;part++)
			{
				CLASS_PARTICULE.m_partGroups[0].Ark_PartStartRecursif(CLASS_PARTICULE.g_partRecursifStack[part+trtstackidx]);
			}
			for(part=0;part<CLASS_PARTICULE.m_partGroups[0].m_partGeneratorNb;part++)
			{
				if(m_genBoulNbMax > 0)
				{
					// Boucle sur le nombre de boulette
					m_genBoulCount = 0;
					for(gen=0; gen<m_genBoulCurMax; gen++)
					{
						// Bullets re-processed here get zero elapsed time, so recursion-started
						// bullets are handled this frame without moving them.
						m_genBoul[gen].Ark_BoulProcess( HY_CONST.DZERO );
					}
					if(m_genBoulCount > m_genBoulCountMax)
					{
						m_genBoulCountMax = m_genBoulCount;
					}
				}
			}
		}
	}
	
	public void Ark_GenProcessBoulette( float _elapsed )
	{
		// Interdit todo si _elapsed == 0 ABSOLUE
		if(_elapsed == 0)
		{
			return;
		}
		
		// IF Hold Generator
		if( (m_genFlg & FLG_GEN.HOLD_BOUL) != 0 || m_genPartParent.m_partHoldBoul[ (int)m_genRef.m_genHoldCategory ] )	// PARFAIT
		{
			return;
		}
		
		// The live count is rebuilt from zero on every pass, and kill and collision tests read it
		// afterwards.
		m_genBoulCount = 0;
		
		if(m_genBoulNbMax > 0)
		{
			// Boucle sur le nombre de boulette maxi
			for(int boulct=0; boulct<m_genBoulCurMax; boulct++)
			{
				// CHECK BOULETTE VIVANTE
				m_genBoul[boulct].Ark_BoulProcess( _elapsed );
			}
		}
		
		if(m_genBoulCount > m_genBoulCountMax)
		{
			m_genBoulCountMax = m_genBoulCount;
		}
		
		Ark_GenProcessRecursifStack(_elapsed);
	
		CLASS_PARTICULE.g_partNbRecStack = 0;
	}

	//////////////////////////////////////////////////////////////////////////////
	// Bullet display
	//////////////////////////////////////////////////////////////////////////////
	
	public void Ark_GenDisplayShaderGlobal()
	{
		int boulct;
		
		if((m_genFlg & FLG_GEN.INVISIBLE) != 0)
		{
			return;
		}
	
		// This pass draws only generators marked for the global shader.
		if( (m_genFlg2 & FLG_GEN2.FLG2PART_SHADERGLOBAL) == 0)
		{
			return;
		}
		
		for( boulct = 0; boulct < m_genBoulCurMax; boulct++)
		{
			// Vivant ?
			if(m_genBoul[boulct].m_boulLife > HY_CONST.DZERO)
			{
				m_genBoul[boulct].m_boulGph.Ark_GphDisplayToZSort();
			}
		}
	}
	
	public void Ark_GenDisplay()
	{
		int boulct;
		
		if((m_genFlg & FLG_GEN.INVISIBLE) != 0)
		{
			return;
		}
	
		for( boulct = 0; boulct < m_genBoulCurMax; boulct++)
		{
			// Vivant ?
			if(m_genBoul[boulct].m_boulLife > HY_CONST.DZERO)
			{
				m_genBoul[boulct].m_boulGph.Ark_GphDisplayToZSort();
			}
		}
	}

	public void Ark_GenColGenPointToGenCircle( TYPE_GEN_CALLBACK _CB, CLASS_GEN _gen, int _param )
	{
		// The guard reads the live count from the last bullet pass, so collisions find nothing
		// before bullets have been processed once.
		if(m_genRef.m_genBoulCount > 0)
		{
			for(int bolt0=0; bolt0 < m_genRef.m_genBoulCurMax; bolt0++)
			{
				if(_gen.m_genRef.m_genBoulCount > 0)
				{
					for(int bolt1=0; bolt1 < _gen.m_genRef.m_genBoulCurMax; bolt1++)
					{
						// Can modify color without going out
						if(_gen.m_genRef.m_genBoul[bolt1].Ark_BoulColPointToCircle( _CB, m_genRef.m_genBoul[bolt0].m_boulGph.m_gphX, m_genRef.m_genBoul[bolt0].m_boulGph.m_gphY, m_genRadius*m_genRef.m_genBoul[bolt0].m_boulGph.m_gphScaleX, _param ) != HY_CONST.UNAVAILABLE_16 )
						{
							m_genRef.m_genBoul[bolt0].Ark_BoulKill();
						}
					}
				}
			}
		}
	}
	
	public void Ark_GenColBoulToCircle( TYPE_GEN_CALLBACK _CB, Circle _circle, int _param )
	{
		if(m_genRef.m_genBoulCount > 0)
		{
			for(int bolt0=0; bolt0 < m_genRef.m_genBoulCurMax; bolt0++)
			{
				// Can modify color without going out
				m_genRef.m_genBoul[bolt0].Ark_BoulColPointToCircle( _CB, _circle.Center.X, _circle.Center.Y, _circle.Radius, _param );
			}
		}
	}
	
	public void Ark_GenColBoulToCircle( TYPE_GEN_CALLBACK _CB, Circle _circle, uint _Type, int _param )
	{
		// m_genType is a bitmask, and the test runs only when it shares a bit with _Type.
		if( (m_genType & _Type) == 0)
		{
			return;
		}
	
		Ark_GenColBoulToCircle( _CB, _circle, _param );
	}

	public void Ark_GenColBoulRadToCircle( TYPE_GEN_CALLBACK _CB, Circle _circle, int _param )
	{
		if(m_genRef.m_genBoulCount > 0)
		{
			// Growing the circle by the generator radius makes each bullet's point test equal to a
			// circle-against-circle overlap test.
			_circle.Radius += m_genRadius;
			for(int bolt0=0; bolt0 < m_genRef.m_genBoulCurMax; bolt0++)
			{
				// Can modify color without going out
				m_genRef.m_genBoul[bolt0].Ark_BoulColPointToCircle( _CB, _circle.Center.X, _circle.Center.Y, _circle.Radius, _param );
			}
		}
	}
	
	public void Ark_GenColBoulTileKill( ARKPOINTER _world )
	{
		if(m_genRef.m_genBoulCount > 0)
		{
			for(int bolt0=0; bolt0 < m_genRef.m_genBoulCurMax; bolt0++)
			{
				// Can modify color without going out
				m_genRef.m_genBoul[bolt0].Ark_BoulColTileKill( m_genRadius, _world );
			}
		}
	}
	
	public void Ark_GenColBoulTileKillWithExceptions( ARKPOINTER _world, int _exception, TileDrillPrerequisite _req)
	{
		if(m_genRef.m_genBoulCount > 0)
		{
			for(int bolt0=0; bolt0 < m_genRef.m_genBoulCurMax; bolt0++)
			{
				// Can modify color without going out
				m_genRef.m_genBoul[bolt0].Ark_BoulColTileKillReq( m_genRadius, _world, _req );
			}
		}
	}
	
	public void Ark_GenColBoulRadToCircle( TYPE_GEN_CALLBACK _CB, Circle _circle, uint _Type, int _param )
	{
		if( (m_genType & _Type) == 0)
		{
			return;
		}
		Ark_GenColBoulRadToCircle( _CB, _circle, _param );
	}

	public void Ark_GenColBoulToRect( TYPE_GEN_CALLBACK _CB, Rectangle _rect, int _param )
	{
		if(m_genRef.m_genBoulCount > 0)
		{
			for(int bolt0=0; bolt0 < m_genRef.m_genBoulCurMax; bolt0++)
			{
				m_genRef.m_genBoul[bolt0].Ark_BoulColPointToRect( _CB, m_genRef.m_genBoul[bolt0].m_boulGph.m_gphX, m_genRef.m_genBoul[bolt0].m_boulGph.m_gphY, _rect.Left, _rect.Top, _rect.Right, _rect.Bottom, _param );
			}
		}
	}

	public void Ark_GenColBoulToRect( TYPE_GEN_CALLBACK _CB, Rectangle _rect, uint _Type, int _param )
	{
		if( (m_genType & _Type) == 0)
		{
			return;
		}
	
		Ark_GenColBoulToRect( _CB, _rect, _param );
	}
	
	///////////////////////////////////////////////////////////////////////////////////////////
	
	public void Ark_GenColBoulRadToRect( TYPE_GEN_CALLBACK _CB, Rectangle _rect, int _param )
	{
		if(m_genRef.m_genBoulCount > 0)
		{
			for(int boul=0; boul < m_genRef.m_genBoulCurMax; boul++)
			{
				m_genRef.m_genBoul[boul].Ark_BoulColRadToRect( _CB, m_genRef.m_genBoul[boul].m_boulGph.m_gphX, m_genRef.m_genBoul[boul].m_boulGph.m_gphY, m_genRadius, _rect.Left, _rect.Top, _rect.Right, _rect.Bottom, _param );
			}
		}
	}
	
	public void Ark_GenColBoulRadToRectBoulKill( TYPE_GEN_CALLBACK _CB, Rectangle _rect, int _param )
	{
		if(m_genRef.m_genBoulCount > 0)
		{
			for(int boul=0; boul < m_genRef.m_genBoulCurMax; boul++)
			{
				m_genRef.m_genBoul[boul].Ark_BoulColRadToRectBoulKill( _CB, m_genRef.m_genBoul[boul].m_boulGph.m_gphX, m_genRef.m_genBoul[boul].m_boulGph.m_gphY, m_genRadius, _rect.Left, _rect.Top, _rect.Right, _rect.Bottom, _param );
			}
		}
	}
	
	/// <summary>
	/// Returns the last callback result that was not UNAVAILABLE_16, or UNAVAILABLE_16 if no bullet
	/// hit.
	/// </summary>
	public int Ark_GenColBoulRadToRect( TYPE_GEN_CALLBACK _CB, Rectangle _rect, uint _Type, int _param )
	{
		// FOR CALLBACK MUST BE CAREFULLY USED !!!!
		int retval1;
		int retval = HY_CONST.UNAVAILABLE_16;
		retval1 = HY_CONST.UNAVAILABLE_16;

		if(m_genRef.m_genBoulCount > 0)
		{
			if( m_genRadius > HY_CONST.DZERO )
			{
				for(int boul=0; boul < m_genRef.m_genBoulCurMax; boul++)
				{
					retval1 = m_genRef.m_genBoul[boul].Ark_BoulColRadToRect( _CB, m_genRef.m_genBoul[boul].m_boulGph.m_gphX, m_genRef.m_genBoul[boul].m_boulGph.m_gphY, m_genRadius * m_genRef.m_genBoul[boul].m_boulGph.m_gphScaleX, _rect.Left, _rect.Top, _rect.Right, _rect.Bottom, _param );
					if( retval1 != HY_CONST.UNAVAILABLE_16 )
					{
						retval = retval1;
					}
				}
			}
			else
			{
				// With no radius, bullets are tested as points against the rectangle with
				// inclusive edges. Only bullets with more than 1 life left are tested.
				for( int boul=0; boul < m_genRef.m_genBoulCurMax; boul++)
				{
					// Can modify color without going out
					if( m_genRef.m_genBoul[boul].m_boulLife > 1)
					{
						if((m_genRef.m_genBoul[boul].m_boulGph.m_gphX >= _rect.Left)&&(m_genRef.m_genBoul[boul].m_boulGph.m_gphX <= _rect.Right))
						{
							if((m_genRef.m_genBoul[boul].m_boulGph.m_gphY >= _rect.Top)&&(m_genRef.m_genBoul[boul].m_boulGph.m_gphY <= _rect.Bottom))
							{
								// IN THIS METHOD Idx != Dst, So Idx is useless ->for richer explanation
								retval1 = _CB(this, m_genRef.m_genBoul[boul], HY_CONST.UNAVAILABLE_16, m_genRef.m_genBoul[boul].m_boulIdx, EVENT_CB_GEN.COLLIDE, _param);
								if(retval1!=HY_CONST.UNAVAILABLE_16)
								{
									m_genRef.m_genBoul[boul].Ark_BoulKill();
									retval = retval1;
								}
							}
						}
					}
				}
			}
		}
		return retval;
	}
////////////////////////////////////////////////////////////////////////



	public delegate short TYPE_GEN_CALLBACK( CLASS_GEN _gen, CLASS_BOUL _boul, int _idxGen, int _idxBoul, EVENT_CB_GEN _event, int _param );

}
}
