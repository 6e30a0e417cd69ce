 
namespace GameLibrary.LowLevel
{
	// Enumeration des events pouvant generer un rebond
    public enum EVENT_CB_GEN
	{
		CREATE,
		DEAD_TIME,
		DEAD_ZONE,
		REBOUND,
		RECURSIF,
		COLLIDE,
		TILEREBOUND,
		TILEDEAD,
		GENACTIVE,
		GENDEAD_TIME,
		GENCREATE_BOUL,
		BOULCOL_TARGET,
		GENSTART,
		GENRESTART,
		GENHOLD,
		GENSTOP,
		GENREACTIVE,
	}
	
}
