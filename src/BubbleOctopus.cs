using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The octopus: hit, it takes the shot and inks up to three random base bubbles;
/// bOctopusProcess is true while it sprays.
/// </summary>
public static class BubbleOctopus
{
	const int INK_COUNT = 3;
	const float SPRAY_TIME = 0.5f;

	public static bool bOctopusProcess = false;

	public static void Init()
	{
		bOctopusProcess = false;
	}

	public static void Spray(Bubble _shot)
	{
		_shot.BubblePop(BubblePopType.Pop);

		List<Bubble> listBase = BubbleManager.Instance.GetBoardBubbles().FindAll(b => b.GetBubbleType() == BubbleType.Base && !b.GetInk());
		for (int i = 0; i < INK_COUNT && listBase.Count > 0; i++)
		{
			Bubble bubble = listBase[Random.Range(0, listBase.Count)];
			bubble.SetInk(true);
			listBase.Remove(bubble);
		}

		bOctopusProcess = true;
		SOLVITIX.Sound.PlayEff(SOLVITIX.Sound.eType.FX_OCTOPUS_INK);
		BubbleManager.Instance.StartCoroutine(SprayEnd());
	}

	static IEnumerator SprayEnd()
	{
		yield return new WaitForSeconds(SPRAY_TIME);
		bOctopusProcess = false;
	}
}
