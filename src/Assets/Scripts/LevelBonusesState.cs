/// <summary>
/// The bonuses of a level: how many it has, and how many of them were collected or not.
/// </summary>
public class LevelBonusesState
{
	public int Count { get; set; }
	public int Unlocked { get; set; }
	public int Locked { get; set; }
}
