/*
 * Overrides the credit validator so that no level counts as a report event and no game item
 * mission is handled; both return false.
 */
using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
    public class GameParamValidator : CreditGameParamValidator
    {

        public override bool IsLevelReportEvt(int target)
        {
            return false;
        }

        public override bool HandleGameItemMission(CreditHttpPortData.Mission_Submit.SubData data)
        {
            return false;
        }
    }
}
