/// <summary>
/// The star: hit, it pops every board bubble of the shot's colour, itself and the shot.
/// </summary>
public static class BubbleStar
{
	const float POP_DELAY = 0.04f;

	public static BubbleColor eStarColor = BubbleColor.None;	// the colour the last star popped

	public static void Init()
	{
		eStarColor = BubbleColor.None;
	}

	public static void StarPop(Bubble _star, Bubble _shot)
	{
		eStarColor = _shot.GetColor();
		_star.SetPopFlag(true, 0);

		float fDelay = 0;
		foreach (Bubble bubble in BubbleManager.Instance.GetBoardBubbles())
		{
			if (bubble.GetColor() == eStarColor && !bubble.GetInk())
				bubble.SetPopFlag(true, fDelay += POP_DELAY);
		}
		_shot.BubblePop(BubblePopType.Pop);
		SOLVITIX.Sound.PlayEff(SOLVITIX.Sound.eType.FX_STAR_BUBBLE);
	}
}
