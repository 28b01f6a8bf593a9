using UnityEngine;

/// <summary>
/// Rescue bubbles: a popped or dropped one frees its shark. Keeps the count rescued this shot.
/// </summary>
public static class BubbleRescue
{
	static int s_nRescuePopCount = 0;

	public static void ResetRescuePopCount()
	{
		s_nRescuePopCount = 0;
	}

	public static void Rescue(Bubble _bubble)
	{
		SharkBabyMananger.Instance.ShowSharkBaby(_bubble.transform.position);
		PlayerManager.Instance.CheckRescueCount(false);
		s_nRescuePopCount++;
	}
}
