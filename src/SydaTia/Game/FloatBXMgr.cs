/*
 * Gates the floating activities (ccl and orchard ads, sign, progress redpack and fruit tree)
 * behind one open flag. Init listens for the remote config and the credit user info. Once both
 * events have arrived, TryToAllocateActivity runs once and, if the SDK channel is listed, StartBXN
 * creates the FloatBXNAdHandler and sends OnBxStart. The public entry points that reach m_Handler
 * check the flag first, so they do nothing or return defaults before the start. Two one-time
 * dialogs keep their state in PlayerPrefs keys.
 */
using Ixberex;
using RichOX.Api;
using DG.Tweening;
using System;
using UnityEngine;

namespace SydaTia.Game
{
    public class FloatBXMgr : TSingleton<FloatBXMgr>
    {
        /// <summary>
        /// Each flag is set by its own event, and whichever event arrives second triggers
        /// allocation, so arrival order does not matter.
        /// </summary>
        private bool m_OnFetchedRemote;
        private bool m_OnFetchedUserInfo;

        /// <summary>
        /// Set before the channel check, so allocation happens at most once even when the channel
        /// is rejected. Nothing in this class resets it, and a rejected channel leaves the activity
        /// closed.
        /// </summary>
        private bool m_HasAllocated;

        //广告监听
        private FloatAdListenerBase m_Listener;
        
        private FloatBXNAdHandler m_Handler;

        public bool showDialogScene;

        // Nothing in this version starts BXM.
        public bool bxmInited;
        
        private bool m_BXNOpen;

        private bool m_BXNServerFetched;
        
        public bool cclOpen()
        {
            // False before the start; after it, the handler's own flag decides.
            if (!open)
            {
                return false;
            }
            return m_Handler.cclOpen;
        }

        public bool orchardOpen()
        {
            if (!open)
            {
                return false;
            }
            return m_Handler.orchardOpen;
        }

        /// <summary>
        /// Both properties read m_BXNOpen, which only StartBXN sets to true.
        /// </summary>
        public bool BxnOpen => m_BXNOpen;

        public bool open => m_BXNOpen;
        
        public void Init()
        {
            TSingleton<EventSystem>.S.Register((int) CreditEventID.OnBxRemoteFetched, HandleEvent);
            TSingleton<EventSystem>.S.Register((int) CreditEventID.OnCreditUserInfoFetched, HandleEvent);
        }

        private void HandleEvent(int id, params object[] args)
        {
            if (id == (int) CreditEventID.OnBxRemoteFetched)
            {
                m_OnFetchedRemote = true;
                if (m_OnFetchedRemote && m_OnFetchedUserInfo)
                {
                    TryToAllocateActivity();
                }
            }
            else if (id == (int) CreditEventID.OnCreditUserInfoFetched)
            {
                m_OnFetchedUserInfo = true;
                if (m_OnFetchedRemote && m_OnFetchedUserInfo)
                {
                    TryToAllocateActivity();
                }
            }
        }

        private void TryToAllocateActivity()
        {
            if (m_HasAllocated)
            {
                return;
            }

            m_HasAllocated = true;

            string sdkChannel = CustomExtensions.GetSDKChannel();
            // remoteData is assigned before OnBxRemoteFetched is sent, so it is set by the time
            // this runs. An empty channel list rejects every channel.
            if (!TSingleton<CreditRemoteConfMgr>.S.floatBxRcHandler.remoteData.channelList.Contains(sdkChannel))
            {
                Log.w("not open " + sdkChannel);
                return;
            }
            StartBXN();
        }

        /// <summary>
        /// Re-arms the gold pig dialog by setting its key back to -1. The progress redpack key is
        /// left as it is.
        /// </summary>
        public void ResetDailyData()
        {
            showDialogScene = true;
            PlayerPrefs.SetInt("has_show_float_dialog_scene",-1);
        }

        private void StartBXN()
        {
            Log.i("bxn start");
            m_BXNOpen = true;
            m_Handler = new FloatBXNAdHandler();
            m_Handler.Init();
            TSingleton<EventSystem>.S.Send((int) CreditEventID.OnBxStart);
        }

        public void CheckDialogSceneShow()
        {
            if (!m_BXNOpen) return;
            m_Handler.CheckCclDialogScene();
        }

        /// <summary>
        /// Shows the gold pig dialog once per reset. It needs the key below 0 and at least 1000
        /// coins, and it stores 1 before showing, so a repeat call does nothing. With 999 coins
        /// nothing is stored and the check runs again next time. It does not look at the open flag.
        /// </summary>
        public void CheckShowGoldPigDialog()
        {
            int has = PlayerPrefs.GetInt("has_show_float_dialog_scene", -1);
            if (has < 0)
            {
                if (DataClassHandler<CreditLocalData>.data.GetCoins() >= 1000)
                {
                    PlayerPrefs.SetInt("has_show_float_dialog_scene", 1);
                    TSingleton<RichOXMgr>.S.GetDialogSceneHandler("gold_pig_dialog").Show();
                }
            }
        }

