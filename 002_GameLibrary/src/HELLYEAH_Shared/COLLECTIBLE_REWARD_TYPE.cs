namespace HELLYEAH_Shared
{
	/// <summary>
	/// Reward carried by a collectible and used by the player, one value per meaning. The values
	/// index per-reward arrays, bonus pools (every value but the last, NOTHING) and the HUD bonus
	/// icons (0 to 6, 9 for none). The turrets STOP_TIME..ROLL are 4 to 6: Zone.SpawnTurret picks
	/// the trap pool with value - 4.
	/// </summary>
	public enum COLLECTIBLE_REWARD_TYPE
	{
		BOMB = 0,		// TNT
		LIFE,			// heal
		FIRE,			// thrown sword (knife)
		ICE,			// freeze
		STOP_TIME,		// lightning turret
		TELEPORTATION,	// arrow turret
		ROLL,			// saw turret
		LIGHTNING,
		SHIT,			// poo
		NOTHING
	}
}
