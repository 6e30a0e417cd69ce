/*
 * Loads a tile map from a binary file, draws it each frame as textured quads and half-tile
 * triangles through a BasicEffect, and answers per-tile collision queries. The constructor loads
 * the tile texture and sets wrap sampling and alpha blending on the device. It then parses a
 * 64-byte header, the packed tile records and a 744-byte collision record per map cell.
 * Ark_TilInit has to run before the first Ark_TilDisplay, because it creates the effect and vertex
 * buffer and stores the camera and device. Ark_TilDisplay turns the camera position into a first
 * tile, a sub-tile pixel remainder and a texture offset, fills m_vertexData and m_TexType in step,
 * uploads the array and draws one strip per slot. The sampler and blend states, the map camera
 * matrix, the stopwatch and the collision object are static, so every instance shares them.
 */
using System;

using Microsoft.Xna.Framework;     // Vector2, GameTime
using Microsoft.Xna.Framework.Graphics; // Texture2D, SpriteBatch
using Microsoft.Xna.Framework.Content; // ContentManager
using Microsoft.Xna.Framework.Storage; // StorageContainer
using Microsoft.Xna.Framework.Audio;

using GameLibrary;
using GameLibrary.Camera;



namespace GameLibrary.LowLevel
{
    /// <summary>
    /// WARNING : this class is only use when workmap > gamemap !
    /// Only took the very essentials
    /// - works only with the .til format
    /// - no animation . no animated tile .
    /// </summary>
    public class CLASS_TILES : CLASS_GPH
    {
         /// <summary>
         /// Shared by every instance and returned by GetCollision, which overwrites it on each
         /// call; a caller that needs two results at once has to copy the first before asking
         /// again.
         /// </summary>
         private static CLASS_COL m_collision = new CLASS_COL(Vector2.Zero, (float)iWIDTH, (float)iHEIGHT, Displacement.NONE);

        /// <summary>
        /// Tile edge in world pixels; the display code also uses these sizes to split scroll
        /// positions into whole tiles and leftover pixels, and its bit masks rely on 64 being a
        /// power of two.
        /// </summary>
        public const int iWIDTH = 64;
        public const int iHEIGHT = 64;
        public const float fWIDTH = 64.0f;
        public const float fHEIGHT = 64.0f;


        public TYPE_CB_CUSTOM_WO_COLLISION m_customCollisionCb;
        /// <summary>
        /// One entry per map cell, in the same row-major order as the map, filled from the part of
        /// the file that follows the tile records.
        /// </summary>
        public STRUCT_MAPCOL[] m_mapPtrColList;

        public GraphicsDevice m_TilGraphicsDevice = null;

        /// <summary>
        /// CPU copy of the frame's geometry; every drawn quad or triangle takes a slot of four
        /// vertices, so the 10000 entries hold 2500 slots, matching the 2500 bytes of m_TexType.
        /// The visible rows times columns, fillers included, must stay within that.
        /// </summary>
        public VertexPositionTexture[] m_vertexData = new VertexPositionTexture[10000];

        public VertexBuffer vertexBuffer;

        public BasicEffect m_basicEffect;

        ContentManager m_content;

        /// <summary>
        /// Shape byte of each four-vertex slot, written in slot order; bits 0x70 equal to zero make
        /// the draw loop emit two triangles, any other value one. Filler tiles outside the map use
        /// 4, which counts as a full quad.
        /// </summary>
        public byte[] m_TexType = new byte[2500];
        /// <summary>
        /// Slot 0 holds the tile sheet loaded by the constructor; it is the texture Ark_TilDisplay
        /// binds and uses to reach the device.
        /// </summary>
        public Texture2D[] m_texture = new Texture2D[13];

        /// <summary>
        /// Static, so each constructor call replaces them for all instances; Wrap addressing lets
        /// texture coordinates past 1 repeat the sheet as the map scrolls.
        /// </summary>
        public static SamplerState m_SamplerStateWrap;
        /// <summary>
        /// Standard alpha blending with source alpha and inverse source alpha, for colours that are
        /// not premultiplied.
        /// </summary>
        public static BlendState m_BlendStateNPAlpha;

        public GameLibrary.Camera.Camera2D m_camera;

        /// <summary>
        /// Map size in tiles, read from the file header; m_mapWidth is the row stride for every
        /// lookup into m_MapData.
        /// </summary>
        public int m_mapWidth;
        public int m_mapHeight;
        /// <summary>
        /// Set to one third by Ark_TilInit; Ark_TilDisplay computes its own local scale from
        /// m_mapCamera rather than reading this field.
        /// </summary>
        public float m_mapScale;

        /// <summary>
        /// One record per 4 bytes of tile data, row-major: the tile at column x and row y sits at y
        /// * m_mapWidth + x.
        /// </summary>
        public STRUCT_TILE[] m_MapData;

        /// <summary>
        /// Static and shared; Ark_TilDisplay reads M11 each frame as the zoom that divides the
        /// viewport size, so M11 must not be zero.
        /// </summary>
        public static Matrix m_mapCamera = Matrix.Identity;

        /// <summary>
        /// Static and shared by all instances; Ark_TilStartChrono and Ark_TilStopChrono time a span
        /// with it.
        /// </summary>
        private static System.Diagnostics.Stopwatch m_stopWatch = new System.Diagnostics.Stopwatch();

        #region ENUM
        /// <summary>
        /// Signature of a callback returning a collision shape for a world object type and index;
        /// m_customCollisionCb holds one and Dispose clears it.
        /// </summary>
        public delegate CLASS_COL TYPE_CB_CUSTOM_WO_COLLISION(int _woType, int _idx);
        public delegate Vector2 TYPE_CB_CUSTOM_WO_MOVEMENT(int _woType, int _idx);
        public enum FLG_TILECOL
        {
            LINEUP = 1, // b1
            LINEDOWN = 2, //b2
            LINERIGHT = 3, //b3
            LINELEFT = 4, //b4
            CIRCLE = 5, //b5
        }

        #endregion

        #region REFER
        /// <summary>
        /// Overwritten from the camera position at the start of every Ark_TilDisplay; values at or
        /// below zero scroll into the map, positive ones show space before its first row or column.
        /// </summary>
        public float m_scrollX; // set to player position
        public float m_scrollY;

