/// <summary>
/// Starfish: bPopStarfish is true once a starfish turned into a base bubble this turn, which stops
/// the starfish from breeding.
/// </summary>
public static class BubbleStarfish
{
	public static bool bPopStarfish = false;

	public static void SetPopStarfish(bool _pop)
	{
		bPopStarfish = _pop;
	}
}
