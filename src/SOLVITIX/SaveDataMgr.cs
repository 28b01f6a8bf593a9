/*
 * Packs each game module's JSON save string into one CloudData record for cloud storage, and
 * unpacks such a record back into the modules. Each field holds a whole JSON string, so the result
 * is JSON that contains JSON text. Restoring hands every field to its module's StringToSaveData.
 * For the modules shown here, that call ignores empty text and otherwise replaces and saves its
 * data.
 */
using UnityEngine;

namespace SOLVITIX
{
    public class SaveDataMgr
    {
        public const string CLOUD_SAVE_FILE_NAME = "cloud_save.dat";

        /// <summary>
        /// Serializable so JsonUtility includes it. The field names are the keys in the cloud JSON,
        /// so renaming one drops that module's data from existing cloud saves.
        /// </summary>
        [System.Serializable]
        public struct CloudData
        {
            public string user;
            public string item;
            public string stage;
            public string achievement;
            public string costume;
            public string questmission;
            public string questdaily;
            public string dailyads;
            public string coupon;
        }

        public static string SaveDataToCloudData()
        {
            CloudData cloud_data = new CloudData();

            cloud_data.user = User.SaveDataToString();
            cloud_data.item = Item.SaveDataToString();
            cloud_data.stage = Stage.SaveDataToString();
            cloud_data.achievement = SOLVITIX.Achievement.SaveDataToString();
            cloud_data.costume = SOLVITIX.Costume.SaveDataToString();
            cloud_data.questmission = QuestMission.SaveDataToString();
            cloud_data.questdaily = QuestDaily.SaveDataToString();
            cloud_data.dailyads = DailyAds.SaveDataToString();
            cloud_data.coupon = Coupon.SaveDataToString();

            return JsonUtility.ToJson(cloud_data);
        }

        public static void CloudDataToSaveData(string _data)
        {
            // Null or empty input restores nothing and leaves all local data as it is.
            if( string.IsNullOrEmpty( _data ) == true ) return;

            // A key missing from the JSON leaves its field null or empty, and QuestMission and
            // Stage then keep their current data.
            CloudData cloud_data = JsonUtility.FromJson<CloudData>(_data);

            User.StringToSaveData( cloud_data.user );
            Item.StringToSaveData(cloud_data.item);
            Stage.StringToSaveData(cloud_data.stage);
            SOLVITIX.Achievement.StringToSaveData(cloud_data.achievement);
            SOLVITIX.Costume.StringToSaveData(cloud_data.costume);
            QuestMission.StringToSaveData(cloud_data.questmission);
            QuestDaily.StringToSaveData(cloud_data.questdaily);
            DailyAds.StringToSaveData(cloud_data.dailyads);
            Coupon.StringToSaveData(cloud_data.coupon);
        }
    }
}
