/*
 * Keeps one progress count per achievement in a static struct that is loaded from PlayerPrefs on
 * first use and written back as JSON by Save.
 */
using UnityEngine;

namespace SOLVITIX
{
	/// <summary>
	/// Achievement progress counts, saved as JSON in PlayerPrefs.
	/// </summary>
	public class Achievement
	{
		const string SAVE_KEY = "achievement_save.dat";
		const int MAX_CNT = 10;

		//------------------------------------------------------------------
		// 데이터 테이블 구조.
		//------------------------------------------------------------------
		[System.Serializable]
		public struct Data
		{
			public int[] save_cnt;	// Progress count of each achievement.
		}
		public static Data SAVE_DATA;

		static Achievement()
		{
			// Ten zero counts are the defaults, which Load keeps and saves when nothing is stored
			// yet.
			SAVE_DATA = new Data();
			SAVE_DATA.save_cnt = new int[MAX_CNT];

			Load();
		}

		//------------------------------------------------------------------
		// 세이브, 로드
		//------------------------------------------------------------------
		public static void Save()
		{
			PlayerPrefs.SetString(SAVE_KEY, SaveDataToString());
		}

		public static void Load()
		{
			string json = PlayerPrefs.GetString(SAVE_KEY, string.Empty);
			if (string.IsNullOrEmpty(json))
				Save();
			else
				SAVE_DATA = JsonUtility.FromJson<Data>(json);
		}

		public static string SaveDataToString()
		{
			return JsonUtility.ToJson(SAVE_DATA);
		}

		public static void StringToSaveData(string _json)
		{
			// An empty string leaves the counts as they are; any other input overwrites them and
			// is stored at once.
			if (false == string.IsNullOrEmpty(_json))
			{
				SAVE_DATA = JsonUtility.FromJson<Data>(_json);
				Save();
			}
		}
	}
}
