/*
 * Holds the localized strings for one language, taken from one column of a CSV table and indexed
 * by text id. The first GetText call loads the user's saved language. Calling Load again with
 * another language clears and refills the list. GetIDX and GetSystemLanguage convert between
 * Unity's SystemLanguage and the 0 to 8 language index.
 */
using System.Collections.Generic;

using UnityEngine;

namespace SOLVITIX
{
    /// <summary>
    /// 언어 정보
    /// </summary>
    public class TextData
    {
        private const string FILE_NAME = "text_data.csv";
        private const int LANGUAGE_ID = 16;

        /// <summary>
        /// Slot 0 holds an empty placeholder, so text id n sits at index n.
        /// </summary>
        private static List<string> mTexts = new List<string>();



        #region Functions
        public static string GetText(int _id)
        {
            if (mTexts.Count <= 0)
            {
                Load(User.SAVE_DATA.language);
            }

            // Id 0, negative ids and ids past the last row give an empty string.
            if (_id > 0 && _id < mTexts.Count)
            {
                return mTexts[_id].Replace("\\n", "\n");
            }

            return string.Empty;
        }

        /// <summary>
        /// Both Chinese and ChineseSimplified map to 5. Languages not listed fall back to 1,
        /// English.
        /// </summary>
        public static int GetIDX (SystemLanguage _lang)
        {
            switch( _lang )
            {
                case SystemLanguage.Korean:
                    return 0;
                case SystemLanguage.English:
                    return 1;
                case SystemLanguage.Japanese:
                    return 2;
                case SystemLanguage.Russian:
                    return 3;
                case SystemLanguage.Vietnamese:
                    return 4;
                case SystemLanguage.ChineseSimplified:
                case SystemLanguage.Chinese:
                    return 5;
                case SystemLanguage.ChineseTraditional:
                    return 6;
                case SystemLanguage.Portuguese:
                    return 7;
                case SystemLanguage.Indonesian:
                    return 8;
            }

            return 1;
        }

        /// <summary>
        /// Reverses GetIDX: index 5 returns ChineseSimplified, and any unknown index gives English.
        /// </summary>
        public static SystemLanguage GetSystemLanguage(int _idx)
        {
            switch( _idx )
            {
                case 0:
                    return SystemLanguage.Korean;
                case 1:
                    return SystemLanguage.English;
                case 2:
                    return SystemLanguage.Japanese;
                case 3:
                    return SystemLanguage.Russian;
                case 4:
                    return SystemLanguage.Vietnamese;
                case 5:
                    return SystemLanguage.ChineseSimplified;
                case 6:
                    return SystemLanguage.ChineseTraditional;
                case 7:
                    return SystemLanguage.Portuguese;
                case 8:
                    return SystemLanguage.Indonesian;
            }

            return SystemLanguage.English;
        }

        public static void Load(SystemLanguage _lang)
        {
            string src = DataMgr.FileLoad(FILE_NAME);
            Load(src, _lang);
        }
        static void Load(string _src, SystemLanguage _lang)
        {
            // Column 0 is skipped, so Korean (index 0) is read from column 1 and English from
            // column 2.
            int lang_col = 1 + GetIDX(_lang);

            mTexts.Clear();
            mTexts.Add(string.Empty);
            string[] lines = System.Text.RegularExpressions.Regex.Split(_src, CSVReader.LINE_SPLIT_RE);
            for (int i = 2; i < lines.Length; ++i)
            {
                string[] values = System.Text.RegularExpressions.Regex.Split(lines[i], CSVReader.SPLIT_RE);
                // Each row needs more than lang_col columns, or this index throws.
                string str = values[lang_col];
                // The \n escape is turned into a newline before the other backslashes are removed,
                // so line breaks survive; doubled quotes become single quotes.
                str = str.TrimStart(CSVReader.TRIM_CHARS).TrimEnd(CSVReader.TRIM_CHARS).Replace("\\n", "\n").Replace("\\", string.Empty).Replace("\"\"", "\"");
                mTexts.Add(str);
            }
        }

        #endregion
    }
}