        #endregion
        #region FIELD
        public FLG_GPH m_tilFlg;
        public Color m_tilRGBAPreMult;
        private Color m_tilRGBAPriv;

        public short m_tilFrmNb;
	    public short m_tilFrmCur;

	    public float m_tilVectX;
	    public float m_tilVectY;
	    public float m_tilSpeed;

        public bool m_tilCameraOn = false;

        public SHADER_TYPE m_tilShaderType = SHADER_TYPE.NONE;

        public float m_tilX { get; set; }
        public float m_tilY { get; set; }
        private float m_tilZDisplay;
        /// <summary>
        /// Exposed in caller units but stored divided by 1000; setting 500 stores 0.5 and reads
        /// back as 500, give or take float rounding.
        /// </summary>
        public float m_tilZ
        {
            get
            {
                return (m_tilZDisplay * 1000.0f);
            }
            set
            {
                m_tilZDisplay = value / 1000;
            }
        }
        private float m_tilRotationDisplay;
        /// <summary>
        /// Exposed in degrees with the sign flipped against the stored radians: setting 90 stores
        /// -π/2, about -1.571, and the getter converts back to 90.
        /// </summary>
        public float m_tilRotation
        {
            get
            {
                return -MathHelper.ToDegrees(m_tilRotationDisplay);
            }
            set
            {
                m_tilRotationDisplay = MathHelper.ToRadians(-value);
            }

        }
        public float m_tilScaleX { get; set; }//taille x
        public float m_tilScaleY { get; set; }//taille y
        public UInt32 m_tilRGBAHexa { get; set; }
        /// <summary>
        /// Setting the colour also refreshes m_tilRGBAPreMult by scaling all four channels by
        /// A/255; (255, 0, 0, 128) scales by about 0.502 to roughly (128, 0, 0, 64).
        /// </summary>
        public Color m_tilRGBA
        {
            get
            {
                return (m_tilRGBAPriv);
            }
            set
            {
                m_tilRGBAPriv = value;
                m_tilRGBAPreMult = m_tilRGBAPriv * ((float)m_tilRGBAPriv.A / 255.0f);
            }
        }
        /// <summary>
        /// Write-only switch: true selects POSTPROCESS, false selects NONE.
        /// </summary>
        public bool m_tilShaderGlobalOn
        {
            set
            {
                m_tilShaderType = value ? SHADER_TYPE.POSTPROCESS : SHADER_TYPE.NONE;
            }
        }
        #endregion

        #region ARK_TIL_INIT
        /// <summary>
        /// Passes a null storage container, so the map file is read from the title's Content
        /// folder.
        /// </summary>
        public CLASS_TILES(string _fichierTex2, string _fichier2, ContentManager _content, ARKPOINTER _world)
            : this(_fichierTex2, _fichier2, _content, _world, null)
        {
        }
        /// <summary>
        /// Loads the tile texture and parses the map file; _fichierTex2 is a content asset name and
        /// _fichier2 a path under Content/. BinaryReader reads every Int32 and Single
        /// little-endian, so the file must be written that way.
        /// </summary>
        public CLASS_TILES(string _fichierTex2, string _fichier2, ContentManager _content, ARKPOINTER _world, StorageContainer _storageContainer)
        {
            System.IO.Stream FileStream;

            m_content = _content;

            // Recreated on every construction and kept in static fields, so the last tile map
            // built decides them for all.
            m_SamplerStateWrap = new SamplerState();
            m_BlendStateNPAlpha = new BlendState();

            m_SamplerStateWrap.AddressU = TextureAddressMode.Wrap;
            m_SamplerStateWrap.AddressV = TextureAddressMode.Wrap;

            m_BlendStateNPAlpha.AlphaSourceBlend = Blend.SourceAlpha;
            m_BlendStateNPAlpha.ColorSourceBlend = Blend.SourceAlpha;

            m_BlendStateNPAlpha.AlphaDestinationBlend = Blend.InverseSourceAlpha;
            m_BlendStateNPAlpha.ColorDestinationBlend = Blend.InverseSourceAlpha;
            
            // Setting the states through the texture's device applies them device-wide at once;
            // Ark_TilDisplay binds them again before drawing, so a change made elsewhere in
            // between does not reach the tile pass.
            m_texture[0] = m_content.Load<Texture2D>(_fichierTex2);
            m_texture[0].GraphicsDevice.SamplerStates[0] = m_SamplerStateWrap;
            m_texture[0].GraphicsDevice.BlendState = m_BlendStateNPAlpha;

            // Without a storage container the file comes from title storage; with one it is opened
            // from that container under the same Content/ path.
            if (_storageContainer == null)
            {
                FileStream = TitleContainer.OpenStream("Content/" + _fichier2);
            }
            else
            {
                FileStream = _storageContainer.OpenFile("Content/" + _fichier2, System.IO.FileMode.Open);
            }

            System.IO.BinaryReader ManifestReader = new System.IO.BinaryReader(FileStream);
            {
                // Header of sixteen Int32 values, 64 bytes in all, matching the 64 subtracted when
                // sizing the tile data; only the map width and height are kept, the rest are read
                // just to move the stream forward.
                Int32 Version = ManifestReader.ReadInt32();
                Int32 TileFormat = ManifestReader.ReadInt32();
                Int32 JunkTileWidth = ManifestReader.ReadInt32();
                Int32 JunkTileHeight = ManifestReader.ReadInt32();

                Int32 JunkWorldPixelWidth = ManifestReader.ReadInt32();

                m_mapWidth = ManifestReader.ReadInt32();
                m_mapHeight = ManifestReader.ReadInt32(); // longueur * tailleTile

                // Three consecutive Int32 header fields are read into the same variable only to
                // skip them.
                Int32 JunkNoOfLayers = ManifestReader.ReadInt32();
                            JunkNoOfLayers = ManifestReader.ReadInt32();
                            JunkNoOfLayers = ManifestReader.ReadInt32();

                Int32 JunkMaxWorldX = ManifestReader.ReadInt32();
                Int32 JunkMaxWorldY = ManifestReader.ReadInt32();
                Int32 JunkMinWorldX = ManifestReader.ReadInt32();
                Int32 JunkMinWorldY = ManifestReader.ReadInt32();

                Int32 JunkZ_ceiling = ManifestReader.ReadInt32();
                Int32 JunkZ_floor = ManifestReader.ReadInt32();

                // Tile data is whatever lies between the header and the trailing collision
                // records, each cell of which holds 6 Int32 counts plus 30 entries of 24 bytes,
                // 744 bytes in all. For a 10 x 8 map in a 59904-byte file, 59904 - 64 - 744 * 80
                // leaves 320 bytes, which is 80 tiles. The stream must report its Length for this
                // to work.
                byte[] TileData = ManifestReader.ReadBytes((int)FileStream.Length - 64 - (744 * (int)m_mapWidth * (int)m_mapHeight));

                // Four bytes per tile; a remainder of one to three bytes is dropped by the integer
                // division, and each STRUCT_TILE is built from byte offset i * 4.
                m_MapData = new STRUCT_TILE[TileData.Length / 4];
                for (int i = 0; i < m_MapData.Length; i++)
                {
                    m_MapData[i] = new STRUCT_TILE(TileData, (i * 4));
                }
                // Read after the tile bytes, so the reader already sits at the first collision
                // record; there is one record per cell, whatever the number of tile records.
                m_mapPtrColList = new STRUCT_MAPCOL[m_mapWidth * m_mapHeight];
                for (int i = 0; i < (m_mapWidth * m_mapHeight); i++)
                {
                    m_mapPtrColList[i] = new STRUCT_MAPCOL();
                    m_mapPtrColList[i].m_mcoNbColObject = ManifestReader.ReadInt32();
                    m_mapPtrColList[i].m_mcoNbColObject64 = ManifestReader.ReadInt32();
                    m_mapPtrColList[i].m_mcoNbColObject128 = ManifestReader.ReadInt32();
                    m_mapPtrColList[i].m_mcoNbColObject192 = ManifestReader.ReadInt32();
                    m_mapPtrColList[i].m_mcoNbColObject256 = ManifestReader.ReadInt32();
                    m_mapPtrColList[i].m_mcoNbColObject320 = ManifestReader.ReadInt32();
                    // Each cell stores a fixed 30 collision entries of two Int32 and four Single
                    // values, read in full even when the counts above are lower, which keeps the
                    // 744-byte record size.
                    for (int j=0;j<30;j++)
                    {
                        m_mapPtrColList[i].m_mcoList[j].m_mooSize = ManifestReader.ReadInt32();
                        m_mapPtrColList[i].m_mcoList[j].m_mooType = ManifestReader.ReadInt32();
                        m_mapPtrColList[i].m_mcoList[j].m_mooCoord1X = ManifestReader.ReadSingle();
                        m_mapPtrColList[i].m_mcoList[j].m_mooCoord1Y = ManifestReader.ReadSingle();
                        m_mapPtrColList[i].m_mcoList[j].m_mooCoord2X = ManifestReader.ReadSingle();
                        m_mapPtrColList[i].m_mcoList[j].m_mooCoord2Y = ManifestReader.ReadSingle();
                    }
                }
            }
        }
        
