using UnityEngine;

namespace SOLVITIX
{
	public class DataMgr
	{
		public DataMgr()
		{

		}
		public const int	REVIEW_STAGE = 15;
		public const string	MARKET_URL = "https://play.google.com/store/apps/details?id=com.example.game";
		public const string MORE_GAME_URL = "https://play.google.com/store/apps/dev?id=0000000000000000000";

		public const string APPLOVIN_SDK_KEY = "YOUR_APPLOVIN_SDK_KEY";

		/// <summary>
		/// Loads Resources/Data/&lt;name&gt;, e.g. "item_data.csv"; the extension is left out of the
		/// resource path. If the asset is missing, the result is an empty string and nothing
		/// throws. The asset is unloaded once its text has been copied.
		/// </summary>
		public static string FileLoad(string _filename)
		{
			string szBuffer = string.Empty;

			TextAsset ta = (TextAsset)Resources.Load("Data/" + System.IO.Path.ChangeExtension(_filename, null), typeof(TextAsset));
			if (ta != null)
			{
				szBuffer = ta.text;
				Resources.UnloadAsset(ta);
			}

			return szBuffer;
		}
	}
}
