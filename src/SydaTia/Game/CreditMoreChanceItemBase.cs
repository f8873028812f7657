/*
 * Shows one task row of the more-chance list, bound to a task's claim data and to the owning
 * panel's event registration. Tasks with limitType 1 must play a rewarded ad before the claim
 * request is sent, and they refresh their button every frame to show the remaining wait. Other
 * limit types request the claim directly. When the jackpot-done event arrives for this row's port
 * id, the reward is granted and the row moves on to the next task id.
 */
using Ixberex;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.Events;
using System;

namespace SydaTia.Game
{
    public class CreditMoreChanceItemBase : MonoBehaviour
    {
        [SerializeField] private Text m_TitleTxt;
        [SerializeField] private Text m_LimitTxt;
        [SerializeField] private Button m_GetBtn;
        [SerializeField] private Text m_ButtonTxt;

        CreditJPTaskData m_JPData;

        private AbstractPanel m_Panel;
        void Awake()
        {
            m_GetBtn.onClick.AddListener(OnGetBtnClick);
        }
        private void OnGetBtnClick()
        {
            // limitType 1 is the ad-gated kind; if no ad is ready a float message is shown and no
            // request is sent.
            if(m_JPData.MConf.limitType == 1)
            {
                
                if (CustomExtensions.IsAdReady("Reward0"))
                {
                    // The claim request is sent from the ad callback, so the UpdateUI call after
                    // this block runs before it.
                    CustomExtensions.PlayAd("ActDaily", (bool success) =>
                    {
                        TSingleton<EventSystem>.S.Send(CreditEventID.OnCreditTaskTrigger, CreditTaskType.CheckActAdShow);
                        m_JPData.RequestReward();
                    }, "Reward0", "MainReward");
                }
                else
                {
                    TSingleton<FloatMessage>.S.ShowMsg("视频还未准备好");
                }
            }
            else
            {
                m_JPData.RequestReward();
            } 
            UpdateUI();
        }
        public void InitData(int taskid, AbstractPanel panel)
        {
            m_Panel = panel;
            m_JPData = DataClassHandler<CreditJackpotData>.data.GetCreditJPTaskDatas()[taskid];
			RegisterInterestEvent();
            UpdateUI();
        }

        void RegisterInterestEvent()
		{
            // Registration goes through the panel passed to InitData, so InitData must receive a
            // non-null panel before these events can reach the row.
            m_Panel.RegisterEvent<CreditEventID>(CreditEventID.OnJackPotActDone, OnJackpotActDone);
            m_Panel.RegisterEvent<CreditEventID>(CreditEventID.OnCreditTaskTrigger, OnCreditTaskTrigger);
            m_Panel.RegisterEvent<CreditEventID>(CreditEventID.OnCreditRequestTimeout,OnCreditRequestTimeout);
        }

        void OnCreditRequestTimeout(int key, params object[] param)
		{
            if(param != null && param.Length > 0)
            {
                string portId = param[0].ToString();
                // Only timeouts for the shared ad task's port count, and only the row currently
                // bound to that task grants its reward here.
                if (!portId.Equals(DataClassHandler<CreditJackpotData>.data.m_ADTask.portId))
                    return;

                if(m_JPData.portId == DataClassHandler<CreditJackpotData>.data.m_ADTask.portId)
                {
                    m_JPData.GetReward();
                    TSingleton<FloatMessage>.S.ShowMsg("获得" + m_JPData.m_title);
                }
            }
        }

        void OnCreditTaskTrigger(int key, params object[] param)
		{
            UpdateUI();
        }

        void OnJackpotActDone(int key, params object[] param)
        {
            if (param != null && param.Length > 0)
            {
				string portId = param[0].ToString();
				if (portId != m_JPData.portId)//只触发自己的端口id
					return;

                m_JPData.GetReward();
				TSingleton<FloatMessage>.S.ShowMsg("获得"+m_JPData.m_title);

                // After a claim the row advances to the next task id, at most 36. The finished
                // task's data keeps its own id.
                if (m_JPData.m_Taskid < 36)//更新下一个数据
                {
                    m_JPData = DataClassHandler<CreditJackpotData>.data.GetCreditJPTaskDatas()[m_JPData.m_Taskid + 1];
                    UpdateUI();
                }
                UpdateUI();
            }
        }
        void UpdateUI()
        {
			m_TitleTxt.text = m_JPData.m_title;
            m_LimitTxt.text = m_JPData.m_Des;
            m_GetBtn.interactable = GetBtnState();
            // limitType 1 hands the button text to UpdateADUI; the other types show one of two
            // labels chosen by the rewarded flag.
            if (m_JPData.MConf.limitType == 0)
            {
                m_ButtonTxt.text = m_JPData.rewarded ? "已领取" : "领取";
            }
            else if(m_JPData.MConf.limitType == 1)//钥匙
            {
                UpdateADUI();
            }
            else
			{
                m_ButtonTxt.text = m_JPData.rewarded ? "已领取" : "领取";
            }
            
        }
        public bool GetBtnState()
        {
            return m_JPData.completed && !m_JPData.rewarded;//完成并且没领取
        }

		private void Update()
		{
            // Runs every frame for ad tasks so the remaining-time text from the handler keeps
            // counting down.
            if (m_JPData.MConf.limitType == 1)
            {
                UpdateADUI();
            }
        }
		public void UpdateADUI()
        {
            //领取广告奖励次数
            if (m_JPData.hasChance)
            {
                m_GetBtn.interactable = GetBtnState();
                if (m_JPData.completed)
                {
                    if (!m_JPData.rewarded)
                    {
                        m_ButtonTxt.text = "领取";
                    }
                    else
                    {
                        m_ButtonTxt.text = "已领取";
                    }
                }
                else
                {
                    if (m_JPData.handler.m_CanContiune)
                    {
                        m_ButtonTxt.text = "领取";
                        // This enables the button even though GetBtnState is false, letting the
                        // player start the ad flow before the task is completed.
                        m_GetBtn.interactable = true;
                    }
                    else
                    {
                        m_ButtonTxt.text = m_JPData.handler.GetRemainTimeStr();
                    }
                }
            }
            else
            {
                m_ButtonTxt.text = "明天再来";
            }
        }
    }
}