        /// <summary>
        /// Constructeur de copie
        /// </summary>
        /// <param name="_tiles"></param>
        public CLASS_TILES(CLASS_TILES _tiles)
            : base(_tiles)
        {

        }
        #endregion

        #region DISPOSE

        /// <summary>
        /// Disposes the vertex buffer and every tile, then drops the references so the arrays can
        /// be collected before the base class releases its own state. The null test in the loop
        /// condition lets a call made after m_MapData is cleared skip the tile loop.
        /// </summary>
        public override void Dispose()
        {
            if (vertexBuffer != null)
                vertexBuffer.Dispose();
            vertexBuffer = null;
            m_basicEffect = null;
            m_vertexData = null;
            for (int i = 0; m_MapData != null && i < m_MapData.GetLength(0); i++)
            {
                m_MapData[i].Dispose();
            }
            m_MapData = null;
            m_TexType = null;
            m_texture = null;
            m_customCollisionCb = null;

            base.Dispose();
        }
        #endregion
        #region METHOD



        /// <summary>
        /// Hands every tile the same buffer together with its index; how each tile finds its bytes
        /// is up to STRUCT_TILE.Reload. The map is not resized, so the tile count stays that of the
        /// loaded file.
        /// </summary>
        public void ReInitTiles(byte[] _datasave)
        {
            byte[] TileData = _datasave;
            for (int i = 0; i < m_MapData.Length; i++)
            {
                m_MapData[i].Reload(TileData, i);
            }
        }
        #endregion
        #region ARK_TIL_INIT
        /// <summary>
        /// Must run before Ark_TilDisplay, because it supplies the device, effect, vertex buffer
        /// and camera that drawing reads.
        /// </summary>
        public void Ark_TilInit(GraphicsDevice _GraphicsDevice, GameLibrary.Camera.Camera2D _camera, bool _slow)
        {

            m_TilGraphicsDevice = _GraphicsDevice;



            m_basicEffect = new BasicEffect(m_TilGraphicsDevice);

            // World takes the value the static matrix has at this moment; later changes to
            // m_mapCamera still alter the zoom computed in Ark_TilDisplay but not this World
            // matrix.
            m_basicEffect.World = m_mapCamera;

            // Eye three units in front of the origin looking down -Z with Y up, so vertices at Z =
            // 0 fall inside the 0 to 100 depth range of the projection.
            m_basicEffect.View = Matrix.CreateLookAt(new Vector3(0, 0, 3), new Vector3(0, 0, 0), new Vector3(0, 1, 0));

            // Provisional projection spanning three viewports; Ark_TilDisplay replaces it every
            // frame with one fitted to the scroll position.
            m_basicEffect.Projection = Matrix.CreateOrthographicOffCenter(0, _camera.m_viewportWidth * 3, _camera.m_viewportHeight * 3, 0, 0, 100);
            m_basicEffect.TextureEnabled = true;


            // Sized to the whole vertex array, since Ark_TilDisplay uploads all 10000 vertices
            // each frame whatever number of slots it filled.
            vertexBuffer = new VertexBuffer(m_TilGraphicsDevice, typeof(VertexPositionTexture), m_vertexData.Length, BufferUsage.WriteOnly);
            vertexBuffer.SetData<VertexPositionTexture>(m_vertexData);

            // Changes only the CPU array; the GPU buffer sees it at the next upload in
            // Ark_TilDisplay.
            for (long i = 0; i < m_vertexData.Length; i++)
            {
                m_vertexData[i].Position.Z = 0.0f;
            }

            m_mapScale = 1.0f / 3.0f;
            m_camera = _camera;
        }
        #endregion
        #region ARK_TIL_SET_Z
        /// <summary>
        /// Goes through m_tilZ, so the stored display depth is _z / 1000.
        /// </summary>
        public void Ark_TilSetZ(float _z)
        {
            m_tilZ = _z;
        }
        #endregion
        #region ARK_TIL_GET_TILE
        /// <summary>
        /// Row-major lookup with no range check: (3, 2) on a 10-wide map reads index 23; an x past
        /// the width reads the next row's tile, and an index past the array throws
        /// IndexOutOfRangeException.
        /// </summary>
        public STRUCT_TILE GetTile(int _x, int _y)
        {
            return (m_MapData[(_y * m_mapWidth) + _x]);
        }
        #endregion
        #region ARK_TIL_GET_COLLISION
        /// <summary>
        /// Fills the shared static collision object for one tile and returns it.
        /// </summary>
        public CLASS_COL GetCollision(int _x, int _y)
    {
            STRUCT_TILE Tile = GetTile(_x, _y);

            // The box is centred on the tile: tile (2, 1) gives centre (160, 96) with size 64 x
            // 64.
            m_collision.SetNewRectCollision(new Vector2((_x + 0.5f) * (float)iWIDTH, (_y + 0.5f) * (float)iHEIGHT), iWIDTH, iHEIGHT);

            // Solid only when TypeNew is non-zero and the low nibble of m_description is below 8,
            // that is with bit 0x08 clear; that same bit makes Ark_TilDisplay skip drawing the
            // tile.
            if (Tile.TypeNew != 0 && ((Tile.m_description & 0x0F) < 8))
            {
                // TriFacingNew decides between a full box and a triangle, while the triangle's
                // facing is taken from TriFacing.
                if (Tile.TriFacingNew == 0)
                {
                    m_collision.SetCollType(CollisionType.RECTANGLE, TriangleFacing.NONE);
                }
                else
                {
                    m_collision.SetCollType(CollisionType.TRIANGLE, Tile.TriFacing);
                }
            }
            else
            {
                m_collision.SetCollType(CollisionType.NONE);
            }
        
            return (m_collision);
        }
        #endregion
        #region ARK_TIL_START_CHRONO
        /// <summary>
        /// Resets before starting so each timing begins at zero; the stopwatch is static, so a
        /// start from any instance restarts the same span.
        /// </summary>
        public void Ark_TilStartChrono()
        {
            m_stopWatch.Reset();
            m_stopWatch.Start();
        }
        #endregion
        #region ARK_TIL_STOP_CHRONO
        static TimeSpan m_ts;

