using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
    /// <summary>
    /// Counts the days played; the second one sets the retention flag and reports it once.
    /// </summary>
    public class SignSystem : TSingleton<SignSystem>
    {
        private const string PLAY_DAY_KEY = "SignSystem_PlayDate";

        public void InitSignSystem()
        {
            if (CustomExtensions.CheckIsNewDay(PLAY_DAY_KEY) <= 0) return;

            GameData data = DataClassHandler<GameData>.data;
            data.playedDays = (int)data.playedDays + 1;
            DataClassHandler<GameData>.Save();

            if ((int)data.playedDays == 2 && PlayerPrefs.GetInt(Define.HAS_RETENTION, 0) == 0)
            {
                PlayerPrefs.SetInt(Define.HAS_RETENTION, 1);
                PlayerPrefs.Save();
                TMonoSingleton<DataAnalysisMgr>.S.CustomEvent(Define.HAS_RETENTION);
            }
        }
    }
}
