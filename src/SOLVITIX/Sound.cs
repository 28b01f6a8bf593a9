/*
 * Maps sound ids to asset paths from a CSV table and passes play, pause, resume and stop requests
 * to the SndMgr singleton. Background music is tracked through CURR_BGM and CURR_BGM_NAME, so the
 * no-argument StopBgm and later calls know which track was started. Play calls follow the user's
 * is_bgm and is_fx settings, while pause and stop calls run regardless. Pause, resume and stop
 * pass only the file name after the last slash; play and IsPlayingBgm pass the full path.
 */
using System.Collections.Generic;

using UnityEngine;

namespace SOLVITIX
{
    /// <summary>
    /// 효과음 정보
    /// </summary>
    public class Sound
    {
        private const string FILE_NAME = "sound_data.csv";

        public enum eType : byte
        {
            NONE = 0,

            /// <summary>
            /// Music ids start at 1 and effect ids at 101. These numbers must equal the SOUND_ID
            /// values in the table, because loading casts those ids to this enum.
            /// </summary>
            BG_STAGE_SELECT = 1,
            BG_CHAPTER1,
            BG_CHAPTER2,
            BG_CHAPTER3,
            BG_MISSION_SUCCESS,
            BG_MISSION_FAILED,
            BG_RESULT_SUCCESS,
            BG_RESULT_FAILED,
            BG_TITLE_MAIN,

            FX_BUBBLE_FIRE = 101,
            FX_BUBBLE_CHANGE,
            FX_BUBBLE_HIT,
            FX_BUBBLE_MATCH,
            FX_BUBBLE_EXPLODE,
            FX_BUBBLE_SALUTE,
            FX_RED_SKILL,
            FX_YELLOW_SKILL,
            FX_GREEN_SKILL,
            FX_BLUE_SKILL,
            FX_WHALESHARK,
            FX_USE_ITEM,
            FX_SKILL_LOAD,
            FX_ACTIVATE_SKILL,
            FX_SWALLOW,
            FX_OCTOPUS_INK,
            FX_STAR_BUBBLE,
            FX_PLUS_BUBBLE,
            FX_MINUS_BUBBLE,
            FX_READYGO,
            FX_BABYSHARK1,
            FX_BABYSHARK2,
            FX_CLICK,
            FX_FIRECRACKER,
            FX_GET_PIECE,
            FX_GET_STAR_00,
            FX_GET_STAR_01,
            FX_GET_STAR_02,
            FX_GIFTBOX,
            FX_GET_DAILY,
            FX_GOOD,
            FX_COOL,
            FX_NICE,
            FX_WOW,
            FX_GREAT,
            FX_PERFECT,
            FX_AMAZING,
            FX_EXECELLENT,
            FX_INCREDIBLE,
            FX_FANTASTIC,
            FX_COSTUMECOMPLETE,
            FX_OPENING,
            FX_GETCOIN,
            FX_WHALESTART,

            MAX,
        }

        public struct Book
        {
            public byte SOUND_ID;
            public string PATH;
        }

        /// <summary>
        /// Keyed by SOUND_ID cast to eType. A duplicate SOUND_ID makes Dictionary.Add throw during
        /// loading.
        /// </summary>
        private static Dictionary<eType, Book> mBooks = new Dictionary<eType, Book>();

        static Sound()
        {
            GetBooks();
        }

        #region Functions

        private static Dictionary<eType, Book> GetBooks()
        {
            if (mBooks.Count <= 0)
            {
                string src = DataMgr.FileLoad(FILE_NAME);
                // Read into a list first, then keyed by id, so a lookup by eType needs no search.
                List<Book> list = CSVReader.MakeList<Book>(src, 1);

                for (int i = 0; i < list.Count; i++)
                {
                    Book b = list[i];
                    mBooks.Add((eType)b.SOUND_ID, b);
                }
            }
            return mBooks;
        }

