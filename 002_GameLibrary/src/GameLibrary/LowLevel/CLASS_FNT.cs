/*
 * Draws text through a shared SpriteBatch using a SpriteFont, with optional inline button icons, a
 * drop shadow, a per-line colour, an alpha pulse and a bounce offset. Ark_FntSetText parses the
 * text. Plain single-line text stays in m_fntText. Text with line breaks or bracket tags such as
 * [A] or [RT] is split into numbered slots: a null in m_fntSegmentSpr marks text held by the
 * m_fntTextMulti builder with the same index, and a non-null entry is an icon sprite taken from
 * this instance's custom table or else from the static shared table. Ark_FntUpdateSize then
 * measures the widest line and sets the horizontal origin and width. Ark_FntDisplay walks the same
 * slots every frame, placing icons and drawing text pieces side by side, and re-measures whenever
 * the last used pad changes, because icons become PC button images drawn by CLASS_SPRITE_BUTTON_PC
 * while the stored pad value is -1.
 */
#region Using Statements
using System.Text;
using System.Globalization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using System;

#endregion

namespace GameLibrary.LowLevel
{
    /// <summary>
    /// Text graphic object built on CLASS_GPH. Its own m_fnt* fields hold the state, and the
    /// overridden base properties at the end read and write those fields, so code that handles any
    /// CLASS_GPH also moves, scales and colours the text. The text origin, sizes and slot tables
    /// are filled only by Ark_FntSetText and Ark_FntUpdateSize.
    /// </summary>
    public class CLASS_FNT : CLASS_GPH
    {
        /// <summary>
        /// Length of m_fntSegmentSpr and m_fntSizeSymbolLine, and the default number of
        /// m_fntTextMulti builders. Every slot index produced while parsing must stay below both
        /// this length and the builder count. The value 20 is also used as the symbol slot for the
        /// [SNIF] tag.
        /// </summary>
        const int MAX_MULTYTEXT = 20;
        /// <summary>
        /// Size of both icon tables, the shared static one and the per-instance custom one, so slot
        /// indexes run from 0 to 24. The tag parser uses slots 0 through 23.
        /// </summary>
        const int MAX_PICTOSPR  = 25;
        /// <summary>
        /// Default capacity and maximum capacity of every StringBuilder created here. StringBuilder
        /// throws ArgumentOutOfRangeException when an Append would go past its maximum capacity, so
        /// longer text needs one of the constructors that take explicit sizes.
        /// </summary>
        const int SIZE_MAX_STRING_BUILDER = 128;

        /// <summary>
        /// Camera shared by every font that has m_fntCameraOn set. The full matrix transforms the
        /// draw position, but only its M11 element is used as a scale factor for sizes, so any
        /// rotation or non-uniform scale in it changes where text goes but not how large it is
        /// drawn.
        /// </summary>
        public static Matrix m_fntCamera       = Matrix.Identity;
        /// <summary>
        /// Rotates by pi around Z and then translates by (480, 800). The point (0, 0) maps to (480,
        /// 800), and (480, 800) maps back to (0, 0).
        /// </summary>
        public static Matrix m_fntCameraUpsideDown = Matrix.CreateRotationZ(MathHelper.Pi) * Matrix.CreateTranslation(480, 800, 0);
        public static bool m_fntCameraNormal = true;

        public static CultureInfo m_fntCulture;

        /// <summary>
        /// Capacity and limit of each m_fntTextMulti builder, kept so that the copy constructor can
        /// create builders with the same limit.
        /// </summary>
        private int m_fntStringSizeMulty = SIZE_MAX_STRING_BUILDER;

        private ContentManager m_fntContent;

        public string m_fntName;
        public bool m_fntForbidShiftYPC;

        /// <summary>
        /// SpriteFont used for all measuring and drawing. ContentManager.Load returns one cached
        /// object per asset name, so several instances can share it. For that reason its Spacing is
        /// overwritten with this instance's m_fntCharSpace before every measure or draw pass.
        /// </summary>
        public SpriteFont m_fntFont;
        /// <summary>
        /// Extra gap in pixels. It becomes SpriteFont.Spacing between characters, and it is also
        /// added next to each inline icon when icons are measured and positioned.
        /// </summary>
        private float m_fntCharSpace;
        /// <summary>
        /// Extra vertical pixels between lines. Ark_FntDisplay adds it to the font's LineSpacing
        /// when it steps from one line to the next.
        /// </summary>
        private int m_fntLineSpace;
        /// <summary>
        /// The low nibble holds the horizontal alignment that every switch here reads. The high
        /// nibble is kept by Ark_FntSetAlignmentHoriz.
        /// </summary>
        private FNT_ALIGNMENT m_fntAlignment;

        /// <summary>
        /// Full text as last given to Ark_FntSetText, with tags and line breaks still in it. It is
        /// drawn directly only when there is one line with no segments; otherwise it is only
        /// measured, to get the block height.
        /// </summary>
        public StringBuilder m_fntText;
        /// <summary>
        /// Text pieces indexed by slot. Plain multi-line text uses one builder per line. Tagged
        /// text uses one builder per text segment, in the slot layout shared with m_fntSegmentSpr.
        /// </summary>
        private System.Text.StringBuilder[] m_fntTextMulti;
        /// <summary>
        /// Number of lines found by the last Ark_FntSetText. A trailing '\n' adds one empty line.
        /// </summary>
        private int m_fntTextNbLignes;

        /// <summary>
        /// Origin in unscaled text space, passed to DrawString. X follows the alignment (0, half
        /// the width or the full width) and Y is half the block height, so m_fntX and m_fntY give
        /// the aligned anchor and the vertical centre.
        /// </summary>
        public float m_fntOriginX;
        public float m_fntOriginY;

        /// <summary>
        /// When false, the string overload of Ark_FntSetText treats bracket tags as plain text. The
        /// char array and StringBuilder overloads do not read this flag.
        /// </summary>
        public bool m_canContainInput = true;
        /// <summary>
        /// Backing store for m_fntRGBA. Assign the colour through m_fntRGBA or m_fntRGBAHexa so
        /// that m_fntRGBAPreMult is recomputed with it.
        /// </summary>
        private Color   m_fntRGBAPriv;
        /// <summary>
        /// Colour with all channels multiplied by alpha; text is drawn with this value. It is
        /// public and writable, so a direct assignment does not go through the sync done by the
        /// colour setters.
        /// </summary>
        public Color m_fntRGBAPreMult;
        /// <summary>
        /// Horizontal squeeze applied when text is drawn and in Ark_FntGetSizeX. At 0.9, a line
        /// that measures 200 pixels is drawn 180 pixels wide. Icon placement in Ark_FntDisplay
        /// multiplies by it too, so icons stay level with the squeezed text.
        /// </summary>
        public float m_fntScaleFactorX = 0.9f;

        /// <summary>
        /// Unscaled width and height of the text block. Ark_FntUpdateSize replaces the width; the
        /// height is set only by Ark_FntSetText.
        /// </summary>
        public float m_fntTailleX;
        public float m_fntTailleY;

        /// <summary>
        /// Flags that Ark_FntDisplay tests for VISIBLE, FLIPH and FLIPV.
        /// </summary>
        public FLG_GPH  m_fntFlg;
        /// <summary>
        /// Requested blend mode. Ark_FntDisplay compares it with the base class's last blend mode
        /// to decide whether the SpriteBatch must be restarted.
        /// </summary>
        private bool    m_fntAdditive;
        /// <summary>
        /// Depth as stored, one thousandth of the public m_fntZ value.
        /// </summary>
        private float   m_fntZDisplay;
        /// <summary>
        /// Rotation in radians, with the sign inverted relative to the public value in degrees.
        /// </summary>
        private float   m_fntRotationDisplay;

        /// <summary>
        /// Exposed to the base class through m_gphVectX, m_gphVectY and m_gphSpeed.
        /// </summary>
        public float        m_fntVectX;
        public float        m_fntVectY;
        public float        m_fntSpeed;
        /// <summary>
        /// When set, the draw position goes through m_fntCamera and the scales are multiplied by
        /// its M11. Ark_FntUpdateSize copies this flag onto the icon sprites it measures.
        /// </summary>
        public bool         m_fntCameraOn;
        /// <summary>
        /// Selects which z-sort list Ark_FntDisplayToZSort adds the object to.
        /// </summary>
        public SHADER_TYPE  m_fntShaderType;

        /// <summary>
        /// Bounce state. The sine of the timer in degrees, times the amplitude, becomes
        /// m_fntEftBounceDecScale. A timer limit of -1 means the bounce never ends.
        /// </summary>
        public bool     m_fntEftBounceOn;
        private float   m_fntEftBounceTimer;
        private float   m_fntEftBounceTimerInc;
        private float   m_fntEftBounceTimerLimit;
        private float   m_fntEftBounceAmpScale;
        private float   m_fntEftBounceDecScale;

        /// <summary>
        /// Alpha pulse state. The timer runs from 0 to 180 degrees, so its sine rises from 0 to 1
        /// and falls back, and alpha swings between min and max along with it.
        /// </summary>
        public bool     m_fntEftAlphaOn;
        private float   m_fntEftAlphaTimer;
        private float   m_fntEftAlphaInc;
        /// <summary>
        /// Current pulsed alpha, public so callers can read it.
        /// </summary>
        public float    m_fntEftAlphaCur;
        public int      m_fntEftAlphaMin;
        private int     m_fntEftAlphaMax;

        /// <summary>
        /// Shadow. When on, each text piece is first drawn offset by DecX, DecY in the shadow
        /// colour. Every display replaces that colour's alpha with the text's premultiplied alpha.
        /// </summary>
        public bool     m_fntEftOmbreOn;
        private float   m_fntEftOmbreDecX;
        private float   m_fntEftOmbreDecY;
        private Color   m_fntEftOmbreRGBA;

        /// <summary>
        /// Line colour. When on, the line whose index equals m_fntEftLineColorNum is drawn in this
        /// colour instead of the text colour. This colour is used as given, without premultiplying.
        /// </summary>
        public bool     m_fntEftLineColorOn;
        private Color   m_fntEftLineColorRGBA;
        private int     m_fntEftLineColorNum;

        /// <summary>
        /// Total segment slots written by all lines parsed so far. While parsing, the next line's
        /// segments start at slot line + this total.
        /// </summary>
        private short   m_fntTextNbSegments;
        /// <summary>
        /// Segment count for each line; 0 for a line with no tags. Its length is the m_fntTextMulti
        /// count.
        /// </summary>
        private short[] m_fntTextNbSegmentsLine;

        /// <summary>
        /// Extra pixel offset added to every icon sprite's position after that position has been
        /// computed.
        /// </summary>
        public float    m_fntSymbolDecX;
        public float    m_fntSymbolDecY;

        /// <summary>
        /// Helper that measures and draws PC button images. It is created on first need by
        /// Ark_FntUpdateSize or by the id setters.
        /// </summary>
        private CLASS_SPRITE_BUTTON_PC m_inputSpriteButtonPC;
        /// <summary>
        /// Pad value used for the last measurement. A value of -1 switches icon segments to PC
        /// button images. Ark_FntSetText sets -2 so that the measuring done inside it uses sprite
        /// widths.
        /// </summary>
        private int     m_lastPadPC = -2;

        public float    m_fntX { get; set; }
        public float    m_fntY { get; set; }
        /// <summary>
        /// The public depth is stored divided by 1000. Setting 500 stores 0.5, and reading gives
        /// back 500, up to float rounding.
        /// </summary>
        public float    m_fntZ
        {
            get { return (m_fntZDisplay * 1000.0f); }
            set
            {
                m_fntZDisplay = (float)(((float)value) / 1000.0f);
            }
        }
        public float m_fntScaleX { get; set; }
        public float m_fntScaleY { get; set; }
        /// <summary>
        /// Converts degrees to radians with the sign flipped. Setting 90 stores -pi/2, so a
        /// positive angle here turns the opposite way from SpriteBatch's positive rotation.
        /// </summary>
        public float m_fntRotation
        {
            get { return (-MathHelper.ToDegrees(m_fntRotationDisplay)); }
            set { m_fntRotationDisplay = MathHelper.ToRadians((float)(((float)-value))); }
        }
        /// <summary>
        /// The setter keeps the premultiplied copy in step. XNA's Color multiplied by a float
        /// scales all four channels, so (255, 128, 0, 128) becomes about (128, 64, 0, 64).
        /// </summary>
        public Color m_fntRGBA
        {
            get { return m_fntRGBAPriv; }
            set { m_fntRGBAPriv = value; m_fntRGBAPreMult = ((m_fntRGBAPriv) * (((float)m_fntRGBAPriv.A / 255.0f))); }
        }
        /// <summary>
        /// Screen-space box, ignoring rotation and camera. The top-left corner is the position
        /// minus the origin times the combined scale. For example, position (100, 50), scale 1,
        /// origin (60, 10) and size 120x20 give (40, 40, 120, 20). m_fntScaleFactorX is not applied
        /// here.
        /// </summary>
        public Rectangle GetRectangle()
        {
            float localx, localy, localscalex, localscaley;

            localx = m_fntX + m_gphDecX;
            localy = m_fntY + m_gphDecY;
            localscalex = m_fntScaleX + m_gphDecScaleX;
            localscaley = m_fntScaleY + m_gphDecScaleY;

            return new Rectangle((int)(localx - (m_fntOriginX * localscalex)), (int)(localy - m_fntOriginY * localscaley), (int)((float)m_fntTailleX * localscalex), (int)((float)m_fntTailleY * localscaley));
        }
        /// <summary>
        /// Presents the colour as 0xRRGGBBAA by reversing the byte order of XNA's packed value,
        /// which keeps alpha in the top byte and red in the bottom byte. The same swap works in
        /// both directions: 0xFF000080 means R 255, G 0, B 0, A 128.
        /// </summary>
        public uint m_fntRGBAHexa
        {
            get
            {
                return (((m_fntRGBA.PackedValue << 24) & 0xff000000) |
                        ((m_fntRGBA.PackedValue >> 24) & 0x000000ff) |
                        ((m_fntRGBA.PackedValue >> 8) & 0x0000ff00) |
                        ((m_fntRGBA.PackedValue << 8) & 0x00ff0000));
            }
            set
            {
                m_fntRGBAPriv.PackedValue = (((value << 24) & 0xff000000) |
                                            ((value >> 24) & 0x000000ff) |
                                            ((value >> 8) & 0x0000ff00) |
                                            ((value << 8) & 0x00ff0000));
                // Premultiplies using the lowest byte of the input, which is alpha in this layout.
                // For example, 0xFFFFFF80 gives white scaled by 128/255.
                m_fntRGBAPreMult = ((m_fntRGBAPriv) * (((float)(value & 0x000000ff) / 255.0f)));                                
            }
        }
        /// <summary>
        /// Per-instance icon table. Parsing checks it before the shared static table, so one text
        /// object can override an icon slot for itself.
        /// </summary>
        public CLASS_SPR[] m_fntSprSymbolCustom = new CLASS_SPR[MAX_PICTOSPR];
        /// <summary>
        /// Width and height stored for each line that contains tags. Ark_FntDisplay reads the
        /// height to centre icons vertically on that line.
        /// </summary>
        private Vector2[] m_fntSizeSymbolLine = new Vector2[MAX_MULTYTEXT];
        /// <summary>
        /// Icon table shared by every instance. Ark_FntSetSymbol fills it and Ark_FntClearSymbols
        /// empties it.
        /// </summary>
        public static CLASS_SPR[] m_fntSprSymbol = new CLASS_SPR[MAX_PICTOSPR];

        /// <summary>
        /// One entry per slot. A null marks a text segment held in the m_fntTextMulti builder with
        /// the same index; a non-null entry is the icon sprite for that slot.
        /// </summary>
        private CLASS_SPR[] m_fntSegmentSpr = new CLASS_SPR[MAX_MULTYTEXT];
        /// <summary>
        /// Scale applied to icon widths and to icon sprite scales. At 0.5, an icon with a 64-pixel
        /// collision box takes 32 pixels of line width, plus spacing.
        /// </summary>
        public float m_fntSymbolScaleFactor = 0.5f;