        public void LoadCclFloatAd(int px_x, int px_y)
        {
            if (!open)
            {
                return;
            }
            m_Handler?.LoadCclAd(px_x, px_y);
        }

        public void ShowCclFloatAd()
        {
            if (!open)
            {
                return;
            }

            m_Handler?.ShowCclAd();
        }

        public void HideCclFloatAd()
        {
            if (!open)
            {
                return;
            }
            m_Handler?.HideCclAd();
        }

        public void LoadOrchardFloatAd(int px_x, int px_y)
        {
            if (!open)
            {
                return;
            }
            m_Handler?.LoadOrchardFloatAd(px_x, px_y);
        }

        public void ShowOrchardFloatAd()
        {
            if (!open)
            {
                return;
            }

            m_Handler?.ShowOrchardFloatAd();
        }

        public void HideOrchardFloatAd()
        {
            if (!open)
            {
                return;
            }
            m_Handler?.HideOrchardFloatAd();
        }

        public void OnFruitTreeClick()
        {
            if (!m_BXNOpen) return;
            m_Handler.OnClickOrchardTreeBtn();
        }

        public bool FruitOpen()
        {
            if (!m_BXNOpen) return false;
            return m_Handler.FruitOpen();
        }

        public bool FruitDailyFinish()
        {
            // Returns true while the activity is closed, the same answer as a finished day.
            if (!m_BXNOpen) return true;
            return m_Handler.DailyWaterFinish();
        }
        
        public float GetNowWaterValue()
        {
            // Both water values fall back to 0 while the fruit activity is not open.
            if (FruitOpen())
            {
                return m_Handler.GetNowWaterValue();
            }

            return 0;
        }

        public float GetAllWaterValue()
        {
            if (FruitOpen())
            {
                return m_Handler.GetAllWaterValue();
            }
            return 0;
        }

        /// <summary>
        /// The mission is submitted only when the fruit activity is open. The guide panel opens
        /// when the handler reports a first water, and OnWaterValueChange is sent in every case.
        /// </summary>
        public void SendClickWater()
        {
            Log.i("send click water");
            if (FruitOpen())
            {
                m_Handler.SubmitActivityMission(FloatBXNAdHandler.taskSubmitId);
            }

            if (m_Handler != null && m_Handler.FirstGetWater())
            {
                TMonoSingleton<UIMgr>.S.OpenPanel(UIID.OrchardGuidePanel);
            }
            TSingleton<EventSystem>.S.Send(EventID.OnWaterValueChange);
        }

        public void OnQuitActivity()
        {
            if (FruitOpen())
            {
                m_Handler.FetchH5State();
            }
        }

        public void LoadSignScene(int x ,int y)
        {
            if (!m_BXNOpen)
                return;
            
            m_Handler.LoadSignFloat(x ,y);
        }

        public void ShowSignScene()
        {
            if (!m_BXNOpen)
                return;
            
            m_Handler.ShowSignFloat();
        } 
        
        public void HideSignScene()
        {
            if (!m_BXNOpen)
                return;
            
            m_Handler.HideSignFloat();
        }

        public void OnSignClick()
        {
            if (!m_BXNOpen)
                return;

            m_Handler.OnClickSign();
        }

        public void FetchActivityMissionStatus(int taskId ,int count)
        {
            if (!m_BXNOpen)
                return;
            
            m_Handler.FetchActivityMissionStatus(taskId, count);
        }

        public void ShowSignDialogScene()
        {
            if (!m_BXNOpen)
                return;
            m_Handler.ShowSignDialog();
        }

        public void CheckProgressRedDialogSceneShow()
        {
            if (!m_BXNOpen)
                return;
            m_Handler.CheckProgressRedDialogScene();
        }
        
        public void CheckShowProDialogScene()
        {
            // Unlike the gold pig dialog there is no coin condition, and ResetDailyData does not
            // clear this key, so nothing in this class re-arms it.
            int has = PlayerPrefs.GetInt("has_show_float_pro_dialog_scene", -1);
            if (has < 0)
            {
                PlayerPrefs.SetInt("has_show_float_pro_dialog_scene", 1);
                // The null-conditional skips Show when the lookup returns null.
                TSingleton<RichOXMgr>.S.GetDialogSceneHandler("progress_redpack_dialog")?.Show();
            }   
        }
        
        
        public void LoadProgressRedFloatAd(int px_x, int px_y)
        {
            if (!open)
            {
                return;
            }
            m_Handler?.LoadProgressRedFloatScene(px_x, px_y);
        }

        public void ShowProgressRedFloatAd()
        {
            if (!open)
            {
                return;
            }

            m_Handler?.ShowProgressRedFloatScene();
        }

        public void HideProgressRedFloatAd()
        {
            if (!open)
            {
                return;
            }
            m_Handler?.HideProgressRedScene();
        }
    }
}
