/*
 * Lists achievement recorders in the task group instead of the daily tasks.
 */
using System.Collections.Generic;

namespace Ixberex
{
	public class CreditAchievementGroup : CreditDailyTaskGroup
	{
		protected override IEnumerable<CreditTaskRecorder> GetRecorders()
		{
			return DataClassHandler<CreditLocalData>.data.achievementData.GetAchieveMap().Values;
		}
	}
}
