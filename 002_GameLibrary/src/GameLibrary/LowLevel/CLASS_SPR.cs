/*
 * Builds, animates and draws 2D sprites for an XNA SpriteBatch renderer. Sprites come from
 * content-pipeline assets, raw textures or packed binary files, and the current frame is drawn
 * with camera transform, off-screen culling, flipping and scissor cropping. A frame is either a
 * cell of one strip texture, drawn by Ark_SprDisplay, or a separate texture per frame with its own
 * bounding box, drawn by Ark_SprDisplay2 when m_sprBigFile is set. Drawing relies on statics
 * shared by every sprite: the sampler, blend and stencil objects from
 * Ark_SprInitCustomRenderStates, the effects from Ark_LoadOnSpriteShaders, the camera matrix and
 * the SpriteBatch, so those initialisers run before sprites are built or drawn. Each update,
 * Ark_SprProcess advances animation and effects and Ark_SprDisplayToZSort hands the sprite to
 * CLASS_ZSORT by shader type. The display methods restart the shared batch only when the flag set
 * or shader changes, and Ark_SprEndDisplay closes the last one.
 */
using System;
using System.Xml.Serialization;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using HELLYEAH_Shared;

namespace GameLibrary.LowLevel
{
    public unsafe partial class CLASS_SPR : CLASS_GPH
    {

        public static bool m_sprAnmAutoplayStopAll = false;
        public static bool m_sprEftStopAll = false;

        /// <summary>
        /// Effects shared by all sprites, loaded once by Ark_LoadOnSpriteShaders and handed out by
        /// reference through Ark_SprSetShader. They stay null until that load, so selecting one
        /// before it leaves the sprite without a custom shader.
        /// </summary>
        private static Microsoft.Xna.Framework.Graphics.Effect m_sprShaderFlash;
        private static Microsoft.Xna.Framework.Graphics.Effect m_sprShaderDesaturate;
        private static Microsoft.Xna.Framework.Graphics.Effect m_sprShaderBlack;
        private static Microsoft.Xna.Framework.Graphics.Effect m_sprShaderWhite;


        /// <summary>
        /// Effect passed to SpriteBatch.Begin when this sprite is drawn; null means the default
        /// sprite shader. If it differs from the shader of the previously drawn sprite, the display
        /// methods end the batch and begin a new one.
        /// </summary>
        private Effect m_sprCurShader;
        public Effect SprCurShader
        {
            get { return m_sprCurShader; }
            set { m_sprCurShader = value; }
        }


        /// <summary>
        /// Transform applied to the draw position when m_sprCameraOn is set. Only its M11 term
        /// scales the drawn size, so any rotation or non-uniform scale in the matrix affects
        /// position but not size.
        /// </summary>
        public static Matrix m_sprCamera = Matrix.Identity;

        /// <summary>
        /// Render target the size of the back buffer, replaced by CreateDistortMap each time
        /// Ark_SprInitCustomRenderStates runs.
        /// </summary>
        public static RenderTarget2D m_distortionMap;

        private static GraphicsDevice m_graphicsDevice;

        public ContentManager m_content;
        public string m_sprName;
        public bool m_sprInfo;
        public Texture2D m_texture;
        /// <summary>
        /// Texture size in pixels. For big-file sprites it holds the frame size instead, and
        /// Ark_SprDisplay2 uses it to place the scissor. Ark_SprDisplay wraps the strip source
        /// rectangle to the next row whenever its X reaches m_texWidth.
        /// </summary>
        public short m_texWidth;
        public short m_texHeight;
        public Texture2D m_textureMask;
     
        public float m_sprX { get; set; }
        public float m_sprY { get; set; }
        /// <summary>
        /// Z is stored internally divided by 1000: setting 500 keeps 0.5 in m_sprZDisplay, and
        /// reading multiplies back to 500, up to float rounding.
        /// </summary>
        public float m_sprZ { get { return m_sprZDisplay * 1000; } set { m_sprZDisplay = value / 1000; } }

        /// <summary>
        /// Pivot in frame pixels for strip sprites; the draw origin is this value minus the scissor
        /// offset. Constructors and Ark_SprRecalcAnim put it at the frame centre, e.g. 32,16 for a
        /// 64x32 frame.
        /// </summary>
        public float m_sprOriginX;
        public float m_sprOriginY;
        public float m_sprOriginXOld;
        public float m_sprOriginYOld;

        public float m_sprXOld;
        public float m_sprYOld;
        public float m_sprZOld;

        public float m_sprScaleX { get; set; }
        public float m_sprScaleY { get; set; }
        /// <summary>
        /// Exposed in degrees with the sign flipped and stored in radians for SpriteBatch.Draw:
        /// setting 90 stores -π/2, and reading converts back to 90.
        /// </summary>
        public float m_sprRotation { get { return -MathHelper.ToDegrees(m_sprRotationDisplay); } set { m_sprRotationDisplay = MathHelper.ToRadians(-value); } }

        /// <summary>
        /// Colour actually passed to Draw. Both the m_sprRGBA setter and the m_sprRGBAHexa setter
        /// rebuild it by multiplying all four channels by alpha/255, to suit the
        /// One/InverseSourceAlpha weights of BlendStateAlpha.
        /// </summary>
        public Microsoft.Xna.Framework.Color m_sprRGBAPreMult;
        private Microsoft.Xna.Framework.Color m_sprRGBAPriv;
        public Microsoft.Xna.Framework.Color m_sprRGBA
        {
            get { return m_sprRGBAPriv; }
            // Example: assigning 255,0,0,128 stores that value here and about 128,0,0,64 in
            // m_sprRGBAPreMult, because the scale 128/255 also applies to alpha.
            set { m_sprRGBAPriv = value; m_sprRGBAPreMult = m_sprRGBAPriv * (m_sprRGBAPriv.A / 255f); }
        }

        /// <summary>
        /// Bit set holding visibility, play and effect switches, flips, blend mode and
        /// texture-addressing mode. The display methods also compare its upper 16 bits with
        /// m_gphDspFlag to decide whether to restart the batch.
        /// </summary>
        public FLG_GPH m_sprFlg;
        private float m_sprZDisplay;
        private float m_sprRotationDisplay;
        /// <summary>
        /// Private wrappers over single bits of m_sprFlg, so the blend mode chosen at draw time
        /// always reflects the current flags.
        /// </summary>
        private bool m_sprAdditive { get { return (m_sprFlg & FLG_GPH.ADDITIVE) != 0; } set { if (value) m_sprFlg = (FLG_GPH)(((uint)m_sprFlg) | ((uint)FLG_GPH.ADDITIVE)); else m_sprFlg = (FLG_GPH)(((uint)m_sprFlg) & ~((uint)FLG_GPH.ADDITIVE)); } }
        private bool m_sprNpAlpha { get { return (m_sprFlg & FLG_GPH.NP_ALPHA) != 0; } set { if (value) m_sprFlg = (FLG_GPH)(((uint)m_sprFlg) | ((uint)FLG_GPH.NP_ALPHA)); else m_sprFlg = (FLG_GPH)(((uint)m_sprFlg) & ~((uint)FLG_GPH.NP_ALPHA)); } }
        /// <summary>
        /// Mirror and repeat share the TEX_MASK field, so they exclude each other. Setting either
        /// one clears the field and writes its own value; clearing either one wipes the whole
        /// field, which also turns the other mode off.
        /// </summary>
        public bool m_sprTexMirror { get { return ((m_sprFlg & FLG_GPH.TEX_MASK) == FLG_GPH.TEX_MIRROR); } set { if (value) m_sprFlg = (FLG_GPH)(((uint)m_sprFlg & ~((uint)FLG_GPH.TEX_MASK)) | ((uint)FLG_GPH.TEX_MIRROR)); else m_sprFlg = (FLG_GPH)(((uint)m_sprFlg) & ~((uint)FLG_GPH.TEX_MASK)); } }
        public bool m_sprTexRepeat { get { return ((m_sprFlg & FLG_GPH.TEX_MASK) == FLG_GPH.TEX_REPEAT); } set { if (value) m_sprFlg = (FLG_GPH)(((uint)m_sprFlg & ~((uint)FLG_GPH.TEX_MASK)) | ((uint)FLG_GPH.TEX_REPEAT)); else m_sprFlg = (FLG_GPH)(((uint)m_sprFlg) & ~((uint)FLG_GPH.TEX_MASK)); } }
        /// <summary>
        /// Read by both display methods to switch on the off-screen test that skips drawing. It
        /// does not pick the sampler; the sampler falls back to clamp whenever neither repeat nor
        /// mirror is set.
        /// </summary>
        public bool m_sprClamp { get { return (m_sprFlg & FLG_GPH.CLAMP) != 0; } set { if (value) m_sprFlg = (FLG_GPH)(((uint)m_sprFlg) | ((uint)FLG_GPH.CLAMP)); else m_sprFlg = (FLG_GPH)(((uint)m_sprFlg) & ~((uint)FLG_GPH.CLAMP)); } }

        /// <summary>
        /// Frame cell size. In a strip texture, cells sit side by side, each padded by
        /// m_sprFrmSkipWidth on both sides and by m_sprFrmSkipHeight above and below.
        /// </summary>
        public short m_sprFrmWidth;
        public short m_sprFrmHeight;
        public byte m_sprFrmSkipWidth;
        public byte m_sprFrmSkipHeight;
        /// <summary>
        /// m_sprFrmStart..m_sprFrmStop is the played range, and m_sprFrmLoop is where forward
        /// looping resumes and the lower limit when playing in reverse. m_sprFrmCur indexes the
        /// strip cell and, for big-file sprites, m_sprPtrFrame and m_textureBig.
        /// </summary>
        public short m_sprFrmNb;
        public short m_sprFrmCur;
        public short m_sprFrmStart;
        public short m_sprFrmStop;
        public short m_sprFrmLoop;
        public short m_sprFrmDecX;
        public short m_sprFrmDecY;

        /// <summary>
        /// Colour as 0xRRGGBBAA. XNA keeps Color.PackedValue with red in the low byte and alpha in
        /// the high byte, so the getter reverses the byte order; opaque red reads 0xFF0000FF.
        /// </summary>
        public uint m_sprRGBAHexa
        {
            get
            {
                return (((uint)(((uint)m_sprRGBA.PackedValue << 24))) & 0xFF000000) |
                     (((uint)(((uint)m_sprRGBA.PackedValue >> 24))) & 0x000000FF) |
                     (((uint)(((uint)m_sprRGBA.PackedValue >> 8))) & 0x0000FF00) |
                     (((uint)(((uint)m_sprRGBA.PackedValue << 8))) & 0x00FF0000);
            }
            // Applies the same byte reversal back into the packed value. It then premultiplies
            // using the low byte of the input, which is alpha, without going through the m_sprRGBA
            // setter.
            set { m_sprRGBAPriv.PackedValue = ((uint)((value) << 24)) & 0xFF000000 | ((value) >> 24) & 0x000000FF | ((value) >> 8) & 0x0000FF00 | ((value) << 8) & 0x00FF0000; m_sprRGBAPreMult = m_sprRGBAPriv * ((value & 255) / 255f); }
        }
        
        /// <summary>
        /// Collision shapes. The copy constructor and Ark_SprCopyFrom pass the boxes on by
        /// reference, so copies share these arrays.
        /// </summary>
        public STRUCT_COL_BOX[] m_sprColBox;
        public STRUCT_COL_CIRCLE[] m_sprColCircle;
        /// <summary>
        /// m_sprAnmSpeed is the number of 1/60 ticks per frame and m_sprAnmSpeedCur the accumulated
        /// ticks. Ark_SprAnimPlay moves to the next frame once the accumulator reaches
        /// m_sprAnmSpeed.
        /// </summary>
        public float m_sprAnmSpeed;
        public float m_sprAnmSpeedCur;
        /// <summary>
        /// When false, Ark_SprAnimPlay does nothing. It clears this itself when a non-looping
        /// animation reaches its end, and Ark_SprStartAnim sets it again.
        /// </summary>
        public bool m_sprAnmOn;
        public bool m_sprAnmLoopOn;
        public bool m_sprAnmReverseOn;

