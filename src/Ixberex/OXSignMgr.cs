/*
 * Tracks a daily sign-in mission through the scene SDK. Init stores three scene handlers, loads
 * the dialog and native scenes, registers a mission listener on the float scene, and sends
 * OnSignFloatLoaded once the float scene loads. AddSignRedpackCount grows a running count and,
 * while the mission is unknown or unfinished, asks the float scene for the mission status using
 * that count. Listener updates for the sign task store the returned MissionInfo and show the sign
 * dialog when its status equals the finished state.
 */
using SydaTia.Game;
using RichOX.Api;
using System;
using UnityEngine;

namespace Ixberex
{
    public class OXSignMgr : TSingleton<OXSignMgr>
    {
        /// <summary>
        /// Task id matched in listener updates and passed with each status fetch; updates for other
        /// ids are ignored.
        /// </summary>
        public const int signTaskId = 1;
        public const int signDailyFinishState = 1;

        public FloatSceneHandler signFloatSceneHandler;
        public DialogSceneHandler signDialogSceneHandler;
        public NativeSceneHandler signNativeSceneHandler;

        /// <summary>
        /// Latest mission info from the listener; null until the first update, which
        /// GetSignNeedCount reports as -1.
        /// </summary>
        MissionInfo m_SignMissionInfo;
        //累计发放红包
        public int dailyLevelRedpackCount;

        public void Init(IOXSceneHandler floatSceneHandler, IOXSceneHandler dialogSceneHandler, IOXSceneHandler nativeSceneHandler)
        {
            
            Log.i("ox_sign_init");
            signFloatSceneHandler = floatSceneHandler as FloatSceneHandler;
            signDialogSceneHandler = dialogSceneHandler as DialogSceneHandler;
            signNativeSceneHandler = nativeSceneHandler as NativeSceneHandler;

            signDialogSceneHandler.Load();
            signNativeSceneHandler.Load();

            var missionListener = new SignMissionListenerAdapter();
            // Runs whenever the SDK calls the listener's Update; the id filter stops other tasks
            // from replacing the sign state.
            missionListener.missionCallback += (id, missionInfo) => {
                if (id == signTaskId)
                {
                    SetSignState(missionInfo);
                }
            };
            signFloatSceneHandler.GetFloatScene().SetActivityMissionListener(missionListener);

            signFloatSceneHandler.OnLoaded += (sender, args) => {
                EventSystem.S.Send(SDKEventID.OnSignFloatLoaded);
            };

        }

        void SetSignState(MissionInfo info) {
            m_SignMissionInfo = info;
            if (m_SignMissionInfo == null)
                return;

            Log.i($"sign state :{m_SignMissionInfo.GetStatus()}-need:{m_SignMissionInfo.GetGap()}");

            // The dialog is shown on every update that reports the finished state, not only the
            // first one.
            if (m_SignMissionInfo.GetStatus() == signDailyFinishState)
            {
                ShowSignDialogScene();
            }
        }

        // 拉取签到的状态
        public void FetchSignMissionStatus(int  count) {
            // Fetches are skipped silently until the float scene has loaded. The count is still
            // kept, so a later AddSignRedpackCount sends the accumulated total.
            if (signFloatSceneHandler.floatSceneLoaded)
            {
                Log.i("sign fetch mission");
                signFloatSceneHandler.GetFloatScene().FetchActivityMissionStatus(signTaskId, count);
            }
        }

        void ShowSignDialogScene() {
            signDialogSceneHandler.Show();
        }

        // 增加签到红包次数
        public void AddSignRedpackCount(int delta) {

            // The total is sent, not the delta: calls with 2 and then 3 send 2 and then 5.
            dailyLevelRedpackCount += delta;

            if (m_SignMissionInfo == null)
            {
                FetchSignMissionStatus(dailyLevelRedpackCount);
                return;
            }

            // Once the status reaches or passes the finished value, further increments only change
            // the local count.
            if(m_SignMissionInfo.GetStatus() < signDailyFinishState)
            {
                FetchSignMissionStatus(dailyLevelRedpackCount);
            }
        }


        public int GetSignNeedCount() {
            if (m_SignMissionInfo == null)
                return -1;
            
            return m_SignMissionInfo.GetGap();
        }
    }

    /// <summary>
    /// String keys for the five scenes, two under ccl and three under sign.
    /// </summary>
    public class OXSceneKey {
        public const string ccl_float = "ccl_float";
        public const string ccl_dialog = "ccl_dialog";
        public const string sign_float = "sign_float";
        public const string sign_dialog = "sign_dialog";
        public const string sign_native = "sign_native";
    }

    /// <summary>
    /// Bridges the SDK's ActivityMissionListener to a C# delegate; every update is logged, and it
    /// is forwarded only when a callback is set.
    /// </summary>
    public class SignMissionListenerAdapter : ActivityMissionListener
    {
        public Action<int, MissionInfo> missionCallback;
        public void Update(int taskId, MissionInfo info)
        {
            Log.i("sign update id:" + taskId);
            if (missionCallback != null)
            {
                missionCallback.Invoke(taskId, info);
            }
        }
    }
}
