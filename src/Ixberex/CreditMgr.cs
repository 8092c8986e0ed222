/*
 * Wires the credit feature into the game. CreditMgr registers the UI panels under Credit/ prefab
 * paths, loads the two save classes with auto-save on, and starts the server, task, remote-config
 * and wheel managers. Init registers OnCreditUserInfoFetched before InitUserInfo, so the mission
 * and withdraw requests follow once the user is known. Both data classes are saved when the app
 * pauses or quits. CreditDrawMgr draws weighted egg prizes and submits them, and GetPropertyMgr
 * turns task-reward events into mission submissions.
 */
using SydaTia.Game;

namespace Ixberex
{
    public class CreditMgr : TMonoSingleton<CreditMgr>
    {
        public void RegisterPanels()
        {
            Register(CreditUI.CreditLoginPanel, "CreditLoginPanel");
            Register(CreditUI.CreditMainPanel, "MyInfoPanel");
            Register(CreditUI.MyInfoPanel, "MyInfoPanel");
            Register(CreditUI.CreditCommonPopPanel, "CreditCommonPopPanel");
            Register(CreditUI.GetPropertyPanel, "GetPropertyPanel");
            Register(CreditUI.CreditSignPanel, "CreditSignPanel");
            Register(CreditUI.CreditTaskPanel, "CreditTaskPanel");
            Register(CreditUI.CreditWheelPanel, "CreditWheelPanel");
            Register(CreditUI.CreditBreakEggPanel, "CreditDrawPanel");
            Register(CreditUI.CreditRankPanel, "CreditRankPanel");
            Register(CreditUI.CreditWithdrawCommitPanel, "CreditWithdrawCommitPanel");
            Register(CreditUI.CreditServerConnectPanel, "CreditServerConnectPanel");
            Register(CreditUI.CreditPopPrizePanel, "CreditPopPrizePanel");
            Register(CreditUI.CreditPopRecordPanel, "CreditPopRecordPanel");
            Register(CreditUI.CreditPrizeAddressPanel, "CreditPrizeAddressPanel");
            Register(CreditUI.CreditTopEntryPanel, "CreditTopEntryPanel");
            Register(CreditUI.CreditReadpackPopPanel, "CreditRedpackPopPanel");
            Register(CreditUI.CreditRedpackPanel, "CreditRedPacketPanel");
            Register(CreditUI.CreditLogoutPanel, "CreditLogoutPanel");
            Register(CreditUI.CreditPrivacyPanel, "CreditPrivacyPanel");
        }

        private void Register(CreditUI id, string panelName)
        {
            // Prefixes the folder, so "CreditSignPanel" becomes "Credit/CreditSignPanel".
            UIDataTable.AddPanelData<CreditUI>(id, null, "Credit/" + panelName, true, 0);
        }

        public void InitInfo()
        {
            DataClassHandler<CreditLocalData>.Load();
            DataClassHandler<CreditLocalData>.EnableAutoSave();
            DataClassHandler<CreditJackpotData>.Load();
            DataClassHandler<CreditJackpotData>.EnableAutoSave();
        }

        public void Init(string wechatCode = null)
        {
            TSingleton<CreditServerMgr>.S.Init();
            TSingleton<CreditTaskMgr>.S.Init();
            TSingleton<CreditRemoteConfMgr>.S.Init(CustomExtensions.GetSDKChannel());
            TSingleton<CreditWheelMgr>.S.Init();
            // Registered before InitUserInfo starts, so the event cannot fire before a listener
            // exists.
            TSingleton<EventSystem>.S.Register(CreditEventID.OnCreditUserInfoFetched, OnCreditUserInfoFetched);
            TSingleton<CreditServerMgr>.S.InitUserInfo(wechatCode);
        }

        // Missions and withdraw options need the user id, which a first run gets only now.
        private void OnCreditUserInfoFetched(int key, params object[] args)
        {
            TSingleton<CreditServerMgr>.S.GetMissionInfo();
            TSingleton<CreditServerMgr>.S.GetWithdrawInfos();
        }

        private void OnApplicationPause(bool pause)
        {
            // Treated like a quit: a paused mobile app can be killed without ever receiving a quit
            // callback, so both data classes are saved here.
            if (pause)
            {
                OnApplicationQuit();
            }
        }

        private void OnApplicationQuit()
        {
            DataClassHandler<CreditLocalData>.Save();
            DataClassHandler<CreditJackpotData>.Save();
        }
    }

    public class CreditDrawMgr : TSingleton<CreditDrawMgr>
    {
        // An egg prize of TDCreditPrizeTable, drawn by weight.
        public int GetRandomTarId()
        {
            // Weighted pick: it sums the weights, takes ri from RandomHelper.Range(0, sum), and
            // subtracts each weight in table order until ri drops below zero. For weights 5, 3 and
            // 2 with ri 6: 6-5=1, then 1-3=-2, so the second prize is chosen.
            int weightSum = 0;
            TDCreditPrizeTable.dataList.ForEach(p => weightSum += p.weight);
            int ri = RandomHelper.Range(0, weightSum);
            foreach (TDCreditPrize prize in TDCreditPrizeTable.dataList)
            {
                ri -= prize.weight;
                if (ri < 0)
                {
                    return prize.id;
                }
            }
            // Reached only if no weight brings ri below zero, as when every weight is 0; the
            // result is then 0.
            return 0;
        }

        public void GetDrawReward(int prizeId)
        {
            CreditLocalData data = DataClassHandler<CreditLocalData>.data;
            // Counted and marked dirty before the submission, so dailyCount drops at once.
            data.drawData.drawCount += 1;
            data.SetDataDirty();
            TDCreditPrize prize = TDCreditPrizeTable.GetData(prizeId);
            // The prize amount is passed through CreditUtils.GetStagedRewardAmount before being
            // submitted with the prize's server id.
            TSingleton<CreditServerMgr>.S.MissionSubmit(prize.serverId, CreditUtils.GetStagedRewardAmount(prize.amount));
            TSingleton<EventSystem>.S.Send(CreditEventID.OnDrawComplete);
        }
    }

    public class GetPropertyMgr : TSingleton<GetPropertyMgr>
    {
        public void Init()
        {
            TSingleton<EventSystem>.S.Register(CreditEventID.OnCreditTaskRewardGet, OnCreditTaskRewardGet);
        }

        // args: the mission id and the bonus to credit.
        private void OnCreditTaskRewardGet(int key, params object[] args)
        {
            // args[1] must be a boxed int, because the cast unboxes it; a long or a string would
            // throw InvalidCastException.
            TSingleton<CreditServerMgr>.S.MissionSubmit(args[0].ToString(), (int)args[1]);
        }
    }
}