        public float m_sprVectX;
        public float m_sprVectY;
        public float m_sprSpeed;

        public bool m_sprCameraOn;

        /// <summary>
        /// Write-only switch: true selects the POSTPROCESS route and false selects NONE, so either
        /// value replaces a DISTORTION setting.
        /// </summary>
        public bool m_sprShaderGlobalOn { set { m_sprShaderType = (value ? SHADER_TYPE.POSTPROCESS : SHADER_TYPE.NONE); } }
        public SHADER_TYPE m_sprShaderType;

        /// <summary>
        /// Scroll offsets in texture pixels. Ark_SprDisplay adds them to the source rectangle; in
        /// Ark_SprDisplay2 any non-zero value replaces the rectangle's X and Y outright.
        /// </summary>
        public float m_sprEftScrollXCur;
        public float m_sprEftScrollYCur;

        /// <summary>
        /// Per-frame data for big-file sprites, holding each frame's bounding box inside its own
        /// texture and indexed in step with m_textureBig. Copies share both arrays by reference,
        /// and Dispose disposes every entry.
        /// </summary>
        public STRUCT_SPRFRAME[] m_sprPtrFrame;
        public Texture2D[] m_textureBig;

        /// <summary>
        /// Set from the asset; when true, Ark_SprDisplay hands drawing to Ark_SprDisplay2, which
        /// draws one texture per frame, instead of using the strip path.
        /// </summary>
        public bool m_sprBigFile;
        /// <summary>
        /// Static scratch buffer shared by all sprites. Ark_SprLoadBigfile leaves it holding the
        /// last sprite's bytes, and Ark_SprStream in non-zero mode decodes whatever it holds at
        /// that moment.
        /// </summary>
        static byte[] imageData4;
        public static short m_NbFrameStream;
        public static short m_CurFrameStream;
        static byte* m_ptrCurDecodeStream;
        static byte* m_ptrStartDecodeStream;

        /// <summary>
        /// Scissor window in frame pixels; the type selects how Ark_SprAdjustEffectScissor grows
        /// the window between the bounds. With type NONE the source rectangle takes the full frame
        /// size, but X and Y still shift the source and the origin.
        /// </summary>
        public bool m_sprEftScissorOn;
        private SCISSOR_TYPE m_sprEftScissorType;
        public int m_sprEftScissorX;
        public int m_sprEftScissorY;
        private int m_sprEftScissorWidth;
        private int m_sprEftScissorHeight;
        private int m_sprEftScissorLeftBound;
        private int m_sprEftScissorRightBound;
        private int m_sprEftScissorTopBound;
        private int m_sprEftScissorBottomBound;

        public static int m_MaxSizeTexture = 0;
        public static int m_MaxSprite = 0;
        public static int m_MaxFrame = 0;
        /// <summary>
        /// Counts SpriteBatch.Begin calls made by the display methods; nothing in this class resets
        /// it.
        /// </summary>
        public static int nbBegin = 0;



        /// <summary>
        /// The shorter overloads default to no mask and non-localised content, and all lead into
        /// the main asset constructor.
        /// </summary>
        public CLASS_SPR(string _fichier, ContentManager _content, SpriteBatch _spriteBatch)
        : this(_fichier, null, false, _content, _spriteBatch) { }
        public CLASS_SPR(string _fichier, bool _loc, ContentManager _content, SpriteBatch _spriteBatch)
        : this(_fichier, null, _loc, _content, _spriteBatch) { }

        public CLASS_SPR(string _fichier, string _fichierMask, ContentManager _content, SpriteBatch _spriteBatch)
        : this(_fichier, _fichierMask, false, _content, _spriteBatch) { }
        /// <summary>
        /// Loads the sprite description through the ContentManager, taking CLASS_SPR_LOC's m_sprite
        /// when _loc is set, and copies its textures and animation data. It then resets display
        /// state to defaults: unit scale, no rotation, opaque white, origin at the frame centre and
        /// a scissor covering the full frame.
        /// </summary>
        public CLASS_SPR(string _fichier, string _fichierMask, bool _loc, ContentManager _content, SpriteBatch _spriteBatch)
        {
            m_sprName = _fichier;

            m_content = _content;
            // The static Ark_SprEndDisplay uses m_gphSpriteBatch, so it is static, and every
            // sprite built here replaces the batch used by all sprites.
            m_gphSpriteBatch = _spriteBatch;

            // Chargement du sprite

            CLASS_SPR_LOAD _sprLoad;
            if (_loc)
                _sprLoad = m_content.Load<CLASS_SPR_LOC>(_fichier).m_sprite;
            else
                _sprLoad = m_content.Load<CLASS_SPR_LOAD>(_fichier);

           

            m_sprBigFile = _sprLoad.m_sprBigFile;
            // Big-file assets carry one texture per frame. m_texture points at frame 0, and the
            // texture size fields take the frame size, which Ark_SprDisplay2 uses as the texture
            // width when placing the scissor.
            if (_sprLoad.m_sprBigFile)
            {

                m_textureBig = _sprLoad.m_textures;
                m_sprPtrFrame = _sprLoad.m_framesInfos;
                m_texture = m_textureBig[0];
                m_texWidth = _sprLoad.m_infos.m_sprFrmWidth;
                m_texHeight = _sprLoad.m_infos.m_sprFrmHeight;

                m_sprX = _sprLoad.m_infos.m_sprX;
                m_sprY = _sprLoad.m_infos.m_sprY;
                m_sprZ = _sprLoad.m_infos.m_sprZ;

            }
            else
            {

            
                // Strip assets use a single texture. Its real size drives frame wrapping in
                // Ark_SprDisplay, and the sprite starts at position 0,0,0.
                m_texture = _sprLoad.m_textures[0];
                m_texWidth = (short)m_texture.Width;
                m_texHeight = (short)m_texture.Height;
                m_sprX = 0;
                m_sprY = 0;
                m_sprZ = 0;
            }


            // Chargement de la texture de masque
            if (_fichierMask != null)
            {

                // Loaded only when a mask name is given; otherwise m_textureMask stays null.
                m_textureMask = m_content.Load<Texture2D>(_fichierMask);
            }

           
            // Chargement des infos

            m_sprInfo = _sprLoad.m_infos.m_sprInfo;
            
            // The asset's flags are kept and then extended below. Untouched bits such as flips or
            // ANM_PONG survive construction, while the blend and addressing bits are overridden a
            // few steps later.
            m_sprFlg = _sprLoad.m_infos.m_sprFlg;
           
            m_sprFrmWidth = _sprLoad.m_infos.m_sprFrmWidth;
            m_sprFrmHeight = _sprLoad.m_infos.m_sprFrmHeight;
            m_sprFrmNb = _sprLoad.m_infos.m_sprFrmNb;
            m_sprFrmStart = _sprLoad.m_infos.m_sprFrmStart;
            m_sprFrmStop = _sprLoad.m_infos.m_sprFrmStop;
            m_sprFrmLoop = _sprLoad.m_infos.m_sprFrmLoop;
            m_sprColBox = _sprLoad.m_infos.m_sprColBox;
            m_sprColCircle = _sprLoad.m_infos.m_sprColCircle;
            m_sprAnmSpeed = _sprLoad.m_infos.m_sprAnmSpeed;
            m_sprAnmOn = _sprLoad.m_infos.m_sprAnmOn;
            m_sprAnmLoopOn = _sprLoad.m_infos.m_sprAnmLoopOn;
            m_sprAnmReverseOn = _sprLoad.m_infos.m_sprAnmReverseOn;

            // Initialisation de la classe

            m_sprFrmSkipWidth = 0;
            m_sprFrmSkipHeight = 0;
            m_sprFrmCur = 0;
            m_sprFrmDecX = 0;
            m_sprFrmDecY = 0;
            m_sprYOld = 0;
            m_sprZOld = 0;
            m_sprScaleX = 1.0f;
            m_sprScaleY = 1.0f;
            m_sprRotation = 0.0f;
            // 0xFFFFFFFF is opaque white in RRGGBBAA order, and the hexa setter already
            // premultiplies it to White.
            m_sprRGBAHexa = 0xFFFFFFFF;
            m_sprRGBAPreMult = Color.White;
            // Sprites start visible, with automatic playback and effects enabled. The blend and
            // texture-addressing bits are then reset just below.
            m_sprFlg |= FLG_GPH.VISIBLE | FLG_GPH.AUTOPLAY | FLG_GPH.AUTOEFFECT;
            m_sprAdditive = false;
            m_sprTexRepeat = false;
            m_sprTexMirror = false;
            // This only switches on off-screen culling; the sampler falls back to clamp because
            // repeat and mirror were just cleared.
            m_sprClamp = true;
            m_sprAnmSpeedCur = 0.0f;

            m_sprVectX = 0.0f;
            m_sprVectY = 0.0f;
            m_sprSpeed = 0.0f;

            // The short frame sizes are divided as floats, so an odd width such as 33 gives an
            // origin of 16.5.
            m_sprOriginX = m_sprFrmWidth / 2.0f;
            m_sprOriginY = m_sprFrmHeight / 2.0f;
            m_sprOriginXOld = m_sprOriginX;
            m_sprOriginYOld = m_sprOriginY;

            m_sprCameraOn = true;
            m_sprShaderType = SHADER_TYPE.POSTPROCESS;

            m_sprEftScrollXCur = 0.0f;
            m_sprEftScrollYCur = 0.0f;

            m_sprEftScissorOn = false;
            m_sprEftScissorType = SCISSOR_TYPE.NONE;
            m_sprEftScissorX = 0;
            m_sprEftScissorY = 0;
            // The scissor starts as the whole frame, with bounds on the frame edges. Choosing a
            // scissor type without new bounds therefore reveals the full frame at 100%.
            m_sprEftScissorWidth = m_sprFrmWidth;
            m_sprEftScissorHeight = m_sprFrmHeight;
            m_sprEftScissorLeftBound = 0;
            m_sprEftScissorRightBound = m_sprFrmWidth;
            m_sprEftScissorTopBound = 0;
            m_sprEftScissorBottomBound = m_sprFrmHeight;

            // Writes sampler 0 on the device directly. This reads the static SamplerStateClamp,
            // which Ark_SprInitCustomRenderStates creates.
            m_texture.GraphicsDevice.SamplerStates[0] = SamplerStateClamp;
        }    

        
        /// <summary>
        /// Builds a sprite that shares textures, collision boxes and frame arrays by reference with
        /// _sprite but has its own position, animation cursor, flags and scissor. The CLASS_GPH
        /// copy constructor copies the base part first.
        /// </summary>
        public CLASS_SPR(CLASS_SPR _sprite)
            : base(_sprite)
        {
            m_sprName = _sprite.m_sprName;
            m_content = _sprite.m_content;
            m_texture = _sprite.m_texture;
            m_texWidth = _sprite.m_texWidth;
            m_texHeight = _sprite.m_texHeight;
            m_textureMask = _sprite.m_textureMask;

            m_sprX = _sprite.m_sprX;
            m_sprY = _sprite.m_sprY;
            m_sprZ = _sprite.m_sprZ;
            m_sprYOld = _sprite.m_sprYOld;
            m_sprZOld = _sprite.m_sprZOld;
            m_sprScaleX = _sprite.m_sprScaleX;
            m_sprScaleY = _sprite.m_sprScaleY;
            // Copying through the degree property converts radians to degrees and back, so the
            // rotation matches up to float rounding.
            m_sprRotation = _sprite.m_sprRotation;
            m_sprRGBAPreMult = Microsoft.Xna.Framework.Color.White;
            // The hexa setter recomputes the premultiplied colour from the copied value, replacing
            // the White written just before.
            m_sprRGBAHexa = _sprite.m_sprRGBAHexa;
            m_sprFlg = _sprite.m_sprFlg;
            m_sprAdditive = _sprite.m_sprAdditive;
            m_sprTexRepeat = _sprite.m_sprTexRepeat;
            m_sprTexMirror = _sprite.m_sprTexMirror;
            m_sprClamp = _sprite.m_sprClamp;

            m_sprFrmWidth = _sprite.m_sprFrmWidth;
            m_sprFrmHeight = _sprite.m_sprFrmHeight;
            m_sprFrmSkipWidth = _sprite.m_sprFrmSkipWidth;
            m_sprFrmSkipHeight = _sprite.m_sprFrmSkipHeight;
            m_sprFrmNb = _sprite.m_sprFrmNb;
            m_sprFrmCur = _sprite.m_sprFrmCur;
            m_sprFrmStart = _sprite.m_sprFrmStart;
            m_sprFrmStop = _sprite.m_sprFrmStop;
            m_sprFrmLoop = _sprite.m_sprFrmLoop;
            m_sprFrmDecX = _sprite.m_sprFrmDecX;
            m_sprFrmDecY = _sprite.m_sprFrmDecY;
            m_sprColBox = _sprite.m_sprColBox;
            m_sprAnmSpeed = _sprite.m_sprAnmSpeed;
            m_sprAnmSpeedCur = _sprite.m_sprAnmSpeedCur;
            m_sprAnmOn = _sprite.m_sprAnmOn;
            m_sprAnmLoopOn = _sprite.m_sprAnmLoopOn;
            m_sprAnmReverseOn = _sprite.m_sprAnmReverseOn;


            m_sprOriginX = _sprite.m_sprOriginX;
            m_sprOriginY = _sprite.m_sprOriginY;
            m_sprOriginXOld = _sprite.m_sprOriginXOld;
            m_sprOriginYOld = _sprite.m_sprOriginYOld;

            m_sprCameraOn = _sprite.m_sprCameraOn;

            m_sprShaderType = _sprite.m_sprShaderType;

            m_sprEftScrollXCur = _sprite.m_sprEftScrollXCur;
            m_sprEftScrollYCur = _sprite.m_sprEftScrollYCur;

            m_sprEftScissorOn = _sprite.m_sprEftScissorOn;
            m_sprEftScissorType = _sprite.m_sprEftScissorType;
            m_sprEftScissorX = _sprite.m_sprEftScissorX;
            m_sprEftScissorY = _sprite.m_sprEftScissorY;
            m_sprEftScissorWidth = _sprite.m_sprEftScissorWidth;
            m_sprEftScissorHeight = _sprite.m_sprEftScissorHeight;
            m_sprEftScissorLeftBound = _sprite.m_sprEftScissorLeftBound;
            m_sprEftScissorRightBound = _sprite.m_sprEftScissorRightBound;
            m_sprEftScissorTopBound = _sprite.m_sprEftScissorTopBound;
            m_sprEftScissorBottomBound = _sprite.m_sprEftScissorBottomBound;

            m_sprBigFile = _sprite.m_sprBigFile; ;
            m_sprInfo = _sprite.m_sprInfo;
            // The big-file frame data is shared, so disposing either sprite disposes frame entries
            // that the other one still uses.
            m_sprPtrFrame = _sprite.m_sprPtrFrame;
            m_textureBig = _sprite.m_textureBig;
        }
        /// <summary>
        /// Wraps an already loaded texture as a looping animation with speed 1 from frame 0, using
        /// the full texture as the frame cell. The content manager is used only to load the
        /// optional mask.
        /// </summary>
        public CLASS_SPR(Texture2D _texture, ContentManager _content, SpriteBatch _spriteBatch) : this(_texture, null, _content, _spriteBatch) {  }
        public CLASS_SPR(Texture2D _texture, string _fichierMask, ContentManager _content, SpriteBatch _spriteBatch)
        {
            m_sprName = "__TEX__";

            // Récupération du contentmanager
            m_content = _content;
            m_gphSpriteBatch = _spriteBatch;

            // Chargement de la texture

            m_texture = _texture;
            m_texWidth = (short)m_texture.Width;
            m_texHeight = (short)m_texture.Height;
            // Flags start from TEX_CLAMP alone, before the default visibility and playback bits
            // are OR'ed in below.
            m_sprFlg = FLG_GPH.TEX_CLAMP;



            // Chargement de la texture de masque
            if (_fichierMask != null)
            {
                m_textureMask = m_content.Load<Texture2D>(_fichierMask);
            }

            // Initialisation des infos

            m_sprInfo = false;
            m_sprColBox = null;
            m_sprFrmWidth = m_texWidth;
            m_sprFrmHeight = m_texHeight;
            m_sprFrmSkipWidth = 0;
            m_sprFrmSkipHeight = 0;
            // The frame count uses integer division: a 256x64 texture gives 4 frames and stop 3,
            // while a texture taller than it is wide gives 0 frames and stop -1.
            m_sprFrmNb = (short)(m_texWidth / m_texHeight);
            m_sprFrmCur = 0;
            m_sprFrmStart = 0;
            m_sprFrmStop = (short)(m_sprFrmNb - 1);
            m_sprFrmLoop = 0;
            m_sprFrmDecX = 0;
            m_sprFrmDecY = 0;
            m_sprAnmSpeed = 1.0f;
            m_sprAnmOn = true;
            m_sprAnmLoopOn = true;
            m_sprAnmReverseOn = false;

            // Initialisation de la classe

            m_sprX = 0;
            m_sprY = 0;
            m_sprZ = 0;
            m_sprYOld = 0;
            m_sprZOld = 0;
            m_sprScaleX = 1.0f;
            m_sprScaleY = 1.0f;
            m_sprRotation = 0.0f;
            m_sprRGBAHexa = 0xFFFFFFFF;
            m_sprFlg |= FLG_GPH.VISIBLE | FLG_GPH.AUTOPLAY | FLG_GPH.AUTOEFFECT;
            m_sprAdditive = false;
            m_sprTexRepeat = false;
            m_sprTexMirror = false;
            m_sprClamp = true;
            m_sprAnmSpeedCur = 0.0f;
            m_sprAnmOn = true;
            m_sprAnmLoopOn = true;
            m_sprAnmReverseOn = false;

            m_sprVectX = 0.0f;
            m_sprVectY = 0.0f;
            m_sprSpeed = 0.0f;

            m_sprOriginX = m_sprFrmWidth / 2.0f;
            m_sprOriginY = m_sprFrmHeight / 2.0f;
            m_sprOriginXOld = m_sprOriginX;
            m_sprOriginYOld = m_sprOriginY;

            m_sprCameraOn = true;
            m_sprShaderType = SHADER_TYPE.POSTPROCESS;

            m_sprEftScrollXCur = 0.0f;
            m_sprEftScrollYCur = 0.0f;

            m_sprEftScissorOn = false;
            m_sprEftScissorType = SCISSOR_TYPE.NONE;
            m_sprEftScissorX = 0;
            m_sprEftScissorY = 0;
            m_sprEftScissorWidth = m_sprFrmWidth;
            m_sprEftScissorHeight = m_sprFrmHeight;
            m_sprEftScissorLeftBound = 0;
            m_sprEftScissorRightBound = m_sprFrmWidth;
            m_sprEftScissorTopBound = 0;
            m_sprEftScissorBottomBound = m_sprFrmHeight;


            m_texture.GraphicsDevice.SamplerStates[0] = SamplerStateClamp;
        }

