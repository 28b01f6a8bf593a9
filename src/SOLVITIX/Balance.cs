using System.Collections.Generic;

namespace SOLVITIX
{
	/// <summary>
	/// Game balance values, one row a key: ID is the eType name, VALUE a number.
	/// </summary>
	public class Balance
	{
		const string FILE_NAME = "balance_data.csv";

		public enum eType
		{
			NONE = 0,

			CONTINUE_TURN_QTY,	// shots given by a continue
		}

		//------------------------------------------------------------------
		// 엑셀 데이터 테이블 구조
		//------------------------------------------------------------------
		public struct Book
		{
			public string ID;
			public float VALUE;
		}
		private static List<Book> mBooks = new List<Book>();

		//------------------------------------------------------------------
		// 엑셀 데이터 읽기
		//------------------------------------------------------------------
		private static List<Book> GetBooks()
		{
			// A table that loads with zero rows is read from disk again on every call.
			if (mBooks.Count <= 0)
			{
				string szBuffer = DataMgr.FileLoad(FILE_NAME);
				mBooks = SOLVITIX.CSVReader.MakeList<Book>(szBuffer, 1);
			}

			return mBooks;
		}

		/// <summary>
		/// The row's VALUE, or 0 when no row has that key.
		/// </summary>
		public static float GetVaule(eType _eType)
		{
			List<Book> _books = GetBooks();
			string szID = _eType.ToString();

			for (int i = 0; i < _books.Count; i++)
			{
				if (_books[i].ID == szID)
					return _books[i].VALUE;
			}

			return 0;
		}
	}
}