        /// <summary>
        /// Write-only switch: true selects POSTPROCESS and false selects NONE.
        /// </summary>
        public bool m_fntShaderGlobalOn { set { m_fntShaderType = value ? SHADER_TYPE.POSTPROCESS : SHADER_TYPE.NONE; } }
    	/// <summary>
    	/// Uses 128-character text and 20 segment builders of 128 characters each.
    	/// </summary>
    	public CLASS_FNT(string _fichier, ContentManager _content, SpriteBatch _spriteBatch )
                            : this(_fichier, SIZE_MAX_STRING_BUILDER, MAX_MULTYTEXT, SIZE_MAX_STRING_BUILDER, _content, _spriteBatch)
		{
        }
        public CLASS_FNT(string _fichier, int _stringSize, ContentManager _content, SpriteBatch _spriteBatch )
                            : this(_fichier, _stringSize, MAX_MULTYTEXT, SIZE_MAX_STRING_BUILDER, _content, _spriteBatch)
		{
        }
        public CLASS_FNT(string _fichier, int _stringSize, int _multiSize, ContentManager _content, SpriteBatch _spriteBatch )
                            : this(_fichier, _stringSize, _multiSize, SIZE_MAX_STRING_BUILDER, _content, _spriteBatch)
        {
        }
        /// <summary>
        /// Loads the font only when a name is given. Allocates every text buffer at a fixed
        /// capacity, and sets the defaults: opaque white, visible, horizontally centred, unit
        /// scale, the postprocess z-sort list, and all effects off.
        /// </summary>
        public CLASS_FNT(string _fichier, int _stringSize, int _multiSize, int _stringSizeMulty, ContentManager _content, SpriteBatch _spriteBatch)
        {
            int i;

            m_fntContent        = _content;
            m_gphSpriteBatch    = _spriteBatch;

			m_fntName = _fichier;
			if (_fichier != null)
			{
				m_fntFont =m_fntContent.Load<SpriteFont>(_fichier);
                // A SpriteFont without a DefaultCharacter throws when asked to measure or draw a
                // character it lacks. Setting '?' makes such characters render as '?' instead.
                if (m_fntFont.DefaultCharacter == null)
                    m_fntFont.DefaultCharacter = '?';
			}

            m_fntCharSpace      = 0.0f;
            m_fntLineSpace       = 0;
            m_fntAlignment      = FNT_ALIGNMENT.H_CENTER;
            m_fntStringSizeMulty = _stringSizeMulty;
            // Capacity and maximum capacity are equal, so appending more than _stringSize
            // characters throws instead of growing the builder.
            m_fntText = new StringBuilder(_stringSize, _stringSize);
            m_fntTextMulti = new System.Text.StringBuilder[_multiSize];
            for(i = 0; i < m_fntTextMulti.Length; i++)
            {
                // Each builder gets _stringSizeMulty as both its capacity and its limit, which
                // caps one line or one segment at that many characters.
                m_fntTextMulti[i] = new StringBuilder(_stringSizeMulty, _stringSizeMulty);
            }
            m_fntTextNbLignes   = 0;
            m_fntTextNbSegments = 0;
            // One segment counter per builder, so line indexes must stay below _multiSize.
            m_fntTextNbSegmentsLine = new short[_multiSize];
            m_fntX              = 0.0f;
            m_fntY              = 0.0f;
            // Goes through the property, so m_fntZDisplay becomes 0.
            m_fntZ              = 0.0f;
            m_fntScaleX         = 1.0f;
            m_fntScaleY         = 1.0f;
            // Goes through the property, so the stored radians become 0 after the sign flip.
            m_fntRotation       = 0.0f;
            // Setting 0xffffffff through the hexa setter gives opaque white. The premultiplied
            // colour is then set to white explicitly.
            m_fntRGBAHexa       = 0xffffffff;
            m_fntRGBAPreMult    = Color.White;
            m_fntFlg            = FLG_GPH.VISIBLE;
            m_fntAdditive       = false;
            m_fntVectX          = 0.0f;
            m_fntVectY          = 0.0f;
            m_fntSpeed          = 0.0f;
            m_fntOriginX        = 0.0f;
            m_fntOriginY        = 0.0f;
            m_fntCameraOn       = false;
			// New fonts go to the postprocess z-sort list unless the caller changes
			// m_fntShaderType.
			m_fntShaderType     = SHADER_TYPE.POSTPROCESS;

            m_fntEftAlphaOn         = false;
            m_fntEftAlphaTimer      = 0.0f;
            m_fntEftAlphaInc        = 0.0f;
            m_fntEftAlphaCur        = 0.0f;
            m_fntEftAlphaMin        = 0;
            m_fntEftAlphaMax        = 0;

            m_fntEftBounceOn        = false;
            m_fntEftBounceTimer     = 0.0f;
            m_fntEftBounceTimerInc  = 0.0f;
            m_fntEftBounceTimerLimit= 0.0f;
            m_fntEftBounceAmpScale  = 0.0f;
            m_fntEftBounceDecScale  = 0.0f;

            m_fntEftOmbreOn         = false;
            m_fntEftOmbreDecX       = 0.0f;
            m_fntEftOmbreDecY       = 0.0f;
            m_fntEftOmbreRGBA       = Color.White;

            m_fntEftLineColorOn     = false;
            m_fntEftLineColorRGBA   = Color.White;
            m_fntEftLineColorNum    = 0;

            for(i = 0; i < MAX_MULTYTEXT; i++)
            {
                m_fntSprSymbolCustom[i] = null;
            }

		}
        /// <summary>
        /// Copy used by Ark_GphClone. The text builders get new storage with the same capacities
        /// and have their characters copied one by one, so editing the clone's text leaves the
        /// source alone. The font and ContentManager references are shared. m_fntTextNbSegmentsLine
        /// is a fresh zeroed array. The icon slots, per-line sizes, custom icon table and button
        /// helper keep their field-initialiser values instead of the source's.
        /// </summary>
        public CLASS_FNT(CLASS_FNT _font)
            : base(_font)
        {
            int i,j;

            m_fntContent            = _font.m_fntContent;

            m_fntName               = _font.m_fntName;
            m_fntFont               = _font.m_fntFont;
            m_fntCharSpace          = _font.m_fntCharSpace;
            m_fntLineSpace           = _font.m_fntLineSpace;
            m_fntAlignment          = _font.m_fntAlignment;

            // Uses the source's current capacity as both the capacity and the limit of the new
            // builder.
            m_fntText = new StringBuilder(_font.m_fntText.Capacity, _font.m_fntText.Capacity);            

            for(i = 0; i < _font.m_fntText.Length; i++)
            {
                m_fntText.Append(_font.m_fntText[i]);
            }

            // Every copied builder gets m_fntStringSizeMulty as its limit, the same way the
            // source's builders were created.
            m_fntStringSizeMulty = _font.m_fntStringSizeMulty;
            m_fntTextMulti = new StringBuilder[_font.m_fntTextMulti.Length];
            for(i = 0; i < m_fntTextMulti.Length; i++)
            {
                m_fntTextMulti[i] = new StringBuilder(m_fntStringSizeMulty, m_fntStringSizeMulty);
                for (j = 0; j < _font.m_fntTextMulti[i].Length; j++)
                {
                    m_fntTextMulti[i].Append(_font.m_fntTextMulti[i][j]);
                }
            }

            // The line and segment totals are copied, while the per-line counts on the next line
            // start at zero.
            m_fntTextNbLignes       = _font.m_fntTextNbLignes;
            m_fntTextNbSegments     = _font.m_fntTextNbSegments;
            m_fntTextNbSegmentsLine = new short[_font.m_fntTextNbSegmentsLine.Length];
            m_fntX                  = _font.m_fntX;
            m_fntY                  = _font.m_fntY;
            m_fntZ                  = _font.m_fntZ;
            m_fntScaleX             = _font.m_fntScaleX;
            m_fntScaleY             = _font.m_fntScaleY;
            m_fntRotation           = _font.m_fntRotation;
            // Setting the hexa also recomputes the premultiplied colour. The next line then
            // overwrites it with the source's value, so a direct change to the source's
            // premultiplied colour carries over.
            m_fntRGBAHexa           = _font.m_fntRGBAHexa;
            m_fntRGBAPreMult        = _font.m_fntRGBAPreMult;
            m_fntFlg                = _font.m_fntFlg;
            m_fntAdditive           = _font.m_fntAdditive;
            m_fntVectX              = _font.m_fntVectX;
            m_fntVectY              = _font.m_fntVectY;
            m_fntSpeed              = _font.m_fntSpeed;
            m_fntOriginX            = _font.m_fntOriginX;
            m_fntOriginY            = _font.m_fntOriginY;
            m_fntCameraOn           = _font.m_fntCameraOn;
            m_fntShaderType         = _font.m_fntShaderType;

            m_fntEftAlphaOn         = _font.m_fntEftAlphaOn;
            m_fntEftAlphaTimer      = _font.m_fntEftAlphaTimer;
            m_fntEftAlphaInc        = _font.m_fntEftAlphaInc;
            m_fntEftAlphaCur        = _font.m_fntEftAlphaCur;
            m_fntEftAlphaMin        = _font.m_fntEftAlphaMin;
            m_fntEftAlphaMax        = _font.m_fntEftAlphaMax;

            m_fntEftBounceOn        = _font.m_fntEftBounceOn;
            m_fntEftBounceTimer     = _font.m_fntEftBounceTimer;
            m_fntEftBounceTimerInc  = _font.m_fntEftBounceTimerInc;
            m_fntEftBounceTimerLimit= _font.m_fntEftBounceTimerLimit;
            m_fntEftBounceAmpScale  = _font.m_fntEftBounceAmpScale;
            m_fntEftBounceDecScale  = _font.m_fntEftBounceDecScale;

            m_fntEftOmbreOn         = _font.m_fntEftOmbreOn;
            m_fntEftOmbreDecX       = _font.m_fntEftOmbreDecX;
            m_fntEftOmbreDecY       = _font.m_fntEftOmbreDecY;
            m_fntEftOmbreRGBA       = _font.m_fntEftOmbreRGBA;

            m_fntEftLineColorOn     = _font.m_fntEftLineColorOn;
            m_fntEftLineColorRGBA   = _font.m_fntEftLineColorRGBA;
            m_fntEftLineColorNum    = _font.m_fntEftLineColorNum;
		}

        /// <summary>
        /// Replaces the SpriteFont. The stored origin and sizes still describe the old font until
        /// Ark_FntSetText or Ark_FntUpdateSize runs again. DefaultCharacter is not set here.
        /// </summary>
        public void Ark_FntLoadFont(string _fichier)
        {
            m_fntFont = m_fntContent.Load<SpriteFont>(_fichier);
        }

        /// <summary>
        /// Displayed width, ignoring rotation and camera. With TailleX 200, scale 1.5 and factor
        /// 0.9 it returns 270.
        /// </summary>
        public float Ark_FntGetSizeX()
        {
            return (m_fntTailleX * m_fntScaleX * m_fntScaleFactorX);
        }

        /// <summary>
        /// Displayed height. Unlike the width, it has no squeeze factor.
        /// </summary>
        public float Ark_FntGetSizeY()
        {
            return (m_fntTailleY * m_fntScaleY);
        }

        /// <summary>
        /// Disposes every shared icon and empties the table. Slots filled by earlier Ark_FntSetText
        /// calls keep their references until the next Ark_FntSetText. Per-instance custom icons are
        /// not touched.
        /// </summary>
        public static void Ark_FntClearSymbols()
        {
            int i;
            for (i = 0; i < MAX_PICTOSPR; i++)
            {
                if (m_fntSprSymbol[i] != null)
                {
                    m_fntSprSymbol[i].Dispose();
                    m_fntSprSymbol[i] = null;
                }
            }
        }

        /// <summary>
        /// Restarts every shared icon's animation at frame 0 with its speed counter cleared, so
        /// icons with the same frame count run in step from this point.
        /// </summary>
        public static void Ark_FntSyncSymbolAnim()
        {
            int i;

            for (i = 0; i < MAX_PICTOSPR; i++)
            {
                if (m_fntSprSymbol[i] != null)
                {
                    m_fntSprSymbol[i].m_gphFrmCur = 0;
                    m_fntSprSymbol[i].m_sprAnmSpeedCur = 0;
                }
            }
        }
        
