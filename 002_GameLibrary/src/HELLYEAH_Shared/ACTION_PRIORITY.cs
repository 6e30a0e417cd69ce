namespace HELLYEAH_Shared
{
	/// <summary>
	/// Priority an action reports from CheckEvent. Actor.CheckAllEvents keeps the highest, so the
	/// order matters: NONE (no event) is the lowest. Enemy and trap data store it as an int16.
	/// </summary>
	public enum ACTION_PRIORITY
	{
		NONE = 0,
		MINIMUM,
		IDLE,
		WALK,
		JUMP,
		FALL,
		SHOOT,
		HIT,
		SPAWN,
		DIE,
		SCRIPT
	}
}
