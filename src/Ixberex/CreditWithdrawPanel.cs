/*
 * Runs a withdrawal panel with two lists of withdraw options: one for the credit coins kept in
 * CreditLocalData and one for the 元宝 asset held by RichOXMgr. On open it registers for credit and
 * asset events, sends two requests to CreditServerMgr, and builds and refreshes both lists from
 * data already cached; the event handlers later build or refresh them as new data arrives. Tapping
 * an option stores it in m_SelectedItem and shows a tip group with the condition, progress and
 * button text, and the withdraw button acts on that selection. A touch observer hides the tip when
 * a tap lands outside the tip and outside every option.
 */
using SydaTia.Game;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using HedgehogTeam.EasyTouch;
namespace Ixberex
{
    /// <summary>
    /// Implements IInputObserver so that InputMgr can pass it touch gestures while it is
    /// registered; only On_TouchStart does any work.
    /// </summary>
    public class CreditWithdrawPanel : AbstractPanel, IInputObserver
    {
        [SerializeField] private Button m_CloseBtn;                    //关闭

        [SerializeField] private Button m_WithdrawBtn;                 //提现

        [SerializeField] private Text m_RoxAssetText;                  //元宝

        [SerializeField] private Text m_RoxMoneyText;                  //元宝折合

        [SerializeField] private Text m_FissionAssetText;              //裂变的资产

        [SerializeField] private Text m_FissionMoneyText;              //折合价格

        [SerializeField] private Text m_ConditionText;                 //条件文本

        [SerializeField] private Text m_ProgressText;                  //进度文本

        [SerializeField] private Text m_DrawBtnText;                   //按钮文本

        [SerializeField] private Image m_ProgressImg;                  //进度图

        [SerializeField] private CanvasGroup m_ItemTipGroup;           //道具信息

        [SerializeField] private Transform m_FissionItemRoot;          //裂变提现根节点
        

        [SerializeField] private Transform m_RoxItemRoot;              //元宝提现根节点

        [SerializeField] private ToggleGroup m_FissionGroup;              //裂变的Group

        [SerializeField] private ToggleGroup m_RoxGroup;              //元宝的Group

        [SerializeField] private GameObject m_ItemsPrefab;             //提现选项预制体

        /// <summary>
        /// Shared by the click handler, the withdraw button and the tip group. Null means nothing
        /// is selected, and the withdraw button then does nothing. It is cleared whenever the tip
        /// group is hidden.
        /// </summary>
        private CreditWithdrawItem m_SelectedItem;//选中的提现项

        /// <summary>
        /// Created by InitFissionDrawItems and refreshed in place afterwards. It is only replaced
        /// while m_FissionInited is still false.
        /// </summary>
        private List<CreditWithdrawItem> m_FissionItems;//暂存裂变的提现项

        private List<CreditWithdrawItem> m_RoxItems;//暂存元宝的提现项
        
        private UIRoot m_UIRoot;                //ui管理者

        /// <summary>
        /// Keeps the fission options from being built twice. It becomes true only after at least
        /// one option has been instantiated.
        /// </summary>
        private bool m_FissionInited;

        private bool m_RoxInited;

        protected override void OnUIInit()
        {
            m_CloseBtn.onClick.AddListener(CloseSelfPanel);

            m_WithdrawBtn.onClick.AddListener(OnClickWithdraw);
        }

        /// <summary>
        /// Handlers are registered before the server requests, so any reply that is raised as an
        /// event reaches them. Building from cached data straight away fills the lists at once if
        /// that data is already present.
        /// </summary>
        protected override void OnPanelOpen(params object[] args)
        {
            // Added here and removed in OnClose, so the panel only receives touches while it is
            // open.
            TSingleton<InputMgr>.S.AddTouchObserver(this);

            m_UIRoot = FindObjectOfType<UIRoot>();

            this.RegisterEvent<CreditEventID>(CreditEventID.OnCreditPtUpdate, HandleCreditEvent);

            this.RegisterEvent<CreditEventID>(CreditEventID.OnCreditWithdrawInfoFetched, HandleCreditEvent);

            this.RegisterEvent<CreditEventID>(CreditEventID.OnCreditWithdrawProgressed, HandleCreditEvent);

            this.RegisterEvent<OXEventID>(OXEventID.OnUserAssetInfoUpdate, HandleRoxEvent);

            this.RegisterEvent<OXEventID>(OXEventID.OnNormalStrategyFetched, HandleRoxEvent);

            // This method uses no return value or callback from either call. Updates reach the
            // panel through the handlers registered above.
            TSingleton<CreditServerMgr>.S.GetTongInfo(null, null);

            TSingleton<CreditServerMgr>.S.GetWithdrawInfos();

            RefreshFissionAsset();

            RefreshRoxAsset();

            // Each Init runs before its Refresh because Refresh walks the list that Init creates.
            InitFissionDrawItems();

            RefreshFissionDrawItems();

            InitRoxDrawItems();

            RefreshRoxDrawItems();
        }

