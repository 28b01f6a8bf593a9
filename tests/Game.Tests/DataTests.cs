/*
 * Checks the game's static tables against expected values: CSV parsing, text lookup per language,
 * save round trips through PlayerPrefs and through a cloud bundle string, coupons, daily and
 * mission quest progress and toasts, the sound singleton and the daily ads reset. All of that
 * state lives in static SAVE_DATA fields, PlayerPrefs and the toast list, so it is shared across
 * tests. Each test therefore first sets the state it reads, and Dispose puts back English text,
 * default user settings and an empty toast list. xUnit makes a new instance for each test and
 * calls Dispose after it.
 */
using System;
using System.Linq;
using SOLVITIX;
using UnityEngine;
using Xunit;

public class DataTests : IDisposable
{
#pragma warning disable 649
	/// <summary>
	/// The fields are declared in the CSV's column order and are only filled by the reader, which
	/// is why the never-assigned warning is turned off. The test expects cells to be assigned by
	/// position and converted to each field's type.
	/// </summary>
	struct Row { public byte b; public int i; public long l; public float f; public bool ok; public string s; }

	/// <summary>
	/// Runs after every test. It saves a user with English, music and effects on, reloads English
	/// text and empties the toast list, so no test sees another's language, sound settings or
	/// toasts.
	/// </summary>
	public void Dispose()
	{
		User.SAVE_DATA = new User.Data { language = SystemLanguage.English, is_bgm = true, is_fx = true };
		User.Save();
		TextData.Load(SystemLanguage.English);
		QuestToastUpdater.listText.Clear();
	}

	/// <summary>
	/// An id passes when its text is non-empty and does not begin with "text ". The checks below
	/// reject any id that fails this.
	/// </summary>
	static bool IsRealText(int _id) => TextData.GetText(_id).Length > 0 && false == TextData.GetText(_id).StartsWith("text ");

	[Fact]
	public void CsvReaderFillsFieldsInOrderSkippingHeadersAndEmptyLines()
	{
		// The source mixes \r\n and \n endings, holds a blank line, a header row and a quoted cell
		// containing a comma. The test expects the argument 1 to skip that one header line and the
		// blank line to be dropped, leaving two rows.
		string src = "B,I,L,F,OK,S\r\n7,-3,5000000000,1.5,true,\"a, b\"\n\n255,0,0,0,False,plain\n";
		var rows = CSVReader.MakeList<Row>(src, 1);

		Assert.Equal(2, rows.Count);
		// 5000000000 is beyond int range, so this proves the long field is parsed as a long. The
		// quoted cell keeps its comma and loses its quotes.
		Assert.Equal(((byte)7, -3, 5000000000L, 1.5f, true, "a, b"), (rows[0].b, rows[0].i, rows[0].l, rows[0].f, rows[0].ok, rows[0].s));
		// 255 is the byte maximum, and "False" with a capital letter must still parse as a bool.
		Assert.Equal(((byte)255, false, "plain"), (rows[1].b, rows[1].ok, rows[1].s));
	}

