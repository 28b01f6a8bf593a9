/*
 * Checks player-entered coupon codes against a table loaded from a CSV resource, and keeps the
 * list of redeemed codes as a JSON string in PlayerPrefs. The static constructor sizes the
 * redeemed list to the table's row count, then lets Load overlay any saved state. InputCoupon only
 * classifies a code and records nothing, so a caller that gets SUCCESS must call UseCoupon, which
 * stores the code and saves. The reward getters find rows by COUPON_IDX, while GetBook takes a row
 * position.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Coupon
{
	const string SAVE_KEY = "coupon_save.dat";
	const string FILE_NAME = "coupon_data.csv";

	public enum RESULT_CODE : int
	{
		NONE		= 0,
		SUCCESS		= 100,
		USE_COUPON	= 200,
		FAILED		= 300,
		NOTMATCH	= 500,
	};

	//------------------------------------------------------------------
	// 데이터 테이블 구조
	//------------------------------------------------------------------
	[System.Serializable]
	public struct Data
	{
		public string[] szCoupon;
		public int nInputCount;
	};
	/// <summary>
	/// Shared redeemed-code state. Load and StringToSaveData replace the whole struct, so after
	/// loading, the szCoupon array has whatever length was saved.
	/// </summary>
	public static Data SAVE_DATA;

	//------------------------------------------------------------------
	// 엑셀 데이터 테이블 구조
	//------------------------------------------------------------------
	public struct Book
	{
		public int COUPON_IDX;
		public string COUPON_CODE;
		public int REWARD_GOLD;
		public int REWARD_ITEM1;
		public int REWARD_ITEM2;
		public int REWARD_ITEM3;
	};
	private static List<Book> mBooks = new List<Book>();

	static Coupon()
	{
        SAVE_DATA = new Data();

		mBooks.Clear();

		SAVE_DATA.nInputCount = 0;

		// One slot per table row, each filled with a placeholder, so the array can hold as many
		// redeemed codes as there are coupons. Calling GetBooks here is what triggers the first
		// CSV load.
		SAVE_DATA.szCoupon = new string[GetBooks().Count];
		for (int i = 0; i < GetBooks().Count; i++)
			SAVE_DATA.szCoupon[i] = "dummy";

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
		// With no saved entry, the defaults built in the constructor are written out so that later
		// loads find data under the key.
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
		// The table loads on first use. If the loaded list is empty, the next call tries the load
		// again.
		if(mBooks.Count <= 0)
		{
			string szBuffer = SOLVITIX.DataMgr.FileLoad(FILE_NAME);
			mBooks = SOLVITIX.CSVReader.MakeList<Book>(szBuffer, 1);
		}
		
		return mBooks;
    }

	public static Book GetBook(int _id)
    {
        // _id is a row position, not a COUPON_IDX. A position at or past the row count returns a
        // default Book with a null code and zero rewards.
        if (_id < GetBooks().Count)
            return GetBooks()[_id];
        return new Book();
    }

	public static RESULT_CODE InputCoupon(string _szCouponCode)
	{
		bool _isCheck = false;

		for (int i = 0; i < GetBooks().Count; i++)
		{
			// Ordinal, case-sensitive comparison. The loop keeps going after a hit, so a code that
			// appears twice in the table gives the same result.
			if (string.Equals(GetBooks()[i].COUPON_CODE, _szCouponCode))
            {
				_isCheck = true;
			}
		}

		// Unknown codes return NOTMATCH before the redeemed list is read. A known code already in
		// szCoupon returns USE_COUPON; otherwise the result is SUCCESS.
		if (_isCheck)
		{
			for (int i = 0; i < SAVE_DATA.szCoupon.Length; i++)
			{
				if (string.Equals(SAVE_DATA.szCoupon[i], _szCouponCode))
					return RESULT_CODE.USE_COUPON;
			}

			return RESULT_CODE.SUCCESS;
		}
		else
		{
			return RESULT_CODE.NOTMATCH;
		}
	}

	public static void UseCoupon(string _szCouponCode)
	{
		// Writes into the next free slot and saves at once. nInputCount must stay below
		// szCoupon.Length: with 4 table rows, a fifth call would index slot 4 and throw.
		SAVE_DATA.szCoupon[SAVE_DATA.nInputCount] = _szCouponCode;
		SAVE_DATA.nInputCount++;
        Save();
	}

	public static Book GetBookToCouponCode(string _szCouponCode)
	{
		for (int i = 0; i < GetBooks().Count; i++)
		{
			if (string.Equals(GetBooks()[i].COUPON_CODE, _szCouponCode))
				return GetBooks()[i];
		}

		// When no row has this code, the result is a default Book with a null code and zero
		// rewards.
		return new Book();
    }

	public static string GetCouponCode(int _nIdx)
    {
		List<Book> _booklist = GetBooks();

        for (int i = 0; i < _booklist.Count; i++)
        {
            // The first row whose COUPON_IDX equals _nIdx wins. The reward getters below use the
            // same scan and return 0 when nothing matches.
            if (_booklist[i].COUPON_IDX == _nIdx)
                return _booklist[i].COUPON_CODE;
        }

        return string.Empty;
    }

	public static int GetCouponRewardGold(int _nIdx)
	{
		List<Book> _booklist = GetBooks();

		for (int i = 0; i < _booklist.Count; i++)
		{
			if (_booklist[i].COUPON_IDX == _nIdx)
				return _booklist[i].REWARD_GOLD;
		}

		return 0;
	}

    public static int GetCouponRewardItem1(int _nIdx)
    {
        List<Book> _booklist = GetBooks();

        for (int i = 0; i < _booklist.Count; i++)
        {
            if (_booklist[i].COUPON_IDX == _nIdx)
                return _booklist[i].REWARD_ITEM1;
        }

        return 0;
    }

	public static int GetCouponRewardItem2(int _nIdx)
    {
        List<Book> _booklist = GetBooks();

        for (int i = 0; i < _booklist.Count; i++)
        {
            if (_booklist[i].COUPON_IDX == _nIdx)
                return _booklist[i].REWARD_ITEM2;
        }

        return 0;
    }

    public static int GetCouponRewardItem3(int _nIdx)
    {
        List<Book> _booklist = GetBooks();

        for (int i = 0; i < _booklist.Count; i++)
        {
            if (_booklist[i].COUPON_IDX == _nIdx)
                return _booklist[i].REWARD_ITEM3;
        }

        return 0;
    }

}
