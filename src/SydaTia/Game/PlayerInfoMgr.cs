using System;
using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
    public class PlayerInfoMgr:DataClassHandler<GameData>
    {
        public static EventSystem itemEventSystem = new EventSystem();
        public static DataDirtyRecorder dataDirtyRecorder = new DataDirtyRecorder();


        public PlayerInfoMgr()
        {
            Load();
            #if UNITY_IPHONE&&!UNITY_EDITOR
            CreditServerMgr.ios_iap_verify = CreditUtils.iOSReceipt;
            #endif
            EnableAutoSave();
        }

        public static bool AddGameToken(BigInteger count)
        {
            if (count < 0)
            {
                if (CreditLocalData.data.GetPts() + count < 0)
                {
                    return false;
                }
                else
                {
                    TSingleton<CreditServerMgr>.S.MissionSubmit("common_mission", 0, BigInteger.ToInt32(count));
                }
            }
            else
            {
                TSingleton<CreditServerMgr>.S.MissionSubmit("common_mission", count);
            }
            TSingleton<EventSystem>.S.Send((int)EventID.OnGasAdd, count > 0);
            return true;
        }
        public static int GetCoinByTable(CoinScene scene)
        {
            var basecoin = 0;
            if (DataClassHandler<GameData>.data.gamingData.dailyLevelPassCount < 100)
            {
                switch (scene)
                {
                    case CoinScene.LevelPass:
                        basecoin = TDCoinsRewardTable.GetTargetConf().level;
                        break;

                    case CoinScene.CollectCoin:
                        basecoin = TDCoinsRewardTable.GetTargetConf().collect;
                        break;
                    case CoinScene.Redpag:
                        basecoin = TDCoinsRewardTable.GetTargetConf().combo;
                        break;
                    case CoinScene.WheelRedPag:
                        basecoin = TDCoinsRewardTable.GetTargetConf().wheel;
                        break;
                }
            }
            else
            {
                switch (scene)
                {
                    case CoinScene.LevelPass:
                        basecoin = TDCoinsRewardLowTable.GetTargetConf().level;
                        break;

                    case CoinScene.CollectCoin:
                        basecoin = TDCoinsRewardLowTable.GetTargetConf().collect;
                        break;
                    case CoinScene.Redpag:
                        basecoin = TDCoinsRewardLowTable.GetTargetConf().combo;
                        break;
                    case CoinScene.WheelRedPag:
                        basecoin = TDCoinsRewardLowTable.GetTargetConf().wheel;
                        break;
                }
            }
            return (int) (basecoin * RandomHelper.Range(0.9f, 1f));          
        }
    }
}