        /// <summary>
        /// Keeps the elapsed time of the last timed span in the static m_ts, overwritten on each
        /// stop.
        /// </summary>
        public void Ark_TilStopChrono()
        {
            m_stopWatch.Stop();
            m_ts = m_stopWatch.Elapsed;
        }
        #endregion
        #region ARK_TIL_DISPLAYTOZSORT

        /// <summary>
        /// Queues this map in CLASS_ZSORT's display list instead of drawing it now.
        /// </summary>
        public void Ark_TilDisplayToZSort()
        {
            CLASS_ZSORT.Ark_ZSortAdd(this); // ajouter à la liste de display
        }
        #endregion
        #region ARK_TIL_DISPLAY
        /// <summary>
        /// Sizes the window in tiles, trims it where the camera runs past the right or bottom edge,
        /// and splits the scroll into a first tile and a pixel remainder. It then writes filler
        /// tiles above, left of, right of and below the map plus one slot per drawable map tile,
        /// and draws each slot. Nothing is drawn and DSP_TILES is not set when the trimmed window
        /// has no rows or columns left.
        /// </summary>
        public void Ark_TilDisplay(float _elapsed)
        {
            int x, y, z, p;
            Int32 zstart, xstart;
            Int64 scrollXOrg, scrollYOrg;
            int windowTilesTall;
            int windowTilesWide;
            float sX;
            float sY;

            float mapScale = 1.0f;
            float XNAscale;
            Int64 xOffset, yOffset;
            float startChangeY;
            float startChangeX;

            float windowWidth;
            float windowHeight;
            float offSetX;
                float offSetY;

            int windowTilesWide2;
            int windowTilesTall2;

            byte type;

            XNAscale = 1; // original size of sprites 

            mapScale = XNAscale;

            // M11 of the map camera acts as the zoom; with M11 = 0.5 a 1280-wide viewport covers
            // 2560 world pixels.
            mapScale *= m_mapCamera.M11;

            m_scrollY = m_camera.Position.Y;
            m_scrollX = m_camera.Position.X;

            windowWidth = (float)m_camera.m_viewportWidth;  // camera.width. Gets Viewport dimensions  ---> divide to map dimension
            windowWidth *= 1.0f / mapScale;
            windowHeight = (float)m_camera.m_viewportHeight;
            windowHeight *= 1.0f / mapScale;

            // Whole tiles across the window plus two, so the partial tiles at both edges are
            // covered: 1280 / 64 = 20, giving 22.
            windowTilesWide = (int)(windowWidth / fWIDTH); // number tile to fit the camera screen (width)
            windowTilesWide += 2;

            windowTilesTall = (int)(windowHeight / fHEIGHT);
            windowTilesTall += 2;

            windowTilesWide2 = 0;
            windowTilesTall2 = 0;

            z = 0;
            zstart = 0;
            xstart = 0;

            // Most negative scroll at which the window still fits inside the map height. With 30
            // rows, a 720-high viewport and 13 window rows it is -(1920 - 832) = -1088; at
            // m_scrollY = -1216 the window is two rows past the bottom, so windowTilesTall drops
            // to 11 and windowTilesTall2 becomes 11 - 11 + 2 = 2.
            float m_scrollZ = -(float)(m_mapHeight * iHEIGHT - (windowTilesTall * iHEIGHT));

            if (m_scrollY < m_scrollZ)
            {
                windowTilesTall += (int)((m_scrollY - m_scrollZ) / fHEIGHT);
                windowTilesTall2 = (int)(windowHeight / fHEIGHT) - windowTilesTall + 2;
                if (windowTilesTall <= 0) return;
            }

            // Same trimming for columns past the right edge; windowTilesWide2 counts the filler
            // columns drawn after the last map column.
            float m_scrollZ2 = -(float)(m_mapWidth * iWIDTH - (windowTilesWide * iWIDTH));

            if (m_scrollX < m_scrollZ2)
            {
                windowTilesWide += (int)((m_scrollX - m_scrollZ2) / fWIDTH);
                windowTilesWide2 = (int)(windowWidth / fWIDTH) - windowTilesWide + 2;
                if (windowTilesWide <= 0) return;
            }

            // startChangeX ends up as the left edge of the projection: the pixel part of the
            // scroll inside the first tile, or, for a positive scroll, the negative margin before
            // the map.
            startChangeX = -m_scrollX;
            if (m_scrollX > 0)
            {
                scrollXOrg = 0;                

                // xOffset keeps the scroll modulo 1024 pixels, the span of 16 tiles, which picks
                // where in the repeating texture the first column starts.
                xOffset = (-(Int64)m_scrollX) & 1023;   // critère sur les bits en bas, pour connaitre la partie en avance (pixels sous camera)
            }
            else
            {
                // Splits the scroll into whole tiles and a remainder: m_scrollX = -200.5 gives
                // 200, masked down to 192, so the projection starts 8.5 pixels in and scrollXOrg
                // becomes column 3.
                scrollXOrg = (Int64)(-m_scrollX);
                scrollXOrg &= ~(UInt32)(iWIDTH - 1);

                startChangeX -= scrollXOrg;

                xOffset = (-(Int64)m_scrollX) & 1023; // critère sur les bits en bas, pour connaitre la partie en avance (pixels sous camera)
                scrollXOrg /= iWIDTH;
            }

            startChangeY = -m_scrollY;
            if (m_scrollY > 0)
            {
                scrollYOrg = (Int64)0;                

                yOffset = (-(Int64)m_scrollY) & 1023;// critère sur les bits en bas, pour connaitre la partie en avance (pixels sous camera)
            }
            else
            {
                // Same split for rows: the whole-tile part becomes the first map row scrollYOrg,
                // the pixel part stays in startChangeY for the projection.
                scrollYOrg = (Int64)(-m_scrollY); // pour avoir le 0
                scrollYOrg &= ~(UInt32)(iHEIGHT - 1);


                startChangeY -= scrollYOrg; // entier

                yOffset = (-(Int64)m_scrollY) & 1023;  // critère sur les bits en bas, pour connaitre la partie en avance (pixels sous camera)
                scrollYOrg /= iHEIGHT;
            }

            // Move vertically
            sY = yOffset / iHEIGHT;
            // yOffset / iHEIGHT above is an integer division, so only whole tiles count: yOffset
            // 200 gives 3, and the first row samples V from 3/16 = 0.1875 to 0.25.
            sY = sY * (1.0f / 16.0f);
            float sYstart = sY;
            float sYend = (float)((1.0f / 16.0f)) + sY;

            // Move horizontally
            sX = xOffset / iHEIGHT;
            // Same for U; the division uses iHEIGHT, which equals iWIDTH.
            sX = sX * (1.0f / 16.0f);
            float sXstart = sX;
            float sXend = (float)(1.0f / 16.0f) + sX;

            // With scrollYOrg at 0, filler rows with negative indices cover any space above row 0:
            // m_scrollY = 130 gives (int)(-193 / 64) = -3, so rows -3 to -1, while a scroll
            // between -63 and 0 starts at 0 and adds none.
            if (scrollYOrg == (Int64)0)
            {
                for (y = (int) (-(m_scrollY+63)/iHEIGHT); y < 0; y++)
                {
                    offSetY = y * fHEIGHT;

                    // Reset to left side
                    sX = xOffset / iHEIGHT;
                    sX = sX * (1.0f / 16.0f);

                    sXstart = sX;
                    sXend = (1.0f / 16.0f) + sX;

                    if (scrollXOrg == (Int64)0)
                    {
                        // Left filler columns only when the camera is before column 0; otherwise
                        // the row starts at the window edge.
                        xstart = (int)(-(m_scrollX + 63) / iWIDTH);
                    }
                    else
                    {
                        xstart = 0;
                    }
                    // Filler rows span the full untrimmed window width with shape 4, drawn as full
                    // quads.
                    for (x = xstart; x < (int)(windowWidth / (float)iWIDTH)+2; x++)
                    {
                        offSetX = x * fWIDTH;

                        // Vertex order top-right, bottom-right, top-left, bottom-left forms a
                        // triangle strip of two triangles covering the 64 x 64 cell.
                        m_vertexData[z].Position.X = (fWIDTH + offSetX);
                        m_vertexData[z].Position.Y = (float)(offSetY);
                        m_vertexData[z].TextureCoordinate.X = sXend;
                        m_vertexData[z].TextureCoordinate.Y = sYstart;
                        z++;

                        m_vertexData[z].Position.X = (fWIDTH + offSetX);//64
                        m_vertexData[z].Position.Y = (fHEIGHT + offSetY);
                        m_vertexData[z].TextureCoordinate.X = sXend;
                        m_vertexData[z].TextureCoordinate.Y = sYend;
                        z++;

                        m_vertexData[z].Position.X = (float)(offSetX);
                        m_vertexData[z].Position.Y = (float)(offSetY);
                        m_vertexData[z].TextureCoordinate.X = sXstart;
                        m_vertexData[z].TextureCoordinate.Y = sYstart;
                        z++;

                        m_vertexData[z].Position.X = (float)(offSetX);//0
                        m_vertexData[z].Position.Y = (fHEIGHT + offSetY);
                        m_vertexData[z].TextureCoordinate.X = sXstart;
                        m_vertexData[z].TextureCoordinate.Y = sYend;
                        z++;

                        m_TexType[zstart++] = (byte)4;

                        sXstart += 1.0f / 16.0f; // texture coord, increase by one
                        sXend = sXstart + (1.0f / 16.0f);
                    }

                    // V keeps advancing across filler and map rows, so the repeating texture stays
                    // continuous from one band of rows to the next.
                    sYstart += 1.0f / 16.0f;// texture coord, increase by one
                    sYend = sYstart + (1.0f / 16.0f);
                }
            }

            for (y = 0; y < windowTilesTall; y++)
            {
                offSetY = y * fHEIGHT;

                // Reset to left side
                sX = xOffset / iHEIGHT;
                sX = sX * (1.0f / 16.0f);

                float texStartX = sX;
                float texEndX = (1.0f / 16.0f) + sX;

                if (scrollXOrg == (Int64)0)
                {
                    // Left filler columns for this row; U advances with them so the first map
                    // column continues where they end.
                    for (x = (int)(-(m_scrollX + 63) / iWIDTH); x < 0; x++)
                    {
                        offSetX = x * fWIDTH;

                        m_vertexData[z].Position.X = (fWIDTH + offSetX);
                        m_vertexData[z].Position.Y = (offSetY);
                        m_vertexData[z].TextureCoordinate.X = texEndX;
                        m_vertexData[z].TextureCoordinate.Y = sYstart;
                        z++;

                        m_vertexData[z].Position.X = (fWIDTH + offSetX);
                        m_vertexData[z].Position.Y = (fHEIGHT + offSetY);
                        m_vertexData[z].TextureCoordinate.X = texEndX;
                        m_vertexData[z].TextureCoordinate.Y = sYend;
                        z++;

                        m_vertexData[z].Position.X = (float)(offSetX);          //0
                        m_vertexData[z].Position.Y = (float)(offSetY);
                        m_vertexData[z].TextureCoordinate.X = texStartX;
                        m_vertexData[z].TextureCoordinate.Y = sYstart;
                        z++;

                        m_vertexData[z].Position.X = (float)(offSetX);          //0
                        m_vertexData[z].Position.Y = (fHEIGHT + offSetY);
                        m_vertexData[z].TextureCoordinate.X = texStartX;
                        m_vertexData[z].TextureCoordinate.Y = sYend;
                        z++;

                        m_TexType[zstart++] = (byte)4;
                        texStartX += (1.0f / 16.0f);
                        texEndX = (1.0f / 16.0f) + texStartX;
                    }
                }

                for (x = 0; x < windowTilesWide; x++)
                {
                    // Window row y reads map row y + scrollYOrg and column x + scrollXOrg; with
                    // scrollYOrg 3, scrollXOrg 3 and a 40-wide map, (0, 0) reads index 123. Bit
                    // 0x80 is masked off.
                    type = (byte) (m_MapData[(y * m_mapWidth) + scrollYOrg * m_mapWidth + x + scrollXOrg].m_description & 0x7F);

                    // Empty cells of type 0 and cells with bit 0x08 emit nothing, but U still
                    // advances below so the next tile samples its own part of the texture.
                    if (type > 0)
                    {
                        offSetX = x * fWIDTH;

                        if ((type & 0x08) == 0)
                        {
                            // Bits 0x70 choose the shape; a value other than 0, 16, 32, 48 or 64
                            // emits no slot and no m_TexType entry, keeping both counters in step.
                            switch (type & 0x70)
                            {
                                // full
                                case 0:
                                    m_vertexData[z].Position.X = (fWIDTH + offSetX);
                                    m_vertexData[z].Position.Y = (offSetY);
                                    m_vertexData[z].TextureCoordinate.X = texEndX;
                                    m_vertexData[z].TextureCoordinate.Y = sYstart;
                                    z++;
                                    m_vertexData[z].Position.X = (fWIDTH + offSetX);
                                    m_vertexData[z].Position.Y = (fHEIGHT + offSetY);
                                    m_vertexData[z].TextureCoordinate.X = texEndX;
                                    m_vertexData[z].TextureCoordinate.Y = sYend;
                                    z++;
                                    m_vertexData[z].Position.X = (float)(offSetX);//0
                                    m_vertexData[z].Position.Y = (float)(offSetY);
                                    m_vertexData[z].TextureCoordinate.X = texStartX;
                                    m_vertexData[z].TextureCoordinate.Y = sYstart;
                                    z++;
                                    m_vertexData[z].Position.X = (float)(offSetX);//0
                                    m_vertexData[z].Position.Y = (fHEIGHT + offSetY);
                                    m_vertexData[z].TextureCoordinate.X = texStartX;
                                    m_vertexData[z].TextureCoordinate.Y = sYend;
                                    z++;
                                    // The full shape keeps the map's type byte, whose 0x70 bits
                                    // are zero, so the draw loop emits two triangles for it.
                                    m_TexType[zstart++] = (byte)type;
                                    break;
                                // top right half
                                case 48:
                                    // Corners top-right, bottom-right and top-left, filling the
                                    // triangle above the diagonal from top-left to bottom-right. z
                                    // moves by 2 after the third vertex so the slot still spans
                                    // four entries and the draw loop can step by four; the fourth
                                    // vertex is not drawn.
                                    m_vertexData[z].Position.X = (fWIDTH + offSetX);
                                    m_vertexData[z].Position.Y = (offSetY);
                                    m_vertexData[z].TextureCoordinate.X = texEndX;
                                    m_vertexData[z].TextureCoordinate.Y = sYstart;
                                    z++;

                                    m_vertexData[z].Position.X = (fWIDTH + offSetX);
                                    m_vertexData[z].Position.Y = (fHEIGHT + offSetY);
                                    m_vertexData[z].TextureCoordinate.X = texEndX;
                                    m_vertexData[z].TextureCoordinate.Y = sYend;
                                    z++;

                                    m_vertexData[z].Position.X = (float)(offSetX);//0
                                    m_vertexData[z].Position.Y = (float)(offSetY);
                                    m_vertexData[z].TextureCoordinate.X = texStartX;
                                    m_vertexData[z].TextureCoordinate.Y = sYstart;
                                    z += 2;

                                    m_TexType[zstart++] = (byte)type;
                                    break;
                                // bottom right half
                                case 16:
                                    // Corners bottom-right, bottom-left and top-left; with Y
                                    // growing downward this fills the triangle below the diagonal
                                    // from top-left to bottom-right.
                                    m_vertexData[z].Position.X = (fWIDTH + offSetX);
                                    m_vertexData[z].Position.Y = (fHEIGHT + offSetY);
                                    m_vertexData[z].TextureCoordinate.X = texEndX;	// along top
                                    m_vertexData[z].TextureCoordinate.Y = sYend;
                                    z++;

                                    m_vertexData[z].Position.X = (float)(offSetX);	// along left edge
                                    m_vertexData[z].Position.Y = (fHEIGHT + offSetY);
                                    m_vertexData[z].TextureCoordinate.X = texStartX;
                                    m_vertexData[z].TextureCoordinate.Y = sYend;
                                    z++;

                                    m_vertexData[z].Position.X = (float)(offSetX);	// void
                                    m_vertexData[z].Position.Y = (float)(offSetY);
                                    m_vertexData[z].TextureCoordinate.X = texStartX;
                                    m_vertexData[z].TextureCoordinate.Y = sYstart;
                                    z += 2;

                                    m_TexType[zstart++] = (byte)type;
                                    break;
                                // bottom left half
                                case 32:
                                    // Corners bottom-left, top-left and top-right, filling the
                                    // triangle above the diagonal from bottom-left to top-right.
                                    m_vertexData[z].Position.X = (float)(offSetX);//0
                                    m_vertexData[z].Position.Y = (fHEIGHT + offSetY);
                                    m_vertexData[z].TextureCoordinate.X = texStartX;
                                    m_vertexData[z].TextureCoordinate.Y = sYend;
                                    z++;

                                    m_vertexData[z].Position.X = (float)(offSetX);
                                    m_vertexData[z].Position.Y = (float)(offSetY);
                                    m_vertexData[z].TextureCoordinate.X = texStartX;
                                    m_vertexData[z].TextureCoordinate.Y = sYstart;
                                    z++;

                                    m_vertexData[z].Position.X = (fWIDTH + offSetX);//64
                                    m_vertexData[z].Position.Y = (float)(offSetY);
                                    m_vertexData[z].TextureCoordinate.X = texEndX;	// along bottom
                                    m_vertexData[z].TextureCoordinate.Y = sYstart;
                                    z += 2;

                                    m_TexType[zstart++] = (byte)type;
                                    break;
                                // top left half
                                case 64:
                                    // Corners top-right, bottom-right and bottom-left, filling the
                                    // triangle below the diagonal from bottom-left to top-right.
                                    m_vertexData[z].Position.X = (fWIDTH + offSetX);
                                    m_vertexData[z].Position.Y = (offSetY);
                                    m_vertexData[z].TextureCoordinate.X = texEndX;
                                    m_vertexData[z].TextureCoordinate.Y = sYstart;
                                    z++;
                                    m_vertexData[z].Position.X = (fWIDTH + offSetX);
                                    m_vertexData[z].Position.Y = (fHEIGHT + offSetY);
                                    m_vertexData[z].TextureCoordinate.X = texEndX;
                                    m_vertexData[z].TextureCoordinate.Y = sYend;
                                    z++;
                                    m_vertexData[z].Position.X = (float)(offSetX);
                                    m_vertexData[z].Position.Y = (fHEIGHT + offSetY);
                                    m_vertexData[z].TextureCoordinate.X = texStartX;
                                    m_vertexData[z].TextureCoordinate.Y = sYend;
                                    z += 2;
                                    m_TexType[zstart++] = (byte)type;
                                    break;
                            }
                        }
                    }
                    texStartX += 1.0f / 16.0f;
                    texEndX = texStartX + (1.0f / 16.0f);
                }

                // Filler columns past the map's right edge, shape 4.
                if (windowTilesWide2 > 0)
                {
                    for (x = windowTilesWide; x < windowTilesWide2 + windowTilesWide; x++)
                    {
                        offSetX = (float)(x * fWIDTH);

                        m_vertexData[z].Position.X = (fWIDTH + offSetX);
                        m_vertexData[z].Position.Y = (offSetY);
                        m_vertexData[z].TextureCoordinate.X = texEndX;
                        m_vertexData[z].TextureCoordinate.Y = sYstart;
                        z++;

                        m_vertexData[z].Position.X = (fWIDTH + offSetX);
                        m_vertexData[z].Position.Y = (fHEIGHT + offSetY);
                        m_vertexData[z].TextureCoordinate.X = texEndX;
                        m_vertexData[z].TextureCoordinate.Y = sYend;
                        z++;

                        m_vertexData[z].Position.X = (float)(offSetX);
                        m_vertexData[z].Position.Y = (float)(offSetY);
                        m_vertexData[z].TextureCoordinate.X = texStartX;
                        m_vertexData[z].TextureCoordinate.Y = sYstart;
                        z++;

                        m_vertexData[z].Position.X = (float)(offSetX);
                        m_vertexData[z].Position.Y = (fHEIGHT + offSetY);
                        m_vertexData[z].TextureCoordinate.X = texStartX;
                        m_vertexData[z].TextureCoordinate.Y = sYend;
                        z++;

                        m_TexType[zstart++] = (byte)4;

                        texStartX += (1.0f / 16.0f);
                        texEndX = texStartX + (1.0f / 16.0f);
                    }
                }
                sYstart += 1.0f / 16.0f;
                sYend = sYstart + (1.0f / 16.0f);
            }

            if (windowTilesTall2 > 0)
            {
                // Filler rows below the map: windowTilesTall2 plus two rows, each across the full
                // window width.
                for (y = windowTilesTall; y < (windowTilesTall2 + windowTilesTall + 2); y++)
                {
                    offSetY = (float)(y * fHEIGHT);

                    // Reset to left side
                    sX = xOffset / iHEIGHT;
                    sX = sX * (1.0f / 16.0f);

                    float texStartX = sX;
                    float texEndX = (1.0f / 16.0f) + sX;

                    if (scrollXOrg == (Int64)0)
                    {
                        xstart = (int)(-(m_scrollX + 63) / iWIDTH);
                    }
                    else
                    {
                        xstart = 0;
                    }
                    for (x = xstart; x < (int)(windowWidth / (float)iWIDTH) + 2; x++)
                    {
                        offSetX = x * (float)iWIDTH;

                        m_vertexData[z].Position.X = (float)(fWIDTH + offSetX);
                        m_vertexData[z].Position.Y = (float)(offSetY);
                        m_vertexData[z].TextureCoordinate.X = texEndX;
                        m_vertexData[z].TextureCoordinate.Y = sYstart;
                        z++;

                        m_vertexData[z].Position.X = (float)(fWIDTH + offSetX);
                        m_vertexData[z].Position.Y = (float)(fHEIGHT + offSetY);
                        m_vertexData[z].TextureCoordinate.X = texEndX;
                        m_vertexData[z].TextureCoordinate.Y = sYend;
                        z++;

                        m_vertexData[z].Position.X = (float)(offSetX);
                        m_vertexData[z].Position.Y = (float)(offSetY);
                        m_vertexData[z].TextureCoordinate.X = texStartX;
                        m_vertexData[z].TextureCoordinate.Y = sYstart;
                        z++;

                        m_vertexData[z].Position.X = (float)(offSetX);
                        m_vertexData[z].Position.Y = (float)(fHEIGHT + offSetY);
                        m_vertexData[z].TextureCoordinate.X = texStartX;
                        m_vertexData[z].TextureCoordinate.Y = sYend;
                        z++;

                        m_TexType[zstart++] = (byte)4;

                        texStartX += (1.0f / 16.0f);
                        texEndX = (1.0f / 16.0f) + texStartX;
                    }
                     sYstart += 1.0f / 16.0f;
                     sYend = sYstart + (1.0f / 16.0f);
                }
            }

            // Each slot is four vertices, so p equals the number of m_TexType entries written this
            // frame.
            p = z / 4;


            // Rebinds the wrap sampler and blend state, which the strip texture coordinates past 1
            // depend on.
            m_texture[0].GraphicsDevice.SamplerStates[0] = m_SamplerStateWrap;
            m_texture[0].GraphicsDevice.BlendState = m_BlendStateNPAlpha;
            // Set the vertex buffer

            vertexBuffer.SetData<VertexPositionTexture>(m_vertexData);
            // The whole array was uploaded just above, stale slots past p included; only the first
            // p slots are drawn.
            m_TilGraphicsDevice.SetVertexBuffer(vertexBuffer);
            z = 0;
            // The projection starts at startChangeX and startChangeY, so the pixel remainder
            // shifts the whole grid; the larger Y is passed as bottom, so Y grows downward on
            // screen.
            m_basicEffect.Projection = Matrix.CreateOrthographicOffCenter(startChangeX, (int)windowWidth + startChangeX,
                    (int)windowHeight + startChangeY, startChangeY, 0, 100);
            m_basicEffect.Texture = m_texture[0];

            // Draw all cached vertices to screen

            m_basicEffect.CurrentTechnique.Passes[0].Apply();
            
            // Draws one strip per slot from vertex 4 * x: two triangles for full quads, one for
            // half tiles. The pass is applied once before the loop, so all slots share the same
            // effect state.
            for (x = 0; x < p; x++)
            {
                if ((m_TexType[x] & 0x70) == 0x00)
                {
                    m_TilGraphicsDevice.DrawPrimitives(PrimitiveType.TriangleStrip, z, 2);
                }
                else
                {
                    m_TilGraphicsDevice.DrawPrimitives(PrimitiveType.TriangleStrip, z, 1);
                }
                z += 4;
            }
            // Set only after a full draw; the early returns above leave it unchanged.
            m_gphDspFlag |= FLG_GPH.DSP_TILES;

            
        }
        #endregion


