/*
 * Keeps one static settings record. The static constructor fills defaults (system language, music
 * and effects on), then Load replaces them with the JSON saved under SAVE_KEY, or saves the
 * defaults when nothing is stored. StringToSaveData takes a JSON string and saves it at once.
 */
using UnityEngine;

namespace SOLVITIX
{
	/// <summary>
	/// Player settings (language, music, effects), saved as JSON in PlayerPrefs.
	/// </summary>
	public class User
	{
		const string SAVE_KEY = "user_save.dat";

		//------------------------------------------------------------------
		// 데이터 테이블 구조.
		//------------------------------------------------------------------
		[System.Serializable]
		public struct Data
		{
			public SystemLanguage language;
			public bool is_bgm;
			public bool is_fx;
		}
		public static Data SAVE_DATA;

		// Free continues used in the current stage.
		public static int UseFreeContinueCnt = 0;

		static User()
		{
			SAVE_DATA = new Data();

			SAVE_DATA.language = Application.systemLanguage;
			SAVE_DATA.is_bgm = true;
			SAVE_DATA.is_fx = true;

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
			// An empty or missing entry writes the defaults, so the key exists after the first
			// run.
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
			// An empty or null string leaves the settings and the saved entry as they were.
			if (false == string.IsNullOrEmpty(_json))
			{
				SAVE_DATA = JsonUtility.FromJson<Data>(_json);
				Save();
			}
		}
	}
}
