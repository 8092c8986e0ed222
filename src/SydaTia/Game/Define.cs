/*
 * Shared string keys and numeric settings used across the game code.
 */
using Ixberex;

namespace SydaTia.Game
{
    public class Define
    {
        /// <summary>
        /// Key passed to CheckIsNewDay in GameData.ResetDailyParams to detect a new day.
        /// </summary>
        public const string SIGN_DAY_KEY = "Gameplay_StartDate";
        public const string HAS_RETENTION = "retention_flag_day1";
        public const int LONG_SCREEN_OFFSET_TOP = 60;
        public const int LONG_SCREEN_OFFSET_BOTTOM = 15;

        public const string START_GAME = "StartGaming";

        public const string BUZZ_STATE = "Buzz_State";
        public const string SHAKE_STATE = "Shake_State";
        public const string EVT_SHARE = "ShareGameLink";

        public const string SINGLR_TABLE = "SingleTable";
        
        public const string AD_PLACEMENT_REWARD = "MainReward";
        public const string AD_PLACEMENT_INTER = "MainInter";
        public const string AD_PLACEMENT_LEVEL_MIXVIEW = "LevelMixView";
        public const string AD_PLACEMENT_INFO_MIXVIEW = "InfoMixView";
        public const string AD_PLACEMENT_FAIL_MIXVIEW = "FailMixView";
        public const string AD_PLACEMENT_RED_MIXVIEW = "RedMixView";
        public const string AD_PLACEMENT_FAKE_RED_MIXVIEW = "FakeRedMixView";
        public const string AD_PLACEMENT_FAKE_LEVEL_MIXVIEW = "FakeLevelMixView";
        public const string MISSION_NEWCAR = "newcar_";

        public const int MIN_DROP_COIN = 20;
        public const int MAX_DROP_COIN = 40;
        public const int PLANT_SPEEDUP_SEC = 240;

        /// <summary>
        /// Progress points needed per chapter. GamingData.AddExp advances the chapter and carries
        /// the excess forward once progress reaches 2500.
        /// </summary>
        public const int LEVEL_EXP = 2500;
    }
}