        /// <summary>
        /// Copies the current frame and speed counter of icon _idx onto every shared icon with the
        /// same frame count, itself included. Nothing happens when slot _idx is empty. _idx must be
        /// below 25.
        /// </summary>
        public static void Ark_FntSyncSymbolAnim(byte _idx)
        {
            int i;

            if (m_fntSprSymbol[_idx] != null)
            {
                for (i = 0; i < MAX_PICTOSPR; i++)
                {
                    if ((m_fntSprSymbol[i] != null) &&
                        (m_fntSprSymbol[i].m_gphFrmNb == m_fntSprSymbol[_idx].m_gphFrmNb))
                    {
                        m_fntSprSymbol[i].m_gphFrmCur = m_fntSprSymbol[_idx].m_gphFrmCur;
                        m_fntSprSymbol[i].m_sprAnmSpeedCur = m_fntSprSymbol[_idx].m_sprAnmSpeedCur;
                    }
                }
            }
        }
        /// <summary>
        /// Stores the sprite by reference, so one CLASS_SPR object is scaled, moved and drawn by
        /// every text that uses that tag.
        /// </summary>
        public static void Ark_FntSetSymbol(CLASS_SPR _symbolSpr, byte _idx)
        {
            m_fntSprSymbol[_idx] = _symbolSpr;
        }
        /// <summary>
        /// Also sets the animation speed on that shared sprite object.
        /// </summary>
        public static void Ark_FntSetSymbol(CLASS_SPR _symbolSpr, byte _idx, float _speedanim)
        {
            m_fntSprSymbol[_idx] = _symbolSpr;
            m_fntSprSymbol[_idx].m_sprAnmSpeed = _speedanim;
        }
        /// <summary>
        /// Per-instance override for slot _idx. It affects only text parsed after this call,
        /// because parsing copies the references into m_fntSegmentSpr.
        /// </summary>
        public void Ark_FntSetSymbolCustom(CLASS_SPR _symbolSpr, byte _idx)
        {
            m_fntSprSymbolCustom[_idx] = _symbolSpr;
        }
        /// <summary>
        /// Measures with the current m_fntFont. Callers set Spacing first so that the result
        /// includes this instance's character gap.
        /// </summary>
        private Vector2 MyMeasureStringStringBuilder(StringBuilder text)
        {
            return m_fntFont.MeasureString(text);
        }
        /// <summary>
        /// Draws through the base class's SpriteBatch. Callers pass the squeezed scale and the
        /// per-piece origin.
        /// </summary>
        private void MyDrawString(StringBuilder text, Vector2 position, Color color, float rotation, Vector2 origin, Vector2 scale, SpriteEffects effects, float layerDepth)
        {
            m_gphSpriteBatch.DrawString(m_fntFont, text, position,
                color, rotation, origin, scale, effects, layerDepth);
        }
        /// <summary>
        /// Width of one parsed line. Its first slot is _Line plus the segment counts of all earlier
        /// lines, following the layout written by Ark_FntSetTextSymbol. Each segment adds either
        /// its measured text width or twice the spacing plus an icon width. For example, 'Press '
        /// at 60, a 40-pixel icon box at factor 0.5 with spacing 2, and ' now' at 40 give 60 + 24 +
        /// 40 = 124. Y is the height of the last text segment measured, or 0 when the line has only
        /// icons.
        /// </summary>
        private Vector2 Ark_FntMeasureLineWithSymbol(int _Line)
        {
            int i, j;

            float   lineSizeX = 0;
            StringBuilder  lineTxt;
            Vector2 measureSize = Vector2.Zero;

            int   idxSegmentSpr = 0;

            if (_Line > 0)
            {
                for (j = 0; j < _Line; j++)
                {
                    idxSegmentSpr += m_fntTextNbSegmentsLine[j];
                }
            }

            for (i = 0; i < m_fntTextNbSegmentsLine[_Line]; i++)
            {
                if (m_fntSegmentSpr[i + idxSegmentSpr + _Line] == null)
                {
                    lineTxt = m_fntTextMulti[i + idxSegmentSpr + _Line];
                    measureSize = MyMeasureStringStringBuilder(lineTxt);
                }
                else
                {
                    bool isCtrlPcIdPositive = true;
                    // PC button widths are used only when the stored pad value is -1 and the icon
                    // maps to a button code. Ark_FntSetText sets the value to -2, so widths
                    // measured during that call always come from sprite boxes.
                    if (m_lastPadPC == -1)
                    {
                        int buttonCode = GetButtonCodePC(i + idxSegmentSpr + _Line);
                        if (buttonCode != -1)
                        {
                            // The button width depends on the on-screen scale, so the scale
                            // includes the base offset and the camera's M11.
                            Vector2 Scale = new Vector2(m_fntScaleX +  m_gphDecScaleX, m_fntScaleY +  m_gphDecScaleY);
                            if (m_fntCameraOn)
                                Scale *= m_fntCamera.M11;

                            // A zero scale skips the helper's width call and leaves only the
                            // spacing.
                            if (Scale.X != 0)
                                measureSize.X = (m_fntCharSpace * 2f) + m_inputSpriteButtonPC.GetInputSpriteWidthPC(buttonCode, Scale.X);
                            else
                                measureSize.X = (m_fntCharSpace * 2f);

                            isCtrlPcIdPositive = false;
                        }
                    }
                    if (isCtrlPcIdPositive)
                    {
                        // The width of the icon's first collision box, scaled by the symbol
                        // factor, plus spacing on both sides.
                        measureSize.X = (m_fntCharSpace * 2f) + (m_fntSegmentSpr[i + idxSegmentSpr + _Line].m_sprColBox[0].m_colBBoxW * m_fntSymbolScaleFactor);
                    }                    
                }

                lineSizeX += measureSize.X;
            }

            // The summed width replaces X, while Y keeps the height of the last text segment
            // measured.
            measureSize.X = lineSizeX;

            return measureSize;
        }
        private int Ark_FntSetTextSymbol(string _text, int _Line, int _idxTextStart, int _idxTextStop)
        {
            // Segments written for this line so far. It is short because it is stored into the
            // short per-line counts.
            short   idxSegmentSpr   = 0;
            short   str             = 0;

            int     idxText = _idxTextStart;

            while (idxText < _idxTextStop)
            {
                // Tags are told apart by where the closing bracket sits: two, three, four or five
                // characters after the '['. The nearest position that holds ']' decides which
                // group of names is checked.
                if (_text[idxText] == '[')
                {
                    // Single-letter tags: X uses slot 11, B slot 10, A slot 9, Y slot 12, and !
                    // slot 18.
                    if (_text[idxText + 2] == ']')
                    {
                        //Action symbols
                        //
                        if (_text[idxText+1] == 'X')
                        {
                            // Closes the open text run by marking its slot as text before the icon
                            // goes into the next slot.
                            if (str == 1)
                            {
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = null;
                            }
                            // The per-instance icon wins over the shared one for the same slot. If
                            // both are null, a null lands in the icon slot, and that slot is later
                            // read as an empty text segment.
                            if (m_fntSprSymbolCustom[11] != null)
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbolCustom[11];
                            else
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbol[11];

                            str = 0;
                            // Skips the tag letter and the ']'. Together with the increment at the
                            // end of the loop, this moves past the whole three-character tag.
                            idxText+=2;
                        }
                        else if (_text[idxText+1] == 'B')    
                        {
                            if (str == 1)
                            {
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = null;
                            }
                            if (m_fntSprSymbolCustom[10] != null)
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbolCustom[10];
                            else
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbol[10];

                            str = 0;
                            idxText+=2;
                        }
                        else if (_text[idxText+1] == 'A')    
                        {
                            if (str == 1)
                            {
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = null;
                            }
                            if (m_fntSprSymbolCustom[9] != null)
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbolCustom[9];
                            else
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbol[9];

                            str = 0;
                            idxText+=2;
                        }
                        else if (_text[idxText+1] == 'Y')
                        {
                            if (str == 1)
                            {
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = null;
                            }
                            if (m_fntSprSymbolCustom[12] != null)
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbolCustom[12];
                            else
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbol[12];

                            str = 0;
                            idxText+=2;
                        }
                        else if (_text[idxText+1] == '!')
                        {
                            if (str == 1)
                            {
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = null;
                            }
                            if (m_fntSprSymbolCustom[18] != null)
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbolCustom[18];
                            else
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbol[18];

                            str = 0;
                            idxText+=2;
                        }
                    }
                    else if (_text[idxText+3] == ']')
                    {
                        //Action symbols
                        //
                        if (_text[idxText+1] == 'R' && _text[idxText+2] == 'T')
                        {
                            if (str == 1)
                            {
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = null;
                            }
                            if (m_fntSprSymbolCustom[0] != null)
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbolCustom[0];
                            else
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbol[0];

                            str = 0;
                            // Adding 3, plus the loop's own increment, skips all four characters
                            // of the tag.
                            idxText+=3;
                        }
                        else if (_text[idxText+1] == 'L' && _text[idxText+2] == 'T')
                        {
                            if (str == 1)
                            {
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = null;
                            }
                            if (m_fntSprSymbolCustom[1] != null)
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbolCustom[1];
                            else
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbol[1];

                            str = 0;
                            idxText+=3;
                        }
                        else if (_text[idxText+1] == 'R' && _text[idxText+2] == 'S')
                        {
                            if (str == 1)
                            {
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = null;
                            }
                            if (m_fntSprSymbolCustom[2] != null)
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbolCustom[2];
                            else
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbol[2];

                            str = 0;
                            idxText+=3;
                        }
                        else if (_text[idxText+1] == 'L' && _text[idxText+2] == 'S')
                        {
                            if (str == 1)
                            {
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = null;
                            }
                            if (m_fntSprSymbolCustom[3] != null)
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbolCustom[3];
                            else
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbol[3];

                            str = 0;
                            idxText+=3;
                        }
                        else if (_text[idxText+1] == 'B' && _text[idxText+2] == 'K')
                        {
                            if (str == 1)
                            {
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = null;
                            }
                            if (m_fntSprSymbolCustom[4] != null)
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbolCustom[4];
                            else
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbol[4];

                            str = 0;
                            idxText+=3;
                        }
                        else if (_text[idxText + 1] == 'S' && _text[idxText + 2] == 'T')
                        {
                            if (str == 1)
                            {
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = null;
                            }
                            if (m_fntSprSymbolCustom[5] != null)
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbolCustom[5];
                            else
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbol[5];

                            str = 0;
                            idxText += 3;
                        }
                        else if (_text[idxText + 1] == 'L' && _text[idxText + 2] == 'B')
                        {
                            if (str == 1)
                            {
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = null;
                            }
                            if (m_fntSprSymbolCustom[6] != null)
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbolCustom[6];
                            else
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbol[6];

                            str = 0;
                            idxText += 3;
                        }
                        else if (_text[idxText + 1] == 'R' && _text[idxText + 2] == 'B')
                        {
                            if (str == 1)
                            {
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = null;
                            }
                            if (m_fntSprSymbolCustom[7] != null)
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbolCustom[7];
                            else
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbol[7];

                            str = 0;
                            idxText += 3;
                        }
                    }
                    else if (_text[idxText + 4] == ']')
                    {
                        if (_text[idxText + 1] == 'L' && _text[idxText + 2] == 'S' && _text[idxText + 3] == '1')
                        {
                            if (str == 1)
                            {
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = null;
                            }
                            if (m_fntSprSymbolCustom[22] != null)
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbolCustom[22];
                            else
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbol[22];

                            str = 0;
                            // Adding 4, plus the loop's increment, skips all five characters of a
                            // three-character tag.
                            idxText+=4;
                        }
                        else if (_text[idxText + 1] == 'L' && _text[idxText + 2] == 'S' && _text[idxText + 3] == '2')
                        {
                            if (str == 1)
                            {
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = null;
                            }
                            if (m_fntSprSymbolCustom[23] != null)
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbolCustom[23];
                            else
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbol[23];

                            str = 0;
                            idxText+=4;
                        }
                        else if (_text[idxText + 1] == 'R' && _text[idxText + 2] == 'S' && _text[idxText + 3] == '1')
                        {
                            if (str == 1)
                            {
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = null;
                            }
                            if (m_fntSprSymbolCustom[13] != null)
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbolCustom[13];
                            else
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbol[13];

                            str = 0;
                            idxText+=4;
                        }
                        else if (_text[idxText + 1] == 'R' && _text[idxText + 2] == 'S' && _text[idxText + 3] == '2')
                        {
                            if (str == 1)
                            {
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = null;
                            }
                            if (m_fntSprSymbolCustom[14] != null)
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbolCustom[14];
                            else
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbol[14];

                            str = 0;
                            idxText+=4;
                        }
                        else if (_text[idxText + 1] == 'R' && _text[idxText + 2] == 'S' && _text[idxText + 3] == '3')
                        {
                            if (str == 1)
                            {
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = null;
                            }
                            if (m_fntSprSymbolCustom[15] != null)
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbolCustom[15];
                            else
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbol[15];

                            str = 0;
                            idxText+=4;
                        }
                        else if (_text[idxText + 1] == 'R' && _text[idxText + 2] == 'S' && _text[idxText + 3] == '4')
                        {
                            if (str == 1)
                            {
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = null;
                            }
                            if (m_fntSprSymbolCustom[16] != null)
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbolCustom[16];
                            else
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbol[16];

                            str = 0;
                            idxText+=4;
                        }

                        else if (_text[idxText + 1] == 'P' && _text[idxText + 2] == 'A' && _text[idxText + 3] == 'D')
                        {
                            if (str == 1)
                            {
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = null;
                            }
                            if (m_fntSprSymbolCustom[8] != null)
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbolCustom[8];
                            else
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbol[8];

                            str = 0;
                            idxText+=4;
                        }
                        else if (_text[idxText + 1] == '3' && _text[idxText + 2] == '6' && _text[idxText + 3] == '0')
                        {
                            if (str == 1)
                            {
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = null;
                            }
                            if (m_fntSprSymbolCustom[17] != null)
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbolCustom[17];
                            else
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbol[17];

                            str = 0;
                            idxText+=4;
                        }
                        else if (_text[idxText + 1] == 'G' && _text[idxText + 2] == 'R' && _text[idxText + 3] == 'R')
                        {
                            if (str == 1)
                            {
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = null;
                            }
                            if (m_fntSprSymbolCustom[19] != null)
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbolCustom[19];
                            else
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbol[19];

                            str = 0;
                            idxText += 4;
                        }
                        else if (_text[idxText + 1] == 'N' && _text[idxText + 2] == 'E' && _text[idxText + 3] == 'W')
                        {
                            if (str == 1)
                            {
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = null;
                            }
                            if (m_fntSprSymbolCustom[21] != null)
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbolCustom[21];
                            else
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbol[21];

                            str = 0;
                            idxText += 4;
                        }
                    }
                    else if (_text[idxText + 5] == ']')
                    {
                        if (_text[idxText + 1] == 'S' && _text[idxText + 2] == 'N' && _text[idxText + 3] == 'I' && _text[idxText + 4] == 'F')
                        {
                            if (str == 1)
                            {
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = null;
                            }
                            if (m_fntSprSymbolCustom[MAX_MULTYTEXT] != null)
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbolCustom[MAX_MULTYTEXT];
                            else
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbol[MAX_MULTYTEXT];

                            str = 0;
                            // Adding 5, plus the loop's increment, skips all six characters of
                            // [SNIF].
                            idxText+=5;
                        }
                    }
                    else
                        {
                            // A '[' with no ']' two to five places after it is kept as ordinary
                            // text and opens or continues a text run.
                            str = 1;
                            // Text characters go to the slot after the segments already written on
                            // this line, which is the slot the closing null will mark later.
                            m_fntTextMulti[idxSegmentSpr + _Line + m_fntTextNbSegments].Append(_text[idxText]);
                        }
                }
                else
                {
                    // Any character other than '[' extends the current text run.
                    str = 1;
                    m_fntTextMulti[idxSegmentSpr + _Line + m_fntTextNbSegments].Append(_text[idxText]);
                }

                ++idxText;
            }

            // A run still open at the stop index gets its closing null, so a line that ends in
            // text counts that text as a segment.
            if (str == 1)
            {
                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = null;
            }
            // Records this line's segment count and advances the running total that the next
            // line's first slot is based on.
            m_fntTextNbSegmentsLine[_Line]  = idxSegmentSpr;
            m_fntTextNbSegments             += idxSegmentSpr;

            // Returns the index where scanning ended, at or past _idxTextStop. The multi-line
            // caller continues its own loop from that index.
            return idxText;
        }

