/*
 * Checks the special bubbles of levels 2 and 3: plus and minus, star, skill bubble, octopus and
 * ink, starfish, switch, push, jellyfish, and sharks that are rescued by dropping. Play starts a
 * level and passes its tutorial texts, and At reads one grid cell. Each test aims shots with
 * Round.ShootAt or with straight-up releases and then compares grid cells, counts of each type,
 * the shot counter, the combo and the sound log.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SpecialTests
{
	static void Play(int _nLevel)
	{
		Round.Start(_nLevel);
		Round.PassTutorialTexts();
	}

	static Bubble At(int _nRow, int _nCol)
	{
		return BubbleManager.Instance.GetGridBubble(_nRow, _nCol);
	}

	[Fact]
	public void PlusAndMinusClustersAddAndTakeAShot()
	{
		Play(2);
		Round.ShootAt(8, 8, BubbleColor.Green);
		// Hitting the minus cluster costs the shot itself plus one more: 30 - 1 - 1 = 28.
		Assert.Equal(28, PlayerManager.Instance.GetShowCount());
		Assert.Contains("minus_bubble", AudioSource.Events);

		Round.ShootAt(8, 2, BubbleColor.Yellow);
		// The plus cluster gives back the shot just spent, so the count stays at 28.
		Assert.Equal(28, PlayerManager.Instance.GetShowCount());
		Assert.Contains("plus_bubble", AudioSource.Events);
	}

	[Fact]
	public void AStarPopsEveryBubbleOfTheShotsColourAndKeepsTheCombo()
	{
		Play(2);
		Round.ShootAt(8, 8, BubbleColor.Green);
		Round.ShootAt(8, 5, BubbleColor.Red);

		// After the earlier green, the red shot next to the star removes every red base and rescue
		// bubble and the star itself, and the combo counts only 1.
		Assert.Equal(0, Round.Count(BubbleType.Base, BubbleColor.Red) + Round.Count(BubbleType.Rescue, BubbleColor.Red));
		Assert.Equal(0, Round.Count(BubbleType.Star, BubbleColor.None));
		Assert.Equal(1, ComboManager.Instance.GetComboCount());
	}

	[Fact]
	public void ASkillBubbleRunsItsSkillAtItsCell()
	{
		Play(2);
		Round.ShootAt(8, 8, BubbleColor.Green);
		Round.ShootAt(8, 3, BubbleColor.Blue);

		// Hitting the skill bubble clears the landing cell and these neighbours but leaves (8, 5),
		// and the red skill sound is logged.
		Assert.All(new[] { At(8, 2), At(8, 3), At(8, 4), At(7, 2), At(7, 3) }, b => Assert.Null(b));
		Assert.NotNull(At(8, 5));
		Assert.Equal(1, ComboManager.Instance.GetComboCount());
		Assert.Contains("red_skill", AudioSource.Events);
	}

	[Fact]
	public void TheOctopusTakesTheShotAndInkHidesTheColour()
	{
		Play(3);
		Round.ShootAt(8, 7, BubbleColor.Purple);
		// The purple match sets the combo to 1 before the octopus shot.
		Assert.Equal(1, ComboManager.Instance.GetComboCount());
		int nBubbles = GameObject.FindGameObjectsWithTag("Bubble").Length;

		Round.ShootAt(8, 8, BubbleColor.Blue);
		// The octopus takes the shot: the bubble count is unchanged, the shot still costs one (28
		// left) and the combo resets to 0.
		Assert.Equal((nBubbles, 28, 0), (GameObject.FindGameObjectsWithTag("Bubble").Length, PlayerManager.Instance.GetShowCount(), ComboManager.Instance.GetComboCount()));
		// The octopus inks between one and three bubbles.
		Assert.InRange(GameObject.FindGameObjectsWithTag("Bubble").Count(o => o.GetComponent<Bubble>().GetInk()), 1, 3);
		Assert.Contains("octopus_ink", AudioSource.Events);

		// An inked red beside the red shark: a red shot makes no three; the next pop beside it washes the ink.
		At(8, 3).SetInk(true);
		Round.ShootAt(8, 2, BubbleColor.Red);
		// With (8, 3) inked, the red shot stays at (8, 2) and the ink remains.
		Assert.True(At(8, 2) && At(8, 3).GetInk());
		Round.ShootAt(8, 2, BubbleColor.Red);
		// The second red pops at (8, 2), leaves (8, 3) in place and washes its ink.
		Assert.True(!At(8, 2) && At(8, 3) && !At(8, 3).GetInk());
	}

	[Fact]
	public void StarfishTurnsBesideAPopAndBreedsAfterAQuietTurn()
	{
		Play(3);
		Round.ShootAt(8, 3, BubbleColor.Red);
		// A pop next to the starfish at (8, 1) turns it into a red base bubble.
		Assert.Equal((BubbleType.Base, BubbleColor.Red), (At(8, 1).GetBubbleType(), At(8, 1).GetColor()));

		// A lone yellow lands beside the starfish: nothing pops, so it stays and breeds.
		Play(3);
		Round.ShootAt(9, 1, BubbleColor.Yellow);
		// After a turn with no pop, the starfish stays and a second one appears next to it.
		Assert.Equal((BubbleType.Starfish, 2), (At(8, 1).GetBubbleType(), Round.Count(BubbleType.Starfish, BubbleColor.None)));
		Assert.Contains(BubbleManager.Instance.GetNeighbours(8, 1), b => b.GetBubbleType() == BubbleType.Starfish);
	}

	[Fact]
	public void SwitchTakesTheShotsColourAndPushMovesOnWhenFree()
	{
		Play(2);
		Vector3 v3Below = Round.Cell(9, 9);
		Catapult.Instance.GetCatapultBubble().SetBubble(BubbleType.Base, BubbleColor.Purple);
		// Releasing at the position of cell (9, 9) lands below the switch, which turns into a
		// purple base bubble.
		PlayHost.Run("shoot " + v3Below.x + " " + v3Below.y);
		Assert.Equal((BubbleType.Base, BubbleColor.Purple), (At(8, 9).GetBubbleType(), At(8, 9).GetColor()));

		Play(3);
		Round.ShootAt(8, 4, BubbleColor.Blue);
		// After the blue shot, (8, 5) is empty and the push bubble sits at (8, 6).
		Assert.Equal((BubbleType.Push, null), (At(8, 6).GetBubbleType(), At(8, 5)));
		Catapult.Instance.GetCatapultBubble().SetBubble(BubbleType.Base, BubbleColor.Yellow);
		PlayHost.Run("shoot 360 900");
		// The straight-up yellow ends with a base bubble at (8, 5) and the push still at (8, 6).
		Assert.Equal((BubbleType.Base, BubbleType.Push), (At(8, 5).GetBubbleType(), At(8, 6).GetBubbleType()));
	}

	[Fact]
	public void AJellyfishComesEveryFewMovesAndLeavesByDropping()
	{
		Play(3);
		BubbleColor[] colors = { BubbleColor.Yellow, BubbleColor.Green, BubbleColor.Yellow, BubbleColor.Green };
		// Four straight-up shots alternating yellow and green are the moves after which two
		// jellyfish are on the board.
		foreach (BubbleColor color in colors)
		{
			Catapult.Instance.GetCatapultBubble().SetBubble(BubbleType.Base, color);
			PlayHost.Run("shoot 360 900");
		}
		Assert.Equal(2, Round.Count(BubbleType.Jellyfish, BubbleColor.None));

		Round.ShootAt(8, 9, BubbleColor.Blue);
		// The blue shot leaves (8, 10) and (7, 9) empty.
		Assert.Null(At(8, 10));
		Assert.Null(At(7, 9));
	}

	[Fact]
	public void ASharkThatDropsIsRescued()
	{
		Play(2);
		// Level 2 starts with four sharks to rescue.
		Assert.Equal(4, PlayerManager.Instance.GetRescueCount());

		Round.ShootAt(8, 2, BubbleColor.Yellow);
		Assert.Null(At(9, 0));
		// The yellow shot drops the shark at (9, 0), leaving three to rescue and one baby shark
		// saved.
		Assert.Equal((3, 1), (PlayerManager.Instance.GetRescueCount(), SharkBabyMananger.Instance.GetSharkBabyCount()));
	}
}