        /// <summary>
        /// Builds a blank texture of the given size with a frame array of _NbFrame entries, but a
        /// frame count of 1. The batch, content manager, colour, scale and flags are not set here,
        /// so they keep their zero or null defaults, and with no VISIBLE bit the display methods
        /// return early.
        /// </summary>
        public CLASS_SPR(int _w, int _h, int _NbFrame, SpriteBatch _spriteBatch)
        {
            m_sprFrmNb = 1;
            m_sprPtrFrame = new STRUCT_SPRFRAME[_NbFrame];
             
            m_sprFrmWidth = (short)_w;
            m_sprFrmHeight = (short)_h;
            m_texture = new Texture2D(_spriteBatch.GraphicsDevice, _w, _h);
            m_texWidth = (short)m_texture.Width;
            m_texHeight = (short)m_texture.Height;
        }

        /// <summary>
        /// Drops references so textures and effects can be collected, disposes each frame entry,
        /// and then lets the base class release its part. Textures are released only as references
        /// and are not disposed here.
        /// </summary>
        public override void Dispose()
        {
            m_sprCurShader = null;
            m_content = null;
            m_sprName = null;
            m_texture = null;
            m_textureMask = null;
            m_sprColBox = null;
            m_sprColCircle = null;
            if (m_sprPtrFrame != null)
            {
                for (int i = 0; i < m_sprPtrFrame.Length; i++) // evite le crash en fin de script si le sprite est pas détruit avant
                {
                    m_sprPtrFrame[i].Dispose();
                }
                m_sprPtrFrame = null;
            }
            m_textureBig = null;


            base.Dispose();

        }


        /// <summary>
        /// Fixed-size tables filled by Ark_SprLoadBigfile: per-sprite byte sizes and frame counts
        /// with 500 slots, and the built sprites with 200 slots. A packed file must therefore list
        /// no more than 200 sprites.
        /// </summary>
        static UInt32[] IdxBigFile = new UInt32[500];
        static UInt32[] NbFrameBigFile = new UInt32[500];
        /// <summary>
        /// Replaced by each 256-byte name read, so after loading it holds the name of the last
        /// entry.
        /// </summary>
        static byte[] NameBigFile = new byte[256];
        public static CLASS_SPR[] SpriteTable = new CLASS_SPR[200];
        public static UInt32[] imageData3 = new UInt32[100];
        /// <summary>
        /// Reads a packed file from the Content folder in three parts. First comes a header of five
        /// int32s whose third value is the sprite count. Next comes one 264-byte directory entry
        /// per sprite: an int32 byte size, an int32 frame count and a 256-byte name. Last come each
        /// sprite's bytes in directory order, and each block becomes the sprite at the same index
        /// of SpriteTable. Returns the sprite count; _Flag is not read.
        /// </summary>
        static public Int64 Ark_SprLoadBigfile(string _fichier, ContentManager _content, SpriteBatch _spriteBatch, int _Flag)
        {


               Stream inPutStream = TitleContainer.OpenStream("Content/" + _fichier);

                BinaryReader readBinary = new BinaryReader((System.IO.Stream)inPutStream);

                readBinary.ReadInt32();
                readBinary.ReadInt32();

                int NbSprites = readBinary.ReadInt32();
                readBinary.ReadInt32();
                readBinary.ReadInt32();

                // The whole directory is read first because every data block comes after it, and
                // each block's length comes from IdxBigFile.
                for (Int64 i = 0; i < NbSprites; i++)
                {

                    IdxBigFile[i] = (UInt32)readBinary.ReadInt32();
                    NbFrameBigFile[i] = (UInt32)readBinary.ReadInt32();
                    NameBigFile = readBinary.ReadBytes(256);
                }
                for (Int64 i = 0; i < NbSprites; i++)
                {

                    // imageData4 is reassigned for each sprite, so the byte[] constructor receives
                    // a new array each time.
                    imageData4 = readBinary.ReadBytes((int)IdxBigFile[i]);
                    SpriteTable[i] = new CLASS_SPR(imageData4, _content, _spriteBatch, 0);
                    
                    
                }

                readBinary.Close();
                inPutStream.Close();

            
           

            return NbSprites;
        }