	[Fact]
	public void TablesAnswerLookups()
	{
		TextData.Load(SystemLanguage.English);
		Assert.Equal(("Extra Bubble", "Pops the bubbles around where it lands.", "Blue Whale"),
			(Item.GetName(Item.eItem.ITEM1), Item.GetDescription(Item.eItem.ITEM3), Skill.GetName(4)));
		Assert.Equal((1500, 2, 2, 0), (Stage.GetStageStarScore(1, 1), Stage.GetStarByScore(1, 2000), Stage.GetStageBG(3), Stage.GetStageBGM(2)));
		// A fresh score array wipes scores from earlier tests. With only stage 1 scored, stage 2
		// is expected to be current, still in chapter 0.
		Stage.SAVE_DATA.save_score = new int[Stage.MAX_CNT];
		Stage.SetScore(1, 800);
		Assert.Equal((2, 0), (Stage.GetCurrStage(), Stage.GetCurrChapter()));

		Assert.Equal((1, 2, 0), (Tutorial.GetTutorialXMLID(1, 0), Tutorial.GetTutorialXMLID(2, 0), Tutorial.GetTutorialXMLID(1, 1)));

		Assert.Equal((Giftbox.eType.PIECE, 100), (Giftbox.GetGiftType(4), Giftbox.GetGiftQty(0)));
		// The gift box chances must add up to exactly 100, and likewise for each of result boxes 1
		// to 3.
		Assert.Equal(100, Enumerable.Range(0, Giftbox.MAX_CNT).Sum(Giftbox.GetGiftChance));
		for (int box = 1; box <= 3; box++)
			Assert.Equal(100, Enumerable.Range(0, Resultbox.GetBookCount(box)).Sum(i => Resultbox.GetGiftChance(box, i)));
		Assert.Equal((Resultbox.eType.PIECE, 200), (Resultbox.GetGiftType(3, 2), Resultbox.GetGiftQty(3, 0)));

		Assert.Equal(new[] { "coin_100", "coin_600", "coin_1300" }, IAPCoin.GetBillingCodes());
		Assert.Equal((600, 3), (IAPCoin.GetBook(2).IAP_QTY, IAPItem.GetBillingCodes().Count));
		Assert.Equal(5, IAPItem.GetBook(Item.GetBook(Item.eItem.ITEM1).IAP_ID).IAP_QTY1);

		Assert.Equal("Sound/BGM/title", Sound.GetPath(Sound.eType.BG_TITLE_MAIN));
		Assert.Equal(("SHARKBABY", 500, 1), (Coupon.GetCouponCode(2), Coupon.GetCouponRewardGold(3), Coupon.GetCouponRewardItem3(2)));
		Assert.Equal(("Free gold", "ITEM1", 200), (DailyAds.GetRewardText1(1), DailyAds.GetRewardType(2), DailyAds.GetRewardQty(3)));
		Assert.Equal(("CLEAR_STAGE", 3, "ITEM1"), (QuestDaily.GetQuestType(5), QuestDaily.GetQuestValue(5), QuestDaily.GetQuestGiftType(5)));
		Assert.Equal((2, 44), (QuestMission.GetQuestGiftQty(5), QuestMission.GetQuestText(16)));
		// NONE is expected to give 0.
		Assert.Equal((5f, 0f), (Balance.GetVaule(Balance.eType.CONTINUE_TURN_QTY), Balance.GetVaule(Balance.eType.NONE)));
	}

	[Fact]
	public void DataFilesHoldEveryIdTheCodeNames()
	{
		TextData.Load(SystemLanguage.English);
		// Takes the file name after the last '/' of every sound path, leaving out the NONE and MAX
		// markers.
		var names = Enum.GetValues<Sound.eType>().Where(t => t != Sound.eType.NONE && t != Sound.eType.MAX)
			.Select(t => Sound.GetPath(t)).Select(p => p.Substring(p.LastIndexOf('/') + 1)).ToList();
		// The count equals the count of distinct non-empty names only if no name is empty and no
		// two paths end in the same file name.
		Assert.Equal(names.Count, names.Where(n => n != "").Distinct().Count());

		var groups = new System.Collections.Generic.HashSet<int>();
		// The loop stops at the first book whose GROUP_NUM is 0, which the test uses as the end of
		// the table. Each row's QUEST_IDX must equal its position, its type string must round-trip
		// through the enum, and its description must be real text.
		for (int i = 0; QuestDaily.GetBook(i).GROUP_NUM != 0; i++)
		{
			QuestDaily.Book b = QuestDaily.GetBook(i);
			Assert.Equal(i, b.QUEST_IDX);
			Assert.Equal(b.QUEST_TYPE, QuestDaily.GetStringToDailyType(b.QUEST_TYPE).ToString());
			Assert.True(IsRealText(b.DESC_TXT_ID));
			groups.Add(b.GROUP_NUM);
		}
		// Across the whole table the groups must be exactly 1 to 5.
		Assert.Equal(new[] { 1, 2, 3, 4, 5 }, groups.OrderBy(g => g));

		// Mission ids 1 to 16 must name the enum member with the same number.
		for (int idx = 1; idx <= 16; idx++)
		{
			Assert.Equal(((QuestMission.MISSION_TYPE)idx).ToString(), QuestMission.GetQuestType(idx));
			Assert.True(IsRealText(QuestMission.GetQuestText(idx)));
		}
		for (int n = 1; n <= 3; n++)
			Assert.True(IsRealText(Item.GetBook((Item.eItem)n).NAME_TXT_ID) && IsRealText(Item.GetBook((Item.eItem)n).DESC_TXT_ID));
		for (int n = 1; n <= 4; n++)
			Assert.True(IsRealText(Skill.GetBook(n).NAME_TXT_ID) && IsRealText(Skill.GetBook(n).DESC_TXT_ID));
		// Checks ids 45 through 50.
		Assert.All(Enumerable.Range(45, 6), id => Assert.True(IsRealText(id)));
	}

