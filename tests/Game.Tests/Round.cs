using System.Linq;
using UnityEngine;

/// <summary>
/// Drives a round through the example host: a fresh engine, the Game scene of a level, shots at cells.
/// </summary>
static class Round
{
	public static string Start(int _nLevel)
	{
		// A round is left the way the game leaves it: back to SheetDownLoad, then the scene goes.
		GameManager.ChangeState(GameManager.GameState.SheetDownLoad);
		EngineLoop.Reset();
		PlayerPrefs.DeleteAll();
		SOLVITIX.Stage.SAVE_DATA.save_score = new int[SOLVITIX.Stage.MAX_CNT];
		UnityEngine.Random.InitState(5);
		return PlayHost.Start(_nLevel);
	}

	/// <summary>
	/// Taps (or swaps) through the tutorial up to its last shoot text, where a shot is taken.
	/// </summary>
	public static void PassTutorialTexts()
	{
		while (TutorialManager.Instance.IsTutorial() && !(TutorialManager.Instance.IsTutorialShoot() && TutorialManager.Instance.IsLastText()))
		{
			PlayHost.Frames(20);
			PlayHost.Run(TutorialManager.Instance.IsTutorialSwap() ? "swap" : "shoot 360 900");
		}
	}

	public static Vector3 Cell(int _nRow, int _nCol)
	{
		return BubbleManager.listBoxGrid[_nRow * BubbleManager.nMaxCol + _nCol].transform.position;
	}

	/// <summary>
	/// Loads a bubble of the colour into the catapult and shoots it at a cell.
	/// </summary>
	public static string ShootAt(int _nRow, int _nCol, BubbleColor _color)
	{
		Catapult.Instance.GetCatapultBubble().SetBubble(BubbleType.Base, _color);
		Vector3 v3Cell = Cell(_nRow, _nCol);
		return PlayHost.Run("shoot " + v3Cell.x + " " + v3Cell.y);
	}

	/// <summary>
	/// Level 1: three shots free the three sharks of the lowest row.
	/// </summary>
	public static void RescueAll()
	{
		ShootAt(8, 2, BubbleColor.Red);
		ShootAt(8, 4, BubbleColor.Yellow);
		ShootAt(8, 8, BubbleColor.Blue);
	}

	public static string[] Popups()
	{
		return Object.FindObjectsOfType<SOLVITIX.Popup>().Select(p => p.GetType().Name).ToArray();
	}

	public static int Count(BubbleType _type, BubbleColor _color)
	{
		return GameObject.FindGameObjectsWithTag("Bubble").Select(o => o.GetComponent<Bubble>())
			.Count(b => b.GetBubbleType() == _type && b.GetColor() == _color);
	}
}
