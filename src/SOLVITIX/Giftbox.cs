/*
 * Reads a gift table of type, quantity and chance from a CSV resource. The static constructor
 * loads it once into a shared list. Callers address rows by position: GetBook checks the bound,
 * but GetGiftType, GetGiftQty and GetGiftChance index the list directly, so an out-of-range index
 * throws ArgumentOutOfRangeException.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

namespace SOLVITIX
{
	public class Giftbox
	{
		const string FILE_NAME = "giftbox_data.csv";

		public enum eType : byte
		{
			NONE = 0,

			GOLD,
			ITEM1,
			ITEM2,
			ITEM3,
			PIECE,

			MAX
		}

		//------------------------------------------------------------------
		// 엑셀 데이터 테이블 구조
		//------------------------------------------------------------------
		public struct Book
		{
			public string GIFT_TYPE;
			public int GIFT_QTY;
			public int GIFT_CHANCE;
		}
		private static List<Book> mBooks = new List<Book>();

		static Giftbox()
		{
			mBooks.Clear();

			GetBooks();
		}

		//------------------------------------------------------------------
		// 엑셀 데이터 읽기
		//------------------------------------------------------------------
		public static List<Book> GetBooks()
		{
			if (mBooks.Count <= 0)
			{
				string szBuffer = DataMgr.FileLoad(FILE_NAME);
				mBooks = SOLVITIX.CSVReader.MakeList<Book>(szBuffer, 1);
			}

			return mBooks;
		}

		public static Book GetBook(int _nIdx)
		{
			List<Book> _books = GetBooks();

			if (_nIdx < _books.Count)
				return _books[_nIdx];

			return new Book();
		}

		//------------------------------------------------------------------
		// 박스 타입 리턴
		//------------------------------------------------------------------
		public static eType GetGiftType(int _nIndex)
		{
			Book _book = GetBooks()[_nIndex];

			// Exact string match. Any other value, including null, maps to GOLD, so NONE and MAX
			// are never returned.
			if (_book.GIFT_TYPE == "GOLD")
			{
				return eType.GOLD;
			}
			else if (_book.GIFT_TYPE == "ITEM1")
			{
				return eType.ITEM1;
			}
			else if (_book.GIFT_TYPE == "ITEM2")
			{
				return eType.ITEM2;
			}
			else if (_book.GIFT_TYPE == "ITEM3")
			{
				return eType.ITEM3;
			}
			else if(_book.GIFT_TYPE == "PIECE")
			{
				return eType.PIECE;
			}

			return eType.GOLD;
		}

		public static int GetGiftQty(int _nIndex)
		{
			return GetBooks()[_nIndex].GIFT_QTY;
		}

		public static int GetGiftChance(int _nIndex)
		{
			return GetBooks()[_nIndex].GIFT_CHANCE;
		}

		public static int MAX_CNT
		{
			get
			{
				// Row count, which is the exclusive upper bound for the position-based getters.
				return GetBooks().Count;
			}
		}
	}
}
