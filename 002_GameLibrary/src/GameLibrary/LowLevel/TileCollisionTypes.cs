using GameLibrary.Helper;

namespace GameLibrary.LowLevel
{
    /// <summary>
    /// Controls the collision detection and response behavior of a tile.
    /// </summary>
    public enum TileCollision
    {
        /// <summary>
        /// A passable tile is one which does not hinder player motion at all.
        /// </summary>
        Passable = 0,

        /// <summary>
        /// An impassable tile is one which does not allow the player to move through
        /// it at all. It is completely solid.
        /// </summary>
        Impassable = 1,

        /// <summary>
        /// other collision values are definied here
        /// </summary>
        PassableOneHit = 2,
        /// <summary>
        /// Same value as PassableOneHit, so the two names cannot be told apart at run time.
        /// </summary>
        PassableTwoHits = 2,

    }

    /// <summary>
    /// Ranks 0 to 4 equal their integer value, so they can be compared numerically.
    /// </summary>
    public enum TileDrillPrerequisite
    {
        RANK_0 = 0,
        RANK_1 = 1,
        RANK_2 = 2,
        RANK_3 = 3,
        RANK_4 = 4

    }
    /// <summary>
    /// Lists tile (8 pixels X 8 pixels) type. Concat with tile variation gives back a final tile (32 pixels X 32 pixels).
    /// </summary>
    public enum TileType
    {
        AUCUN = 0,

        CLAYA = 1,

        CLAYA_1 = 2,
        CLAYA_2 = 3,
        CLAYA_3 = 4,
        CLAYA_4 = 5,
        CLAYA_5 = 6,
        CLAYA_6 = 7,
        CLAYA_7 = 8,
        CLAYA_8 = 9,
        CLAYA_9 = 10,



        CLAYB = 11,

        CLAYB_1 = 12,
        CLAYB_2 = 13,
        CLAYB_3 = 14,
        CLAYB_4 = 15,
        CLAYB_5 = 16,
        CLAYB_6 = 17,
        CLAYB_7 = 18,
        CLAYB_8 = 19,
        CLAYB_9 = 20,


        SAND = 21,
        SAND_UL = 22,
        SAND_UR = 23,
        SAND_DL = 24,
        SAND_DR = 25,

        BOOST_UP = 26,
        BOOST_DOWN = 27,
        BOOST_LEFT = 28,
        BOOST_RIGHT = 29,
        BOOST_UPLEFT = 30,
        BOOST_UPRIGHT = 31,
        BOOST_DOWNLEFT = 32,
        BOOST_DOWNRIGHT = 33,
        HARDA = 34,
        HARDA1 = 35,
        HARDA2 = 36,
        HARDA3 = 37,
        HARDB = 38,
        HARDB1 = 39,
        HARDB2 = 40,
        HARDB3 = 41,
        UNBRK = 42,
        UNBRK_UL = 43,
        UNBRK_UR = 44,
        UNBRK_DL = 45,
        UNBRK_DR = 46,

        NPC = 47,
        NPC_UL = 48,
        NPC_UR = 49,
        NPC_DL = 50,
        NPC_DR = 51,

        BREAKABLE_TWO_HIT = 52,
        FALLING_ROCK = 53,
        FALLING_ROCK1 = 54,
        GARAGE = 55,
        SHOP = 56,

        BUMPER = 57,

        /// <summary>
        /// Count of tile types; the values below are sizes, not tile ids, and overlap the ids above
        /// them.
        /// </summary>
        NB = 58,

        /// <summary>
        /// CLAY_NB is 10, the same value as CLAYA_9; parsing or printing by value may return either
        /// name.
        /// </summary>
        CLAY_NB = 10,
        HARD_NB = 4,
        FALLING_ROCK_NB = 2,
        NON_DECORATED_NB = 5,

        NB_LAYERS = 1,

    };

    /// <summary>
    /// Lists possible triangle facing.
    /// </summary>
    public enum TriangleFacing
    {
        /// <summary>
        /// NONE is 0, so a default value means no triangle.
        /// </summary>
        NONE = 0,
        UP_LEFT = 1,
        UP_RIGHT = 2,
        DOWN_LEFT = 3,
        DOWN_RIGHT = 4
    };
}
