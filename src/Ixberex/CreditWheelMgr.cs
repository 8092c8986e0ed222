/*
 * Picks a wheel slot by weight from TDCreditWheelTable, and slots 0 and 4 also advance a
 * persistent red-pack counter that can shift the result.
 */
using System.Collections.Generic;
using SydaTia.Game;
namespace Ixberex
{
    public class CreditWheelMgr : TSingleton<CreditWheelMgr>
    {
        private List<int> m_LstWeights;

        public void Init()
        {
        }

        /// <summary>
        /// Cumulative sums are built once and cached, so table weights 3, 5, 2 become 3, 8, 10 and
        /// a draw of 4 selects index 1. From the twentieth hit on slot 0 or 4, the next index is
        /// returned instead.
        /// </summary>
        public int GetRandomTarId()
        {
            if (m_LstWeights == null)
            {
                var weightSum = 0;
                m_LstWeights = new List<int>();
                for (int i = 0; i < TDCreditWheelTable.count; i++)
                {
                    weightSum += TDCreditWheelTable.dataList[i].weight;
                    m_LstWeights.Add(weightSum);
                }
            }
            var randomWeight = RandomHelper.Range(0, m_LstWeights[m_LstWeights.Count - 1]);
            for (int i = 0; i < m_LstWeights.Count; i++)
            {
                if (randomWeight < m_LstWeights[i])
                {
                    if (i == 0 || i == 4)
                    {
                        DataClassHandler<GameData>.data.RedPackCount += 1;
                        if (DataClassHandler<GameData>.data.RedPackCount >= 20)
                        {
                            return i + 1;
                        }
                    }
                    return i;
                }
            }
            return 0;
        }
    }
}
