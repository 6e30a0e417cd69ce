/*
 * Wraps a content-loaded clip and its VideoPlayer as a CLASS_GPH so it can be sorted and drawn
 * like other graphs. Play and Stop drive the player. Each frame, Ark_VidDisplayToZSort files the
 * object into a CLASS_ZSORT queue chosen by its shader type. Ark_VidDisplay then takes the current
 * frame texture and draws it through the sprite batch shared by all graphs, opening or restarting
 * that batch as the blend mode requires. The m_gph overrides map the base class's abstract members
 * onto the m_vid fields.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Media;

namespace GameLibrary.LowLevel
{
    public class CLASS_VID : CLASS_GPH
    {
        private ContentManager m_vidContent;

        public Video m_vidVideo;
        public VideoPlayer m_vidVideoPlayer;
        #region PROPERTIES

        public float m_vidX { get; set; }
        public float m_vidY { get; set; }
        /// <summary>
        /// Callers see Z as 1000 times the stored value: setting 500 stores 0.5 in m_vidZDisplay,
        /// and reading returns 500.
        /// </summary>
        public float m_vidZ
        {
            get
            {
                return (m_vidZDisplay * 1000.0f);
            }
            set
            {
                m_vidZDisplay = value / 1000.0f;
            }
        }
        public float m_vidScaleX { get; set; }
        public float m_vidScaleY { get; set; }
        /// <summary>
        /// Set and read in degrees, but stored negated and in radians for drawing: setting 90
        /// stores -π/2 in m_vidRotationDisplay, and the getter negates and converts back to 90.
        /// </summary>
        public float m_vidRotation
        {
            get
            {
                return (-MathHelper.ToDegrees(m_vidRotationDisplay));
            }
            set
            {
                m_vidRotationDisplay = MathHelper.ToRadians(-value);
            }
        }
        private Color m_vidRGBAPriv;
        /// <summary>
        /// Setting the colour also refreshes m_vidRGBAPreMult, which is what drawing uses. Every
        /// channel, alpha included, is scaled by alpha/255, so alpha 255 leaves the colour as is
        /// and alpha 0 gives all zeros.
        /// </summary>
        public Color m_vidRGBA
        {
            get
            {
                return (m_vidRGBAPriv);
            }
            set
            {
                m_vidRGBAPriv = value;
                m_vidRGBAPreMult = (m_vidRGBAPriv * ((float)(m_vidRGBAPriv.A / 255.0f)));
            }
        }
        /// <summary>
        /// Exposes the colour as 0xRRGGBBAA by reversing the bytes of XNA's PackedValue, which
        /// holds red in the lowest byte and alpha in the highest. Writing 0xFF000080 stores red at
        /// alpha 128 and takes the low byte, 128, as the premultiplied copy's 128/255 factor.
        /// </summary>
        public uint m_vidRGBAHexa
        {
            get
            {
                return ((m_vidRGBA.PackedValue << 24) & 0xFF000000) | ((m_vidRGBA.PackedValue >> 24) & 0x000000FF) | ((m_vidRGBA.PackedValue >> 8) & 0x0000FF00) | ((m_vidRGBA.PackedValue << 8) & 0x00FF0000);
            }
            set
            {
                m_vidRGBAPriv.PackedValue = ((value << 24) & 0xFF000000) | ((value >> 24) & 0x000000FF) | ((value >> 8) & 0x0000FF00) | ((value << 8) & 0x00FF0000);
                m_vidRGBAPreMult = (m_vidRGBAPriv * ((float)(value & 0x000000FF) / 255.0f));
            }
        }
        /// <summary>
        /// Write-only: true selects POSTPROCESS and false selects NONE; DISTORTION can only be
        /// chosen through m_vidShaderType.
        /// </summary>
        public bool m_vidShaderGlobalOn
        {
            set
            {
                m_vidShaderType = value ? SHADER_TYPE.POSTPROCESS : SHADER_TYPE.NONE;
            }
        }

        #endregion

        /// <summary>
        /// Last frame taken from the player; Stop does not clear it, so the final frame keeps being
        /// drawn.
        /// </summary>
        public Texture2D m_vidTexture;
        public float m_vidOriginX, m_vidOriginY;
        public int m_vidWidth, m_vidHeight;
        /// <summary>
        /// Static, so one camera transform serves every video; only instances with m_vidCameraOn
        /// set use it.
        /// </summary>
        public static Matrix m_vidCamera = Matrix.Identity;
        public Color m_vidRGBAPreMult;
        public FLG_GPH m_vidFlg;
        private bool m_vidAdditive;
        private float m_vidZDisplay;
        private float m_vidRotationDisplay;
        public bool m_vidCameraOn;
        public SHADER_TYPE m_vidShaderType;
        #region CONSTRUCTOR & DESTRUCTOR
        public CLASS_VID(string _fichierVid, ContentManager _content, SpriteBatch _spriteBatch) : this(_fichierVid, null, _content, _spriteBatch)
        {
            
        }
        /// <summary>
        /// Loads the clip immediately from _content, and replaces the sprite batch shared by all
        /// graphs through CLASS_GPH with _spriteBatch.
        /// </summary>
        public CLASS_VID(string _fichierVid, string _fichierSub, ContentManager _content, SpriteBatch _spriteBatch)
		{
            m_vidContent = _content;
            CLASS_GPH.m_gphSpriteBatch = _spriteBatch;

            m_vidVideo = m_vidContent.Load<Video>(_fichierVid);
            m_vidVideoPlayer = new VideoPlayer();

            m_vidTexture = null;

            m_vidX = 0;
			m_vidY = 0;
            m_vidZ = 0;

            m_vidWidth = 1280;
            m_vidHeight = 720;

			m_vidScaleX = 1.0f;
			m_vidScaleY = 1.0f;
			m_vidRotation = 0;

			m_vidRGBAHexa = 0xFFFFFFFF;
			m_vidRGBAPreMult = Color.White;

            m_vidFlg = FLG_GPH.VISIBLE;
            m_vidAdditive = false;
            // Pivot at the frame centre, (640, 360) for the default size; it is computed once here
            // and is not updated if the size changes later.
            m_vidOriginX = m_vidWidth / 2.0f;
            m_vidOriginY = m_vidHeight / 2.0f;
            m_vidCameraOn = false;
            m_vidShaderGlobalOn = false;
		}
        public override void Dispose()
        {
            m_vidContent = null;
            m_vidVideo = null;
            m_vidVideoPlayer.Dispose();
            m_vidVideoPlayer = null;
            m_vidTexture = null;
            base.Dispose();
        }

		#endregion
        #region METHOD
        public void Ark_VidSetAdditive(bool _additive)
        {
            m_vidAdditive = _additive;
        }
        /// <summary>
        /// Clears only the bits in _flg; passing VISIBLE hides the video and leaves its flip flags
        /// as they were.
        /// </summary>
        public void Ark_VidResetFlg(FLG_GPH _flg)
        {
            if ((m_vidFlg & _flg) != 0)
            {
                m_vidFlg &= ~_flg;
            }
        }
        public bool IsPlaying
        {
            get
            {
                return (m_vidVideoPlayer.State == MediaState.Playing);
            }
        }
        public bool IsStopped
        {
            get
            {
                return (m_vidVideoPlayer.State == MediaState.Stopped);
            }
        }
        public void Play()
        {
            m_vidVideoPlayer.Play(m_vidVideo);
        }
        public void Stop()
        {
            m_vidVideoPlayer.Stop();
        }
        public void Process(GameTime _gameTime)
        {

        }

        /// <summary>
        /// Plain graphs go to Ark_ZSortAdd2, post-process ones to Ark_ZSortAdd and distortion ones
        /// to Ark_ZSortAdd3; any other value leaves the video unqueued.
        /// </summary>
        public void Ark_VidDisplayToZSort()
        {
            switch (m_vidShaderType)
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

        public void Ark_VidDisplay(float _elapsed)
        {
            Vector2 tSpritePosition = Vector2.Zero;
            Vector2 tSpriteOrigin = Vector2.Zero;
            Vector2 tSpriteScale = Vector2.Zero;
            Rectangle tSpriteRect = Rectangle.Empty;

            Rectangle tSpriteRectDeltaX = Rectangle.Empty;
            SpriteEffects tSpriteFlags = SpriteEffects.None;
            bool tTest = false;

            // Auto effects advance even while the video is hidden, unless the shared static table
            // marks this graph's hold category.
            if ((m_vidFlg & FLG_GPH.AUTOEFFECT) != 0 && CLASS_GPH.m_gphHoldEftAutoplayCategory[(uint)m_gphHoldCategory] == false)
            {
                Ark_GphProcessEffect(_elapsed);
            }

            #region VISIBILITE
            if ((m_vidFlg & FLG_GPH.VISIBLE) == 0)
                return;
            #endregion
            // Before the first frame is captured there is nothing to draw.
            if (IsStopped && m_vidTexture == null)
                return;
            #region COORDINATES
            // Effect offsets from the m_gphDec fields apply to this draw only. With the camera on,
            // the position is transformed by the shared matrix and the scale is multiplied by its
            // M11 term.
            tSpritePosition.X = m_vidX + m_gphDecX;
            tSpritePosition.Y = m_vidY + m_gphDecY;
            if (m_vidCameraOn)
                tSpritePosition = Vector2.Transform(tSpritePosition, CLASS_VID.m_vidCamera);
            tSpriteScale.X = m_vidScaleX + m_gphDecScaleX;
            tSpriteScale.Y = m_vidScaleY + m_gphDecScaleY;
            if (m_vidCameraOn)
                tSpriteScale *= CLASS_VID.m_vidCamera.M11;

            m_gphOldX = m_vidX;
            m_gphOldY = m_vidY;
            #endregion
            #region SUPPRESSION EFFET
            // Turning effects off skips the draw, but the base position has already been stored as
            // the previous one above.
            if (m_gphEftGphOn == false)
                return;
            #endregion
            #region EFFETS DE SPRITE
            if ((m_vidFlg & FLG_GPH.FLIPH) != 0)
                tSpriteFlags |= SpriteEffects.FlipHorizontally;
            if ((m_vidFlg & FLG_GPH.FLIPV) != 0)
                tSpriteFlags |= SpriteEffects.FlipVertically;
            #endregion
            #region DRAW_ITSELF
            {
                tSpriteRect.X = 0;
                tSpriteRect.Y = 0;
                tSpriteRect.Width = m_vidWidth;
                tSpriteRect.Height = m_vidHeight;

                tSpriteOrigin.X = m_vidOriginX;
                tSpriteOrigin.Y = m_vidOriginY;

                // The first graph of a frame opens the shared batch in deferred mode; later, a
                // change of blend mode ends it and reopens it in immediate mode. Whenever the
                // batch was opened, the device blend state is set to match and recorded, so
                // following graphs with the same mode draw into the open batch.
                if (CLASS_GPH.m_gphDspFirst)
                { CLASS_GPH.m_gphSpriteBatch.Begin(SpriteSortMode.Deferred, null, null, null, null, /*SpriteEffect*/null, PC_GFX_PARAMS.GetMatrix(CLASS_GPH.m_gphSpriteBatch)); CLASS_GPH.m_gphDspFirst = false; tTest = true; }
                else if (m_vidAdditive != CLASS_GPH.m_gphDspLastAdditive)
                { CLASS_GPH.m_gphSpriteBatch.End(); CLASS_GPH.m_gphSpriteBatch.Begin(SpriteSortMode.Immediate, CLASS_SPR.BlendStateAlpha, null, null, null, /*SpriteEffect*/null, PC_GFX_PARAMS.GetMatrix(CLASS_GPH.m_gphSpriteBatch)); tTest = true; }
                if (tTest)
                { if (m_vidAdditive) { CLASS_GPH.m_gphDspLastAdditive = true; CLASS_GPH.m_gphSpriteBatch.GraphicsDevice.BlendState = CLASS_SPR.BlendStateAdditive; } else { CLASS_GPH.m_gphDspLastAdditive = false; CLASS_GPH.m_gphSpriteBatch.GraphicsDevice.BlendState = CLASS_SPR.BlendStateAlpha; } }

                
 
                // A new frame is fetched only while playing; otherwise the last texture is drawn
                // again.
                if (IsPlaying)
                    m_vidTexture = m_vidVideoPlayer.GetTexture();


                // The effect rotation is added for this draw and removed after it, through the
                // property so m_vidRotationDisplay follows. For example, 30 degrees with an offset
                // of 10 draws at 40, then returns to 30.
                m_vidRotation += m_gphDecRotation;



                // Layer depth is always 0, so m_vidZ plays no part in this call.
                CLASS_GPH.m_gphSpriteBatch.Draw(m_vidTexture, tSpritePosition, tSpriteRect, m_vidRGBAPreMult, m_vidRotationDisplay, tSpriteOrigin, tSpriteScale, tSpriteFlags, 0);




                m_vidRotation -= m_gphDecRotation;
            }
            #endregion
        }
        #endregion

        //*** Header Abstract GPH
        #region CAMERA ABSTRACT
        public override bool m_gphCameraOn
        {
            get { return m_vidCameraOn; }
            set { m_vidCameraOn = value; }
        }
        public override SHADER_TYPE m_gphShaderType
        {
            get { return m_vidShaderType; }
            set { m_vidShaderType = value; }
        }
        #endregion
        #region COORD ABSTRACT
        public override float m_gphX { get { return m_vidX; } set { m_vidX = value; } }
        public override float m_gphY { get { return m_vidY; } set { m_vidY = value; } }
        public override float m_gphZ { get { return m_vidZ; } set { m_vidZ = value; } }
        public override float m_gphScaleX { get { return m_vidScaleX; } set { m_vidScaleX = value; } }
        public override float m_gphScaleY { get { return m_vidScaleY; } set { m_vidScaleY = value; } }
        public override float m_gphRotation { get { return m_vidRotation; } set { m_vidRotation = value; } }
        #endregion
        #region FLAG ABSTRACT
        public override FLG_GPH m_gphFlg { get { return m_vidFlg; } set { m_vidFlg = value; } }
        #endregion
        #region COLOR ABSTRACT
        public override Color m_gphRGBA { get { return m_vidRGBA; } set { m_vidRGBA = value; } }
        public override uint m_gphRGBAHexa { get { return m_vidRGBAHexa; } set { m_vidRGBAHexa = value; } }
        #endregion
        #region FORCE ABSTRACT
        //***   *** Valeur spécifiquement prévue pour donner une forces aux graphiques (ex : dans la gestion des particules) ***

        public override float m_gphVectX { get { return 0f; } set { } }
        /// <summary>
        /// Videos carry no force: these members read zero and ignore writes.
        /// </summary>
        public override float m_gphVectY { get { return 0f; } set { } }
        public override float m_gphSpeed { get { return 0f; } set { } }
        #endregion

        #region CLONE ABSTRACT
        public override CLASS_GPH Ark_GphClone()
        {
            return null;
        }
        public override void Ark_GphCopyFrom(CLASS_GPH _graphSrc)
        {
        }
        #endregion
        #region DISPLAY ABSTRACT
        public override void Ark_GphSetAdditive(bool _additive)
        {
            Ark_VidSetAdditive(_additive);
        }
        public override void Ark_GphDisplayToZSort()
        {
            Ark_VidDisplayToZSort();
        }
        public override void Ark_GphDisplay(float _elapsed)
        {
            Ark_VidDisplay(_elapsed);
        }
        #endregion
    }
}