        /// <summary>
        /// With _Flag 0, reads the whole file into the shared imageData4, using the path as given
        /// without the Content/ prefix, and decodes it in mode 0. Any other value skips file access
        /// and decodes the bytes already in imageData4 in mode 1, so a mode-0 call must come first.
        /// Returns 0 in both cases.
        /// </summary>
        public Int64 Ark_SprStream(string _fichier, ContentManager _content, SpriteBatch _spriteBatch, int _Flag)
        {
            if (_Flag == 0)
            {
                 using (Stream inPutStream = TitleContainer.OpenStream(_fichier))
                {
                    using (BinaryReader readBinary = new BinaryReader((System.IO.Stream)inPutStream))
                    {

                        imageData4 = readBinary.ReadBytes((int)inPutStream.Length);

                        Ark_SprDecodeStream(imageData4, _spriteBatch, 0);
                        

                        readBinary.Close();
                        inPutStream.Close();
                       
                    }
                }
                
            }
            else
            {
                Ark_SprDecodeStream(imageData4, _spriteBatch, 1);
            }
            return 0;
        }


        /// <summary>
        /// Reads frame layout, animation settings and collision shapes from the binary .sprinfo
        /// file that sits beside the asset. Returns false only when the file is missing, leaving
        /// the sprite unchanged. Other read errors, such as a truncated file, propagate after the
        /// defaults below have been applied.
        /// </summary>
        private bool Ark_SprLoadColInfo(string _fichier)
        {

            string infoFile;

            short nbBox = 0;



            infoFile = "Content/" + _fichier + ".sprinfo";
            try
            {
                using (Stream sprinfo = TitleContainer.OpenStream(infoFile))
                {
                    using (BinaryReader binIn = new BinaryReader(sprinfo, System.Text.Encoding.UTF8))
                    {
                        // These defaults cover fields that layout 0 never reads, so values set
                        // earlier do not carry over into it.
                        m_sprFrmStart = 0;
                        m_sprFrmLoop = 0;
                        m_sprAnmOn = true;
                        m_sprAnmLoopOn = true;
                        m_sprAnmReverseOn = false;

                        binIn.ReadInt32();      //0
                        // The second header int selects the layout. 0 is the shape where one count
                        // serves as both frame count and box count; any other value is the layout
                        // with start, stop and loop frames and fixed shape counts.
                        int _param1 = binIn.ReadInt32();

                        switch ((int)_param1)
                        {
                            case 0:
                                // nbBox also sets the frame count, so this layout stores exactly
                                // one collision box per frame.
                                nbBox = binIn.ReadInt16();
                                m_sprFrmNb = (short)(nbBox);
                                m_sprFrmStop = (short)(m_sprFrmNb - 1);

                                binIn.ReadInt16();
                                binIn.ReadInt16();
                                binIn.ReadInt16();

                                // Dimensions are stored as int32 and truncated to short.
                                m_sprFrmWidth = (short)binIn.ReadInt32();
                                m_sprFrmHeight = (short)binIn.ReadInt32();

                                binIn.ReadInt16();
                                binIn.ReadInt16();
                                // -1 turns playback off and 0 is replaced by 1, so this file never
                                // gives Ark_SprAnimPlay a zero period; any other value is used as
                                // ticks per frame.
                                m_sprAnmSpeed = binIn.ReadSingle();
                                if (m_sprAnmSpeed == -1.0f)
                                {
                                    m_sprAnmOn = false;
                                }
                                else if (m_sprAnmSpeed == 0.0f)
                                {
                                    m_sprAnmSpeed = 1.0f;
                                }

                                m_sprColBox = new STRUCT_COL_BOX[nbBox];
                                for (int i = 0; i < nbBox; i++)
                                {

                                    m_sprColBox[i].m_colBBoxX = binIn.ReadInt16();
                                    m_sprColBox[i].m_colBBoxY = binIn.ReadInt16();
                                    m_sprColBox[i].m_colBBoxW = binIn.ReadInt16();
                                    m_sprColBox[i].m_colBBoxH = binIn.ReadInt16();
                                    // Box corners are shifted by half a frame, so a box at X -10
                                    // in a 64-wide frame lands at 22. This moves the reference
                                    // point from the frame centre to the frame's top-left corner.
                                    m_sprColBox[i].m_colBBoxX = (short)(m_sprColBox[i].m_colBBoxX + m_sprFrmWidth / 2);
                                    m_sprColBox[i].m_colBBoxY = (short)(m_sprColBox[i].m_colBBoxY + m_sprFrmHeight / 2);
                                }
                                break;

                            default:

                                // The layout read here also supplies a flag word, the play range
                                // and the loop frame, with the same -1/0 speed rules as layout 0.
                                m_sprFrmNb = binIn.ReadInt16();
                                binIn.ReadInt16();
                                binIn.ReadInt16();
                                binIn.ReadInt16();

                                m_sprFrmWidth = (short)binIn.ReadInt32();
                                m_sprFrmHeight = (short)binIn.ReadInt32();

                                binIn.ReadInt16();
                                binIn.ReadInt16();
                                m_sprAnmSpeed = binIn.ReadSingle();
                                if (m_sprAnmSpeed == -1.0f)
                                {
                                    m_sprAnmOn = false;
                                }
                                else if (m_sprAnmSpeed == 0.0f)
                                {
                                    m_sprAnmSpeed = 1.0f;
                                }

                                //flag pong-pong

                                if ((binIn.ReadInt32() & 0x0400) != 0)
                                {
                                    m_sprFlg |= FLG_GPH.ANM_PONG;
                                }

                                m_sprFrmStart = binIn.ReadInt16();
                                m_sprFrmStop = binIn.ReadInt16();
                                // A stop frame of -1 means the last frame, e.g. 12 frames give
                                // stop 11.
                                if (m_sprFrmStop == -1)
                                    m_sprFrmStop = (short)(m_sprFrmNb - 1);

                                m_sprFrmLoop = binIn.ReadInt16();
                                // Equal stop and loop frames turn looping off, so playback ends
                                // and holds on the stop frame.
                                if (m_sprFrmStop == m_sprFrmLoop)
                                    m_sprAnmLoopOn = false;
                                binIn.ReadInt16();

                                // This layout always carries exactly two boxes and two circles,
                                // read as stored without the half-frame shift used by layout 0.
                                nbBox = 2;
                                m_sprColBox = new STRUCT_COL_BOX[nbBox];
                                for (int i = 0; i < nbBox; i++)
                                {
                                    m_sprColBox[i].m_colBBoxX = binIn.ReadInt16();
                                    m_sprColBox[i].m_colBBoxY = binIn.ReadInt16();
                                    m_sprColBox[i].m_colBBoxW = binIn.ReadInt16();
                                    m_sprColBox[i].m_colBBoxH = binIn.ReadInt16();
                                }
                                nbBox = 2;
                                m_sprColCircle = new STRUCT_COL_CIRCLE[nbBox];
                                for (int i = 0; i < nbBox; i++)
                                {
                                    m_sprColCircle[i].m_colBCircleX = binIn.ReadInt16();
                                    m_sprColCircle[i].m_colBCircleY = binIn.ReadInt16();
                                    m_sprColCircle[i].m_colBCircleR = binIn.ReadInt16();
                                }
                                break;
                        }
                        // Set only after parsing completes, marking that the animation and
                        // collision data came from a .sprinfo file.
                        m_sprInfo = true;
                    }
                }

                return true;
            }
            catch (FileNotFoundException)
            {
                return false;
            }
        }

       /// <summary>
       /// Back-buffer size and its ratio to 1280x720; Max and Min keep the larger and the smaller
       /// ratio. For example, 1920x1200 gives X 1.5, Y about 1.667, Max 1.667 and Min 1.5.
       /// </summary>
       public static int BackBufferWidth;
        public static int BackBufferHeight;
        public static float ScaleGlobalX;
        public static float ScaleGlobalY;
        public static float ScaleGlobalMax;
        public static float ScaleGlobalMin;
        /// <summary>
        /// Records the back-buffer size and scale, builds the shared sampler, blend and stencil
        /// objects for the device, and creates the distortion target. Each call replaces them all
        /// with new objects. CurrentBlendState and CurrentSamplerState still hold the old ones, so
        /// the next display writes the new states to the device because the reference comparison
        /// fails.
        /// </summary>
        public static void Ark_SprInitCustomRenderStates(int BackBufferW, int BackBufferH, GraphicsDevice _graphicsDevice)
        {

            BackBufferWidth = BackBufferW;
            BackBufferHeight = BackBufferH;

            ScaleGlobalX = (float)BackBufferWidth / (float)1280;
            ScaleGlobalY = (float)BackBufferHeight / (float)720;
            ScaleGlobalMax = Math.Max(ScaleGlobalX, ScaleGlobalY);
            ScaleGlobalMin = Math.Min(ScaleGlobalX, ScaleGlobalY);

            SamplerStateClamp = new SamplerState();

            SamplerStateWrap = new SamplerState();

            SamplerStateMirror = new SamplerState();

            BlendStateNPAlpha = new BlendState();

            BlendStateAlpha = new BlendState();

            BlendStateAdditive = new BlendState();

            StencilAlphaEffect = new AlphaTestEffect(_graphicsDevice);

            StencilStateAlways = new DepthStencilState();

            StencilStateEquals = new DepthStencilState();
            // prépare les états pour le rendu

            SamplerStateMirror.AddressU = TextureAddressMode.Mirror;
            SamplerStateMirror.AddressV = TextureAddressMode.Mirror;

            SamplerStateWrap.AddressU = TextureAddressMode.Wrap;
            SamplerStateWrap.AddressV = TextureAddressMode.Wrap;

            SamplerStateClamp.AddressU = TextureAddressMode.Clamp;
            SamplerStateClamp.AddressV = TextureAddressMode.Clamp;

            // Straight-alpha blending, where colour is weighted by its own alpha; display methods
            // use it when NP_ALPHA is set.
            BlendStateNPAlpha.AlphaSourceBlend = Blend.SourceAlpha;
            BlendStateNPAlpha.ColorSourceBlend = Blend.SourceAlpha;
            BlendStateNPAlpha.AlphaDestinationBlend = Blend.InverseSourceAlpha;
            BlendStateNPAlpha.ColorDestinationBlend = Blend.InverseSourceAlpha;

            // Premultiplied blending with source weight One, to suit the alpha-scaled colour in
            // m_sprRGBAPreMult. Every new batch begins with this state.
            BlendStateAlpha.AlphaSourceBlend = Blend.One;
            BlendStateAlpha.ColorSourceBlend = Blend.One;
            BlendStateAlpha.AlphaDestinationBlend = Blend.InverseSourceAlpha;
            BlendStateAlpha.ColorDestinationBlend = Blend.InverseSourceAlpha;

            // Additive blending: the source is weighted by its alpha and added to an unscaled
            // destination.
            BlendStateAdditive.AlphaSourceBlend = Blend.SourceAlpha;
            BlendStateAdditive.ColorSourceBlend = Blend.SourceAlpha;
            BlendStateAdditive.AlphaDestinationBlend = Blend.One;
            BlendStateAdditive.ColorDestinationBlend = Blend.One;

            // The alpha test keeps pixels whose alpha is above 0. The projection maps a 1280x720
            // space with y pointing down into clip space, after a translation of -0.5 on x and y.
            StencilAlphaEffect.AlphaFunction = CompareFunction.Greater;
            StencilAlphaEffect.ReferenceAlpha = 0;
            Matrix _proj = Matrix.CreateOrthographicOffCenter(0, 1280, 720, 0, 0, 1);
            Matrix _half = Matrix.CreateTranslation(-0.5f, -0.5f, 0);
            StencilAlphaEffect.Projection = _half * _proj;



            // Always writes stencil value 1 wherever something is drawn. Equals passes only where
            // the stencil already holds 1 and leaves it unchanged, so the pair first marks an area
            // and then limits drawing to it.
            StencilStateAlways.StencilEnable = true;
            StencilStateAlways.StencilFunction = CompareFunction.Always;
            StencilStateAlways.StencilPass = StencilOperation.Replace;
            StencilStateAlways.ReferenceStencil = 1;

            StencilStateEquals.StencilEnable = true;
            StencilStateEquals.StencilFunction = CompareFunction.Equal;
            StencilStateEquals.StencilPass = StencilOperation.Keep;
            StencilStateEquals.ReferenceStencil = 1;

            m_graphicsDevice = _graphicsDevice;
            CreateDistortMap(BackBufferW, BackBufferH,_graphicsDevice);

        }
        /// <summary>
        /// Replaces m_distortionMap with a new render target of the given size.
        /// </summary>
        public static void CreateDistortMap(int BackBufferW, int BackBufferH, GraphicsDevice _graphicsDevice)
        {
            m_distortionMap = new RenderTarget2D(_graphicsDevice, BackBufferW, BackBufferH);
        }
        /// <summary>
        /// Must run before Ark_SprSetShader is useful; until then the static effects are null, and
        /// selecting any of them leaves the sprite without a custom shader.
        /// </summary>
        public static void Ark_LoadOnSpriteShaders(ContentManager _content, SpriteBatch _spriteBatch)
        {
            m_sprShaderFlash = _content.Load<Effect>("Shaders/WhiteFlash");
            m_sprShaderDesaturate = _content.Load<Effect>("Shaders/Desaturate");
            m_sprShaderBlack = _content.Load<Effect>("Shaders/Black");
            m_sprShaderWhite = _content.Load<Effect>("Shaders/White");
        }