	[Fact]
	public void TextDataSwitchesLanguageAndFallsBackToEnglish()
	{
		TextData.Load(SystemLanguage.Korean);
		Assert.Equal("추가 버블", Item.GetName(Item.eItem.ITEM1));
		// German has no table of its own here, so English text is expected.
		TextData.Load(SystemLanguage.German);
		Assert.Equal("Extra Bubble", Item.GetName(Item.eItem.ITEM1));
		// Id 0 and an id far past the table both give an empty string.
		Assert.Equal((string.Empty, string.Empty), (TextData.GetText(0), TextData.GetText(100000)));
	}

	/// <summary>
	/// Puts a recognisable value into every save table. The coupon list marks OCEAN500 as entered
	/// once, so AssertSample can tell that list survived.
	/// </summary>
	static void SetSample()
	{
		Item.SAVE_DATA.save_cnt = new int[Item.MAX_CNT];
		Item.SetCnt(Item.eItem.ITEM2, 7);
		Stage.SAVE_DATA.save_score = new int[Stage.MAX_CNT];
		Stage.SetScore(2, 1600);
		User.SAVE_DATA = new User.Data { language = SystemLanguage.Korean, is_bgm = false, is_fx = true };
		Coupon.SAVE_DATA = new Coupon.Data { szCoupon = new[] { "OCEAN500", "dummy", "dummy" }, nInputCount = 1 };
		DailyAds.SAVE_DATA = new DailyAds.Data { daily_time = 123, lastshow_time = 45, currentAds = 2 };
		QuestDaily.SAVE_DATA = new QuestDaily.Data { idx = new[] { 0, 3, 6 }, value = new[] { 0, 9, 0 },
			type = new[] { QuestDaily.DAILY_TYPE.BUBBLE_ACCRUE1, QuestDaily.DAILY_TYPE.BUBBLE_ACCRUE4, QuestDaily.DAILY_TYPE.USE_SKILL1 },
			complete = new[] { false, true, false }, quest_time = 77 };
		QuestMission.SAVE_DATA = new QuestMission.Data { idx = 5, value = 2, type = QuestMission.MISSION_TYPE.CLEAR_STAGE };
		Achievement.SAVE_DATA.save_cnt = new[] { 4, 0, 1 };
		Costume.SAVE_DATA.save_piece = new[] { 0, 3 };
	}

	/// <summary>
	/// Swaps each table for an empty Data, so any value seen afterwards must come from a load or a
	/// restore, not from memory.
	/// </summary>
	static void Clear()
	{
		Item.SAVE_DATA = new Item.Data();
		Stage.SAVE_DATA = new Stage.Data();
		User.SAVE_DATA = new User.Data();
		Coupon.SAVE_DATA = new Coupon.Data();
		DailyAds.SAVE_DATA = new DailyAds.Data();
		QuestDaily.SAVE_DATA = new QuestDaily.Data();
		QuestMission.SAVE_DATA = new QuestMission.Data();
		Achievement.SAVE_DATA = new Achievement.Data();
		Costume.SAVE_DATA = new Costume.Data();
	}

	static void LoadAll()
	{
		Item.Load(); Stage.Load(); User.Load(); Coupon.Load(); DailyAds.Load();
		QuestDaily.Load(); QuestMission.Load(); Achievement.Load(); Costume.Load();
	}

