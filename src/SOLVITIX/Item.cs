/*
 * Keeps the owned count of each item in eItem as JSON in PlayerPrefs, and reads item names and
 * descriptions from a CSV table. Enum values start at 1 because NONE is 0, so every lookup
 * subtracts one: ITEM1 maps to array slot and row 0, and ITEM3 maps to 2. The static constructor
 * sizes the count array, then Load overlays the saved data. SetCnt and AddCnt change counts in
 * memory only, so Save must be called to persist them.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

namespace SOLVITIX
{
	public class Item
	{
		const string SAVE_KEY = "item_save.dat";
		const string FILE_NAME = "item_data.csv";

		public enum eItem : byte
		{
			NONE = 0,

			ITEM1,
			ITEM2,
			ITEM3,

			MAX
		}

		//------------------------------------------------------------------
		// 데이터 테이블 구조.
		//------------------------------------------------------------------
		[System.Serializable]
		public struct Data
		{
			public int[] save_cnt;	// 각 아이템 보유 갯수.
		}
		/// <summary>
		/// Shared counts. Load and StringToSaveData replace the whole array with the saved one.
		/// </summary>
		public static Data SAVE_DATA;

		//------------------------------------------------------------------
		// 엑셀 데이터 테이블 구조
		//------------------------------------------------------------------
		public struct Book
		{
			public byte	ITEM_ID;

			public int NAME_TXT_ID;							// 아이템 명칭.
			public int DESC_TXT_ID;							// 아이템 설명.
			public int IAP_ID;								// 구입불가 아이템일 시 그때 사용할 IAP_ID
		}
		private static List<Book> mBooks = new List<Book>();

		static Item()
		{
			SAVE_DATA = new Data();

			mBooks.Clear();

            // 저장데이터 보유 갯수 초기화
			SAVE_DATA.save_cnt = new int[MAX_CNT];

			// Runs after the array is sized, so a saved array replaces the fresh zeros. With no
			// save, the zeros are written out.
			Load();
		}
		//------------------------------------------------------------------
		// 게임원본 데이터 카운트
		//------------------------------------------------------------------
		public static int MAX_CNT
		{
			get
			{
				// At least 3, so ITEM1 to ITEM3 always have a slot even when the table is shorter
				// or empty. For example, 2 rows still gives 3, and 5 rows gives 5.
				int _cnt = GetBooks().Count;
				// 아이템은 3개,
				return _cnt >= 3 ? _cnt : 3;
			}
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
			if( false == string.IsNullOrEmpty(_json) )
			{
				SAVE_DATA = JsonUtility.FromJson<Data>(_json);				
				Save();
			}
		}

		//------------------------------------------------------------------
		// 엑셀 데이터 읽기.
		//------------------------------------------------------------------
		private static List<Book> GetBooks()
		{
			if( mBooks.Count <= 0 )
			{				
				string szBuffer = DataMgr.FileLoad(FILE_NAME);
				mBooks = SOLVITIX.CSVReader.MakeList<Book>( szBuffer, 1 );
			}

			return mBooks;
		}
		public static Book GetBook(Item.eItem _eitem)
		{
			// NONE gives -1 here and gets the empty Book.
			int _nItem = (int)_eitem - 1; // 0번 제외를 위해서 1을 뺏음.
			List<Book> _books = GetBooks();
            if ( _nItem >= 0 && _nItem < _books.Count)
				return _books[_nItem];
            return new Book();
		}

		//------------------------------------------------------------------
		// 아이템 문자열 읽기.
		//------------------------------------------------------------------
		public static string GetName( Item.eItem _eitem )
		{
			return TextData.GetText( GetBook( _eitem ).NAME_TXT_ID );
		}
		public static string GetDescription( Item.eItem _eitem )
		{
			return TextData.GetText( GetBook( _eitem ).DESC_TXT_ID );
		}

		//------------------------------------------------------------------
		// 아이템 현재 갯수 읽기.
		//------------------------------------------------------------------
		public static int GetCnt( Item.eItem _eitem )
		{
			// NONE gives index -1 and throws IndexOutOfRangeException, so only ITEM1 to ITEM3 are
			// valid here.
			return SAVE_DATA.save_cnt[(int)_eitem - 1]; // 0번 제외를 위해서 1을 뺏음.
		}

		public static void SetCnt( Item.eItem _eitem, int _cnt )
		{
			// A negative count is clamped to 0. No upper limit is applied.
			SAVE_DATA.save_cnt[(int)_eitem - 1] = (_cnt < 0 ? 0 : _cnt);
		}

		public static void AddCnt( Item.eItem _eitem, int _add )
		{
			// Reads the count, then writes it back through SetCnt, so a removal below zero stops
			// at 0. For example, a count of 2 plus -5 gives -3, which is stored as 0.
			SetCnt( _eitem, GetCnt( _eitem ) + _add );
		}
    }
}
