namespace GameLibrary.LowLevel
{
    // Types des generateurs de particules (champ Type du generateur dans le .wiipart)
    public enum PARTICULE_TYPE
    {
        /// <summary>
        /// One bit per type: a world object ORs the types it reacts to into one collision mask,
        /// and CLASS_GEN tests m_genType against that mask. A value the file holds that is not
        /// listed here is read as PARTICULE_TYPE_DEFAULT.
        /// </summary>
        PARTICULE_TYPE_DEFAULT =        0x0001, // default (menus, decor): in no collision mask
        PARTICULE_TYPE_SHOT_HOST_GND =  0x0002, // hits
        PARTICULE_TYPE_SHOT_HOST_AIR =  0x0004, // hits; the particle goes on through actors
        PARTICULE_TYPE_WO_TO_WO =       0x0008, // between world objects
        PARTICULE_TYPE_AI_BOMB =        0x0010, // slows; kept unless the target eats it
        PARTICULE_TYPE_GROUND_MONSTER = 0x0020, // hits (the player always for 1)
        PARTICULE_TYPE_BULLET_BLEND =   0x0040, // hits, with the player-hit sound
        PARTICULE_TYPE_LIFE =           0x0080, // collected (life, gems)
        PARTICULE_TYPE_FLOOR_ATTACK =   0x0100, // hits
        PARTICULE_TYPE_LASER_RED =      0x0200, // hits and starts the hit particle
        PARTICULE_TYPE_LASER_BLUE =     0x0400, // hits
        PARTICULE_TYPE_LASER_SLOW =     0x0800, // slows
        PARTICULE_TYPE_DEADLY =         0x1000, // takes the whole life
        /// <summary>
        /// 13 is not a single bit: it is the font generator id (TYPE_GEN.FONT), which gets no
        /// particle pool and so never collides.
        /// </summary>
        PARTICULE_TYPE_FONT =           13,
    }
}
