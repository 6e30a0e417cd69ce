namespace GameLibrary.LowLevel
{
    /// <summary>
    /// One bit per input in an entry of CLASS_GAMEPAD's input sequence buffer; the entries of
    /// m_gpadCombinations are ORs of these bits.
    /// </summary>
    public enum FLG_PAD
    {
        J1_UP =                     0x00000001,
        J1_DOWN =                   0x00000002,
        J1_LEFT =                   0x00000004,
        J1_RIGHT =                  0x00000008,
        J1_RIGHT_STICK_NEGATIVE_Y = 0x00000010,
        J1_RIGHT_STICK_POSITIVE_Y = 0x00000020,
        J1_RIGHT_STICK_NEGATIVE_X = 0x00000040,
        J1_RIGHT_STICK_POSITIVE_X = 0x00000080,
        J1_LB =                     0x00000100,
        J1_RB =                     0x00000200,
        J1_LT =                     0x00000400,
        J1_RT =                     0x00000800,
        J1_BACK =                   0x00001000,
        J1_LS =                     0x00002000,
        J1_X =                      0x00004000,
        J1_B =                      0x00008000,
        J1_RS =                     0x00010000,
        J1_A =                      0x00040000,
    }
}