	static void AssertSample()
	{
		Assert.Equal(7, Item.GetCnt(Item.eItem.ITEM2));
		// A score of 1600 on stage 2 is expected to give 2 stars.
		Assert.Equal((1600, 2), (Stage.GetScore(2), Stage.GetStar(2)));
		Assert.Equal((SystemLanguage.Korean, false, true), (User.SAVE_DATA.language, User.SAVE_DATA.is_bgm, User.SAVE_DATA.is_fx));
		// USE_COUPON here proves the stored coupon list came back.
		Assert.Equal(Coupon.RESULT_CODE.USE_COUPON, Coupon.InputCoupon("OCEAN500"));
		Assert.Equal((123L, 45L, 2), (DailyAds.SAVE_DATA.daily_time, DailyAds.SAVE_DATA.lastshow_time, DailyAds.SAVE_DATA.currentAds));
		Assert.Equal((QuestDaily.DAILY_TYPE.BUBBLE_ACCRUE4, 9, true, 77L),
			(QuestDaily.SAVE_DATA.type[1], QuestDaily.SAVE_DATA.value[1], QuestDaily.SAVE_DATA.complete[1], QuestDaily.SAVE_DATA.quest_time));
		Assert.Equal((5, 2, QuestMission.MISSION_TYPE.CLEAR_STAGE), (QuestMission.SAVE_DATA.idx, QuestMission.SAVE_DATA.value, QuestMission.SAVE_DATA.type));
		Assert.Equal(new[] { 4, 0, 1 }, Achievement.SAVE_DATA.save_cnt);
		Assert.Equal(new[] { 0, 3 }, Costume.SAVE_DATA.save_piece);
	}

	[Fact]
	public void EverySaveTableSavesAndLoadsBack()
	{
		// Clearing PlayerPrefs first means every loaded value was written by this test's saves.
		PlayerPrefs.DeleteAll();
		SetSample();
		Item.Save(); Stage.Save(); User.Save(); Coupon.Save(); DailyAds.Save();
		QuestDaily.Save(); QuestMission.Save(); Achievement.Save(); Costume.Save();
		Clear();
		LoadAll();
		AssertSample();
	}

	[Fact]
	public void CloudBundleRestoresEveryTableAndAnEmptyOneChangesNothing()
	{
		SetSample();
		string szBundle = SaveDataMgr.SaveDataToCloudData();
		PlayerPrefs.DeleteAll();
		Clear();

		SaveDataMgr.CloudDataToSaveData(szBundle);
		AssertSample();
		Clear();
		LoadAll();	// restored tables were saved too
		AssertSample();

		// Both an empty string and null must leave every table unchanged.
		SaveDataMgr.CloudDataToSaveData(string.Empty);
		SaveDataMgr.CloudDataToSaveData(null);
		AssertSample();
	}

	[Fact]
	public void CouponIsAcceptedOnceAndUnknownCodesDoNotMatch()
	{
		// Three placeholder slots start the test with no real code entered.
		Coupon.SAVE_DATA = new Coupon.Data { szCoupon = new[] { "dummy", "dummy", "dummy" } };
		Assert.Equal(Coupon.RESULT_CODE.SUCCESS, Coupon.InputCoupon("BUBBLE100"));
		Coupon.UseCoupon("BUBBLE100");
		Assert.Equal(Coupon.RESULT_CODE.USE_COUPON, Coupon.InputCoupon("BUBBLE100"));
		Assert.Equal(Coupon.RESULT_CODE.SUCCESS, Coupon.InputCoupon("SHARKBABY"));
		// A lower-case code does not match, so matching is case-sensitive.
		Assert.Equal(Coupon.RESULT_CODE.NOTMATCH, Coupon.InputCoupon("bubble100"));
		Assert.Equal(Coupon.RESULT_CODE.NOTMATCH, Coupon.InputCoupon(string.Empty));
		Assert.Equal(100, Coupon.GetCouponRewardGold(Coupon.GetBookToCouponCode("BUBBLE100").COUPON_IDX));
	}

