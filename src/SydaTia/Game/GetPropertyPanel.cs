/*
 * Shows the reward popup after the player gains a property, with an optional ad-backed button that
 * multiplies the reward. OnPanelOpen picks one of two mix-view ads, resets per-opening state and
 * hands the arguments to DealWithArgs, which sets the icon, texts, double button and close
 * countdown. The double button builds a reward holder for GetPropertyMgr and plays a rewarded ad.
 * The close button hides the panel with animation, and OnPanelHideComplete then closes it.
 * GuidePropertyPanel is a simpler popup that only shows a coin amount with an icon.
 */
using Ixberex;
using System.Collections.Generic;
using VelneDor.Api;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
	public class GetPropertyPanel : AbstractAnimPanel
	{
		[SerializeField]
		private Image[] m_ImgIcons;
		[SerializeField]
		private Button m_BtnDouble;
        [SerializeField]
        private Text m_TxtMainValue;
        [SerializeField]
        private Text m_TxtFormula;
        [SerializeField]
        private Text m_TxtBtnWord;
		[SerializeField]
		private Text m_TxtClose;
		[SerializeField]
		private Button m_BtnClose;

		[SerializeField]
		private AdMixViewView m_AdView;
		[SerializeField]
		private AdMixViewView m_AdViewFake;

		/// <summary>
		/// Set from args[0]. It selects the icon, the texts and the reward holder, and it decides
		/// whether the amount is kept in m_Reward or m_RewardDouble.
		/// </summary>
		private PropertyType m_Type;
        /// <summary>
        /// m_Reward holds the amount for non-piece types as a BigInteger; m_RewardDouble holds the
        /// amount for the five piece types, parsed as double.
        /// </summary>
        private BigInteger m_Reward;
        private double m_RewardDouble;
        private string m_IconName;

        /// <summary>
        /// Id of the close-button countdown timer, -1 when none runs. m_CloseDuration is the
        /// countdown length in ticks.
        /// </summary>
        private int m_CloseTimer = -1;
        private int m_CloseDuration = 3;
        /// <summary>
        /// Reward multiplier from args[2]. It starts at 1 on each opening, and the double button
        /// shows only when it is above 1.
        /// </summary>
        private int m_DoubleRate = 1;
        private string m_MissionId;
        private string m_DoubleId;

        private Dictionary<int, string> m_MainWords;
        private Dictionary<int, string> m_BtnWords;

        /// <summary>
        /// Counts openings across all instances for the app's lifetime. OnPanelOpen tests it before
        /// incrementing to choose the ad view.
        /// </summary>
        public static int count;

        /// <summary>
        /// The view shown for this opening, either m_AdView or m_AdViewFake. The close and double
        /// buttons hide it, and OnClickClose checks which one it was.
        /// </summary>
        private AdMixViewView m_CurrentView;
       
        protected override void OnUIInit()
		{
			base.OnUIInit();

			m_BtnClose.onClick.AddListener(OnClickClose);
            m_BtnDouble.onClick.AddListener(OnClickDouble);

            // Keyed by the PropertyType's int value. Each text is a format string that takes the
            // reward as {0}. Both phone piece types share one text, and both TV piece types share
            // another. Types without an entry show the bare value.
            m_MainWords = new Dictionary<int, string>();
            m_MainWords.Add((int)PropertyType.Upgrade, TDCreditLanguageTable.Get("GetProperty_Upgrade"));
            m_MainWords.Add((int)PropertyType.Coin, TDCreditLanguageTable.Get("GetProperty_Coin"));
            m_MainWords.Add((int)PropertyType.GameToken, TDCreditLanguageTable.Get("GetProperty_GameToken"));
            m_MainWords.Add((int)PropertyType.IphonePiece, TDCreditLanguageTable.Get("GetProperty_PhonePiece"));
            m_MainWords.Add((int)PropertyType.IphoneSuperPiece, TDCreditLanguageTable.Get("GetProperty_PhonePiece"));
            m_MainWords.Add((int)PropertyType.CoinBagPiece, TDCreditLanguageTable.Get("GetProperty_CoinBag"));
            m_MainWords.Add((int)PropertyType.TvPiece, TDCreditLanguageTable.Get("GetProperty_TVPiece"));
            m_MainWords.Add((int)PropertyType.TvSuperPiece, TDCreditLanguageTable.Get("GetProperty_TVPiece"));

            // All five piece types share one caption. A type without an entry keeps the caption
            // the previous opening set.
            m_BtnWords = new Dictionary<int, string>();
            m_BtnWords.Add((int)PropertyType.Upgrade, TDCreditLanguageTable.Get("GetPropertyBtn_DoubleItem"));
            m_BtnWords.Add((int)PropertyType.Coin, TDCreditLanguageTable.Get("GetPropertyBtn_DoubleCoin"));
            m_BtnWords.Add((int)PropertyType.GameToken, TDCreditLanguageTable.Get("GetPropertyBtn_GameToken"));
            m_BtnWords.Add((int)PropertyType.IphonePiece, TDCreditLanguageTable.Get("GetPropertyBtn_DoublePiece"));
            m_BtnWords.Add((int)PropertyType.IphoneSuperPiece, TDCreditLanguageTable.Get("GetPropertyBtn_DoublePiece"));
            m_BtnWords.Add((int)PropertyType.CoinBagPiece, TDCreditLanguageTable.Get("GetPropertyBtn_DoublePiece"));
            m_BtnWords.Add((int)PropertyType.TvPiece, TDCreditLanguageTable.Get("GetPropertyBtn_DoublePiece"));
            m_BtnWords.Add((int)PropertyType.TvSuperPiece, TDCreditLanguageTable.Get("GetPropertyBtn_DoublePiece"));

            m_AdView.BindAdInterface("MainMixView");
            m_AdViewFake.BindAdInterface("FakeMixView");
        }

        protected override void OnPanelOpen(params object[] args)
        {
            base.OnPanelOpen(args);
            this.OpenDependPanel<EngineUI>(EngineUI.MaskPanel);

            this.RegisterEvent<CreditEventID>(CreditEventID.OnOfflineBack, OnOfflineBack);
            this.RegisterEvent<CreditEventID>(CreditEventID.OnCreditPtUpdate, UpdateFormula);               
            this.RegisterEvent<SDKEventID>(SDKEventID.OnMixViewViewClicked, OnClick);

            // IsGasTaken reads this opening's type.
            m_Type = args[0].ToString().GetStringEnum<PropertyType>();
            int height;
            // The fake view is used only when IsGasTaken holds, the remote ctrUpDuration is
            // positive and the opening count lands on the configured slot. With ctrUpDuration 3
            // and ctrUpStart 1, openings where count is 1, 4, 7 and so on use it. The
            // positive-duration check also keeps the modulo from dividing by zero.
            if (IsGasTaken() && TSingleton<CreditRemoteConfMgr>.S.coinCtrHandler.ctrUpDuration > 0 && count % TSingleton<CreditRemoteConfMgr>.S.coinCtrHandler.ctrUpDuration == TSingleton<CreditRemoteConfMgr>.S.coinCtrHandler.ctrUpStart)
            {
                m_CurrentView = m_AdViewFake;
                // The ad is placed from the top at the view's anchored y with its sign flipped, so
                // a view anchored at y = -200 gives a height of 200.
                height = (int)(m_AdViewFake.GetComponent<RectTransform>().anchoredPosition.y * -1);
                m_AdViewFake.ShowAd(0, height, VelneDor.Api.AdPosition.Top);
            }
            else
            {
                m_CurrentView = m_AdView;
                height = (int)(m_AdView.GetComponent<RectTransform>().anchoredPosition.y * -1);
                m_AdView.ShowAd(0, height, VelneDor.Api.AdPosition.Top);
            }

            count++;

            // Per-opening state is reset because the panel instance is reused. The multiplier goes
            // back to 1, the double button stays hidden until DealWithArgs shows it, and the
            // mission, record and icon ids are cleared.
            m_DoubleRate = 1;
            m_BtnDouble.gameObject.SetActive(false);
            m_MissionId = m_DoubleId = m_IconName = null;

            DealWithArgs(args);
            // Tells GetPropertyMgr that a double offer is pending when the multiplier is above 1;
            // OnClose and OnClickDouble set it back to false.
            TSingleton<GetPropertyMgr>.S.SetUnDoubleState(m_DoubleRate > 1);
        }

        private void OnClick(int key, params object[] param)
        {
            // Mix-view clicks are ignored while the panel UIMgr reports on top has id 400023;
            // otherwise every ad view is hidden.
            if (TMonoSingleton<UIMgr>.S.FindTopPanel<int>() == 400023)
            {
                return;
            }
            HideMixAds();
        }

        private void DealWithArgs(params object[] args)
        {
            // Expected arguments are [0] the PropertyType name, [1] the reward amount, [2] the
            // multiplier, [3] a mission id and [4] a record id, and [5] an icon sprite name. The
            // two ids are read only together, when at least five arguments are given. With fewer
            // than two arguments the icon and texts keep their old values, but the close button is
            // still set below.
            if (null != args && args.Length > 1)
            {
                m_Type = args[0].ToString().GetStringEnum<PropertyType>();
                TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("GetProperty", m_Type.ToString());
                int index = (int)m_Type;
                for (int i = 0; i < m_ImgIcons.Length; i++)
                {
                    // Only the icon whose array index equals the type's int value is shown, so
                    // m_ImgIcons must be ordered like PropertyType.
                    m_ImgIcons[i].gameObject.SetActive(i == index);
                }
                // 更新说明文案
                if (m_Type == PropertyType.IphonePiece || m_Type == PropertyType.IphoneSuperPiece || m_Type == PropertyType.TvPiece || m_Type == PropertyType.TvSuperPiece || m_Type == PropertyType.CoinBagPiece)
                {
                    // Piece types parse the amount as double and print it with double.ToString.
                    // Other types parse it as BigInteger and print its short form.
                    m_RewardDouble = double.Parse(args[1].ToString());
                    m_TxtMainValue.text = m_MainWords.ContainsKey(index) ? string.Format(m_MainWords[index], m_RewardDouble.ToString()) : m_RewardDouble.ToString();
                }
                else
                {
                    m_Reward = new BigInteger(args[1].ToString());
                    var rewardStr = m_Reward.BigToShortString();
                    m_TxtMainValue.text = m_MainWords.ContainsKey(index) ? string.Format(m_MainWords[index], rewardStr) : rewardStr;
                }

                if (m_BtnWords.ContainsKey(index))
                {
                    m_TxtBtnWord.text = m_BtnWords[index];
                }
                // GameToken hides the points formula. Every other type shows it and fills it right
                // away through UpdateFormula.
                if (m_Type != PropertyType.GameToken)
                {
                    m_TxtFormula.gameObject.SetActive(true);
                    UpdateFormula(0);
                }
                else
                {
                    m_TxtFormula.gameObject.SetActive(false);
                }
                if (args.Length > 2)
                {                    
                    m_DoubleRate = int.Parse(args[2].ToString());
                    m_BtnDouble.gameObject.SetActive(m_DoubleRate > 1);
                }

                if (args.Length > 4)
                {
                    m_MissionId = args[3].ToString();
                    m_DoubleId = args[4].ToString();
                }

                // args[5] replaces the sprite only for Upgrade and the piece types, and
                // SetNativeSize resizes the image to the new sprite; other types keep their
                // current sprite.
                if (args.Length > 5)
                {
                    switch (m_Type)
                    {
                        case PropertyType.Upgrade:
                        case PropertyType.IphoneSuperPiece:
                        case PropertyType.CoinBagPiece:
                        case PropertyType.IphonePiece:
                        case PropertyType.TvPiece:
                        case PropertyType.TvSuperPiece:

                            m_IconName = args[5].ToString();
                            m_ImgIcons[index].sprite = FindSprite(m_IconName, false);
                            m_ImgIcons[index].SetNativeSize();
                            break;
                        default:
                            break;
                    }
                    
                }
            }

            // set close btn            
            m_BtnClose.interactable = !m_BtnDouble.gameObject.activeSelf;
            // While the double button is shown, closing is blocked and a countdown runs.
            // m_CloseDuration (3) appears at once, and OnCloseTick counts down and re-enables the
            // button. A countdown left from an earlier opening is cancelled first, so two timers
            // never drive the same text.
            if (!m_BtnClose.interactable)
            {
                if (m_CloseTimer > 0)
                {
                    Timer.S.Cancel(m_CloseTimer);
                    m_CloseTimer = -1;
                }
                m_CloseTimer = Timer.S.Post2Really(OnCloseTick, 1, m_CloseDuration);
                m_TxtClose.text = m_CloseDuration.ToString();
            }
            else
            {
                m_TxtClose.text = "X";
            }
            
        }

        protected override void OnClose()
        {
            base.OnClose();

            // The timer is cancelled so the countdown stops updating a closed panel, and the id is
            // reset to -1 for the next opening's check.
            if (m_CloseTimer > 0)
            {
                Timer.S.Cancel(m_CloseTimer);
                m_CloseTimer = -1;
            }
            TSingleton<EventSystem>.S.Send(CreditEventID.OnCreditGetPropClosed);

            // The pending double state is cleared whichever button closed the panel.
            TSingleton<GetPropertyMgr>.S.SetUnDoubleState(false);
        }

        protected override void OnPanelHideComplete()
		{
			base.OnPanelHideComplete();
			// The panel closes only after the hide animation ends, so OnClickClose reaches OnClose
			// through here.
			this.CloseSelfPanel();
		}

		private void OnClickClose()
        {
            HideSelfWithAnim();

            // After the fake view, the fullscreen ad is skipped. With the real view, or with no
            // view at all, GetPropertyMgr shows it.
            if (m_CurrentView != null)
            {
                m_CurrentView.HideAd();
                if (m_CurrentView == m_AdViewFake)
                {
                    return;
                }
            }

            TSingleton<GetPropertyMgr>.S.ShowFullscreenViewAd();
        }

        private void OnClickDouble()
        {
            if (m_CurrentView != null)
            {
                m_CurrentView.HideAd();
            }
  
            // The piece types (phone, TV and coin bag) use the double-valued holder and callback.
            // All other types use the BigInteger holder.
            if (m_Type == PropertyType.IphonePiece || m_Type == PropertyType.IphoneSuperPiece || m_Type == PropertyType.CoinBagPiece || m_Type == PropertyType.TvPiece || m_Type == PropertyType.TvSuperPiece)
            {
                // The holder is stored in GetPropertyMgr before the ad starts, so the success
                // callback there has the reward data even though this panel closes right after.
                TSingleton<GetPropertyMgr>.S.SetHolderDouble(SetPropertyHolderOfDouble());
                ("DoubleProperty_" + m_Type.ToString()).PlayAd(TSingleton<GetPropertyMgr>.S.OnDoublePropertyAdFinishSuccess, "Reward0", "MainReward");
            }
            else
            {
                TSingleton<GetPropertyMgr>.S.SetHolder(SetPropertyHolder());
                ("DoubleProperty_" + m_Type.ToString()).PlayAd(TSingleton<GetPropertyMgr>.S.OnPropertyAdFinishSuccess, "Reward0", "MainReward");               
            }
            TSingleton<GetPropertyMgr>.S.SetUnDoubleState(false);

            // A GameToken double is recorded before closing, which makes IsGasTaken true on later
            // GameToken openings.
            JudgeTakeGas();

            CloseSelfPanel();
        }

        /// <summary>
        /// Returns null for any type without a case, including Upgrade; the piece types use
        /// SetPropertyHolderOfDouble.
        /// </summary>
        private IGetPropertyHolder SetPropertyHolder()
        {
            // Each holder copies the fields this opening collected. The GameToken holder carries
            // only the reward and the multiplier, without mission or record ids.
            switch (m_Type)
            {
                case PropertyType.Coin:
                    return new GetCoinPropertyHolder()
                    {
                        reward = m_Reward,
                        missionId = m_MissionId,
                        recordId = m_DoubleId,
                        multipleRate = m_DoubleRate
                    };
                case PropertyType.Item:
                    return new GetItemPropertyHolder()
                    {
                        reward = m_Reward,
                        missionId = m_MissionId,
                        recordId = m_DoubleId,
                        icon = m_IconName,
                        multipleRate = m_DoubleRate
                    };
                case PropertyType.GameToken:
                    return new GetGameTokenPropertyHolder() { reward = m_Reward,
                        multipleRate = m_DoubleRate };
                default:
                    return null;
            }
        }

        private IGetPropertyHolderOfDouble SetPropertyHolderOfDouble()
        {
            // TV pieces reuse the phone piece holders, split only into normal and super. These
            // holders carry just the double amount, with no multiplier or ids.
            switch (m_Type)
            {
                case PropertyType.IphonePiece:
                case PropertyType.TvPiece:
                    return new GetIphonePiecePropertyHolder()
                    {
                        reward = m_RewardDouble
                    };
                case PropertyType.IphoneSuperPiece:
                case PropertyType.TvSuperPiece:
                    return new GetIphoneSuperPiecePropertyHolder()
                    {
                        reward = m_RewardDouble
                    };
                case PropertyType.CoinBagPiece:
                    return new GetCoinBagPiecePropertyHolder()
                    {
                        reward = m_RewardDouble
                    };
                default:
                    return null;
            }
        }

        private void OnCloseTick(int count)
        {
            // The parameter shadows the static count and holds the timer's tick count. With
            // m_CloseDuration 3, tick 1 shows 2, tick 2 shows 1, and tick 3 shows X and re-enables
            // closing. Max keeps the remainder from going negative.
            int time = Mathf.Max(0, m_CloseDuration - count);
            if (time <= 0)
            {
                m_TxtClose.text = "X";
                m_BtnClose.interactable = true;
                Timer.S.Cancel(m_CloseTimer);
                m_CloseTimer = -1;
            }
            else
            {
                m_TxtClose.text = time.ToString();
            }
            
        }

        private void OnAdFinishSuccess(bool isClick)
        {
            
        }

        private void UpdateFormula(int key, params object[] args)
        {
            if (m_TxtFormula.gameObject.activeSelf)
            {
                // With withdrawal on, the text shows the shortened points and their value as strPt
                // divided by todayRatio to two decimals: strPt "1000" with todayRatio 10000 gives
                // 0.10. Without withdrawal, only the points appear. This runs only while the
                // formula is visible, so GameToken openings ignore OnCreditPtUpdate.
                if (TSingleton<CreditRemoteConfMgr>.S.withdrawHandler.hasWithdraw)
                {
                   
                    m_TxtFormula.text = string.Format("{0} ≈ {1:N2}元", DataClassHandler<CreditLocalData>.data.GetPts().BigToShortString(), float.Parse(DataClassHandler<CreditLocalData>.data.strPt) / DataClassHandler<CreditLocalData>.data.withdrawData.todayRatio);
                }
                else
                {
                    m_TxtFormula.text = string.Format("{0}", DataClassHandler<CreditLocalData>.data.GetPts().BigToShortString());
                }
            }
                
        }

        private void OnOfflineBack(int key, params object[] args)
        {
            HideMixAds();
        }

        /// <summary>
        /// Hides the current view and both bound views, so no ad stays visible whichever one was
        /// chosen.
        /// </summary>
        private void HideMixAds()
        {
            if (m_CurrentView != null)
            {
                m_CurrentView.HideAd();
            }
            if (m_AdView != null)
            {
                m_AdView.HideAd();
            }
            if(m_AdViewFake != null)
            {     
                m_AdViewFake.HideAd();
            }
        }

        private bool IsGasTaken()
        {
            // True for any non-GameToken type. For GameToken it is true only once JudgeTakeGas has
            // set player_ad_take_gas, so until then GameToken openings never use the fake view.
            if (m_Type != PropertyType.GameToken || PlayerPrefs.GetInt("player_ad_take_gas", 0) > 0)
            {
                return true;
            }
            return false;
        }

        private void JudgeTakeGas()
        {
            if (m_Type == PropertyType.GameToken)
            {
                PlayerPrefs.SetInt("player_ad_take_gas", 1);
            }
        }
    }

    public class GuidePropertyPanel : AbstractAnimPanel
    {
        [SerializeField]
        private Image m_ImgIcon;
        [SerializeField]
        private Text m_TxtMainValue;
        [SerializeField]
        private Button m_BtnClose;
        
        protected override void OnUIInit()
        {
            base.OnUIInit();

            m_BtnClose.onClick.AddListener(OnClickClose);
        }

        protected override void OnPanelOpen(params object[] args)
        {
            base.OnPanelOpen(args);
            this.OpenDependPanel<EngineUI>(EngineUI.MaskPanel);

            DealWithArgs(args);
        }

        private void DealWithArgs(params object[] args)
        {
            if (null != args && args.Length > 1)
            {
                // args[0] names the icon sprite and args[1] is the coin amount as a BigInteger
                // string. The amount is shortened and placed in a fixed coin message. With fewer
                // than two arguments, the previous icon and text remain.
                m_ImgIcon.sprite = FindSprite(args[0].ToString());
                m_ImgIcon.SetNativeSize();

                var rewardStr = new BigInteger(args[1].ToString()).BigToShortString();
                m_TxtMainValue.text = string.Format("获得{0}金币!", rewardStr);
            }
        }

        protected override void OnClose()
        {
            base.OnClose();

        }

        protected override void OnPanelHideComplete()
        {
            base.OnPanelHideComplete();
            this.CloseSelfPanel();
        }

        private void OnClickClose()
        {
            // The panel closes from OnPanelHideComplete once the hide animation ends.
            HideSelfWithAnim();
        }
    }
}
