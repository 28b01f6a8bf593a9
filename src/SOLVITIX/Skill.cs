/*
 * Reads skill rows from a CSV table once, in the static constructor, and serves them by 1-based
 * skill id. The name and description come from TextData, using the text ids stored in each row.
 */
using System.Collections.Generic;

using UnityEngine;

namespace SOLVITIX
{
    /// <summary>
    /// 스킬 정보
    /// </summary>
    public class Skill
    {
        private const string FILE_NAME = "skill_data.csv";

        public struct Book
        {
            public byte ID;
            public int NAME_TXT_ID;
            public int DESC_TXT_ID;
            public int NEED_GOLD;
        }

        private static List<Book> mBooks = new List<Book>();

        static Skill()
        {
            GetBooks();
        }

        #region Functions

        private static List<Book> GetBooks()
        {
            if (mBooks.Count <= 0)
            {
                string src = DataMgr.FileLoad(FILE_NAME);
                mBooks = CSVReader.MakeList<Book>(src, starting_id: 1);
            }
            return mBooks;
        }

        /// <summary>
        /// Ids start at 1, so id 1 reads row 0. Ids past the last row give a default Book whose
        /// text ids are 0, and TextData turns id 0 into an empty string.
        /// </summary>
        public static Book GetBook(int _id)
        {
            int index = _id - 1;
            List<Book> books = GetBooks();
            if (index < books.Count)
            {
                return books[index];
            }
            return new Book();
        }

        public static string GetName(int _id)
        {
            return TextData.GetText(GetBook(_id).NAME_TXT_ID);
        }

        public static string GetDescription(int _id)
        {
            return TextData.GetText(GetBook(_id).DESC_TXT_ID);
        }

        #endregion
    }
}
