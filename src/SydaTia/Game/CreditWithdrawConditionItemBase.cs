/*
 * Shows one withdrawal condition row for the selected withdraw item. It picks one of three
 * condition kinds by the item's mission id: watched ads, active sign-in days, or coins earned
 * today against a withdraw target. RefreshItem binds the item and calls the redraw for the matched
 * kind, which fills the progress bar and texts and then calls a Finish helper to rewire the finish
 * button. Three global events redraw the row for as long as the component exists, and a coroutine
 * counts down the ad cooldown. MissionComplete is the separate check that tells a caller whether
 * the bound condition is met.
 */
using System;
using System.Collections;
using Ixberex;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class CreditWithdrawConditionItemBase : MonoBehaviour
    {
        [SerializeField] private Text m_DrawRuleText;
        [SerializeField] private Text m_DrawProgressDesText;
        [SerializeField] private Text m_DrawProgressCountText;
        [SerializeField] private Image m_ActiveIcon;
        [SerializeField] private Image m_FinishImage;
        [SerializeField] private Image m_ProgressImage;
        [SerializeField] private Text m_FinishText;
        [SerializeField] private Button m_FinishButton;
        [SerializeField] private Image m_ReadyImg;
        /// <summary>
        /// Null until RefreshItem is called; the event handler and both checks return early or
        /// false while it is null.
        /// </summary>
        private CreditWithdrawItemBase m_CurrentItem;
        private int m_InviteCount;

        private void Awake()
        {
            TSingleton<EventSystem>.S.Register<EventID>(EventID.OnRedpackGet, HandleEvent);   
            TSingleton<EventSystem>.S.Register<EventID>(EventID.OnShowDrawAd, HandleEvent);
            TSingleton<EventSystem>.S.Register<EventID>(EventID.OnAddCoinNum, HandleEvent);
        }

        private void OnDestroy()
        {
            TSingleton<EventSystem>.S.UnRegister<EventID>(EventID.OnRedpackGet, HandleEvent);
            TSingleton<EventSystem>.S.UnRegister<EventID>(EventID.OnShowDrawAd, HandleEvent);
            TSingleton<EventSystem>.S.UnRegister<EventID>(EventID.OnAddCoinNum, HandleEvent);
        }

        public void RefreshItem(CreditWithdrawItemBase item)
        {
            m_CurrentItem = item;
            // Stopping coroutines ends any countdown left from the previous item. m_IsCounting
            // must be reset along with it because a stopped CountDown never reaches its own reset
            // line.
            StopAllCoroutines();
            //进度球需要刷新
            m_IsCounting = false;
            if (m_CurrentItem == null)
            {
                gameObject.SetActive(false);
                return;
            }

            gameObject.SetActive(true);
            // The watch-ad kind matches only the condition's first mission id, while the other two
            // kinds accept any of their listed ids. An id matching none of them hides the row.
            if (TDConditionTable.GetWatchAdCondition().GetMissionId(0) == m_CurrentItem.missionId)
            {
                RefreshWatchAdCondition();
            }
            else if (TDConditionTable.GetActiveCondition().CheckHasMissionId(m_CurrentItem.missionId))
            {
                RefreshActiveCondition();
            }
            else if (TDConditionTable.GetFakeDrawCondition().CheckHasMissionId(m_CurrentItem.missionId))
            {
                RefreshFakeDrawCondition();
            }
            else
            {
                gameObject.SetActive(false);
            }
        }

        private void RefreshWatchAdCondition()
        {
            var remindDrawCount = DataClassHandler<CreditLocalData>.data.creditAdRewardData.drawCount;
            var targetDrawCount = DataClassHandler<CreditLocalData>.data.creditAdRewardData.GetTarget();
            var dailyAdCount = DataClassHandler<CreditLocalData>.data.creditAdRewardData.dailyAdCount;

            m_DrawRuleText.text = string.Format(TDConditionTable.GetWatchAdCondition().title, targetDrawCount);
            // For example, 3 ads today against a target of 5 gives a fill of 0.6 and the text 3/5.
            m_ProgressImage.fillAmount = (float) dailyAdCount / (float) targetDrawCount;
            m_DrawProgressDesText.text = string.Format(TDConditionTable.GetWatchAdCondition().progressContent, dailyAdCount);
            m_DrawProgressCountText.text = dailyAdCount + "/" + targetDrawCount;
            RefreshAdRewardFinish(dailyAdCount >= targetDrawCount);
        }
        
        private void RefreshActiveCondition()
        {
            var activeTargetCount = DataClassHandler<CreditLocalData>.data.activityDrawData.GetTarget(m_CurrentItem.missionId);
            var activeCountNew = DataClassHandler<CreditLocalData>.data.activityDrawData.activeDayCountNew;
            var adCount = DataClassHandler<CreditLocalData>.data.activityDrawData.levelAdCount;

            // The title gets two arguments: the target day count and the condition's current
            // value.
            m_DrawRuleText.text = string.Format(TDConditionTable.GetActiveCondition().title, activeTargetCount,
                DataClassHandler<CreditLocalData>.data.activityDrawData.GetConditionValueNow());
            // Example: 4 check-in days against a target of 7 fills about 0.57 of the bar.
            m_ProgressImage.fillAmount = (float) activeCountNew / (float) activeTargetCount;
            m_DrawProgressCountText.text = "打卡:" + activeCountNew + "/" + activeTargetCount;
            m_DrawProgressDesText.text =
                string.Format(TDConditionTable.GetActiveCondition().progressContent, activeCountNew, adCount);
            RefreshActiveFinish(activeCountNew >= activeTargetCount);
        }

        private void RefreshFakeDrawCondition()
        {
            var MaxValueFake = DataClassHandler<CreditLocalData>.data.activityDrawData.GetFakeDrawTarget();
            m_DrawRuleText.text = string.Format(TDConditionTable.GetFakeDrawCondition().title, MaxValueFake);
            m_DrawProgressCountText.text = "";
            // Once today's withdrawal is done, the row shows as finished with no button listener
            // and no progress numbers.
            if (DataClassHandler<CreditLocalData>.data.activityDrawData.dailyFakeDrawed)
            {
                m_FinishButton.onClick.RemoveAllListeners();
                m_ActiveIcon.enabled = true;
                m_ReadyImg.enabled = false;
                m_ProgressImage.fillAmount = 1;
                m_FinishText.text = "<color=#FF5A00>完成</color>";
                m_FinishImage.color = new Color32(154, 154, 154, 255);
                m_FinishImage.enabled = false;
                m_DrawProgressDesText.text = "今日已经提现过了，明日再来";
                return;
            }

            var dailyGetCoin = DataClassHandler<CreditLocalData>.data.activityDrawData.dailyGetCoin;

            // dailyGetCoin is divided by 100 before being compared with the target. Example: 250
            // against a target of 5 gives 2.5, a fill of 0.5 and 2.5 still needed. With 600, the
            // need goes negative, is clamped to 0 and marks the row finished, and Unity clamps the
            // 1.2 fill to a full bar.
            m_ProgressImage.fillAmount = (float)dailyGetCoin / 100f / (float)MaxValueFake;
            var needValue = MaxValueFake - dailyGetCoin / 100f;
            if (needValue < 0)
            {
                needValue = 0;
            }

            m_DrawProgressDesText.text =
                string.Format(TDConditionTable.GetFakeDrawCondition().progressContent, needValue);
            RefreshFakeDrawFinish(needValue <= 0);
        }

        public bool IsConditionItem()
        {
            if (m_CurrentItem == null)
            {
                return false;
            }

            // Applies the same three mission-id tests as RefreshItem, so this is true exactly for
            // the items RefreshItem does not hide.
            if (TDConditionTable.GetActiveCondition().CheckHasMissionId(m_CurrentItem.missionId) ||
                m_CurrentItem.missionId == TDConditionTable.GetWatchAdCondition().GetMissionId(0) ||
                TDConditionTable.GetFakeDrawCondition().CheckHasMissionId(m_CurrentItem.missionId))
            {
                return true;
            }

            return false;
        }

        public bool MissionComplete()
        {
            // Unlike the row display, this check can show a float message as a side effect when it
            // fails for the sign-in or withdraw kinds.
            if (m_CurrentItem != null)
            {
                if (TDConditionTable.GetActiveCondition().CheckHasMissionId(m_CurrentItem.missionId))
                {
                    var currDayCount = DataClassHandler<CreditLocalData>.data.activityDrawData.activeDayCountNew;
                    var targetDayCount =
                        DataClassHandler<CreditLocalData>.data.activityDrawData.GetTarget(m_CurrentItem.missionId);
                    // Without a recorded start time the sign-in condition cannot be met.
                    if (string.IsNullOrEmpty(DataClassHandler<CreditLocalData>.data.activityDrawData.activeStartTime))
                    {
                        return false;
                    }

                    var dateTime = DataClassHandler<CreditLocalData>.data.activityDrawData.activeStartTime
                        .GetTimeFromTimestamp();
                    // The current date comes from the server timestamp, not the device clock.
                    var curTime = TSingleton<CreditServerMgr>.S.ServerTimestamp.GetTimeFromTimestamp();
                    if (currDayCount >= targetDayCount)
                    {
                        // Both the check-in count and the calendar span must reach the target. The
                        // span counts both ends: starting on the 1st and checking on the 5th gives
                        // 5, so a target of 7 fails with a message even when the count already
                        // meets it.
                        var spanDay = (curTime.Date - dateTime.Date).Days + 1;
                        if (spanDay < targetDayCount)
                        {
                            TSingleton<FloatMessage>.S.ShowMsg("签到天数未达标");
                            return false;
                        }
                        else
                        {
                            return true;
                        }
                    }
                }
                else if (m_CurrentItem.missionId == TDConditionTable.GetWatchAdCondition().GetMissionId(0))
                {
                    var dailyAdCount = DataClassHandler<CreditLocalData>.data.creditAdRewardData.dailyAdCount;
                    var targetDrawCount = DataClassHandler<CreditLocalData>.data.creditAdRewardData.GetTarget();
                    if (dailyAdCount >= targetDrawCount)
                    {
                        return true;
                    }
                    return false;
                }
                else if (TDConditionTable.GetFakeDrawCondition().CheckHasMissionId(m_CurrentItem.missionId))
                {
                    // A withdrawal already made today blocks this condition regardless of the
                    // coins earned.
                    if (DataClassHandler<CreditLocalData>.data.activityDrawData.dailyFakeDrawed)
                    {
                        TSingleton<FloatMessage>.S.ShowMsg("今日已经完成提现");
                        return false;
                    }

                    var MaxValueFake = DataClassHandler<CreditLocalData>.data.activityDrawData.GetFakeDrawTarget();
                    var dailyGetCoin = DataClassHandler<CreditLocalData>.data.activityDrawData.dailyGetCoin;
                    return dailyGetCoin / 100f >= (float)MaxValueFake;
                }

                // Reached when the check-in count is below its target, and when the id matches no
                // kind.
                return false;
            }

            return false;
        }


        #region Refresh

        private void RefreshActiveFinish(bool finish)
        {
            // Listeners are cleared first on every refresh so repeated refreshes don't stack
            // handlers on the shared finish button.
            m_FinishButton.onClick.RemoveAllListeners();
            m_ActiveIcon.enabled = finish;
            m_ReadyImg.enabled = false;
            if (finish)
            {
                m_FinishText.text = "<color=#FF5A00>完成</color>";
                m_FinishImage.color = new Color32(154, 154, 154, 255);
                m_FinishImage.enabled = false;
            }
            else
            {
                // An unfinished sign-in condition sends the player to the sign-in panel.
                m_FinishButton.onClick.AddListener(() =>
                {
                    TMonoSingleton<UIMgr>.S.OpenPanel<CreditUI>(CreditUI.CreditActiveSignPanel);
                });
                m_FinishText.color = Color.white;
                m_FinishText.text = "未完成";
                m_FinishImage.color = new Color32(154, 154, 154, 255);
                m_FinishImage.enabled = true;
            }
        }

        private void RefreshAdRewardFinish(bool finish)
        {
            m_FinishButton.onClick.RemoveAllListeners();
            m_ActiveIcon.enabled = finish;

            if (finish)
            {
                m_FinishText.text = "<color=#FF5A00>完成</color>";
                m_FinishImage.color = new Color32(154, 154, 154, 255);
                m_FinishImage.enabled = false;
                m_ReadyImg.enabled = false;
            }
            else
            {
                if (DataClassHandler<CreditLocalData>.data.creditAdRewardData.IsCanWatchAd())
                {
                    m_FinishText.color = Color.white;
                    m_FinishText.text = "去观看";
                    m_FinishImage.color = new Color32(255, 161, 16, 255);
                    m_FinishImage.enabled = true;
                    m_ReadyImg.enabled = true;
                    m_FinishButton.onClick.AddListener(TryToWatchAd);
                }
                else
                {
                    m_FinishText.color = Color.white;
                    m_FinishImage.color = new Color32(154, 154, 154, 255);
                    m_FinishImage.enabled = true;
                    m_ReadyImg.enabled = false;
                    // During the ad cooldown the grey state is shown and CountDown writes the
                    // remaining seconds into the finish text. m_IsCounting stops a second refresh
                    // from starting another coroutine.
                    if (!m_IsCounting)
                    {
                        StartCoroutine(CountDown());
                    }

                    // The listener is added even during cooldown; TryToWatchAd re-checks
                    // IsCanWatchAd, so clicks before the countdown ends do nothing.
                    m_FinishButton.onClick.AddListener(TryToWatchAd);
                }
            }
        }

        private void RefreshFakeDrawFinish(bool finish)
        {
            m_FinishButton.onClick.RemoveAllListeners();
            m_ActiveIcon.enabled = finish;
            m_ReadyImg.enabled = false;
            if (finish)
            {
                m_FinishText.text = "<color=#FF5A00>完成</color>";
                m_FinishImage.color = new Color32(154, 154, 154, 255);
                m_FinishImage.enabled = false;
                m_DrawProgressDesText.text = "恭喜完成任务，可以提现啦";
            }
            else
            {
                m_FinishText.color = Color.white;
                m_FinishText.text = "未完成";
                m_FinishImage.color = new Color32(154, 154, 154, 255);
                m_FinishImage.enabled = true;
            }
        }

        /// <summary>
        /// True while CountDown runs; it is cleared by CountDown on completion and by RefreshItem
        /// when it stops coroutines.
        /// </summary>
        private bool m_IsCounting = false;

        private IEnumerator CountDown()
        {
            m_IsCounting = true;
            var cd = DataClassHandler<CreditLocalData>.data.creditAdRewardData.GetConditionValue();//转成s
            while (true)
            {
                // Remaining seconds are the cooldown minus the local time elapsed since the last
                // watched time. Example: a 60-second cooldown with the last ad 45 seconds ago
                // leaves 15 and shows 15 s.
                var timeLeft = cd - (DateTime.Now -
                                     DataClassHandler<CreditLocalData>.data.creditAdRewardData.GetLastWatchedTime())
                    .TotalSeconds;
                if (timeLeft <= 0)
                {
                    break;
                }

                // The custom format "####" prints the value rounded to whole seconds, with no
                // decimals.
                m_FinishText.text = timeLeft.ToString("####") + " s";
                // The check runs once a second, so the text can lag the actual cooldown by up to a
                // second.
                yield return new WaitForSeconds(1);
            }

            // Only the look is restored here; the click listener was already added by
            // RefreshAdRewardFinish.
            m_FinishText.text = "去观看";
            m_FinishImage.color = new Color32(255, 161, 16, 255);
            m_ReadyImg.enabled = true;
            m_IsCounting = false;
        }

        private void TryToWatchAd()
        {
            if (DataClassHandler<CreditLocalData>.data.creditAdRewardData.IsCanWatchAd())
            {
                TSingleton<AdHelper>.S.ShowMixFullScreen("FullscreenMixViewReward", () =>
                {
                    // After the ad, the watch timestamp is stored and OnShowDrawAd is sent, which
                    // redraws the registered rows through HandleEvent.
                    DataClassHandler<CreditLocalData>.data.creditAdRewardData.SetLastWatchAdTimeStamp(GameExtensions.GetTimeStamp());
                    TSingleton<EventSystem>.S.Send(EventID.OnShowDrawAd);
                });
            }
        }

        /// <summary>
        /// The event key and arguments are ignored, so any of the three registered events simply
        /// redraws the bound condition. Unlike RefreshItem, an item matching no kind leaves the row
        /// as it is instead of hiding it.
        /// </summary>
        private void HandleEvent(int eventKey, params object[] args)
        {
            if (m_CurrentItem == null)
            {
                return;
            }

            if (TDConditionTable.GetActiveCondition().CheckHasMissionId(m_CurrentItem.missionId))
            {
                RefreshActiveCondition();
            }
            else if (m_CurrentItem.missionId == TDConditionTable.GetWatchAdCondition().GetMissionId(0))
            {
                RefreshWatchAdCondition();
            }
            else if (TDConditionTable.GetFakeDrawCondition().CheckHasMissionId(m_CurrentItem.missionId))
            {
                RefreshFakeDrawCondition();
            }
        }
        #endregion
    }
}
