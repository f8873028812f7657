/*
 * Drives a withdrawal screen where the player picks a payout route, binds an account, and cashes
 * out collected coins. OnUIInit wires the buttons and toggles. OnPanelOpen registers credit events
 * and resets the route so the WX view shows and the JD route is hidden; the route toggles then
 * swap between the two bind views. In normal mode, the remote mission order and the local withdraw
 * data fill the item list, and the selected item picks a condition handler. OnClickWithdraw
 * combines that handler, the item's cash and m_CanWithdraw to choose a direct pay request or a
 * follow-up panel. The JD route stores a phone number, and static helpers send its MD5 hash in GET
 * queries to check new-user status and report a click.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using LitJson;
using Proyecto26;
using Ixberex;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class CreditWithDrawJDPanel : AbstractPanel
    {
        /// <summary>
        /// Cash threshold for the direct path in OnClickWithdraw. An item whose cash is at most
        /// 1.00, such as 0.50, goes straight to WithdrawRequest_WXPay. An item of 2.00 opens the
        /// commit panel instead, or the confirm panel when there is no condition handler and
        /// m_CanWithdraw is false.
        /// </summary>
        private float m_LittleCash = 1.00f;
        
        /// <summary>
        /// Static, so every request built by GetHelper shares this one dictionary across all panels
        /// and both JD calls; GetHelper only ever sets its Content-Encoding entry.
        /// </summary>
        public static Dictionary<string, string> m_Headers = new Dictionary<string, string>();
        /// <summary>
        /// Base endpoint for the new-user query; it ends in a question mark so GetHelper can append
        /// its p and b parameters directly.
        /// </summary>
        public static string m_NewUserUrl = "http://jd.service.example/v1/jd/userquery/?";
        /// <summary>
        /// Base endpoint for the click report, completed by GetHelper the same way.
        /// </summary>
        public static string m_ClickUrl = "http://jd.service.example/v1/jd/click/?";
        
        [SerializeField]
        private Text m_TxtMoney;

        [SerializeField]
        private Text m_TxtPts;

        [SerializeField]
        private Text m_TxtWithDraw;

        [SerializeField]
        private ToggleGroup m_WXDrawItemToggleGroup;

        [SerializeField]
        private Button m_BtnBack;

        [SerializeField]
        private Button m_RecordBtn;

        [SerializeField]
        private Button m_BtnWithdraw;

        [SerializeField]
        private Button m_BtnBind;

        [SerializeField]
        private Text m_BindBtnText;

        [SerializeField]
        private Text m_BindInfoText;

        [SerializeField]
        private NetImageView m_WXHeadImg;

        [SerializeField]
        private Image m_WXIconImg;

        [SerializeField]
        private Image m_JDIconImg;

        [SerializeField]
        private CreditWithdrawConditionItemBase m_ConditionItem;

        [SerializeField]
        private Button m_ServiceBtn;

        [SerializeField]
        private ToggleGroup m_ToggleGroup;

        [SerializeField]
        private Toggle m_JDToggle;

        [SerializeField]
        private Toggle m_WXToggle;

        [SerializeField]
        private GameObject m_JDGroup;

        [SerializeField]
        private GameObject m_WXGroup;

        [SerializeField] private InputField m_PhoneInputField;
        [SerializeField] private Button m_PhoneRegisterBtn;
        [SerializeField] private Button m_PhoneCloseBtn;
        [SerializeField] private GameObject m_PhoneRoot;

        #region 小额提现

        [SerializeField]
        private ToggleGroup m_WXSmallDrawItemToggleGroup;
        
        [SerializeField] private Toggle m_NormalDrawToggle;
        [SerializeField] private Toggle m_SmallDrawToggle;

        [SerializeField] private GameObject m_NormalDrawObj;
        [SerializeField] private GameObject m_SmallDrawObj;

        [SerializeField]
        private Toggle[] m_SmallDrawToggles;
        [SerializeField]
        private CreditWithdrawItem[] m_SmallDrawWithdrawItems;

        /// <summary>
        /// Filled in OnUIInit from the children of m_WXDrawItemToggleGroup, in hierarchy order.
        /// GetCurWXNormalToggle reads the item from the active toggle's own object, so each toggle
        /// is expected to sit on the same object as its item.
        /// </summary>
        private Toggle[] m_NormalDrawToggles;
        private CreditWithdrawItem[] m_NormalWithdrawItems;

        [SerializeField] private Text m_AdCoinCountText;
        [SerializeField] private Text m_WithDrawAdCoinText;
        [SerializeField] private Text m_WithDrawText;
        [SerializeField] private GameObject m_UnableGroup;
        [SerializeField] private GameObject m_AbleGroup;

        [SerializeField] private Button m_DrawTipButton;
        [SerializeField] private Button m_DrawTipCloseBtn;
        [SerializeField] private GameObject m_DrawTipObj;

        #endregion

        /// <summary>
        /// Item behind the active toggle, set only in GetCurWXNormalToggle. It keeps its last value
        /// when no toggle is active, and OnClickWithdraw does nothing while it is null.
        /// </summary>
        private CreditWithdrawItem m_CurItem;
        /// <summary>
        /// Reset to false on each open and set to true by OnTongInfoFetched once enough verified
        /// students are reported; it is read only in the withdraw branch that runs without a
        /// condition handler.
        /// </summary>
        private bool m_CanWithdraw = false;
        private bool m_Accepted;
        private int m_ValidInviteCount;

        /// <summary>
        /// Mirror the two route toggles. The toggle listeners, SwitchJdDraw and SetInitDrawWay
        /// write them, and the Set*DrawWayUI methods read them to decide which group and icon show.
        /// </summary>
        private bool m_JDDrawIson = false;
        private bool m_WXDrawIson = true;
        
        //小额提现
        private bool m_NormalDrawIson = false;
        /// <summary>
        /// m_NormalDrawIson gates UpdateDrawItems and GetCurWXNormalToggle, so the item list and
        /// the current selection refresh only in normal mode.
        /// </summary>
        private bool m_SmallDrawIson = false;

        [SerializeField] private Button m_SmallDrawBtn;

        [SerializeField] private Button m_DownLoadBtn;
        
        /// <summary>
        /// 提现任务条件状态
        /// </summary>
        private WithdrawConditionHandler m_ConditionHandler;
        
        /// <summary>
        /// Wires the listeners, then shows the download button if a JD phone number is already
        /// stored. Each normal-draw toggle has its listeners cleared first so only the selection
        /// handler remains. That handler reacts only to turning on, because a toggle group also
        /// fires false on the toggle it deselects.
        /// </summary>
        protected override void OnUIInit ()
        {
            m_BtnBack.onClick.AddListener(OnClickBack);
            
            m_BtnWithdraw.onClick.AddListener(OnClickWithdraw);
            
            //普通提现 提现组件集合
            m_NormalWithdrawItems = m_WXDrawItemToggleGroup.GetComponentsInChildren<CreditWithdrawItem>();
            
            //普通提现 选择组件集合
            m_NormalDrawToggles = m_WXDrawItemToggleGroup.GetComponentsInChildren<Toggle>();
            for (int i = 0; i < m_NormalDrawToggles.Length; i++)
            {
                m_NormalDrawToggles[i].onValueChanged.RemoveAllListeners();
                m_NormalDrawToggles[i].onValueChanged.AddListener((isOn) =>
                {
                    if (isOn)
                    {
                        //当前选择的任务卡组件
                        GetCurWXNormalToggle();
                    }
                });
            }
            
            m_RecordBtn.onClick.AddListener(() =>
            {
                TMonoSingleton<UIMgr>.S.OpenPanel<CreditUI>(CreditUI.WithDrawRecordPanel);
            });
            
            m_ServiceBtn.onClick.AddListener(() =>
            {
                // The service button only shows a floating hint pointing to the settings feedback
                // page; no request is made.
                TSingleton<FloatMessage>.S.ShowMsg("请查看设置-联系反馈");
            });
            
            // Each route toggle stores its state and redraws only its own route's group, icon and
            // bind row.
            m_JDToggle.onValueChanged.AddListener((bool ison) =>
            {
                m_JDDrawIson = ison;
                SetJDDrawWayUI();
            });
            
            m_WXToggle.onValueChanged.AddListener((bool ison) =>
            {
                m_WXDrawIson = ison;
                SetWXDrawWayUI();
            });
            
            m_PhoneRegisterBtn.onClick.AddListener(() =>
            {
                string phoneNum = m_PhoneInputField.text;
                long target = 0;
                // Text that does not parse as a long, such as anything with letters, is rejected
                // before any length check.
                if (!long.TryParse(phoneNum, out target))
                {
                    TSingleton<FloatMessage>.S.ShowMsg("手机号格式不正确");
                }
                else
                {
                    // The parsed value must have exactly 11 decimal digits. "12345678901" passes,
                    // but "01234567890" parses to 1234567890, which has 10 digits, and fails.
                    if (target.ToString().Length != 11)
                    {
                        TSingleton<FloatMessage>.S.ShowMsg("手机号格式不正确");
                        return;
                    }
                    // Stored before the query because CheckIsJdNewUser hashes the phone read from
                    // local data, not a parameter. The callback clears it again for a user who is
                    // not new; if the request fails it stays stored and no bind message appears.
                    DataClassHandler<CreditLocalData>.data.SetJdPhoneNum(phoneNum);
                    CheckIsJdNewUser((data =>
                    {
                        // Saves the new-user flag (is_new_user equal to 1) first. Only a new user
                        // gets the confirmation, the download button and the popup closed; closing
                        // the popup redraws the JD view with the masked number.
                        DataClassHandler<CreditLocalData>.data.SetNewUser(data.is_new_user==1);
                        if (DataClassHandler<CreditLocalData>.data.isNewUser)
                        {
                            TSingleton<FloatMessage>.S.ShowMsg("手机号绑定成功");
                            DataClassHandler<CreditLocalData>.data.SetJdPhoneNum(phoneNum);
                            m_DownLoadBtn.gameObject.SetActive(true);
                            OnPhoneRootClose();
                        }
                        else
                        {
                            TSingleton<FloatMessage>.S.ShowMsg("该活动仅对京东金融新用户开放");
                            DataClassHandler<CreditLocalData>.data.SetJdPhoneNum(null);
                        }
                    }));
                }
            });

            // Closing also goes through OnPhoneRootClose, so the JD view is redrawn from whatever
            // number is stored at that moment.
            m_PhoneCloseBtn.onClick.AddListener(() =>
            {
                OnPhoneRootClose();
            });
            
            m_NormalDrawToggle.onValueChanged.AddListener((isOn) =>
            {
                m_NormalDrawIson = isOn;
                SetNormalDraw(isOn);
            });

            // Re-queries the status before leaving the game. Only a new user gets the click
            // report, the landing_url opened and the panel closed. SendClickEvent is not waited
            // on, so the report runs alongside the URL opening.
            m_DownLoadBtn.onClick.AddListener(() =>
            {
                CheckIsJdNewUser((data =>
                {
                    DataClassHandler<CreditLocalData>.data.SetNewUser(data.is_new_user==1);
                    if (data.is_new_user==1)
                    {
                        SendClickEvent();
                        Application.OpenURL(data.landing_url);
                        CloseSelfPanel();
                    }
                    else
                    {
                        TSingleton<FloatMessage>.S.ShowMsg("该活动仅对京东金融新用户开放");
                    }
                }));
            });
            
            m_DrawTipButton.onClick.AddListener(() =>
            {
                m_DrawTipObj.SetActive(true);
            });
            
            m_DrawTipCloseBtn.onClick.AddListener(() =>
            {
                m_DrawTipObj.SetActive(false);
            });

            // Checked once here; the button is also revealed after a successful bind, and no code
            // in this panel hides it again.
            if (!string.IsNullOrEmpty(DataClassHandler<CreditLocalData>.data.jdPhoneNum))
            {
                m_DownLoadBtn.gameObject.SetActive(true);
            }
        }


        /// <summary>
        /// Runs on each open. It clears m_CanWithdraw so an earlier result is not reused before
        /// GetTongInfo answers, and subscribes four credit events, with both withdraw info and
        /// progress refreshing the items. It then requests tong info and server time, draws the
        /// balances with a key of 0 (which UpdateToken ignores), and resets the route to WX.
        /// </summary>
        protected override void OnPanelOpen (params object[] args)
        {
            m_CanWithdraw = false;
            this.RegisterEvent<CreditEventID>(CreditEventID.OnCreditPtUpdate, UpdateToken);
            this.RegisterEvent<CreditEventID>(CreditEventID.OnCreditWithdrawInfoFetched, UpdateDrawItems);
            this.RegisterEvent<CreditEventID>(CreditEventID.OnCreditWithdrawProgressed, UpdateDrawItems);
            this.RegisterEvent<CreditEventID>(CreditEventID.OnCreditUserInfoFetched, OnWXBind);
            TSingleton<CreditServerMgr>.S.GetTongInfo(OnTongInfoFetched, null);
            TSingleton<CreditServerMgr>.S.GetServerTime(null, null);
            UpdateToken(0);
            SetInitDrawWay();
        }

        /// <summary>
        /// Shows or hides the JD route and returns the flag passed in. With false it hides the JD
        /// toggle, group and icon and turns the WX toggle on; if that toggle was off, Unity raises
        /// onValueChanged and the OnUIInit listener redraws the WX view. With true it shows the
        /// toggle and hides the group, then SetJDDrawWayUI re-sets the group from m_JDDrawIson.
        /// </summary>
        private bool SwitchJdDraw(bool _OnOROff = false)
        {
            if (_OnOROff)
            {
                m_JDToggle.gameObject.SetActive(_OnOROff);
                m_JDGroup.gameObject.SetActive(!_OnOROff);
                SetJDDrawWayUI();
            }
            else
            {
                m_JDToggle.gameObject.SetActive(_OnOROff);
                m_JDGroup.gameObject.SetActive(_OnOROff);
                m_JDDrawIson = _OnOROff;
                m_JDIconImg.enabled = _OnOROff;
                m_WXDrawIson = !_OnOROff;
                m_WXToggle.isOn = !_OnOROff;
            }

            return _OnOROff;
        }
        
        /// <summary>
        /// The icons are cleared and the WX view drawn before SwitchJdDraw(false). This keeps the
        /// WX group and bind row current even when m_WXToggle is already on and its listener does
        /// not fire.
        /// </summary>
        private void SetInitDrawWay()
        {
            m_JDIconImg.enabled = false;
            m_WXIconImg.enabled = false;

            m_WXDrawIson = true;
            SetWXDrawWayUI();
            SwitchJdDraw(false);
        }

        /// <summary>
        /// Redraws the JD side: the group and icon follow m_JDDrawIson, and the WX head image is
        /// cleared. When JD is on, the bind button's listeners are replaced. With no stored number
        /// the button opens the phone popup; with a number it gets no listener and the info text
        /// shows the number masked.
        /// </summary>
        private void SetJDDrawWayUI()
        {
            m_JDGroup.SetActive(m_JDDrawIson);
            m_JDIconImg.enabled = m_JDDrawIson;
            m_WXHeadImg.imageUrl = "";
            if (m_JDDrawIson)
            {
                m_BtnBind.onClick.RemoveAllListeners();
                if (string.IsNullOrEmpty(DataClassHandler<CreditLocalData>.data.jdPhoneNum))
                {
                    m_BindInfoText.text = "请绑定手机号";
                    m_BindBtnText.text = "去绑定";
                    m_BtnBind.onClick.AddListener(()=>
                    {
                        m_PhoneRoot.SetActive(true);
                    });
                }
                else
                {
                    // Keeps the first three and the last four characters, so "12345678901" becomes
                    // "123****8901". Substring(7,4) needs at least 11 characters, and the register
                    // check only stores text whose parsed value has 11 digits.
                    m_BindInfoText.text = DataClassHandler<CreditLocalData>.data.jdPhoneNum.Substring(0,3)+"****"+DataClassHandler<CreditLocalData>.data.jdPhoneNum.Substring(7,4);
                    m_BindBtnText.text = "已绑定";
                }
            }
        }
        
        /// <summary>
        /// Redraws the WX side and, when WX is on, the bind row and the normal or small mode. The
        /// bind button's listeners are replaced first, so only the unbound branch leaves it with an
        /// action.
        /// </summary>
        private void SetWXDrawWayUI()
        {
            m_WXGroup.SetActive(m_WXDrawIson);
            m_WXIconImg.enabled = m_WXDrawIson;
            if (m_WXDrawIson)
            {
                m_BtnBind.onClick.RemoveAllListeners();
                if (string.IsNullOrEmpty(DataClassHandler<CreditLocalData>.data.wechatId))
                {
                    m_BindInfoText.text = "请绑定微信号";
                    m_BindBtnText.text = "去绑定";
                    m_BtnBind.onClick.AddListener(() => TMonoSingleton<CreditMgr>.S.DoBindWechat());
                }
                else
                {
                    m_WXHeadImg.imageUrl = DataClassHandler<CreditLocalData>.data.headImgurl;
                    m_BindInfoText.text = DataClassHandler<CreditLocalData>.data.nickname;
                    m_BindBtnText.text = "已绑定";
                }

                // When CreditAdDrawMgr is not open, the small-mode toggle is hidden and normal
                // mode is forced.
                if (!TSingleton<CreditAdDrawMgr>.S.open)
                {
                    m_SmallDrawToggle.gameObject.SetActive(false);
                    // Drops the listener from OnUIInit so that setting isOn below does not run
                    // SetNormalDraw in addition to the explicit call.
                    m_NormalDrawToggle.onValueChanged.RemoveAllListeners();
                    m_NormalDrawToggle.isOn = true;
                    m_NormalDrawIson = true;
                    m_SmallDrawIson = false;
                    SetNormalDraw(true);
                    return;
                }

                // When small mode is available, the current normal toggle decides. Choosing small
                // only updates the flags and leaves m_NormalDrawObj as it was.
                if (m_NormalDrawToggle.isOn)
                {
                    m_NormalDrawIson = true;
                    m_SmallDrawIson = false;
                    SetNormalDraw(true);
                }
                else
                {
                    m_SmallDrawIson = true;
                    m_NormalDrawIson = false;
                }
            }
        }

        /// <summary>
        /// Handler for OnCreditUserInfoFetched. It redraws the WX bind row from local data, but
        /// only while the WX route is shown, so the JD view is not overwritten.
        /// </summary>
        private void OnWXBind(int key, params object[] param)
        {
            if (m_WXDrawIson)
            {
                if (string.IsNullOrEmpty(DataClassHandler<CreditLocalData>.data.wechatId))
                {
                    m_BindInfoText.text = "请绑定微信号";
                    m_BindBtnText.text = "去绑定";
                    m_BtnBind.onClick.RemoveAllListeners();
                    m_BtnBind.onClick.AddListener(() => TMonoSingleton<CreditMgr>.S.DoBindWechat());
                }
                else
                {
                    m_WXHeadImg.imageUrl = DataClassHandler<CreditLocalData>.data.headImgurl;
                    m_BindInfoText.text = DataClassHandler<CreditLocalData>.data.nickname;
                    m_BindBtnText.text = "已绑定";
                }
            }
        }

        protected override void OnClose ()
        {
            base.OnClose ();
            // Sent after the base close so listeners learn the panel has gone back.
            TSingleton<EventSystem>.S.Send (CreditEventID.OnCreditSettingBack);
        }

        /// <summary>
        /// Coins are treated as hundredths of the money amount. With 1234 coins, both money texts
        /// show 12.34 (in the current culture's separators) and the points text shows 123,400. The
        /// "##,###" format has no required digit, so 0 coins gives an empty points text. Key and
        /// args are ignored, so this serves as both event handler and direct call.
        /// </summary>
        private void UpdateToken (int key, params object[] args)
        {
            m_TxtMoney.text = String.Format("{0:N2}", DataClassHandler<CreditLocalData>.data.GetCoins() / 100.0);
            m_TxtPts.text = (DataClassHandler<CreditLocalData>.data.GetCoins() * 100.0).ToString("##,###");
            m_TxtWithDraw.text = string.Format("{0:N2}元", DataClassHandler<CreditLocalData>.data.GetCoins() / 100.0);
        }

        /// <summary>
        /// Refreshes only in normal mode; in small mode, withdraw events leave the list untouched.
        /// </summary>
        private void UpdateDrawItems (int key, params object[] args)
        {
            if (m_NormalDrawIson)
            {
                UpdateNormalDrawItems();
            }
        }

        /// <summary>
        /// Hides every item, then walks the remote missionList in order. For each mission id it
        /// shows the next slot for every local withdraw entry with that id. For example,
        /// missionList [7,3] with local entries for 3 and 7 puts mission 7 in slot 0 and mission 3
        /// in slot 1. Entries absent from missionList stay hidden, and the number of matches must
        /// not exceed the slots in the scene. It then re-reads the active toggle and refreshes the
        /// condition row.
        /// </summary>
        private void UpdateNormalDrawItems()
        {
            for (int i = 0; i < m_NormalWithdrawItems.Length; i++)
            {
                m_NormalWithdrawItems[i].gameObject.SetActive(false);
            }

            int index = 0;
            foreach (var missionId in TSingleton<CreditRemoteConfMgr>.S.missionIdHandler.remoteData.missionList)
            {
                foreach (var data in DataClassHandler<CreditLocalData>.data.withdrawData.lstItems)
                {
                    if (data.missionId == missionId)
                    {
                        m_NormalWithdrawItems[index].gameObject.SetActive(true);
                        m_NormalWithdrawItems[index].UpdateItem(index, data);
                        index++;
                    }
                }
            }
            //当前任务卡选中组件
            GetCurWXNormalToggle();
            //任务条件
            UpdateWithdrawMissionDescribe();
        }
        
        //Tips update
        public void UpdateWithdrawMissionDescribe()
        {
            // Nothing happens until an item is selected. The handler is chosen from the item's
            // mission id and kept in m_ConditionHandler for OnClickWithdraw. A null handler hides
            // the condition row; otherwise the handler fills it from the item.
            if (m_CurItem == null)
            {
                return;
            }

            m_ConditionHandler = WithdrawConditionHandler.WithdrawConditionHandlerSelector(m_CurItem.missionId);
            if (m_ConditionHandler == null)
            {
                m_ConditionItem.gameObject.SetActive(false);
            }
            m_ConditionHandler?.SetConditionItem(m_CurItem,m_ConditionItem);
        }

        private void OnCreditInviteInfoFetched (int key, params object[] args)
        {
            if (args != null && args.Length > 0)
            {
                CreditHttpPortData.Get_Invitation_Record.SubData data =
                    ((CreditHttpPortData.Get_Invitation_Record.DataReceive) args [0]).data;
                m_ValidInviteCount = data.valid;
                if (data.total >= TSingleton<CreditRemoteConfMgr>.S.invitationHandler.inviteCountNeed &&
                    data.valid >= TSingleton<CreditRemoteConfMgr>.S.invitationHandler.inviteCountNeed)
                {
                    m_CanWithdraw = true;
                }
            } 
        }
        
        /// <summary>
        /// Callback from GetTongInfo. It sets m_CanWithdraw once verified_student_count reaches
        /// inviteCountNeed: with 3 needed, 3 verified passes and 2 fails. A null reply leaves the
        /// flag false.
        /// </summary>
        private void OnTongInfoFetched(CreditHttpPortData.Get_Tong_Info.SubData data)
        {
            if (data != null)
            {
                int count = TSingleton<CreditRemoteConfMgr>.S.invitationHandler.inviteCountNeed;
                if (data.tong.verified_student_count >= count &&
                    data.tong.verified_student_count >= count)
                {
                    m_CanWithdraw = true;
                }
            }
        }
        
        //普通提现 微信提现
        private void GetCurWXNormalToggle()
        {
            // Works only in normal mode. With no active toggle, the condition row is hidden but
            // m_CurItem keeps the previous item. A toggle without a CreditWithdrawItem changes
            // nothing.
            if (!m_NormalDrawIson)
            {
                return;
            }
            Toggle activeToggle =  m_WXDrawItemToggleGroup.GetActive();
            if (activeToggle == null)
            {
                //没有选中的任务卡时隐藏条件提示
                m_ConditionItem.gameObject.SetActive(false);
                return;
            }
            CreditWithdrawItem tempItem = activeToggle.GetComponent<CreditWithdrawItem>();
            if (tempItem != null)
            {
                m_CurItem = tempItem;
                UpdateWithdrawMissionDescribe();
            }
        }
        
        private void OnClickBack ()
        {
            CloseSelfPanel ();
        }
        
        #region 提现请求
        

        /// <summary>
        /// Checks run in this order: a bound wechatId, a selected item, then enough points (GetPts
        /// against needPt). With a condition handler, IsConditionItem must pass (failing it returns
        /// with no message), and then MissionComplete decides between withdrawing and a
        /// not-completed message. Without a handler, the cash threshold and m_CanWithdraw choose
        /// between a direct pay request, the commit panel and the confirm panel.
        /// </summary>
        private void OnClickWithdraw()
        {
            if (string.IsNullOrEmpty(DataClassHandler<CreditLocalData>.data.wechatId))
            {
                TSingleton<FloatMessage>.S.ShowMsg("绑定微信后才可提现哦");
                return;
            }
            if (m_CurItem != null)
            {
                if (DataClassHandler<CreditLocalData>.data.GetPts() < m_CurItem.needPt)
                {
                    TSingleton<FloatMessage>.S.ShowMsg("还不够提现金额哦");
                }
                else
                {
                    if (m_ConditionHandler != null)
                    {
                        if (!m_ConditionHandler.IsConditionItem())
                        {
                            return; 
                        }

                        if (m_ConditionHandler.MissionComplete())
                        {
                            if (m_CurItem.cash <= m_LittleCash)
                            {
                                // The connect panel opens before the request so it covers the
                                // screen while the pay call runs; the last argument labels the
                                // withdrawal with a fixed prefix plus the user id.
                                TMonoSingleton<UIMgr>.S.OpenTopPanel<CreditUI>(CreditUI.CreditServerConnectPanel);
                                TSingleton<CreditServerMgr>.S.WithdrawRequest_WXPay(m_CurItem.missionId,
                                    Application.productName, "提现活动_" + DataClassHandler<CreditLocalData>.data.userId);
                            }
                            else
                            {
                                TMonoSingleton<UIMgr>.S.OpenTopPanel<CreditUI>(CreditUI.CreditWithdrawCommitPanel,null, m_CurItem.missionId);
                            }
                        }
                        else
                        {
                            TSingleton<FloatMessage>.S.ShowMsg("提现条件未完成");
                        }
                    }
                    else
                    {
                        //小额直接提现
                        if (m_CurItem.cash <= m_LittleCash)
                        {
                            if (string.IsNullOrEmpty(DataClassHandler<CreditLocalData>.data.wechatId))
                            {
                                TSingleton<FloatMessage>.S.ShowMsg("请先绑定微信");
                                return;
                            }
                            TMonoSingleton<UIMgr>.S.OpenTopPanel<CreditUI>(CreditUI.CreditServerConnectPanel);
                            TSingleton<CreditServerMgr>.S.WithdrawRequest_WXPay(m_CurItem.missionId,
                                Application.productName, "提现活动_" + DataClassHandler<CreditLocalData>.data.userId);
                        }
                        //满足直接提现任务
                        else if (m_CanWithdraw)
                        {
                            TMonoSingleton<UIMgr>.S.OpenTopPanel<CreditUI>(CreditUI.CreditWithdrawCommitPanel, null, m_CurItem.missionId);
                        }
                        //任务未完成
                        else
                        {
                            TMonoSingleton<UIMgr>.S.OpenTopPanel<CreditUI>(CreditUI.CreditWithdrawConfirmPanel);
                        }
                        // Only the branch without a condition handler rebuilds the list
                        // afterwards, which also re-reads the selection and the condition row.
                        UpdateNormalDrawItems();
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Hides the popup and redraws the JD view, so a number stored by the register button
        /// appears masked.
        /// </summary>
        private void OnPhoneRootClose()
        {
            m_PhoneRoot.SetActive(false);
            SetJDDrawWayUI();
        }

        /// <summary>
        /// The back key closes the panel the same way as the back button and returns
        /// PROCESS_AND_BLOCK.
        /// </summary>
        public override BackKeyCodeResult OnBackKeyDown ()
        {
            OnClickBack ();
            return BackKeyCodeResult.PROCESS_AND_BLOCK;
        }

        /// <summary>
        /// Shape that LitJson maps the query reply onto, so the field names must match the JSON
        /// keys. CheckIsJdNewUser treats code 200 as success, and its callers treat is_new_user
        /// equal to 1 as a new user.
        /// </summary>
        public class JDNewUserResponse
        {
            public int code;
            public string msg;
            public NewUserData data;
            
            public class NewUserData
            {
                public int is_new_user;
                public string landing_url;
            }
        }
        /// <summary>
        /// Sends the hash of the stored phone to the new-user endpoint. The callback gets data only
        /// when the HTTP status is 200, Error is empty and the body's code is 200. Every other
        /// outcome is logged and the callback is never called, so callers get no reply. With no
        /// stored phone, GetMd5Hash returns null and the p parameter is empty. The callback runs
        /// when the promise resolves, after this method has returned.
        /// </summary>
        public static void CheckIsJdNewUser(Action<JDNewUserResponse.NewUserData> callback)
        {
            string md5Phone = GetMd5Hash(DataClassHandler<CreditLocalData>.data.jdPhoneNum);
            RestClient
                    .Request(GetHelper(m_NewUserUrl, md5Phone))
                    .Then(response =>
                    {
                        if (response.StatusCode == 200 && string.IsNullOrEmpty(response.Error))
                        {
                            JDNewUserResponse newUserResponse = JsonMapper.ToObject<JDNewUserResponse>(response.Text);
                            if (newUserResponse!=null && newUserResponse.code == 200)
                            {
                                callback?.Invoke(newUserResponse.data);
                            }
                        }
                        else
                        {
                            Debug.LogError(response.StatusCode + " >>> " + response.Error);
                        }
                    },reject =>
                    {
                        Debug.LogError(reject.Message);
                    })
                    .Catch(e =>
                    {
                        Debug.LogError($" JD CheckNew :" + e.Message);
                    });
        }
        
        /// <summary>
        /// Reports a click to the click endpoint with the same phone hash. Success only writes a
        /// log line, and nothing is returned to the caller.
        /// </summary>
        public static void SendClickEvent()
        {
            string md5Phone = GetMd5Hash(DataClassHandler<CreditLocalData>.data.jdPhoneNum);
            RestClient
                .Request(GetHelper(m_ClickUrl,md5Phone))
                .Then(response =>
                {
                    if (response.StatusCode == 200 && string.IsNullOrEmpty(response.Error))
                    {
                        Log.i("jd url click send");
                    }
                    else
                    {
                        Debug.LogError(response.StatusCode + " >>> " + response.Error);
                    }
                },reject =>
                {
                    Debug.LogError(reject.Message);
                })
                .Catch(e =>
                {
                    Debug.LogError("jd send click remote conf :" + e.Message);
                });
        }
        
        /// <summary>
        /// Builds a GET request by appending p (the phone hash) and b (Application.identifier) to
        /// url, giving the base plus "p=&lt;hash&gt;&amp;b=&lt;identifier&gt;". It allows 15
        /// seconds, with 3 retries 5 seconds apart. The Content-Encoding header is added or
        /// overwritten on the shared static dictionary, so every helper holds the same dictionary
        /// instance.
        /// </summary>
        public static RequestHelper GetHelper(string url,string phoneMd5)
        {
            if (!m_Headers.ContainsKey("Content-Encoding"))
            {
                m_Headers.Add("Content-Encoding",  "gzip");
            }
            else
            {
                m_Headers["Content-Encoding"] = "gzip";
            }

            return new RequestHelper
            {
                Uri = url + string.Format("p={0}&b={1}",phoneMd5,Application.identifier),
                Method = "GET",
                Timeout = 15,
                Retries = 3,
                RetrySecondsDelay = 5,
                ContentType = "application/json",
                Headers = m_Headers
            };
        }
        
        /// <summary>
        /// MD5 hash as lowercase hexadecimal string
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static string GetMd5Hash(string input)
        {
            // Null passes through as null, which GetHelper formats as an empty parameter; any
            // other string is hashed from its UTF-8 bytes.
            if (input == null)
            {
                return null;
            }
            using (System.Security.Cryptography.MD5 md5Hash = System.Security.Cryptography.MD5.Create())
            {
                // Convert the input string to a byte array and compute the hash.
                byte[] data = md5Hash.ComputeHash(System.Text.Encoding.UTF8.GetBytes(input));

                // Create a new Stringbuilder to collect the bytes
                // and create a string.
                System.Text.StringBuilder sBuilder = new System.Text.StringBuilder();

                // Loop through each byte of the hashed data 
                // and format each one as a hexadecimal string.
                for (int i = 0; i < data.Length; i++)
                {
                    // "x2" gives two lowercase hex digits per byte, so byte 10 becomes "0a" and
                    // the 16-byte digest becomes 32 characters.
                    sBuilder.Append(data[i].ToString("x2"));
                }

                // Return the hexadecimal string.
                return sBuilder.ToString();
            }
        }

        #region 小额提现

        /// <summary>
        /// Shows or hides the normal-mode root. Turning it on rebuilds the item list, which also
        /// reselects the current item and condition row; turning it off only hides the root.
        /// </summary>
        private void SetNormalDraw(bool isOn)
        {
            m_NormalDrawObj.SetActive(isOn);
            if (isOn)
            {
                UpdateNormalDrawItems();
            }
        }

        #endregion
    }
}
