/*
 * Converts a wheel config's type string into a WheelRewardType and branches on Redpack, AnyBall
 * and ForceBall.
 */
using SydaTia.Game;

namespace Ixberex
{
	public class CreditWheelHandler
	{
		public void Handle(int amount, params object[] param)
		{}

		public void Handle(TDCreditWheel conf)
		{
			WheelRewardType lrType = CustomExtensions.GetStringEnum<WheelRewardType> (conf.type);
			switch (lrType) {
			case WheelRewardType.Redpack:
				break;
			case WheelRewardType.AnyBall:
				break;
			case WheelRewardType.ForceBall:
				break;
			}
		}
	}
}
