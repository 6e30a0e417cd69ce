/*
 * Content readers that rebuild sprite bundles and sound lists from content streams. Each bundle
 * entry holds a node size, a name, a count of textures, the textures themselves, and a block of
 * sprite info bytes that ReadInfos decodes with the graphics device. When m_bigfileSelect is true,
 * only entries whose name contains a name queued through AddFileToLoad are built, and the rest are
 * skipped byte by byte. Initialize must run before AddFileToLoad, ResetSelectList or
 * CleanFileToLoad, because those methods use the static list it creates.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace GameLibrary.LowLevel
{
    public class BigFileContentReader : ContentTypeReader<BIG_FILE>
    {
        static byte[] imageData4;

        public static void Initialize()
        {
            m_bigfileSprites = new List<string>();
        }

        public static void ResetSelectList()
        {
            m_bigfileSprites.Clear();
        }

        /// <summary>
        /// Cleans the path the same way entry names are cleaned, so the substring test in
        /// ReadSelect compares like with like; a name already queued is ignored.
        /// </summary>
        public static void AddFileToLoad(string _file)
        {
            _file = CLASS_CONTENTMANAGER.GetCleanPath(_file);

            if (m_bigfileSprites.Contains(_file))
                return;

            m_bigfileSprites.Add(_file);
        }

        /// <summary>
        /// Drops queued names that are already keys of _fileList. After RemoveAt, the later items
        /// shift down by one, so i-- keeps the next item from being skipped: with [a, b] and both
        /// present, a is removed at i=0, i returns to 0, and b is removed there.
        /// </summary>
        public static void CleanFileToLoad(Dictionary<string, object> _fileList)
        {
            for (int i = 0; i < m_bigfileSprites.Count; i++)
            {
                if (_fileList.ContainsKey(m_bigfileSprites[i]))
                {
                    m_bigfileSprites.RemoveAt(i);
                    i--;
                }
            }
        }

        /// <summary>
        /// The static flag, not the caller, chooses between full and selective loading;
        /// _existingInstance is not used.
        /// </summary>
        protected override BIG_FILE Read(ContentReader _input, BIG_FILE _existingInstance)
        {
            if (m_bigfileSelect)
            {
                return ReadSelect(_input);
            }
            
            return ReadAll(_input);
        }
       
        protected BIG_FILE ReadAll(ContentReader _input)
        {
            // ReadInfos needs the device, so it is fetched once per bundle from the content
            // manager's services.
            GraphicsDevice device = ((IGraphicsDeviceService)_input.ContentManager.ServiceProvider.GetService(typeof(IGraphicsDeviceService))).GraphicsDevice;

            BIG_FILE bigfile = BIG_FILE.Default;

            // The entry count comes first; every field after it must be read in the same order the
            // bundle was written.
            int flen = _input.ReadInt32();
            for (int i = 0; i < flen; i++)
            {
                // Read node size
                int nodeSize = _input.ReadInt32();

                // Read file name
                bigfile.m_names.Add(CLASS_CONTENTMANAGER.GetCleanPath(_input.ReadString()));

                // Read Number of Texture image
                CLASS_SPR_LOAD sprite = new CLASS_SPR_LOAD( _input.ReadInt32());

                // Load textures
                for (int t = 0; t < sprite.m_textures.Length; t++)
                {
                    // Each texture is read as a nested content object, as many as the count passed
                    // to the constructor.
                    sprite.m_textures[t] = _input.ReadObject<Texture2D>();
                }

                sprite.m_sprBigFile = true;

                // Read Sprite infos size
                int spriteInfosSize = _input.ReadInt32();
                // The info block is read raw at its stated length, so the stream stays aligned for
                // the next entry.
                byte[] readedFile = _input.ReadBytes(spriteInfosSize);

                // Convert infos
                sprite.ReadInfos(readedFile, device);

                // Add to the bigfile structure
                bigfile.m_sprites.Add(sprite);
            }

            return bigfile;
        }

        /// <summary>
        /// Cleaned names to load in selective mode; null until Initialize runs.
        /// </summary>
        internal static List<string> m_bigfileSprites;
        /// <summary>
        /// When true, Read uses ReadSelect instead of ReadAll.
        /// </summary>
        static public bool m_bigfileSelect=false;

        protected BIG_FILE ReadSelect(ContentReader _input)
        {
            GraphicsDevice device = ((IGraphicsDeviceService)_input.ContentManager.ServiceProvider.GetService(typeof(IGraphicsDeviceService))).GraphicsDevice;

            BIG_FILE bigfile = BIG_FILE.Default;

            int flen = _input.ReadInt32();
            for (int i = 0; i < flen; i++)
            {
                // Read node size
                int nodeSize = _input.ReadInt32();

                // Read file name
                string fname = CLASS_CONTENTMANAGER.GetCleanPath(_input.ReadString());

                bool load = false;
                // Substring match: a queued name selects every entry whose name contains it, and
                // break stops after the first hit, so an entry is loaded only once.
                for (int j = 0; j < m_bigfileSprites.Count; j++)
                {
                    if (fname.Contains(m_bigfileSprites[j]))
                    {
                        load = true;
                        break;
                    }
                }

                if (load)
                {
                    // Names are added only for loaded entries, so m_names and m_sprites stay
                    // aligned by index.
                    bigfile.m_names.Add(fname);

                    // Read Number of Texture image
                    CLASS_SPR_LOAD sprite = new CLASS_SPR_LOAD(_input.ReadInt32());

                    // Load textures
                    for (int t = 0; t < sprite.m_textures.Length; t++)
                    {
                        sprite.m_textures[t] = _input.ReadObject<Texture2D>();
                    }

                    sprite.m_sprBigFile = true;

                    // Read Sprite infos size
                    int spriteInfosSize = _input.ReadInt32();
                    byte[] readedFile = _input.ReadBytes(spriteInfosSize);

                    // Convert infos
                    sprite.ReadInfos(readedFile, device);

                    // Add to the bigfile structure
                    bigfile.m_sprites.Add(sprite);
                }
                else
                {
                    // Skip all data about this sprite 
                    int read = 0;
                    // The skip treats nodeSize as the byte count that follows the name.
                    int offset = 0;
                    byte[] bufferReadory = new byte[nodeSize];

                    do
                    {
                        // Read may return fewer bytes than asked, so the loop keeps going. Once
                        // offset reaches nodeSize, the count asked for is 0, Read returns 0, and
                        // the loop ends; it also ends if the stream runs out.
                        read = _input.Read(bufferReadory, offset, nodeSize - offset);
                        offset += read;
                    }
                    while (read > 0);
                }
            }

            return bigfile;
        }
    }
    /// <summary>
    /// Reads a count, then that many pairs of sound name and spatialized flag, into two lists that
    /// stay aligned by index.
    /// </summary>
    public class SoundsContentReader : ContentTypeReader<SOUNDS_LOAD>
    {
        protected override SOUNDS_LOAD Read(ContentReader _input, SOUNDS_LOAD _existingInstance)
        {
            SOUNDS_LOAD snds;

            int c = _input.ReadInt32();

            snds.m_strings = new List<string>(c);
            snds.m_soundsSpacialized = new List<bool>(c);
            for (int i = 0; i < c; i++)
            { 
                snds.m_strings.Add(_input.ReadString());
                snds.m_soundsSpacialized.Add(_input.ReadBoolean());
            }
            return snds;
        }
    }
}
