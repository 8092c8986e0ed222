/*
 * Shows one jackpot prize row: the label shows the player's chip total for this prize, the button
 * stays enabled while that total is at least 10, and clicking requests the award. InitItem loads
 * the table entry and the jackpot prize data for an id, subscribes to two global credit events and
 * draws the UI; OnDestroy removes those subscriptions. Chip totals live in the shared
 * CreditJackpotData, so changes made elsewhere show here only after an OnActValueChanged event or
 * a matching OnJackpotActDone event.
 */
using UnityEngine;
using Ixberex;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class CreditActPrizeItemBase : MonoBehaviour
    {
        [SerializeField] private Image m_Icon;
        [SerializeField] private Text m_Label;
        [SerializeField] private Button m_RequestButton;
        
        private TDCreditPrize m_Prize;
        private CreditJPPrizeData m_Data;


        private void Awake()
        {
            m_RequestButton.onClick.AddListener(OnRequestButtonClick);
        }

        private void OnRequestButtonClick()
        {
            // Clicks that arrive before InitItem has run are ignored.
            if (m_Prize == null || m_Data == null)
            {
                return;
            }

            // Prize 1 is paid from phone chips and every other id from coin chips; only the
            // phone-chip path deducts locally, and only when RequestAward returns true, so a total
            // of 25 becomes 15.
            if (m_Prize.id == 1)
            {
                if (m_Data.RequestAward(DataClassHandler<CreditJackpotData>.data.m_TotalPhoneChip))
                {
                    DataClassHandler<CreditJackpotData>.data.m_TotalPhoneChip -= 10;
                }
            }
            else
            {
                m_Data.RequestAward(DataClassHandler<CreditJackpotData>.data.m_TotalCoinsChip);
            }
        }

        public void InitItem(int id)
        {
            m_Prize = TDCreditPrizeTable.GetData(id);
            // The prize data is looked up with the same id as the table row.
            m_Data = DataClassHandler<CreditJackpotData>.data.GetCreditJPPrizeDatas()[id];

            TSingleton<EventSystem>.S.Register<CreditEventID>(CreditEventID.OnJackPotActDone, OnJackpotActDone);
            TSingleton<EventSystem>.S.Register<CreditEventID>(CreditEventID.OnActValueChanged, OnActValueChanged);

            UpdateUI();
        }

        private void OnDestroy()
        {
            TSingleton<EventSystem>.S.UnRegister<CreditEventID>(CreditEventID.OnJackPotActDone, OnJackpotActDone);
            TSingleton<EventSystem>.S.UnRegister<CreditEventID>(CreditEventID.OnActValueChanged, OnActValueChanged);
        }

        private void OnActValueChanged(int key, params object[] param)
        {
            UpdateUI();
        }

        private void OnJackpotActDone(int key, params object[] param)
        {
            if (param == null || param.Length == 0)
            {
                return;
            }
            

            // 表示获得的是当前这个活动组件奖励
            if ( param[0].ToString() != m_Data.portId)
            {
                return;
            }

            // Only the row whose portId matches the event's first argument marks its reward as
            // received and refreshes.
            m_Data.GetReward();
            UpdateUI();
        }

        private void UpdateUI()
        {
            if (m_Prize != null)
            {
                if (m_Prize.id == 1)
                {
                    // A missing label also skips the button update below it.
                    if (m_Label == null)
                    {
                        return;
                    }
                    // The title is a format string that receives the chip total as a float.
                    m_Label.text = string.Format(m_Prize.title, (float)DataClassHandler<CreditJackpotData>.data.m_TotalPhoneChip);

                    m_RequestButton.interactable = DataClassHandler<CreditJackpotData>.data.m_TotalPhoneChip >= 10;
                }

                if (m_Prize.id == 2)
                {
                    if (m_Label == null)
                    {
                        return;
                    }
                    m_Label.text = string.Format(m_Prize.title, (float)DataClassHandler<CreditJackpotData>.data.m_TotalCoinsChip);

                    m_RequestButton.interactable = DataClassHandler<CreditJackpotData>.data.m_TotalCoinsChip >= 10;
                }
            }
        }
    }
}