	[Fact]
	public void DailyQuestsDrawThreeGroupsAndCountToTheirToast()
	{
		// The draw is random, so it is repeated 20 times. Each draw must cover three distinct
		// groups above 0, and each stored type must match its table row.
		for (int n = 0; n < 20; n++)
		{
			QuestDaily.QuestDailyReset();
			int[] idx = QuestDaily.SAVE_DATA.idx;
			Assert.Equal(3, idx.Select(QuestDaily.GetQuestGroupNum).Where(g => g > 0).Distinct().Count());
			for (int i = 0; i < 3; i++)
				Assert.Equal(QuestDaily.GetQuestType(idx[i]), QuestDaily.SAVE_DATA.type[i].ToString());
		}

		TextData.Load(SystemLanguage.English);
		QuestToastUpdater.listText.Clear();
		// Slot 0 is quest 5, which needs 3 stage clears (see GetQuestValue(5) above). After two
		// clears its value is 2, so no toast is expected and the flag stays 0.
		QuestDaily.SAVE_DATA = new QuestDaily.Data { idx = new[] { 5, 0, 12 }, value = new int[3], complete = new bool[3],
			type = new[] { QuestDaily.DAILY_TYPE.CLEAR_STAGE, QuestDaily.DAILY_TYPE.BUBBLE_ACCRUE1, QuestDaily.DAILY_TYPE.CLEAR_STAGE_STAR } };
		QuestDaily.QuestComplet(QuestDaily.DAILY_TYPE.CLEAR_STAGE);
		QuestDaily.QuestComplet(QuestDaily.DAILY_TYPE.CLEAR_STAGE);
		QuestDaily.QuestNewImage();
		Assert.Equal((0, 0), (PlayerPrefs.GetInt(QuestDaily.PREF_DAILY_KEY), QuestToastUpdater.listText.Count));

		// Two more clears bring the value to 4, past the target of 3. One toast appears and the
		// flag is set to 1. Only slot 0 counted, because the other slots have other types.
		QuestDaily.QuestComplet(QuestDaily.DAILY_TYPE.CLEAR_STAGE);
		QuestDaily.QuestComplet(QuestDaily.DAILY_TYPE.CLEAR_STAGE);
		QuestDaily.QuestNewImage();
		Assert.Equal(new[] { "Clear 3 stages" }, QuestToastUpdater.listText);
		Assert.Equal(new[] { 4, 0, 0 }, QuestDaily.SAVE_DATA.value);
		Assert.Equal(1, PlayerPrefs.GetInt(QuestDaily.PREF_DAILY_KEY));

		// Once slot 0 is marked complete, QuestNewImage is expected to write the flag back to 0.
		QuestDaily.SAVE_DATA.complete[0] = true;
		QuestDaily.QuestNewImage();
		Assert.Equal(0, PlayerPrefs.GetInt(QuestDaily.PREF_DAILY_KEY));
	}

	[Fact]
	public void MissionResetFitsTheTableAndCountsToItsToast()
	{
		for (int n = 0; n < 20; n++)
		{
			QuestMission.QuestMissionReset();
			// Ids must fall in 1 to 16, the rows checked in the table test.
			Assert.InRange(QuestMission.SAVE_DATA.idx, 1, 16);
			Assert.Equal(QuestMission.GetQuestType(QuestMission.SAVE_DATA.idx), QuestMission.SAVE_DATA.type.ToString());
		}

		TextData.Load(SystemLanguage.English);
		QuestToastUpdater.listText.Clear();
		QuestMission.SAVE_DATA = new QuestMission.Data { idx = 6, type = QuestMission.MISSION_TYPE.USE_SKILL1 };
		// A completion of another type must not count toward a USE_SKILL1 mission.
		QuestMission.QuestComplet(QuestMission.MISSION_TYPE.USE_SKILL2);
		QuestMission.QuestComplet(QuestMission.MISSION_TYPE.USE_SKILL1);
		QuestMission.QuestComplet(QuestMission.MISSION_TYPE.USE_SKILL1);
		QuestMission.QuestNewImage();
		Assert.Equal((0, 0), (PlayerPrefs.GetInt(QuestMission.PREF_MISSION_KEY), QuestToastUpdater.listText.Count));

		// This is the third USE_SKILL1 completion, and it triggers the single toast.
		QuestMission.QuestComplet(QuestMission.MISSION_TYPE.USE_SKILL1);
		QuestMission.QuestNewImage();
		Assert.Equal(new[] { "Use Red Burst 3 times" }, QuestToastUpdater.listText);
		Assert.Equal(1, PlayerPrefs.GetInt(QuestMission.PREF_MISSION_KEY));
	}

