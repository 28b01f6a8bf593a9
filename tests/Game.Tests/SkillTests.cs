/*
 * Checks the four colour skills, the cases where a skill is refused, how a skill survives a swap,
 * how the gauge is spent at stage clear, and the extra-bubble item. FillGauge adds twenty charges
 * of one colour; ChooseSkill starts level 1, passes the tutorial, fills a gauge, picks that slot
 * and confirms the skill is armed and the gauge emptied. BubblesInRow counts occupied grid cells
 * so that whole-row effects can be measured. The slots and colours go together as 0 red, 1 yellow,
 * 2 green and 3 blue.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using State = GameManager.GameState;

public class SkillTests
{
	static void FillGauge(BubbleColor _color)
	{
		// Twenty charges are enough here for a skill to be chosen, as ChooseSkill checks.
		for (int i = 0; i < 20; i++)
			SkillManager.Instance.IncreaseSkillGage(_color);
	}

	/// <summary>
	/// Level 1 after its tutorial texts, with a full gauge and the skill of that slot chosen.
	/// </summary>
	static void ChooseSkill(int _nSlot, BubbleColor _color)
	{
		Round.Start(1);
		Round.PassTutorialTexts();
		FillGauge(_color);
		PlayHost.Run("skill " + _nSlot);
		Assert.True(SkillManager.Instance.GetIsSkill());
		Assert.Equal(0, SkillManager.Instance.GetSkillGage(_nSlot));
	}

	static int BubblesInRow(int _nRow)
	{
		// Counts the non-null grid cells from column 0 to nMaxCol - 1 of one row.
		return Enumerable.Range(0, BubbleManager.nMaxCol).Count(c => BubbleManager.Instance.GetGridBubble(_nRow, c) != null);
	}

	[Fact]
	public void RedSkillPopsTheLandingCellAndItsNeighbours()
	{
		ChooseSkill(0, BubbleColor.Red);
		// Slot 0 reports code 10001 and turns the catapult bubble into a skill bubble.
		Assert.Equal(10001, SkillManager.Instance.GetSkillCode());
		Assert.True(Catapult.Instance.GetCatapultBubble().IsSkillBubble());

		PlayHost.Run("shoot 360 900");
		// After the skill shot, play is back in Ready and the skill flag is cleared.
		Assert.Equal((State.Ready, false), (GameManager.GetGameState(), SkillManager.Instance.GetIsSkill()));
		Assert.Contains("red_skill", AudioSource.Events);
		// Straight up from the catapult: the shot lands under row 8 and takes its two bubbles above it.
		Assert.Equal(9, BubblesInRow(8));
		// The landing cell in row 9 is left empty, so the shot itself is removed along with its
		// neighbours.
		Assert.Null(BubbleManager.Instance.GetGridBubble(9, 4));
	}

	[Fact]
	public void YellowSkillPopsTheLandingRow()
	{
		Round.Start(1);
		Round.PassTutorialTexts();
		// The purple placed first sticks without matching, giving the row skill more to clear.
		Round.ShootAt(8, 0, BubbleColor.Purple);
		FillGauge(BubbleColor.Yellow);
		PlayHost.Run("skill 1");

		Round.ShootAt(8, 3, BubbleColor.Red);
		Assert.Equal(State.Ready, GameManager.GetGameState());
		// After the yellow skill shot, no purple remains, row 9 is empty and row 8 keeps 11
		// bubbles.
		Assert.Equal((0, 0, 11), (Round.Count(BubbleType.Base, BubbleColor.Purple), BubblesInRow(9), BubblesInRow(8)));
	}

	[Fact]
	public void GreenSkillPiercesAndEndsAtItsLimits()
	{
		ChooseSkill(2, BubbleColor.Green);
		int nBefore = GameObject.FindGameObjectsWithTag("Bubble").Length;

		PlayHost.Run("shoot 360 900");
		Assert.Equal(State.Ready, GameManager.GetGameState());
		int nPopped = nBefore - GameObject.FindGameObjectsWithTag("Bubble").Length;
		// The piercing shot removes between one and three bubbles and plays its sound once.
		Assert.InRange(nPopped, 1, 3);
		Assert.Single(AudioSource.Events, e => e == "green_skill");
	}

	[Fact]
	public void BlueSkillWhaleEatsTheLowestThreeRows()
	{
		ChooseSkill(3, BubbleColor.Blue);
		// The whale skill is aimed with a held mouse button: press at (360, 900) for six frames,
		// then release.
		Input.mousePosition = new Vector3(360, 900, 0);
		Input.SetMouseButton(true);
		PlayHost.Frames(6);
		Input.SetMouseButton(false);
		// Waits frame by frame for BubblePop, giving up after 600 frames so that a stuck skill
		// fails the test instead of hanging it.
		for (int i = 0; i < 600 && GameManager.GetGameState() != State.BubblePop; i++)
			PlayHost.Frames(1);

		Assert.Equal(State.SkillPop11111, GameManager.GetPrevState());
		// Rows 6 to 8 are emptied while row 5 keeps its 10 bubbles, so exactly the three lowest
		// rows are eaten.
		Assert.Equal((0, 0, 0, 10), (BubblesInRow(8), BubblesInRow(7), BubblesInRow(6), BubblesInRow(5)));
		Assert.Contains("whaleshark", AudioSource.Events);
	}

	[Fact]
	public void ASkillWithoutAFullGaugeOrOnADisabledSlotIsRefused()
	{
		Round.Start(1);
		Round.PassTutorialTexts();
		SkillManager.Instance.IncreaseSkillGage(BubbleColor.Red);
		PlayHost.Run("skill 0");
		// One charge is not enough: the skill is refused and the gauge keeps its 1.
		Assert.Equal((false, 1), (SkillManager.Instance.GetIsSkill(), SkillManager.Instance.GetSkillGage(0)));

		Round.Start(3);
		// Level 3 has a slot whose skill is off; the slot index cast to a colour fills that same
		// slot's gauge.
		int nSlot = Enumerable.Range(0, 4).First(i => !LevelData.GetSkill(i));
		FillGauge((BubbleColor)nSlot);
		PlayHost.Run("skill " + nSlot);
		Assert.False(SkillManager.Instance.GetIsSkill());
	}

	[Fact]
	public void ASwapKeepsTheSkillOnTheCurrentBubble()
	{
		ChooseSkill(0, BubbleColor.Red);
		Bubble skillBubble = Catapult.Instance.GetCatapultBubble();

		PlayHost.Run("swap");
		// The swap brings in a different bubble, but the skill moves with it and stays armed.
		Assert.NotSame(skillBubble, Catapult.Instance.GetCatapultBubble());
		Assert.True(Catapult.Instance.GetCatapultBubble().IsSkillBubble());
		Assert.True(SkillManager.Instance.GetIsSkill());
	}

	[Fact]
	public void AFullGaugeIsSpentAtStageClear()
	{
		Round.Start(1);
		Round.PassTutorialTexts();
		FillGauge(BubbleColor.Green);
		Round.RescueAll();
		Assert.Equal(State.GameClear, GameManager.GetGameState());
		// A full green gauge that was never used is emptied when the stage is cleared.
		Assert.Equal(0, SkillManager.Instance.GetSkillGage(2));
	}

	[Fact]
	public void TheExtraBubbleItemFillsTheThirdSlot()
	{
		Round.Start(1);
		SOLVITIX.Item.SetCnt(SOLVITIX.Item.eItem.ITEM1, 0);
		// With no ITEM1 in stock the command adds nothing to the third slot.
		PlayHost.Run("item");
		Assert.Null(Catapult.Instance.GetCatapultExtraBubble2());

		SOLVITIX.Item.SetCnt(SOLVITIX.Item.eItem.ITEM1, 2);
		PlayHost.Run("item");
		// One of two items is used, and the new count is saved as the first save_cnt entry in
		// item_save.dat.
		Assert.Equal(1, SOLVITIX.Item.GetCnt(SOLVITIX.Item.eItem.ITEM1));
		Assert.Contains("\"save_cnt\":[1,", PlayerPrefs.GetString("item_save.dat"));
		Assert.NotNull(Catapult.Instance.GetCatapultExtraBubble2());
		// The item goes through Reload and returns to Ready.
		Assert.Equal((State.Ready, State.Reload), (GameManager.GetGameState(), GameManager.GetPrevState()));
	}
}
