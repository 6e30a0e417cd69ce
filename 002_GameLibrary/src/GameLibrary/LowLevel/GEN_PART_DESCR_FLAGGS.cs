 
namespace GameLibrary.LowLevel
{
    public enum FLGGS_GEN
    {
        /// <summary>
        /// Bit 0x1000, like ALL, which covers every low bit.
        /// </summary>
        FREQ = 0x1000,  // flag pour mettre la frequence a 0 en hold
        ALL = 0xFFFF,  // flag pour mettre la flaggs a Zero (0) en hold
    }

    public enum FLGGS_PART
    {
        SPEED = 0x0001, // flag de vitesse
        SCALE = 0x0002,  // flag pour faire que la particule scale 
        FADE = 0x0004,  // flag pour faire que la particule disparaisse au bout de son temps de vie 
        // total sans fondre
        ANIM = 0x0008,  // flag pour faire que la particule ait plusieurs frame et effectue un anim
        ROTATE = 0x0010,  // flag pour faire que la particule tourne sur elle meme
        ROTAXE = 0x0020,  // flag pour faire que la particule reste a l'horizontale ( axe X )
        VARIATION = 0x0040, // flag pour ajouter un facteur aleatoire ( boost + vitesse ... )
        GRAVITY = 0x0080,  // flag pour ajouter l'effet de la gravite
        CYCLE = 0x0100,     // flag pour rendre possible le cycle d'anim ou l'accumulation 
        LIFE = 0x0200,  // flag pour etre dans le cas ou la particule ne doit survire qu'un certain 
        // temps puis disparaitre
        INTER = 0x0400,
    }
}
