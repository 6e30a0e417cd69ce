 
namespace GameLibrary.LowLevel
{
    // Enumeration des differents flags que peut prendre un generateur
    public enum FLG_GEN
    {
        SEQPONG = 0x000001,  // Flaag pour avoir un cycle de frame en pong 
        NOVARIANCE = 0x000002, // flag pour que les particules commencent leur ondulation sans phase aleatoire
        /// <summary>
        /// 0x8000000 is bit 27, above the bits used by the other flags listed before it.
        /// </summary>
        HOLD = 0x8000000,   // Flaag pour maintenir un effet generateur visuel pour l'emission de particule meme quand le generateur est mort
        ACTIVE = 0x000004,  // Flaaf pour mettre le generateur en status actif
        TOKILL = 0x000008,  // Flaag qui met en attente le generateur pour sa destruction
        GENREF = 0x000010, // flag pour faire que le generateur prenne les coordonnées du generateur precedent
        ETERNAL = 0x000020, // flag pour des particules sans fin de vie (elles ne vieillissent pas)
        ONEILLTHG = 0x000040, // flag pour des trajectoires polaires autour du generateur (rayon, angle)
        NOTIME = 0x000080,  // flag pour pouvoir avoir un generateur sans temps de vie 
        NOCOUNT = 0x000100, // flag pour pouvoir avoir un generateur sans temps de count 
        REBOUND = 0x000400, // flag pour inverser la course de chaque particule en cas de collision latérale 
        ORIENT = 0x000800,  // flag pour orienter les particules en fonction de l'angle de lancer 
        ORIENTSTART = 0x001000, // flag pour orienter les particules en fonction de l'angle de lancer a la creation seulement 
        /// <summary>
        /// Covers COL_HOTS, COL_QUAD and COL_BBOX together.
        /// </summary>
        COLLIDE = 0x00E000, // si renseigné le flag donnera le mask de collision a donner à chaque particule
        COL_HOTS = 0x002000,  // flag de collision boule
        COL_QUAD = 0x004000,  // flag de collision mur
        /// <summary>
        /// Covers only COL_HOTS and COL_QUAD, not COL_BBOX.
        /// </summary>
        COL_MASK = 0x006000,  // flag de mask de collision
        COL_BBOX = 0x008000,  // flag de collision circulaire
        AUTOKILLTARGET = 0x100000, //tue l'operateur qui l'utilise quand il a trouve sa cible
        FIRSTUSE = 0x200000, //sert pour savoir si le premier operateur du gen doit estimer que son utilisation sera la premiere ou pas 
        SEQSENS = 0x400000, // flag pour que l'écoulent de l'ordre dans la séquence reste en direct
        ADDITIVE = 0x800000, // flag pour générer des particules en mode additif
        ROTAXE = 0x1000000, // flag pour realiser une rotation indépendante a chaque sprite du multisprite
        RECONCE = 0x2000000, // flag pour recolorier a chaque cycle d'apparition de la particule, comme un cycle color
        RNDTRAJ = 0x4000000, // flag pour faire des composition de trjectoire en dehors des sinus
        HOLD_GEN = 0x10000000,
        HOLD_BOUL = 0x20000000,
        INVISIBLE = 0x40000000,
        /// <summary>
        /// Four bits, 0xF0000, hold a homing value compared as a number, not as separate flags:
        /// HOMI_T is 1, HOMI_3 is 4.
        /// </summary>
        HOMING = 0xF0000, // flag pour indiquer une zone de reservation pour le homing
        HOMI_T = 0x010000, //=1
        HOMI_3 = 0x040000, //=4
        /// <summary>
        /// 5 is 4 | 1, so HOMI_4 shares bits with HOMI_T and HOMI_3; mask with HOMING and compare,
        /// never test single bits.
        /// </summary>
        HOMI_4 = 0x050000, //=5
        HOMI_5 = 0x060000, //=6
    }
    // Enumeration des differents flags que peut prendre un generateur
    public enum FLG_GEN2
    {
        /// <summary>
        /// Zero, so it can only be checked by masking with MSK2PART_TILE and comparing the result
        /// to zero.
        /// </summary>
        FLG2PART_NOCOLTILE = 0x00000, // flag vide, pas de collision avec les tiles
        FLG2PART_REBTILE = 0x00001,  // Flag pour rebond quand colle la tile
        FLG2PART_DEADTILE = 0x00002,  // flag pour suppression de la part quand colle la tile
        /// <summary>
        /// The mask is 7 and so also covers bit 0x4, which has no named flag here.
        /// </summary>
        MSK2PART_TILE = 0x00007,  // flag pour mettre en masque pour tous les evenements collision tile
        FLG2PART_SCROLLSCREEN = 0x00080, // flag pour rester collé a l'ecran
        FLG2PART_SCALESCREEN = 0x00008, // flag pour que soit en scale screen en x et y 
        FLG2PART_KILLGEN = 0x00010, //kill le generateur qui a creer le boulet quand il meurt
        FLG2PART_KILLGENBOUL = 0x00020, //kill les boulet du generateur quand il doit mourir
        FLG2PART_KILLBOUL = 0x00040, //kill tout les boulet 
        FLG2PART_CAMERA = 0x00100, //Met le camera pour les sprites
        /// <summary>
        /// Covers SHADERGLOBAL and SHADERDISTO; mask with this before picking the shader list.
        /// </summary>
        MSK2PART_SHADER = 0x00600, //mask du shader flag
        FLG2PART_SHADERGLOBAL = 0x00200, // flag pour placer les boulets dans la pile des effet globaux
        FLG2PART_SHADERDISTO = 0x00400, // flag pour placer les boulets dans la pile des effet de distortion
        FLG2PART_INSCREEN = 0x00800, // flag pour tester la sortie des limites ecran de chaque boulet
        
    }
}
