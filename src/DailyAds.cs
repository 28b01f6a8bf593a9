/*
 * Holds a daily ad counter and two tick timestamps as JSON in PlayerPrefs, next to a read-only
 * reward table loaded lazily from a CSV resource. The static constructor zeroes the state, then
 * Load overlays whatever was saved. DailyReset starts a new day by zeroing the counter, stamping
 * the current time and saving. The reward getters find rows by REWARD_IDX.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DailyAds
{
	const string SAVE_KEY = "dailyads_save.dat";
	const string FILE_NAME = "dailyads_data.csv";

	public enum RESULT_CODE : int
	{
		NONE = 0,
	};

	//------------------------------------------------------------------
	// 데이터 테이블 구조
	//------------------------------------------------------------------
	[System.Serializable]
	public struct Data
	{
		public long daily_time;
		public long lastshow_time;
		public int currentAds;
	};
	/// <summary>
	/// Shared state. Load and StringToSaveData replace the whole struct at once.
	/// </summary>
	public static Data SAVE_DATA;

	//------------------------------------------------------------------
	// 엑셀 데이터 테이블 구조
	//------------------------------------------------------------------
	public struct Book
	{
		public int REWARD_IDX;
		public string REWARD_TEXT1;
		public string REWARD_TEXT2;
		public string REWARD_TYPE;
		public int REWARD_QTY;
        public int WAIT_TIME;
	};
	private static List<Book> mBooks = new List<Book>();

	static DailyAds()
	{
        SAVE_DATA = new Data();

		mBooks.Clear();

        SAVE_DATA.daily_time = 0;
		SAVE_DATA.lastshow_time = 0;
        SAVE_DATA.currentAds = 0;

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
		// On first run nothing is stored yet, so the zeroed defaults are written to create the
		// key.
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
		// Empty input is ignored and the current state stays as it is. Otherwise the parsed data
		// replaces it and is saved right away.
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
		// The table loads on first use. If the result is empty, the next call tries again.
		if (mBooks.Count <= 0)
		{
			string szBuffer = SOLVITIX.DataMgr.FileLoad(FILE_NAME);
			mBooks = SOLVITIX.CSVReader.MakeList<Book>(szBuffer, 1);
		}

		return mBooks;
    }

	public static Book GetBook(int _id)
	{
		// _id is a row position, not a REWARD_IDX. A position past the end returns a default Book.
		if (_id < GetBooks().Count)
			return GetBooks()[_id];
		return new Book();
	}

	public static void DailyReset()
	{
		SAVE_DATA.currentAds = 0;
		// Stored as ticks of local DateTime.Now, so new DateTime(daily_time) rebuilds the moment
		// of the reset.
		SAVE_DATA.daily_time = DateTime.Now.Ticks;
		Save();
	}


	public static string GetRewardText1(int _nIdx)
	{
		List<Book> _books = GetBooks();
        for(int i=0;i<_books.Count;i++)
        {
			// Finds the first row with this REWARD_IDX. Each getter below does the same and
			// returns an empty string or 0 when no row matches.
			if(_books[i].REWARD_IDX == _nIdx)
			{
				return _books[i].REWARD_TEXT1;
			}
		}

        return string.Empty;
    }

    public static string GetRewardText2(int _nIdx)
    {
        List<Book> _books = GetBooks();
        for (int i = 0; i < _books.Count; i++)
        {
            if (_books[i].REWARD_IDX == _nIdx)
            {
				return _books[i].REWARD_TEXT2;
			}
		}

        return string.Empty;
    }

	public static string GetRewardType(int _nIdx)
    {
        List<Book> _books = GetBooks();
        for (int i = 0; i < _books.Count; i++)
        {
            if (_books[i].REWARD_IDX == _nIdx)
            {
				return _books[i].REWARD_TYPE;
			}
		}

        return string.Empty;
    }

    public static int GetRewardQty(int _nIdx)
    {
        List<Book> _books = GetBooks();
        for (int i = 0; i < _books.Count; i++)
        {
            if (_books[i].REWARD_IDX == _nIdx)
            {
                return _books[i].REWARD_QTY;
			}
		}

        return 0;
    }
}
