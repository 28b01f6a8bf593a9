/*
 * Holds the single active quest mission: it picks one at random from a CSV table, counts progress
 * toward it and stores that progress as JSON in PlayerPrefs. On first use the static constructor
 * draws a mission, and Load then keeps the saved mission or, when nothing is stored, writes the
 * new draw. Gameplay code reports actions through QuestComplet, which bumps the counter only for
 * the matching type, saves, and queues a toast text once the count reaches the table's target.
 * QuestNewImage turns that same comparison into a 0/1 PlayerPrefs flag. The Get* lookups search
 * the lazily loaded table by QUEST_IDX.
 */
using System.Collections.Generic;

using UnityEngine;

using SOLVITIX;

/// <summary>
/// 퀘스트 미션 정보
/// </summary>
public class QuestMission
{
    private const string SAVE_KEY = "questmission_save.dat";
    private const string FILE_NAME = "questmission_data.csv";

    /// <summary>
    /// 미션 타입 추가
    /// </summary>
    public const string PREF_MISSION_KEY = "UPDATE_MISSION";
    public enum MISSION_TYPE
    {
        /// <summary>
        /// Starts at 1 and runs in order, so each member's number matches a quest idx drawn in
        /// QuestMissionReset, 1 through 16.
        /// </summary>
        USE_AD = 1,
        USE_ITEM1,
        USE_ITEM2,
        USE_ITEM3,
        CLEAR_STAGE,
        USE_SKILL1,
        USE_SKILL2,
        USE_SKILL3,
        USE_SKILL4,
        BUBBLE_ACCRUE1,
        BUBBLE_ACCRUE2,
        BUBBLE_ACCRUE3,
        BUBBLE_ACCRUE4,
        BUBBLE_ACCRUE5,
        CLEAR_STAGE_SCORE,
        CLEAR_STAGE_STAR,
    }

    /// <summary>
    /// Serializable so JsonUtility can write and read its fields, both for PlayerPrefs and for the
    /// cloud save bundle.
    /// </summary>
    [System.Serializable]
    public struct Data
    {
        public int idx;
        public int value;

        /// <summary>
        /// 미션 타입 추가
        /// </summary>
        public MISSION_TYPE type;
    }

    /// <summary>
    /// Shared current-mission state: idx is the table key, value the progress count, and type the
    /// action that advances it.
    /// </summary>
    public static Data SAVE_DATA = new Data();

    public struct Book
    {
        public int QUEST_IDX;
        public string QUEST_TYPE;
        public int QUEST_VALUE;
        public string GIFT_TYPE;
        public int GIFT_QTY;
        public int DESC_TXT_ID;
    }

    private static List<Book> mBooks = new List<Book>();

    /// <summary>
    /// Reset must run first because it fills SAVE_DATA with a random mission. Load then overwrites
    /// it with the stored one or, when nothing is stored, saves this fresh draw.
    /// </summary>
    static QuestMission()
    {
        QuestMissionReset();
        Load();
    }

    #region Functions

    public static void Save()
    {
        PlayerPrefs.SetString(SAVE_KEY, SaveDataToString());
    }

