/// <summary>
/// The level editor's kinds of cell.
/// </summary>
public class TileEditor
{
	/// <summary>
	/// Obstacle places its prefab; StopTank and Finish move the level's stop-tank and flag.
	/// </summary>
	public enum TileType
	{
		Obstacle,
		StopTank,
		Finish
	}
}
