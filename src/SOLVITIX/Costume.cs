/*
 * Tracks the collected pieces of each costume in a static struct that fills itself from
 * PlayerPrefs the first time the class is touched and is written back as JSON on Save.
 */
using UnityEngine;

namespace SOLVITIX
{
	/// <summary>
	/// Costume pieces collected, saved as JSON in PlayerPrefs.
	/// </summary>
	public class Costume
	{
		const string SAVE_KEY = "costume_save.dat";
		const int MAX_CNT = 10;

		//------------------------------------------------------------------
		// 데이터 테이블 구조.
		//------------------------------------------------------------------
		[System.Serializable]
		public struct Data
		{
			public int[] save_piece;	// Pieces collected of each costume.
		}
		public static Data SAVE_DATA;

		static Costume()
		{
			SAVE_DATA = new Data();
			SAVE_DATA.save_piece = new int[MAX_CNT];

			// Load runs after the ten-slot default is set, so a first launch stores zeros for
			// every costume.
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
			if (false == string.IsNullOrEmpty(_json))
			{
				// FromJson swaps in the whole struct, so the piece array takes the saved length,
				// which may differ from MAX_CNT.
				SAVE_DATA = JsonUtility.FromJson<Data>(_json);
				Save();
			}
		}
	}
}