    public static void Load()
    {
        string save_data = PlayerPrefs.GetString(SAVE_KEY, string.Empty);
        if (string.IsNullOrEmpty(save_data))
        {
            // Nothing is stored yet, so the mission just drawn by the constructor is persisted as
            // it is.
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

    /// <summary>
    /// Empty or null input leaves the current mission untouched. Otherwise the restored data
    /// replaces it and is written back to PlayerPrefs at once.
    /// </summary>
    public static void StringToSaveData(string _json)
    {
        if (!string.IsNullOrEmpty(_json))
        {
            SAVE_DATA = JsonUtility.FromJson<Data>(_json);
            Save();
        }
    }

    /// <summary>
    /// Loads the table on the first call only. If the file yields no rows, the load is tried again
    /// on every call.
    /// </summary>
    private static List<Book> GetBooks()
    {
        if (mBooks.Count <= 0)
        {
            string src = DataMgr.FileLoad(FILE_NAME);
            mBooks = CSVReader.MakeList<Book>(src, 1);
        }
        return mBooks;
    }

    /// <summary>
    /// Indexes by list position, not by QUEST_IDX. Positions at or past the row count give a
    /// default Book with zero and null fields.
    /// </summary>
    public static Book GetBook(int _id)
    {
        List<Book> books = GetBooks();
        if (_id < books.Count)
        {
            return books[_id];
        }
        return new Book();
    }

    public static void QuestMissionReset()
    {

        // Unity's integer Random.Range excludes the upper bound, so idx is 1 to 16, one for each
        // MISSION_TYPE member.
        SAVE_DATA.idx = Random.Range(1, 16 + 1);
        SAVE_DATA.value = 0;

        /// <summary>
        /// 미션 타입 추가
        /// </summary>
        switch (GetQuestType(SAVE_DATA.idx))
        {
            // Maps the table's QUEST_TYPE text for the drawn idx to the enum; text matching no
            // case leaves type as it was.
            case "USE_AD":
                SAVE_DATA.type = MISSION_TYPE.USE_AD;
                break;
            case "USE_ITEM1":
                SAVE_DATA.type = MISSION_TYPE.USE_ITEM1;
                break;
            case "USE_ITEM2":
                SAVE_DATA.type = MISSION_TYPE.USE_ITEM2;
                break;
            case "USE_ITEM3":
                SAVE_DATA.type = MISSION_TYPE.USE_ITEM3;
                break;
            case "CLEAR_STAGE":
                SAVE_DATA.type = MISSION_TYPE.CLEAR_STAGE;
                break;
            case "USE_SKILL1":
                SAVE_DATA.type = MISSION_TYPE.USE_SKILL1;
                break;
            case "USE_SKILL2":
                SAVE_DATA.type = MISSION_TYPE.USE_SKILL2;
                break;
            case "USE_SKILL3":
                SAVE_DATA.type = MISSION_TYPE.USE_SKILL3;
                break;
            case "USE_SKILL4":
                SAVE_DATA.type = MISSION_TYPE.USE_SKILL4;
                break;
            case "BUBBLE_ACCRUE1":
                SAVE_DATA.type = MISSION_TYPE.BUBBLE_ACCRUE1;
                break;
            case "BUBBLE_ACCRUE2":
                SAVE_DATA.type = MISSION_TYPE.BUBBLE_ACCRUE2;
                break;
            case "BUBBLE_ACCRUE3":
                SAVE_DATA.type = MISSION_TYPE.BUBBLE_ACCRUE3;
                break;
            case "BUBBLE_ACCRUE4":
                SAVE_DATA.type = MISSION_TYPE.BUBBLE_ACCRUE4;
                break;
            case "BUBBLE_ACCRUE5":
                SAVE_DATA.type = MISSION_TYPE.BUBBLE_ACCRUE5;
                break;
            case "CLEAR_STAGE_SCORE":
                SAVE_DATA.type = MISSION_TYPE.CLEAR_STAGE_SCORE;
                break;
            case "CLEAR_STAGE_STAR":
                SAVE_DATA.type = MISSION_TYPE.CLEAR_STAGE_STAR;
                break;

        }

        // This cast runs after the switch, so the stored type is the enum member numbered idx: idx
        // 5 gives CLEAR_STAGE, the fifth member.
        SAVE_DATA.type = (MISSION_TYPE)SAVE_DATA.idx;
    }

    public static void QuestComplet(MISSION_TYPE _eType)
    {
        if (_eType == SAVE_DATA.type)
        {
            // Progress is saved on every matching action, before the target check.
            SAVE_DATA.value++;
            Save();

            // Equality queues the toast only on the step that reaches the target. Later matching
            // actions push value past it without another toast.
            if (SAVE_DATA.value == GetQuestValue(SAVE_DATA.idx))
            {
                // The toast text is the row's description, resolved through TextData by its
                // DESC_TXT_ID.
                QuestToastUpdater.listText.Add(TextData.GetText(GetQuestText(SAVE_DATA.idx)));
            }
        }
    }
    public static void QuestNewImage()
    {
        // A missing table row gives a target of 0, so any progress value sets the flag to 1.
        if (SAVE_DATA.value >= GetQuestValue(SAVE_DATA.idx))
        {
            PlayerPrefs.SetInt(PREF_MISSION_KEY, 1);
        }
        else
        {
            PlayerPrefs.SetInt(PREF_MISSION_KEY, 0);
        }

    }

    public static string GetQuestType(int _nQuestIdx)
    {
        List<Book> books = GetBooks();
        for (int i = 0; i < books.Count; i++)
        {
            if (books[i].QUEST_IDX == _nQuestIdx)
            {
                return books[i].QUEST_TYPE;
            }
        }
        // Returns empty text when no row has this idx, which matches no case in
        // QuestMissionReset's switch.
        return string.Empty;
    }

    public static int GetQuestValue(int _nQuestIdx)
    {
        List<Book> books = GetBooks();
        for (int i = 0; i < books.Count; i++)
        {
            if (books[i].QUEST_IDX == _nQuestIdx)
            {
                return books[i].QUEST_VALUE;
            }
        }
        return 0;
    }

    public static string GetQuestGiftType(int _nQuestIdx)
    {
        List<Book> books = GetBooks();
        for (int i = 0; i < books.Count; i++)
        {
            if (books[i].QUEST_IDX == _nQuestIdx)
            {
                return books[i].GIFT_TYPE;
            }
        }
        // Unlike the other lookups, a missing row yields a real gift type rather than an empty or
        // zero value.
        return "GOLD";
    }

    public static int GetQuestGiftQty(int _nQuestIdx)
    {
        List<Book> books = GetBooks();
        for (int i = 0; i < books.Count; i++)
        {
            if (books[i].QUEST_IDX == _nQuestIdx)
            {
                return books[i].GIFT_QTY;
            }
        }
        return 0;
    }

    public static int GetQuestText(int _nQuestIdx)
    {
        List<Book> books = GetBooks();
        for (int i = 0; i < books.Count; i++)
        {
            if (books[i].QUEST_IDX == _nQuestIdx)
            {
                return books[i].DESC_TXT_ID;
            }
        }
        return 0;
    }

    #endregion
}
