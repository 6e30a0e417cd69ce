namespace HELLYEAH_Shared
{
	/// <summary>
	/// Shared constants. UNAVAILABLE_16 / UNAVAILABLE_32 mark "no index / not set" in 16 and 32 bits
	/// (fields such as m_genTimeActif and m_genCloneIdx default to -1); DZERO is the float zero that
	/// timers and speeds are compared with.
	/// </summary>
	public static class HY_CONST
	{
		public const short	UNAVAILABLE_16	= -1;
		public const int	UNAVAILABLE_32	= -1;
		public const float	DZERO			= 0.0f;
	}
}