        #region CONTRATS
        /// <summary>
        /// The CLASS_GPH contract properties map onto the til fields; Z and rotation pass through
        /// the scaled m_tilZ and m_tilRotation accessors.
        /// </summary>
        public override bool m_gphCameraOn { get { return (m_tilCameraOn); } set { m_tilCameraOn = value; } }
        public override SHADER_TYPE m_gphShaderType { get { return (m_tilShaderType); } set { m_tilShaderType = value; } }
        public override float m_gphX { get { return (m_tilX); } set { m_tilX = value; } }
        public override float m_gphY { get { return (m_tilY); } set { m_tilY = value; } }
        public override float m_gphZ { get { return (m_tilZ); } set { m_tilZ = value; } }
        public override float m_gphScaleX { get { return (m_tilScaleX); } set { m_tilScaleX = value; } }
        public override float m_gphScaleY { get { return (m_tilScaleY); } set { m_tilScaleY = value; } }
        public override float m_gphRotation { get { return (m_tilRotation); } set { m_tilRotation = value; } }
        public override FLG_GPH m_gphFlg { get { return (m_tilFlg); } set { m_tilFlg = value; } }
        public override Color m_gphRGBA { get { return(m_tilRGBA); } set { m_tilRGBA = value; } }
        public override UInt32 m_gphRGBAHexa { get { return (m_tilRGBAHexa); } set { m_tilRGBAHexa = value; } }
        public override Int16 m_gphFrmCur { get { return (m_tilFrmCur); } set { m_tilFrmCur = value; } }
        public override Int16 m_gphFrmNb { get { return (m_tilFrmNb); } set { m_tilFrmNb = value; } }
        public override float m_gphVectX { get { return (m_tilVectX); } set { m_tilVectX = value; } }
        public override float m_gphVectY { get { return (m_tilVectY); } set { m_tilVectY = value; } }
        public override float m_gphSpeed { get { return (m_tilSpeed); } set { m_tilSpeed = value; } }
        /// <summary>
        /// Builds the copy through the copy constructor, which passes the source to CLASS_GPH and
        /// sets no tile fields itself, so the clone has no map data loaded.
        /// </summary>
        public override CLASS_GPH Ark_GphClone()
        {
            return (new CLASS_TILES(this));
        }
        public override void Ark_GphCopyFrom(CLASS_GPH _graphSrc)
        {

        }
        public override void Ark_GphSetAdditive(bool _additive)
        {

        }
        /// <summary>
        /// Forwards to Ark_TilDisplayToZSort, which queues this map for sorted display.
        /// </summary>
        public override void Ark_GphDisplayToZSort()
        {
            Ark_TilDisplayToZSort();
        }
        /// <summary>
        /// Forwards to Ark_TilDisplay with the same elapsed time.
        /// </summary>
        public override void Ark_GphDisplay(float _elapsed)
        {
            Ark_TilDisplay(_elapsed);
        }
        #endregion
    }
}