        /// <summary>
        /// Overwrites this sprite in place with _sprite's textures, frame arrays, transform,
        /// colour, flags, animation cursor and scissor, sharing texture and array references. Once
        /// those are set, the base class copies its own fields.
        /// </summary>
        public void Ark_SprCopyFrom(CLASS_SPR _sprite)
        {
            m_sprName = _sprite.m_sprName;
            m_content = _sprite.m_content;
            m_texture = _sprite.m_texture;
            m_texWidth = _sprite.m_texWidth;
            m_texHeight = _sprite.m_texHeight;
            m_sprPtrFrame = _sprite.m_sprPtrFrame;
            m_textureBig = _sprite.m_textureBig;
            m_sprBigFile = _sprite.m_sprBigFile;
            m_sprX = _sprite.m_sprX;
            m_sprY = _sprite.m_sprY;
            m_sprZ = _sprite.m_sprZ;
            m_sprYOld = _sprite.m_sprYOld;
            m_sprZOld = _sprite.m_sprZOld;
            m_sprScaleX = _sprite.m_sprScaleX;
            m_sprScaleY = _sprite.m_sprScaleY;
            m_sprRotation = _sprite.m_sprRotation;
            m_sprRGBAPreMult = Microsoft.Xna.Framework.Color.White;
            m_sprRGBAHexa = _sprite.m_sprRGBAHexa;
            m_sprFlg = _sprite.m_sprFlg;
            m_sprAdditive = _sprite.m_sprAdditive;
            m_sprTexRepeat = _sprite.m_sprTexRepeat;
            m_sprTexMirror = _sprite.m_sprTexMirror;
            m_sprClamp = _sprite.m_sprClamp;

            m_sprFrmWidth = _sprite.m_sprFrmWidth;
            m_sprFrmHeight = _sprite.m_sprFrmHeight;
            m_sprFrmSkipWidth = _sprite.m_sprFrmSkipWidth;
            m_sprFrmSkipHeight = _sprite.m_sprFrmSkipHeight;
            m_sprFrmNb = _sprite.m_sprFrmNb;
            m_sprFrmCur = _sprite.m_sprFrmCur;
            m_sprFrmStart = _sprite.m_sprFrmStart;
            m_sprFrmStop = _sprite.m_sprFrmStop;
            m_sprFrmLoop = _sprite.m_sprFrmLoop;
            m_sprFrmDecX = _sprite.m_sprFrmDecX;
            m_sprFrmDecY = _sprite.m_sprFrmDecY;

            m_sprAnmSpeed = _sprite.m_sprAnmSpeed;
            m_sprAnmSpeedCur = _sprite.m_sprAnmSpeedCur;
            m_sprAnmOn = _sprite.m_sprAnmOn;
            m_sprAnmLoopOn = _sprite.m_sprAnmLoopOn;
            m_sprAnmReverseOn = _sprite.m_sprAnmReverseOn;


            m_sprOriginX = _sprite.m_sprOriginX;
            m_sprOriginY = _sprite.m_sprOriginY;
            m_sprOriginXOld = _sprite.m_sprOriginXOld;
            m_sprOriginYOld = _sprite.m_sprOriginYOld;
            m_sprCameraOn = _sprite.m_sprCameraOn;

            m_sprShaderType = _sprite.m_sprShaderType;

            m_sprEftScissorOn = _sprite.m_sprEftScissorOn;
            m_sprEftScissorType = _sprite.m_sprEftScissorType;
            m_sprEftScissorX = _sprite.m_sprEftScissorX;
            m_sprEftScissorY = _sprite.m_sprEftScissorY;
            m_sprEftScissorWidth = _sprite.m_sprEftScissorWidth;
            m_sprEftScissorHeight = _sprite.m_sprEftScissorHeight;
            m_sprEftScissorLeftBound = _sprite.m_sprEftScissorLeftBound;
            m_sprEftScissorRightBound = _sprite.m_sprEftScissorRightBound;
            m_sprEftScissorTopBound = _sprite.m_sprEftScissorTopBound;
            m_sprEftScissorBottomBound = _sprite.m_sprEftScissorBottomBound;
            base.Ark_GphCopyFrom(_sprite);
        }
        /// <summary>
        /// Treats the whole texture as one frame: the width divided by itself gives 1 frame with
        /// stop 0, and the origin moves to the texture centre.
        /// </summary>
        public void Ark_SprRecalcOneFrameAnim()
        {
            Ark_SprRecalcAnim(m_texWidth,m_texHeight,1,0);
        }
        public void Ark_SprRecalcAnim(short _frmWidth, short _frmHeight)
        {
            Ark_SprRecalcAnim(_frmWidth, _frmHeight, 1, 0);
        }
        /// <summary>
        /// Re-slices the strip into cells and rewinds the animation to frame 0. For example, a
        /// 512-wide texture with 64x64 frames, 2 rows and 3 skipped frames gives 8*2-3 = 13 frames,
        /// stop 12 and origin 32,32.
        /// </summary>
        public void Ark_SprRecalcAnim(short _frmWidth, short _frmHeight, short _nbLignes, short _nbLastFrmToSkip)
        {
            m_sprFrmWidth = _frmWidth;
            m_sprFrmHeight = _frmHeight;
            // Frames per row use integer division, so a leftover strip narrower than a frame is
            // ignored; a frame width of 0 throws DivideByZeroException.
            m_sprFrmNb = (short)((m_texWidth / m_sprFrmWidth) * _nbLignes);
            m_sprFrmNb -= _nbLastFrmToSkip;
            m_sprFrmCur = 0;
            m_sprFrmStart = 0;
            m_sprFrmStop = (short)(m_sprFrmNb - 1);
            // If skipping leaves no frames, stop is held at 0 so that the stop frame stays a
            // non-negative index.
            if (m_sprFrmStop < 0)
                m_sprFrmStop = 0;
            m_sprFrmLoop = 0;
            m_sprOriginX = m_sprFrmWidth / 2.0f;
            m_sprOriginY = m_sprFrmHeight / 2.0f;
            // Only the scissor size is reset; its type and bounds keep their values until
            // Ark_SprSetEffectScissor runs again.
            m_sprEftScissorWidth = m_sprFrmWidth;
            m_sprEftScissorHeight = m_sprFrmHeight;
        }
        /// <summary>
        /// Any value not listed leaves the current shader unchanged.
        /// </summary>
        public void Ark_SprSetShader(SPR_SHADER _shader)
        {
            switch (_shader)
            {
                case SPR_SHADER.SHADER_FLASH:
                    m_sprCurShader = m_sprShaderFlash;
                    break;
                case SPR_SHADER.SHADER_DESATURATE:
                    m_sprCurShader = m_sprShaderDesaturate;
                    break;
                case SPR_SHADER.SHADER_BLACK:
                    m_sprCurShader = m_sprShaderBlack;
                    break;
                case SPR_SHADER.SHADER_WHITE:
                    m_sprCurShader = m_sprShaderWhite;
                    break;
                case SPR_SHADER.SHADER_NONE:
                    m_sprCurShader = null;
                    break;
            }
        }

        /// <summary>
        /// Rewinds the tick accumulator and places the cursor at the end the animation plays from:
        /// the stop frame in reverse, otherwise the start frame. Playback is then switched on.
        /// </summary>
        public void Ark_SprStartAnim()
        {
            m_sprAnmSpeedCur = 0.0f;
            if (m_sprAnmReverseOn == true)
            {
                m_sprFrmCur = m_sprFrmStop;
            }
            else
            {
                m_sprFrmCur = m_sprFrmStart;
            }
            m_sprAnmOn = true;
        }

        /// <summary>
        /// Sets speed, accumulator and range, then moves the cursor to the start frame. A stop
        /// outside 0..m_sprFrmNb-1 becomes the last frame and a loop outside it becomes 0, so with
        /// 10 frames, stop 15 and loop -1 become 9 and 0. The start frame is used as given.
        /// </summary>
        public void Ark_SprSetAnim(float _Speed, float _SpeedCur, short _FrmStart, short _FrmStop, short _FrmLoop)
        {
            if (_FrmStop > m_sprFrmNb - 1 || _FrmStop < 0)
                _FrmStop = (short)(m_sprFrmNb - 1);
            if (_FrmLoop > m_sprFrmNb - 1 || _FrmLoop < 0)
                _FrmLoop = 0;
            m_sprAnmSpeed = _Speed;
            m_sprAnmSpeedCur = _SpeedCur;
            m_sprFrmStart = _FrmStart;
            m_sprFrmStop = _FrmStop;
            m_sprFrmLoop = _FrmLoop;
            m_sprFrmCur = m_sprFrmStart;
        }
        /// <summary>
        /// Rebuilds the whole range from the current values, so changing only the loop frame also
        /// rewinds m_sprFrmCur to m_sprFrmStart.
        /// </summary>
        public void Ark_SprSetFrmLoop(short _FrmLoop)
        {
            Ark_SprSetAnim(m_sprAnmSpeed, m_sprAnmSpeedCur, m_sprFrmStart, m_sprFrmStop, _FrmLoop);
        }

        /// <summary>
        /// Clears by subtraction, guarded by a test that the bits overlap; for a single-bit _flg
        /// the test guarantees the bit is set, so the subtraction removes exactly that bit.
        /// </summary>
        public void Ark_SprResetFlg(FLG_GPH _flg)
        {
            if ((m_sprFlg & _flg) != 0)
            {
                m_sprFlg = (FLG_GPH)(m_sprFlg - _flg);
            }
        }
        public void Ark_SprSetAdditive(bool _additive)
        {
            m_sprAdditive = _additive;
        }

