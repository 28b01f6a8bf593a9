using System.Collections.Generic;
using System;

namespace SOLVITIX
{
	public class IAPItem
	{
		const string FILE_NAME = "iap_item_data.csv";

		//------------------------------------------------------------------
		// 엑셀 데이터 테이블 구조
		//------------------------------------------------------------------
		public struct Book
		{
			/// <summary>
			/// A byte, so CSV IAP_ID values must lie in 0..255.
			/// </summary>
			public byte IAP_ID;				// IAP 코드
			public string BILLING_CODE_GOOGLE;	// 구글용 결제코드
			public string PRODUCT_TYPE_GOOGLE;	// 인 앱 결제 아이템 구분코드 (1-소비성, 2-소진성, 3-정기 구동, 4-단골고객??)
			public string BILLING_CODE_APPLE;	// 애플용 결제코드
			public string PRODUCT_TYPE_APPLE;	// 인 앱 결제 아이템 구분코드 (1-소비성, 2-소진성, 3-정기 구동, 4-단골고객??)
			/// <summary>
			/// USD comes before KRW here, the reverse of IAPCoin. The parser may depend on field
			/// order, so keep this order in step with the CSV columns.
			/// </summary>
			public string IAP_PRICE_USD;
			public string IAP_PRICE_KRW;		// 가격 (원)            
			public string IAP_ITEM_TYPE1;		// 아이템항목 숫자코드
			public int IAP_QTY1;			// 구매 갯수
			public string IAP_ITEM_TYPE2;		// 아이템항목 숫자코드
			public int IAP_QTY2;			// 구매 갯수
			public string IAP_ITEM_TYPE3;		// 아이템항목 숫자코드
			public int IAP_QTY3;			// 구매 갯수
			public string IAP_ITEM_TYPE4;		// 아이템항목 숫자코드
			public int IAP_QTY4;			// 구매 갯수
			public string ADJUST_KEY;		// 아디스트 키
			public string ADJUST_KEY_ONESTORE;
			public string ADJUST_KEY_SAMSUNG;
		}
		private static List<Book> mBooks = new List<Book>();

		/// <summary>
		/// Loads the table as soon as the class is first touched.
		/// </summary>
		static IAPItem()
		{
			mBooks.Clear();

			GetBooks();
		}

		//------------------------------------------------------------------
		// 엑셀 데이터 읽기
		//------------------------------------------------------------------
		public static List<Book> GetBooks()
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
		/// Matches on IAP_ID. An unknown id gives a zeroed Book.
		/// </summary>
		public static Book GetBook( int _id )
		{
			List<Book> _books = GetBooks();
			
			for( int i = 0; i < _books.Count; ++i )
			{
				if (_books[i].IAP_ID == _id)
					return _books[i];
			}

			return new Book();
		}

		//------------------------------------------------------------------
		// 빌링코드 리턴
		//------------------------------------------------------------------
		public static string GetBillingCode(Book _book)
		{
			return _book.BILLING_CODE_GOOGLE;
		}

		//------------------------------------------------------------------
		// 상품타입 리턴
		//------------------------------------------------------------------
		public static string GetProductType(Book _book)
		{
			return _book.PRODUCT_TYPE_GOOGLE;
		}

		//------------------------------------------------------------------
		// Billing 코드들 저장
		//------------------------------------------------------------------
		public static List<string> GetBillingCodes()
		{
			List<string> strlist = new List<string>();
			List<Book> _books = GetBooks();

			for (int i = 0; i < _books.Count; i++)
			{
				string _code = _books[i].BILLING_CODE_GOOGLE;
				if (!string.IsNullOrEmpty(_code) && _code != "0")
				{
					strlist.Add(_code);
				}
			}

			return strlist;
		}
        
		/// <summary>
		/// Returns only the Google Adjust key.
		/// </summary>
		public static string GetAdjustKey(Book _book)        
        {
			return _book.ADJUST_KEY;			
		}
	}
}
