namespace GameLibrary.LowLevel
{
    public static class ENUM_TILE_DESCR
    {
        //Description de la tile 
        //       | 7  | 6    | 5    | 4    | 3    | 2    | 1    | 0    |
        //-------+----+----------------------------+---------------------
        //       |    | XXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXX|
        ///bit 0 | 1  | 1    |      |      |      |      |      |      | random mis arbitrairement pour lacunes dans .map (index 0 = vide)
        ///bit 1 | 1  | 2    |      |      |      |      |      |      |  random mis arbitrairement
        ///bit 2 | 1  | 3    |      |      |      |      |      |      | 
        ///bit 3 | 1  | 4    |      |      |      |      |      |      |
        ///bit 4 | 1  | 32   |      |      |      |      |      |      | random mis arbitrairement (5 = Tile avec bordure)
        ///bit 5 | 1  | npc  |      |      |      |      |      |      |  random mis arbitrairement
        ///bit 6 | 0  | 0    |      |      |      |      |      |      |
        ///bit 7 | 0  | 0    |      |      |      |      |      |      |
        //       +----+----------------------------+---------------------
        //       | 7  | 6    | 5    | 4    | 3    | 2    | 1    | 0    |
        //       |    | XXXXXX| XXXXXXXXXXXXXXXXX|     |     |         | 
        ///bit 0 |    |      |      | 0    | 1    | 2    | 0    | 0    | orientation
        ///bit 1 |    |      |      | 0    | 2    | 4    | 0    | 0    | orientation
        ///bit 2 |    |      |      | 0    | 4    | 8    | 0    | 0    | orientation
        ///bit 3 |    |      |      | 0    | 8    | 16   | 0    | 0    | orientation
        ///bit 4 |    |      |      | 0    | 16   | 32   | 0    | 0    | forme triangle down
        ///bit 5 |    |      |      | 0    | 32   | 64   | 0    | 0    | forme triangle up
        ///bit 6 |    |      |      | 0    | 0    | 128  | 0    | 0    | 
        ///bit 7 |    |      |      | 0    | 0    | 128  | 0    | 0    | test collision (reserve)
        //       +----+----------------------------+---------------------
        //       | 7  | 6    | 5    | 4    | 3    | 2    | 1    | 0    |
        //       |    | XXXXXX|  XXXXXXXXXXXXXXXXXXX|      |        |
        ///bit 0 |    |      |      |      |      |      | 0    | 0    | type de tile, si triangle : 
        ///bit 1 |    |      |      |      |      |      | 1    | 0    | +triangle droit halfpipe
        ///bit 2 |    |      |      |      |      |      | 0    | 1    | +triangle droit tube
        ///bit 3 |    |      |      |      |      |      | 1    | 1    | +triangle sac
        //       +----+----------------------------+---------------------
        //       | 7  | 6    | 5    | 4    | 3    | 2    | 1    | 0    |
        //       |    | XXXXXX| XXXXXXXXXXXXXXXXXXX|                  |
        ///bit 0 |    |      |      | 0    | 1    | 2    | 0    | bit de check collision
        ///bit 1 |    |      |      | 0    | 2    | 4    | 0    | bit de check collision
        ///bit 2 |    |      |      | 0    | 4    | 8    | 0    | bit de check collision
        ///bit 3 |    |      |      | 0    | 8    | 16   | 0    | bit de check collision
        ///bit 4 |    |      |      | 0    | 16   | 32   | 0    | bit de check collision
        ///bit 5 |    |      |      | 0    | 32   | 64   | 0    | bit de check collision
        ///bit 6 |    |      |      | 0    | 0    | 128  | 0    | bit de check collision
        ///bit 7 |    |      |      | 0    | 0    | 128  | 0    | bit de check collision
        //       +----+------------------------------+-------------------
         
        public const byte EMPTY = 0;            //Description de l'element vide de la grille 
        /// <summary>
        /// Tile kind values must fit in MASK_TYPE; 7 has no name here.
        /// </summary>
        public const byte SAND = 1;             //Description de la grille en sable
        public const byte CLAY = 2;             //Description de la grille en argile
        public const byte LAVA = 3;             //Description de la grille en lave 
        public const byte UNBRK = 4;            //Description de la grille de tête mineuse
        public const byte TILE_W_BORDER_NB = 5; //Description de la grille d'abord
        public const byte NPC = 6;              //Description de la grille d'à l'air pak
        public const byte BOOST_R = 8;          //Description de la grille flèche droite
        public const byte BOOST_D = 9;          //Description de la grille flèche bas
        public const byte BOOST_U = 10;          //Description de la grille flèche haut
        public const byte BOOST_L = 11;          //Description de la grille flèche gauche
        public const byte BOOST_UR = 12;          //Description de la grille flèche haut droite
        public const byte BOOST_DR = 13;           //Description de la grille flèche bas droite
        public const byte BOOST_DL = 14;           //Description de la grille flèche bas gauche
        public const byte BOOST_UL = 15;           //Description de la grille flèche haut gauche

        /// <summary>
        /// Low 4 bits hold the tile kind (0 to 15); mask with this before comparing to the
        /// constants above.
        /// </summary>
        public const byte MASK_TYPE = 15;               //Description du mask des types de tile (4 bits)

        /// <summary>
        /// Bits 4 to 6 hold the triangle shape; compare (value &amp; MASK_TRIANGLE) against these.
        /// Their sum, 112, is the mask.
        /// </summary>
        public const byte QUAD = 0;             //Description de l'orientation des bords non peints pour tile (pas un triangle) 
        public const byte TRIANGLE_UR = 16;     //Description de l'orientation des bords non peints pour le triangle UR
        public const byte TRIANGLE_DR = 32;     //Description de l'orientation des bords non peints pour le triangle DR
        /// <summary>
        /// 48 is 16 | 32, so testing a single bit with &amp; would also match UR and DR; compare
        /// the masked value instead.
        /// </summary>
        public const byte TRIANGLE_DL = 48;     //Description de l'orientation des bords non peints pour le triangle DL
        public const byte TRIANGLE_UL = 64;     //Description de l'orientation des bords non peints pour le triangle UL
        public const byte MASK_TRIANGLE = 112;          //Description du mask des types d'angle 

        /// <summary>
        /// Top bit, kept apart from the type and triangle masks, so it can be set on any tile kind
        /// and shape.
        /// </summary>
        public const byte IMPASSABLE = 128;      //Description du test en fonction des checks de collision pour chaque bord que les que la tile ne possède pas (3 bits)

    }
}
