/*
 * Runs three daily quest slots. QuestDailyReset draws them from a CSV table so that each slot
 * comes from a different quest group, QuestComplet counts game events against the slots, and
 * QuestNewImage turns the counts into a PlayerPrefs flag. Slot state lives in parallel arrays in
 * SAVE_DATA, indexed 0 to 2, and is kept as JSON in PlayerPrefs. Table rows are found by QUEST_IDX
 * through the getters at the bottom. QuestDailyReset does not save, so a caller must call Save
 * afterwards to keep the new slots.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using SOLVITIX;

public class QuestDaily
{
	const string SAVE_KEY = "questdaily_save.dat";
	const string FILE_NAME = "questdaily_data.csv";
	public const string PREF_DAILY_KEY = "UPDATE_DAILY";

	/// <summary>
	/// Number of quest slots. Every array in Data is built with this length.
	/// </summary>
	const int QuestCount = 3;
	/// <summary>
	/// Group numbers run from 1 to GroupNum, and the reset gives each slot a different group.
	/// </summary>
	const int GroupNum = 5;

	public enum DAILY_TYPE
	{
		BUBBLE_ACCRUE1 = 0,
		BUBBLE_ACCRUE2,
		BUBBLE_ACCRUE3,
		BUBBLE_ACCRUE4,
		BUBBLE_ACCRUE5,
		CLEAR_STAGE,
		USE_SKILL1,
		USE_SKILL2,
		USE_SKILL3,
		USE_SKILL4,
		CLEAR_STAGE_SCORE3000,
		CLEAR_STAGE_SCORE5000,
		CLEAR_STAGE_STAR,
		OPEN_BOX,

		MAX,
	}

	//------------------------------------------------------------------
	// 데이터 테이블 구조
	//------------------------------------------------------------------
	[System.Serializable]
	public struct Data
	{
		/// <summary>
		/// QUEST_IDX value chosen for each slot by the reset.
		/// </summary>
		public int[] idx;
		public int[] value;		// 카운팅을 위한 변수
		public DAILY_TYPE[] type;	// 카운팅 타입
		public bool[] complete;		// 보상을 받았는지 체크
		public long quest_time;	// 퀘스트 시간 체크 위해서...
	};
	/// <summary>
	/// After Load, these arrays are whatever was saved, not necessarily the QuestCount-length
	/// arrays built in the constructor.
	/// </summary>
	public static Data SAVE_DATA;

	//------------------------------------------------------------------
	// 엑셀 데이터 테이블 구조
	//------------------------------------------------------------------
	public struct Book
	{
		public int QUEST_IDX;		// 쿼스트 아이디.

		public int GROUP_NUM;		// 출제되기 위한 그룹 검색

		public string QUEST_TYPE;	// DAILY_TYPE 검색
		public int QUEST_VALUE;		// 임무 달성에 필요한 양	

		public string GIFT_TYPE;	// 완료시 보상 타입.
		public int GIFT_QTY;		// 보상 수량.

		public int DESC_TXT_ID;		// 임무 내용 텍스트키.
	};
	private static List<Book> mBooks = new List<Book>();

	// 테스트용 코딩.
	private static Dictionary<string, int> xx;

	static QuestDaily()
	{
        SAVE_DATA = new Data();

		mBooks.Clear();

		SAVE_DATA.idx = new int[QuestCount];
		SAVE_DATA.value = new int[QuestCount];
		SAVE_DATA.type = new DAILY_TYPE[QuestCount];
		SAVE_DATA.complete = new bool[QuestCount];
		SAVE_DATA.quest_time = 0;

		Load();
    }

	//------------------------------------------------------------------
	// 세이브, 로드
	//------------------------------------------------------------------
	public static void Save()
	{
		PlayerPrefs.SetString(SAVE_KEY, SaveDataToString());
	}

	public static void Load()
	{
		string json = PlayerPrefs.GetString(SAVE_KEY, string.Empty);
		if (string.IsNullOrEmpty(json))
			Save();
		else
			SAVE_DATA = JsonUtility.FromJson<Data>(json);
	}

	public static string SaveDataToString()
	{
		return JsonUtility.ToJson(SAVE_DATA);
	}

	public static void StringToSaveData(string _json)
	{
		if (!string.IsNullOrEmpty(_json))
		{
			SAVE_DATA = JsonUtility.FromJson<Data>(_json);
			Save();
		}
	}

	//------------------------------------------------------------------
	// 엑셀 데이터 읽기
	//------------------------------------------------------------------
	private static List<Book> GetBooks()
	{
		if (mBooks.Count <= 0)
		{
			string szBuffer = DataMgr.FileLoad(FILE_NAME);
			mBooks = SOLVITIX.CSVReader.MakeList<Book>(szBuffer, 1);
		}

		return mBooks;
    }

	public static Book GetBook(int _id)
    {
        if (_id < GetBooks().Count)
            return GetBooks()[_id];
        return new Book();
    }
    
	//------------------------------------------------------------------
	// 퀘스트 리셋
	//------------------------------------------------------------------
	public static void QuestDailyReset()
    {
		List<int> _listQuestNum = new List<int>();
        for (int i = 0; i < GroupNum; i++)
        {
			// Range(int, int) excludes its upper bound, so this draws 1 to GroupNum. A repeated
			// number undoes the step with i-- and draws again, until all five numbers are listed
			// once, for example [3,1,5,2,4].
			int _rNum = UnityEngine.Random.Range(1, GroupNum +1);
            if (!_listQuestNum.Contains(_rNum))
            {
				_listQuestNum.Add(_rNum);
			}
			else
			{
				i--;
			}
		}

		List<Book> _books = GetBooks();
		// Only the first QuestCount groups of that shuffle are used, one per slot.
		for (int i=0;i< QuestCount;i++)
		{
			do
			{								
				// Draws a row position and keeps it only when that quest's group matches the
				// slot's group. The position is passed on as a QUEST_IDX, so the lookups line up
				// when the table's QUEST_IDX values run 0, 1, 2 and so on in row order. The loop
				// ends only once a matching row is drawn.
				SAVE_DATA.idx[i] = UnityEngine.Random.Range(0, _books.Count);
				if (_listQuestNum[i] != GetQuestGroupNum( SAVE_DATA.idx[i]))
				{
					continue;
				}
				else
				{
					break;
				}
			} while (true);

			// Each new slot starts at zero progress and unclaimed. Its type is cached so
			// QuestComplet can match events without a table lookup.
			SAVE_DATA.value[i] = 0;
			SAVE_DATA.type[i] = GetStringToDailyType(GetQuestType(SAVE_DATA.idx[i]));
			SAVE_DATA.complete[i] = false;
		}
    }

	public static DAILY_TYPE GetStringToDailyType(string _szType)
    {
		// Exact, case-sensitive match. Any string not listed, including the empty string returned
		// for a missing row, falls back to BUBBLE_ACCRUE1.
		DAILY_TYPE _type = DAILY_TYPE.BUBBLE_ACCRUE1;
        switch (_szType)
        {
			case "BUBBLE_ACCRUE1":			_type = DAILY_TYPE.BUBBLE_ACCRUE1; break;
			case "BUBBLE_ACCRUE2":			_type = DAILY_TYPE.BUBBLE_ACCRUE2; break;
			case "BUBBLE_ACCRUE3":			_type = DAILY_TYPE.BUBBLE_ACCRUE3; break;
			case "BUBBLE_ACCRUE4":			_type = DAILY_TYPE.BUBBLE_ACCRUE4; break;
			case "BUBBLE_ACCRUE5":			_type = DAILY_TYPE.BUBBLE_ACCRUE5; break;
			case "CLEAR_STAGE":				_type = DAILY_TYPE.CLEAR_STAGE; break;
			case "USE_SKILL1":				_type = DAILY_TYPE.USE_SKILL1; break;
			case "USE_SKILL2":				_type = DAILY_TYPE.USE_SKILL2; break;
			case "USE_SKILL3":				_type = DAILY_TYPE.USE_SKILL3; break;
			case "USE_SKILL4":				_type = DAILY_TYPE.USE_SKILL4; break;
			case "CLEAR_STAGE_SCORE3000":	_type = DAILY_TYPE.CLEAR_STAGE_SCORE3000; break;
			case "CLEAR_STAGE_SCORE5000":	_type = DAILY_TYPE.CLEAR_STAGE_SCORE5000; break;
			case "CLEAR_STAGE_STAR":			_type = DAILY_TYPE.CLEAR_STAGE_STAR; break;
			case "OPEN_BOX":				_type = DAILY_TYPE.OPEN_BOX; break;
        }

		return _type;
    }

	//------------------------------------------------------------------
	// 해당 퀘스트 실행
	//------------------------------------------------------------------
	public static void QuestComplet(DAILY_TYPE _eType)
    {
        for(int i=0;i< QuestCount; i++)
        {
            // Every slot of this type counts, so two slots that share a type both advance from one
            // event.
            if(_eType == SAVE_DATA.type[i])
            {
				// Saving after each increment persists every counted event right away.
				SAVE_DATA.value[i] += 1;
                Save();

                // This is an equality test, not >=, so the toast text is added once, on the event
                // that reaches the goal. With a goal of 3, the step from 2 to 3 adds it and the
                // step from 3 to 4 does not.
                if (SAVE_DATA.value[i] == GetQuestValue(SAVE_DATA.idx[i]))
                {
					QuestToastUpdater.listText.Add(SOLVITIX.TextData.GetText(GetQuestText(SAVE_DATA.idx[i])));
				}
            }
		}
    }

	public static void QuestNewImage()
    {
		bool _isComplete = false;
        for (int i = 0; i < QuestCount; i++)
        {
            // A slot is ready when its value has reached the goal and its complete flag, the claim
            // marker, is still false.
            if (SAVE_DATA.value[i] >= GetQuestValue(SAVE_DATA.idx[i]) && SAVE_DATA.complete[i] == false)
            {
				_isComplete = true;
			}
        }

		// The flag is 1 if any slot is ready and 0 otherwise, and it is rewritten on every call.
		if ( _isComplete )
			PlayerPrefs.SetInt(PREF_DAILY_KEY, 1);
		else
			PlayerPrefs.SetInt(PREF_DAILY_KEY, 0);
    }

	//------------------------------------------------------------------
	// 게임 문제 출제를 위한 그룹에 대한 정보
	//------------------------------------------------------------------
	public static int GetQuestGroupNum(int _nQuestIdx)
	{
		List<Book> _books = GetBooks();
		for (int i = 0; i < _books.Count; i++)
		{
			if (_books[i].QUEST_IDX == _nQuestIdx)
			{
				return _books[i].GROUP_NUM;
			}
		}

		// 0 is never a drawn group number, since groups run 1 to GroupNum, so the reset loop
		// always rejects an unknown index.
		return 0;
	}

	//------------------------------------------------------------------
	// 게임에서 카운팅을 체크하기 위해
	//------------------------------------------------------------------
	public static string GetQuestType(int _nQuestIdx)
	{
		List<Book> _books = GetBooks();
		for (int i = 0; i < _books.Count; i++)
		{
			if (_books[i].QUEST_IDX == _nQuestIdx)
			{
				return _books[i].QUEST_TYPE;
			}
		}

		return string.Empty;
    }

	public static int GetQuestValue(int _nQuestIdx)
	{
		List<Book> _books = GetBooks();
		for (int i = 0; i < _books.Count; i++)
		{
			if (_books[i].QUEST_IDX == _nQuestIdx)
			{
				return _books[i].QUEST_VALUE;
			}
		}

		return 0;
	}

	public static string GetQuestGiftType(int _nQuestIdx)
	{
		List<Book> _books = GetBooks();
		for (int i = 0; i < _books.Count; i++)
		{
			if (_books[i].QUEST_IDX == _nQuestIdx)
			{
				return _books[i].GIFT_TYPE;
			}
		}

		// A missing row gives the GOLD gift type rather than an empty string.
		return "GOLD";
    }

	public static int GetQuestGiftQty(int _nQuestIdx)
	{
		List<Book> _books = GetBooks();
		for (int i = 0; i < _books.Count; i++)
		{
			if (_books[i].QUEST_IDX == _nQuestIdx)
			{
				return _books[i].GIFT_QTY;
			}
		}

		return 0;
    }

	public static int GetQuestText(int _nQuestIdx)
	{
		List<Book> _books = GetBooks();
		for (int i = 0; i < _books.Count; i++)
		{
			if (_books[i].QUEST_IDX == _nQuestIdx)
			{
				return _books[i].DESC_TXT_ID;
			}
		}

		return 0;
	}
}
