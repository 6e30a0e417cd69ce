using System.Collections.Generic;

namespace GameLibrary.LowLevel
{
    /// <summary>
    /// Content of a sprite archive: parallel lists of cleaned sprite names and their sprites.
    /// Loading one through CLASS_CONTENTMANAGER registers every sprite under its name.
    /// </summary>
    public struct BIG_FILE
    {
        public List<string> m_names;
        public List<CLASS_SPR_LOAD> m_sprites;

        /// <summary>
        /// A new archive with both lists created and empty, each time it is read.
        /// </summary>
        public static BIG_FILE Default
        {
            get
            {
                BIG_FILE bigfile;
                bigfile.m_names = new List<string>();
                bigfile.m_sprites = new List<CLASS_SPR_LOAD>();
                return bigfile;
            }
        }
    }

    /// <summary>
    /// Same shape as BIG_FILE, read from a packed file of raw images by BigFileBrutContentReader.
    /// </summary>
    public struct BIG_FILE_BRUT
    {
        public List<string> m_names;
        public List<CLASS_SPR_LOAD> m_sprites;

        public static BIG_FILE_BRUT Default
        {
            get
            {
                BIG_FILE_BRUT bigfile;
                bigfile.m_names = new List<string>();
                bigfile.m_sprites = new List<CLASS_SPR_LOAD>();
                return bigfile;
            }
        }
    }
}
