/// <summary>
/// Seeded random numbers for level layouts: the same seed gives the same draws.
/// </summary>
public static class GMARandom
{
	private static System.Random random = new System.Random();

	public static void Init(int seed)
	{
		random = new System.Random(seed);
	}

	/// <summary>
	/// max is excluded.
	/// </summary>
	public static int Range(int min, int max)
	{
		return random.Next(min, max);
	}

	public static float Range(float min, float max)
	{
		return min + (float)random.NextDouble() * (max - min);
	}
}