        public void Ark_SprSetEffectAlpha(int _min, int _max, int _dureeCycle)
        {

        }
        public void Ark_SprSetEffectAlpha(int _min, int _max, int _dureeCycle, int _startCycle)
        {

        }
        public void Ark_SprResetEffectAlpha()
        {
           
        }
        public void Ark_SprSetEffectFadeIn(int _duree, int _startTimer)
        {
           
        }
        public void Ark_SprSetEffectFadeIn(int _duree, int _startTimer, int _alphaMax)
        {
           
        }
        public void Ark_SprSetEffectFadeOut(int _duree, int _startTimer)
        {
           
        }
        public void Ark_SprSetEffectBounce(float _freq, float _ampScaleX, float _ampScaleY, float _nbCycles)
        {
         
        }
        public void Ark_SprSetEffectBounce(float _freq, float _ampScaleX, float _ampScaleY, float _startCycle, float _stopCycle)
        {
          
        }
        public void Ark_SprRestartEffectBounce()
        {
         
        }
        public void Ark_SprResetEffectBounce()
        {
           
        }
        public void Ark_SprSetEffectScaleIn(int _duree)
        {
           
        }
        public void Ark_SprSetEffectScaleOut(int _duree)
        {
           
        }
        public void Ark_SprSetEffectScale(int _duree, float _scaleTo)
        {
           
        }
        public void Ark_SprSetEffectScroll(float _incX, float _incY)
        {
           
        }
        public void Ark_SprSetEffectMoveSin(int _freq, float _ampX, float _ampY)
        {
         
        }
        public void Ark_SprSetEffectMoveSin(int _freq, float _ampX, float _ampY, float _duree)
        {
           
        }
        public void Ark_SprSetEffectMoveSin(int _freqX, int _freqY, float _ampX, float _ampY, float _duree)
        {
          
        }
        public void Ark_SprResetEffectMoveSin()
        {
           
        }
        public void Ark_SprSetEffectFlip(float _duree, float _scaleXMin, float _scaleXMax, float _scaleYMin, float _scaleYMax, bool _startMilieu)
        {
           
        }

        /// <summary>
        /// Stores the scissor type and bounds, then applies a full 100% reveal. For LEFT_TO_RIGHT
        /// this gives the full frame width, a height equal to the bottom bound and Y equal to the
        /// top bound.
        /// </summary>
        public void Ark_SprSetEffectScissor(SCISSOR_TYPE _type, int _leftBound, int _rightBound, int _topBound, int _bottomBound)
        {
            m_sprEftScissorType = _type;
            m_sprEftScissorLeftBound = _leftBound;
            m_sprEftScissorRightBound = _rightBound;
            m_sprEftScissorTopBound = _topBound;
            m_sprEftScissorBottomBound = _bottomBound;
            Ark_SprAdjustEffectScissor(1.0f);
        }
        /// <summary>
        /// CUSTOM has no case in either Ark_SprAdjustEffectScissor overload, so the window set here
        /// stays fixed until another type is chosen.
        /// </summary>
        public void Ark_SprSetEffectScissorCustom(int _leftBound, int _width, int _topBound, int _height)
        {
            m_sprEftScissorType = SCISSOR_TYPE.CUSTOM;
            m_sprEftScissorWidth = _width;
            m_sprEftScissorHeight = _height;
            m_sprEftScissorX = _leftBound;
            m_sprEftScissorY = _topBound;
        }
        /// <summary>
        /// Reveals _size pixels between the bounds, plus the margin outside the starting bound.
        /// Sizes at or beyond the span between the bounds show the full frame dimension, and sizes
        /// of 0 or less show nothing.
        /// </summary>
        public void Ark_SprAdjustEffectScissor(int _size)
        {
            switch (m_sprEftScissorType)
            {
                case SCISSOR_TYPE.LEFT_TO_RIGHT:
                    // Example: frame width 100, bounds 10..90, size 30 gives width 40 from X 0;
                    // size 80 or more gives 100.
                    m_sprEftScissorWidth = (_size >= m_sprEftScissorRightBound - m_sprEftScissorLeftBound) ? m_sprFrmWidth : (_size <= 0) ? 0 : (int)_size + m_sprEftScissorLeftBound;
                    m_sprEftScissorHeight = m_sprEftScissorBottomBound;
                    m_sprEftScissorX = 0;
                    m_sprEftScissorY = m_sprEftScissorTopBound;
                    break;
                case SCISSOR_TYPE.RIGHT_TO_LEFT:
                    // Grows leftward from the right edge: with the same bounds, size 30 gives
                    // width 30+10 = 40 and X 100-40 = 60.
                    m_sprEftScissorWidth = (_size >= m_sprEftScissorRightBound - m_sprEftScissorLeftBound) ? m_sprFrmWidth : (_size <= 0) ? 0 : (int)_size + (m_sprFrmWidth - m_sprEftScissorRightBound);
                    m_sprEftScissorHeight = m_sprEftScissorBottomBound;
                    m_sprEftScissorX = m_sprFrmWidth - m_sprEftScissorWidth;
                    m_sprEftScissorY = m_sprEftScissorTopBound;
                    break;
                case SCISSOR_TYPE.TOP_TO_BOTTOM:
                    m_sprEftScissorWidth = m_sprEftScissorRightBound;
                    // The vertical modes mirror the horizontal ones: the width reaches the right
                    // bound, X starts at the left bound, and the height grows from the top edge or
                    // from the bottom edge.
                    m_sprEftScissorHeight = (_size >= m_sprEftScissorBottomBound - m_sprEftScissorTopBound) ? m_sprFrmHeight : (_size <= 0) ? 0 : (int)_size + m_sprEftScissorTopBound;
                    m_sprEftScissorX = m_sprEftScissorLeftBound;
                    m_sprEftScissorY = 0;
                    break;
                case SCISSOR_TYPE.BOTTOM_TO_TOP:
                    m_sprEftScissorWidth = m_sprEftScissorRightBound;
                    m_sprEftScissorHeight = (_size >= m_sprEftScissorBottomBound - m_sprEftScissorTopBound) ? m_sprFrmHeight : (_size <= 0) ? 0 : (int)_size + (m_sprFrmHeight - m_sprEftScissorBottomBound);
                    m_sprEftScissorX = m_sprEftScissorLeftBound;
                    m_sprEftScissorY = m_sprFrmHeight - m_sprEftScissorHeight;
                    break;
            }
        }
        /// <summary>
        /// Same rules as the pixel overload, but the revealed part is the fraction _pourcent of the
        /// span between the bounds, truncated to whole pixels.
        /// </summary>
        public void Ark_SprAdjustEffectScissor(float _pourcent)
        {
            switch (m_sprEftScissorType)
            {
                case SCISSOR_TYPE.LEFT_TO_RIGHT:
                    // Example: bounds 10..90 and 0.5 give (80*0.5)+10 = 50 pixels from X 0; 1.0 or
                    // more gives the full frame width.
                    m_sprEftScissorWidth = (_pourcent >= 1.0f) ? m_sprFrmWidth : (_pourcent <= 0.0f) ? 0 : (int)((m_sprEftScissorRightBound - m_sprEftScissorLeftBound) * _pourcent) + m_sprEftScissorLeftBound;
                    m_sprEftScissorHeight = m_sprEftScissorBottomBound;
                    m_sprEftScissorX = 0;
                    m_sprEftScissorY = m_sprEftScissorTopBound;
                    break;
                case SCISSOR_TYPE.RIGHT_TO_LEFT:
                    m_sprEftScissorWidth = (_pourcent >= 1.0f) ? m_sprFrmWidth : (_pourcent <= 0.0f) ? 0 : (int)((m_sprEftScissorRightBound - m_sprEftScissorLeftBound) * _pourcent) + (m_sprFrmWidth - m_sprEftScissorRightBound);
                    m_sprEftScissorHeight = m_sprEftScissorBottomBound;
                    m_sprEftScissorX = m_sprFrmWidth - m_sprEftScissorWidth;
                    m_sprEftScissorY = m_sprEftScissorTopBound;
                    break;
                case SCISSOR_TYPE.TOP_TO_BOTTOM:
                    m_sprEftScissorWidth = m_sprEftScissorRightBound;
                    m_sprEftScissorHeight = (_pourcent >= 1.0f) ? m_sprFrmHeight : (_pourcent <= 0.0f) ? 0 : (int)((m_sprEftScissorBottomBound - m_sprEftScissorTopBound) * _pourcent) + m_sprEftScissorTopBound;
                    m_sprEftScissorX = m_sprEftScissorLeftBound;
                    m_sprEftScissorY = 0;
                    break;
                case SCISSOR_TYPE.BOTTOM_TO_TOP:
                    m_sprEftScissorWidth = m_sprEftScissorRightBound;
                    m_sprEftScissorHeight = (_pourcent >= 1.0f) ? m_sprFrmHeight : (_pourcent <= 0.0f) ? 0 : (int)((m_sprEftScissorBottomBound - m_sprEftScissorTopBound) * _pourcent) + (m_sprFrmHeight - m_sprEftScissorBottomBound);
                    m_sprEftScissorX = m_sprEftScissorLeftBound;
                    m_sprEftScissorY = m_sprFrmHeight - m_sprEftScissorHeight;
                    break;
            }
        }
        /// <summary>
        /// Only the type is reset; the stored window X and Y still offset the source rectangle and
        /// origin in the display methods.
        /// </summary>
        public void Ark_SprDisableEffectScissor()
        {
            m_sprEftScissorType = SCISSOR_TYPE.NONE;
        }

        /// <summary>
        /// Closes the batch left open by the last Begin in a display method. It must follow such a
        /// Begin, because SpriteBatch.End without an open batch throws.
        /// </summary>
        static public void Ark_SprEndDisplay()
        {
            m_gphSpriteBatch.End();
        }

        /// <summary>
        /// Adds _nbFrames times 60 to the tick accumulator and advances at most one frame per call.
        /// The while loop only consumes whole periods, so with speed 4 and _nbFrames 0.2 (12 ticks)
        /// it subtracts three periods but moves one frame. m_sprAnmSpeed must be positive, because
        /// with 0 the loop never ends.
        /// </summary>
        public void Ark_SprAnimPlay(float _nbFrames)
        {
            bool _newFrm = false;
            if (!m_sprAnmOn) return;
            m_sprAnmSpeedCur += (_nbFrames * 60.0f);
            while (m_sprAnmSpeedCur >= m_sprAnmSpeed)
            {
                _newFrm = true;
                m_sprAnmSpeedCur -= m_sprAnmSpeed;
            }
            if (_newFrm)
            {
                // Reverse play steps down. Past the loop frame with ANM_PONG it turns forward and
                // steps back onto the loop frame. Otherwise looping restarts at the stop frame,
                // and a non-looping animation holds the loop frame and stops.
                if (m_sprAnmReverseOn)
                {
                    m_sprFrmCur--;
                    if (m_sprFrmCur < m_sprFrmLoop)
                    {
                        if (m_sprAnmLoopOn)
                        {
                            if ((m_sprFlg & FLG_GPH.ANM_PONG) != 0)
                            {
                                m_sprAnmReverseOn = false;
                                m_sprFrmCur++;
                            }
                            else
                                m_sprFrmCur = m_sprFrmStop;
                        }
                        else
                        {
                            m_sprFrmCur = m_sprFrmLoop;
                            m_sprAnmOn = false;
                        }
                    }
                }
                else
                {
                    // Forward play with ANM_PONG, start 0, stop 3 and loop 0 shows
                    // 0,1,2,3,3,2,1,0,0,1, so each end frame lasts two periods. Without pong and
                    // with loop 1 it shows 0,1,2,3,1,2,3. Without looping it holds 3 and clears
                    // m_sprAnmOn.
                    m_sprFrmCur++;
                    if (m_sprFrmCur > m_sprFrmStop)
                    {
                        if (m_sprAnmLoopOn)
                        {
                            if ((m_sprFlg & FLG_GPH.ANM_PONG) != 0)
                            {
                                m_sprAnmReverseOn = true;
                                m_sprFrmCur--;
                            }
                            else
                                m_sprFrmCur = m_sprFrmLoop;
                        }
                        else
                        {
                            m_sprFrmCur = m_sprFrmStop;
                            m_sprAnmOn = false;
                        }
                    }
                }
            }
        }
        public void Ark_SprProcessEffect()
        {
            if (m_sprEftScissorOn) { };
        }

