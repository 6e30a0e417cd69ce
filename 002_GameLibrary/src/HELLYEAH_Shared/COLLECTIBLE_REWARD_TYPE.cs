namespace HELLYEAH_Shared
{
	/// <summary>
	/// Reward carried by a collectible and used by the player. Values index per-reward arrays and
	/// bonus pools, so they stay below the member count. Turrets start at 4 (Zone.SpawnTurret picks
	/// the trap pool with value - 4) and lie in ITEM_TURRET..NB_ITEMS (droppable range).
	/// </summary>
	public enum COLLECTIBLE_REWARD_TYPE
	{
		NOTHING = 0,
		TNT,
		LIFE,
		SHIT,

		// Turrets: the range TURRET_LIGHTNING..TURRET_SAW, starting at ITEM_TURRET
		TURRET_LIGHTNING,
		ITEM_TURRET = TURRET_LIGHTNING,
		TURRET_ARROW,
		TURRET_FREEZER,
		TURRET_KNIFE,
		TURRET_SAW,
		NB_ITEMS,

		NONE,
		NO_REWARD,
		POO,
		PC_POOP,
		BOMB,
		FIRE,
		ICE,
		FREEZE,
		HEAL,
		STOP_TIME,
		TELEPORTATION,
		ROLL,
		LIGHTNING,
		WEAPON_FLIP,
		FENETRE,

		// Trap types: ActorTrap.TypeTurret counts from TRAP_ArrowCrossbow in enum order
		TRAP_ArrowCrossbow,
		TRAP_HammerAxe
	}
}
