/*
 * Labels one wheel slot with the tips text of the table row it is given.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Ixberex
{
	public class CreditWheelItemBase : MonoBehaviour
	{
		[SerializeField]
		private Text m_TxtTips;

		public void UpdateItem(CreditWheelPanel panel, TDCreditWheel table, int index)
		{
			m_TxtTips.text = table.tips;
		}
	}
}