	/// <summary>
	/// Only sources on active objects under the sound singleton are returned, because
	/// includeInactive defaults to false.
	/// </summary>
	static AudioSource[] Sources() => Singleton<SndMgr>.Instance.GetComponentsInChildren<AudioSource>();
	static AudioSource Source(string _name) => Sources().FirstOrDefault(s => s.clip.name == _name);

	[Fact]
	public void SingletonRemakesItsObjectOnceTheOldOneIsDestroyed()
	{
		SndMgr first = Singleton<SndMgr>.Instance;
		Assert.Same(first, Singleton<SndMgr>.Instance);
		EngineLoop.Clear();	// a scene change keeps it
		Assert.Same(first, Singleton<SndMgr>.Instance);
		// Reset destroys the kept object, so the next Instance builds a new one. That new one is
		// live and differs from first.
		EngineLoop.Reset();
		Assert.True(Singleton<SndMgr>.Instance && first != Singleton<SndMgr>.Instance);
	}

	[Fact]
	public void SoundPlaysOneBgmAtATimeThroughSndMgrAndHonoursUserSettings()
	{
		EngineLoop.Reset();
		Sound.StopBgm();
		User.SAVE_DATA.is_bgm = User.SAVE_DATA.is_fx = true;
		// Chapter 1 is started straight through SndMgr by path. The title BGM started next with
		// false must replace it, and must not loop.
		Singleton<SndMgr>.Instance.PlayBgm("Sound/BGM/chapter1", 1f, true);
		Sound.PlayBgm(Sound.eType.BG_TITLE_MAIN, false);
		Assert.Equal((false, true), (Sound.IsPlayingBgm(Sound.eType.BG_CHAPTER1), Sound.IsPlayingBgm(Sound.eType.BG_TITLE_MAIN)));

		Sound.PauseBgm(Sound.eType.BG_TITLE_MAIN);
		Assert.False(Sound.IsPlayingBgm(Sound.eType.BG_TITLE_MAIN));
		Sound.ResumeBgm(Sound.eType.BG_TITLE_MAIN);	// resumed, not restarted with loop on
		// 0.6 is the volume the title source is expected to carry.
		Assert.Equal((true, 0.6f, false), (Sound.IsPlayingBgm(Sound.eType.BG_TITLE_MAIN), Source("title").volume, Source("title").loop));
		Assert.False(Singleton<SndMgr>.Instance.ResumeBgm("title"));	// nothing paused
		Sound.StopBgm();
		Assert.Equal((false, Sound.eType.NONE), (Sound.IsPlayingBgm(Sound.eType.BG_TITLE_MAIN), Sound.CURR_BGM));
		Sound.ResumeBgm(Sound.eType.BG_CHAPTER2);	// nothing paused: starts it
		Assert.True(Sound.IsPlayingBgm(Sound.eType.BG_CHAPTER2));

		Sound.PlayEff(Sound.eType.FX_CLICK, true);
		Assert.True(Source("click").isPlaying && Source("click").loop);
		Sound.StopEff(Sound.eType.FX_CLICK);
		Assert.False(Source("click").isPlaying);

		// With both settings off nothing plays. No "good" source is even created.
		User.SAVE_DATA.is_bgm = User.SAVE_DATA.is_fx = false;
		Sound.PlayBgm(Sound.eType.BG_CHAPTER1);
		Sound.PlayEff(Sound.eType.FX_GOOD);
		Assert.DoesNotContain(Sources(), s => s.isPlaying);
		Assert.Null(Source("good"));
	}

	[Fact]
	public void DailyResetStartsANewDayAndSavesIt()
	{
		// The value is set to 4 before the reset. Replacing SAVE_DATA with a value of 9 and then
		// loading proves that the reset saved 0, together with a daily_time taken between the two
		// clock readings.
		DailyAds.SAVE_DATA.currentAds = 4;
		long nBefore = DateTime.Now.Ticks;
		DailyAds.DailyReset();
		DailyAds.SAVE_DATA = new DailyAds.Data { currentAds = 9 };
		DailyAds.Load();
		Assert.Equal(0, DailyAds.SAVE_DATA.currentAds);
		Assert.InRange(DailyAds.SAVE_DATA.daily_time, nBefore, DateTime.Now.Ticks);
	}
}