        protected override void OnClose()
        {
            base.OnClose();
            
            TSingleton<InputMgr>.S.RemoveTouchObserver(this);
        }

        /// <summary>
        /// A points update redraws only the coin totals. Fetched withdraw info builds the list if
        /// it is not built yet and then redraws every option. A completed withdrawal request
        /// redraws the options and shows a 'withdrawal succeeded, awaiting review' message.
        /// </summary>
        private void HandleCreditEvent(int id, params object[] args)
        {
            switch ((CreditEventID)id)
            {
                case CreditEventID.OnCreditPtUpdate:
                    RefreshFissionAsset();
                    break;
                case CreditEventID.OnCreditWithdrawInfoFetched:
                    InitFissionDrawItems();
                    RefreshFissionDrawItems();
                    break;
                case CreditEventID.OnCreditWithdrawProgressed:
                    RefreshFissionDrawItems();
                    TSingleton<FloatMessage>.S.ShowLightMsg("提现成功，等待审核");
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// An asset update redraws the 元宝 totals and the options. A fetched strategy builds the
        /// list if needed and then redraws it.
        /// </summary>
        private void HandleRoxEvent(int id, params object[] args)
        {
            switch ((OXEventID)id)
            {
                case OXEventID.OnUserAssetInfoUpdate:
                    RefreshRoxAsset();
                    RefreshRoxDrawItems();
                    break;
                case OXEventID.OnNormalStrategyFetched:
                    InitRoxDrawItems();
                    RefreshRoxDrawItems();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 刷新裂变资产
        /// </summary>
        private void RefreshFissionAsset()
        {
            // Coins are shown multiplied by 100 and rounded to a whole number by the "#0" format.
            // For example, 1.234 coins displays as 123.
            m_FissionAssetText.text = (100d * DataClassHandler<CreditLocalData>.data.GetCoins()).ToString("#0");

            // The money value keeps at most two decimals, so 3.5 shows as 约3.5元 and 3 shows as
            // 约3元.
            m_FissionMoneyText.text = string.Format("约{0:0.##}元", DataClassHandler<CreditLocalData>.data.GetMoney());
        }

        /// <summary>
        /// 刷新元宝资产
        /// </summary>
        private void RefreshRoxAsset()
        {
            m_RoxAssetText.text = TSingleton<RichOXMgr>.S.GetAssetCount("元宝").ToString("#0");

            // The yuan value is the 元宝 count divided by the exchange rate. For example, 5000 at a
            // rate of 10000 gives 0.5, which displays as 约0.5元.
            var rmb = TSingleton<RichOXMgr>.S.GetAssetCount("元宝") / TSingleton<RichOXMgr>.S.GetExchangeRate("元宝");

            m_RoxMoneyText.text = string.Format("约{0:0.##}元", rmb);
        }

        /// <summary>
        /// 初始化Item
        /// </summary>
        private void InitFissionDrawItems()
        {
            // Returns early once the list is built, so later OnCreditWithdrawInfoFetched events
            // refresh the options instead of adding copies.
            if (m_FissionInited)
                return;

            m_FissionItems = new List<CreditWithdrawItem>();

            // Options follow the order of the remote mission list, not the order of the local
            // withdraw items. A mission id with no matching local item yields no option, and an id
            // that matches several items yields one option for each.
            foreach (var missionId in TSingleton<CreditRemoteConfMgr>.S.missionIdHandler.remoteData.missionList)
            {
                foreach (var withdrawItem in DataClassHandler<CreditLocalData>.data.withdrawData.lstItems)
                {
                    if (withdrawItem.missionId == missionId)
                    {
                        // Passing false for worldPositionStays makes each copy take its layout
                        // from the root.
                        GameObject obj = Instantiate(m_ItemsPrefab, m_FissionItemRoot, false);

                        // Putting every option's Toggle in one shared group makes the options of
                        // this list mutually exclusive.
                        obj.GetComponentInChildren<Toggle>().group = m_FissionGroup;

                        var item = obj.GetComponentInChildren<CreditWithdrawItem>();

                        if (item != null)
                        {
                            FissionDrawItemData data = new FissionDrawItemData();

                            data.Init(withdrawItem);

                            // OnItemClick is handed to the item as its click callback. This is how
                            // a tap on an option reaches the panel.
                            item.SetItemData(data, OnItemClick);
                        }

                        m_FissionItems.Add(item);

                        m_FissionInited = true;
                    }
                }
            }
        }

        /// <summary>
        /// 初始化Rox抽提现项
        /// </summary>
        private void InitRoxDrawItems()
        {
            // The flag is set only once at least one item is created. If there are no tasks yet, a
            // later OnNormalStrategyFetched gets another chance to build the list.
            if (m_RoxInited)
                return;

            m_RoxItems = new List<CreditWithdrawItem>();

            // Each returned task becomes one option, in the order the tasks are returned.
            var tasks = TSingleton<RichOXMgr>.S.GetWithdrawTasks();

            foreach (var task in tasks)
            {
                GameObject obj = Instantiate(m_ItemsPrefab, m_RoxItemRoot, false);

                obj.GetComponentInChildren<Toggle>().group = m_RoxGroup;

                var item = obj.GetComponentInChildren<CreditWithdrawItem>();

                if (item != null)
                {
                    RoxDrawItemData data = new RoxDrawItemData();

                    data.Init(task);

                    item.SetItemData(data, OnItemClick);
                }

                m_RoxItems.Add(item);

                m_RoxInited = true;
            }
        }

        /// <summary>
        /// 刷新抽提现项
        /// </summary>
        private void RefreshFissionDrawItems()
        {
            // Relies on InitFissionDrawItems having run already, since that method creates
            // m_FissionItems.
            for (int i = 0; i < m_FissionItems.Count; i++)
            {
                m_FissionItems[i].RefreshItem();
            }
        }

        /// <summary>
        /// 刷新抽提现项
        /// </summary>
        private void RefreshRoxDrawItems()
        {
            // After redrawing each option, this hides the tip if the selected option has no
            // withdrawals left and a withdrawFrequency of 3. Hiding also clears m_SelectedItem, so
            // no later option in the loop matches the selection.
            for (int i = 0; i < m_RoxItems.Count; i++)
            {
                m_RoxItems[i].RefreshItem();

                if (m_SelectedItem == m_RoxItems[i])
                {
                    if (m_SelectedItem.data.withdrawLeftCount <= 0 && m_SelectedItem.data.withdrawFrequency == 3)
                    {
                        RefreshDrawTipGroup(false);
                    }
                }
            }
        }

        /// <summary>
        /// 刷新详情按钮组
        /// </summary>
        private void RefreshDrawTipGroup(bool show)
        {

            // With no selection there is nothing to show or hide, so the tip is left as it is.
            if (m_SelectedItem == null)
                return;

            if (show)
            {
                m_ItemTipGroup.alpha = 1;

                m_ItemTipGroup.interactable = true;

                // Converts the selected item's world position into this panel's local space so the
                // tip sits over that item.
                m_ItemTipGroup.transform.localPosition = this.transform.InverseTransformPoint(m_SelectedItem.transform.position);
            }
            else
            {
                m_ItemTipGroup.alpha = 0;

                m_ItemTipGroup.interactable = false;

                // Moves the group far to the left, which puts it off screen on top of the zero
                // alpha and disabled interaction.
                m_ItemTipGroup.transform.localPosition = Vector3.left * 10000;

                // Hiding ends the selection, so the withdraw button does nothing until another
                // option is tapped.
                m_SelectedItem = null;
            }

            
        }

        /// <summary>
        /// 当item被点击时
        /// </summary>
        private void OnItemClick(CreditWithdrawItem item)
        {
            // Shows the tip and then fills the condition, progress and button text. For a REWARD
            // option with enough coins, a positive invite requirement from remote config turns the
            // condition into an invite count; otherwise the condition is the coin threshold scaled
            // by 100, as in RefreshFissionAsset. Options of any other type compare the 元宝 count
            // without scaling.
            m_SelectedItem = item;

            if (m_SelectedItem == null)
                return;

            RefreshDrawTipGroup(true);

            m_ItemTipGroup.transform.localPosition = this.transform.InverseTransformPoint(m_SelectedItem.transform.position);

            if (m_SelectedItem.data.drawType == WithdrawItemType.REWARD)
            {
                if (DataClassHandler<CreditLocalData>.data.GetCoins() >= m_SelectedItem.data.withdrawNeed)
                {
                    if (TSingleton<CreditRemoteConfMgr>.S.invitationHandler.inviteCountNeed > 0)
                    {
                        var need = TSingleton<CreditRemoteConfMgr>.S.invitationHandler.inviteCountNeed;

                        var invite = TSingleton<CreditTongMgr>.S.tongInfo.tong.verified_student_count;

                        m_ConditionText.text = string.Format("邀请好友达到{0}人", need);

                        m_ProgressText.text = string.Format("{0}/{1}", invite, need);

                        // For example, 3 verified invites out of 5 needed gives 0.6. Unity clamps
                        // fillAmount to the range 0 to 1, so counts above the requirement show a
                        // full bar.
                        float progress = (float)invite / need;

                        m_ProgressImg.fillAmount = progress;
                    }
                    else
                    {
                        m_ConditionText.text = string.Format("红包券达到{0}",m_SelectedItem.data.withdrawNeed * 100d);

                        m_ProgressText.text = string.Format("{0}/{1}", DataClassHandler<CreditLocalData>.data.GetCoins() * 100d, m_SelectedItem.data.withdrawNeed * 100d);

                        // For example, 0.8 coins against a need of 1 gives a fill of 0.8, and the
                        // text shows 80/100.
                        float progress = (float)(DataClassHandler<CreditLocalData>.data.GetCoins() / m_SelectedItem.data.withdrawNeed);

                        m_ProgressImg.fillAmount = progress;
                    }

                    // The button reads 已提现 ('withdrawn') only when the remaining count is exactly
                    // 0.
                    if (m_SelectedItem.data.withdrawLeftCount == 0)
                    {
                        m_DrawBtnText.text = "已提现";
                    }
                    else
                    {
                        m_DrawBtnText.text = "提现";
                    }
                }
                else
                {
                    // In this branch the button text is not set, so it keeps whatever an earlier
                    // selection wrote.
                    m_ConditionText.text = string.Format("红包券达到{0}", m_SelectedItem.data.withdrawNeed * 100d);

                    m_ProgressText.text = string.Format("{0}/{1}", DataClassHandler<CreditLocalData>.data.GetCoins() * 100d, m_SelectedItem.data.withdrawNeed * 100d);

                    float progress = (float)(DataClassHandler<CreditLocalData>.data.GetCoins() / m_SelectedItem.data.withdrawNeed);

                    m_ProgressImg.fillAmount = progress;
                }
            }
            else
            {
                m_DrawBtnText.text = "提现";
                // For example, holding 1500 against a need of 3000 shows 1500/3000 and fills half
                // the bar.
                m_ConditionText.text = string.Format("元宝达到{0}", m_SelectedItem.data.withdrawNeed);
                m_ProgressText.text = string.Format("{0}/{1}", TSingleton<RichOXMgr>.S.GetAssetCount("元宝"), m_SelectedItem.data.withdrawNeed);
                double progress = TSingleton<RichOXMgr>.S.GetAssetCount("元宝") / m_SelectedItem.data.withdrawNeed;
                m_ProgressImg.fillAmount = (float)progress;
            }
        }

        /// <summary>
        /// 当提现按钮被点击
        /// </summary>
        private void OnClickWithdraw()
        {
            if (m_SelectedItem == null)
                return;

            // canWithdraw alone decides whether a withdrawal is attempted. The else branch only
            // chooses which message explains the refusal.
            if (m_SelectedItem.data.canWithdraw)
            {
                //判断是否绑定微信,没有则先绑定
                if (string.IsNullOrEmpty(DataClassHandler<CreditLocalData>.data.wechatId))
                {
                    // On a login result of code 1, the token is used to bind the account. No
                    // withdrawal starts on this path, so the user has to tap again after binding.
                    TSingleton<WeShareMgr>.S.Login(LoginType.Wechat, (code, token) =>
                    {
                        if (code == 1)
                        {
                            TSingleton<CreditServerMgr>.S.BindUserWechat(CreditHttpConfig.wxAppid, token);
                        }
                    });
                }
                else
                {
                    // A REWARD option always goes through the confirmation panel, which receives
                    // the withdrawId.
                    if (m_SelectedItem.data.drawType == WithdrawItemType.REWARD)
                    {
                        //提现确认
                        TMonoSingleton<UIMgr>.S.OpenTopPanel<CreditUI>(CreditUI.CreditWithdrawCommitPanel, null, m_SelectedItem.data.withdrawId);
                    }
                    else
                    {
                        // Other options worth more than 2 yuan use the same confirmation panel.
                        // Those worth 2 or less go straight to ExtremeWithdraw with no callback.
                        if (m_SelectedItem.data.withdrawMoney > 2d)
                        {
                            TMonoSingleton<UIMgr>.S.OpenTopPanel<CreditUI>(CreditUI.CreditWithdrawCommitPanel, null, m_SelectedItem.data.withdrawId);
                        }
                        else
                        {
                            TSingleton<RichOXMgr>.S.ExtremeWithdraw(m_SelectedItem.data.withdrawId, null);
                        }
                    }
                }
            }
            else
            {
                // A positive count means attempts remain, so the condition must be unmet. Zero
                // means the single allowed withdrawal has been used. A negative count gets the
                // condition message as well.
                if (m_SelectedItem.data.withdrawLeftCount > 0)
                {
                    TSingleton<FloatMessage>.S.ShowLightMsg("提现条件未达成");
                }
                else if (m_SelectedItem.data.withdrawLeftCount == 0)
                {
                    TSingleton<FloatMessage>.S.ShowLightMsg("当前金额只能提现一次");
                }
                else
                {
                    TSingleton<FloatMessage>.S.ShowLightMsg("提现条件未达成");
                }
            }
        }

        /// <summary>
        /// The back key closes the panel and returns PROCESS_AND_BLOCK.
        /// </summary>
        public override BackKeyCodeResult OnBackKeyDown()
        {
            CloseSelfPanel();

            return BackKeyCodeResult.PROCESS_AND_BLOCK;
        }

        /// <summary>
        /// Buffer reused by every touch start and cleared before each raycast.
        /// </summary>
        List<RaycastResult> m_RaycastResults = new List<RaycastResult>();
        
        /// <summary>
        /// Raycasts the pointer position against this panel's GraphicRaycaster. A hit on a direct
        /// child of the tip group, or on any object with a CreditWithdrawItem on itself or its
        /// children, leaves the tip alone. Any other tap hides the tip and clears the selection.
        /// Only direct children of the tip group are compared, not deeper descendants.
        /// </summary>
        public void On_TouchStart(Gesture gesture)
        {
            //射线检测
            PointerEventData eventData = new PointerEventData(UnityEngine.EventSystems.EventSystem.current);

            // The position comes from Input.mousePosition rather than from the gesture argument.
            eventData.pressPosition = Input.mousePosition;

            eventData.position = Input.mousePosition;

            GraphicRaycaster gr = GetComponent<GraphicRaycaster>();

            m_RaycastResults.Clear();

            gr.Raycast(eventData, m_RaycastResults);

            for (int i = 0; i < m_RaycastResults.Count; i++)
            {
                for (int j = 0; j < m_ItemTipGroup.transform.childCount; j++)
                {
                    if (m_RaycastResults[i].gameObject.transform == m_ItemTipGroup.transform.GetChild(j))
                        return;
                }

                if(m_RaycastResults[i].gameObject.GetComponentInChildren<CreditWithdrawItem>() != null)
                {
                    return;
                }
            }

            RefreshDrawTipGroup(false);
        }

        /// <summary>
        /// These gesture callbacks are part of IInputObserver and do nothing in this panel.
        /// </summary>
        public void On_TouchDown(Gesture gesture)
        {
        }

        public void On_TouchUp(Gesture gesture)
        {
        }

        public void On_Swipe(Gesture gesture)
        {
        }

        public void On_Drag(Gesture gesture, bool isTouchStartFromUI)
        {
        }

        public void On_LongTap(Gesture gesture)
        {
        }
    }
}
