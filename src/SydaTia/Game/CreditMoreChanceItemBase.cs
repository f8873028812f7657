using Ixberex;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.Events;
using System;

namespace SydaTia.Game
{
    /// <summary>
    /// Row for a bonus task that grants more jackpot chances. Tasks with limitType 1 need a
    /// rewarded ad first; others are claimed directly.
    /// </summary>
    public class CreditMoreChanceItemBase : MonoBehaviour
    {
        [SerializeField] private Text m_TitleTxt;
        [SerializeField] private Text m_LimitTxt;
        [SerializeField] private Button m_GetBtn;
        [SerializeField] private Text m_ButtonTxt;

        CreditJPTaskData M_JPdata;

        private AbstractPanel m_Panel;
        void Awake()
        {
            m_GetBtn.onClick.AddListener(OnGetBtnClick);
        }
        private void OnGetBtnClick()
        {
            if(M_JPdata.MConf.limitType == 1)
            {
                
                if (CustomExtensions.IsAdReady("Reward0"))
                {
                    // The callback's bool is ignored, so the task trigger and reward request run
                    // whenever the callback fires.
                    CustomExtensions.PlayAd("ActDaily", (bool bo) =>
                    {
                        TSingleton<EventSystem>.S.Send(CreditEventID.OnCreditTaskTrigger, CreditTaskType.CheckActAdShow);
                        M_JPdata.RequestReward();
                    }, "Reward0", "MainReward");
                }
                else
                {
                    TSingleton<FloatMessage>.S.ShowMsg("视频还未准备好");
                }
            }
            else
            {
                M_JPdata.RequestReward();
            } 
            // Runs at once, before the ad callback, so it shows the state from before the request.
            UpdateUI();
        }
        public void InitData(int taskid, AbstractPanel panel)
        {
            m_Panel = panel;
            M_JPdata = DataClassHandler<CreditJackpotData>.data.GetCreditJPTaskDatas()[taskid];
			RegisterInterstEvent();
            UpdateUI();
        }

        void RegisterInterstEvent()
		{
            // Registered through the panel, so these handlers follow the panel's event lifetime
            // rather than this row's.
            m_Panel.RegisterEvent<CreditEventID>(CreditEventID.OnJackPotActDone, OnJackpotActDone);
            m_Panel.RegisterEvent<CreditEventID>(CreditEventID.OnCreditTaskTrigger, OnCreditTaskTrigger);
            m_Panel.RegisterEvent<CreditEventID>(CreditEventID.OnCreditRequestTimeout,OnCreditRequestTimeout);
        }

        void OnCreditRequestTimeout(int key, params object[] param)
		{
            if(param != null && param.Length > 0)
            {
                string portId = param[0].ToString();
                // Timeouts for other ports are ignored. On the ad task's own port, the row grants
                // the reward just as a completed request would.
                if (!portId.Equals(DataClassHandler<CreditJackpotData>.data.m_ADTask.portId))
                    return;

                if(M_JPdata.portId == DataClassHandler<CreditJackpotData>.data.m_ADTask.portId)
                {
                    M_JPdata.GetReward();
                    TSingleton<FloatMessage>.S.ShowMsg("获得" + M_JPdata.m_title);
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
				if (portId != M_JPdata.portId)//只触发自己的端口id
					return;

                M_JPdata.GetReward();
				TSingleton<FloatMessage>.S.ShowMsg("获得"+M_JPdata.m_title);

                // After a claim the row advances to the next task id, at most 36. The finished
                // task's data keeps its own id.
                if (M_JPdata.m_Taskid < 36)//更新下一个数据
                {
                    M_JPdata = DataClassHandler<CreditJackpotData>.data.GetCreditJPTaskDatas()[M_JPdata.m_Taskid + 1];
                    UpdateUI();
                }
                UpdateUI();
            }
        }
        void UpdateUI()
        {
			m_TitleTxt.text = M_JPdata.m_title;
            m_LimitTxt.text = M_JPdata.m_Des;
            m_GetBtn.interactable = GetBtnState();
            if (M_JPdata.MConf.limitType == 0)
            {
                m_ButtonTxt.text = M_JPdata.rewarded ? "已领取" : "领取";
            }
            else if(M_JPdata.MConf.limitType == 1)//钥匙
            {
                UpdateADUI();
            }
            else
			{
                m_ButtonTxt.text = M_JPdata.rewarded ? "已领取" : "领取";
            }
            
        }
        public bool GetBtnState()
        {
            return M_JPdata.completed && !M_JPdata.rewarded;//完成并且没领取
        }

		/// <summary>
		/// Ad tasks repaint every frame so the remaining-time text keeps counting down.
		/// </summary>
		private void Update()
		{
            if (M_JPdata.MConf.limitType == 1)
            {
                UpdateADUI();
            }
        }
		public void UpdateADUI()
        {
            //领取广告奖励次数
            if (M_JPdata.hasChance)
            {
                m_GetBtn.interactable = GetBtnState();
                if (M_JPdata.completed)
                {
                    if (!M_JPdata.rewarded)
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
                    // While the task is unfinished, m_CanContiune makes the button clickable even
                    // though GetBtnState returns false.
                    if (M_JPdata.handler.m_CanContiune)
                    {
                        m_ButtonTxt.text = "领取";
                        m_GetBtn.interactable = true;
                    }
                    else
                    {
                        m_ButtonTxt.text = M_JPdata.handler.GetRemainTimeStr();
                    }
                }
            }
            else
            {
                // With no chances left, interactable keeps the value UpdateUI set from
                // GetBtnState.
                m_ButtonTxt.text = "明天再来";
            }
        }
    }
}