        /// <summary>
        /// BGM 관련
        /// </summary>
        public static eType CURR_BGM
        {
            get;
            private set;
        }

        public static string CURR_BGM_NAME
        {
            get;
            private set;
        }

        public static string GetPath(eType _type)
        {
            var books = GetBooks();
            if (books.ContainsKey(_type) == true)
            {
                return books[_type].PATH;
            }
            // An unknown id gives an empty path, and the slash-stripping steps in the callers
            // leave it empty.
            return string.Empty;
        }

        public static void PlayBgm(eType _type, bool _loop = true)
        {
            // Stops the recorded track first, before the new one replaces it in CURR_BGM.
            StopBgm();

            // Recorded even when music is turned off, so ResumeBgm and StopBgm still know the
            // intended track.
            CURR_BGM = _type;
            CURR_BGM_NAME = GetPath(_type);

            if (User.SAVE_DATA.is_bgm == true)
            {
                Singleton<SndMgr>.Instance.PlayBgm(CURR_BGM_NAME, vol: 0.6f, loop: _loop);
            }
        }

        public static void PauseBgm(eType _type)
        {
            if (_type == eType.NONE) return;

            string bgm_path = GetPath(_type);
            // Keeps only the part after the last slash, so "music/bg" becomes "bg"; a path with no
            // slash is used whole.
            int i = bgm_path.LastIndexOf("/");
            if (i >= 0)
            {
                bgm_path = bgm_path.Substring(i + 1);
            }

            Singleton<SndMgr>.Instance.PauseBgm(bgm_path);
        }

        public static void ResumeBgm(eType _type)
        {
            if (_type == eType.NONE) return;

            if (User.SAVE_DATA.is_bgm == true)
            {
                string bgm_path = GetPath(_type);
                int i = bgm_path.LastIndexOf("/");
                if (i >= 0)
                {
                    bgm_path = bgm_path.Substring(i + 1);
                }

                // When SndMgr reports it cannot resume the track, the track is started again
                // through PlayBgm, which also makes it the current track.
                if (Singleton<SndMgr>.Instance.ResumeBgm(bgm_path) == false)
                {
                    PlayBgm(_type);
                }
            }
        }

        public static void StopBgm()
        {
            // Does nothing when no track is recorded.
            if (CURR_BGM != eType.NONE)
            {
                StopBgm(CURR_BGM);
            }
        }

        public static void StopBgm(eType _type)
        {
            if (_type == eType.NONE) return;

            string bgm_path = GetPath(_type);
            int i = bgm_path.LastIndexOf("/");
            if (i >= 0)
            {
                bgm_path = bgm_path.Substring(i + 1);
            }
            Singleton<SndMgr>.Instance.StopBgm(bgm_path);

            // Clears the record only when the stopped track is the recorded one; stopping any
            // other id leaves CURR_BGM unchanged.
            if (CURR_BGM == _type)
            {
                CURR_BGM = eType.NONE;
                CURR_BGM_NAME = string.Empty;
            }
        }

        public static bool IsPlayingBgm(eType _type)
        {
            if (_type == eType.NONE) return false;
            return Singleton<SndMgr>.Instance.IsPlayingBgm(GetPath(_type));
        }

        /// <summary>
        /// SE 관련
        /// </summary>
        public static void PlayEff(eType _type, bool _loop = false)
        {
            // Effects are not tracked, so turning effects off simply skips the call.
            if (_type == eType.NONE) return;

            if (User.SAVE_DATA.is_fx == true)
            {
                Singleton<SndMgr>.Instance.PlayEff(GetPath(_type), loop: _loop);
            }
        }

        public static void StopEff(eType _type)
        {
            if (_type == eType.NONE) return;

            string eff_path = GetPath(_type);
            int i = eff_path.LastIndexOf("/");
            if (i >= 0)
            {
                eff_path = eff_path.Substring(i + 1);
            }
            Singleton<SndMgr>.Instance.StopEff(eff_path);
        }


        #endregion
    }
}