        /// <summary>
        /// Runs animation and effects only when their flag bits are set and the sprite's hold
        /// category is not paused in the shared per-category tables. The base class effects run
        /// before the sprite's own effects.
        /// </summary>
        public void Ark_SprProcess(float _elapsed)
        {
            if ((m_sprFlg & FLG_GPH.AUTOPLAY) != 0 && !m_gphHoldAnmAutoplayCategory[(int)m_gphHoldCategory])
                Ark_SprAnimPlay(_elapsed);
            if ((m_sprFlg & FLG_GPH.AUTOEFFECT) != 0 && !m_gphHoldEftAutoplayCategory[(int)m_gphHoldCategory])
            {
                Ark_GphProcessEffect(_elapsed);
                Ark_SprProcessEffect();
            }
        }

        /// <summary>
        /// Hands the sprite to one of three CLASS_ZSORT lists by shader type; any other type is not
        /// queued at all.
        /// </summary>
        public void Ark_SprDisplayToZSort()
        {
            switch (m_sprShaderType)
            {
                case SHADER_TYPE.NONE:
                    CLASS_ZSORT.Ark_ZSortAdd2(this);
                    break;
                case SHADER_TYPE.POSTPROCESS:
                    CLASS_ZSORT.Ark_ZSortAdd(this);
                    break;
                case SHADER_TYPE.DISTORTION:
                    CLASS_ZSORT.Ark_ZSortAdd3(this);
                    break;
                default:
                    break;
            }
        }
        
        /// <summary>
        /// Last sampler and blend objects written to the device by the display methods, compared by
        /// reference to skip repeated device writes.
        /// </summary>
        public static SamplerState CurrentSamplerState;
        public static BlendState CurrentBlendState;

        public static SamplerState SamplerStateClamp;
        public static SamplerState SamplerStateWrap;
        public static SamplerState SamplerStateMirror;

        public static BlendState BlendStateNPAlpha;
        public static BlendState BlendStateAlpha;
        public static BlendState BlendStateAdditive;



        static AlphaTestEffect StencilAlphaEffect;
        static DepthStencilState StencilStateAlways;
        static DepthStencilState StencilStateEquals;

        /// <summary>
        /// Draws a big-file sprite: the current frame's own texture, cropped to its bounding box
        /// and placed with that box's offset. Like the strip path, it applies camera, culling,
        /// flips, scissor, scroll and batch state.
        /// </summary>
        public void Ark_SprDisplay2(float _elapsed)
        {
            Vector2 _scrOrigin = Vector2.Zero;
            Vector2 _scrPos = Vector2.Zero;
            Vector2 _scrScale = Vector2.Zero;
            Rectangle _scrRect = Rectangle.Empty;

            SpriteEffects _scrFlip = 0;
            bool _changeState = false;

            if ((m_sprFlg & FLG_GPH.VISIBLE) == 0) return;

            // The base-class offsets m_gphDecX/Y and m_gphDecScaleX/Y are added on top of the
            // sprite's own values before the camera applies, so effects can shift and scale the
            // sprite without changing its stored transform.
            _scrPos.X = m_sprX + this.m_gphDecX;
            _scrPos.Y = m_sprY + this.m_gphDecY;
            if (m_sprCameraOn)
                _scrPos = Vector2.Transform(_scrPos, m_sprCamera);

            _scrScale.X = m_sprScaleX + m_gphDecScaleX;
            _scrScale.Y = m_sprScaleY + m_gphDecScaleY;
            if (m_sprCameraOn)
                _scrScale *= m_sprCamera.M11;
            m_gphOldX = m_sprX;
            m_gphOldY = m_sprY;

            // Culls with a 64-pixel margin plus the scaled bounding box on each side. A box 100
            // wide at scale 1 is drawn only while X lies between -164 and 1444.
            if (m_sprClamp &&
                 (_scrPos.X < -(m_sprPtrFrame[m_sprFrmCur].m_frmGBBoxW * _scrScale.X) - 64f ||
                  _scrPos.X > 1344f + (m_sprPtrFrame[m_sprFrmCur].m_frmGBBoxW * _scrScale.X) ||
                  _scrPos.Y < -(m_sprPtrFrame[m_sprFrmCur].m_frmGBBoxH * _scrScale.Y) - 64f ||
                  _scrPos.Y > 784f + (m_sprPtrFrame[m_sprFrmCur].m_frmGBBoxH * _scrScale.Y)))
                return;

            if (!m_gphEftGphOn) return;

            // The origin places the frame's bounding box relative to the sprite position. When
            // flipped, the box width is added so the box mirrors around the same point rather than
            // around its own corner.
            if ((m_sprFlg & FLG_GPH.FLIPH) != 0)
            {
                _scrFlip |= SpriteEffects.FlipHorizontally;
                _scrOrigin.X = (m_sprPtrFrame[m_sprFrmCur].m_frmGBBoxW + m_sprPtrFrame[m_sprFrmCur].m_frmGBBoxX - m_sprEftScissorX);
            }
            else
                _scrOrigin.X = (-m_sprPtrFrame[m_sprFrmCur].m_frmGBBoxX - m_sprEftScissorX);
            if ((m_sprFlg & FLG_GPH.FLIPV) != 0)
            {
                _scrFlip |= SpriteEffects.FlipVertically;
                _scrOrigin.Y = (m_sprPtrFrame[m_sprFrmCur].m_frmGBBoxH + m_sprPtrFrame[m_sprFrmCur].m_frmGBBoxY - m_sprEftScissorY);
            }
            else
                _scrOrigin.Y = (-m_sprPtrFrame[m_sprFrmCur].m_frmGBBoxY - m_sprEftScissorY);

            // The scissor window is in frame space, while the source texture holds only the
            // bounding box. The window is therefore moved by half the width plus the box offset
            // and clipped at 0. Example: width 128, box X -40 and scissor X 10 give a shift of 24,
            // so X -14 becomes 0 and the width shrinks by 14.
            if (m_sprEftScissorType != SCISSOR_TYPE.NONE)
            {
                _scrRect.X = (m_sprEftScissorX);
                _scrRect.Y = (m_sprEftScissorY);
                _scrRect.Width = (m_sprEftScissorWidth);
                _scrRect.Height = (m_sprEftScissorHeight);

                int _decX = (m_texWidth / 2) + m_sprPtrFrame[m_sprFrmCur].m_frmGBBoxX;
                int _decY = (m_sprFrmHeight / 2) + m_sprPtrFrame[m_sprFrmCur].m_frmGBBoxY;
                _scrRect.X -= _decX;
                if (_scrRect.X < 0)
                {
                    _scrRect.Width += _scrRect.X;
                    _scrRect.X = 0;
                }
                _scrRect.Y -= _decY;
                if (_scrRect.Y < 0)
                {
                    _scrRect.Height += _scrRect.Y;
                    _scrRect.Y = 0;
                }
            }
            else
            {
                _scrRect.X = 0;
                _scrRect.Y = 0;
                _scrRect.Width = m_sprPtrFrame[m_sprFrmCur].m_frmGBBoxW;
                _scrRect.Height = m_sprPtrFrame[m_sprFrmCur].m_frmGBBoxH;
            }

            // A non-zero scroll replaces the rectangle position. X wraps by the width held in
            // m_texWidth and moves down one padded row per wrap.
            if (m_sprEftScrollXCur != 0 || m_sprEftScrollYCur != 0)
            {
                _scrRect.X = (int)m_sprEftScrollXCur;
                _scrRect.Y = (int)m_sprEftScrollYCur;
                while (_scrRect.X >= m_texWidth)
                {
                    _scrRect.X -= m_texWidth;
                    _scrRect.Y += (m_sprFrmHeight + (2 * m_sprFrmSkipHeight));
                }
            }

            // A new batch begins when m_gphDspFlag differs from the upper 16 bits of this sprite's
            // flags or the shader differs from the last one. The open batch is ended first, unless
            // DSP_FIRST is set, in which case that flag is cleared instead.
            if ((uint)m_gphDspFlag != ((uint)m_sprFlg & 0xFFFF0000) || m_sprCurShader != m_gphDspLastShader)
            {
                if ((m_gphDspFlag & FLG_GPH.DSP_FIRST) == 0)
                    m_gphSpriteBatch.End();
                else
                    m_gphDspFirst = false;
                if ((m_gphDspFlag & FLG_GPH.DSP_TILES) != 0)
                    m_gphDspFlag &= ~(FLG_GPH.DSP_TILES);
                m_gphDspLastShader = m_sprCurShader;
                // Begin installs BlendStateAlpha, so the blend branch below writes the device only
                // for additive or straight-alpha sprites.
                CurrentBlendState = BlendStateAlpha;
                m_gphSpriteBatch.Begin(SpriteSortMode.Immediate, CurrentBlendState, null, null, null, m_sprCurShader, PC_GFX_PARAMS.GetMatrix(m_gphSpriteBatch));
                nbBegin++;
                _changeState = true;
            }

            // With SpriteSortMode.Immediate the batch applies its states at Begin, so device
            // states written after it take effect for the draws that follow.
            if (_changeState)
            {
                if (m_sprAdditive)
                {
                    m_gphDspLastAdditive = true;
                    m_gphDspLastNpAlpha = false;
                    if (CurrentBlendState != BlendStateAdditive)
                    {
                        m_texture.GraphicsDevice.BlendState = BlendStateAdditive;
                        CurrentBlendState = m_texture.GraphicsDevice.BlendState;
                    }
                }
                else if (m_sprNpAlpha)
                {
                    m_gphDspLastAdditive = false;
                    m_gphDspLastNpAlpha = true;
                    if (CurrentBlendState != BlendStateNPAlpha)
                    {
                        m_texture.GraphicsDevice.BlendState = BlendStateNPAlpha;
                        CurrentBlendState = m_texture.GraphicsDevice.BlendState;
                    }
                }
                else
                {
                    m_gphDspLastAdditive = false;
                    m_gphDspLastNpAlpha = false;
                    if (CurrentBlendState != BlendStateAlpha)
                    {
                        m_texture.GraphicsDevice.BlendState = BlendStateAlpha;
                        CurrentBlendState = m_texture.GraphicsDevice.BlendState;
                    }
                }
                if (m_sprTexRepeat)
                {
                    m_gphDspLastWrap = true;
                    m_gphDspLastMirror = false;
                    if (CurrentSamplerState != SamplerStateWrap)
                    {
                        CurrentSamplerState = SamplerStateWrap;
                        m_texture.GraphicsDevice.SamplerStates[0] = CurrentSamplerState;
                    }
                }
                else if (m_sprTexMirror)
                {
                    m_gphDspLastWrap = false;
                    m_gphDspLastMirror = true;
                    if (CurrentSamplerState != SamplerStateMirror)
                    {
                        CurrentSamplerState = SamplerStateMirror;
                        m_texture.GraphicsDevice.SamplerStates[0] = CurrentSamplerState;
                    }
                }
                else
                {
                    m_gphDspLastWrap = false;
                    m_gphDspLastMirror = false;
                    if (CurrentSamplerState != SamplerStateClamp)
                    {
                        CurrentSamplerState = SamplerStateClamp;
                        m_texture.GraphicsDevice.SamplerStates[0] = CurrentSamplerState;
                    }
                }
            }


             
            // The effect rotation is added through the degree property, the draw uses the radians
            // field, and the offset is subtracted again afterwards, so the stored rotation is
            // unchanged apart from float rounding.
            m_sprRotation += m_gphDecRotation;
            // A frame whose texture has been disposed is skipped, but the batch state changes
            // above still happen.
            if (!m_textureBig[m_sprFrmCur].IsDisposed)
            {
                m_gphSpriteBatch.Draw(m_textureBig[m_sprFrmCur], _scrPos, _scrRect, m_sprRGBAPreMult, m_sprRotationDisplay, _scrOrigin, _scrScale, _scrFlip, 0);
            }
            m_sprRotation -= m_gphDecRotation;


        }