        /// <summary>
        /// Reports whether the text holds at least one tag that the parser turns into an icon. It
        /// checks the same tag names and bracket positions as Ark_FntSetTextSymbol, and its bound
        /// checks stop it from reading past the end. 'Hit [A]' returns true; '[Q]' and 'a[b' return
        /// false.
        /// </summary>
        public bool Ark_FntGetExistSymbol(string _text)
        {
            int i;

            for (i = 0; i < _text.Length; i++)
            {
                if (_text[i] == '[')
                {
                    // The branches are chained the same way as in the parser, so for each '[' only
                    // the nearest ']' position is considered.
                    if (i + 2 < _text.Length && _text[i + 2] == ']')
                    {
                        if (_text[i + 1] == 'X' ||
                            _text[i + 1] == 'Y' ||
                            _text[i + 1] == 'A' ||
                            _text[i + 1] == 'B' ||
                            _text[i + 1] == '!')
                            return true;
                    }
                    else if (i + 3 < _text.Length && _text[i + 3] == ']')
                    {
                        if (_text[i + 1] == 'L')
                        {
                            if ((_text[i + 2] == 'B') ||
                                (_text[i + 2] == 'T') ||
                                (_text[i + 2] == 'S'))
                                return true;
                        }
                        else if (_text[i + 1] == 'R')
                        {
                            if ((_text[i + 2] == 'B') ||
                                (_text[i + 2] == 'S') ||
                                (_text[i + 2] == 'T'))
                                return true;
                        }
                        else if (_text[i + 1] == 'B' && _text[i + 2] == 'K')
                            return true;
                        else if (_text[i + 1] == 'S' && _text[i + 2] == 'T')
                            return true;
                    }
                    else if (i + 4 < _text.Length && _text[i + 4] == ']')
                    {
                        // With ']' four characters on, the accepted names are RS1 to RS4, LS1,
                        // LS2, PAD, 360, GRR and NEW.
                        if (_text[i + 1] == 'R')
                        {
                            if ((_text[i + 2] == 'S') &&
                                (_text[i + 3] == '1' || _text[i + 3] == '2' || _text[i + 3] == '3' || _text[i + 3] == '4'))
                                return true;
                        }
                        else if (_text[i + 1] == 'L')
                        {
                            if ((_text[i + 2] == 'S') &&
                                (_text[i + 3] == '1' || _text[i + 3] == '2'))
                                return true;
                        }
                        else if ((_text[i + 1] == 'P' && _text[i + 2] == 'A' && _text[i + 3] == 'D'))
                            return true;
                        else if ((_text[i + 1] == '3' && _text[i + 2] == '6' && _text[i + 3] == '0')) 
                            return true;
                        else if ((_text[i + 1] == 'G' && _text[i + 2] == 'R' && _text[i + 3] == 'R'))
                            return true;
                        else if ((_text[i + 1] == 'N' && _text[i + 2] == 'E' && _text[i + 3] == 'W'))
                            return true;
                    }
                    else if (i + 5 < _text.Length && _text[i + 5] == ']' && 
                             _text[i + 1] == 'S' && _text[i + 2] == 'N' && _text[i + 3] == 'I' && _text[i + 4] == 'F')
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Rebuilds the parsed layout from a string. It clears every icon slot and line count,
        /// decides whether the text has line breaks or tags, fills either m_fntText alone or the
        /// per-line or per-segment builders, and records the sizes of tagged lines. It then sets
        /// origin and size from a measure of the full text and calls Ark_FntUpdateSize, which
        /// replaces the horizontal origin and width with those of the widest line.
        /// </summary>
        public void Ark_FntSetText(string _text)
        {
            // -2 matches no pad value, so line measuring inside this call uses sprite icon widths.
            // Ark_FntUpdateSize at the end stores the real last pad.
            m_lastPadPC = -2;

            Vector2  sizeline       = Vector2.Zero;

            bool    isMultyLine     = false;
            bool    isSymbolLine    = false;
            int     i, j;
            Vector2  sizelinesymbol = new Vector2(0, 0);
            float   maxSizeLine     = 0;

            // The measurements below depend on spacing, so the font gets this instance's spacing
            // first.
            m_fntFont.Spacing = m_fntCharSpace;

            // Every icon slot and line count is cleared, so no entry from the previous text
            // survives in slots the new text does not reach.
            for (i = 0; i < m_fntSegmentSpr.Length; i++)
            {
                m_fntSegmentSpr[i] = null;
            }

            for (i = 0; i < m_fntTextNbSegmentsLine.Length; i++)
            {
                m_fntTextNbSegmentsLine[i] = 0;
            }

            // 1er disgnostiques des caractéristiques du texte
            //
            for (i = 0; i < _text.Length; i++)
            {
                // Only whether a '\n' is present matters here, so the scan stops at the first one.
                if (_text[i] == (char)'\n')
                {
                    isMultyLine = true;
                    break;
                }
            }
            // Tags are parsed only when m_canContainInput is set and at least one known tag is
            // present; otherwise brackets stay as literal text.
            isSymbolLine = m_canContainInput && Ark_FntGetExistSymbol(_text);

            // Simple case: one line and no tags. Only m_fntText is drawn, and every segment
            // builder is emptied.
            if (!isMultyLine && !isSymbolLine)
            {
                m_fntText.Remove(0, m_fntText.Length);
                m_fntText.Append(_text);
                for (i = 0; i < m_fntTextMulti.Length; i++)
                {
                    m_fntTextMulti[i].Remove(0, m_fntTextMulti[i].Length);
                }
                m_fntTextNbLignes = 1;
                m_fntTextNbSegments = 0;
                m_fntTextNbSegmentsLine[0] = 0;
            }
            else
            {
                // m_fntText still receives the whole text, tags and line breaks included. Below it
                // is used only for the overall height.
                m_fntText.Remove(0, m_fntText.Length);
                m_fntText.Append(_text);
                for (i = 0; i < m_fntTextMulti.Length; i++)
                {
                    m_fntTextMulti[i].Remove(0, m_fntTextMulti[i].Length);
                }

                i = 0;
                m_fntTextNbSegments = 0;

                if (isMultyLine)
                {
                    //Texte comporte des \n 
                    //*********************
                    if (isSymbolLine)
                    {
                        // j marks the start of the current line. Each '\n' parses the range before
                        // it as line i and then moves j past the break.
                        j = 0;
                        for (int tmpX1 = 0; tmpX1 < _text.Length; tmpX1++)
                        {
                            if (_text[tmpX1] == (char)'\n')
                            {
                                // The parser stops at the break and returns its index, so the for
                                // loop carries on just after the '\n'.
                                tmpX1 = Ark_FntSetTextSymbol(_text, i, j, tmpX1);

                                // The line's width becomes its stored width and also feeds
                                // maxSizeLine, the widest line so far. sizeline.X is zeroed after
                                // each line so that every line starts from nothing.
                                sizelinesymbol = Ark_FntMeasureLineWithSymbol(i);
                                if (sizelinesymbol.X > sizeline.X)
                                    sizeline.X = sizelinesymbol.X;

                                if (maxSizeLine < sizeline.X)
                                    maxSizeLine = sizeline.X;

                                m_fntSizeSymbolLine[i].X = sizeline.X;
                                m_fntSizeSymbolLine[i].Y = sizelinesymbol.Y;

                                j = (int)(tmpX1 + 1);
                                ++i;
                                sizeline.X = 0f;
                            }
                            else if (tmpX1 == (_text.Length - 1))
                            {
                                Ark_FntSetTextSymbol(_text, i, j, _text.Length);
                                sizelinesymbol = Ark_FntMeasureLineWithSymbol(i);
                                if (sizelinesymbol.X > sizeline.X)
                                    sizeline.X = sizelinesymbol.X;

                                if (maxSizeLine < sizeline.X)
                                    maxSizeLine = sizeline.X;

                                m_fntSizeSymbolLine[i].X = sizeline.X;
                                m_fntSizeSymbolLine[i].Y = sizelinesymbol.Y;
                            }
                        }
                    }
                    else
                    {

                        // Plain multi-line text: line i goes to builder i, so the number of lines
                        // is limited by the number of builders.
                        for (int tmpX1 = 0; tmpX1 < _text.Length; tmpX1++)
                        {
                            if (_text[tmpX1] == (char)'\n')
                                i++;
                            else
                                m_fntTextMulti[i].Append(_text[tmpX1]);
                        }
                    }

                    // i ends at the index of the last line, so the count is i + 1. 'a\nb\n' gives
                    // three lines, the last one empty.
                    m_fntTextNbLignes = i + 1;
                }
                else
                {
                    //Texte comporte aucun \n et textec ontient des pad
                    //*************************************************

                    Ark_FntSetTextSymbol(_text, i, 0, _text.Length);

                    sizeline = Ark_FntMeasureLineWithSymbol(0);
                    m_fntSizeSymbolLine[0] = sizeline;

                    m_fntTextNbLignes = 1;
                }
            }

            // Measuring the whole m_fntText gives the block height across all lines. The width is
            // replaced by the widest tagged line when one was measured.
            sizeline = MyMeasureStringStringBuilder(m_fntText);
            if (maxSizeLine > 0f)
                sizeline.X = maxSizeLine;

            // Only the low nibble of the alignment selects the horizontal origin. Values outside
            // the three cases leave m_fntOriginX unchanged.
            switch ((FNT_ALIGNMENT)((byte)m_fntAlignment & 0x0f))
            {
                case FNT_ALIGNMENT.H_LEFT:      m_fntOriginX = 0.0f;                break;
                case FNT_ALIGNMENT.H_CENTER:    m_fntOriginX = sizeline.X / 2.0f;   break;
                case FNT_ALIGNMENT.H_RIGHT:     m_fntOriginX = sizeline.X;          break;
            }
            // Half the block height, so the text is centred vertically on m_fntY.
            m_fntOriginY = sizeline.Y / 2.0f;

            // The height stored here is kept. The width is recomputed by the call below.
            m_fntTailleX = sizeline.X;
            m_fntTailleY = sizeline.Y;

            // Recomputes the horizontal origin and width from the parsed lines, using the current
            // pad.
            Ark_FntUpdateSize();
        }

        /// <summary>
        /// Same parsing and slot layout as the string version, reading from a character array. The
        /// char array Ark_FntSetText passes a stop index at or before the first '\0'.
        /// </summary>
        private int Ark_FntSetTextSymbol(char[] _text, int _Line, int _idxTextStart, int _idxTextStop)
        {
            short   idxSegmentSpr   = 0;
            short   str             = 0;

            int     idxText = _idxTextStart;

            while (idxText < _idxTextStop)
            {
                // A '[' starts a tag check; any other character extends the text run in the
                // current slot.
                if (_text[idxText] == '[')
                {
                    if (_text[idxText + 2] == ']')
                    {
                        //Action symbols
                        //
                        if (_text[idxText + 1] == 'X')
                        {
                            if (str == 1)
                            {
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = null;
                            }
                            // The custom table is checked before the shared table, as in every tag
                            // branch of this parser.
                            if (m_fntSprSymbolCustom[11] != null)
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbolCustom[11];
                            else
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbol[11];

                            str = 0;
                            idxText += 2;
                        }
                        else if (_text[idxText + 1] == 'B')
                        {
                            if (str == 1)
                            {
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = null;
                            }
                            if (m_fntSprSymbolCustom[10] != null)
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbolCustom[10];
                            else
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbol[10];

                            str = 0;
                            idxText += 2;
                        }
                        else if (_text[idxText + 1] == 'A')
                        {
                            if (str == 1)
                            {
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = null;
                            }
                            if (m_fntSprSymbolCustom[9] != null)
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbolCustom[9];
                            else
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbol[9];

                            str = 0;
                            idxText += 2;
                        }
                        else if (_text[idxText + 1] == 'Y')
                        {
                            if (str == 1)
                            {
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = null;
                            }
                            if (m_fntSprSymbolCustom[12] != null)
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbolCustom[12];
                            else
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbol[12];

                            str = 0;
                            idxText += 2;
                        }
                        else if (_text[idxText + 1] == '!')
                        {
                            if (str == 1)
                            {
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = null;
                            }
                            if (m_fntSprSymbolCustom[18] != null)
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbolCustom[18];
                            else
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbol[18];

                            str = 0;
                            idxText += 2;
                        }
                    }
                    else if (_text[idxText + 3] == ']')
                    {
                        //Action symbols
                        //
                        if (_text[idxText + 1] == 'R' && _text[idxText + 2] == 'T')
                        {
                            // The two-letter names map to slots 0 to 7, in the same order as the
                            // string parser.
                            if (str == 1)
                            {
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = null;
                            }
                            if (m_fntSprSymbolCustom[0] != null)
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbolCustom[0];
                            else
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbol[0];

                            str = 0;
                            idxText += 3;
                        }
                        else if (_text[idxText + 1] == 'L' && _text[idxText + 2] == 'T')
                        {
                            if (str == 1)
                            {
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = null;
                            }
                            if (m_fntSprSymbolCustom[1] != null)
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbolCustom[1];
                            else
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbol[1];

                            str = 0;
                            idxText += 3;
                        }
                        else if (_text[idxText + 1] == 'R' && _text[idxText + 2] == 'S')
                        {
                            if (str == 1)
                            {
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = null;
                            }
                            if (m_fntSprSymbolCustom[2] != null)
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbolCustom[2];
                            else
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbol[2];

                            str = 0;
                            idxText += 3;
                        }
                        else if (_text[idxText + 1] == 'L' && _text[idxText + 2] == 'S')
                        {
                            if (str == 1)
                            {
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = null;
                            }
                            if (m_fntSprSymbolCustom[3] != null)
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbolCustom[3];
                            else
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbol[3];

                            str = 0;
                            idxText += 3;
                        }
                        else if (_text[idxText + 1] == 'B' && _text[idxText + 2] == 'K')
                        {
                            if (str == 1)
                            {
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = null;
                            }
                            if (m_fntSprSymbolCustom[4] != null)
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbolCustom[4];
                            else
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbol[4];

                            str = 0;
                            idxText += 3;
                        }
                        else if (_text[idxText + 1] == 'S' && _text[idxText + 2] == 'T')
                        {
                            if (str == 1)
                            {
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = null;
                            }
                            if (m_fntSprSymbolCustom[5] != null)
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbolCustom[5];
                            else
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbol[5];

                            str = 0;
                            idxText += 3;
                        }
                        else if (_text[idxText + 1] == 'L' && _text[idxText + 2] == 'B')
                        {
                            if (str == 1)
                            {
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = null;
                            }
                            if (m_fntSprSymbolCustom[6] != null)
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbolCustom[6];
                            else
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbol[6];

                            str = 0;
                            idxText += 3;
                        }
                        else if (_text[idxText + 1] == 'R' && _text[idxText + 2] == 'B')
                        {
                            if (str == 1)
                            {
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = null;
                            }
                            if (m_fntSprSymbolCustom[7] != null)
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbolCustom[7];
                            else
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbol[7];

                            str = 0;
                            idxText += 3;
                        }
                    }
                    else if (_text[idxText + 4] == ']')
                    {
                        // The three-character names map to slots 8 and 13 to 23, as in the string
                        // parser.
                        if (_text[idxText + 1] == 'L' && _text[idxText + 2] == 'S' && _text[idxText + 3] == '1')
                        {
                            if (str == 1)
                            {
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = null;
                            }
                            if (m_fntSprSymbolCustom[22] != null)
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbolCustom[22];
                            else
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbol[22];

                            str = 0;
                            idxText += 4;
                        }
                        else if (_text[idxText + 1] == 'L' && _text[idxText + 2] == 'S' && _text[idxText + 3] == '2')
                        {
                            if (str == 1)
                            {
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = null;
                            }
                            if (m_fntSprSymbolCustom[23] != null)
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbolCustom[23];
                            else
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbol[23];

                            str = 0;
                            idxText += 4;
                        }
                        else if (_text[idxText + 1] == 'R' && _text[idxText + 2] == 'S' && _text[idxText + 3] == '1')
                        {
                            if (str == 1)
                            {
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = null;
                            }
                            if (m_fntSprSymbolCustom[13] != null)
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbolCustom[13];
                            else
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbol[13];

                            str = 0;
                            idxText += 4;
                        }
                        else if (_text[idxText + 1] == 'R' && _text[idxText + 2] == 'S' && _text[idxText + 3] == '2')
                        {
                            if (str == 1)
                            {
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = null;
                            }
                            if (m_fntSprSymbolCustom[14] != null)
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbolCustom[14];
                            else
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbol[14];

                            str = 0;
                            idxText += 4;
                        }
                        else if (_text[idxText + 1] == 'R' && _text[idxText + 2] == 'S' && _text[idxText + 3] == '3')
                        {
                            if (str == 1)
                            {
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = null;
                            }
                            if (m_fntSprSymbolCustom[15] != null)
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbolCustom[15];
                            else
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbol[15];

                            str = 0;
                            idxText += 4;
                        }
                        else if (_text[idxText + 1] == 'R' && _text[idxText + 2] == 'S' && _text[idxText + 3] == '4')
                        {
                            if (str == 1)
                            {
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = null;
                            }
                            if (m_fntSprSymbolCustom[16] != null)
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbolCustom[16];
                            else
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbol[16];

                            str = 0;
                            idxText += 4;
                        }

                        else if (_text[idxText + 1] == 'P' && _text[idxText + 2] == 'A' && _text[idxText + 3] == 'D')
                        {
                            if (str == 1)
                            {
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = null;
                            }
                            if (m_fntSprSymbolCustom[8] != null)
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbolCustom[8];
                            else
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbol[8];

                            str = 0;
                            idxText += 4;
                        }
                        else if (_text[idxText + 1] == '3' && _text[idxText + 2] == '6' && _text[idxText + 3] == '0')
                        {
                            if (str == 1)
                            {
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = null;
                            }
                            if (m_fntSprSymbolCustom[17] != null)
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbolCustom[17];
                            else
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbol[17];

                            str = 0;
                            idxText += 4;
                        }
                        else if (_text[idxText + 1] == 'G' && _text[idxText + 2] == 'R' && _text[idxText + 3] == 'R')
                        {
                            if (str == 1)
                            {
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = null;
                            }
                            if (m_fntSprSymbolCustom[19] != null)
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbolCustom[19];
                            else
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbol[19];

                            str = 0;
                            idxText += 4;
                        }
                        else if (_text[idxText + 1] == 'N' && _text[idxText + 2] == 'E' && _text[idxText + 3] == 'W')
                        {
                            if (str == 1)
                            {
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = null;
                            }
                            if (m_fntSprSymbolCustom[21] != null)
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbolCustom[21];
                            else
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbol[21];

                            str = 0;
                            idxText += 4;
                        }
                    }
                    else if (_text[idxText + 5] == ']')
                    {
                        // [SNIF] uses slot 20 here as well.
                        if (_text[idxText + 1] == 'S' && _text[idxText + 2] == 'N' && _text[idxText + 3] == 'I' && _text[idxText + 4] == 'F')
                        {
                            if (str == 1)
                            {
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = null;
                            }
                            if (m_fntSprSymbolCustom[MAX_MULTYTEXT] != null)
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbolCustom[MAX_MULTYTEXT];
                            else
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbol[MAX_MULTYTEXT];

                            str = 0;
                            idxText += 5;
                        }
                    }
                    else
                    {
                        // A '[' with no ']' two to five places after it is appended as text.
                        str = 1;
                        m_fntTextMulti[idxSegmentSpr + _Line + m_fntTextNbSegments].Append(_text[idxText]);
                    }
                }
                else
                {
                    str = 1;
                    m_fntTextMulti[idxSegmentSpr + _Line + m_fntTextNbSegments].Append(_text[idxText]);
                }

                ++idxText;
            }

            // An open text run is closed at the stop index, as in the other parsers.
            if (str == 1)
            {
                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = null;
            }
            // The per-line count and the running total drive the slot layout for the next line and
            // for drawing.
            m_fntTextNbSegmentsLine[_Line] = idxSegmentSpr;
            m_fntTextNbSegments += idxSegmentSpr;

            return idxText;
        }

        /// <summary>
        /// Same tag test as the string version over the whole array, including any characters after
        /// a '\0'. The char array Ark_FntSetText passes the string overload a copy of the part
        /// before the first '\0' instead.
        /// </summary>
        public bool Ark_FntGetExistSymbol(char[] _text)
        {
            int i;

            for (i = 0; i < _text.Length; i++)
            {
                if (_text[i] == '[')
                {
                    // The bound checks are against the array length, so a tag cut off at the end
                    // of the array is not counted.
                    if (i + 2 < _text.Length && _text[i + 2] == ']')
                    {
                        if (_text[i + 1] == 'X' ||
                            _text[i + 1] == 'Y' ||
                            _text[i + 1] == 'A' ||
                            _text[i + 1] == 'B' ||
                            _text[i + 1] == '!')
                            return true;
                    }
                    else if (i + 3 < _text.Length && _text[i + 3] == ']')
                    {
                        if (_text[i + 1] == 'L')
                        {
                            if ((_text[i + 2] == 'B') ||
                                (_text[i + 2] == 'T') ||
                                (_text[i + 2] == 'S'))
                                return true;
                        }
                        else if (_text[i + 1] == 'R')
                        {
                            if ((_text[i + 2] == 'B') ||
                                (_text[i + 2] == 'S') ||
                                (_text[i + 2] == 'T'))
                                return true;
                        }
                        else if (_text[i + 1] == 'B' && _text[i + 2] == 'K')
                            return true;
                        else if (_text[i + 1] == 'S' && _text[i + 2] == 'T')
                            return true;
                    }
                    else if (i + 4 < _text.Length && _text[i + 4] == ']')
                    {
                        if (_text[i + 1] == 'R')
                        {
                            if ((_text[i + 2] == 'S') &&
                                (_text[i + 3] == '1' || _text[i + 3] == '2' || _text[i + 3] == '3' || _text[i + 3] == '4'))
                                return true;
                        }
                        else if (_text[i + 1] == 'L')
                        {
                            if ((_text[i + 2] == 'S') &&
                                (_text[i + 3] == '1' || _text[i + 3] == '2'))
                                return true;
                        }
                        else if ((_text[i + 1] == 'P' && _text[i + 2] == 'A' && _text[i + 3] == 'D'))
                            return true;
                        else if ((_text[i + 1] == '3' && _text[i + 2] == '6' && _text[i + 3] == '0'))
                            return true;
                        else if ((_text[i + 1] == 'G' && _text[i + 2] == 'R' && _text[i + 3] == 'R'))
                            return true;
                        else if ((_text[i + 1] == 'N' && _text[i + 2] == 'E' && _text[i + 3] == 'W'))
                            return true;
                    }
                    else if (i + 5 < _text.Length && _text[i + 5] == ']' &&
                             _text[i + 1] == 'S' && _text[i + 2] == 'N' && _text[i + 3] == 'I' && _text[i + 4] == 'F')
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Same layout as the string overload, except that m_fntText takes only the characters
        /// before the first '\0'. This lets a reused buffer hold shorter text. The line split and
        /// tag parsing below stop there as well.
        /// </summary>
        public void Ark_FntSetText(char[] _text)
        {
            // -2 forces sprite-width measuring during this call, as in the string overload.
            m_lastPadPC = -2;

            Vector2  sizeline       = Vector2.Zero;

            int     i;
            // Index of the first '\0', or the array length when there is none. It bounds the text
            // for every step below.
            int     specialsymbIndx = -1;
            int     j;
            Vector2  sizelinesymbol = Vector2.Zero;
            float   maxSizeLine     = 0f;

            bool    isMultyLine     = false;
            bool    isSymbolLine    = false;

            // The font gets this instance's spacing before anything is measured.
            m_fntFont.Spacing = m_fntCharSpace;

            // Slots and line counts are cleared so that the new layout starts empty.
            for (i = 0; i < m_fntSegmentSpr.Length; i++)
            {
                m_fntSegmentSpr[i] = null;
            }

            for (i = 0; i < m_fntTextNbSegmentsLine.Length; i++)
            {
                m_fntTextNbSegmentsLine[i] = 0;
            }

            // 1er disgnostiques des caractéristiques du texte
            //
            for (i = 0; i < _text.Length; i++)
            {
                // Unlike the string overload, this scan does not stop at the first '\n'. It keeps
                // going until it finds the terminating '\0', flagging multi-line text on the way,
                // so a '\n' after the '\0' is never seen.
                if (_text[i] == (char)'\n')
                    isMultyLine = true;
                else
                    if (_text[i] == (char)0)
                    {
                        specialsymbIndx = i;
                        break;
                    }
            }
            // Without a '\0', the whole array is the text.
            if (specialsymbIndx == -1)
                specialsymbIndx = _text.Length;

            // Tag detection goes through the string overload on a copy of the valid part.
            // m_canContainInput is not consulted.
            isSymbolLine = Ark_FntGetExistSymbol(new string(_text, 0, specialsymbIndx));

            if (!isMultyLine && !isSymbolLine)
            {
                m_fntText.Remove(0, m_fntText.Length);
                // Only the characters before the terminator are appended.
                m_fntText.Append(_text, 0, specialsymbIndx);

                for (i = 0; i < m_fntTextMulti.Length; i++)
                {
                    m_fntTextMulti[i].Remove(0, m_fntTextMulti[i].Length);
                }

                m_fntTextNbLignes = 1;
                m_fntTextNbSegments = 0;
                m_fntTextNbSegmentsLine[0] = 0;
            }
            else
            {
                m_fntText.Remove(0, m_fntText.Length);
                m_fntText.Append(_text, 0, specialsymbIndx);

                for (i = 0; i < m_fntTextMulti.Length; i++)
                {
                    m_fntTextMulti[i].Remove(0, m_fntTextMulti[i].Length);
                }

                // Line numbering and the slot total restart at 0.
                i = 0;
                m_fntTextNbSegments = 0;

                if (isMultyLine)
                {
                    //Texte comporte des \n 
                    //*********************
                    if (isSymbolLine)
                    {
                        j = 0;
                        // Line splitting is bounded by the terminator, not by the array length.
                        for (int tmpX1 = 0; tmpX1 < specialsymbIndx; tmpX1++)
                        {
                            if (_text[tmpX1] == (char)'\n')
                            {
                                // The parser returns the break index, so the loop resumes after
                                // the '\n'.
                                tmpX1 = Ark_FntSetTextSymbol(_text, i, j, tmpX1);

                                // Each tagged line's width updates the widest line and is stored
                                // with the line's text height.
                                sizelinesymbol = Ark_FntMeasureLineWithSymbol(i);
                                if (sizelinesymbol.X > sizeline.X)
                                    sizeline.X = sizelinesymbol.X;

                                if (maxSizeLine < sizeline.X)
                                    maxSizeLine = sizeline.X;

                                m_fntSizeSymbolLine[i].X = sizeline.X;
                                m_fntSizeSymbolLine[i].Y = sizelinesymbol.Y;

                                j = (int)(tmpX1 + 1);
                                ++i;
                                sizeline.X = 0f;
                            }
                            else if (tmpX1 == (specialsymbIndx - 1))
                            {
                                // The character just before the terminator closes the last line,
                                // which is parsed up to the terminator.
                                Ark_FntSetTextSymbol(_text, i, j, specialsymbIndx);
                                sizelinesymbol = Ark_FntMeasureLineWithSymbol(i);
                                if (sizelinesymbol.X > sizeline.X)
                                    sizeline.X = sizelinesymbol.X;

                                if (maxSizeLine < sizeline.X)
                                    maxSizeLine = sizeline.X;

                                m_fntSizeSymbolLine[i].X = sizeline.X;
                                m_fntSizeSymbolLine[i].Y = sizelinesymbol.Y;
                            }
                        }
                    }
                    else
                    {

                        // Line i of plain multi-line text goes to builder i, stopping at the
                        // terminator.
                        for (int tmpX1 = 0; tmpX1 < specialsymbIndx; tmpX1++)
                        {
                            if (_text[tmpX1] == (char)'\n')
                                i++;
                            else
                                m_fntTextMulti[i].Append(_text[tmpX1]);
                        }
                    }

                    // The line count is the last line index plus one.
                    m_fntTextNbLignes = i + 1;
                }
                else
                {
                    //Texte comporte aucun \n et textec ontient des pad
                    //*************************************************

                    Ark_FntSetTextSymbol(_text, i, 0, specialsymbIndx);

                    sizeline = Ark_FntMeasureLineWithSymbol(0);
                    m_fntSizeSymbolLine[0] = sizeline;

                    m_fntTextNbLignes = 1;
                }
            }

            // The full valid text gives the height. The widest tagged line, when one was measured,
            // gives the width.
            sizeline = MyMeasureStringStringBuilder(m_fntText);
            if (maxSizeLine > 0f)
                sizeline.X = maxSizeLine;

            // Low nibble only, as in the string overload.
            switch ((FNT_ALIGNMENT)((byte)m_fntAlignment & 0x0f))
            {
                case FNT_ALIGNMENT.H_LEFT:      m_fntOriginX = 0.0f;                break;
                case FNT_ALIGNMENT.H_CENTER:    m_fntOriginX = sizeline.X / 2.0f;   break;
                case FNT_ALIGNMENT.H_RIGHT:     m_fntOriginX = sizeline.X;          break;
            }
            // Half the measured height centres the block on m_fntY.
            m_fntOriginY = sizeline.Y / 2.0f;

            m_fntTailleX = sizeline.X;
            m_fntTailleY = sizeline.Y;

            // Finishes with the same width re-measure as the other overloads.
            Ark_FntUpdateSize();
        }

        /// <summary>
        /// Same parsing and slot layout as the string version, reading characters from a
        /// StringBuilder.
        /// </summary>
        private int Ark_FntSetTextSymbol(StringBuilder _text, int _Line, int _idxTextStart, int _idxTextStop)
        {
            short   idxSegmentSpr   = 0;
            short   str             = 0;

            int     idxText = _idxTextStart;

            while (idxText < _idxTextStop)
            {
                // Tag recognition uses the same bracket-position rules as the other parsers.
                if (_text[idxText] == '[')
                {
                    if (_text[idxText + 2] == ']')
                    {
                        //Action symbols
                        //
                        if (_text[idxText + 1] == 'X')
                        {
                            if (str == 1)
                            {
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = null;
                            }
                            // Custom icon first, then the shared one.
                            if (m_fntSprSymbolCustom[11] != null)
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbolCustom[11];
                            else
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbol[11];

                            str = 0;
                            idxText += 2;
                        }
                        else if (_text[idxText + 1] == 'B')
                        {
                            if (str == 1)
                            {
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = null;
                            }
                            if (m_fntSprSymbolCustom[10] != null)
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbolCustom[10];
                            else
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbol[10];

                            str = 0;
                            idxText += 2;
                        }
                        else if (_text[idxText + 1] == 'A')
                        {
                            if (str == 1)
                            {
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = null;
                            }
                            if (m_fntSprSymbolCustom[9] != null)
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbolCustom[9];
                            else
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbol[9];

                            str = 0;
                            idxText += 2;
                        }
                        else if (_text[idxText + 1] == 'Y')
                        {
                            if (str == 1)
                            {
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = null;
                            }
                            if (m_fntSprSymbolCustom[12] != null)
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbolCustom[12];
                            else
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbol[12];

                            str = 0;
                            idxText += 2;
                        }
                        else if (_text[idxText + 1] == '!')
                        {
                            if (str == 1)
                            {
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = null;
                            }
                            if (m_fntSprSymbolCustom[18] != null)
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbolCustom[18];
                            else
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbol[18];

                            str = 0;
                            idxText += 2;
                        }
                    }
                    else if (_text[idxText + 3] == ']')
                    {
                        //Action symbols
                        //
                        if (_text[idxText + 1] == 'R' && _text[idxText + 2] == 'T')
                        {
                            // RT to slot 0, and the rest of the two-letter tags to slots 1 to 7,
                            // as elsewhere.
                            if (str == 1)
                            {
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = null;
                            }
                            if (m_fntSprSymbolCustom[0] != null)
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbolCustom[0];
                            else
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbol[0];

                            str = 0;
                            idxText += 3;
                        }
                        else if (_text[idxText + 1] == 'L' && _text[idxText + 2] == 'T')
                        {
                            if (str == 1)
                            {
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = null;
                            }
                            if (m_fntSprSymbolCustom[1] != null)
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbolCustom[1];
                            else
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbol[1];

                            str = 0;
                            idxText += 3;
                        }
                        else if (_text[idxText + 1] == 'R' && _text[idxText + 2] == 'S')
                        {
                            if (str == 1)
                            {
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = null;
                            }
                            if (m_fntSprSymbolCustom[2] != null)
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbolCustom[2];
                            else
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbol[2];

                            str = 0;
                            idxText += 3;
                        }
                        else if (_text[idxText + 1] == 'L' && _text[idxText + 2] == 'S')
                        {
                            if (str == 1)
                            {
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = null;
                            }
                            if (m_fntSprSymbolCustom[3] != null)
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbolCustom[3];
                            else
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbol[3];

                            str = 0;
                            idxText += 3;
                        }
                        else if (_text[idxText + 1] == 'B' && _text[idxText + 2] == 'K')
                        {
                            if (str == 1)
                            {
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = null;
                            }
                            if (m_fntSprSymbolCustom[4] != null)
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbolCustom[4];
                            else
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbol[4];

                            str = 0;
                            idxText += 3;
                        }
                        else if (_text[idxText + 1] == 'S' && _text[idxText + 2] == 'T')
                        {
                            if (str == 1)
                            {
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = null;
                            }
                            if (m_fntSprSymbolCustom[5] != null)
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbolCustom[5];
                            else
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbol[5];

                            str = 0;
                            idxText += 3;
                        }
                        else if (_text[idxText + 1] == 'L' && _text[idxText + 2] == 'B')
                        {
                            if (str == 1)
                            {
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = null;
                            }
                            if (m_fntSprSymbolCustom[6] != null)
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbolCustom[6];
                            else
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbol[6];

                            str = 0;
                            idxText += 3;
                        }
                        else if (_text[idxText + 1] == 'R' && _text[idxText + 2] == 'B')
                        {
                            if (str == 1)
                            {
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = null;
                            }
                            if (m_fntSprSymbolCustom[7] != null)
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbolCustom[7];
                            else
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbol[7];

                            str = 0;
                            idxText += 3;
                        }
                    }
                    else if (_text[idxText + 4] == ']')
                    {
                        // Three-character tags use the same slots as the string parser.
                        if (_text[idxText + 1] == 'L' && _text[idxText + 2] == 'S' && _text[idxText + 3] == '1')
                        {
                            if (str == 1)
                            {
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = null;
                            }
                            if (m_fntSprSymbolCustom[22] != null)
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbolCustom[22];
                            else
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbol[22];

                            str = 0;
                            idxText += 4;
                        }
                        else if (_text[idxText + 1] == 'L' && _text[idxText + 2] == 'S' && _text[idxText + 3] == '2')
                        {
                            if (str == 1)
                            {
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = null;
                            }
                            if (m_fntSprSymbolCustom[23] != null)
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbolCustom[23];
                            else
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbol[23];

                            str = 0;
                            idxText += 4;
                        }
                        else if (_text[idxText + 1] == 'R' && _text[idxText + 2] == 'S' && _text[idxText + 3] == '1')
                        {
                            if (str == 1)
                            {
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = null;
                            }
                            if (m_fntSprSymbolCustom[13] != null)
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbolCustom[13];
                            else
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbol[13];

                            str = 0;
                            idxText += 4;
                        }
                        else if (_text[idxText + 1] == 'R' && _text[idxText + 2] == 'S' && _text[idxText + 3] == '2')
                        {
                            if (str == 1)
                            {
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = null;
                            }
                            if (m_fntSprSymbolCustom[14] != null)
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbolCustom[14];
                            else
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbol[14];

                            str = 0;
                            idxText += 4;
                        }
                        else if (_text[idxText + 1] == 'R' && _text[idxText + 2] == 'S' && _text[idxText + 3] == '3')
                        {
                            if (str == 1)
                            {
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = null;
                            }
                            if (m_fntSprSymbolCustom[15] != null)
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbolCustom[15];
                            else
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbol[15];

                            str = 0;
                            idxText += 4;
                        }
                        else if (_text[idxText + 1] == 'R' && _text[idxText + 2] == 'S' && _text[idxText + 3] == '4')
                        {
                            if (str == 1)
                            {
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = null;
                            }
                            if (m_fntSprSymbolCustom[16] != null)
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbolCustom[16];
                            else
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbol[16];

                            str = 0;
                            idxText += 4;
                        }

                        else if (_text[idxText + 1] == 'P' && _text[idxText + 2] == 'A' && _text[idxText + 3] == 'D')
                        {
                            if (str == 1)
                            {
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = null;
                            }
                            if (m_fntSprSymbolCustom[8] != null)
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbolCustom[8];
                            else
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbol[8];

                            str = 0;
                            idxText += 4;
                        }
                        else if (_text[idxText + 1] == '3' && _text[idxText + 2] == '6' && _text[idxText + 3] == '0')
                        {
                            if (str == 1)
                            {
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = null;
                            }
                            if (m_fntSprSymbolCustom[17] != null)
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbolCustom[17];
                            else
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbol[17];

                            str = 0;
                            idxText += 4;
                        }
                        else if (_text[idxText + 1] == 'G' && _text[idxText + 2] == 'R' && _text[idxText + 3] == 'R')
                        {
                            if (str == 1)
                            {
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = null;
                            }
                            if (m_fntSprSymbolCustom[19] != null)
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbolCustom[19];
                            else
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbol[19];

                            str = 0;
                            idxText += 4;
                        }
                        else if (_text[idxText + 1] == 'N' && _text[idxText + 2] == 'E' && _text[idxText + 3] == 'W')
                        {
                            if (str == 1)
                            {
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = null;
                            }
                            if (m_fntSprSymbolCustom[21] != null)
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbolCustom[21];
                            else
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbol[21];

                            str = 0;
                            idxText += 4;
                        }
                    }
                    else if (_text[idxText + 5] == ']')
                    {
                        // [SNIF] again maps to slot 20.
                        if (_text[idxText + 1] == 'S' && _text[idxText + 2] == 'N' && _text[idxText + 3] == 'I' && _text[idxText + 4] == 'F')
                        {
                            if (str == 1)
                            {
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = null;
                            }
                            if (m_fntSprSymbolCustom[MAX_MULTYTEXT] != null)
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbolCustom[MAX_MULTYTEXT];
                            else
                                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = m_fntSprSymbol[MAX_MULTYTEXT];

                            str = 0;
                            idxText += 5;
                        }
                    }
                    else
                    {
                        // An unmatched '[' becomes text.
                        str = 1;
                        m_fntTextMulti[idxSegmentSpr + _Line + m_fntTextNbSegments].Append(_text[idxText]);
                    }
                }
                else
                {
                    str = 1;
                    m_fntTextMulti[idxSegmentSpr + _Line + m_fntTextNbSegments].Append(_text[idxText]);
                }

                ++idxText;
            }

            // An open text run is closed at the stop index.
            if (str == 1)
            {
                m_fntSegmentSpr[_Line + m_fntTextNbSegments + idxSegmentSpr++] = null;
            }
            // Records the line count and advances the running slot total.
            m_fntTextNbSegmentsLine[_Line]  = idxSegmentSpr;
            m_fntTextNbSegments             += idxSegmentSpr;

            return idxText;
        }

        /// <summary>
        /// Same tag test as the string version, over the builder's current length.
        /// </summary>
        public bool Ark_FntGetExistSymbol(StringBuilder _text)
        {
            int i;

            for (i = 0; i < _text.Length; i++)
            {
                if (_text[i] == '[')
                {
                    if (i + 2 < _text.Length && _text[i + 2] == ']')
                    {
                        if (_text[i + 1] == 'X' ||
                            _text[i + 1] == 'Y' ||
                            _text[i + 1] == 'A' ||
                            _text[i + 1] == 'B' ||
                            _text[i + 1] == '!')
                            return true;
                    }
                    else if (i + 3 < _text.Length && _text[i + 3] == ']')
                    {
                        if (_text[i + 1] == 'L')
                        {
                            if ((_text[i + 2] == 'B') ||
                                (_text[i + 2] == 'T') ||
                                (_text[i + 2] == 'S'))
                                return true;
                        }
                        else if (_text[i + 1] == 'R')
                        {
                            if ((_text[i + 2] == 'B') ||
                                (_text[i + 2] == 'S') ||
                                (_text[i + 2] == 'T'))
                                return true;
                        }
                        else if (_text[i + 1] == 'B' && _text[i + 2] == 'K')
                            return true;
                        else if (_text[i + 1] == 'S' && _text[i + 2] == 'T')
                            return true;
                    }
                    else if (i + 4 < _text.Length && _text[i + 4] == ']')
                    {
                        if (_text[i + 1] == 'R')
                        {
                            if ((_text[i + 2] == 'S') &&
                                (_text[i + 3] == '1' || _text[i + 3] == '2' || _text[i + 3] == '3' || _text[i + 3] == '4'))
                                return true;
                        }
                        else if (_text[i + 1] == 'L')
                        {
                            if ((_text[i + 2] == 'S') &&
                                (_text[i + 3] == '1' || _text[i + 3] == '2'))
                                return true;
                        }
                        else if ((_text[i + 1] == 'P' && _text[i + 2] == 'A' && _text[i + 3] == 'D'))
                            return true;
                        else if ((_text[i + 1] == '3' && _text[i + 2] == '6' && _text[i + 3] == '0'))
                            return true;
                        else if ((_text[i + 1] == 'G' && _text[i + 2] == 'R' && _text[i + 3] == 'R'))
                            return true;
                        else if ((_text[i + 1] == 'N' && _text[i + 2] == 'E' && _text[i + 3] == 'W'))
                            return true;
                    }
                    else if (i + 5 < _text.Length && _text[i + 5] == ']' &&
                             _text[i + 1] == 'S' && _text[i + 2] == 'N' && _text[i + 3] == 'I' && _text[i + 4] == 'F')
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Same layout as the other overloads, reading from a StringBuilder. Tags are detected
        /// without consulting m_canContainInput.
        /// </summary>
        public void Ark_FntSetText(StringBuilder _text)
        {
            // -2 forces sprite-width measuring during this call.
            m_lastPadPC = -2;

            Vector2  sizeline       = Vector2.Zero;

            bool    isMultyLine     = false;
            int     i, j;
            Vector2  sizelinesymbol = new Vector2(0, 0);
            float   maxSizeLine     = 0;
            bool    isSymbolLine    = false;

            // The font gets this instance's spacing before anything is measured.
            m_fntFont.Spacing = m_fntCharSpace;

            for (i = 0; i < m_fntSegmentSpr.Length; i++)
            {
                m_fntSegmentSpr[i] = null;
            }

            for (i = 0; i < m_fntTextNbSegmentsLine.Length; i++)
            {
                m_fntTextNbSegmentsLine[i] = 0;
            }

            // 1er disgnostiques des caractéristiques du texte
            //
            for (i = 0; i < _text.Length; i++)
            {
                // Stops at the first '\n', since only its presence matters.
                if (_text[i] == (char)'\n')
                {
                    isMultyLine = true;
                    break;
                }
            }
            // Any known tag switches to segment parsing.
            isSymbolLine = Ark_FntGetExistSymbol(_text);

            if (!isMultyLine && !isSymbolLine)
            {
                m_fntText.Remove(0, m_fntText.Length);
                // In the simple case the characters are copied one by one; the tagged case below
                // appends the builder in one call.
                for (i = 0; i < _text.Length; i++)
                {
                    m_fntText.Append(_text[i]);
                }
                for (i = 0; i < m_fntTextMulti.Length; i++)
                {
                    m_fntTextMulti[i].Remove(0, m_fntTextMulti[i].Length);
                }
                m_fntTextNbLignes = 1;
                m_fntTextNbSegments = 0;
                m_fntTextNbSegmentsLine[0] = 0;
            }
            else
            {
                m_fntText.Remove(0, m_fntText.Length);
                // The full text, with tags and breaks, is kept only to measure height.
                m_fntText.Append(_text);

                for (i = 0; i < m_fntTextMulti.Length; i++)
                {
                    m_fntTextMulti[i].Remove(0, m_fntTextMulti[i].Length);
                }

                i = 0;
                m_fntTextNbSegments = 0;

                if (isMultyLine)
                {
                    //Texte comporte des \n 
                    //*********************
                    if (isSymbolLine)
                    {
                        j = 0;
                        for (int tmpX1 = 0; tmpX1 < _text.Length; tmpX1++)
                        {
                            if (_text[tmpX1] == (char)'\n')
                            {
                                // The parser returns the break index, so the scan resumes after
                                // it.
                                tmpX1 = Ark_FntSetTextSymbol(_text, i, j, tmpX1);

                                // The tagged line's width updates the widest line and is stored
                                // with its height.
                                sizelinesymbol = Ark_FntMeasureLineWithSymbol(i);
                                if (sizelinesymbol.X > sizeline.X)
                                    sizeline.X = sizelinesymbol.X;

                                if (maxSizeLine < sizeline.X)
                                    maxSizeLine = sizeline.X;

                                m_fntSizeSymbolLine[i].X = sizeline.X;
                                m_fntSizeSymbolLine[i].Y = sizelinesymbol.Y;

                                j = (int)(tmpX1 + 1);
                                ++i;
                                sizeline.X = 0f;
                            }
                            else if (tmpX1 == (_text.Length - 1))
                            {
                                // The last character closes the final line.
                                Ark_FntSetTextSymbol(_text, i, j, _text.Length);
                                sizelinesymbol = Ark_FntMeasureLineWithSymbol(i);
                                if (sizelinesymbol.X > sizeline.X)
                                    sizeline.X = sizelinesymbol.X;

                                if (maxSizeLine < sizeline.X)
                                    maxSizeLine = sizeline.X;

                                m_fntSizeSymbolLine[i].X = sizeline.X;
                                m_fntSizeSymbolLine[i].Y = sizelinesymbol.Y;
                            }
                        }

                    }
                    else
                    {

                        // Plain multi-line text goes to builders line by line.
                        for (int tmpX1 = 0; tmpX1 < _text.Length; tmpX1++)
                        {
                            if (_text[tmpX1] == (char)'\n')
                                i++;
                            else
                                m_fntTextMulti[i].Append(_text[tmpX1]);
                        }
                    }

                    // The line count is the last index plus one.
                    m_fntTextNbLignes = i + 1;
                }
                else
                {
                    //Texte comporte aucun \n et textec ontient des pad
                    //*************************************************

                    Ark_FntSetTextSymbol(_text, i, 0, _text.Length);

                    sizeline = Ark_FntMeasureLineWithSymbol(0);
                    m_fntSizeSymbolLine[0] = sizeline;

                    m_fntTextNbLignes = 1;
                }
            }

            // Height comes from the full text; width comes from the widest tagged line when there
            // is one.
            sizeline = MyMeasureStringStringBuilder(m_fntText);
            if (maxSizeLine > 0f)
                sizeline.X = maxSizeLine;

            switch ((FNT_ALIGNMENT)((byte)m_fntAlignment & 0x0f))
            {
                case FNT_ALIGNMENT.H_LEFT: m_fntOriginX = 0.0f; break;
                case FNT_ALIGNMENT.H_CENTER: m_fntOriginX = sizeline.X / 2.0f; break;
                case FNT_ALIGNMENT.H_RIGHT: m_fntOriginX = sizeline.X; break;
            }
            // Half the height centres the block vertically.
            m_fntOriginY = sizeline.Y / 2.0f;

            m_fntTailleX = sizeline.X;
            m_fntTailleY = sizeline.Y;

            // The width and horizontal origin are recomputed from the parsed lines.
            Ark_FntUpdateSize();
        }

        /// <summary>
        /// The spacing reaches the font on the next measure or draw. Widths stored earlier stay as
        /// they are until Ark_FntSetText, Ark_FntUpdateSize, or a pad change at display time
        /// re-measures.
        /// </summary>
        public void Ark_FntSetCharSpace(float _space) { m_fntCharSpace = _space; }
        /// <summary>
        /// Line spacing is read only at draw time, so it takes effect on the next display without
        /// re-measuring.
        /// </summary>
        public void Ark_FntSetLineSpace(int _space) { m_fntLineSpace = _space; }
        /// <summary>
        /// Keeps the upper nibble and replaces the lower one. The origin moves only at the next
        /// size update.
        /// </summary>
        public void Ark_FntSetAlignmentHoriz(FNT_ALIGNMENT _alignH) { m_fntAlignment = (FNT_ALIGNMENT)(((byte)m_fntAlignment & 0xf0) | (byte)_alignH); }
        /// <summary>
        /// Takes effect on the next Ark_FntDisplay, which restarts the SpriteBatch when the blend
        /// mode differs from the one last used.
        /// </summary>
        public void Ark_FntSetAdditive(bool _additive) { m_fntAdditive = _additive; }

        /// <summary>
        /// Sets a pulse that takes _dureeCycle processing calls to go from min to max and back to
        /// min. For example, with min 50, max 250 and 60 calls, the timer grows by 3 degrees per
        /// call and reaches 90 degrees and alpha 250 after 30 calls. A duration of 0 gives an
        /// infinite step. The pulse is not switched on here; m_fntEftAlphaOn does that.
        /// </summary>
        public void Ark_FntSetEffectAlpha(int _min, int _max, int _dureeCycle)
        {
            m_fntEftAlphaMin = _min;
            m_fntEftAlphaMax = _max;
            m_fntEftAlphaInc = 180.0f / _dureeCycle;
            m_fntEftAlphaCur = _min;
            m_fntEftAlphaTimer = 0;
        }

        /// <summary>
        /// Restarts the pulse at its minimum. The colour does not change until the next processing
        /// call.
        /// </summary>
        public void Ark_FntResetEffectAlpha()
        {
            m_fntEftAlphaCur = m_fntEftAlphaMin;
            m_fntEftAlphaTimer = 0;
        }

        /// <summary>
        /// Bounce over _nbCycles sine cycles, finished in _freq processing calls in total. With
        /// freq 10, amplitude 0.2 and 2 cycles, the step is 72 and the limit 720; the timer passes
        /// 720 on the 11th call, which turns the effect off and zeroes the offset. With -1 cycles,
        /// one cycle takes _freq calls and repeats forever. The bounce is not switched on here.
        /// </summary>
        public void Ark_FntSetEffectBounce(float _freq, float _ampScale, float _nbCycles)
  	    {
            m_fntEftBounceTimer = 0;
            if (_nbCycles != -1)
            {
                m_fntEftBounceTimerInc  = (360f / _freq) * _nbCycles;
                m_fntEftBounceTimerLimit= 360f * _nbCycles;
            }
            else
            {
                m_fntEftBounceTimerInc = 360f / _freq;
                m_fntEftBounceTimerLimit = -1;
            }

            m_fntEftBounceAmpScale = _ampScale;
            m_fntEftBounceDecScale = 0f;
  	    }
        /// <summary>
        /// Runs only the part of the sine between _startCycle and _stopCycle, again in _freq calls.
        /// With start 0.25, stop 1 and freq 15, the timer starts at 90 degrees, steps by 18, and
        /// the bounce stops on the call that passes 360.
        /// </summary>
        public void Ark_FntSetEffectBounce(float _freq, float _ampScale, float _startCycle, float _stopCycle)
        {
            m_fntEftBounceTimer         = _startCycle * 360;
            m_fntEftBounceTimerInc      = (360f / _freq) * (_stopCycle - _startCycle);
            m_fntEftBounceTimerLimit    = 360f * _stopCycle;

            m_fntEftBounceAmpScale      = _ampScale;
            m_fntEftBounceDecScale      = 0f;
  	    }

        /// <summary>
        /// Clears only the current offset. The timer and on flag are unchanged, so an active bounce
        /// sets a new offset on its next step.
        /// </summary>
        public void Ark_FntResetEffectBounce()
        {
            m_fntEftBounceDecScale  = 0;
        }

        /// <summary>
        /// The shadow offset is added to the draw position in screen pixels. The alpha of _rgba is
        /// replaced at each display.
        /// </summary>
        public void Ark_FntSetEffectOmbre(float _decX, float _decY, Color _rgba)
  	    {
		    m_fntEftOmbreDecX	= _decX;
		    m_fntEftOmbreDecY   = _decY;            			
    		m_fntEftOmbreRGBA	= _rgba;
  	    }

        /// <summary>
        /// Uses the same 0xRRGGBBAA layout as m_fntRGBAHexa. The alpha given here is replaced by
        /// the text's premultiplied alpha at each display.
        /// </summary>
        public void Ark_FntSetEffectOmbre(float _decX, float _decY, uint _rgbaHexa)
  	    {
		    m_fntEftOmbreDecX = _decX;
		    m_fntEftOmbreDecY = _decY;
		    m_fntEftOmbreRGBA.PackedValue =   ((_rgbaHexa << 24) & 0xff000000) |
											  ((_rgbaHexa >> 24) & 0x000000ff) |
											  ((_rgbaHexa >> 8 ) & 0x0000ff00) |
											  ((_rgbaHexa << 8 ) & 0x00ff0000);
  	    }

        /// <summary>
        /// Line indexes count from 0 in drawing order, from the top. The colour is used as given,
        /// without premultiplying.
        /// </summary>
        public void Ark_FntSetEffectLineColor(int _numLine, Color _rgba)
  	    {
		    m_fntEftLineColorNum = _numLine;			
    		m_fntEftLineColorRGBA = _rgba;			
  	    }

        /// <summary>
        /// The colour is given in the 0xRRGGBBAA layout.
        /// </summary>
        public void Ark_FntSetEffectLineColor(int _numLine, uint _rgbaHexa)
  	    {
		    m_fntEftLineColorNum = _numLine;
		    m_fntEftLineColorRGBA.PackedValue =   ((_rgbaHexa << 24) & 0xff000000) |
											      ((_rgbaHexa >> 24) & 0x000000ff) |
											      ((_rgbaHexa >> 8 ) & 0x0000ff00) |
											      ((_rgbaHexa << 8 ) & 0x00ff0000);
  	    }

        /// <summary>
        /// For a single-bit flag this clears that bit. For a value with several bits, all of them
        /// must already be set for the subtraction to equal clearing them.
        /// </summary>
        public void Ark_FntResetFlg(FLG_GPH _flg)
        {
            if ((m_fntFlg & _flg) != 0)
                m_fntFlg = (FLG_GPH)((UInt32)m_fntFlg - (UInt32)_flg);
        }

        /// <summary>
        /// The base update entry forwards to the font update.
        /// </summary>
        public override void Ark_GphProcess(float _elapsed)
        {
            Ark_FntProcess(_elapsed);
        }

        /// <summary>
        /// Runs the base-class effects first, then the font's alpha and bounce steps.
        /// Ark_FntDisplay also calls Ark_FntProcessEffect, so an object that is both processed and
        /// displayed in a frame steps its effects twice.
        /// </summary>
        public void Ark_FntProcess(float _elapsed)
        {
            Ark_GphProcessEffect(_elapsed);
            Ark_FntProcessEffect();
        }

        /// <summary>
        /// Each call advances the effects by one step. Timing is counted in calls, not in elapsed
        /// time.
        /// </summary>
        public void Ark_FntProcessEffect()
        {
            if (m_fntEftAlphaOn)
            {
                // Wrapping at 180 keeps the sine between 0 and 1, so alpha stays between min and
                // max.
                m_fntEftAlphaTimer += m_fntEftAlphaInc;
                if (m_fntEftAlphaTimer > 180)
                    m_fntEftAlphaTimer -= 180;

                m_fntEftAlphaCur = (float)((float)Math.Sin(MathHelper.ToRadians(m_fntEftAlphaTimer)) * (m_fntEftAlphaMax - m_fntEftAlphaMin) + m_fntEftAlphaMin);

                // Goes through the m_fntRGBA setter so that the premultiplied colour picks up the
                // new alpha. The byte cast truncates, so 249.7 becomes 249.
                m_fntRGBA = new Color((byte)(m_fntRGBA.R), (byte)(m_fntRGBA.G), (byte)(m_fntRGBA.B), (byte)m_fntEftAlphaCur);
            }

            if (m_fntEftBounceOn)
            {
                m_fntEftBounceTimer += m_fntEftBounceTimerInc;
                // A finite bounce ends on the first step whose timer goes past the limit, and the
                // offset is left at 0.
                if (m_fntEftBounceTimerLimit != -1)
                {
                    if (m_fntEftBounceTimer > m_fntEftBounceTimerLimit)
                    {
                        m_fntEftBounceOn = false;
                        m_fntEftBounceDecScale = 0;
                    }
                    else
                        m_fntEftBounceDecScale = (float)Math.Sin(MathHelper.ToRadians(m_fntEftBounceTimer)) * m_fntEftBounceAmpScale;
                }
                else
                {
                    // An endless bounce wraps at 360 so the timer stays small.
                    if (m_fntEftBounceTimer > 360)
                        m_fntEftBounceTimer -= 360;

                    m_fntEftBounceDecScale = (float)Math.Sin(MathHelper.ToRadians(m_fntEftBounceTimer)) * m_fntEftBounceAmpScale;
                }
            }
        }

        /// <summary>
        /// Sends the object to one of three z-sort lists according to its shader type. Any other
        /// shader value adds it to none of them.
        /// </summary>
        public void Ark_FntDisplayToZSort()
        {
            switch (m_fntShaderType)
            {
                case SHADER_TYPE.NONE:          CLASS_ZSORT.Ark_ZSortAdd2(this);   break;
                case SHADER_TYPE.POSTPROCESS:   CLASS_ZSORT.Ark_ZSortAdd(this);    break;
                case SHADER_TYPE.DISTORTION:    CLASS_ZSORT.Ark_ZSortAdd3(this);   break;
            }
        }

        public CLASS_SPRITE_BUTTON_PC GetInputSpriteButtonPC()
        {
            return m_inputSpriteButtonPC;
        }

        /// <summary>
        /// Creates the PC button helper on demand and passes the id to it.
        /// </summary>
        public void Ark_FntSetScriptId(int scriptId)
        {
            if (m_inputSpriteButtonPC == null)
                m_inputSpriteButtonPC = new CLASS_SPRITE_BUTTON_PC();

            m_inputSpriteButtonPC.SetScriptId(scriptId);
        }

        /// <summary>
        /// Same on-demand creation as above, for the objective id.
        /// </summary>
        public void Ark_FntSetObjectiveId(int objectiveId)
        {
            if (m_inputSpriteButtonPC == null)
                m_inputSpriteButtonPC = new CLASS_SPRITE_BUTTON_PC();

            m_inputSpriteButtonPC.SetObjectiveId(objectiveId);
        }

        /// <summary>
        /// Called at the end of every display with the current last-used pad. When the pad is
        /// unchanged and no forced recompute is set, it only clears m_hasPadChangedPC. Otherwise it
        /// stores the pad, flags the change and re-measures; the parameterless call then reads the
        /// pad again itself.
        /// </summary>
        private void Ark_FntUpdateSize(int lastUsedPad)
        {
            if (!m_forceAlwaysRecomputeSize && m_lastPadPC == lastUsedPad)
            {
                m_hasPadChangedPC = false;
                return;
            }

            m_lastPadPC = lastUsedPad;
            m_hasPadChangedPC = true;
            Ark_FntUpdateSize();
        }


        /// <summary>
        /// True after any re-measure, and false after a display in which the pad did not change. It
        /// is public so callers can react to a pad switch.
        /// </summary>
        public bool m_hasPadChangedPC;
        /// <summary>
        /// When set, every display re-measures even if the pad is unchanged.
        /// </summary>
        public bool m_forceAlwaysRecomputeSize = false;

        /// <summary>
        /// Re-measures the horizontal extent of the parsed text. It starts from the width of the
        /// first builder (or of m_fntText for simple text). For each line it keeps the larger of
        /// that value and the line's first builder width and, for lines with segments, the sum of
        /// their text widths and icon widths. The widest value becomes m_fntTextTailleX and sets
        /// the horizontal origin, while the height and m_fntOriginY keep the values Ark_FntSetText
        /// gave them. Sprite icons measured here get the text scale times the symbol factor and the
        /// text's camera flag.
        /// </summary>
        public void Ark_FntUpdateSize()
        {
            if (m_inputSpriteButtonPC == null)
                m_inputSpriteButtonPC = new CLASS_SPRITE_BUTTON_PC();

            // Reading the pad here makes the icon measurements below and the next display use the
            // same mode. The next Ark_FntUpdateSize(int) then sees no change unless the pad really
            // changes.
            m_lastPadPC = CLASS_GAMEPAD.GetLastPreviousUsedPad();
            m_hasPadChangedPC = true;

            StringBuilder   curText;
            Vector2         sizeLine        = new Vector2(0, 0);
            Vector2         sizeLineSymbol  = new Vector2(0, 0);
            int             i               = 0;
            int             idxSegmentSpr   = 0;
            int             j;

            // The button widths depend on the on-screen scale, so this scale includes the base
            // offset and, when the camera is on, its M11.
            Vector2          vecScale       = new Vector2(m_fntScaleX + m_gphDecScaleX, m_fntScaleY + m_gphDecScaleY);

            m_fntFont.Spacing = m_fntCharSpace;

            if (m_fntCameraOn)
                vecScale *= m_fntCamera.M11;

            // Simple text is measured from m_fntText. Anything parsed into slots starts from slot
            // 0, which is the first segment or the first line.
            if (m_fntTextNbLignes > 1 || m_fntTextNbSegments > 0)
                curText = m_fntTextMulti[0];
            else
                curText = m_fntText;
            sizeLineSymbol = MyMeasureStringStringBuilder(curText);
            if (sizeLine.X < sizeLineSymbol.X)
                sizeLine.X = sizeLineSymbol.X;

            // i + idxSegmentSpr walks the same slot layout as the parser. idxSegmentSpr grows by
            // one per segment, so at the start of line i it equals the number of segments on
            // earlier lines.
            while (i < m_fntTextNbLignes)
            {
                if (m_fntTextNbLignes > 1)
                {
                    // For multi-line text, the line's first builder is measured on its own. On a
                    // tagged line this is only its first segment, and the full sum below normally
                    // exceeds it.
                    curText = m_fntTextMulti[i + idxSegmentSpr];
                    sizeLineSymbol = MyMeasureStringStringBuilder(curText);
                    if (sizeLine.X < sizeLineSymbol.X)
                        sizeLine.X = sizeLineSymbol.X;
                }

                // Gestion des sprites de symboles
                //
                if (m_fntTextNbSegmentsLine[i] != 0)
                {
                    j = 0;
                    sizeLineSymbol = new Vector2(0, 0);
                    while (j < m_fntTextNbSegmentsLine[i])
                    {
                        // A null slot is text, measured from the builder with the same index.
                        if (m_fntSegmentSpr[i + idxSegmentSpr] == null)
                        {
                            curText = m_fntTextMulti[i + idxSegmentSpr];
                            sizeLineSymbol.X += MyMeasureStringStringBuilder(curText).X;
                        }
                        else
                        {
                            bool isCtrlPcIdPositive = true;
                            if (m_lastPadPC == -1)
                            {
                                int buttonCode = GetButtonCodePC(i + idxSegmentSpr);
                                if (buttonCode != -1)
                                {
                                    // Each PC button adds one spacing plus its width at the
                                    // current scale. A zero scale adds only the spacing.
                                    if (vecScale.X != 0)
                                        sizeLineSymbol.X += m_fntCharSpace + m_inputSpriteButtonPC.GetInputSpriteWidthPC(buttonCode, vecScale.X);
                                    else
                                        sizeLineSymbol.X += m_fntCharSpace;

                                    isCtrlPcIdPositive = false;
                                }
                            }
                            if (isCtrlPcIdPositive)
                            {
                                // A sprite icon adds one spacing plus its first collision box
                                // width times the symbol factor.
                                sizeLineSymbol.X += m_fntCharSpace + (m_fntSegmentSpr[i + idxSegmentSpr].m_sprColBox[0].m_colBBoxW * m_fntSymbolScaleFactor);

                                // The icon scale is reset to the text scale before the symbol
                                // factor is applied, so repeated calls do not compound: scale 2
                                // with factor 0.5 always gives 1.
                                m_fntSegmentSpr[i + idxSegmentSpr].m_gphScaleX = m_fntScaleX;
                                m_fntSegmentSpr[i + idxSegmentSpr].m_gphScaleY = m_fntScaleY;
                                m_fntSegmentSpr[i + idxSegmentSpr].m_sprCameraOn = m_fntCameraOn;

                                m_fntSegmentSpr[i + idxSegmentSpr].m_gphScaleX *= m_fntSymbolScaleFactor;
                                m_fntSegmentSpr[i + idxSegmentSpr].m_gphScaleY *= m_fntSymbolScaleFactor;
                            }
                        }

                        ++idxSegmentSpr;
                        ++j;
                    }

                    if (sizeLine.X < sizeLineSymbol.X)
                        sizeLine.X = sizeLineSymbol.X;
                }

                i++;
            }

            // Origin X follows the widest line. A right-aligned block whose widest line is 300
            // gets origin 300, so its right edge sits at m_fntX.
            switch ((FNT_ALIGNMENT)((byte)m_fntAlignment & 0x0f))
            {
                case FNT_ALIGNMENT.H_LEFT:      m_fntOriginX = 0.0f;                break;
                case FNT_ALIGNMENT.H_CENTER:    m_fntOriginX = sizeLine.X / 2.0f;   break;
                case FNT_ALIGNMENT.H_RIGHT:     m_fntOriginX = sizeLine.X;          break;
            }

            // Only the width is replaced; m_fntTailleY keeps the height from Ark_FntSetText.
            m_fntTailleX = sizeLine.X;
        }

        /// <summary>
        /// Finds which symbol slot the icon in segment fntSegmentSprIndex came from, by reference
        /// comparison, checking the shared table first and then this instance's custom table, and
        /// returns that slot as the button code. Slots 18 to 21, and icons found in neither table,
        /// return -1, which callers treat as a request to draw the sprite icon. If one sprite
        /// object sits in several slots, the lowest slot in the first table that holds it wins.
        /// </summary>
        public int GetButtonCodePC(int fntSegmentSprIndex)
        {
            int buttonId = -1;
            for (int i = 0; i < m_fntSprSymbol.Length; ++i)
            {
                if (m_fntSprSymbol[i] == m_fntSegmentSpr[fntSegmentSprIndex])
                {
                    buttonId = i;
                    break;
                }
            }
            if (buttonId == -1)
            {
                for (int i = 0; i < m_fntSprSymbol.Length; ++i)
                {
                    if (m_fntSprSymbolCustom[i] == m_fntSegmentSpr[fntSegmentSprIndex])
                    {
                        buttonId = i;
                        break;
                    }
                }
            }
            // A slot index found in either table is returned as the code unless it is 18, 19, 20
            // or 21.
            if (buttonId != -1 && buttonId != 18 && buttonId != 19 && buttonId != 20 && buttonId != 21)
            {
                return buttonId;
            }
            return -1;
        }

        /// <summary>
        /// Draws the text for one frame. It steps the effects, computes the on-screen position and
        /// scale, opens or restarts the shared SpriteBatch as needed, and draws line by line from
        /// the top, lowering origin.Y by one line height per line so later lines appear further
        /// down. Lines without segments are drawn as whole strings. Lines with segments take two
        /// passes over their slots: the first places and draws icons or PC buttons, and the second
        /// draws the text pieces, with origin.X reduced by each piece's width so the next piece
        /// appears to its right.
        /// </summary>
        public void Ark_FntDisplay(float _elapsed)
        {
            Vector2  localPosition  = Vector2.Zero;
            Vector2  origin         = Vector2.Zero;
            Vector2  vecScale       = Vector2.Zero;
            Vector2  vecScaleNo     = Vector2.Zero;
            SpriteEffects flip      = new SpriteEffects();
            bool    needNewEffect   = false;
            StringBuilder   curText;
            int     i;
            Vector2  measureSize    = Vector2.Zero;

            // Invisible text skips the effect steps as well as the drawing.
            if ((m_fntFlg & FLG_GPH.VISIBLE) == 0)
                return;

            Ark_FntProcessEffect();
            Ark_GphProcessEffect(_elapsed);

            localPosition.X = m_fntX + m_gphDecX;
            localPosition.Y = m_fntY + m_gphDecY;
            // Only the position goes through the full camera matrix. The scales below use M11
            // alone.
            if (m_fntCameraOn)
                localPosition = Vector2.Transform(localPosition, m_fntCamera);

            vecScale.X = m_fntScaleX + m_gphDecScaleX;
            vecScale.Y = m_fntScaleY + m_gphDecScaleY;
            // Text is drawn with vecScaleNo, which carries the X squeeze. vecScale, without the
            // squeeze, is used for PC buttons and their vertical shift.
            vecScaleNo = vecScale;
            vecScaleNo.X = vecScaleNo.X * m_fntScaleFactorX;

            if (m_fntCameraOn)
            {
                vecScale *= m_fntCamera.M11;
                vecScaleNo *= m_fntCamera.M11;
            }

            // When the base class's m_gphEftGphOn is false, nothing is drawn, though the effects
            // above have already advanced.
            if (m_gphEftGphOn == false)
                return;

            if ((m_fntFlg & FLG_GPH.FLIPH) != 0)
                flip |= SpriteEffects.FlipHorizontally;

            if ((m_fntFlg & FLG_GPH.FLIPV) != 0)
                flip |= SpriteEffects.FlipVertically;

            origin.X = m_fntOriginX;
            // Starting origin.Y higher by half the total extra line spacing centres the whole
            // block, gaps included. Three lines with spacing 4 add 4 to the origin.
            origin.Y = m_fntOriginY + (float)(m_fntTextNbLignes - 1) * m_fntLineSpace / 2.0f;
            // The first font drawn since the base flag was set opens the batch in Deferred mode
            // with the platform matrix. After that, the batch is restarted only when the blend
            // mode differs from the one last set.
            if (m_gphDspFirst == true)
            {
                m_gphSpriteBatch.Begin(SpriteSortMode.Deferred, 
                                        null,
                                        null,
                                        null,
                                        null,
                                        null,
                                        PC_GFX_PARAMS.GetMatrix(m_gphSpriteBatch));
                m_gphDspFirst = false;
                needNewEffect = true;
            }
            else if (m_fntAdditive != m_gphDspLastAdditive)
            {
                m_gphSpriteBatch.End();
                // Immediate mode is used on restart, so the blend state set on the device below
                // applies to the draws that follow straight away.
                m_gphSpriteBatch.Begin(SpriteSortMode.Immediate, 
                                            CLASS_SPR.BlendStateAlpha,
                                            null,
                                            null,
                                            null,
                                            null,
                                            PC_GFX_PARAMS.GetMatrix(m_gphSpriteBatch));
                needNewEffect = true;
            }

            // The chosen blend state is set directly on the device and remembered in the base
            // class for the next comparison.
            if (needNewEffect)
            {
                if (m_fntAdditive)
                {
                    m_gphDspLastAdditive                           = true;
                    m_gphSpriteBatch.GraphicsDevice.BlendState    = CLASS_SPR.BlendStateAdditive;
                }
                else
                {
                    m_gphDspLastAdditive                           = false;
                    m_gphSpriteBatch.GraphicsDevice.BlendState    = CLASS_SPR.BlendStateAlpha;
                }
            }

            // The spacing is set again because another instance may have changed the shared font
            // since this one was measured.
            m_fntFont.Spacing = m_fntCharSpace;

            i       = 0;
            int idxTextMulti    = 0;
            // Simple text draws m_fntText; otherwise drawing starts at slot 0.
            if (m_fntTextNbLignes > 1 || m_fntTextNbSegments > 0)
                curText = m_fntTextMulti[0];
            else
                curText = m_fntText;

            // The shadow follows the text's fading by taking the premultiplied alpha every frame.
            m_fntEftOmbreRGBA.A = m_fntRGBAPreMult.A;

            while (i < m_fntTextNbLignes)
            {
                // Each line of multi-line text is aligned on its own width. Single-line text keeps
                // the origin from the size update.
                if (m_fntTextNbLignes > 1)
                {
                    curText     = m_fntTextMulti[i + idxTextMulti];
                    measureSize = MyMeasureStringStringBuilder(curText);
                    switch ((FNT_ALIGNMENT)((byte)m_fntAlignment & 0x0f))
                    {
                        case FNT_ALIGNMENT.H_LEFT:      origin.X = 0.00f;                 break;
                        case FNT_ALIGNMENT.H_CENTER:    origin.X = measureSize.X / 2.0f;  break;
                        case FNT_ALIGNMENT.H_RIGHT:     origin.X = measureSize.X;         break;
                    }
                }
                if (m_fntTextNbSegmentsLine[i] == 0)
                {
                    if (m_fntEftOmbreOn)
                    {
                        // The shadow is drawn first, at an offset, so the main text covers it. The
                        // position and m_fntZ are raised for that draw and restored right after
                        // it.
                        localPosition.X += m_fntEftOmbreDecX;
                        localPosition.Y += m_fntEftOmbreDecY;
                        m_fntZ += 1f;

                        MyDrawString(curText, localPosition,
                            m_fntEftOmbreRGBA, m_fntRotationDisplay, origin, vecScaleNo, flip, 0.0f);

                        localPosition.X -= m_fntEftOmbreDecX;
                        localPosition.Y -= m_fntEftOmbreDecY;
                        m_fntZ -= 1f;
                    }

                    // Only the line whose index matches takes the line colour; every other line
                    // uses the premultiplied text colour.
                    if (m_fntEftLineColorOn && m_fntEftLineColorNum == i)
                    {
                        MyDrawString(curText, localPosition,
                            m_fntEftLineColorRGBA, m_fntRotationDisplay, origin, vecScaleNo, flip, 0.0f);
                    }
                    else
                    {
                        MyDrawString(curText, localPosition,
                            m_fntRGBAPreMult, m_fntRotationDisplay, origin, vecScaleNo, flip, 0.0f);
                    }
                }
                else
                {
                    // Lines with segments: idxTextMulti is saved so that the second pass walks the
                    // same slots.
                    int saveIdxTextMulti = idxTextMulti;
                    int j;

                    // Icon positions are computed by hand in screen pixels, so the origin gets the
                    // X squeeze that DrawString would otherwise apply.
                    origin.X = m_fntOriginX * m_fntScaleFactorX;

                    // Icons are centred on this line's stored height until a text segment on the
                    // line replaces it with its own measure.
                    measureSize.Y = m_fntSizeSymbolLine[i].Y;
                    measureSize.X = 0;

                    // measureSize.X holds the width of the text segment just before the current
                    // icon. Each icon moves origin.X left by that width and by its own width, then
                    // resets it to 0.
                    for (j = 0; j < m_fntTextNbSegmentsLine[i]; j++)
                    {
                        if (m_fntSegmentSpr[i + idxTextMulti] == null)
                        {
                            curText     = m_fntTextMulti[i + idxTextMulti];
                            measureSize = MyMeasureStringStringBuilder(curText);
                        }
                        else
                        {
                            bool isCtrlPcIdPositive = true;
                            if (m_lastPadPC == -1)
                            {
                                int buttonCode = GetButtonCodePC(i + idxTextMulti);
                                if (buttonCode != -1)
                                {
                                    bool updatePosition = false;
                                    // PC buttons are raised by 4 pixels times the vertical scale
                                    // unless m_fntForbidShiftYPC is set, and the position is
                                    // restored after drawing.
                                    float offsetUpDownButton = 4 * vecScale.Y;
                                    if (!m_fntForbidShiftYPC)
                                    {
                                        updatePosition = true;
                                    }

                                    if (updatePosition)
                                    {
                                        localPosition.Y -= offsetUpDownButton;
                                    }
                                    
                                    // origin.X is moved past the preceding squeezed text, the
                                    // button width at the current scale and one spacing, and only
                                    // then is the helper called with it.
                                    if (vecScale.X != 0)
                                        origin.X -= ((measureSize.X * m_fntScaleFactorX) + m_inputSpriteButtonPC.GetInputSpriteWidthPC(buttonCode, vecScale.X) + m_fntCharSpace);
                                    else
                                        origin.X -= ((measureSize.X * m_fntScaleFactorX) + m_fntCharSpace);
                                    
                                    // The helper draws the button from the current position,
                                    // origin, scale, preceding text size, spacing and the text
                                    // colour in hexa.
                                    m_inputSpriteButtonPC.DisplayCustomControl(_elapsed, buttonCode, m_fntCameraOn, localPosition, origin, vecScale
                                        , measureSize, m_fntCharSpace, m_fntRGBAHexa);

                                    measureSize.X = 0;

                                    isCtrlPcIdPositive = false;
                                    if (updatePosition)
                                    {
                                        localPosition.Y += offsetUpDownButton;
                                    }
                                }
                            }
                            if (isCtrlPcIdPositive)
                            {
                                // The origin moves past the preceding squeezed text and past this
                                // icon's spacing and width, so -origin.X now points just past the
                                // icon's right edge.
                                origin.X -= (measureSize.X * m_fntScaleFactorX);
                                origin.X -= (m_fntCharSpace + (m_fntSegmentSpr[i + idxTextMulti].m_sprColBox[0].m_colBBoxW * m_fntSymbolScaleFactor * m_fntScaleFactorX));

                                m_fntSegmentSpr[i + idxTextMulti].m_gphScaleX = m_fntScaleX;
                                m_fntSegmentSpr[i + idxTextMulti].m_gphScaleY = m_fntScaleY;
                                m_fntSegmentSpr[i + idxTextMulti].m_sprCameraOn   = false;
                                // X is the position minus the origin times the text scale, stepped
                                // back by half the icon width plus one spacing, all scaled and
                                // squeezed, so the icon lands between the preceding text and the
                                // next piece.
                                m_fntSegmentSpr[i + idxTextMulti].m_gphX          = localPosition.X -
                                                                                origin.X * m_fntSegmentSpr[i + idxTextMulti].m_gphScaleX -
                                                                                ((m_fntSegmentSpr[i + idxTextMulti].m_sprColBox[0].m_colBBoxW * m_fntSymbolScaleFactor) / 2 + m_fntCharSpace) * m_fntSegmentSpr[i + idxTextMulti].m_gphScaleX * m_fntScaleFactorX;
                                // Y starts at the line's top (the position minus origin.Y), adds
                                // half the line height, then subtracts how far the collision box
                                // sits from the frame's vertical centre, scaled by the symbol
                                // factor, so the box rather than the whole frame is centred on the
                                // line.
                                m_fntSegmentSpr[i + idxTextMulti].m_gphY          = localPosition.Y -
                                                                                origin.Y * m_fntSegmentSpr[i + idxTextMulti].m_gphScaleY +
                                                                                ((measureSize.Y) * m_fntSegmentSpr[i + idxTextMulti].m_gphScaleY /2) -
                                                                                (m_fntSegmentSpr[i + idxTextMulti].m_sprColBox[0].m_colBBoxY - (m_fntSegmentSpr[i + idxTextMulti].m_sprFrmHeight - m_fntSegmentSpr[i + idxTextMulti].m_sprColBox[0].m_colBBoxH) / 2f) * m_fntSegmentSpr[i + idxTextMulti].m_gphScaleY * m_fntSymbolScaleFactor;

                                // The icon offsets are plain pixels added after placement, so they
                                // are not scaled.
                                m_fntSegmentSpr[i + idxTextMulti].m_gphX += m_fntSymbolDecX;
                                m_fntSegmentSpr[i + idxTextMulti].m_gphY += m_fntSymbolDecY;

                                // The symbol factor is applied last, after the position has used
                                // the unshrunk scale.
                                m_fntSegmentSpr[i + idxTextMulti].m_gphScaleX *= m_fntSymbolScaleFactor;
                                m_fntSegmentSpr[i + idxTextMulti].m_gphScaleY *= m_fntSymbolScaleFactor;


                                // The lowest byte of the hexa colour is cleared and the text's
                                // alpha byte is OR-ed in, so the icon follows the text's fading.
                                m_fntSegmentSpr[i + idxTextMulti].m_sprRGBAHexa &= 0xffffff00;
                                m_fntSegmentSpr[i + idxTextMulti].m_sprRGBAHexa |= (this.m_fntRGBAHexa & 0x000000ff);

                                // The sprite draws itself through its own display call.
                                m_fntSegmentSpr[i + idxTextMulti].Ark_SprDisplay(_elapsed);

                                measureSize.X = 0;
                            }

                        }
                        ++idxTextMulti;
                    }
                    // Second pass: the slots are walked again to draw the text pieces. Here
                    // origin.X starts from the unsqueezed origin, because DrawString applies
                    // vecScaleNo to the origin itself.
                    idxTextMulti = saveIdxTextMulti;

                    j = 0;
                    origin.X = m_fntOriginX;
                    measureSize.Y = m_fntSizeSymbolLine[i].Y;
                    measureSize.X = 0;

                    for (; j < m_fntTextNbSegmentsLine[i]; j++)
                    {

                        if (m_fntSegmentSpr[i + idxTextMulti] == null)
                        {
                            curText = m_fntTextMulti[i + idxTextMulti];
                            // The measured width is kept in measureSize.X so that the next icon
                            // slot can move origin.X past this text.
                            measureSize = MyMeasureStringStringBuilder(curText);
                            if (m_fntEftOmbreOn)
                            {
                                localPosition.X += m_fntEftOmbreDecX;
                                localPosition.Y += m_fntEftOmbreDecY;
                                m_fntZ += 1f;

                                // The shadow piece uses the same origin as the main piece, offset
                                // on screen.
                                MyDrawString(curText, localPosition, 
                                    m_fntEftOmbreRGBA, m_fntRotationDisplay, origin, vecScaleNo, flip, 0.0f);

                                localPosition.X -= m_fntEftOmbreDecX;
                                localPosition.Y -= m_fntEftOmbreDecY;
                                m_fntZ -= 1f;
                            }

                            if (m_fntEftLineColorOn && m_fntEftLineColorNum == i)
                            {
                                MyDrawString(curText, localPosition,
                                    m_fntEftLineColorRGBA, m_fntRotationDisplay, origin, vecScaleNo, flip, 0.0f);
                            }
                            else
                            {
                                MyDrawString(curText, localPosition,
                                    m_fntRGBAPreMult, m_fntRotationDisplay, origin, vecScaleNo, flip, 0.0f);
                            }
                        }
                        else
                        {
                            bool isCtrlPcIdPositive = true;
                            if (m_lastPadPC == -1)
                            {
                                int buttonCode = GetButtonCodePC(i + idxTextMulti);
                                if (buttonCode != -1)
                                {
                                    // The button's width is taken at the squeezed text scale, and
                                    // origin.X moves past the preceding text, one spacing and that
                                    // width.
                                    if (vecScaleNo.X != 0)
                                        origin.X -= (measureSize.X + m_fntCharSpace + m_inputSpriteButtonPC.GetInputSpriteWidthPC(buttonCode, vecScaleNo.X));
                                    else
                                        origin.X -= (measureSize.X + m_fntCharSpace);
                                    measureSize.X = 0;

                                    isCtrlPcIdPositive = false;
                                }
                            }
                            if (isCtrlPcIdPositive)
                            {
                                // A sprite icon moves origin.X past the preceding text, one
                                // spacing and the icon's scaled box width, matching the gap left
                                // for it in the first pass.
                                origin.X -= (measureSize.X + m_fntCharSpace + (m_fntSegmentSpr[i + idxTextMulti].m_sprColBox[0].m_colBBoxW * m_fntSymbolScaleFactor));

                                measureSize.X = 0;
                            }                            
                        }
                        ++idxTextMulti;
                    }
                }
                // The next line starts with idxTextMulti already advanced past this line's
                // segments, so its first slot is i + idxTextMulti again.
                i++;

                // Moving origin.Y up by one font line height plus the extra spacing draws the next
                // line lower on screen.
                origin.Y -= (m_fntFont.LineSpacing + m_fntLineSpace);
            }

            // Re-measures only when the last used pad differs from the stored one, or when a
            // recompute is forced.
            Ark_FntUpdateSize(CLASS_GAMEPAD.GetLastPreviousUsedPad());
        }


        #region GPH_VARIABLE
        /// <summary>
        /// The base camera flag maps onto the font's camera flag, which drives the position
        /// transform and M11 scaling.
        /// </summary>
        public override bool m_gphCameraOn
        {
            get { return m_fntCameraOn; }
            set { m_fntCameraOn = value; }
        }
        /// <summary>
        /// The base shader type maps onto the value that picks the z-sort list.
        /// </summary>
        public override SHADER_TYPE m_gphShaderType
        {
            get { return (m_fntShaderType); }
            set { m_fntShaderType = value; }
        }

        /// <summary>
        /// The generic position properties read and write the font's own fields, so base-class
        /// effects and movers act on the text.
        /// </summary>
        public override float m_gphX
        {
            get { return (m_fntX); }
            set { m_fntX = value; }
        }
        public override float m_gphY
        {
            get { return (m_fntY); }
            set { m_fntY = value; }
        }
        /// <summary>
        /// Z goes through m_fntZ, so it is stored divided by 1000.
        /// </summary>
        public override float m_gphZ
        {
            get { return (m_fntZ); }
            set { m_fntZ = value; }
        }
        /// <summary>
        /// The scales map directly. The squeeze factor and the base offsets are added only at draw
        /// time.
        /// </summary>
        public override float m_gphScaleX
        {
            get { return (m_fntScaleX); }
            set { m_fntScaleX = value; }
        }
        public override float m_gphScaleY
        {
            get { return (m_fntScaleY); }
            set { m_fntScaleY = value; }
        }
        /// <summary>
        /// Rotation is in degrees, with the font's sign convention.
        /// </summary>
        public override float m_gphRotation
        {
            get { return (m_fntRotation); }
            set { m_fntRotation = value; }
        }

        public override FLG_GPH     m_gphFlg
        {
            get { return (m_fntFlg); }
            set { m_fntFlg = value; }
        }
        /// <summary>
        /// Goes through the m_fntRGBA setter, so the premultiplied colour stays in step.
        /// </summary>
        public override Color      m_gphRGBA
        {
            get { return (m_fntRGBA); }
            set { m_fntRGBA = value; }
        }

        /// <summary>
        /// Uses the 0xRRGGBBAA layout and also recomputes the premultiplied colour.
        /// </summary>
        public override uint        m_gphRGBAHexa
        {
            get { return (m_fntRGBAHexa); }
            set { m_fntRGBAHexa = value; }
        }

        public override float       m_gphVectX
        {
            get { return (m_fntVectX); }
            set { m_fntVectX = value; }
        }
        public override float       m_gphVectY
        {
            get { return (m_fntVectY); }
            set { m_fntVectY = value; }
        }
        public override float       m_gphSpeed
        {
            get { return (m_fntSpeed); }
            set { m_fntSpeed = value; }
        }
        #endregion

        #region GPH_METHOD
        /// <summary>
        /// Clones through the copy constructor, so the clone has its own text buffers.
        /// </summary>
        public override CLASS_GPH Ark_GphClone()
        {
            return (new CLASS_FNT(this));
        }
        public override void Ark_GphCopyFrom(CLASS_GPH _graphSrc)
        {
            return;
        }
        /// <summary>
        /// Forwards to the font's blend mode setter.
        /// </summary>
        public override void Ark_GphSetAdditive(bool _additive)
        {
            Ark_FntSetAdditive(_additive);
        }
        /// <summary>
        /// Forwards to the font's z-sort routing.
        /// </summary>
        public override void Ark_GphDisplayToZSort()
        {
            Ark_FntDisplayToZSort();
        }
        /// <summary>
        /// The generic draw call forwards to the font display.
        /// </summary>
        public override void Ark_GphDisplay(float _elapsed)
        {
            Ark_FntDisplay(_elapsed);
        }
        #endregion
    }
}
