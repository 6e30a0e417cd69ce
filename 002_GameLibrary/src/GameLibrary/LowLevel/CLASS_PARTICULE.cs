/*
 * Manages groups of particle generators. Each instance reads a binary file of sprite resources and
 * generator records into its own reference generators, and registers itself in the static
 * m_partGroups list so the static AllGroups methods can process, draw and collide every group at
 * once. Running effects are copies held in a static pool sized by Ark_PartInit, which must run
 * before any generator is started or ClearAll is called. Ark_PartStartGenerator fills a free pool
 * slot from a reference, and Ark_PartProcessGeneratorAllGroups steps those copies and trims the
 * in-use count. Recursive spawns are pushed onto a fixed static stack by
 * Ark_GenAddRecursiveToStack and replayed one entry at a time by Ark_PartStartRecursif.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;
using System.IO;
using HELLYEAH_Shared;

#pragma warning disable
#pragma warning disable CS2002

namespace GameLibrary.LowLevel {
	/// <summary>
	/// IDisposable covers only this instance's reference generators; the static clone pool and
	/// recursive stack outlive any instance and are reset through Ark_PartInit and ClearAll.
	/// </summary>
	public class CLASS_PARTICULE : IDisposable {

		/// <summary>
		/// Upper bound applied to each loaded generator's m_genBoulNbMax; a file value of 350 is
		/// stored as 200.
		/// </summary>
		private const int NbPartRessource = 200;

		/// <summary>
		/// Reset to 0 at the start of each Ark_PartProcessGeneratorAllGroups call.
		/// </summary>
		public static int m_partGeneratorCount = 0;
		/// <summary>
		/// Reset to 0 at the start of each Ark_PartProcessBouletteAllGroups call.
		/// </summary>
		public static int m_partTotalBoulCount = 0;

		/// <summary>
		/// Reference generators read from the file, with m_genHandler equal to their index (0 to
		/// count-1); the particle, display and collision passes of this group iterate these.
		/// </summary>
		public CLASS_GEN[]  m_partGenerator;
		/// <summary>
		/// Static, so it holds the generator count of the most recently loaded group, not
		/// necessarily of this one.
		/// </summary>
		private static int  m_partGeneratorSize = 0;
		public int          m_partGeneratorNb = 0;
		/// <summary>
		/// Pool of running generator copies shared by every group; null until Ark_PartInit
		/// allocates it.
		/// </summary>
		private static CLASS_GEN[] m_partGeneratorClone = null;
		private static int  m_partGeneratorCloneSize = 0;
		/// <summary>
		/// Number of pool slots in use counted from index 0; inactive slots below it are reused
		/// first by Ark_PartStartGenerator, and it never ends above m_partGeneratorCloneSize.
		/// </summary>
		public static int   m_partGeneratorCloneNb = 0;
		/// <summary>
		/// Used only while loading: generators take their sprite by 1-based m_genSprHandler, and
		/// the array is disposed and nulled before loading returns.
		/// </summary>
		private CLASS_SPR[] m_partSprRessource;
		private int         m_partSprRessourceNb;
		public static CLASS_TILES m_partTiles;
		public static int m_partTilesWidth;
		public static int m_partTilesHeight;
		public static float m_partScrollX = 0;
		public static float m_partScrollY = 0;

		public static float m_partScaleX = 1;
		public static float m_partScaleY = 1;

		public bool[] m_partHoldGen = new bool[6];
		public bool[] m_partHoldBoul = new bool[6];
		/// <summary>
		/// Chooses which draw routine ArkPartDisplay calls for every generator of this group.
		/// </summary>
		public bool m_partDisplayShaderGlobal;
		public static float m_partFrameTimeRef;

		/// <summary>
		/// The constructor appends every instance here; all static AllGroups methods walk this list
		/// in order.
		/// </summary>
		public static List<CLASS_PARTICULE> m_partGroups = new List<CLASS_PARTICULE>(3);
		/// <summary>
		/// Shared result of Ark_PartGetGenListByType; each call clears it, so a caller that keeps
		/// the result must copy it before the next call from any group.
		/// </summary>
		public static List<CLASS_GEN> m_partListIdx = new List<CLASS_GEN>(50);

		/// <summary>
		/// Times the particle pass of Ark_PartProcessBouletteAllGroups; the elapsed time goes to
		/// m_ts.
		/// </summary>
		private static System.Diagnostics.Stopwatch m_stopWatch = new System.Diagnostics.Stopwatch();
		private static TimeSpan m_ts;

		public static int m_MaxBoulette =0;
		/// <summary>
		/// Sum of the generator counts of every file loaded; each load adds its count.
		/// </summary>
		public static int m_MaxGenerator =0;
		/// <summary>
		/// Toggled between 0 and 1 after each ArkPartDisplayAllGroups call.
		/// </summary>
		public static int m_swicthFrame = 0;

		/// <summary>
		/// Count of entries pushed by Ark_GenAddRecursiveToStack; a push writes at this count plus
		/// g_partRecStackIdxFlip, so the sum must stay below the 1000 entries of
		/// g_partRecursifStack.
		/// </summary>
		public static int                g_partNbRecStack = 0;
		public static int                g_partRecStackIdxFlip =0;
		public static STRUCT_PARTREC[]   g_partRecursifStack = new STRUCT_PARTREC[1000];

		/// <summary>
		/// Loads from the title container by passing no storage container.
		/// </summary>
		public CLASS_PARTICULE (string _path, string _fichier, ContentManager _content, SpriteBatch _spriteBatch)
			:this (_path, _fichier, _content, _spriteBatch, null)
		{
		}

		/// <summary>
		/// The group joins m_partGroups before its file is read; the read then fills
		/// m_partGenerator and the counts.
		/// </summary>
		public CLASS_PARTICULE (string _path, string _fichier, ContentManager _content, SpriteBatch _spriteBatch, StorageContainer _storageContainer)
		{
			m_partGroups.Add(this);
			m_partGeneratorNb = 0;
			m_partSprRessourceNb = 0;
			Ark_PartLoad(_path, _fichier, _content, _spriteBatch, _storageContainer);
		} 



		/// <summary>
		/// Releases the reference generators through Dispose(true).
		/// </summary>
		public void Dispose ()
      {
         Dispose (true);
      }

      /// <summary>
      /// After disposal m_partGenerator is null, so Clear and a second Dispose would throw on this
      /// instance; pool copies made from its generators are not touched here.
      /// </summary>
      protected virtual void Dispose (bool disposing)
      {
         if (disposing) {
            m_partGeneratorNb = 0;

            for (int i = 0; i < m_partGenerator.Length; i++)
               m_partGenerator[i].Dispose ();

            m_partGenerator = null;
            m_partHoldGen = null;
            m_partHoldBoul = null;
         }
      }

		/// <summary>
		/// Order matters per generator: the reference-side particle kill runs before Clear resets
		/// the generator. The static clone pool is untouched; ClearAll handles it.
		/// </summary>
		public void Clear()
		{
			for (int i=0;i<m_partGenerator.Length;i++)
			{
				m_partGenerator [i].Ark_GenKillAllBouletteRef ();
				m_partGenerator[i].Clear();
			}
		}

		/// <summary>
		/// Clears every slot of the pool, not only the in-use ones, and drops the shared tile map;
		/// the pool must already have been allocated by Ark_PartInit.
		/// </summary>
		public static void ClearAll()
		{
			m_partGeneratorCloneNb = 0;
			for (int i = 0; i < m_partGeneratorClone.Length; i++)
			    m_partGeneratorClone [i].Clear ();
			m_partTiles = null;
		}

		/// <summary>
		/// Allocates the pool with _tableGenCloneSize empty generators (no owning group, handler
		/// -1), empties the recursive stack and resets scroll and scale. Calling it again replaces
		/// the pool and drops every running copy.
		/// </summary>
		public static void Ark_PartInit(int _tableGenCloneSize)
		{
			g_partNbRecStack = 0;
			g_partRecStackIdxFlip = 0;

			m_partGeneratorCloneNb = 0;
			m_partGeneratorCloneSize = _tableGenCloneSize;
			m_partGeneratorClone = new CLASS_GEN [m_partGeneratorCloneSize];
			for (uint i = 0; i < m_partGeneratorCloneSize; i++)
				m_partGeneratorClone [i] = new CLASS_GEN (null, null, -1);
			m_partScrollY = 0;
			m_partScrollX = 0;
			m_partScaleX = 1;
			m_partScaleY = 1;
		}

		/// <summary>
		/// Both branches open the same relative path: with _path "fx/" and _fichier "a.bin" the
		/// file is "Content/fx/a.bin". _path is also prefixed to every sprite name read from the
		/// file.
		/// </summary>
		private void Ark_PartLoad(string _path, string _fichier, ContentManager _content, SpriteBatch _spriteBatch, StorageContainer _storageContainer)
		{
			if (_storageContainer == null)
			{
				using (Stream _stream = TitleContainer.OpenStream ("Content/" + _path + _fichier)) {
					Ark_PartLoadStream(_path, _content,_spriteBatch, _stream);
				}
			} else {
				using (Stream _stream = _storageContainer.OpenFile ("Content/" + _path + _fichier, FileMode.Open)) {
					Ark_PartLoadStream(_path, _content,_spriteBatch, _stream);
				}
			}
		}


		/// <summary>
		/// Parses the file in one forward pass, so every read, skipped ones included, must stay in
		/// file order: header, then spriteCount 64-byte sprite names, then generatorCount
		/// fixed-layout generator records whose tail length depends on the version value.
		/// </summary>
		private void Ark_PartLoadStream(string _path,ContentManager _content, SpriteBatch _spriteBatch, Stream _stream)
		{
			string szTmp = null;

         // The object is not kept; only its constructor runs here.
         new CLASS_FNT (null, _content, _spriteBatch);

			{
				byte[] buf = new byte[64];
				StringBuilder sb = new StringBuilder (64);

				using (BinaryReader _input = new BinaryReader (_stream))
				{

					_input.ReadInt32 ();	// fix version
					// val is the format version: above 7 each generator record ends with 14
					// padding words, otherwise with one, and gravity force is rescaled.
					int val = _input.ReadInt32ConvertEndian ();
					int generatorCount = _input.ReadInt32ConvertEndian ();

					m_partGeneratorSize =  generatorCount;
					m_partGenerator = new CLASS_GEN[ generatorCount];

					_input.ReadInt32 (); // gen pointer

					int spriteCount = _input.ReadInt32ConvertEndian ();

					m_partSprRessource = new CLASS_SPR[ spriteCount];

					_input.ReadInt32 (); // spr pointer
					_input.ReadInt32 (); // spr file pointer
					_input.ReadInt32 (); // spr file pointer

					// on commence par la lecture des infos sprites
					// pour connaitre les ressources disponibles
					{
						int nbc;
						// Each name takes exactly 64 bytes decoded as UTF-8 and is cut at its
						// first NUL, so it must contain one within those bytes; a trailing
						// ".wiispr" (7 chars) or ".sprinfo" (8 chars) is removed, so
						// "smoke.sprinfo" becomes "smoke" before _path is prefixed.
						for (int spriteIndex = 0; spriteIndex < spriteCount; spriteIndex++) {
							buf.Initialize ();
							buf = _input.ReadBytes (64);
							szTmp = System.Text.Encoding.UTF8.GetString (buf, 0, 64);
							// For an ASCII name "abc" followed by NULs, IndexOf gives 3 and nbc is
							// 61, so Remove keeps "abc".
							nbc = szTmp.Length - szTmp.IndexOf ('\0');
							szTmp = szTmp.Remove (szTmp.IndexOf ('\0'), nbc);

							if (szTmp.EndsWith (".wiispr") == true) {
								szTmp = szTmp.Remove (szTmp.Length - 7, 7);
							}
							if (szTmp.EndsWith (".sprinfo") == true) {
								szTmp = szTmp.Remove (szTmp.Length - 8, 8);
							}

							m_partSprRessource[spriteIndex] = new CLASS_SPR (_path + szTmp.ToString (), _content, _spriteBatch);
						}
						m_partSprRessourceNb = spriteCount;
					}

					// on lit les générateurs et je les initialise une première fois avec res associée
					{
						int k;
						CLASS_GEN gen;
						// Each record becomes a new reference generator owned by this group, with
						// its array index as handler.
						for (k = 0; k < generatorCount; k++) {
							gen = new CLASS_GEN (this, null, -1);
							gen.m_genHandler = k;

							_input.ReadInt32 (); // gen pointer
							// 1-based index into the sprite resources; Ark_GenInitBoul below uses
							// m_genSprHandler - 1.
							gen.m_genSprHandler = _input.ReadInt32ConvertEndian ();

							_input.ReadInt32 (); // gen ref pointer
							_input.ReadInt32 (); // gen last clone pointer
							gen.m_genCoordX = _input.ReadSingleConvertEndian ();
							gen.m_genCoordY = _input.ReadSingleConvertEndian ();
							gen.m_genCoordZ = _input.ReadSingleConvertEndian ();
							gen.m_genAngStart = _input.ReadSingleConvertEndian ();
							gen.m_genAngStop = _input.ReadSingleConvertEndian ();
							gen.m_genAngInc = _input.ReadSingleConvertEndian ();
							gen.m_genAngCur = _input.ReadSingleConvertEndian ();
							gen.m_genAngEcart = _input.ReadSingleConvertEndian ();
							gen.m_genBoulItNb = _input.ReadInt16ConvertEndian ();
							gen.m_genFreq = _input.ReadInt16ConvertEndian ();
							gen.m_genFreqCur = _input.ReadSingleConvertEndian ();
							gen.m_genTimeActif = _input.ReadInt16ConvertEndian ();
							gen.m_genTimePause = _input.ReadInt16ConvertEndian ();
							gen.m_genTimeCur = _input.ReadSingleConvertEndian ();
							gen.m_genIterStart = _input.ReadInt16ConvertEndian ();
							gen.m_genBoulCount = _input.ReadInt16ConvertEndian ();
							_input.ReadInt16 (); // variable pour le max de boulette
							gen.m_genBoulNbMax = _input.ReadInt16ConvertEndian ();

							// Paliatif en cas de data nulle
							if (gen.m_genBoulNbMax > NbPartRessource)
								gen.m_genBoulNbMax = NbPartRessource;
							
							_input.ReadInt16 (); // variable pour la start pos
							_input.ReadInt16 (); // variable pour le gen de avant 

							gen.m_genZFar = _input.ReadSingleConvertEndian ();
							gen.m_genZNear = _input.ReadSingleConvertEndian ();
							gen.m_genRadius = _input.ReadSingleConvertEndian ();

							// Only the low 27 bits of each flag word are kept; the mask 0x07FFFFFF
							// clears the top five.
							gen.m_genFlg = (FLG_GEN)(_input.ReadUInt32ConvertEndian () & 0x07FFFFFFu);
							gen.m_genFlg2 = (FLG_GEN2)(_input.ReadUInt32ConvertEndian () & 0x07FFFFFFu);

							gen.m_genCameraOn = ((gen.m_genFlg2 & FLG_GEN2.FLG2PART_CAMERA) != 0) ? true : false;
							gen.m_genShaderType = SHADER_TYPE.NONE;
							// Only the shader bits are compared; values other than the global and
							// distortion cases leave SHADER_TYPE.NONE.
							FLG_GEN2 shadertype = (gen.m_genFlg2 & FLG_GEN2.MSK2PART_SHADER);
							switch (shadertype) {
								case FLG_GEN2.FLG2PART_SHADERGLOBAL:
									gen.m_genShaderType = SHADER_TYPE.POSTPROCESS;
									break;
								case FLG_GEN2.FLG2PART_SHADERDISTO:		// ON REBASE LA PROFONDEUR
									gen.m_genShaderType = SHADER_TYPE.DISTORTION;
									// If any of the three depths exceeds 128, all three are set to
									// 64 together: ZFar 200 with ZNear 10 and CoordZ 0 becomes 64,
									// 64, 64.
									if (gen.m_genZFar>128 || gen.m_genZNear>128 || gen.m_genCoordZ>128) {
										gen.m_genZFar =64f;
										gen.m_genZNear = 64f;
										gen.m_genCoordZ = 64f;
									}
									break;
							}

							_input.ReadInt32 (); // gen ref contenant les infos pour l'affichage (X)
							_input.ReadInt32 (); // gen ref contenant les infos pour l'affichage (Y)

							// info de PARTICULE
							gen.m_genGlobalFlag = _input.ReadUInt32ConvertEndian ();
							gen.m_genGlobSpeed = _input.ReadSingleConvertEndian ();
							gen.m_genGlobVariFreqV = _input.ReadInt16ConvertEndian ();
							gen.m_genGlobVariFreqH = _input.ReadInt16ConvertEndian ();
							gen.m_genGlobVariAmpV = _input.ReadSingleConvertEndian ();
							gen.m_genGlobVariAmpH = _input.ReadSingleConvertEndian ();
							gen.m_genGlobVariAmpProg = _input.ReadSingleConvertEndian ();

							gen.m_genScrLimitLeft = _input.ReadSingleConvertEndian ();
							gen.m_genScrLimitRight = _input.ReadSingleConvertEndian ();
							gen.m_genScrLimitUp = _input.ReadSingleConvertEndian ();
							gen.m_genScrLimitDown = _input.ReadSingleConvertEndian ();

							gen.m_genGravVect.X = _input.ReadSingleConvertEndian ();
							gen.m_genGravVect.Y = _input.ReadSingleConvertEndian ();
							gen.m_genGravAngle = _input.ReadSingleConvertEndian ();
							gen.m_genGravForce = _input.ReadSingleConvertEndian ();

							_input.ReadUInt32ConvertEndian ();

							// info de boul
							_input.ReadInt16 ();
							gen.m_genBoulLife = _input.ReadInt16ConvertEndian ();

							// nouveauté rotation
							gen.m_genBoulRotate = _input.ReadSingleConvertEndian ();
							gen.m_genRotAxe = _input.ReadSingleConvertEndian ();
							gen.m_genVectAxe = _input.ReadSingleConvertEndian ();

							gen.m_genSpeedMin = _input.ReadSingleConvertEndian ();
							gen.m_genSpeedMax = _input.ReadSingleConvertEndian ();
							gen.m_genSpeedInc = _input.ReadSingleConvertEndian ();

							gen.m_genScaleXMin = _input.ReadSingleConvertEndian ();
							gen.m_genScaleYMin = _input.ReadSingleConvertEndian ();

							gen.m_genScaleXMax = _input.ReadSingleConvertEndian ();
							gen.m_genScaleYMax = _input.ReadSingleConvertEndian ();

							gen.m_genScaleIn = _input.ReadSingleConvertEndian ();
							gen.m_genScaleOut = _input.ReadSingleConvertEndian ();

							gen.m_genAlphaMin = _input.ReadSingleConvertEndian ();
							gen.m_genAlphaMax = _input.ReadSingleConvertEndian ();

							gen.m_genFadeIn = _input.ReadSingleConvertEndian ();
							gen.m_genFadeOut = _input.ReadSingleConvertEndian ();

							gen.m_genFrmStart = _input.ReadInt16ConvertEndian ();
							gen.m_genFrmStop = _input.ReadInt16ConvertEndian ();
							gen.m_genFrmLoop = _input.ReadInt16ConvertEndian ();
							gen.m_genFrmCur = _input.ReadInt16ConvertEndian ();
							gen.m_genAnmSpeed = _input.ReadSingleConvertEndian ();
							gen.m_genAnmSpeedCur = _input.ReadSingleConvertEndian ();

							gen.m_genCycFreq = _input.ReadInt16ConvertEndian (); // oscillation de la generation
							gen.m_genCycNb = _input.ReadInt16ConvertEndian ();
							gen.m_genCycMask = _input.ReadUInt16ConvertEndian ();

							gen.m_genForce = _input.ReadInt16ConvertEndian (); // Generateur avec force
							_input.ReadInt32 (); // pad

							_input.ReadSingle (); // gen.m_genPadd2,
							_input.ReadSingle (); // gen.m_genPadd2,
							_input.ReadSingle (); // gen.m_genPadd2,
							_input.ReadSingle (); // gen.m_genPadd2,
							_input.ReadSingle (); // gen.m_genPadd2,
							_input.ReadSingle (); // gen.m_genPadd2,

							gen.m_genRndDelay = _input.ReadSingleConvertEndian ();
							gen.m_genRndFreq = _input.ReadInt16ConvertEndian ();
							gen.m_genRndBoulLife = _input.ReadInt16ConvertEndian ();
							gen.m_genRndCoordX = _input.ReadSingleConvertEndian ();
							gen.m_genRndCoordY = _input.ReadSingleConvertEndian ();
							gen.m_genRndAlpha = _input.ReadSingleConvertEndian ();
							gen.m_genRndScale = _input.ReadSingleConvertEndian ();
							gen.m_genRndAngle = _input.ReadSingleConvertEndian ();
							gen.m_genRndSpeed = _input.ReadSingleConvertEndian ();
							gen.m_genRndRotate = _input.ReadSingleConvertEndian ();
							gen.m_genRndRebondVector = _input.ReadSingleConvertEndian ();
							gen.m_genRndRebondFactor = _input.ReadSingleConvertEndian ();
							gen.m_genRndFrame = _input.ReadInt16ConvertEndian ();
							gen.m_genRndCountPart = _input.ReadInt16ConvertEndian ();// Nombre de particule RND par le Gen regulier
							gen.m_genRndMaskOnce = _input.ReadUInt16ConvertEndian (); // RND sauf au first

							// RECURSIF
							gen.m_genRecInterFreq = _input.ReadInt16ConvertEndian ();
							gen.m_genRecInterNb = _input.ReadInt16ConvertEndian ();
							gen.m_genRecInterNbCur = _input.ReadInt16ConvertEndian ();
							_input.ReadInt32 (); // BOULET RECURSIF
							_input.ReadInt32 (); // pad
							_input.ReadInt32 (); // pad
							gen.m_genRecMaskBoulOrGen = _input.ReadUInt32ConvertEndian (); // Type (bit0 =1 boul - 0 gen)
							gen.m_genRecStartMask = _input.ReadUInt16ConvertEndian ();
							gen.m_genRecEndMask = _input.ReadUInt16ConvertEndian ();
							gen.m_genRecInterMask= _input.ReadUInt16ConvertEndian ();
							gen.m_genRecStartIdx = _input.ReadInt16ConvertEndian ();
							gen.m_genRecEndIdx = _input.ReadInt16ConvertEndian ();
							gen.m_genRecInterIdx = _input.ReadInt16ConvertEndian ();

							_input.ReadInt32 (); // pad5
							_input.ReadInt32 (); // pad5
							_input.ReadInt32 (); // pad5

							gen.m_genRebondFactor = _input.ReadSingleConvertEndian ();		// Facteur de Choc (Boul 2 cible)
							gen.m_genAngDelta = _input.ReadSingleConvertEndian ();
							gen.m_genType = _input.ReadUInt32ConvertEndian ();
							// Any type value outside PARTICULE_TYPE falls back to 1.
							if (Enum.IsDefined (typeof(PARTICULE_TYPE), (PARTICULE_TYPE)gen.m_genType) == false) {
								gen.m_genType = 1u; // defaut ! pour menus d'avant 
							}

							// The padding count must match the version; reading one word too many
							// or too few would shift every following record.
							if (val > 7) {
								_input.ReadInt32 (); // gen.m_genPadd3
								_input.ReadInt32 (); // gen.m_genPadd3
								_input.ReadInt32 (); // gen.m_genPadd3
								_input.ReadInt32 (); // gen.m_genPadd3
								_input.ReadInt32 (); // gen.m_genPadd3
								_input.ReadInt32 (); // gen.m_genPadd3
								_input.ReadInt32 (); // gen.m_genPadd3
								_input.ReadInt32 ();  // gen.m_genPadd3
								_input.ReadInt32 (); // gen.m_genPadd3 
								_input.ReadInt32 (); // gen.m_genPadd3
								_input.ReadInt32 (); // gen.m_genPadd3
								_input.ReadInt32 (); // gen.m_genPadd3
								_input.ReadInt32 (); // gen.m_genPadd3
								_input.ReadInt32 ();  // gen.m_genPadd3
							} else {
								_input.ReadInt32 (); // gen.m_genPadd3
							}
							if (val <= 7) { // c'est que on est sur un menu v007, faut ajuster les valeurs ...
								// A version-7 gravity force of 4 is stored as 0.5.
								gen.m_genGravForce /= 8f;
							}

							// Type 13 generators get no particle setup from a sprite; every other
							// type needs a valid 1-based m_genSprHandler, since 0 would index -1.
							if (gen.m_genType != 13u) {
								gen.Ark_GenInitBoul (m_partSprRessource [gen.m_genSprHandler - 1]);
							}

							gen.m_genBoulCountMax = 0;

							m_partGenerator[k] = gen;
						}
						m_partGeneratorNb = generatorCount;

						m_MaxGenerator += generatorCount;

				// Initialisation des générateurs recursif
						for (int j = 0; j < generatorCount; j++) {
							m_partGenerator [j].Ark_GenInitRecursif (m_partGenerator);
						}

						// From here this class no longer uses the sprite resources: each is
						// disposed and the array dropped, while m_partSprRessourceNb still holds
						// spriteCount.
						for(int j=0;j<m_partSprRessource.Length;j++)
			            {
					            m_partSprRessource [j].Dispose ();
					            m_partSprRessource [j] = null;
                        }

						m_partSprRessource = null;
					}
				}
			}
		}

		/// <summary>
		/// Returns null for an index outside 0 to m_partGeneratorNb-1; otherwise starts a pool copy
		/// of that reference generator.
		/// </summary>
		public CLASS_GEN Ark_PartStartGenerator(int _idx)
		{
			if (_idx < 0 || _idx >= m_partGeneratorNb)
				return null;
			return Ark_PartStartGenerator(m_partGenerator[_idx]);
		}

		/// <summary>
		/// The position is applied to the copy after it is started, overriding the coordinates
		/// copied from the reference.
		/// </summary>
		public CLASS_GEN Ark_PartStartGenerator(int _idx, float _x, float _y)
		{
			if (_idx < 0 || _idx >= m_partGeneratorNb)
				return null;
			CLASS_GEN gen = Ark_PartStartGenerator( m_partGenerator[_idx]);
			if (gen == null)
				return null;
			gen.m_genCoordX = _x;
			gen.m_genCoordY = _y;
			return gen;
		}

		/// <summary>
		/// Returns null when the reference has no particle array or the pool is full; the returned
		/// object is a pool slot that a later start may reuse once it is neither ACTIVE nor TOKILL.
		/// </summary>
		public CLASS_GEN Ark_PartStartGenerator(CLASS_GEN _genRef)
		{
			if (_genRef.m_genBoul == null)
				return null;
        
			int i = -1;

			// First-fit search among slots in use: a slot is free only when both ACTIVE and TOKILL
			// are clear, so a copy waiting to be killed is never overwritten.
			for (int nidx=0; nidx<m_partGeneratorCloneNb; nidx++) {
				if (((m_partGeneratorClone [nidx].m_genFlg & FLG_GEN.ACTIVE)==0) && ((m_partGeneratorClone [nidx].m_genFlg & FLG_GEN.TOKILL)==0)) {
					i = nidx;
					break;
				}
			}

			// No free slot, so the in-use count grows. With a pool of 3 and all 3 busy, the count
			// becomes 4, exceeds 3, is put back to 3 and null is returned.
			if (i == -1) {
				i = m_partGeneratorCloneNb;
				m_partGeneratorCloneNb++;
				if (m_partGeneratorCloneNb > m_partGeneratorCloneSize) {
					m_partGeneratorCloneNb = m_partGeneratorCloneSize;
					return null;
				}
			}

			// The copy takes the reference's data and its pool index; its state flags are then set
			// for a fresh start.
			m_partGeneratorClone [i].Ark_GenClone (_genRef, (int)i);

			m_partGeneratorClone [i].m_genFlg |= FLG_GEN.ACTIVE;
			m_partGeneratorClone [i].m_genFlg |= FLG_GEN.SEQSENS;
			
			// Flags are removed by subtraction only when present; subtracting an absent bit would
			// alter other bits of the enum value.
			if ((m_partGeneratorClone [i].m_genFlg & FLG_GEN.GENREF) != 0)
					m_partGeneratorClone [i].m_genFlg -= FLG_GEN.GENREF;
			
			if ((m_partGeneratorClone [i].m_genFlg & FLG_GEN.TOKILL) != 0)
					m_partGeneratorClone [i].m_genFlg -= FLG_GEN.TOKILL;
			
			if ((m_partGeneratorClone [i].m_genFlg & FLG_GEN.HOLD) != 0)
					m_partGeneratorClone [i].m_genFlg -= FLG_GEN.HOLD;

			if ((m_partGeneratorClone [i].m_genFlg & FLG_GEN.HOLD_GEN) != 0)
					m_partGeneratorClone [i].m_genFlg -= FLG_GEN.HOLD_GEN;
		
			// Restart values: angle back to its start, active timer full, and the frequency
			// counter delayed by a random fraction of m_genRndDelay, so a delay of 10 adds between
			// 0 and 10.
			m_partGeneratorClone [i].m_genAngCur = m_partGeneratorClone [i].m_genAngStart;
			m_partGeneratorClone [i].m_genTimeCur = m_partGeneratorClone [i].m_genTimeActif;
			m_partGeneratorClone [i].m_genFreqCur += m_partGeneratorClone [i].m_genRndDelay * (float)CLASS_TOOLS.m_random.NextDouble ();
			
			m_partGeneratorClone [i].m_genFlg |= FLG_GEN.FIRSTUSE;

			return m_partGeneratorClone [i];
		}

		/// <summary>
		/// Stores references to both generators and the particle plus a snapshot of values: the
		/// particle's position and current frame, and the destination's target, start angle, speed,
		/// scale, alpha, fade and flags as they are at push time, so Ark_PartStartRecursif can
		/// reapply them even if the destination changes meanwhile. The index is not checked against
		/// the array length.
		/// </summary>
		public void Ark_GenAddRecursiveToStack(CLASS_GEN _generateurSrc,CLASS_GEN _generateurDst, CLASS_BOUL _boulette, ushort _mask, float _angle, float _elapsed)
		{
			g_partRecursifStack [g_partNbRecStack + g_partRecStackIdxFlip].m_recAngle = _angle;
			g_partRecursifStack [g_partNbRecStack + g_partRecStackIdxFlip].m_recElapsed = _elapsed;
			g_partRecursifStack [g_partNbRecStack + g_partRecStackIdxFlip].m_recMask = _mask;
			g_partRecursifStack [g_partNbRecStack + g_partRecStackIdxFlip].m_generateurDst = _generateurDst; // on met toujours  a jour le gene de dest en fonction du plus recent ... pour hydrogen !
			g_partRecursifStack [g_partNbRecStack + g_partRecStackIdxFlip].m_generateurSrc = _generateurSrc;
			g_partRecursifStack [g_partNbRecStack + g_partRecStackIdxFlip].m_boulette = _boulette;
			g_partRecursifStack [g_partNbRecStack + g_partRecStackIdxFlip].m_recGfxX = _boulette.m_boulGph.m_gphX;
			g_partRecursifStack [g_partNbRecStack + g_partRecStackIdxFlip].m_recGfxY = _boulette.m_boulGph.m_gphY;
			g_partRecursifStack [g_partNbRecStack + g_partRecStackIdxFlip].m_recGfxCurrFrame = _boulette.m_boulGph.m_gphFrmCur;
			g_partRecursifStack [g_partNbRecStack + g_partRecStackIdxFlip].m_recGenGphTarget = _generateurDst.m_genGphTarget;

			g_partRecursifStack [g_partNbRecStack + g_partRecStackIdxFlip].m_recGenAngStart = _generateurDst.m_genAngStart;
			g_partRecursifStack [g_partNbRecStack + g_partRecStackIdxFlip].m_recGenSpeedMin = _generateurDst.m_genSpeedMin;
			g_partRecursifStack [g_partNbRecStack + g_partRecStackIdxFlip].m_recGenSpeedMax = _generateurDst.m_genSpeedMax;
			g_partRecursifStack [g_partNbRecStack + g_partRecStackIdxFlip].m_recGenSpeedInc = _generateurDst.m_genSpeedInc;
			g_partRecursifStack [g_partNbRecStack + g_partRecStackIdxFlip].m_recGenScaleXMin = _generateurDst.m_genScaleXMin;
			g_partRecursifStack [g_partNbRecStack + g_partRecStackIdxFlip].m_recGenScaleYMin = _generateurDst.m_genScaleYMin;
			g_partRecursifStack [g_partNbRecStack + g_partRecStackIdxFlip].m_recGenScaleXMax = _generateurDst.m_genScaleXMax;
			g_partRecursifStack [g_partNbRecStack + g_partRecStackIdxFlip].m_recGenScaleYMax = _generateurDst.m_genScaleYMax;
			g_partRecursifStack [g_partNbRecStack + g_partRecStackIdxFlip].m_recGenScaleIn = _generateurDst.m_genScaleIn;
			g_partRecursifStack [g_partNbRecStack + g_partRecStackIdxFlip].m_recGenScaleOut = _generateurDst.m_genScaleOut;
			g_partRecursifStack [g_partNbRecStack + g_partRecStackIdxFlip].m_recGenAlphaMin = _generateurDst.m_genAlphaMin;
			g_partRecursifStack [g_partNbRecStack + g_partRecStackIdxFlip].m_recGenAlphaMax = _generateurDst.m_genAlphaMax;
			g_partRecursifStack [g_partNbRecStack + g_partRecStackIdxFlip].m_recGenFadeIn = _generateurDst.m_genFadeIn;
			g_partRecursifStack [g_partNbRecStack + g_partRecStackIdxFlip].m_recGenFadeOut = _generateurDst.m_genFadeOut;
			g_partRecursifStack [g_partNbRecStack + g_partRecStackIdxFlip].m_recGenFlg = _generateurDst.m_genFlg;

			g_partNbRecStack++;
		}
		
		/// <summary>
		/// Replays one stack entry. m_recMask selects what is applied: bit 1 starts a pool copy of
		/// the destination instead of using the destination itself, 2 position, 4 angle offset, 8
		/// scale, 16 alpha and fade, 32 flags, 64 speed, 128 current frame. Mask 3, for example,
		/// starts a copy placed at the particle's position with the saved start angle.
		/// </summary>
		public CLASS_GEN Ark_PartStartRecursif(STRUCT_PARTREC _PtrPartRec)
		{
			CLASS_GEN genRecStart;

			if (_PtrPartRec.m_generateurSrc.m_genRef == _PtrPartRec.m_generateurDst) // on evite les rebouclages
				return null;

			if (_PtrPartRec.m_generateurDst == null)
				return null;

			genRecStart = _PtrPartRec.m_generateurDst;
        
			// If the pool is full the entry is dropped and null returned.
			if ((_PtrPartRec.m_recMask & 1) != 0) {
				genRecStart = Ark_PartStartGenerator (_PtrPartRec.m_generateurDst);
				if (genRecStart == null)
		        return null;
			}
			genRecStart.m_genGphTarget = _PtrPartRec.m_recGenGphTarget;

			if ((_PtrPartRec.m_recMask & 2) != 0) {
				genRecStart.m_genCoordX = _PtrPartRec.m_recGfxX;
				genRecStart.m_genCoordY = _PtrPartRec.m_recGfxY;
			}

			// With bit 4 the particle's angle is added to the saved start angle: an angle of 30
			// with a start angle of 90 gives 120.
			if ((_PtrPartRec.m_recMask & 4) != 0) {
				genRecStart.m_genAngCur = (_PtrPartRec.m_recAngle + _PtrPartRec.m_recGenAngStart);	// on force une position en première particule !
			} else {
				genRecStart.m_genAngCur = _PtrPartRec.m_recGenAngStart;
			}

			if ((_PtrPartRec.m_recMask & 64) != 0) {
				genRecStart.m_genSpeedMin = _PtrPartRec.m_recGenSpeedMin;
				genRecStart.m_genSpeedMax = _PtrPartRec.m_recGenSpeedMax;
				genRecStart.m_genSpeedInc = _PtrPartRec.m_recGenSpeedInc;
			}

			if ((_PtrPartRec.m_recMask & 8) != 0) {
				genRecStart.m_genScaleXMin = _PtrPartRec.m_recGenScaleXMin;
				genRecStart.m_genScaleXMax = _PtrPartRec.m_recGenScaleXMax;
				genRecStart.m_genScaleYMin = _PtrPartRec.m_recGenScaleYMin;
				genRecStart.m_genScaleYMax = _PtrPartRec.m_recGenScaleYMax;
				genRecStart.m_genScaleIn = _PtrPartRec.m_recGenScaleIn;
				genRecStart.m_genScaleOut = _PtrPartRec.m_recGenScaleOut;
			}

			if ((_PtrPartRec.m_recMask & 16) != 0) {
				genRecStart.m_genAlphaMin = _PtrPartRec.m_recGenAlphaMin;
				genRecStart.m_genAlphaMax = _PtrPartRec.m_recGenAlphaMax;
				genRecStart.m_genFadeIn = _PtrPartRec.m_recGenFadeIn;
				genRecStart.m_genFadeOut = _PtrPartRec.m_recGenFadeOut;
			}

			if ((_PtrPartRec.m_recMask & 32) != 0) {
				genRecStart.m_genFlg = _PtrPartRec.m_recGenFlg;
			}

			if ((_PtrPartRec.m_recMask & 128) != 0) {
				genRecStart.m_genFrmCur = _PtrPartRec.m_recGfxCurrFrame;
			}
	        
			// Passage d'un PAD32 bits dans les boulettes recursifs
			genRecStart.m_genVar32Rec = _PtrPartRec.m_boulette.m_boulVar32Rec;
	    
			// Both branches first notify the source reference's callback with
			// EVENT_CB_GEN.RECURSIF. Without bit 1 the destination itself emits m_genBoulItNb
			// particles at once; with it the new copy runs one generator step for the saved
			// elapsed time.
			if ((_PtrPartRec.m_recMask & 1) == 0) {			// on depose direct la nouvelle boulette
				if (_PtrPartRec.m_generateurSrc.m_genRef.m_genCallback != null) {
					_PtrPartRec.m_generateurSrc.m_genRef.m_genCallback (genRecStart, _PtrPartRec.m_boulette, -1, -1, EVENT_CB_GEN.RECURSIF, 0);
				}
				genRecStart.Ark_GenCreateBoul (genRecStart.m_genBoulItNb, _PtrPartRec.m_recElapsed);
			} else {	// on recupere le start du generateur
				if (_PtrPartRec.m_generateurSrc.m_genRef.m_genCallback != null) {
					_PtrPartRec.m_generateurSrc.m_genRef.m_genCallback (genRecStart, _PtrPartRec.m_boulette, -1, -1, EVENT_CB_GEN.RECURSIF, 0);
				}
				genRecStart.Ark_GenProcessGenerator (_PtrPartRec.m_recElapsed);
			}
			return genRecStart;
		}

		/// <summary>
		/// -1 as stop means up to the last generator index.
		/// </summary>
		public void Ark_PartKillRangeGenerator(int _startRange)
		{
			Ark_PartKillRangeGenerator(_startRange, -1);
		}

		/// <summary>
		/// The range is inclusive at both ends, unlike Ark_PartKillRangeBoulettes. It scans the
		/// shared pool and tests only m_genHandler, so copies started from any group with a handler
		/// in range are killed; with 10 generators, (3, 20) covers handlers 3 to 9.
		/// </summary>
		public void Ark_PartKillRangeGenerator(int _startRange, int _stopRange)
		{
			if (_startRange < 0)
				_startRange = 0;

			if (_stopRange >= m_partGeneratorNb || _stopRange == -1)
				_stopRange = m_partGeneratorNb - 1;

			for (int i = 0; i < m_partGeneratorCloneNb; i++) {
				if (m_partGeneratorClone [i].m_genHandler >= _startRange && m_partGeneratorClone [i].m_genHandler <= _stopRange) {
					m_partGeneratorClone [i].Ark_GenKill ();
				}
			}
		}

		public void Ark_PartKillRangeBoulettes(int _startRange)
		{
			Ark_PartKillRangeBoulettes(_startRange, -1);
		}

		/// <summary>
		/// Works on this group's reference generators with an exclusive stop: with 10 generators,
		/// (3) or (3, -1) covers indices 3 to 9 and (3, 5) covers 3 and 4. A start past the stop
		/// does nothing.
		/// </summary>
		public void Ark_PartKillRangeBoulettes(int _startRange, int _stopRange)
		{
			if (_startRange < 0)
				_startRange = 0;

			if (_stopRange > m_partGeneratorNb || _stopRange == -1)
				_stopRange = m_partGeneratorNb;

			for (int i = _startRange; i < _stopRange; i++)
			{
				m_partGenerator [i].Ark_GenKillBoulette ();
			}
		}

		/// <summary>
		/// Kills every copy in use across all groups and zeroes the in-use count, so the next start
		/// takes slot 0.
		/// </summary>
		public static void Ark_PartKillAllGeneratorAllGoups()
		{
			for (int i = 0; i < m_partGeneratorCloneNb; i++) {
				m_partGeneratorClone [i].Ark_GenKill ();
			}
			m_partGeneratorCloneNb = 0;
		}

		/// <summary>
		/// Covers only this group's reference generators; the pool copies are not touched.
		/// </summary>
		public void Ark_PartKillAllBoulette()
		{
			for (int i = 0; i < m_partGeneratorNb; i++) {
				m_partGenerator [i].Ark_GenKillBoulette ();
			}
		}

		public static void Ark_PartKillAllBouletteAllGroups()
		{
			for (int i = 0; i < m_partGroups.Count; i++)
				m_partGroups [i].Ark_PartKillAllBoulette ();
		}

		/// <summary>
		/// Kills each in-use pool copy whose m_genRef is _genRef, whichever group started it.
		/// </summary>
		public void Ark_PartKillAllGenClone(CLASS_GEN _genRef)
		{
			for (int i = 0; i < m_partGeneratorCloneNb; i++) {
				if (m_partGeneratorClone [i].m_genRef == _genRef) {
					m_partGeneratorClone [i].Ark_GenKill ();
				}
			}
		}

		/// <summary>
		/// Reference generators in every group first get m_genNbClone reset to 0, then each in-use
		/// pool copy is processed and its m_genBoulCount reset. The in-use count then shrinks to
		/// one past the last copy still ACTIVE: with copies 0 to 4 where only 1 and 3 stay active
		/// it becomes 4, and with none active it becomes 0.
		/// </summary>
		public static void Ark_PartProcessGeneratorAllGroups(float _elapsed)
		{
			m_partGeneratorCount = 0;
			
			int nbGen = 0;

			for (int i = 0; i < m_partGroups.Count; i++)
				for (int j = 0; j < m_partGroups [i].m_partGeneratorNb; j++)
					m_partGroups [i].m_partGenerator [j].m_genNbClone = 0;

			for (int i = 0; i < m_partGeneratorCloneNb; i++) {
				m_partGeneratorClone [i].Ark_GenProcessGenerator (_elapsed);
				m_partGeneratorClone [i].m_genBoulCount = 0;
				if ((m_partGeneratorClone [i].m_genFlg & FLG_GEN.ACTIVE) != 0)
					nbGen = i + 1;
			}
			m_partGeneratorCloneNb = nbGen;
		}

		public static void Ark_PartProcessGeneratorAllGroupsLight()
		{
		}

		/// <summary>
		/// Only generators that can hold particles (m_genBoulNbMax above 0) have their count reset
		/// and their particles processed.
		/// </summary>
		public void Ark_PartProcessBoulette(float _elapsed) 
		{
			for (int i = 0; i < m_partGeneratorNb; i++) {
				if (m_partGenerator [i].m_genBoulNbMax > 0) {
		            m_partGenerator[i].m_genBoulCount = 0;
					m_partGenerator [i].Ark_GenProcessBoulette (_elapsed);
				} 
			}
		}


		/// <summary>
		/// All groups run inside one stopwatch span, so m_ts holds the time of the whole particle
		/// pass.
		/// </summary>
		public static void Ark_PartProcessBouletteAllGroups(float _elapsed)
		{
			m_stopWatch.Reset ();
			m_stopWatch.Start ();
			m_partTotalBoulCount = 0;
			for (int j=0; j<m_partGroups.Count; j++) {
				m_partGroups[j].Ark_PartProcessBoulette(_elapsed);
			}
			m_stopWatch.Stop ();
			m_ts = m_stopWatch.Elapsed;
		}


		public void Ark_PartShowMaxBoulette()
		{
		}

		/// <summary>
		/// One switch for the whole group: either every generator draws through the global-shader
		/// path or every one through the normal path.
		/// </summary>
		public void ArkPartDisplay()
		{
			if (m_partDisplayShaderGlobal) {
				for (int i = 0; i < m_partGeneratorNb; i++) {
					m_partGenerator [i].Ark_GenDisplayShaderGlobal ();
				}
			} else {
				for (int i = 0; i < m_partGeneratorNb; i++) {
					m_partGenerator [i].Ark_GenDisplay ();
				}
			}
		}

		/// <summary>
		/// Groups are drawn in registration order before m_swicthFrame flips.
		/// </summary>
		public static void ArkPartDisplayAllGroups()
		{
			for (int i = 0; i < m_partGroups.Count; i++)
				m_partGroups [i].ArkPartDisplay ();
			m_swicthFrame = 1 - m_swicthFrame;
		}


		/// <summary>
		/// A generator matches when its m_genType shares any bit with _Type, so a _Type of 3 picks
		/// types 1, 2 and 3. The returned list is the shared static one.
		/// </summary>
		public List<CLASS_GEN> Ark_PartGetGenListByType(int _Type)
		{
			m_partListIdx.Clear ();
			for (int i = 0; i < m_partGeneratorNb; i++) {
				if ((m_partGenerator[i].m_genType & _Type)!=0) {
					m_partListIdx.Add (m_partGenerator [i]);
				}
			}
			return m_partListIdx;
		}

		/// <summary>
		/// For each matching generator, each particle of its reference is a circle of radius
		/// m_genRadius times that particle's X scale (10 with scale 1.5 gives 15), and every
		/// particle of _gen's reference is tested as a point against it; each hit, a result other
		/// than -1, kills the circle particle.
		/// </summary>
		public void Ark_PartColGenPointToGenCircle(CLASS_GEN.TYPE_GEN_CALLBACK _CB, CLASS_GEN _gen, UInt32 _Type, int _param)
		{
			if (_gen == null)
				return;

			for (int i = 0; i < m_partGeneratorNb; i++) {
				if ((m_partGenerator [i].m_genType & _Type) != 0) {

					if (m_partGenerator [i].m_genRef.m_genBoulNbMax > 0) {
						for (int j = 0; j < m_partGenerator [i].m_genRef.m_genBoulCurMax; j++) {
							if (_gen.m_genRef.m_genBoulNbMax > 0) {
								for (int k = 0; k < _gen.m_genRef.m_genBoulCurMax; k++) {
									if (_gen.m_genRef.m_genBoul [k].Ark_BoulColPointToCircle (_CB, m_partGenerator [i].m_genRef.m_genBoul [j].m_boulGph.m_gphX, m_partGenerator [i].m_genRef.m_genBoul [j].m_boulGph.m_gphY, m_partGenerator [i].m_genRadius * m_partGenerator [i].m_genRef.m_genBoul [j].m_boulGph.m_gphScaleX, _param) != -1)
										m_partGenerator [i].m_genRef.m_genBoul [j].Ark_BoulKill ();
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Roles reversed: this group's particles are the points and _gen's particles the circles,
		/// with radius _gen.m_genRadius times the particle's X scale; results are ignored and
		/// nothing is killed here, so any effect comes through _CB.
		/// </summary>
		public void Ark_PartColGenCircleToGenPoint(CLASS_GEN.TYPE_GEN_CALLBACK _CB, CLASS_GEN _gen, UInt32 _Type, int _param)
		{
			if (_gen == null)
				return;

			for (int i = 0; i < m_partGeneratorNb; i++) {
				if ((m_partGenerator [i].m_genType & _Type) != 0) {
					if (m_partGenerator [i].m_genRef.m_genBoulNbMax > 0 && _gen.m_genRef.m_genBoulNbMax > 0) {
						for (int j = 0; j < m_partGenerator [i].m_genRef.m_genBoulCurMax; j++) {
							for (int k = 0; k < _gen.m_genRef.m_genBoulCurMax; k++) {
								m_partGenerator [i].m_genRef.m_genBoul [j].Ark_BoulColPointToCircle (_CB, _gen.m_genRef.m_genBoul [k].m_boulGph.m_gphX, _gen.m_genRef.m_genBoul [k].m_boulGph.m_gphY, _gen.m_genRadius * _gen.m_genRef.m_genBoul [k].m_boulGph.m_gphScaleX, _param);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Delegates to each generator whose type shares a bit with _Type.
		/// </summary>
		public void Ark_PartColGenPointToCircle(CLASS_GEN.TYPE_GEN_CALLBACK _CB, Circle _circle, UInt32 _Type, int _param)
		{
			for (int i = 0; i < m_partGeneratorNb; i++) {
				if ((m_partGenerator[i].m_genType & _Type)!=0) {
					m_partGenerator[i].Ark_GenColBoulToCircle(_CB, _circle, _Type, _param);
				}
			}
		}

		/// <summary>
		/// Applies the circle test to every group in list order.
		/// </summary>
		public static void Ark_PartColGenPointToCircleAllGroups(CLASS_GEN.TYPE_GEN_CALLBACK _CB, Circle _circle, UInt32 _Type, int _param)
		{
			for (int i=0;i<m_partGroups.Count;i++)
				m_partGroups[i].Ark_PartColGenPointToCircle(_CB, _circle, _Type, _param);
		}

		/// <summary>
		/// Same type filter, using each generator's radius-based circle test.
		/// </summary>
		public void Ark_PartColGenRadToCircle(CLASS_GEN.TYPE_GEN_CALLBACK _CB, Circle _circle, UInt32 _Type, int _param)
		{
			for (int i = 0; i < m_partGeneratorNb; i++) {
				if ((m_partGenerator [i].m_genType & _Type) != 0) {
					m_partGenerator[i].Ark_GenColBoulRadToCircle(_CB, _circle, _Type, _param);
				}
			}
		}

		/// <summary>
		/// Same type filter, testing particle points against the rectangle.
		/// </summary>
		public void Ark_PartColGenPointToRect(CLASS_GEN.TYPE_GEN_CALLBACK _CB, Rectangle _rect, UInt32 _Type, int _param)
		{
			for (int i = 0; i < m_partGeneratorNb; i++) {
				if ((m_partGenerator[i].m_genType & _Type)!=0) {
					m_partGenerator[i].Ark_GenColBoulToRect(_CB, _rect, _Type, _param);
				}
			}
		}

		/// <summary>
		/// Returns the last result other than -1 over the matching generators, so a later
		/// generator's hit replaces an earlier one; -1 when none reports one.
		/// </summary>
		public int Ark_PartColGenRadToRect(CLASS_GEN.TYPE_GEN_CALLBACK _CB, Rectangle _rect, UInt32 _Type, int _param)
		{
			int ret, fret=-1;
			for (int i = 0; i < m_partGeneratorNb; i++) {
				if ((m_partGenerator[i].m_genType & _Type)!=0) {
					ret = m_partGenerator[i].Ark_GenColBoulRadToRect(_CB, _rect, _Type, _param);
					if (ret != -1)
						fret = ret;
				}
			}
			return fret;
		}

		/// <summary>
		/// Same rule across groups: the last group with a result wins.
		/// </summary>
		public static int Ark_PartColGenRadToRectAllGroups(CLASS_GEN.TYPE_GEN_CALLBACK _CB, Rectangle _rect, UInt32 _Type, int _param)
		{
			int ret, fret=-1;
			for (int i = 0; i < m_partGroups.Count; i++) {
				ret = m_partGroups[i].Ark_PartColGenRadToRect (_CB, _rect, _Type, _param);
				if (ret != -1)
					fret = ret;
			}
			return fret;
		}

		/// <summary>
		/// Returns -1 in every case; only the per-generator tile test matters.
		/// </summary>
		public int Ark_PartColGenTileKill(UInt32 _Type, ARKPOINTER _world)
		{
			int fret = -1;
			for (int i = 0; i < m_partGeneratorNb; i++) {
				if ((m_partGenerator[i].m_genType & _Type)!=0) {
					m_partGenerator[i].Ark_GenColBoulTileKill(_world);
				}
			}
			return fret;
		}

		/// <summary>
		/// The exceptions are checked in order against the reference generator's handler, so if two
		/// are equal the first wins; a matching generator passes that handler to the exception
		/// variant, all others use the plain tile kill. Returns -1 in every case.
		/// </summary>
		public int Ark_PartColGenTileKillWithExceptions(UInt32 _Type, ARKPOINTER _world, int _excep1, int _excep2, int _excep3, TileDrillPrerequisite _req)
		{
		int fret = -1;
		for (int i = 0; i < m_partGeneratorNb; i++) {
			if ((m_partGenerator[i].m_genType & _Type)!=0) {
				if (m_partGenerator[i].m_genRef.m_genHandler == _excep1) {
					m_partGenerator[i].Ark_GenColBoulTileKillWithExceptions(_world, _excep1, _req);
				} else if (m_partGenerator[i].m_genRef.m_genHandler == _excep2) {
					m_partGenerator[i].Ark_GenColBoulTileKillWithExceptions(_world, _excep2, _req);
				} else if (m_partGenerator[i].m_genRef.m_genHandler == _excep3) {
					m_partGenerator[i].Ark_GenColBoulTileKillWithExceptions(_world, _excep3, _req);
				} else {
					m_partGenerator[i].Ark_GenColBoulTileKill(_world);
				}
			}
		}
		return fret;
		}

		/// <summary>
		/// Runs the tile test for every group in list order.
		/// </summary>
		public static void Ark_PartColGenTileKillAllGroups(UInt32 _Type, ARKPOINTER _world)
		{
			for (int i = 0; i < m_partGroups.Count; i++)
				m_partGroups[i].Ark_PartColGenTileKill(_Type, _world);
		}

		/// <summary>
		/// Passes the same three exceptions and prerequisite to every group.
		/// </summary>
		public static void Ark_PartColGenTileKillAllGroupsWithExceptions(UInt32 _Type, ARKPOINTER _world, int _excep1, int _excep2, int _excep3,TileDrillPrerequisite _req)
		{
			for (int i = 0; i < m_partGroups.Count; i++)
				m_partGroups[i].Ark_PartColGenTileKillWithExceptions(_Type, _world, _excep1, _excep2, _excep3,_req);
		}

	}
}
#pragma warning restore
#pragma warning restore CS2002
