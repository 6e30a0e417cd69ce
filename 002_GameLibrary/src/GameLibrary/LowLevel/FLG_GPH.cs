 
namespace GameLibrary.LowLevel
{
    // FLAGS APPLICABLE SUR LES GRAPHES
    public enum FLG_GPH : uint
    {
        VISIBLE =   0x00000001,  // Mise en visible de l'objet
        FLIPH =     0x00000002,  // Miroir horizontal de la texture
        FLIPV =     0x00000004,  // Miroir vertical de la texture
        DISTORTER = 0x00000008,  // Destorsion de la texture
        AUTOPLAY =  0x00000010,  // Autoplay de l'animation contenu sur un sprite
        AUTOEFFECT = 0x00000020, // Autoeffect du sprite
        CLAMP =     0x00000040, // flag pour bloquer sur une frame sur le ping pong au lieu de la faire boucler 
        ANM_PONG =  0x00000080,  // flag pour bloquer sur une frame sur le ping pong au lieu de la faire boucler 
        DXT =       0x00000100,  // flag pour texture DXT (mode haute resolution comprimé)
        ONESHOT =   0x00000200,  // animation played once (nothing reads it yet)
        CENTERED =  0x00000400,  // graph drawn centred on its position (nothing reads it yet)
        /// <summary>
        /// Lies above the TEX_MASK bits, so the wrap mode and the additive flag never overlap.
        /// </summary>
        ADDITIVE =  0x00040000,
        NP_ALPHA =  0x00080000,  // flag pour texture NP_ALPHA
        TEX_MASK  = 0x00030000,  // flag pour wrapper le mode de la texture
        /// <summary>
        /// Zero, so clamp means neither wrap bit is set; test with (flags &amp; TEX_MASK) ==
        /// TEX_CLAMP.
        /// </summary>
        TEX_CLAMP = 0x00000000,  // flag pour wrapper le mode de la texture
        TEX_REPEAT = 0x00010000, // flag pour wrapper le mode de la texture
        TEX_MIRROR = 0x00020000, // flag pour wrapper le mode de la texture
        /// <summary>
        /// Upper 16 bits are the display-time flags; they include the wrap mode, ADDITIVE,
        /// DSP_TILES and DSP_FIRST.
        /// </summary>
        DSP_MASK =  0xFFFF0000,   // flag pour wrapper le mask des flags dynamique en display
        DSP_TILES  = 0x40000000, // flag pour indiquer que le mode display de la texture en stretch (setté automatiquement)
        DSP_FIRST = 0x80000000, // flag dynamique pour indiquer si le display s'est fait avec begin (devient 0 en fin de frame)
    }
}
