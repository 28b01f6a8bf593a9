/*
 * Loads reward-box rows from a CSV table and sorts them by their BOX_NUM text into three lists,
 * one per box. Callers pick a box by number and a position inside that box, then read that row's
 * gift type, quantity and chance. The sorting happens once in the static constructor; after that
 * the three lists are only read.
 */
using System.Collections.Generic;

using UnityEngine;

namespace SOLVITIX
{
    /// <summary>
    /// ResultBox 보상 정보
    /// </summary>
    public class Resultbox
    {
        private const string FILE_NAME = "resultbox_data.csv";

        public enum eType : byte
        {
            NONE = 0,
            GOLD,
            ITEM1,
            ITEM2,
            ITEM3,
            PIECE,
            MAX,
        }

        public struct Book
        {
            public string BOX_NUM;
            public string GIFT_TYPE;
            public int GIFT_QTY;
            public int GIFT_CHANCE;
        }

        static List<Book> mBooks = new List<Book>();

        /// <summary>
        /// Filled only by the static constructor. Rows whose BOX_NUM is not BOX1, BOX2 or BOX3 stay
        /// in mBooks but appear in no box list.
        /// </summary>
        static List<Book> listResultBox1 = new List<Book>();
        static List<Book> listResultBox2 = new List<Book>();
        static List<Book> listResultBox3 = new List<Book>();

        static Resultbox()
        {
            GetBooks();

            for (int i = 0; i < mBooks.Count; i++)
            {
                if (mBooks[i].BOX_NUM == "BOX1")
                {
                    listResultBox1.Add(mBooks[i]);
                }
                else if (mBooks[i].BOX_NUM == "BOX2")
                {
                    listResultBox2.Add(mBooks[i]);
                }
                else if (mBooks[i].BOX_NUM == "BOX3")
                {
                    listResultBox3.Add(mBooks[i]);
                }
            }
        }

        #region Functions

        /// <summary>
        /// Counts every table row across all boxes, not the rows of a single box.
        /// </summary>
        public static int MAX_CNT
        {
            get
            {
                return GetBooks().Count;
            }
        }

        /// <summary>
        /// Loads once. An empty result is loaded again on the next call.
        /// </summary>
        public static List<Book> GetBooks()
        {
            if (mBooks.Count <= 0)
            {
                string src = DataMgr.FileLoad(FILE_NAME);
                mBooks = CSVReader.MakeList<Book>(src, starting_id: 1);
            }
            return mBooks;
        }

        /// <summary>
        /// Indexes into the whole table, not into one box.
        /// </summary>
        public static Book GetBook(int _nIdx)
        {
            List<Book> books = GetBooks();
            if (_nIdx < books.Count)
            {
                return books[_nIdx];
            }
            return new Book();
        }

        /// <summary>
        /// Any box number other than 1 or 2, including 0 or 4, reads box 3.
        /// </summary>
        public static int GetBookCount(int _nBox)
        {
            if (_nBox == 1)
            {
                return listResultBox1.Count;
            }
            else if (_nBox == 2)
            {
                return listResultBox2.Count;
            }

            return listResultBox3.Count;
        }

        /// <summary>
        /// Chooses the box the same way as GetBookCount. _nIndex must be below GetBookCount for
        /// that box, or the List indexer throws ArgumentOutOfRangeException.
        /// </summary>
        public static Book GetBoxBook(int _nBox, int _nIndex)
        {
            Book book;
            if (_nBox == 1)
            {
                book = listResultBox1[_nIndex];
            }
            else if (_nBox == 2)
            {
                book = listResultBox2[_nIndex];
            }
            else
            {
                book = listResultBox3[_nIndex];
            }
            return book;
        }

        public static eType GetGiftType(int _nBox, int _nIndex)
        {
            var b = GetBoxBook(_nBox, _nIndex);

            if (b.GIFT_TYPE == "GOLD")
            {
                return eType.GOLD;
            }
            else if (b.GIFT_TYPE == "ITEM1")
            {
                return eType.ITEM1;
            }
            else if (b.GIFT_TYPE == "ITEM2")
            {
                return eType.ITEM2;
            }
            else if (b.GIFT_TYPE == "ITEM3")
            {
                return eType.ITEM3;
            }
            else if (b.GIFT_TYPE == "PIECE")
            {
                return eType.PIECE;
            }

            // Gift text that matches none of the five names, including empty text, is treated as
            // GOLD.
            return eType.GOLD;
        }

        public static int  GetGiftQty(int _nBox, int _nIndex)
        {
            return GetBoxBook(_nBox, _nIndex).GIFT_QTY;
        }
        /// <summary>
        /// Returns the raw chance number from the table; how chances are combined is up to the
        /// caller.
        /// </summary>
        public static int GetGiftChance(int _nBox, int _nIndex)
        {
            return GetBoxBook(_nBox, _nIndex).GIFT_CHANCE;
        }

        #endregion
    }
}
