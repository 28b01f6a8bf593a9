/*
 * Checks tutorial progress, the stage-clear popup's saving and quest counting by driving whole
 * rounds through PlayHost commands and reading the game's singletons afterwards. Each test begins
 * with Round.Start, which wipes PlayerPrefs, zeroes the saved scores and seeds Random with 5, so
 * saved scores, stars and quest values come only from the test itself. Tutorial checks read the
 * "-Tutorial" label, and the remaining tests first pass the tutorial texts so their shots are not
 * held.
 */
using System.Linq;
using SOLVITIX;
using UnityEngine;
using Xunit;
using State = GameManager.GameState;

public class ProgressTests
{
	/// <summary>
	/// Throws once the tutorial object has been destroyed, so it is only called while a tutorial is
	/// on screen.
	/// </summary>
	static string TutorialText()
	{
		return GameObject.Find("-Tutorial").GetComponent<UnityEngine.UI.Text>().text;
	}

	[Fact]
	public void TheShootTutorialHoldsShotsUntilItsLastText()
	{
		// Level 1 opens in its shoot tutorial, which shows text 45 first.
		Round.Start(1);
		Assert.True(TutorialManager.Instance.IsTutorial());
		Assert.Equal(TextData.GetText(45), TutorialText());

		// A tap before the text is fully shown moves nothing; later taps go through the texts.
		PlayHost.Run("shoot 360 900");
		Assert.Equal(TextData.GetText(45), TutorialText());
		// This stops on the last shoot text (47 here) without spending a shot, so the counter is
		// still 30.
		Round.PassTutorialTexts();
		Assert.Equal(TextData.GetText(47), TutorialText());
		Assert.Equal(30, PlayerManager.Instance.GetShowCount());

		// The shot on the last text fires, taking the counter from 30 to 29, ends the tutorial and
		// removes its object.
		PlayHost.Run("shoot 360 900");
		Assert.Equal((29, false), (PlayerManager.Instance.GetShowCount(), TutorialManager.Instance.IsTutorial()));
		Assert.Null(GameObject.Find("-Tutorial"));
		// A swap after the tutorial has ended does not bring it back.
		PlayHost.Run("swap");
		Assert.False(TutorialManager.Instance.IsTutorial());
	}

	[Fact]
	public void TheSwapTutorialMovesOnWithASwap()
	{
		Round.Start(2);
		Assert.True(TutorialManager.Instance.IsTutorialSwap());

		// The 30 frames let the text finish showing, so the shot below is ignored because this
		// step waits for a swap, not because the text is still appearing.
		PlayHost.Frames(30);
		PlayHost.Run("shoot 360 900");
		Assert.True(TutorialManager.Instance.IsTutorialSwap());
		PlayHost.Run("swap");
		Assert.True(TutorialManager.Instance.IsTutorialShoot());
		// After the swap, the shoot step's first text is text 49.
		Assert.Equal(TextData.GetText(49), TutorialText());
	}

	[Fact]
	public void TheStageClearPopupSavesTheBestScoreAndStars()
	{
		Round.Start(1);
		Round.PassTutorialTexts();
		Round.RescueAll();

		// The star shown must match the one derived from the round's score, and that score must be
		// stored in memory and as the first save_score entry in stage_save.dat.
		int nScore = ScoreManager.Instance.GetCurrentScore();
		PopupStageClear popup = Object.FindObjectsOfType<PopupStageClear>().Single();
		Assert.Equal(Stage.GetStarByScore(1, nScore), popup.GetStar());
		Assert.Equal(nScore, Stage.GetScore(1));
		Assert.Contains("\"save_score\":[" + nScore + ",", PlayerPrefs.GetString("stage_save.dat"));
		// Clearing level 1 moves the current stage on to 2.
		Assert.Equal(2, Stage.GetCurrStage());
		Assert.Contains("result_success", AudioSource.Events);

		// A second clear popup for level 1 with the value 10 leaves the stored score at the
		// round's score.
		Popup.Make<PopupStageClear>("PopupStageClear").Show(null, 1, 10, null, null, null);
		Assert.Equal(nScore, Stage.GetScore(1));

		// No level file follows level 3: Next does nothing and the popup stays.
		PopupStageClear last = Popup.Make<PopupStageClear>("PopupStageClear");
		last.Show(null, 3, 10, null, null, null);
		last.OnClickNext();
		// Unity's bool conversion on `last` is false for a destroyed object, so true means the
		// popup is still there after a frame.
		PlayHost.Frames(1);
		Assert.True(last);
	}

	[Fact]
	public void PlayCountsTheQuests()
	{
		Round.Start(1);
		Round.PassTutorialTexts();
		QuestToastUpdater.listText.Clear();
		// The quest save data is written directly: daily slot 1 starts at 1, the others and the
		// mission start at 0.
		QuestDaily.SAVE_DATA.idx = new[] { 2, 6, 5 };
		QuestDaily.SAVE_DATA.type = new[] { QuestDaily.DAILY_TYPE.BUBBLE_ACCRUE3, QuestDaily.DAILY_TYPE.USE_SKILL1, QuestDaily.DAILY_TYPE.CLEAR_STAGE };
		QuestDaily.SAVE_DATA.value = new[] { 0, 1, 0 };
		QuestMission.SAVE_DATA = new QuestMission.Data { idx = 2, type = QuestMission.MISSION_TYPE.USE_ITEM1, value = 0 };

		Round.ShootAt(8, 6, BubbleColor.Green);
		// The green match raises BUBBLE_ACCRUE3 from 0 to 3.
		Assert.Equal(3, QuestDaily.SAVE_DATA.value[0]);

		for (int i = 0; i < 10; i++)
			SkillManager.Instance.IncreaseSkillGage(BubbleColor.Red);
		PlayHost.Run("skill 0");
		// Using the skill raises USE_SKILL1 from 1 to 2, and it queues exactly one toast with that
		// quest's text because the list was cleared first.
		Assert.Equal(2, QuestDaily.SAVE_DATA.value[1]);
		Assert.Equal(new[] { TextData.GetText(QuestDaily.GetQuestText(6)) }, QuestToastUpdater.listText);

		Item.SetCnt(Item.eItem.ITEM1, 1);
		PlayHost.Run("item");
		// One ITEM1 in stock lets the item command count USE_ITEM1 from 0 to 1.
		Assert.Equal(1, QuestMission.SAVE_DATA.value);

		Round.RescueAll();
		Assert.Equal(State.GameClear, GameManager.GetGameState());
		// Clearing the stage counts CLEAR_STAGE from 0 to 1.
		Assert.Equal(1, QuestDaily.SAVE_DATA.value[2]);
	}
}
