/*
 * Checks one round on its own: the state it starts in, which releases fire, matching, sticking and
 * dropping, the low-shot warnings, swapping, the clear and game-over flows with their scene loads
 * and analytics, continuing, and pausing. Every test rebuilds the engine with Round.Start, and
 * most then pass the tutorial texts so that shots are not held back. Results are read from the
 * manager singletons, the AudioSource.Events log, SceneManager.Loaded and Round.Popups, so a test
 * only passes if these record the effects in the order the game produces them.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using State = GameManager.GameState;

public class RoundTests
{
	/// <summary>
	/// Animator on "-Character"; its bDanger flag signals the low-shot warning.
	/// </summary>
	static Animator Character()
	{
		return GameObject.Find("-Character").GetComponent<Animator>();
	}

	[Fact]
	public void OpenLevelStartsTheStageAndReachesReady()
	{
		Round.Start(1);

		// The start sequence passes through Reload before settling in Ready, and level 1 begins
		// with three sharks to rescue.
		Assert.Equal((State.Ready, State.Reload, 1), (GameManager.GetGameState(), GameManager.GetPrevState(), GlobalData.nCurrentLevel));
		Assert.True(BubbleManager.bScrollReady);
		Assert.Equal(3, PlayerManager.Instance.GetRescueCount());
		// The background sprite's name is "bg_" followed by the stage's background from
		// Stage.GetStageBG.
		Assert.Equal("bg_" + SOLVITIX.Stage.GetStageBG(1), GameObject.Find("-Map_Background").transform.Find("-Background").GetComponent<UnityEngine.UI.Image>().sprite.name);
		Assert.True(SOLVITIX.Sound.IsPlayingBgm(SOLVITIX.Sound.eType.BG_CHAPTER1));
		// Exactly these two sounds are logged, in this order, between starting the round and
		// reaching Ready.
		Assert.Equal(new[] { "chapter1", "readygo" }, AudioSource.Events);
		Assert.NotNull(Catapult.Instance.GetCatapultBubble());
	}

	[Fact]
	public void OnlyAReleaseInTheBandAndAwayFromTheCatapultFires()
	{
		Round.Start(1);
		Round.PassTutorialTexts();

		// As the test name says, none of these three releases fires, because each is outside the
		// band or too close to the catapult; both counters stay at 30 and 0.
		PlayHost.Run("shoot 700 220");
		PlayHost.Run("shoot 20 210");
		PlayHost.Run("shoot 370 220");
		Assert.Equal((30, 0), (PlayerManager.Instance.GetShowCount(), PlayerManager.Instance.GetMoveCount()));

		// A second manager that wakes is destroyed and leaves the round to the first.
		new GameObject("GameManager").AddComponent<GameManager>();
		// The purple shot straight up is taken by the first manager, proving the second one did
		// not take over.
		Bubble shot = Catapult.Instance.GetCatapultBubble();
		shot.SetBubble(BubbleType.Base, BubbleColor.Purple);
		PlayHost.Run("shoot 360 900");
		// One release spends a shot (30 to 29), counts one move and returns to Ready.
		Assert.Equal((29, 1, State.Ready), (PlayerManager.Instance.GetShowCount(), PlayerManager.Instance.GetMoveCount(), GameManager.GetGameState()));
		// The shot object survives with the Bubble tag, so it stuck near the x it was fired along
		// rather than being removed.
		Assert.True(shot && shot.tag == "Bubble");
		Assert.InRange(shot.transform.position.x, 300f, 420f);
	}

	[Fact]
	public void AMatchPopsAMissSticksAndLooseBubblesDrop()
	{
		Round.Start(1);
		Round.PassTutorialTexts();

		int nGreen = Round.Count(BubbleType.Base, BubbleColor.Green);
		Round.ShootAt(8, 6, BubbleColor.Green);
		// The match makes a combo of 1, and the green count on the board falls by two.
		Assert.Equal((1, nGreen - 2), (ComboManager.Instance.GetComboCount(), Round.Count(BubbleType.Base, BubbleColor.Green)));
		Assert.Contains("bubble_match", AudioSource.Events);
		int nScore = ScoreManager.Instance.GetCurrentScore();
		Assert.True(nScore > 0);

		Round.ShootAt(8, 0, BubbleColor.Purple);
		// A purple with no match resets the combo to 0 and stays on the board, with bubble_hit as
		// the last sound.
		Assert.Equal((0, 1), (ComboManager.Instance.GetComboCount(), Round.Count(BubbleType.Base, BubbleColor.Purple)));
		Assert.Equal("bubble_hit", AudioSource.Events.Last());

		// Popping the two blues the purple hangs from lets it fall.
		Round.ShootAt(9, 1, BubbleColor.Blue);
		Assert.Equal(0, Round.Count(BubbleType.Base, BubbleColor.Purple));
		// The drop scores more than 40 on top of the score after the first pop.
		Assert.True(ScoreManager.Instance.GetCurrentScore() > nScore + 40);
	}

	[Fact]
	public void FewShotsLeftShowTheDangerAndTheHurryUpOnce()
	{
		Round.Start(1);
		Round.PassTutorialTexts();
		// 30 minus 24 leaves six shots; the shot below brings the count to five, which turns on
		// danger and hurry-up.
		PlayerManager.Instance.DecreaseShowCount(24);

		PlayHost.Run("shoot 360 900");
		Assert.True(Character().GetBool("bDanger") && PlayerManager.Instance.GetHurryUp());
		GameObject first = GameObject.Find("hurry_up(Clone)");
		Assert.NotNull(first);
		PlayHost.Run("shoot 360 900");
		// The second shot must not create another hurry_up object: every animator with that name
		// is the first one.
		Assert.All(Object.FindObjectsOfType<Animator>().Where(a => a.name == "hurry_up(Clone)"), a => Assert.Same(first, a.gameObject));
	}

	[Fact]
	public void SwapExchangesCurrentAndNextBubble()
	{
		// Swap works during the level 1 tutorial as well, since the texts are not passed here.
		Round.Start(1);
		Bubble current = Catapult.Instance.GetCatapultBubble();

		PlayHost.Run("swap");
		Assert.Equal(State.Ready, GameManager.GetGameState());
		// The swap passes through BubbleSwap before returning to Ready.
		Assert.Equal(State.BubbleSwap, GameManager.GetPrevState());
		Assert.NotSame(current, Catapult.Instance.GetCatapultBubble());
		PlayHost.Run("swap");
		// A second swap brings the original bubble back, so the two bubbles trade places each
		// time.
		Assert.Same(current, Catapult.Instance.GetCatapultBubble());
	}

	[Theory]
	[InlineData("home", "Menu", 1)]
	[InlineData("retry", "Game", 1)]
	[InlineData("next", "Game", 2)]
	public void RescuingEverySharkClearsTheStage(string _szButton, string _szScene, int _nLevel)
	{
		Round.Start(1);
		Round.PassTutorialTexts();
		Round.RescueAll();
		// After the clear no shark is left, only the clear popup is open and no Bubble-tagged
		// object remains.
		Assert.Equal((0, State.GameClear), (PlayerManager.Instance.GetRescueCount(), GameManager.GetGameState()));
		Assert.Equal(new[] { "PopupStageClear" }, Round.Popups());
		Assert.Empty(GameObject.FindGameObjectsWithTag("Bubble"));
		Assert.Equal(0, PlayerManager.Instance.GetShowCount());
		Assert.Equal(3, SharkBabyMananger.Instance.GetSharkBabyCount());

		PlayHost.Run("click " + _szButton);
		Assert.Equal(_szScene, SceneManager.Loaded.Last());
		// Home and retry leave OpenLevel at 1 and next writes 2; GetInt falls back to 1 because
		// Round.Start wipes PlayerPrefs.
		Assert.Equal(_nLevel, PlayerPrefs.GetInt("OpenLevel", 1));
		if (_szScene == "Game")
			Assert.Equal((State.Ready, _nLevel), (GameManager.GetGameState(), GlobalData.nCurrentLevel));
	}

	/// <summary>
	/// Taking 29 of the 30 shots leaves one, and the non-matching purple spends it, which ends the
	/// round lost.
	/// </summary>
	static void LoseRound()
	{
		Round.Start(1);
		Round.PassTutorialTexts();
		PlayerManager.Instance.DecreaseShowCount(29);
		Round.ShootAt(8, 0, BubbleColor.Purple);
	}

	[Theory]
	[InlineData("home", "Menu")]
	[InlineData("retry", "Game")]
	public void LeavingAfterGameOverReportsTheFail(string _szButton, string _szScene)
	{
		LoseRound();
		Assert.Equal(State.GameOver, GameManager.GetGameState());
		Assert.Equal(new[] { "PopupGameOver" }, Round.Popups());

		PlayHost.Run("click " + _szButton);
		Assert.Equal(_szScene, SceneManager.Loaded.Last());
		// Leaving reports exactly one stage-fail event for stage 1 to each analytics log.
		Assert.Equal(new[] { "STAGE_FAIL Stage=1" }, UnityEngine.Analytics.Analytics.Events);
		Assert.Equal(new[] { "STAGE_FAIL Stage=1" }, Firebase.Analytics.FirebaseAnalytics.Events);
	}

	[Fact]
	public void ContinueAddsShotsAndPlayGoesOn()
	{
		LoseRound();
		PlayHost.Run("click continue");

		Assert.Equal(State.Ready, GameManager.GetGameState());
		// Continuing resets the shot count to the CONTINUE_TURN_QTY balance value; after one shot
		// it must read 4, so this test expects that value to be 5.
		Assert.Equal((int)SOLVITIX.Balance.GetVaule(SOLVITIX.Balance.eType.CONTINUE_TURN_QTY), PlayerManager.Instance.GetShowCount());
		Assert.Empty(Round.Popups());
		PlayHost.Run("shoot 360 900");
		Assert.Equal(4, PlayerManager.Instance.GetShowCount());
	}

	[Fact]
	public void PauseOpensOnePopupOnlyDuringPlay()
	{
		Round.Start(1);
		Round.PassTutorialTexts();
		PlayHost.Run("pause");
		// A second pause does not open a second popup.
		PlayHost.Run("pause");
		Assert.Equal(new[] { "PopupPause" }, Round.Popups());
		// The popup covers the round: a release on it fires nothing.
		PlayHost.Run("shoot 360 900");
		Assert.Equal(30, PlayerManager.Instance.GetShowCount());
		// Resume closes the popup and play resumes.
		PlayHost.Run("click resume");
		Assert.Empty(Round.Popups());

		PlayHost.Run("pause");
		PlayHost.Run("click home");
		Assert.Equal("Menu", SceneManager.Loaded.Last());

		LoseRound();
		PlayHost.Run("pause");
		// Once the game is over, pause opens nothing beside the game-over popup.
		Assert.Equal(new[] { "PopupGameOver" }, Round.Popups());

		// The Game scene is reloaded from SheetDownLoad, the way Round.Start does it; after 12
		// frames the state is still Init, and pause is refused there.
		GameManager.ChangeState(State.SheetDownLoad);
		SceneManager.LoadScene("Game");
		PlayHost.Frames(12);
		PlayHost.Run("pause");
		Assert.Equal(State.Init, GameManager.GetGameState());
		Assert.Empty(Round.Popups());
	}
}