        /// <summary>
        /// Draws the sprite: returns at once if the batch's device is disposed, and hands big-file
        /// sprites to Ark_SprDisplay2. Otherwise it cuts the current cell out of the strip texture
        /// and draws it with the shared batch.
        /// </summary>
        public void Ark_SprDisplay(float _elapsed)
        {

            if (m_gphSpriteBatch != null && m_gphSpriteBatch.GraphicsDevice != null && m_gphSpriteBatch.GraphicsDevice.IsDisposed)
            {
                return;
            }

            if (m_sprBigFile)
            {
                Ark_SprDisplay2(_elapsed);

                return;
            }



            Vector2 _scrOrigin = Vector2.Zero;
            Vector2 _scrPos = Vector2.Zero;
            Vector2 _scrScale = Vector2.Zero;
            Rectangle _scrRect = Rectangle.Empty;
            SpriteEffects _scrFlip = 0;
            bool _changeState = false;

            if ((m_sprFlg & FLG_GPH.VISIBLE) == 0) return;

            _scrPos.X = m_sprX + this.m_gphDecX;
            _scrPos.Y = m_sprY + this.m_gphDecY;
            if (m_sprCameraOn)
                _scrPos = Vector2.Transform(_scrPos, m_sprCamera);

            _scrScale.X = m_sprScaleX + m_gphDecScaleX;
            _scrScale.Y = m_sprScaleY + m_gphDecScaleY;
            if (m_sprCameraOn)
                _scrScale *= m_sprCamera.M11;
            m_gphOldX = m_sprX;
            m_gphOldY = m_sprY;

            // Culls with no margin beyond the scaled frame size; a 64-wide frame at scale 2 is
            // drawn only while X lies between -128 and 1408.
            if (m_sprClamp &&
                (_scrPos.X < -(m_sprFrmWidth * _scrScale.X) ||
                _scrPos.X > 1280f + (m_sprFrmWidth * _scrScale.X) ||
                _scrPos.Y < -(m_sprFrmHeight * _scrScale.Y) ||
                _scrPos.Y > 720f + (m_sprFrmHeight * _scrScale.Y)))
                return;

            if (!m_gphEftGphOn) return;

            if ((m_sprFlg & FLG_GPH.FLIPH) != 0)
                _scrFlip |= SpriteEffects.FlipHorizontally;
            if ((m_sprFlg & FLG_GPH.FLIPV) != 0)
                _scrFlip |= SpriteEffects.FlipVertically;

            // Cells follow each other along the strip at a stride of width plus both paddings,
            // wrapping into padded rows. With 60x60 frames, 2-pixel padding and a 256-wide
            // texture, frame 5 starts at X 322, which wraps to 66, and Y 2 becomes 66.
            _scrRect.X = (int)(((int)(m_sprFrmCur * (m_sprFrmWidth + (2 * m_sprFrmSkipWidth))) + m_sprEftScrollXCur + m_sprEftScissorX)) + m_sprFrmSkipWidth;
            _scrRect.Y = (int)(m_sprEftScrollYCur + m_sprEftScissorY + m_sprFrmSkipHeight);
            _scrRect.Width = (m_sprEftScissorType != SCISSOR_TYPE.NONE) ? m_sprEftScissorWidth : m_sprFrmWidth;
            _scrRect.Height = (m_sprEftScissorType != SCISSOR_TYPE.NONE) ? m_sprEftScissorHeight : m_sprFrmHeight;
            while (_scrRect.X >= m_texWidth)
            {
                _scrRect.X -= m_texWidth;
                _scrRect.Y += (m_sprFrmHeight + (2 * m_sprFrmSkipHeight));
            }

            // Subtracting the scissor offset keeps the visible part in place on screen while the
            // crop window moves.
            _scrOrigin.X = (float)m_sprOriginX - m_sprEftScissorX;
            _scrOrigin.Y = (float)m_sprOriginY - m_sprEftScissorY;

            // Same batch restart rule as the big-file path: a flag or shader change ends the open
            // batch, unless none is open yet, and begins a new Immediate batch.
            if ((uint)m_gphDspFlag != ((uint)m_sprFlg & 0xFFFF0000) || m_sprCurShader != m_gphDspLastShader)
            {
                if ((m_gphDspFlag & FLG_GPH.DSP_FIRST) == 0)
                    m_gphSpriteBatch.End();
                else
                    m_gphDspFirst = false;
                if ((m_gphDspFlag & FLG_GPH.DSP_TILES) != 0)
                    m_gphDspFlag &= ~(FLG_GPH.DSP_TILES);
                m_gphDspLastShader = m_sprCurShader;
                CurrentBlendState = BlendStateAlpha;
                m_gphSpriteBatch.Begin(SpriteSortMode.Immediate, CurrentBlendState, null, null, null, m_sprCurShader, PC_GFX_PARAMS.GetMatrix(m_gphSpriteBatch));
                nbBegin++;
                _changeState = true;
            }

            if (_changeState)
            {
                if (m_sprAdditive)
                {
                    m_gphDspLastAdditive = true;
                    m_gphDspLastNpAlpha = false;
                    if (CurrentBlendState != BlendStateAdditive)
                    {
                        m_texture.GraphicsDevice.BlendState = BlendStateAdditive;
                        CurrentBlendState = m_texture.GraphicsDevice.BlendState;
                    }
                }
                else if (m_sprNpAlpha)
                {
                    m_gphDspLastAdditive = false;
                    m_gphDspLastNpAlpha = true;
                    if (CurrentBlendState != BlendStateNPAlpha)
                    {
                        m_texture.GraphicsDevice.BlendState = BlendStateNPAlpha;
                        CurrentBlendState = m_texture.GraphicsDevice.BlendState;
                    }
                }
                else
                {
                    m_gphDspLastAdditive = false;
                    m_gphDspLastNpAlpha = false;
                    if (CurrentBlendState != BlendStateAlpha)
                    {
                        m_texture.GraphicsDevice.BlendState = BlendStateAlpha;
                        CurrentBlendState = m_texture.GraphicsDevice.BlendState;
                    }
                }
                if (m_sprTexRepeat)
                {
                    m_gphDspLastWrap = true;
                    m_gphDspLastMirror = false;
                    if (CurrentSamplerState != SamplerStateWrap)
                    {
                        CurrentSamplerState = SamplerStateWrap;
                        m_texture.GraphicsDevice.SamplerStates[0] = CurrentSamplerState;
                    }
                }
                else if (m_sprTexMirror)
                {
                    m_gphDspLastWrap = false;
                    m_gphDspLastMirror = true;
                    if (CurrentSamplerState != SamplerStateMirror)
                    {
                        CurrentSamplerState = SamplerStateMirror;
                        m_texture.GraphicsDevice.SamplerStates[0] = CurrentSamplerState;
                    }
                }
                else
                {
                    m_gphDspLastWrap = false;
                    m_gphDspLastMirror = false;
                    if (CurrentSamplerState != SamplerStateClamp)
                    {
                        CurrentSamplerState = SamplerStateClamp;
                        m_texture.GraphicsDevice.SamplerStates[0] = CurrentSamplerState;
                    }
                }
            }

            m_sprRotation += m_gphDecRotation;
            m_gphSpriteBatch.Draw(m_texture, _scrPos, _scrRect, m_sprRGBAPreMult, m_sprRotationDisplay, _scrOrigin, _scrScale, _scrFlip, 0);
            m_sprRotation -= m_gphDecRotation;
        }

        /// <summary>
        /// Screen rectangle centred on the sprite position. A 64x32 frame at 100,50 with scale 2
        /// gives 36,18,128,64. The setter reverses this, turning that rectangle back into scale 2
        /// and centre 100,50.
        /// </summary>
        public override Rectangle m_gphRect
        {
            get { return new Rectangle((int)(m_sprX - (m_sprFrmWidth / 2) *m_sprScaleX), (int)(m_sprY - (m_sprFrmHeight / 2) * m_sprScaleY), (int)(m_sprFrmWidth * m_sprScaleX), (int)(m_sprFrmHeight * m_sprScaleY)); }
            set { m_sprScaleX = (float)value.Width / m_sprFrmWidth; m_sprScaleY = (float)value.Height / m_sprFrmHeight; m_sprX = value.X + (m_sprFrmWidth / 2) * m_sprScaleX; m_sprY = value.Y + (m_sprFrmHeight / 2) * m_sprScaleY; }
        }
        /// <summary>
        /// The corner uses half the texture size while the width and height use the frame size; the
        /// setter simply writes through m_gphRect.
        /// </summary>
        public override Rectangle m_gphRectWithTexRepeat
        {
            get { return new Rectangle((int)m_sprX - m_texWidth / 2, (int)m_sprY - m_texHeight / 2, (int)m_sprFrmWidth, (int)m_sprFrmHeight); }
            set { m_gphRect = value; }
        }
        /// <summary>
        /// The base-class properties map directly onto the sprite's fields, so reading or writing
        /// through CLASS_GPH affects the same state as the m_spr members.
        /// </summary>
        public override bool m_gphCameraOn
        {
            get { return m_sprCameraOn; }
            set { m_sprCameraOn = value; }
        }
        public override SHADER_TYPE m_gphShaderType
        {
            get { return m_sprShaderType; }
            set { m_sprShaderType = value; }
        }
        public override float m_gphX
        {
            get { return m_sprX; }
            set { m_sprX = value; }
        }
        public override float m_gphY
        {
            get { return m_sprY; }
            set { m_sprY = value; }
        }
        public override float m_gphZ
        {
            get { return m_sprZ; }
            set { m_sprZ = value; }
        }
        public override float m_gphScaleX
        {
            get { return m_sprScaleX; }
            set { m_sprScaleX = value; }
        }
        public override float m_gphScaleY
        {
            get { return m_sprScaleY; }
            set { m_sprScaleY = value; }
        }
        public override float m_gphRotation
        {
            get { return m_sprRotation; }
            set { m_sprRotation = value; }
        }
        public override FLG_GPH m_gphFlg
        {
            get { return m_sprFlg; }
            set { m_sprFlg = value; }
        }
        public override Microsoft.Xna.Framework.Color m_gphRGBA
        {
            get { return m_sprRGBA; }
            set { m_sprRGBA = value; }
        }
        public override uint m_gphRGBAHexa
        {
            get { return m_sprRGBAHexa; }
            set { m_sprRGBAHexa = value; }
        }
        public override short m_gphFrmCur
        {
            get { return m_sprFrmCur; }
            set { m_sprFrmCur = value; }
        }
        public override short m_gphFrmNb
        {
            get { return m_sprFrmNb; }
            set { m_sprFrmNb = value; }
        }
        public override float m_gphVectX
        {
            get { return m_sprVectX; }
            set { m_sprVectX = value; }
        }
        public override float m_gphVectY
        {
            get { return m_sprVectY; }
            set { m_sprVectY = value; }
        }
        public override float m_gphSpeed
        {
            get { return m_sprSpeed; }
            set { m_sprSpeed = value; }
        }

        /// <summary>
        /// Clones through the copy constructor, so the clone shares textures and frame arrays with
        /// this sprite.
        /// </summary>
        public override CLASS_GPH Ark_GphClone()
        {
            return new CLASS_SPR(this);
        }
        /// <summary>
        /// The cast throws InvalidCastException when the source is not a CLASS_SPR.
        /// </summary>
        public override void Ark_GphCopyFrom(CLASS_GPH _graphSrc)
        {
            Ark_SprCopyFrom((CLASS_SPR)_graphSrc);
        }

       
        /// <summary>
        /// The base-class entry points forward to the sprite methods, so CLASS_GPH callers drive
        /// sprites without knowing their concrete type.
        /// </summary>
        public override void Ark_GphSetAdditive(bool _additive)
        {
            Ark_SprSetAdditive(_additive);
        }
        public override void Ark_GphDisplayToZSort()
        {
            Ark_SprDisplayToZSort();
        }
        public override void Ark_GphDisplay(float _elapsed)
        {
            Ark_SprDisplay(_elapsed);
        }
        public override void Ark_GphProcess(float _elapsed)
        {
            Ark_SprProcess(_elapsed);
        }
    }
}
