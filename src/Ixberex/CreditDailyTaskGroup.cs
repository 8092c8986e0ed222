/*
 * Fills this object with one task row per recorder, each cloned from the hidden template and bound
 * to the given panel; ClearItems destroys the clones. A subclass picks other recorders by
 * overriding GetRecorders.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Ixberex
{
	public class CreditDailyTaskGroup : MonoBehaviour
	{
		[SerializeField]
		private CreditTaskItemBase m_ItemBase;

		private List<CreditTaskItemBase> m_Items = new List<CreditTaskItemBase>();

		public void InitItems(AbstractPanel panel)
		{
			m_ItemBase.gameObject.SetActive(false);
			// Each call appends a fresh set of rows, so calling InitItems again without ClearItems
			// doubles them.
			foreach (CreditTaskRecorder recorder in GetRecorders())
			{
				CreditTaskItemBase item = Object.Instantiate(m_ItemBase, transform);
				item.name = m_ItemBase.name + recorder.id;
				item.gameObject.SetActive(true);
				item.SetItem(panel, recorder);
				m_Items.Add(item);
			}
		}

		public void ClearItems()
		{
			m_Items.ForEach(delegate(CreditTaskItemBase p)
			{
				Object.Destroy(p.gameObject);
			});
			m_Items.Clear();
		}

		protected virtual IEnumerable<CreditTaskRecorder> GetRecorders()
		{
			return DataClassHandler<CreditLocalData>.data.taskData.GetDailyMap().Values;
		}
	}
}
