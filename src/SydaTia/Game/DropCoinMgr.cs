/*
 * Drops collectable coins on a timer and stops once enough have been picked up. Init posts
 * OnDropCoin with a delay and reads the pickup cap from TDCreditConstTable. Each tick adds a coin
 * only while fewer than three are tracked. AddDropGetCount records a pickup in CreditLocalData and
 * stops tracking the coin; when the stored count reaches the cap it calls OnDropMax, which the
 * OnDropMax event also reaches, to cancel the timer and hide every tracked coin.
 */
using System.Collections.Generic;
using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
    public class DropCoinMgr:TSingleton<DropCoinMgr>
    {
        private int m_DropMaxCount = 20;
        private int m_DropTimer = -1;
        private int m_LimitInScreen = 3;
        private List<WorldUI_PopCoin> m_Coins = new List<WorldUI_PopCoin>();
        public void Init()
        {
            m_DropTimer = TMonoSingleton<Timer>.S.Post2Scale(OnDropCoin, TDCreditConstTable.GetKeyInt("DAILY_DROP_DELAY"), -1);
            TSingleton<EventSystem>.S.Register<EventID>(EventID.OnDropMax, OnDropMax);
            m_DropMaxCount = TDCreditConstTable.GetKeyInt("DAILY_DROP_COUNT");
        }

        private void OnDropCoin(int count)
        {
            if (m_Coins.Count < m_LimitInScreen)
            {
                var reward=PlayerInfoMgr.GetCoinByTable(CoinScene.CollectCoin);
                reward = CreditUtils.GetStagedRewardAmount(reward);
                // The side is picked at random, x from -300 to -200 or from 200 to 300, with y
                // between 350 and 400.
                m_Coins.Add(WorldUIPanel.S.AllocateCoin(new Vector3(
                    (RandomHelper.Range(0,2)==1 ? RandomHelper.Range(-300,-200) : RandomHelper.Range(200,300)),
                    RandomHelper.Range(350,400), 0f),
                    reward));
            }
                
        }

        public void AddDropGetCount(WorldUI_PopCoin coin)
        {
            DataClassHandler<CreditLocalData>.data.DoDropBonus();
            if(m_Coins.Contains(coin))
                m_Coins.Remove(coin);
            if (DataClassHandler<CreditLocalData>.data.dropBonusCount >= m_DropMaxCount)
            {
                OnDropMax(0);
            }
        }

        private void OnDropMax(int key, params object[] args)
        {
            // -1 marks that no timer is pending, so repeated calls cancel only once.
            if (m_DropTimer > 0)
            {
                TMonoSingleton<Timer>.S.Cancel(m_DropTimer);
                m_DropTimer = -1;
            }

            for (int i = 0; i < m_Coins.Count; i++)
            {
                if (m_Coins[i] != null)
                {
                    m_Coins[i].Hide();
                }
            }
            m_Coins.Clear();
        }
    }
}
