/*
 * Shows one jackpot prize row. InitItem loads the prize config and its claim data by id, registers
 * two global event handlers and draws the label and button. Pressing the button asks the claim
 * data to request the award using the current chip total. When the request is accepted, 10 chips
 * come off the shared jackpot data. The jackpot-done event for this row's port id then grants the
 * reward and redraws the row.
 */
using Ixberex;
using UnityEngine;
using UnityEngine.Events;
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
    
        /// <summary>
        /// Prize id 1 spends phone chips; every other id spends coin chips. The 10 deducted here
        /// matches the 10-chip threshold UpdateUI uses to enable the button.
        /// </summary>
        void OnRequestButtonClick()
        {
            if (m_Prize == null || m_Data == null)
                return;

            if (m_Prize.id == 1)//手机碎片
            {
                if (m_Data.RequestAward(DataClassHandler<CreditJackpotData>.data.m_TotalPhoneChip))
				{
                    DataClassHandler<CreditJackpotData>.data.m_TotalPhoneChip -= 10;
				}
            }
            else
            {
                if (m_Data.RequestAward(DataClassHandler<CreditJackpotData>.data.m_TotalCoinsChip))
                {
                    DataClassHandler<CreditJackpotData>.data.m_TotalCoinsChip -= 10;
                }
            }
        }
        public void InitItem(int id)
        {
            m_Prize = TDCreditPrizeTable.GetData(id);
            m_Data = DataClassHandler<CreditJackpotData>.data.GetCreditJPPrizeDatas()[id];
            // Both handlers go on the global event system, so each event reaches every row;
            // OnJackpotActDone then filters by port id.
            TSingleton<EventSystem>.S.Register(CreditEventID.OnJackPotActDone,OnJackpotActDone);
            TSingleton<EventSystem>.S.Register(CreditEventID.OnActValueChanged,OnActValueChanged); 
            UpdateUI();
        }

        void OnActValueChanged(int key,params object[] param)
        {
            UpdateUI();
		}

        void OnJackpotActDone(int key, params object[] param)
		{
            // param[0] carries the port id of the finished claim; an event without it is ignored.
            if (param != null && param.Length > 0)
            {
                string portId = param[0].ToString();
                if (portId != m_Data.portId)//只触发自己的端口id
                    return;

                m_Data.GetReward();
                UpdateUI();
            }
        }

        void UpdateUI()
        {
            if(m_Prize != null)
            {
                if(m_Prize.id == 1)
                {
                    // Without a label the method returns before it sets the button state.
                    if (m_Label == null)
                        return;
                    {
                        // The chip count is passed as a float, so the config title's format string
                        // decides how it is printed.
                        m_Label.text = string.Format(m_Prize.title, (float)DataClassHandler<CreditJackpotData>.data.m_TotalPhoneChip);
                    }
                    
                    m_RequestButton.interactable = DataClassHandler<CreditJackpotData>.data.m_TotalPhoneChip >= 10;
                }

                if (m_Prize.id == 2)//金币碎片
                {
                    if (m_Label == null)
                        return;
                    {
                        m_Label.text = string.Format(m_Prize.title, (float)DataClassHandler<CreditJackpotData>.data.m_TotalCoinsChip);
                    }

                    m_RequestButton.interactable = DataClassHandler<CreditJackpotData>.data.m_TotalCoinsChip >= 10;

                }
            }
        }
    }
}
