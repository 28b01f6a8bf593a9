/*
 * Reads tutorial rows from a CSV table, loaded by the static constructor. It finds which tutorial
 * XML id applies to a given stage and move count.
 */
using System.Collections.Generic;

using UnityEngine;

namespace SOLVITIX
{
    /// <summary>
    /// 튜토리얼 정보
    /// </summary>
    public class Tutorial
    {
        private const string FILE_NAME = "tutorial_data.csv";

        public struct Book
        {
            public byte TUTORIAL_ID;
            public int STAGE_NUM;
            public int MOVE_NUM;
            public int XML_ID;
        }

        private static List<Book> mBooks = new List<Book>();

        static Tutorial()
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
        /// Ids are 1-based, so id 1 reads row 0. Ids past the end give a default Book.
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

        /// <summary>
        /// Touching the class runs the static constructor, so the load is already done. Init only
        /// lets the caller trigger it at a chosen time.
        /// </summary>
        public static void Init()
        {
            GetBooks();
        }

        public static int GetTutorialXMLID(int _nStageNum, int _nMoveNum)
        {
            List<Book> books = GetBooks();
            // The first row that matches both stage and move wins. A result of 0 means no tutorial
            // for that step.
            for (int i = 0; i < books.Count; i++)
            {
                if (books[i].STAGE_NUM == _nStageNum)
                {
                    if (books[i].MOVE_NUM == _nMoveNum)
                    {
                        return books[i].XML_ID;
                    }
                }
            }
            return 0 ;
        }

        #endregion
    }
}
