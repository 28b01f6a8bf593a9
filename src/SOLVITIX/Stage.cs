/*
 * Keeps the best score for each stage as JSON in PlayerPrefs, and reads stage settings and star
 * thresholds from a CSV table. Stage numbers are 1-based and map to position stage-1 in both the
 * score array and the table. Stars, the current stage and the chapter are all derived from saved
 * scores, and SetScore is the method here that writes them. SetScore changes memory only, so Save
 * must be called to persist the result.
 */
using System.Collections.Generic;

using UnityEngine;

namespace SOLVITIX
{
    /// <summary>
    /// 스테이지 정보
    /// </summary>
    public class Stage
    {
        private const string SAVE_KEY = "stage_save.dat";
        private const string FILE_NAME = "stage_data.csv";

        [System.Serializable]
        public struct Data
        {
            /// <summary>
            /// Best score per stage at index stage-1; 0 means the stage is not cleared yet.
            /// </summary>
            public int[] save_score;
        }

        public static Data SAVE_DATA = new Data();

        public struct Book
        {
            public int IDX;
            public int STAGE_ID;
            public int BG_ID;
            public int BGM_ID;
            public int STAR1_SCORE;
            public int STAR2_SCORE;
            public int STAR3_SCORE;
            public byte REWARD;
        }

        private static List<Book> mBooks = new List<Book>();

        static Stage()
        {
            // Sized before Load, so a first run has one zero slot per stage. A stored save then
            // replaces the whole array with the length it was saved with.
            SAVE_DATA.save_score = new int[MAX_CNT];
            Load();
        }

        #region Functions

        /// <summary>
        /// At least 500 even when the table has fewer rows, so scores can be kept for stages past
        /// the table's end.
        /// </summary>
        public static int MAX_CNT
        {
            get
            {
                int max = GetBooks().Count;
                return max >= 500 ? max : 500;
            }
        }

        public static void Save()
        {
            PlayerPrefs.SetString(SAVE_KEY, SaveDataToString());
        }

        public static void Load()
        {
            string save_data = PlayerPrefs.GetString(SAVE_KEY, string.Empty);
            if (string.IsNullOrEmpty(save_data))
            {
                Save();
            }
            else
            {
                SAVE_DATA = JsonUtility.FromJson<Data>(save_data);
            }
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

        private static List<Book> GetBooks()
        {
            if (mBooks.Count <= 0)
            {
                string src = DataMgr.FileLoad(FILE_NAME);
                mBooks = CSVReader.MakeList<Book>(src, starting_id: 1);
            }
            return mBooks;
        }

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

        //## stage_clear
        public static int GetScore(int _stage)
        {
            return SAVE_DATA.save_score[_stage - 1];
        }

        public static void SetScore(int _stage, int _score)
        {
            int old_score = SAVE_DATA.save_score[_stage - 1];
            // Only a higher score is kept; a worse replay leaves the best score in place.
            if (_score > old_score)
            {
                SAVE_DATA.save_score[_stage - 1] = _score;
            }
        }

        public static int GetStar(int _stage)
        {
            return GetStarByScore(_stage, GetScore(_stage));
        }

        public static int GetStarByScore(int _stage, int _score)
        {
            // A score of 0 or less gives 0 stars, even when a threshold is 0.
            if (_score > 0)
            {
                var book = GetBook(_stage);
                // Thresholds are checked from the highest down. With thresholds 100, 200 and 300,
                // a score of 250 fails 300, meets 200 and gives 2 stars.
                if (_score >= book.STAR3_SCORE)
                {
                    return 3;
                }
                else if (_score >= book.STAR2_SCORE)
                {
                    return 2;
                }
                else if (_score >= book.STAR1_SCORE)
                {
                    return 1;
                }
            }
            return 0;
        }

        public static int GetCurrStage()
        {
            // The first stage with no positive score is the current one. That is stage 1 when
            // nothing is cleared, and MAX_CNT when every slot has a score.
            for (int i = 0; i < MAX_CNT; i++)
            {
                if (GetScore(i + 1) <= 0)
                {
                    return i + 1;
                }
            }
            return MAX_CNT;
        }

        public static int GetCurrChapter()
        {
            // Chapters are 0-based with ten stages each: stages 1 to 10 give 0, and stage 11 gives
            // 1.
            return (GetCurrStage() - 1) / 10;
        }

        public static int GetStageIndex(int _nIndex)
        {
            return GetBook(_nIndex).STAGE_ID;
        }

        public static int GetStageBG(int _nIndex)
        {
            // Only stages 1 to MAX_CNT-1 are looked up; any other number gives 0.
            if (_nIndex <= 0 || _nIndex >= Stage.MAX_CNT)
            {
                return 0;
            }

            return GetBook(_nIndex).BG_ID;
        }

        public static int GetStageBGM(int _nIndex)
        {
            if (_nIndex <= 0 || _nIndex >= Stage.MAX_CNT)
            {
                return 0;
            }

            return GetBook(_nIndex).BGM_ID;
        }

        /// <summary>
        /// _nStar is 0-based here: 0 reads STAR1_SCORE, 1 reads STAR2_SCORE and any other value
        /// reads STAR3_SCORE. An out-of-range stage returns _nStar itself.
        /// </summary>
        public static int GetStageStarScore(int _nIndex, int _nStar)
        {
            if (_nIndex <= 0 || _nIndex >= Stage.MAX_CNT)
            {
                return _nStar;
            }

            Book b = GetBook(_nIndex);
            if (_nStar == 0)
            {
                return b.STAR1_SCORE;
            }
            else if (_nStar == 1)
            {
                return b.STAR2_SCORE;
            }

            return b.STAR3_SCORE;
        }

        #endregion
    }
}
